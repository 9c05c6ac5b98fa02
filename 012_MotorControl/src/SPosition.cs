/*
 * Adds the angle WH, which CurrentPos treats as degrees, with the same string conversion as X and
 * Y.
 */
namespace MotorControl
{
    public class SPosition : SPoint
    {
        public double WH;

		public void SetWH(string str)
		{
			WH = Tools.TConvert.ToDouble(str, ",");
		}



		public string GetWH()
		{
			return Tools.TConvert.ToString(WH);
		}


	}
}
