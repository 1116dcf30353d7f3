using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Collects key names typed within one second of each other and checks whether the buffer holds
    /// a registered hidden sequence.
    /// </summary>
    public static class HiddenKeyController
    {
        private static List<string> HiddenKeyList = new List<string>();

        private static uint lastKeyTime = 0;
        private static string keyBuff = "";

        /// <summary>
        /// nMinLen starts high and nMaxLen starts at zero so that the first registered key sets
        /// both bounds in AddHiddenKeyList.
        /// </summary>
        private static int nMinLen = 100;
        private static int nMaxLen = 0;

        /// <summary>
        /// Registers the hidden keys and determines their minimum and maximum length.
        /// </summary>
        public static void Init()
        {
            NotiLogger.Info("");
            AddHiddenKeyList();
        }

        public static void Close()
        {
            NotiLogger.Info("");
            lastKeyTime = 0;
            keyBuff = "";
        }


        /// <summary>
        /// Processing the HiddenKey function when the hidden key matching the received key is found in HiddenKeyList.
        /// Returns true if a hidden key was handled, otherwise false.
        /// </summary>
        /// <param name="keyName">ex) 1 or 0 or 6 or 5 or 0 or Return</param>
        /// <param name="keyTime">1467966765400</param>
        /// <returns>true if a hidden key was handled</returns>
        public static bool ProcessKey(string keyName, uint keyTime)
        {
            // The gap uses the uint key times, so a keyTime earlier than lastKeyTime wraps around
            // to a huge gap and starts a new buffer.
            if ((lastKeyTime == 0) || ((keyTime - lastKeyTime) > 1000))
            {
                // Don't connect with the previous key because more than 1 second or the 1st key
                lastKeyTime = keyTime;
                keyBuff = keyName;
            }
            else
            {
                lastKeyTime = keyTime;
                // With "10010" registered, the keys 1,0,0,1,0 pressed less than a second apart
                // build a buffer of length 5 that matches.
                keyBuff += keyName;

                // The buffer is shorter than every hidden key, so no match is possible yet.
                if ((keyBuff.Length) < nMinLen) return false;

                NotiLogger.Info("keyBuff = " + keyBuff);

                for (int i = 0; i < HiddenKeyList.Count; i++)
                {
                    // The match is a substring match, so leading stray keys in the buffer still
                    // allow a match.
                    if (keyBuff.IndexOf(HiddenKeyList[i]) != -1)
                    {
                        string hiddenKey = HiddenKeyList[i];

                        HandleHiddenKey(hiddenKey);

                        // Resetting here makes the next key start a fresh sequence.
                        lastKeyTime = 0;
                        keyBuff = "";

                        // Not Deliver to Child
                        return true;
                    }
                }

                // The buffer is longer than every hidden key with no match, so it is dropped to
                // keep it bounded.
                if (keyBuff.Length > nMaxLen)
                {
                    lastKeyTime = 0;
                    keyBuff = "";
                }
            }

            //Deliver to the Child
            NotiLogger.Info("lastKeyTime = " + lastKeyTime + ", keyBuff = " + keyBuff);
            return false;
        }


        private static void AddHiddenKeyList()
        {
            // Min and max lengths are computed only from the keys added before the loop below, so
            // any new key must be added above it.
            HiddenKeyList.Add("10010"); // hidden-key for temporal menu

            // Find Min. and Max. Length of the hidden-key
            for (int i = 0; i < HiddenKeyList.Count; i++)
            {
                if (HiddenKeyList[i].Length < nMinLen)
                {
                    nMinLen = HiddenKeyList[i].Length;
                }
                if (HiddenKeyList[i].Length > nMaxLen)
                {
                    nMaxLen = HiddenKeyList[i].Length;
                }
            }
        }

        /// <summary>
        /// The result is not used by ProcessKey, which returns true for any match.
        /// </summary>
        private static bool HandleHiddenKey(string hiddenKey)
        {
            NotiLogger.Info("hiddenKey = " + hiddenKey);

            switch (hiddenKey)
            {
                case "10010":
                    NotiLogger.Info("hidden key invoke!");
                    return true;
                default:
                    return false;
            }
        }

    }
}
