/*
 * Registers two UI commands with the ServiceManager and sends each incoming command to the view
 * that shows it. Load registers both commands with this object as the handler and keeps the
 * returned handles, which the finalizer passes back to UnregisterCommand, so Load must run before
 * any command can arrive. OnCommand matches the command name and passes the "uiJson" value to the
 * edit-source popup or the USB detail view, and only logs unknown names. The remaining classes
 * hold edit-source data whose property names mostly follow the keys in the edit-source description
 * string, plus a wrapper that pairs a DeviceData with a selection flag.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
public class CobaSourceWidget : Singleton<CobaSourceWidget>, IHandleService
{
    private static readonly string EDIT_SOURCE_POPUP_CMD = "launch_edit_source_popup";
    /// <summary>
    /// Passed to RegisterCommand as the text describing the expected "uiJson" payload of this
    /// command.
    /// </summary>
    private static readonly string EDIT_SOURCE_POPUP_DOXYGEN = 
        "key: uiJson, value: {" +
        "{editSourceInfo: {sourceId, sourceNumber, mbrIndex, deviceType, sourceName, sourceData}}, " +
        "{fixedInfo: {popupTitle, deviceIcon, editName, ok, mixItems}} " +
        "{deviceDataList}}";

    /// <summary>
    /// Handle from RegisterCommand; it stays null until Load has run.
    /// </summary>
    private object commandEditSourcePopup = null;

    private static readonly string USB_DETAIL_INFO_CMD = "launch_usb_detail_info";
    private static readonly string USB_DETAIL_INFO_DOXYGEN =
        "key: uiJson, value: {" +
        "title, usb_icon, ok, device_type, name, space}";

    private object commandUsbDetailInfo = null;

    public CobaSourceWidget()
    {
    }

    /// <summary>
    /// Runs only when the garbage collector finalizes the instance, so the commands stay registered
    /// until then.
    /// </summary>
    ~CobaSourceWidget()
    {
        FSLogger.DebugC("");
        ServiceManager.GetInstance().UnregisterCommand(commandEditSourcePopup);
        ServiceManager.GetInstance().UnregisterCommand(commandUsbDetailInfo);
    }

    public void Load()
    {
        FSLogger.DebugC("");
        commandEditSourcePopup = ServiceManager.GetInstance().RegisterCommand(EDIT_SOURCE_POPUP_CMD, EDIT_SOURCE_POPUP_DOXYGEN, this);
        commandUsbDetailInfo = ServiceManager.GetInstance().RegisterCommand(USB_DETAIL_INFO_CMD, USB_DETAIL_INFO_DOXYGEN, this);
    }

    public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
    {
        FSLogger.InfoC("Command : %s1", command);
        // Returns 0 only when the names are equal under invariant-culture comparison.
        if (0 == string.Compare(command, EDIT_SOURCE_POPUP_CMD, CultureInfo.InvariantCulture, CompareOptions.None))
        {
            // Indexing throws KeyNotFoundException if the sender omitted "uiJson".
            FSLogger.InfoC("%s1", values["uiJson"]);
            // Only this view receives the whole dictionary and the reply callback, so it is the
            // only handler here that can answer the sender.
            EditSourcePopupView.Show(values, callback);
        }
        else if (0 == string.Compare(command, USB_DETAIL_INFO_CMD, CultureInfo.InvariantCulture, CompareOptions.None))
        {
            FSLogger.InfoC("%s1", values["uiJson"]);
            USBDetailInfoView.Show(values["uiJson"]);
        }
        else
        {
            FSLogger.ErrorC("Unknown Command:%s1", command);
        }
    }

}

internal class EditSourceUserData
{
    public EditSourceInfo editSourceInfo { get; set; } = null;
    public FixedInfo fixedInfo { get; set; } = null;
    public List<DeviceData> deviceDataList { get; set; } = null;
}

internal class EditSourceInfo
{
    public string sourceId { get; set; } = null;
    public string sourceNumber { get; set; } = null;
    public string mbrIndex { get; set; } = null;
    public string deviceType { get; set; } = null;
    public string sourceName { get; set; } = null;
    public string ReplacedSourceName { get; set; } = null;
    public DeviceData sourceData { get; set; } = null;
}

internal class FixedInfo
{
    public string popupTitle { get; set; } = null;
    public string deviceIcon { get; set; } = null;
    public string editName { get; set; } = null;
    public string ok { get; set; } = null;
    public string mixItems { get; set; } = null;
}

internal class DeviceData
{
    public string enumType { get; set; } = null;
    public string name { get; set; } = null;
    public string iconPath { get; set; } = null;
    /// <summary>
    /// -1 marks an index that has not been set, which keeps it apart from the first position 0.
    /// </summary>
    public int index { get; set; } = -1;
}

internal class DeviceListItemData
{
    private DeviceData data { get; set; } = null;

    public DeviceListItemData(DeviceData data)
    {
        this.data = data;
        Selected = false;
    }

    public DeviceData GetDeviceData()
    {
        return data;
    }

    public bool Selected { get; set; }
}
} // namespace Tizen.Tv.App.CoBA.Widget.Source
