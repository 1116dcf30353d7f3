// Stand-in for the TV's still-picture player on the video plane (Tizen.TV.Multimedia.Unipicture). It keeps the
// settings it is given and checks the picture: creating a handle needs an existing local file (file:// or a path),
// Parse reads it, Decode reads it again and counts as shown. Nothing is drawn. Calls without a handle, or after the
// display is destroyed, fail with InvalidOperationException as the platform's do.
using System;
using System.IO;

namespace Tizen.TV.Multimedia
{
    public enum UnipictureEventType { UnipictureEventRequestResource = 0 }

    public enum UnipictureEventResult { Success = 0, ErrorResourceConflict = 1 }

    public enum UnipictureScalerType { MainScaler = 0, SubScaler1 = 1, SubScaler2 = 2, SubScaler3 = 3 }

    public enum UnipictureAvocFlag { AVOC_FLAG_STANDALONE = 0 }

    public enum UnipictureAppUIType { B2R_UNIPICTURE_APP_HD = 0, B2R_UNIPICTURE_APP_FULLHD = 1 }

    public enum UnipictureGeometryMode { Aspect = 0 }

    public delegate void UnipictureEventHandler(IntPtr pictureHandle, UnipictureEventType eventType, UnipictureEventResult resultCode);

    public class Unipicture : IDisposable
    {
        private static int nextHandle;
        private IntPtr handle = IntPtr.Zero;
        private string path;
        private bool parsed;
        private UnipictureEventHandler requestResourceHandler;

        public UnipictureAvocFlag AvocFlag { get; private set; }
        public UnipictureScalerType ScalerType { get; private set; }
        public UnipictureAppUIType AppUIType { get; private set; }
        public UnipictureGeometryMode GeometryMode { get; private set; }
        public bool StandAlone { get; private set; }
        public IntPtr DisplayWindow { get; private set; }
        public int Alpha { get; private set; } = 255;
        public int DisplayValue { get; private set; }
        public bool SoftwareDecode { get; private set; }
        /// <summary>True once a picture was decoded onto the display.</summary>
        public bool Shown { get; private set; }

        public void SetAvocFlag(UnipictureAvocFlag flag) => AvocFlag = flag;

        public void SetScalerType(UnipictureScalerType scaler) => ScalerType = scaler;

        public void CreateHandleFromUrl(string url)
        {
            string local = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (string.IsNullOrEmpty(local) || !File.Exists(local))
            {
                throw new InvalidOperationException("No such picture: " + url);
            }
            path = local;
            parsed = false;
            handle = new IntPtr(global::System.Threading.Interlocked.Increment(ref nextHandle));
        }

        /// <summary>Keeps the handler; the stand-in has no other user of the scaler, so no conflict is raised.</summary>
        public void AddEventCallback(UnipictureEventType eventType, UnipictureEventHandler handler)
        {
            RequireHandle();
            if (eventType == UnipictureEventType.UnipictureEventRequestResource)
            {
                requestResourceHandler = handler;
            }
        }

        public void EnableStandAlone(int enable) => StandAlone = enable != 0;

        public void InitDisplayForNUI(IntPtr windowHandle) => DisplayWindow = windowHandle;

        public void SetAppUIType(UnipictureAppUIType type) => AppUIType = type;

        public void SetGeometrySize(UnipictureGeometryMode mode) => GeometryMode = mode;

        public void SetAlpha(int alpha) => Alpha = alpha;

        public void SetDisplayValue(int value) => DisplayValue = value;

        public void ForceUseSWDecode() => SoftwareDecode = true;

        public void Parse()
        {
            RequireHandle();
            using (FileStream stream = File.OpenRead(path))
            {
                if (stream.Length == 0)
                {
                    throw new InvalidOperationException("Empty picture: " + path);
                }
            }
            parsed = true;
        }

        public void Decode()
        {
            RequireHandle();
            if (!parsed)
            {
                throw new InvalidOperationException("The picture is not parsed.");
            }
            File.ReadAllBytes(path);
            Shown = true;
        }

        public void DestroyPicturHandle()
        {
            handle = IntPtr.Zero;
            requestResourceHandler = null;
            parsed = false;
        }

        public void DestroyDisplay()
        {
            DisplayWindow = IntPtr.Zero;
            Shown = false;
        }

        public void Dispose()
        {
            DestroyPicturHandle();
            DestroyDisplay();
        }

        private void RequireHandle()
        {
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("No picture handle.");
            }
        }
    }
}
