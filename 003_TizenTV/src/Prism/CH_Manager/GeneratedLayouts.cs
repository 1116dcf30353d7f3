// Generated Prism layouts of the channel manager whose code was not in the repo, in their plainest code form: each
// builds the named views the present code looks up (the x:Name fields) and calls InitializeAppLogic, which the
// *Ex subclasses override.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.CH_Manager
{
    /// <summary>A row with an image (the popup background) behind the information area.</summary>
    public class Info_Area2_L_FlexH_61D87E63 : Layout
    {
        public ImageBox _componentC_ImageBox_01_F73C3C4A;

        public Info_Area2_L_FlexH_61D87E63() : base(LayoutTypes.FlexH)
        {
            Name = "Info_Area2_L_FlexH_61D87E63";
            _componentC_ImageBox_01_F73C3C4A = new ImageBox { Name = "_componentC_ImageBox_01_F73C3C4A" };
            Add(_componentC_ImageBox_01_F73C3C4A);
            InitializeAppLogic();
        }

        protected virtual void InitializeAppLogic() { }
    }

    /// <summary>The portrait row with the image behind the remove area.</summary>
    public class Info_Area2_P_L_FlexH_D722B7FA : Layout
    {
        public ImageBox _componentC_ImageBox_01_7DBAF164;

        public Info_Area2_P_L_FlexH_D722B7FA() : base(LayoutTypes.FlexH)
        {
            Name = "Info_Area2_P_L_FlexH_D722B7FA";
            _componentC_ImageBox_01_7DBAF164 = new ImageBox { Name = "_componentC_ImageBox_01_7DBAF164" };
            Add(_componentC_ImageBox_01_7DBAF164);
            InitializeAppLogic();
        }

        protected virtual void InitializeAppLogic() { }
    }

    /// <summary>The row of programme details (time, icons) under the title.</summary>
    public class Info_Area1_L_FlexH_0833D435Ex : Layout
    {
        public TextBox _componentC_TextBoxSingleLine_01_Time;

        public Info_Area1_L_FlexH_0833D435Ex() : base(LayoutTypes.FlexH)
        {
            Name = "Info_Area1_L_FlexH_0833D435";
            _componentC_TextBoxSingleLine_01_Time = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_Time" };
            Add(_componentC_TextBoxSingleLine_01_Time);
        }
    }

    /// <summary>The channel list of the channel manager (a vertical list of channel tiles).</summary>
    public class ChannelList_P_ListV_01_C0222EE4Ex : ListV
    {
        public ChannelList_P_ListV_01_C0222EE4Ex() : base("P_ListV_01")
        {
            Name = "ChannelList_P_ListV_01_C0222EE4";
        }
    }

    /// <summary>The rename box: a text field with a description and a "n/max" counter (landscape).</summary>
    public class CMInputFieldLayout : RootLayout
    {
        public CMInputFieldLayout(Layer parent, LayoutTypes type, bool enableDefaultBackground) : base(parent, type, enableDefaultBackground)
        {
            Name = "CMInputFieldLayout";
            Layout_1_1 = new Layout(LayoutTypes.FlexV) { Name = "Layout_1_1" };
            DescriptionTextBox = new TextBox("C_TextBoxSingleLine_01") { Name = "DescriptionTextBox" };
            InputField = new InputFieldStack("C_InputField_01") { Name = "InputField" };
            CounterTextBox = new TextBox("C_TextBoxSingleLine_01") { Name = "CounterTextBox" };
            Layout_1_1.Add(DescriptionTextBox);
            Layout_1_1.Add(InputField);
            Layout_1_1.Add(CounterTextBox);
            Add(Layout_1_1);
        }

        public Layout Layout_1_1 { get; }

        public TextBox DescriptionTextBox { get; }

        public InputFieldStack InputField { get; }

        public TextBox CounterTextBox { get; }
    }

    /// <summary>The rename box in portrait.</summary>
    public class CMInputFieldPortraitLayout : CMInputFieldLayout
    {
        public CMInputFieldPortraitLayout(Layer parent, LayoutTypes type, bool enableDefaultBackground) : base(parent, type, enableDefaultBackground)
        {
            Name = "CMInputFieldPortraitLayout";
        }
    }
}

namespace Tizen.TV.Prism.CHANNEL
{
    /// <summary>The number-key box: a keypad background image and the text box of the typed channel number.</summary>
    public class MainNumberkeyCHList : RootLayout
    {
        public RootLayout mMainNumberkeyCHList;
        public ImageBox _componentC_ImageBox_01_CD05C6C4;
        public TextBox _componentC_TextBoxSingleLine_01_EFD52173;

        public MainNumberkeyCHList(Layer parent, LayoutTypes type, bool enableDefaultBackground) : base(parent, type, enableDefaultBackground)
        {
            Name = "MainNumberkeyCHList";
            mMainNumberkeyCHList = this;
            _componentC_ImageBox_01_CD05C6C4 = new ImageBox { Name = "_componentC_ImageBox_01_CD05C6C4" };
            _componentC_TextBoxSingleLine_01_EFD52173 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_EFD52173" };
            Add(_componentC_ImageBox_01_CD05C6C4);
            Add(_componentC_TextBoxSingleLine_01_EFD52173);
            InitializeAppLogic();
        }

        protected virtual void InitializeAppLogic() { }
    }
}
