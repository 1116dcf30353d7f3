using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Builds a source tile's menu from what the tile allows (IMenuEnabler) and carries out each entry
    /// through the tile (IMenuDelegator): add to its home category, edit the device (the source widget's
    /// edit pop-up), and a USB storage's information (the widget's detail pop-up).
    /// </summary>
    internal static class SourceMenuCreator
    {
        internal static readonly string EDIT_SOURCE_POPUP_COMMAND = "launch_edit_source_popup";
        internal static readonly string USB_DETAIL_INFO_COMMAND = "launch_usb_detail_info";

        /// <summary>A new list on every call (the caller tells a change by the list's identity); null when the tile has no entry.</summary>
        internal static List<MenuItem> CreateSubMenuList(CompSourceBase parent, List<MenuItem> currentMenu)
        {
            var menu = new List<MenuItem>();
            if (parent.CheckMenuEnabler(MenuEnablerType.NotDuplicated))
            {
                menu.Add(new AddToHomMenuItem(parent));
            }
            if (parent.CheckMenuEnabler(MenuEnablerType.Editable))
            {
                menu.Add(new EditSourceMenuItem(parent));
            }
            if (parent.CheckMenuEnabler(MenuEnablerType.Usb))
            {
                menu.Add(new UsbDetailMenuItem(parent));
            }
            return menu.Count > 0 ? menu : null;
        }
    }

    /// <summary>"Add to &lt;category&gt;": the category is the one the source's kind belongs to (its title follows it).</summary>
    internal class AddToHomMenuItem : CommonMenuItem
    {
        private readonly CompSourceBase source;

        internal AddToHomMenuItem(CompSourceBase source)
        {
            this.source = source;
            ID = "AddToHome";
            Update();
        }

        public override void Update()
        {
            string category = SourceCategoryInfoManager.GetInstance().GetMenuSID(source.SourceInfo?.SourceCategory.ToString());
            string format = ResourceHelper.Text("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR");
            Title = string.IsNullOrEmpty(format) ? category : string.Format(format, category);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            source.DelegateAddToHome();
        }
    }

    /// <summary>"Edit": the source widget's edit pop-up; its answer (device type and name) is stored in the source list.</summary>
    internal class EditSourceMenuItem : CommonMenuItem
    {
        private readonly CompSourceBase source;

        internal EditSourceMenuItem(CompSourceBase source)
        {
            this.source = source;
            ID = "Edit";
            Title = ResourceHelper.Text("COM_SID_EDIT");
        }

        public override void OnSelected()
        {
            base.OnSelected();
            source.DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);
            var values = new Dictionary<string, string> { { "uiJson", ResourceSource.EditMenu(payload) } };
            Singleton<ServiceManager>.GetInstance().InvokeService(SourceMenuCreator.EDIT_SOURCE_POPUP_COMMAND, values, result =>
            {
                var reply = result as Dictionary<string, string>;
                if (reply != null && reply.TryGetValue("result", out string edited))
                {
                    CompSourceCommon.SetEditInfo(payload, edited);
                }
            });
        }
    }

    /// <summary>"Information": the USB storage's name and used/total space in the source widget's detail pop-up.</summary>
    internal class UsbDetailMenuItem : CommonMenuItem
    {
        private readonly CompSourceBase source;

        internal UsbDetailMenuItem(CompSourceBase source)
        {
            this.source = source;
            ID = "Information";
            Title = ResourceHelper.Text("SID_INFORMATION");
        }

        public override void OnSelected()
        {
            base.OnSelected();
            source.DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo info);
            var values = new Dictionary<string, string> { { "uiJson", ResourceSource.UsbDetailInfoResource(info) } };
            Singleton<ServiceManager>.GetInstance().InvokeService(SourceMenuCreator.USB_DETAIL_INFO_COMMAND, values);
        }
    }
}
