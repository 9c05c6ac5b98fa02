/*
 * Cuts the point cloud from one dependency with each of a list of bounding volumes, yielding one
 * PointcloudMaybeMeshed per volume in the list's order. TriggerWork starts a task per volume, and
 * each of those starts a task per measurement that calls CutMeasurements.CutOneMeasurement.
 * Results are collected by blocking on the tasks in creation order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SO_Data3D;
using System.Diagnostics;
using RaltaTor;

namespace SO
{
    public class CutOperation<InputGeometryType> : GeometryTask<List<PointcloudMaybeMeshed>> where InputGeometryType : class
    {
        private readonly GeometryTask<InputGeometryType> m_geometryToCut;
        private readonly List<BoundingVolume> m_boundingVolumes;
        private bool m_disposed;
        public CutOperation(string shortName, ViewUI viewUi, GeometryTask<InputGeometryType> geometryToBeCut, List<BoundingVolume> boundingVolumes) : 
            base("Cut Operation of " + geometryToBeCut.Name, shortName, viewUi, boundingVolumes.Count)
        {
           
            m_geometryToCut = geometryToBeCut;
            m_boundingVolumes = boundingVolumes;
            AddDependency(geometryToBeCut);
            Result = new List<PointcloudMaybeMeshed>();
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
                DeleteResult();

            m_disposed = true;
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {
            Pointcloud pointcloud = m_geometryToCut.Result as Pointcloud;
            // The input must be a Pointcloud at runtime, although the generic type only requires a
            // class.
            Trace.Assert(pointcloud != null);

            var taskResults = new List<Task<PointcloudMaybeMeshed>>(m_boundingVolumes.Count);

            // With exactly one volume the input measurements are cut in place; with several, each
            // cut builds a new Measurement, so every volume sees the uncut input.
            bool inPlace = m_boundingVolumes.Count == 1;
            foreach (var boundingVolume in m_boundingVolumes)
                taskResults.Add(Task.Factory.StartNew(() => CutOneBoundingVolume(pointcloud, boundingVolume, inPlace)));
            

            foreach (var task in taskResults)
                Result.Add(task.Result);
       
            FinishedWork();
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            DeleteResult();
        }

        private PointcloudMaybeMeshed CutOneBoundingVolume(Pointcloud pointcloud, BoundingVolume boundingVolume, bool inPlace)
        {
            var taskResults = new List<Task<Measurement>>(pointcloud.getMeasurements().Count);

            foreach (var measurement in pointcloud.getMeasurements())
                taskResults.Add(Task.Factory.StartNew(() => CutMeasurements.CutOneMeasurement(measurement, boundingVolume, inPlace)));

            PointcloudMaybeMeshed listOfResults = new PointcloudMaybeMeshed();
 
            foreach (var task in taskResults)
                listOfResults.addMeasurement(task.Result);

            return listOfResults;
        }

    }

}
