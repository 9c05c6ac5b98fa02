/*
 * Provides static GDI+ image utilities: a resize, and per-pixel edits that each build a new Bitmap
 * from the input, lock its bits as 32-bit ARGB, rewrite the bytes and unlock them before returning
 * that bitmap. In memory each locked pixel is four bytes in B, G, R, A order, and each row begins
 * Stride bytes after the previous one. A second group loads image files in parallel and turns each
 * bitmap's opaque shape into a GraphicsPath. GetOutlinePointsFromImage traces the boundary of the
 * first non-transparent region, CreatePathsFromPoints closes those points into a polygon, and the
 * results are keyed by file path. Missing files and null bitmaps pass through as nulls rather than
 * failing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;

namespace SO_Drawing {
	/// <summary>
	/// Holds no fields and every member is static, so calls share no state and need no order.
	/// </summary>
	public class Image2D {
		
		#region Images manipulation
		
		/// <summary>
		/// Scales to size, or with preserveAspectRatio to the largest size that fits inside it by
		/// using the smaller of the two scale factors. For example, 400x200 into 100x100 gives
		/// factors 0.25 and 0.5, so 0.25 is used and the result is 100x50. The input is only read;
		/// the result is a new Bitmap drawn with the given interpolation mode.
		/// </summary>
		public static Image ResizeImage(Image image, Size size, bool preserveAspectRatio = true, InterpolationMode mode = InterpolationMode.Default) {
			Size newSize;

			if (preserveAspectRatio) {
				int originalWidth = image.Width;
				int originalHeight = image.Height;
				float percentWidth = (float)size.Width / (float)originalWidth;
				float percentHeight = (float)size.Height / (float)originalHeight;
				float percent = percentHeight < percentWidth ? percentHeight : percentWidth;

				// Casting to int truncates, so a 3x3 image scaled by 0.5 becomes 1x1 rather than
				// 2x2.
				int newWidth = (int)(originalWidth * percent);
				int newHeight = (int)(originalHeight * percent);

				newSize = new Size(newWidth, newHeight);
			} else
				newSize = size;

			Image newImage = new Bitmap(newSize.Width, newSize.Height);
			using (Graphics graphicsHandle = Graphics.FromImage(newImage)) {
				graphicsHandle.InterpolationMode = mode;
				graphicsHandle.DrawImage(image, 0, 0, newSize.Width, newSize.Height);
			}
			return newImage;
		}
		
		/// <summary>
		/// Keeps only pixels whose B, G, R and A all equal colorToKeep exactly and paints every
		/// other pixel colorForRemovedPixels, working on a managed byte buffer copied out of the
		/// locked bits.
		/// </summary>
		public static Image SelectColor(Image image, Color colorToKeep, Color colorForRemovedPixels) {
			Bitmap bmp1 = new Bitmap(image);
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			var bytes = new byte[(bmp1.Width * bmp1.Height * 4)];
			Marshal.Copy(bmpData.Scan0, bytes, 0, bytes.Length);

			for (int i = 0; i < bmpData.Height; i++) {
				for (int j = 0; j < bmpData.Width; j++) {
					// The offset of pixel (j, i) is i*Stride + 4*j; for example, with Stride 400,
					// pixel (2, 3) starts at byte 1208 and its alpha is at 1211.
					byte b = bytes[(i * bmpData.Stride) + (4 * j)];
					byte g = bytes[(i * bmpData.Stride) + (4 * j) + 1];
					byte r = bytes[(i * bmpData.Stride) + (4 * j) + 2];
					byte a = bytes[(i * bmpData.Stride) + (4 * j) + 3];

					if (colorToKeep.R != r || colorToKeep.G != g || colorToKeep.B != b || colorToKeep.A != a) {
						bytes[(i * bmpData.Stride) + (4 * j)] = colorForRemovedPixels.B;
						bytes[(i * bmpData.Stride) + (4 * j) + 1] = colorForRemovedPixels.G;
						bytes[(i * bmpData.Stride) + (4 * j) + 2] = colorForRemovedPixels.R;
						bytes[(i * bmpData.Stride) + (4 * j) + 3] = colorForRemovedPixels.A;
					}
				}
			}

			// The edits exist only in the managed buffer until this copy writes them back into the
			// locked bits, which must happen before UnlockBits.
			Marshal.Copy(bytes, 0, bmpData.Scan0, bytes.Length);

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Replaces pixels near colorToBeReplaced: B, G and R must each differ by at most the
		/// tolerance, and alpha must match exactly unless the wildcard flag is set. Throws
		/// ArgumentException unless the bitmap is 32 bits per pixel.
		/// </summary>
		public static Image ReplaceOneColor(Image image, Color colorToBeReplaced, uint colorToBeReplacedTolerance, bool colorToBeReplacedHasAlphaWildcard, Color colorToBe, bool PreserveAlphaChannel) {
			Bitmap bmp1 = new Bitmap(image);
			if (Image.GetPixelFormatSize(bmp1.PixelFormat) != 32) {
				throw new ArgumentException("Only 32 bpp images are supported.");
			}
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						byte B = row[x];
						byte G = row[x + 1];
						byte R = row[x + 2];
						byte A = row[x + 3];

						// For example, target B 200 with tolerance 10 matches pixel B from 190 to
						// 210 but not 211, while tolerance 0 demands equality.
						bool Bbool = Math.Abs((int)colorToBeReplaced.B - (int)B) <= colorToBeReplacedTolerance;
						bool Gbool = Math.Abs((int)colorToBeReplaced.G - (int)G) <= colorToBeReplacedTolerance;
						bool Rbool = Math.Abs((int)colorToBeReplaced.R - (int)R) <= colorToBeReplacedTolerance;
						bool Abool = colorToBeReplaced.A == A || colorToBeReplacedHasAlphaWildcard;

						if (Bbool && Gbool && Rbool && Abool) {
							row[x] = colorToBe.B;
							row[x + 1] = colorToBe.G;
							row[x + 2] = colorToBe.R;

							// With PreserveAlphaChannel the matched pixel keeps its own alpha, so
							// a half-transparent match stays half-transparent while taking the new
							// color.
							if (!PreserveAlphaChannel) {
								row[x + 3] = colorToBe.A;
							}
						}
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Scales each channel, alpha included, by targetColor's matching channel over 255, so
		/// opaque white leaves pixels unchanged and transparent black zeroes them. Throws
		/// ArgumentException unless the bitmap is 32 bits per pixel.
		/// </summary>
		public static Image ColorMultiply(Image image, Color targetColor) {
			Bitmap bmp1 = new Bitmap(image);
			if (Image.GetPixelFormatSize(bmp1.PixelFormat) != 32) {
				throw new ArgumentException("Only 32 bpp images are supported.");
			}
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			float B_float = (float)targetColor.B / 255f;
			float G_float = (float)targetColor.G / 255f;
			float R_float = (float)targetColor.R / 255f;
			float A_float = (float)targetColor.A / 255f;

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						// Casting truncates: pixel B 200 with target B 128 gives 200*128/255 ≈
						// 100.4, which is stored as 100.
						row[x] = (byte)((float)row[x] * B_float);
						row[x + 1] = (byte)((float)row[x + 1] * G_float);
						row[x + 2] = (byte)((float)row[x + 2] * R_float);
						row[x + 3] = (byte)((float)row[x + 3] * A_float);
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Adds summandColor's B, G and R to every pixel whose alpha is not zero, saturating at
		/// 255; alpha and fully transparent pixels are left as they are.
		/// </summary>
		public static Image AddColor(Image image, Color summandColor) {
			Bitmap bmp1 = new Bitmap(image);
			if (Image.GetPixelFormatSize(bmp1.PixelFormat) != 32) {
				throw new ArgumentException("Only 32 bpp images are supported.");
			}
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						if (row[x + 3] != 0) {
							// Byte addition is done in int, so 200 + 100 = 300 is capped to 255
							// before the cast instead of wrapping to 44.
							row[x] = (byte)Math.Min(255, row[x] + summandColor.B);
							row[x + 1] = (byte)Math.Min(255, row[x + 1] + summandColor.G);
							row[x + 2] = (byte)Math.Min(255, row[x + 2] + summandColor.R);
						}
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Gives only fully transparent pixels (alpha 0) the whole colorToBe, alpha included; any
		/// pixel with alpha 1 or more is untouched.
		/// </summary>
		public static Image ReplaceTransparent(Image image, Color colorToBe) {
			Bitmap bmp1 = new Bitmap(image);
			if (Image.GetPixelFormatSize(bmp1.PixelFormat) != 32) {
				throw new ArgumentException("Only 32 bpp images are supported.");
			}
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						if (row[x + 3] == 0) {
							row[x] = colorToBe.B;
							row[x + 1] = colorToBe.G;
							row[x + 2] = colorToBe.R;
							row[x + 3] = colorToBe.A;
						}
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Sets B, G and R of every pixel with nonzero alpha to colorToBe while keeping that
		/// pixel's alpha, so the shape keeps its opacity and only its color changes; colorToBe.A is
		/// not used.
		/// </summary>
		public static Image ReplaceAllColorsButTransparent(Image image, Color colorToBe) {
			Bitmap bmp1 = new Bitmap(image);
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						if (row[x + 3] != 0) {
							row[x] = colorToBe.B;
							row[x + 1] = colorToBe.G;
							row[x + 2] = colorToBe.R;
						}
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Scales every pixel's alpha by factor clamped to 0..1, so it can only fade. For example,
		/// factor 0.5 turns alpha 255 into 127 (127.5 truncated), and factor 2 leaves alpha
		/// unchanged.
		/// </summary>
		public static Image MultiplyAlphaChannel(Image image, double factor) {
			Bitmap bmp1 = new Bitmap(image);
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			double factorClamped = Math.Max(Math.Min(factor, 1), 0);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						row[x + 3] = (byte)(((double)row[x + 3]) * factorClamped);
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		/// <summary>
		/// Replaces B, G and R with 255 minus their value (30 becomes 225) and leaves alpha
		/// unchanged.
		/// </summary>
		public static Image InvertRgb(Image image) {
			Bitmap bmp1 = new Bitmap(image);
			System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			unsafe {
				int pixelSize = Image.GetPixelFormatSize(bmp1.PixelFormat) / 8;

				int height = bmpData.Height;
				int widthInBytes = bmpData.Width * pixelSize;
				byte* scan0 = (byte*)(void*)bmpData.Scan0;

				for (int y = 0; y < height; ++y) {
					byte* row = scan0 + (y * bmpData.Stride);
					for (int x = 0; x < widthInBytes; x = x + pixelSize) {
						row[x] = (byte)(255 - row[x]);
						row[x + 1] = (byte)(255 - row[x + 1]);
						row[x + 2] = (byte)(255 - row[x + 2]);
					}
				}
			}

			bmp1.UnlockBits(bmpData);

			return bmp1;
		}
		
		#endregion

		#region Paths from images
		
		/// <summary>
		/// Loads every path with LoadImage in parallel and keys each result by its path; missing
		/// files map to null, and a repeated path makes ToDictionary throw ArgumentException.
		/// </summary>
		public static IDictionary<string, Bitmap> ParallelLoadBitmaps(IEnumerable<string> paths) {
			return paths
				.AsParallel()
				.Select(c => Tuple.Create(c, LoadImage(c)))
				.ToDictionary(c => c.Item1, c => c.Item2);
		}

		/// <summary>
		/// Null bitmaps produce a null path and an empty size.
		/// </summary>
		public static IDictionary<String, Tuple<GraphicsPath, System.Drawing.Size>> GetAllOutlinesFromAllImages(IDictionary<string, Bitmap> images) {
			// Each entry gets the outline path of its bitmap and the bitmap's pixel size under the
			// same key, computed in parallel across entries.
			return images
				.AsParallel()
				.Select(c => Tuple.Create(c.Key, Tuple.Create(CreateOutlinePathFromImage(c.Value), c.Value == null ? System.Drawing.Size.Empty : c.Value.Size)))
				.ToDictionary(c => c.Item1, c => c.Item2);
		}

		/// <summary>
		/// Loads the files and then traces each one's outline; the second parallel stage starts
		/// only after the first has built its whole dictionary.
		/// </summary>
		public static IDictionary<String, Tuple<GraphicsPath, System.Drawing.Size>> GetAllOutlinesFromAllImagesByPaths(IEnumerable<string> paths) {
			return GetAllOutlinesFromAllImages(ParallelLoadBitmaps(paths));
		}
		
		#endregion

		#region Image helpers
		
		/// <summary>
		/// The image of that file, read through the file system (GDI+ under Mono does not map the program's
		/// backslash paths); null when there is no such file.
		/// </summary>
		internal static Bitmap LoadImage(String path) {
			// File.Exists is also false for null or empty paths, so those return null as well
			// instead of throwing.
			if (!System.IO.File.Exists(path)) return null;
			return new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)));
		}

		/// <summary>
		/// Turns the traced points into one closed polygon; null points give a null path.
		/// </summary>
		private static GraphicsPath CreatePathsFromPoints(Point[] points) {
			if (points == null) return null;
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(points);
			return graphicsPath;
		}
		
		private static GraphicsPath CreateOutlinePathFromImage(Bitmap image) {
			if (image == null) return null;
			return CreatePathsFromPoints(Image2D.GetOutlinePointsFromImage(image));
		}

		/// <summary>
		/// Returns the outline of the first non-transparent region, found in raster order, as
		/// neighbor-to-neighbor points, with the starting pixel repeated at the end when the trace
		/// closes. A lone opaque pixel gives one point, a fully transparent image an empty array,
		/// and null gives null. The bits are locked read-only and unlocked before returning.
		/// </summary>
		public static Point[] GetOutlinePointsFromImage(Bitmap image) {
			if (image == null) return null;

			List<Point> mainPointList = new List<Point>();

			// convert image file into ARGB format, copy that into byte array
			// BitmapData structure holds image data from Bitmap object
			var bmpData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// firstPoint then walks along the outline while lastPoint keeps the starting pixel;
			// both begin at (0, 0), so an image with no opaque pixel leaves them equal and the
			// trace ends after one pass.
			Point firstPoint = new Point(0, 0);
			Point lastPoint = new Point(0, 0);
			var bytes = new byte[(image.Width * image.Height * 4)];
			Marshal.Copy(bmpData.Scan0, bytes, 0, bytes.Length);

			// find first point
			for (int i = 0; i < bmpData.Height && mainPointList.Count == 0; i++) {
				for (int j = 0; j < bmpData.Width && mainPointList.Count == 0; j++) {
					if (bytes[(i * bmpData.Stride) + (4 * j) + 3] != 0) {
						Point p = new Point(j, i);
						mainPointList.Add(p);
						firstPoint = p;
						lastPoint = p;
						break;
					}
				}
			}

			// Find subsequent points
			Point[] search = {
				new Point(-1, -1),
				new Point(0, -1),
				new Point(1, -1),
				new Point(1, 0),
				new Point(1, 1),
				new Point(0, 1),
				new Point(-1, 1),
				new Point(-1, 0),
			};

			// The neighbor order runs clockwise on screen from the top-left, and every step starts
			// again from the top-left.
			do {
				bool passedEmptyPixel = false;
				bool found = false;
				// Up to two laps (16 probes): the loop first finds an empty neighbor, then takes
				// the next opaque one after it, wrapping past the end. For example, if only the
				// left neighbor (index 7) is empty, probe 8 wraps to the top-left and picks it.
				for (int i = 0; i < search.Length * 2 && !found; i++) {
					int modI = i % search.Length;
					var o = search[modI];
					int current_X = firstPoint.X + o.X;
					int current_Y = firstPoint.Y + o.Y;

					byte alpha = 0;
					// Neighbors outside the image keep alpha 0, so the border counts as empty and
					// shapes touching the edge can still be traced.
					if (current_X >= 0 && current_Y >= 0 && current_X < image.Width && current_Y < image.Height) {
						alpha = bytes[(current_Y * bmpData.Stride) + (4 * current_X) + 3];
					}

					if (!passedEmptyPixel) {
						if (alpha == 0) {
							passedEmptyPixel = true;
						}
					} else if (alpha != 0) {
						Point np = new Point(current_X, current_Y);
						firstPoint = np;
						mainPointList.Add(np);
						found = true;
					}
				}
			}
			while (firstPoint != lastPoint);

			image.UnlockBits(bmpData);

			return mainPointList.ToArray();
		}
		
		#endregion
	}
}
