/*
 * Event argument that carries one Image, fixed at construction.
 */
using System;
using System.Drawing;

namespace ActivityControl
{
    internal sealed class ImageEventArgs : EventArgs
    {
        public Image Image { get; }
        public ImageEventArgs(Image image) => Image = image;
    }
}
