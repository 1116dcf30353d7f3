namespace Tizen.TV.Graphics.Avatar
{
    using global::System;
    using global::System.IO;
    using Tizen.NUI;
    using Tizen.NUI.Scene3D;

    /// <summary>
    /// Avatar Motion class represents a motion object with supported file types: BVH, JSON.
    /// </summary>
    public class AvatarMotion : IDisposable
    {
        internal string FileName = string.Empty;

        internal MotionData MotionData = null;

        private MotionTypes motionType;

        private Vector3 scaleFactor = Vector3.One;

        private Vector3 motionOffset = null;

        private KeyFrames originalKeyFrames = null;

        private event EventHandler motionFinishedHandler = null;

        /// <summary>
        /// Gets or sets the motion type.
        /// </summary>
        public MotionTypes Type
        {
            get
            {
                return motionType;
            }

            set
            {
                motionType = value;
            }
        }

        /// <summary>
        /// Gets or sets the motion adjustment in local axis.
        /// </summary>
        public Vector3 Offset
        {
            get
            {
                return motionOffset;
            }

            set
            {
                // A null value is ignored, so an offset that has been set cannot be cleared back
                // to null here. Setting an equal value does nothing.
                if (value is null || value.Equals(motionOffset))
                {
                    return;
                }

                motionOffset = value;
                Log.I($"Motion [{FileName}] - set offset: {motionOffset.X} {motionOffset.Y} {motionOffset.Z} ");

                if (IsMotionLoaded)
                {
                    applyOffset(motionOffset);
                }
                else
                {
                    Log.I($"Motion [{FileName}] - apply offset when loaded");
                    // Until loading completes there are no key frames to shift, so the shift waits
                    // for MotionLoaded. The handler reads motionOffset when it runs, so only the
                    // latest value is applied. Each pending set adds another handler, and none is
                    // removed.
                    MotionLoaded += (s, e) =>
                    {
                        applyOffset(motionOffset);
                    };
                }
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the motion is loaded.
        /// </summary>
        public bool IsMotionLoaded { get; internal set; }

        private event EventHandler motionLoadedHandler = null;

        /// <summary>
        /// Event occurs when motion is loaded.
        /// </summary>
        /// <since_tizen> 11 </since_tizen>
        /// <remarks>
        /// The Handler can be registered to be called when the motion (and its motion keyframes) is fully loaded.
        /// </remarks>
        public event EventHandler MotionLoaded
        {
            add
            {
                motionLoadedHandler += value;
                Log.I($"Motion [{FileName}] - added MotionLoaded handler");
            }
            remove
            {
                motionLoadedHandler -= value;
                Log.I($"Motion [{FileName}] - removed MotionLoaded handler");
            }
        }

        /// <summary>
        /// Event occurs while the motion is finished.
        /// </summary>
        /// <since_tizen> 11 </since_tizen>
        public event EventHandler Finished
        {
            add
            {
                motionFinishedHandler += value;
                Log.I($"Motion [{FileName}] - added Finished handler");
            }
            remove
            {
                motionFinishedHandler -= value;
                Log.I($"Motion [{FileName}] - removed Finished handler");
            }
        }

        /// <summary>
        /// Loads a motion from file path.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when failed to create a motion instance because the file path is invalid.</exception>
        /// <param name="filePath">The path of local file.</param>
        /// <since_tizen> 11 </since_tizen>
        public AvatarMotion(string filePath)
            : this(filePath, Vector3.One)
        {
        }

        /// <summary>
        /// Loads a motion from file path, with user specified scale.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when failed to create a motion instance because the scale is null.</exception>
        /// <param name="filePath">The path of local file.</param>
        /// <param name="scale">Specifies the scale for bone length.</param>
        /// <since_tizen> 11 </since_tizen>
        public AvatarMotion(string filePath, Vector3 scale)
        {
            Util.CheckPrivilege();

            if (scale is null)
            {
                throw new ArgumentNullException("Scale is null");
            }

            IsMotionLoaded = false;
            Type = MotionTypes.Bvh;
            scaleFactor = scale;
            loadMotionFile(filePath);
        }

        /// <summary>
        /// Load a motion from text data, with user specified data type and scale.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when failed to create a motion instance because the buffer has no data.</exception>
        /// <param name="buffer">The text data.</param>
        /// <param name="motionTypes">The motion data type.</param>
        /// <param name="scale">Specifies the scale for bone length (optional, default value is <c>Vector3.One</c>).</param>
        public AvatarMotion(string buffer, MotionTypes motionTypes, Vector3 scale = null)
        {
            Util.CheckPrivilege();

            // An empty buffer is rejected the same way as a null one.
            if (string.IsNullOrEmpty(buffer))
            {
                throw new ArgumentNullException("Buffer has no information!");
            }


            IsMotionLoaded = false;
            Type = motionTypes;
            // A null scale falls back to one, while the file constructor throws on null.
            scaleFactor = scale ?? Vector3.One;
            loadMotionBuffer(buffer);
        }

        /// <summary>
        /// Release the resources of the motion.
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called more than once, because each field is cleared after it is
            // released.
            if (originalKeyFrames != null)
            {
                originalKeyFrames.Dispose();
                originalKeyFrames = null;
                Log.I($"Motion [{FileName}] - disposed original KeyFrames");
            }

            if (MotionData != null)
            {
                // The handler is detached before disposal, so a late load completion does not
                // reach an instance whose MotionData is null.
                MotionData.Clear();
                MotionData.LoadCompleted -= OnMotionLoadCompleted;
                MotionData.Dispose();
                MotionData = null;
                Log.I($"Motion [{FileName}] - disposed motion data");
            }
        }

        internal void OnMotionFinished(object sender, EventArgs e)
        {
            // The sender is this motion, not the original sender.
            motionFinishedHandler?.Invoke(this, e);
        }

        private void loadMotionFile(string filePath)
        {
            // Both null and empty paths throw ArgumentNullException before any MotionData is
            // created.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("Invalid motion file");
            }

            if (!Util.IsFileExist(filePath))
            {
                throw new FileNotFoundException($"File {filePath} not exist");
            }

            FileName = global::System.IO.Path.GetFileName(filePath);
            Log.I($"Motion [{FileName}] - load from file: {filePath}, scale:{scaleFactor.X} {scaleFactor.Y} {scaleFactor.Z}");
            MotionData = new MotionData();
            // The handler is attached before loading starts, so a completion during the load call
            // is still seen.
            MotionData.LoadCompleted += OnMotionLoadCompleted;

            // The extension is lowercased, so ".BVH" and ".Json" are accepted. Any other
            // extension, or none, throws after MotionData has already been created.
            string extension = global::System.IO.Path.GetExtension(filePath)?.ToLowerInvariant();

            if (extension == ".bvh")
            {
                // Type is set from the extension and overrides the Bvh value the constructor set.
                Type = MotionTypes.Bvh;
                // The scale is passed only to motion capture loading. Blend shape loading takes no
                // scale.
                MotionData.LoadMotionCaptureAnimation(filePath, true, scaleFactor, false);
            }
            else if (extension == ".json")
            {
                Type = MotionTypes.Json;
                MotionData.LoadBlendShapeAnimation(filePath, false);
            }
            else
            {
                throw new Exception("Unsupported file extension: " + extension);
            }
        }

        private void loadMotionBuffer(string buffer)
        {
            MotionData = new MotionData();
            MotionData.LoadCompleted += OnMotionLoadCompleted;
            // Buffer loads have no file name, so the first dash-separated part of the MotionData
            // id serves as the name in log lines.
            FileName = MotionData.Id.ToString().Split('-').GetValue(0).ToString();
            Log.I($"Motion [{FileName}] - load from buffer: scale:{scaleFactor.X} {scaleFactor.Y} {scaleFactor.Z}");
            // Any type other than Bvh is loaded as blend shape data.
            if (Type == MotionTypes.Bvh)
            {
                MotionData.LoadMotionCaptureAnimationFromBuffer(buffer, true, scaleFactor, false);
            }
            else
            {
                MotionData.LoadBlendShapeAnimationFromBuffer(buffer, false);
            }
        }

        private void OnMotionLoadCompleted(object sender, EventArgs e)
        {
            // A load that produced no motions is only logged. IsMotionLoaded stays false and
            // MotionLoaded is not raised, so any offset still waiting is never applied.
            if (MotionData.GetMotionCount() == 0)
            {
                Log.E($"Motion [{FileName}] - failed to load motion");
                return;
            }

            Log.I($"Motion [{FileName}] - loaded, no. motion count: {MotionData.GetMotionCount()}");
            // The flag is set before the handlers run, so an Offset set from inside a handler is
            // applied at once.
            IsMotionLoaded = true;

            if (motionLoadedHandler != null)
            {
                motionLoadedHandler(this, e);
                Log.I($"Motion [{FileName}] - invoked motion loaded handler");
            }
        }

        private void applyOffset(Vector3 offset)
        {
            Log.I($"Motion [{FileName}] - apply offset: {offset.X} {offset.Y} {offset.Z} ");
            // Index 0 is read as the root movement that the offset shifts.
            var propertyValue = MotionData.GetValue(0);
            if (propertyValue == null)
            {
                Log.E($"Motion [{FileName}] - failed to get root value");
                return;
            }

            // The first stored key frames are kept as the base, so each later offset replaces the
            // previous one instead of adding to it. For example, a root at (0,1,0) with offset
            // (1,0,0) and then (2,0,0) ends at (2,1,0), not (3,1,0).
            if (originalKeyFrames == null)
            {
                originalKeyFrames = propertyValue.KeyFramesValue;
                Log.I($"Motion [{FileName}] - stored original KeyFrames value");
            }

            var newKeyFrames = new KeyFrames();
            for (uint i = 0; i < originalKeyFrames?.GetKeyFrameCount(); i++)
            {
                var value = new PropertyValue();
                float progress = 0.0f;
                var valueVector3 = new Vector3();
                originalKeyFrames?.GetKeyFrame(i, out progress, value);

                // Key frames whose value is not a Vector3 are dropped from the new set, so the
                // result can hold fewer frames than the original.
                if (!value.Get(valueVector3))
                {
                    Log.E($"Motion [{FileName}] - failed to get property value at {progress}, value type: {value.GetType()}");
                    continue;
                }

                // Add offset to the value
                newKeyFrames.Add(progress, new PropertyValue(valueVector3 + offset));
            }

            // The whole key frame set is replaced at once, after every frame has been shifted.
            propertyValue.KeyFramesValue = newKeyFrames;
            Log.I($"Motion [{FileName}] - updated KeyFrames");
        }
    }
}
