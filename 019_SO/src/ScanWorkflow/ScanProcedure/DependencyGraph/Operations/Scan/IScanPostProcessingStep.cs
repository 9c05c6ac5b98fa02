using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SO_Data3D;
using RaltaTor;

namespace SO.ScanWorkflow.ScanProcedure.DependencyGraph.Operations.Scan
{
    /// <summary>
    /// One step of the pipeline that Scan runs on each incoming measurement: it maps a measurement
    /// with its current result index (-1 before any step) to zero or more (result index,
    /// measurement) pairs. ResultCount of the last step gives the number of result slots.
    /// </summary>
    internal interface IScanPostProcessingStep
    {
        int ResultCount { get; }

        List<Task<(int resultIndex, Measurement measurement)>> ProcessMeasurement(Measurement measurement, string strategyName, int currentResultIndex);

        void ScanCompleted(List<PointcloudMaybeMeshed> result, Action<PointcloudMaybeMeshed> geometryRemoved);

        void Reset();
    }
}
