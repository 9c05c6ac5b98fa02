namespace AlneVik {
	using BelvoVex;
	using System;
	using System.IO;
	using System.Text;
	using RaltaTor;

	/// <summary>
	/// This class represents a mesh-file with an .msh extension.
	/// </summary>
	public partial class MshMeshFile {
		/// <summary>
		/// Byte offsets of the .msh header: the point count is the int at offset 0, and the
		/// triangle count is the int that follows it.
		/// </summary>
		public static int ourAddressOfNumberOfPoints
			= 0;
		public static int ourAddressOfNumberOfTriangles
			= sizeof(int);
		/// <summary>
		/// Point records start right after the two header ints, at offset 8.
		/// </summary>
		public static int ourAddressOfFirstPoint
			= 2 * sizeof(int);

		/// <summary>
		/// Each point record is 24 bytes: x, y and z at +0, +4 and +8, then the normal's x, y and z
		/// at +12, +16 and +20.
		/// </summary>
		public static int ourSizeOfPointAndNormal
			= 6 * sizeof(float);

		/// <summary>
		/// Each triangle record is 24 bytes: the normal as three floats at +0..+8, then three int
		/// point indices at +12, +16 and +20. Triangle records begin right after the last point
		/// record.
		/// </summary>
		public static int ourSizeOfTriangleAndNormal
			= 3 * sizeof(float) + 3 * sizeof(int);

		/// <summary>
		/// Holds a whole .msh file in memory. Every accessor reads or writes the byte buffer in
		/// place, using the layout constants above, and no index is range-checked here.
		/// </summary>
		private FilePath myFilePath; //!< The path to the file on disk
		private byte[] myByteBuffer; //!< The buffered content of the file
		private MeshInfo myMeshInfo; //!< Currently generated mesh-info
	
		/// <summary>Initializes a new instance of the <see cref="MshMeshFile"/> class.</summary>
		/// <param name="pathToFile">The path to the file.</param>
		public MshMeshFile(FilePath pathToFile) {
			this.myMeshInfo = null;
			this.myFilePath = pathToFile;
			// The whole file is buffered at once, and later edits change only this buffer until
			// save writes it out.
			this.myByteBuffer = File.ReadAllBytes(pathToFile.Path);
			// Keeps this instance reachable until the constructor has finished.
			GC.KeepAlive(this);
		}

		/// <summary>Saves the specified path to file.</summary>
		/// <param name="pathToFile">The path to file.</param>
		public void save(FilePath pathToFile) {
			// Writes the buffer exactly as it stands, including any scale or transform already
			// applied. Later calls to getFilePath return the new path.
			File.WriteAllBytes(pathToFile.Path, this.myByteBuffer);
			this.myFilePath = pathToFile;
		}

		/// <summary>Scales the specified scaling factor.</summary>
		/// <param name="scalingFactor">The scaling factor.</param>
		/// <param name="referencePoint">The reference point.</param>
		public void scale(float scalingFactor, Point3D referencePoint) {
			// Scales only point positions about a centre, as (p - c) * s + c per axis. Normals are
			// left untouched. For example, with s = 2 and c = (1, 0, 0), the point (3, 0, 0)
			// becomes (5, 0, 0).
			float curCenterX;
			float curCenterY;
			float curCenterZ;
			// A null reference point means the mesh's own mean point is used as the centre.
			if (referencePoint != null) {
				curCenterX = referencePoint.X;
				curCenterY = referencePoint.Y;
				curCenterZ = referencePoint.Z;

			} else {
				// The mean point is taken from the mesh info built by calculateMeshInfo before any
				// point is moved, so the centre stays fixed for the whole loop.
				this.calculateMeshInfo();
				curCenterX = this.myMeshInfo.myMeanPoint.X;
				curCenterY = this.myMeshInfo.myMeanPoint.Y;
				curCenterZ = this.myMeshInfo.myMeanPoint.Z;
			}
			// The point count is read from the header on each pass. It stays constant because only
			// coordinates are rewritten.
			for (int i = 0; i < this.getNumberOfPoints(); ++i) {
				int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * i;
				int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
				float curPointX = (BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 0)) - curCenterX;
				float curPointY = (BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 4)) - curCenterY;
				int addressOfZofCurPoint = addressOfXOfCurPoint + 8;

				// Z is read, centred, scaled and shifted back in one expression. X and Y are
				// scaled in the BlockCopy calls below, using the same formula.
				float curPointZ = ((BitConverter.ToSingle(this.myByteBuffer, addressOfZofCurPoint)) - curCenterZ) * scalingFactor + curCenterZ;

				Buffer.BlockCopy(BitConverter.GetBytes(((float)curPointX * scalingFactor) + curCenterX), 0, this.myByteBuffer, addressOfXOfCurPoint + 0, 4);
				Buffer.BlockCopy(BitConverter.GetBytes(((float)curPointY * scalingFactor) + curCenterY), 0, this.myByteBuffer, addressOfXOfCurPoint + 4, 4);
				Buffer.BlockCopy(BitConverter.GetBytes(curPointZ), 0, this.myByteBuffer, addressOfZofCurPoint, 4);
			}
			// Cached mesh info no longer matches the scaled points, so it is dropped here.
			this.myMeshInfo = null;
			GC.KeepAlive(this);
		}

		/// <summary>Applies a transformation to the mesh.</summary>
		/// <param name="transformation">The transformation.</param>
		public void transform(SimpleTrafo transformation) {
			// The transformation is used as a row-major 3x4 float array. Elements 0-2, 4-6 and
			// 8-10 form the linear part, and elements 3, 7 and 11 are the translation.
			float[] as1 = transformation.getAsFloatArray();
			for (int i = 0; i < this.getNumberOfPoints(); ++i) {
				int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * i;
				int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
				float origX = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint);
				float origY = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 4);
				float origZ = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 8);
				float transformedY = (float)(as1[5] * origY + as1[4] * origX + as1[6] * origZ);
				float transformedZ = (float)(as1[9] * origY + as1[8] * origX + as1[10] * origZ);
				// Each translation element is divided by 1000 before it is added. For example,
				// as1[3] = 500 moves x by 0.5. Keep this scale factor consistent for all three
				// axes.
				float transformedX = (float)((as1[1] * origY + as1[0] * origX + as1[2] * origZ + as1[3] / 1000.0));
				transformedY = (float)(as1[7] / 1000.0 + transformedY);
				transformedZ = (float)(as1[11] / 1000.0 + transformedZ);
				// All three coordinates are computed from the original values before any is
				// written, so an updated x never feeds into y or z.
				Buffer.BlockCopy(BitConverter.GetBytes(transformedX), 0, this.myByteBuffer, addressOfXOfCurPoint + 0, 4);
				Buffer.BlockCopy(BitConverter.GetBytes(transformedY), 0, this.myByteBuffer, addressOfXOfCurPoint + 4, 4);
				Buffer.BlockCopy(BitConverter.GetBytes(transformedZ), 0, this.myByteBuffer, addressOfXOfCurPoint + 8, 4);
			}
			// Cached mesh info no longer matches the moved points, so it is dropped here.
			// getMeshInfo returns null until it is computed again.
			this.myMeshInfo = null;
		}

		/// <summary>Gets the raw byte buffer.</summary>
		/// <returns></returns>
		public byte[] getRawByteBuffer() {
			// Returns the live buffer, not a copy. Writes through it change this mesh and what
			// save writes.
			return this.myByteBuffer;
		}

		/// <summary>Gets the file path.</summary>
		/// <returns></returns>
		public FilePath getFilePath() {
			return this.myFilePath;
		}

		/// <summary>Gets the mesh information.</summary>
		/// <returns></returns>
		public MeshInfo getMeshInfo() {
			// May be null if no mesh info has been computed yet, or if a transform or scale has reset it.
			return this.myMeshInfo;
		}

		/// <summary>Gets the number of triangles.</summary>
		/// <returns></returns>
		public int getNumberOfTriangles() {
			int ret = BitConverter.ToInt32(this.myByteBuffer, ourAddressOfNumberOfTriangles);
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>Gets the number of points.</summary>
		/// <returns></returns>
		public int getNumberOfPoints() {
			int ret = BitConverter.ToInt32(this.myByteBuffer, ourAddressOfNumberOfPoints);
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>Sets the point.</summary>
		/// <param name="index">The index.</param>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="z">The z.</param>
		public void setPoint(int index, float x, float y, float z) {
			// Address of point index = 8 + 24 * index. For example, point 3 starts at offset 80.
			// Only the position is written; the normal at +12..+20 is kept.
			int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * index;
			int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
			Buffer.BlockCopy(BitConverter.GetBytes(x), 0, this.myByteBuffer, addressOfXOfCurPoint + 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(y), 0, this.myByteBuffer, addressOfXOfCurPoint + 4, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(z), 0, this.myByteBuffer, addressOfXOfCurPoint + 8, 4);
			GC.KeepAlive(this);
		}

		/// <summary>Gets the point.</summary>
		/// <param name="index">The index.</param>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="z">The z.</param>
		public unsafe void getPoint(int index, float* x, float* y, float* z) {
			int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * index;
			int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
			*x = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 0);
			*y = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 4);
			*z = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 8);
			GC.KeepAlive(this);
		}

		/// <summary>Sets the point normal.</summary>
		/// <param name="index">The index.</param>
		/// <param name="nx">The nx.</param>
		/// <param name="ny">The ny.</param>
		/// <param name="nz">The nz.</param>
		public void setPointNormal(int index, float nx, float ny, float nz) {
			// Writes the normal fields of point index, at offsets 12, 16 and 20 from the start of
			// its record.
			int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * index;
			int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
			Buffer.BlockCopy(BitConverter.GetBytes(nx), 0, this.myByteBuffer, addressOfXOfCurPoint + 12, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(ny), 0, this.myByteBuffer, addressOfXOfCurPoint + 16, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(nz), 0, this.myByteBuffer, addressOfXOfCurPoint + 20, 4);
			GC.KeepAlive(this);
		}

		/// <summary>Gets the point normal.</summary>
		/// <param name="index">The index.</param>
		/// <param name="nx">The nx.</param>
		/// <param name="ny">The ny.</param>
		/// <param name="nz">The nz.</param>
		public unsafe void getPointNormal(int index, float* nx, float* ny, float* nz) {
			int curPointOffset = MshMeshFile.ourSizeOfPointAndNormal * index;
			int addressOfXOfCurPoint = MshMeshFile.ourAddressOfFirstPoint + curPointOffset;
			*nx = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 12);
			*ny = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 16);
			*nz = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurPoint + 20);
			GC.KeepAlive(this);
		}

		/// <summary>Gets the triangle normal.</summary>
		/// <param name="index">The index.</param>
		/// <param name="nx">The nx.</param>
		/// <param name="ny">The ny.</param>
		/// <param name="nz">The nz.</param>
		public unsafe void getTriangleNormal(int index, float* nx, float* ny, float* nz) {
			// The triangle section starts after all point records. For example, with 10 points it
			// starts at 8 + 24 * 10 = 248, so triangle 2 starts at 248 + 48 = 296.
			int curTriangleOffset = MshMeshFile.ourSizeOfPointAndNormal * this.getNumberOfPoints();
			int addressOfXOfTriangleInformationSection = MshMeshFile.ourAddressOfFirstPoint + curTriangleOffset;
			int addressOfXOfCurTriangle = MshMeshFile.ourSizeOfTriangleAndNormal * index + addressOfXOfTriangleInformationSection;
			*nx = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurTriangle + 0);
			*ny = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurTriangle + 4);
			*nz = BitConverter.ToSingle(this.myByteBuffer, addressOfXOfCurTriangle + 8);
			GC.KeepAlive(this);
		}

		/// <summary>Gets the triangle points.</summary>
		/// <param name="index">The index.</param>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <param name="c">The c.</param>
		public unsafe void getTrianglePoints(int index, int* a, int* b, int* c) {
			// Uses the same address calculation as getTriangleNormal. The three point indices
			// follow the 12 bytes of the triangle normal.
			int curTriangleOffset = MshMeshFile.ourSizeOfPointAndNormal * this.getNumberOfPoints();
			int addressOfXOfTriangleInformationSection = MshMeshFile.ourAddressOfFirstPoint + curTriangleOffset;
			int addressOfXOfCurTriangle = MshMeshFile.ourSizeOfTriangleAndNormal * index + addressOfXOfTriangleInformationSection;
			*a = BitConverter.ToInt32(this.myByteBuffer, addressOfXOfCurTriangle + 12);
			*b = BitConverter.ToInt32(this.myByteBuffer, addressOfXOfCurTriangle + 16);
			*c = BitConverter.ToInt32(this.myByteBuffer, addressOfXOfCurTriangle + 20);
			GC.KeepAlive(this);
		}
	}
}
