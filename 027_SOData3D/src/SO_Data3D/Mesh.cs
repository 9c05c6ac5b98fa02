/*
 * Wraps a managed mesh object together with an integer id that it receives from addToPagoda and
 * hands back to PAGDLL_DeleteObject. A mesh is built by merging a list of meshes, by copying a
 * mesh, by loading a PLY file or by meshing a list of measurements. The last of these names the
 * mesh after the first scan. transform accumulates the applied transformations in m_trafo, moves
 * the mesh data, toggles the upside-down flag and raises the trafo events. invert deletes and
 * re-registers the id around the normal flip, and disposal deletes that id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using SO.Logging;
using AlneVik;
using BelvoVex;
using MelbeRix.Progress;
using RaltaTor;

namespace SO_Data3D
{
    using Module1 = AlneVik.Module1;

    public partial class Mesh : IData3D, IDisposable
    {
        private static Logger log = Logger.GetLogger("SO_Data3D");

        /// <summary>
        /// Null means the mesh is empty; isEmpty, savePLY, saveSTL and invert all test for that.
        /// </summary>
        private AlneVik.MeshCli m_data;
        /// <summary>
        /// Starts as null and is created as the identity on the first non-identity transform, after
        /// which it holds the product of all applied transformations.
        /// </summary>
        private RaltaTor.SimpleTrafo m_trafo;
        /// <summary>
        /// Stays -1 when a constructor returns early or never registers the mesh.
        /// </summary>
        private int m_pagodaId;
        private bool m_isUpsideDown;
        private string m_name;

        // Ctor
        public Mesh(List<Mesh> others)
        {
            this.m_data = null;
            this.m_trafo = null;
            this.m_pagodaId = -1;
            this.m_isUpsideDown = false;
            // A null list leaves an empty mesh with id -1; an empty list returns before
            // registration, so the id also stays -1.
            if (others != null)
            {
                if (others.Count <= 0)
                    return;
                int index = 0;
                do
                {
                    // Null entries and entries without data are skipped; the first usable mesh is
                    // copied and every later one is merged into that copy.
                    if (others[index] != null && others[index].m_data != null)
                    {
                        if (this.m_data == null)
                        {
                            this.m_data = new MeshCli(others[index].m_data);
                        }
                        else
                        {
                            this.m_data.Merge(others[index].m_data);
                        }
                    }
                    ++index;
                }
                while (index < others.Count);
                // Registration happens even when every entry was skipped and m_data is still null;
                // m_name is not set on this path.
                this.m_pagodaId = this.addToPagoda();
            }
        }

        public Mesh(Mesh other)
        {
            this.m_data = new AlneVik.MeshCli(other.m_data);
            // The copy's accumulated transform is reset rather than inherited, and the name is not
            // copied.
            this.m_trafo = null;
            this.m_pagodaId = this.addToPagoda();
            this.m_isUpsideDown = other.m_isUpsideDown;
        }
        public Mesh(FilePath plyFileNamePath)
        {
            this.m_data = this.loadPly(plyFileNamePath);
            this.m_trafo = null;
            this.m_pagodaId = this.addToPagoda();
            this.m_isUpsideDown = false;
        }
        // Ctor
        public Mesh(IList<Measurement> scans, [MarshalAs(UnmanagedType.U1)] bool isUpsideDown, float mergeRadiusFactor, Progress progress)
        {
            this.m_data = null;
            this.m_trafo = null;
            this.m_pagodaId = -1;
            this.m_isUpsideDown = isUpsideDown;
            this.m_name = "Mesh";
            if (scans != null && scans.Count > 0)
            {
                string name = scans[0].getName();
                this.m_name = name;
                // The name is cut at the first underscore; for example "Scan_03" becomes "Scan",
                // while "_x" stays whole because an index of 0 fails the test.
                int num = name.IndexOf("_");
                if (num > 0)
                    this.m_name = this.m_name.Substring(0, num);
            }
            // An abort request leaves an empty mesh with id -1 that is never registered.
            if (progress.getAbortRequested())
                return;
            this.createMeshFromMeasurements(scans, mergeRadiusFactor, progress);
        }

        // Methods
        private void disposeManaged()
        {
            if (this.m_data != null)
                this.m_data.Dispose();
            this.m_data = null;
            // The id is deleted even when it is -1 from an empty or unregistered mesh.
            Module1.PAGDLL_DeleteObject(this.m_pagodaId);
            System.GC.KeepAlive((object)this);
        }

        /// <summary>
        /// The finalization path deletes only the registered id and does not dispose the managed
        /// mesh object.
        /// </summary>
        private void disposeUnmanaged()
        {
            Module1.PAGDLL_DeleteObject(this.m_pagodaId);
            System.GC.KeepAlive((object)this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool savePLY(FilePath fileNamePath, [MarshalAs(UnmanagedType.U1)] bool whiteIfNoColor)
        {
            if (this.m_data == null)
                return false;
            try
            {
                MeshCli data = this.m_data;
                new PlyMeshFile(data).save(fileNamePath);
                // Success is judged by the file existing afterwards; an exception is logged and
                // turned into false.
                bool flag = File.Exists(fileNamePath.Path);
                GC.KeepAlive((object)this);
                return flag;
            }
            catch (Exception ex)
            {
                object[] objArray = new object[1];
                string path = fileNamePath.Path;
                objArray[0] = (object)path;
                Mesh.log.Error(ex, "Couldn't export mesh to '{0}'", objArray);
            }
            return false;
        }

        public void saveSTL(FilePath fileNamePath)
        {
            MeshCli data = this.m_data;
            if (data != null)
            {
                // Unlike savePLY, exceptions from saving propagate to the caller.
                new StlMeshFile(data).save(fileNamePath);
            }
            else
            {
                string str = "Warning: tried to save empty mesh (ID = " + this.m_pagodaId + ") as STL";
                Mesh.log.Warn(str);
            }
            GC.KeepAlive((object)this);
        }

        public void transform(SimpleTrafo trafoToApply)
        {
            object[] args1 = new object[2]
            {
                (object) this.m_name,
                (object) this.m_isUpsideDown
            };
            Mesh.log.Trace("Mesh::transform() name: [{0}] is upside down: [{1}]", args1);
            // An identity transform changes nothing and raises no event.
            if (trafoToApply.isIdentity())
            {
                GC.KeepAlive((object)this);
            }
            else
            {
                if (this.m_trafo == null)
                    this.m_trafo = SimpleTrafo.getIdentityTransformationMatrix();
                // The trafo already stored is copied before it is combined with the new
                // transformation.
                SimpleTrafo simpleTrafo = new SimpleTrafo(this.m_trafo).getTransformed(trafoToApply);
                this.m_trafo = simpleTrafo;
                // Skipped if the mesh is empty, because there is no data to transform.
                if (this.m_data != null)
                    this.m_data.Transform(trafoToApply);
                // The flag is toggled only when the applied trafo flips Z; for example, true with
                // a Z flip becomes false, and true without one stays true.
                this.m_isUpsideDown = trafoToApply.flipsZ() ^ this.m_isUpsideDown;
                object[] args2 = new object[2]
                {
                    (object) this.m_name,
                    (object) this.m_isUpsideDown
                };
                Mesh.log.Trace("name: [{0}] is upside down after transform: [{1}]", args2);
                // Handlers receive the accumulated transformation, not trafoToApply.
                this.OnTrafoChanged(simpleTrafo);
            }
        }

        public void invert()
        {
            if (this.m_data == null)
                return;
            object[] args = new object[1]
            {
                (object) this.m_name
            };
            Mesh.log.Trace("Mesh::invert() [{0}]", args);
            // The old id is deleted before the normals are flipped, and addToPagoda then registers
            // the changed data under a new id.
            Module1.PAGDLL_DeleteObject(this.m_pagodaId);
            GC.KeepAlive((object)this);
            this.m_data.invertNormals();
            this.m_pagodaId = this.addToPagoda();
            this.OnGeometryChanged();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isUpsideDown()
        {
            return this.m_isUpsideDown;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isEmpty()
        {
            // Only the data decides this; a registered id does not make the mesh non-empty.
            return this.m_data == null;
        }

        public virtual event Action<IData3D> GeometryChanged;

        protected virtual void raise_GeometryChanged(IData3D value0)
        {
            if (this.GeometryChanged == null)
                return;
            this.GeometryChanged(value0);
        }

        public void OnGeometryChanged()
        {
            this.raise_GeometryChanged((IData3D)this);
            if (this.meshGeometryChanged == null)
                return;
            this.meshGeometryChanged(this);
        }

        public virtual event Action<IData3D, SimpleTrafo> TrafoChanged;

        protected virtual void raise_TrafoChanged(IData3D value0, SimpleTrafo value1)
        {
            if (this.TrafoChanged == null)
                return;
            this.TrafoChanged(value0, value1);
        }

        /// <summary>
        /// Unlike Measurement, both events here receive the trafo; the IData3D event fires first.
        /// </summary>
        public void OnTrafoChanged(SimpleTrafo trafo)
        {
            this.raise_TrafoChanged((IData3D)this, trafo);
            if (this.meshTrafoChanged == null)
                return;
            this.meshTrafoChanged(this, trafo);
        }



        public event Action<Mesh> meshGeometryChanged;

        protected void raise_meshGeometryChanged(Mesh value0)
        {
            if (this.meshGeometryChanged == null)
                return;
            this.meshGeometryChanged(value0);
        }







        public event Action<Mesh, SimpleTrafo> meshTrafoChanged;

        protected void raise_meshTrafoChanged(Mesh value0, SimpleTrafo value1)
        {
            if (this.meshTrafoChanged == null)
                return;
            this.meshTrafoChanged(value0, value1);
        }





        private AlneVik.MeshCli loadPly(FilePath plyFileNamePath)
        {
            // A missing file is logged and then raised as FileNotFoundException, so the PLY
            // constructor fails before registering anything.
            if (!plyFileNamePath.FileExists())
            {
                string message = "loadPLY: PLY file not found: " + (object)plyFileNamePath;
                Mesh.log.Error(message);
                throw new FileNotFoundException("PLY file not found: " + (object)plyFileNamePath);
            }
            AlneVik.MeshCli mesh = new PlyMeshFile(plyFileNamePath).getMesh();
            GC.KeepAlive((object)this);
            return mesh;
        }

        private void removeFromPagoda()
        {
            // m_pagodaId is not reset afterwards, so a later dispose deletes the same id again.
            Module1.PAGDLL_DeleteObject(this.m_pagodaId);
            GC.KeepAlive((object)this);
        }

        // Dispose
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The true path also disposes the managed mesh, while the finalization path deletes
            // only the registered id.
            if (disposing)
            {
                this.disposeManaged();
            }
            else
            {
                this.disposeUnmanaged();
            }
        }

        // Dispose
        public void Dispose()
        {
            this.Dispose(true);
            // Suppresses finalization so the registered id is not deleted a second time through
            // Dispose(false).
            GC.SuppressFinalize((object)this);
            GC.KeepAlive((object)this);
        }
    }
}
