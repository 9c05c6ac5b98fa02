using System;
using System.Linq;
using RaltaTor;
using Tools;

namespace AxesModul
{
	/// <summary>
	/// Kinematic model of the four rotational axes (carrier, excenter, spin, wedge). Each axis is a
	/// line given by a point and a direction, taken from the scanner trafos of the device
	/// (DeviceInfo.AxesTrafos: translation = point on the axis, third column = axis direction) or,
	/// without them, from GlobalMembers' axis points and directions. The fine matrix keeps its points
	/// in millimetres, as the axis calibration measures them; the model, as the PCMs, in micrometres.
	/// Rotation returns the row-major 4x4 trafo that takes points measured at an axes position (and
	/// elevator height) into the common frame of the zero position.
	/// </summary>
	public class AxesFuncs
	{
		public static bool bCorrectRotation;

		/// <summary>Axes position used to calibrate the carrier, spin and wedge axes one by one: the device's calibration angles.</summary>
		public static AxesPosition StdCalMotorAngle
		{
			get
			{
				var device = SO.ScannerInfo.DeviceInfo.Current;
				return new AxesPosition(device.getCalibrationAngleCarrier(), device.getCalibrationAngleExcenter(), device.getCalibrationAngleSpin(), device.getCalibrationAngleWedge());
			}
		}

		private static double[][] s_axisPoints;
		private static double[][] s_axisDirections;

		public void RecreateAxesModelOnNextUse()
		{
			s_axisPoints = null;
			s_axisDirections = null;
		}

		public void EnsureAxesModelExists()
		{
			EnsureModel();
		}

		private static void EnsureModel()
		{
			if (s_axisPoints != null)
				return;
			var points = new double[4][];
			var directions = new double[4][];
			var trafos = SO.ScannerInfo.DeviceInfo.Current?.AxesTrafos;
			RangeData[] defaultPoints = { GlobalMembers.pointAxisCa, GlobalMembers.pointAxisEx, GlobalMembers.pointAxis1, GlobalMembers.pointAxis2 };
			RangeData[] defaultDirections = { GlobalMembers.dirAxisCa, GlobalMembers.dirAxisEx, GlobalMembers.dirAxis1, GlobalMembers.dirAxis2 };
			for (int i = 0; i < 4; i++)
			{
				if (trafos != null && trafos[i] != null)
				{
					var t = new SimpleTrafo(trafos[i]);
					points[i] = new[] { 1000 * t[3], 1000 * t[7], 1000 * t[11] };
					directions[i] = new[] { t[2], t[6], t[10] };
				}
				else
				{
					points[i] = new[] { defaultPoints[i].mX, defaultPoints[i].mY, defaultPoints[i].mZ };
					directions[i] = new[] { defaultDirections[i].mX, defaultDirections[i].mY, defaultDirections[i].mZ };
				}
				double length = Math.Sqrt(directions[i].Sum(d => d * d));
				directions[i] = length == 0.0 ? new[] { 0.0, 0.0, 1.0 } : directions[i].Select(d => d / length).ToArray();
			}
			s_axisDirections = directions;
			s_axisPoints = points;
		}

		private static SimpleTrafo AxisRotation(int axis, double angleInDeg)
		{
			var p = s_axisPoints[axis];
			var d = s_axisDirections[axis];
			var rotation = new SimpleTrafo((float)d[0], (float)d[1], (float)d[2], (float)angleInDeg);
			return SimpleTrafo.FromTranslation(p[0], p[1], p[2]) * rotation * SimpleTrafo.FromTranslation(-p[0], -p[1], -p[2]);
		}

		public float[] Rotation(AxesPosition position, float? elevatorInMM)
		{
			return Rotation(position.Axis, elevatorInMM);
		}

		/// <param name="position">carrier, excenter, spin, wedge in degrees</param>
		public float[] Rotation(double[] position, float? elevatorInMM)
		{
			EnsureModel();
			// The wedge carries the model and sits on the spin, which sits on the excenter and the
			// carrier: undo the outer axes last.
			var toZero = SimpleTrafo.getIdentityTransformationMatrix();
			for (int axis = 3; axis >= 0; axis--)
				toZero = AxisRotation(axis, -position[axis]) * toZero;
			if (elevatorInMM != null)
				toZero = toZero * SimpleTrafo.FromTranslation(0.0, 0.0, 1000.0 * elevatorInMM.Value);
			return toZero.ToFloatArray();
		}

		public static void GetSpinAxis(out double px, out double py, out double pz, out double dx, out double dy, out double dz)
		{
			EnsureModel();
			px = s_axisPoints[2][0]; py = s_axisPoints[2][1]; pz = s_axisPoints[2][2];
			dx = s_axisDirections[2][0]; dy = s_axisDirections[2][1]; dz = s_axisDirections[2][2];
		}

		public static void GetWedgeAxis(out double px, out double py, out double pz, out double dx, out double dy, out double dz)
		{
			EnsureModel();
			px = s_axisPoints[3][0]; py = s_axisPoints[3][1]; pz = s_axisPoints[3][2];
			dx = s_axisDirections[3][0]; dy = s_axisDirections[3][1]; dz = s_axisDirections[3][2];
		}

		public static void TransformPoint(float[] trafo, ref float x, ref float y, ref float z)
		{
			float tx = trafo[0] * x + trafo[1] * y + trafo[2] * z + trafo[3];
			float ty = trafo[4] * x + trafo[5] * y + trafo[6] * z + trafo[7];
			z = trafo[8] * x + trafo[9] * y + trafo[10] * z + trafo[11];
			x = tx;
			y = ty;
		}

		public static void TransformPoint(double[] trafo, ref double x, ref double y, ref double z)
		{
			double tx = trafo[0] * x + trafo[1] * y + trafo[2] * z + trafo[3];
			double ty = trafo[4] * x + trafo[5] * y + trafo[6] * z + trafo[7];
			z = trafo[8] * x + trafo[9] * y + trafo[10] * z + trafo[11];
			x = tx;
			y = ty;
		}

		/// <summary>The transformations of the four axes as the scanner file keeps them (the identity where it keeps none).</summary>
		public FineMatrix GetCurrentFineMatrix()
		{
			var matrix = new FineMatrix();
			double[][] axes = { matrix.Carrier, matrix.Excenter, matrix.Spin, matrix.Wedge };
			var trafos = SO.ScannerInfo.DeviceInfo.Current.AxesTrafos;
			for (int i = 0; i < 4; i++)
			{
				var t = (trafos != null && trafos[i] != null ? SimpleTrafo.FromString(trafos[i]) : null) ?? SimpleTrafo.getIdentityTransformationMatrix();
				for (int k = 0; k < 16; k++)
					axes[i][k] = t[k];
			}
			return matrix;
		}

		/// <summary>Puts the axes' transformations into the scanner data in memory; the axes model follows on its next use.</summary>
		public void SetFineMatrix(FineMatrix matrix)
		{
			double[][] axes = { matrix.Carrier, matrix.Excenter, matrix.Spin, matrix.Wedge };
			SO.ScannerInfo.DeviceInfo.Current.AxesTrafos = axes.Select(axis => new SimpleTrafo(axis).ToString()).ToArray();
			RecreateAxesModelOnNextUse();
		}

		/// <summary>Puts the axes' transformations back into the scanner file; the axes model follows on its next use.</summary>
		public void SetAndSaveFineMatrix(FineMatrix matrix)
		{
			SetFineMatrix(matrix);
			SO.ScannerInfo.DeviceInfo.Current.saveToFile();
		}

		public static string GetTrafoString(float[] trafo)
		{
			return trafo == null ? string.Empty : new SimpleTrafo(trafo).ToLegibleString();
		}
	}
}
