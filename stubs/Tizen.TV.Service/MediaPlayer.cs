// Stand-in for the TV media-player service's event numbers (Tizen.TV.Service.MediaPlayer.SEF_CSF_Event): the share
// (copy/delete) events of the content service, with the numbers its callbacks carry.
namespace Tizen.TV.Service.MediaPlayer
{
    public enum SEF_CSF_Event
    {
        SEF_CSF_EVENT_SHARE_FAIL = 14,
        SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18,
        SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19,
        SEF_CSF_EVENT_SHARE_PROGRESS = 20,
    }
}
