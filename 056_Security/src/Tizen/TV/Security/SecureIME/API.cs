using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Tizen.TV.Security.SecureIME
{
    /// <summary>
    /// Secure IME API
    /// </summary>
    public class API
    {
        /// <summary>
        /// These fields are static and are rewritten by each instance constructor, so all instances
        /// share one set of values.
        /// </summary>
        private static string privilegeName;
        private static string smackLabel;
        private static string uid;
        private static string clientSession;

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CsapiSIMEcreate([In] int iType, [In] int iMethod,
            [In] int uMinLen, [In] int uMaxLen, [In] byte[] publicKey,
            [In] int uNLen, [In] int uELen, [In] byte[] privateData, [In] int dataLen);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CsapiSIMEevent([In][MarshalAs(UnmanagedType.LPStr)]String keycode,
            out int rawInputLen, out int isCloseNeeded);


        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int CsapiSIMEgetdata(out byte *encryptedKey, out int encryptedKeyLen,
                out byte *encryptedData, out int encryptedDataLen, out int rawInputLen);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int CsapiSIMEdecryptWithRSAKeyPair([In] byte[] pubKey, [In] int pubKeyLen,
                [In] byte[] privKey, [In] int privKeyLen, [In] int privDataLen,
                [In] byte[] encryptedKey, [In] int encryptedKeyLen,
                [In] byte[] encryptedData, [In] int encryptedDataLen, out byte *plainTxt, out int plainTxtLen);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CsapiSIMEclose();

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int CsapiSIMEfreemem([In] byte* buffer);

        /// Cynara Initialization.
        public API()
        {
            // This is the single platform privilege that every public call here requires.
            privilegeName = "http://tizen.org/privilege/internal/default/platform";
            // The process's Smack label, read from procfs, is the subject that Cynara checks,
            // together with an empty client session.
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Privilege.Cynara.GetUid();
            clientSession = "";
            // A nonzero result aborts construction and so also makes the static privChecker fail.
            if (Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new System.Exception("Cynara Initialization Fail");
            }
        }

        /// Cynara Finalization.
        ~API()
        {
            Privilege.Cynara.CynaraFinish();
        }

        /// CheckPrivilege API
        private void SecureIMECheckPrivilege()
        {
            //Check Cynara permission.
            int nCynaraCheck = Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            // Anything but Allow, error codes included, is treated as a denial.
            if (nCynaraCheck != Privilege.Cynara.CynaraPredefinedResult.Allow)
            {
                throw new System.MethodAccessException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// This is built during type initialization; a failing constructor makes the first use of
        /// API throw TypeInitializationException.
        /// </summary>
        static private API privChecker = new API();

        /// <summary>
        /// Create Secure IME
        /// </summary>
        /// <param name="iType">algorithm for encryption : rsa</param>
        /// <param name="iMethod">mode of encryption : 0</param>
        /// <param name="uMinLen">minimum length of plain text</param>
        /// <param name="uMaxLen">maximum length of plain text</param>
        /// <param name="publicKey">public half of key</param>
        /// <param name="ge">exponent</param>
        /// <param name="privateData">private half key</param>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// Modulus is default 128 bytes. Exponent is random 3 bytes.
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public int CreateSIME(int iType, int iMethod,
            int uMinLen, int uMaxLen, byte[] publicKey, byte[] ge, byte[] privateData)
        {
            int ret = (int)0;
            // The privilege check runs before anything else, so a denied caller throws
            // MethodAccessException without reaching native code.
            privChecker.SecureIMECheckPrivilege();

            // The public key and exponent go to native code as one buffer, key first, with both
            // lengths passed alongside. For example, a 128-byte modulus and a 3-byte exponent give
            // 131 bytes, with uNLen 128 and uELen 3.
            byte[] pubKeyWithGE = new byte[publicKey.Length + ge.Length];

            int iCounter = (int)0;
            // After this loop, iCounter equals publicKey.Length, which is the offset where the
            // exponent starts.
            for(; iCounter <= publicKey.Length - 1; iCounter++)
            {
                pubKeyWithGE[iCounter] = publicKey[iCounter];
            }

            for(int iLoop = 0; iLoop <= ge.Length - 1; iLoop++)
            {
                pubKeyWithGE[iCounter] = ge[iLoop];
                iCounter++;
            }

            Log.Info("SIME", "pubKeyWithGE len = " + pubKeyWithGE.Length);
            // privateData is passed with its full length; a null publicKey, ge or privateData
            // throws NullReferenceException before the native call.
            ret = CsapiSIMEcreate(iType, iMethod,
                                  uMinLen, uMaxLen,
                                  pubKeyWithGE, publicKey.Length, ge.Length,
                                  privateData, privateData.Length);

            return ret;
        }

        /// <summary>
        /// To process Keyevent
        /// </summary>
        /// <param name="keyname">Keyevent name received from Remote Control</param>
        /// <param name="closeNeeded">Out param for close or not</param>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public int ProcessKeyEvent(String keyname, out int closeNeeded)
        {
            int ret = (int)0;
            privChecker.SecureIMECheckPrivilege();
            int rawInputLen;
            int close;
            // The key name is marshalled as a null-terminated char* string.
            ret = CsapiSIMEevent(keyname, out rawInputLen,
                                  out close);
            closeNeeded = close;
            Log.Info("SIME", "rawInputLen: " + rawInputLen + ", closeNeeded: " + closeNeeded);

            return ret;
        }

        /// <summary>
        /// To GetData
        /// </summary>
        /// <param name="bufferOfEncryptedKey">output encrypted key</param>
        /// <param name="bufferOfEncryptedData">output encrypted data</param>
        /// <param name="rawInputLen">rawInputLength</param>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public unsafe int GetData(out byte[] bufferOfEncryptedKey, out byte[] bufferOfEncryptedData, out int rawInputLen)
        {
            int ret = (int)0;
            privChecker.SecureIMECheckPrivilege();

            byte * pOfEncryptedKey;
            int encryptedKeyLen;
            byte * pOfEncryptedData;
            int encryptedDataLen;
            int iRawInputLen;
            // The native call allocates both buffers and reports their lengths.
            ret = CsapiSIMEgetdata(out pOfEncryptedKey, out encryptedKeyLen,
                                   out pOfEncryptedData, out encryptedDataLen,
                                   out iRawInputLen);

            rawInputLen = iRawInputLen;

            // Each buffer is copied into a managed array and then released with CsapiSIMEfreemem,
            // the library's own free function.
            bufferOfEncryptedKey = new byte[encryptedKeyLen];
            IntPtr ptr_encryptedKey = new IntPtr(pOfEncryptedKey);
            Marshal.Copy(ptr_encryptedKey, bufferOfEncryptedKey, 0, encryptedKeyLen);
            CsapiSIMEfreemem(pOfEncryptedKey);

            bufferOfEncryptedData = new byte[encryptedDataLen];
            IntPtr ptr_encryptedData = new IntPtr(pOfEncryptedData);
            Marshal.Copy(ptr_encryptedData, bufferOfEncryptedData, 0, encryptedDataLen);
            CsapiSIMEfreemem(pOfEncryptedData);

            Log.Info("SIME", "encryptedKeyLen" + encryptedKeyLen + "encryptedDataLen" + encryptedDataLen + "rawInputLen" + rawInputLen);

            return ret;
        }

        /// <summary>
        /// To Decrypt With RSA KeyPair
        /// </summary>
        /// <param name="pubKey">public key</param>
        /// <param name="privKey">private key</param>
        /// <param name="privDataLen">Out param for rawInputLn</param>
        /// <param name="encryptedKey">encrypted key for securing key for encrypted data</param>
        /// <param name="encryptedData">encrypted data</param>
        /// <param name="plainTxt">Decrypted output</param>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public unsafe int DecryptWithRSAKeyPair(
                ref byte[] pubKey, ref byte[] privKey, int privDataLen,
                ref byte[] encryptedKey, ref byte[] encryptedData,
                out byte[] plainTxt)
        {
            int ret = (int)0;
            privChecker.SecureIMECheckPrivilege();
            byte * mPlainTxt;
            int mPlainTxtLen;
            // pubKey, privKey, encryptedKey and encryptedData are passed with their full lengths;
            // the ref modifiers only pass the arrays, which are not reassigned here.
            ret = CsapiSIMEdecryptWithRSAKeyPair(
                pubKey, pubKey.Length, privKey, privKey.Length, privDataLen,
                encryptedKey, encryptedKey.Length, encryptedData, encryptedData.Length,
                out mPlainTxt, out mPlainTxtLen);

            // The plain text is allocated natively, so it is copied out and then released with
            // CsapiSIMEfreemem.
            plainTxt = new byte[mPlainTxtLen];
            IntPtr ptr = new IntPtr(mPlainTxt);
            Marshal.Copy(ptr, plainTxt, 0, mPlainTxtLen);
            CsapiSIMEfreemem(mPlainTxt);

            return ret;
        }

        /// <summary>
        /// To Close Secure IME
        /// </summary>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        static public int DeleteSIME()
        {
            int ret = (int)0;
            privChecker.SecureIMECheckPrivilege();
            ret = CsapiSIMEclose();

            return ret;
        }
    }
}
