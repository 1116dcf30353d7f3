using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class STAPIs
    {
        /// <summary>
        /// Interface to trigger Start subscenario.
        /// If you want to get position information, you should call this API first.
        ///</summary>
        [DllImport(Libraries.STAPI_SO, EntryPoint = "CS_ST_START_CALL")]
        internal static extern int CS_ST_START_CALL(string id, int sctype);

        /// <summary>
        /// Interface to trigger operation subscenario.
        ///</summary>
        [DllImport(Libraries.STAPI_SO, EntryPoint = "CS_ST_OPERATION_CALL")]
        internal static extern int CS_ST_OPERATION_CALL(string id, int sctype);

        /// <summary>
        /// Interface to trigger operation subscenario. Data is Integer.
        ///</summary>
        [DllImport(Libraries.STAPI_SO, EntryPoint = "CS_ST_OPERATION_CALL_INT")]
        internal static extern int CS_ST_OPERATION_CALL_INT(string id, int param, int sctype);

        /// <summary>
        /// Interface to trigger operation subscenario. Data is String.
        ///</summary>
        [DllImport(Libraries.STAPI_SO, EntryPoint = "CS_ST_OPERATION_CALL_STRING")]
        internal static extern int CS_ST_OPERATION_CALL_STRING(string id, string param, int sctype);

        /// <summary>
        /// Sets a self-diagnosis result.
        /// </summary>
        /// <param name="name">Self-diagnosis item name</param>
        /// <param name="result">Return value of self-diagnosis item.(true: positive case, false: negative case)</param>
        /// <returns>true on success, otherwise false.</returns>
        [DllImport(Libraries.SelfDiagnosisFrameworkAPI, EntryPoint = "CS_SD_ItemResult")]
        internal static extern bool CS_SD_ItemResult(string name, bool result);

        /// <summary>
        /// Checks enable status in Self Diagnosis Framework
        /// </summary>
        /// <param name="name">The name to be set as self-diagnosis item</param>.
        /// <returns>True: Enable, False: Disable.</returns>
        [DllImport(Libraries.SelfDiagnosisFrameworkAPI, EntryPoint = "CheckEnable")]
        internal static extern bool CheckEnable(string name);

        /// <summary>
        /// Checks visible status in Self Diagnosis Framework
        /// </summary>
        /// <param name="name">The name to be set as self-diagnosis item name</param>.
        /// <returns>True: Visible, False: Invisible</returns>
        [DllImport(Libraries.SelfDiagnosisFrameworkAPI, EntryPoint = "CheckVisible")]
        internal static extern bool CheckVisible(string name);

        /// <summary>
        /// The specified item diagnosis run in Self Diagnosis Framework. 
        /// </summary>
        /// <param name="name">The item to be set as self-diagnosis item name</param>.
        /// <returns>The return value returned by run function of binary item will be set as self-diagnosis item result.</returns>
        [DllImport(Libraries.SelfDiagnosisFrameworkAPI, EntryPoint = "RunSDItemDiagnosis")]
        internal static extern bool RunSDItemDiagnosis(string name);

        /// <summary>
        /// Copy DC DB to common area
        /// </summary>
        [DllImport(Libraries.SelfDiagnosisFrameworkAPI, EntryPoint = "TVDC_CopyFiles")]
        internal static extern bool TVDC_CopyFiles();
    }
}
