/*
 * Delivers signals to registered effect objects on the main thread through a pair of queues.
 * OnObjSignal appends a message name and a JSON data string to whichever queue is current.
 * UpdateInMainThread swaps the current index so that new signals land in the other queue, then
 * drains the queue it took. Each drained entry is routed by its JSON "id" to an object registered
 * through AddObj, which keys objects by native object ID, and the entry's "args" array is handed
 * over as value readers. Two separate locks guard the object map and the queues.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Extension.SPhysics;

namespace Tizen.TV.FLUX.Extension
{
    class GLEffectObjManager
    {
        private static readonly int MAX_ARGS_COUNT = 16;

        /// <summary>
        /// Keyed by GetNativeObjID. It is read throughout UpdateInMainThread while objMapLock is
        /// held, so AddObj and RemoveObj wait for a flush to finish.
        /// </summary>
        private Dictionary<int, GLEffectObj> objMap = new Dictionary<int, GLEffectObj>();
        private object objMapLock = new object();

        // Event-Queue member
        private List<Queue<Tuple<string, string>>> signalQueue = new List<Queue<Tuple<string, string>>>();
        /// <summary>
        /// Index of the queue that producers write to. Example: at 0, signals go to queue 0;
        /// UpdateInMainThread takes queue 0 and sets the index to 1, so signals arriving during the
        /// flush collect in queue 1 for the next call.
        /// </summary>
        private int currSignalQueueIndex = 0;
        private object signalQueueLock = new object();

        public GLEffectObjManager()
        {
            signalQueue.Add(new Queue<Tuple<string, string>>()); // front-queue
            signalQueue.Add(new Queue<Tuple<string, string>>()); // back-queue
        }

        public void ClearInMainThread()
        {
            lock (objMapLock)
            {
                objMap.Clear();
            }

            lock (signalQueueLock)
            {
                signalQueue[0].Clear();
                signalQueue[1].Clear();
            }
        }

        public void AddObj(GLEffectObj obj)
        {
            if (obj == null)
                return;

            lock (objMapLock)
            {
                // Dictionary.Add throws ArgumentException if an object with the same native ID is
                // already registered.
                objMap.Add(obj.GetNativeObjID(), obj);
            }
        }

        public void RemoveObj(GLEffectObj obj)
        {
            if (obj == null)
                return;

            lock (objMapLock)
            {
                // Removing an ID that is not registered does nothing.
                objMap.Remove(obj.GetNativeObjID());
            }
        }

        public void UpdateInMainThread()
        {
            try
            {
                Queue<Tuple<string, string>> useQueue = null;

                lock (signalQueueLock)
                {
                    useQueue = signalQueue[currSignalQueueIndex];
                    // Only the swap happens under signalQueueLock, so producers are blocked just
                    // for the flip, not for the whole flush.
                    currSignalQueueIndex = (currSignalQueueIndex == 0) ? 1 : 0;
                }

                lock (objMapLock)
                {
                    foreach (var pair in useQueue)
                    {
                        // Each entry has its own try block, so a malformed or failing message is
                        // logged and skipped without dropping the rest of the batch.
                        try
                        {
                            var msg = pair.Item1;
                            var dataStr = pair.Item2;

                            var jsonObj = JsonNode.Parse(dataStr).AsObject();

                            // Entries that lack either key, or name an unregistered ID, are
                            // skipped without a log.
                            if (jsonObj.ContainsKey("id") == false)
                            {
                                continue;
                            }

                            if (jsonObj.ContainsKey("args") == false)
                            {
                                continue;
                            }

                            // Convert.ToInt32 returns 0 for a null string, so an "id" of JSON null
                            // looks up object 0. A non-numeric value throws and is caught below.
                            var objID = Convert.ToInt32(jsonObj["id"]?.ToString());

                            if (objMap.ContainsKey(objID) == false)
                            {
                                continue;
                            }

                            var args = jsonObj["args"].AsArray();
                            ELog.I($"GLEffectObjManager : Signal Flush!! id : {objID}, msg : {msg} argsCount:{args.Count}");
                            
                            List<SPCValueReader> valList = new List<SPCValueReader>();
                            // Every argument, whatever its JSON type, is wrapped in its own
                            // reader, keeping the array order.
                            foreach (JsonNode item in args)
                            {
                                SPCValueReader val = new SPCValueReader();
                                val.SetJsonData(item);
                                valList.Add(val);
                            }

                            objMap[objID].OnSignal(msg, valList);
                        }
                        catch (Exception e)
                        {
                            ELog.I(e.ToString());
                        }
                    }
                }
                // Cleared after the loop and outside signalQueueLock; producers are writing to the
                // other queue by then, and the next call swaps back to this emptied one.
                useQueue.Clear();
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }
        }

        public string OnObjSignal(string msg, string data)
        {
            try
            {
                lock (signalQueueLock)
                {
                    ELog.I($"GLEffectObjManager : Signal Queue!! msg : {msg}, data : {data}");
                    signalQueue[currSignalQueueIndex].Enqueue(new Tuple<string, string>(msg, data));
                }
            }
            catch (Exception e)
            {
                ELog.E(e.ToString());
            }

            // The result is always an empty string, including when enqueueing throws.
            return string.Empty;
        }
    }
}
