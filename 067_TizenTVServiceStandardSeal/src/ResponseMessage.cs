/*
 * Holds a reply with a nullable id, module and func names, and nested data carrying a status and
 * an untyped result.
 */
namespace Tizen.TV.Service.StandardSeal
{
    class ResponseMessage
    {
        public int? id { get; set; }
        public string module { get; set; }
        public string func { get; set; }
        /// <summary>
        /// Starts non-null, so status and result can be set on a new message without creating data
        /// first.
        /// </summary>
        public ResponseData data { get; set; } = new ResponseData();

        internal class ResponseData
        {
          
            public string status { get; set; }
            public object result { get; set; }
        }
    }
}
