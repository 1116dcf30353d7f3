/*
 * Binds the sign language service's native library through P/Invoke. The bindings cover the
 * preview image, style settings (model id, visibility, window position and size), avatar model
 * listing and download, and asynchronous talk and activation commands. The callback delegate types
 * and helper structs here let managed state travel through a native userData pointer: the
 * SignLanguage class boxes a struct in a GCHandle, passes GCHandle.ToIntPtr as userData, and
 * recovers it with GCHandle.FromIntPtr inside the callback. Listing models needs a fixed order of
 * calls: acquire an iterator, which also reports a count, call get-next that many times, then
 * release the iterator.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.SignLanguage{
    
    /// <summary>
    /// Supplied to SignLanguage.DownloadModelAsync and invoked for every MODELS-type update event,
    /// including the COMPLETED or FAILED event after which the registration is removed.
    /// </summary>
    public delegate void ModelUpdateCallback(   SignlanguageResourceUpdateEvent evt);
        
    /// <summary>
    /// Managed copy of InteropSignlanguageResourceModel, with Name and ImageName decoded from ANSI
    /// pointers by Marshal.PtrToStringAnsi and Downloaded kept as the raw uint.
    /// </summary>
    public struct  SignlanguageResourceModel{
        public uint Id;
        public uint Downloaded;
        public string Name;
        public string ImageName; 

    }

    /// <summary>
    /// Boxed in a GCHandle whose pointer is the native userData for one model download. It holds
    /// the registration id, so a terminal event can unregister, and the handle that keeps the
    /// registered delegate alive. Because it is a struct, DownloadModelAsync reassigns the handle's
    /// Target after the id is filled in.
    /// </summary>
    internal struct  ModelDownloadData{
        public IntPtr ModelDownloadCallbackId;
        public GCHandle InternalCallbackHandle;
        public ModelUpdateCallback Callback;
    }

    /// <summary>
    /// Per-call state for one-shot async operations; InternalAsyncCallback invokes Callback once
    /// and then frees both this struct's handle and InternalCallbackGC.
    /// </summary>
    internal struct AsyncUserData{
        public AsyncCallbackResult Callback;
        public GCHandle InternalCallbackGC;
    }

    internal static class Interop{
        /// <summary>
        /// Loaded by absolute path, so every binding below resolves against this exact file.
        /// </summary>
        private const string SignlanguageLibraryName = "/usr/lib/libsignlanguage-api.so";
 
        /// <summary>
        /// Shape of the completion callback that every async binding below receives; userData is
        /// the GCHandle pointer built by ConstructAsyncCallbackParams.
        /// </summary>
        public delegate void SignLanguageAsyncCallbackResult(
            SignlanguageResult code, 
            IntPtr userData);

        /// <summary>
        /// Both enums cross as 32-bit unsigned values, so their numeric values must match the
        /// native enumerations.
        /// </summary>
        public delegate void SignlanguageResourceUpdateEventCallback(
            [MarshalAs(UnmanagedType.U4)]SignlanguageResourceUpdateEvent evt, 
            [MarshalAs(UnmanagedType.U4)]SignlanguageResourceType type, 
            IntPtr userData
        );


        // signlanguage_preview.h
        
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_preview_set_image")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguagePreviewSetImage(
            [In] IntPtr image,
            IntPtr callback,
            IntPtr userData
        );
        
        // signlanguage_style.h
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_set_model_id")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleSetModelId(
            uint modelId
        );

        /// <summary>
        /// Passed by ref, so the caller's initial value goes in; the ModelId getter preloads the
        /// maximum uint before the call.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_get_model_id")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleGetModelId(
            [In, Out]ref uint modelId
        );

        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_sync_set_visible")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleSyncSetVisible(
            int visible
        );

        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_get_visible")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleGetVisible(
            out int visible
        );

        /// <summary>
        /// Returns an iterator handle and a model count; the Models getter loops exactly modelCount
        /// times on that handle before releasing it.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_acquire_models_iterator")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceAcquireModelsIterator(
            out IntPtr iterator, out int modelCount
        );
        
        /// <summary>
        /// Must come after the last get-next call on the same iterator.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_release_models_iterator")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceReleaseModelsIterator(
            IntPtr iterator
        );

        /// <summary>
        /// Native-layout mirror of a model record; name and imageName arrive as raw char pointers
        /// and are decoded into managed strings by the caller.
        /// </summary>
        internal struct InteropSignlanguageResourceModel {
            public uint id;
            public uint downloaded;
            public IntPtr name;
            public IntPtr imageName; 
        }

        
        /// <summary>
        /// Fills the passed record in place; Models reuses one record variable across all
        /// iterations and copies each result out at once.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_get_next_model")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceGetNextModel(
            IntPtr iterator, 
            [In, Out]ref InteropSignlanguageResourceModel model
        );

        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_download_model_async")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceDownloadModelAsync(
            uint id
        );

        /// <summary>
        /// Writes the registration id through callbackId. The delegate passed here is held by a
        /// GCHandle in DownloadModelAsync so it is not collected while registered.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_register_update_event_callback")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceRegisterUpdateEventCallback(
            SignlanguageResourceUpdateEventCallback callback,
            IntPtr userData,
            [In, Out]ref IntPtr callbackId
        );

        /// <summary>
        /// Takes the id written by the register call; it is called from the managed callback on
        /// COMPLETED, FAILED or FAILED_SERVER_ERROR.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_unregister_update_event_callback")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceUnregisterUpdateEventCallback(
            IntPtr  callbackId
        );

        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_resource_download_model_sync")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageResourceDownloadModelSync(
            uint id
        );

        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_talk_async_abort")]
         [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageTalkAsyncAbort(
            SignLanguageAsyncCallbackResult callback, 
            IntPtr userData
        );

        /// <summary>
        /// text is an unmanaged ANSI copy from StringToHGlobalAnsi; SayAsync frees it inside the
        /// completion callback, so the pointer stays valid until then.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_async_say")]
         [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageAsyncSay(
            [In] IntPtr text, int delayMS, 
            SignLanguageAsyncCallbackResult callback, 
            IntPtr userData
        );
        
        
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_async_set_visible")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageAsyncSetVisible(
            int visible, 
            SignLanguageAsyncCallbackResult callback, 
            IntPtr userData
        );
        
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_async_set_active")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageAsyncSetActive(
            [MarshalAs(UnmanagedType.U4)]ActiveStatus active,
            SignLanguageAsyncCallbackResult callback, 
            IntPtr userData
        );
        
        /// <summary>
        /// The Position and Size setters pass a null callback and a zero userData, sending both
        /// current values every time.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_set_window_params")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleSetWindowParams(
            [MarshalAs(UnmanagedType.U4)]SignlanguageStylePosition pos, 
            SignlanguageStyleSize size, 
            SignLanguageAsyncCallbackResult callback, 
            IntPtr userData
        );
        
        /// <summary>
        /// Reads into the caller's fields by ref; the Instance getter uses this to refresh
        /// mPosition and mSize on each access.
        /// </summary>
        [DllImport(SignlanguageLibraryName, EntryPoint="signlanguage_style_get_window_params")]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern SignlanguageResult
        SignlanguageStyleGetWindowParams(
            [In, Out, MarshalAs(UnmanagedType.U4)]ref SignlanguageStylePosition pos, 
            [In, Out]ref SignlanguageStyleSize size
        );
    }
}
