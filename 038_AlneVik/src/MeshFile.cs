/*
 * Defines an abstract base for a mesh loaded from a file: it keeps the path given at construction
 * and two colour flags, and leaves every geometry operation, saving and data export to subclasses.
 * The flags read false until a subclass sets them through the protected setters or fields.
 */
using DalroTec;
using SO.Logging;
using SO_Reflection;
using BelvoVex;
using RaltaTor;
using System.Runtime.InteropServices;

namespace AlneVik
{
    public abstract class MeshFile
    {
        public MeshFile(FilePath filePathName)
        {
            myPathToMeshFile = filePathName;
        }
        public FilePath PathToFile
        {
            get { return myPathToMeshFile; }
        }
        public abstract void scale(float scalingFactor, VertexCli referencePoint);
        public abstract void transform(RaltaTor.SimpleTrafo trans);
        public abstract void translate(float x, float y, float z);
        public abstract void save(FilePath path);
        public abstract SO_PointCloud getTriangleCentersAsPointCloud();
        public abstract SO_PointCloud getVerticesAsPointCloud();
        public abstract (float[] vertices, int[] indices, uint[] colors) getRawData();
        public abstract MeshCli getMesh();
        public bool HasColor
        {
            // The U1 marshalling attribute makes this bool cross to native code as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_hasColor; }
            [param: MarshalAs(UnmanagedType.U1)]
            protected set { m_hasColor = value; }
        }
        public bool IsMonochrome
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_isMonochrome; }
            [param: MarshalAs(UnmanagedType.U1)]
            protected set { m_isMonochrome = value; }
        }

        protected FilePath myPathToMeshFile;
        protected bool m_hasColor;
        protected bool m_isMonochrome;
    }
}
