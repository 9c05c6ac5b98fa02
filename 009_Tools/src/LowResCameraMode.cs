/*
 * CameraBinning mode with vertical binning 2 and horizontal binning 1, reporting type
 * "LowResolution", index 1 and a localized description.
 */
using System;

namespace Tools
{
    public class LowResCameraMode : CameraBinning
    {
        public LowResCameraMode()
        {
            // Only the vertical factor differs from HighResCameraMode; the horizontal factor stays
            // at 1.
            m_vBinning = 2;
            m_hBinning = 1;
        }

        public override string Type
        {
            get { return "LowResolution"; }
        }
        public override string Description
        {
            get { return s_resources.LowResolutionBinningMode; }
        }
        public override uint Index
        {
            get { return 1; }
        }

        public override CameraBinning Clone()
        {
            return new LowResCameraMode();
        }

        public override int GetHBinning()
        {
            return m_hBinning;
        }

        public override int GetVBinning()
        {
            return m_vBinning;
        }

        private int m_hBinning;
        private int m_vBinning;
    }
}
