/*
 * Base for measurement tabs: each instance is a tab item holding one scan's flags, file names and
 * ScanInfo, while static members hold state shared by all measurements, such as the project name,
 * the status-update handler, the 3D viewer and the tab controls. The constructor checks its input
 * and seeds ScanInfo from settings and the project's dental definition. Active then publishes that
 * ScanInfo as ProjectInfo.CurrentScan and triggers a status update. The static lookups walk
 * MeasurementsTabControl's tab items in order and cast each to Measurement, so that control must
 * be set and hold only measurements before any lookup runs.
 */
using DentInfoModul;
using FarsiLibrary.Win;
using TorneLin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Tools;

namespace Activity
{
    public class BaseMeasurement : FATabStripItem
    {
        protected static Logger log = Logger.GetLogger(typeof(Measurement).Name);
        public static string ProjectName = null;
        /// <summary>
        /// Only tests for null, so any assigned string counts as defined.
        /// </summary>
        public static bool ProjectDefined { get { return ProjectName != null; } }
        public static EventHandler ehStatusUpdate;
        /// <summary>
        /// Invokes the handler directly, so ehStatusUpdate must have a handler attached before this
        /// or the Active setter runs; the event args are always empty.
        /// </summary>
        public static void DoStatusUpdate(object sender) { ehStatusUpdate.Invoke(sender, new EventArgs()); }
        public static void DoStatusUpdate() { DoStatusUpdate(null); }

        /// <summary>
        /// Die 3D-Ansicht.
        /// </summary>
        public static ActivityControl.Viewer3DControl Viewer3D { get; set; }

        /// <summary>
        /// Ist das verwendete Parent-Tab-Control
        /// </summary>
        public static FATabStrip MeasurementsTabControl { get; set; }

        /// <summary>
        /// Readonly and checked non-null in the constructor, so members use it without null checks.
        /// </summary>
        public readonly DentalProjectModel ProjectModel;

        public bool m_CanScan2D;
        public bool m_CanScan3D;

        public bool m_bBlock3DScanning; // already scanned once -> no more scans allowed

        public static FATabStrip TabControl2D3D { get; set; }
        public static FATabStripItem Tab3D { get; set; }

        /// <summary>
        /// Welche Daten erlaubt diese Art der Messung (2D / 3D) im Grundsatz?
        /// </summary>
        public MeasurementType MeasurementType { get; set; }

        public bool m_CanEdit;
        public bool m_IsScan2DOk;
        public bool m_restartTabOnFailed3DScan;

        /// <summary>
        /// Ein Flag ob das 3D-Scanfile gelesen und das Scan geglückt ist.
        /// </summary>
        public bool m_IsScan3DOk;

        public bool m_bIsPlanModeTab;
        public bool m_bActive;
        public bool m_bIsMeasuring;

        /// <summary>
        /// ist diese Messung abgeschlossen?
        /// </summary>
        public bool m_bFinished;

        public float[] m_dTrafoToArticulatorPosition;

        public int m_lTimestamp;

        /// <summary>
        /// Hält die Scaninfos: siehe ScanInfo
        /// </summary>
        private ScanInfo myScanInfo;
        /// <summary>
        /// Starts as null; the Scan2DFilename property reads and writes it.
        /// </summary>
        protected string m_Scan2DFilename;
        public DentalArch DentalArch { get; set; }

        public string BaseFileName { get; }
        /// <summary>
        /// Die Datenansicht.
        /// </summary>
        public UserControl DefinedUserControl { get; set; }

        /// <summary>
        /// Hides the tab item's Title so that only this class and its subclasses can set it through
        /// this type; code holding a FATabStripItem reference still reaches the base property.
        /// </summary>
        public new string Title
        {
            get { return base.Title; }
            protected set { base.Title = value; }
        }

        public BaseMeasurement(
            string baseFileName,
            string title,
            UserControl userControl,
            DentalProjectModel projectModel)
        {
            // Path.GetDirectoryName returns an empty string for a bare name, so "Upper" passes
            // while "Project\Upper" throws; MeshFileName relies on the name having no directory
            // part when it joins it to the project directory.
            if (!Path.GetDirectoryName(baseFileName).Equals(string.Empty))
            {
                throw new ArgumentException("BaseFileName may not include a path");
            }
            // Checked before the ScanInfo setup below, which reads ProjectModel.DentalDefinition.
            if (projectModel == null)
            {
                throw new ArgumentNullException("ProjectModel");
            }
            BaseFileName = baseFileName;
            Title = title;
            DefinedUserControl = userControl;
            ProjectModel = projectModel;

            m_Scan2DFilename = null;
            m_CanScan2D = true;
            m_CanScan3D = false;

            m_IsScan2DOk = false;
            m_restartTabOnFailed3DScan = false;
            m_IsScan3DOk = false;
            m_bActive = false;
            m_bFinished = false;
            m_bIsPlanModeTab = false;
            m_lTimestamp = 0;
            m_CanEdit = true;
            m_bBlock3DScanning = false;

            m_dTrafoToArticulatorPosition = null;
            // The scan info takes its texture mode from global settings and its camera and binning
            // modes from the project's dental definition, read once here.
            myScanInfo = new ScanInfo();
            myScanInfo.TextureMode = Settings.GetDefaultTextureScanMode();
            myScanInfo.CameraMode = ProjectModel.DentalDefinition.CameraMode;
            myScanInfo.BinningMode = ProjectModel.DentalDefinition.CameraBinningMode;
        }

        public ScanInfo ScanInfo
        {
            get { return myScanInfo; }
        }

        /// <summary>
        /// Generic UI behavior encapsulated in this class that applies to all Measurements:
        /// Once finished, a Measurement is no longer active / can no longer be set active.
        /// </summary>
        public virtual bool Finished
        {
            set { m_bFinished = value; }
            get { return m_bFinished; }
        }

        public virtual bool Active
        {
            set
            {
                // Once finished, both activation and deactivation are ignored, so a measurement
                // that was active when it was finished stays active.
                if (Finished)
                {
                    return;
                }
                m_bActive = value;
                // Activating publishes this measurement's ScanInfo as the global current scan;
                // deactivating clears it whatever scan it holds, so when switching, the old
                // measurement must be deactivated before the new one is activated.
                ProjectInfo.CurrentScan = m_bActive ? myScanInfo : null;
                DoStatusUpdate(this);
            }

            get { return m_bActive; }
        }

        public virtual bool IsMeasuring
        {
            set { m_bIsMeasuring = value; }
            get { return m_bIsMeasuring; }
        }

        public virtual bool CanScan2D
        {
            set { m_CanScan2D = value; }
            get { return m_CanScan2D; }
        }

        public virtual bool CanScan3D
        {
            set { m_CanScan3D = value; }
            get { return m_CanScan3D; }
        }

        public virtual bool CanEdit
        {
            set
            {
                m_CanEdit = value;
                // The data view, when one is set, is enabled or disabled along with the flag.
                if (DefinedUserControl != null)
                    DefinedUserControl.Enabled = value;
            }
            get { return m_CanEdit; }
        }

        public virtual bool IsScan2DOk
        {
            set { m_IsScan2DOk = value; }
            get { return m_IsScan2DOk; }
        }

        public virtual bool IsScan3DOk
        {
            set { m_IsScan3DOk = value; }
            get { return m_IsScan3DOk; }
        }

        public virtual string Scan2DFilename
        {
            set { m_Scan2DFilename = value; }
            get { return m_Scan2DFilename; }
        }

        public virtual string MeshFileName
        {
            // The path is made of the project directory, the base file name and the internal mesh
            // extension; the project model must be a TorneLin.ProjectModel or the cast
            // throws.
            get { return Path.Combine(((TorneLin.ProjectModel)ProjectModel).ProjectDirectory.Path, BaseFileName) + Settings.InternalMeshFormat.getExtension(); }
        }

        /// <summary>
        /// Strips every "Activity." occurrence from the full type name, e.g.
        /// Activity.DentDefineBiteMeasurement becomes DentDefineBiteMeasurement.
        /// </summary>
        public string GetClassTypeName()
        {
            return this.GetType().ToString().Replace("Activity.", "");
        }

        /// <summary>
        /// Returns the first tab, in tab order, whose measurement type matches, or null when none
        /// does; null tab items are skipped.
        /// </summary>
        public static Measurement getMeasurementByType(MeasurementType.Enum type)
        {
            FATabStripItemCollection items = MeasurementsTabControl.Items;
            if (items == null)
            {
                return null;
            }

            for (int i = 0; i < items.Count; i++)
            {
                Measurement n = (Measurement)items[i];
                if (n != null)
                {
                    if (type == n.MeasurementType.Type)
                    {
                        return n;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Like getMeasurementByType but also requires the scan layer to match, so with two tabs of
        /// the same type it picks the one on the requested layer.
        /// </summary>
        public static Measurement getMeasurementByTypeAndScanLayer(MeasurementType.Enum type, ScanLayerType layerType)
        {
            FATabStripItemCollection items = MeasurementsTabControl.Items;
            if (items == null)
            {
                return null;
            }

            for (int i = 0; i < items.Count; i++)
            {
                Measurement n = (Measurement)items[i];
                if (type == n.MeasurementType.Type && layerType == n.ScanInfo.ScanLayer)
                {
                    return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first tab in tab order whose type counts as upper jaw, or null.
        /// </summary>
        public static Measurement getFirstUpperJawMeasurement()
        {
            FATabStripItemCollection items = MeasurementsTabControl.Items;
            if (items == null)
            {
                return null;
            }

            Measurement measurement = null;
            for (int i = 0; i < items.Count; i++)
            {
                measurement = (Measurement)items[i];
                if (measurement.MeasurementType.IsUpperJaw)
                {
                    return measurement;
                }
            }

            return null;
        }

        /// <summary>
        /// Lower-jaw counterpart of getFirstUpperJawMeasurement.
        /// </summary>
        public static Measurement getFirstLowerJawMeasurement()
        {
            FATabStripItemCollection items = MeasurementsTabControl.Items;
            if (items == null)
            {
                return null;
            }

            for (int i = 0; i < items.Count; i++)
            {
                Measurement n = (Measurement)items[i];
                if (n.MeasurementType.IsLowerJaw)
                {
                    return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every lower-jaw tab in tab order into a new list, empty when there are none;
        /// unlike the single lookups it reads Items without a null check.
        /// </summary>
        public static IList<Measurement> getAllLowerJawMeasurements()
        {
            List<Measurement> ls = new List<Measurement>();
            for (int i = 0; i < MeasurementsTabControl.Items.Count; i++)
            {
                Measurement n = (Measurement)MeasurementsTabControl.Items[i];
                if (n.MeasurementType.IsLowerJaw)
                {
                    ls.Add(n);
                }
            }

            return ls;
        }

        /// <summary>
        /// Upper-jaw counterpart of getAllLowerJawMeasurements.
        /// </summary>
        public static IList<Measurement> getAllUpperJawMeasurements()
        {
            List<Measurement> ls = new List<Measurement>();
            for (int i = 0; i < MeasurementsTabControl.Items.Count; i++)
            {
                Measurement n = (Measurement)MeasurementsTabControl.Items[i];
                if (n.MeasurementType.IsUpperJaw)
                {
                    ls.Add(n);
                }
            }

            return ls;
        }

        /// <summary>
        /// Reads the fields directly, so overrides of IsScan2DOk or IsScan3DOk do not change this
        /// result; true only while neither scan is marked ok.
        /// </summary>
        public virtual bool IsEmpty
        {
            get { return !m_IsScan2DOk && !m_IsScan3DOk; }
        }
    }
}
