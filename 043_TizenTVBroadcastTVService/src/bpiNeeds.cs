// Added for CoBA Core (061): the service list and count for a TV mode in the displayable list, and the current source
// read into a caller's own source enum (matched by name, underscores and case ignored; Undefined when none matches).
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public partial interface IServiceNavigation
    {
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode) =>
            GetServiceList(criteria, services, tvMode, ServiceListType.Displayable, false);

        int GetServiceCount(CriteriaHelper criteria, ref Int32 count, TvMode tvMode) =>
            GetServiceCount(criteria, ref count, tvMode, ServiceListType.Displayable);
    }

    public partial interface ISourceControl
    {
        int GetCurrentSourceInfo<T>(ref T source) where T : struct, Enum
        {
            Source current = Source.Undefined;
            int result = GetCurrentSourceInfo(ref current);
            source = Enum.TryParse("Undefined", out T undefined) ? undefined : default(T);
            foreach (string name in Enum.GetNames(typeof(Source)))
            {
                if ((Source)Enum.Parse(typeof(Source), name) != current)
                {
                    continue;
                }
                foreach (string own in Enum.GetNames(typeof(T)))
                {
                    if (string.Equals(own.Replace("_", ""), name.Replace("_", ""), StringComparison.OrdinalIgnoreCase))
                    {
                        source = (T)Enum.Parse(typeof(T), own);
                        return result;
                    }
                }
            }
            return result;
        }
    }
}
