using System.Collections.Generic;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// qucik key
    /// </summary>
    public static class MCQuickKeyController
    {
        /// <summary>
        /// quick key init
        /// </summary>
        public static void Init()
        {
            MCLogger.Log("Init");

            AddQuickKeyList();
        }

        /// <summary>
        /// Close
        /// </summary>
        public static void Close()
        {
            MCLogger.Log("");

            lastKeyTime = 0;
            keyBuff = "";
        }

        /// <summary>
        /// ProcessKey
        /// </summary>
        /// <param name="keyName">key name</param>
        /// <param name="keyTime">key time</param>
        /// <returns>true if success</returns>
        public static bool ProcessKey(string keyName, uint keyTime)
        {
            // A new sequence starts when nothing is buffered or the gap exceeds maxSpass ms. The
            // unsigned subtraction wraps if keyTime goes backwards, so that also starts fresh.
            if (lastKeyTime == 0 || (keyTime - lastKeyTime) > maxSpass)
            {
                lastKeyTime = keyTime;
                keyBuff = keyName;
            }
            else
            {
                lastKeyTime = keyTime;
                keyBuff += keyName;

                // Nothing is matched until the buffer is at least as long as the shortest code.
                if (keyBuff.Length < nMinLen)
                {
                }
                else
                {
                    MCLogger.E("keyBuff = " + keyBuff);

                    for (int i = 0; i < quickKeyList.Count; i++)
                    {
                        // Match is by substring, so stray keys before the code still trigger it.
                        // For example, "9912321" matches "12321".
                        if (keyBuff.IndexOf(quickKeyList[i]) != -1)
                        {
                            // The list index decides the action, so HandleQuickKey cases must
                            // follow the order of AddQuickKeyList.
                            HandleQuickKey(i);
                            lastKeyTime = 0;
                            keyBuff = "";
                            return true;
                        }
                    }
                    // A buffer longer than the longest code with no match is dropped. This bounds
                    // its growth.
                    if (keyBuff.Length > nMaxLen)
                    {
                        lastKeyTime = 0;
                        keyBuff = "";
                    }
                }
            }

            MCLogger.E("lastKeyTime = " + lastKeyTime + ", keyBuff = " + keyBuff);

            return false;
        }

        /// <summary>
        /// add quick key to list
        /// </summary>
        private static void AddQuickKeyList()
        {
            // nMinLen and nMaxLen are worked out from the list, so codes must be added before the
            // loop. Calling Init twice adds a duplicate entry.
            quickKeyList.Add(sMsgBoxList);

            for (int i = 0; i < quickKeyList.Count; i++)
            {
                if (quickKeyList[i].Length < nMinLen)
                {
                    nMinLen = quickKeyList[i].Length;
                }
                if (quickKeyList[i].Length > nMaxLen)
                {
                    nMaxLen = quickKeyList[i].Length;
                }
            }
        }

        /// <summary>
        /// Handle quick key
        /// </summary>
        /// <param name="index">key index</param>
        private static void HandleQuickKey(int index)
        {
            MCLogger.E("index = " + index);
            switch (index)
            {
                // Index 0 is sMsgBoxList, which opens the content-list message box.
                case 0:
                    {
                        var param = new global::System.Text.Json.Nodes.JsonObject();
                        param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.MsgBoxTypeContentList;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// max time between two keys of a quick key
        /// </summary>
        private const uint maxSpass = 1000;

        /// <summary>
        /// quick key for the message box
        /// </summary>
        private const string sMsgBoxList = "12321";

        /// <summary>
        /// quick key list
        /// </summary>
        private static List<string> quickKeyList = new List<string>();

        /// <summary>
        /// last key received time
        /// </summary>
        private static uint lastKeyTime = 0;

        /// <summary>
        /// buff for quick keys
        /// </summary>
        private static string keyBuff = "";

        /// <summary>
        /// min quick key length
        /// </summary>
        private static int nMinLen = 100;

        /// <summary>
        /// max quick key length
        /// </summary>
        private static int nMaxLen = 0;
    }
}
