/*
 * Holds a prescan image together with the size of the area it covers, its size in pixels, the 3D
 * point at its centre and an optional per-pixel depth map, and converts between pixel and 3D
 * coordinates. The pixel size in 3D units is the covered size divided by the pixel count, and both
 * conversions measure from the image centre. Every size must be set before converting.
 */
namespace Tools
{
	using System;
	using System.Drawing;
    using RaltaTor;
    using ActivityCommon;

	/// <summary>
	///    Informations about a taken prescan-image.
	/// </summary>
	public class PrescanInfo
	{
		/// <summary>
		///    Image of the prescan.
		/// </summary>
		private Image	myPrescanImage;
        /// <summary>
        /// Covered extent in 3D units, 100000 in each direction until it is set; divided by the
        /// pixel size, it gives the size of one pixel.
        /// </summary>
        private int myCoveredWidth = 100000;
        private int myCoveredHeight = 100000;

        private int myPxWidth;
        private int myPxHeight;

        private Vector3D myCenterPoint = new Vector3D(0, 0, 0);

        public Image getPrescanImage()
        {
            return this.myPrescanImage; 
        }

        public void setPrescanImage(Image newPrescanImage)
        {
            this.myPrescanImage = newPrescanImage;
        }

        public int getCoveredWidth()
        {
            return this.myCoveredWidth;
        }

        public void setCoveredWidth(int newCoveredWidth)
        {
            this.myCoveredWidth= newCoveredWidth;
        }

        public int getCoveredHeight()
        {
            return this.myCoveredHeight;
        }

        public void setCoveredHeight(int newCoveredHeight)
        {
            this.myCoveredHeight= newCoveredHeight;
        }

        public int getPxWidth()
        {
            return this.myPxWidth; 
        }

        public void setPxWidth(int newPxWidth)
        {
            this.myPxWidth = newPxWidth;
        }

        public int getPxHeight()
        {
            return this.myPxHeight; 
        }

        public void setPxHeight(int newPxHeight)
        {
            this.myPxHeight = newPxHeight;
        }
        
        public GenericFloatMap DepthInformation { get; set; }

        public Vector3D getCenterPoint()
        {
            return this.myCenterPoint; 
        }

        public void setCenterPoint(Vector3D newCenterPoint)
        {
            this.myCenterPoint = newCenterPoint;
        }

		public Vector3D Get3DCoordinatesInMicroMeterFromPixelCoordinates( Point point )
		{
	        // Size of one pixel in 3D units. The pixel sizes must be set first, because zero makes
	        // these values infinite or NaN.
	        double resoX = (double)myCoveredWidth  / (double)myPxWidth;
	        double resoY = (double)myCoveredHeight / (double)myPxHeight;

	        // This uses integer division: for a width of 640, pixel 330 gives left = 320 - 330 =
	        // -10, so x = centre.X + 10 * resoX.
	        double left   = myPxWidth  / 2 - point.X;
	        // Y is measured from the bottom row: for a height of 480, pixel row 100 gives bottom
	        // 379 and top 240 - 379 = -139, so y = centre.Y + 139 * resoY.
	        double bottom = myPxHeight - 1 - point.Y;
	        double top    = myPxHeight / 2 - bottom;
	        
	        double x3DCoord = ((Space3D)myCenterPoint).X - left * resoX;
	        double y3DCoord = ((Space3D)myCenterPoint).Y - top  * resoY;

			Vector3D retColor; 
	        if( DepthInformation != null)
	        {
                // Clamps the pixel into the image before indexing the row-major depth map, so a
                // pixel outside the image reads the nearest edge. The 3D x and y above still use
                // the pixel as it was given.
                point.X = Math.Max(0, Math.Min(point.X, myPxWidth - 1));
                point.Y = Math.Max(0, Math.Min(point.Y, myPxHeight - 1));
                int idx = point.Y * myPxWidth + point.X;
                var rColor = DepthInformation.m_mapPtr[idx];
	        	retColor = new Vector3D( (float)x3DCoord, (float)y3DCoord, (float)rColor);
	        }
            else
            {
                // Without a depth map, every pixel gets the depth of the centre point.
                double depth = ((Space3D)myCenterPoint).Z;
                retColor = new Vector3D( (float)x3DCoord, (float)y3DCoord, (float)depth);
            }
	        return retColor;
		}

	    public bool get2DPixelCoordinatesFrom3DCoordinates(float x3DCoord, float y3DCoord, out int x2DCoord, out int y2DCoord)
	    {
            // Adds 0.5 and truncates toward zero, which rounds to nearest only for results that
            // are not negative. Example: width 640, covered 100000 and x 1000 right of the centre
            // give 320 + 6.4 + 0.5 = 326.9, so 326.
            x2DCoord = (int)(myPxWidth / 2.0f + (x3DCoord - ((Space3D)myCenterPoint).X) / myCoveredWidth * myPxWidth + 0.5f);
            y2DCoord = (int)(myPxHeight / 2.0f + (y3DCoord - ((Space3D)myCenterPoint).Y) / myCoveredHeight * myPxHeight + 0.5f);

            // True only when the pixel lies inside the image; the out values are set either way.
            return x2DCoord >= 0 && x2DCoord < myPxWidth && y2DCoord >= 0 && y2DCoord < myPxHeight;
	    }
	}
}
