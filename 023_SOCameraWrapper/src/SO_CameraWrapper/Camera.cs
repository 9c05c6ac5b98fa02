/*
 * Wraps a natively created camera object. TryCreate gets the pointer from
 * Module1.CreateNativeCamera and returns null on failure, while Create throws instead.
 * GetImagesAsBitmap takes one contiguous byte buffer holding numImages frames and slices it into
 * frames of width times height bytes. It copies each frame row by row into an 8-bit indexed Bitmap
 * with a grayscale palette. Both Dispose overloads end in ky, and the GC.KeepAlive calls keep this
 * object reachable until the end of the methods that use it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using SO_CameraWrapper;
using System.Drawing;
using System.Drawing.Imaging;

namespace SO_CameraWrapper
{
	public unsafe partial class Camera : global::System.IDisposable
	{
        /// <summary>
        /// Holds the native object pointer, which the private constructor sets when TryCreate
        /// succeeds.
        /// </summary>
        private unsafe SO_CameraNative.Camera* m_camera = null;

        private unsafe Camera(SO_CameraNative.Camera* cameraNative)
        {
            m_camera = cameraNative;
        }

        /// <summary>
        /// The cast keeps the numeric enum value, so PointGrey is passed as 0, Basler as 1,
        /// AlliedVision as 2 and Virtual as 3.
        /// </summary>
        public static unsafe Camera TryCreate(CameraType cameraType, uint index)
        {
            SO_CameraNative.Camera* cameraNative = Module1.CreateNativeCamera((SO_CameraNative.Camera.CAMERA_TYPE)cameraType, index);
            if (cameraNative == null)
            {
                return null;
            }

            return new Camera(cameraNative);
        }

        /// <summary>
        /// Throws an Exception where TryCreate would return null, so a successful return is never
        /// null.
        /// </summary>
        public static unsafe Camera Create(CameraType cameraType, uint index)
        {
            Camera camera = TryCreate(cameraType, index);

            if (camera == null)
            {
                throw new Exception("Creation of camera object failed.");
            }

            return camera;
        }

        /// <summary>
        /// Returns null when GetImages or ImageParameter yields nothing; otherwise returns one
        /// Bitmap per requested image.
        /// </summary>
        public Bitmap[] GetImagesAsBitmap(uint numImages)
        {
            var image = GetImages(numImages);

            if (image == null)
            {
                return null;
            }

            var imageParameter = ImageParameter;

            if (imageParameter == null)
            {
                GC.KeepAlive(this);
                return null;
            }

            // Create a dummy bitmap to get a palette instance.
            var palette = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
            var colorPalette = palette.Palette;

            // Each palette index i becomes the gray (i,i,i), so pixel byte 0 is black and byte 255
            // is white.
            for (int i = 0; i < colorPalette.Entries.Length; ++i)
            {
                colorPalette.Entries[i] = Color.FromArgb(i, i, i);
            }

            // Only the first two tuple elements, width and height, are used.
            var (Width, Height, _, _, _, _) = imageParameter.Value;

            var bitmaps = new Bitmap[numImages];

            for (uint i = 0; i < numImages; ++i)
            {
                // One 8-bit frame occupies Width*Height bytes. For a 640 by 480 frame that is
                // 307200 bytes, so frame 2 starts at offset 614400 in image.
                int length = (int)(Width * Height);
                byte[] imageBitmap = new byte[length];
                int blockSize = imageBitmap.Length;
                System.Buffer.BlockCopy(image, (int)i * blockSize, imageBitmap, 0, blockSize);

                bitmaps[i] = new Bitmap((int)Width, (int)Height, PixelFormat.Format8bppIndexed);
                var bitmapData = bitmaps[i].LockBits(new Rectangle(0, 0, (int)Width, (int)Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                for (int row = 0; row < (int)Height; ++row)
                {
                    // Rows are copied one at a time because the bitmap Stride is padded to a
                    // multiple of 4 bytes and can exceed Width, so a single block copy would shift
                    // later rows.
                    Marshal.Copy(imageBitmap, row * (int)Width, bitmapData.Scan0 + row * bitmapData.Stride, (int)Width);
                }
                bitmaps[i].UnlockBits(bitmapData);
                // The Palette getter returns a copy, so the grayscale entries take effect only
                // once the edited copy is assigned back.
                bitmaps[i].Palette = colorPalette;
            }

            GC.KeepAlive(this);
            return bitmaps;
        }

        #region public enumerations

        public enum CameraType
        {
            PointGrey,
            Basler,
            AlliedVision,
            Virtual
        }

        public enum Mode
        {
            Freerun,
            Triggered
        }

        public enum TriggerMode
        {
            Normal,
            Interleaved
        }

        public enum TriggerPolarity
        {
            Raising,
            Falling
        }

        /// <summary>
        /// Each value is the actual baud rate, so casting to int gives the rate directly.
        /// </summary>
        public enum BaudRates
        {
            Baud_9k6 = 9600,
            Baud_115k2 = 115200
        }

        /// <summary>
        /// ComStart aliases Internal and ComEnd aliases Com99, marking the range 0 to 99.
        /// </summary>
        public enum ComPorts
        {
            ComStart = 0,

            Internal = 0,
            Com1 = 1,
            Com2 = 2,
            Com3 = 3,
            Com4 = 4,
            Com5 = 5,
            Com6 = 6,
            Com7 = 7,
            Com8 = 8,
            Com9 = 9,
            Com10 = 10,
            Com11 = 11,
            Com12 = 12,
            Com13 = 13,
            Com14 = 14,
            Com15 = 15,
            Com16 = 16,
            Com17 = 17,
            Com18 = 18,
            Com19 = 19,
            Com20 = 20,
            Com21 = 21,
            Com22 = 22,
            Com23 = 23,
            Com24 = 24,
            Com25 = 25,
            Com26 = 26,
            Com27 = 27,
            Com28 = 28,
            Com29 = 29,
            Com30 = 30,
            Com31 = 31,
            Com32 = 32,
            Com33 = 33,
            Com34 = 34,
            Com35 = 35,
            Com36 = 36,
            Com37 = 37,
            Com38 = 38,
            Com39 = 39,
            Com40 = 40,
            Com41 = 41,
            Com42 = 42,
            Com43 = 43,
            Com44 = 44,
            Com45 = 45,
            Com46 = 46,
            Com47 = 47,
            Com48 = 48,
            Com49 = 49,
            Com50 = 50,
            Com51 = 51,
            Com52 = 52,
            Com53 = 53,
            Com54 = 54,
            Com55 = 55,
            Com56 = 56,
            Com57 = 57,
            Com58 = 58,
            Com59 = 59,
            Com60 = 60,
            Com61 = 61,
            Com62 = 62,
            Com63 = 63,
            Com64 = 64,
            Com65 = 65,
            Com66 = 66,
            Com67 = 67,
            Com68 = 68,
            Com69 = 69,
            Com70 = 70,
            Com71 = 71,
            Com72 = 72,
            Com73 = 73,
            Com74 = 74,
            Com75 = 75,
            Com76 = 76,
            Com77 = 77,
            Com78 = 78,
            Com79 = 79,
            Com80 = 80,
            Com81 = 81,
            Com82 = 82,
            Com83 = 83,
            Com84 = 84,
            Com85 = 85,
            Com86 = 86,
            Com87 = 87,
            Com88 = 88,
            Com89 = 89,
            Com90 = 90,
            Com91 = 91,
            Com92 = 92,
            Com93 = 93,
            Com94 = 94,
            Com95 = 95,
            Com96 = 96,
            Com97 = 97,
            Com98 = 98,
            Com99 = 99,
            ComEnd = 99,
        }
		#endregion


		/// <summary>
		/// Calls ky, the same call Dispose makes.
		/// </summary>
		private void Release() 
        {
			ky();
        }

        /// <summary>
        /// ky is called whatever the value of disposing.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) 
        {
            if (disposing)
			{
				ky();
			} else {
				ky();
			}
        }
        
        /// <summary>
        /// Calls the overload with true and then SuppressFinalize; KeepAlive keeps this object
        /// reachable until both calls have returned.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
			global::System.GC.KeepAlive(this);
        }
    }
}
