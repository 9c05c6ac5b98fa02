/*
 * Declares two plain data holders with public fields and no behaviour, FineMatrix and TrafoParams.
 */
namespace AxesModul
{
	public class FineMatrix
	{
		public double[] Carrier;
		public double[] Excenter;
		public double[] Spin;
		public double[] Wedge;

		public FineMatrix()
		{
			// Each array starts zero-filled with 16 entries, so none of the four fields is null
			// after construction.
			Carrier = new double[16];
			Excenter = new double[16];
			Spin = new double[16];
			Wedge = new double[16];
		}
	}


	public class TrafoParams
	{
		public double mAlpha;
		public double mBeta;
		public double mGamma;

		public double mShiftX;
		public double mShiftY;
		public double mShiftZ;
	}
}
