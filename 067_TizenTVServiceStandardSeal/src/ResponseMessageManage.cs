/*
 * Builds the reply to a request around one shared ResponseMessage. CheckIsValid writes an error
 * into it when the module or function name is missing. JudgeResult sorts a raw result string into
 * a "success" or "failed" status with its text. GetResponse serializes the whole object, including
 * module and func, to JSON.
 */
using System;
using System.Linq;
using System.Text;

using System.Text.Json;
using System.Text.Encodings.Web;

namespace Tizen.TV.Service.StandardSeal
{
    internal class ResponseMessageManage
    {
        public ResponseMessage response = new ResponseMessage();

        // call handle error message
        public void SetErrorResult(string errorDes)
        {
            SealLogger.D("errorDes = " + errorDes);
            response.data.status = "failed";
            response.data.result = "error: " + errorDes;
        }

        // call handle success message
        public void SetSuccessResult(string successInfo)
        {
            SealLogger.D("successInfo = " + successInfo);
            response.data.status = "success";
            response.data.result = successInfo;
        }


        // classify to success or error, success include time out
        public void JudgeResult(string result)
        {
            SealLogger.D("result = " + result);
            // empty return value from service
            if (result.Equals("false"))
            {
                this.SetErrorResult("fail to handle the operation");
            }
            // return error message from pisa server
            else if (result.Contains("invalid"))
            {
                this.SetErrorResult(result);
            }
            else
            {
                // Everything else is treated as success, including an empty string.
                this.SetSuccessResult(result);
            }
        }

        // if not module, no function or not module and no function, return error message
        public Boolean CheckIsValid()
        {
            // The both-missing case is tested first so its message names both fields; an empty
            // string counts as missing, like null.
            if (String.IsNullOrEmpty(this.response.module) && String.IsNullOrEmpty(this.response.func))
            {
                this.SetErrorResult("input module name and function name are null");
                return false;
            }
            else if (String.IsNullOrEmpty(this.response.module))
            {
                this.SetErrorResult("input module name is null");
                return false;
            }
            else if (String.IsNullOrEmpty(this.response.func))
            {
                this.SetErrorResult("input function name is null");
                return false;
            }

            return true;
        }

        public string GetResponse()
        {
            // Relaxed escaping leaves characters such as <, > and & and non-ASCII text unescaped
            // in the output.
            var option = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            return JsonSerializer.Serialize(this.response, option);
        }

    }
}
