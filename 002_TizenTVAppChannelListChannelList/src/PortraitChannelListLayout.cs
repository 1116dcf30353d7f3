/*
 * Builds the portrait channel-list screen on top of a XAML-generated base class, exposing its
 * generated lists, frames and buttons as properties and managing a PIG preview, a no-channels
 * view, an antenna/sort bar and floating overlay layouts. The constructor creates one
 * VideoCanvasView; ShowPIG attaches it to the current PIG layout's media component and HidePIG
 * detaches it again. SetNoChannelsView and SetChannelsView swap ChannelList and a lazily created
 * no-channel view inside the same frame. The Create* floating methods record each new layout's
 * Name per view type so that the Get* methods can later look up the instance by that name.
 * CallDispose undoes the constructor's window hint and releases owned views, so it must be the
 * last call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.CHANNEL;
using Tizen.TV.Prism.STANDARD;
using Tizen.TV.Broadcast.TVWindowControl;
using Layer = Tizen.NUI.Layer;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.App.ChannelList.ChannelList
{
  /// <summary>
  /// Portrait implementation of IChannelListLayout; most properties are assigned once in the
  /// constructor from generated child fields.
  /// </summary>
  public class PortraitChannelListLayout : MainCHListPortrait, IChannelListLayout
  {
    // need to add layouts defined in XAML file as public properties so they can be accessed by other classes
    public RootLayout RootLayout { get; }
    public Layout CategoryFrame { get; }
    public TextBox CategoryHeader { get; }
    public ListBase CategoryList { get; }
    public Layout FavoriteFrame { get; }
    public TextBox FavoriteHeader { get; }
    public ListBase FavoriteList { get; }
    public ListBase ChannelList { get; }
    public ButtonBasicText EditButton { get; }

    // private layout that is constructed dynamically depending on state
    public Layout AntennaLayout { get; private set; } = null;

    // Parent component must be set for these buttons. Use Focus.EnterKey() handlers to call popups.
    public ButtonDropDown AntennaButton { get; private set; } = null;
    public ButtonBasicIcon SortButton { get; private set; } = null;

    private Component_L_Frame_681B901D noChannelView = null;

    private VideoCanvasView videoCanvasView = null;

    /// <summary>
    /// Starts at AntennaAndSort, so a first SetAntennaLayout(AntennaAndSort) call sees no change
    /// and removes nothing from the antenna frame.
    /// </summary>
    private AntennaLayoutVariant currentAntennaLayoutVariant = AntennaLayoutVariant.AntennaAndSort;
    /// <summary>
    /// -1 means no saved position; the None case of SetAntennaLayout stores the frame's
    /// SiblingOrder here before removing it, and a later re-add restores it.
    /// </summary>
    private int antennaFrameSiblingOrder = -1;

    /// <summary>
    /// Paired with currentVariant: SetPIGVariant keeps this layout while the requested variant is
    /// unchanged and builds a new one otherwise.
    /// </summary>
    private IPIGInfoLayout pigLayout = null;
    private LockVariant currentVariant = LockVariant.NoLock;
    /// <summary>
    /// The single item whose PropertyChanged this class is subscribed to; ShowPIG moves the
    /// subscription and HidePIG drops it.
    /// </summary>
    private ChannelItemData channelData = null;
    private LayoutManager layoutManager = null;

    /// <summary>
    /// Holds the Name of the most recently created layout for each view type; creating again for
    /// the same type overwrites the entry.
    /// </summary>
    private Dictionary<CLViewType, string> floatingTextBoxClassName = new Dictionary<CLViewType, string>();
    private Dictionary<CLViewType, string> floatingCheckBoxClassName = new Dictionary<CLViewType, string>();
    /// <summary>
    /// Tuple keys compare by value, so the fresh key built in GetFloatingShadowClassName finds the
    /// entry stored by CreateFloatingShadow.
    /// </summary>
    private Dictionary<Tuple<CLViewType, bool>, string> floatingShadowClassName = new Dictionary<Tuple<CLViewType, bool>, string>();

    public PortraitChannelListLayout(Layer layer, LayoutManager layoutManager) : base(layer)
    {
      Logger.Performance("[BEGIN] PortraitChannelListLayout");
      Logger.Debug($"layer={layer}");

      // Set to "1" for the lifetime of this layout and reset to "0" in CallDispose.
      Window.Instance.AddAuxiliaryHint("wm.tvs.win.use.tvs", "1");
      RootLayout = mMainCHListPortrait;

      CategoryFrame = _componentL_Frame_B827080E;
      CategoryFrame.AutoTransparencyEnabled = true;
      CategoryHeader = _componentC_TextBoxSingleLine_01_FC7E6EC5;

      CategoryList = _componentP_ListV_01_72399775;
      // The selector picks the single-line or double-line category tile template per item.
      CategoryList.ItemTemplate = new CategoryDataTemplateSelector
      {
        SingleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_A7CEACA6"] as DataTemplate,
        DoubleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileDoubleLine_04_71721FFF"] as DataTemplate
      };

      FavoriteFrame = _componentL_Frame_3C291645;
      FavoriteFrame.AutoTransparencyEnabled = true;
      FavoriteFrame.Hide();
      FavoriteHeader = _componentC_TextBoxSingleLine_01_12E51667;

      FavoriteList = _componentP_ListV_01_0FEBCB63;
      // Both slots use the same resource, so favorite entries render as single-line tiles
      // whichever template the selector chooses.
      FavoriteList.ItemTemplate = new CategoryDataTemplateSelector
      {
        SingleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_035C0836"] as DataTemplate,
        DoubleLineDataTemplate = XamlResources["DataTemplate_componentC_TextTileSingleLine_02_035C0836"] as DataTemplate
      };

      ChannelList = Layout_10._componentP_ListV_01_AB6B26F1;
      ChannelList.PageScrollRecycleEnabled = true;

      AntennaLayout = Layout_8;

      EditButton = _componentC_ButtonBasicText_01_E5626FF4;

      var TunerArea = _layout121L_FlexV_DCFE22BD;
      TunerArea.AutoTransparencyEnabled = true;

      var mainList2L = _mainList2L_Frame_D2CB315D;
      mainList2L.AutoTransparencyEnabled = true;

      Layout_6.Hide();


      this.layoutManager = layoutManager;

      Logger.Performance("[BEGIN] Create PIG");
      // One player-bound canvas is created here and reused by every PIG layout that ShowPIG
      // attaches it to.
      var tvWindowCtrl = new TVWindowControlAPI();
      videoCanvasView = new VideoCanvasView();
      Logger.Performance("SetPlayer");
      videoCanvasView.SetPlayer(tvWindowCtrl);
      Logger.Performance("[END] Create PIG");

      // Turns off scaling on the container that SetPIGVariant passes to each PIG layout.
      _layout11L_FlexH_1B7462C7.InheritIsScalable = false;
      _layout11L_FlexH_1B7462C7.IsScalable = false;

      // for TTS
      TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_AABFBE5C", TTSLogic.ChannelItemTTSCallback);
      // Keys are component names matching the item templates, so spoken output is chosen per tile
      // type.
      TTSManager.Instance.AddTTSCallback("_componentC_TextTileDoubleLine_02_769373F3", TTSLogic.ChannelItemTTSCallback);
      TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_A7CEACA6", TTSLogic.CategoryItemTTSCallback);
      TTSManager.Instance.AddTTSCallback("_componentC_TextTileDoubleLine_04_71721FFF", TTSLogic.CategoryItemTTSCallback);
      TTSManager.Instance.AddTTSCallback("_componentC_TextTileSingleLine_02_035C0836", TTSLogic.CategoryItemTTSCallback);

      Logger.Debug($"RootLayout={RootLayout}");
      Logger.Debug($"CategoryList={CategoryList}");
      Logger.Debug($"FavoriteList={FavoriteList}");
      Logger.Debug($"ChannelList={ChannelList}");
      Logger.Debug($"EditButton={EditButton}");

      Logger.Performance("[END] PortraitChannelListLayout");
    }

    public void CallDispose()
    {
      Logger.Debug("");

      // Runs first so the media component releases the canvas and channelData is unsubscribed
      // before the canvas is disposed below.
      HidePIG();

      pigLayout = null;

      if (videoCanvasView != null)
      {
        videoCanvasView.Dispose();
        videoCanvasView = null;
      }

      if (noChannelView != null)
      {
        noChannelView.Dispose();
        noChannelView = null;
      }

      Window.Instance.AddAuxiliaryHint("wm.tvs.win.use.tvs", "0");

      // Disposes the base view last; the object is unusable afterwards.
      Dispose();
    }

    public void SetVisibility(bool visible)
    {
      Logger.Debug($"visible={visible}");

      if (visible == false)
      {
        RootLayout.Hide();
      }
      else
      {
        RootLayout.Show();
      }
    }

    private void CreateNoChannelView()
    {
      Logger.Debug("");

      // Created at most once; later calls reuse the existing view until SetChannelsView or
      // CallDispose disposes it.
      if (noChannelView == null)
      {
        noChannelView = new Component_L_Frame_681B901D();

        // On tunerless products the default image is hidden and a different image component is
        // added to the same parent.
        if (TVSUtil.IsTaiwanTunerlessProduct() == true)
        {
          Logger.Debug("tunerless");
          noChannelView.ImageBox_3.Hide();
          noChannelView.ImageBox_3.GetParent().Add(new Component_C_ImageBox_01_EABD8BCD());
        }
      }
    }

    public void SetNoChannelsView()
    {
      Logger.Debug("-- start");

      // Detaches ChannelList while the property keeps the reference, so SetChannelsView can put
      // the same list back.
      ChannelList.Unparent();

      CreateNoChannelView();
      _mainList2L_Frame_D2CB315D.Add(noChannelView);

      Logger.Debug("-- end");
    }

    public void SetChannelsView()
    {
      Logger.Debug("-- start");

      // Does nothing when no no-channel view exists, so calling it while channels are already
      // shown leaves the frame unchanged.
      if (noChannelView != null)
      {
        Logger.Debug("removing");
        _mainList2L_Frame_D2CB315D.Remove(noChannelView);

        // ChannelList is added back after the no-channel view has been removed, taking the place
        // it occupied.
        _mainList2L_Frame_D2CB315D.Add(ChannelList);

        Logger.Debug("disposing noChannelView");
        noChannelView.Dispose();
        noChannelView = null;
      }

      Logger.Debug("-- end");
    }

    public NoChannelLayout GetNoChannelLayout()
    {
      Logger.Debug("");

      // make sure noChannelView exists
      CreateNoChannelView();

      // Each call builds a new wrapper around the same text box and buttons and runs AddCallbacks
      // on it.
      NoChannelLayout ncl = new NoChannelLayout
      {
        TextBox = noChannelView._componentC_TextBoxMultiLine_01_8486CCC4,
        ScanButton = noChannelView._componentC_ButtonBasicText_01_C92E41BC,
        CancelButton = noChannelView._componentC_ButtonBasicText_01_AAE0D5F0
      };

      ncl.AddCallbacks();

      return ncl;
    }

    public bool IsNoChannelLayout()
    {
      Logger.Debug($"noChannelView !=? null -> {noChannelView != null} ");
      // Also true when GetNoChannelLayout created the view without it being added to the frame.
      return noChannelView != null;
    }

    /// <summary>
    /// Returns ListOption to be attached to ComponentListItem. Maps ListOptionVariant to list
    /// option layout type.
    /// </summary>
    public (ListOption, string) GetListOption(ListOptionVariant variant, ComponentBase parent)
    {
      // An unrecognised variant leaves this null, and the tuple still carries the TTS text for
      // that variant.
      ListOption listOption = null;

      switch (variant)
      {
        case ListOptionVariant.ChannelAdd:
        case ListOptionVariant.ChannelDelete:
          listOption = new Component_P_ListOption_02_D89ADECE();
          // Add and delete options share one component type and are positioned at UnitPosition(2,
          // 0); more and edit keep the default position.
          listOption.UnitPosition = new UnitPosition(2, 0);
          break;

        case ListOptionVariant.ChannelMore:
        case ListOptionVariant.ChannelEdit:
          listOption = new Component_P_ListOption_02_2CB4FB58();
          break;

        default:
          Logger.Error($"Not valid variant={variant}");
          break;
      }

      return (listOption, TTSLogic.GetFirstEntryTTS(variant));
    }

    public void SetAntennaLayout(AntennaLayoutVariant variant)
    {
      Logger.Debug($"variant={variant} AntennaLayout={AntennaLayout}");

      // This fixed frame hosts the variant-specific inner frame that the AntennaLayout property
      // points to.
      var antennaLayout = _componentL_Frame_CD78111B;
      antennaLayout.AutoTransparencyEnabled = true;

      // put the antenna frame back if an earlier call removed it
      if ((variant == AntennaLayoutVariant.AntennaAndSort || variant == AntennaLayoutVariant.AntennaOnly) && antennaLayout.GetParent() == null)
      {
        _componentL_FlexV_E73FA9B7.Add(antennaLayout);
        // Restores the slot saved by an earlier None call; for example, a frame removed at
        // SiblingOrder 2 returns to order 2 instead of the end of the parent.
        if (antennaFrameSiblingOrder >= 0)
        {
          antennaLayout.SiblingOrder = antennaFrameSiblingOrder;
        }
      }

      // On a change the previous variant's inner frame is removed, but only if it is still a child
      // of this frame.
      if (currentAntennaLayoutVariant != variant)
      {
        Logger.Debug($"Changing from {currentAntennaLayoutVariant} to {variant}");
        if (AntennaLayout != null && AntennaLayout.GetParent() == antennaLayout)
        {
          antennaLayout.Remove(AntennaLayout);
        }
        currentAntennaLayoutVariant = variant;
      }

      switch (variant)
      {
        case AntennaLayoutVariant.AntennaAndSort:
          var antennaAndSortFrame = Utils.GetChildOrCreate<Component_L_Frame_3E6472E8Ex>(antennaLayout);
          AntennaLayout = antennaAndSortFrame;
          AntennaButton = antennaAndSortFrame._componentC_ButtonDropdown_01_05B26D1A;
          SortButton = antennaAndSortFrame._componentC_ButtonBasicIcon_01_BF5C0245;

          // Registered on every call; the names match the buttons of the AntennaAndSort frame.
          TTSManager.Instance.AddTTSCallback("_componentC_ButtonDropdown_01_05B26D1A", TTSLogic.AntennaButtonCallback);
          TTSManager.Instance.AddTTSCallback("_componentC_ButtonBasicIcon_01_BF5C0245", TTSLogic.SortButtonCallback);
          break;

        case AntennaLayoutVariant.AntennaOnly:
          var antennaOnlyFrame = Utils.GetChildOrCreate<Component_L_Frame_A9260F27Ex>(antennaLayout);
          AntennaLayout = antennaOnlyFrame;
          AntennaButton = antennaOnlyFrame._componentC_ButtonDropdown_01_108D1107;
          // AntennaOnly has no sort button, so callers must check SortButton for null.
          SortButton = null;
          TTSManager.Instance.AddTTSCallback("_componentC_ButtonDropdown_01_108D1107", TTSLogic.AntennaButtonCallback);
          break;

        case AntennaLayoutVariant.None:
        default:
          AntennaButton = null;
          SortButton = null;
          AntennaLayout = null;
          // The order is saved only while the frame is attached, so a second None call keeps the
          // position saved by the first.
          if (antennaLayout.GetParent() != null)
          {
            antennaFrameSiblingOrder = antennaLayout.SiblingOrder;
          }
          _componentL_FlexV_E73FA9B7.Remove(_componentL_Frame_CD78111B);
          break;
      }

      // Relayouts the parent after a child was added or removed.
      _componentL_FlexV_E73FA9B7.UpdateLayout();

      if (AntennaButton != null)
      {
        // Clears the antenna button text whenever a variant with an antenna button is applied.
        AntennaButton.Text = "";
      }
    }

    private void SetPIGVariant(LockVariant variant, string title)
    {
      // Same variant with an existing layout: nothing is rebuilt, and the title argument has no
      // effect here.
      if (currentVariant == variant && pigLayout != null)
      {
        return;
      }
      else
      {
        if (pigLayout != null)
        {
          // Besides detaching the canvas, HidePIG clears channelData, so the following ShowPIG
          // subscribes to the item again.
          HidePIG();
        }

        Logger.Debug($"create PIG, pigLayout={pigLayout}");

        switch (variant)
        {
          case LockVariant.NoLock:
          default:
            pigLayout = new PIGInfoPortraitProgramLayout();
            break;

          case LockVariant.ChannelLock:
            // Both lock variants use the same layout type; they differ only in the lock icon set
            // below.
            pigLayout = new PIGInfoPortraitLockedLayout();
            break;

          case LockVariant.ChannelAndProgramLock:
            pigLayout = new PIGInfoPortraitLockedLayout();
            break;
        }

        pigLayout.SetLayout(_layout11L_FlexH_1B7462C7);

        // The program layout may have no lock icon, so the icon is set only when the layout
        // provides one.
        if (pigLayout.LockIcon != null)
        {
          switch (variant)
          {
            case LockVariant.ChannelLock:
              pigLayout.LockIcon.ResourceUrl = CLResourceUtility.GetCommonIcons(CLResourceUtility.Resources.ChannelLock);
              break;

            case LockVariant.ChannelAndProgramLock:
              pigLayout.LockIcon.ResourceUrl = CLResourceUtility.GetCommonIcons(CLResourceUtility.Resources.PINCHANNEL);
              break;

            case LockVariant.NoLock:
              break;
          }
        }

        var mediaComponent = pigLayout.MediaComponent;
        if (mediaComponent != null)
        {
          // The media component is kept out of focus navigation, and its child named
          // "ThumbnailImage" is hidden when present.
          mediaComponent.Focusable = false;
          var child = mediaComponent.FindChildByName("ThumbnailImage");
          child?.Hide();
        }

        Logger.Debug($"variant change: {currentVariant} -> {variant}");
        currentVariant = variant;
      }
    }

    public void ShowPIG(LockVariant variant, ChannelItemData data)
    {
      // Null data behaves like HidePIG.
      if (data == null)
      {
        Logger.Debug("data null");
        HidePIG();
      }
      else
      {
        Logger.Info($"chNum:{data.ChannelNumber}, chName:{data.ChannelName}, progName:{data.Title}");

        SetPIGVariant(variant, data.Title);

        // The subscription moves only when a different item is passed, so re-showing the same item
        // keeps one handler.
        if (channelData != data)
        {
          if (channelData != null)
          {
            channelData.PropertyChanged -= ChannelItemPropertyChanged;
          }
          channelData = data;
          channelData.PropertyChanged += ChannelItemPropertyChanged;
        }

        var mediaComponent = pigLayout.MediaComponent;
        // The canvas is attached only while no main content is set; HidePIG clears it, so the next
        // ShowPIG attaches it again.
        if (mediaComponent != null && mediaComponent.MainContentView == null)
        {
          mediaComponent.MainContentView = videoCanvasView;
          mediaComponent.ShowMainContent();

          Logger.Debug("ShowMainContent");
        }

        pigLayout.GetLayout().Show();

        // Each successful show sends ToggleSwitch with false.
        EventManager.Instance.SendEvent(Event.ToggleSwitch, false);
      }
    }

    private void CreateDefaultIcon(Component tile, string channelNumber)
    {
      Logger.Debug($"Adding floatingTextArea {channelNumber}");
      // Asks layoutManager to show a floating channel number on the tile in tile view.
      layoutManager.SetFloatingChannelNumber(CLViewType.TILE_VIEW, tile, true, channelNumber);
    }

    private void HideDefaultIcon(Component tile)
    {
      Logger.Debug("");
      // Same call with false and no number, removing the floating channel number from the tile.
      layoutManager.SetFloatingChannelNumber(CLViewType.TILE_VIEW, tile, false, null);
    }

    // idempotent
    public void HidePIG()
    {
      Logger.Debug("");

      // The PIG layout is hidden, not disposed, so SetPIGVariant can reuse it for the same
      // variant.
      if (pigLayout != null)
      {
        var mediaComponent = pigLayout.MediaComponent;
        if (mediaComponent != null)
        {
          mediaComponent.HideMainContent();
          Logger.Debug("HideMainContent");

          // Cleared so that ShowPIG's null check attaches the canvas again next time.
          mediaComponent.MainContentView = null;
        }

        pigLayout.GetLayout().Hide();
      }

      if (channelData != null)
      {
        channelData.PropertyChanged -= ChannelItemPropertyChanged;
        channelData = null;
      }
    }

    private void ChannelItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      Logger.Debug("e=" + e.PropertyName);
      // Only name and title changes refresh the PIG, using the current lock variant; channelData
      // is set whenever this handler is subscribed.
      if (e.PropertyName == "ChannelName" || e.PropertyName == "Title")
      {
        ShowPIG(currentVariant, channelData);
      }
    }

    public Layout CreateFloatingTextBox(CLViewType clViewType, ComponentBase parent)
    {
      Logger.Debug($"clViewType={clViewType}");

      Layout layout = null;

      // Only LCN_EDIT_VIEW is handled; any other type logs Fatal, records nothing and returns
      // null.
      switch (clViewType)
      {
        case CLViewType.LCN_EDIT_VIEW:
          layout = new Component_L_FlexV_F7CD76B1()
          {
            PivotPoint = PivotPoint.CenterLeft,
            ParentOrigin = ParentOrigin.CenterLeft,
            PositionUsesPivotPoint = true,
            UnitPosition = new UnitPosition(0, 0)
          };
          break;
      }

      if (layout == null)
      {
        Logger.Fatal($"Fail to create Layout of type {clViewType}");
        return null;
      }

      // The Name is recorded so GetFloatingTextBox can find this instance under whichever parent
      // it is later added to.
      floatingTextBoxClassName[clViewType] = layout.Name;
      return layout;
    }

    public Layout GetFloatingTextBox(CLViewType clViewType, ComponentBase parent)
    {
      // Returns null when no text box was created for this type or no child with the recorded name
      // exists under parent.
      if (floatingTextBoxClassName.TryGetValue(clViewType, out string className))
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

    public Layout CreateFloatingCheckBox(CLViewType clViewType)
    {
      Logger.Debug($"clViewType={clViewType}");

      Layout layout = null;
      switch (clViewType)
      {
        // Favorite list and LCN edit views each get their own centred check-box frame; other types
        // return null.
        case CLViewType.FAVORITE_LIST_VIEW:
          layout = new Component_L_Frame_8A55F4C3()
          {
            PivotPoint = PivotPoint.Center,
            ParentOrigin = ParentOrigin.Center,
            PositionUsesPivotPoint = true,
            UnitPosition = new UnitPosition(0, 0)
          };
          break;

        case CLViewType.LCN_EDIT_VIEW:
          layout = new Component_L_Frame_9089F112()
          {
            PivotPoint = PivotPoint.Center,
            ParentOrigin = ParentOrigin.Center,
            PositionUsesPivotPoint = true,
            UnitPosition = new UnitPosition(0, 0)
          };
          break;
      }

      if (layout != null)
      {
        floatingCheckBoxClassName[clViewType] = layout.Name;
        return layout;
      }
      else
      {
        Logger.Fatal($"Fail to create Layout of type {clViewType}");
        return null;
      }
    }

    public string GetFloatingCheckBoxClassName(CLViewType clViewType)
    {
      // Returns only the recorded name; callers search for the instance themselves, and a type
      // never created logs Fatal and returns null.
      if (floatingCheckBoxClassName.ContainsKey(clViewType))
      {
        return floatingCheckBoxClassName[clViewType];
      }
      else
      {
        Logger.Fatal($"Fail to get name of type {clViewType}");
        return null;
      }
    }

    public Layout CreateFloatingShadow(CLViewType clViewType, bool circle)
    {
      Logger.Debug($"clViewType={clViewType}");

      Layout layout = null;
      var key = new Tuple<CLViewType, bool>(clViewType, circle);
      switch (clViewType)
      {
        case CLViewType.LCN_EDIT_VIEW:
          // For LCN_EDIT_VIEW the circle flag picks between two shadow layouts; any other view
          // type yields null.
          if (circle == false)
          {
            layout = new Component_L_FlexV_5DB8B83AEx()
            {
              PivotPoint = PivotPoint.Center,
              ParentOrigin = ParentOrigin.Center,
              PositionUsesPivotPoint = true,
              UnitPosition = new UnitPosition(0, 0)
            };
          }
          else
          {
            layout = new Component_L_FlexV_7A50C45EEx()
            {
              PivotPoint = PivotPoint.Center,
              ParentOrigin = ParentOrigin.Center,
              PositionUsesPivotPoint = true,
              UnitPosition = new UnitPosition(0, 0)
            };
          }
          break;
      }

      if (layout != null)
      {
        // Stored under the (view type, circle) pair, so square and circle shadows of one view type
        // keep separate names.
        floatingShadowClassName[key] = layout.Name;
        return layout;
      }
      else
      {
        Logger.Fatal($"Fail to create Layout of type {key}");
        return null;
      }
    }

    public string GetFloatingShadowClassName(CLViewType clViewType, bool circle)
    {
      // Builds an equal tuple to look up the name stored by CreateFloatingShadow; a pair never
      // created logs Fatal and returns null.
      var key = new Tuple<CLViewType, bool>(clViewType, circle);
      if (floatingShadowClassName.ContainsKey(key))
      {
        return floatingShadowClassName[key];
      }
      else
      {
        Logger.Fatal($"Fail to get name of type {key}");
        return null;
      }
    }
  }
}
