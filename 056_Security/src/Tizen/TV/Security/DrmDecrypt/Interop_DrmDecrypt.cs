using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.DrmDecrypt
{
    /// <summary>
    /// HandleSize is returned as a raw pointer and pparamarray is passed by ref, so the delegate is
    /// unsafe and must match the native signature exactly under Cdecl.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate HandleSize* fpDecryptArray(int hdrm_context, ref sMsdCipherParam[] pparamarray, int numofparam, void* pextrainfo, uint uextrainfolen);

    /// <summary>
    /// Value set is the status of decryption.
    /// </summary>
    public enum eCDMReturnType
    {
        /// <summary>
        /// decrypt fail.
        /// <summary>
        E_ERROR = -1,

        /// <summary>
        /// decrypt success.
        /// <summary>
        E_SUCCESS = 0,

        /// <summary>
        /// need PSSH or KID.
        /// <summary>
        E_NEED_KEY = 1,

        /// <summary>
        /// maximum value.
        /// <summary>
        E_MAX = 999
    }

    /// <summary>
    /// Value set is Available Algorithm for block cipher.
    /// </summary>
    public enum eMsdCipherAlgorithm
    {
        /// <summary>
        /// Algorithm : RC4.
        /// <summary>
        MSD_RC4 = 0,

        /// <summary>
        /// Algorithm : AES_128_CTR, NO Padding.
        /// <summary>
        MSD_AES128_CTR,

        /// <summary>
        /// Algorithm : AES_128_CBC, NO Padding.
        /// <summary>
        MSD_AES128_CBC,

        /// <summary>
        /// Algorithm : AES_128_CBC, PKCS5 Padding
        /// <summary>
        MSD_AES128_CBC_PKCS5
    }

    /// <summary>
    /// Can split cipher session to handle big size of contents.
    /// </summary>
    public enum eMsdCipherPhase
    {
        /// <summary>
        /// nope.
        /// <summary>
        MSD_PHASE_NONE = 0,

        /// <summary>
        /// Cipher Session start.
        /// <summary>
        MSD_PHASE_INIT = 1,

        /// <summary>
        /// Cipher Session update.
        /// <summary>
        MSD_PHASE_UPDATE = 2,

        /// <summary>
        /// Cipher Session end.
        /// <summary>
        MSD_PHASE_FINAL = 3
    }

    /// <summary>
    /// Value set is media container format for parsing.
    /// </summary>
    public enum eMsdMediaFormat
    {
        /// <summary>
        /// no parsing.
        /// <summary>
        MSD_FORMAT_NONE = 0,

        /// <summary>
        /// Fragmented MP4 Format.
        /// <summary>
        MSD_FORMAT_FMP4 = 1,

        /// <summary>
        /// TS Container Format.
        /// <summary>
        MSD_FORMAT_TS = 2,

        /// <summary>
        /// ASF container Format.
        /// <summary>
        MSD_FORMAT_ASF = 3,

        /// <summary>
        /// Fragmented MP4 Audio Format.
        /// <summary>
        MSD_FORMAT_FMP4_AUDIO = 4,

        /// <summary>
        /// Fragmented MP4 Video Format.
        /// <summary>
        MSD_FORMAT_FMP4_VIDEO = 5,

        /// <summary>
        /// as clean audio format.
        /// <summary>
        MSD_FORMAT_CLEAN_AUDIO = 6,

        /// <summary>
        /// MPEG2-TS PES format
        /// <summary>
        MSD_FORMAT_PES = 7
    }

    /// <summary>
    /// @So : libdrmdecrypt.so.0
    /// Function :  get_size_of_msd_cipher_param_s
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [System.ComponentModel.Description("@So : libdrmdecrypt.so.0" +
                                       "@Function : get_size_of_msd_cipher_param_s")]
    public struct sMsdCipherParam
    {
        /// <summary>
        /// Used Algorithm.
        /// <summary>
        public eMsdCipherAlgorithm algorithm;

        /// <summary>
        /// media container Format.
        /// <summary>
        public eMsdMediaFormat format;

        /// <summary>
        /// In the case of split Encrypting/Decrypting, use this.
        /// <summary>
        public eMsdCipherPhase phase;

        /// <summary>
        /// true is meaning not overbuffered, false is meaning overbuffered.
        /// <summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool buseoutbuf;

        /// <summary>
        /// for Authentication(key_id of pssh or kid value).
        /// <summary>
        public unsafe byte *pkid;

        /// <summary>
        /// Length of pkid.
        /// <summary>
        public uint ukidlen;

        /// <summary>
        /// media file buffer.
        /// <summary>
        public unsafe byte *pdata;

        /// <summary>
        /// Used Length from pdata.
        /// <summary>
        public uint udatalen;

        /// <summary>
        /// DRM license information is contained in this field.
        /// <summary>
        public unsafe byte *poutbuf;

        /// <summary>
        /// Length of poutbuf.
        /// <summary>
        public uint uoutbuflen;

        /// <summary>
        /// IV bytes.
        /// <summary>
        public unsafe byte *piv;

        /// <summary>
        /// Length of IV bytes.
        /// <summary>
        public uint uivlen;

        /// <summary>
        /// reserved.
        /// <summary>
        public IntPtr psubdata;

        /// <summary>
        /// reserved.
        /// <summary>
        public IntPtr psplitoffsets;
        /// <summary>
        /// use cbc mode pattern or not.
        /// <summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool busepattern;

        /// <summary>
        /// crypt byte block.
        /// <summary>
        public uint uCrypt_byte_block;

        /// <summary>
        /// skip byte block.
        /// <summary>
        public uint uSkip_byte_block;
    }

    /// <summary>
    /// to cast struct HandleSize.
    /// </summary>
    public enum if_tz_enabled
    {
        /// <summary>
        /// tienabled is no.
        /// <summary>
        TZ_ENABLED_NO = 0,

        /// <summary>
        /// tienabled is yes.
        /// <summary>
        TZ_ENABLED_YES
    }

    /// <summary>
    /// @So : libdrmdecrypt.so.0
    /// Function : get_size_of_handle_and_size_s
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [System.ComponentModel.Description("@So : libdrmdecrypt.so.0" +
                                    "@Function :  get_size_of_handle_and_size_s")]
    public struct HandleSize
    {
        /// <summary>
        /// memory handle(ion, dmabuf, etc...).
        /// <summary>
        public uint handle;

        /// <summary>
        /// handle memory size.
        /// <summary>
        public uint size;

        /// <summary>
        /// struct HandleSize + tienabled, not overwrited struct HandleSize.
        /// <summary>
        public if_tz_enabled tz_enabled;
    }
}
