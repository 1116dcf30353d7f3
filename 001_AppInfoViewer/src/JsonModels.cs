using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AppInfoViewer
{
    /// <summary>The error part of a store reply whose status is "fail".</summary>
    class ErrorData
    {
        [JsonPropertyName("code")]
        public string Code { get; set; }
        [JsonPropertyName("msg")]
        public string Message { get; set; }
    }

    /// <summary>One built-in app of the check-version reply.</summary>
    class AppData
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("packageId")]
        public string PackageId { get; set; }
        [JsonPropertyName("version")]
        public string Version { get; set; }
        [JsonPropertyName("targetGroupTag")]
        public string TargetGroupTag { get; set; }
        [JsonPropertyName("bgUpdateMode")]
        public string bgUpdateMode { get; set; }
    }

    class AppDataList
    {
        [JsonPropertyName("stat")]
        public string Status { get; set; }
        [JsonPropertyName("apps")]
        public List<AppData> AppList { get; set; }
        [JsonPropertyName("err")]
        public ErrorData ErrorData { get; set; }
    }

    /// <summary>Root of the check-version reply: {"rsp":{"stat":"ok","apps":[...]}} or {"rsp":{"stat":"fail","err":{...}}}.</summary>
    class AppDataResponse
    {
        [JsonPropertyName("rsp")]
        public AppDataList Response { get; set; }
    }

    class AppVersionsList
    {
        [JsonPropertyName("stat")]
        public string Status { get; set; }
        [JsonPropertyName("versions")]
        public List<string> AppVersions { get; set; }
        [JsonPropertyName("err")]
        public ErrorData ErrorData { get; set; }
    }

    /// <summary>Root of the supported-versions reply of one app.</summary>
    class AppVersionsResponse
    {
        [JsonPropertyName("rsp")]
        public AppVersionsList Response { get; set; }
    }

    /// <summary>The background-install status the web-app service writes to memory/was/internal/biu_app_status.</summary>
    class BIUStatus
    {
        [JsonPropertyName("pkgname")]
        public string PkgName { get; set; }
        [JsonPropertyName("status")]
        public string Status { get; set; }
        [JsonPropertyName("progress")]
        public string Progress { get; set; }
        [JsonPropertyName("errorcode")]
        public string ErrorCode { get; set; }
    }

    class CountryData
    {
        public string countryname { get; set; }
        public string countrycode { get; set; }
    }

    class CountryListData
    {
        [JsonPropertyName("countries")]
        public List<CountryData> CountryList { get; set; }
    }

    /// <summary>One line of countryjson.txt: {"rsp":{"countries":[{"countryname":..,"countrycode":..}]}}.</summary>
    class CountryListResponse
    {
        [JsonPropertyName("rsp")]
        public CountryListData Response { get; set; }
    }

    /// <summary>One installed web app of the web-app service's app list (its JSON names as they are).</summary>
    class WASAppInfoJson
    {
        public string StoreId { get; set; }
        public string PackageName { get; set; }
        public string Title { get; set; }
        public string RunTitle { get; set; }
        public string AppVersion { get; set; }
        public string IsNeedUpdate { get; set; }
        public string AppDRM { get; set; }
    }

    class WASAppListJson
    {
        public List<WASAppInfoJson> appList { get; set; }
    }
}
