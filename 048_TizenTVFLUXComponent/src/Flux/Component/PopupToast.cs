namespace Tizen.TV.FLUX.Component
{
    /// <summary>A toast: one message text.</summary>
    public partial class PopupToast : Component
    {
        private readonly Tizen.NUI.BaseComponents.TextLabel message = new Tizen.NUI.BaseComponents.TextLabel { Name = "MessageText" };

        public PopupToast(string presetName) : base(presetName, "PopupToast")
        {
            Add(message);
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }
    }
}
