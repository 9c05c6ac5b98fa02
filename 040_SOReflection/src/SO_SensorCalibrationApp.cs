/*
 * SO_App named "SensorCalibration"; it has no work directory and uses its argument as the session
 * directory.
 */
namespace SO_Reflection
{
	public class SO_SensorCalibrationApp : SO_App
	{
		public SO_SensorCalibrationApp(BelvoVex.FolderPath appPath) : base(null)
		{
            SessionDirectory = appPath;
		}

		public override string Name
		{
			get { return "SensorCalibration"; }
		}
	}
}
