/*
 * Defines two models for list content. MCContentBaseModel is a lightweight list entry that records
 * where an item sits and holds UI flags. It can point through ItemData to a full MCContentModel,
 * which carries the item's metadata for media, recordings and downloads. Neither class copies
 * values into the other. Both declare MediaItemType, FilePath and IsRecording, and anything that
 * changes one copy must update the other itself.
 */
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// A list entry keyed by two indexes: its position in the CSF data and its position in the
    /// displayed list.
    /// </summary>
    public class MCContentBaseModel
    {
        public int IndexOfCsf { get; set; } = 0;
        public int IndexInList { get; set; } = 0;
        public ContentItemType MediaItemType { get; set; } = ContentItemType.eItemNone;
        public bool DataFlag { get; set; } = false;
        public bool HrsDataFlag { get; set; } = false;
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public bool IsSelected { get; set; } = false;
        public bool IsRecording { get; set; } = false;
        public bool Played { get; set; } = false;
        /// <summary>
        /// Stays null until it is assigned, because the constructor does not set it.
        /// </summary>
        public MCContentModel ItemData { get; set; }

        /// <summary>
        /// Sets only the two indexes and resets the flags. FilePath, FileName and ItemData keep
        /// their null defaults, and IsSelected and HrsDataFlag keep their initializer values of
        /// false.
        /// </summary>
        public MCContentBaseModel(int indexOfCsf, int indexOflist)
        {
            IndexOfCsf = indexOfCsf;
            IndexInList = indexOflist;
            DataFlag = false;
            MediaItemType = ContentItemType.eItemNone;
            IsRecording = false;
            Played = false;
        }
    }

    /// <summary>
    /// Full metadata for one content item. Only the constructor's parameters and the fields with
    /// initializers have values at creation. Artist, Album, Genre, ChannelName and similar strings
    /// stay null until a caller fills them.
    /// </summary>
    public class MCContentModel
    {
        public int Index { get; set; }
        public string DisplayName { get; set; }
        public string ContentTitle { get; set; }
        public ContentItemType MediaItemType { get; set; }
        public string ContentId { get; set; }
        public string ThumbId { get; set; }
        public string ThumbnailPath { get; set; } = "";
        public string GetThumbPath { get; set; }
        public string FilePath { get; set; }
        public string Format { get; set; }
        public bool ThumbDone { get; set; } = false;
        public long Duration { get; set; }
        public long Size { get; set; }
        public long Date { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public FolderType FolderType { get; set; } = FolderType.Default;
        //cloud
        public string ModifiedMonth { get; set; }
        
        // download
        public string SignalType { get; set; }
        public string ChannelNum { get; set; }
        public string ChannelName { get; set; }
        public string TvMode { get; set; }
        /// <summary>
        /// Holds a thumbnail type from the PVR library, such as the one MCPvrApi.IsCIThumb returns.
        /// </summary>
        public PsPvrThumbType IsCIThumb { get; set; }
        public string Guidance { get; set; }
        public int StitchType { get; set; } = 0;
        public string Synopsis { get; set; }
        public VideoHDValue Hd { get; set; }
        public string ProgramTitle { get; set; }
        /// <summary>
        /// Defaults to true, so an item counts as available unless something clears this flag.
        /// </summary>
        public bool Available { get; set; } = true;
        public bool IsLocked { get; set; } = false;
        public bool IsExpiredRecord { get; set; }
        public IncompleteReasonEnum IncompleteReason { get; set; }
        public bool IsLocalRecord { get; set; } = false;
        public bool IsAudioOnly { get; set; } = false;

        //pvr
        public bool IsRecording { get; set; } = false;
        public bool Drm { get; set; }
        public long Lastsaved { get; set; }


        // pm
        public string strFormat { get; set; } = "";
        public string strSize { get; set; } = "";
        public string strDate { get; set; } = "";

    // saf photo save
    public bool PhotoSelectable { get; set; } = true;
    public string PhotoDisbaleType { get; set; } = "";
    public string PhotoDisbaleString { get; set; } = "";

    //aiv
        public bool Isplaying { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// The optional parameters default to empty strings, a date of 0 and FolderType.Default.
        /// For example, new MCContentModel(3, "a.mp4", "a", type) leaves ContentId, FilePath and
        /// ThumbId as "" and Date as 0. ThumbDone and Isplaying always start false.
        /// </summary>
        public MCContentModel(int index, string displayName, string contentTitle, ContentItemType mediaItemType,
            string contentId = "", string filePath = "", long date = 0, string thumbId = "", FolderType folderType = FolderType.Default)
        {
            Index = index;
            DisplayName = displayName;
            ContentTitle = contentTitle;
            MediaItemType = mediaItemType;
            ContentId = contentId;
            FilePath = filePath;
            Date = date;
            ThumbDone = false;
            ThumbId = thumbId;
            FolderType = folderType;
            Isplaying = false;
        }
    }
}
