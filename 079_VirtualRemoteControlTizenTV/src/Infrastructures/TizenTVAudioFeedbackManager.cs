/*
 * Plays the TV's built-in navigation and selection sounds. Audio feedback is forced on before each
 * sound plays, and each call is wrapped in trace begin and end logging.
 */
using Tizen.TV.NUI;
using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.TizenTV.Infrastructures;

public class TizenTVAudioFeedbackManager : IAudioFeedbackManager
{
    private ILogger _logger;
    public TizenTVAudioFeedbackManager(ILogger logger)
    {
        _logger = logger;
    }

    public void PlaySoundForNavigation()
    {
        _logger.TraceBegin();
        AudioFeedback.Instance.StateAudioFeedbackEnable = true;
        // The return value of the navigation sound is thrown away. Only the select sound logs a
        // nonzero result as an error.
        var _ = AudioFeedback.Instance.Play(AudioFeedback.Pattern.Navi);
        _logger.TraceEnd();
    }

    public void PlaySoundForSelect()
    {
        _logger.TraceBegin();
        AudioFeedback.Instance.StateAudioFeedbackEnable = true;
        var ret = AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
        if (ret != 0)
        {
            _logger.Error($"{ret}");
        }
        _logger.TraceEnd();
    }
}
