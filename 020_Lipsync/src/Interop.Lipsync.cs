/*
 * Declares the P/Invoke surface of the native lipsync library: a configuration struct, enums whose
 * numeric values mirror the native codes, the phoneme-ready callback signature, and the entry
 * points. A handle obtained through LipsyncInitialize is passed to every later handle-taking call.
 * The managed Lipsync class casts its own private enums to and from these by numeric value.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Lipsync
    {
        /// <summary>
        /// Sequential layout keeps the fields in declaration order, because the struct is passed by
        /// value to lipsync_initialize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LipsyncConfig
        {
            public ushort NumOfChannel;
            public uint SamplingRate;
        }

        /// <summary>
        /// The native calls return these values, and the wrapper casts them to its private copy by
        /// number.
        /// </summary>
        internal enum LipsyncError
        {
            LipsyncErrorNone = 0,
            LipsyncErrorNotInitialized = -1,
            LipsyncErrorAlreadyExists = -2,
            LipsyncErrorUnsupportedSpec = -3,
            LipsyncErrorInvalidParameter = -4,
            LipsyncErrorAudioEncoderNotOpened = -11,
            LipsyncErrorPhonemeModelNotOpened = -12,
            LipsyncErrorBoundaryDetectorNotOpened = -13,
            LipsyncErrorMlVarError = -14
        };

        internal enum LipsyncPhoneme
        {
            /// <summary>
            /// Because this member is -1, the members after it count from 0: Iee is 0, Aaa is 1,
            /// and Schwa is 14.
            /// </summary>
            InitPhoneme = -1,
            Iee,
            Aaa,
            Ahh,
            Ohh,
            Ehh,
            Uuu,
            Rrr,
            Gk,
            Lntd,
            Mmm,
            Fff,
            Sss,
            Ssh,
            Tth,
            Schwa,
        };

        internal enum LipsyncState
        {
            LipsyncStateReady = 1,  /**< Initialized state */
            LipsyncStateRunning = 2, /**< Running state */
            LipsyncStateFinalized = 3 /**< Finalized state */
        };

        /// <summary>
        /// phonemeSequence points to numSequence native phoneme values, which the wrapper copies
        /// out as ints before converting them.
        /// </summary>
        internal delegate void LipsyncPhonemeReadyCb(uint numSequence, IntPtr phonemeSequence, LipsyncState state, IntPtr userData);

        /// <summary>
        /// The native side writes the new handle through the ref argument.
        /// </summary>
        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_initialize")]
        internal static extern LipsyncError LipsyncInitialize(ref IntPtr handle, LipsyncConfig config);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_deinitialize")]
        internal static extern LipsyncError LipsyncDeinitialize(IntPtr handle);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_set_buffer_size")]
        internal static extern LipsyncError LipsyncSetBufferSize(IntPtr handle, uint bufferSize);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_get_buffer_size")]
        internal static extern uint LipsyncGetBufferSize(IntPtr handle);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_register_phoneme_ready_cb")]
        internal static extern LipsyncError LipsyncRegisterPhonemeReadyCb(IntPtr handle, LipsyncPhonemeReadyCb callback, IntPtr userData);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_unregister_phoneme_ready_cb")]
        internal static extern LipsyncError LipsyncUnregisterPhonemeReadyCb(IntPtr handle);

        /// <summary>
        /// The data must stay valid after the call returns, because the extraction is asynchronous.
        /// The wrapper pins each array and releases the pins in StopExtractPhonemesAsync.
        /// </summary>
        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_extract_phonemes_async")]
        internal static extern LipsyncError LipsyncExtractPhonemesAsync(IntPtr handle, uint nBytes, IntPtr data, bool clear);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_stop_extract_phonemes_async")]
        internal static extern LipsyncError LipsyncStopExtractPhonemesAsync(IntPtr handle);

        /// <summary>
        /// The wrapper allocates 68 floats at the blendshape pointer and then copies them back.
        /// </summary>
        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_get_viseme")]
        internal static extern LipsyncError LipsyncGetViseme(IntPtr handle, LipsyncPhoneme phoneme, ref IntPtr blendshape);

        /// <summary>
        /// Returns the state itself rather than an error code.
        /// </summary>
        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_get_state")]
        internal static extern LipsyncState LipsyncGetState(IntPtr handle);

        /// <summary>
        /// Returns a native string pointer, which callers read with PtrToStringAnsi and do not
        /// free.
        /// </summary>
        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_phoneme_to_string")]
        internal static extern IntPtr LipsyncPhonemeToString(LipsyncPhoneme phoneme);

        [DllImport(Libraries.Lipsync, EntryPoint = "lipsync_error_to_string")]
        internal static extern IntPtr LipsyncErrorToString(LipsyncError error);
    }
}
