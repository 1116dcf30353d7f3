/*
 * Hosts a 3D scene that fills this view and shows at most one avatar model, together with a list
 * of cameras. Corner radius settings are mirrored onto the inner scene. The cameras list starts
 * with a wrapper around the scene's first camera at index 0, and the selected index is tracked
 * alongside the scene's own selection. Whenever the scene is laid out, a camera is added, or the
 * model's size or zoom mode changes, each auto-focus camera is moved along Z so that the model's
 * width or height exactly fills the field of view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Scene3D;
using Tizen.TV.FLUX;

namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// AvatarView class
    /// </summary>
    public class AvatarView : FluxView
    {
        /// <summary>
        /// UnitCornerRadius
        /// </summary>
        public new Vector4 UnitCornerRadius
        {
            get
            {
                return base.UnitCornerRadius;
            }
            set
            {
                // Null or unchanged values return early. The scene's radius is set in pixels, and
                // each component is truncated to whole units before conversion, so 12.7 units is
                // converted as 12.
                if (value == null || value.Equals(base.UnitCornerRadius)) return;

                base.UnitCornerRadius = value;

                // Parent cornerRadius
                scene.CornerRadius = new Vector4((float)DisplayMetrics.Instance.UnitToPixel((int)value.X),
                                                 (float)DisplayMetrics.Instance.UnitToPixel((int)value.Y),
                                                 (float)DisplayMetrics.Instance.UnitToPixel((int)value.Z),
                                                 (float)DisplayMetrics.Instance.UnitToPixel((int)value.W));

                Log.I($"Unit Corner Radius changed: [{value.X}, {value.Y}, {value.Z}, {value.W}]");
            }
        }

        /// <summary>
        /// CornerRadius
        /// </summary>
        public new Vector4 CornerRadius
        {
            get
            {
                return base.CornerRadius;
            }
            set
            {
                // Unlike UnitCornerRadius, the value is passed to the inner scene with no unit
                // conversion.
                if (value == null || value.Equals(base.CornerRadius)) return;

                base.CornerRadius = value;

                // Parent cornerRadius
                scene.CornerRadius = value;

                Log.I($"Corner Radius changed: [{value.X}, {value.Y}, {value.Z}, {value.W}]");
            }
        }

        /// <summary>
        /// CornerRadiusPolicy
        /// </summary>
        public new VisualTransformPolicyType CornerRadiusPolicy
        {
            get
            {
                return base.CornerRadiusPolicy;
            }
            set
            {
                // The policy is applied to the inner scene as well, so both use the same policy.
                if (value.Equals(base.CornerRadiusPolicy)) return;

                base.CornerRadiusPolicy = value;

                // Parent CornerRadiusPolicy
                scene.CornerRadiusPolicy = value;

                Log.I($"Corner Radius Policy changed: [{CornerRadiusPolicy}]");
            }
        }
        /// <summary>
        /// The inner 3D scene that fills this view. It holds the avatar container and the cameras,
        /// and it is null after explicit disposal.
        /// </summary>
        private SceneView scene = null;
        /// <summary>
        /// Cameras in selection order. Element 0 wraps the scene's first camera and cannot be
        /// removed.
        /// </summary>
        private List<Camera> cameras = null;
        /// <summary>
        /// Index into cameras of the selected camera, kept in step by SelectCamera and
        /// RemoveCamera.
        /// </summary>
        private int currentCameraIndex = 0;

        /// <summary>
        /// The single avatar currently shown, or null. Its size-changed and zoom-mode-changed
        /// events drive camera refocusing.
        /// </summary>
        private AvatarModel addedModel = null;

        /// <summary>
        /// AvatarView's construct
        /// </summary>
        public AvatarView()
        {
            // The privilege check runs before anything is created.
            Util.CheckPrivilege();

            ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            BackgroundColor = Color.Transparent;

            scene = new SceneView
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                UseFramebuffer = DefaultSetting.UseFrameBuffer,
                FramebufferMultiSamplingLevel = DefaultSetting.FrameBufferMultisamplingLevel
            };

            Add(scene);

            // Every relayout of the scene refocuses the auto-focus cameras, so resizing the view
            // keeps the avatar framed.
            scene.Relayout += OnSceneSizeChanged;

            // This must run after the scene exists, because it wraps the scene's camera 0 as the
            // default camera.
            initCamera();

            Log.I($"Scene [{ID}] initialized");
        }

        /// <summary>
        /// AvatarView's construct
        /// </summary>
        /// <param name="width">AvatarView's width</param>
        /// <param name="height">AvatarView's height</param>
        [Obsolete("AvatarView(uint width, uint height) is deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AvatarView(uint width, uint height)
        {
            Util.CheckPrivilege();

            // The pixel size is converted to units for UnitSize; the rest matches the
            // parameterless constructor.
            UnitSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit((int)width), DisplayMetrics.Instance.PixelToUnit((int)height));

            ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            BackgroundColor = Color.Transparent;

            scene = new SceneView
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                UseFramebuffer = DefaultSetting.UseFrameBuffer,
                FramebufferMultiSamplingLevel = DefaultSetting.FrameBufferMultisamplingLevel
            };

            Add(scene);

            scene.Relayout += OnSceneSizeChanged;

            initCamera();

            Log.I($"Scene [{ID}] initialized");
        }

        /// <summary>
        /// Dispose all AvatarView's resources by users
        /// </summary>
        public void Dispose()
        {
            Log.I($"Scene [{ID}] start disposing by user");

            // Explicit disposal releases the cameras and the scene as well as the base view.
            Dispose(DisposeTypes.Explicit);
        }

        /// <summary>
        /// Dispose from parent
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated disposal does nothing.
            if (Disposed)
                return;

            // Cameras and the scene are released only on explicit disposal; other dispose types go
            // straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                if (cameras != null)
                {
                    foreach (var camera in cameras)
                    {
                        camera.Dispose();
                    }

                    cameras.Clear();
                    cameras = null;

                    Log.I("all cameras disposed and list cleared");
                }

                if (scene != null)
                {
                    // Detaching the handlers stops the model from calling back into this view. The
                    // model itself is not disposed here.
                    if (addedModel != null)
                    {
                        addedModel.ModelSizeChanged -= OnModelSizeChanged;
                        addedModel.ModelZoomModeChanged -= OnModelZoomModeChanged;
                        addedModel = null;
                    }

                    // The scene is detached and its relayout handler is removed before the scene
                    // is disposed.
                    scene.Unparent();
                    scene.Relayout -= OnSceneSizeChanged;

                    scene.Dispose();
                    scene = null;

                    Log.I("dispose container");
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Add avatar model as a child of AvatarView
        /// </summary>
        /// <param name="model">An AvatarModel</param>
        [Obsolete("AddAvatar(AvatarModel model) is deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddAvatar(AvatarModel model)
        {
            SetAvatar(model);
        }

        /// <summary>
        /// Add avatar model as a child of AvatarView
        /// </summary>
        /// <param name="model">An AvatarModel</param>
        public void SetAvatar(AvatarModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("Null avatar");
            }

            View container = model.GetContainer();
            // A model whose container already sits in this scene is left as it is, so repeated
            // calls do nothing.
            if (container.GetParent() as View == scene)
            {
                Log.I($"Scene [{ID}] already set avatar [{model.ID}]");
                return;
            }

            // Only one model is shown at a time, so any previous model is unset before the new
            // container is added.
            if (addedModel != null)
            {
                Log.I($"Scene [{ID}] unset exist model [{addedModel.ID}]");

                UnsetAvatar(addedModel);
            }

            scene.Add(container);

            addedModel = model;

            // Cameras are refocused here only for a loaded model; updateCamera ignores unloaded
            // models in any case.
            if (model.IsModelLoaded)
            {
                updateCamera(scene.Size2D, model?.Size2D);
            }

            model.ModelSizeChanged += OnModelSizeChanged;
            model.ModelZoomModeChanged += OnModelZoomModeChanged;

            Log.I($"Scene [{ID}] set avatar [{model.ID}]");
        }

        /// <summary>
        /// Remove avatar model from AvatarView
        /// </summary>
        /// <param name="model">An AvatarModel</param>
        [Obsolete("RemoveAvatar(AvatarModel model) is deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveAvatar(AvatarModel model)
        {
            UnsetAvatar(model);
        }

        /// <summary>
        /// Remove avatar model from AvatarView
        /// </summary>
        /// <param name="model">An AvatarModel</param>
        public void UnsetAvatar(AvatarModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("Null avatar");
            }

            View container = model.GetContainer();
            var parent = container.GetParent() as View;
            // A model not shown in this scene is ignored, so unsetting a model twice, or from
            // another view, does nothing.
            if (parent != scene)
            {
                Log.I($"Scene [{ID}] did not contain avatar [{model.ID}]");
                return;
            }

            // Clearing addedModel makes later updateCamera calls return early until another avatar
            // is set.
            addedModel = null;

            model.ModelSizeChanged -= OnModelSizeChanged;
            model.ModelZoomModeChanged -= OnModelZoomModeChanged;

            scene.Remove(container);

            Log.I($"Scene [{ID}] unset avatar [{model.ID}]");
        }

        /// <summary>
        /// Add camera to AvatarView
        /// </summary>
        /// <param name="camera">A Camera</param>
        public void AddCamera(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("Camera is null");
            }

            // The camera goes to the scene and to the end of cameras, so the indices of existing
            // cameras do not change.
            scene.AddCamera(camera);
            cameras.Add(camera);

            Log.I($"Scene [{ID}] - add camera [{addedModel}]");

            // Refocusing at once places a new auto-focus camera for the current avatar; with no
            // avatar set, this does nothing.
            updateCamera(scene.Size2D, addedModel?.Size2D);

            Log.I($"Scene [{ID}] - add camera [{camera.ID}]");
        }

        /// <summary>
        /// Remove camera from AvatarView
        /// </summary>
        /// <param name="camera">A Camera</param>
        public void RemoveCamera(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("Camera is null");
            }

            // Index 0 is the default camera. Cameras are matched by ID.
            if (camera.ID == cameras[0].ID)
            {
                Log.I($"Scene [{ID}] - cannot remove default camera [{camera.ID}]");
                return;
            }

            // The selected camera's ID is saved first, because the removal can shift its index.
            uint currentID = cameras[currentCameraIndex].ID;

            scene.RemoveCamera(camera);
            cameras.Remove(camera);

            // If the removed camera was the selected one, selection falls back to index 0.
            // Otherwise the saved ID is searched again: with [A, B, C] and C selected at 2,
            // removing B leaves C at index 1.
            currentCameraIndex = camera.ID == currentID ? 0 : cameras.FindIndex(item => item.ID == currentID);

            Log.I($"Scene [{ID}] - remove camera [{camera.ID}]");
        }

        /// <summary>
        /// Get camera count
        /// </summary>
        /// <returns>Camera's count</returns>
        public uint GetCameraCount()
        {
            var count = (uint)cameras.Count;

            Log.I($"Scene [{ID}] - get camera count [{count}]");

            return count;
        }

        /// <summary>
        /// Select camera by index
        /// </summary>
        /// <param name="index">camera's index</param>
        public void SelectCamera(uint index)
        {
            // The bound is checked against the scene's camera count.
            if (index >= scene.GetCameraCount()) throw new IndexOutOfRangeException("List index out of range");

            // The currently selected camera is unparented before the switch.
            scene.GetSelectedCamera()?.Unparent();

            scene.SelectCamera(index);

            currentCameraIndex = (int)index;

            Log.I($"Scene [{ID}] - select camera by index [{index}]");
        }

        /// <summary>
        /// Select camera by name
        /// </summary>
        /// <param name="name">Camera's name</param>
        public void SelectCamera(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Name is null");
            }

            // Any exception raised during the switch is logged and not rethrown.
            try
            {
                scene.GetSelectedCamera()?.Unparent();

                scene.SelectCamera(name);

                currentCameraIndex = getIndexOfCameraByName(name);

                Log.I($"Scene [{ID}] - select camera by name [{name}]");
            }
            catch (Exception e)
            {
                Log.E(e.Message);
            }
        }

        /// <summary>
        /// Get current camera
        /// </summary>
        /// <returns>Current camera</returns>
        public Camera GetCurrentCamera()
        {
            Log.I($"Scene [{ID}] - get current camera [{cameras[currentCameraIndex]?.ID}]");

            // The camera comes from the local list by the tracked index, not from the scene.
            return cameras[currentCameraIndex];
        }

        /// <summary>
        /// Get camera by index
        /// </summary>
        /// <param name="index">Camera's index</param>
        /// <returns>The camera</returns>
        public Camera GetCamera(uint index)
        {
            if (index >= scene.GetCameraCount()) throw new IndexOutOfRangeException("List index out of range");

            Log.I($"Scene [{ID}] - get camera by index [{index}]");

            return cameras[(int)index];
        }

        /// <summary>
        /// Get camera by name
        /// </summary>
        /// <param name="name">Camera's name</param>
        /// <returns>The camera</returns>
        public Camera GetCamera(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Name is null");
            }

            var index = getIndexOfCameraByName(name);

            Log.I($"Scene [{ID}] - get camera by name [{name}], index of camera [{index}]");

            // Returns null rather than throwing when no camera has that name.
            return index < 0 ? null : cameras[index];
        }

        private void OnSceneSizeChanged(object sender, EventArgs e)
        {
            Log.I($"Scene [{ID}] scene size changed");

            updateCamera(scene.Size2D, addedModel?.Size2D);
        }

        private void OnModelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var model = sender as AvatarModel;
            Log.I($"Avatar [{model?.ID}] size changed: {e.Size.Width} {e.Size.Height}");

            // Uses the new size carried by the event rather than reading it from the model.
            updateCamera(scene.Size2D, e.Size);
        }

        private void OnModelZoomModeChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            var model = sender as AvatarModel;
            Log.I($"Avatar [{model?.ID}] zoom mode changed: {e.PropertyName}");

            // A zoom mode change only alters which axis is fitted, so the model's current size is
            // reused.
            updateCamera(scene.Size2D, model?.Size2D);
        }

        /// <summary>
        /// Wraps the scene's first camera with AutoFocus on, perspective projection, and the
        /// default near plane, far plane and vertical FoV. It then starts a new cameras list with
        /// that camera as element 0.
        /// </summary>
        private void initCamera()
        {
            Log.I($"Scene [{ID}] init camera");

            var camera = new Camera(scene.GetCamera(0), true);
            camera.ProjectionMode = Camera.ProjectionModeType.Perspective;
            camera.NearPlaneDistance = DefaultSetting.NearPlaneDistance;
            camera.FarPlaneDistance = DefaultSetting.FarPlaneDistance;
            camera.FieldOfView = DefaultSetting.VerticalFoV;

            cameras = new List<Camera>();
            cameras.Add(camera);
        }

        private void updateCameraFocus(Camera camera, Size2D containerSize, Size2D targetSize)
        {
            Log.I($"Scene [{ID}] update camera: {containerSize.Width} {containerSize.Height} {targetSize.Width} {targetSize.Height}");

            // The ratios show how many times the model fits across each axis. For example, a
            // 1920x1080 container and a 480x540 model give ratios of 4 and 2.
            var widthRatio = (float)containerSize.Width / (float)targetSize.Width;
            var heightRatio = (float)containerSize.Height / (float)targetSize.Height;

            Log.I($"Scene [{ID}] width ratio: {widthRatio}, height ratio: {heightRatio}");

            float dim = 0;
            float fov = 0;
            Camera.ProjectionDirectionType direction = Camera.ProjectionDirectionType.Vertical;

            Log.I($"Scene [{ID}] model zoom mode: [{addedModel.ZoomMode}]");

            ZoomModes mode = addedModel.ZoomMode;
            if (mode == ZoomModes.FitToParent)
            {
                // FitToParent picks the axis with the smaller ratio, where the model runs out of
                // room first. With ratios of 4 and 2, that is the height.
                mode = widthRatio < heightRatio ? ZoomModes.FitToParentWidth : ZoomModes.FitToParentHeight;
            }

            switch (mode)
            {
                case ZoomModes.FitToParentWidth:
                    dim = targetSize.Width;
                    var containerAspectRation = (float)containerSize.Width / (float)containerSize.Height;
                    // The default vertical FoV is converted to a horizontal one using the
                    // container's aspect ratio, and the projection direction becomes horizontal,
                    // so the width is what gets fitted.
                    var horizontalFov = new Radian(DefaultSetting.VerticalFoV.Value);
                    Camera.ConvertFovFromVerticalToHorizontal(containerAspectRation, ref horizontalFov);
                    fov = horizontalFov.Value;
                    direction = Camera.ProjectionDirectionType.Horizontal;
                    break;
                case ZoomModes.FitToParentHeight:
                // Any other mode falls through to fitting the height with the default vertical
                // FoV.
                default:
                    dim = targetSize.Height;
                    fov = DefaultSetting.VerticalFoV.Value;
                    direction = Camera.ProjectionDirectionType.Vertical;
                    break;
            }

            var dis = calculateDistance(dim, fov);

            Log.I($"Scene [{ID}] dim: {dim}, fov: {fov}, zDis: {dis}");

            // Only the projection direction, the Z distance and the FoV are changed here; other
            // camera properties stay as they were.
            camera.ProjectionDirection = direction;
            camera.PositionZ = dis;
            camera.FieldOfView = new Radian(fov);
        }

        private float calculateDistance(float dimension, float fieldOfView)
        {
            // The variable holds the tangent of the half angle, not an angle. For example, a
            // dimension of 540 with a FoV of π/2 radians gives 270 / tan(π/4) = 270.
            float halfFoVRadians = (float)Math.Tan(fieldOfView / 2);

            // direction distance of screen = (dimension/2) / tan(direction half fov).
            return dimension / 2 / halfFoVRadians;
        }

        private void updateCamera(Size2D containerSize, Size2D targetSize)
        {
            // Nothing is refocused until both sizes are known and a loaded model is set.
            if (containerSize == null || targetSize == null || addedModel == null) return;
            if (!addedModel.IsModelLoaded) return;

            foreach (var camera in cameras)
            {
                // Cameras with AutoFocus off keep whatever position and FoV the caller set.
                if (camera.AutoFocus)
                {
                    updateCameraFocus(camera, containerSize, targetSize);
                }
            }

            Log.I($"Scene [{ID}] update camera");
        }

        private int getIndexOfCameraByName(string name)
        {
            // A linear search by exact, case-sensitive name that returns the first match or -1.
            for (int i = 0; i < cameras.Count; i++)
            {
                if (cameras[i].Name.Equals(name))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
