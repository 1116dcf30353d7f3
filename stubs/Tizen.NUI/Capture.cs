// Stand-in for the toolkit's off-screen capture (Tizen.NUI.Capture, PixelBuffer): Capture of a view into a PixelBuffer
// (no drawing here: the buffer holds the given clear colour over the view's size).
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum PixelFormat
    {
        RGB888 = 3,
        RGBA8888 = 5,
    }

    /// <summary>Pixels in native memory, freed on Dispose.</summary>
    public class PixelBuffer : BaseHandle
    {
        private IntPtr buffer;
        private readonly uint width;
        private readonly uint height;
        private readonly PixelFormat format;

        public PixelBuffer(uint width, uint height, PixelFormat pixelFormat)
        {
            this.width = width;
            this.height = height;
            format = pixelFormat;
            int size = (int)(width * height * (pixelFormat == PixelFormat.RGB888 ? 3u : 4u));
            buffer = Marshal.AllocHGlobal(Math.Max(1, size));
            Marshal.Copy(new byte[size], 0, buffer, size);
        }

        public IntPtr GetBuffer() => buffer;
        public uint GetWidth() => width;
        public uint GetHeight() => height;
        public PixelFormat GetPixelFormat() => format;

        protected override void Dispose(DisposeTypes type)
        {
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
            base.Dispose(type);
        }
    }

    public class CaptureFinishedEventArgs : EventArgs
    {
        public bool Success { get; internal set; }
    }

    /// <summary>Captures a view off-screen: at the loop's next turn, Finished tells whether a buffer was made.</summary>
    public class Capture : BaseHandle
    {
        private PixelBuffer captured;

        public event EventHandler<CaptureFinishedEventArgs> Finished;

        public bool IsExclusive { get; set; }

        public void Start(View source, Position position, Size size, string path, Color color)
        {
            HostLoop.Post(() =>
            {
                if (disposed)
                {
                    return;
                }
                bool ok = source != null && !source.Disposed && size != null && size.Width >= 1 && size.Height >= 1;
                if (ok)
                {
                    captured?.Dispose();
                    captured = new PixelBuffer((uint)size.Width, (uint)size.Height, PixelFormat.RGBA8888);
                    Fill(captured, color ?? Color.Transparent);
                }
                Finished?.Invoke(this, new CaptureFinishedEventArgs { Success = ok });
            });
        }

        public PixelBuffer GetCapturedBuffer() => captured;

        private static void Fill(PixelBuffer pixels, Color color)
        {
            byte[] rgba = { ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A) };
            int count = (int)(pixels.GetWidth() * pixels.GetHeight());
            var bytes = new byte[count * 4];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = rgba[i % 4];
            }
            Marshal.Copy(bytes, 0, pixels.GetBuffer(), bytes.Length);
        }

        private static byte ToByte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);

        protected override void Dispose(DisposeTypes type)
        {
            captured?.Dispose();
            captured = null;
            base.Dispose(type);
        }
    }
}
