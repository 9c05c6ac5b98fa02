/*
 * Holds six public doubles in two triples, all zero until assigned.
 */
namespace AxesModul
{
	public class _Axis
	{
		public double ax, ay, az;
		public double px, py, pz;
	}
}
