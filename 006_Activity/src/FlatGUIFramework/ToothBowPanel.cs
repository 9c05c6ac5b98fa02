/*
 * Builds a panel of two sets of sixteen tooth buttons, one set per jaw, placed from a tooth-bow
 * specification. The specification's int array for each jaw holds three values per tooth: an id,
 * then x and y in design-time pixels. The static constructor turns those arrays into normalized
 * positions and bounds, loads the shape bitmaps and their outlines, and preloads overlay and inner
 * images into the image cache that the buttons read by path. Each instance creates the buttons,
 * gives each its outline, images and normalized location, and labels them through the dental
 * notation. ShowUpperJaw and ShowLowerJaw hide one jaw and stretch the other vertically.
 */
using ActivityGUIElements.FlatGUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SO_Drawing;
using ActivityGUIElements;

namespace FlatGUIFramework
{
    internal sealed class ToothBowPanel : FlatPanel
    {
        /// <summary>
        /// ShowUpperJaw and ShowLowerJaw set these as a pair, and Initialize sets both to true.
        /// </summary>
        private bool ShowUpper;
        private bool ShowLower;

        /// <summary>
        /// Shared by every instance and read by the static helpers below, so the static constructor
        /// must assign it first.
        /// </summary>
        private static readonly IToothBowSpecification Specification;
        /// <summary>
        /// For each jaw, ((xMin, xMax), (yMin, yMax)) of the tooth positions divided by the
        /// design-time width and height. Only the y pair is read, by StrechToothLocations.
        /// </summary>
        private static readonly Tuple<Tuple<float, float>, Tuple<float, float>> designMinMaxNormalizedLowerJaw;
        private static readonly Tuple<Tuple<float, float>, Tuple<float, float>> designMinMaxNormalizedUpperJaw;
        /// <summary>
        /// Sixteen (x, y) pairs per jaw, in specification order. Each is a design-time position
        /// divided by the design-time size, which gives a fraction of the design area.
        /// </summary>
        private static readonly IList<Tuple<float, float>> upperTeethNormalizedPositions;
        private static readonly IList<Tuple<float, float>> lowerTeethNormalizedPositions;

        /// <summary>
        /// Image folders under the resource directory. The tooth files inside them are named
        /// '{id}.png', and the full paths double as lookup keys in OutlinePaths and the image
        /// cache.
        /// </summary>
        private static readonly string pathToShapeImages;
        private static readonly string pathToOverlayImages;
        private static readonly string pathToInnerImages;
        /// <summary>
        /// Shape bitmaps for each jaw, loaded from the paths that AllTeethShapeNames builds.
        /// </summary>
        private static readonly IDictionary<string, Bitmap> ShapeImagesUpper;
        private static readonly IDictionary<string, Bitmap> ShapeImagesLower;
        /// <summary>
        /// Outline path and size for each shape, merged from both jaws. CreateTeethButtons looks
        /// entries up by shape file path and throws when one is missing.
        /// </summary>
        private static readonly Dictionary<string, Tuple<System.Drawing.Drawing2D.GraphicsPath, Size>> OutlinePaths;

        /// <summary>
        /// Each list holds sixteen buttons in specification order, filled by Initialize. Several
        /// methods index positions 0 to 15 directly.
        /// </summary>
        public List<ToothButtonLinked> UpperJawTeeth{get; private set;}
        public List<ToothButtonLinked> LowerJawTeeth {get; private set;}

        protected override CreateParams CreateParams
        {
            get
            {
                var param = base.CreateParams;
                // Replaces the whole extended style with this one value instead of combining it
                // with the styles the base class set.
                param.ExStyle = 0x02000000;
                return param;
            }
        }

        /// <summary>
        /// Order matters here: the position helpers read Specification, AllTeethShapeNames reads
        /// pathToShapeImages, and AllTeethsOutLines reads both shape dictionaries. Each must be
        /// assigned before the line that uses it.
        /// </summary>
        static ToothBowPanel()
        {
            Specification = GUIFactory.CreateToothBowSpecification();
            designMinMaxNormalizedLowerJaw = calcMinMaxNormalizedJaw(Specification.LowerTeethInfo());
            designMinMaxNormalizedUpperJaw = calcMinMaxNormalizedJaw(Specification.UpperTeethInfo());
            upperTeethNormalizedPositions = calculateNormalizedToothPositions(Specification.UpperTeethInfo());
            lowerTeethNormalizedPositions = calculateNormalizedToothPositions(Specification.LowerTeethInfo());
            pathToShapeImages = Path.Combine(Tools.ResourceDirectories.ImageResourcesDir.Path, "Toothbow", "Shape");
            pathToOverlayImages = Path.Combine(Tools.ResourceDirectories.ImageResourcesDir.Path, "Toothbow", "Overlay");
            pathToInnerImages = Path.Combine(Tools.ResourceDirectories.ImageResourcesDir.Path, "Toothbow", "Inner");

            ShapeImagesUpper = Image2D.ParallelLoadBitmaps(AllTeethShapeNames(Specification.UpperTeethInfo()));
            ShapeImagesLower = Image2D.ParallelLoadBitmaps(AllTeethShapeNames(Specification.LowerTeethInfo()));
            OutlinePaths = AllTeethsOutLines();

            // Enter the baseshapes, overlays and inner areas to the image cache, so the ToothButtons get these images
            // with very high performance
            var cache = ImageCache.Instance;
            cache.AddNonExistingImages(ShapeImagesUpper);
            cache.AddNonExistingImages(ShapeImagesLower);
            // Inner and overlay paths for both jaws are gathered into one list so they load in a
            // single parallel batch. These are the same paths ToothButton later passes to
            // ImageCache.LookUpOrLoadBitmap.
            List<string> innerAndOverlayImages = AllTeethNames(Specification.UpperTeethInfo(), pathToInnerImages);
            innerAndOverlayImages.AddRange(AllTeethNames(Specification.LowerTeethInfo(), pathToInnerImages));
            innerAndOverlayImages.AddRange(AllTeethNames(Specification.UpperTeethInfo(), pathToOverlayImages));
            innerAndOverlayImages.AddRange(AllTeethNames(Specification.LowerTeethInfo(), pathToOverlayImages));
            cache.AddNonExistingImages(Image2D.ParallelLoadBitmaps(innerAndOverlayImages));
        }

        /// <summary>
        /// Null template names skip the named customization steps and keep only the type-wide
        /// defaults.
        /// </summary>
        public ToothBowPanel()
        {
            Initialize(null, null);
        }
        public ToothBowPanel(string toothBowTemplateName, string toothButtonTemplateName)
        {
            Initialize(toothBowTemplateName,toothButtonTemplateName);
        }


        /// <summary>
        /// The argument order is lower first, then upper. Both jaw lists must hold at least sixteen
        /// buttons, which Initialize provides.
        /// </summary>
        private void SetTeethVisibility(bool lowerVisible, bool upperVisible)
        {
            for (var toothindex = 0; toothindex < 16; toothindex++)
            {
                UpperJawTeeth[toothindex].Visible = upperVisible;
                LowerJawTeeth[toothindex].Visible = lowerVisible;
            }
        }

        private void Initialize(string toothBowTemplateName, string toothButtonTemplateName)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Customization keyed by the class name runs first, then the named template, so the
            // template's values override the defaults.
            Customization.Apply(GetType().Name, this);
            if (!string.IsNullOrEmpty(toothBowTemplateName))
            {
                Customization.Apply(toothBowTemplateName, this);
            }
            // Upper buttons are created and added to Controls before the lower ones, so the
            // panel's children are sixteen upper buttons followed by sixteen lower ones.
            UpperJawTeeth = new List<ToothButtonLinked>();
            CreateTeethButtons(toothButtonTemplateName, pathToOverlayImages, pathToInnerImages, upperTeethNormalizedPositions, Specification.UpperTeethInfo(), UpperJawTeeth);
            LowerJawTeeth = new List<ToothButtonLinked>();
            CreateTeethButtons(toothButtonTemplateName, pathToOverlayImages, pathToInnerImages, lowerTeethNormalizedPositions, Specification.LowerTeethInfo(), LowerJawTeeth);
            // Labels are written onto the button lists, so this call must follow both
            // CreateTeethButtons calls.
            SetBothJawsTeethLabels();
            ShowUpper = true;
            ShowLower = true;
        }

        /// <summary>
        /// Creates sixteen buttons from teethInfo. Each button takes the id at index*3 for its file
        /// name ('{id}.png') and its IsoNumber, and the normalized position at the same index.
        /// Layout is suspended on the panel across the loop, and on each button while it is set up.
        /// </summary>
        private void CreateTeethButtons(string toothButtonTemplateName, string pathToOverlayImages, string pathToInnerImages, IList<Tuple<float, float>> normalizedLocations, int[] teethInfo, List<ToothButtonLinked> buttonsList)
        {
            SuspendLayout();
            for (var toothindex = 0; toothindex < 16; toothindex++)
            {
                int currentId = teethInfo[toothindex * 3 + 0];                   
                string toothtype = String.Format("{0}.png", currentId);
                ToothButtonLinked toothDescription = GUIFactory.CreateToothButtonLinked(toothindex);
                
                toothDescription.SuspendLayout();
                // The shared ToothButton template is applied before the optional named one, so the
                // named one can override it.
                Customization.Apply(typeof(ToothButton).Name + "Template", (FlatButton)toothDescription, string.Empty, string.Empty);
                if (!string.IsNullOrEmpty(toothButtonTemplateName))
                {
                    Customization.Apply(toothButtonTemplateName, (FlatButton)toothDescription, string.Empty, string.Empty);
                }

                toothDescription.ToothInformation.IsoNumber = currentId;

                // The key is built the same way AllTeethNames builds shape paths, so it matches
                // the entries derived from the loaded shapes. An id with no shape aborts
                // construction.
                string key = Path.Combine(pathToShapeImages, toothtype);
                Tuple<System.Drawing.Drawing2D.GraphicsPath, Size> outlineToUse;
                if (OutlinePaths.TryGetValue(key, out outlineToUse) != true)
                {
                    throw new InvalidOperationException(
                        string.Format("Could not find a shape for {0}", key));
                }
                // Shape, images and design location must all be stored before Controls.Add,
                // because adding the button fires its ParentChanged handler, which sizes and
                // places it from these values. SetToothbow lays nothing out yet, since the button
                // has no parent at this point.
                toothDescription.SetBaseShape(outlineToUse);
                toothDescription.SetOverlayAndInnerAreaImage(
                    Path.Combine(pathToOverlayImages, toothtype),
                    Path.Combine(pathToInnerImages, toothtype));
                toothDescription.SetToothbow(
                    new PointF(normalizedLocations[toothindex].Item1, normalizedLocations[toothindex].Item2),
                    Specification.DesignTimeSize());

                toothDescription.ResumeLayout();
                buttonsList.Add(toothDescription);
                Controls.Add(toothDescription);
            }
            ResumeLayout();

        }

        

        /// <summary>
        /// Returns the live list, not a copy. Any JawType other than upper or lower yields null.
        /// </summary>
        public List<ToothButtonLinked> get_JawTeeth(DentInfoModul.JawType jaw)
        {
            switch (jaw)
            {
                case DentInfoModul.JawType.UpperJaw:
                    return UpperJawTeeth;
                case DentInfoModul.JawType.LowerJaw:
                    return LowerJawTeeth;
                default:
                    break;
            }

            return null;
        }

        // Layouting is the responsibility of the user.
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // I don't actually need this, but if I don't override it, the autolayout comes into effect and messes
            // with my designated positions for the buttons.
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.CacheText, true);
        }

        /// <summary>
        /// Hides the lower jaw, then spreads the upper teeth vertically. The stretched positions
        /// replace the locations stored on each button.
        /// </summary>
        public void ShowUpperJaw()
        {                    
            ShowUpper = true;
            ShowLower = false;
            SetTeethVisibility(ShowLower, ShowUpper);

            StrechToothLocations(UpperJawTeeth, upperTeethNormalizedPositions, designMinMaxNormalizedUpperJaw);
        }

        public void ShowLowerJaw()
        {                                
            ShowUpper = false;
            ShowLower = true;
            SetTeethVisibility(ShowLower, ShowUpper);

            StrechToothLocations(LowerJawTeeth, lowerTeethNormalizedPositions, designMinMaxNormalizedLowerJaw);
        }

        /// <summary>
        /// True only when all sixteen upper teeth have Preparation Void. The loop stops at the
        /// first tooth that does not.
        /// </summary>
        public bool IsUpperJawEmpty()
        {
            for (int toothindex = 0; toothindex < 16; toothindex++)
            {
                if (UpperJawTeeth[toothindex].ToothInformation.Preparation != DentInfoModul.PreparationType.Void)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as IsUpperJawEmpty, applied to the sixteen lower teeth.
        /// </summary>
        public bool IsLowerJawEmpty()
        {
            for (int toothindex = 0; toothindex < 16; toothindex++)
            {
                if (LowerJawTeeth[toothindex].ToothInformation.Preparation != DentInfoModul.PreparationType.Void)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsEmpty()
        {
            return IsLowerJawEmpty() && IsUpperJawEmpty();
        }

        /// <summary>
        /// Overwrites each button's Text with a tooth number.
        /// ToothButtonLinked.SetDentDefineControlToBeHookedOn replaces that text again, with a
        /// medical name, when it is called.
        /// </summary>
        public void SetBothJawsTeethLabels()
        {
            SetTeethLabels(Specification.UpperTeethInfo(), UpperJawTeeth, true);
            SetTeethLabels(Specification.LowerTeethInfo(), LowerJawTeeth, false);
        }

        /// <summary>
        /// Returns '{id}.png' for indices 0 to 15 and null otherwise. Callers in this class pass
        /// only 0 to 15.
        /// </summary>
        private static string ToothNameForIndex(int[] teethInfo, int index)
        {
            if (index < 0 || index > 15) // (out of range)
                return null;

            // Tooth type index is coded as the first of every three items.            
            int currentId = teethInfo[index * 3 + 0];
            string toothTypeString = String.Format("{0}.png", currentId);
            return toothTypeString;
            
        }

        /// <summary>
        /// Returns sixteen paths in tooth order. Two teeth that share an id yield the same path
        /// twice.
        /// </summary>
        private static List<string> AllTeethNames(int[] teethInfo, string basePath)
        {
            List<string> allPaths = new List<string>();
            for (int index = 0; index < 16; index++)
            {
                string toothTypeString = ToothNameForIndex(teethInfo, index);
                string fileName = Path.Combine(basePath, toothTypeString);
                allPaths.Add(fileName);
            }
            return allPaths;
        }
        private static List<string> AllTeethShapeNames(int[] teethInfo)
        {
            return AllTeethNames(teethInfo, pathToShapeImages);
        }

        /// <summary>
        /// Reads the ShapeImagesUpper and ShapeImagesLower fields, so it works only after the
        /// static constructor has assigned them. Union drops pairs that are equal in both key and
        /// value, and Add throws if two remaining pairs share a key.
        /// </summary>
        private static Dictionary<string, Tuple<System.Drawing.Drawing2D.GraphicsPath, Size>> AllTeethsOutLines()
        {
            var returnDictionary = new Dictionary<string, Tuple<System.Drawing.Drawing2D.GraphicsPath, Size>>();
            IDictionary<string, Tuple<System.Drawing.Drawing2D.GraphicsPath, Size>> mylist1 =
                Image2D.GetAllOutlinesFromAllImages(ShapeImagesUpper);
            IDictionary<string, Tuple<System.Drawing.Drawing2D.GraphicsPath, Size>> mylist2 =
                Image2D.GetAllOutlinesFromAllImages(ShapeImagesLower);

            foreach (var kvp in mylist1.Union(mylist2))
            {
                returnDictionary.Add(kvp.Key, kvp.Value);
            }

            return returnDictionary;
        }

        /// <summary>
        /// Scans the x (index*3+1) and y (index*3+2) entries of all sixteen teeth. Starting from
        /// MaxValue and MinValue lets the first tooth set both bounds. Returns ((xMin, xMax),
        /// (yMin, yMax)).
        /// </summary>
        private static Tuple<Tuple<int, int>, Tuple<int, int>> calcMinMaxJaw(int[] teethInfo)
        {
            var xminmax = Tuple.Create(Int32.MaxValue, Int32.MinValue);
            var yminmax = Tuple.Create(Int32.MaxValue, Int32.MinValue);
            for (var index = 0; index < 16; index++)
            {
                /// Note: This function is specific to the Toothbow specifyer, in the sense that there is no vertical rotation.
                int xposition = teethInfo[index * 3 + 1];
                int yposition = teethInfo[index * 3 + 2];
                xminmax = Tuple.Create(Math.Min(xminmax.Item1, xposition), Math.Max(xminmax.Item2, xposition));
                yminmax = Tuple.Create(Math.Min(yminmax.Item1, yposition), Math.Max(yminmax.Item2, yposition));
            }
            return Tuple.Create(xminmax, yminmax);
        }

        /// <summary>
        /// Divides the pixel bounds by the design-time size. For example, xMin 40 with a design
        /// width of 400 becomes 0.1.
        /// </summary>
        private static Tuple<Tuple<float, float>, Tuple<float, float>> calcMinMaxNormalizedJaw(int[] teethInfo)
        {
            var minmax = calcMinMaxJaw(teethInfo);
            Tuple<float, float> normalizedxminmax = Tuple.Create(
                ((float) minmax.Item1.Item1)/Specification.DesignTimeSize().Width,
                ((float) minmax.Item1.Item2)/Specification.DesignTimeSize().Width);
            Tuple<float, float> normalizedyminmax = Tuple.Create(
                ((float) minmax.Item2.Item1)/Specification.DesignTimeSize().Height,
                ((float) minmax.Item2.Item2)/Specification.DesignTimeSize().Height);
            return Tuple.Create(normalizedxminmax, normalizedyminmax);
        }

        /// <summary>
        /// Applies the same division to each tooth and keeps specification order, so index i
        /// matches button i.
        /// </summary>
        private static List<Tuple<float, float>> calculateNormalizedToothPositions(int[] info)
        {
            List<Tuple<float, float>> newlist = new List<Tuple<float, float>>();
            for (var index = 0; index < 16; index++)
            {
                float normalizedXPosition = ((float) info[index*3 + 1])/Specification.DesignTimeSize().Width;
                float normalizedYPosition = ((float) info[index*3 + 2])/Specification.DesignTimeSize().Height;
                newlist.Add(Tuple.Create(normalizedXPosition, normalizedYPosition));
            }
            return newlist;
        }

        /// <summary>
        /// Upper teeth pass indices 0 to 15 to the notation and lower teeth pass 16 to 31; the
        /// lower tooth at index 3, for example, passes 19. The number returned becomes the button
        /// text.
        /// </summary>
        private static void SetTeethLabels(int[] teethInfo, List<ToothButtonLinked> buttonsList, bool upper)
        {
            for (int index = 0; index < 16; index++)
            {
                int isoNumber = teethInfo[index * 3 + 0];
                var notatio = Tools.Settings.DentalNotation;

                var b = buttonsList[index];
                int firstindex = upper ? 0 : 16;
                var isotoothnum = firstindex + index;
                int tothnum = (notatio.ToToothNumber(isotoothnum));
                string text = tothnum.ToString();
                b.Text = text;
            }
        }
        /// <summary>
        /// Re-runs each button's size and position calculation against its parent's current client
        /// area.
        /// </summary>
        private static void UpdateAllTeethRelativeLocations(List<ToothButtonLinked> teeth)
        {
            for (var toothindex = 0; toothindex < teeth.Count; toothindex++)
            {
                teeth[toothindex].UpdateParentRelativeLocation();
            }
        }

        /// <summary>
        /// X stays at its design value, while Y is remapped through doubleStretchYInterval using
        /// the jaw's normalized y bounds. The loop stops at the shorter of the two lists.
        /// </summary>
        private static void StrechToothLocations(List<ToothButtonLinked> teeth,
            IList<Tuple<float, float>> normalizedLocations, Tuple<Tuple<float, float>, Tuple<float, float>> designInterval)
        {
            for (int index = 0; index < teeth.Count && index < normalizedLocations.Count; index++)
            {
                float normalizedX = normalizedLocations[index].Item1;
                float normalizedY = normalizedLocations[index].Item2;
                normalizedY = doubleStretchYInterval(normalizedY, designInterval.Item2);
                PointF newLocation = new PointF(normalizedX, normalizedY);
                teeth[index].SetToothbow(newLocation, Specification.DesignTimeSize());
            }
            UpdateAllTeethRelativeLocations(teeth);
        }

        /// <summary>
        /// Subtracts the interval's first value (the minimum y) and doubles the result. With yMin
        /// 0.55 and y 0.70, the tooth moves to 0.30.
        /// </summary>
        private static float doubleStretchYInterval(float ynormalized, Tuple<float,float>yinterval)
        {
            float distanceFromYintervalMiddle = ynormalized - yinterval.Item1;
            return distanceFromYintervalMiddle*2;
        }
    }
}
