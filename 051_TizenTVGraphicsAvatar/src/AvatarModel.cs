using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using ComponentModel = System.ComponentModel;
using NUI = Tizen.NUI;
using NUIScene3D = Tizen.NUI.Scene3D;

namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// Represents an avatar model.
    /// </summary>
    ///
    /// <remarks>
    /// C++ type: Class
    /// </remarks>
    public class AvatarModel : IDisposable
    {
        private NUIScene3D.Model model = null;
        private NUI.BaseComponents.View focusView = null;
        private MotionPlayer motionPlayer = null;
        private FocusAreas currentFocusArea = FocusAreas.FullBody;
        private bool isParentShowed = true;
        private bool isModelShowed = true;
        private ModelTypes modelTypes = ModelTypes.Others;
        /// <summary>
        /// The defaults mean no correction. updateModelScale changes them only for oversized Others
        /// models.
        /// </summary>
        private float heightOffsetRatio = 0.0f;
        private float scaleRatio = 1.0f;
        private event EventHandler modelLoadedHandler = null;
        private ZoomModes currentZoomMode = ZoomModes.FitToParent;

        /// <summary>
        /// The model is drawn only while both the parent chain and the caller's Show/Hide flag are
        /// visible. Setting an unchanged value does nothing, so no redundant Show or Hide is
        /// issued.
        /// </summary>
        private bool ParentVisibility
        {
            set
            {
                if (value != isParentShowed)
                {
                    isParentShowed = value;
                    this.changeModelVisibility(isParentShowed && isModelShowed);
                }
            }
        }

        private bool ModelVisibility
        {
            set
            {
                if (value != isModelShowed)
                {
                    isModelShowed = value;
                    this.changeModelVisibility(isParentShowed && isModelShowed);
                }
            }
        }

        internal uint ID => focusView.ID;
        internal NUI.Size2D Size2D => focusView.Size;
        internal NUI.Vector3 ModelPosition => model.Position;

        public event EventHandler ModelLoaded
        {
            add
            {
                this.modelLoadedHandler += value;
                Log.I($"Avatar [{ID}] - added ModelLoaded handler");
            }
            remove
            {
                this.modelLoadedHandler -= value;
                Log.I($"Avatar [{ID}] - removed ModelLoaded handler");
            }
        }

        /// <summary>
        /// Gets or sets the blend point to play.
        /// </summary>
        ///
        /// <value>
        /// MotionBlendPoint to play.
        /// </value>
        ///
        /// <since_tizen> 6 </since_tizen>
        /// <version> 1.0.17 </version>
        public float MotionBlendPoint
        {
            set
            {
                this.motionPlayer.SetMotionBlendPoint(value);
                Log.I($"Avatar [{ID}] - set motion blend point: {value}");
            }
            get
            {
                Log.I($"Avatar [{ID}] - get motion blend point");
                return this.motionPlayer.GetMotionBlendPoint();
            }
        }

        /// <summary>
        /// Gets a flag that denotes whether the model is loaded.
        /// </summary>
        ///
        /// <value>
        /// True, if the model is loaded, otherwise false.
        /// </value>
        ///
        /// <since_tizen> 6 </since_tizen>
        /// <version> 1.0.17 </version>
        public bool IsModelLoaded { get; internal set; } = false;

        /// <summary>
        /// Gets or sets the focus area of the AvatarModel.
        /// It will automatically fit only the set area in the model and not clip the AvatarImage.
        /// </summary>
        ///
        /// <value>
        /// FocusAreas to focus.
        /// </value>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        public FocusAreas FocusArea
        {
            get
            {
                return this.currentFocusArea;
            }
            set
            {
                SetFocusArea(value);
            }
        }
        /// <summary>
        /// Gets or sets the ZoomModes of the AvatarModel.
        /// The initial value is ZoomModes.FitToParent.
        /// </summary>
        ///
        /// <value>
        /// ZoomModes to use.
        /// </value>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        public ZoomModes ZoomMode
        {
            get
            {
                return this.currentZoomMode;
            }
            set
            {
                // The change event is raised only for an actual change. Its PropertyName carries
                // the new mode's name.
                if (value.Equals(currentZoomMode))
                {
                    return;
                }
                currentZoomMode = value;
                Log.I($"Avatar [{ID}] - current zoom mode: " + currentZoomMode.ToString());
                this.ModelZoomModeChanged?.Invoke(this, new ComponentModel.PropertyChangedEventArgs(currentZoomMode.ToString()));
            }
        }

        internal event EventHandler<SizeChangedEventArgs> ModelSizeChanged;
        internal event EventHandler<ComponentModel.PropertyChangedEventArgs> ModelZoomModeChanged;

        /// <summary>
        /// Creates a AvatarModel instance with the specified model file path of AREmoji type.
        /// </summary>
        ///
        /// <param name="filePath">
        /// Path of file from which model is created.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If file path is null or empty.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// If file not exist.
        /// </exception>
        /// <exception cref="PrivilegeException">
        /// If calling application doesn't have proper privilege.
        /// </exception>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public AvatarModel(const char* modelPath).
        /// </remarks>
        public AvatarModel(string filePath) : this(filePath, ModelTypes.AREmoji)
        {
        }

        /// <summary>
        /// Creates a AvatarModel instance with the specified model file path.
        /// </summary>
        ///
        /// <param name="filePath">
        /// Path of file from which model is created.
        /// </param>
        /// <param name="type">
        /// Determines the type of model file.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If file path is null or empty.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// If file not exist.
        /// </exception>
        /// <exception cref="PrivilegeException">
        /// If calling application doesn't have proper privilege.
        /// </exception>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public AvatarModel(const char* modelPath, ModelTypes type).
        /// </remarks>
        public AvatarModel(string filePath, ModelTypes type)
        {
            // Runs before any view or model is created.
            Util.CheckPrivilege();
            // Must exist before loadModelFromFile, which adds the model to this view. ID also
            // reads from this view.
            this.focusView = new NUI.BaseComponents.View()
            {
                ParentOrigin = NUI.ParentOrigin.TopLeft,
                PivotPoint = NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };

            loadModelFromFile(filePath);

            this.focusView.VisibilityChanged += OnVisibilityChanged;
            this.focusView.AddedToWindow += OnAddedToWindow;

            // Created after the model, because Initialize takes the loaded model instance.
            this.motionPlayer = new MotionPlayer();
            this.motionPlayer.Initialize(this.model, ID);

            modelTypes = type;
            Log.I($"Avatar [{ID}] - initialized, model type: {modelTypes}");
        }

        /// <summary>
        /// Disposes the AvatarModel instance.
        /// </summary>
        ///
        /// <exception cref="PrivilegeException">
        /// If calling application doesn't have proper privilege.
        /// </exception>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        public void Dispose()
        {
            Log.I($"Avatar [{ID}] - start disposing");

            // The motion player is released before the model it was initialized with.
            if (this.motionPlayer != null)
            {
                this.motionPlayer.Dispose();
                this.motionPlayer = null;
                Log.I($"motion player disposed");
            }
            // The handler is removed before disposing, so a late ResourcesLoaded notification
            // cannot reach a disposed model.
            if (this.model != null)
            {
                this.model.Unparent();
                this.model.ResourcesLoaded -= OnResourcesLoaded;
                this.model.Dispose();
                this.model = null;
                Log.I($"model disposed");
            }

            this.focusView.VisibilityChanged -= OnVisibilityChanged;
            this.focusView.AddedToWindow -= OnAddedToWindow;
            this.focusView.Unparent();
            this.focusView.Dispose();
            this.focusView = null;
            Log.I($"focus view disposed");

            Log.I($"Avatar disposed");
        }

        /// <summary>
        /// Sets focus area.
        /// </summary>
        ///
        /// <param name="area">
        /// FocusAreas to focus.
        /// </param>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        [Obsolete("SetFocusArea is deprecated, please use FocusArea property instead.")]
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        public void SetFocusArea(FocusAreas area)
        {
            if (area == this.currentFocusArea)
            {
                return;
            }
            this.currentFocusArea = area;

            // Before loading, only the stored area changes. OnResourcesLoaded applies it once the
            // model size is known.
            if (IsModelLoaded)
            {
                this.focusModel(area);
            }
            else
            {
                Log.I($"Avatar [{ID}] will update when model loaded");
            }

            Log.I($"Avatar [{ID}] - focus area:" + area.ToString());
        }

        /// <summary>
        /// Sets the image based light source
        /// This API shoud be called before loading resource.
        /// </summary>
        ///
        /// <param name="diffusePath">
        /// Path of diffuse file.
        /// </param>
        /// <param name="specularPath">
        /// Path of specular file.
        /// </param>
        /// <param name="intensityFactor">
        /// Intensity Value for IBL.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If file path is null or empty.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// If the file specified does not exist.
        /// </exception>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void SetImageBasedLightSource(const char* diffusePath, const char* specularPath, float intensityFactor = 1.0f).
        /// </remarks>
        public void SetImageBasedLightSource(string diffusePath, string specularPath, float intensityFactor = 1.0f)
        {
            // All four checks run before the light source is applied. An invalid second path
            // therefore changes nothing.
            if (string.IsNullOrEmpty(diffusePath))
            {
                throw new ArgumentNullException("Invalid diffuse file");
            }
            if (!Util.IsFileExist(diffusePath))
            {
                throw new global::System.IO.FileNotFoundException("File " + diffusePath + " not exist");
            }
            if (string.IsNullOrEmpty(specularPath))
            {
                throw new ArgumentNullException("Invalid specular file");
            }
            if (!Util.IsFileExist(specularPath))
            {
                throw new global::System.IO.FileNotFoundException("File " + specularPath + " not exist");
            }

            this.setIBL(diffusePath, specularPath, intensityFactor);
        }

        /// <summary>
        /// Plays the animation action asynchronously.
        /// </summary>
        ///
        /// <param name="motion">
        /// To be played motion.
        /// </param>
        /// <param name="loopMode">
        /// LoopMode of animation.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If motion argument is null.
        /// </exception>
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void PlayMotion(Motion* motion, MotionLoopModes loopMode = MotionLoopModes.Once).
        /// </remarks>
        public void PlayMotion(AvatarMotion motion, MotionLoopModes loopMode = MotionLoopModes.Once)
        {
            PlayMotion(motion, loopMode, 1.0f);
        }
        /// <summary>
        /// Plays the animation action asynchronously.
        /// </summary>
        ///
        /// <param name="motion">
        /// To be played motion.
        /// </param>
        /// <param name="loopMode">
        /// LoopMode of animation.
        /// </param>
        /// <param name="speed">
        /// Speed of animation.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If motion argument is null.
        /// </exception>
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public void PlayMotion(Motion* motion, MotionLoopModes loopMode, float speed).
        /// </remarks>
        public void PlayMotion(AvatarMotion motion, MotionLoopModes loopMode, float speed)
        {
            if (motion == null)
            {
                throw new ArgumentNullException("Motion is null");
            }

            // Both the model and the motion itself must have finished loading.
            if (!IsModelLoaded || !motion.IsMotionLoaded)
            {
                throw new Exception("Resources are not loaded");
            }

            this.motionPlayer.PlayMotion(motion, loopMode, speed);
            Log.I($"Avatar [{ID}] - played [{motion.FileName}]");
        }

        /// <summary>
        /// Plays the animation index asynchronously.
        /// </summary>
        ///
        /// <param name="index">
        /// To be played motion index.
        /// </param>
        /// <param name="loopMode">
        /// LoopMode of animation.
        /// </param>
        ///
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void PlayMotion(uint index, MotionLoopModes loopMode = MotionLoopModes.Once).
        /// </remarks>
        public void PlayMotion(uint index, MotionLoopModes loopMode = MotionLoopModes.Once)
        {
            PlayMotion(index, loopMode, 1.0f);
        }
        /// <summary>
        /// Plays the animation index asynchronously.
        /// </summary>
        ///
        /// <param name="index">
        /// To be played motion index.
        /// </param>
        /// <param name="loopMode">
        /// LoopMode of animation.
        /// </param>
        /// <param name="speed">
        /// Speed of animation.
        /// </param>
        ///
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public void PlayMotion(uint index, MotionLoopModes loopMode, float speed).
        /// </remarks>
        public void PlayMotion(uint index, MotionLoopModes loopMode, float speed)
        {
            // Only the model's load state is checked here. The index range is left to the motion
            // player.
            if (!IsModelLoaded)
            {
                throw new Exception("Resources are not loaded");
            }
            this.motionPlayer.PlayMotion(index, loopMode, speed);

            Log.I($"Avatar [{ID}] - played animation with index = {index} and loopMode = {loopMode}");
        }
        /// <summary>
        /// Gets the animation action count.
        /// </summary>
        ///
        /// <returns>
        /// Number of animations of the model.
        /// </returns>
        ///
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public uint GetMotionCount().
        /// </remarks>
        public uint GetMotionCount()
        {
            if (!IsModelLoaded)
            {
                throw new Exception("Resources are not loaded");
            }
            return this.motionPlayer.GetMotionCount();
        }
        /// <summary>
        /// Stops animation immediately.
        /// </summary>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void StopMotion().
        /// </remarks>
        public void StopMotion()
        {
            this.motionPlayer.StopMotion();
            Log.I($"Avatar [{ID}] - stopped motion");
        }
        /// <summary>
        /// Pauses animation immediately.
        /// </summary>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public void PauseMotion().
        /// </remarks>
        public void PauseMotion()
        {
            this.motionPlayer.PauseMotion();
            Log.I($"Avatar [{ID}] - paused motion");
        }
        /// <summary>
        /// Resumes animation after paused.
        /// </summary>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public void ResumeMotion().
        /// </remarks>
        public void ResumeMotion()
        {
            this.motionPlayer.ResumeMotion();
            Log.I($"Avatar [{ID}] - resumed motion");
        }

        /// <summary>
        /// Shows the model on the screen.
        /// </summary>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void Show().
        /// </remarks>
        public void Show()
        {
            Log.I($"Avatar [{ID}] - show");
            this.ModelVisibility = true;
        }

        /// <summary>
        /// Hides the model from the screen.
        /// </summary>
        ///
        /// <since_tizen> 7 </since_tizen>
        /// <version> 1.0.17 </version>
        ///
        /// <remarks>
        /// C++ API: public void Hide().
        /// </remarks>
        public void Hide()
        {
            Log.I($"Avatar [{ID}] - hide");
            this.ModelVisibility = false;
        }

        public void SetIdleMotion(AvatarMotion motion)
        {
            if (motion == null)
            {
                throw new ArgumentNullException("Motion is null");
            }

            // Before loading, the motion is queued and applied from OnResourcesLoaded.
            if (!IsModelLoaded)
            {
                Log.I($"Avatar [{ID}] - model is not loaded");
                this.motionPlayer.AddIdleWaitingLoad(motion);
            }
            else
            {
                this.motionPlayer.SetIdleMotion(motion);
            }
        }

        /// <summary>
        /// Update the modelmodel's blendshape via an external list .
        /// Could set the property for Model Motion Asynchronously.
        /// </summary>
        ///
        /// <param name="weights">
        /// Property array in Float type.
        /// </param>
        ///
        /// <exception cref="ArgumentNullException">
        /// If weights argument is null.
        /// </exception>
        /// <exception cref="Exception">
        /// If resources are not loaded.
        /// </exception>
        ///
        /// <since_tizen> 8 </since_tizen>
        /// <version> 1.0.18 </version>
        ///
        /// <remarks>
        /// C++ API: public void SetBlendShapesWeights(System.Collections.Generic.List<float> weights).
        /// </remarks>
        public void SetBlendShapesWeights(List<float> weights)
        {
            if (weights == null)
            {
                throw new ArgumentNullException("Weights is null");
            }
            if (!IsModelLoaded)
            {
                throw new Exception("Resources are not loaded");
            }
            // Weights are matched by position to DefaultSetting.BLEND_SHAPE_NAME_LIST: weights[i]
            // drives the blend shape named at index i. The counts must be exactly equal.
            if (weights.Count != DefaultSetting.BLEND_SHAPE_NAME_LIST.Count)
            {
                throw new Exception("The size of the weight list must be " + DefaultSetting.BLEND_SHAPE_NAME_LIST.Count.ToString());
            }

            // All weights are sent to the model together as one MotionData set.
            NUIScene3D.MotionData motionData = new NUIScene3D.MotionData();
            for (int i = 0; i < DefaultSetting.BLEND_SHAPE_NAME_LIST.Count; i++)
            {
                motionData.Add(new NUIScene3D.BlendShapeIndex(DefaultSetting.BLEND_SHAPE_NAME_LIST[i]),
                               new NUIScene3D.MotionValue(new NUI.PropertyValue(weights[i])));

            }
            this.model.SetMotionData(motionData);
            Log.I($"Avatar [{ID}] - update blendshapes weights");
        }

        internal NUI.BaseComponents.View GetContainer()
        {
            return focusView;
        }

        private void OnResourcesLoaded(object sender, EventArgs e)
        {
            // Only the first ResourcesLoaded notification is handled. Later ones would otherwise
            // rescale and re-frame an already sized model.
            if (IsModelLoaded == true)
            {
                return;
            }

            Log.I($"Avatar [{ID}] - model loading done");
            IsModelLoaded = true;

            //Keep the original behavior, view's pivot follows model's pivot
            this.model.PivotPoint = NUI.PivotPoint.Center;
            // Positions are then taken relative to the model's center, which focusModel's
            // PositionY offsets rely on.
            this.model.PositionUsesPivotPoint = true;

            // Must run before the size is normalized below, because it compares against the
            // model's original SizeHeight. It also sets heightOffsetRatio, which focusModel reads
            // two steps later.
            this.updateModelScale();

            Log.I($"Avatar [{ID}] - original model size {model.Size.Width} {model.Size.Height} {model.Size.Depth}");
            // Rescales so the largest of width, height and depth equals DefaultSetting.MaximumSize
            // while keeping proportions.
            this.model.Size = normalize(this.model.Size) * DefaultSetting.MaximumSize;
            Log.I($"Avatar [{ID}] - model size {model.Size.Width} {model.Size.Height} {model.Size.Depth}");
            // Applies a focus area that may have been set before loading, now that the final model
            // size is known.
            this.focusModel(currentFocusArea);

            // Idle motions queued by SetIdleMotion before loading are applied here. IsModelLoaded
            // is already true at this point.
            this.motionPlayer.ProcessWaitingLoad();

            // Raised last, so handlers see the final size, focus framing and any queued idle
            // motion.
            if (this.modelLoadedHandler != null)
            {
                modelLoadedHandler(this, EventArgs.Empty);
                Log.I($"Avatar [{ID}] - invoked model loaded handler");
            }
        }

        private void OnVisibilityChanged(object sender, NUI.BaseComponents.View.VisibilityChangedEventArgs e)
        {
            Log.I($"Avatar [{ID}] - type: {e.Type}, visibility: {e.Visibility}");
            // Only visibility changes coming from ancestors are tracked. The caller's own
            // Show/Hide state lives in isModelShowed.
            if (e.Type == NUI.VisibilityChangeType.Parent)
            {
                this.ParentVisibility = e.Visibility;
            }
        }

        private void OnAddedToWindow(object sender, EventArgs e)
        {
            Log.I($"Avatar [{ID}] - added to Window");
            // Parent visibility may have changed while detached, so it is recomputed from this
            // view up to the root when added to a window.
            ParentVisibility = Util.CheckVisibilityFromViewToRoot(this.focusView);
        }

        private void loadModelFromFile(string filePath)
        {
            // Both checks run before the existing model is touched. A bad path therefore leaves
            // any current model in place.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("Invalid model file");
            }

            if (!Util.IsFileExist(filePath))
            {
                throw new global::System.IO.FileNotFoundException("File " + filePath + " not exist");
            }

            Log.I($"Avatar [{ID}] - load model: " + filePath);

            // Replacing a model detaches and disposes the previous one and drops its load handler
            // first.
            if (this.model != null)
            {
                Log.I($"Avatar [{ID}] - remove existing model");
                this.model.Unparent();
                this.model.ResourcesLoaded -= OnResourcesLoaded;
                this.model.Dispose();
                this.model = null;
            }
            this.model = new NUIScene3D.Model(filePath, "")
            {
                ParentOrigin = NUI.ParentOrigin.Center,
            };
            this.model.ResourcesLoaded += OnResourcesLoaded;
            this.focusView.Add(this.model);
        }

        private void setIBL(string diffusePath, string specularPath, float intensityFactor)
        {
            // Errors from the engine are logged and passed on to the caller.
            try
            {
                Log.I($"Avatar [{ID}] - set IBL");
                this.model.SetImageBasedLightSource(diffusePath, specularPath, intensityFactor);
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                throw e;
            }
        }

        private void changeModelVisibility(bool isVisible)
        {
            if (isVisible == true)
            {
                this.model.Show();
            }
            else
            {
                this.model.Hide();
            }
            Log.I($"Avatar [{ID}] - showed on screen: {isVisible}");
        }

        /// <summary>
        /// Divides every dimension by the largest one, so the largest becomes 1. Example: 2 x 4 x 1
        /// becomes 0.5 x 1 x 0.25.
        /// </summary>
        private NUI.Size normalize(NUI.Size size)
        {
            float maxValue = Math.Max(size.Width, size.Height);
            maxValue = Math.Max(maxValue, size.Depth);
            return new NUI.Size(size.Width / maxValue, size.Height / maxValue, size.Depth / maxValue);
        }
        /// <summary>
        /// Sizes the container to the chosen part of the model and moves the model vertically
        /// inside it. The model's ParentOrigin is Center, so PositionY is an offset from the
        /// container's center.
        /// </summary>
        private void focusModel(FocusAreas focusArea)
        {
            switch (focusArea)
            {
                case FocusAreas.FullBody:
                    // Full body shows the whole model with no clipping. Example: SizeHeight 100
                    // and heightOffsetRatio 0.2 give PositionY 10.
                    this.focusView.Size = model.Size;
                    this.focusView.ClippingMode = NUI.ClippingModeType.Disabled;
                    this.model.PositionY = model.SizeHeight * heightOffsetRatio / 2.0f;
                    break;
                case FocusAreas.UpperBody:
                    // Both sizes are truncated to whole numbers by the int casts, for example 99.9
                    // becomes 99. Children are clipped so only this area is drawn.
                    this.focusView.Size = new NUI.Size2D((int)model.SizeWidth, (int)(model.SizeHeight / 2.0f));
                    this.focusView.ClippingMode = NUI.ClippingModeType.ClipChildren;
                    // With SizeHeight 100 and ratio 0, the container is 50 high and the model is
                    // shifted by 25. This puts the model's top edge on the container's top edge,
                    // so the upper half is shown.
                    this.model.PositionY = (model.SizeHeight + (model.SizeHeight * heightOffsetRatio / 2.0f)) / 4.0f;
                    break;
                case FocusAreas.Face:
                    // The face view keeps the model width but is only 1 / 2.5 of its height.
                    // Example: SizeHeight 100 gives a 40 high container and PositionY 100 / 3 ≈
                    // 33.3.
                    this.focusView.Size = new NUI.Size2D((int)model.SizeWidth, (int)(model.SizeHeight / 2.5f));
                    this.focusView.ClippingMode = NUI.ClippingModeType.ClipChildren;
                    this.model.PositionY = (model.SizeHeight + (model.SizeHeight * heightOffsetRatio / 2.0f)) / 3.0f;
                    break;
                default:
                    Log.E("Invalid");
                    break;
            }

            //increase size so that no empty space between head and model's top 
            focusView.Size *= 1.2f; 

            Log.I($"Avatar [{ID}] - cropped model size [{this.focusView.SizeWidth}]x[{this.focusView.SizeHeight}]");
            // Listeners are told the framed size every time a focus area is applied, including on
            // first load.
            this.ModelSizeChanged?.Invoke(this, new SizeChangedEventArgs(this.focusView.Size));
        }

        /// <summary>
        /// Only models of type Others are rescaled here. The head-top joint height is measured
        /// against model.SizeHeight, and the model is shrunk when the skeleton reaches above that
        /// size. heightOffsetRatio and scaleRatio stay at 0 and 1 when this returns early.
        /// </summary>
        private void updateModelScale()
        {
            if (modelTypes != ModelTypes.Others)
            {
                Log.I($"Avatar [{ID}] - model type: {modelTypes}, skip update scale");
                return;
            }

            string childJointName = "headtop_End_JNT";

            NUIScene3D.ModelNode currentNode = model.FindChildModelNodeByName(childJointName);
            float exactHeight = 0.0f;
            // Sums the local Y offsets from the joint up through each parent until the parent is
            // not a model node, giving the joint's height in model space.
            while (currentNode != null)
            {
                Log.I($"Avatar [{ID}] - position: {currentNode.PositionX} {currentNode.PositionY} {currentNode.PositionZ}");
                exactHeight += currentNode.PositionY;
                currentNode = currentNode.GetParent() as NUIScene3D.ModelNode;
            }
            Log.I($"Avatar [{ID}] - calculated height: {exactHeight}, model.SizeHeight: {model.SizeHeight}");

            // A zero height means the joint was not found or has no vertical offset. In that case
            // the model is left unscaled.
            if (exactHeight == 0.0f)
            {
                Log.I($"Avatar [{ID}] - height = 0");
                return;
            }

            NUIScene3D.ModelNode rootNode = model.FindChildModelNodeByName("RootNode");
            float scale = 1.0f;
            if (rootNode != null)
            {
                scale = rootNode.ScaleY;
                Log.I($"Avatar [{ID}] - rootNode scale: {rootNode.ScaleX} {rootNode.ScaleY} {rootNode.ScaleZ}");
            }
            // Only the RootNode's Y scale is applied, and 1 is used when there is no RootNode.
            // Example: exactHeight 60 with root ScaleY 2 gives totalHeight 120.
            float totalHeight = exactHeight * scale;

            // This step only ever shrinks the model. A skeleton that fits inside the reported size
            // is never enlarged.
            if (totalHeight <= model.SizeHeight)
            {
                Log.I($"Avatar [{ID}] - exact height < model.SizeHeight, skip update scale");
                return;
            }

            // Example: SizeHeight 100 and totalHeight 120 give heightOffsetRatio 0.2 and
            // scaleRatio 100 / 120 ≈ 0.833. focusModel later uses the offset ratio to shift the
            // model vertically.
            heightOffsetRatio = (totalHeight - model.SizeHeight) / model.SizeHeight;
            scaleRatio = model.SizeHeight / totalHeight;
            model.Scale = new NUI.Vector3(scaleRatio);
            
            Log.I($"Avatar [{ID}] - scale ratio: {scaleRatio}, height offset ratio: {heightOffsetRatio}" );
        }
    }
}
