using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static class KeyWheelExtension
    {
        /// <summary>True when the key comes from a mouse wheel (a wheel turn also arrives as Left or Right).</summary>
        public static bool IsWheelEvent(this Key key) => key != null && key.DeviceClass == DeviceClassType.Mouse;
    }
}
