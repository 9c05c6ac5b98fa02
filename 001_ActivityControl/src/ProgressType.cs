/*
 * Progress kinds; Calibration is pinned to 5, so no member has value 4 and later members run from
 * 6 upwards.
 */
namespace ActivityControl
{
	public enum ProgressType
	{
		None,
		Scan3D,
		Matching,
		Scan2D,
		Calibration = 5,
		HoleFilling,
		Standard,
		CameraScan,
		TurnFan,
		PreLasertest,
		Finished
	}
}
