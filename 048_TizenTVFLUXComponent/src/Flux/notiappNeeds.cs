// FLUX core (own code, namespace Tizen.TV.FLUX) additions that 031 (notification app) uses: the screen rotation
// type, the named animation curves and FluxAnimation (an animation that also reports its progress point); in
// Tizen.TV.FLUX.Component the image load state, the loading circle, the bottom popup, the check tile text and
// state, button capsule shapes, and lists fed by a bridge of groups (item views made again on each change).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>How far the screen is turned; the orientation names are the same turns.</summary>
    public enum RotationType
    {
        None = 0,
        Clockwise90 = 1,
        Clockwise180 = 2,
        Clockwise270 = 3,
        Vertical = None,
        Horizontal = Clockwise90,
        HorizontalReversed = Clockwise180,
        VerticalReversed = Clockwise270,
    }

    /// <summary>The named motion curves of the FLUX design.</summary>
    public enum AnimationStyle
    {
        Basic,
        In,
        Out,
        Elastic,
    }

    public static class Style
    {
        /// <summary>The alpha function of a named motion curve.</summary>
        public static AlphaFunction GetAlphaFunction(AnimationStyle style)
        {
            switch (style)
            {
                case AnimationStyle.In:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseIn);
                case AnimationStyle.Out:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
                case AnimationStyle.Elastic:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
                default:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOut);
            }
        }
    }

    /// <summary>
    /// An animation of view properties that raises ProgressReached when it passes ProgressNotification.
    /// On this host an animation ends at once with its final values, so the progress point is passed at
    /// the loop's next turn after Play (before Finished).
    /// </summary>
    public class FluxAnimation : Animation
    {
        public FluxAnimation() : base() { }

        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds) { }

        public new event EventHandler ProgressReached;

        public new void Play()
        {
            // Posted before base.Play posts Finished, so the progress point comes first.
            if (ProgressNotification > 0f)
            {
                HostLoop.Post(() => ProgressReached?.Invoke(this, EventArgs.Empty));
            }
            base.Play();
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The capsule shapes of a button (which ends are rounded).</summary>
    public class ButtonBase : Component
    {
        public ButtonBase(string presetName, string componentType) : base(presetName, componentType) { }

        public enum CapsuleTypes
        {
            None,
            RoundedCapsule,
            Left,
            Right,
            // Name the settings menu (033) uses.
            Somewhat = RoundedCapsule,
        }
    }

    public partial class ButtonBasicText
    {
        /// <summary>A button of a template style with a capsule shape and a data text (the label when given).</summary>
        public ButtonBasicText(string templateStyle, string dataText, ButtonBase.CapsuleTypes capsuleType) : this(templateStyle)
        {
            CapsuleType = capsuleType;
            if (dataText != null)
            {
                Text = dataText;
            }
        }

        public ButtonBase.CapsuleTypes CapsuleType { get; set; }
    }

    public partial class ImageBox
    {
        public enum LoadingStatusTypes { Preparing, Loading, Ready, Failed, Loaded = Ready, LoadingSucceeded = Ready }

        /// <summary>The names ScaleType takes.</summary>
        public static partial class ScaleTypes
        {
            public const string FitCenter = "FitCenter";
            public const string CenterCrop = "CenterCrop";
        }

        public class ResourceReadyEventArgs : EventArgs { }

        private EventHandler<ResourceReadyEventArgs> resourceReady;
        private bool resourceReadyHooked;

        /// <summary>Raised when the image of the url set last is loaded (or failed to load).</summary>
        public event EventHandler<ResourceReadyEventArgs> ResourceReady
        {
            add
            {
                resourceReady += value;
                if (!resourceReadyHooked)
                {
                    resourceReadyHooked = true;
                    image.ResourceReady += (s, e) => resourceReady?.Invoke(this, new ResourceReadyEventArgs());
                }
            }
            remove { resourceReady -= value; }
        }

        /// <summary>Ready when the url names a remote image or a file that exists, else Failed.</summary>
        public LoadingStatusTypes LoadingStatus
        {
            get
            {
                string url = ResourceUrl;
                if (string.IsNullOrEmpty(url))
                {
                    return LoadingStatusTypes.Preparing;
                }
                return url.StartsWith("http") || global::System.IO.File.Exists(url) ? LoadingStatusTypes.Ready : LoadingStatusTypes.Failed;
            }
        }
    }

    /// <summary>A loading indicator (a turning circle); shown while something loads.</summary>
    public partial class Loading : Component
    {
        public enum IndicatorSizeType { Small, Medium, Large }

        public Loading(string presetName) : base(presetName, "Loading") { }

        public IndicatorSizeType IndicatorSize { get; set; }
    }

    /// <summary>A popup at the bottom of the screen.</summary>
    public partial class PopupBottom : PopupToastBase
    {
        public PopupBottom(string presetName) : base(presetName) { }

        /// <summary>The number of buttons; setting it makes the missing ones (without text).</summary>
        public new int ButtonCount
        {
            get => base.ButtonCount;
            set
            {
                for (int i = base.ButtonCount; i < value; i++)
                {
                    SetButtonText(i, string.Empty);
                }
            }
        }
    }

    public partial class TextTileSingleLine
    {
        private readonly TextLabel mainLabel = new TextLabel { Name = "MainText" };
        private bool mainLabelAdded;

        /// <summary>The text of the tile.</summary>
        public string MainText
        {
            get => mainLabel.Text;
            set
            {
                if (!mainLabelAdded)
                {
                    mainLabelAdded = true;
                    Add(mainLabel);
                }
                mainLabel.Text = value;
            }
        }

        /// <summary>The check box state (shown as the Selected state).</summary>
        public bool Checked
        {
            get => Selected;
            set => Selected = value;
        }
    }

    public abstract partial class Bridge
    {
        internal ListBase List { get; set; }


        /// <summary>The list shows the bridge's data again after a change.</summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataReset() => List?.ReloadFromBridge();
    }

    public partial class ListBase
    {
        /// <summary>An item view the list has made from its bridge.</summary>
        public class Item
        {
            public int GroupIndex { get; internal set; }
            public int ItemIndex { get; internal set; }
            public Component ItemView { get; internal set; }
        }

        private readonly List<Item> bridgeItems = new List<Item>();

        public bool AutoFocusEnabled { get; set; }
        public bool ScrollBarEnable { get; set; }
        public int ColumnGap { get; set; }
        public int RowGap { get; set; }
        public int GroupGap { get; set; }
        public int TitleGap { get; set; }
        public bool BounceBackEnabled { get; set; }
        public bool PushedBackEnabled { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public bool RemindEnabled { get; set; }

        public Bridge GetBridge() => bridge;

        /// <summary>The item views made from the bridge (made at the first call after SetBridge).</summary>
        public List<Item> GetLoadedItems()
        {
            EnsureBridgeItems();
            return new List<Item>(bridgeItems);
        }

        /// <summary>Focuses the item of the bridge's data at that place.</summary>
        public bool SetFocusTo(int groupIndex, int itemIndex)
        {
            EnsureBridgeItems();
            return FocusItem(groupIndex, itemIndex);
        }

        /// <summary>The place of the focused item, or -1, -1 when no item of this list has the focus.</summary>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            Item item = bridgeItems.Find(i => i.ItemView == focused);
            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
        }

        /// <summary>All items are shown at once here, so there is nothing to scroll.</summary>
        public void ScrollTo(int groupIndex, int itemIndex) { }

        private void EnsureBridgeItems()
        {
            if (bridge != null && bridge.List != this)
            {
                ReloadFromBridge();
            }
        }

        /// <summary>Makes the item views again from the bridge's groups; the focused place is kept.</summary>
        internal void ReloadFromBridge()
        {
            if (bridge == null)
            {
                return;
            }
            bridge.List = this;
            GetFocusedItemIndex(out int focusedGroup, out int focusedItem);
            foreach (Item old in bridgeItems)
            {
                Remove(old.ItemView);
                bridge.OnDestroyItemView(old.ItemView);
            }
            bridgeItems.Clear();
            groups.Clear();
            for (int g = 0; g < bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < bridge.GetItemCount(g); i++)
                {
                    Component view = bridge.OnCreateItemView(bridge.GetItemViewType(g, i));
                    if (view == null)
                    {
                        continue;
                    }
                    AddItem(g, view);
                    bridge.OnBindItemView(view, g, i);
                    bridgeItems.Add(new Item { GroupIndex = g, ItemIndex = i, ItemView = view });
                }
            }
            if (focusedGroup >= 0)
            {
                int count = focusedGroup < groups.Count ? groups[focusedGroup].Count : 0;
                if (count > 0)
                {
                    FocusItem(focusedGroup, Math.Min(focusedItem, count - 1));
                }
            }
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class ComponentBase
    {
        private readonly Dictionary<string, Dictionary<string, object>> stateProperties = new Dictionary<string, Dictionary<string, object>>();

        // UnitPositionX / UnitPositionY: in the core (Component/ComponentMembers.cs).

        /// <summary>Sets the value a property takes in a state (e.g. the scale when focused).</summary>
        public void UpdateStateProperty(string state, string property, object value)
        {
            if (!stateProperties.TryGetValue(state, out var properties))
            {
                stateProperties[state] = properties = new Dictionary<string, object>();
            }
            properties[property] = value;
        }
    }

    public partial class TextBox
    {
        public bool EnableMarkup { get; set; }
    }

    public static partial class Constant
    {
        /// <summary>The values of TextBox.OverflowOption.</summary>
        public static partial class TextOverflowType
        {
            public const int None = 0;
            public const int Ellipsis = 1;
            public const int Marquee = 2;
        }
    }

    public partial class ButtonBasicText
    {
        public UnitSize MinimumUnitSize { get; set; }
    }

    public partial class FluxLayoutParam
    {
        /// <summary>The layout type (the name 031 reads).</summary>
        public LayoutTypes type { get => LayoutType; set => LayoutType = value; }
    }

    public partial class Layout
    {
        /// <summary>Adds a child at a place among the children (0 is first).</summary>
        public void Insert(int index, View child)
        {
            Add(child);
            if (index <= 0)
            {
                child.LowerToBottom();
            }
        }
    }
}
