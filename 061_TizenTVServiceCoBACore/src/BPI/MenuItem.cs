namespace Tizen.TV.Service.CoBA.BPI
{
    public enum VoiceMenuType
    {
        Full_title_with_marker,
        Custom,
    }

    /// <summary>How a menu item's title is shown.</summary>
    public enum MenuTitleType
    {
        Text,
        Image,
    }

    /// <summary>An entry of an element's context menu.</summary>
    public class MenuItem
    {
        public string ID { get; set; }

        public MenuTitleType TitleType { get; set; } = MenuTitleType.Text;

        public string Title { get; set; }

        public string TitleImage { get; set; }

        public bool Enable { get; set; } = true;

        public bool Visible { get; set; } = true;

        public VoiceMenuType VoiceType { get; set; } = VoiceMenuType.Full_title_with_marker;

        public int SelectLoadingTime { get; set; }

        public virtual void Update()
        {
        }

        public virtual void OnSelected()
        {
        }

        public virtual void OnFocused()
        {
        }

        public virtual void OnUnfocused()
        {
        }

        public virtual void OnHide()
        {
        }
    }
}
