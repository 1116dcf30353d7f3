using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module (the revision the quick-settings component 007 uses).
    /// </summary>
    public sealed class ResourceStoreDemo
    {

        /// <summary>
        /// Create data of Setting: a fixed deeplink tile.
        /// </summary>
        public static string Data()
        {
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("QS_STOREDEMO_TITLE");
            node.actionType = "deeplink";
            node.deeplink = true;
            node.focused_icon = GetResourcePath("Eden QuickSetting/storedemo.json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = false;
            return JsonSerializer.Serialize(node);
        }
    }
}
