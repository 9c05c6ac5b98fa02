/*
 * Stores four doubles, with indexed read access and a text form that lists them in index order.
 */
using System;

namespace AxesModul
{
	public class sMotorAngle
	{
		public double wedge;
		public double spin;
		public double excenter;
		public double carrier;

		public double get_Axis(int i)
		{
			// An index outside 0 to 3 returns 0.0 instead of throwing, so get_Axis(4) gives 0.0.
			if (i < 0 || i > 3)
			{
				return 0.0;
			}

			if (i == 0)
				return carrier;
			if (i == 1)
				return excenter;
			if (i == 2)
				return spin;
			if (i == 3)
				return wedge;

			return 0.0;
		}


		public sMotorAngle()
		{
		}
		/// <summary>
		/// Parameters follow get_Axis order, so c is index 0 and w is index 3.
		/// </summary>
		public sMotorAngle(double c, double e, double s, double w)
		{
			wedge = w;
			spin = s;
			excenter = e;
			carrier = c;
		}

		public override String ToString()
		{
			// Carrier 1 through wedge 4 formats as "MotorAngle: ( 1, 2, 3, 4 )".
			string s = String.Format("MotorAngle: ( {0}, {1}", carrier, excenter);
			return String.Format("{0}, {1}, {2} )", s, spin, wedge);
		}

	}
}
