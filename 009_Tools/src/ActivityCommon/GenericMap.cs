/*
 * Holds image stacks and generic per-pixel maps as flat arrays. FlatImage keeps several 8-bit
 * frames of realWidth × realHeight bytes back to back, so frame i begins at
 * realWidth*realHeight*i; loadEnumerated fills such a buffer from numbered grayscale PNG files,
 * and save writes each frame out as a paletted BMP through FrameToImage. GenericMap<T> keeps
 * width*height*dimensions elements of one type, and its three subclasses only fix T. In both
 * types, a copy that is not deep takes over the source's array and clears the source's field, so
 * one array has one owner.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace ActivityCommon
{
    /// <summary>
    /// Byte buffer sizes are always computed from m_realWidth and m_realHeight, never from the
    /// binned m_width and m_height.
    /// </summary>
    public class FlatImage
    {
        /*
         * The binned width. In case of no binning, this is the width of the image.
         */
        public uint m_width;

        /*
         * The binned height. In case of no binning, this is the height of the image.
         */
        public uint m_height;

        /*
         * The horizontal binning.
         */
        public uint m_horizontalBinning;

        /*
         * The vertical binning.
         */
        public uint m_verticalBinning;

        /*
         * The number of images in m_imageDataPtr. Must be at least 1
         */
        public uint m_numberOfImages;

        /*
         * The real width. May differ from m_width if image is binned.
         */
        public uint m_realWidth;

        /*
         * The real height. May differ from m_height if image is binned.
         */
        public uint m_realHeight;

        /*
         * The binned image data as an array of bytes. The size depends on the numberOfImages.
         */
        public byte[] m_imageDataPtr;

        /// <summary>
        /// Zero sizes, binning 1 and no images, with no buffer.
        /// </summary>
        public FlatImage()
        {
            this.init(0, 0, 0, 0, 1, 1, 0, null, false);
        }

        /// <summary>
        /// Takes the source's buffer without copying it, then clears the source's buffer and image
        /// count, so afterwards only this instance holds the pixels. A null source gives the same
        /// empty state as the default constructor.
        /// </summary>
        public FlatImage(FlatImage flatImage)
        {
            if (flatImage == null)
            {
                this.init(0, 0, 0, 0, 1, 1, 0, null, false);
            }
            else
            {
                this.init(flatImage.m_realWidth, flatImage.m_realHeight, flatImage.m_width, flatImage.m_height, flatImage.m_horizontalBinning, flatImage.m_verticalBinning, flatImage.m_numberOfImages, flatImage.m_imageDataPtr, false);

                //: Avoid deleting member in case of deleting flatImage
                flatImage.m_imageDataPtr = null;
                flatImage.m_numberOfImages = 0;
            }
        }

        /// <summary>
        /// Sets the geometry only; there are zero images and no buffer until one is assigned.
        /// </summary>
        public FlatImage(uint realWidth, uint realHeight, uint width, uint height, uint horizontalBinning, uint verticalBinning)
        {
            this.init(realWidth, realHeight, width, height, horizontalBinning, verticalBinning, 0, null, false);
        }

        /// <summary>
        /// Allocates a zero-filled buffer for numberOfImages frames; for example 640 × 480 × 3
        /// gives 921600 bytes.
        /// </summary>
        public FlatImage(uint realWidth, uint realHeight, uint width, uint height, uint horizontalBinning, uint verticalBinning, uint numberOfImages)
        {
            this.init(realWidth, realHeight, width, height, horizontalBinning, verticalBinning, numberOfImages, null, true);
        }

        /// <summary>
        /// Stores the caller's array as it is, without copying, so changes made through either
        /// reference are seen by both.
        /// </summary>
        public FlatImage((uint realWidth, uint realHeight, uint width, uint height, uint horizontalBinning, uint verticalBinning) imageParameter, uint numberOfImages, byte[] imageData)
        {
            this.init(imageParameter.realWidth, imageParameter.realHeight, imageParameter.width, imageParameter.height, imageParameter.horizontalBinning, imageParameter.verticalBinning, numberOfImages, imageData, false);
        }

        /// <summary>
        /// Keeps the sizes and binning; only the frames are dropped.
        /// </summary>
        public void reset()
        {
            m_numberOfImages = 0;

            m_imageDataPtr = null;
        }

        public bool fill(byte value)
        {

            // Returns false, without writing anything, when there is no buffer or any size or
            // count is zero.
            if (m_imageDataPtr == null || m_realWidth == 0 || m_realHeight == 0 || m_numberOfImages == 0)
                return false;

            // Replaces the buffer with a new array of the computed size instead of writing into
            // the old one, so any other holder of the old array keeps the old bytes.
            this.m_imageDataPtr = Enumerable.Repeat(value, (int)(m_realWidth * m_realHeight * m_numberOfImages)).ToArray();

            return true;
        }

        /// <summary>
        /// Builds an 8-bit indexed bitmap from one frame. The bitmap has no usable palette until
        /// the caller sets one.
        /// </summary>
        private Image FrameToImage(int imageNumber)
        {
            Bitmap bitmap = new Bitmap((int)m_realWidth, (int)m_realHeight, PixelFormat.Format8bppIndexed);
            Rectangle rectangle = new Rectangle(0, 0, (int)m_realWidth, (int)m_realHeight);
            BitmapData bitmapData = bitmap.LockBits(rectangle, ImageLockMode.ReadWrite, bitmap.PixelFormat);

            // For 8 bits per pixel this is just m_realWidth, for example 640 bytes.
            int bytesPerRow = (int)m_realWidth * Image.GetPixelFormatSize(bitmap.PixelFormat) / 8;
            IntPtr rowPtr = bitmapData.Scan0;

            // The bitmap's rows can be longer than the image width, because Stride is padded to a
            // multiple of 4 bytes. A width of 638 gives a stride of 640, so the pixels are copied
            // row by row and rowPtr advances by Stride, not by the width.
            for (int row = 0; row < (int)m_realHeight; row++)
            {
                // Source offset is the frame start plus the row start; for a 640 × 480 image,
                // frame 2, row 1, that is 614400 + 640 = 615040.
                Marshal.Copy(m_imageDataPtr, (int)(m_realWidth * m_realHeight) * imageNumber + row * bytesPerRow, rowPtr, bytesPerRow);
                rowPtr += bitmapData.Stride;
            }

            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }

        /// <summary>
        /// pathFormat is a string.Format pattern whose {0} is replaced by indices 0 to count-1. A
        /// missing file, a non-Gray8 image or a size differing from the first image throws. A count
        /// of zero returns null.
        /// </summary>
        public static FlatImage loadEnumerated(string pathFormat, int count)
        {
            FlatImage result = null;
            uint width = 0;
            uint height = 0;

            for (int index = 0; index < count; index++)
            {
                string path = string.Format(pathFormat, index);

                if (!File.Exists(path))
                    throw new Exception("File " + path + " does not exist");

                using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    System.Windows.Media.Imaging.BitmapSource frame = new System.Windows.Media.Imaging.PngBitmapDecoder(stream,
                        System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                        System.Windows.Media.Imaging.BitmapCacheOption.None).Frames[0];

                    if (!frame.Format.Equals(System.Windows.Media.PixelFormats.Gray8))
                        throw new Exception("Expected 8bpp indexed which can be interpreted as grayscale");

                    // The first image fixes the width and height for every later file and
                    // allocates a zero-filled buffer for all count frames.
                    if (result == null)
                    {
                        width = (uint)frame.PixelWidth;
                        height = (uint)frame.PixelHeight;
                        result = new FlatImage(width, height, width, height, 1, 1, (uint)count);
                    }

                    if (frame.PixelWidth != width)
                        throw new Exception(string.Format("Images have varying widths, expected {0} px got {1}", width, frame.PixelWidth));

                    if (frame.PixelHeight != height)
                        throw new Exception(string.Format("Images have varying heights, expected {0} px got {1}", height, frame.PixelHeight));

                    // The stride equals the width because the pixels are one byte each. The offset
                    // is computed in long, as index*width*height, and then cast to int.
                    frame.CopyPixels(new System.Windows.Int32Rect(0, 0, (int)width, (int)height), result.m_imageDataPtr, (int)width, (int)(index * (long)width * (long)height));
                }
            }

            return result;
        }

        /// <summary>
        /// path is a format pattern; each frame's file name replaces {0} with its zero-padded
        /// index.
        /// </summary>
        public void save(string path, ColorPalette palette)
        {
            Tools.Logger.GetLogger("Data").Debug("Path: [{0}] #[{1}]", new object[] { path, m_numberOfImages });

            for (int index = 0; index < m_numberOfImages; index++)
            {
                Bitmap bitmap = (Bitmap)FrameToImage(index);
                // Setting the palette is needed because FrameToImage creates the indexed bitmap
                // without one.
                bitmap.Palette = palette;

                // Pads the index to two digits, so index 3 becomes "03" and 12 stays "12".
                string number = string.Format("{0,2:00}", index);
                bitmap.Save(string.Format(path, number), ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// With deepCopy, a new buffer of realWidth*realHeight*numberOfImages bytes is allocated
        /// and, if imageData is given, that many bytes are copied from it; otherwise the buffer
        /// stays zeroed. Without deepCopy, the array reference is stored as it is, which may be
        /// null.
        /// </summary>
        private void init(uint realWidth, uint realHeight, uint width, uint height, uint horizontalBinning, uint verticalBinning, uint numberOfImages, byte[] imageData, bool deepCopy)
        {
            this.m_realWidth = realWidth;
            this.m_realHeight = realHeight;
            this.m_width = width;
            this.m_height = height;
            this.m_horizontalBinning = horizontalBinning;
            this.m_verticalBinning = verticalBinning;
            this.m_numberOfImages = numberOfImages;

            if (deepCopy)
            {
                this.m_imageDataPtr = new byte[m_realWidth * m_realHeight * m_numberOfImages];

                if (imageData != null)
                {
                    Array.Copy(imageData, this.m_imageDataPtr, (long)(m_realWidth * m_realHeight * m_numberOfImages));
                }
            }
            else
            {
                this.m_imageDataPtr = imageData;
            }
        }

    }

    /// <summary>
    /// Fixes the element type to float; its copy constructor takes over the source's array.
    /// </summary>
    public class GenericFloatMap : GenericMap<float>
    {
        public GenericFloatMap() : base()
        {

        }

        public GenericFloatMap(GenericFloatMap map) : base(map, false)
        {
            //: @nothing to do
        }

        public GenericFloatMap(uint width, uint height, uint dimensions) : base(width, height, dimensions)
        {

        }

        public GenericFloatMap(uint width, uint height, uint dimensions, float initValue) : base(width, height, dimensions, initValue)
        {

        }

        public GenericFloatMap(uint width, uint height, uint dimensions, float initValue, float[] data, bool deepCopy) : base(width, height, dimensions, initValue, data, deepCopy)
        {

        }
    }

    /// <summary>
    /// Fixes the element type to byte; its copy constructor takes over the source's array.
    /// </summary>
    public class GenericUCharMap : GenericMap<byte>
    {
        public GenericUCharMap() : base()
        {

        }

        public GenericUCharMap(GenericUCharMap map) : base(map, false)
        {
            //: nothing to do
        }

        public GenericUCharMap(uint width, uint height, uint dimensions) : base(width, height, dimensions)
        {

        }

        public GenericUCharMap(uint width, uint height, uint dimensions, byte initValue) : base(width, height, dimensions, initValue)
        {

        }

        public GenericUCharMap(uint width, uint height, uint dimensions, byte initValue, byte[] data, bool deepCopy) : base(width, height, dimensions, initValue, data, deepCopy)
        {

        }
    }

    /// <summary>
    /// Fixes the element type to uint; its copy constructor takes over the source's array.
    /// </summary>
    public class GenericUIntMap : GenericMap<uint>
    {
        public GenericUIntMap() : base()
        {

        }

        public GenericUIntMap(GenericUIntMap map) : base(map, false)
        {
            //: nothing to do
        }

        public GenericUIntMap(uint width, uint height, uint dimensions) : base(width, height, dimensions)
        {

        }

        public GenericUIntMap(uint width, uint height, uint dimensions, uint initValue) : base(width, height, dimensions, initValue)
        {

        }

        public GenericUIntMap(uint width, uint height, uint dimensions, uint initValue, uint[] data, bool deepCopy) : base(width, height, dimensions, initValue, data, deepCopy)
        {

        }
    }

    /// <summary>
    /// Fixes no element order within the array; it only sizes, copies, fills and hands over the
    /// array.
    /// </summary>
    public class GenericMap<T>
    {
        /// <summary>
        /// When allocated by init it holds m_width*m_height*m_dimensions elements; it can also be
        /// null or an array supplied by a caller.
        /// </summary>
        public T[] m_mapPtr;
        /*
         * The width. 
         */
        public uint m_width;

        /*
         * The height.
         */
        public uint m_height;

        /*
         * The dimension of the elements of m_mapPtr. 
         * E.g. a float - color gray value map has 1, a BGRA - color image has 4
         * channels or dimensions.
         */
        public uint m_dimensions = 1;

        // The scanner reads the same fields under these names.
        public T[] Map { get => m_mapPtr; set => m_mapPtr = value; }
        public uint Width { get => m_width; set => m_width = value; }
        public uint Height { get => m_height; set => m_height = value; }
        public uint Dimensions { get => m_dimensions; set => m_dimensions = value; }

        /// <summary>
        /// With deepCopy, it allocates width*height*dimensions elements (4 × 3 × 4 gives 48) and
        /// copies that many from data, or fills them with initValue when data is null. Without
        /// deepCopy, it stores data as it is, and initValue is ignored.
        /// </summary>
        private void init(uint width, uint height, uint dimensions, T initValue, T[] data, bool deepCopy)
        {
            this.m_width = width;
            this.m_height = height;
            this.m_dimensions = dimensions;

            if (deepCopy)
            {
                if (data != null)
                {
                    this.m_mapPtr = new T[m_width * m_height * m_dimensions];

                    Array.Copy(data, this.m_mapPtr, this.m_width * this.m_height * this.m_dimensions);
                }
                else
                {
                    this.m_mapPtr = new T[m_width * m_height * m_dimensions];

                    for (var i = 0; i < m_mapPtr.Length; i++)
                        m_mapPtr[i] = initValue;
                }
            }
            else
            {
                this.m_mapPtr = data;
            }
        }

        public GenericMap()
        {
            init(0, 0, 1, default(T), null, false);
        }

        /// <summary>
        /// Without deepCopy, the source's array moves to this map, and the source keeps its sizes
        /// but loses its array. With deepCopy, both maps end up with separate arrays of equal
        /// content.
        /// </summary>
        public GenericMap(GenericMap<T> genericMap, bool deepCopy = false)
        {
            if (genericMap == null)
            {
                init(0, 0, 1, default(T), null, false);
            }
            else
            {
                this.init(genericMap.m_width, genericMap.m_height, genericMap.m_dimensions, default(T), genericMap.m_mapPtr, deepCopy);

                if (!deepCopy)
                {
                    genericMap.m_mapPtr = null;
                }
            }
        }

        public GenericMap(uint width, uint height, uint dimensions)
        {
            this.init(width, height, dimensions, default(T), null, true);
        }

        public GenericMap(uint width, uint height, uint dimensions, T initValue)
        {
            this.init(width, height, dimensions, initValue, null, true);
        }

        public GenericMap(uint width, uint height, uint dimensions, T initValue, T[] genericData, bool deepCopy)
        {
            this.init(width, height, dimensions, initValue, genericData, deepCopy);

            if (!deepCopy)
            {
                genericData = null;
            }
        }

        /// <summary>
        /// Unlike the copy constructor, the default shallow copy does not clear this map's array,
        /// so both maps then share one array.
        /// </summary>
        public GenericMap<T> copy(bool deepCopy = false)
        {
            return new GenericMap<T>(this.m_width, this.m_height, this.m_dimensions, default(T), this.m_mapPtr, deepCopy);
        }

        /// <summary>
        /// Passes no data and no deep copy to init, so the map ends with the new sizes but no
        /// array.
        /// </summary>
        public void update(uint width, uint height, uint dimensions)
        {
            if (this.m_mapPtr != null)
            {
                this.m_mapPtr = null;
            }
            this.init(width, height, dimensions, default(T), null, false);
        }

        /// <summary>
        /// Allocates a new array of the new size, with every element set to initValue.
        /// </summary>
        public void update(uint width, uint height, uint dimensions, T initValue)
        {
            if (this.m_mapPtr != null)
            {
                this.m_mapPtr = null;
            }
            this.init(width, height, dimensions, initValue, null, true);
        }

        /// <summary>
        /// Follows the rules of init for the given data and deepCopy flag.
        /// </summary>
        public void update(uint width, uint height, uint dimensions, T initValue, T[] genericData, bool deepCopy)
        {
            if (this.m_mapPtr != null)
            {
                this.m_mapPtr = null;
            }
            this.init(width, height, dimensions, initValue, genericData, deepCopy);

            if (!deepCopy)
            {
                genericData = null;
            }

        }

        /// <summary>
        /// Keeps the width, height and dimensions.
        /// </summary>
        public void reset()
        {
            if (this.m_mapPtr != null)
            {
                m_mapPtr = null;
            }
        }

        /// <summary>
        /// Writes every element of the actual array. Returns false on a null array or any zero
        /// size.
        /// </summary>
        public bool fill(T value)
        {
            if (m_mapPtr == null || m_width == 0 || m_height == 0 || m_dimensions == 0)
                return false;

            for (var i = 0; i < m_mapPtr.Length; i++)
                m_mapPtr[i] = value;

            return true;
        }
    }

}
