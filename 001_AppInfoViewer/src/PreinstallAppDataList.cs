/*
 * Describes the JSON shape of a preinstall app response for System.Text.Json: a top-level "rsp"
 * object holding a status, an "apps" array of per-app entries and an "err" object with a code and
 * a message.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AppInfoViewer
{
    /// <summary>
    /// Each field is a string, mapped from the lowercase JSON key named in its attribute.
    /// </summary>
    class PreinstallAppData
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("featured")]
        public string Featured { get; set; }
        [JsonPropertyName("forced")]
        public string Forced { get; set; }
        [JsonPropertyName("preinstall")]
        public string PreInstall { get; set; }
    }
    class PreinstallErrorData
    {
        [JsonPropertyName("code")]
        public string Code { get; set; }
        [JsonPropertyName("msg")]
        public string Message { get; set; }
    }
    class PreinstallAppDataList
    {
        [JsonPropertyName("stat")]
        public string Status { get; set; }
        [JsonPropertyName("apps")]
        public List<PreinstallAppData> AppList { get; set; }
        [JsonPropertyName("err")]
        public PreinstallErrorData ErrorData { get; set; }
    }
    class PreinstallAppDataResponse
    {
        [JsonPropertyName("rsp")]
        public PreinstallAppDataList Response { get; set; }
    }
}
