using BelvoVex;
using RaltaTor;
using System;

namespace AlneVik
{
    internal partial class PagodaProcessor
    {
        internal PagodaProcessorParameters getParameters()
        {
            return myParameters.getClone();
        }

        internal override void abort()
        {
            myUserAbortRequest = true;
        }

        /// <summary>
        /// Hands a PCM measurement to the scan processor as a scan (its grid of points, every
        /// skip-th pixel in both directions): moved by the measurement's transformation and then
        /// by the output transformation, both in the file's micrometres, and then scaled to
        /// millimetres; invalid points and those below the confidence filter are left out.
        /// </summary>
        internal void import3DScanData(SO_3DData so3DData)
        {
            PcmStorage.PcmFile pcm = PcmStorage.PcmFile.Read(so3DData.getFilePath().Path);
            float[] xyz = (float[])pcm.Xyz.Clone();
            SimpleTrafo toMillimetres = SimpleTrafo.FromScaling(0.001, 0.001, 0.001);
            if (so3DData.getOutputTransformation() != null)
                toMillimetres = toMillimetres * so3DData.getOutputTransformation();
            (toMillimetres * new SimpleTrafo(pcm.Trafo)).transformInPlace(xyz);
            float[] confidences = new float[pcm.Width * pcm.Height];
            for (int pixel = 0; pixel < confidences.Length; pixel++)
                confidences[pixel] = pcm.IsValid(pixel) ? pcm.Confidence[pixel] : float.NaN;
            int id;
            PAGRetVal returnValue = (PAGRetVal)Module1.PAGDLL_AddScan(pcm.Width, pcm.Height, xyz, confidences, null,
                so3DData.getUseColor() ? pcm.Color : null, Math.Max(1, so3DData.getSkipFactor()), 0, 0, 0, 0, 0, null, null, 0,
                myParameters.getConfidenceFilter(), 0, out id);
            add(so3DData, returnValue, id);
        }

        /// <summary>
        /// Hands an STL, PLY or MSH mesh, moved by the output transformation, to the scan
        /// processor.
        /// </summary>
        internal void import3DMeshData(SO_3DData so3DData)
        {
            float[] vertices;
            int[] indices;
            uint[] colors = null;
            MeshFile meshFile = MeshFileFactory.createFromFile(so3DData.getFilePath());
            if (meshFile != null)
            {
                (vertices, indices, colors) = meshFile.getRawData();
            }
            else
            {
                MshMeshFile msh = new MshMeshFile(so3DData.getFilePath());
                vertices = new float[3 * msh.getNumberOfPoints()];
                indices = new int[3 * msh.getNumberOfTriangles()];
                unsafe
                {
                    fixed (float* v = vertices)
                    fixed (int* t = indices)
                    {
                        for (int i = 0; i < msh.getNumberOfPoints(); i++)
                            msh.getPoint(i, v + 3 * i, v + 3 * i + 1, v + 3 * i + 2);
                        for (int i = 0; i < msh.getNumberOfTriangles(); i++)
                            msh.getTrianglePoints(i, t + 3 * i, t + 3 * i + 1, t + 3 * i + 2);
                    }
                }
            }
            if (so3DData.getOutputTransformation() != null)
                so3DData.getOutputTransformation().transformInPlace(vertices);
            int id;
            PAGRetVal returnValue = (PAGRetVal)Module1.PAGDLL_AddMeshData(vertices.Length / 3, indices.Length / 3, vertices, indices,
                so3DData.getUseColor() ? colors : null, out id);
            add(so3DData, returnValue, id);
        }

        private void add(SO_3DData so3DData, PAGRetVal returnValue, int id)
        {
            Exception exception = interpretReturnCode(returnValue);
            if (exception != null) throw exception;
            so3DData.setInternalPagodaIndex(id);
            myCurrent3DDataContainer.Add(so3DData);
            myLastProcessedFilePath = so3DData.getFilePath();
        }

        /// <summary>
        /// Matches the imported data; the number of corresponding points and their mean distance
        /// go back into the job.
        /// </summary>
        internal void doFineMatching()
        {
            myInformation.myState = ProcessingState.Working;
            ProcessingJob_PagodaPureMatching job = (ProcessingJob_PagodaPureMatching)myCurrentJob;
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_ExecuteMatching(myParameters.getSearchRadiusFactor(), out myNumberOfCorrespondingPoints, out myAverageDistanceBetweenCorrespondingPoints);
            job.setNumberOfCorrespondingPoints(myNumberOfCorrespondingPoints);
            job.setAverageDistanceBetweenCorrespondingPoints(myAverageDistanceBetweenCorrespondingPoints);
            dealWithResultValue(retVal);
        }

        internal void doArticulating()
        {
            myInformation.myState = ProcessingState.Working;
            ProcessingJob_PagodaArticulating job = (ProcessingJob_PagodaArticulating)myCurrentJob;
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_ExecuteMatching(myParameters.getSearchRadiusFactor(), out myNumberOfCorrespondingPoints, out myAverageDistanceBetweenCorrespondingPoints);
            job.setNumberOfCorrespondingPoints(myNumberOfCorrespondingPoints);
            job.setAverageDistanceBetweenCorrespondingPoints(myAverageDistanceBetweenCorrespondingPoints);
            dealWithResultValue(retVal);
        }

        /// <summary>
        /// Measures the penetration of the two jaws (first and second mesh); the distance goes back
        /// into the job, so the main program reads it from the chain's output file.
        /// </summary>
        internal void doRemoveJawCollision()
        {
            myInformation.myState = ProcessingState.Working;
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_RemoveJawCollision(myParameters.getMaximumAllowedPenetration(),
                out myCalculatedPenetrationDistance, out myNumberOfLowerCollisionPoints, out myNumberOfUpperCollisionPoints);
            ((ProcessingJob_RemoveJawCollision)myCurrentJob).setCalculatedPenetrationDistance(myCalculatedPenetrationDistance);
            dealWithResultValue(retVal);
        }

        /// <summary>
        /// Subtracts the subtrahend mesh from the minuend mesh; the result becomes the current
        /// mesh for the following export.
        /// </summary>
        internal void doSubtraction()
        {
            myInformation.myState = ProcessingState.Working;
            PAGRetVal retVal;
            try
            {
                var minuend = new SO_3DData(myParameters.getMinuendPathForSubtraction(), true, 1, SO_3DData.Classification._NONE, null, false);
                var subtrahend = new SO_3DData(myParameters.getSubtrahendPathForSubtraction(), true, 1, SO_3DData.Classification._NONE, null, false);
                import3DMeshData(minuend);
                import3DMeshData(subtrahend);
                int resultId;
                retVal = (PAGRetVal)Module1.PAGDLL_SubtractMesh(minuend.getInternalPagodaIndex(), subtrahend.getInternalPagodaIndex(),
                    myParameters.getMaxDifferenceForSubtration(), myParameters.getMaxNormalDeviationForSubtration(),
                    myParameters.getMinimumSizeOfSubtractionResult(), out resultId);
            }
            catch (Exception e)
            {
                myInformation.myState = ProcessingState.Error;
                System.Threading.Volatile.Write(ref myInformation.myException, e);
                return;
            }
            dealWithResultValue(retVal);
        }
    }
}
