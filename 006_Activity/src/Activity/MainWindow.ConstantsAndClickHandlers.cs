/*
 * Holds MainWindow's per-area loggers, its state enums and the static fields shared by every
 * MainWindow, together with the check that decides whether a project may be finished without the
 * user. Menu and button click handlers forward straight to Viewer3D, the project browse dialog,
 * the correction scan or the spin axis. The pair of transforms for a virtual articulator is built
 * from the intercusp matrix and the scanner's spin axis. Intercusp registration callbacks end the
 * articulation multi-view registration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using ActivityControl;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using Automation;
using DentInfoModul;
using SO.Logging;
using SO.Resources;
using SO.SocketCommunication;
using TorneLin;
using RaltaTor;
using Tools;
using Activity.ViewModels;
using Logger = SO.Logging.Logger;
using Articulation = TorneLin.Articulation;

namespace Activity
{
	internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
	{
		#region Constants ////////////////////////////////////////////

		/// <summary>
		/// Each logger is static and keyed by a category name, so all MainWindow code writing to
		/// the same area shares one logger.
		/// </summary>
		private static readonly Logger log = Logger.GetLogger("Startup");
		private static readonly Logger logquit = Logger.GetLogger("Shutdown");
		private static readonly Logger logcal = Logger.GetLogger("Calibration");
		private static readonly Logger logprj = Logger.GetLogger("Project");
		private static readonly Logger logscan = Logger.GetLogger("Scanning");
		private static readonly Logger logwflow = Logger.GetLogger("Workflow");
		private static readonly Logger logarti = Logger.GetLogger("Articulation");
		private static readonly Logger logmat = Logger.GetLogger("MatchAllOrSome");
		private static readonly Logger loga = Logger.GetLogger("Activity");
		private static readonly Logger logUserClicked = Logger.GetLogger("User.Clicked");

		#endregion

		#region Enumerations //////////////////////////////////////////////////
		#region Public
		/** \~German
		 \brief Aufzählung der möglichen Applikations-Zustände.*/
		/** \~English
		 \brief Enumeration of the possible application states.*/
		public enum ScannerStatusType
		{
			/// <summary>
			/// Ready is 0, so a ScannerStatusType field that was never set reads as Ready;
			/// IsAutomaticProjectFinishPossible accepts only Ready.
			/// </summary>
			Ready = 0,
			Scanning2D,
			Scanning3D,
			Positioning,
			Matching,
			Calculating
		}
		#endregion 
		#endregion 

		private enum AxisMappings
		{
			/// <summary>
			/// The values 0, 1 and 2 are fixed explicitly, so X, Y and Z can stand as array indices
			/// in that order.
			/// </summary>
			X = 0,
			Y = 1,
			Z = 2
		}

		/// <summary>
		/// Members take implicit values from 0 in declaration order, so inserting or reordering
		/// members changes the stored number of every later member.
		/// </summary>
		[Serializable]
		public enum WorkflowState
		{
			Starting,
			Articulation,
			Correction,
			Additional,
			CombineMesh,
			MultiDie,
			ProjectFinished,
			Finished,
			AutomaticFinishPossible,
			ScanningFinished,
			NoScanTabSelected,
			ScanProcedure,
			PrepareNextScan,
			HybridScanAlgorithm,
			UniversalNoTabDefined,
			IntercuspArticulation,
			CombineCopyDentureMeshes
		}

		#region GUI managment ////////////////////////////////////////////

		/** \~German \file MainWindow.cs
		\brief Funktionen zur Ablaufkontrolle und Darstellung in der Benutzeroberfläche. */

		/** \~English \file MainWindow.cs
		\brief Functions for the sequence-control and presentation in the user interface. */

		// measurement
		private static Measurement m_Measurement = null;
		/// <summary>
		/// While this is non-null a correction scan is in progress, and
		/// IsAutomaticProjectFinishPossible refuses to finish.
		/// </summary>
		private static CorrectionScan m_CorrectionScan = null;
		private static EventHandler m_CorrectionRegistrationCompletedUpdate = null;

		private static MainWindow ourInstance = null;
		private static bool m_BlockTabChange = false;
		private static DentalArch myJaw = null;
		private static bool ourGuiIsToBeFrozen = false;
		private static bool ourIsUserToConfirmClosing = true;
		private static bool isOpenedWithWelnodor = false;

		/// <summary>
		/// These texts start empty rather than null, so they can be shown or concatenated before
		/// anything sets them.
		/// </summary>
		private static string ourTextForTaskFinished { get; set; } = string.Empty;
		private static string ourTextForHints { get; set; } = string.Empty;
		private static string ourTextForNextStep { get; set; } = string.Empty;
		private static string ourTextForWait { get; set; } = string.Empty;

		private static readonly ResourceManager s_resources = ResourceManager.Instance;

		#endregion //////////////////////////////////////////////////////////////////////////////////           

		private static MultiDiePresentationController m_multiDiePresentationScan = null;

		private static readonly Size Scan2DSize = new Size(652, 709);

		private static bool s_preventRecursiveExecutionOfOnMeasurementSelected = false;

		#region GUI menu callbacks ////////////////////////////////////////////
		/// <summary>
		/// Check all circumstances if the application is in such a state if the project can be finished automatically
		/// </summary>
		/// <returns>true if project can be automatically finished</returns> 
		private bool IsAutomaticProjectFinishPossible()
		{
			// The checks run in order and the first blocking condition returns false; each later
			// check may rely on the earlier ones having passed.
			if (m_CorrectionScan != null)
			{
				return false;
			}

			if (m_combineMeshOperation != null)
			{
				return false;
			}

			if (IsMultiDieActive)
			{
				return false;
			}

			// This must come before the articulation checks below, which dereference
			// m_projectModel.Articulation.
			if (!Measurement.ProjectDefined || m_projectModel == null)
			{
				return false;
			}

			if (ScannerStatus != ScannerStatusType.Ready)
			{
				return false;
			}

            // Condition for Endless MultiDie workflow
			if (m_multiDiePresentationScan != null && m_tabListVm.CurrentMeasurement != null && m_tabListVm.CurrentMeasurement.GetType() == typeof(MultiCaseMeasurement))
			{
				// With a multi-die presentation open and the current measurement exactly a
				// MultiCaseMeasurement (GetType equality, so subclasses do not match), the project
				// stays open for further dies.
				return false;
			}

			// Guards the WorkflowFinished access on the next check.
			if (WorkflowGuide == null)
			{
				return false;
			}

			if (!WorkflowGuide.WorkflowFinished)
			{
				return false;
			}

			if (!IsScanningFinished())
			{
				return false;
			}

			if (IsArticulationRunning())
			{
				// A running articulation decides the result here: finish is possible only outside
				// the manual articulation state, and the denture-combine, AG fixator and spin-axis
				// checks below are never reached.
				return !m_MVRInManualArticulationState;
			}

			if (IsToProceedWithCombineUpperJawDentureMeshes() || IsToProceedWithCombineLowerJawDentureMeshes())
			{
				return false;
			}

			// All six conditions must hold together; for example, an articulator-capable device or
			// an already calibrated fixator lets the check pass.
			if (SO.ApplicationSettings.Oem.OemSettings.IsAG && !SO.ScannerInfo.DeviceInfo.Current.isArticulatorScanningSupported() && WorkflowGuide.WorkflowContainsVestibularScan && m_projectModel.Articulation.Mode == Articulation.ArticulationMode.AG &&
				!m_projectModel.Articulation.IsFinished && !IsSelectedFixatorCalibrated())
			{
				// This is for the AG fixator to use the physical super-positioning mode which contains a later configuration step, therefore the articulation workflow cannot be automatically completed here
				return false;
			}

			if (IsToProceedWithArticulation() && SO.ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis)
			{
				return false;//Workaround: The e-Omega rotation axis needs a manual finish
			}

			// Reached only when no blocking condition above applied.
			return true;
		}

		#endregion ////////////////////////////////////////////////////////////////////////////////////

		private (ResourceDirectories.ImageSourceDirectory, string)? TabIconOfMeasurementTab((ITabVm, TorneLin.MeasurementDescription.MeasurementType) a)
		{
			// The tab part of the tuple is ignored; the icon depends only on the measurement type
			// and on whether the current job type is HybridALF.
			return IconProvider.TabIconFromMeasurementType(a.Item2, GetCurrentProjectJobType() == DentalJobType.HybridALF);
		}

		private void HideView2D()
		{
			((Control)m_view2D).Hide();
			// Delegates compare equal by target and method, so the new EventHandler removes the
			// earlier subscription; if none exists, this is a no-op.
			m_view2D.TeethPositionChanged -= new EventHandler(UpdateProjectedToothPositions);
		}

		private void ContinueButton_Click(object s, EventArgs e)
		{
			// Does nothing when no ContinueAction is set.
			ContinueAction?.Invoke(s, e);
		}

		private void InvertMeshFileButton_Click(object a, EventArgs b)
		{
			OnInvertMeshFileClicked();
		}

		private void RotationSimple_Click(object a, EventArgs b)
		{
			// The four rotation handlers pass modes 0 to 3 to the same call; the number is the
			// only thing that differs.
			Viewer3D.SetRotationMode(0);
		}

		private void RotationSmooth_Click(object a, EventArgs b)
		{
			Viewer3D.SetRotationMode(1);
		}

		private void RotationRealistic_Click(object a, EventArgs b)
		{
			Viewer3D.SetRotationMode(2);
		}

		private void RotationAutorotation_Click(object a, EventArgs b)
		{
			Viewer3D.SetRotationMode(3);
		}

		private void ViewInitial_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Initial);
		}

		private void ViewFront_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Front);
		}

		private void ViewTop_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Top);
		}

		private void ViewBottom_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Bottom);
		}

		private void ViewOcclusal_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Occlusal);
		}

		private void ViewRoot_Click(object a, EventArgs b)
		{
			Viewer3D.SetViewMode(Viewer3DControl.ViewModePreset.Root);
		}

        private void LoadButton_Click(object a, EventArgs b)
        {
            BrowseProjectDialog();
        }

        private void ViewPoints_Click(object sender, EventArgs e)
        {
            // Draw modes 0 to 3 mirror the four view handlers in this group.
            Viewer3D.SetDrawMode(0);
        }

        private void ViewWires_Click(object sender, EventArgs e)
        {
            Viewer3D.SetDrawMode(1);
        }

        private void ViewSurface_Click(object sender, EventArgs e)
        {
            Viewer3D.SetDrawMode(2);
        }

        private void ViewSmooth_Click(object sender, EventArgs e)
        {
            Viewer3D.SetDrawMode(3);
        }

        private async void AdditionalButton_Click(object a, EventArgs b)
        {
            // As an async void handler, exceptions from StartCorrectionScan are raised on the UI
            // synchronization context rather than returned to the caller.
            await StartCorrectionScan();
        }

        private Task MoveSpinForward()
        {
            // Returns the movement task without awaiting, so the caller decides when to wait;
            // backward uses -90 with the same call.
            return AsyncMoveSpin(90);
        }

        private Task MoveSpinBackward()
        {
            return AsyncMoveSpin(-90);
        }

		static internal IEnumerable<float> BiteSlideGenerator(float start, float stepsize)
		{
			// The sequence never ends, so callers must bound it, for example with Take. Start 1.0
			// and step 0.5 yield 1.0, 1.5, 2.0, and so on; float rounding accumulates with each
			// step.
			var result = start;
			yield return result;
			while (true)
			{
				result += stepsize;
				yield return result;
			}
		}

		private (SimpleTrafo, SimpleTrafo) calculateVirtualArticulatorTransformation(SimpleTrafo intercuspMatrix)
		{
			// Only a physical articulator needs the scanner geometry; the spin axis point (px, py,
			// pz) and direction (dx, dy, dz) feed the transformation together with a
			// per-articulator offset looked up by name.
			if (m_projectModel.Articulation.BasedOnPhysicalArticulator)
			{
				AxesModul.AxesFuncs.GetSpinAxis(out var px, out var py, out var pz, out var dx, out var dy, out var dz);
				double virtualArticulatorTransformationOffset = SO.ScannerInfo.DeviceInfo.Current.getVirtualArticulatorTransformationOffset(m_projectModel.Articulation.ArticulatorName);
				var tuple = VirtualArticulation.VirtualArticulation.getVirtualArticulatorTransformation(intercuspMatrix.toDoubleArray(), virtualArticulatorTransformationOffset, dx, dy, dz, px, py, pz);
				// The welnodor transform is applied to the pair already computed above, so it must
				// stay after getVirtualArticulatorTransformation.
				if (m_projectModel.Articulation.MoveJawsIntoExocadsVirtualArticulatorSpace)
				{
					//specific to welnodor virtual articulator:
					tuple = VirtualArticulation.VirtualArticulation.getWelnodorSpecificArticulatorTransformation((int)Articulation.Articulator.GetTypeFromName(m_projectModel.Articulation.ArticulatorName), tuple.Item1, tuple.Item2);
				}
				// Both returned transforms are built from the double arrays of the final tuple.
				return (new SimpleTrafo(tuple.Item1), new SimpleTrafo(tuple.Item2));
			}
			else
			{
				// Without a physical articulator the first jaw keeps the identity transform and
				// the second takes the intercusp matrix unchanged.
				return (SimpleTrafo.getIdentityTransformationMatrix(), intercuspMatrix);
			}
		}

		private void IntercuspMeasurement_DoStatusUpdate(MultiViewRegistration.RegistrationTask s)
		{
			// The status argument is ignored: any status update aborts, marshalled to the UI
			// thread with BeginInvoke so the caller is not blocked.
			BeginInvoke(new Action(() =>
			{
				AbortArticulationMVR();
			}));
		}

		private void IntercuspMeasurement_RunWorkerCompleted()
		{
			// Unlike the status update, this calls the abort directly without marshalling.
			AbortArticulationMVR();
		}
	}
}
