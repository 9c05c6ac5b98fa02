using SO_Resources;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools
{
    /// <summary>
    /// Stores native selectable resource directories
    /// </summary>
    public partial class ActivityRegKey : ResourceDirectories
    {
        /// <summary>
        /// Subtracting reference Pike measure point cloud from waxup point cloud for optimized cusp 
        /// adjustment (key SubtractReferenceMeasurementFromWaxup)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromWaxupItem(int i, bool value) 
        { SubtractReferenceMeasurementFromWaxup.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from waxup point cloud for optimized cusp 
        /// adjustment (key SubtractReferenceMeasurementFromWaxup)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromWaxupExtern 
        { 
            // Only the external slot of this key is read here. The current Value is a separate
            // property and is not consulted, so the two can disagree.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxup.ValueExtern); }
            // This writes ValueExtern alone. No accessor in this class copies it into Value, so
            // the current setting stays as it was until written through its own property.
            set { SubtractReferenceMeasurementFromWaxup.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from waxup point cloud for optimized cusp 
        /// adjustment (key SubtractReferenceMeasurementFromWaxup)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromWaxupExternItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxup.get_ValueExternItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from waxup point cloud for optimized cusp 
        /// adjustment (key SubtractReferenceMeasurementFromWaxup)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromWaxupExternItem(int i, bool value)
        { SubtractReferenceMeasurementFromWaxup.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromAbutment 
        {
            // Current value of the abutment flag. The key entry is converted with TO_TYPE_BOOL,
            // mirroring FROM_TYPE_BOOL in the setter below, so both directions must keep using the
            // bool pair.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAbutment.Value); }
            // This static setter writes a key shared by the whole class. The instance methods
            // set_...Item also write to the same static key, so a change made through any instance
            // is seen by every reader.
            set { SubtractReferenceMeasurementFromAbutment.Value = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromAbutmentItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAbutment.get_ValueItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromAbutmentItem(int i, bool value)
        { SubtractReferenceMeasurementFromAbutment.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromAbutmentExtern 
        { 
            // External slot of the abutment flag. It is kept apart from Value, so the effective
            // and external settings can differ.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAbutment.ValueExtern); }
            // Writes the external flag only. The current flag read by
            // bSubtractReferenceMeasurementFromAbutment is not touched by this accessor.
            set { SubtractReferenceMeasurementFromAbutment.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromAbutmentExternItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAbutment.get_ValueExternItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from abutment point cloud 
        /// (key SubtractReferenceMeasurementFromAbutment)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromAbutmentExternItem(int i, bool value)
        { SubtractReferenceMeasurementFromAbutment.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }


        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromGingiva 
        {
            // Current gingiva flag, decoded from the stored entry with the bool conversion used by
            // its setter.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromGingiva.Value); }
            // Setting this changes the shared static key. There is no per-instance copy, even
            // though the Item setters for it are instance methods.
            set { SubtractReferenceMeasurementFromGingiva.Value = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromGingivaItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromGingiva.get_ValueItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromGingivaItem(int i, bool value)
        { SubtractReferenceMeasurementFromGingiva.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromGingivaExtern 
        { 
            // External gingiva flag. It is read independently of the current Value.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromGingiva.ValueExtern); }
            // Only ValueExtern changes here. Keeping the current and external flags in step is
            // left to the caller.
            set { SubtractReferenceMeasurementFromGingiva.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromGingivaExternItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromGingiva.get_ValueExternItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from gingiva point cloud 
        /// (key SubtractReferenceMeasurementFromGingiva)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromGingivaExternItem(int i, bool value)
        { SubtractReferenceMeasurementFromGingiva.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromMushbite 
        {
            // Current mushbite flag. It follows the same bool encoding as the other subtraction
            // flags in this class.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromMushbite.Value); }
            // Writes the shared static key for the mushbite flag through FROM_TYPE_BOOL.
            set { SubtractReferenceMeasurementFromMushbite.Value = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromMushbiteItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromMushbite.get_ValueItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromMushbiteItem(int i, bool value)
        { SubtractReferenceMeasurementFromMushbite.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromMushbiteExtern 
        { 
            // External mushbite flag. It is separate from the current Value.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromMushbite.ValueExtern); }
            // Changes only the external mushbite slot.
            set { SubtractReferenceMeasurementFromMushbite.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromMushbiteExternItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromMushbite.get_ValueExternItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from mushbite point cloud 
        /// (key SubtractReferenceMeasurementFromMushbite)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromMushbiteExternItem(int i, bool value)
        { SubtractReferenceMeasurementFromMushbite.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromAestheticPlate 
        {
            // Current aesthetic plate flag, read with the bool conversion.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAestheticPlate.Value); }
            // Writes the shared static key for the aesthetic plate flag. Instance Item setters
            // reach this same key.
            set { SubtractReferenceMeasurementFromAestheticPlate.Value = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromAestheticPlateItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAestheticPlate.get_ValueItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromAestheticPlateItem(int i, bool value)
        { SubtractReferenceMeasurementFromAestheticPlate.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public static bool bSubtractReferenceMeasurementFromAestheticPlateExtern 
        { 
            // External aesthetic plate flag. It is independent of the current Value.
            get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAestheticPlate.ValueExtern); }
            // Only the external slot is updated. The current flag keeps its previous value.
            set { SubtractReferenceMeasurementFromAestheticPlate.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public static bool get_bSubtractReferenceMeasurementFromAestheticPlateExternItem(int i) 
        { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromAestheticPlate.get_ValueExternItem(i)); }

        /// <summary>
        /// Subtracting reference Pike measure point cloud from aesthetic plate point cloud 
        /// (key SubtractReferenceMeasurementFromAestheticPlate)
        /// </summary>
        public void set_bSubtractReferenceMeasurementFromAestheticPlateExternItem(int i, bool value)
        { SubtractReferenceMeasurementFromAestheticPlate.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }


        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public static int iHeightMapGaussBlurKernelSize { 
            // The stored entry is turned back into an int by TO_TYPE_INT. The key must have been
            // written through FROM_TYPE_INT, as the setter below does. Writing it through another
            // type pair elsewhere would have it read by the wrong conversion.
            get { return NamedKey.TO_TYPE_INT(HeightMapGaussBlurKernelSize.Value); }
            // No range check is made at this level. Zero, a negative number or an even size is
            // passed to the key exactly as given, so any limit on the blur kernel has to be
            // enforced by whoever calls this.
            set { HeightMapGaussBlurKernelSize.Value = NamedKey.FROM_TYPE_INT(value); }
        }

        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public static int get_iHeightMapGaussBlurKernelSizeItem(int i) 
        { return NamedKey.TO_TYPE_INT(HeightMapGaussBlurKernelSize.get_ValueItem(i)); }

        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public void set_iHeightMapGaussBlurKernelSizeItem(int i, int value)
        { HeightMapGaussBlurKernelSize.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public static int iHeightMapGaussBlurKernelSizeExtern { 
            // External slot of the kernel size. It uses the same int conversion as the current
            // value, so both slots hold entries of one form.
            get { return NamedKey.TO_TYPE_INT(HeightMapGaussBlurKernelSize.ValueExtern); }
            // The same lack of range check applies here. Any int, including 0, is stored in the
            // external slot unchanged.
            set { HeightMapGaussBlurKernelSize.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        }

        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public static int get_iHeightMapGaussBlurKernelSizeExternItem(int i) 
        { return NamedKey.TO_TYPE_INT(HeightMapGaussBlurKernelSize.get_ValueExternItem(i)); }

        /// <summary>
        /// Size of the surface gaussian blur kernel used in the height map analysis (key HeightMapGaussBlurKernelSize)
        /// </summary>
        public void set_iHeightMapGaussBlurKernelSizeExternItem(int i, int value)
        { HeightMapGaussBlurKernelSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public static double dHeightMapGaussBlurSigma { 
            // Sigma is read back as a double through TO_TYPE_DOUBLE, the counterpart of the
            // FROM_TYPE_DOUBLE used by every double setter in this class.
            get { return NamedKey.TO_TYPE_DOUBLE(HeightMapGaussBlurSigma.Value); }
            // The double is handed over without checks, so 0, negative values and NaN all reach
            // the key as they are. Any filtering of a blur sigma must happen before this point.
            set { HeightMapGaussBlurSigma.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public static double get_dHeightMapGaussBlurSigmaItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(HeightMapGaussBlurSigma.get_ValueItem(i)); }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public void set_dHeightMapGaussBlurSigmaItem(int i, double value)
        { HeightMapGaussBlurSigma.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public static double dHeightMapGaussBlurSigmaExtern { 
            // External sigma. It is independent of the current sigma above, and reading one never
            // changes the other.
            get { return NamedKey.TO_TYPE_DOUBLE(HeightMapGaussBlurSigma.ValueExtern); }
            // Only ValueExtern is written. A caller that also wants the current sigma changed must
            // set dHeightMapGaussBlurSigma separately.
            set { HeightMapGaussBlurSigma.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public static double get_dHeightMapGaussBlurSigmaExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(HeightMapGaussBlurSigma.get_ValueExternItem(i)); }

        /// <summary>
        /// Sigma of the surface gaussian blur used in the height map analysis (key HeightMapGaussBlurSigma)
        /// </summary>
        public void set_dHeightMapGaussBlurSigmaExternItem(int i, double value)
        { HeightMapGaussBlurSigma.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public static double dStandardZ { 
            // Every view rotation below stores a double through the FROM_TYPE_DOUBLE and
            // TO_TYPE_DOUBLE pair, so a rotation key must never be read with another conversion.
            get { return NamedKey.TO_TYPE_DOUBLE(StandardZ.Value); }
            // No wrapping or clamping is applied. An angle outside any usual range is stored
            // exactly as passed.
            set { StandardZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public static double get_dStandardZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(StandardZ.get_ValueItem(i)); }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public void set_dStandardZItem(int i, double value)
        { StandardZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public static double dStandardZExtern { 
            // External standard rotation. It is read separately from the current one.
            get { return NamedKey.TO_TYPE_DOUBLE(StandardZ.ValueExtern); }
            // Writes only the external standard rotation.
            set { StandardZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public static double get_dStandardZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(StandardZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Standard view Z rotation (key StandardZ)
        /// </summary>
        public void set_dStandardZExternItem(int i, double value)
        { StandardZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public static double dHighZ { 
            // Current "High" view rotation, decoded as a double.
            get { return NamedKey.TO_TYPE_DOUBLE(HighZ.Value); }
            // The value is stored unchanged, with no normalisation of the angle.
            set { HighZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public static double get_dHighZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(HighZ.get_ValueItem(i)); }

        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public void set_dHighZItem(int i, double value)
        { HighZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public static double dHighZExtern { 
            // External "High" rotation. It is independent of the current value.
            get { return NamedKey.TO_TYPE_DOUBLE(HighZ.ValueExtern); }
            // Updates only the external slot.
            set { HighZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public static double get_dHighZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(HighZ.get_ValueExternItem(i)); }

        /// <summary>
        /// "High" view Z rotation (key HighZ)
        /// </summary>
        public void set_dHighZExternItem(int i, double value)
        { HighZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public static double dLowZ { 
            // Current "Low" view rotation, decoded as a double.
            get { return NamedKey.TO_TYPE_DOUBLE(LowZ.Value); }
            // The value is stored unchanged, with no normalisation.
            set { LowZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public static double get_dLowZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(LowZ.get_ValueItem(i)); }

        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public void set_dLowZItem(int i, double value)
        { LowZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public static double dLowZExtern { 
            // External "Low" rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(LowZ.ValueExtern); }
            // Updates only the external slot.
            set { LowZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public static double get_dLowZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(LowZ.get_ValueExternItem(i)); }

        /// <summary>
        /// "Low" view Z rotation (key LowZ)
        /// </summary>
        public void set_dLowZExternItem(int i, double value)
        { LowZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public static double dCalibrationZ { 
            // Current calibration view rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(CalibrationZ.Value); }
            // Writes the shared static calibration key as given.
            set { CalibrationZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public static double get_dCalibrationZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(CalibrationZ.get_ValueItem(i)); }

        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public void set_dCalibrationZItem(int i, double value)
        { CalibrationZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public static double dCalibrationZExtern { 
            // External calibration rotation. It is separate from the current value.
            get { return NamedKey.TO_TYPE_DOUBLE(CalibrationZ.ValueExtern); }
            // Updates only the external calibration slot.
            set { CalibrationZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public static double get_dCalibrationZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(CalibrationZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Calibration view Z rotation (key CalibrationZ)
        /// </summary>
        public void set_dCalibrationZExternItem(int i, double value)
        { CalibrationZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public static double dMultiDieZ { 
            // Current MultiDie rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(MultiDieZ.Value); }
            // The value is stored unchanged.
            set { MultiDieZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public static double get_dMultiDieZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(MultiDieZ.get_ValueItem(i)); }

        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public void set_dMultiDieZItem(int i, double value)
        { MultiDieZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public static double dMultiDieZExtern { 
            // External MultiDie rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(MultiDieZ.ValueExtern); }
            // Updates only the external slot.
            set { MultiDieZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public static double get_dMultiDieZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(MultiDieZ.get_ValueExternItem(i)); }

        /// <summary>
        /// MultiDie view Z rotation (key MultiDieZ)
        /// </summary>
        public void set_dMultiDieZExternItem(int i, double value)
        { MultiDieZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public static double dArticulatorStandardZ { 
            // Current rotation for the standard articulator setup.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorStandardZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorStandardZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public static double get_dArticulatorStandardZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorStandardZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public void set_dArticulatorStandardZItem(int i, double value)
        { ArticulatorStandardZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public static double dArticulatorStandardZExtern { 
            // External standard articulator rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorStandardZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorStandardZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public static double get_dArticulatorStandardZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorStandardZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Standard view Z rotation (key ArticulatorStandardZ)
        /// </summary>
        public void set_dArticulatorStandardZExternItem(int i, double value)
        { ArticulatorStandardZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        
        /// <summary>
        /// Articulator Artex Carbon view Z rotation (key ArticulatorArtexCarbonZ)
        /// </summary>
        public static double dArticulatorArtexCarbonZ { 
            // Current Artex Carbon rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCarbonZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorArtexCarbonZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Artex Carbon view Z rotation  (key ArticulatorArtexCarbonZ)
        /// </summary>
        public static double get_dArticulatorArtexCarbonZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCarbonZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Artex Carbon view Z rotation  (key ArticulatorArtexCarbonZ)
        /// </summary>
        public void set_dArticulatorArtexCarbonZItem(int i, double value)
        { ArticulatorArtexCarbonZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Artex Carbon view Z rotation  (key ArticulatorArtexCarbonZ)
        /// </summary>
        public static double dArticulatorArtexCarbonZExtern { 
            // External Artex Carbon rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCarbonZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorArtexCarbonZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Artex Carbon view Z rotation  (key ArticulatorArtexCarbonZ)
        /// </summary>
        public static double get_dArticulatorArtexCarbonZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCarbonZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Artex Carbon view Z rotation  (key ArticulatorArtexCarbonZ)
        /// </summary>
        public void set_dArticulatorArtexCarbonZExternItem(int i, double value)
        { ArticulatorArtexCarbonZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public static double dArticulatorArtexCNZ { 
            // Current Artex CN rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCNZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorArtexCNZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public static double get_dArticulatorArtexCNZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCNZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public void set_dArticulatorArtexCNZItem(int i, double value)
        { ArticulatorArtexCNZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public static double dArticulatorArtexCNZExtern { 
            // External Artex CN rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCNZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorArtexCNZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public static double get_dArticulatorArtexCNZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorArtexCNZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Artex CN view Z rotation (key ArticulatorArtexCNZ)
        /// </summary>
        public void set_dArticulatorArtexCNZExternItem(int i, double value)
        { ArticulatorArtexCNZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public static double dArticulatorTypePZ { 
            // Current TypeP rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorTypePZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorTypePZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public static double get_dArticulatorTypePZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorTypePZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public void set_dArticulatorTypePZItem(int i, double value)
        { ArticulatorTypePZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public static double dArticulatorTypePZExtern { 
            // External TypeP rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorTypePZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorTypePZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public static double get_dArticulatorTypePZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorTypePZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator TypeP view Z rotation (key ArticulatorTypePZ)
        /// </summary>
        public void set_dArticulatorTypePZExternItem(int i, double value)
        { ArticulatorTypePZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public static double dArticulatorSAMZ { 
            // Current SAM rotation. It is a separate key from SAM3 below.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAMZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorSAMZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public static double get_dArticulatorSAMZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAMZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public void set_dArticulatorSAMZItem(int i, double value)
        { ArticulatorSAMZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public static double dArticulatorSAMZExtern { 
            // External SAM rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAMZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorSAMZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public static double get_dArticulatorSAMZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAMZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator SAM view Z rotation (key ArticulatorSAMZ)
        /// </summary>
        public void set_dArticulatorSAMZExternItem(int i, double value)
        { ArticulatorSAMZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public static double dArticulatorSAM3Z { 
            // Current SAM3 rotation. It is independent of the SAM key.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAM3Z.Value); }
            // The value is stored unchanged.
            set { ArticulatorSAM3Z.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public static double get_dArticulatorSAM3ZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAM3Z.get_ValueItem(i)); }

        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public void set_dArticulatorSAM3ZItem(int i, double value)
        { ArticulatorSAM3Z.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public static double dArticulatorSAM3ZExtern { 
            // External SAM3 rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAM3Z.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorSAM3Z.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public static double get_dArticulatorSAM3ZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorSAM3Z.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator SAM3 view Z rotation (key ArticulatorSAM3Z)
        /// </summary>
        public void set_dArticulatorSAM3ZExternItem(int i, double value)
        { ArticulatorSAM3Z.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public static double dArticulatorGammaZ { 
            // Current Gamma rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorGammaZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorGammaZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public static double get_dArticulatorGammaZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorGammaZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public void set_dArticulatorGammaZItem(int i, double value)
        { ArticulatorGammaZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public static double dArticulatorGammaZExtern { 
            // External Gamma rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorGammaZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorGammaZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public static double get_dArticulatorGammaZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorGammaZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Gamma view Z rotation (key ArticulatorGammaZ)
        /// </summary>
        public void set_dArticulatorGammaZExternItem(int i, double value)
        { ArticulatorGammaZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public static double dArticulatorAdessoSplitZ { 
            // Current Adesso Split rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorAdessoSplitZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorAdessoSplitZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public static double get_dArticulatorAdessoSplitZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorAdessoSplitZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public void set_dArticulatorAdessoSplitZItem(int i, double value)
        { ArticulatorAdessoSplitZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public static double dArticulatorAdessoSplitZExtern { 
            // External Adesso Split rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorAdessoSplitZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorAdessoSplitZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public static double get_dArticulatorAdessoSplitZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorAdessoSplitZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Adesso Split view Z rotation (key ArticulatorAdessoSplitZ)
        /// </summary>
        public void set_dArticulatorAdessoSplitZExternItem(int i, double value)
        { ArticulatorAdessoSplitZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public static double dArticulatorDenarMarkZ { 
            // Current Denar Mark rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorDenarMarkZ.Value); }
            // The value is stored unchanged.
            set { ArticulatorDenarMarkZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public static double get_dArticulatorDenarMarkZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorDenarMarkZ.get_ValueItem(i)); }

        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public void set_dArticulatorDenarMarkZItem(int i, double value)
        { ArticulatorDenarMarkZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public static double dArticulatorDenarMarkZExtern { 
            // External Denar Mark rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(ArticulatorDenarMarkZ.ValueExtern); }
            // Updates only the external slot.
            set { ArticulatorDenarMarkZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public static double get_dArticulatorDenarMarkZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(ArticulatorDenarMarkZ.get_ValueExternItem(i)); }

        /// <summary>
        /// Articulator Denar Mark view Z rotation (key ArticulatorDenarMarkZ)
        /// </summary>
        public void set_dArticulatorDenarMarkZExternItem(int i, double value)
        { ArticulatorDenarMarkZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public static double dTripleTrayZ { 
            // Current TripleTray rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(TripleTrayZ.Value); }
            // The value is stored unchanged.
            set { TripleTrayZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public static double get_dTripleTrayZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(TripleTrayZ.get_ValueItem(i)); }

        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public void set_dTripleTrayZItem(int i, double value)
        { TripleTrayZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public static double dTripleTrayZExtern { 
            // External TripleTray rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(TripleTrayZ.ValueExtern); }
            // Updates only the external slot.
            set { TripleTrayZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public static double get_dTripleTrayZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(TripleTrayZ.get_ValueExternItem(i)); }

        /// <summary>
        /// TripleTray view Z rotation (key TripleTrayZ)
        /// </summary>
        public void set_dTripleTrayZExternItem(int i, double value)
        { TripleTrayZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public static double dAllInVestZ { 
            // Current AllInVest rotation. It is a separate key from AllInZ.
            get { return NamedKey.TO_TYPE_DOUBLE(AllInVestZ.Value); }
            // The value is stored unchanged.
            set { AllInVestZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public static double get_dAllInVestZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(AllInVestZ.get_ValueItem(i)); }

        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public void set_dAllInVestZItem(int i, double value)
        { AllInVestZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public static double dAllInVestZExtern { 
            // External AllInVest rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(AllInVestZ.ValueExtern); }
            // Updates only the external slot.
            set { AllInVestZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public static double get_dAllInVestZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(AllInVestZ.get_ValueExternItem(i)); }

        /// <summary>
        /// AllInVest view Z rotation (key AllInVestZ)
        /// </summary>
        public void set_dAllInVestZExternItem(int i, double value)
        { AllInVestZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }


        /// <summary>
        /// AllIn view Z rotation (key AllInZ)
        /// </summary>
        public static double dAllInZ { 
            // Current AllIn rotation. It is independent of AllInVestZ.
            get { return NamedKey.TO_TYPE_DOUBLE(AllInZ.Value); }
            // The value is stored unchanged.
            set { AllInZ.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// AllIn view Z rotation (key AllInZ)
        /// </summary>
        public static double get_dAllInZItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(AllInZ.get_ValueItem(i)); }

        /// <summary>
        /// AllIn view Z rotation (key AllInZ)
        /// </summary>
        public void set_dAllInZItem(int i, double value)
        { AllInZ.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// AllIn view Z rotation (key AllInZ)
        /// </summary>
        public static double dAllInZExtern { 
            // External AllIn rotation.
            get { return NamedKey.TO_TYPE_DOUBLE(AllInZ.ValueExtern); }
            // Updates only the external slot. The current AllIn value is left as it was.
            set { AllInZ.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        }

        /// <summary>
        /// AllIn view Z rotation (key AllInZ)
        /// </summary>
        public static double get_dAllInZExternItem(int i) 
        { return NamedKey.TO_TYPE_DOUBLE(AllInZ.get_ValueExternItem(i)); }
    }
}
