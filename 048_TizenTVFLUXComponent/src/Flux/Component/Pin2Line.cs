namespace Tizen.TV.FLUX.Component
{
    /// <summary>A two-row PIN field: the PIN is entered in the first row and confirmed in the second.</summary>
    public class Pin2Line : PinBase
    {
        public Pin2Line(uint pinBoxCount = 4) : base("C_PIN1Line_01", 2, pinBoxCount)
        {
            if (PresetManager.GetPreset(presetName) is CPin1Line preset)
            {
                elements = preset.elements;
                elementName = preset.ElementName;
                for (int num = 0; num < pinBoxCount * 2; num++)
                {
                    preset.CreatePinBox(num + 1, pinBoxSize, pinNumSize);
                }
                AddActionToUIPlate();
                CreateTree();
                RegisterPinBoxFinishedEvent();
            }
            AddElement("ConfirmMessage", new TextBox("C_TextBoxSingleLine_01"));
        }

        public string EnterMessageText
        {
            get => (GetElement("Message") as TextBox)?.Text;
            set
            {
                if (GetElement("Message") is TextBox message)
                {
                    message.Text = value;
                }
            }
        }

        public string ConfirmMessageText
        {
            get => (GetElement("ConfirmMessage") as TextBox)?.Text;
            set => (GetElement("ConfirmMessage") as TextBox).Text = value;
        }
    }
}
