/*
 * Filters and orders a list of PAM resources using ResourceChecker info and a chipset string read
 * once from system info at construction. GetPriorityList drops resources of NHD resolution or
 * higher and sorts the rest by resolution, then overlay, then format, all descending. It then
 * applies chipset-specific edits. GetClipResource chooses SubScaler1 when the list holds it.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.Config;
using Tizen.TV.System.RscMgr;

namespace Tizen.TV.System.PAM
{
	 class CustomPolicy
    {
        private readonly string chipset;

        public CustomPolicy()
        {
            chipset = system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
            Log.Info(Define.LogTag, chipset);
        }

        public void GetPriorityList(ref List<PAMResource> list)
        {
            List<PAMResource> removeList = new List<PAMResource>();
            foreach (var resource in list)
            {
                // The comparison uses the ordering of RmResolution values, so NHD itself and every
                // value above it are removed.
                if (ResourceChecker.GetResourceInfo(resource).resolution >= RmResolution.NHD)
                    removeList.Add(resource);
            }

            list.RemoveAll(removeList.Contains);

            // ToList builds a new list that is assigned back through ref, so the caller's variable
            // ends up pointing at it. The earlier RemoveAll changed the caller's original list
            // object in place.
            list = list.OrderByDescending(x => ResourceChecker.GetResourceInfo(x).resolution)
                .ThenByDescending(x => ResourceChecker.GetResourceInfo(x).overlay)
                .ThenByDescending(x => ResourceChecker.GetResourceInfo(x).format)
                .ToList();

            if (chipset.Equals("NIKEL")||chipset.Equals("KANTSU2E"))
            {
                list.Remove(PAMResource.MainScaler);
            }

            if (chipset.Equals("OSCARP"))
            {
                // For this chipset, the filtering and sorting above are discarded, and the result
                // is exactly SubScaler1 followed by Graphics.
                list.Clear();
                list.Add(PAMResource.SubScaler1);
                list.Add(PAMResource.Graphics);
            }

            foreach (var resource in list)
            {
                Log.Info(Define.LogTag, "[" + resource.ToString() + "]supportOverlay(" + ResourceChecker.GetResourceInfo(resource).overlay + ") resolution (" + ResourceChecker.GetResourceInfo(resource).resolution + ")");
            }
            
        }

        public PAMResource GetClipResource(ref List<PAMResource> list)
        {
            // The list is only read here. The result is None whenever SubScaler1 is absent.
            if (list.Contains(PAMResource.SubScaler1))
            {
                return PAMResource.SubScaler1;
            }

            return PAMResource.None;
        }

    }
}
