using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Graphics.Lipsync
{
    /// <summary>
    /// Class for real-time lipsync.
    /// </summary>
    public class Lipsync : IDisposable
    {
        /// <summary>
        /// All log lines from this class carry this tag, so filtering the platform log on it
        /// isolates lipsync activity.
        /// </summary>
        private const string LogTag = "CS_AVATAR_LIPSYNC";
        /// <summary>
        /// The native handle is static, so every instance shares one engine handle; a second
        /// instance would overwrite the first.
        /// </summary>
        private static IntPtr handler = IntPtr.Zero;
        /// <summary>
        /// Number of blendshape weights copied per viseme; buffers passed to GetBlendshape must
        /// hold at least this many floats.
        /// </summary>
        private static int blendshapeSize = 68;

        /// <summary>
        /// Initializes a new instance of the <see cref="Lipsync"/> class with the default constructor.
        /// </summary>
        /// <exception cref="Exception">Cynara Initialization Fail</exception>
        /// <exception cref="MethodAccessException">Can not access the package in the current UID.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public Lipsync() : this(1, 16000)
        {
        }

        /// <summary>
        /// Values mirror the native error codes so a returned int can be cast straight to this
        /// enum.
        /// </summary>
        private enum LipsyncError
        {
            LipsyncErrorNone = 0,
            LipsyncErrorNotInitialized = -1,
            LipsyncErrorAlreadyExists = -2,
            LipsyncErrorUnsupportedSpec = -3,
            LipsyncErrorInvalidParameter = -4,
            LipsyncErrorAudioEncoderNotOpenee = -11,
            LipsyncErrorPhonemeModelNotOpened = -12,
            LipsyncErrorBoundaryDetectorNotOpened = -13
        }

        /// <summary>
        /// Phoneme enumeration for Lipsync.
        /// </summary>
        private enum LipsyncPhoneme
        {
            /// <summary>
            /// Starts at zero to line up with the native enum, whose extra entry sits at -1;
            /// casting between the two keeps numeric values unchanged.
            /// </summary>
            Iee = 0,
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
        }

        /// <summary>
        /// Enumeration for Lipsync state.
        /// </summary>
        private enum LipsyncState
        {
            /// <summary>
            /// Numbering starts at 1 to match the native state values.
            /// </summary>
            LipsyncStateReady = 1,
            LipsyncStateRunning = 2,
            LipsyncStateFinalized = 3,
        }

        /// <summary>
        /// Triggered when the phoneme computation is ready.
        /// </summary>
        /// <param name="numSequence">Number of the sequences.</param>
        /// <param name="phonemeSequence">An array of inferred phonemes.</param>
        /// <param name="state">State when the phoneme is computed.</param>
        /// <param name="userData">The user data passed from the callback registration function.</param>
        private delegate void PhonemeReadyCb(uint numSequence, LipsyncPhoneme[] phonemeSequence, LipsyncState state, IntPtr userData);

        /// <summary>
        /// Held in a field so the delegate handed to native code stays reachable for as long as the
        /// instance lives.
        /// </summary>
        private Interop.Lipsync.LipsyncPhonemeReadyCb phonemeReadyCallback;

        /// <summary>
        /// Audio arrays pinned for asynchronous extraction; released once extraction is stopped.
        /// </summary>
        private List<GCHandle> pinnedAudioHandles = new List<GCHandle>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Lipsync"/> class.
        /// </summary>
        /// <param name="numOfChannel">The number of the audio channel.</param>
        /// <param name="samplingRate">The audio sampling rate.</param>
        /// <exception cref="Exception">Cynara Initialization Fail</exception>
        /// <exception cref="MethodAccessException">Can not access the package in the current UID.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        private Lipsync(ushort numOfChannel, int samplingRate)
        {
            string clientSmackLabel;
            string clientSessionID = "";
            string userID;
            string privilege = "http://tizen.org/privilege/internal/default/platform";

            // The privilege check needs an initialized Cynara session; a nonzero result stops
            // construction before any native work.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // The process security label is read from procfs and used as the client identity
                // for the check.
                clientSmackLabel = File.ReadAllText("/proc/self/attr/current");
                userID = Cynara.GetUid();
                var permCheckResult = Cynara.CynaraCheck(
                    client: clientSmackLabel,
                    clientSessionId: clientSessionID,
                    user: userID,
                    privilege: privilege);

                // Any result other than permitted, including errors, is treated as a denial.
                if (permCheckResult != Cynara.CynaraCheckResult.CynaraCheckPermitted)
                {
                    throw new MethodAccessException(privilege);
                }
            }
            finally
            {
                // Runs whether the check passed, was denied or threw, so the Cynara session is
                // always closed.
                Cynara.CynaraFinish();
            }

            Log.Info(LogTag, "Create an instance of Lipsync");
            // The channel count and sampling rate are packed in the layout the native initializer
            // expects; the default constructor supplies 1 channel at 16000 Hz.
            Interop.Lipsync.LipsyncConfig config = new Interop.Lipsync.LipsyncConfig
            {
                NumOfChannel = numOfChannel,
                SamplingRate = (uint)samplingRate
            };

            // The handle is reset to zero here, so the instance shares a zero handle with any
            // instance created earlier.
            handler = IntPtr.Zero;
            GC.KeepAlive(handler);
        }

        /// <summary>
        /// Releases the instance.
        /// </summary>
        public void Dispose()
        {
            Log.Info(LogTag, "Dispose()");
        }

        /// <summary>
        /// Sets the buffer size to take audio data access.
        /// </summary>
        /// <param name="bufferSize">The buffer size to take audio data.</param>
        /// <since_tizen> 6 </since_tizen>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private LipsyncError SetBufferSize(uint bufferSize)
        {
            Log.Info(LogTag, "Set buffer size: " + bufferSize);
            return (LipsyncError)Interop.Lipsync.LipsyncSetBufferSize(handler, bufferSize);
        }

        /// <summary>
        /// Gets the buffer size to take data.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <returns>
        /// The buffer size to take audio data.
        /// </returns>
        private uint GetBufferSize()
        {
            Log.Info(LogTag, "Get buffer size");
            return Interop.Lipsync.LipsyncGetBufferSize(handler);
        }

        /// <summary>
        /// Registers a callback function that is triggered when the phoneme computation is ready.
        /// </summary>
        /// <remarks>
        /// The callback function is triggered whenever a new result is available.
        ///
        /// If processing audio data is succeeded, after calling LipsyncExtractPhonemesAsync(),
        /// the LipsyncPhonemeReadyCb() callback will invoke an audio analyzed result on every retrieved data sequence.
        /// If the buffer size is set to 512, and the sampling rate is 16K, one result arrives per 32 ms.
        /// A result pointed by the callback is valid only in the callback function.
        /// If user needs to keep the result, copy result value to the another buffer.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="callback">The callback function to register.</param>
        /// <param name="userData">The user data passed to the callback function.</param>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private LipsyncError RegisterPhonemeReadyCb(PhonemeReadyCb callback, IntPtr userData)
        {
            Log.Info(LogTag, "Register Phoneme-ready callback");
            phonemeReadyCallback = (numSequence, phonemeSequence, state, c) =>
            {
                // The callback delivers a native pointer, so the phoneme indices are copied out as
                // ints before the pointer goes stale.
                int[] phonemeIndexArray = new int[numSequence];
                // Skips the copy when no phonemes arrived; the managed callback then receives an
                // empty array.
                if (numSequence != 0)
                    Marshal.Copy(phonemeSequence, phonemeIndexArray, 0, (int)numSequence);
                // Each int is cast one by one, since the native buffer holds plain integers rather
                // than managed enum values.
                LipsyncPhoneme[] phonemeArray = new LipsyncPhoneme[numSequence];
                for (int i = 0; i < numSequence; i++)
                    phonemeArray[i] = (LipsyncPhoneme)phonemeIndexArray[i];
                callback(numSequence, phonemeArray, (LipsyncState)state, c);
            };
            GC.KeepAlive(phonemeReadyCallback);
            // Native code keeps only the delegate pointer; replacing the field while registered
            // would leave native code calling a delegate the collector may reclaim.
            return (LipsyncError)Interop.Lipsync.LipsyncRegisterPhonemeReadyCb(handler, phonemeReadyCallback, userData);
        }

        /// <summary>
        /// Unregisters a callback function.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private LipsyncError UnregisterPhonemeReadyCb()
        {
            Log.Info(LogTag, "Unregister Phoneme-ready callback");
            return (LipsyncError)Interop.Lipsync.LipsyncUnregisterPhonemeReadyCb(handler);
        }

        /// <summary>
        /// Infers phonemes asynchronously.
        /// </summary>
        /// <remarks>
        /// This function takes in the audio buffer and returns inferred phonemes.
        /// LipsyncPhonemeReadyCb() should be set to receive the results.
        /// If the size of the correct parameter is not set before calling this function, the default buffer size will be used.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="audioData">The audio data.</param>
        /// <param name="clear">The clear flag passed to the phoneme extraction.</param>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private LipsyncError ExtractPhonemesAsync(byte[] audioData, bool clear)
        {
            Log.Info(LogTag, "Infer phoneme async");
            // The address is only stable while the array is pinned; the native call receives the
            // byte length, so the whole array is passed.
            GCHandle pinnedAudio = GCHandle.Alloc(audioData, GCHandleType.Pinned);
            pinnedAudioHandles.Add(pinnedAudio);
            IntPtr buf = Marshal.UnsafeAddrOfPinnedArrayElement(audioData, 0);
            return (LipsyncError)Interop.Lipsync.LipsyncExtractPhonemesAsync(handler, (uint)audioData.Length, buf, clear);
        }

        /// <summary>
        /// Stops the asynchronous operation to retrieve results.
        /// </summary>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private LipsyncError StopExtractPhonemesAsync()
        {
            Log.Info(LogTag, "Stop async");
            LipsyncError result = (LipsyncError)Interop.Lipsync.LipsyncStopExtractPhonemesAsync(handler);
            foreach (GCHandle pinnedAudio in pinnedAudioHandles)
                pinnedAudio.Free();
            pinnedAudioHandles.Clear();
            return result;
        }

        /// <summary>
        /// Gets the viseme for a given phoneme.
        /// </summary>
        /// <remarks>
        /// A viseme is a basic unit in the spoken content, or 'sound'. It is a visual representation of the movement made with the face and mouth when making a sound.
        /// This function fills the given array with the blendshape coefficients of the viseme.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="phoneme">A phoneme unit.</param>
        /// <param name="blendshape">The output blendshape.</param>
        /// <returns>
        /// An enumeration value indicating the error code or LIPSYNC_ERROR_NONE if there is no error.
        /// </returns>
        private static LipsyncError GetBlendshape(LipsyncPhoneme phoneme, ref float[] blendshape)
        {
            Log.Info(LogTag, "Get viseme");
            // The buffer is sized for blendshapeSize floats, e.g. 4 bytes times 68 is 272 bytes.
            IntPtr outPtr = Marshal.AllocCoTaskMem((int)(Marshal.SizeOf(typeof(float)) * blendshapeSize));
            // The pointer is passed by reference, so the native side may replace it; the copy
            // below reads whatever address comes back.
            LipsyncError error = (LipsyncError)Interop.Lipsync.LipsyncGetViseme(handler, (Interop.Lipsync.LipsyncPhoneme)phoneme, ref outPtr);
            // The copy runs even when an error is returned, so the caller should check the result
            // before using the weights.
            Marshal.Copy(outPtr, blendshape, 0, blendshapeSize);
            // Frees the address held after the call, which is the one the native side returned if
            // it replaced it.
            Marshal.FreeCoTaskMem(outPtr);
            return error;
        }

        /// <summary>
        /// Gets the size of the blendshape.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <returns>
        /// The size of the blendshape.
        /// </returns>
        private static int GetBlendshapeSize()
        {
            // Returns the fixed managed size without asking the native engine.
            Log.Info(LogTag, "Get viseme");
            return blendshapeSize;
        }

        /// <summary>
        /// Gets the state of Lipsync.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <returns>
        /// The state of Lipsync.
        /// </returns>
        private LipsyncState GetState()
        {
            Log.Info(LogTag, "Get state");
            return (LipsyncState)Interop.Lipsync.LipsyncGetState(handler);
        }

        /// <summary>
        /// Converts LipsyncPhoneme to string.
        /// </summary>
        /// <param name="phoneme">A phoneme unit.</param>
        /// <returns> A string.</returns>
        private static string PhonemeToString(LipsyncPhoneme phoneme)
        {
            IntPtr strPtr = Interop.Lipsync.LipsyncPhonemeToString((Interop.Lipsync.LipsyncPhoneme)phoneme);
            // The returned string belongs to the native library and is copied into a managed
            // string here.
            return Marshal.PtrToStringAnsi(strPtr);
        }

        /// <summary>
        /// Converts LipsyncError to string.
        /// </summary>
        /// <param name="error">A lipsync error.</param>
        /// <returns>A string.</returns>
        private static string ErrorToString(LipsyncError error)
        {
            Log.Info(LogTag, "Error to string");
            IntPtr strPtr = Interop.Lipsync.LipsyncErrorToString((Interop.Lipsync.LipsyncError)error);
            return Marshal.PtrToStringAnsi(strPtr);
        }
    }
}
