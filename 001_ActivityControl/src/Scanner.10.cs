using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlneVik;
using BelvoVex;
using RaltaTor;
using SO.ScannerInfo;
using Tools;

namespace ActivityControl
{
    /// <summary>
    /// Meshing of both jaws in the articulated position and hole filling of a mesh file (taken
    /// from the older scanner copy).
    /// </summary>
    public sealed partial class Scanner
    {
		public void StartMeshingAfterArticulation( 
            TorneLin.Articulation.Articulation articulation, 
            IList<string> listOfLowerJawScanFiles, 
            IList<string> listOfUpperJawScanFiles, 
            IList<SimpleTrafo> trafoContainerFromOriginalPosToArticulatedFineMatchedPos, 
            IProgress<int> progressCb, 
            CancellationToken cancelToken)
		{
			// PCM_LAYOUT
			int width = SensorInfo.Current.getWidth();
			int height = SensorInfo.Current.getHeight();

			float cx = 0;
			float cy = 0;
			float cz = 0;
			(cx, cy, cz) = this.m_pmts[0].EvaluateXyz((Int16)(width / 2), (Int16)(height / 2));

			// The sensor-centre point is divided by 1000 to match the unit used by the scaling
			// job.
			RaltaTor.Point3D measurementOffset = new RaltaTor.Point3D(cx / 1000.0f, cy / 1000.0f, cz / 1000.0f);

			ProcessingChain articulationLowerMeshingChain = new ProcessingChain("articulationLowerMeshingChain", ImportMethod.Pcm);
			ProcessingChain articulationUpperMeshingChain = new ProcessingChain("articulationUpperMeshingChain", ImportMethod.Pcm);
			ProcessingChain collisionChain = new ProcessingChain("CollisionCheck", ImportMethod.Pcm);
			ProcessingChain translateUpperChain = new ProcessingChain("TranslateUpperChain", ImportMethod.Pcm);
			ProcessingChain translateLowerChain = new ProcessingChain("TranslateLowerChain", ImportMethod.Pcm);

			// Each chain reports its own 0-100 value; the combined progress weights both meshing
			// chains 70%, collision 20% and both translations 10%.
			Dictionary<string, int> chainProgress = new Dictionary<string, int>()
			{
				{articulationLowerMeshingChain.Name, 0},
				{articulationUpperMeshingChain.Name, 0},
				{collisionChain.Name, 0},
				{translateUpperChain.Name, 0},
				{translateLowerChain.Name, 0},
			};
			Action<string, int> onProgress = (chain, progress) =>
			{
				int globalProgress;
				lock (chainProgress)
				{
					if (!chainProgress.ContainsKey(chain))
						return;
					chainProgress[chain] = progress;
					// Example: lower meshing 100, upper 50, rest 0 gives (150 / 200) * 70 = 52.
					// Unknown chain names are ignored so foreign events do not disturb the total.
					globalProgress = (int)((chainProgress[articulationLowerMeshingChain.Name] + chainProgress[articulationUpperMeshingChain.Name])/(2.0*100.0)*70 + chainProgress[collisionChain.Name]/100.0*20 +
					                       (chainProgress[translateUpperChain.Name] + chainProgress[translateLowerChain.Name])/(2.0*100.0)*10);
				}
				// ReSharper disable once AccessToModifiedClosure
				progressCb.Report(globalProgress);
			};
			EventHandler onProgressWrap = (s, e) =>
			{
				var progressMessage = (ProcessingProgressEvent)e;
				onProgress(progressMessage.ChainName, progressMessage.ChainProgress);
			};
			ProcessingManager.myProgressEventHandler += onProgressWrap;
			// The handler is detached on every exit, including the early returns on cancellation.
			using (new ScopeGuard(() => ProcessingManager.myProgressEventHandler -= onProgressWrap))
			{
				var lowerJawRoughTrafoToArticulatorInv = new SimpleTrafo(articulation.LowerJawRoughTrafoToArticulator);
				var lowerJawAverageFineMatchingTrafoInv = new SimpleTrafo(articulation.LowerJawAverageFineMatchingTrafo);

				if (cancelToken.IsCancellationRequested)
					return;

				// The transformation list holds all lower-jaw entries first, then all upper-jaw
				// entries, so it must contain at least the sum of both file counts.
				for (int i = 0; i < listOfLowerJawScanFiles.Count; i++)
				{
					var trafo = trafoContainerFromOriginalPosToArticulatedFineMatchedPos[i];

					// Both articulation transforms are removed in reverse order of application
					// before the matrix is stored in the scan file.
					trafo = trafo.getTransformed(lowerJawAverageFineMatchingTrafoInv.getInversed());
					trafo = trafo.getTransformed(lowerJawRoughTrafoToArticulatorInv.getInversed());
					PCMInterface.MeasurementInterface.SaveTrafoMatrix(listOfLowerJawScanFiles[i],trafo.getAsFloatArray());
				}

				var upperJawRoughTrafoToArticulatorInv = new SimpleTrafo(articulation.UpperJawRoughTrafoToArticulator);
				var upperJawAverageFineMatchingTrafoInv = new SimpleTrafo(articulation.UpperJawAverageFineMatchingTrafo);

				for (int i = 0; i < listOfUpperJawScanFiles.Count; i++)
				{
					var trafo = trafoContainerFromOriginalPosToArticulatedFineMatchedPos[i+ listOfLowerJawScanFiles.Count];

					trafo = trafo.getTransformed(upperJawAverageFineMatchingTrafoInv.getInversed());
					trafo = trafo.getTransformed(upperJawRoughTrafoToArticulatorInv.getInversed());
					PCMInterface.MeasurementInterface.SaveTrafoMatrix(listOfUpperJawScanFiles[i], trafo.getAsFloatArray());
				}

				if (cancelToken.IsCancellationRequested)
					return;

				//The skip value for import can be used to reduce the loaded images in case of memory shortage
				int importScaleMaxIndex = PCMInterface.MeasurementInterface.calculateIndexForMemorySavingSkipValueForImport(listOfLowerJawScanFiles, articulation.SkipValueForLowerJawMeshing);
				int maximumImportSkipValue = articulation.SkipValueForLowerJawMeshing + 1;
				for (int i = 0; i < listOfLowerJawScanFiles.Count; i++)
				{
					// The increased skip value is written back to the articulation object, so it
					// stays raised after this method returns.
					if (i > importScaleMaxIndex)
						articulation.SkipValueForLowerJawMeshing = maximumImportSkipValue;

					articulationLowerMeshingChain.add3DData(
						new FilePath(listOfLowerJawScanFiles[i]),
						true,
						articulation.SkipValueForLowerJawMeshing,
						SO_3DData.Classification.OriginalLowerJaw,
                        lowerJawRoughTrafoToArticulatorInv.getTransformed(lowerJawAverageFineMatchingTrafoInv),
                        true);

					if (cancelToken.IsCancellationRequested)
						return;
				}

				//The skip value for import can be used to reduce the loaded images in case of memory shortage
				importScaleMaxIndex = PCMInterface.MeasurementInterface.calculateIndexForMemorySavingSkipValueForImport(listOfUpperJawScanFiles, articulation.SkipValueForUpperJawMeshing);
				maximumImportSkipValue = articulation.SkipValueForUpperJawMeshing + 1;
				for (int i = 0; i < listOfUpperJawScanFiles.Count; i++)
				{
					if (i > importScaleMaxIndex)
						articulation.SkipValueForUpperJawMeshing = maximumImportSkipValue;

					articulationUpperMeshingChain.add3DData(
						new FilePath(listOfUpperJawScanFiles[i]),
						true,
						articulation.SkipValueForUpperJawMeshing,
						SO_3DData.Classification.OriginalUpperJaw, 
                        upperJawRoughTrafoToArticulatorInv.getTransformed(upperJawAverageFineMatchingTrafoInv),
                        true);

					if (cancelToken.IsCancellationRequested)
						return;
				}

				// Both jaw chains receive the same job sequence: meshing, hole filling, artefact
				// filtering, thinning, scaling, optional transform to the virtual articulator,
				// export.
				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(
					(float)articulation.MergeRadiusForLowerJawMeshing,
					2f,
					false,
					1000,
					1,
					false));

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_PagodaHoleFilling(
					(float)articulation.HoleFillingRadiusForLowerJawMeshing, -1));

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_PagodaStrongArtefactFiltering(
					65.0f, 2, 1f));

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_PagodaThinning(
					(float)(Settings.ThinningTolerance)));

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)(DeviceInfo.Current.Correction.MeshScaleFactor), measurementOffset));

				if (articulation.TrafoToVirtualArticulator != null)
				{
					articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(new SimpleTrafo(articulation.TrafoToVirtualArticulator)));
				}

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(articulation.LowerJawMeshFileName)));



				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(
					(float)articulation.MergeRadiusForUpperJawMeshing,
					2f,
					false,
					1000,
					1,
					false));

				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_PagodaHoleFilling(
					(float)articulation.HoleFillingRadiusForUpperJawMeshing, -1));

				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_PagodaStrongArtefactFiltering(
					65.0f, 2, 1f));

				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_PagodaThinning(
					(float)(Settings.ThinningTolerance)));

				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)DeviceInfo.Current.Correction.MeshScaleFactor, measurementOffset));

				if (articulation.TrafoToVirtualArticulator != null)
				{
					articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(new SimpleTrafo(articulation.TrafoToVirtualArticulator)));
				}

				articulationUpperMeshingChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(articulation.UpperJawMeshFileName)));



				// The two jaw chains run concurrently; this thread polls and keeps the UI message
				// loop alive while waiting.
				ProcessingManager.startProcessingChain(articulationLowerMeshingChain);
				ProcessingManager.startProcessingChain(articulationUpperMeshingChain);

				bool chainsAborted = false;
				while (ProcessingManager.isChainAlive(articulationUpperMeshingChain) || ProcessingManager.isChainAlive(articulationLowerMeshingChain))
				{
					Application.DoEvents();
					Thread.Sleep(100);

					// Cancellation aborts both chains and, after they end, deletes both partly
					// written mesh files.
					if (cancelToken.IsCancellationRequested)
					{
						ProcessingManager.abortProcessingChain(articulationUpperMeshingChain);
						ProcessingManager.abortProcessingChain(articulationLowerMeshingChain);
						chainsAborted = true;
					}
				}

				if (chainsAborted)
				{
					File.Delete(articulation.LowerJawMeshFileName);
					File.Delete(articulation.UpperJawMeshFileName);
					return;
				}

				onProgress(articulationLowerMeshingChain.Name, 100);
				onProgress(articulationUpperMeshingChain.Name, 100);
				// This scanner-mode flag ends the method after meshing, so collision progress is
				// never reported as complete.
				if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SKIP_COLLISION_CHECK"))
				{
					s_scanningLogger.Info("skipping collision check of upper and lower jaw");
					return;
				}
				// The collision chain reads the exported meshes and writes its result back over
				// the same two files.
				collisionChain.add3DData(
					new FilePath(articulation.LowerJawMeshFileName),
					true, 1,
					SO_3DData.Classification.OriginalLowerJaw, null, false);

				collisionChain.add3DData(
					new FilePath(articulation.UpperJawMeshFileName),
					true, 1,
					SO_3DData.Classification.OriginalUpperJaw, null, false);

				collisionChain.addProcessingJob(new ProcessingJob_RemoveJawCollision(500f));
				collisionChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(articulation.LowerJawMeshFileName), new FilePath(articulation.UpperJawMeshFileName)));

				ProcessingManager.startProcessingChain(collisionChain);

				chainsAborted = false;
				while (ProcessingManager.isChainAlive(collisionChain))
				{
					Application.DoEvents();
					Thread.Sleep(100);

					if (cancelToken.IsCancellationRequested)
					{
						ProcessingManager.abortProcessingChain(collisionChain);
						chainsAborted = true;
					}
				}

				onProgress(collisionChain.Name, 100);
				if (chainsAborted)
				{
					File.Delete(articulation.LowerJawMeshFileName);
					File.Delete(articulation.UpperJawMeshFileName);
					return;
				}

				// The penetration distance is read from the chain's output file, not from the
				// in-memory chain.
				var collisionResult = ProcessingChain.fromXmlFile(collisionChain.getPathToOutputFile());
				var p = collisionResult.getRemoveJawCollisionJob().getCalculatedPenetrationDistance();

				// A negative distance means the jaws intersect; zero or positive leaves the meshes
				// unchanged.
				if (p < 0)
				{
					// general constants
					float minRelativeMinDistance = 50f;
					float minRelativeFractionOfCollisionDepth = 0.75f;
					
					// calculate needed opening
					float collisionDepth = -p * 1000f;

					float distanceToMaintain = 0f;

					if (collisionDepth > minRelativeMinDistance)
					{
						distanceToMaintain = minRelativeMinDistance;
					}
					else
					{
						distanceToMaintain = (float)(collisionDepth * minRelativeFractionOfCollisionDepth);
					}

					// The gap is split evenly: the upper jaw moves toward negative z, the lower
					// toward positive z.
					float upperJawDistance = -distanceToMaintain / 2f;
					float lowerJawDistance = distanceToMaintain / 2f;

					SimpleTrafo upperTrafo = SimpleTrafo.getIdentityTransformationMatrix();
					upperTrafo = upperTrafo.getTranslated(new RaltaTor.Vector3D(0f, 0f, upperJawDistance));
					translateUpperChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(upperTrafo));
					translateUpperChain.add3DData(
						new FilePath(articulation.UpperJawMeshFileName), true, 1,
						SO_3DData.Classification.OriginalUpperJaw, null, true);
					ProcessingManager.startProcessingChain(translateUpperChain);

					SimpleTrafo lowerTrafo = SimpleTrafo.getIdentityTransformationMatrix();
					lowerTrafo = lowerTrafo.getTranslated(new RaltaTor.Vector3D(0f, 0f, lowerJawDistance));
					translateLowerChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(lowerTrafo));
					translateLowerChain.add3DData(
						new FilePath(articulation.LowerJawMeshFileName), true, 1,
						SO_3DData.Classification.OriginalLowerJaw, null, true);
					ProcessingManager.startProcessingChain(translateLowerChain);

					chainsAborted = false;
					while (ProcessingManager.isChainAlive(translateUpperChain) || ProcessingManager.isChainAlive(translateLowerChain))
					{
						Application.DoEvents();
						Thread.Sleep(100);

						if (cancelToken.IsCancellationRequested)
						{
							ProcessingManager.abortProcessingChain(translateUpperChain);
							ProcessingManager.abortProcessingChain(translateLowerChain);
							chainsAborted = true;
						}
					}

					// purge output files if cancellation request
					if (chainsAborted)
					{
						File.Delete(articulation.LowerJawMeshFileName);
						File.Delete(articulation.UpperJawMeshFileName);
						return;
					}
				}

				// Reached also when no translation was needed, so progress ends at 100 either way.
				onProgress(translateUpperChain.Name, 100);
				onProgress(translateLowerChain.Name, 100);
			}
		}

        /// <summary>
        /// Rellena los huecos de la malla del fichero y la sobrescribe
        /// </summary>
        public bool DoFileHoleFilling(string filename, float fillValue, Action<int> reportProgress)
        {
            // Returns false without touching anything when the file is missing or not a mesh name.
            if (!File.Exists(filename) || !Files.IsMeshFilename(filename))
                return false;

            PagodaObject pago = null;
            try // finally to ensure deletion of unmanaged resources after processing
            {
                MeshFile meshFile = MeshFileFactory.createFromFile(new FilePath(filename));

                pago = AddMeshToPagoda(meshFile);

                reportProgress(10);

                // With offset 10 and factor 0.8, the native fill progress is reported between the
                // explicit 10 and 90 calls.
                PagodaLibWrapper.PAGProgressCallbackProc progress = (percent, userData) =>
                {
                    reportProgress(10 + (int)(0.8f * percent));
                    return 0;
                };

                {
                    var retVal = PagodaLibWrapper.PAGDLL_FillHoles(pago.Id, fillValue, 100000, progress, IntPtr.Zero);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_FillHoles failed: {0}", retVal));

                    reportProgress(90);

                    int numVertices, numFacets;
                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshInfo(pago.Id, out numVertices, out numFacets);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshInfo failed: {0}", retVal));

                    // Vertices and normals hold three floats per vertex and facets three indices
                    // per triangle. Colours hold one value per vertex and are fetched only when
                    // the source mesh had them.
                    float[] vertices = new float[3 * numVertices];
                    float[] normal = new float[3 * numVertices];
                    int[] facets = new int[3 * numFacets];
                    uint[] colors = meshFile.HasColor ? new uint[numVertices] : null;

                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshData(pago.Id, vertices, normal, null, facets, colors);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshData failed: {0}", retVal));

                    AlneVik.MeshCli newMesh = new AlneVik.MeshCli(new System.Collections.Generic.List<float>(vertices),
                        AlneVik.VertexCli.FromFloats(normal),
                        new System.Collections.Generic.List<int>(facets),
                        colors != null ? new System.Collections.Generic.List<uint>(colors) : null,
                        colors != null,
                        meshFile.IsMonochrome);

                    // overwrite the mesh file at its own path
                    if (filename.EndsWith(".ply", StringComparison.InvariantCultureIgnoreCase)) new PlyMeshFile(newMesh).save(new BelvoVex.FilePath(filename));
                    else if (filename.EndsWith(".stl", StringComparison.InvariantCultureIgnoreCase)) new StlMeshFile(newMesh).save(new BelvoVex.FilePath(filename));

                    reportProgress(100);
                }
            }
            catch (Exception ex)
            {
                s_scanningLogger.Error(ex, "During hole filling.");
                return false;
            }
            finally
            {
                if (pago != null)
                {
                    // Frees the native mesh whether the fill succeeded or threw.
                    pago.Dispose();
                }
            }

            // The result reports whether the file still exists, not whether it was rewritten.
            return System.IO.File.Exists(filename);
        }

        /// <summary>
        /// The 2D prescan (taken from the older scanner copy): two shots merged into one overview image
        /// of the given size around the sensor's calibrated center. zElevator without a value: the
        /// elevator is not moved. The virtual scanner gives a drawn placeholder image.
        /// </summary>
        public PrescanInfo Perform2DScan(int width2DCompletePrescan, int height2DCompletePrescan, float? zElevator)
        {
            var prescanInfo = new PrescanInfo();
            int sensorWidth = SensorInfo.Current.getWidth(), sensorHeight = SensorInfo.Current.getHeight();
            var (xMinPmt, yMinPmt, zMinPmt) = m_pmts[0].EvaluateXyz((short)0, (short)0);
            var (xMaxPmt, yMaxPmt, zMaxPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth - 1), (short)(sensorHeight - 1));
            var (xCenterPmt, yCenterPmt, zCenterPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth / 2 - 1), (short)(sensorHeight / 2 - 1));
            var widthPmt = Math.Abs(xMaxPmt - xMinPmt);
            prescanInfo.setCoveredWidth((int)widthPmt);
            prescanInfo.setCoveredHeight((int)(widthPmt * ((float)height2DCompletePrescan / width2DCompletePrescan)));
            prescanInfo.setCenterPoint(new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt - 1000 * zElevator.GetValueOrDefault()));
            prescanInfo.setPxWidth(width2DCompletePrescan);
            prescanInfo.setPxHeight(height2DCompletePrescan);

            System.Drawing.Bitmap image;
            if (VirtualScannerEnabled)
            {
                image = new System.Drawing.Bitmap(width2DCompletePrescan, height2DCompletePrescan);
                using (var graphics = System.Drawing.Graphics.FromImage(image))
                {
                    var format = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
                    graphics.DrawString("2D Scan Image", new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 80), System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, image.Width, image.Height), format);
                }
            }
            else
            {
                var img2DScanBuffer = new byte[width2DCompletePrescan * height2DCompletePrescan];
                var imagesAndTrafos = Take2DScanImages(sensorWidth, sensorHeight, zElevator);
                if (imagesAndTrafos == null)
                    throw new Exception("Failed to capture 2D scan images");
                Combine2DScanImages(imagesAndTrafos, new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt), new Vector3D(xMinPmt, yMinPmt, zCenterPmt), new Vector3D(xMaxPmt, yMaxPmt, zCenterPmt), sensorWidth, sensorHeight, width2DCompletePrescan, height2DCompletePrescan, prescanInfo, img2DScanBuffer);
                image = new System.Drawing.Bitmap(width2DCompletePrescan, height2DCompletePrescan, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                var data = image.LockBits(new System.Drawing.Rectangle(0, 0, width2DCompletePrescan, height2DCompletePrescan), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                System.Runtime.InteropServices.Marshal.Copy(img2DScanBuffer, 0, data.Scan0, img2DScanBuffer.Length);
                image.UnlockBits(data);
                // grey ramp palette for the 8bpp image
                var palette = image.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
                image.Palette = palette;
            }
            prescanInfo.setPrescanImage(image);
            return prescanInfo;
        }

        /// <summary>
        /// The scanner calibration. Its steps (sensor and mesh correction factors, camera alignment, axis
        /// calibration) stand only in the older scanner copy, and two of them are declared nowhere in this
        /// tree: nothing is calibrated, the caller keeps the previous correction data.
        /// </summary>
        public bool PerformScannerCalibration(bool bValidationMode)
        {
            if (DeviceInfo.Current.Correction.Reference == null)
            {
                throw new Exception($"{nameof(PerformScannerCalibration)} failed. Reference values for the cylinder height and half sphere distance are missing.");
            }
            s_scanningLogger.Error("Scanner calibration is not available: its calibration steps are missing.");
            return false;
        }
    }
}
