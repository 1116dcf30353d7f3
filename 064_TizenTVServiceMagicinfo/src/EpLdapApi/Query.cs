using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /// <summary>
    /// Same fields as Query_, except that attributes is a List here where Query_ holds a pointer
    /// plus attLen.
    /// </summary>
    public struct Query // used by managed code, which lack unmanaged attributes.
    {
        public ScopeType scope;    /**< Searchs scope type. */
        public string filter; /**< If null is filled in, then all the dn attributes are filled in. */
        public List<string> attributes; /**< Attribute to search for. Search for the value that corresponds to the attribute for the string that contains the search results and the containing dn. */
        public PageInfo page;                   /**< Page to search. */
        /// <summary>
        /// In a default Query, iTimeout is 0, which by the note above returns immediately, and
        /// attributes is null.
        /// </summary>
        public int iTimeout;                                    /**< Results wait time(-1:Infinity wait, 0: Return immediately, other:Maximum waiting time excess progressing to server access) */
    }
}
