/*
 * Groups three public doubles, mX, mY and mZ, each zero until assigned.
 */
namespace AxesModul
{
	public class RangeData
	{
		public double mX;
		public double mY;
		public double mZ;
	}


}
