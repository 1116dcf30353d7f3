/*
 * Declares a color enum stored as 32-bit unsigned values, nested in a static Streamline class of
 * the partial Interop class; nothing here reads, converts or passes these values on.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.MyContents
{
    public static partial class Interop
    {
        public static class Streamline
        {
            public enum AnnotateColor : UInt32
            {
                Red = 0x0000FF1B,
                Blue = 0xFFB5001B,
                Green = 0x00FF001B,
                Purple = 0xFF00FF1B,
                Yellow = 0x00FFFF1B,
                Cyan = 0xFFFF001B,
                White = 0xFFFFFF1B,
                LightGrey = 0xBBBBBB1B,
                DarkGrey = 0x5555551B,
                Black = 0x0000001B,
            }
        }
    }
}
