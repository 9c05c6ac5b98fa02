/*
 * Picks image renderers by file extension and uses them to turn PNG, BMP, JPEG and SVG files into
 * System.Drawing images of a requested size. The factory builds an extension-to-type map once, by
 * instantiating each renderer through its parameterless constructor, and then creates the matching
 * renderer through its FilePath constructor. That constructor checks the extension and loads the
 * file through the subclass's LoadFromStream. After that, Draw and DrawImage resize the cached
 * bitmap or re-render the SVG on demand. Aspect correction in the base class changes only the
 * width, using the size recorded at load time.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using Svg;
using BelvoVex;
using System;
using MelbeRix;
using SO_Drawing;
using ActivityGUIElements.FlatGUI.Exceptions;

namespace ActivityGUIElements.FlatGUI.ImageRendering
{
    public static class ImageRendererFactory
    {
        /// <summary>
        /// Every type listed here is instantiated during type initialization, and each extension
        /// may appear under only one type, since ToDictionary throws on a duplicate key.
        /// </summary>
        static readonly IList<Type> ImageRenderers = new List<Type>()
        {
            typeof(NonSVGRenderer),
            typeof(SvgRenderer)
        };

        /// <summary>
        /// Keys are lowercased with the current culture, matching the lookups below; creating an
        /// SvgRenderer here also fills its static color replacement table.
        /// </summary>
        static readonly Dictionary<string, Type> MappingDictionary = ImageRenderers.
            SelectMany(type => ((ImageRenderer)Activator.CreateInstance(type)).SupportedExtensions,
            (type,ext) => Tuple.Create(ext.ToLower(System.Globalization.CultureInfo.CurrentCulture), type)).
            ToDictionary(a => a.Item1, a => a.Item2);

        /// <summary>
        /// Returns null for a null path and throws UnsupportedFormatException for an unmapped
        /// extension such as ".gif".
        /// </summary>
        public static ImageRenderer RendererForFullPath(FilePath path)
        {
            if (path == null)
                return null;
            if (!MappingDictionary.TryGetValue(path.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture), out Type rendererType))
                throw new UnsupportedFormatException(
                    $"No available renderer for image extension {path.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture)}");

            // Looks for a public constructor taking exactly one FilePath; Invoke wraps any
            // exception thrown inside it in TargetInvocationException.
            ConstructorInfo constructor = rendererType.GetConstructor(new Type[] {typeof(FilePath)});
            if (constructor == null)
                throw new ConstructorNotFoundException(
                    $"Constructor for type \"{rendererType.Name}\" accepting singular argument \"{typeof(FilePath).Name}\" not found");

            return (ImageRenderer)constructor.Invoke(new object[] {path});
        }

    }

    public abstract class ImageRenderer
    {
        /// <summary>
        /// Both subclasses return a fresh fixed list from the getter and ignore the setter, so the
        /// assignment in the base constructor leaves their extensions unchanged.
        /// </summary>
        public abstract IList<string> SupportedExtensions { get; protected set; }
        /// <summary>
        /// Size read at load time; aspect correction uses it as the reference ratio, while Size can
        /// change after a resize.
        /// </summary>
        public Size LoadSize { get; protected set; }
        public abstract Size Size { get; }

        public ImageRenderer()
        {
            SupportedExtensions = new List<string>();
        }

        /// <summary>
        /// Calls the subclass's extension getter and LoadFromStream before the subclass constructor
        /// body runs; the file is opened read-only and closed once LoadFromStream returns.
        /// </summary>
        protected ImageRenderer(FilePath path)
        {
            if (!SupportedExtensions.Contains(path.Extension.ToLower(System.Globalization.CultureInfo.CurrentCulture)))
                throw new UnsupportedFormatException(
                    $"Attempted to load an image file at \"{path.Path}\" with extension \"{path.Extension}\" using class \"{GetType().Name}\" which does not support it");

            using (FileStream fs = new FileStream(path.Path, FileMode.Open, FileAccess.Read))
            {
                LoadFromStream(fs);
            }
        }

        public Image DrawImage(Size size,bool keepAspectRatio)
        {
            return DrawImage(AspectCorrected(LoadSize,size,keepAspectRatio));
        }
        public void Draw(Graphics g, Size size, Point location,bool keepAspectRatio)
        {
            Draw(g,AspectCorrected(LoadSize,size,keepAspectRatio),location);
        }


        /// <summary>
        /// With keepAspectRatio false the requested size passes through untouched.
        /// </summary>
        static Size AspectCorrected(Size referenceSize, Size size,bool keepAspectRatio)
        {
            if (keepAspectRatio)
                return AspectCorrectSize(size, (float)referenceSize.Width / referenceSize.Height);
            else
                return size;
        }

        /// <summary>
        /// Keeps the height and recomputes only the width: with a 200x100 reference (ratio 2) and a
        /// request of 300x300, the ratio 1 differs, so the result is 600x300, wider than asked.
        /// </summary>
        static Size AspectCorrectSize(Size size, float widthDivHeight)
        {
            Size correctedSize = size;
            if (Math.Abs((float)size.Width / (float)size.Height - widthDivHeight) > float.Epsilon)
                correctedSize.Width = (int)(widthDivHeight * correctedSize.Height);
            return correctedSize;
        }


        public abstract void Draw(Graphics g, Size size, Point location);
        public abstract Image DrawImage(Size size);
        public abstract Image DrawImage();
        public abstract void LoadFile(FilePath path);
        public abstract void LoadFromStream(Stream stream);
    }

    internal class NonSVGRenderer : ImageRenderer
    {
        /// <summary>
        /// _loadedBaseImage keeps the original pixels; _internalImage is the resized copy that is
        /// drawn and cloned.
        /// </summary>
        Image _loadedBaseImage, 
            _internalImage;

        public override IList<string> SupportedExtensions
        {
            get => new List<string>() { ".png", ".bmp", ".jpg", ".jpeg" };
            protected set { }
        }

        public NonSVGRenderer() : base() { }

        public override Size Size => _internalImage.Size;

        public NonSVGRenderer(FilePath path) : base(path) { }

        public override void LoadFile(FilePath path)
        {
            _loadedBaseImage = new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path.Path)));
            LoadSize = _loadedBaseImage.Size;
            // Resizing to the load size gives a separate working copy, so later resizes always
            // start from the untouched original.
            _internalImage = Image2D.ResizeImage(_loadedBaseImage, LoadSize, false, InterpolationMode.Default);
        }        
        
        public override void LoadFromStream(Stream stream)
        {
            // The decoded bitmap is copied into a new Bitmap so the kept image no longer depends
            // on the stream, which the caller disposes afterwards.
            using (Bitmap streamBitmap = new Bitmap(stream))
                _loadedBaseImage = new Bitmap(streamBitmap);
            LoadSize = _loadedBaseImage.Size;
            _internalImage = Image2D.ResizeImage(_loadedBaseImage, LoadSize, false, InterpolationMode.Default);
        }

        public override void Draw(System.Drawing.Graphics g, System.Drawing.Size size, System.Drawing.Point location)
        {
            UpdateInternalImage(size);
            // Draws at the cached image's own pixel size, with location as its top-left corner.
            g.DrawImage(_internalImage, location);
        }

        public override Image DrawImage()
        {
            // Callers get a clone they own, so disposing it does not affect the cache.
            return (Image)_internalImage.Clone();
        }

        public override Image DrawImage(Size size)
        {
            UpdateInternalImage(size);
            return (Image)_internalImage.Clone();
        }

        private void UpdateInternalImage(Size size)
        {
            // Size reports the current cached image, so a repeated request for the same size skips
            // resizing.
            if (!Size.Equals(size))
                _internalImage = Image2D.ResizeImage(_loadedBaseImage, size, false, InterpolationMode.Default);
        }
    }


    public sealed class SvgRenderer : ImageRenderer
    {
        #region Static members

        /// <summary>
        /// Static and reassigned by every parameterless construction, so all SVG renderers share
        /// the table read last.
        /// </summary>
        static Dictionary<System.Drawing.Color, System.Drawing.Color> m_colorsToReplace = null;

        #endregion

        #region Instance Members

        private Image _imageCache;

        SvgDocument svgDocument;

        public override IList<string> SupportedExtensions
        {
            get => new List<string>() { ".svg" };
            protected set { }
        }




        public SvgRenderer() : base() 
        {
            m_colorsToReplace = Customization.GetReplacementColorDictionary("SvgReplacementColorPair");
        }

        public override Size Size
        {
            get
            {
                if (svgDocument != null)
                    return new Size((int)svgDocument.Width.Value, (int)svgDocument.Height.Value);
                else
                    return new Size();
            }
        }

        public SvgRenderer(FilePath path) : base(path) { }

        public override void LoadFile(FilePath path)
        {
            if (!path.FileExists())
                throw new FileNotFoundException(String.Format("File {0} does not exist", path.ToString()));

            svgDocument = SvgDocument.Open(path.Path);
            _imageCache = svgDocument.Draw();

            // Reads the document's own dimensions before any resize; later resizes overwrite the
            // document's Width and Height.
            LoadSize = new Size((int)(float)svgDocument.Width, (int)(float)svgDocument.Height);
        }

        public void LoadFromUri(Uri uri)
        {
            using(Stream stream = System.Net.WebRequest.Create(uri).GetResponse().GetResponseStream())
                LoadFromStream(stream);
        }

        public override void LoadFromStream(Stream stream)
        {
            // The null-conditional makes a missing table compare as false, so the stream is then
            // parsed unchanged.
            if (m_colorsToReplace?.Count > 0)
                svgDocument = SvgDocument.Open<SvgDocument>(ImageUtils.ReplaceColorInSvg(stream, m_colorsToReplace));
            else
                svgDocument = SvgDocument.Open<SvgDocument>(stream);
            _imageCache = svgDocument.Draw();
            LoadSize = new Size((int)(float)svgDocument.Width, (int)(float)svgDocument.Height);
        }
        
#region IRenderImages
        public override void Draw(System.Drawing.Graphics g, System.Drawing.Size size, System.Drawing.Point location)
        {
            UpdateInternalImage(size);
            g.DrawImage(_imageCache, location);
        }

        public override Image DrawImage()
        {
            return (Image)_imageCache.Clone();
        }

        public override Image DrawImage(System.Drawing.Size size)
        {
            UpdateInternalImage(size);
            return (Image)_imageCache.Clone();
        }
        private void UpdateInternalImage(Size size)
        {
            // Re-renders when there is no cache or its size differs; setting Width and Height on
            // the document also changes what Size reports.
            if(_imageCache == null || 
                (_imageCache != null && !_imageCache.Size.Equals(size)))
            {
                svgDocument.Width = size.Width;
                svgDocument.Height = size.Height;
                _imageCache = svgDocument.Draw();
            }
        }
#endregion

        #endregion
    }

}
