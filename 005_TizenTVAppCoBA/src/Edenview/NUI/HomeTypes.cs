using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>The key names the home controllers switch on (Key.KeyPressedName).</summary>
    internal static class KeyCode
    {
        public const string Back = "XF86Back";
        public const string Exit = "XF86Exit";
        public const string Home = "XF86Home";
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Up = "Up";
        public const string Down = "Down";
    }

    /// <summary>Preset names of the FLUX components the home app's popups use.</summary>
    internal static class UIType
    {
        public const string C_InputFieldW_01 = "C_InputFieldW_01";
        public const string P_PopupBasicBottom_01 = "P_PopupBasicBottom_01";
    }

    /// <summary>A focus state that lasts a while (a popup): when it ends, focus returns to ReturnToState.</summary>
    internal class TemporaryState : FocusState
    {
        public TemporaryState(FocusType type, FocusType returnToState) : base(type)
        {
            ReturnToState = returnToState;
        }

        public FocusType ReturnToState { get; }
    }

    /// <summary>A popup holds the focus; the screen behind it is dimmed as DimType says.</summary>
    internal class PopupState : TemporaryState
    {
        public PopupState(FocusType returnToState, DimType dimType, bool returnToDefaultFocus = false)
            : base(FocusType.PopUp, returnToState)
        {
            DimType = dimType;
            ReturnToDefaultFocus = returnToDefaultFocus;
        }

        public DimType DimType { get; }

        /// <summary>When the popup closes, the target gets its default focus instead of the last one.</summary>
        public bool ReturnToDefaultFocus { get; }
    }

    /// <summary>The menu (side bar) holds the focus, alone or with the partial menu.</summary>
    internal class MenuState : FocusState
    {
        public MenuState(FocusType type) : base(type)
        {
        }
    }

    /// <summary>How many levels up the category tile stands from the tile looked for (NewPageModel.GetTile).</summary>
    internal static class CategoryType
    {
        /// <summary>A layer of the system page: layer, system tile, category.</summary>
        public const int System = 2;

        /// <summary>A tile of a layer: tile, layer, system tile, category.</summary>
        public const int Layer = 3;
    }

    /// <summary>The window size in layout units for an orientation.</summary>
    internal static class WindowSizeUtil
    {
        public static UnitSize GetWindowSize(bool portrait)
        {
            UnitSize size = TVWindow.GetWindowUnitSize(Window.Instance);
            int longSide = global::System.Math.Max(size.Width, size.Height);
            int shortSide = global::System.Math.Min(size.Width, size.Height);
            return portrait ? new UnitSize(shortSide, longSide) : new UnitSize(longSide, shortSide);
        }
    }

    /// <summary>
    /// The settings-menu items that act on the picture of the app behind: they are disabled while the home screen
    /// covers that picture and enabled again when it goes.
    /// </summary>
    internal static class ManageSettings
    {
        private const string AppName = "com.quavilor.tv.csfs";
        private static readonly string[] Items = { "picture_size", "zoom_and_position", "picture_fit_to_screen" };

        public static void DisableItems()
        {
            Tizen.TV.Service.Settings.Settings.DisableItemsByList(Items, Items.Length, AppName);
        }

        public static void EnableItems()
        {
            Tizen.TV.Service.Settings.Settings.EnableItemsByList(Items, Items.Length, AppName);
        }
    }

    internal static class SideBarUtil
    {
        /// <summary>The side bar's look that a category sends in its UI extension.</summary>
        public class SideBarExtension
        {
            public string color_table { get; set; }
            public string sidebar_system_colorpreset { get; set; }
            public string sidebar_system_color_normal { get; set; }
            public string sidebar_system_color_selected { get; set; }
            public string sidebar_system_color_disabled { get; set; }
            public string bg_colorchip { get; set; }
            public string sidebar_colorchip { get; set; }
            public string sidebar_fold_bg { get; set; }
            public string selected_icon { get; set; }
            public string lighting_url { get; set; }
            public string lighting_url_portrait { get; set; }
        }
    }

    /// <summary>A side-bar item made of other tiles; it is not a focus stop of its own.</summary>
    internal class CompositeTileView : TileView
    {
        public CompositeTileView(string presetName) : base(presetName)
        {
        }
    }

    /// <summary>A side-bar item: icon and title in a row.</summary>
    internal class SideBarItemTileViewPreset : PresetBase
    {
        public SideBarItemTileViewPreset()
        {
            var root = new Layout(LayoutTypes.Anchor) { Name = "RootLayout" };
            root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            AddToElementTree("1", root, "RootLayout");
            AddToElementTree("1-1", new ImageBox { Name = "Image" }, "Image");
            AddToElementTree("1-2", new TextBox { Name = "Title" }, "Title");
        }
    }

    /// <summary>A side-bar item with a round icon (the account tile).</summary>
    internal class SidebarItemCircleTileViewPreset : SideBarItemTileViewPreset
    {
    }
}
