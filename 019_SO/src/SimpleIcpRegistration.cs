/*
 * Registers a set of movable geometries against a set of fixed ones with multi-view ICP. The
 * result holds one list of transforms per movable geometry, with one transform per measurement.
 * TriggerWork pools the measurements of each set in list order, passes both pools to multiICP, and
 * slices the flat transform list back into one list per movable geometry. If the call throws,
 * every movable measurement gets an identity transform instead, so the result has the same shape.
 * All geometries are dependencies.
 */
using SO_Data3D;
using RaltaTor;
using AlneVik;
using System.Linq;
using System;
using ScanModeling;
using System.Collections.Generic;
using Tools;
using SO.Resources;

namespace SO
{
    public class SimpleIcpRegistration : GeometryTask<List<List<SimpleTrafo>>>
    {
        private readonly List<GeometryTask<PointcloudMaybeMeshed>> m_fixedGeometries;
        private readonly List<GeometryTask<PointcloudMaybeMeshed>> m_movableGeometries;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public SimpleIcpRegistration(ViewUI viewUi, List<GeometryTask<PointcloudMaybeMeshed>> fixedGeometries, List<GeometryTask<PointcloudMaybeMeshed>> movableGeometries) :
            base($"Simple ICP-Registration of fixed: [{string.Join(", ", GetNames(fixedGeometries))}] and movable: {string.Join(", ", GetNames(movableGeometries))}]", "ICP", viewUi, 4)
        {
            m_fixedGeometries = fixedGeometries;
            m_movableGeometries = movableGeometries;

            Result = new List<List<SimpleTrafo>>();

            foreach (GeometryTask<PointcloudMaybeMeshed> step in fixedGeometries)
            {
                AddDependency(step);
            }

            foreach (GeometryTask<PointcloudMaybeMeshed> step in m_movableGeometries)
            {
                AddDependency(step);
            }

            Progress.WaitMessage = s_resources.OperationName_CalcMatching;
        }

        /// <summary>
        /// This method is static because it is called inside the base-constructor argument, where
        /// no instance members can be used yet.
        /// </summary>
        private static List<string> GetNames(List<GeometryTask<PointcloudMaybeMeshed>> items)
        {
            List<string> names = new List<string>();

            foreach (GeometryTask<PointcloudMaybeMeshed> geometry in items)
            {
                names.Add(geometry.Name);
            }

            return names;
        }

        protected override void TriggerWork()
        {
            // Result is created once in the constructor and reused, so entries from a previous run
            // are removed first.
            Result.Clear();

            if (SO.Logging.Logger.LogLevel >= SO.Logging.LogLevel.Debug)
            {
                // Only the first fixed geometry and the first movable geometry are logged, and an
                // empty list throws here when debug logging is on.
                Tuple<Point3D, Point3D> fixedBBox = m_fixedGeometries[0].Result.calculateBoundingBox();
                m_logger.Debug("Registration fixed geometry:    (" + fixedBBox.Item1.X + " " + fixedBBox.Item1.Y + " " + fixedBBox.Item1.Z + ") - (" + fixedBBox.Item2.X + " " + fixedBBox.Item2.Y + " " + fixedBBox.Item2.Z + ")");
                Tuple<Point3D, Point3D> movableBBox = m_movableGeometries[0].Result.calculateBoundingBox();
                m_logger.Debug("Registration movable geometry:  (" + movableBBox.Item1.X + " " + movableBBox.Item1.Y + " " + movableBBox.Item1.Z + ") - (" + movableBBox.Item2.X + " " + movableBBox.Item2.Y + " " + movableBBox.Item2.Z + ")");
            }

            List<Measurement> movableMeas = new List<Measurement>();
            // The measurements are flattened in geometry order, and the slicing below depends on
            // that same order.
            foreach (GeometryTask<PointcloudMaybeMeshed> geometry in m_movableGeometries)
            {
                movableMeas.AddRange(geometry.Result.getMeasurements());
            }

            List<Measurement> fixedMeas = new List<Measurement>();
            foreach (GeometryTask<PointcloudMaybeMeshed> geometry in m_fixedGeometries)
            {
                fixedMeas.AddRange(geometry.Result.getMeasurements());
            }
            try
            {
                List<SimpleTrafo> trafos = PagodaHelper.multiICP(fixedMeas, movableMeas, false, 50, Progress);
                // A null return leaves Result empty.
                if (trafos != null)
                {
                    // `it` walks the flat list: if movable A has 2 measurements and B has 3, A
                    // gets trafos[0..1] and B gets trafos[2..4].
                    int it = 0;
                    foreach (GeometryTask<PointcloudMaybeMeshed> geometry in m_movableGeometries)
                    {
                        List<SimpleTrafo> result = new List<SimpleTrafo>();

                        foreach (Measurement meas in geometry.Result.getMeasurements())
                        {
                            SimpleTrafo trafo = trafos[it++];
                            result.Add(trafo);
                        }

                        Result.Add(result);
                    }
                }
            }
            catch(Exception e)
            {
                m_logger.Error(e.Message);
                foreach (GeometryTask<PointcloudMaybeMeshed> geometry in m_movableGeometries)
                {
                    List<SimpleTrafo> result = new List<SimpleTrafo>();

                    foreach (Measurement meas in geometry.Result.getMeasurements())
                    {
                        SimpleTrafo trafo = SimpleTrafo.getIdentityTransformationMatrix();
                        result.Add(trafo);
                    }

                    Result.Add(result);
                }
            }
            // This is reached after success, after a null return and after an exception alike.
            FinishedWork();
        }

    }
}
