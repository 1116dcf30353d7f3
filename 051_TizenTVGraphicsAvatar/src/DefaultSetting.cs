using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// Defaults of the avatar scene: the scene's frame buffer, the default camera's planes and vertical
    /// field of view, the size a loaded model is normalized to, and the face blend shapes that
    /// AvatarModel.SetBlendShapesWeights drives, one weight per name in this order.
    /// </summary>
    internal static class DefaultSetting
    {
        public static readonly bool UseFrameBuffer = true;

        public static readonly uint FrameBufferMultisamplingLevel = 4;

        public static readonly float NearPlaneDistance = 1.0f;

        public static readonly float FarPlaneDistance = 5000.0f;

        public static readonly Radian VerticalFoV = new Radian(new Degree(45.0f));

        /// <summary>The largest of a loaded model's width, height and depth after normalizing.</summary>
        public static readonly float MaximumSize = 1000.0f;

        public static readonly List<string> BLEND_SHAPE_NAME_LIST = new List<string>
        {
            "eyeBlinkLeft", "eyeLookDownLeft", "eyeLookInLeft", "eyeLookOutLeft", "eyeLookUpLeft", "eyeSquintLeft", "eyeWideLeft",
            "eyeBlinkRight", "eyeLookDownRight", "eyeLookInRight", "eyeLookOutRight", "eyeLookUpRight", "eyeSquintRight", "eyeWideRight",
            "jawForward", "jawLeft", "jawRight", "jawOpen",
            "mouthClose", "mouthFunnel", "mouthPucker", "mouthLeft", "mouthRight", "mouthSmileLeft", "mouthSmileRight",
            "mouthFrownLeft", "mouthFrownRight", "mouthDimpleLeft", "mouthDimpleRight", "mouthStretchLeft", "mouthStretchRight",
            "mouthRollLower", "mouthRollUpper", "mouthShrugLower", "mouthShrugUpper", "mouthPressLeft", "mouthPressRight",
            "mouthLowerDownLeft", "mouthLowerDownRight", "mouthUpperUpLeft", "mouthUpperUpRight",
            "browDownLeft", "browDownRight", "browInnerUp", "browOuterUpLeft", "browOuterUpRight",
            "cheekPuff", "cheekSquintLeft", "cheekSquintRight", "noseSneerLeft", "noseSneerRight", "tongueOut",
        };
    }
}
