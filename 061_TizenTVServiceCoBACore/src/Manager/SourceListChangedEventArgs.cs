/*
 * Carries one source-list change: the full SourceInfo dictionary, string lists named added,
 * removed and modified, and a string map named mbrChangedList.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class SourceListChangedEventArgs
    {
        #region Initializer
        public Dictionary<string, SourceInfo> sourceInfoList;
        public List<string> addedList;
        public List<string> removedList;
        public List<string> modifiedList;
        public Dictionary<string, string> mbrChangedList;
        #endregion Initializer
    }
}
