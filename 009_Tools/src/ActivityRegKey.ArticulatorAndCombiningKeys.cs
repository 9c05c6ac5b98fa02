/*
 * Exposes typed accessors over a set of stored settings on the partial ActivityRegKey class. Each
 * accessor converts between a setting's raw stored form and a C# string, int, double, float or
 * bool through a NamedKey conversion call. Each setting object offers two stores, Value and
 * ValueExtern. Either store can be read or written whole, or one entry at a time at index i
 * through get_/set_ValueItem and get_/set_ValueExternItem. The whole-value properties and the item
 * readers are static, while the item writers are instance methods that need an ActivityRegKey to
 * call. No accessor keeps state of its own: every read and write goes straight to the setting
 * object, so any call order is set by those objects, not by this code.
 */
namespace Tools
{
    public partial class ActivityRegKey : ResourceDirectories
    {
        /// <summary>
        /// Instance writer for one indexed entry of AllInZ's extern store. The double first goes
        /// through FROM_TYPE_DOUBLE, and the converted result is handed to set_ValueExternItem at
        /// index i. No range check on i is made here, so an index outside the store is handled, or
        /// rejected, by the setting object itself.
        /// </summary>
        public void set_dAllInZExternItem(int i, double value)
        {
            AllInZ.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
        }
        /// <summary>
        /// Each setting follows the same six-member pattern. There is a static property for Value,
        /// a static getter for item i, and an instance setter for item i. The same three repeat for
        /// the Extern variant. Every read goes through a NamedKey TO_TYPE_* conversion, and
        /// every write goes through the matching FROM_TYPE_*. A new setting should keep the same
        /// conversion pair on read and write, or values will not round-trip.
        /// </summary>
        public static string sAntagonistArticulatorAxisPoint1 { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint1.Value); set => AntagonistArticulatorAxisPoint1.Value = NamedKey.FROM_TYPE_STRING(value); }
        /// <summary>
        /// Fetches entry i from the same Value store the property above reads whole, then converts
        /// it with TO_TYPE_STRING. Because it is static, a caller can read single entries without
        /// holding an ActivityRegKey.
        /// </summary>
        public static string get_sAntagonistArticulatorAxisPoint1Item(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint1.get_ValueItem(i)); }
        /// <summary>
        /// Writing an entry needs an ActivityRegKey instance even though reading the same entry
        /// does not. Code that only has the static API can look entries up but cannot change them
        /// through this method.
        /// </summary>
        public void set_sAntagonistArticulatorAxisPoint1Item(int i, string value) { AntagonistArticulatorAxisPoint1.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Works on ValueExtern, a second store on the same setting object. Assigning here calls
        /// only the ValueExtern setter, so the Value store read by sAntagonistArticulatorAxisPoint1
        /// is not written by this line.
        /// </summary>
        public static string sAntagonistArticulatorAxisPoint1Extern { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint1.ValueExtern); set => AntagonistArticulatorAxisPoint1.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        /// <summary>
        /// Indexed read of the extern store. Entry i here and entry i of the plain Value store are
        /// fetched by different calls, get_ValueExternItem versus get_ValueItem, and may hold
        /// different data.
        /// </summary>
        public static string get_sAntagonistArticulatorAxisPoint1ExternItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint1.get_ValueExternItem(i)); }
        /// <summary>
        /// Instance writer for entry i of the extern store, using the same string conversion as the
        /// reader just above so an entry written here is read back through the matching pair.
        /// </summary>
        public void set_sAntagonistArticulatorAxisPoint1ExternItem(int i, string value) { AntagonistArticulatorAxisPoint1.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Same layout as the Point1 group but backed by its own setting object,
        /// AntagonistArticulatorAxisPoint2. A value written through any Point1 accessor is not
        /// visible here unless the setting objects themselves share storage.
        /// </summary>
        public static string sAntagonistArticulatorAxisPoint2 { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint2.Value); set => AntagonistArticulatorAxisPoint2.Value = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorAxisPoint2Item(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint2.get_ValueItem(i)); }
        public void set_sAntagonistArticulatorAxisPoint2Item(int i, string value) { AntagonistArticulatorAxisPoint2.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Extern whole-value access for Point2. As with Point1, this touches only ValueExtern and
        /// leaves the plain Value store to the property two lines up.
        /// </summary>
        public static string sAntagonistArticulatorAxisPoint2Extern { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint2.ValueExtern); set => AntagonistArticulatorAxisPoint2.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorAxisPoint2ExternItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorAxisPoint2.get_ValueExternItem(i)); }
        public void set_sAntagonistArticulatorAxisPoint2ExternItem(int i, string value) { AntagonistArticulatorAxisPoint2.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Backed by AntagonistArticulatorTrafo. The value is handled purely as a string here; no
        /// parsing or validation of its contents happens in this class, so any text accepted by
        /// FROM_TYPE_STRING is stored.
        /// </summary>
        public static string sAntagonistArticulatorTrafo { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafo.Value); set => AntagonistArticulatorTrafo.Value = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorTrafoItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafo.get_ValueItem(i)); }
        public void set_sAntagonistArticulatorTrafoItem(int i, string value) { AntagonistArticulatorTrafo.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Extern store of the Trafo setting, converted through the string pair like every other
        /// accessor in this group.
        /// </summary>
        public static string sAntagonistArticulatorTrafoExtern { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafo.ValueExtern); set => AntagonistArticulatorTrafo.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorTrafoExternItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafo.get_ValueExternItem(i)); }
        public void set_sAntagonistArticulatorTrafoExternItem(int i, string value) { AntagonistArticulatorTrafo.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// AntagonistArticulatorTrafoLower is a separate setting object from
        /// AntagonistArticulatorTrafo. Writing one never writes the other through this code, so
        /// callers that keep both in step must set each one.
        /// </summary>
        public static string sAntagonistArticulatorTrafoLower { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafoLower.Value); set => AntagonistArticulatorTrafoLower.Value = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorTrafoLowerItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafoLower.get_ValueItem(i)); }
        public void set_sAntagonistArticulatorTrafoLowerItem(int i, string value) { AntagonistArticulatorTrafoLower.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Extern store of TrafoLower. Reads and writes pass through TO_TYPE_STRING and
        /// FROM_TYPE_STRING like the plain Value store above.
        /// </summary>
        public static string sAntagonistArticulatorTrafoLowerExtern { get => NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafoLower.ValueExtern); set => AntagonistArticulatorTrafoLower.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sAntagonistArticulatorTrafoLowerExternItem(int i) { return NamedKey.TO_TYPE_STRING(AntagonistArticulatorTrafoLower.get_ValueExternItem(i)); }
        public void set_sAntagonistArticulatorTrafoLowerExternItem(int i, string value) { AntagonistArticulatorTrafoLower.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// First integer setting in the file. For example, assigning 3 passes 3 to FROM_TYPE_INT
        /// and stores the result in FringeImageSharpenIterations.Value. A later read applies
        /// TO_TYPE_INT to whatever Value holds at that moment, which may have been written by
        /// another path in the meantime.
        /// </summary>
        public static int iFringeImageSharpenIterations { get => NamedKey.TO_TYPE_INT(FringeImageSharpenIterations.Value); set => FringeImageSharpenIterations.Value = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenIterationsItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenIterations.get_ValueItem(i)); }
        public void set_iFringeImageSharpenIterationsItem(int i, int value) { FringeImageSharpenIterations.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern variant of the iteration count, held in ValueExtern and converted with the same
        /// int pair as the plain value.
        /// </summary>
        public static int iFringeImageSharpenIterationsExtern { get => NamedKey.TO_TYPE_INT(FringeImageSharpenIterations.ValueExtern); set => FringeImageSharpenIterations.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenIterationsExternItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenIterations.get_ValueExternItem(i)); }
        public void set_iFringeImageSharpenIterationsExternItem(int i, int value) { FringeImageSharpenIterations.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// No check on sign, size or parity of the kernel size is made here. Any int, including 0
        /// or a negative number, is passed straight to FROM_TYPE_INT and stored.
        /// </summary>
        public static int iFringeImageSharpenKernelSize { get => NamedKey.TO_TYPE_INT(FringeImageSharpenKernelSize.Value); set => FringeImageSharpenKernelSize.Value = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenKernelSizeItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenKernelSize.get_ValueItem(i)); }
        public void set_iFringeImageSharpenKernelSizeItem(int i, int value) { FringeImageSharpenKernelSize.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern store of the kernel size, with the same unchecked int pass-through as the plain
        /// property.
        /// </summary>
        public static int iFringeImageSharpenKernelSizeExtern { get => NamedKey.TO_TYPE_INT(FringeImageSharpenKernelSize.ValueExtern); set => FringeImageSharpenKernelSize.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenKernelSizeExternItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenKernelSize.get_ValueExternItem(i)); }
        public void set_iFringeImageSharpenKernelSizeExternItem(int i, int value) { FringeImageSharpenKernelSize.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Read and written as an int, so this accessor only ever yields whole numbers. For
        /// example, a caller wanting 1.5 cannot express it through this property, because the
        /// setter takes int.
        /// </summary>
        public static int iFringeImageSharpenSigma { get => NamedKey.TO_TYPE_INT(FringeImageSharpenSigma.Value); set => FringeImageSharpenSigma.Value = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenSigmaItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenSigma.get_ValueItem(i)); }
        public void set_iFringeImageSharpenSigmaItem(int i, int value) { FringeImageSharpenSigma.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern sigma value, converted with TO_TYPE_INT and FROM_TYPE_INT like the plain store.
        /// </summary>
        public static int iFringeImageSharpenSigmaExtern { get => NamedKey.TO_TYPE_INT(FringeImageSharpenSigma.ValueExtern); set => FringeImageSharpenSigma.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iFringeImageSharpenSigmaExternItem(int i) { return NamedKey.TO_TYPE_INT(FringeImageSharpenSigma.get_ValueExternItem(i)); }
        public void set_iFringeImageSharpenSigmaExternItem(int i, int value) { FringeImageSharpenSigma.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// First double setting in this group. For example, assigning 1.5 hands 1.5 to
        /// FROM_TYPE_DOUBLE, and reading applies TO_TYPE_DOUBLE to the stored form. Whether exactly
        /// 1.5 comes back depends on how NamedKey represents doubles.
        /// </summary>
        public static double dSearchRadFac { get => NamedKey.TO_TYPE_DOUBLE(SearchRadFac.Value); set => SearchRadFac.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dSearchRadFacItem(int i) { return NamedKey.TO_TYPE_DOUBLE(SearchRadFac.get_ValueItem(i)); }
        public void set_dSearchRadFacItem(int i, double value) { SearchRadFac.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Extern store of the search radius factor, using the same double conversion pair.
        /// </summary>
        public static double dSearchRadFacExtern { get => NamedKey.TO_TYPE_DOUBLE(SearchRadFac.ValueExtern); set => SearchRadFac.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dSearchRadFacExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(SearchRadFac.get_ValueExternItem(i)); }
        public void set_dSearchRadFacExternItem(int i, double value) { SearchRadFac.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Start of five combining-distance settings, backed by the Carrier, Excenter, Spin and
        /// Wedge setting objects and a plain MaxCombiningDistance. Each has its own setting object,
        /// and none is computed from another in this code.
        /// </summary>
        public static double dCarrierMaxCombiningDistance { get => NamedKey.TO_TYPE_DOUBLE(CarrierMaxCombiningDistance.Value); set => CarrierMaxCombiningDistance.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dCarrierMaxCombiningDistanceItem(int i) { return NamedKey.TO_TYPE_DOUBLE(CarrierMaxCombiningDistance.get_ValueItem(i)); }
        public void set_dCarrierMaxCombiningDistanceItem(int i, double value) { CarrierMaxCombiningDistance.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Extern store of the carrier distance, kept apart from the plain Value store by the
        /// setting object.
        /// </summary>
        public static double dCarrierMaxCombiningDistanceExtern { get => NamedKey.TO_TYPE_DOUBLE(CarrierMaxCombiningDistance.ValueExtern); set => CarrierMaxCombiningDistance.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dCarrierMaxCombiningDistanceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(CarrierMaxCombiningDistance.get_ValueExternItem(i)); }
        public void set_dCarrierMaxCombiningDistanceExternItem(int i, double value) { CarrierMaxCombiningDistance.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Excenter combining distance, following the same double accessor layout as the carrier
        /// distance above.
        /// </summary>
        public static double dExcenterMaxCombiningDistance { get => NamedKey.TO_TYPE_DOUBLE(ExcenterMaxCombiningDistance.Value); set => ExcenterMaxCombiningDistance.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dExcenterMaxCombiningDistanceItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ExcenterMaxCombiningDistance.get_ValueItem(i)); }
        public void set_dExcenterMaxCombiningDistanceItem(int i, double value) { ExcenterMaxCombiningDistance.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        public static double dExcenterMaxCombiningDistanceExtern { get => NamedKey.TO_TYPE_DOUBLE(ExcenterMaxCombiningDistance.ValueExtern); set => ExcenterMaxCombiningDistance.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dExcenterMaxCombiningDistanceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(ExcenterMaxCombiningDistance.get_ValueExternItem(i)); }
        public void set_dExcenterMaxCombiningDistanceExternItem(int i, double value) { ExcenterMaxCombiningDistance.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Spin combining distance on its own setting object. Changing it here does not change the
        /// carrier, excenter or wedge distances.
        /// </summary>
        public static double dSpinMaxCombiningDistance { get => NamedKey.TO_TYPE_DOUBLE(SpinMaxCombiningDistance.Value); set => SpinMaxCombiningDistance.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dSpinMaxCombiningDistanceItem(int i) { return NamedKey.TO_TYPE_DOUBLE(SpinMaxCombiningDistance.get_ValueItem(i)); }
        public void set_dSpinMaxCombiningDistanceItem(int i, double value) { SpinMaxCombiningDistance.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        public static double dSpinMaxCombiningDistanceExtern { get => NamedKey.TO_TYPE_DOUBLE(SpinMaxCombiningDistance.ValueExtern); set => SpinMaxCombiningDistance.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dSpinMaxCombiningDistanceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(SpinMaxCombiningDistance.get_ValueExternItem(i)); }
        public void set_dSpinMaxCombiningDistanceExternItem(int i, double value) { SpinMaxCombiningDistance.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Wedge combining distance, with the same static readers and instance item writers as the
        /// other distances.
        /// </summary>
        public static double dWedgeMaxCombiningDistance { get => NamedKey.TO_TYPE_DOUBLE(WedgeMaxCombiningDistance.Value); set => WedgeMaxCombiningDistance.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dWedgeMaxCombiningDistanceItem(int i) { return NamedKey.TO_TYPE_DOUBLE(WedgeMaxCombiningDistance.get_ValueItem(i)); }
        public void set_dWedgeMaxCombiningDistanceItem(int i, double value) { WedgeMaxCombiningDistance.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        public static double dWedgeMaxCombiningDistanceExtern { get => NamedKey.TO_TYPE_DOUBLE(WedgeMaxCombiningDistance.ValueExtern); set => WedgeMaxCombiningDistance.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dWedgeMaxCombiningDistanceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(WedgeMaxCombiningDistance.get_ValueExternItem(i)); }
        public void set_dWedgeMaxCombiningDistanceExternItem(int i, double value) { WedgeMaxCombiningDistance.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// dMaxCombiningDistance is its own setting object. Nothing here derives it from, or limits
        /// it by, the four prefixed distances above, so callers that need them to agree must set
        /// them separately.
        /// </summary>
        public static double dMaxCombiningDistance { get => NamedKey.TO_TYPE_DOUBLE(MaxCombiningDistance.Value); set => MaxCombiningDistance.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dMaxCombiningDistanceItem(int i) { return NamedKey.TO_TYPE_DOUBLE(MaxCombiningDistance.get_ValueItem(i)); }
        public void set_dMaxCombiningDistanceItem(int i, double value) { MaxCombiningDistance.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Extern store of the general maximum combining distance, using the double conversion
        /// pair.
        /// </summary>
        public static double dMaxCombiningDistanceExtern { get => NamedKey.TO_TYPE_DOUBLE(MaxCombiningDistance.ValueExtern); set => MaxCombiningDistance.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dMaxCombiningDistanceExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(MaxCombiningDistance.get_ValueExternItem(i)); }
        public void set_dMaxCombiningDistanceExternItem(int i, double value) { MaxCombiningDistance.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }

        /// <summary>
        /// The "b" prefix here goes with an int, not a bool, so callers compare against numeric
        /// values. Writing through this accessor and reading through a bool accessor, or the
        /// reverse, depends on how NamedKey converts between the two types.
        /// </summary>
        public static int bAlwaysAddMeasurementToEverySlot { get => NamedKey.TO_TYPE_INT(AlwaysAddMeasurementToEverySlot.Value); set => AlwaysAddMeasurementToEverySlot.Value = NamedKey.FROM_TYPE_INT(value); }
        /// <summary>
        /// Indexed reader for the int-typed flag. It returns the raw converted int for entry i,
        /// with no mapping to 0 or 1 done here.
        /// </summary>
        public static int get_bAlwaysAddMeasurementToEverySlotItem(int i) { return NamedKey.TO_TYPE_INT(AlwaysAddMeasurementToEverySlot.get_ValueItem(i)); }
        public void set_bAlwaysAddMeasurementToEverySlotItem(int i, int value) { AlwaysAddMeasurementToEverySlot.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern store of the same flag, also read and written as an int through TO_TYPE_INT and
        /// FROM_TYPE_INT.
        /// </summary>
        public static int bAlwaysAddMeasurementToEverySlotExtern { get => NamedKey.TO_TYPE_INT(AlwaysAddMeasurementToEverySlot.ValueExtern); set => AlwaysAddMeasurementToEverySlot.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_bAlwaysAddMeasurementToEverySlotExternItem(int i) { return NamedKey.TO_TYPE_INT(AlwaysAddMeasurementToEverySlot.get_ValueExternItem(i)); }
        public void set_bAlwaysAddMeasurementToEverySlotExternItem(int i, int value) { AlwaysAddMeasurementToEverySlot.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// Another flag stored through the int pair, like bAlwaysAddMeasurementToEverySlot. Callers
        /// test its numeric value rather than receiving a C# bool.
        /// </summary>
        public static int bWarnIfCalibrationIsNotOK { get => NamedKey.TO_TYPE_INT(WarnIfCalibrationIsNotOK.Value); set => WarnIfCalibrationIsNotOK.Value = NamedKey.FROM_TYPE_INT(value); }
        public static int get_bWarnIfCalibrationIsNotOKItem(int i) { return NamedKey.TO_TYPE_INT(WarnIfCalibrationIsNotOK.get_ValueItem(i)); }
        public void set_bWarnIfCalibrationIsNotOKItem(int i, int value) { WarnIfCalibrationIsNotOK.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern store of the calibration warning flag, also read and written as an int.
        /// </summary>
        public static int bWarnIfCalibrationIsNotOKExtern { get => NamedKey.TO_TYPE_INT(WarnIfCalibrationIsNotOK.ValueExtern); set => WarnIfCalibrationIsNotOK.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_bWarnIfCalibrationIsNotOKExternItem(int i) { return NamedKey.TO_TYPE_INT(WarnIfCalibrationIsNotOK.get_ValueExternItem(i)); }
        public void set_bWarnIfCalibrationIsNotOKExternItem(int i, int value) { WarnIfCalibrationIsNotOK.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// String setting converted through TO_TYPE_STRING and FROM_TYPE_STRING. How a null
        /// assignment is stored is left entirely to FROM_TYPE_STRING.
        /// </summary>
        public static string sOemProductVersion { get => NamedKey.TO_TYPE_STRING(OemProductVersion.Value); set => OemProductVersion.Value = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sOemProductVersionItem(int i) { return NamedKey.TO_TYPE_STRING(OemProductVersion.get_ValueItem(i)); }
        public void set_sOemProductVersionItem(int i, string value) { OemProductVersion.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Extern store of the same string setting, kept apart from the plain Value store.
        /// </summary>
        public static string sOemProductVersionExtern { get => NamedKey.TO_TYPE_STRING(OemProductVersion.ValueExtern); set => OemProductVersion.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sOemProductVersionExternItem(int i) { return NamedKey.TO_TYPE_STRING(OemProductVersion.get_ValueExternItem(i)); }
        public void set_sOemProductVersionExternItem(int i, string value) { OemProductVersion.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }

        /// <summary>
        /// String setting handled exactly like sOemProductVersion, but on the BaseAppName setting
        /// object, so the two never share entries.
        /// </summary>
        public static string sBaseAppName { get => NamedKey.TO_TYPE_STRING(BaseAppName.Value); set => BaseAppName.Value = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sBaseAppNameItem(int i) { return NamedKey.TO_TYPE_STRING(BaseAppName.get_ValueItem(i)); }
        public void set_sBaseAppNameItem(int i, string value) { BaseAppName.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value)); }
        /// <summary>
        /// Extern store of BaseAppName, read and written through the string pair.
        /// </summary>
        public static string sBaseAppNameExtern { get => NamedKey.TO_TYPE_STRING(BaseAppName.ValueExtern); set => BaseAppName.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
        public static string get_sBaseAppNameExternItem(int i) { return NamedKey.TO_TYPE_STRING(BaseAppName.get_ValueExternItem(i)); }
        public void set_sBaseAppNameExternItem(int i, string value) { BaseAppName.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value)); }

        /// <summary>
        /// Unlike the int-typed "b" settings above, this one uses TO_TYPE_BOOL and FROM_TYPE_BOOL,
        /// so callers get and pass a real C# bool.
        /// </summary>
        public static bool bShowVerboseSecondDieText { get => NamedKey.TO_TYPE_BOOL(ShowVerboseSecondDieText.Value); set => ShowVerboseSecondDieText.Value = NamedKey.FROM_TYPE_BOOL(value); }
        public static bool get_bShowVerboseSecondDieTextItem(int i) { return NamedKey.TO_TYPE_BOOL(ShowVerboseSecondDieText.get_ValueItem(i)); }
        public void set_bShowVerboseSecondDieTextItem(int i, bool value) { ShowVerboseSecondDieText.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value)); }
        /// <summary>
        /// Extern store of the verbose text flag, using the bool conversion pair as well.
        /// </summary>
        public static bool bShowVerboseSecondDieTextExtern { get => NamedKey.TO_TYPE_BOOL(ShowVerboseSecondDieText.ValueExtern); set => ShowVerboseSecondDieText.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
        public static bool get_bShowVerboseSecondDieTextExternItem(int i) { return NamedKey.TO_TYPE_BOOL(ShowVerboseSecondDieText.get_ValueExternItem(i)); }
        public void set_bShowVerboseSecondDieTextExternItem(int i, bool value) { ShowVerboseSecondDieText.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value)); }

        /// <summary>
        /// Reads and writes only the Value store of AllowCustomProjectorLogo, through the bool
        /// conversion pair. This class offers no indexed or extern access to it.
        /// </summary>
        public static bool bAllowCustomProjectorLogo { get => NamedKey.TO_TYPE_BOOL(AllowCustomProjectorLogo.Value); set => AllowCustomProjectorLogo.Value = NamedKey.FROM_TYPE_BOOL(value); }

        /// <summary>
        /// Whole-value double access to SegmentationRadius.Value. As with the logo flag, this
        /// property is the only way this class reaches that setting.
        /// </summary>
        public static double dSegmentationRadius { get => NamedKey.TO_TYPE_DOUBLE(SegmentationRadius.Value); set => SegmentationRadius.Value = NamedKey.FROM_TYPE_DOUBLE(value); }

        /// <summary>
        /// Int setting. The unit sits only in the name; the code applies no scaling and simply
        /// passes the int through FROM_TYPE_INT on write and TO_TYPE_INT on read.
        /// </summary>
        public static int iMultiDieAdapterCuttingOffsetInMicroMeter { get => NamedKey.TO_TYPE_INT(MultiDieAdapterCuttingOffsetInMicroMeter.Value); set => MultiDieAdapterCuttingOffsetInMicroMeter.Value = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iMultiDieAdapterCuttingOffsetInMicroMeterItem(int i) { return NamedKey.TO_TYPE_INT(MultiDieAdapterCuttingOffsetInMicroMeter.get_ValueItem(i)); }
        public void set_iMultiDieAdapterCuttingOffsetInMicroMeterItem(int i, int value) { MultiDieAdapterCuttingOffsetInMicroMeter.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value)); }
        /// <summary>
        /// Extern store of the multi-die cutting offset, converted with the int pair.
        /// </summary>
        public static int iMultiDieAdapterCuttingOffsetInMicroMeterExtern { get => NamedKey.TO_TYPE_INT(MultiDieAdapterCuttingOffsetInMicroMeter.ValueExtern); set => MultiDieAdapterCuttingOffsetInMicroMeter.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
        public static int get_iMultiDieAdapterCuttingOffsetInMicroMeterExternItem(int i) { return NamedKey.TO_TYPE_INT(MultiDieAdapterCuttingOffsetInMicroMeter.get_ValueExternItem(i)); }
        public void set_iMultiDieAdapterCuttingOffsetInMicroMeterExternItem(int i, int value) { MultiDieAdapterCuttingOffsetInMicroMeter.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value)); }

        /// <summary>
        /// First float setting. Reads go through TO_TYPE_FLOAT and return float, and whole-value
        /// writes go through FROM_TYPE_FLOAT.
        /// </summary>
        public static float fUniversalPlateCuttingOffsetInMicroMeter { get => NamedKey.TO_TYPE_FLOAT(UniversalPlateCuttingOffsetInMicroMeter.Value); set => UniversalPlateCuttingOffsetInMicroMeter.Value = NamedKey.FROM_TYPE_FLOAT(value); }
        public static float get_fUniversalPlateCuttingOffsetInMicroMeterItem(int i) { return NamedKey.TO_TYPE_FLOAT(UniversalPlateCuttingOffsetInMicroMeter.get_ValueItem(i)); }
        public void set_fUniversalPlateCuttingOffsetInMicroMeterItem(int i, int value) { UniversalPlateCuttingOffsetInMicroMeter.set_ValueItem(i, NamedKey.FROM_TYPE_FLOAT(value)); }
        /// <summary>
        /// Extern store of the universal plate offset, read and written through the float
        /// conversion pair.
        /// </summary>
        public static float fUniversalPlateCuttingOffsetInMicroMeterExtern { get => NamedKey.TO_TYPE_FLOAT(UniversalPlateCuttingOffsetInMicroMeter.ValueExtern); set => UniversalPlateCuttingOffsetInMicroMeter.ValueExtern = NamedKey.FROM_TYPE_FLOAT(value); }
        public static float get_fUniversalPlateCuttingOffsetInMicroMeterExternItem(int i) { return NamedKey.TO_TYPE_FLOAT(UniversalPlateCuttingOffsetInMicroMeter.get_ValueExternItem(i)); }
        public void set_fUniversalPlateCuttingOffsetInMicroMeterExternItem(int i, int value) { UniversalPlateCuttingOffsetInMicroMeter.set_ValueExternItem(i, NamedKey.FROM_TYPE_FLOAT(value)); }

        /// <summary>
        /// Float setting whose item writers take a float argument, so fractional offsets can be
        /// written entry by entry as well as whole.
        /// </summary>
        public static float fSlotBarCuttingOffsetInMicroMeter { get => NamedKey.TO_TYPE_FLOAT(SlotBarCuttingOffsetInMicroMeter.Value); set => SlotBarCuttingOffsetInMicroMeter.Value = NamedKey.FROM_TYPE_FLOAT(value); }
        public static float get_fSlotBarCuttingOffsetInMicroMeterItem(int i) { return NamedKey.TO_TYPE_FLOAT(SlotBarCuttingOffsetInMicroMeter.get_ValueItem(i)); }
        public void set_fSlotBarCuttingOffsetInMicroMeterItem(int i, float value) { SlotBarCuttingOffsetInMicroMeter.set_ValueItem(i, NamedKey.FROM_TYPE_FLOAT(value)); }
        /// <summary>
        /// Extern store of the slot bar offset, using the same float pair as the plain Value store.
        /// </summary>
        public static float fSlotBarCuttingOffsetInMicroMeterExtern { get => NamedKey.TO_TYPE_FLOAT(SlotBarCuttingOffsetInMicroMeter.ValueExtern); set => SlotBarCuttingOffsetInMicroMeter.ValueExtern = NamedKey.FROM_TYPE_FLOAT(value); }
        public static float get_fSlotBarCuttingOffsetInMicroMeterExternItem(int i) { return NamedKey.TO_TYPE_FLOAT(SlotBarCuttingOffsetInMicroMeter.get_ValueExternItem(i)); }
        public void set_fSlotBarCuttingOffsetInMicroMeterExternItem(int i, float value) { SlotBarCuttingOffsetInMicroMeter.set_ValueExternItem(i, NamedKey.FROM_TYPE_FLOAT(value)); }

        /// <summary>
        /// Double setting. The size limit is stored and returned as given; this class applies no
        /// lower or upper bound to it.
        /// </summary>
        public static double dMaximumSizeOfMeshHolesToBeFilled { get => NamedKey.TO_TYPE_DOUBLE(MaximumSizeOfMeshHolesToBeFilled.Value); set => MaximumSizeOfMeshHolesToBeFilled.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
        public static double get_dMaximumSizeOfMeshHolesToBeFilledItem(int i) { return NamedKey.TO_TYPE_DOUBLE(MaximumSizeOfMeshHolesToBeFilled.get_ValueItem(i)); }
        public void set_dMaximumSizeOfMeshHolesToBeFilledItem(int i, double value) { MaximumSizeOfMeshHolesToBeFilled.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value)); }
        /// <summary>
        /// Extern store of the hole size limit, converted through TO_TYPE_DOUBLE and
        /// FROM_TYPE_DOUBLE.
        /// </summary>
        public static double dMaximumSizeOfMeshHolesToBeFilledExtern { get => NamedKey.TO_TYPE_DOUBLE(MaximumSizeOfMeshHolesToBeFilled.ValueExtern); set => MaximumSizeOfMeshHolesToBeFilled.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
        /// <summary>
        /// Indexed extern reader for the hole size limit. It fetches entry i with
        /// get_ValueExternItem and converts it to double.
        /// </summary>
        public static double get_dMaximumSizeOfMeshHolesToBeFilledExternItem(int i) { return NamedKey.TO_TYPE_DOUBLE(MaximumSizeOfMeshHolesToBeFilled.get_ValueExternItem(i)); }
    }
}
