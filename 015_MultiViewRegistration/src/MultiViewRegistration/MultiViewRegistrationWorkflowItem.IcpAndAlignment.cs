using System;
using System.Collections.Generic;
using System.Threading;
using MathNet.Numerics.LinearAlgebra;
using SO_Registration;

namespace MultiViewRegistration
{
    public abstract partial class MultiViewRegistrationWorkflowItem
    {
        /// <summary>
        /// Refines the registration of source to master by ICP on their current points in the
        /// scan-processing engine; the correction goes into the fine transformation of the source
        /// (PagodaResourceTable) and onto its viewer object. Without useRoughAlignmentICP the rough
        /// alignment stands as it is. The engine always takes all valid scans of the master as
        /// reference, so fixWholeMaster changes nothing here.
        /// </summary>
        /// <returns><c>True</c> if ICP converged.</returns>
        public static unsafe bool DoICP(AbstractUserInterface ui, RegistrationObjectDesc master, RegistrationObjectDesc source,
            ViewerObject voMaster, ViewerObject voSource, bool fixWholeMaster, bool useRoughAlignmentICP)
        {
            bool result = true;
            Matrix4f delta = new Matrix4f();
            delta.SetIdentity();
            ui.IsBusy = true;
            MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::MultiViewRegistrationWorkflowItem::DoICP");
            try
            {
                PagodaResourceTable.ObjectInfo masterInfo = PagodaResourceTable.Instance().NeedObjectInfo(master.ObjectName);
                PagodaResourceTable.ObjectInfo sourceInfo = PagodaResourceTable.Instance().NeedObjectInfo(source.ObjectName);
                if (useRoughAlignmentICP)
                {
                    float[] trafo = delta.Data();
                    IPointCloud* fixedCloud = Engine.SO_Reg_CreatePointCloud(CurrentPoints(masterInfo, masterInfo.ValidScanIDsToArray()));
                    IPointCloud* moving = Engine.SO_Reg_CreatePointCloud(CurrentPoints(sourceInfo, sourceInfo.ValidScanIDsForICPToArray()));
                    try
                    {
                        result = Engine.SO_Reg_ICP(fixedCloud, moving, source.ManualRegICPSearchRadFac, 50, trafo) >= 0;
                    }
                    finally
                    {
                        Engine.SO_Reg_DeletePointCloud(fixedCloud);
                        Engine.SO_Reg_DeletePointCloud(moving);
                    }
                }
                if (result)
                {
                    for (int n = 0; n < sourceInfo.Count; n++)
                    {
                        sourceInfo.get_FineTrafo(n).Assign(Matrix4f.Multiply(delta, sourceInfo.get_FineTrafo(n)));
                        sourceInfo.TransformScan(n, delta);
                    }
                    // The master is the reference: its identity transformations are its registration.
                    masterInfo.IsRoughTrafoValid = true;
                    masterInfo.IsFineTrafoValid = true;
                }
                sourceInfo.IsFineTrafoValid = result;
                sourceInfo.HasRegFailed = !result;
            }
            finally
            {
                Monitor.Exit(PagodaResourceTable.LockObject());
                ui.IsBusy = false;
            }
            if (result && voSource != null)
            {
                voSource.Transform(delta);
                voSource.Owner.PerformRefresh();
            }
            return result;
        }

        /// <summary>
        /// The points of the given scans of an object, where the scan-processing engine has them now.
        /// </summary>
        private static float[] CurrentPoints(PagodaResourceTable.ObjectInfo info, int[] scanIDs)
        {
            var points = new List<float>();
            foreach (int id in scanIDs)
            {
                int numPts, numTris;
                if (AlneVik.Module1.PAGDLL_GetTriMeshInfo(id, out numPts, out numTris) != 0)
                    continue;
                float[] pts = new float[3 * numPts];
                AlneVik.Module1.PAGDLL_GetTriMeshData(id, pts, new int[3 * numTris], null);
                points.AddRange(pts);
            }
            return points.ToArray();
        }

        /// <summary>
        /// The rigid transformation that maps the source points best (least squares) onto the
        /// master points with the same index (Kabsch: SVD of the cross-covariance).
        /// </summary>
        protected static Matrix4f FindBestMatchTrafo(List<Point3D> source, List<Point3D> master)
        {
            int n = Math.Min(source.Count, master.Count);
            var cs = Vector<double>.Build.Dense(3);
            var cm = Vector<double>.Build.Dense(3);
            for (int i = 0; i < n; i++)
                for (int k = 0; k < 3; k++)
                {
                    cs[k] += source[i][k] / n;
                    cm[k] += master[i][k] / n;
                }
            var h = Matrix<double>.Build.Dense(3, 3);
            for (int i = 0; i < n; i++)
                for (int a = 0; a < 3; a++)
                    for (int b = 0; b < 3; b++)
                        h[a, b] += (source[i][a] - cs[a]) * (master[i][b] - cm[b]);
            var svd = h.Svd(true);
            Matrix<double> v = svd.VT.Transpose(), ut = svd.U.Transpose();
            var d = Matrix<double>.Build.DenseIdentity(3);
            d[2, 2] = Math.Sign((v * ut).Determinant()) < 0 ? -1 : 1;
            Matrix<double> r = v * d * ut;
            Vector<double> t = cm - r * cs;
            Matrix4f result = new Matrix4f();
            result.SetIdentity();
            for (int a = 0; a < 3; a++)
            {
                for (int b = 0; b < 3; b++)
                    result[a, b] = (float)r[a, b];
                result[a, 3] = (float)t[a];
            }
            return result;
        }

        /// <summary>
        /// Aligns the object by the two views: the object as the source view shows it is moved to
        /// where the master view shows the master, i.e. by the inverse of the master view's camera
        /// after the source view's camera.
        /// </summary>
        protected Matrix4f DoViewBasedAlignment(int iObj)
        {
            Matrix4f result = Matrix4f.Multiply(ViewTrafo(MasterView).Inverse(), ViewTrafo(SourceView));
            ViewerObject voS = Owner.GetViewerObject(iObj);
            voS.ResetScanTrafos();
            voS.Transform(result);
            return result;
        }

        /// <summary>
        /// The camera of a view: world to view coordinates (axes wx, wy and their cross product,
        /// around the view centre).
        /// </summary>
        private static Matrix4f ViewTrafo(AxSO_3DVCONTROLLib.AxSO_3DVControl view)
        {
            float wx1 = 1, wx2 = 0, wx3 = 0, wy1 = 0, wy2 = 1, wy3 = 0, cx = 0, cy = 0, cz = 0, zoom = 1;
            view.GetViewParams(ref wx1, ref wx2, ref wx3, ref wy1, ref wy2, ref wy3, ref cx, ref cy, ref cz, ref zoom);
            float[] x = { wx1, wx2, wx3 }, y = { wy1, wy2, wy3 };
            float[] z = { x[1] * y[2] - x[2] * y[1], x[2] * y[0] - x[0] * y[2], x[0] * y[1] - x[1] * y[0] };
            float[] c = { cx, cy, cz };
            Matrix4f m = new Matrix4f();
            m.SetIdentity();
            float[][] rows = { x, y, z };
            for (int a = 0; a < 3; a++)
            {
                for (int b = 0; b < 3; b++)
                    m[a, b] = rows[a][b];
                m[a, 3] = -(rows[a][0] * c[0] + rows[a][1] * c[1] + rows[a][2] * c[2]);
            }
            return m;
        }

        /// <summary>
        /// For vest scans: refines both jaws once more by ICP against the vest scan; the correction
        /// goes into their extra jaw transformations. Other tasks have no extra jaw step.
        /// </summary>
        /// <returns><c>True</c> if ICP converged for both jaws.</returns>
        public virtual unsafe bool DoExtraJawICP()
        {
            var desc = Owner.Description as VestScanRegistrationTaskDesc;
            if (desc == null)
                return true;
            bool result = true;
            MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::MultiViewRegistrationWorkflowItem::DoExtraJawICP");
            try
            {
                PagodaResourceTable.ObjectInfo vestInfo = PagodaResourceTable.Instance().NeedObjectInfo(desc.VestScan.ObjectName);
                foreach (RegistrationObjectDesc jaw in new[] { desc.UpperJaw, desc.LowerJaw })
                {
                    PagodaResourceTable.ObjectInfo jawInfo = PagodaResourceTable.Instance().NeedObjectInfo(jaw.ObjectName);
                    Matrix4f delta = new Matrix4f();
                    delta.SetIdentity();
                    IPointCloud* fixedCloud = Engine.SO_Reg_CreatePointCloud(CurrentPoints(vestInfo, vestInfo.ValidScanIDsToArray()));
                    IPointCloud* moving = Engine.SO_Reg_CreatePointCloud(CurrentPoints(jawInfo, jawInfo.ValidScanIDsForICPToArray()));
                    bool ok;
                    try
                    {
                        ok = Engine.SO_Reg_ICP(fixedCloud, moving, desc.ExtraJawICPSearchRadFac, 50, delta.Data()) >= 0;
                    }
                    finally
                    {
                        Engine.SO_Reg_DeletePointCloud(fixedCloud);
                        Engine.SO_Reg_DeletePointCloud(moving);
                    }
                    if (ok)
                    {
                        for (int n = 0; n < jawInfo.Count; n++)
                        {
                            jawInfo.get_ExtraJawTrafo(n).Assign(Matrix4f.Multiply(delta, jawInfo.get_ExtraJawTrafo(n)));
                            jawInfo.TransformScan(n, delta);
                        }
                        Owner.GetViewerObject(jaw == desc.UpperJaw ? 1 : 2).Transform(delta);
                    }
                    jawInfo.IsExtraJawTrafoValid = ok;
                    result &= ok;
                }
                vestInfo.IsExtraJawTrafoValid = true;
            }
            finally
            {
                Monitor.Exit(PagodaResourceTable.LockObject());
            }
            return result;
        }
    }
}
