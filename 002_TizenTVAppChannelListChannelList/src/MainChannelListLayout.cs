/*
 * Wraps a generated channel-list screen (the MainCHList base) and exposes its parts through
 * IChannelListLayout, so callers work with named properties instead of generated fields. The
 * constructor binds the category, favorite and channel lists and the edit button, sets the item
 * templates and registers speech callbacks by component name. The channel area in Layout_3 swaps
 * between the channel list and a no-channel view that is built on demand. That view lives in
 * noChannelView, which CreateNoChannelView, SetNoChannelsView, SetChannelsView,
 * GetNoChannelLayout, IsNoChannelLayout and CallDispose all share. SetAntennaLayout rebuilds the
 * antenna area for each variant and can detach the antenna frame and later reattach it at its old
 * position. The floating factories record each created view's Name by view type, and the lookups
 * return null until the matching create has run.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Prism.CHANNEL;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    public class MainChannelListLayout : MainCHList, IChannelListLayout
    {
        public RootLayout RootLayout { get; }
        public Layout CategoryFrame { get; }
        public TextBox CategoryHeader { get; }
        public ListBase CategoryList { get; }
        public Layout FavoriteFrame { get; }
        public TextBox FavoriteHeader { get; }
        public ListBase FavoriteList { get; }
        public ListBase ChannelList { get; }
        public ButtonBasicText EditButton { get; }
        public Layout AntennaLayout { get; private set; }
        /// <summary>
        /// Null until SetAntennaLayout runs. SortButton stays null for AntennaOnly, and both
        /// buttons are null for None or an unknown variant.
        /// </summary>
        public ButtonDropDown AntennaButton { get; private set; }
        public ButtonBasicIcon SortButton { get; private set; }
        #region private attributes
        /// <summary>
        /// Non-null exactly while a no-channel view exists, and IsNoChannelLayout reports that
        /// state.
        /// </summary>
        private Component_L_FlexV_7714C5F6 noChannelView = null;
        /// <summary>
        /// Starts at AntennaAndSort, so a first SetAntennaLayout(AntennaAndSort) does not hide the
        /// frame's existing children.
        /// </summary>
        private AntennaLayoutVariant currentAntennaLayoutVariant = AntennaLayoutVariant.AntennaAndSort;
        /// <summary>
        /// -1 means no position has been saved. The None branch of SetAntennaLayout stores the
        /// frame's sibling order before detaching it, and the re-add path restores it.
        /// </summary>
        private int antennaFrameSiblingOrder = -1;
        /// <summary>
        /// Maps each view type to the Name of the floating view created last for it. A later create
        /// for the same type overwrites the entry.
        /// </summary>
        private Dictionary<CLViewType, string> floatingTextBoxClassName = new Dictionary<CLViewType, string>();
        private Dictionary<CLViewType, string> floatingCheckBoxClassName = new Dictionary<CLViewType, string>();
        /// <summary>
        /// Tuple keys compare by value, so the new Tuple built in GetFloatingShadowClassName finds
        /// an entry stored by CreateFloatingShadow for the same pair.
        /// </summary>
        private Dictionary<Tuple<CLViewType, bool>, string> floatingShadowClassName = new Dictionary<Tuple<CLViewType, bool>, string>();
        #endregion //private attributes

        /// <summary>
        /// All components read here are fields and members of the base class, so they exist only
        /// after base(layer) has run.
        /// </summary>
        public MainChannelListLayout(Layer layer) : base(layer)
        {
            Logger.Performance("[BEGIN] " + nameof(MainChannelListLayout));
            Streamline.AnnotateChannelEnd(4);

            //----------------------------------------------
            //-- assign all components
            RootLayout = mMainCHList;

            //-- Category
            CategoryFrame = _componentL_Frame_FD042E4F;
            CategoryFrame.AutoTransparencyEnabled = true;
            CategoryHeader = _componentC_TextBoxSingleLine_01_8BA2F058;
            CategoryList = _componentP_ListV_01_80370AB9;
            // The selector receives both templates from XamlResources. The "as" cast yields null
            // if a key is missing or the resource is not a DataTemplate.
            CategoryList.ItemTemplate = new CategoryDataTemplateSelector
            {
                SingleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_53F7BCF0"] as Tizen.NUI.Binding.DataTemplate,
                DoubleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileDoubleLine_04_30500B04"] as Tizen.NUI.Binding.DataTemplate
            };

            // Lists frame
            var framedList = _mainList1L_Frame_F5B18F15 as Layout;
            framedList.AutoTransparencyEnabled = true;

            //- Favorite
            FavoriteFrame = _componentL_Frame_16AA238D;
            FavoriteFrame.AutoTransparencyEnabled = true;
            FavoriteFrame.Hide();
            FavoriteHeader = _componentC_TextBoxSingleLine_01_3D9FC37F;
            FavoriteList = _componentP_ListV_01_D133EADC;
            // Both slots get the same single-line template, so favorite items render single-line
            // whichever slot the selector picks.
            FavoriteList.ItemTemplate = new CategoryDataTemplateSelector
            {
                SingleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_B97B2AAC"] as Tizen.NUI.Binding.DataTemplate,
                DoubleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_B97B2AAC"] as Tizen.NUI.Binding.DataTemplate,
            };

            //-- Channel
            ChannelList = Layout_3._componentP_ListV_01_11C5F317;
            ChannelList.PageScrollRecycleEnabled = true;

            //-- Antenna
            AntennaLayout = Layout_1; //@NOTE: replaced in SetAntennaLayout

            //-- Edit
            EditButton = _componentC_ButtonBasicText_01_93A41D75;

            // Callbacks are keyed by tile component names. The three category-style keys cover the
            // two templates set on CategoryList and the one set on FavoriteList.
            TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_006BA2CD", TTSLogic.ChannelItemTTSCallback);
            TTSManager.Instance.AddTTSCallback("_componentC_TextTileDoubleLine_02_9BBCF9D3", TTSLogic.ChannelItemTTSCallback);
            TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_53F7BCF0", TTSLogic.CategoryItemTTSCallback);
            TTSManager.Instance.AddTTSCallback("_componentC_TextTileDoubleLine_04_30500B04", TTSLogic.CategoryItemTTSCallback);
            TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_B97B2AAC", TTSLogic.CategoryItemTTSCallback);

            Logger.Debug($"RootLayout={RootLayout}");
            Logger.Debug($"CategoryList={CategoryList}");
            Logger.Debug($"FavoriteList={FavoriteList}");
            Logger.Debug($"ChannelList={ChannelList}");
            Logger.Debug($"EditButton={EditButton}");
            Logger.Performance("[END] " + nameof(MainChannelListLayout));
        }

        /// <summary>
        /// Disposes the no-channel view before the layout itself and clears the field, so
        /// IsNoChannelLayout returns false afterwards.
        /// </summary>
        public void CallDispose()
        {
            Logger.Debug(""); 
            
            if (noChannelView != null)
            {
                noChannelView.Dispose();
                noChannelView = null;
            }

            Dispose();
        }
        public void SetCategoriesVisibility(bool visible)
        {
            Logger.Debug($"visible={visible}");

            if (!visible)
            {
                CategoryList.Hide();
            }
            else
            {
                CategoryList.Show();
            }
        }
        /// <summary>
        /// Hides or shows the whole root, whereas SetCategoriesVisibility toggles only the category
        /// list and leaves its frame and header as they are.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            Logger.Debug($"visible={visible}");

            if (!visible)
            {
                RootLayout.Hide();
            }
            else
            {
                RootLayout.Show();
            }
        }
        /// <summary>
        /// Builds the view at most once while noChannelView is set, so repeated calls reuse it. It
        /// is not attached anywhere here.
        /// </summary>
        private void CreateNoChannelView()
        {
            Logger.Debug("");
            if (noChannelView == null)
            {
                noChannelView = new Component_L_FlexV_7714C5F6();

                #region Taiwan_tunerless

                // For that product check, the default image stays in the tree but hidden, and a
                // replacement image is added to the same parent.
                if (TVSUtil.IsTaiwanTunerlessProduct())
                {
                    Logger.Debug("tunerless");
                    //@NOTE: hide default view and create a replacement
                    noChannelView.ImageBox_1.Hide();
                    noChannelView.ImageBox_1.GetParent().Add(new Component_C_ImageBox_01_EABD8BCDEx());
                }
                #endregion //Taiwan_tunerless
            }
        }
        /// <summary>
        /// Replaces the channel list in Layout_3 with the no-channel view. SetChannelsView is the
        /// call that reverses this swap.
        /// </summary>
        public void SetNoChannelsView()
        {
            Logger.Debug("-- start RootLayout");

            //-- remove channel list
            Layout_3.Remove(this.ChannelList);

            CreateNoChannelView();
            Layout_3.Add(noChannelView);
            Logger.Debug("-- end");
        }
        /// <summary>
        /// Does nothing unless a no-channel view exists. The view is removed from Layout_3 before
        /// disposal, and the field is cleared so the next SetNoChannelsView or GetNoChannelLayout
        /// builds a fresh one.
        /// </summary>
        public void SetChannelsView()
        {
            Logger.Debug("-- start RootLayout");
            if (noChannelView != null)
            {
                Logger.Debug("removing");
            //-- remove default no channel layout
            Layout_3.Remove(noChannelView);
            
            //-- add chanel list
                 Layout_3.Add(this.ChannelList);

                
                Logger.Debug("disposing noChannelView");
                noChannelView.Dispose();
                noChannelView = null;
            }

            Logger.Debug("-- end");
        }
        /// <summary>
        /// Creates the view if needed without attaching it, then wraps its text box and two
        /// buttons. Each call returns a new wrapper with key handlers subscribed again, and only
        /// that wrapper's Dispose removes them.
        /// </summary>
        public NoChannelLayout GetNoChannelLayout()
        {
            Logger.Debug("start");
            CreateNoChannelView();

            var noChannel = new NoChannelLayout
            {
                TextBox = noChannelView._componentC_TextBoxMultiLine_01_939FFD1C,
                ScanButton = noChannelView._componentC_ButtonBasicText_01_C51E46B4,
                CancelButton = noChannelView._componentC_ButtonBasicText_01_5574D3C7,
            };

            //-- add callbacks
            noChannel.AddCallbacks();

            return noChannel;
        }
        public bool IsNoChannelLayout()
        {
            Logger.Debug($"noChannelView !=? null -> {noChannelView != null} ");
            return (noChannelView != null);
        }
        /// <summary>
        /// The single-line variants share one option type and the double-line variants share
        /// another, both placed at unit position (2, 0). An unknown variant logs an error and
        /// yields a null option, but the speech string is still computed for it.
        /// </summary>
        public ValueTuple<ListOption, string> GetListOption(ListOptionVariant variant, ComponentBase parent)
        {
            ListOption listOption = null;

            switch (variant)
            {
                case ListOptionVariant.SingleLineal:
                case ListOptionVariant.SingleLineFavorite:
                    listOption = new Component_P_ListOption_02_BA9DACF8();
                    listOption.UnitPosition = new UnitPosition(2, 0);
                    break;

                case ListOptionVariant.DoubleLine:
                case ListOptionVariant.DoubleLineCategory:
                    listOption = new Component_P_ListOption_02_D89ADECE();
                    listOption.UnitPosition = new UnitPosition(2, 0);
                    break;

                default:
                    Logger.Error($"Not valid variant={variant}");
                    break;
            }

            return (listOption, TTSLogic.GetFirstEntryTTS(variant));
        }

        /// <summary>
        /// Shows the antenna area for the variant and updates AntennaLayout, AntennaButton and
        /// SortButton to match. None or an unknown variant detaches the whole frame from its flex
        /// parent.
        /// </summary>
        public void SetAntennaLayout(AntennaLayoutVariant variant)
        {
            Logger.Debug($"variant={variant}");
            var antennaLayout = _componentL_Frame_58821ABF as Layout;
            antennaLayout.AutoTransparencyEnabled = true;

            // put the antenna frame back if an earlier call removed it
            if ((variant == AntennaLayoutVariant.AntennaAndSort || variant == AntennaLayoutVariant.AntennaOnly) && antennaLayout.GetParent() == null)
            {
                // Add appends at the end, so the saved order moves the frame back. For example, a
                // frame removed at sibling order 1 is re-added last and then set back to 1.
                _componentL_FlexV_FC7E8C6D.Add(antennaLayout);
                if (antennaFrameSiblingOrder >= 0)
                {
                    antennaLayout.SiblingOrder = antennaFrameSiblingOrder;
                }
            }

            // hide currently shown widgets
            if(currentAntennaLayoutVariant != variant)
            {
                Logger.Debug($"Changing from {currentAntennaLayoutVariant} to {variant}");
                currentAntennaLayoutVariant = variant;

                foreach (View v in antennaLayout.Children)
                {
                    Logger.Debug("hidding " + v.Name);
                    v.Hide();
                }
            }

            switch (variant)
            {
                case AntennaLayoutVariant.AntennaAndSort:
                    // The properties now point at this variant's child and its dropdown and icon
                    // buttons.
                    var antennaSort = antennaLayout.GetChildOrCreate<Component_L_Frame_3E6472E8Ex>();
                    AntennaLayout = antennaSort;
                    AntennaButton = antennaSort._componentC_ButtonDropdown_01_05B26D1A;
                    SortButton = antennaSort._componentC_ButtonBasicIcon_01_BF5C0245;
                    // Callbacks are keyed by the field name string that nameof produces. They are
                    // registered again on every call with this variant.
                    TTSManager.Instance.AddTTSCallback(nameof(antennaSort._componentC_ButtonDropdown_01_05B26D1A), TTSLogic.AntennaButtonCallback);
                    TTSManager.Instance.AddTTSCallback(nameof(antennaSort._componentC_ButtonBasicIcon_01_BF5C0245), TTSLogic.SortButtonCallback);
                    break;

                case AntennaLayoutVariant.AntennaOnly:
                    var antenna = antennaLayout.GetChildOrCreate<Component_L_Frame_A9260F27Ex>();
                    AntennaLayout = antenna;
                    AntennaButton = antenna._componentC_ButtonDropdown_01_108D1107;
                    SortButton = null;
                    TTSManager.Instance.AddTTSCallback(nameof(antenna._componentC_ButtonDropdown_01_108D1107), TTSLogic.AntennaButtonCallback);
                    break;

                // The default case shares the None branch, so an unknown variant removes the whole
                // antenna frame. An antenna variant in a later call puts the frame back.
                default:
                case AntennaLayoutVariant.None:
                    AntennaButton = null;
                    SortButton = null;
                    AntennaLayout = null;
                    // The order is saved only while the frame is attached. A second None call
                    // therefore keeps the position saved by the first.
                    if (antennaLayout.GetParent() != null)
                    {
                        antennaFrameSiblingOrder = antennaLayout.SiblingOrder;
                    }
                    // Remove is called even when the frame is already detached.
                    _componentL_FlexV_FC7E8C6D.Remove(_componentL_Frame_58821ABF);
                    break;
            }

            // Re-lays out the parent after the frame was added or removed.
            _componentL_FlexV_FC7E8C6D.UpdateLayout();

            if (AntennaButton != null)
            {
                // The antenna button text is cleared on every call that leaves a button set.
                AntennaButton.Text = "";
            }
        }

        /// <summary>
        /// Both PIG members only log here; this layout shows no PIG.
        /// </summary>
        public void ShowPIG(LockVariant variant, ChannelItemData data )
        {
            Logger.Debug("no pig in landscape");
        }
        public void HidePIG()
        {
            Logger.Debug("no pig in landscape");
        }
        /// <summary>
        /// Only DropDownMenuCenterFloating is supported, anchored center-left at zero offset. Any
        /// other type logs a fatal error and returns null without recording a name.
        /// </summary>
        public Layout CreateFloatingTextBox(CLViewType clViewType, ComponentBase parent)
        {
            Logger.Debug($"clViewType={clViewType}");
            Layout floating = null;

            switch (clViewType)
            {
                case CLViewType.DropDownMenuCenterFloating:
                    floating = new Component_L_FlexV_F7CD76B1()
                    {
                        PivotPoint = PivotPoint.CenterLeft,
                        ParentOrigin = ParentOrigin.CenterLeft,
                        PositionUsesPivotPoint = true,
                        UnitPosition = new UnitPosition(0, 0),
                    };
                    break;

                default:
                    break;
            }

            if (floating == null)
            {
                Logger.Fatal($"Fail to create Layout of type {clViewType}");
                return null;
            }

            floatingTextBoxClassName[clViewType] = floating.Name;
            return floating;
        }
        /// <summary>
        /// Looks up the recorded Name and searches parent for a child with it. Returns null if no
        /// create ran for the type, no child has that name, or the child is not a Layout.
        /// </summary>
        public Layout GetFloatingTextBox(CLViewType clViewType, ComponentBase parent)
        {
            if(floatingTextBoxClassName.TryGetValue(clViewType, out String className))
            {
                Logger.Debug("className=" + className);
                Layout floatingTextBox = parent.FindChildByName(className) as Layout;

                if (floatingTextBox != null)
                {
                    return floatingTextBox;
                }
            }

            Logger.Debug($"Fail to get name of type {clViewType}");
            return null;
        }
        /// <summary>
        /// Two drop-down types are supported, both centered at zero offset. Any other type falls
        /// through the switch, logs a fatal error and returns null.
        /// </summary>
        public Layout CreateFloatingCheckBox(CLViewType clViewType)
        {
            Logger.Debug($"clViewType={clViewType}");
            Layout floating = null;

            switch (clViewType)
            {
                case CLViewType.DropDownMenuRightSideFloating:
                    floating = new Component_L_Frame_1530DD42()
                    {
                        PivotPoint = PivotPoint.Center,
                        ParentOrigin = ParentOrigin.Center,
                        PositionUsesPivotPoint = true,
                        UnitPosition = new UnitPosition(0, 0),
                    };
                    break;

                case CLViewType.DropDownMenuCenterFloating:
                    floating = new Component_L_Frame_172C4C8C()
                    {
                        PivotPoint = PivotPoint.Center,
                        ParentOrigin = ParentOrigin.Center,
                        PositionUsesPivotPoint = true,
                        UnitPosition = new UnitPosition(0, 0),
                    };
                    break;
            }

            if (floating != null)
            {
                floatingCheckBoxClassName[clViewType] = floating.Name;
                return floating;
            }
            
            Logger.Fatal($"Fail to create Layout of type {clViewType}");
            return null;
        }
        /// <summary>
        /// Returns the Name recorded by CreateFloatingCheckBox, or null with a fatal log if that
        /// type was never created.
        /// </summary>
        public string GetFloatingCheckBoxClassName(Common.CLViewType clViewType)
        {

            if (floatingCheckBoxClassName.ContainsKey(clViewType))
            {
                return floatingCheckBoxClassName[clViewType];
            }

            Logger.Fatal($"Fail to get name of type {clViewType}");
            return null;
        }
        /// <summary>
        /// Only DropDownMenuCenterFloating is supported, and the circle flag chooses between two
        /// shadow components. The key is built after the switch so the failure log can show the
        /// (type, circle) pair.
        /// </summary>
        public Layout CreateFloatingShadow(CLViewType clViewType, bool circle)
        {
            Logger.Debug($"clViewType={clViewType}");
            Layout floating = null;

            switch (clViewType)
            {
                case CLViewType.DropDownMenuCenterFloating:
                    if (!circle)
                    {
                        floating = new Component_L_FlexV_5DB8B83AEx()
                        {
                            PivotPoint = PivotPoint.Center,
                            ParentOrigin = ParentOrigin.Center,
                            PositionUsesPivotPoint = true,
                            UnitPosition = new UnitPosition(0, 0),
                        };
                    }
                    else
                    {
                        floating = new Component_L_FlexV_7A50C45EEx()
                        {
                            PivotPoint = PivotPoint.Center,
                            ParentOrigin = ParentOrigin.Center,
                            PositionUsesPivotPoint = true,
                            UnitPosition = new UnitPosition(0, 0),
                        };
                    }
                    break;
            }
                        Tuple<CLViewType, bool> key = new Tuple<CLViewType, bool>(clViewType, circle);

            if (floating != null)
            {
                floatingShadowClassName[key] = floating.Name;
                return floating;
            }
            else    
            {
                Logger.Fatal($"Fail to create Layout of type {key}");
            }


            return null;
        }
        /// <summary>
        /// Returns null with a fatal log unless CreateFloatingShadow succeeded earlier for the same
        /// type and flag.
        /// </summary>
        public string GetFloatingShadowClassName(CLViewType clViewType, bool circle)
        {
            Tuple<CLViewType, bool> key = new Tuple<CLViewType, bool>(clViewType, circle);

            if(floatingShadowClassName.ContainsKey(key))
            {
                return floatingShadowClassName[key];
            }

            Logger.Fatal($"Fail to get name of type {key}");
            return null;
        }
    }
}
