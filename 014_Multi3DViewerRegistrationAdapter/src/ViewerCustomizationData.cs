/*
 * Immutable bundle of viewer settings: four corner colors, a draw mode, brightness and shining,
 * three flags, a scan skip value and a confidence filter. The constructor sets every field once
 * and the getters only read them, so changing a setting means building a new instance. No value is
 * checked or clamped here. Triple3DViewerControl passes the values to its viewers and narrows the
 * draw mode and scan skip value to short.
 */
namespace Multi3DViewerRegistrationAdapter
{
    public sealed class ViewerCustomizationData
    {
        /// <summary>
        /// Colors are plain ints handed unchanged to the viewers' SetBackgroundColorsFourCorners.
        /// </summary>
        private readonly int m_topLeftPagodaColor;
        private readonly int m_topRightPagodaColor;
        private readonly int m_bottomLeftPagodaColor;
        private readonly int m_bottomRightPagodaColor;
        private readonly int m_drawMode;
        private readonly float m_brightness;
        private readonly float m_shining;
        private readonly bool m_igdRotation;
        private readonly bool m_flipMouseButtons;
        private readonly bool m_moveReduced;
        private readonly int m_scanSkipVal;
        private readonly float m_confidenceFilter;

        /// <summary>
        /// Parameters are positional and many share a type: six ints, three floats and three bools.
        /// Swapping two of the same type compiles without warning.
        /// </summary>
        public ViewerCustomizationData(int topLeftPagodaColor, int topRightPagodaColor, int bottomLeftPagodaColor,
                                       int bottomRightPagodaColor, int drawMode, float brightness, float shining,
                                       bool igdRotation, bool flipMouseButtions, bool moveReduced, int scanSkipValue,
                                       float confidenceFilter)
        {
            m_topLeftPagodaColor = topLeftPagodaColor;
            m_topRightPagodaColor = topRightPagodaColor;
            m_bottomLeftPagodaColor = bottomLeftPagodaColor;
            m_bottomRightPagodaColor = bottomRightPagodaColor;
            m_drawMode = drawMode;
            m_brightness = brightness;
            m_shining = shining;
            m_igdRotation = igdRotation;
            // Named arguments must use the parameter name flipMouseButtions as written.
            m_flipMouseButtons = flipMouseButtions;
            m_moveReduced = moveReduced;
            m_scanSkipVal = scanSkipValue;
            m_confidenceFilter = confidenceFilter;
        }

        public int getTopLeftColor()
        {
            return m_topLeftPagodaColor;
        }

        public int getTopRightColor()
        {
            return m_topRightPagodaColor;
        }

        public int getBottomLeftColor()
        {
            return m_bottomLeftPagodaColor;
        }

        public int getBottomRightColor()
        {
            return m_bottomRightPagodaColor;
        }

        /// <summary>
        /// Returned as int, but the consumer casts it to short, so only values in short range reach
        /// the viewer intact.
        /// </summary>
        public int getDrawMode()
        {
            return m_drawMode;
        }

        public float getBrightness()
        {
            return m_brightness;
        }

        public float getShining()
        {
            return m_shining;
        }

        /// <summary>
        /// The consumer turns this flag into 1 or 0 for the viewer.
        /// </summary>
        public bool getIgdRotation()
        {
            return m_igdRotation;
        }

        public bool getFlipMouseButtons()
        {
            return m_flipMouseButtons;
        }
        
        public bool getMoveReduced()
        {
            return m_moveReduced;
        }

        public int getScanSkipValue()
        {
            return m_scanSkipVal;
        }

        public float getConfidenceFilter()
        {
            return m_confidenceFilter;
        }
    }
}
