using System;
using Tizen.NUI;
using Tizen.NUI.Scene3D;

namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// A Camera class inherits from the Tizen.NUI.Scene3D.Camera
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public class Camera : Tizen.NUI.Scene3D.Camera
    {
        /// <summary>
        /// AutoFocus's setting
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool AutoFocus { get; set; }

        /// <summary>
        /// Camera's construct
        /// </summary>
        /// <param name="autoFocus">camera's auto focus setting</param>
        public Camera(bool autoFocus = true)
        {
            Util.CheckPrivilege();

            AutoFocus = autoFocus;
        }

        internal Camera(Tizen.NUI.Scene3D.Camera camera, bool registerFocusChange = true) : base(camera)
        {
            // The privilege check runs even for the internal wrapper, so the default camera also
            // needs it.
            Util.CheckPrivilege();

            // Auto focus set here makes AvatarView reposition this camera on size and zoom
            // changes.
            AutoFocus = registerFocusChange;
        }

        /// <summary>
        /// Configure the camera to look at model
        /// </summary>
        /// <param name="model">An AvatarModel</param>
        /// <since_tizen> 9 </since_tizen>
        public void LookAt(AvatarModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("Null avatar");
            }
            // The model position is only meaningful after loading, so earlier calls throw instead
            // of aiming at a default.
            if (!model.IsModelLoaded)
            {
                throw new Exception("Resources are not loaded");
            }

            LookAt(model.ModelPosition);

            Log.I($"Camera [{ID}] - look at model [{model.ID}]");
        }
    }
}
