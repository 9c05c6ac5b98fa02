namespace MotorControl
{
    /// <summary>
    /// Zero position of the stand as read from the Configuration element, including joint angles
    /// and the elevator offset.
    /// </summary>
    public class SNullPosition : SPosition
    {
        public double WT;
        public double WE;
        public double WW;
        public double ElevatorInMM;

		public void SetWT(string str)
		{
			WT = Tools.TConvert.ToDouble(str, ",");
		}

		public void SetWE(string str)
		{
		    WE = Tools.TConvert.ToDouble(str, ",");
		}

		public void SetWW(string str)
		{
		    WW = Tools.TConvert.ToDouble(str, ",");
		}

		public void SetElevatorInMM(string str)
		{
		    ElevatorInMM = Tools.TConvert.ToDouble(str, ",");
		}

		public string GetWT()
		{
			return Tools.TConvert.ToString(WT);
		}

		public string GetWE()
		{
			return Tools.TConvert.ToString(WE);
		}

		public string GetWW()
		{
			return Tools.TConvert.ToString(WW);
		}

		public string GetElevatorInMM()
		{
			return Tools.TConvert.ToString(ElevatorInMM);
		}
	}
}
