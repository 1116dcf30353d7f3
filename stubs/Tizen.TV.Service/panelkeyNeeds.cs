// Stand-in for the TV's source-list service (Tizen.TV.Service.SourceList), addition for 034: a source item
// made with its values (the panel key app adds a TV Plus entry this way).
namespace Tizen.TV.Service.SourceList
{
    public partial class SourceItem
    {
        public SourceItem()
        {
        }

        public SourceItem(int sourceType, string detectedName, string editName, string iconPath, string uniqueKey, bool connectionState, int mbrActivityIndex, int editState)
        {
            this.sourceType = sourceType;
            this.detectedName = detectedName;
            this.editName = editName;
            this.iconPath = iconPath;
            this.uniqueKey = uniqueKey;
            this.connectionState = connectionState;
            this.mbrActivityIndex = mbrActivityIndex;
            this.editState = editState;
        }
    }
}
