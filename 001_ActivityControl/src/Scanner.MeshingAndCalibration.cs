/*
 * Builds jaw meshes from articulated scans, fills holes in a mesh file, produces a 2D prescan
 * image and runs the scanner calibration. Meshing, collision removal and the calibration mesh are
 * ProcessingChain objects started on the static ProcessingManager and polled every 100 ms until no
 * longer alive, with cancellation or the abort flag aborting them. The calibration runs its steps
 * in a fixed order; each writes into DeviceInfo.Current.Correction or the axes fine matrix in
 * memory, and the device file is saved only after every step succeeds. m_pmts[0] maps sensor
 * pixels to positions for both the meshing offset and the prescan geometry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ActivityCommon;
using AlneVik;
using AxesModul;
using BelvoVex;
using RaltaTor;
using SO.ScannerInfo;
using SO_Registration;
using Tools;
using Vec3 = MathNet.Spatial.Euclidean.Vector3D;

namespace ActivityControl
{
    /// <summary>
    /// Meshing of both jaws in the articulated position, hole filling of a mesh file, the 2D
    /// prescan and the scanner calibration (taken from the older scanner copy).
    /// </summary>
    public sealed partial class Scanner
    {
		/// <summary>
		/// Rewrites each scan file's stored trafo, meshes the lower and upper jaw in two chains at
		/// once, then checks the two meshes for collision and, if they penetrate, moves them apart
		/// along Z. The trafo list holds the lower jaw's entries first, then the upper jaw's, so it
		/// needs at least as many entries as both file lists together. An early return on
		/// cancellation keeps the rewritten trafos in the scan files; the mesh files are deleted
		/// only when a running chain was aborted.
		/// </summary>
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

			// The sensor-centre position from m_pmts[0], divided by 1000, becomes the offset
			// passed to both scaling jobs; a centre z of 5000 gives 5 in the offset.
			RaltaTor.Point3D measurementOffset = new RaltaTor.Point3D(cx / 1000.0f, cy / 1000.0f, cz / 1000.0f);

			// The five chains share one progress table keyed by chain name, so each chain needs a
			// distinct name.
			ProcessingChain articulationLowerMeshingChain = new ProcessingChain("articulationLowerMeshingChain", ImportMethod.Pcm);
			ProcessingChain articulationUpperMeshingChain = new ProcessingChain("articulationUpperMeshingChain", ImportMethod.Pcm);
			ProcessingChain collisionChain = new ProcessingChain("CollisionCheck", ImportMethod.Pcm);
			ProcessingChain translateUpperChain = new ProcessingChain("TranslateUpperChain", ImportMethod.Pcm);
			ProcessingChain translateLowerChain = new ProcessingChain("TranslateLowerChain", ImportMethod.Pcm);

			Dictionary<string, int> chainProgress = new Dictionary<string, int>()
			{
				{articulationLowerMeshingChain.Name, 0},
				{articulationUpperMeshingChain.Name, 0},
				{collisionChain.Name, 0},
				{translateUpperChain.Name, 0},
				{translateLowerChain.Name, 0},
			};
			// Blends the chain progresses into one figure: the two meshing chains together weigh
			// 70, collision 20 and the two translations 10. With lower at 50, upper at 100 and the
			// rest at 0, (150 / 200) * 70 = 52.5, truncated to 52. Reports from chains not in the
			// table are ignored, and the lock serializes concurrent updates.
			Action<string, int> onProgress = (chain, progress) =>
			{
				int globalProgress;
				lock (chainProgress)
				{
					if (!chainProgress.ContainsKey(chain))
						return;
					chainProgress[chain] = progress;
					globalProgress = (int)((chainProgress[articulationLowerMeshingChain.Name] + chainProgress[articulationUpperMeshingChain.Name])/(2.0*100.0)*70 + chainProgress[collisionChain.Name]/100.0*20 +
					                       (chainProgress[translateUpperChain.Name] + chainProgress[translateLowerChain.Name])/(2.0*100.0)*10);
				}
				// ReSharper disable once AccessToModifiedClosure
				progressCb.Report(globalProgress);
			};
			// ProcessingManager's event is static, so the wrapper is attached for this run only
			// and the ScopeGuard detaches it on every exit, including each early return below.
			EventHandler onProgressWrap = (s, e) =>
			{
				var progressMessage = (ProcessingProgressEvent)e;
				onProgress(progressMessage.ChainName, progressMessage.ChainProgress);
			};
			ProcessingManager.myProgressEventHandler += onProgressWrap;
			using (new ScopeGuard(() => ProcessingManager.myProgressEventHandler -= onProgressWrap))
			{
				// These hold the articulation's rough and average fine-matching trafos as given;
				// the inversion happens through getInversed in the loops.
				var lowerJawRoughTrafoToArticulatorInv = new SimpleTrafo(articulation.LowerJawRoughTrafoToArticulator);
				var lowerJawAverageFineMatchingTrafoInv = new SimpleTrafo(articulation.LowerJawAverageFineMatchingTrafo);

				if (cancelToken.IsCancellationRequested)
					return;

				// For each lower-jaw file, the container's trafo is composed with the inverse of
				// the average fine-matching trafo, then with the inverse of the rough trafo, and
				// the result is saved into that scan file.
				for (int i = 0; i < listOfLowerJawScanFiles.Count; i++)
				{
					var trafo = trafoContainerFromOriginalPosToArticulatedFineMatchedPos[i];

					trafo = trafo.getTransformed(lowerJawAverageFineMatchingTrafoInv.getInversed());
					trafo = trafo.getTransformed(lowerJawRoughTrafoToArticulatorInv.getInversed());
					PCMInterface.MeasurementInterface.SaveTrafoMatrix(listOfLowerJawScanFiles[i],trafo.getAsFloatArray());
				}

				var upperJawRoughTrafoToArticulatorInv = new SimpleTrafo(articulation.UpperJawRoughTrafoToArticulator);
				var upperJawAverageFineMatchingTrafoInv = new SimpleTrafo(articulation.UpperJawAverageFineMatchingTrafo);

				for (int i = 0; i < listOfUpperJawScanFiles.Count; i++)
				{
					// Upper-jaw trafos sit after all lower-jaw ones in the container, hence the
					// offset by the lower-jaw file count.
					var trafo = trafoContainerFromOriginalPosToArticulatedFineMatchedPos[i+ listOfLowerJawScanFiles.Count];

					trafo = trafo.getTransformed(upperJawAverageFineMatchingTrafoInv.getInversed());
					trafo = trafo.getTransformed(upperJawRoughTrafoToArticulatorInv.getInversed());
					PCMInterface.MeasurementInterface.SaveTrafoMatrix(listOfUpperJawScanFiles[i], trafo.getAsFloatArray());
				}

				if (cancelToken.IsCancellationRequested)
					return;

				//The skip value for import can be used to reduce the loaded images in case of memory shortage
				int importScaleMaxIndex = PCMInterface.MeasurementInterface.calculateIndexForMemorySavingSkipValueForImport(listOfLowerJawScanFiles, articulation.SkipValueForLowerJawMeshing);
				// Computed once before the loop, so the skip value rises by one at most, however
				// many files follow the index.
				int maximumImportSkipValue = articulation.SkipValueForLowerJawMeshing + 1;
				for (int i = 0; i < listOfLowerJawScanFiles.Count; i++)
				{
					if (i > importScaleMaxIndex)
						articulation.SkipValueForLowerJawMeshing = maximumImportSkipValue;

					// Each lower-jaw scan is imported with the rough trafo composed with the
					// average fine-matching trafo.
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

				// Lower-jaw job order: meshing with the articulation's merge radius, hole filling,
				// artefact filtering, thinning by the settings tolerance, scaling by the device's
				// mesh scale factor with the measurement offset, an optional move into the virtual
				// articulator, then export to the lower mesh file.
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

				// Added only when a virtual articulator trafo exists; without it the mesh is
				// exported without this move.
				if (articulation.TrafoToVirtualArticulator != null)
				{
					articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(new SimpleTrafo(articulation.TrafoToVirtualArticulator)));
				}

				articulationLowerMeshingChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(articulation.LowerJawMeshFileName)));



				// Same job sequence for the upper jaw, with the upper-jaw merge and hole-filling
				// radii and the upper mesh file name.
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



				// Both chains are started before any waiting, so the two jaws are meshed at the
				// same time.
				articulationLowerMeshingChain.startProcessingJobs();
				ProcessingManager.startProcessingChain(articulationLowerMeshingChain);
				articulationUpperMeshingChain.startProcessingJobs();
				ProcessingManager.startProcessingChain(articulationUpperMeshingChain);

				bool chainsAborted = false;
				// Polls every 100 ms while either chain is alive, pumping Windows messages so the
				// UI keeps responding. Once cancellation is requested, both chains are asked to
				// abort on each pass, and the loop still waits until neither is alive.
				while (ProcessingManager.isChainAlive(articulationUpperMeshingChain) || ProcessingManager.isChainAlive(articulationLowerMeshingChain))
				{
					Application.DoEvents();
					Thread.Sleep(100);

					if (cancelToken.IsCancellationRequested)
					{
						ProcessingManager.abortProcessingChain(articulationUpperMeshingChain);
						ProcessingManager.abortProcessingChain(articulationLowerMeshingChain);
						chainsAborted = true;
					}
				}

				// Partial mesh files are deleted after an abort; File.Delete does nothing when a
				// file does not exist.
				if (chainsAborted)
				{
					File.Delete(articulation.LowerJawMeshFileName);
					File.Delete(articulation.UpperJawMeshFileName);
					return;
				}

				// Marks both meshing chains complete, which brings the overall progress to 70.
				onProgress(articulationLowerMeshingChain.Name, 100);
				onProgress(articulationUpperMeshingChain.Name, 100);
				// The mode string is upper-cased before the test, so its case does not matter; in
				// this mode the method ends after meshing and the reported progress stops at 70.
				if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SKIP_COLLISION_CHECK"))
				{
					s_scanningLogger.Info("skipping collision check of upper and lower jaw");
					return;
				}
				// Both finished mesh files are loaded with skip 1 and no trafo, and the collision
				// job's export writes back to the same two files.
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

				collisionChain.startProcessingJobs();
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

				// Set to 100 before the abort check, so the overall figure moves to 90 even when
				// the collision chain was aborted.
				onProgress(collisionChain.Name, 100);
				if (chainsAborted)
				{
					File.Delete(articulation.LowerJawMeshFileName);
					File.Delete(articulation.UpperJawMeshFileName);
					return;
				}

				// The penetration distance is read back from the chain's XML output file; only a
				// negative value triggers the separation below.
				var collisionResult = ProcessingChain.fromXmlFile(collisionChain.getPathToOutputFile());
				var p = collisionResult.getRemoveJawCollisionJob().getCalculatedPenetrationDistance();

				// The opening is the depth scaled by 1000, capped at 50, or else three quarters of
				// the depth. A value of -0.03 gives depth 30 and an opening of 22.5, so upper
				// moves by -11.25 and lower by +11.25 along Z; -0.08 gives depth 80, capped to 50,
				// so each jaw moves 25.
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

					float upperJawDistance = -distanceToMaintain / 2f;
					float lowerJawDistance = distanceToMaintain / 2f;

					SimpleTrafo upperTrafo = SimpleTrafo.getIdentityTransformationMatrix();
					upperTrafo = upperTrafo.getTranslated(new RaltaTor.Vector3D(0f, 0f, upperJawDistance));
					// Each translation chain gets a pure Z translation job and its own jaw's mesh
					// file, and both chains run at the same time.
					translateUpperChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(upperTrafo));
					translateUpperChain.add3DData(
						new FilePath(articulation.UpperJawMeshFileName), true, 1,
						SO_3DData.Classification.OriginalUpperJaw, null, true);
					translateUpperChain.startProcessingJobs();
					ProcessingManager.startProcessingChain(translateUpperChain);

					SimpleTrafo lowerTrafo = SimpleTrafo.getIdentityTransformationMatrix();
					lowerTrafo = lowerTrafo.getTranslated(new RaltaTor.Vector3D(0f, 0f, lowerJawDistance));
					translateLowerChain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(lowerTrafo));
					translateLowerChain.add3DData(
						new FilePath(articulation.LowerJawMeshFileName), true, 1,
						SO_3DData.Classification.OriginalLowerJaw, null, true);
					translateLowerChain.startProcessingJobs();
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

				// Also reached when no collision was found, so the overall progress ends at 100
				// either way.
				onProgress(translateUpperChain.Name, 100);
				onProgress(translateLowerChain.Name, 100);
			}
		}

        /// <summary>
        /// Rellena los huecos de la malla del fichero y la sobrescribe
        /// </summary>
        public bool DoFileHoleFilling(string filename, float fillValue, Action<int> reportProgress)
        {
            // Returns false without touching anything when the file is missing or its name is not
            // a mesh file name.
            if (!File.Exists(filename) || !Files.IsMeshFilename(filename))
                return false;

            PagodaObject pago = null;
            try // finally to ensure deletion of unmanaged resources after processing
            {
                MeshFile meshFile = MeshFileFactory.createFromFile(new FilePath(filename));

                // The loaded mesh becomes a Pagoda object whose Id addresses it in every following
                // library call.
                pago = AddMeshToPagoda(meshFile);

                reportProgress(10);

                // Maps the library's fill percentage into 10 to 90: 50 percent reports 10 + 40 =
                // 50. The callback returns 0 on each call.
                PagodaLibWrapper.PAGProgressCallbackProc progress = (percent, userData) =>
                {
                    reportProgress(10 + (int)(0.8f * percent));
                    return 0;
                };

                {
                    var retVal = PagodaLibWrapper.PAGDLL_FillHoles(pago.Id, fillValue, 100000, progress, IntPtr.Zero);

                    // Any library return other than PAG_OK throws, which the catch below turns
                    // into a logged false.
                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_FillHoles failed: {0}", retVal));

                    reportProgress(90);

                    int numVertices, numFacets;
                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshInfo(pago.Id, out numVertices, out numFacets);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshInfo failed: {0}", retVal));

                    // Buffers are sized from the counts just read: three floats per vertex for
                    // positions and normals, three indices per facet, and one colour per vertex
                    // only when the source mesh had colour.
                    float[] vertices = new float[3 * numVertices];
                    float[] normal = new float[3 * numVertices];
                    int[] facets = new int[3 * numFacets];
                    uint[] colors = meshFile.HasColor ? new uint[numVertices] : null;

                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshData(pago.Id, vertices, normal, null, facets, colors);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshData failed: {0}", retVal));

                    // The rebuilt mesh keeps the source file's colour and monochrome flags.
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
                // Errors from loading, filling or saving are logged and reported as false; the
                // finally still disposes the Pagoda object.
                s_scanningLogger.Error(ex, "During hole filling.");
                return false;
            }
            finally
            {
                if (pago != null)
                {
                    pago.Dispose();
                }
            }

            // Success is judged by the file existing at its path after the save.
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
            // Geometry comes from m_pmts[0] evaluated at the first pixel, the last pixel and the
            // pixel at (width / 2 - 1, height / 2 - 1).
            var (xMinPmt, yMinPmt, zMinPmt) = m_pmts[0].EvaluateXyz((short)0, (short)0);
            var (xMaxPmt, yMaxPmt, zMaxPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth - 1), (short)(sensorHeight - 1));
            var (xCenterPmt, yCenterPmt, zCenterPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth / 2 - 1), (short)(sensorHeight / 2 - 1));
            // The covered width is the X span between the corner pixels, and the covered height
            // follows the requested image's aspect ratio. A span of 20.7 with a 640 x 480 image
            // gives width 20 and height 15, as the casts truncate 20.7 and 15.525.
            var widthPmt = Math.Abs(xMaxPmt - xMinPmt);
            prescanInfo.setCoveredWidth((int)widthPmt);
            prescanInfo.setCoveredHeight((int)(widthPmt * ((float)height2DCompletePrescan / width2DCompletePrescan)));
            // The centre's Z is lowered by 1000 times the elevator position; with no position
            // given it is left unchanged.
            prescanInfo.setCenterPoint(new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt - 1000 * zElevator.GetValueOrDefault()));
            prescanInfo.setPxWidth(width2DCompletePrescan);
            prescanInfo.setPxHeight(height2DCompletePrescan);

            System.Drawing.Bitmap image;
            // On the virtual scanner the image is a bitmap of the requested size with a white
            // caption drawn in its centre, and no capture takes place.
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
                // One byte per pixel, filled by Combine2DScanImages; the min and max corner
                // vectors reuse the centre's Z, so all three reference points lie at one height.
                var img2DScanBuffer = new byte[width2DCompletePrescan * height2DCompletePrescan];
                var imagesAndTrafos = Take2DScanImages(sensorWidth, sensorHeight, zElevator);
                // A null capture result throws rather than yielding a blank image.
                if (imagesAndTrafos == null)
                    throw new Exception("Failed to capture 2D scan images");
                Combine2DScanImages(imagesAndTrafos, new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt), new Vector3D(xMinPmt, yMinPmt, zCenterPmt), new Vector3D(xMaxPmt, yMaxPmt, zCenterPmt), sensorWidth, sensorHeight, width2DCompletePrescan, height2DCompletePrescan, prescanInfo, img2DScanBuffer);
                // The buffer is copied straight into the locked pixel memory of an 8-bit indexed
                // bitmap.
                image = new System.Drawing.Bitmap(width2DCompletePrescan, height2DCompletePrescan, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                var data = image.LockBits(new System.Drawing.Rectangle(0, 0, width2DCompletePrescan, height2DCompletePrescan), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                System.Runtime.InteropServices.Marshal.Copy(img2DScanBuffer, 0, data.Scan0, img2DScanBuffer.Length);
                image.UnlockBits(data);
                // grey ramp palette for the 8bpp image
                var palette = image.Palette;
                // Palette entry i becomes the grey with all three channels at i, so each buffer
                // byte shows as that grey level.
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
                image.Palette = palette;
            }
            prescanInfo.setPrescanImage(image);
            return prescanInfo;
        }

        /// <summary>
        /// The scanner calibration (taken from the older scanner copy): the sensor correction factors,
        /// the camera alignment when the sensor has more than one camera, the axis calibration and the
        /// mesh correction factor, each from scans of the calibration body. Scanner.xml is saved once
        /// every step has succeeded; on a failure the caller puts the previous correction back.
        /// </summary>
        public bool PerformScannerCalibration(bool bValidationMode)
        {
            // Checked before the current scan is swapped and thrown outside the try, so this
            // exception reaches the caller instead of becoming a false result.
            if (DeviceInfo.Current.Correction.Reference == null)
            {
                throw new Exception($"{nameof(PerformScannerCalibration)} failed. Reference values for the cylinder height and half sphere distance are missing.");
            }

            // The user's current scan is swapped for a temporary high-res scan at Z 0 while the
            // calibration runs.
            ScanInfo currScanInfo = ProjectInfo.CurrentScan;
            // The finally below puts the user's scan back on every exit, whether a step fails,
            // throws or succeeds.
            ProjectInfo.CurrentScan = new ScanInfo { BinningMode = new HighResCameraMode(), CameraMode = CameraScanMode.E_HIGH_RES, ScanZPosition = 0 };
            try
            {
                // Only a motorized elevator is moved, to the calibration Z from the registry
                // settings.
                if (DeviceInfo.Current.hasMotorizedElevator())
                    MoveElevatorToPosition(ActivityRegKey.dCalibrationZ);

                ScannerCalibrationProgress?.Invoke(this, new IntEventArgs(5));

                // The || chain stops at the first failing step, so later steps do not run and
                // nothing is saved. The camera alignment runs only with more than one camera.
                // Progress goes 5, then 10 after the sensor factors, 13 to 25 during the axis
                // calibration, and 100 at the end.
                if (DetermineSensorCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0 ||
                    (NumberOfCameras() > 1 && !DetermineCameraAlignmentMatrices()) ||
                    !AxisCalibration() ||
                    DetermineMeshCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0)
                {
                    return false;
                }

                ScannerCalibrationProgress?.Invoke(this, new IntEventArgs(100));
                // Correction and fine-matrix changes the steps made in memory are written to the
                // device file here, only on full success.
                DeviceInfo.Current.saveToFile();
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and the abort flag is cleared before returning false, as
                // each step method also does in its own catch.
                s_calibrationLogger.Error(e, "Scanner calibration failed");
                ClearAbort();
                return false;
            }
            finally
            {
                ProjectInfo.CurrentScan = currScanInfo;
            }
        }

        /// <summary>
        /// Scans the calibration body with every camera (once on a scanBox, else turned by the spin
        /// to 0, 180, 90 and 270 degrees, for the X and the Y direction) and takes each sensor's
        /// scale factors from the measured distances. In validation mode the distances are only
        /// measured and logged.
        /// </summary>
        /// <returns>0 if success, 1 if not</returns>
        private int DetermineSensorCorrectionFactors(ScanInfo scanInfo, bool bValidationMode)
        {
            int ret = 0;
            SetStatus("DSP_STATUS_3DSCANN");
            ProgressInit(ProgressType.Calibration);

            DeviceInfo device = DeviceInfo.Current;
            int numCams = NumberOfCameras();
            // Names gives one path per camera under the service directory, built from the given
            // name with a per-camera suffix.
            string[] Names(string name) => SO_Text.TextUtilities.CreateNamesWithSuffix(Path.Combine(ActivityRegKey.sServiceDir, name), numCams);
            try
            {
                // Spin angle, wedge angle, one PCM file name per camera, and the direction the
                // scan calibrates.
                var scanAngles = device.IsScanBox && !Settings.isResellerAG
                    ? new[] { (spin: 0.0, wedge: 15.0, files: Names("Z.pcm"), direction: SensorFactorCalibrationDirection.DirectionX) }
                    : new[]
                    {
                        (spin: 0.0, wedge: 0.0, files: Names("Zx1.pcm"), direction: SensorFactorCalibrationDirection.DirectionX),
                        (spin: 180.0, wedge: 0.0, files: Names("Zx2.pcm"), direction: SensorFactorCalibrationDirection.DirectionX),
                        (spin: 90.0, wedge: 0.0, files: Names("Zy1.pcm"), direction: SensorFactorCalibrationDirection.DirectionY),
                        (spin: 270.0, wedge: 0.0, files: Names("Zy2.pcm"), direction: SensorFactorCalibrationDirection.DirectionY),
                    };

                // Output files from an earlier run are deleted first, so the check after each scan
                // only passes for files this run wrote.
                foreach (var file in scanAngles.SelectMany(scan => scan.files))
                    File.Delete(file);

                // The validation flag sets two of the post-processing options, so validation scans
                // are analysed differently from calibration scans.
                var postProcessing = new AnalyzeFringeImagePostProcessingSettings(bValidationMode, false, bValidationMode, false);
                foreach (var scan in scanAngles)
                {
                    // The scan is tagged with the axes position the motor really reaches.
                    m_motorController.MoveToPositionCESW(0, 0, scan.spin, scan.wedge);
                    // Every camera scans at once, each into its own file of this scan's name set.
                    DoRescan(scanInfo, Enumerable.Range(0, numCams).ToArray(), postProcessing, null, scan.files,
                        m_motorController.CorrectedAxesPositions(0, 0, scan.spin, scan.wedge), -1, null, false, true);

                    // An abort or a missing output file throws, which sets the result to 1 in the
                    // catch below.
                    if (Is3dScanningToBeAborted)
                        throw new Exception("UserAbort");
                    if (!scan.files.All(File.Exists))
                        throw new Exception("One of the X/Y/Z sensor-factor calibration measurements (PCM) was not created!");
                }

                for (int camIdx = 0; camIdx < numCams; camIdx++)
                {
                    // Each camera's factors come from that camera's file of every scan, paired
                    // with the scan's direction: one X entry on a scan box, otherwise two X and
                    // two Y entries.
                    var correctionResult = ComputeDistancesFor3DCalibration(camIdx, scanAngles.Select(scan => Tuple.Create(scan.files[camIdx], scan.direction)).ToArray());
                    // In validation mode the distances are computed but the correction is left as
                    // it is.
                    if (!bValidationMode)
                        UpdateCorrectionFrom3DCalibrationResult(device.Correction, device.Correction.Reference, (PointCloudBased3DCalibrationResult)correctionResult);
                }

                ScannerCalibrationProgress?.Invoke(this, new IntEventArgs(10));
            }
            catch (Exception ex)
            {
                ret = 1;
                ClearAbort();
                s_calibrationLogger.Error(ex, "Sensor correction factors failed");
            }
            // Progress and status are reset on both outcomes.
            return EndCalibrationStep(ret);
        }

        /// <summary>
        /// Scans the calibration body, matches and meshes the scans into calobj.stl and takes the
        /// mesh correction factor from distances measured on that mesh. Returns 0 on success and 1
        /// when a step threw; in validation mode the correction is not changed.
        /// </summary>
        private int DetermineMeshCorrectionFactors(ScanInfo scanInfo, bool bValidationMode)
        {
            int status = 0;
            SetStatus("DSP_STATUS_3DSCANN");
            ProgressInit(ProgressType.Scan3D);

            DeviceInfo info = DeviceInfo.Current;
            try
            {
                string objectFileName = Path.Combine(ActivityRegKey.sServiceDir, "calobj.stl");
                // The earlier mesh is removed first, so the distances below can only be taken from
                // a mesh this run exported.
                File.Delete(objectFileName);
                // Removes calobj0.pcm to calobj99.pcm left by an earlier run.
                for (int i = 0; i < 100; i++)
                    File.Delete(Path.Combine(ActivityRegKey.sServiceDir, $"calobj{i}.pcm"));

                if (Is3dScanningToBeAborted)
                    throw new Exception("UserAbort");

                List<string> pcmFiles = DetermineMeshCorrectionFactorScan(scanInfo, objectFileName, GetCalibrationMeasurementInfoList());

                if (Is3dScanningToBeAborted)
                    throw new Exception("UserAbort");

                OnViewerProgress(0);
                ProgressInit(ProgressType.Matching);
                SetStatus("DSP_STATUS_MATCHING");

                // Chain order: matching, meshing, hole filling, then scaling by the current mesh
                // scale factor only in validation mode, so validation measures the mesh as the
                // existing factor corrects it, and finally export.
                ProcessingChain p = new ProcessingChain("calobj", ImportMethod.E_USE_PCM_BBOX);
                p.addProcessingJob(new ProcessingJob_PagodaPureMatching(10, false));
                p.addProcessingJob(new ProcessingJob_PagodaPureMeshing(0.07f, 2, false, 1000, 1, false));
                p.addProcessingJob(new ProcessingJob_PagodaHoleFilling(4, -1));
                if (bValidationMode)
                {
                    p.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)info.Correction.MeshScaleFactor));
                }
                p.addProcessingJob(new ProcessingJob_Exporting(new FilePath(objectFileName)));
                // Every PCM file from the calibration scan is imported into the chain.
                foreach (string pcmFileName in pcmFiles)
                    p.add3DData(new PcmFilePath(pcmFileName), false);
                p.startProcessingJobs();

                ProcessingManager.startProcessingChain(p);
                // The abort flag is checked on each pass, so a running chain can be stopped.
                while (ProcessingManager.isChainAlive(p))
                {
                    if (Is3dScanningToBeAborted)
                    {
                        ProcessingManager.abortProcessingChain(p);
                        throw new Exception("UserAbort");
                    }
                    Thread.Sleep(100);
                }

                // Distances are measured on the exported mesh, using camera index 0 and the X
                // direction.
                var result = ComputeDistancesFor3DCalibration(0, new[] { Tuple.Create(objectFileName, SensorFactorCalibrationDirection.DirectionX) });
                if (!bValidationMode)
                {
                    UpdateCorrectionFrom3DCalibrationResult(info.Correction, info.Correction.Reference, (MeshBased3CalibrationResult)result);
                }
            }
            catch (Exception e)
            {
                status = 1;
                ClearAbort();
                s_calibrationLogger.Error(e, "Mesh correction factor failed");
            }
            return EndCalibrationStep(status);
        }

        /// <summary>
        /// Ends a calibration step, whether it succeeded or not: progress and status are reset. The
        /// abort flag stays, so an abort asked for during a step that succeeded stops the run at
        /// the next check.
        /// </summary>
        private int EndCalibrationStep(int status)
        {
            OnViewerProgress(0);
            ProgressInit(ProgressType.None);
            SetStatus("DSP_STATUS_READY");
            return status;
        }

        /// <summary>
        /// The camera alignment: every camera scans the calibration body at once, each further
        /// camera's scan is registered onto camera 0's, and that motion becomes the camera's
        /// alignment to camera 0 (in micrometres, as the sensor correction applies it).
        /// </summary>
        private bool DetermineCameraAlignmentMatrices()
        {
            int[] cameras = Enumerable.Range(0, NumberOfCameras()).ToArray();
            // All cameras scan with an identity trafo, each into its own suffixed file; a null
            // result means the measurement failed.
            var scans = CalibrationMeasurement(cameras, new AnalyzeFringeImagePostProcessingSettings(true, false, true, false),
                SO_Text.TextUtilities.CreateNamesWithSuffix(Path.Combine(ActivityRegKey.sServiceDir, "CameraAlignment.pcm"), cameras.Length),
                SimpleTrafo.getIdentityTransformationMatrix().ToFloatArray());
            if (scans == null)
                return false;

            // Camera 0 is the reference and keeps its matrix; each other camera's scan is the
            // moving cloud registered onto camera 0's.
            for (int camera = 1; camera < cameras.Length; camera++)
            {
                var alignment = new SimpleTrafo(RegisterScans(scans[0].Item1, scans[camera].Item1, SimpleTrafo.getIdentityTransformationMatrix().ToFloatArray()));
                // The registration works in millimetres, so the translation is multiplied by 1000
                // before storing; 0.5 becomes 500.
                alignment.scaleTranslation(1000);
                DeviceInfo.Current.Correction.Sensors[camera].SetCameraAlignmentMatrix(0, alignment);
            }
            return true;
        }

        /// <summary>
        /// The axis calibration: camera 0 scans the calibration body at the axes calibration
        /// positions (0 and 2 at zero, 1 turns the carrier, 3 the spin and 4 the wedge by its
        /// calibration angle). Each turned scan is registered onto the scan before the turn,
        /// starting from the motion the axes model gives; the axis of that rigid motion (a point
        /// on it and its direction) goes into the axes' fine matrix, in memory: Scanner.xml is saved
        /// at the end of the run, once every step has succeeded.
        /// </summary>
        internal bool AxisCalibration()
        {
            // The fine matrix is changed in place through these four row references; Excenter is
            // among them, but the axis map below only writes carrier, spin and wedge.
            FineMatrix fineMatrix = Axes.GetCurrentFineMatrix();
            double[][] axes = { fineMatrix.Carrier, fineMatrix.Excenter, fineMatrix.Spin, fineMatrix.Wedge };
            GenericFloatMap scanBeforeTurn = null;
            for (int i = 0; i < 5; i++)
            {
                MoveToAxesCalibrationPosition(i);
                var scan = CalibrationMeasurement(Path.Combine(ActivityRegKey.sServiceDir, $"AxisCalibration{i}.pcm"),
                    new AnalyzeFringeImagePostProcessingSettings(true, true, true, false), SimpleTrafo.getIdentityTransformationMatrix().ToFloatArray());
                if (scan == null)
                    return false;
                // Reports 13, 16, 19, 22 and 25 for the five positions.
                ScannerCalibrationProgress?.Invoke(this, new IntEventArgs(13 + 3 * i));

                // Positions 0 and 2 are reference scans; position 1 calibrates axis 0 against
                // position 0's scan, while 3 and 4 calibrate axes 2 and 3 both against position
                // 2's scan, since position 3 does not replace it.
                int axis = new[] { -1, 0, -1, 2, 3 }[i];
                if (axis < 0)
                {
                    scanBeforeTurn = scan.Item1;
                    continue;
                }

                var turn = new double[4];
                // Only the calibrated axis gets its calibration angle; the other three stay at 0.
                turn[axis] = AxesFuncs.StdCalMotorAngle.Axis[axis];
                // The registration takes the turned scan back; its inverse is the turn itself. It
                // starts from the model's motion, in the scans' millimetres.
                var start = new SimpleTrafo(Axes.Rotation(turn, null));
                start.scaleTranslation(0.001f);
                // m is row-major: m[0], m[5] and m[10] form the diagonal and m[3], m[7] and m[11]
                // the translation.
                var m = new SimpleTrafo(RegisterScans(scanBeforeTurn, scan.Item1, start.ToFloatArray())).getInversed();
                // The antisymmetric part of the rotation gives 2 sin(angle) times the unit axis,
                // so its normalised value is the axis direction and half its length is sin(angle).
                var doubleSin = new Vec3(m[9] - m[6], m[2] - m[8], m[4] - m[1]);
                var direction = doubleSin.Normalize();
                // Only the translation across the axis locates it, so the part along the axis is
                // removed; with direction (0, 0, 1) and t (3, 4, 5), t becomes (3, 4, 0).
                var t = new Vec3(m[3], m[7], m[11]);
                t -= t.DotProduct(direction) * direction;
                // The point of the axis nearest the origin: (t + cot(angle / 2) direction x t) / 2.
                var point = 0.5 * (t + (1 + (m[0] + m[5] + m[10] - 1) / 2) / (doubleSin.Length / 2) * direction.CrossProduct(t));
                // x is perpendicular to the direction, and y = direction x x is perpendicular to
                // both.
                var x = direction.Orthogonal;
                var y = direction.CrossProduct(x);
                // Written as a row-major 4x4 whose columns are x, y, direction and point, with 0 0
                // 0 1 as the last row.
                new[] { x.X, y.X, direction.X, point.X, x.Y, y.Y, direction.Y, point.Y, x.Z, y.Z, direction.Z, point.Z, 0, 0, 0, 1 }.CopyTo(axes[axis], 0);
            }
            // The changed matrix is handed to the axes only after all five positions succeed; any
            // earlier failure returns before this.
            Axes.SetFineMatrix(fineMatrix);
            return true;
        }

        /// <summary>
        /// The rigid motion that takes the moving scan's points onto the fixed scan's body
        /// (millimetres), by the registration engine's ICP from the given start (row-major 4x4,
        /// updated in place). The body is what stands more than 1 mm above the plate (the median
        /// height): the plate is flat and reaches out of view, so its closest points would hold
        /// the scans where they are.
        /// </summary>
        private static unsafe float[] RegisterScans(GenericFloatMap fixedScan, GenericFloatMap movingScan, float[] start)
        {
            // Heights are the Z values of every fourth row and column, and the middle entry of the
            // sorted list is taken as the plate height. Z values 0, 0, 0, 5, 6 give 0, so the
            // fixed cloud keeps only points above 1. A scan with no valid sample leaves the list
            // empty and the index throws.
            float[] heights = ValidPoints(fixedScan, 4, float.MinValue).Where((v, k) => k % 3 == 2).OrderBy(z => z).ToArray();
            IPointCloud* fixedCloud = Engine.SO_Reg_CreatePointCloud(ValidPoints(fixedScan, 1, heights[heights.Length / 2] + 1));
            // The moving cloud takes every eighth row and column with no height limit.
            IPointCloud* moving = Engine.SO_Reg_CreatePointCloud(ValidPoints(movingScan, 8, float.MinValue));
            try
            {
                // A negative result from the ICP call throws; otherwise start holds the refined
                // motion.
                if (Engine.SO_Reg_ICP(fixedCloud, moving, 2, 50, start) < 0)
                    throw new InvalidOperationException("The calibration scans could not be registered");
                return start;
            }
            finally
            {
                // The native clouds are released on success and on failure.
                Engine.SO_Reg_DeletePointCloud(fixedCloud);
                Engine.SO_Reg_DeletePointCloud(moving);
            }
        }

        /// <summary>The valid points higher than minimumZ of every step-th row and column of a scan.</summary>
        private static float[] ValidPoints(GenericFloatMap scan, int step, float minimumZ)
        {
            var points = new List<float>();
            for (int row = 0; row < scan.Height; row += step)
                for (int column = 0; column < scan.Width; column += step)
                {
                    // Map holds x, y and z interleaved per pixel in row order, so pixel (row,
                    // column) starts at 3 * (row * Width + column).
                    int i = 3 * (int)(row * scan.Width + column);
                    // A point whose three values are all -1 is skipped as invalid, and passing
                    // float.MinValue leaves the validity test as the filter. Step 4 on a 640 x 480
                    // scan samples 160 x 120 pixels.
                    if ((scan.Map[i] != -1 || scan.Map[i + 1] != -1 || scan.Map[i + 2] != -1) && scan.Map[i + 2] > minimumZ)
                        points.AddRange(new[] { scan.Map[i], scan.Map[i + 1], scan.Map[i + 2] });
                }
            return points.ToArray();
        }
    }
}
