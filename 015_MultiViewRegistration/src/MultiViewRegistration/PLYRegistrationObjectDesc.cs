using System;
using System.Collections.Generic;
using System.IO;
using AlneVik;
using AxSO_3DVCONTROLLib;
using BelvoVex;

namespace MultiViewRegistration
{
    /// <summary>
    /// A registration object given as one mesh in a PLY file.
    /// </summary>
    public class PLYRegistrationObjectDesc : RegistrationObjectDesc
    {
        public PLYRegistrationObjectDesc(string objName)
            : base(objName)
        {
        }

        /// <summary>
        /// The PLY file of the mesh.
        /// </summary>
        public string FileName { get; set; }

        public override bool IsEmpty => string.IsNullOrEmpty(FileName);

        public override int NumberOfScanIDs => 1;

        public override void AddFileNamesToList(List<string> l)
        {
            l.Add(FileName);
        }

        public override float PickPointSphereRadius()
        {
            return 1.0f;
        }

        /// <summary>
        /// The centre of the mesh's vertices.
        /// </summary>
        public override void CalcCenter(ref float out_cx, ref float out_cy, ref float out_cz)
        {
            float[] xyz = ReadVertices();
            int n = xyz.Length / 3;
            if (n == 0)
                return;
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < n; i++)
            {
                x += xyz[3 * i];
                y += xyz[3 * i + 1];
                z += xyz[3 * i + 2];
            }
            out_cx = (float)(x / n);
            out_cy = (float)(y / n);
            out_cz = (float)(z / n);
        }

        /// <summary>
        /// The vertices of the mesh, x, y, z one after the other.
        /// </summary>
        private float[] ReadVertices()
        {
            return new PlyMeshFile(new FilePath(FileName)).getRawData().Item1;
        }

        /// <summary>
        /// The mesh's vertices where the views show them (moved so that the object centre lies at the
        /// origin, AddObjectToViewCtrl), so that the points picked in the views and the rough alignment
        /// made of them fit the engine's points; the object's centre transformation records the move, so
        /// that its total transformations start from the mesh file. A mesh has no confidences, so
        /// minConf is not used.
        /// </summary>
        protected override unsafe EmPointer* CreatePointCloud(EmPointer* module, float minConf)
        {
            float[] xyz = ReadVertices();
            for (int i = 0; i + 2 < xyz.Length; i += 3)
            {
                xyz[i] -= CenterX;
                xyz[i + 1] -= CenterY;
                xyz[i + 2] -= CenterZ;
            }
            lock (PagodaResourceTable.LockObject())
                PagodaResourceTable.Instance().NeedObjectInfo(ObjectName).CenterTrafo.SetTranslation(-CenterX, -CenterY, -CenterZ);
            return NativeBlock.New<EmPointer>(xyz);
        }

        /// <summary>
        /// Imports the mesh into the view, moved so that the object centre lies at the origin.
        /// </summary>
        public override ViewerObject AddObjectToViewCtrl(AxSO_3DVControl view)
        {
            int id = view.GetNumObjects();
            view.ImportMesh(FileName);
            Matrix4f trafo = new Matrix4f();
            trafo.SetIdentity();
            trafo.SetTranslation(-CenterX, -CenterY, -CenterZ);
            ViewerObject.MultScanTrafo(view, id, trafo);
            ViewerObject vco = new ViewerObject(view, new List<int> { id }, ObjectName);
            vco.Color = NormalColor;
            return vco;
        }

        public override void DeleteDataFromDisk()
        {
            if (File.Exists(FileName))
                File.Delete(FileName);
        }
    }
}
