/*
 * Runs two workflows of the main window: articulation registration, and combining two scan meshes.
 * FireMVRForArticulation builds registration object descriptions for the lower jaw, the upper jaw
 * and the vestibular scan through CreateROD, then starts a two-view registration task. When that
 * task completes, OnMVRArticulationFinished collects each object's scan files and transforms,
 * stores the rough and average fine transforms on the project model, and queues cleanup and
 * meshing on the UI thread. HandleCombineMeshOperation starts a combine operation through one of
 * the StartCombineMeshOperation overloads and meshes inputs that have no mesh file yet. It
 * re-enters itself on CombineFinished to restore the UI, with m_combineMeshOperation as the shared
 * state that tells a start from a finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SO.ApplicationSettings.Properties.Settings;

namespace Activity
{
	partial class MainWindow : ActivityGUIElements.FlatGUI.WindowStateHandledForm,
	                           Automation.IAutomationClient,
	                           Automation.IProjectFolderProjectExecutorClient, Automation.IProjectExecutorClient,
	                           Automation.IDentalProjectExecutorClient, Automation.INorviZaProjectExecutorClient,
	                           Automation.ISelnoTiaProjectExecutorClient,
	                           SO.SocketCommunication.ISocketCommunicationClient
	{
		/// <summary>
		/// Status handler for the articulation task; when InvokeOnlyIfRequired reports that it
		/// re-dispatched the call to the window's thread, this invocation returns at once. Only
		/// Wait and NextStep messages change state; every other message type is ignored.
		/// </summary>
		public void OnMVRArticulationStateChanged(object sender, Multi3DViewerRegistrationAdapter.MVREventArgs args)
		{
			if (MelbeRix.EventHandling.InvokeOnlyIfRequired(this, this.OnMVRArticulationStateChanged, sender, args))
				return;
			switch (args.MessageType)
			{
				case MultiViewRegistration.AbstractUserInterface.MessageType.Wait:
					ClearWorkflowMessages();
					ScannerStatus = ScannerStatusType.Matching;
					ourTextForWait = Tools.MvrMessageTagMapper.GetMessage(args.MessageTag);
					UpdateInfoButtons(true, false);
					break;
				case MultiViewRegistration.AbstractUserInterface.MessageType.NextStep:
					ClearWorkflowMessages();
					// The manual-articulation flag is recomputed on every NextStep: tags starting
					// with "MVR_DOUBLE_VIEW_REG" set it, and any other tag clears it.
					m_MVRInManualArticulationState = args.MessageTag.StartsWith("MVR_DOUBLE_VIEW_REG");
					ScannerStatus = ScannerStatusType.Ready;
					ourTextForNextStep = Tools.MvrMessageTagMapper.GetMessage(args.MessageTag);
					UpdateInfoButtons(true, false);
					break;
			}
		}

		/// <summary>
		/// Must be paired with DisconnectMVRStatusEventsForArticulation; connecting twice without
		/// disconnecting would subscribe each handler twice.
		/// </summary>
		public void ConnectMVRStatusEventsForArticulation()
		{
			m_multiViewUIAdapter.StatusChanged += OnMVRArticulationStateChanged;
			m_multiViewUIAdapter.IsBusyChanged += OnMVRBusyChanged;
		}
		
		public void DisconnectMVRStatusEventsForArticulation()
		{
			m_multiViewUIAdapter.StatusChanged -= OnMVRArticulationStateChanged;
			m_multiViewUIAdapter.IsBusyChanged -= OnMVRBusyChanged;
		}
		
		/// <summary>
		/// Order matters here: set states and UI, build the object descriptions, fill the task
		/// description, register the objects with the resource pool and wait for it, then create,
		/// wire and start the task. Manual registration begins only after Start.
		/// </summary>
		public void FireMVRForArticulation()
		{
			// Prepare states and UI
			m_ArticulationState = TorneLin.Articulation.ArticulationState.Matching;
			ScannerStatus = ScannerStatusType.Matching;
			ConnectMultiViewRegistrationEvents(false);
			ConnectMVRStatusEventsForArticulation();
			m_multiViewUIAdapter.Progress = 5;
			
			// The animated matching state is used only when the setting is on and the scanner UI
			// supports it; otherwise it falls back to DENTAL_AUTOMATCHING.
			if (Default.EnableMeshingAnimation && m_scannerUserInterface.SupportsState(CalviDex.ScannerUserInterface.State.INTERCUSP_4_VIEW_MATCHING))
			{
				m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.INTERCUSP_4_VIEW_MATCHING);
			}
			else
			{
				m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.DENTAL_AUTOMATCHING);
			}
			
			// Create source object descriptions
			MultiViewRegistration.ResourcePool.Instance().Reset();
			// The resource pool is reset just before new descriptions are created. Jaws ask
			// CreateROD for 6 basic files and the vestibular scan for 12.
			MultiViewRegistration.PCMRegistrationObjectDesc pcmLowerJawROD
				= CreateROD(m_tabListVm.Measurements.GetLowerJawMaster(), 6);
			pcmLowerJawROD.NormalColor = MultiViewRegistration.RegistrationObjectDesc.MakeColor(Default.ViewerObjectColor);
			pcmLowerJawROD.RegFailedColor = MultiViewRegistration.RegistrationObjectDesc.MakeColor(255, 0, 0);
			
			MultiViewRegistration.PCMRegistrationObjectDesc pcmUpperJawROD
				= CreateROD(m_tabListVm.Measurements.GetUpperJawMaster(), 6);
			// Only the upper jaw is flagged upside down; both jaws show red when registration
			// fails.
			pcmUpperJawROD.IsUpsideDown = true;
			pcmUpperJawROD.NormalColor = MultiViewRegistration.RegistrationObjectDesc.MakeColor(Default.ViewerObjectColor);
			pcmUpperJawROD.RegFailedColor = MultiViewRegistration.RegistrationObjectDesc.MakeColor(255, 0, 0);
			
			MultiViewRegistration.PCMRegistrationObjectDesc pcmVestROD
				= CreateROD(m_tabListVm.Measurements.GetVestibularMaster(), 12);
			pcmVestROD.NormalColor = MultiViewRegistration.RegistrationObjectDesc.MakeColor(180, 180, 255);
			pcmVestROD.IgnoreVertexColors = true;
			pcmVestROD.PreMatchScans = true;
			
			// Create the task description
			MultiViewRegistration.VestScanRegistrationTaskDesc2V taskDesc = new MultiViewRegistration.VestScanRegistrationTaskDesc2V();
			taskDesc.LowerJaw = pcmLowerJawROD;
			taskDesc.UpperJaw = pcmUpperJawROD;
			taskDesc.VestScan = pcmVestROD;
			taskDesc.ExtraJawICPMode = MultiViewRegistration.VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.Both;
			taskDesc.AutoFinalize = m_autoProceedArticulationWorkflow;
			taskDesc.KeepCurrentProgress = true;
			// Mini devices get no auto registration, which sends the task down the manual path
			// below.
			taskDesc.EnableAutoRegistration = !SO.ScannerInfo.DeviceInfo.Current.IsMini;
			
			// The calibrated fixator transforms become rough alignments only when the selected
			// fixator is calibrated and the device does not support articulator scanning.
			if (IsSelectedFixatorCalibrated() && !SO.ScannerInfo.DeviceInfo.Current.isArticulatorScanningSupported())
			{
				float[] calibTrafoUJMat = new float[16];
				float[] calibTrafoLJMat = new float[16];
				SO.ScannerInfo.DeviceInfo.Current.getFixatorTransformations(m_projectModel.Articulation.ArticulatorName,
																			ref calibTrafoUJMat, ref calibTrafoLJMat);
				// Elements 3, 7 and 11 (the fourth entry of each of the first three rows of the
				// 4x4 array) are scaled by 1/1000, so 25.0 becomes 0.025; the other twelve entries
				// are left untouched.
				calibTrafoUJMat[3] *= 1e-3f;
				calibTrafoUJMat[7] *= 1e-3f;
				calibTrafoUJMat[11] *= 1e-3f;
				
				calibTrafoLJMat[3] *= 1e-3f;
				calibTrafoLJMat[7] *= 1e-3f;
				calibTrafoLJMat[11] *= 1e-3f;
				unsafe
				{
					fixed(float *calibTrafoUJMatPtr = &calibTrafoUJMat[0])
					fixed(float *calibTrafoLJMatPtr = &calibTrafoLJMat[0])
					{
						// The lower-jaw array feeds LJRoughAlignment and the upper-jaw array feeds
						// UJRoughAlignment.
						taskDesc.LJRoughAlignment = new MultiViewRegistration.Matrix4f(calibTrafoLJMat);
						taskDesc.UJRoughAlignment = new MultiViewRegistration.Matrix4f(calibTrafoUJMat);
					}
				}
			}
			
			// The objects are added only after their descriptions are complete, and the wait comes
			// before the task is created from taskDesc.
			MultiViewRegistration.ResourcePool.Instance().AddPagodaObject(pcmLowerJawROD);
			MultiViewRegistration.ResourcePool.Instance().AddPagodaObject(pcmUpperJawROD);
			MultiViewRegistration.ResourcePool.Instance().AddPagodaObject(pcmVestROD);
			MultiViewRegistration.ResourcePool.Instance().WaitForBackgroundCommands();
			
			// Create the task
			m_articulationTaskStarted         = true;
			m_multiViewUIAdapter.Progress = 10;
			m_ArticulationRegistrationTask = new MultiViewRegistration.VestScanRegistrationTask2V(m_multiViewUIAdapter, taskDesc);
			m_ArticulationRegistrationTask.TaskCompleted += OnMVRArticulationFinished;
			// On cancel, BeginInvoke queues AbortArticulationMVR on the window's message loop
			// instead of running it inside the event.
			m_ArticulationRegistrationTask.TaskCanceled += delegate (MultiViewRegistration.RegistrationTask s)
			{
				BeginInvoke(new System.Action(() => { AbortArticulationMVR(); }));
			};
			m_ArticulationRegistrationTask.Start();
			
			// Without auto registration, the vestibular scan is preselected and manual
			// registration starts; leaving a workflow item is reported to
			// OnManualRegistration_LeaveWorkflowItem.
			if (!taskDesc.EnableAutoRegistration)
			{
				var task = m_ArticulationRegistrationTask;
				task.LeaveWorkflowItem += OnManualRegistration_LeaveWorkflowItem;
				task.SelectObject(MultiViewRegistration.AbstractVestScanRegistrationTask.ViewerObjectIndex.VestScan);
				task.BeginManualRegistration();
			}
		}

		/// <summary>
		/// Each summary object is classified by name as lower jaw, upper jaw or other. For every
		/// scan with a non-negative ScanID, its file name, total scan transform and fine transform
		/// go into that object's lists. A scan with a negative ScanID has its PCM file renamed.
		/// Per-jaw averages are then stored, and cleanup plus meshing are queued with all collected
		/// transforms.
		/// </summary>
		public void OnMVRArticulationFinished(MultiViewRegistration.RegistrationTask sender, MultiViewRegistration.RegistrationSummary summary)
		{
			System.Collections.Generic.IList<string> listOfLowerJawScanFiles = new System.Collections.Generic.List<string>();
			System.Collections.Generic.IList<string> listOfUpperJawScanFiles = new System.Collections.Generic.List<string>();
			System.Collections.Generic.IList<RaltaTor.SimpleTrafo> listLowerJawTrafosFromOriginalPosToExtensableFixatorOrg = new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			System.Collections.Generic.IList<RaltaTor.SimpleTrafo> lowerJawFineMatchingTrafos = new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			System.Collections.Generic.IList<RaltaTor.SimpleTrafo> listUpperJawTrafosFromOriginalPosToExtensableFixatorOrg = new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			System.Collections.Generic.IList<RaltaTor.SimpleTrafo> upperJawFineMatchingTrafos = new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			System.Collections.Generic.List<RaltaTor.SimpleTrafo> trafoContainerFromOriginalPosToArticulatedFineMatchPos = new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			
			// The task's description supplies the object names that decide which lists each
			// summary object fills.
			MultiViewRegistration.VestScanRegistrationTaskDesc desc = (MultiViewRegistration.VestScanRegistrationTaskDesc)m_ArticulationRegistrationTask.Description;
			for (int i = 0; i < summary.NumberOfObjects; ++i)
			{
				MultiViewRegistration.RegistrationSummary.ObjectSummary objSum = summary[i];
				// The inverse of the object's rough transform strips the rough part from each
				// scan's registration transform (see fineTrafo below).
				MultiViewRegistration.Matrix4f trafoOfRawToArticulatedPos = objSum.RoughTrafo.Inverse();
				RaltaTor.SimpleTrafo roughTrafo = MultiViewRegistration.Matrix4f.toSimpleTrafo(objSum.RoughTrafo);
				MultiViewRegistration.PagodaResourceTable.ObjectInfo roughInfo = MultiViewRegistration.PagodaResourceTable.Instance().NeedObjectInfo(objSum.ObjectName);
				logarti.Debug(String.Format("Registration summary for object file: {0}", objSum.ObjectName));
				logarti.Debug(String.Format("- Rough transformation: {0}", new object[] { roughTrafo.ToString() }));
				
				// These defaults point at the lower-jaw lists but are reassigned in every branch
				// that follows.
				System.Collections.Generic.IList<string> listOfScanFiles                             = listOfLowerJawScanFiles;
				System.Collections.Generic.IList<RaltaTor.SimpleTrafo> roughTrafos                      = listLowerJawTrafosFromOriginalPosToExtensableFixatorOrg;
				System.Collections.Generic.IList<RaltaTor.SimpleTrafo> trafosFromOrgToFinalFineMatchPos = lowerJawFineMatchingTrafos;
				if (objSum.ObjectName.Equals(desc.LowerJaw.ObjectName))
				{
					// The rough transform of each jaw is stored on the articulation model as a
					// float array.
					m_projectModel.Articulation.LowerJawRoughTrafoToArticulator = roughTrafo.ToFloatArray();
					listOfScanFiles          = listOfLowerJawScanFiles;
					roughTrafos              = listLowerJawTrafosFromOriginalPosToExtensableFixatorOrg;
					trafosFromOrgToFinalFineMatchPos = lowerJawFineMatchingTrafos;
				}
				else if (objSum.ObjectName.Equals(desc.UpperJaw.ObjectName))
				{
					m_projectModel.Articulation.UpperJawRoughTrafoToArticulator = roughTrafo.ToFloatArray();
					listOfScanFiles          = listOfUpperJawScanFiles;
					roughTrafos              = listUpperJawTrafosFromOriginalPosToExtensableFixatorOrg;
					trafosFromOrgToFinalFineMatchPos = upperJawFineMatchingTrafos;
				}
				else
				{
					// Any object that is neither jaw (in this task, the vestibular scan)
					// contributes no file name and no fine transform. Its total scan transforms go
					// into a separate container that is appended after both jaws.
					listOfScanFiles          = null;
					roughTrafos              = trafoContainerFromOriginalPosToArticulatedFineMatchPos;
					trafosFromOrgToFinalFineMatchPos = null;
				}
				for (int j = 0; j < objSum.NumberOfScans; ++j)
				{
					// fineTrafo = objSum[j] × inverse(rough). It is used for the jaws'
					// fine-matching lists and for logging.
					MultiViewRegistration.Matrix4f fineTrafo                 = MultiViewRegistration.Matrix4f.Multiply(objSum[j], trafoOfRawToArticulatedPos);
					logarti.Debug(String.Format("Details for PCM file:     {0}", new object[] { objSum.get_FileName(j) }));
					logarti.Debug(String.Format("TotalScanTrafo:           {0}", new object[] { objSum.get_TotalScanTrafo(j).ToString() }));
					logarti.Debug(String.Format("TotalRegistrationTrafo:   {0}", new object[] { objSum[j].ToString() }));
					logarti.Debug(String.Format("FineRegistrationTrafo:    {0}", new object[] { fineTrafo.ToString() }));
					logarti.Debug(String.Format("ScanID:                   {0}", new object[] { roughInfo.get_ScanID(j) }));
					
					// A negative ScanID marks a scan whose processing failed; see the rename in
					// the else branch.
					if (roughInfo.get_ScanID(j) >= 0)
					{
						if (listOfScanFiles != null)
						{
							listOfScanFiles.Add(objSum.get_FileName(j));
						}
						if (roughTrafos != null)
						{
							RaltaTor.SimpleTrafo trafoFromRawToExtensableFixatorPos
							        = MultiViewRegistration.Matrix4f.toSimpleTrafo(objSum.get_TotalScanTrafo(j));
							roughTrafos.Add(trafoFromRawToExtensableFixatorPos);
							
							// The vestibular scan's transform is written back into its PCM file
							// only when a registered vestibular mesh is requested.
							if (m_projectModel.Articulation.CreateRegisteredVestibularMesh && objSum.ObjectName.Equals(desc.VestScan.ObjectName))
							{
								// Save rough trafo to improve registration for the next scan process
								PCMInterface.MeasurementInterface.SaveTrafoMatrix(objSum.get_FileName(j), trafoFromRawToExtensableFixatorPos.getAsFloatArray());
							}
						}
						if (trafosFromOrgToFinalFineMatchPos != null)
						{
							trafosFromOrgToFinalFineMatchPos.Add(MultiViewRegistration.Matrix4f.toSimpleTrafo(fineTrafo));
						}
					}
					else
					{
						//Rename pcm file if processinge failed
						String fileName = objSum.get_FileName(j);
						// The prefix is inserted after the last backslash, so C:\p\scan.pcm
						// becomes C:\p\!ImportFailed_scan.pcm. With no backslash, LastIndexOf
						// gives -1 and the prefix goes at index 0.
						int lastIndexOf = fileName.LastIndexOf(@"\");
						String newFileName = fileName.Insert(lastIndexOf + 1, "!ImportFailed_");
						SO.Logging.Logger.GetLogger("MVR.Articulation").Error("Processing failed for file {0}, renaming to {1}",new object[]{fileName,newFileName});
						System.IO.File.Move(fileName, newFileName);
					}
				}
			}
			// Each jaw's average is computed only from the fine transforms of its successful
			// scans.
			m_projectModel.Articulation.LowerJawAverageFineMatchingTrafo = TorneLin.Articulation.Articulation.CalculateAverageFineMatchingTransformation(lowerJawFineMatchingTrafos);
			m_projectModel.Articulation.UpperJawAverageFineMatchingTrafo = TorneLin.Articulation.Articulation.CalculateAverageFineMatchingTransformation(upperJawFineMatchingTrafos);
			
			// The combined order is lower-jaw transforms, then upper-jaw transforms, then those of
			// the other objects.
			System.Collections.Generic.List<RaltaTor.SimpleTrafo> trafoContainerFromOriginalPosToArticulatedFineMatchedPos
				= new System.Collections.Generic.List<RaltaTor.SimpleTrafo>();
			trafoContainerFromOriginalPosToArticulatedFineMatchedPos.AddRange(listLowerJawTrafosFromOriginalPosToExtensableFixatorOrg);
			trafoContainerFromOriginalPosToArticulatedFineMatchedPos.AddRange(listUpperJawTrafosFromOriginalPosToExtensableFixatorOrg);
			trafoContainerFromOriginalPosToArticulatedFineMatchedPos.AddRange(trafoContainerFromOriginalPosToArticulatedFineMatchPos);
			// Cleanup nulls m_ArticulationRegistrationTask, so it is queued to run after this
			// method, which still reads the task's Description above. DoStatusUpdate runs before
			// the queued work.
			BeginInvoke(new System.Action(() =>
			                              {
			                              	this.CleanupArticulationMVR();
			                              	this.FireMeshingForArticulation
			                              		(
			                              		listOfLowerJawScanFiles,
			                              		listOfUpperJawScanFiles,
			                              		trafoContainerFromOriginalPosToArticulatedFineMatchedPos,
			                              		m_tabListVm.Measurements
			                              		);
			                              }));
			DoStatusUpdate();
		}
		
		/// <summary>
		/// Undoes what FireMVRForArticulation connected and releases the task; the task field is
		/// null afterwards.
		/// </summary>
		public void CleanupArticulationMVR()
		{
			m_articulationTaskStarted         = false;
			DisconnectMultiViewRegistrationEvents();
			DisconnectMVRStatusEventsForArticulation();
			m_ArticulationRegistrationTask.Cleanup(false);
			m_ArticulationRegistrationTask = null;
		}

		/// <summary>
		/// Marshals progress updates to the window's thread before touching FlatProgress.
		/// </summary>
		void OnMVROrIntercuspProgressChanged(object sender, int valueInPercent)
		{
			if (MelbeRix.EventHandling.InvokeOnlyIfRequired(this, OnMVROrIntercuspProgressChanged, sender, valueInPercent))
				return;
			FlatProgress.UpdateProgress(valueInPercent);
		}

		/// <summary>
		/// Works in three passes. First it drops files with no valid points. Then every file named
		/// GLOBAL, BITEANTAGONIST or COMPLETEJAW becomes a basic file. Then it tops the basics up
		/// with the files that have the most points until the requested count is reached. Example:
		/// 10 files, 1 empty and 2 named GLOBAL, with 6 requested, gives 2 + 4 basic files and 3
		/// rest files.
		/// </summary>
		public static MultiViewRegistration.PCMRegistrationObjectDesc CreateROD(Measurement scanTab, int requestedNumberOfBasicFiles)
		{
			List<string> rest = scanTab.GetAllRelatedPCMFiles(true);
			int fileIndexToConsider = 0;
			// The index advances only when a file is kept, because RemoveAt shifts the following
			// files down one place.
			while (fileIndexToConsider < rest.Count)
			{
				String fileToConsider = rest[fileIndexToConsider];
				int numberOfValidMeasurePoints = PCMInterface.MeasurementInterface.GetNumberOfValidMeasurePoints(fileToConsider);
				if (numberOfValidMeasurePoints <= 0)
				{
					rest.RemoveAt(fileIndexToConsider);
					SO.Logging.Logger.GetLogger("MVR.Articulation").Error("File {0} will not participate in articulation, because the file has no valid measure points", new object[] { fileToConsider });
				}
				else
				{
					++fileIndexToConsider;
				}
			}
			
			System.Collections.Generic.List<string> basics = new System.Collections.Generic.List<string>();
			for (int i = 0; i < rest.Count; ++i)
			{
				string file = rest[i];
				// Names are matched case-insensitively. Every matching file becomes basic, even
				// beyond requestedNumberOfBasicFiles.
				if (file.ToUpperInvariant().Contains("GLOBAL")
				    || file.ToUpperInvariant().Contains("BITEANTAGONIST")
				    || file.ToUpperInvariant().Contains("COMPLETEJAW"))
				{
					basics.Add(file);
					rest.RemoveAt(i);
					// Steps back so the file shifted into slot i is not skipped.
					--i;
				}
			}
			
			// Files left in rest had a positive count in the first pass, so each round normally
			// finds a maximum and moves it to basics. Ties keep the earliest file, because the
			// comparison is strict.
			while (basics.Count < requestedNumberOfBasicFiles)
			{
				// check, if rest is empty
				if (rest.Count <= 0)
					break;
					
				// find scan with most valid measure points
				int maxPointsFound = 0;
				int indexOfMax = -1;
				for (int i = 0; i < rest.Count; ++i)
				{
					int n = PCMInterface.MeasurementInterface.GetNumberOfValidMeasurePoints(rest[i]);
					if (n > maxPointsFound)
					{
						indexOfMax = i;
						maxPointsFound = n;
					}
				}
				if (indexOfMax != -1)
				{
					string max = rest[indexOfMax];
					basics.Add(max);
					rest.RemoveAt(indexOfMax);
				}
			}
			
			TorneLin.MeasurementDescription.MeasurementType tabType = scanTab.MeasurementCategory.Type;
			// The object name is the measurement type plus a fresh GUID, so each call yields a
			// unique name; OnMVRArticulationFinished matches summary objects by this name.
			MultiViewRegistration.PCMRegistrationObjectDesc pcmROD = new MultiViewRegistration.PCMRegistrationObjectDesc(tabType.ToString() + "-" + System.Guid.NewGuid().ToString());
			logarti.Debug(String.Format("creating pcm registration object description: {0}", scanTab.BaseFileName));
			for (int i = 0; i < basics.Count; ++i)
			{
				string file = basics[i];
				// Basic files pass the primary-camera check result as the second argument and
				// false as the third; rest files below pass false and true.
				pcmROD.AddPCMFile(
					file,
					AlneVik.PcmFilePath.IsPrimaryCameraPcm(file),
					false);
				int n = PCMInterface.MeasurementInterface.GetNumberOfValidMeasurePoints(file);
				string pos = AxesModul.AxesFuncs.GetTrafoString(PCMInterface.MeasurementInterface.LoadTrafoMatrix(file));
				logarti.Debug(String.Format("Pcm file (basic): {0}", file));
				logarti.Debug(String.Format("- valid points:   {0}", n));
				logarti.Debug(String.Format("- trafo:          {0}", pos));
			}
			for (int i = 0; i < rest.Count; ++i)
			{
				string file = rest[i];
				pcmROD.AddPCMFile(
					file,
					false,
					true);
				int n = PCMInterface.MeasurementInterface.GetNumberOfValidMeasurePoints(file);
				string pos = AxesModul.AxesFuncs.GetTrafoString(PCMInterface.MeasurementInterface.LoadTrafoMatrix(file));
				logarti.Debug(String.Format("Pcm file (rest):  {0}", file));
				logarti.Debug(String.Format("- valid points:   {0}", n));
				logarti.Debug(String.Format("- trafo:          {0}", pos));
			}

			return pcmROD;
		}
		
		/// <summary>
		/// Returns null for a tab without a measurement. Otherwise it returns the measurement's own
		/// title or the title mapped from scan mode, type and job type.
		/// </summary>
		private string DisplayNameForTab(Activity.ViewModels.Osw.TabVm tabVm)
		{
			if (tabVm.Measurement == null)
			{
				return null;
			}
			// An additional scan and a transferred denture (handed over with its own title) show the measurement's title.
			if (tabVm.Measurement.MeasurementCategory.IsAdditional || tabVm.Measurement.MeasurementCategory.Type == TorneLin.MeasurementDescription.MeasurementType.TransferredDenture)
			{
				return tabVm.Measurement.Title;
			}
			return MeasurementTitleMapper.TypeToDisplayTitle(GetCurrentProjectScanMode(), tabVm.Measurement.MeasurementCategory.Type, GetCurrentProjectJobType());
		}
		
		/// <summary>
		/// Uses the current tab as the source and lets the user choose a destination. Returns false
		/// when there is no current tab, no candidate, no confirmation, no selection, or a mesh
		/// still missing after meshing. The chosen tab serves as both the fixed and the result tab.
		/// </summary>
		private async System.Threading.Tasks.Task<bool> StartCombineMeshOperation()
		{
			if (m_tabListVm.CurrentTab == null)
			{
				return false;
			}
			var destinationCandidates
				= CombineMeshOperation.GetDestinationCandidates(m_tabListVm.TabViewModels, m_tabListVm.CurrentTab);
			if (destinationCandidates.Count == 0)
			{
				return false;
			}
			var sourceTab = m_tabListVm.CurrentTab;
			var sourceTabDisplayName = DisplayNameForTab(sourceTab);
			
			var selectionBox = FlatGUIFramework.GUIFactory.CreateCombineMeshSelectionBox(
				string.Format(s_resources.CombineMesh_Title, sourceTabDisplayName),
				string.Format(s_resources.CombineMesh_Instruction, sourceTabDisplayName), DisplayNameForTab,
				destinationCandidates.FirstOrDefault(), destinationCandidates);
			
			// ShowModal blocks until the box closes; only SelectedAction 1 counts as confirmation.
			selectionBox.ShowModal(this);
			
			if (selectionBox.SelectedAction != 1)
			{
				return false;
			}
			
			var selected = selectionBox.CombineMeshSelection;
			if (selected == null)
			{
				return false;
			}
			
			// Both meshes are registered: the source (a tab with point clouds only, by the offer's rule) is meshed first.
			await MeasurementProcessor.CreateMesh(new[] { sourceTab.Measurement, selected.Measurement }.Where(m => !System.IO.File.Exists(m.MeshFileName)));
			if (!System.IO.File.Exists(sourceTab.Measurement.MeshFileName) || !System.IO.File.Exists(selected.Measurement.MeshFileName))
			{
				return false;
			}
			
			m_combineMeshOperation = new CombineMeshOperation(sourceTab, selected, selected, Viewer3D,
			                                                  m_multiViewUIAdapter, FlatProgress, m_projectModel,
			                                                  true);
			ButtonShowResult.Visible = false;
			m_combineMeshOperation.ChangeTabRequested += tab => SwitchMeasurement(tab.Measurement);
			// Removal requests delete the tab's measurement; when the inputs can be removed, the
			// source measurement is deleted without selecting an adjacent tab.
			m_combineMeshOperation.RemoveTabRequested += (tab, selected2) => DeleteMeasurement(tab.Measurement, selected2);
			m_combineMeshOperation.InputTabsCanBeRemoved += () => DeleteMeasurement(sourceTab.Measurement, false);
			return true;
		}
		
		/// <summary>
		/// Variant with tabs already chosen by the caller. CreateMesh is called only when a mesh is
		/// missing, and the operation's last argument is false.
		/// </summary>
		private async System.Threading.Tasks.Task<bool> StartCombineMeshOperation(
			Activity.ViewModels.Osw.TabVm movable, Activity.ViewModels.Osw.TabVm fix, Activity.ViewModels.Osw.TabVm result)
		{
			var measurementsNotYetTriangulated
				= new List<Measurement>(new[] { movable.Measurement, fix.Measurement }).Where(m => !System.IO.File.Exists(m.MeshFileName)).ToList();
			if (measurementsNotYetTriangulated.Count > 0)
			{
				await MeasurementProcessor.CreateMesh(measurementsNotYetTriangulated);
			}
			
			if (!System.IO.File.Exists(movable.Measurement.MeshFileName) || !System.IO.File.Exists(fix.Measurement.MeshFileName))
			{
				return false;
			}
			
			m_combineMeshOperation = new CombineMeshOperation(movable, fix, result, Viewer3D, m_multiViewUIAdapter,
			                                                  FlatProgress, m_projectModel, false);
			ButtonShowResult.Visible = false;
			// A result tab gets the movable measurement as its reference, is added to the tab list
			// and becomes the shown measurement.
			m_combineMeshOperation.ChangeTabRequested += tab =>
			                                             {
			                                             	tab.Measurement.ReferenceMeasurement = movable.Measurement;
			                                             	m_tabListVm.AddTabVm(tab);
			                                             	SwitchMeasurement(tab.Measurement);
			                                             };
			m_combineMeshOperation.RemoveTabRequested += (tab, selectAdjacentTab) => DeleteMeasurement(tab.Measurement, selectAdjacentTab);
			// Here the input tabs are only hidden, not deleted as in the other overload.
			m_combineMeshOperation.InputTabsCanBeRemoved += () =>
			                                                {
			                                                	m_tabListVm.HideTab(movable);
			                                                	m_tabListVm.HideTab(fix);
			                                                };
			
			return true;
		}

		/// <summary>
		/// Serves both as starter and as completion handler. With no operation, it starts one and
		/// subscribes CombineFinished to call this method again without arguments. On that later
		/// call the start block is skipped and IsFinished decides whether to restore.
		/// predefinedTabs matters only on the starting call.
		/// </summary>
		private async void HandleCombineMeshOperation((Activity.ViewModels.Osw.TabVm Movable, Activity.ViewModels.Osw.TabVm Fixed, Activity.ViewModels.Osw.TabVm Result)? predefinedTabs = null)
		{
			if (m_combineMeshOperation == null)
			{
				bool succeeded;
				if (predefinedTabs != null)
				{
					var data = predefinedTabs.Value;
					succeeded = await StartCombineMeshOperation(data.Movable, data.Fixed, data.Result);
				}
				else
				{
					succeeded = await StartCombineMeshOperation();
				}
				// On failure m_combineMeshOperation is not set, so the UI is refreshed and the
				// method returns before IsFinished is checked.
				if (!succeeded)
				{
					UpdateProgressBar();
					ClearWorkflowMessages();
					UpdateInfoButtons(false, false);
					DoStatusUpdate();
					return;
				}
				
				ClearWorkflowMessages();
				UpdateScanPanel();
				UpdateInfoButtons(false, false);
				ConnectMultiViewRegistrationEvents(true);
				ActivateUserInterface(false);
				EnableContinueButton(false);
				EnableFinalizeButton(false);
				EnableAbortButton(false);
				EnableMatchingButton(false);
				ButtonOpenAddScanMenu.Enabled = false;
				
				// Visual changes are saved to files before the operation continues in the project
				// directory.
				Viewer3D.SaveVisualChangesToFiles();
				
				m_combineMeshOperation.CombineFinished += () => HandleCombineMeshOperation();
				m_combineMeshOperation.Continue(m_projectModel.ProjectDirectory);
			}
			
			// This check also runs right after Continue on the starting call.
			if (m_combineMeshOperation.IsFinished())
			{
				RestoreAfterCombineMeshOperation();
			}
		}
		
		/// <summary>
		/// Clearing m_combineMeshOperation lets the next HandleCombineMeshOperation call start a
		/// new operation.
		/// </summary>
		private void RestoreAfterCombineMeshOperation()
		{
			DisconnectMultiViewRegistrationEvents();
			m_combineMeshOperation = null;
			ActivateUserInterface(true);
			DoStatusUpdate();
		}

		/// <summary>
		/// When tabs are still waiting for triangulation, the unmatched-scans message is prefixed
		/// on its own line.
		/// </summary>
		void HandleAutomaticProjectFinishPossible()
		{
			ourTextForNextStep = AllScansFinishedNextStepText();
			if (GetTabsYetToBeTriangulated().Count > 0)
			{
				ourTextForNextStep = GetWorkflowMessageForUnmatchedScans() + Environment.NewLine + ourTextForNextStep;
			}
		}

		/// <summary>
		/// Replaces the next-step text with the unmatched-scans message alone.
		/// </summary>
		void HandleAllScanningFinished()
		{
			ourTextForNextStep = GetWorkflowMessageForUnmatchedScans();
		}
	}
}
