using System;
using System.Collections.Generic;
using Tizen.TV.Security.Privilege;
using System.Runtime.InteropServices;
using System.IO;

namespace Tizen.TV.Service.SignLanguage
{

    public delegate void AsyncCallbackResult(SignlanguageResult result);

    /// <summary>
    /// Provides access to the sign language avatar service
    /// </summary>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    public class SignLanguage : IDisposable
    {
        private const string LogTag = "SignLanguage";

        // Signlanguage net binder using singleton, implement the lazy object creation pattern.
        private static SignLanguage _Instance;
        
        /// <summary>
        /// Runs once per process, before first use. An exception thrown here surfaces as
        /// TypeInitializationException, and the type stays unusable afterwards.
        /// </summary>
        static SignLanguage()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            string smackLabel = "";
            string userId = "";
            string clientType = "";
            string privilege = "http://tizen.org/privilege/internal/default/platform";
            try
            {
                // The process's SMACK label, read from procfs, identifies this app to the
                // privilege check.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                userId = Cynara.GetUid();
                int ret = Cynara.CynaraCheck(smackLabel, clientType, userId, privilege);
                // Only a return of 2 counts as granted. Any other value throws
                // MethodAccessException carrying the privilege name.
                if (ret == Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    Tizen.Log.Info(LogTag, "Cynara Privilege Check success : App has privilege");
                    Cynara.CynaraFinish();
                }
                else
                {
                    Tizen.Log.Info(LogTag, "Cynara Privilege Check success : App doesn't have privilege");
                    Cynara.CynaraFinish();
                    throw new System.MethodAccessException(privilege);
                }
            }
            catch (ObjectDisposedException)
            {
                Tizen.Log.Info(LogTag, "Failed to initialize Cynara API : Failed to perform privilege check");
            }
        }

        /// <summary>
        /// Gets the shared instance and refreshes its window position and size
        /// </summary>
        public static SignLanguage Instance
        {
            // The instance is created on the first read. Every read also re-queries the native
            // window parameters, overwriting the cached position and size.
            get
            {
                if (_Instance == null) _Instance = new SignLanguage();
                Interop.SignlanguageStyleGetWindowParams(ref _Instance.mPosition, ref _Instance.mSize);
                return _Instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private SignLanguage() { }
		/// <summary>
		/// Dispose returns early once it has run, so the finalizer does nothing after an explicit
		/// Dispose.
		/// </summary>
		~SignLanguage()
        {
            Dispose();
        }
        
        /// <summary>
        /// Gets or sets the preview image url. 
        /// </summary>
        /// <value> The preview image url. </value> 
        /// <remarks>An image url of empty string indicates no image is populated for the url.</remarks> 
        public string PreviewImageURL
        {
            get
            {
                return previewImageURL;
            }
            // Each distinct URL is marshalled once and cached until Dispose frees it, so setting
            // the same URL again allocates nothing. A null value throws ArgumentNullException from
            // the dictionary lookup, after the backing field has already changed.
            set
            {
                Tizen.Log.Info(LogTag, $"Set preview image url with new url ({value})");
                
                previewImageURL = value;
                if(!previewImagePointers.TryGetValue(previewImageURL, out IntPtr previewImagePointer)){
                    // not exist, allocate new for later usage
                    Tizen.Log.Info(LogTag, "The preview image not exist, try to allocate new string on unmanage code");
                    previewImagePointer = Marshal.StringToHGlobalAnsi(previewImageURL);
                    previewImagePointers.Add(previewImageURL, previewImagePointer);
                }
                // Passing no callback means no completion notice comes back.
                Interop.SignlanguagePreviewSetImage(previewImagePointer, IntPtr.Zero, IntPtr.Zero);
                
                Tizen.Log.Info(LogTag, $"Finish set preview image url with new url ({value})");
            }
        }


        private List<SignlanguageResourceModel> signlanguageResourceModelList = new List<SignlanguageResourceModel>();

        /// <summary>
        /// Gets the list of avatar models available to be used <br />
        /// </summary> 
        /// <value> 
        /// The value must be a list of <see cref="SignlanguageResourceModel"/> struct that represents the model<br />
        /// </value>
        public List<SignlanguageResourceModel> Models
        {
            get
            {

                Tizen.Log.Info(LogTag, $"Get avatar model list, current avatar model list size = {signlanguageResourceModelList.Count}");
                
                // The list is filled only once and then cached, so later downloads do not refresh
                // Downloaded. If native code reports zero models, every read queries again.
                // Callers get the cached list itself, not a copy.
                if (signlanguageResourceModelList.Count == 0){
                    Tizen.Log.Info(LogTag, "Avatar model list is empty, try to populate data from unmanage code");
                    Interop.SignlanguageResourceAcquireModelsIterator(out var modelIteratorNative, out var modelCount);
                    
                    // EnsureCapacity throws ArgumentOutOfRangeException for a negative count.
                    signlanguageResourceModelList.EnsureCapacity(modelCount);
                    // One interop struct is reused for every model. The strings are copied before
                    // the next call, and PtrToStringAnsi yields null for a zero pointer.
                    Interop.InteropSignlanguageResourceModel signlanguageResourceModelInterop = default;


                    for (int index = 0; index < modelCount; index++)
                    {
                        Interop.SignlanguageResourceGetNextModel(
                            modelIteratorNative,
                            ref signlanguageResourceModelInterop);

                        signlanguageResourceModelList.Add(new SignlanguageResourceModel{
                            Id = signlanguageResourceModelInterop.id,
                            Downloaded = signlanguageResourceModelInterop.downloaded,
                            Name = Marshal.PtrToStringAnsi(signlanguageResourceModelInterop.name),
                            ImageName = Marshal.PtrToStringAnsi(signlanguageResourceModelInterop.imageName)
                        });
                    }
                    // Released only after every entry has been copied into managed strings.
                    Interop.SignlanguageResourceReleaseModelsIterator(modelIteratorNative);
                    Tizen.Log.Info(LogTag, $"Finish populate avatar model list");
                }
                return signlanguageResourceModelList;
            }
        }

        /// <summary>
        /// Gets/Sets the current avatar model(ModelId) <br />
        /// </summary> 
        /// <value> 
        /// The available model ids should be queried via <see cref="SignLanguage.Models"/> property. <br />
        /// </value>
        public uint ModelId
        {
            get
            {
                Tizen.Log.Info(LogTag, "Get current model id");

                // Preset to uint.MaxValue (4294967295). Callers see that value if the native call
                // leaves the argument untouched.
                uint modelId = unchecked((uint)-1);
                Interop.SignlanguageStyleGetModelId(ref modelId);
                return modelId;
            }
            set
            {
                Tizen.Log.Info(LogTag, $"Set model id with new model id ({value})");

                Interop.SignlanguageStyleSetModelId(value);
            }
        }

        /// <summary>
        /// Gets/Sets the current visibility status <br />
        /// </summary> 
        public int Visible
        {
            get
            {
                Tizen.Log.Info(LogTag, "Get current visibility status");
                int visible;
                Interop.SignlanguageStyleGetVisible(out visible);
                return visible;
            }
            set
            {
                Tizen.Log.Info(LogTag, $"Set visibility status with new status ({value})");
                // The synchronous setter returns only after the native call completes.
                // SetVisibleAsync does the same without blocking.
                Interop.SignlanguageStyleSyncSetVisible(value);
            }
        }


        /// <summary>
        /// Gets and sets the position of the avatar
        /// </summary>
        public SignlanguageStylePosition Position
        {
            get
            {
                return mPosition;
            }
            // The native call takes both values, so the cached mSize is sent along. The cache is
            // as fresh as the last Instance read.
            set
            {
                mPosition = value;
                Interop.SignlanguageStyleSetWindowParams(mPosition, mSize, null, IntPtr.Zero);
            }
        }


        /// <summary>
        /// Gets and sets the size of the avatar
        /// </summary>
        public SignlanguageStyleSize Size
        {
            get
            {
                return mSize;
            }
            set
            {
                mSize = value;
                Interop.SignlanguageStyleSetWindowParams(mPosition, mSize, null, IntPtr.Zero);
            }
        }


        /// <summary>
        /// These defaults apply only until the first Instance read replaces them with native
        /// values.
        /// </summary>
        private SignlanguageStylePosition mPosition = SignlanguageStylePosition.CENTER;
        private SignlanguageStyleSize mSize     = SignlanguageStyleSize.NORMAL;

        /// <summary>
        /// Events for ANIMATIONS are ignored. userData is the handle built in DownloadModelAsync.
        /// On COMPLETED or either FAILED event the registration is removed and both handles are
        /// freed, so that handle must not be used again.
        /// </summary>
        private void ModelResourceUpdateCallback(SignlanguageResourceUpdateEvent evt, SignlanguageResourceType type, IntPtr userData)
        {
            if (type != SignlanguageResourceType.MODELS)
            {
                return;
            }

            var modelDownloadDataGC = GCHandle.FromIntPtr(userData);
            // Unboxing yields a copy, so changes to this local never reach the boxed value.
            var modelDownloadData = (ModelDownloadData)modelDownloadDataGC.Target;

            // The caller hears every event, the final one included, before the registration is freed.
            modelDownloadData.Callback?.Invoke(evt);

            switch (evt)
            {
                case SignlanguageResourceUpdateEvent.COMPLETED:
                case SignlanguageResourceUpdateEvent.FAILED:
                case SignlanguageResourceUpdateEvent.FAILED_SERVER_ERROR:
                    Interop.SignlanguageResourceUnregisterUpdateEventCallback(modelDownloadData.ModelDownloadCallbackId);
                    modelDownloadData.InternalCallbackHandle.Free();
                    modelDownloadDataGC.Free();
                    modelDownloadData.Callback = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Download model from model id async 
        /// </summary> 
        /// <param name="id">model id</param>
        /// <param name="callback">A callback of <see cref="ModelUpdateCallback"/> type which will be called on model update events.</param>
        /// <remarks>Since this is an heavy operation, this function will take quite a lot of time.</remarks> 
        public void DownloadModelAsync(uint id, ModelUpdateCallback callback)
        {
            Tizen.Log.Info(LogTag, $"Start download model async with model id = {id}");

            // Native code holds a function pointer to this delegate. The handle keeps the delegate
            // alive until a final event frees it.
            var updateEventCallback = new Interop.SignlanguageResourceUpdateEventCallback(ModelResourceUpdateCallback);
            var updateEventCallbackHandle = GCHandle.Alloc(updateEventCallback);
        
            IntPtr updateEventCallbackId = IntPtr.Zero;

            var modelDownloadData = new ModelDownloadData{
               ModelDownloadCallbackId = updateEventCallbackId,
               InternalCallbackHandle = updateEventCallbackHandle,
               Callback = callback
            };

            // The handle must exist before registering, because its pointer is the userData. The
            // id is known only afterwards, so the copy is updated and stored back into the handle.
            var modelDownloadDataGC = GCHandle.Alloc(modelDownloadData);
            Interop.SignlanguageResourceRegisterUpdateEventCallback(
                updateEventCallback, 
                GCHandle.ToIntPtr(modelDownloadDataGC),
                ref updateEventCallbackId);

            modelDownloadData.ModelDownloadCallbackId = updateEventCallbackId;
            modelDownloadDataGC.Target = modelDownloadData;

            // The download starts only after registration, so no event arrives before a handler
            // exists.
            Interop.SignlanguageResourceDownloadModelAsync(id);

            Tizen.Log.Info(LogTag, $"Finish download model async with model id = {id}");
        }

        /// <summary>
        /// Download model from model id sync 
        /// </summary> 
        /// <param name="id">model id</param>
        /// <remarks>Since this is an heavy operation, this function will take quite a lot of time.</remarks> 
        public void DownloadModelSync(uint id)
        {
            Tizen.Log.Info(LogTag, $"Start download model sync with model id = {id}");

            // Blocks the calling thread for the whole download.
            Interop.SignlanguageResourceDownloadModelSync(id);

            Tizen.Log.Info(LogTag, $"Finish download model sync with model id = {id}");
        }

        /// <summary>
        /// Frees both handles after the user callback runs. Each userData pointer therefore
        /// supports exactly one native callback.
        /// </summary>
        private void InternalAsyncCallback(SignlanguageResult code, IntPtr userDataPtr)
        {
            Tizen.Log.Info(LogTag, $"received callback, code {code}");
            
            var userDataHandle = GCHandle.FromIntPtr(userDataPtr);
            var userData = (AsyncUserData)userDataHandle.Target;
            
            userData.Callback?.Invoke(code);
            
            userDataHandle.Free();
            userData.InternalCallbackGC.Free();
        }

        /// <summary>
        /// Each async call allocates a fresh delegate and two GC handles. They are released only
        /// when native code calls InternalAsyncCallback.
        /// </summary>
        private (Interop.SignLanguageAsyncCallbackResult, IntPtr) ConstructAsyncCallbackParams(AsyncCallbackResult callback){
            Tizen.Log.Info(LogTag, $"Construct internal callback");
            
            var internalAsyncCallback = new Interop.SignLanguageAsyncCallbackResult(InternalAsyncCallback);
            var internalAsyncCallbackHandle = GCHandle.Alloc(internalAsyncCallback);


            var userData = new AsyncUserData{
                Callback = callback,
                InternalCallbackGC = internalAsyncCallbackHandle
            };
            var userDataHandle = GCHandle.Alloc(userData);

            Tizen.Log.Info(LogTag, $"userdataGC: {userDataHandle.Target}, callback: {internalAsyncCallback}");

            return (internalAsyncCallback, userDataPtr: GCHandle.ToIntPtr(userDataHandle));
        }

        /// <summary>
        /// Abort the current animation
        /// </summary> 
        /// <param name="callback">the delagate(function pointer) to call when operation is completed</param>
        public void AbortAsync(AsyncCallbackResult callback)
        {
            Tizen.Log.Info(LogTag, $"Start abort current animation");

            var (internalAsyncCallback, userDataPtr) = ConstructAsyncCallbackParams(callback);

            Interop.SignlanguageTalkAsyncAbort(internalAsyncCallback, userDataPtr);
            
            Tizen.Log.Info(LogTag, $"Finish abort current animation");
        }

        /// <summary>
        /// Say command <br />
        /// Calling this invoke <see cref="AbortAsync"/> internally  with queue param true
        /// </summary> 
        /// <param name="text">the text value to say by animation</param>
        /// <param name="delayMS">the delay in milleseconds, which will delay the animation by the millisecond</param>
        /// <param name="callback">the delagate(function pointer) to call when operation is completed</param>
        public void SayAsync(string text, int delayMS, AsyncCallbackResult callback)
        {
            Tizen.Log.Info(LogTag, $"Enter SayAsync no queue overload");

            // This overload always queues, so the current animation is aborted first.
            SayAsync(text, delayMS, true, callback);
        }

        /// <summary>
        /// Say command<br />
        /// </summary> 
        /// <param name="text">the text value to say by animation</param>
        /// <param name="delayMS">the delay in milleseconds, which will delay the animation by the millisecond</param>
        /// <param name="callback">the delagate(function pointer) to call when operation is completed</param>
        /// <param name="IsQueue">enable queueing</param>
        /// <remarks>
        /// If IsQueue is <c>true</c>, Calling this invoke <see cref="AbortAsync"/> internally.
        /// </remarks> 
        public void SayAsync(string text, int delayMS, bool IsQueue, AsyncCallbackResult callback)
        {
            Tizen.Log.Info(LogTag, $"Enter SayAsync queue overload, start by call AbortAsync");

            // When queued, this runs as the abort's completion callback, so the say request starts
            // only after the abort reports back. The abort result is ignored.
            void doThen(SignlanguageResult result){
                Tizen.Log.Info(LogTag, $"Start say animation with text = {text} and delay = {delayMS} ms");
            
                // A null text yields a zero pointer. Characters outside the ANSI code page may not
                // survive the conversion.
                IntPtr textPointer = Marshal.StringToHGlobalAnsi(text);    
                var (internalAsyncCallback, userDataPtr) = ConstructAsyncCallbackParams(sayResult => {
                    Marshal.FreeHGlobal(textPointer);
                    callback?.Invoke(sayResult);
                });
                Interop.SignlanguageAsyncSay(textPointer, delayMS, internalAsyncCallback, userDataPtr);
                Tizen.Log.Info(LogTag, $"Finish say animation with text = {text}");
            }
            if(IsQueue == false) doThen(SignlanguageResult.SUCCESS);
            else AbortAsync(new AsyncCallbackResult(doThen));   

            // if IsQueue == false, then we shouldn't call abort, we should emulate that by calling the rest callback with success code
        }

        /// <summary>
        /// Set the visibility status <br />
        /// </summary>
        /// <param name="visible">the visibility to set.</param>
        /// <param name="callback">the delagate(function pointer) to call when operation is completed</param>
        /// <remarks>
        /// Use this if you don't want to block your main loop
        /// </remarks> 
        public void SetVisibleAsync(int visible, AsyncCallbackResult callback)
        {
            Tizen.Log.Info(LogTag, $"Set visibility status with new status ({visible})");

            var (internalAsyncCallback, userDataPtr) = ConstructAsyncCallbackParams(callback);

            Interop.SignlanguageAsyncSetVisible(visible, internalAsyncCallback, userDataPtr);

            Tizen.Log.Info(LogTag, $"Finish set visibility status with new status ({visible})");
        }

        /// <summary>
        /// Set the avatar is active or not async <br />
        /// </summary>
        /// <param name="activeStatus">the active status to set, see <see cref="ActiveStatus"/>.</param>
        /// <param name="callback">the delagate(function pointer) to call when operation is completed</param>
        public void SetActiveAsync(ActiveStatus activeStatus, AsyncCallbackResult callback)
        {
            Tizen.Log.Info(LogTag, $"Start set active status with new status = {activeStatus}");

            var (internalAsyncCallback, userDataPtr) = ConstructAsyncCallbackParams(callback);

            Interop.SignlanguageAsyncSetActive(activeStatus, internalAsyncCallback, userDataPtr);

            Tizen.Log.Info(LogTag, $"Finish set active status with new status = {activeStatus}");
        }

        private string previewImageURL = "";
        
        /// <summary>
        /// Unamanage memory clean up function
        /// </summary>
        /// <remarks>
        /// This function invoke GC.Collect directly, it may cause a performance overhead, so use this in idle time
        /// </remarks>
        public void Dispose()
        {
            // A null map marks the object as disposed, which makes repeated calls and the
            // finalizer no-ops.
            if (previewImagePointers == null)
            {
                return;
            }

            Tizen.Log.Info(LogTag, $"Start free unmanaged memory");
            
            foreach (var pair in previewImagePointers)
            {
                Marshal.FreeHGlobal(pair.Value);
            }
            
            previewImagePointers.Clear();
            previewImagePointers = null;
            signlanguageResourceModelList = null;
            // The next Instance read creates a new object, but the static constructor and its
            // privilege check do not run again.
            _Instance = null;

            GC.Collect();
            Tizen.Log.Info(LogTag, $"Success finish unmanaged memory");

        }

        private Dictionary<string, IntPtr> previewImagePointers = new Dictionary<string, IntPtr>();
        
    }
}
