/*
 * Camera field rectangle: the X, Y offset from SPoint plus width W and height H, each converted to
 * and from strings through Tools.TConvert.
 */
namespace MotorControl
{
	/// <summary>
	/// Summary description for SCameraPosition.
	/// </summary>
	public class SCameraPosition : SPoint
	{
		public double W;
		public double H;

		public void SetW(string str)
		{
		    W = Tools.TConvert.ToDouble(str, ",");
		}
		public void SetH(string str)
		{
		  H = Tools.TConvert.ToDouble(str, ",");
		}

		public string GetW()
		{
		    return Tools.TConvert.ToString(W);
		}
		public string GetH()
		{
		    return Tools.TConvert.ToString(H);
		}
	}
}
