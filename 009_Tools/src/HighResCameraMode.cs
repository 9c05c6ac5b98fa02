/*
 * CameraBinning mode with both binning factors set to 1, reporting type "HighResolution", index 0
 * and a localized description.
 */
using System;

namespace Tools
{
    public class HighResCameraMode : CameraBinning
    {
        public HighResCameraMode()
        {
            m_vBinning = 1;
            m_hBinning = 1;
        }
        public override string Type
        {
            get { return "HighResolution"; }
        }
        public override string Description
        {
            get { return s_resources.HighResolutionBinningMode; }
        }
        public override uint Index
        {
            get { return 0; }
        }

        /// <summary>
        /// The binning factors are set only in the constructor, so a new instance is an equal copy.
        /// </summary>
        public override CameraBinning Clone()
        {
            return new HighResCameraMode();
        }

        public override int GetHBinning()
        {
            return m_hBinning;
        }

        public override int GetVBinning()
        {
            return m_vBinning;
        }

        private int m_vBinning;
        private int m_hBinning;
    }
}
