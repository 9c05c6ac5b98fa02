/*
 * Holds a sizeX by sizeY set of 3D data as flat arrays. Set stores the sizes and array references,
 * and SavePAX writes the two sizes followed by the XYZ, confidence and 4x4 transform arrays as raw
 * float bytes. ManagedGlobals exposes one shared logger.
 */
using System;
using System.IO;
namespace ActivityControl
{
    public class DDDData : Data3D
    {
        public UInt16 sizeX;
        public UInt16 sizeY;
        public char metricPower;
        public float[] dataXYZ;
        public float[] confMap;
        public float[] trafo;
        public Byte[] segIdx;

        public void Set(int sizex, int sizey, float[] xyz, float[] conf, float[] t, Byte[] s)
        {
            // In the default unchecked context the cast keeps only the low 16 bits, so 70000
            // becomes 4464.
            sizeX = (UInt16)sizex;
            sizeY = (UInt16)sizey;
            dataXYZ = xyz;
            confMap = conf;
            trafo = t;
            segIdx = s;
        }
        
        public void SavePAX(string filename)
        {
            // A null array adds no bytes, so the file layout depends on which arrays are set;
            // metricPower and segIdx are not written.
            BinaryWriter bwFile = new BinaryWriter(File.Open(filename, FileMode.Create));
            bwFile.Write(sizeX);
            bwFile.Write(sizeY);

            if (dataXYZ != null)
                WriteBytes(bwFile, dataXYZ, sizeX * sizeY * 3 * sizeof(float));

            if (confMap != null)
                WriteBytes(bwFile, confMap, sizeX * sizeY * sizeof(float));

            if (trafo != null)
                WriteBytes(bwFile, trafo, 16 * sizeof(float));
            
            bwFile.Close();
        }

        private static void WriteBytes(BinaryWriter writer, float[] data, int byteCount)
        {
            var bytes = new byte[byteCount];
            // Copies byteCount raw bytes, so data must hold at least byteCount/4 floats or
            // BlockCopy throws ArgumentException.
            Buffer.BlockCopy(data, 0, bytes, 0, byteCount);
            writer.Write(bytes);
        }
    }

    public class ManagedGlobals
    {
        private static Tools.Logger l = Tools.Logger.GetLogger("Data");
        public static Tools.Logger logger
        {
            get { return l; }
        }
    }
}
