// The JSON messages of the phone-assisted setup channel "oobe" (own code, written from
// WizardMobileConnectManager, which reads the requests and writes the responses with Newtonsoft.Json;
// the field names are the JSON keys).
using System.Collections.Generic;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>Header fields every message carries; a response repeats the request's.</summary>
    internal class MobileMessageData
    {
        public double version;
        public string featureVersion;
        public int seqNum;
        public string step;
    }

    internal class MobileResponseData : MobileMessageData
    {
        public string error;
    }

    internal class InitializeRequestData : MobileMessageData
    {
        public class Data
        {
            public List<string> list = new List<string>();
        }

        public class Request
        {
            public string action;
            public Data data;
        }

        public Request request;
    }

    internal class CheckToSkipRequestData : MobileMessageData
    {
        public class Data
        {
            public List<string> list = new List<string>();
            public string direction;
        }

        public class Request
        {
            public string action;
            public Data data;
        }

        public Request request;
    }

    internal class YourTvNamePageRequestData : MobileMessageData
    {
        public class Data
        {
            public string tvName;
        }

        public class Submit
        {
            public string action;
            public Data data;
        }

        public Submit submit;
    }

    internal class NotifyPageChangedRequestData : MobileMessageData
    {
        public class Data
        {
            public string currentPage;
            public string previousPage;
            public string direction;
        }

        public class Request
        {
            public string action;
            public Data data;
        }

        public Request request;
    }

    internal class ConditionRequestData : MobileMessageData
    {
        public class Data
        {
            public string target;
            public string checkItem;
        }

        public class Request
        {
            public string action;
            public Data data;
        }

        public Request request;
    }

    internal class ExitRequestData : MobileMessageData
    {
        public class Submit
        {
            public string action;
        }

        public Submit submit;
    }

    internal class InitializeResponseData : MobileResponseData
    {
        public class Data
        {
            public List<string> list;
            public string modelid;
            public string locale;
            public string firmcode;
            public string duid;
            public string mvpdAutoDetection;
            public string isSupportOC;
            public string dtvStandardType;
            public string smartHubCountry;
            public string isSupportSC;
            public string isSupportIRBlaster;
            public bool isEUType;
            public bool isTunerlessSupport;
            public string wizardVersion;
        }

        public class Response
        {
            public string action;
            public Data data;
        }

        public Response response;
    }

    internal class CheckToSkipResponseData : MobileResponseData
    {
        public class Response
        {
            public string action;
            public string data;
        }

        public Response response;
    }

    internal class NotifyPageChangedResponseData : MobileResponseData
    {
        public class Response
        {
            public string action;
            public string status;
            public string statusDiscription;
        }

        public Response response;
    }

    internal class YourTvNamePageResponseData : MobileResponseData
    {
        public class Response
        {
            public string action;
            public string status;
            public string statusDescription;
        }

        public Response response;
    }

    internal class ConditionResponseData : MobileResponseData
    {
        public class Data
        {
            public string target;
            public string checkResult;
        }

        public class Response
        {
            public string action;
            public string status;
            public string statusDescription;
            public Data data;
        }

        public Response response;
    }

    internal class ExitResponseData : MobileResponseData
    {
        public class Response
        {
            public string action;
            public string status;
            public string statusDescription;
        }

        public Response response;
    }

    internal class SendMessageResponseData : MobileResponseData
    {
        public class Response
        {
            public string action;
        }

        public Response response;
    }
}
