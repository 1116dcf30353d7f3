/*
 * Holds the text shown for one item's footer: its item type, a title, three info lines and an
 * incomplete-recording reason. The empty constructor leaves every string null.
 */
namespace Tizen.TV.Service.MyContents
{
    public class MCFootModel
    {
        public MCFootModel()
        {

        }

        public MCCommonDefine.ContentItemType ItemType { get; set; }
        public string Title { get; set; }
        public string inforText1 { get; set; }
        public string inforText2 { get; set; }
        public string inforText3 { get; set; }
        public MCCommonDefine.IncompleteReasonEnum IncompleteReason { get; set; }
    }
}
