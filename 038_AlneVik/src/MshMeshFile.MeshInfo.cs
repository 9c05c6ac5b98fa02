/*
 * Scans the raw point records in myByteBuffer once and stores their bounds, mean point and mean
 * normal in myMeshInfo, replacing any earlier cached value.
 */
namespace AlneVik {
	using System;
	using RaltaTor;

	public partial class MshMeshFile {
		/// <summary>
		/// Calculates and caches the bounds and the mean point and mean normal of the points.
		/// </summary>
		public void calculateMeshInfo() {
			MeshInfo info = new MeshInfo();
			int numberOfPoints = this.getNumberOfPoints();
			double sumX = 0, sumY = 0, sumZ = 0, sumNx = 0, sumNy = 0, sumNz = 0;
			for (int i = 0; i < numberOfPoints; ++i) {
				// Each record is ourSizeOfPointAndNormal bytes long. x, y and z are floats at
				// offsets 0, 4 and 8 and the normal follows at 12, 16 and 20, read in the
				// machine's byte order.
				int address = ourAddressOfFirstPoint + ourSizeOfPointAndNormal * i;
				float x = BitConverter.ToSingle(this.myByteBuffer, address);
				float y = BitConverter.ToSingle(this.myByteBuffer, address + 4);
				float z = BitConverter.ToSingle(this.myByteBuffer, address + 8);
				info.myMinimumX = Math.Min(info.myMinimumX, x); info.myMaximumX = Math.Max(info.myMaximumX, x);
				info.myMinimumY = Math.Min(info.myMinimumY, y); info.myMaximumY = Math.Max(info.myMaximumY, y);
				info.myMinimumZ = Math.Min(info.myMinimumZ, z); info.myMaximumZ = Math.Max(info.myMaximumZ, z);
				sumX += x; sumY += y; sumZ += z;
				sumNx += BitConverter.ToSingle(this.myByteBuffer, address + 12);
				sumNy += BitConverter.ToSingle(this.myByteBuffer, address + 16);
				sumNz += BitConverter.ToSingle(this.myByteBuffer, address + 20);
			}
			// Both means are plain averages, so the mean normal is not rescaled to unit length.
			// With no points both stay as the new MeshInfo sets them.
			if (numberOfPoints > 0) {
				info.myMeanPoint = new Point3D((float)(sumX / numberOfPoints), (float)(sumY / numberOfPoints), (float)(sumZ / numberOfPoints));
				info.myMeanNormal = new Point3D((float)(sumNx / numberOfPoints), (float)(sumNy / numberOfPoints), (float)(sumNz / numberOfPoints));
			}
			this.myMeshInfo = info;
		}
	}
}
