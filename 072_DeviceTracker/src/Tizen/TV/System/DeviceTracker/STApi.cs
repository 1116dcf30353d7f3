using System;
using Tizen.TV.Security.Privilege;
using System.IO;

namespace Tizen.TV.System.DeviceTracker
{
    ///<summary>
    /// Enumeration for Scenario Type.
    ///</summary>
    ///<since_tizen> 6 </since_tizen>
    public enum SCType
    {
        ///<summary>
        /// Scenario Type for System Info Collection from Test House
        ///</summary>
        ///<since_tizen> 6 </since_tizen>
        SCENARIO_TSI_TEST = 0,

        ///<summary>
        /// Scenario Type for System Normal
        ///</summary>
        ///<since_tizen> 6 </since_tizen>
        SCENARIO_NORMAL,
    }

    /// <summary>
    /// Provides the functions to call STVD/ST private APIs.
    /// </summary>
    ///<since_tizen> 6 </since_tizen>
    public class STApi
    {
        /// <summary>
        /// Same privilege gate as PHMApi, kept separately, so each class checks on its own first
        /// use. A throw here makes STApi unusable for the rest of the process, because every later
        /// access raises TypeInitializationException.
        /// </summary>
        static STApi()
        {
            int retVal;
            string selfContext;
            string selfUid;
            string tag = "";
            string permission = "http://tizen.org/privilege/internal/default/platform";

            retVal = Cynara.CynaraInitialize(false);

            // Throws before the try, so CynaraFinish is only called after a successful initialize.
            if (retVal != (int)Cynara.CynaraStatus.SUCCESS)
                throw new Exception("Cynara Initialization Fail");
            try
            {
                // The process's own security context is the subject of the check, with an empty
                // tag and the uid Cynara reports.
                selfContext = File.ReadAllText(@"/proc/self/attr/current");
                selfUid = Cynara.GetUid();
                // Any result other than ALLOW, including an error code, denies access.
                if (Cynara.CynaraCheck(selfContext, tag, selfUid, permission) != (int)Cynara.CynaraResult.ALLOW)
                    throw new MethodAccessException(permission);
            }
            finally
            {
                // Runs whether the check passed, was denied, or the context file could not be
                // read.
                Cynara.CynaraFinish();
            }
        }

        ~STApi()
        {}


        /// <summary>
        /// Provides the functions to start scenario.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Scenario ID</param>
        /// <returns> status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int StartCall(string id)
        {
            // The overloads without a type always report SCENARIO_TSI_TEST, never SCENARIO_NORMAL.
            return StartCall(id, SCType.SCENARIO_TSI_TEST);
        }

        /// <summary>
        /// Provides the functions to start scenario.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Scenario ID</param>
        /// <param name="sctype">Scenario Type</param>
        /// <returns> status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int StartCall(string id, SCType sctype)
        {
            try
            {
                // The enum crosses as its int value, SCENARIO_TSI_TEST = 0 and SCENARIO_NORMAL =
                // 1. Reordering SCType changes what the native side receives.
                int ret = Interop.STAPIs.CS_ST_START_CALL(id, (int)sctype);
                // A nonzero code is only logged and then returned, not thrown, so the caller must
                // check it.
                if (ret != 0)
                {
                    Log.Info(STApiUtil.LogTag, "CS_ST_START_CALL Failed : " + ret);
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Info(STApiUtil.LogTag, "Exception caught : " + e.Message);
                // The native library loads on the first call to an entry point, so a missing
                // library shows up here rather than in the static constructor. Exceptions other
                // than DllNotFoundException propagate unchanged.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Provides the functions to report operation.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCall(string id)
        {
            return OperationCall(id, SCType.SCENARIO_TSI_TEST);
        }

        /// <summary>
        /// Provides the functions to report operation.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <param name="sctype">Scenario Type</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCall(string id, SCType sctype)
        {
            try
            {
                int ret = Interop.STAPIs.CS_ST_OPERATION_CALL(id, (int)sctype);
                // Every nonzero code is logged as a failure here, even though the summary also
                // allows a position as the result.
                if (ret != 0)
                {
                    Log.Info(STApiUtil.LogTag, "CS_ST_OPERATION_CALL Failed : " + ret);
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Info(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Provides the functions to report operation. Data is Integer.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <param name="param">Operation Integer Data</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCallInt(string id, int param)
        {
            return OperationCallInt(id, param, SCType.SCENARIO_TSI_TEST);
        }

        /// <summary>
        /// Provides the functions to report operation. Data is Integer.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <param name="param">Operation Integer Data</param>
        /// <param name="sctype">Scenario Type</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCallInt(string id, int param, SCType sctype)
        {
            try
            {
                // param is passed through unchanged, after id and before the scenario type.
                int ret = Interop.STAPIs.CS_ST_OPERATION_CALL_INT(id, param, (int)sctype);
                if (ret != 0)
                {
                    Log.Info(STApiUtil.LogTag, "CS_ST_OPERATION_CALL_INT Failed : " + ret);
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Info(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Provides the functions to report operation. Data is String.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <param name="param">Operation String Data</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCallString(string id, string param)
        {
            return OperationCallString(id, param, SCType.SCENARIO_TSI_TEST);
        }

        /// <summary>
        /// Provides the functions to report operation. Data is String.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="id">Operation ID</param>
        /// <param name="param">Operation String Data</param>
        /// <param name="sctype">Scenario Type</param>
        /// <returns> position or status code of execution. 0 if success, otherwise a posivie errno on error.</returns>
        public static int OperationCallString(string id, string param, SCType sctype)
        {
            try
            {
                int ret = Interop.STAPIs.CS_ST_OPERATION_CALL_STRING(id, param, (int)sctype);
                if (ret != 0)
                {
                    Log.Info(STApiUtil.LogTag, "CS_ST_OPERATION_CALL_STRING Failed : " + ret);
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Info(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Provides the function to set a self-diagnosis result.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="name">Self-diagnosis item name</param>
        /// <param name="result">Return value of self-diagnosis item.(true: positive case, false: negative case)</param>
        /// <returns> true if success. Or false on error.</returns>
        public static bool SetSelfDiagnosisResult(string name, bool result)
        {
            try
            {
                // False is logged and returned; this method never throws for a false result.
                bool ret = Interop.STAPIs.CS_SD_ItemResult(name, result);
                if (ret == false)
                {
                    Log.Error(STApiUtil.LogTag, "CS_SD_ItemResult Failed ");
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Error(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Provides the function to check visible status in Self Diagnosis Framework. 
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="name">Self-diagnosis item name</param>
        /// <returns> true if visible. Or false if invisible </returns>
        public static bool CheckVisible(string name)
        {
            try
            {
                // False is logged as a failure, though it is also the normal answer for an
                // invisible item. The caller gets only the bool.
                bool ret = Interop.STAPIs.CheckVisible(name);
                if (ret == false)
                {
                    Log.Error(STApiUtil.LogTag, "CheckVisible Failed ");
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Error(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Provides the function to check enable status in Self Diagnosis Framework. 
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="name">Self-diagnosis item name</param>
        /// <returns> true if enable. Or false if disable </returns>
        public static bool CheckEnable(string name)
        {
            try
            {
                // False is logged as a failure, though it is also the normal answer for a disabled
                // item.
                bool ret = Interop.STAPIs.CheckEnable(name);
                if (ret == false)
                {
                    Log.Error(STApiUtil.LogTag, "CheckEnable Failed ");
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Error(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }
            
        /// <summary>
            /// Provides the function to run the specified item diagnosis in Self Diagnosis Framework. 
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
        /// <param name="name">Self-diagnosis item name</param>
        /// <returns> The return value returned by run function of binary item. Or false if not run. </returns>
        public static bool RunSDItemDiagnosis(string name)
        {
            try
            {
                // False covers both an item whose run function returned false and an item that was
                // not run.
                bool ret = Interop.STAPIs.RunSDItemDiagnosis(name);
                if (ret == false)
                {
                    Log.Error(STApiUtil.LogTag, "RunSDItemDiagnosis Failed ");
                }
                return ret;
            }
            catch (DllNotFoundException e)
            {
                Log.Error(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }
    }
}
