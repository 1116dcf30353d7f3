/*
 * Obtains service names by calling libtvs-api.so directly through P/Invoke. Both methods pass a
 * 1024-byte buffer and its size to the native function, decode the whole buffer as big-endian
 * UTF-16, then cut the text to the length value the native call writes back. The multilingual
 * variant first serializes the ServiceData into a MessageBuffer and passes that buffer's handle.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceDataUtility : TVSDisposable, IServiceDataUtility
    {
        internal ServiceDataUtility()
        {
        }

        /// <summary>
        /// sizeOfData is passed by reference: GetServiceName sends the buffer capacity in and reads
        /// the name length back out of it.
        /// </summary>
        [DllImport("libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetServiceName")]
        public static extern bool TCServiceDataUtility_GetServiceName(ulong serviceId, ref uint sizeOfData, byte[] pData, bool remebered);

        [DllImport("libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetMultilanguageServiceName")]
        public static extern bool TCServiceDataUtility_GetMultilanguageServiceName(System.IntPtr serviceDataHandle, ref uint sizeOfData, byte[] pData, int preferLang);

        #region IServiceDataUtility implementation
        public bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true)
        {
            Logger.Debug(string.Format("serviceId={0} remembered={1}", serviceId, remembered));

            //1 . set buffer for retrieve information
            const int bufferSize = 1024;
            uint length = bufferSize;
            byte[] serviceNameBuffer = new byte[bufferSize];

            // length starts at 1024 and is replaced by the native call with the length used for
            // trimming below.
            bool ret = TCServiceDataUtility_GetServiceName(serviceId, ref length, serviceNameBuffer, remembered);
            Logger.Debug(string.Format("ret={0}", ret));

            //5. convert (pointer data) to (local variable)
            string serviceTemp = Encoding.BigEndianUnicode.GetString(serviceNameBuffer);
            // The decoded 1024 bytes give 512 characters, and length is used as a character count;
            // for example a returned length of 5 keeps the first 5 characters, and a length above
            // 512 makes Substring throw.
            serviceName = serviceTemp.Substring(0, (int)length);
            Logger.Debug("serviceName=" + serviceName);

            // The native bool is returned as is; serviceName is assigned whether it is true or
            // false.
            return ret;
        }

        public bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang)
        {
            Logger.Debug(string.Format("preferLang={0}", preferLang));

            bool ret = false;

            // The formatter is disposed when the block ends, after the native call has read the
            // serialized data.
            using (Formatter formatter = new Formatter())
            {
                //1 . set buffer for retrieve information
                const uint bufferSize = 1024;
                uint nameBufferLen = bufferSize;
                byte[] serviceNameBuffer = new byte[nameBufferLen];

                //3. allocation memory to retrieve, set to local variable
                MessageBuffer inputPara = new MessageBuffer();
                // serviceData is serialized as a one-item list under tag 10, and the stream is
                // appended to inputPara, whose Handle is what the native function receives.
                var tag = new TagAttribute { Tag = 10 };
                var list = new List<object> { serviceData };
                formatter.Serialize(tag, list);
                inputPara.PushConcatenated(formatter.GetInputStream());

                //4. marshing memory, ready for post data
                ret = TCServiceDataUtility_GetMultilanguageServiceName(inputPara.Handle, ref nameBufferLen, serviceNameBuffer, (int)preferLang);
                Logger.Info(string.Format("ret={0}", ret));

                //5. convert (pointer data) to (local variable)
                string serviceTemp = Encoding.BigEndianUnicode.GetString(serviceNameBuffer);
                // Same trimming as GetServiceName: nameBufferLen, rewritten by the native call, is
                // the number of characters kept.
                serviceName = serviceTemp.Substring(0, (int)nameBufferLen);
                Logger.Debug("serviceName=" + serviceName);
            }

            return ret;
        }
        #endregion
    }
}
