using System;

namespace Tizen.TV.Security.VDKeyManager
{
    /// <summary>
    /// KeyManager
    /// </summary>
    public class KeyManager
    {
        /// <summary>
        /// This class cannot be constructed outside the assembly; every operation is static.
        /// </summary>
        internal KeyManager()
        {
        }

        /// <summary>
        /// Store encrypted key to kvs.
        /// </summary>
        /// <param name="index">remote control key index id</param>
        /// <param name="keyType">keyType for KVSkeyRSA/AES/HMAC/AR4/AR7/ECHD/ECDSA</param>
        /// <param name="key">encrypted key</param>
        /// <since_tizen>5</since_tizen>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.Rungrp</feature>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/widevinedeviceprovisioning</privilege>
        public static void KvsStoreDoubleEncryptedKey(int index, int keyType, byte[] key)
        {
            Log.Info("km_cs", "KvsStoreDoubleEncryptedKey called");

            // Only key is checked for null; index and keyType go to native code as given.
            if (key == null) throw new ArgumentNullException("alias and policy should be null");

            // The key is pinned so its address stays fixed during the native call, and its full
            // length is passed as the buffer size.
            InterOP.CkmcManager.KvsStoreDoubleEncryptedKey(index, keyType, new InterOp.CkmcRawBuffer(new PinnedObject(key), key.Length));
        }

        /// <summary>
        /// AesEncrypt
        /// </summary>
        /// <param name="index">remote control key index id</param>
        /// <param name="keySize">size of key</param>
        /// <param name="mode">aes operation modes</param>
        /// <param name="padding">Padding if any</param>
        /// <param name="inputBuf">buffer holding data</param>
        /// <param name="ivBuf">contains the initial vector</param>
        /// <returns>A encrypted decoded byte array value on success</returns>
        /// <since_tizen>5</since_tizen>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.Rungrp</feature>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/widevinedeviceprovisioning</privilege>
        public static byte[] KvsAesEncrypt(int index, int keySize, int mode, int padding, byte[] inputBuf, byte[] ivBuf)
        {
            Log.Info("km_cs", "KvsAesEncrypt called");

            if (inputBuf == null || ivBuf == null) throw new ArgumentNullException("input and iv should not be null");

            IntPtr outBuffer = IntPtr.Zero;

            // Input and IV are pinned and passed with their full lengths; the native call writes
            // the address of a result buffer structure into outBuffer.
            InterOP.CkmcManager.KvsAesEncrypt(index, keySize, mode, padding, new InterOp.CkmcRawBuffer(new PinnedObject(inputBuf), inputBuf.Length),
                                                  new InterOp.CkmcRawBuffer(new PinnedObject(ivBuf), ivBuf.Length), out outBuffer);
            // The result bytes are copied into a new managed array; a zero outBuffer throws
            // ArgumentNullException here.
            return new SafeRawBufferHandle(outBuffer).Data;
        }

        /// <summary>
        /// AesDecrypt
        /// </summary>
        /// <param name="index">remote control key index id</param>
        /// <param name="keySize">size of key</param>
        /// <param name="mode">aes operation modes</param>
        /// <param name="padding">Padding if any</param>
        /// <param name="inputBuf">buffer holding data</param>
        /// <param name="ivBuf">contains the initial vector</param>
        /// <returns>A decrypted decoded data byte array on success</returns>
        /// <since_tizen>5</since_tizen>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.Rungrp</feature>
        /// <privlevel>platform</privlevel>
        /// <privilege>http://tizen.org/privilege/widevinedeviceprovisioning</privilege>
        public static byte[] KvsAesDecrypt(int index, int keySize, int mode, int padding, byte[] inputBuf, byte[] ivBuf)
        {
            Log.Info("km_cs", "KvsAesDecrypt called");

            if (inputBuf == null || ivBuf == null) throw new ArgumentNullException("input and iv should not be null");

            IntPtr outBuffer = IntPtr.Zero;

            // This follows the same pattern as KvsAesEncrypt: pinned input and IV with full
            // lengths, and the result read back through outBuffer.
            InterOP.CkmcManager.KvsAesDecrypt(index, keySize, mode, padding, new InterOp.CkmcRawBuffer(new PinnedObject(inputBuf), inputBuf.Length),
                                                  new InterOp.CkmcRawBuffer(new PinnedObject(ivBuf), ivBuf.Length), out outBuffer);
            // A zero outBuffer throws ArgumentNullException rather than returning null.
            return new SafeRawBufferHandle(outBuffer).Data;
        }
    }
}
