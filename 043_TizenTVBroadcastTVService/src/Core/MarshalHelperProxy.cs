/*
 * Collects call arguments, sends them over a TV service IPC connection and reads the reply back
 * into output objects. Callers push each parameter by direction: inputs go to inList, outputs go
 * to outList and in-out values go to both, with bools stored as a byte 1 or 0. Run serializes
 * inList under a tag built from the function code and makes the call. For a synchronous call that
 * succeeds, it deserializes the reply into outList, and Load does the same for a buffer that is
 * already in hand. Destroy sets both lists to null, so the proxy cannot be used after it.
 */
using System.Collections.Generic;
using Tizen.TV.Security;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
	internal class MarshalHelperProxy
    {
        public List<object> inList = new List<object>();
        public List<object> outList = new List<object>();

        /*
         The parameter with 'in' attribute will be set to inList in marshalHelper
         */
        public void PushIn(bool obj)
        {
            // Stores a byte rather than the bool, so true is sent as 1 and false as 0.
            byte tmp = 1;
            if (!obj)
                tmp = 0;

            inList.Add(tmp);
			Logger.Debug($"bool={obj}");
		}
        public void PushIn(object obj)
        {
            inList.Add(obj);
			Logger.Debug($"object obj={obj}");
		}

        /*
            The parameter with 'inout' attribute will be set to inList and outList in marshalHelper
        */
        public void PushInOut(bool obj)
        {
            byte tmp = 1;
            if (!obj) tmp = 0;

            inList.Add(tmp);
            outList.Add(tmp);
			Logger.Debug($"bool obj={tmp}");
		}
        /// <summary>
        /// The same object reference goes into both lists, so an in-out reference-type argument is
        /// also the object that receives the reply.
        /// </summary>
        public void PushInOut(object obj)
        {
            inList.Add(obj);
            outList.Add(obj);
			Logger.Debug($"object obj={obj}");
		}

        /*
         The parameter with 'out' attribute will be set to outList in marshalHelper
         */
        public void PushOut(bool obj)
        {
            byte tmp = 1;
            if (!obj)
                tmp = 0;

            outList.Add(tmp);
			Logger.Debug($"bool obj={tmp}");
		}
        public void PushOut(object obj)
        {
            outList.Add(obj);
			Logger.Debug($"object obj={obj}");
		}

        public bool Run(TVServiceAPIConnection IPCConnection, string interfaceName, string methodName, uint functionCode, bool asyncCall = false)
        {
            // The unchecked cast wraps codes above 32767, so 40000 becomes -25536.
            return Run(IPCConnection, interfaceName, methodName, (short)functionCode, asyncCall);
        }

        public bool Run(TVServiceAPIConnection IPCConnection, string interfaceName, string methodName, short functionCode, bool asyncCall = false)
        {
			Logger.Debug("Run " + methodName);
            bool result = false;
            using (Formatter formatter = new Formatter())
            {
                TagAttribute inOutTag = new TagAttribute(functionCode);

                formatter.Serialize(inOutTag, inList);
                using (MessageBuffer inBuffer = new MessageBuffer())
                {
                    using (MessageBuffer outBuffer = new MessageBuffer())
                    {
                        inBuffer.PushConcatenated(formatter.GetInputStream());
						Logger.Debug($"inList size={inList.Count}, outList.size={outList.Count}");
                        // An async call only sends: outBuffer is not read, outList keeps its
                        // values, and result is whatever CallAsync reports.
                        if (asyncCall)
                        {
                            result = IPCConnection.CallAsync(interfaceName, functionCode, inBuffer);
                        }
                        else
                        {
                            if (IPCConnection.Call(interfaceName, functionCode, inBuffer, outBuffer))
                            {
                                // The whole reply is copied into a managed array of its full size
                                // and handed to the formatter before it is deserialized into
                                // outList.
                                uint size = MessageBuffer.TCMessageBuffer_GetFullBufferSize(outBuffer.Handle);
                                byte[] buffer = new byte[size];

                                outBuffer.ReadConcatenated(buffer, size, 0);

                                formatter.SerializeOutputStream(buffer, 0, size);
                                formatter.Deserialize(outList);
                                result = true;
                            }
                            else
                            {
                                result = false;
								Logger.Error("IPCConnection.Call false");
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Fills outList from a message buffer the caller already holds, and returns true whenever
        /// no exception is thrown.
        /// </summary>
        public bool Load(MessageBuffer buffer)
        {
            using (Formatter formatter = new Formatter())
            {
                uint size = MessageBuffer.TCMessageBuffer_GetFullBufferSize(buffer.Handle);
                byte[] buf = new byte[size];

                buffer.ReadConcatenated(buf, size, 0);

                formatter.SerializeOutputStream(buf, 0, size);
                formatter.Deserialize(outList);
            }
            return true;
        }

        /// <summary>
        /// After this the lists are null, so any later Push, Run or Load throws a
        /// NullReferenceException.
        /// </summary>
        public void Destroy()
        {
            inList.Clear();
            outList.Clear();
            inList.TrimExcess();
            outList.TrimExcess();
            inList = null;
            outList = null;
        }
    }
}
