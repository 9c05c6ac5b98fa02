/*
 * Defines buttons that draw a tooth from three inputs: an outline that becomes the clickable
 * Region, an overlay image tinted with ForeColor, and an inner image tinted with BackColor. The
 * two tinted images are combined, resized to the button size minus a one-pixel border, and painted
 * with a haloed label. Each button keeps a normalized location and the parent's design-time size,
 * and rescales itself from the parent's current client area whenever it or its parent resizes or
 * its parent changes. ToothButtonLinked adds a fixed aspect ratio and fills colour and label from
 * a dental arch entry.
 */
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using DentInfoModul;
using SO_Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Tools;

namespace FlatGUIFramework
{
    public abstract class ToothButton : FlatButton
    {
        /// <summary>
        /// When true, UpdateShape uses the horizontal scale for both axes, so the tooth keeps its
        /// proportions.
        /// </summary>
        protected bool HasFixedAspectRatio { get; set; }
        /// <summary>
        /// A set of flags read with bitwise tests. UnprocesesdInnerAreaImage,
        /// MultiplicativeRecoloring and NoForeColorOverlay each switch one image step.
        /// </summary>
        protected ToothButtonStyle ButtonStyle { get; set; }

        /// <summary>
        /// Static and writable, so it is shared by all buttons. It is passed to Image2D.SelectColor
        /// when inner images load and to ReplaceOneColor when they are recoloured.
        /// </summary>
        public static Color OurPickUpColorOnInnerAreaImage = Color.Black;

        /// <summary>
        /// Halo colour drawn around the label. It is read once from the ToothButton template and
        /// falls back to white if unset.
        /// </summary>
        private readonly Color TextBackColor;
        
        /// <summary>
        /// Outline in design pixels plus its size. UpdateShape derives the button's width and
        /// height from that size.
        /// </summary>
        private Tuple<GraphicsPath, Size> myBaseShapeOutline;        
        private Image myOverlayImage;
        private Image myInnerAreaImage;
        /// <summary>
        /// Derived images, rebuilt by the Update methods: the inner image tinted by BackColor, the
        /// overlay tinted by ForeColor, their combination, and that combination resized for
        /// painting.
        /// </summary>
        private Image myInnerAreaColoredImage;
        private Image myOverlayColoredImage;
        private Image myCombinedImage;
        private Image myCombinedResizedImage;
        private PointF myInitialNormalizedLocation;

        /// The control this ToothButton currently resides in
        private Control oldParent;
        /// <summary>
        /// Guards UpdateShape against re-entry while it sets Width, Height and Location.
        /// </summary>
        private bool myUpdateIsRunning;
        
        /// The default size of the assiciated control, this denotes the position and size the button will get
        // if the control has size
        /// 'myParentsInitialSize'. Other size will then linearly transform the ToothButton on the associated
        /// control.
        private Size myParentsInitialSize;

        public ToothButton()
        {
            ButtonStyle = ToothButtonStyle.Default;
            Initialize();
            base.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            Color? clr = Customization.GetColor(nameof(ToothButton) + "Template", "TextBackColor");
            this.TextBackColor = clr.HasValue ? clr.Value : Color.White;
        }

        /// <summary>
        /// Stores the location as a fraction of the parent's padded client area, along with the
        /// parent size the design was made for. Layout happens only once the button has a parent
        /// with a non-empty client area and a base shape.
        /// </summary>
        public void SetToothbow(PointF normalizedDesignTimeLocation, Size sizeOfToothbowAtDesignTime)
        {
            myParentsInitialSize = sizeOfToothbowAtDesignTime;
            myInitialNormalizedLocation = normalizedDesignTimeLocation;
            UpdateShape();
            InvalidateeIfHasAllImages();
        }
        
        public void UpdateParentRelativeLocation()
        {
            UpdateShape();
        }
        
        public void SetBackColor(Color innerColorToBe)
        {
            // Using one colour for every state keeps the tooth's colour from changing on hover,
            // press, toggle or disable.
            BackColorNormal = innerColorToBe;
            BackColorMouseOver = innerColorToBe;
            BackColorMouseDown = innerColorToBe;
            BackColorToggled = innerColorToBe;
            BackColorDisabled = innerColorToBe;
            UpdateColors();
            InvalidateeIfHasAllImages();
        }

        /// <summary>
        /// Null leaves the current text. An empty string clears it, which also suppresses the label
        /// in OnPaint.
        /// </summary>
        public void SetText(string textToBe)
        {
            Text = textToBe ?? Text;
            InvalidateeIfHasAllImages();
        }

        private void InvalidateeIfHasAllImages()
        {
            if (HasAllInputImages())
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Repainting and image combination both wait until the outline, overlay and inner images
        /// are all present.
        /// </summary>
        public Boolean HasAllInputImages()
        {
            return myBaseShapeOutline != null && myOverlayImage != null && myInnerAreaImage != null;
        }

        /// <summary>
        /// The region is left unscaled here; UpdateShape rescales it once the parent is known.
        /// </summary>
        public void SetBaseShape(Tuple<GraphicsPath, Size> Shape)
        {
            myBaseShapeOutline = Shape;
            UpdateShapeAndSizeDependantRegion(1.0f, 1.0f); //No scale for default size (may be different than parents)
        }

        /// <summary>
        /// A path whose file does not exist is skipped, and the previous image is kept. Unless the
        /// style asks for the unprocessed image, the loaded inner image goes through
        /// Image2D.SelectColor with the pick-up colour and Transparent. The combined image is
        /// rebuilt once at the end, for both images.
        /// </summary>
        public void SetOverlayAndInnerAreaImage(string OverlayImage, string InnerAreaImage)
        {
            if (File.Exists(OverlayImage))
            {
                myOverlayImage = ImageCache.Instance.LookUpOrLoadBitmap(OverlayImage);
                UpdateForeColorImage();
            }
            if (File.Exists(InnerAreaImage))
            {
                Image originalInnerAreaImage = ImageCache.Instance.LookUpOrLoadBitmap(InnerAreaImage);
                myInnerAreaImage = ((ButtonStyle & ToothButtonStyle.UnprocesesdInnerAreaImage) != 0)
                    ? originalInnerAreaImage
                    : Image2D.SelectColor(originalInnerAreaImage, ToothButton.OurPickUpColorOnInnerAreaImage,
                        Color.Transparent);
                UpdateInnerAreaBaseImage();
            }
            UpdateCombinedImage();
        }

        /// <summary>
        /// Works like the overlay half of SetOverlayAndInnerAreaImage, except that nothing is
        /// rebuilt when the file is missing.
        /// </summary>
        public void SetOverlayImage(string OverlayImage)
        {
            if (File.Exists(OverlayImage))
            {
                myOverlayImage = (ImageCache.Instance.LookUpOrLoadBitmap(OverlayImage));
                UpdateForeColorImage();
                UpdateCombinedImage();
            }
        }

        public void SetInnerAreaImage(string InnerAreaImage)
        {
            if (File.Exists(InnerAreaImage))
            {
                var originalInnerAreaImage = ImageCache.Instance.LookUpOrLoadBitmap(InnerAreaImage);
                myInnerAreaImage = ((ButtonStyle & ToothButtonStyle.UnprocesesdInnerAreaImage) != 0)
                    ? originalInnerAreaImage
                    : Image2D.SelectColor(originalInnerAreaImage, ToothButton.OurPickUpColorOnInnerAreaImage,
                        Color.Transparent);
                UpdateInnerAreaBaseImage();
                UpdateCombinedImage();
            }
        }
        /// <summary>
        /// BackColor tints the inner image, so both the tinted inner image and the combination are
        /// rebuilt.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            UpdateInnerAreaBaseImage();
            UpdateCombinedImage();
        }

        /// We need to resync the background or color multiplied inner area image 
        protected override void OnForeColorChanged(EventArgs e)
        {
            UpdateForeColorImage();
            UpdateCombinedImage();
        }
                
        public ToothInfo ToothInformation  {get; set;}
        
        /// <summary>
        /// Whatever value is assigned, the anchor becomes Top|Left, so anchoring cannot move or
        /// stretch the button; UpdateShape positions it instead.
        /// </summary>
        public override AnchorStyles Anchor
        {
            set { base.Anchor = AnchorStyles.Top | AnchorStyles.Left; }
        }

        /// <summary>
        /// Left empty because OnPaint fills the clip area with the parent's BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {

        }
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Color parentBackColor = (this.Parent != null) ?  this.Parent.BackColor : Color.White;
            var brush = new SolidBrush(parentBackColor);
            pevent.Graphics.FillRectangle(brush, pevent.ClipRectangle);
            
            // A clone is painted so the glow can alter it without touching the cached resized
            // image. The images created here are disposed after drawing.
            Image mixedDisplayImage = myCombinedResizedImage != null ? (Image)myCombinedResizedImage.Clone() : null;
            Image clonedDisplayImage = mixedDisplayImage;
            if (IsMouseOver && mixedDisplayImage != null)
            {
                if ((Behavior & Behavior.GlowOnMouseOver) != 0)
                {
                    // The glow adds a fixed colour through Image2D.AddColor, and only while the
                    // mouse is over the button and the Behavior flags request it.
                    mixedDisplayImage = Image2D.AddColor(mixedDisplayImage, Color.FromArgb(255, 25,25,25));            
                }
            }
            if (mixedDisplayImage != null)
            {
                // Drawn at (1,1) because the resized image is Width-2 by Height-2, which leaves a
                // one-pixel margin.
                pevent.Graphics.DrawImage(mixedDisplayImage, new Point(1, 1));
            }
            // If AddColor returned a new image, the clone is a separate object and is disposed
            // here. Otherwise it is the same object and is disposed only once, below.
            if (clonedDisplayImage != null && !ReferenceEquals(clonedDisplayImage, mixedDisplayImage))
            {
                clonedDisplayImage.Dispose();
            }
            if (mixedDisplayImage != null)
            {
                mixedDisplayImage.Dispose();
            }

            // Requires ToothInformation to be non-null. Flags append suffixes in the fixed order
            // *, +, °, x, so a tooth with Situ and Gingiva set shows, for example, '14*°'.
            if (Text != String.Empty)
            {
                var drawString = Text;
                const string sitUSuffix = "*";
                const string tryInSuffix = "+";
                const string aestheticPlateSuffix = "x";
                const string gingivaSuffix = "°";


                if (ToothInformation.Situ)
                {
                    drawString = String.Format("{0}{1}", drawString, sitUSuffix);
                }
                if (ToothInformation.Waxup)
                {
                    drawString = String.Format("{0}{1}", drawString, tryInSuffix);
                }
                if (ToothInformation.Gingiva)
                {
                    drawString = String.Format("{0}{1}", drawString, gingivaSuffix);
                }
                if (ToothInformation.AestheticPlate)
                {
                    drawString = String.Format("{0}{1}", drawString, aestheticPlateSuffix);
                }


                pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // The label font is two units smaller than the button font. The label is centred:
                // for a width of 40 and text 12 wide, sx = 20 - 6 = 14.
                var useFont = new Font(Font.FontFamily, Font.Size - 2.0f);
                var dims = pevent.Graphics.MeasureString(drawString, useFont);
                var sx = Width / 2f - dims.Width / 2;
                var syworks = Height / 2f - dims.Height / 2;
                // Eight copies offset by one pixel in every direction form a TextBackColor halo,
                // and the TextColor copy drawn last sits on top.
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx - 1, syworks));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx - 1, syworks - 1));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx, syworks - 1));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx + 1, syworks - 1));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx + 1, syworks));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx + 1, syworks + 1));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx, syworks + 1));
                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(TextBackColor), new PointF(sx - 1, syworks + 1));

                pevent.Graphics.DrawString(drawString, useFont, new SolidBrush(base.TextColor), new PointF(sx, syworks));
            }
        }

        /// <summary>
        /// With MultiplicativeRecoloring the inner image is multiplied by BackColor; otherwise
        /// Image2D.ReplaceOneColor is called with the pick-up colour and BackColor. Without an
        /// inner image, the tinted copy is cleared.
        /// </summary>
        private void UpdateInnerAreaBaseImage()
        {
            if (myInnerAreaImage != null)
            {
                myInnerAreaColoredImage = (ButtonStyle & ToothButtonStyle.MultiplicativeRecoloring) != 0
                    ? Image2D.ColorMultiply(myInnerAreaImage, BackColor)
                    : Image2D.ReplaceOneColor(myInnerAreaImage, ToothButton.OurPickUpColorOnInnerAreaImage, 0x000000, false, BackColor, false);
            }
            else 
            {
                myInnerAreaColoredImage = null;
            }
        }
        /// <summary>
        /// Recolours the overlay through Image2D.ReplaceAllColorsButTransparent with ForeColor, or
        /// clears the tinted copy when there is no overlay.
        /// </summary>
        private void UpdateForeColorImage()
        {
            if (myOverlayImage != null)
            {
                myOverlayColoredImage = Image2D.ReplaceAllColorsButTransparent(myOverlayImage, ForeColor);
            }
            else
            {
                myOverlayColoredImage = null;
            }
        }

        /// <summary>
        /// Does nothing until all inputs exist. Missing tinted images are rebuilt first. The
        /// overlay is then drawn over a clone of the tinted inner image, unless NoForeColorOverlay
        /// is set, and the result is resized.
        /// </summary>
        private void UpdateCombinedImage()
        {
            if (!HasAllInputImages())
            {
                return;
            }
            myCombinedImage = null;
            if (myOverlayColoredImage == null)
            {
                UpdateForeColorImage();
            }
            if (myInnerAreaColoredImage == null)
            {
                UpdateInnerAreaBaseImage();
            }
            
            if (myOverlayColoredImage != null && myInnerAreaColoredImage != null)
            {
                myCombinedImage = (Image) myInnerAreaColoredImage.Clone();
                if ((ButtonStyle & ToothButtonStyle.NoForeColorOverlay) == 0)
                {
                    Graphics gr = Graphics.FromImage(myCombinedImage);                
                    gr.DrawImage(myOverlayColoredImage, new Point(0, 0));                
                }
            }

            UpdateSizeDependantCombinedImage();
            
            InvalidateeIfHasAllImages();
        }

        private void UpdateSizeDependantCombinedImage()
        {
            if (myCombinedImage == null)
            {
                myCombinedResizedImage = null;
                InvalidateeIfHasAllImages();
                return;
            }
            // Uses the current Width and Height, so UpdateShape must set them before calling this.
            // The result is two pixels smaller in each direction to match the (1,1) draw offset in
            // OnPaint.
            myCombinedResizedImage = Image2D.ResizeImage(myCombinedImage, new Size(Width - 2, Height - 2), false, InterpolationMode.HighQualityBilinear);            
            InvalidateeIfHasAllImages();
        }

        /// <summary>
        /// Region comes from the design outline scaled by the same factors as the button size, so
        /// clicks land only on the tooth shape.
        /// </summary>
        private void UpdateShapeAndSizeDependantRegion(float scaleX, float scaleY)
        {
            //We do not need to copy the path, as a transformed region creates a new graphic path when asking for the path
            if (myBaseShapeOutline != null)
            {
                Matrix myMatrix = new Matrix();
                myMatrix.Scale(scaleX, scaleY);                    
                System.Drawing.Region transformedRegion = new Region(myBaseShapeOutline.Item1);
                transformedRegion.Transform(myMatrix);
                Region = transformedRegion;
            }
            else
            {
                Region = null; //No shape == no clickable region!
            }    
            
            InvalidateeIfHasAllImages();
        }

        /// Called when the parent is changed (dialog initialization) or size has changed.
        private void UpdateShape()
        {
            // UpdateShape skips its work when there is no parent, when the parent has zero width
            // or height, when a call is already running, or when no outline is set.
            if (Parent == null)
            {
                return;
            }
            if (Parent.ClientRectangle.Width == 0 || Parent.ClientRectangle.Height == 0)
            {
                return;
            }
            if (myUpdateIsRunning) 
            {
                return;
            }
            if (myBaseShapeOutline == null)
            {
                return;
            }
            myUpdateIsRunning = true; // Calling into methods that set parent properties produces a recursive call 
            
            // Scale is the padded client area divided by the design-time size. Design 400x300 in
            // an 800x450 area gives scaleX 2 and scaleY 1.5; with a fixed aspect ratio both become
            // 2, so a 30x40 outline becomes 60x80.
            double containerWidth = Parent.ClientRectangle.Width - Parent.Padding.Left - Parent.Padding.Right;
            double containerHeight = Parent.ClientRectangle.Height - Parent.Padding.Bottom - Parent.Padding.Top;

            double scaleX = containerWidth / myParentsInitialSize.Width;
            double scaleY = containerHeight / myParentsInitialSize.Height;
            
            if (HasFixedAspectRatio)
            {                
                scaleY = scaleX;
            }
            double newWidth = myBaseShapeOutline.Item2.Width * scaleX;
            double newHeight = myBaseShapeOutline.Item2.Height * scaleY;            

            // Size is rounded to the nearest pixel. Setting it raises Resize, whose handler
            // returns at once because myUpdateIsRunning is set.
            Width = (int)(newWidth + 0.5);
            Height = (int) (newHeight + 0.5);
            UpdateSizeDependantCombinedImage();
            UpdateShapeAndSizeDependantRegion((float)scaleX, (float)scaleY);

            // Location is truncated, not rounded: 0.25 of an 800-pixel width with left padding 5
            // gives x 205.
            int newLocationX = (int) (myInitialNormalizedLocation.X * containerWidth) + Parent.Padding.Left;
            int newLocationY = (int) (myInitialNormalizedLocation.Y * containerHeight) + Parent.Padding.Top;
            
            Location = new Point(newLocationX, newLocationY);            

            myUpdateIsRunning = false;

            InvalidateeIfHasAllImages();
        }
        
        private void _SizeChanged(object sender, EventArgs e)
        {
            UpdateShape();
        }

        /// <summary>
        /// Moves the Resize subscription from the previous parent to the new one, so parent resizes
        /// re-run UpdateShape. oldParent remembers which parent to unhook.
        /// </summary>
        private void _ParentChanged(object sender, EventArgs e)
        {
            UpdateShape();
            if (oldParent != null)
            {
                oldParent.Resize -= _SizeChanged;
            }
            oldParent = Parent;

            if (Parent != null)
            {
                Parent.Resize += _SizeChanged;
            }
        }



        /// <summary>
        /// Hooks the button's own Resize and ParentChanged to UpdateShape. ToothInformation starts
        /// as a new ToothInfo so OnPaint can read its flags.
        /// </summary>
        private void Initialize()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
                        
            Anchor = AnchorStyles.Top | AnchorStyles.Left;

            myUpdateIsRunning = false;
            HasFixedAspectRatio = false;
            myBaseShapeOutline = null;
            myOverlayImage = null;                                
            myOverlayColoredImage = null;
            myInnerAreaImage = null;
            Resize += _SizeChanged;
            ParentChanged += _ParentChanged;
            ToothInformation = new ToothInfo();


            oldParent = null;
        }
    }

    internal class ToothButtonLinked : ToothButton
    {
        readonly int m_toothToRepresentIndex;

        /// <summary>
        /// Turns on the fixed aspect ratio for every linked button.
        /// </summary>
        public ToothButtonLinked(int ToothToRepresentIndex)
        {
            m_toothToRepresentIndex = ToothToRepresentIndex;
            HasFixedAspectRatio = true;
        }

        /// <summary>
        /// With a null arch, the button gets the fallback colour and empty text, which clears the
        /// label the panel set. Otherwise the text is the tooth's medical name. Colour is set
        /// before text, and each triggers a repaint once all images are present.
        /// </summary>
        public void SetDentDefineControlToBeHookedOn(DentalArch dentalArch)
        {
            var background = "";
            var buttonColor = ToothColorProvider.FallBackColor;
            if (dentalArch != null)
            {
                // here m_toothToRepresentIndex is actually the index in the tooth bow – not an official tooth id
                // so we have to convert this
                SingleTooth toothInfo = dentalArch.GetSingleTooth(m_toothToRepresentIndex);
                background = toothInfo.GetMedicalName();
                // Plain teeth keep the fallback colour unless marked as a missing tooth. Every other
                // type takes its colour from the scan layer, reconstruction type and tooth type.
                if (toothInfo.Type != eMType.emt_TOOTH || toothInfo.ReconstructionType == ReconstructionType.MissingTooth)
                {
                    buttonColor = ToothColorProvider.GetToothColor(toothInfo.ScanLayer, toothInfo.ReconstructionType, toothInfo.Type);
                }
            }            
            SetBackColor(buttonColor);
            SetText(background);
        }
    }
}
