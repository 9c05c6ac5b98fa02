/*
 * Holds a two-segment arm pose on top of SNullPosition: both segments have length m_SE and start
 * from the origin (m_X0, m_Y0). SetPositionTEH works forward, from the angles to the end point X,
 * Y. SetPositionXYW works backward, from a target point to WH and WT. SetPositionDH picks preset
 * angles from the device's motorized axis count. All angles are in degrees, and WE always comes
 * from the device's fixed excenter angle.
 */
using System;
using System.Windows.Forms;

namespace MotorControl
{
	/// <summary>
	/// Summary description for CurrentPos.
	/// </summary>
	public class CurrentPos : SNullPosition
	{
		public double W;
		public double m_SE;
		public double m_X0;
		public double m_Y0;

		public void SetW(string str)
		{
		    W = Tools.TConvert.ToDouble(str, ",");
		}
		public string GetW()
		{
		    return Tools.TConvert.ToString(W);
		}
		public CurrentPos( double x, double y, double len )
		{
			m_SE = len;
			m_X0 = x;
			m_Y0 = y;
		}

		public void SetPositionTEH(double wt, double we, double wh)
		{
			// The caller's we is replaced here, so only wt and wh from the arguments affect the
			// result.
			we = SO.ScannerInfo.DeviceInfo.Current.getFixedExcenterAngle();
                        
			// End of the first segment: length m_SE at angle wh from the origin.
			double zyX = m_SE * Math.Cos(wh * (Math.PI / 180)) + m_X0;
			double zyY = m_SE * Math.Sin(wh * (Math.PI / 180)) + m_Y0;
					
			// Second segment, also of length m_SE, at angle 180 - we + wh; for example, we = 180
			// and wh = 0 give angle 0, so X = m_X0 + 2 * m_SE.
			X = m_SE * Math.Cos((180 - we + wh) * (Math.PI / 180)) + zyX;
			Y = m_SE * Math.Sin((180 - we + wh) * (Math.PI / 180)) + zyY;
			W = wt;
			WT = wt;
			WE = we;
			WH = wh;
		}

		public void SetPositionHW(double wh, double ww)
		{
			WH = wh;
			WW = ww;
		}

		public void SetPositionDH()
		{

            if (SO.ScannerInfo.DeviceInfo.Current.getNumberOfMotorizedAxes() == 2)
            {
				WE = 0;
				WT = 0;
				WH = 0;
            }
            else if (SO.ScannerInfo.DeviceInfo.Current.getNumberOfMotorizedAxes() == 3)
            {
                WE = SO.ScannerInfo.DeviceInfo.Current.getFixedExcenterAngle();
                WT = 90.0;
                // With WT = 90, WH becomes 2 * WE - 90; for example, WE = 60 gives WH = 30.
                WH = 2 * WE - WT;
            }
            else
            {
                WE = 0;
                WT = 0;
                WH = -90.0;
            }

			Tools.Logger.GetLogger( "Device" ).Debug( "WE:{0};  WH:{1};  WT:{2}", WE, WH, WT  );
		}

		public void SetPositionXYW( double VX, double VY, double VW )
		{
			double tmp;
			double dX, dY, dR;
			dX = VX - m_X0;
			dY = VY - m_Y0;
			dR = Math.Sqrt(Math.Pow(dX, 2.0) + Math.Pow(dY, 2.0));
			WE = SO.ScannerInfo.DeviceInfo.Current.getFixedExcenterAngle();
			// Acos only covers 0..180, so a target below the origin (dY < 0) is mirrored into
			// 180..360 to get the full direction; a target exactly at the origin makes dR zero and
			// the ratio NaN.
			tmp = ((dY < 0) ? (360.0 - gAcos(dX / dR)) : gAcos(dX / dR));
			// The two equal segments form an isosceles triangle, so the first segment sits half of
			// (180 - WE) before the target direction; for example, WE = 120 and a direction of 90
			// give WH = 60.
			WH = tmp - (180.0 - WE) / 2.0;
			WT = VW + WE - WH;
			Tools.Logger.GetLogger( "Device" ).Debug("WH = {0} WE = {1} WT = {2}\n", WH, WE, WT );
        }

		/// <summary>
		/// Degree wrappers around the radian Math functions.
		/// </summary>
		private static double gAcos(double w)
		{
			return Math.Acos(w) * (180.0 / Math.PI);
		}
		private static double gAtan(double w)
		{
			return Math.Atan(w) * (180.0 / Math.PI);
		}
		private static double gAsin(double w)
		{
			return Math.Asin(w) * (180.0 / Math.PI);
		}
	}
}
