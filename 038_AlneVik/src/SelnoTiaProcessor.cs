using BelvoVex;
using RaltaTor;
using System;

namespace AlneVik
{
    /// <summary>
    /// Runs the scaling and transforming jobs on the current result mesh of the scan processor.
    /// The job's value is copied in before the worker thread starts.
    /// </summary>
    internal class SelnoTiaProcessor : GenericProcessor
    {
        private float myScalingFactor = 1.0f;
        private SimpleTrafo myTransformation;

        internal void setScalingFactor(float scalingFactor) { myScalingFactor = scalingFactor; }
        internal void setTransformation(SimpleTrafo transformation) { myTransformation = transformation; }

        internal override FilePath getLastProcessingResult() { return null; }

        internal void doScaling()
        {
            float factor = myScalingFactor;
            run(points => { for (int i = 0; i < points.Length; i++) points[i] *= factor; });
        }

        /// <summary>
        /// The transformation is in micrometres, as the PCM trafos it is made of; the mesh is in millimetres.
        /// </summary>
        internal void doTransforming()
        {
            SimpleTrafo trafo = SimpleTrafo.FromScaling(0.001, 0.001, 0.001) * myTransformation * SimpleTrafo.FromScaling(1000, 1000, 1000);
            run(points => trafo.transformInPlace(points));
        }

        /// <summary>
        /// Reads every result mesh of the scan processor, changes its points and writes them back.
        /// </summary>
        private void run(Action<float[]> changePoints)
        {
            myInformation.myState = ProcessingState.Working;
            try
            {
                int numMeshes = Module1.PAGDLL_GetNumResultMeshes();
                for (int m = 0; m < numMeshes; m++)
                {
                    check(Module1.PAGDLL_SelectMesh(m));
                    check(Module1.PAGDLL_GetTriMeshInfo(-1, out int numPts, out int numTris));
                    float[] points = new float[3 * numPts];
                    check(Module1.PAGDLL_GetTriMeshData(-1, points, new int[3 * numTris], null));
                    changePoints(points);
                    check(Module1.PAGDLL_SetTriMeshPoints(-1, points));
                    System.Threading.Volatile.Write(ref myInformation.myProgress, 100 * (m + 1) / numMeshes);
                }
                Module1.PAGDLL_SelectMesh(0);
                myInformation.myState = ProcessingState.Finished;
            }
            catch (Exception e)
            {
                System.Threading.Volatile.Write(ref myInformation.myException, e);
                myInformation.myState = ProcessingState.Error;
            }
        }

        private static void check(int returnValue)
        {
            PagodaProcessingException exception = PagodaProcessingException.FromReturnCode((PAGRetVal)returnValue);
            if (exception != null) throw exception;
        }
    }
}
