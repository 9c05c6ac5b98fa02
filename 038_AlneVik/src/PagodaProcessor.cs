/*
 * Drives a mesh-processing engine through Module1, PagodaInterfacer and ScanProcessor calls. The
 * constructor unlocks the engine and pushes default parameters. import3DData routes files by
 * extension, and setJob copies a job's settings into a PagodaProcessorParameters object that
 * setParameters clones and sends on. Each do… method runs one operation: it marks
 * myInformation.myState as Working, sets myCurrentOperation to the running step, and turns the
 * returned PAGRetVal into Finished, Canceled or Error through dealWithResultValue and
 * interpretReturnCode. The do… methods read their values from myParameters, not from the job, so
 * setJob or setParameters has to run first for a job's settings to take effect.
 */
using SO.Logging;
using BelvoVex;
using SO_Text;
using System;
using System.Collections.Generic;

namespace AlneVik
{
    internal partial class PagodaProcessor : GenericProcessor
    {
        int myNumberOfCorrespondingPoints;
        float myAverageDistanceBetweenCorrespondingPoints;

        float myCalculatedPenetrationDistance;
        int myNumberOfLowerCollisionPoints;
        int myNumberOfUpperCollisionPoints;

        /// <summary>
        /// The last parameter set handed to setParameters, stored as a clone; the do… methods read
        /// the values for their operation from here.
        /// </summary>
        PagodaProcessorParameters myParameters;

        /// <summary>
        /// The operation now running; each do… method sets it at its start, and it is reset to
        /// OPERATION_NONE once the result has been handled.
        /// </summary>
        PagodaOperation myCurrentOperation;
        /// <summary>
        /// Abort flag that turns an otherwise successful result into Canceled in
        /// dealWithResultValue and doHoleFilling; clear resets it to false.
        /// </summary>
        bool myUserAbortRequest;
        ProcessingJob myCurrentJob;
        /// <summary>
        /// Path reported by getLastProcessingResult; only a successful first write in doExport sets
        /// it, and clear resets it to null.
        /// </summary>
        FilePath myLastProcessedFilePath;

        internal PagodaProcessor()
        {
            // Unlocks the engine with the current tick count XORed with a fixed constant before
            // the scan cylinder is set and parameters are sent.
            Module1.PAGDLL_UnlockDLL(Environment.TickCount ^ 26052007);
            Module1.PAGDLL_SetScanCylinder(-1,
                                                    100,
                                                    0,
                                                    -100,
                                                    0);

            // Starts from default parameters and sends them to the engine at once, so the engine
            // begins with the values myParameters holds; a failing return code makes the
            // constructor throw.
            PagodaProcessorParameters parameters = new PagodaProcessorParameters();
            myParameters = parameters;
            setParameters(parameters);
        }

        internal override void import3DData(SO_3DData so3DData)
        {
            // Picks the import path from the file name: PCM files go to the scan import, STL, PLY
            // and MSH files go to the mesh import, and any other extension throws with that
            // extension in the message.
            if (Files.IsPCMFilename(so3DData.getFilePath().Path))
                import3DScanData(so3DData);
            else if (Files.IsSTLFilename(so3DData.getFilePath().Path))
                import3DMeshData(so3DData);
            else if (Files.IsPLYFilename(so3DData.getFilePath().Path))
                import3DMeshData(so3DData);
            else if (Files.IsMSHFilename(so3DData.getFilePath().Path))
                import3DMeshData(so3DData);
            else
                throw new Exception($"Cannot import files of type {so3DData.getFilePath().Extension}");
            // Keeps this object reachable until the import has returned, so it cannot be finalized
            // while the import call is still running.
            GC.KeepAlive(this);
        }
        internal override SO_3DData get3DData(int i)
        {
            // Index i is a position in the local container, not the engine's internal index
            // returned by getInternalPagodaIndex.
            SO_3DData toRet = myCurrent3DDataContainer.getAt(i);
            GC.KeepAlive(this);
            return toRet;
        }
        internal override void Remove(SO_3DData data)
        {
            // Removes the data from the engine by its internal index first and then from the local
            // container; the container entry is gone even when the engine reports an error, and
            // that error is thrown only afterwards.
            PAGRetVal returnValue = (PAGRetVal)Module1.PAGDLL_RemoveScanData(data.getInternalPagodaIndex());
            myCurrent3DDataContainer.Remove(data);
            Exception exception = interpretReturnCode(returnValue);
            if (exception != null) throw exception;
        }
        internal override FilePath getLastProcessingResult()
        {
            return myLastProcessedFilePath;
        }
        internal void setSkipValue(int skipValue)
        {
            // Changes only the skip value: reads the current parameters, sets one field and sends
            // the whole set again through setParameters.
            PagodaProcessorParameters parameters = getParameters();
            parameters.setSkipValue(skipValue);
            setParameters(parameters);
        }

        internal void setParameters(PagodaProcessorParameters parameters)
        {
            // The engine gets the values of a clone rather than of the passed object, and that
            // clone is what becomes myParameters.
            PagodaProcessorParameters parametersClone = parameters.getClone();
            PAGRetVal errorValue = (PAGRetVal)Module1.PAGDLL_SetParams(
                parametersClone.getConfidenceFilter(),
                parametersClone.getMergeRadius(),
                parametersClone.getSmoothingFactor(),
                parametersClone.getBorderFilter(),
                parametersClone.getSplitLimit(),
                parametersClone.getSkipValue(),
                parametersClone.getSearchRadiusFactor(),
                parametersClone.getCylFilterDistance(),
                parametersClone.getMaxHoleBorderPoints(),
                parametersClone.getMeshSearchRadiusFactor(),
                parametersClone.getMeshSearchRelativeRadiusFactor(),
                parametersClone.getMeshSearchRelativeRadiusFactorLimit()
                );
            // The subtraction settings are sent only when the general parameters were accepted;
            // otherwise the first call's error code is the one reported.
            if (PAGRetVal.PagodaResultValue_Success == errorValue)
            {
                errorValue = (PAGRetVal)Module1.PAGDLL_SetSubtractMeshParams(
                parametersClone.getMaxDifferenceForSubtration(),
                parametersClone.getMaxNormalDeviationForSubtration(),
                parametersClone.getMinimumSizeOfSubtractionResult());
            }
            // The clone is stored before the return code is checked, so myParameters holds the new
            // values even when the engine rejected them and an exception follows.
            myParameters = parametersClone;
            Exception exception = interpretReturnCode(errorValue);
            if (exception != null) throw exception;
        }

        internal void setJob(ProcessingJob job)
        {
            // Stores the job and copies the settings for its type into the parameters. Job types
            // with no branch here, and articulating jobs, leave the parameters unchanged. Every
            // other branch ends in setParameters, which can throw.
            myCurrentJob = job;
            if (job.isPagodaPureMatching())
            {
                float searchRadiusFactor = ((ProcessingJob_PagodaPureMatching)job).getSearchRadiusFactor();
                PagodaProcessorParameters parameters = getParameters();
                parameters.setSearchRadiusFactor(searchRadiusFactor);
                setParameters(parameters);
            }
            else if (job.isPagodaPureMeshing())
            {
                float mergeRadiusFactor = ((ProcessingJob_PagodaPureMeshing)job).getMergeRadiusFactor();
                float meshSearchRadiusFactor = ((ProcessingJob_PagodaPureMeshing)job).getMeshSearchRadiusFactor();
                bool bUseRelativeMode = ((ProcessingJob_PagodaPureMeshing)job).isRelativeMode();
                int splitLimit = ((ProcessingJob_PagodaPureMeshing)job).getSplitLimit();
                int smoothingFactor = ((ProcessingJob_PagodaPureMeshing)job).getSmoothingFactor();
                bool bIncludePointClouds = ((ProcessingJob_PagodaPureMeshing)job).getIncludePointClouds();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setMergeRadius(mergeRadiusFactor);
                localParameters.setSplitLimit(splitLimit);
                localParameters.setSmoothingFactor(smoothingFactor);
                // Relative mode passes the factor as the relative radius factor. Absolute mode
                // sets the relative factor to -1 and passes the factor as the absolute one; for
                // example, a factor of 2.5 in absolute mode gives relative -1 and absolute 2.5.
                if (bUseRelativeMode)
                    localParameters.setMeshSearchRelativeRadiusFactor(meshSearchRadiusFactor);
                else
                {
                    localParameters.setMeshSearchRelativeRadiusFactor(-1);
                    localParameters.setMeshSearchRadiusFactor(meshSearchRadiusFactor);
                }
                localParameters.setIncludePointClouds(bIncludePointClouds);
                setParameters(localParameters);
            }
            else if (job.isPagodaHoleFilling())
            {
                float maxAreaOfHoleOnHd = ((ProcessingJob_PagodaHoleFilling)job).getMaximumAreaSizeToBeFilled();
                int maxHoleBorderPoints = ((ProcessingJob_PagodaHoleFilling)job).getMaxHoleBorderPoints();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setMaxAreaSizeForHoleFilling(maxAreaOfHoleOnHd);
                // A border-point count of -1 keeps the count already in the parameters; any other
                // value, including 0, replaces it.
                if(-1 != maxHoleBorderPoints) localParameters.setMaxHoleBorderPoints(maxHoleBorderPoints);
                setParameters(localParameters);
            }
            else if (job.isExport())
            {
                FilePath exportPath = ((ProcessingJob_Exporting)job).myExportPath;
                FilePath exportPath2 = ((ProcessingJob_Exporting)job).myExportPath2;
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setExportPath(exportPath);
                localParameters.setExportPath2(exportPath2);
                setParameters(localParameters);
            }
            else if (job.isPagodaThinning())
            {
                float tolerance = ((ProcessingJob_PagodaThinning)job).getTolerance();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setThinningTolerance(tolerance);
                setParameters(localParameters);
            }
            else if (job.isPagodaArticulating()) { }
            else if (job.isPagodaArtefactFiltering())
            {
                float testRayDistance = ((ProcessingJob_PagodaArtefactFiltering)job).getArtefactFilteringTestRayDistance();
                float areaEnlargementSize = ((ProcessingJob_PagodaArtefactFiltering)job).getArtefactFilteringAreaEnlargementSize();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setArtefactFilteringTestRayDistance(testRayDistance);
                localParameters.setArtefactFilteringAreaEnlargementSize(areaEnlargementSize);
                setParameters(localParameters);
            }
            else if (job.isPagodaStrongArtefactFiltering())
            {
                float spikeAngle = ((ProcessingJob_PagodaStrongArtefactFiltering)job).getStrongArtefactFilteringSpikeAngle();
                int neighborRings = ((ProcessingJob_PagodaStrongArtefactFiltering)job).getStrongArtefactFilteringSpikeNeighborRings();
                float enlargementSmoothing = ((ProcessingJob_PagodaStrongArtefactFiltering)job).getStrongArtefactFilteringAreaEnlargementForSmoothing();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setStrongArtefactFilteringSpikeAngle(spikeAngle);
                localParameters.setStrongArtefactFilteringSpikeNeighborRings(neighborRings);
                localParameters.setStrongArtefactFilteringAreaEnlargementForSmoothing(enlargementSmoothing);
                setParameters(localParameters);
            }
            else if (job.isPagodaRemoveJawCollision())
            {
                float localMaximumAllowedPenetration = ((ProcessingJob_RemoveJawCollision)job).myMaximumAllowedPenetration;
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setMaximumAllowedPenetration(localMaximumAllowedPenetration);
                setParameters(localParameters);
            }
            else if (job.isPagodaSubtraction())
            {
                float localMaximumDifference = ((ProcessingJob_PagodaSubtraction)job).getDistanceTolerance();
                float localMaximumNormalDeviation = ((ProcessingJob_PagodaSubtraction)job).getMaxAllowedNormalDiff();
                int localMinTriangleCount = ((ProcessingJob_PagodaSubtraction)job).getMinNumOfTriangles();
                FilePath localPathToMinuend = ((ProcessingJob_PagodaSubtraction)job).getPathToMinuendStl();
                FilePath localPathToSubtrahend = ((ProcessingJob_PagodaSubtraction)job).getPathToSubtrahendStl();
                PagodaProcessorParameters localParameters = getParameters();
                localParameters.setMaxDifferenceForSubtration(localMaximumDifference);
                localParameters.setMaxNormalDeviationForSubtration(localMaximumNormalDeviation);
                localParameters.setMinimumSizeOfSubtractionResult(localMinTriangleCount);
                localParameters.setMinuendPathForSubtraction(localPathToMinuend);
                localParameters.setSubtrahendPathForSubtraction(localPathToSubtrahend);
                setParameters(localParameters);
            }
        }

        internal void setLoggingFileName(FilePath pathToLogFile)
        {
            // Turns logging on for the given file through ScanProcessor, and throws for any return
            // code other than success or cancel.
            int returnValue = ScanProcessor.enableLogging(1, pathToLogFile);
            Exception exception = interpretReturnCode((PAGRetVal)returnValue);
            if (exception != null) throw exception;
        }

        internal override void clear()
        {
            // Clears the engine first. The local container, the abort flag and the last result
            // path are then reset whether or not the engine call succeeded, and a failing code is
            // thrown only after that reset.
            PAGRetVal returnValue = (PAGRetVal)Module1.PAGDLL_ClearData();
            myCurrent3DDataContainer = new SO_3DDataContainer();
            myUserAbortRequest = false;
            myLastProcessedFilePath = null;
            Exception exception = interpretReturnCode(returnValue);
            if (exception != null) throw exception;
        }

        internal void doMeshing()
        {
            // When point clouds are excluded, every PointCloud entry is removed from both the
            // engine and the container before meshing; the loop walks a copied list so entries can
            // be taken out of the container during the walk.
            bool bIncludePointClouds = getParameters().getIncludePointClouds();
            if (false == bIncludePointClouds)
            {
                List<SO_3DData> lst = new List<SO_3DData>(myCurrent3DDataContainer);
                foreach (SO_3DData data in lst)
                {
                    if (data.getClassification() == SO_3DData.Classification.PointCloud)
                    {
                        Module1.PAGDLL_RemoveScanData(data.getInternalPagodaIndex());
                        myCurrent3DDataContainer.Remove(data);
                    }
                }
            }
            myCurrentOperation = PagodaOperation.OPERATION_PAGODA_MESHING;
            myInformation.myState = ProcessingState.Working;
            // Caps the engine at 10 threads on machines with more than 10 logical processors; with
            // 10 or fewer, no thread count is set here.
            if (Environment.ProcessorCount > 10)
                Module1.PAGDLL_SetNumThreads(10);
            // The code returned by the meshing call decides the final state, and
            // dealWithResultValue resets myCurrentOperation.
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_ExecuteMeshing();
            dealWithResultValue(retVal);
        }
        internal void doHoleFilling()
        {
            PagodaProcessingException exception = null;
            myCurrentOperation = PagodaOperation.OPERATION_PAGODA_HOLE_FILLING;
            myInformation.myState = ProcessingState.Working;
            // Hole filling reports by exception instead of by return code. A cancel exception ends
            // as Canceled, and any other PagodaProcessingException is stored with state Error. A
            // normal return ends as Finished unless the abort flag was set. Exceptions of other
            // types pass through and leave myCurrentOperation at OPERATION_HOLE_FILLING.
            try
            {
                PagodaInterfacer.FillHoles(myParameters.getMaxAreaSizeForHoleFilling(), myParameters.getMaxHoleBorderPoints());
                myInformation.myState = myUserAbortRequest ?
                    (ProcessingState.Canceled) : (ProcessingState.Finished);
            }
            catch (PagodaProcessingCanceledException)
            {
                myInformation.myState = ProcessingState.Canceled;
            }
            catch (PagodaProcessingException e)
            {
                exception = e;
                myInformation.myState = ProcessingState.Error;
                // Volatile.Write has release semantics, so a thread that reads the exception with
                // a volatile read also sees the Error state written just before it.
                System.Threading.Volatile.Write(ref myInformation.myException, exception);
            }
            myCurrentOperation = PagodaOperation.OPERATION_NONE;
        }
        internal void doThinning()
        {
            myCurrentOperation = PagodaOperation.OPERATION_THINNING;
            myInformation.myState = ProcessingState.Working;
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_ReduceMesh(myParameters.getThinningTolerance(), -1);
            dealWithResultValue(retVal);
        }

        internal void doExport()
        {
            myCurrentOperation = PagodaOperation.OPERATION_EXPORTING;
            myInformation.myState = ProcessingState.Working;
            PAGRetVal retVal = (PAGRetVal)ScanProcessor.writeResultMesh(-1, myParameters.getExportPath());
            dealWithResultValue(retVal);
            // The second mesh is exported only after the first write succeeded. Mesh 1 is selected
            // and written to the second path, then mesh 0 is selected again whether or not that
            // worked. dealWithResultValue runs a second time, so a failure here turns the Finished
            // state from the first write into Error.
            if (PAGRetVal.PagodaResultValue_Success == retVal)
            {
                // The first path is recorded as soon as it is written, even if the second export
                // fails afterwards.
                myLastProcessedFilePath = myParameters.getExportPath();
                if (null != myParameters.getExportPath2())
                {
                    retVal = (PAGRetVal)Module1.PAGDLL_SelectMesh(1);
                    if (PAGRetVal.PagodaResultValue_Success == retVal)
                    {
                        retVal = (PAGRetVal)ScanProcessor.writeResultMesh(-1, myParameters.getExportPath2());
                    }
                    dealWithResultValue(retVal);
                    Module1.PAGDLL_SelectMesh(0);
                }
            }
            GC.KeepAlive(this);
        }

        internal void doArtefactFiltering()
        {
            myCurrentOperation = PagodaOperation.OPERATION_ARTEFACT_FILTERING;
            myInformation.myState = ProcessingState.Working;
            // Uses the ray distance and enlargement size that setJob copied from an
            // artefact-filtering job.
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_FilterArtifacts(myParameters.getArtefactFilteringTestRayDistance(), myParameters.getArtefactFilteringAreaEnlargementSize());
            dealWithResultValue(retVal);
        }

        internal void doStrongArtefactFiltering()
        {
            myCurrentOperation = PagodaOperation.OPERATION_STRONG_ARTEFACT_FILTERING;
            myInformation.myState = ProcessingState.Working;
            // Uses the spike angle, neighbour-ring count and smoothing enlargement that setJob
            // copied from a strong artefact-filtering job.
            PAGRetVal retVal = (PAGRetVal)Module1.PAGDLL_FilterStrongArtifacts(myParameters.getStrongArtefactFilteringSpikeAngle(), myParameters.getStrongArtefactFilteringSpikeNeighborRings(), myParameters.getStrongArtefactFilteringAreaEnlargementForSmoothing());
            dealWithResultValue(retVal);
        }

        /// <summary>
        /// Maps an engine code to an exception to throw or store. Success and cancel both give
        /// null, so callers that must tell them apart check the code itself, as dealWithResultValue
        /// does. Any code outside the listed cases gets a generic exception.
        /// </summary>
        Exception interpretReturnCode(PAGRetVal retVal)
        {
            switch (retVal)
            {
                case PAGRetVal.PagodaResultValue_Success: return null;
                case PAGRetVal.PagodaResultValue_ProcessorIsLocked: return new Exception("Scan Processor Failure: The scan processing DLL is currently locked");
                case PAGRetVal.PagodaResultValue_KeyIsInvalid: return new Exception("Scan Processor Failure: The provided key is invalid");
                case PAGRetVal.PagodaResultValue_ParametersAreInvalid: return new Exception("Scan Processor Failure: The provided parameters are invalid");
                case PAGRetVal.PagodaResultValue_ResultIsInvalid: return new Exception("Scan Processor Failure: The result that was produced is invalid");
                case PAGRetVal.PagodaResultValue_MeasurementNoAddValue: return new Exception("Scan Processor Failure: Addition of the measurement failed");
                case PAGRetVal.PagodaResultValue_ProcessingFailed: return new Exception("Scan Processor Failure: The matching procedure failed");
                case PAGRetVal.PagodaResultValue_MeshProcessingFailed: return new Exception("Scan Processor Failure: The meshing procedure failed");
                case PAGRetVal.PagodaResultValue_HoleFillingFailed: return new Exception("Scan Processor Failure: The hole-filling procedure failed");
                case PAGRetVal.PagodaResultValue_Canceled: return null;
                case PAGRetVal.PagodaResultValue_Page: return new Exception("Scan Processor Failure: A memory page error occurred");
                case PAGRetVal.PagodaResultValue_Failed: return new Exception("Scan Processor Failure: A non-identifiable error occurred");
                case PAGRetVal.PagodaResultValue_Condition: return new Exception("Scan Processor Failure: A condition was invalid");
                case PAGRetVal.PagodaResultValue_CloseScan: return new Exception("Dental Scan Processor Failure: ");
                case PAGRetVal.PagodaResultValue_Temp: return new Exception("Dental Scan Processor Failure: ");
                case PAGRetVal.PagodaResultValue_WriteFailed: return new Exception("Scan Processor Failure: Could not write mesh to disk");
                case PAGRetVal.PagodaResultValue_OOC_Init_Failure: return new Exception("Scan Processor Failure: The establishment of OOC??? mode failed");
                case PAGRetVal.PagodaResultValue_MeshReductionFailed: return new Exception("Scan Processor Failure: the mesh removal procedure failed");
                default: return new Exception("The scan processor produced an error of an unrecognized type");
            }
        }
        void dealWithResultValue(PAGRetVal retVal)
        {
            // An error code gives Error with the exception stored. Otherwise the state is Finished
            // only when the code is not Canceled and no abort was requested; for example, Success
            // while myUserAbortRequest is true gives Canceled. In every case the current operation
            // is reset to OPERATION_NONE.
            Exception e = interpretReturnCode(retVal);
            if (e != null)
            {
                myInformation.myState = ProcessingState.Error;
                System.Threading.Volatile.Write(ref myInformation.myException, e);
            }
            else
            {
                if ((PAGRetVal.PagodaResultValue_Canceled != retVal) && (false == myUserAbortRequest))
                    myInformation.myState = ProcessingState.Finished;
                else myInformation.myState = ProcessingState.Canceled;
            }
            myCurrentOperation = PagodaOperation.OPERATION_NONE;
        }
    }
}
