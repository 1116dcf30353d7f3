/*
 * Event data holding one Size2D in a public, writable field.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.Graphics.Avatar
{
    internal class SizeChangedEventArgs : EventArgs
    {
        public Size2D Size;
        public SizeChangedEventArgs(Size2D size)
        {
            Size = size;
        }
    }
}
