using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A drop-down: a button showing the chosen text; Return opens the list of its data, Up and Down
    /// move in the open list, Return chooses the item (it becomes the button text) and closes it.
    /// </summary>
    public partial class Dropdown : Control
    {
        private readonly TextLabel button;
        private readonly View list;
        private readonly List<string> listData = new List<string>();
        private int listIndex;

        public Dropdown(string style) : base(style, "Dropdown")
        {
            button = new TextLabel { Name = "dropdown button", Text = "" };
            Add(button);
            list = new View { Name = "dropdown list" };
        }

        public string ButtonText
        {
            get => button.Text;
            set => button.Text = value;
        }

        /// <summary>The size of the open list.</summary>
        public Size SetListSize { get; set; }

        public int ListItemHeight { get; set; }

        public bool IsListOpened { get; private set; }

        public void AddListData(string data)
        {
            listData.Add(data);
        }

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            if (!IsListOpened)
            {
                if (key.KeyPressedName == "Return" && listData.Count > 0)
                {
                    IsListOpened = true;
                    listIndex = global::System.Math.Max(0, listData.IndexOf(ButtonText));
                    Add(list);
                    ShowList();
                    return true;
                }
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Up":
                    listIndex = global::System.Math.Max(0, listIndex - 1);
                    ShowList();
                    return true;
                case "Down":
                    listIndex = global::System.Math.Min(listData.Count - 1, listIndex + 1);
                    ShowList();
                    return true;
                case "Return":
                    ButtonText = listData[listIndex];
                    CloseList();
                    return true;
                case "XF86Back":
                    CloseList();
                    return true;
            }
            return false;
        }

        private void ShowList()
        {
            foreach (View child in list.Children.ToArray())
            {
                list.Remove(child);
                child.Dispose();
            }
            for (int i = 0; i < listData.Count; i++)
            {
                list.Add(new TextLabel { Name = i == listIndex ? "selected" : "", Text = listData[i], PositionY = i * ListItemHeight });
            }
        }

        private void CloseList()
        {
            IsListOpened = false;
            Remove(list);
        }
    }
}
