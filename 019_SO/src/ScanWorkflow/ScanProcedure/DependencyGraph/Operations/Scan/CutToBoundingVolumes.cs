/*
 * Splits each incoming measurement into one cut per bounding volume, running each cut on its own
 * task and tagging it with the volume's list position as its result index. After the scan, the
 * configured number of smallest result geometries are emptied and their volumes stop receiving
 * cuts until Reset marks them all active again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SO_Data3D;
using RaltaTor;

namespace SO.ScanWorkflow.ScanProcedure.DependencyGraph.Operations.Scan
{
    internal sealed class CutToBoundingVolumes : IScanPostProcessingStep
    {
        private readonly int m_numberOfVolumesExpectedToBeEmpty;
        /// <summary>
        /// List position is the result index, so it must stay aligned with the scan's result
        /// geometries; the flag turns false once that volume's geometry has been purged.
        /// </summary>
        private readonly List<(bool remaining, BoundingVolume)> m_boundingVolumes;

        public CutToBoundingVolumes(List<BoundingVolume> boundingVolumes,
            int numberOfVolumesExpectedToBeEmpty
        )
        { 
            m_boundingVolumes = boundingVolumes.Select(a => (true, a)).ToList();
            m_numberOfVolumesExpectedToBeEmpty = numberOfVolumesExpectedToBeEmpty;
        }
        
        public int ResultCount => m_boundingVolumes.Count;

        public List<Task<(int, Measurement)>> ProcessMeasurement(Measurement measurement, string a, int currentResultIndex)
        {
            // An index of -1 marks a measurement that no earlier step has assigned to a result.
            System.Diagnostics.Trace.Assert(currentResultIndex == -1, "CutToBoundingVolumes pre-processing step expects to be the first in the post-processing pipeline");

            // True only when a single volume is still active, that is, when only one task receives
            // this measurement.
            var inPlace = m_boundingVolumes.Count(b => b.remaining) == 1;
            return m_boundingVolumes
                .Select((boundingVolume, resultIndex) => (boundingVolume, resultIndex))
                .Where(e => e.boundingVolume.remaining)
                .Select(_ =>
                {
                    return System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        return (_.resultIndex, CutMeasurements.CutOneMeasurement(measurement, _.boundingVolume.Item2, inPlace: inPlace));
                    });
                })
                .ToList();
        }
        
        public void ScanCompleted(List<PointcloudMaybeMeshed> result, Action<PointcloudMaybeMeshed> geometryRemoved)
        {
            System.Diagnostics.Trace.Assert(result != null && geometryRemoved != null);
            PurgeSmallestGeometries(result, m_numberOfVolumesExpectedToBeEmpty, geometryRemoved);
        }

        public void Reset()
        {
            for (var i = 0; i < m_boundingVolumes.Count; i++)
            {
                m_boundingVolumes[i] = (true, m_boundingVolumes[i].Item2);
            }
        }
        
        /// <summary>
        /// Example: sizes [500, 20, 900] with one to purge sort to 20, 500, 900, so result 1 is
        /// emptied and its volume is no longer cut. Equal sizes may land in either order because
        /// List.Sort is unstable.
        /// </summary>
        private void PurgeSmallestGeometries(List<PointcloudMaybeMeshed> result, int numberOfGeometriesToPurge, Action<PointcloudMaybeMeshed> geometryRemoved)
        {
            if (numberOfGeometriesToPurge <= 0)
            {
                return;
            }
            System.Diagnostics.Trace.Assert(result.Count == m_boundingVolumes.Count);
            System.Diagnostics.Trace.Assert(numberOfGeometriesToPurge <= result.Count);
        
            var sizeTasks = new List<Task<int>>();
            foreach (var r in result)
            {
                var task = Task.Factory.StartNew(r.calcSize);
                sizeTasks.Add(task);
            }

            // Every size must be known before sorting, so this waits for all the tasks.
            Task.WaitAll(sizeTasks.ToArray());
            var sizeAndResultIdxList = sizeTasks.Select((task, resultIdx) => (task.Result, resultIdx)).ToList();
            sizeAndResultIdxList.Sort((a, b) => a.Result.CompareTo(b.Result));
            foreach (var sizeAndResultIdx in sizeAndResultIdxList.Take(numberOfGeometriesToPurge))
            {
                var resultIdx = sizeAndResultIdx.resultIdx;
                result[resultIdx].removeAllMeasurements();
                geometryRemoved(result[resultIdx]);
                m_boundingVolumes[resultIdx] = (false, m_boundingVolumes[resultIdx].Item2);
            }
        }
    }
}
