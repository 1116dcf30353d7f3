/*
 * Describes one request: API, parameters, headers, body and timeout. HttpRequest fills in clientID
 * and tncRequired just before sending.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public class RequestDataPackage
    {
        public string API { get; set; } = null;
        public SortedDictionary<string, string> Parameter { get; set; } = null;
        public SortedDictionary<string, string> Header { get; set; } = null;
        public string Body { get; set; } = null;
        public int TimeOut = 10000;
        internal string clientID = "";
        internal bool tncRequired = false;
    }
}
