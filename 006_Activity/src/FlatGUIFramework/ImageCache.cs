using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.IO;

namespace FlatGUIFramework
{
    internal sealed class ImageCache
    {
        #region Properties

        /// <summary>
        /// Created once in the static constructor and shared process-wide.
        /// </summary>
        public static ImageCache Instance { get; }

        #endregion

        #region Constructor

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static ImageCache()
        {
            Instance = new ImageCache();
        }

        /// <summary>
        /// Private so Instance stays the only instance.
        /// </summary>
        private ImageCache()
        {
            // Initialize fields here
            // Since this is a Singleton class, there will be only one instance
            m_imageDict = new Dictionary<string, Image>();
        }

        #endregion

        #region Methods

        public Image FindImageByPath(string path)
        {
            // Monitor on the instance guards the dictionary; without try/finally an exception
            // between Enter and Exit would leave the lock held.
            Monitor.Enter(this);

            Image returnedImage;
            // A missing path leaves returnedImage null.
            m_imageDict.TryGetValue(path, out returnedImage);

            Monitor.Exit(this);

            return returnedImage;
        }

        public void AddImageWithPath(string path, Image image)
        {
            Monitor.Enter(this);

            // If an old image with equal path is in the cache, we remove it.
            // If we have already the right image in the cache, we also delete it and replace it
            // with the new image item.
            m_imageDict.Remove(path);
            // The old image is dropped from the cache but not disposed.
            m_imageDict.Add(path, image);

            Monitor.Exit(this);
        }

        /// <summary>
        /// A path that is cached returns the cached image; otherwise it is loaded from disk and
        /// cached. A missing file returns null and caches nothing.
        /// </summary>
        public Image LookUpOrLoadBitmap(string path)
        {
            var bitmap = FindImageByPath(path);

            // not in cache yet: load it from file if it exists
            if (bitmap == null && File.Exists(path))
            {
                bitmap = SO_Drawing.Image2D.LoadImage(path);
                AddImageWithPath(path, bitmap);
            }
            return bitmap;
        }

        /// <summary> 
        /// Adds missing bitmaps.
        /// </summary>
        /// <param name="images">Enumeration of images enhancing the cache.</param>
        public void AddNonExistingImages(IDictionary<string, Image> images)
        {
            if (images == null)
            {
                return;
            }
            var enumerator = images.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var image = enumerator.Current;

                // Disk is tried before the supplied image, so a file at that path wins over the
                // dictionary entry.
                if (LookUpOrLoadBitmap(image.Key) == null)
                {
                    AddImageWithPath(image.Key, image.Value);
                }
            }
        }

        /// <summary>
        /// Bitmap overload with the same rule, because IDictionary of Bitmap does not convert to
        /// IDictionary of Image.
        /// </summary>
        public void AddNonExistingImages(IDictionary<string, Bitmap> images)
        {
            if (images == null)
            {
                return;
            }
            var enumerator = images.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var image = enumerator.Current;

                if (LookUpOrLoadBitmap(image.Key) == null)
                {
                    AddImageWithPath(image.Key, image.Value);
                }
            }
        }
        #endregion

        #region Attributes 

        /// <summary> Dictionary of an image path and an image </summary>
        private readonly Dictionary<string, Image> m_imageDict;

        #endregion
    }
}
