/*
 * Defines a tally of content counts: twelve public int fields covering the total, folders, upper
 * folders and each media kind, including 360-degree images and video.
 */
namespace Tizen.TV.Service.MyContents
{
    public class EditCountParam 
    {
        public int totalCount;
        public int folderCount;
        public int upperFolderCount;
        public int imagecount;
        public int musiccount;
        public int recordcount;
        public int scsacount;
        public int uhdcount;
        public int videocount;
        public int emptycount;
        public int video360count;
        public int image360count;

        /// <summary>
        /// Every counter starts at zero, so a new instance stands for an empty tally. Nothing here
        /// keeps totalCount equal to the sum of the other counters.
        /// </summary>
        public EditCountParam()
        {
            totalCount = 0;
            folderCount = 0;
            upperFolderCount = 0;
            imagecount = 0;
            musiccount = 0;
            recordcount = 0;
            scsacount = 0;
            uhdcount = 0;
            videocount = 0;
            emptycount = 0;
            video360count = 0;
            image360count = 0;
        }
    }
}
