/*
 * A scan post-processing step that maps a scan strategy name to an optional transformation and a
 * result index. Each measurement is handled in its own started task. If the strategy's
 * transformation is not null, the measurement is transformed and the transformation is saved into
 * its existing PCM file. The task yields the mapped result index together with the measurement.
 * Completion and reset need no state here, so those methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SO_Data3D;
using AlneVik;
using RaltaTor;

namespace SO.ScanWorkflow.ScanProcedure.DependencyGraph.Operations.Scan
{
    internal sealed class ApplyStrategyDependentTrafo : IScanPostProcessingStep
    {
        private readonly IDictionary<string, (SimpleTrafo, int)> m_trafos;

        public ApplyStrategyDependentTrafo(IDictionary<string, (SimpleTrafo, int)> trafos)
        {
            // Every index must lie between 0 and the entry count, inclusive: with two strategies,
            // indices 0, 1 and 2 pass.
            Trace.Assert(trafos.Values.All(a => a.Item2 >= 0 && a.Item2 <= trafos.Count), "Result indices must match result count");
            m_trafos = trafos;
        }

        public int ResultCount => m_trafos.Count;

        public List<Task<(int resultIndex, Measurement measurement)>> ProcessMeasurement(Measurement measurement, string strategyName, int currentResultIndex)
        {
            // An unknown strategy fails this assert; if execution goes on, an empty task list is
            // returned and the measurement is not passed on.
            Trace.Assert(m_trafos.ContainsKey(strategyName));
            if (m_trafos.TryGetValue(strategyName, out var mapping))
            {
                return new List<Task<(int resultIndex, Measurement measurement)>>(1)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // A null transformation passes the measurement through unchanged and only
                        // assigns its result index.
                        if (mapping.Item1 != null)
                        {
                            measurement.transform(mapping.Item1);
                            measurement.saveTrafoToExistingPcmFile(new PcmFilePath(measurement.getPcmFilename()));
                        }
                        return (mapping.Item2, measurement);
                    })
                };
            }
            return new List<Task<(int resultIndex, Measurement measurement)>>();
        }

        public void ScanCompleted(List<PointcloudMaybeMeshed> result, Action<PointcloudMaybeMeshed> geometryRemoved) { }

        public void Reset() { }
    }
}
