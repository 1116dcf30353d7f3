/*
 * Decides whether individual suggestions should be shown, each checker overriding Check and
 * building on the base ConditionChecker result and its shared fields such as show and expireDays.
 * Some checkers combine the base result with a settings flag or with a native device query, and
 * one returns false unconditionally. The device checker keeps a single static native-library
 * initialization that all its instances share and that a finalizer tears down.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.InteropServices;

namespace Tizen.TV.App.Menu
{
    internal class AppearAfterOOBEChecker : ConditionChecker
    {
        public AppearAfterOOBEChecker()
        {
            this.needCheck = true;
            this.dynamic = false;
            this.show = false;
            // The expiry is four months of days, and show stays false until Check runs.
            this.expireDays = SuggestionDefine.FOUR_MONTHS_DAYS;
        }

        public override bool Check()
        {
            // The result is only the base condition, stored in show so later readers of the field
            // see the last outcome.
            this.show = base.Check();
            FSLogger.Info($"{this.MyName} {this.id} show:{show.ToString()}");

            return show;
        }
    }

    internal class SoftwareUpdateChecker : ConditionChecker
    {
        public string version { get; set; } = string.Empty;

        public SoftwareUpdateChecker()
        {
            this.expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        public override bool Check()
        {
            FSLogger.Info("Check SoftwareUpdate");

            // Returns false without touching show, so this suggestion never appears through this
            // check.
            return false;
        }
    }

    internal class SettingMenuGuideChecker : ConditionChecker
    {
        public SettingMenuGuideChecker()
        {
            this.expireDays = SuggestionDefine.FOUR_MONTHS_DAYS;
        }

        public override bool Check()
        {
            FSLogger.Info($"{this.MyName} Check");

            if (base.Check() == false)
            {
                this.show = false;
                return show;
            }
            // Shown only when the menu guide flag is off; for example, MenuGuideOn true gives show
            // false.
            this.show = !CommonFlag.MenuGuideOn;

            FSLogger.Info($"{this.MyName} {this.id} show:{show.ToString()}");
            return this.show;
        }
    }

    internal class DeviceNameChecker : ConditionChecker
    {
        /// <summary>
        /// This flag is static, so one initialization serves every instance, and the first instance
        /// to be finalized deinitializes the library for all of them.
        /// </summary>
        static private bool inited = false;
        public DeviceNameChecker()
        {
            this.expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        ~DeviceNameChecker()
        {
            if (inited)
            {
                // Cleared before the call so that a later finalizer does not deinit again.
                // Exceptions are logged rather than rethrown, because an exception escaping a
                // finalizer terminates the process.
                inited = false;
                try
                {
                    Interop.RdmApi.rdm_deinit();
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.ToString());
                }
            }
        }

        public override bool Check()
        {
            FSLogger.Info($"{this.MyName} Check");

            if (base.Check() == false)
            {
                this.show = false;
                return show;
            }

            // The device query result is returned directly.
            if (this.DeviceConnected())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool DeviceConnected()
        {
            IntPtr list;
            IntPtr listSize;
            try
            {
                if (!inited)
                {
                    // Raised before rdm_init, so initialization is attempted only once. If it
                    // throws, the catch below returns false and later calls skip initialization.
                    inited = true;
                    Interop.RdmApi.rdm_init();
                }

                IntPtr? ret = Interop.RdmApi.rdm_get_list2(out list, out listSize);
                if (ret == null)
                {
                    FSLogger.Error($"{this.MyName} GetList operation failed");
                    return false;
                }

                // ToInt32 throws OverflowException for a 64-bit size beyond int range, and the
                // catch turns that into false.
                int sz = listSize.ToInt32();
                // The text is copied into a managed string before FreeHGlobal releases the native
                // buffer, so str stays usable after the free.
                string str = Marshal.PtrToStringAnsi(list);
                FSLogger.Info($"{this.MyName} rdm_get_list2 ret={ret?.ToInt32().ToString()} listSize={sz.ToString()} Device={str}");
                Marshal.FreeHGlobal(list);

                // An empty list is reported either as size zero or as the literal text "null"; for
                // example, size 0 returns false even if some text came back.
                if (sz == 0 || str == "null")
                {
                    FSLogger.Info($"{this.MyName} RDM Device List is Empty");
                    return false;
                }
                else
                {
                    FSLogger.Info($"{this.MyName} RDM Device connected");
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"{this.MyName} {ex.ToString()}");
                return false;
            }
        }
    }
}
