/*
 * Extension helpers for the notification UI: detaching and disposing NUI views, reading bundles
 * from notification event arguments without throwing, getting the last element of a sequence, and
 * string checks for display text, translated service names and image URIs. The methods hold no
 * state and run independently. The one link is that TryGetVDDetails builds on TryGetExtraData.
 */
using Tizen.NUI.BaseComponents;
using System;
using System.Collections.Generic;
using Tizen.Applications.NotificationEventListener;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// extension methods
    /// </summary>
    public static partial class Extensions
    {
        #region UI
        /// <summary>
        /// Un-parent the view and dipose it. The caller cannot use the view anymore.
        /// </summary>
        /// <param name="v">View to dispose</param>
        public static void UnparentAndDispose(this View v)
        {
            // A null view is skipped. Otherwise the view is detached from its parent first and
            // then disposed.
            if (v != null)
            {
                v.Unparent();
                v.Dispose();
                v = null;
            }
        }
        #endregion //UIfunctions

        #region EventArgs

        /// <summary>
        /// Any exception from GetExtraData, whatever its cause, becomes a false return with
        /// extraData set to null. Callers can branch on the result instead of catching.
        /// </summary>
        public static bool TryGetExtraData(this NotificationEventArgs e, string key, out Tizen.Applications.Bundle extraData)
        {
            try
            {
                extraData = e.GetExtraData(key);
                return true;
            }
            catch (Exception)
            {
                extraData = null;
            }
            return false;
        }

        /// <summary>
        /// Tries the "vd_details" key first and falls back to "service_id". When both lookups fail
        /// it returns false, and vdDetails is null from the second attempt.
        /// </summary>
        public static bool TryGetVDDetails(this NotificationEventArgs e, out Tizen.Applications.Bundle vdDetails)
        {
            if (e.TryGetExtraData("vd_details", out vdDetails))
                return true;
            else
                return e.TryGetExtraData("service_id", out vdDetails);
        }

        #endregion //EventArgs

        #region IEnumerable

        /// <summary>
        /// An IList is indexed directly at Count - 1. Any other sequence is enumerated to the end,
        /// keeping the latest Current. A null source throws ArgumentNullException, and an empty
        /// sequence of either kind falls through to a plain Exception. Example: {4, 7, 9} returns
        /// 9.
        /// </summary>
        public static TSource GetLast<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException();
            }

            if (source is IList<TSource> lst)
            {
                int count = lst.Count;
                if (count > 0)
                {
                    return lst[count - 1];
                }
            }
            else
            {
                using (IEnumerator<TSource> e = source.GetEnumerator())
                {
                    if (e.MoveNext())
                    {
                        TSource last;
                        do
                        {
                            last = e.Current;
                        }
                        while (e.MoveNext());
                        return last;
                    }
                }
            }
            throw new Exception();
        }

        #region string

        /// <summary>
        /// Returns true for null, "" or text made only of whitespace, such as "\t ".
        /// </summary>
        public static bool IsNullorEmptyOrWhiteSpace(this string s)
        {
            return string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// ghost inspection does not allow dispose empty string...
        /// </summary>
        public static string SetValidText(this string s)
        {
            // Null or "" becomes a single space. Any other string, including whitespace-only text,
            // is returned unchanged.
            if (String.IsNullOrEmpty(s))
                return " ";
            else
                return s;
        }

        /// <summary>
        /// A null info is logged and returns null. If service_name_sid is set, it is looked up in
        /// the app's text resources. The code falls back to service_name when that lookup returns
        /// null or empty, or throws. Without a sid, service_name is returned directly.
        /// </summary>
        public static string GetTranslatedName(this ServiceInfo info)
        {
            if( info == null)
            {
                NotiLogger.Error("info is null !!");
                return null;
            }
            
            if(string.IsNullOrEmpty(info.service_name_sid) == false)
            {
                try
                {
                    var translatedStr = NotificationAppTextResources.Resources.ResourceManager.GetString(info.service_name_sid);
                    if(string.IsNullOrEmpty(translatedStr))
                    {
                        NotiLogger.Error("ResourceManager returned Null or Empty string. SID : " + info.service_name_sid);
                        translatedStr = info.service_name;
                    }
                    return translatedStr;
                }
                catch(Exception)
                {
                    NotiLogger.Error("Failed to get the value from ResourceManager. SID : " + info.service_name_sid);
                }
            }

            return info.service_name;
        }

        /// <summary>
        /// Any string starting with "http", including "https", passes without further checks.
        /// Anything else is treated as a local path and passes only if that file exists. Null or
        /// empty returns false.
        /// </summary>
        public static bool IsValidUri(this string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return false;

            if (uri.StartsWith("http"))
                return true;

            return System.IO.File.Exists(uri);
        }

        #endregion //string

        #endregion //IEnumerable
    }
}
