/*
 * Declares Cdecl P/Invoke bindings to the key manager client library for storing a
 * double-encrypted key under an index and for AES encryption and decryption with the key at that
 * index.
 */
using System;
using System.Runtime.InteropServices;

internal static class InterOP
{
    internal static class CkmcManager
    {
        [DllImport(Interop.Libraries.KeyManager, EntryPoint = "ckmc_kvs_store_doubleEncryptedKey", CallingConvention = CallingConvention.Cdecl)]
        public static extern int KvsStoreDoubleEncryptedKey(int index, int keyType, InterOp.CkmcRawBuffer key);

        /// <summary>
        /// The int return is the native result; the output comes back only as an unmanaged pointer
        /// through the out parameter.
        /// </summary>
        [DllImport(Interop.Libraries.KeyManager, EntryPoint = "ckmc_kvs_aes_encrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int KvsAesEncrypt(int index, int keySize, int mode, int padding, InterOp.CkmcRawBuffer inputBuf, InterOp.CkmcRawBuffer ivBuf, out IntPtr encryptedBuf);

        [DllImport(Interop.Libraries.KeyManager, EntryPoint = "ckmc_kvs_aes_decrypt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int KvsAesDecrypt(int index, int keySize, int mode, int padding, InterOp.CkmcRawBuffer inputBuf, InterOp.CkmcRawBuffer ivBuf, out IntPtr decryptedBuf);
    }
}
