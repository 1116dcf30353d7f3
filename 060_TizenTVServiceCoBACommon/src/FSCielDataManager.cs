using System.Threading.Tasks;
using System;

/// <summary>
/// Namespace Tizen.TV.Service.CoBA.Common
/// </summary>
namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSCielDataManager
    {
        /// <summary>
        /// ciel/ambient/v2/store/placement API
        /// </summary>
        /// <param name="requestData">The parameter value of Http request</param>
        /// <param name="listener">listen a value change in cacheObj</param>
        /// <returns>Return JSON</returns>
        public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("GetPlacementData");
            st.AddListener(requestData, listener);
            return await st.GetPlacementData(requestData);
        }
    }
}
