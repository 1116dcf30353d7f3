/*
 * Maps a TV input source to the path of its device icon in the live TV resources. AV, component
 * and DVI inputs each share one icon per family. Each HDMI port gets the micro-HDMI icon if the
 * converter reports that port as replaced. Otherwise it gets the plain HDMI icon when the set has
 * a single common HDMI port, or a numbered icon when it has more. IsOneHdmiPort reads the port
 * count from configuration and caches the answer in a static nullable field.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class SourceResource
    {
        /// <summary>
        /// Null means the count has not been read yet. It stays null when the config read throws,
        /// so the next access tries again.
        /// </summary>
        private static bool? isOneHdmiPort = null;
        public static string GetSourceIconPath(Tizen.TV.Broadcast.TVService.Types.Source sourceType)
        {
            // This starting name is overwritten on every path, since the default branch assigns
            // the same name.
            string iconFileName = "i_icon_device_m_hdmi";
            switch (sourceType)
            {
                case Tizen.TV.Broadcast.TVService.Types.Source.AV1:
                case Tizen.TV.Broadcast.TVService.Types.Source.AV2:
                case Tizen.TV.Broadcast.TVService.Types.Source.AV3:
                    iconFileName = "i_icon_device_m_av";
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.COMP1:
                case Tizen.TV.Broadcast.TVService.Types.Source.COMP2:
                case Tizen.TV.Broadcast.TVService.Types.Source.COMP3:
                    iconFileName = "i_icon_device_m_component";
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.DVI1:
                case Tizen.TV.Broadcast.TVService.Types.Source.DVI2:
                case Tizen.TV.Broadcast.TVService.Types.Source.DVI3:
                    iconFileName = "i_icon_device_m_dvi";
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI1 :
                    // Example for HDMI1: not micro with a common port count of 1 gives
                    // i_icon_device_m_hdmi, and with a count of 3 gives i_icon_device_m_hdmi1.
                    // Each HDMI case below follows the same rule with its own port number.
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource1) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi1"); 
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI2 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource2) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi2");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI3 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource3) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi3");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI4 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource4) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi4");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI5 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource5) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi5");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI6 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource6) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi6");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI7 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource7) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi7");
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDMI8 :
                    iconFileName = SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HdmiSource8) ? "i_icon_device_m_microhdmi" : (IsOneHdmiPort ? "i_icon_device_m_hdmi" : "i_icon_device_m_hdmi8");
                    break;

                case Tizen.TV.Broadcast.TVService.Types.Source.DP:
                    iconFileName = "i_icon_device_m_dpport";
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.HDBT:
                    iconFileName = "i_icon_device_m_hdbt";
                    break;
                case Tizen.TV.Broadcast.TVService.Types.Source.USBC:
                    iconFileName = "i_icon_device_m_usbc";
                    break;
                // Any source not listed above, including every other enum value, falls back to the
                // generic HDMI icon.
                default:
                    iconFileName = "i_icon_device_m_hdmi";
                    break;
            }
            // Only a base file name is chosen above; it is resolved through the live TV resource
            // helper.
            return ResourceHelper.GetResourcePathLiveTV(iconFileName);
        }

        public static bool IsOneHdmiPort {
            get {
                if(isOneHdmiPort == null){
                    try {
                        // A count of exactly 1 sets the flag to true, while zero, two or more all
                        // give false.
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SecHDMINumberOfCommonHdmi, out int port_count);
                        FSLogger.DebugC("[NumberOfHdmi|%d1]", port_count);
                        isOneHdmiPort = (port_count == 1);
                    }
                    catch (Exception exception) {
                        FSLogger.ErrorC("Exception:[NumberOfHdmi] - %s1", exception.Message);
                        // Returns false for this call only and caches nothing, unlike a successful
                        // read.
                        return false;
                    }
                }
                // The success path above has just assigned the field, so the cast has a value
                // here.
                return (bool)isOneHdmiPort!;
            }
        }
    } // class SourceResource {
} // namespace Tizen.Tv.App.CoBA.Components.Home
