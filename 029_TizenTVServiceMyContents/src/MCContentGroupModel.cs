/*
 * Pairs a group title with a Size count, plus a private index fixed by the constructor. Title and
 * Size stay settable afterwards.
 */
namespace Tizen.TV.Service.MyContents
{
    public class MCContentGroupModel
    {
        private int index = -1;

        public int Size { get; set; } = 0;
        public string Title { get; set; } = "";


        public MCContentGroupModel(int index, string title, int size)
        {
            this.index = index;
            Title = title;
            Size = size;
        }
    }


}
