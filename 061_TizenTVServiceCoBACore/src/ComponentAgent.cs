/*
 * Holds the fork delegate and version of a component class, along with package and library
 * identifiers that these constructors leave unset.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{   
    public class ComponentAgent
    {
        internal string id;
        internal string packageId;
        internal string packageVersion;
        internal string dllPath;

        public DelegateFork function;
        public int version;

        public ComponentAgent(DelegateFork function, int version)
        {
            // The privilege check runs before the delegate and version are stored.
            FSPrivilegeUtil.PrivilegeChecker();
            this.function = function;
            this.version = version;
        }

        /// <summary>An agent of the built-in (version 0) class.</summary>
        public ComponentAgent(DelegateFork function) : this(function, 0)
        {
        }
    }
}
