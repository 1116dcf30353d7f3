/*
 * Declares the delegates, the menu option enum and the two interfaces that let the home menu work
 * with source components. IMenuEnabler answers one MenuEnablerType check at a time. IMenuDelegator
 * lets the menu fetch detail info and command payloads through out parameters, as CompSourceUsb
 * does for the detail view and format payload.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public delegate void DelegateAddToHome();
    public delegate void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);
    public delegate void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload);

    /// <summary>
    /// Signature for creating a source component from its parent, a source id and the matching
    /// source info.
    /// </summary>
    internal delegate Core.Component DelegateCreateSource(Core.Component parent, string sourceID, SourceInfo sourceInfo);

    /// <summary>
    /// Each value names one condition the menu asks about through CheckMenuEnabler before showing
    /// the related option.
    /// </summary>
    public enum MenuEnablerType
    {
        MbrAbility,
        NotDuplicated,
        Editable,
        OriginalComponent,
        AnynetPlus,
        Usb,
        SetUpTVAvailable,
        SetUpUsbInputPortSupport,
        HDDFormatSupport
    }

    public interface IMenuEnabler
    {
        bool CheckMenuEnabler(MenuEnablerType type);
    }

    /// <summary>
    /// Reports a change in the external layer as a change type plus an integer value.
    /// </summary>
    public delegate void DelegateExternalLayerStateChanged(TVPlusSupportedExternalLayerHandler.ChangedType type, int changedValue);

    public interface IMenuDelegator
    {
        void DelegateAddToHome();
        void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo);
        void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);
        void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload);
        void DelegateGetPayloadForHddFormat(out Dictionary<string, string> payload);
    }

    /// <summary>
    /// The list is passed by ref, so a handler may replace it with a new sorted list or reorder it
    /// in place.
    /// </summary>
    public delegate void DelegateGetSortedVisibleChildList(ref List<string> sortedChildList);
    public delegate void DelegateGetPayloadForHddFormat(out Dictionary<string, string> payload);
    public delegate void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo);
}
