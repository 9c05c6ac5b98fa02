/*
 * Base point X, Y with string conversions for configuration attributes.
 */
using System;

namespace MotorControl
{
    public class SPoint
    {
        public double X;
        public double Y;

		public void SetX(string str)
		{
			X = Tools.TConvert.ToDouble(str, ",");
		}

		public void SetY(string str)
		{
			Y = Tools.TConvert.ToDouble(str, ",");
		}



		public string GetX()
		{
			return Tools.TConvert.ToString(X);
		}

		public string GetY()
		{
			return Tools.TConvert.ToString(Y);
		}

		/// <summary>
		/// Always two decimals with a comma; for example, 3.14159 gives "3,14" when the culture's
		/// decimal separator is a dot or a comma.
		/// </summary>
		public string GetX_2KS()
		{
			return X.ToString("0.00").Replace(".", ",");
		}

		public string GetY_2KS()
		{
			return Y.ToString("0.00").Replace(".", ",");
		}


	}
}
