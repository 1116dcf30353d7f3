using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using Tizen.TV.Security.CA.Interop;
using Tizen;
using System.IO;
using Tizen.TV.Security.Privilege;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// Class containing methods for handling operator profile functionality.
    /// Instances are obtained by using <see cref="API.GetOperatorProfile"/> method.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    /// <feature>http://tizen.org/feature/tv.operator</feature>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    /// <exception cref="MethodAccessException">Thrown when application doesn't have privilege to access.</exception>
    public class OperatorProfile
    {
        /// <summary>
        /// Runs once, when OperatorProfile is first used. A denial surfaces as
        /// TypeInitializationException and the type stays unusable.
        /// </summary>
        static OperatorProfile()
        {
            CAPrivilegeCheck privilege_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// Defines logo type.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum OPLogoType
        {
            /// <summary>
            /// Logo type that should be displayed by EPG.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            OP_LOGO_GUIDE = 0,

            /// <summary>
            /// Logo type that should be displayed by source application.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            OP_LOGO_SOURCE,

            /// <summary>
            /// Logo type that should be displayed by Application Launcher.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            OP_LOGO_EDEN
        }

        /// <summary>
        /// Holds information about installed operator profile.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public struct OperatorProfileData
        {
            /// <summary>
            /// operator profile id.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public byte profileId;

            /// <summary>
            /// profile type.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public OPProfileType profileType;

            /// <summary>
            /// Operator name - encoding UNICODE BE.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string name;

            /// <summary>
            /// Supported antenna modes by operator. Can't be empty.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public List<AntennaMode> supportedAntennaModes;

            /// <summary>
            /// Antenna mode.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public AntennaMode antennaMode;

            /// <summary>
            /// Service mode.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public ServiceMode serviceMode;

            /// <summary>
            /// Slot id if multiple storages are present (SAT>IP).
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public byte slotId;

            /// <summary>
            /// TV mode.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public Tizen.TV.Broadcast.TVService.Types.TvMode tvMode;

            /// <summary>
            /// launcher position.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public int launcher_position;

            /// <summary>
            /// Path to the logo on local file system.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string launcher_logo_path;

            /// <summary>
            /// Path to the logo on local file system.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string guide_logo_path;

            /// <summary>
            /// Path to the logo on local file system.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string source_logo_path;

            /// <summary>
            /// tells if operator profile is active or not.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public bool active;

            /// <summary>
            /// operator profile uuid.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public string m_uuid;
        }

        /// <summary>
        /// Operator profile type.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum OPProfileType
        {
            /// <summary>
            /// Cast directly from the native profileType value, so the order of these members
            /// matches the native numbering 0, 1, 2.
            /// </summary>
            OP_PROFILE_TYPE_0,
            OP_PROFILE_TYPE_1,
            OP_PROFILE_TYPE_2
        }

        /// <summary>
        /// Antenna service enumerations.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum AntennaMode
        {
            /// <summary>
            /// It should be corresponded to UNDEFINED in the model.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ANTENNA_MODE_UNDEFINED = -1,

            /// <summary>
            /// Terrestrial service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ANTENNA_MODE_AIR = 0,

            /// <summary>
            /// Cable service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ANTENNA_MODE_CABLE = 1,

            /// <summary>
            /// Satellite service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ANTENNA_MODE_SATELLITE = 2,

            /// <summary>
            /// It does not need to set mode to operator profile.
            /// </summary>
            /// <remarks>
            /// Not supported.<br/>
            /// Will be done via nds_om_setAntennaMode() instead.
            /// </remarks>
            /// <since_tizen> 9 </since_tizen>
            ANTENNA_MODE_MAX
        };

        /// <summary>
        /// Service mode enumerations.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum ServiceMode
        {
            /// <summary>
            /// Unknown service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_UNKNOWN = -1,

            /// <summary>
            /// ATSC service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_ATSC = 0,

            /// <summary>
            /// Internal use only inside Privjet environment.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_DVB,

            /// <summary>
            /// Internal use only inside Privjet environment.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_ISDB,

            /// <summary>
            /// FreeSat service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_FREESAT,

            /// <summary>
            /// CanalDigital service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_CANALDIGITAL_SAT,

            /// <summary>
            /// TivuSat service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_TIVUSAT,

            /// <summary>
            /// CD_TVV_Telesat service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_CD_TVV_TELESAT,

            /// <summary>
            /// Astra_E 19.2E service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_ASTRA_192E,

            /// <summary>
            /// DigitalPlus service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_DIGITAL_PLUS,

            /// <summary>
            /// D_Smart service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_DSMART,

            /// <summary>
            /// Digiturk service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_DIGITURK,

            /// <summary>
            /// FranSat service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_FRANSAT,

            /// <summary>
            /// FreeViewNZ_SAT service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_FREEVIEWNZ_SAT,

            /// <summary>
            /// NC_PLUS service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NC_PLUS,

            /// <summary>
            /// NNK (Nova) service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NNK,

            /// <summary>
            /// SKYLINK service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_SKYLINK,

            /// <summary>
            /// AIRTEL service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_AIRTEL,

            /// <summary>
            /// HD_Austria service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_HD_AUSTRIA,

            /// <summary>
            /// OpenTV Australia service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_OTAU,

            /// <summary>
            /// CI_OP1 service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_CIOP1,

            /// <summary>
            /// CI_OP2 service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_CIOP2,

            /// <summary>
            /// Nagsam service Provider 1.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NAGSAM_OP1,

            /// <summary>
            /// Nagsam service Provider 2.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NAGSAM_OP2,

            /// <summary>
            /// Nagsam service Provider 3.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NAGSAM_OP3,

            /// <summary>
            /// Nagsam service Provider 4.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_NAGSAM_OP4,

            /// <summary>
            /// DVB_NT service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_DVBNT,

            /// <summary>
            /// Magyarorszag_DTH service.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_MAGYARORSZAG,

            /// <summary>
            /// Maximum value of service modes.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SERVICE_MODE_MAX
        };

        /// <summary>
        /// Returns operator logo for specified operator logo type.
        /// </summary>
        /// <param name="type">Operator logo type.</param>
        /// <param name="path">Path to logo on local file system.</param>
        /// <param name="name">Production name.<br/>
        ///<remarks>Production name is used to distinguish different logo versions.</remarks></param>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        public unsafe bool GetOperatorLogo(OPLogoType type, out string path, out string name)
        {
            // The outputs are nulled first, so when the call fails the caller gets null path and
            // name and no native memory is touched.
            char* cName = null;
            char* cPath = null;
            path = null;
            name = null;

            // The type is passed as its int value: GUIDE 0, SOURCE 1, EDEN 2.
            bool rl = Interop.Internal.ca_op_profile_get_logo((int)type, out cPath, out cName);
            // Native strings are copied and released only on success. On failure nothing was
            // handed out to release.
            if(rl)
            {
                // Both strings are copied before the release below, so the managed copies stay
                // valid afterwards.
                path = Marshal.PtrToStringAnsi((IntPtr)cPath);
                name = Marshal.PtrToStringAnsi((IntPtr)cName);
                // Both pointers are released together, in one call, after both copies are made.
                Interop.Internal.ca_op_profile_release_logo_mem(cPath, cName);
                Log.Info("Tizen.TV.Security.CA", "GetOperatorLogo path: " + path);
                Log.Info("Tizen.TV.Security.CA", "GetOperatorLogo name: " + name);
            }
            // Logged on both paths.
            Log.Info("Tizen.TV.Security.CA", "GetOperatorLogo returning: " + rl);
            return rl;
        }

        /// <summary>
        /// This function is used to return next source in the configured list.
        /// </summary>
        /// <remarks>
        /// The list of sources is returned based on the source application provided by Operator.
        /// If source application is not available, the default list is provided by manufacturer.
        /// </remarks>
        /// <param name="path">Path to logo on local file system. </param>
        /// <param name="name">Production name.<br/>
        ///<remarks>Production name is used to distinguish different logo versions.</remarks></param>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        public unsafe bool SelectNextSource(out string path, out string name)
        {
            // The outputs start as null, so a failed call leaves the caller with nulls.
            char* cName = null;
            char* cPath = null;
            path = null;
            name = null;

            // Each successful call is expected to move the selection forward, so calling it twice
            // gives two different sources.
            bool rl = Interop.Internal.ca_op_profile_select_next_source(out cPath, out cName);
            if(rl)
            {
                // Copied before release, matching GetOperatorLogo.
                path = Marshal.PtrToStringAnsi((IntPtr)cPath);
                name = Marshal.PtrToStringAnsi((IntPtr)cName);
                // Released only on success, and only after both strings are copied.
                Interop.Internal.ca_op_profile_release_next_source_mem(cPath, cName);
                Log.Info("Tizen.TV.Security.CA", "SelectNextSource path: " + path);
                Log.Info("Tizen.TV.Security.CA", "SelectNextSource name: " + name);
            }
            Log.Info("Tizen.TV.Security.CA", "SelectNextSource returning: " + rl);
            return rl;
        }

        /// <summary>
        /// This function is used to remove operator profile.
        /// </summary>
        /// <remarks>
        /// Only bundled operator profile can be removed. The removed operator profile can be restored back by <see cref="GetInstalledOperatorProfiles"/> method.
        /// In case all operator profiles are removed, then the device shall restart.
        /// </remarks>
        /// <param name="tvMode"><see cref="TvMode"/> for which operator profile shall be removed.</param>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        public bool RemoveOperatorProfile(in Tizen.TV.Broadcast.TVService.Types.TvMode tvMode)
        {
            // Only the antenna mode and service mode of tvMode are sent, each as its int value.
            // The "in" parameter passes tvMode by read-only reference.
            return Interop.Internal.ca_op_profile_remove_profile((int)tvMode.antennaMode, (int)tvMode.serviceMode);
        }

        /// <summary>
        /// This function is used to get installed operator profiles - currently active and offline collected.
        /// </summary>
        /// <param name="profiles">List of operator profiles (can be empty).</param>
        /// <returns>Returns true on success, false on failure.</returns>
        /// <since_tizen> 9 </since_tizen>
        public unsafe bool GetInstalledOperatorProfiles(out List<OperatorProfileData> profiles)
        {
            // profiles is never null: it is empty on failure, and empty when the native side
            // reports zero profiles.
            bool rl = false;
            Interop.operator_profile_data* response = null;
            profiles = new List<OperatorProfileData>();

            // Native code returns a contiguous array of response_size records, which is freed by
            // the matching _v2 release call.
            rl = Interop.Internal.ca_op_profile_get_installed_operator_profiles_v2(out response, out int response_size);
            if (rl)
            {
                // Each native record is marshalled into this array before its fields are
                // converted.
                var temp_op_data = new Interop.operator_profile_data[response_size];
                for (int i = 0; i < response_size; i++)
                {
                    OperatorProfileData opData = new OperatorProfileData();
                    // Records are laid out back to back, so record i starts at i *
                    // sizeof(operator_profile_data) bytes. For example, with a 64-byte record,
                    // record 2 starts at offset 128.
                    IntPtr pMove = new IntPtr((byte*)response + i * sizeof(operator_profile_data));
                    temp_op_data[i] = (operator_profile_data)Marshal.PtrToStructure(pMove, typeof(operator_profile_data));
                    opData.profileId = temp_op_data[i].profileId;
                    opData.profileType = (OPProfileType)temp_op_data[i].profileType;
                    // name_length counts UTF-16 code units, two bytes each. For example, a length
                    // of 5 copies 10 bytes.
                    int length = temp_op_data[i].name_length * 2;
                    byte[] copy = new byte[length];
                    Marshal.Copy((IntPtr)temp_op_data[i].name, copy, 0, length);
                    // The name is big-endian UTF-16. Trailing NUL characters inside the counted
                    // length are trimmed away.
                    opData.name = System.Text.Encoding.BigEndianUnicode.GetString(copy).TrimEnd('\0');
                    opData.supportedAntennaModes = new List<AntennaMode>();
                    // Reads numberOfSupportedAntennaModes entries from the native array. No values
                    // outside the enum are filtered out.
                    for (int j = 0; j < temp_op_data[i].numberOfSupportedAntennaModes; j++)
                    {
                        AntennaMode am = (AntennaMode)temp_op_data[i].supportedAntennaModes[j];
                        opData.supportedAntennaModes.Add(am);
                    }
                    // Casting from the raw int keeps unknown values as undeclared enum values
                    // instead of failing.
                    opData.antennaMode = (AntennaMode)temp_op_data[i].antennaMode;
                    opData.serviceMode = (ServiceMode)temp_op_data[i].serviceMode;
                    opData.slotId = temp_op_data[i].slotId;
                    opData.tvMode = new Tizen.TV.Broadcast.TVService.Types.TvMode();
                    // The nested tvMode fields are cast to the TVService enums, not to this
                    // class's AntennaMode and ServiceMode.
                    opData.tvMode.antennaMode = (Tizen.TV.Broadcast.TVService.Types.AntennaMode)temp_op_data[i].tvMode.antennaMode;
                    opData.tvMode.serviceMode = (Tizen.TV.Broadcast.TVService.Types.ServiceMode)temp_op_data[i].tvMode.serviceMode;
                    opData.launcher_position = temp_op_data[i].launcher_position;
                    // The string fields are copied into managed strings here, so they stay valid
                    // after the native array is released. A null pointer gives null.
                    opData.launcher_logo_path = Marshal.PtrToStringAnsi((IntPtr)temp_op_data[i].launcher_logo_path);
                    opData.guide_logo_path = Marshal.PtrToStringAnsi((IntPtr)temp_op_data[i].guide_logo_path);
                    opData.source_logo_path = Marshal.PtrToStringAnsi((IntPtr)temp_op_data[i].source_logo_path);
                    // Any non-zero native value counts as active.
                    opData.active = temp_op_data[i].active != 0;
                    opData.m_uuid = Marshal.PtrToStringAnsi((IntPtr)temp_op_data[i].UUID);
                    profiles.Add(opData);
                }
                // Released after the loop, because every record points into native memory until
                // then.
                Interop.Internal.ca_op_profile_release_installed_operator_profiles_mem_v2(response, response_size);
                Log.Info("Tizen.TV.Security.CA", "GetInstalledOperatorProfiles number of installed profiles: " + profiles.Count);
            }
            // Logged whether or not the call succeeded.
            Log.Info("Tizen.TV.Security.CA", "GetInstalledOperatorProfiles returning: " + rl);
            return rl;
        }

        /// <summary>
        /// Same privilege check as the other types, repeated here so OperatorProfile enforces it on
        /// its own.
        /// </summary>
        internal class CAPrivilegeCheck
        {
            public CAPrivilegeCheck()
            {
                string SmackLabel = "";
                string uid = "";
                string session = "";
                try
                {
					/* initialize cynara */
                    int rl = Cynara.CynaraInitialize(false);
                    // An initialization failure is only logged.
                    if (rl != 0)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API");
                    }
					/* get Smack Label value and privilege value of the application that request */
                    SmackLabel = File.ReadAllText("/proc/self/attr/current");
                    uid = Cynara.GetUid();

                    /* check whether the application has specified CA privilege for the CA function that request */
                    rl = Cynara.CynaraCheck(SmackLabel, session, uid, "http://tizen.org/privilege/internal/default/platform");
                    // Only result 2 grants access.
                    if (rl == Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App has privilege");
                    }
                    else
                    {
                        Log.Info("Tizen.TV.Security.CA", "Cynara Privilege Check success : App doesn't have privilege");
                        // Escapes the static constructor as TypeInitializationException.
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }

                    // Reached only on the allowed path.
                    Cynara.CynaraFinish();
                }
                catch(ObjectDisposedException e)
                {
                    Log.Info("Tizen.TV.Security.CA", "Failed to initialize Cynara API : Failed to perform privilege check, exception:" + e);
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            }
        };
    }
}
