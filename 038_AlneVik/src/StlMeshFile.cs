/*
 * Holds a binary STL file as one byte array in myByteBuffer: an 80-byte header, a 4-byte triangle
 * count at offset 80, then 50-byte records from offset 84. Each record holds a normal, three
 * vertices as float triples and two attribute bytes. The array is built from a MeshCli, read from
 * disk or taken from a caller. Every edit (scale, RemoveTriangles, combine, header tagging) reads
 * and writes the array directly, and translate goes through transform. calculateMeshInfo scans the
 * records for bounds and a mean point and caches them in myMeshInfo, which scale, RemoveTriangles
 * and combine rely on or reset.
 */
using BelvoVex;
using DalroTec;
using Tools;

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using RaltaTor;
using System.CodeDom;
using System.Linq;


namespace AlneVik
{
    /// <remarks>
    /// This class is able to deal with binary STL-files only. 
    /// </remarks>
    public partial class StlMeshFile : MeshFile
    {
        /// <summary>
        /// Len: 80
        /// </summary>
        private static int ourHeaderSize;

        /// <summary>
        /// Len: 4
        /// </summary>
        private static int ourTriCountSize;

        /// <summary>
        /// Indexing to first byte from zero: 80
        /// </summary>
        private static int ourAddressOfNumberOfTriangles;

        /// <summary>
        /// Len: 50 (without color information: 12 for normal + 36 for the 3 vertices + 2 for an attribute byte count)
        /// </summary>
        private static int ourNumBytesPerTriangle;

        /// <summary>
        /// Indexing to first byte from zero: 84
        /// </summary>
        private static int ourAddressOfFirstTriangle;

        /// <summary>
        /// Size: 84 + 50 * n, where n: number of triangles.
        /// </summary>
        private Byte[] myByteBuffer;

        /// <summary>
        /// lazy caluclation of mesh info
        /// </summary>
        private MeshInfo myMeshInfo;

        /// <summary>
        /// Only the MeshCli constructor reads these fields, and only for sizing the buffer. The
        /// other methods use the literals 80, 84 and 50 directly, so changing a field here alone
        /// leaves them unchanged.
        /// </summary>
        static StlMeshFile()
        {
            StlMeshFile.ourAddressOfFirstTriangle = 84;
            StlMeshFile.ourNumBytesPerTriangle = 50;
            StlMeshFile.ourAddressOfNumberOfTriangles = 80;
            StlMeshFile.ourTriCountSize = 4;
            StlMeshFile.ourHeaderSize = 80;
        }

        public StlMeshFile(MeshCli mesh) : base(null)
        {
            VertexCli triangleNormal;
            this.myMeshInfo = null;
            int acountOfSTLArray = mesh.NumTriangles();
            int bytesForTriangles = acountOfSTLArray * StlMeshFile.ourNumBytesPerTriangle;
            // The buffer holds 84 bytes plus 50 per triangle. For 2 triangles that is 184 bytes,
            // with records starting at 84 and 134.
            int capacityOfBuffer = bytesForTriangles + StlMeshFile.ourTriCountSize + StlMeshFile.ourHeaderSize;
            this.myByteBuffer = new byte[capacityOfBuffer];
            // setHeader writes at most the first 80 bytes, so it can't reach the count written
            // next. Header bytes after the text stay zero in this new array.
            this.setHeader("created by example imaging ltd");
            byte[] bytesOfCount = BitConverter.GetBytes(acountOfSTLArray);
            Buffer.BlockCopy(bytesOfCount, 0, this.myByteBuffer, 80, bytesOfCount.Length);
            // 0x54 is 84, the first record. loadVertexIntoBuffer returns the advanced offset, so
            // the normal and three vertices fill 48 bytes. The trailing +2 skips the attribute
            // bytes, which stay zero.
            int indexIntoBuffer = 0x54;
            int overallNumberOfTriangles = mesh.NumTriangles();
            for (int i = 0; i < overallNumberOfTriangles; i += 1)
            {
                triangleNormal = mesh.GetTriangleNormal((uint)i);
                // When the mesh gives no normal for the triangle, the average of its three vertex
                // normals is written instead. The sum is divided by 3 and not renormalised.
                if (triangleNormal == null)
                {
                    ValueTuple<int, int, int> triangle = mesh.GetTriangle((uint)i);
                    VertexCli normalA = mesh.GetVertexNormal((uint)triangle.Item1);
                    VertexCli normalB = mesh.GetVertexNormal((uint)triangle.Item2);
                    VertexCli normalC = mesh.GetVertexNormal((uint)triangle.Item3);
                    triangleNormal = (normalA + normalB + normalC) / 3f;
                }
                indexIntoBuffer = StlMeshFile.loadVertexIntoBuffer(triangleNormal, this.myByteBuffer, indexIntoBuffer);
                ValueTuple<int, int, int> triangleIndices = mesh.GetTriangle((uint)i);
                indexIntoBuffer = StlMeshFile.loadVertexIntoBuffer(mesh.GetVertex((uint)triangleIndices.Item1), this.myByteBuffer, indexIntoBuffer);
                indexIntoBuffer = StlMeshFile.loadVertexIntoBuffer(mesh.GetVertex((uint)triangleIndices.Item2), this.myByteBuffer, indexIntoBuffer);
                indexIntoBuffer = StlMeshFile.loadVertexIntoBuffer(mesh.GetVertex((uint)triangleIndices.Item3), this.myByteBuffer, indexIntoBuffer) + 2;
            }
            GC.KeepAlive(this);
        }

        public StlMeshFile(byte[] bufferToBe) : base(null)
        {
            // The caller's array is stored as is, not copied. Edits here change it, and later
            // changes by the caller show up here. Its layout isn't checked.
            this.myByteBuffer = bufferToBe;
            this.myMeshInfo = null;
            this.HasColor = false;
        }

        public StlMeshFile(FilePath pathToMesh) : base(pathToMesh)
        {
            this.myMeshInfo = null;
            // The whole file is read into memory, and its content isn't checked against the binary
            // layout.
            this.myByteBuffer = File.ReadAllBytes(pathToMesh.Path);
            this.HasColor = false;
        }

        public override void save(FilePath pathToMesh)
        {
            // The path is recorded only after the write succeeds. scale later copies its backup
            // from that path.
            File.WriteAllBytes(pathToMesh.Path, this.myByteBuffer);
            base.myPathToMeshFile = pathToMesh;
        }

        public override void scale(float scalingFactor, VertexCli referencePoint)
        {
            float refX;
            float refY;
            float refZ;
            FilePath pathToCopy;
            int numInvalidValues = 0;
            // The stored count, not the array length, decides how many records are visited.
            int triangleCount = BitConverter.ToInt32(this.myByteBuffer, 80);
            GC.KeepAlive(this);
            // Without a reference point, the mean point from calculateMeshInfo is used, and that
            // call throws if any vertex is invalid.
            if (referencePoint != null)
            {
                refX = referencePoint.GetX();
                refY = referencePoint.GetY();
                refZ = referencePoint.GetZ();
            }
            else
            {
                this.calculateMeshInfo();
                refX = this.myMeshInfo.myMeanPoint.X;
                refY = this.myMeshInfo.myMeanPoint.Y;
                refZ = this.myMeshInfo.myMeanPoint.Z;
            }
            if (0 < triangleCount)
            {
                // 0x68 is 104 = 84 + 12 + 8, so vertexOffset points at the z float of a record's
                // first vertex. x and y lie 8 and 4 bytes before it, and moving 12 bytes reaches
                // the next vertex's z.
                int triangleOffset = 0x68;
                int remaining = triangleCount;
                do
                {
                    int vertexOffset = triangleOffset;
                    uint verticesLeft = 3;
                    do
                    {
                        float x = BitConverter.ToSingle(this.myByteBuffer, vertexOffset - 8);
                        float y = BitConverter.ToSingle(this.myByteBuffer, vertexOffset - 4);
                        float z = BitConverter.ToSingle(this.myByteBuffer, vertexOffset);
                        // Each coordinate moves along its line from the reference point, computed
                        // in double. For x 10, ref 4 and factor 2, the result is 4 + 6 × 2 = 16.
                        x = (float)(((double)(x - refX) * scalingFactor) + ((double)refX));
                        y = (float)(((double)(y - refY) * scalingFactor) + ((double)refY));
                        z = (float)(((double)(z - refZ) * scalingFactor) + ((double)refZ));
                        // A result that is NaN, infinite or ±float.MaxValue isn't written back and
                        // is only counted.
                        if (this.isXYZValid(x, y, z))
                        {
                            byte[] bytesFloatX = BitConverter.GetBytes(x);
                            Buffer.BlockCopy(bytesFloatX, 0, this.myByteBuffer, vertexOffset - 8, 4);
                            byte[] bytesFloatY = BitConverter.GetBytes(y);
                            Buffer.BlockCopy(bytesFloatY, 0, this.myByteBuffer, vertexOffset - 4, 4);
                            byte[] bytesFloatZ = BitConverter.GetBytes(z);
                            Buffer.BlockCopy(bytesFloatZ, 0, this.myByteBuffer, vertexOffset, 4);
                            vertexOffset += 12;
                        }
                        else
                        {
                            numInvalidValues++;
                        }
                        verticesLeft--;
                    }
                    while (verticesLeft > 0);
                    triangleOffset += 50;
                    remaining--;
                }
                while (remaining > 0);
                // When any value was invalid, the file at the last known path is copied next to
                // itself with the count added to its name, replacing an older copy. The copy is of
                // the file on disk, not of this buffer.
                if (numInvalidValues > 0)
                {
                    string.Format("Function 'scale' counted {0} invalid float values in mesh file: {1}", (object)numInvalidValues, (object)base.myPathToMeshFile.Path);
                    string.Format(" - scaling factor used: {0}", (object)scalingFactor);
                    string.Format(" - reference point used: {0},{1}, {2}", (object)refX, (object)refY, (object)refZ);
                    pathToCopy = new FilePath(base.myPathToMeshFile.Path);
                    string str = string.Format("_contains_{0}_invalid_floats", (object)numInvalidValues);
                    pathToCopy.FilenameWithoutExtension = base.myPathToMeshFile.FilenameWithoutExtension + str;
                    string.Format("Saved backup copy of the invalid mesh file to: {0}", (object)pathToCopy.Path);
                    if (File.Exists(pathToCopy.ToString()))
                    {
                        File.Delete(pathToCopy.ToString());
                    }
                    File.Copy(base.myPathToMeshFile.ToString(), pathToCopy.ToString());
                }
            }
            // The cached MeshInfo no longer matches the scaled vertices, so it is dropped.
            // getMeshInfo returns null until calculateMeshInfo runs again.
            this.myMeshInfo = null;
        }

        public override void translate(float tx, float ty, float tz)
        {
            SimpleTrafo identityTransformationMatrix = SimpleTrafo.getIdentityTransformationMatrix();
            // The offsets, in the mesh's millimetres, go to transform in micrometres.
            identityTransformationMatrix.translate(tx * 1000f, ty * 1000f, tz * 1000f);
            // For example, tx 0.5 becomes a shift of 500 in the identity trafo before transform
            // applies it.
            this.transform(identityTransformationMatrix);
        }

        public override SO_PointCloud getVerticesAsPointCloud()
        {
            // Each call builds a complete MeshCli from the buffer first.
            SO_PointCloud verticesAsPointCloud = this.getMesh().getVerticesAsPointCloud();
            GC.KeepAlive(this);
            return verticesAsPointCloud;
        }

        public override MeshCli getMesh()
        {
            List<uint> colors;
            int count;
            float[] vertexArray;
            int[] triArray;
            float[] vertices;
            ValueTuple<float[], int[], uint[]> rawData = this.getRawData();
            vertexArray = rawData.Item1;
            // A vertex is three floats, so a 9-float array gives 3 vertices and 3 zero colours in
            // the list below.
            count = (int)vertexArray.Length / 3;
            vertices = vertexArray;
            triArray = rawData.Item2;
            colors = new List<uint>();
            if (0 < count)
            {
                int remaining = count;
                do
                {
                    colors.Add(0);
                    remaining--;
                }
                while (remaining > 0);
            }
            MeshCli intermediateResult = new MeshCli(new List<float>(vertices), null, new List<int>(triArray), colors, false, false);
            GC.KeepAlive(this);
            return intermediateResult;
        }

        /// <summary>
        /// Calculates and caches the mesh's <see cref="MeshInfo"/>.
        /// </summary>
        public void calculateMeshInfo()
        {
            float z;
            float y;
            float x;
            double validCount;
            uint verticesLeft;
            double sumZ;
            double sumY;
            double sumX;
            bool triangleValid;
            double meanSumX = 0.0;
            double meanSumY = 0.0;
            double meanSumZ = 0.0;
            int triangleCount = BitConverter.ToInt32(this.myByteBuffer, 80);
            GC.KeepAlive(this);
            int lineOfInvalidFloats = 0;
            // Each call replaces any earlier MeshInfo, so the bounds start from MeshInfo's own
            // initial values.
            this.myMeshInfo = new MeshInfo();
            if (0 < triangleCount)
            {
                // The offsets are the same as in scale: 0x68 is the z of the first vertex, with x
                // and y 8 and 4 bytes before it.
                int index = 0x68;
                int value = triangleCount;
                do
                {
                    sumX = 0.0;
                    sumY = 0.0;
                    sumZ = 0.0;
                    triangleValid = true;
                    int vertexOffset = index;
                    verticesLeft = 3;
                    do
                    {
                        x = BitConverter.ToSingle(this.myByteBuffer, vertexOffset - 8);
                        y = BitConverter.ToSingle(this.myByteBuffer, vertexOffset - 4);
                        z = BitConverter.ToSingle(this.myByteBuffer, vertexOffset);
                        // An invalid vertex counts once toward lineOfInvalidFloats and keeps its
                        // whole triangle out of the mean. Valid vertices of that triangle still
                        // update the bounds.
                        if (!this.isXYZValid(x, y, z))
                        {
                            lineOfInvalidFloats++;
                            triangleValid = false;
                        }
                        else
                        {
                            MeshInfo info = this.myMeshInfo;
                            if (x > info.myMaximumX)
                            {
                                info.myMaximumX = x;
                            }
                            info = this.myMeshInfo;
                            if (x < info.myMinimumX)
                            {
                                info.myMinimumX = x;
                            }
                            info = this.myMeshInfo;
                            if (y > info.myMaximumY)
                            {
                                info.myMaximumY = y;
                            }
                            info = this.myMeshInfo;
                            if (y < info.myMinimumY)
                            {
                                info.myMinimumY = y;
                            }
                            info = this.myMeshInfo;
                            if (z > info.myMaximumZ)
                            {
                                info.myMaximumZ = z;
                            }
                            info = this.myMeshInfo;
                            if (z < info.myMinimumZ)
                            {
                                info.myMinimumZ = z;
                            }
                            sumX += x;
                            sumY += y;
                            sumZ += z;
                            vertexOffset += 12;
                        }
                        verticesLeft--;
                    }
                    while (verticesLeft > 0);
                    // Only triangles with three valid vertices add their centroid. Centroids
                    // (0,0,0) and (2,4,6) over 2 triangles give a mean of (1,2,3).
                    if (triangleValid)
                    {
                        meanSumX += sumX / ((double)3);
                        meanSumY += sumY / ((double)3);
                        meanSumZ += sumZ / ((double)3);
                    }
                    index += 50;
                    value--;
                }
                while (value > 0);
            }
            int storedTriangleCount = BitConverter.ToInt32(this.myByteBuffer, 80);
            GC.KeepAlive(this);
            // The divisor is the stored triangle count minus the number of invalid vertices. With
            // no triangles it is 0, and the mean becomes NaN.
            validCount = storedTriangleCount - lineOfInvalidFloats;
            this.myMeshInfo.myMeanPoint.X = (float)(meanSumX / validCount);
            this.myMeshInfo.myMeanPoint.Y = (float)(meanSumY / validCount);
            this.myMeshInfo.myMeanPoint.Z = (float)(meanSumZ / validCount);
            // The exception comes after the bounds and mean are stored, so myMeshInfo stays set
            // when it is thrown.
            if (lineOfInvalidFloats > 0)
            {
                throw new Exception(string.Format("Function \"calculateMeshInfo()\" counted {0} invalid float values in the mesh file: \"{1}\"", (object)lineOfInvalidFloats, (object)this.myPathToMeshFile.Path));
            }
            GC.KeepAlive(this);
        }

        public Byte[] getRawByteBuffer()
        {
            // The live array is returned, not a copy, so writes to it change this file.
            return this.myByteBuffer;
        }

        public string getHeader()
        {
            // All 80 bytes are decoded as UTF-8, including trailing zero bytes, which come back as
            // '\0' characters.
            string str = Encoding.UTF8.GetString(this.myByteBuffer, 0, 80);
            GC.KeepAlive(this);
            return str;
        }

        public void setHeader(string headerTextToBe)
        {
            int num;
            // ASCII encoding turns characters outside ASCII into '?'. At most 80 bytes are
            // written, and bytes past the text keep their old values, so a shorter header leaves
            // the end of a longer one in place. Text of 78 bytes or more overwrites the thinned
            // mark.
            byte[] textToAdd = Encoding.ASCII.GetBytes(headerTextToBe);
            num = 0;
            while (num < textToAdd.Length)
            {
                ref byte local = ref this.myByteBuffer[num];
                local = textToAdd[num];
                num++;
                if (num >= 80)
                {
                    return;
                }
            }
        }

        public void tagAsThinned()
        {
            // Three fixed bytes at offsets 77 to 79, the last of the 80-byte header, form the mark
            // that isTaggedAsThinned checks.
            this.myByteBuffer[0x4d] = 0x23;
            this.myByteBuffer[0x4e] = 0x74;
            this.myByteBuffer[0x4f] = 0x23;
        }

        public bool isTaggedAsThinned()
        {
            byte[] mbb = this.myByteBuffer;
            if (((mbb[0x4d] == 0x23) && (mbb[0x4e] == 0x74)) && (mbb[0x4f] == 0x23))
            {
                return true;
            }
            return false;
        }

        public MeshInfo getMeshInfo()
        {
            // Returns null when calculateMeshInfo hasn't run since construction or since scale
            // dropped the cache.
            return this.myMeshInfo;
        }

        /// <summary>
        /// Keeps only triangles whose three vertices all lie strictly above zLevel (direction
        /// false) or strictly below it (direction true). Triangles touching or crossing the level
        /// are dropped. With zLevel 0 and direction false, vertex z values 1, 2 and 0 drop the
        /// triangle.
        /// </summary>
        public void RemoveTriangles(float zLevel, bool direction)
        {
            List<float> mt;
            int newTriCount = 0;

            byte[] mh = this.getHeaderBytes();
            byte[] tricount;
            byte[] mdhe;
            int offset;
            int x;
            int y;
            int i;
            int w;

            byte[] md = this.getMeshData();
            byte[] bufferToBe;
            List<float> lmt = new List<float>();

            // Each 50-byte record is read as 12 floats: the normal at 0-2 and the vertices at 3-5,
            // 6-8 and 9-11. Indices 5, 8 and 11 are therefore the vertex z values, and the 2
            // attribute bytes are skipped.
            for (offset = 0; offset < md.Length; offset += 50)
            {
                mt = new List<float>();

                for (x = 0; x < 48; x += 4)
                {
                    mt.Add(BitConverter.ToSingle(md, x + offset));
                }

                if (((mt[5] > zLevel) && (mt[8] > zLevel) && (mt[11] > zLevel) && (!direction)) || ((mt[5] < zLevel) && (mt[8] < zLevel) && (mt[11] < zLevel) && (direction)))
                {
                    lmt.AddRange(mt);
                    newTriCount++;
                }
            }

            mdhe = new byte[newTriCount * 50];

            if (0 < newTriCount)
            {
                int t = 0;
                int r;
                i = 0;
                w = newTriCount;

                // i steps 12 floats through lmt while t steps 50 bytes through mdhe. Each record
                // gets 48 bytes of floats, and its last 2 bytes stay zero.
                do
                {
                    r = i;
                    if (i < i + 12)
                    {
                        y = t;
                        do
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes(lmt[r]), 0, mdhe, y, 4);
                            y += 4;
                            r++;
                        }
                        while (r < (i + 12));
                    }
                    i += 12;
                    t += 50;
                    w--;
                }
                while (w > 0);
            }

            // The buffer is rebuilt from the old 80-byte header, the new count and the kept
            // records, so the header and the thinned mark survive.
            tricount = BitConverter.GetBytes(newTriCount);
            bufferToBe = new byte[tricount.Length + mdhe.Length + mh.Length];
            this.myByteBuffer = bufferToBe;

            Buffer.BlockCopy(mh, 0, bufferToBe, 0, mh.Length);
            Buffer.BlockCopy(tricount, 0, this.myByteBuffer, mh.Length, tricount.Length);
            Buffer.BlockCopy(mdhe, 0, this.myByteBuffer, tricount.Length + mh.Length, mdhe.Length);

            // The cache is rebuilt right away, so an invalid vertex among the kept triangles makes
            // this throw after the buffer has been replaced.
            this.calculateMeshInfo();
        }

        /// <summary>
        /// Generates a single file out of the other file and the own.
        /// </summary>
        /// <remarks>
        /// Triangle counts will be added.
        /// Calculates a new <see cref="MeshInfo"/> in case when <see cref="myMeshInfo"/> was *not* null at the call time.
        /// </remarks>
        public void combine(StlMeshFile other)
        {
            byte[] buffer;
            byte[] bodyOfOther = other.myByteBuffer;
            byte[] bodyOfThis = this.myByteBuffer;
            int myLen = bodyOfThis.Length;
            // The new size is this whole buffer plus the other's records, without its 84 bytes of
            // header and count. Buffers of 184 and 234 bytes (2 and 3 triangles) give 334 bytes
            // and a count of 5.
            buffer = new byte[other.myByteBuffer.Length + (myLen - 0x54)];
            // This buffer's header, including any thinned mark, is kept, and the other's header is
            // dropped.
            Buffer.BlockCopy(bodyOfThis, 0, buffer, 0, myLen);
            Buffer.BlockCopy(bodyOfOther, 0x54, buffer, this.myByteBuffer.Length, bodyOfOther.Length - 0x54);
            int thisCount = BitConverter.ToInt32(this.myByteBuffer, 80);
            GC.KeepAlive(this);
            int otherCount = BitConverter.ToInt32(other.myByteBuffer, 80);
            GC.KeepAlive(other);
            int newCount = otherCount + thisCount;
            Buffer.BlockCopy(BitConverter.GetBytes(newCount), 0, buffer, 80, BitConverter.GetBytes(newCount).Length);
            this.myByteBuffer = buffer;
            if (this.myMeshInfo != null)
            {
                this.myMeshInfo = null;
                this.calculateMeshInfo();
            }
        }

        /// <summary>
        /// Checks if all three floats are valid.
        /// </summary>
        private bool isXYZValid(float x, float y, float z)
        {
            // 3.4028234663852886E+38 is float.MaxValue. Values equal to it or its negative count
            // as invalid, besides NaN and infinity.
            if ((!float.IsNaN(x) && !float.IsNaN(y)) && !float.IsNaN(z))
            {
                if ((!float.IsInfinity(x) && !float.IsInfinity(y)) && !float.IsInfinity(z))
                {
                    if ((3.4028234663852886E+38 != x) && (3.4028234663852886E+38 != y) && (3.4028234663852886E+38 != z))
                    {
                        if ((-3.4028234663852886E+38 != x) && (-3.4028234663852886E+38 != y) && (-3.4028234663852886E+38 != z))
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                GC.KeepAlive(this);
                return false;
            }
            GC.KeepAlive(this);
            return false;
        }

        private int getNumberOfTriangles()
        {
            // The count is read at offset 80 in BitConverter's byte order, the same as every other
            // read of it here.
            int num = BitConverter.ToInt32(this.myByteBuffer, 80);
            GC.KeepAlive(this);
            return num;
        }

        private byte[] getHeaderBytes()
        {
            byte[] headerBytes = new byte[80];
            Buffer.BlockCopy(this.myByteBuffer, 0, headerBytes, 0, 80);
            GC.KeepAlive(this);
            return headerBytes;
        }

        private byte[] getTrianglesBytes()
        {
            byte[] triBytes = new byte[4];
            Buffer.BlockCopy(this.myByteBuffer, 80, triBytes, 0, triBytes.Length);
            GC.KeepAlive(this);
            return triBytes;
        }

        private byte[] getMeshData()
        {
            byte[] data;
            int newDataLen;
            byte[] stlFileBytes = this.myByteBuffer;
            // Everything after byte 84 is copied, which means all records regardless of the stored
            // count.
            newDataLen = stlFileBytes.Length - 0x54;
            data = new byte[newDataLen];
            Buffer.BlockCopy(stlFileBytes, 0x54, data, 0, newDataLen);
            GC.KeepAlive(this);
            return data;
        }

        /// <remarks>
        /// Expects the output buffer to be presized exactly enough.
        /// </remarks>
        /// <returns>In/Out argument: The new end position: 'inOffset' + number of written bytes.</returns>
        private static int loadVertexIntoBuffer(VertexCli vertex, byte[] bufferOutput, int inOffset)
        {
            // Writes 12 bytes (x, y and z as floats in BitConverter's byte order) and returns the
            // offset after them. An offset of 84 in gives 96 back.
            byte[] pieceX = BitConverter.GetBytes(vertex.GetX());
            Buffer.BlockCopy(pieceX, 0, bufferOutput, inOffset, pieceX.Length);
            inOffset += pieceX.Length;
            byte[] pieceY = BitConverter.GetBytes(vertex.GetY());
            Buffer.BlockCopy(pieceY, 0, bufferOutput, inOffset, pieceY.Length);
            inOffset += pieceY.Length;
            byte[] pieceZ = BitConverter.GetBytes(vertex.GetZ());
            Buffer.BlockCopy(pieceZ, 0, bufferOutput, inOffset, pieceZ.Length);
            return (pieceZ.Length + inOffset);
        }
    }
}
