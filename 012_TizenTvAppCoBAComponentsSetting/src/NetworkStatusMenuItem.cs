namespace Tizen.Tv.App.CoBA.Components.Setting
{
  using Newtonsoft.Json.Linq;
  using Tizen.TV.Service.CoBA.BPI;
  using Tizen.TV.Service.CoBA.BPI.Library;
  using Tizen.TV.Service.CoBA.Core;

  /// <summary>
  /// Class for Common menu item
  /// </summary>
  public sealed class NetworkStatusMenuItem : CommonMenuItem
  {
    private Element parent;

    /// <summary>
    /// Constructor of class NetworkStatusMenuItem
    /// </summary>
    /// <param name="parent">Argument of type Element</param>
    /// <param name="enable">Argument of type bool</param>
    public NetworkStatusMenuItem(Element parent, bool enable)
    {
      this.parent = parent;
      // Fixed ID, since there is only one status entry and it is not tied to any network.
      ID = "NetworkStatus";
      Enable = enable;
      SelectLoadingTime = 20;
    }

    /// <summary>
    /// update method
    /// </summary>
    public override void Update()
    {
      Title = ResourceNetwork.Text(ResourceNetwork.TextType.NETWORK_STATUS);
      JObject rImg = new JObject();
      rImg.Add("focused_icon", null);
      // Always shows the Disconnected style and a loading time of 30 in its title image, whatever
      // the real network state.
      rImg.Add("menu_state", "Disconnected");
      rImg.Add("select_loading_time", 30);
      rImg.Add("menu_depth", 1);
      TitleImage = rImg.ToString();
    }

    /// <summary>
    /// VoiceMenuCommandSid method
    /// </summary>
    /// <returns>Returns string value</returns>
    public string VoiceMenuCommandSid()
    {
      return "COM_TV_SID_NETWORK_STATUS";
    }

    /// <summary>
    /// OnSelected method
    /// </summary>
    public override void OnSelected()
    {
      base.OnSelected();
      // Reports the selection before the network status screen opens.
      KPIManager.SendMenuSelect(this, parent);
      NetworkCommon.LaunchNetworkStatus();
    }
  }
}
