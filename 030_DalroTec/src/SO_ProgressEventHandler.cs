/*
 * Declares a progress callback signature and an enumeration of the operations that report
 * progress.
 */
namespace DalroTec;

public delegate void SO_ProgressEventHandler(object sender, ProgressEventArgs e);

public enum eProgress
{
	None     = 0,
	Scan3D   = 1,
	Matching = 2,
	Scan2D   = 3,
	Calibration = 5,
	HoleFilling = 6,
}
