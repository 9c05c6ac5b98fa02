/*
 * Exposes configuration entries held in NamedKey objects as typed static properties, and finds or
 * installs the scanner calibration folder at start-up. Each accessor converts between the typed
 * value and the key's stored form with the NamedKey TO_TYPE_* and FROM_TYPE_* helpers. The
 * repeating blocks also offer indexed access through get_ValueItem and set_ValueItem, and the same
 * access to a second value through ValueExtern. initCalibrationDirectory creates the Sensors
 * folder under the given path and recreates the CalDir key. It then adopts the single SO-20*
 * folder found there, copies one in from a candidate location or a folder the user picks, or gives
 * up when several exist. Once sCalDir is set, it takes a serial from the folder name, loads the
 * sensor properties and caches the mirror-sensor flag.
 */
using System;
using System.IO;
using Microsoft.Win32;

using BelvoVex;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SO_Reflection;

namespace Tools
{

  public partial class ActivityRegKey : ResourceDirectories
  {
    // Reelivery Detection parameters
    public static double dObjectDetectionRegionMinimumCoverage
    {
      // The getter reads the key's stored Value and turns it into a double with
      // NamedKey.TO_TYPE_DOUBLE. The setter converts back with FROM_TYPE_DOUBLE before storing, so
      // the key only ever receives the stored form. Every typed property in this file follows this
      // same round trip.
      get { return NamedKey.TO_TYPE_DOUBLE(ObjectDetectionRegionMinimumCoverage.Value); }
      // The setter assigns through the static key object with no null check here, so that key must
      // already exist when any of these properties is used.
      set { ObjectDetectionRegionMinimumCoverage.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    /// <summary>
    /// Like the other detection parameters, this entry has only the plain Value accessor, with no
    /// indexed or Extern variants.
    /// </summary>
    public static double dObjectDetectionRegionMaxCoverageChangeBetweenFrames
    {
      get { return NamedKey.TO_TYPE_DOUBLE(ObjectDetectionRegionMaxCoverageChangeBetweenFrames.Value); }
      set { ObjectDetectionRegionMaxCoverageChangeBetweenFrames.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double dObjectDetectionRegionMaxAverageZShiftMM
    {
      get { return NamedKey.TO_TYPE_DOUBLE(ObjectDetectionRegionMaxAverageZShiftMM.Value); }
      set { ObjectDetectionRegionMaxAverageZShiftMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double dObjectDetectionRegionMaxChangeOfSmoothedAverageZMM
    {
      get { return NamedKey.TO_TYPE_DOUBLE(ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM.Value); }
      set { ObjectDetectionRegionMaxChangeOfSmoothedAverageZMM.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }

    // general parameters
    public static double dMultiDieCuttingMinThickness
    {
      // The multi-die parameters are single-valued too: only Value is read and written, unlike the
      // sensor parameters further down.
      get { return NamedKey.TO_TYPE_DOUBLE(MultiDieCuttingMinThickness.Value); }
      set { MultiDieCuttingMinThickness.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double dMultiDieCuttingMinArea
    {
      // Converted as a double in both directions; this code places no range on the value, so any
      // limits are up to NamedKey or the code that uses the setting.
      get { return NamedKey.TO_TYPE_DOUBLE(MultiDieCuttingMinArea.Value); }
      set { MultiDieCuttingMinArea.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double dMultiDieCuttingRelMinDensity
    {
      get { return NamedKey.TO_TYPE_DOUBLE(MultiDieCuttingRelMinDensity.Value); }
      set { MultiDieCuttingRelMinDensity.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double dMultiDieCuttingMinFragSizeRatio
    {
      get { return NamedKey.TO_TYPE_DOUBLE(MultiDieCuttingMinFragSizeRatio.Value); }
      set { MultiDieCuttingMinFragSizeRatio.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    /// <summary>
    /// Boolean entries convert with TO_TYPE_BOOL and FROM_TYPE_BOOL; which stored form counts as
    /// true is decided inside NamedKey, not here.
    /// </summary>
    public static bool bUseCylinderCuttingForMultiDie
    {
      get { return NamedKey.TO_TYPE_BOOL(UseCylinderCuttingForMultiDie.Value); }
      set { UseCylinderCuttingForMultiDie.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    /// <summary>
    /// The three impression-inversion flags are independent keys; setting one does nothing to the
    /// others in this code.
    /// </summary>
    public static bool bInvertImpressionUpperJaw
    {
      get { return NamedKey.TO_TYPE_BOOL(InvertImpressionUpperJaw.Value); }
      set { InvertImpressionUpperJaw.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool bInvertImpressionLowerJaw
    {
      get { return NamedKey.TO_TYPE_BOOL(InvertImpressionLowerJaw.Value); }
      set { InvertImpressionLowerJaw.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool bInvertImpressionVestibular
    {
      get { return NamedKey.TO_TYPE_BOOL(InvertImpressionVestibular.Value); }
      set { InvertImpressionVestibular.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }

    // Software for Sensor parameters.
    public static string sServiceDir
    {
      // From here on most entries come as a block of six members: the plain Value property, an
      // indexed getter and setter, and the same three over ValueExtern. All of them convert
      // through the NamedKey helper for the entry's type.
      get { return NamedKey.TO_TYPE_STRING(ServiceDir.Value); }
      set { ServiceDir.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    /// <summary>
    /// Reads entry i of the key through get_ValueItem; the valid range of i and the result for an
    /// index out of range are decided by NamedKey.
    /// </summary>
    public static string get_sServiceDirItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ServiceDir.get_ValueItem(i));
    }
    /// <summary>
    /// Unlike its static getter, this indexed setter is an instance method, so callers need an
    /// ActivityRegKey object to use it; the same holds for every set_...Item method in this file.
    /// </summary>
    public void set_sServiceDirItem(int i, string value)
    {
      ServiceDir.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    /// <summary>
    /// ValueExtern is a second value on the same ServiceDir key, with its own property and indexed
    /// accessors; nothing in this class copies between it and Value.
    /// </summary>
    public static string sServiceDirExtern
    {
      get { return NamedKey.TO_TYPE_STRING(ServiceDir.ValueExtern); }
      set { ServiceDir.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    /// <summary>
    /// Indexed read of the Extern value, converted the same way as the plain indexed read.
    /// </summary>
    public static string get_sServiceDirExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ServiceDir.get_ValueExternItem(i));
    }
    public void set_sServiceDirExternItem(int i, string value)
    {
      ServiceDir.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    /// <summary>
    /// initCalibrationDirectory assigns this property after it replaces CalDir with a new NamedKey.
    /// A value set before that call is written to whatever CalDir held at that time.
    /// </summary>
    public static string sCalDir
    {
      get { return NamedKey.TO_TYPE_STRING(CalDir.Value); }
      set { CalDir.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sCalDirItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(CalDir.get_ValueItem(i));
    }
    public void set_sCalDirItem(int i, string value)
    {
      CalDir.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sCalDirExtern
    {
      get { return NamedKey.TO_TYPE_STRING(CalDir.ValueExtern); }
      set { CalDir.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sCalDirExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(CalDir.get_ValueExternItem(i));
    }
    public void set_sCalDirExternItem(int i, string value)
    {
      CalDir.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    /// <summary>
    /// String entries pass through TO_TYPE_STRING and FROM_TYPE_STRING. Any handling of null or
    /// empty strings belongs to NamedKey, since these wrappers add no checks.
    /// </summary>
    public static string sCameraName
    {
      get { return NamedKey.TO_TYPE_STRING(CameraName.Value); }
      set { CameraName.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sCameraNameItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(CameraName.get_ValueItem(i));
    }
    public void set_sCameraNameItem(int i, string value)
    {
      CameraName.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sCameraNameExtern
    {
      get { return NamedKey.TO_TYPE_STRING(CameraName.ValueExtern); }
      set { CameraName.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sCameraNameExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(CameraName.get_ValueExternItem(i));
    }
    public void set_sCameraNameExternItem(int i, string value)
    {
      CameraName.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    /// <summary>
    /// Integer entries convert with TO_TYPE_INT and FROM_TYPE_INT, in the same six-member block as
    /// the string entries.
    /// </summary>
    public static int iComPortNrSearchList
    {
      get { return NamedKey.TO_TYPE_INT(ComPortNrSearchList.Value); }
      set { ComPortNrSearchList.Value = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortNrSearchListItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortNrSearchList.get_ValueItem(i));
    }
    public void set_iComPortNrSearchListItem(int i, int value)
    {
      ComPortNrSearchList.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value));
    }
    public static int iComPortNrSearchListExtern
    {
      get { return NamedKey.TO_TYPE_INT(ComPortNrSearchList.ValueExtern); }
      set { ComPortNrSearchList.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortNrSearchListExternItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortNrSearchList.get_ValueExternItem(i));
    }
    public void set_iComPortNrSearchListExternItem(int i, int value)
    {
      ComPortNrSearchList.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value));
    }

    public static int iComPortInterface
    {
      get { return NamedKey.TO_TYPE_INT(ComPortInterface.Value); }
      set { ComPortInterface.Value = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortInterfaceItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortInterface.get_ValueItem(i));
    }
    public void set_iComPortInterfaceItem(int i, int value)
    {
      ComPortInterface.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value));
    }
    public static int iComPortInterfaceExtern
    {
      get { return NamedKey.TO_TYPE_INT(ComPortInterface.ValueExtern); }
      set { ComPortInterface.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortInterfaceExternItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortInterface.get_ValueExternItem(i));
    }
    public void set_iComPortInterfaceExternItem(int i, int value)
    {
      ComPortInterface.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value));
    }

    public static int iComPortAfterCommandDelay
    {
      get { return NamedKey.TO_TYPE_INT(ComPortAfterCommandDelay.Value); }
      set { ComPortAfterCommandDelay.Value = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortAfterCommandDelayItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortAfterCommandDelay.get_ValueItem(i));
    }
    public void set_iComPortAfterCommandDelayItem(int i, int value)
    {
      ComPortAfterCommandDelay.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value));
    }
    public static int iComPortAfterCommandDelayExtern
    {
      get { return NamedKey.TO_TYPE_INT(ComPortAfterCommandDelay.ValueExtern); }
      set { ComPortAfterCommandDelay.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iComPortAfterCommandDelayExternItem(int i)
    {
      return NamedKey.TO_TYPE_INT(ComPortAfterCommandDelay.get_ValueExternItem(i));
    }
    public void set_iComPortAfterCommandDelayExternItem(int i, int value)
    {
      ComPortAfterCommandDelay.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value));
    }

    public static string sConfigFile
    {
      get { return NamedKey.TO_TYPE_STRING(ConfigFile.Value); }
      set { ConfigFile.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sConfigFileItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ConfigFile.get_ValueItem(i));
    }
    public void set_sConfigFileItem(int i, string value)
    {
      ConfigFile.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sConfigFileExtern
    {
      get { return NamedKey.TO_TYPE_STRING(ConfigFile.ValueExtern); }
      set { ConfigFile.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sConfigFileExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ConfigFile.get_ValueExternItem(i));
    }
    public void set_sConfigFileExternItem(int i, string value)
    {
      ConfigFile.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    public static string sVersion
    {
      get { return NamedKey.TO_TYPE_STRING(Version.Value); }
      set { Version.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sVersionItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(Version.get_ValueItem(i));
    }
    public void set_sVersionItem(int i, string value)
    {
      Version.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sVersionExtern
    {
      get { return NamedKey.TO_TYPE_STRING(Version.ValueExtern); }
      set { Version.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sVersionExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(Version.get_ValueExternItem(i));
    }
    public void set_sVersionExternItem(int i, string value)
    {
      Version.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    /// <summary>
    /// Boolean entries in the six-member block use the same bool helpers as the plain flags near
    /// the top.
    /// </summary>
    public static bool bProjectSTLName
    {
      get { return NamedKey.TO_TYPE_BOOL(ProjectSTLName.Value); }
      set { ProjectSTLName.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bProjectSTLNameItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(ProjectSTLName.get_ValueItem(i));
    }
    public void set_bProjectSTLNameItem(int i, bool value)
    {
      ProjectSTLName.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }
    public static bool bProjectSTLNameExtern
    {
      get { return NamedKey.TO_TYPE_BOOL(ProjectSTLName.ValueExtern); }
      set { ProjectSTLName.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bProjectSTLNameExternItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(ProjectSTLName.get_ValueExternItem(i));
    }
    public void set_bProjectSTLNameExternItem(int i, bool value)
    {
      ProjectSTLName.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }

    public static bool bProjectZipFile
    {
      get { return NamedKey.TO_TYPE_BOOL(ProjectZipFile.Value); }
      set { ProjectZipFile.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bProjectZipFileItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(ProjectZipFile.get_ValueItem(i));
    }
    public void set_bProjectZipFileItem(int i, bool value)
    {
      ProjectZipFile.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }
    public static bool bProjectZipFileExtern
    {
      get { return NamedKey.TO_TYPE_BOOL(ProjectZipFile.ValueExtern); }
      set { ProjectZipFile.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bProjectZipFileExternItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(ProjectZipFile.get_ValueExternItem(i));
    }
    public void set_bProjectZipFileExternItem(int i, bool value)
    {
      ProjectZipFile.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }

    public static string sBiteExtension
    {
      get { return NamedKey.TO_TYPE_STRING(BiteExtension.Value); }
      set { BiteExtension.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sBiteExtensionItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(BiteExtension.get_ValueItem(i));
    }
    public void set_sBiteExtensionItem(int i, string value)
    {
      BiteExtension.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sBiteExtensionExtern
    {
      get { return NamedKey.TO_TYPE_STRING(BiteExtension.ValueExtern); }
      set { BiteExtension.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sBiteExtensionExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(BiteExtension.get_ValueExternItem(i));
    }
    public void set_sBiteExtensionExternItem(int i, string value)
    {
      BiteExtension.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    public static string sDataFormat
    {
      get { return NamedKey.TO_TYPE_STRING(DataFormat.Value); }
      set { DataFormat.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sDataFormatItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(DataFormat.get_ValueItem(i));
    }
    public void set_sDataFormatItem(int i, string value)
    {
      DataFormat.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sDataFormatExtern
    {
      get { return NamedKey.TO_TYPE_STRING(DataFormat.ValueExtern); }
      set { DataFormat.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sDataFormatExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(DataFormat.get_ValueExternItem(i));
    }
    public void set_sDataFormatExternItem(int i, string value)
    {
      DataFormat.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    /// <summary>
    /// Double entries with the full block use the same conversion as the detection parameters at
    /// the top.
    /// </summary>
    public static double dPlasterFactor
    {
      get { return NamedKey.TO_TYPE_DOUBLE(PlasterFactor.Value); }
      set { PlasterFactor.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double get_dPlasterFactorItem(int i)
    {
      return NamedKey.TO_TYPE_DOUBLE(PlasterFactor.get_ValueItem(i));
    }
    public void set_dPlasterFactorItem(int i, double value)
    {
      PlasterFactor.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
    }
    public static double dPlasterFactorExtern
    {
      get { return NamedKey.TO_TYPE_DOUBLE(PlasterFactor.ValueExtern); }
      set { PlasterFactor.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double get_dPlasterFactorExternItem(int i)
    {
      return NamedKey.TO_TYPE_DOUBLE(PlasterFactor.get_ValueExternItem(i));
    }
    public void set_dPlasterFactorExternItem(int i, double value)
    {
      PlasterFactor.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
    }

    public static double dMultiScanAngle
    {
      get { return NamedKey.TO_TYPE_DOUBLE(MultiScanAngle.Value); }
      set { MultiScanAngle.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double get_dMultiScanAngleItem(int i)
    {
      return NamedKey.TO_TYPE_DOUBLE(MultiScanAngle.get_ValueItem(i));
    }
    public void set_dMultiScanAngleItem(int i, double value)
    {
      MultiScanAngle.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
    }
    public static double dMultiScanAngleExtern
    {
      get { return NamedKey.TO_TYPE_DOUBLE(MultiScanAngle.ValueExtern); }
      set { MultiScanAngle.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double get_dMultiScanAngleExternItem(int i)
    {
      return NamedKey.TO_TYPE_DOUBLE(MultiScanAngle.get_ValueExternItem(i));
    }
    public void set_dMultiScanAngleExternItem(int i, double value)
    {
      MultiScanAngle.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
    }

    public static int iNumThreads
    {
      get { return NamedKey.TO_TYPE_INT(NumThreads.Value); }
      set { NumThreads.Value = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iNumThreadsItem(int i)
    {
      return NamedKey.TO_TYPE_INT(NumThreads.get_ValueItem(i));
    }
    public void set_iNumThreadsItem(int i, int value)
    {
      NumThreads.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value));
    }
    public static int iNumThreadsExtern
    {
      get { return NamedKey.TO_TYPE_INT(NumThreads.ValueExtern); }
      set { NumThreads.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
    }
    public static int get_iNumThreadsExternItem(int i)
    {
      return NamedKey.TO_TYPE_INT(NumThreads.get_ValueExternItem(i));
    }
    public void set_iNumThreadsExternItem(int i, int value)
    {
      NumThreads.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value));
    }

    public static bool bAxesParallel
    {
      get { return NamedKey.TO_TYPE_BOOL(AxesParallel.Value); }
      set { AxesParallel.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bAxesParallelItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(AxesParallel.get_ValueItem(i));
    }
    public void set_bAxesParallelItem(int i, bool value)
    {
      AxesParallel.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }
    public static bool bAxesParallelExtern
    {
      get { return NamedKey.TO_TYPE_BOOL(AxesParallel.ValueExtern); }
      set { AxesParallel.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bAxesParallelExternItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(AxesParallel.get_ValueExternItem(i));
    }
    public void set_bAxesParallelExternItem(int i, bool value)
    {
      AxesParallel.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }

    public static string sScannerMode
    {
      get { return NamedKey.TO_TYPE_STRING(ScannerMode.Value); }
      set { ScannerMode.Value = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sScannerModeItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ScannerMode.get_ValueItem(i));
    }
    public void set_sScannerModeItem(int i, string value)
    {
      ScannerMode.set_ValueItem(i, NamedKey.FROM_TYPE_STRING(value));
    }
    public static string sScannerModeExtern
    {
      get { return NamedKey.TO_TYPE_STRING(ScannerMode.ValueExtern); }
      set { ScannerMode.ValueExtern = NamedKey.FROM_TYPE_STRING(value); }
    }
    public static string get_sScannerModeExternItem(int i)
    {
      return NamedKey.TO_TYPE_STRING(ScannerMode.get_ValueExternItem(i));
    }
    public void set_sScannerModeExternItem(int i, string value)
    {
      ScannerMode.set_ValueExternItem(i, NamedKey.FROM_TYPE_STRING(value));
    }

    public static bool bHasSingleFrontLED
    {
      get { return NamedKey.TO_TYPE_BOOL(HasSingleFrontLED.Value); }
      set { HasSingleFrontLED.Value = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bHasSingleFrontLEDItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(HasSingleFrontLED.get_ValueItem(i));
    }
    public void set_bHasSingleFrontLEDItem(int i, bool value)
    {
      HasSingleFrontLED.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }
    public static bool bHasSingleFrontLEDExtern
    {
      get { return NamedKey.TO_TYPE_BOOL(HasSingleFrontLED.ValueExtern); }
      set { HasSingleFrontLED.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
    }
    public static bool get_bHasSingleFrontLEDExternItem(int i)
    {
      return NamedKey.TO_TYPE_BOOL(HasSingleFrontLED.get_ValueExternItem(i));
    }
    public void set_bHasSingleFrontLEDExternItem(int i, bool value)
    {
      HasSingleFrontLED.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
    }

    /// <summary>
    /// SpringForce has only the plain and indexed accessors, with no Extern variants.
    /// </summary>
    public static double dSpringForce
    {
      get { return NamedKey.TO_TYPE_DOUBLE(SpringForce.Value); }
      set { SpringForce.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
    }
    public static double get_dSpringForceItem(int i)
    {
      return NamedKey.TO_TYPE_DOUBLE(SpringForce.get_ValueItem(i));
    }
    public void set_dSpringForceItem(int i, double value)
    {
      SpringForce.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
    }

    /// <summary>
    /// Returns true once sCalDir points at a calibration folder and the sensor properties have been
    /// loaded from it. It returns false only when several SO-20* folders are found. path is joined
    /// by plain string concatenation, so it must end with a directory separator: for C:\Scan\ the
    /// folder searched is C:\Scan\Sensors\. The zero-folder branch can show dialogs and can end the
    /// process.
    /// </summary>
    static bool initCalibrationDirectory(string path, ResellerName reseller)
    {
      log.Trace("initCalibrationDirectory()");
      string simPath = path + @"Sensors\";
      // The Sensors folder is created when missing, so both the search below and the later copy
      // have a parent folder to work in.
      if (!Directory.Exists(simPath))
      {
        Directory.CreateDirectory(simPath);
      }

      // Check for exactly one existing directory "SO-20*"
      string[] dirs = Directory.GetDirectories(simPath, "SO-20*");
      // CalDir is recreated, from the key name and simPath, before any branch sets sCalDir. The
      // sCalDir setter writes into CalDir.Value, so this order is required.
      CalDir = new NamedKey("CalDir", simPath);

      // With exactly one match, that folder is adopted as it is and nothing is copied.
      if (1 == dirs.Length)
      {
        // There is exactly one directory SO-20*
        log.Info("Found exactly *one* calibration directory: [{0}]", dirs[0]);
        sCalDir = dirs[0];
      }
      else if (dirs.Length == 0)
      {
        // There are no calibration directories SO-20*
        log.Info("Found no calibration directory!");

        // isUpgrade is set only when a candidate location yields the folder; a folder picked in
        // the dialog leaves it false. The flag selects the Changed message over the Copied one at
        // the end.
        Boolean isUpgrade = false;

        //populate list of candidates where to search for scanner characteristics

        List<FolderPath> candidates = new List<FolderPath>();

        // in installation directory (from registry)

        string installationFolder = null;
        // The installation folder is read from a value under HKEY_LOCAL_MACHINE; a missing subkey
        // or value skips this source without an error.
        Microsoft.Win32.RegistryKey flagKey = RegistryKeyHelper.GetSubKey(Registry.LocalMachine, @"\SOFTWARE\x0003D-Scanner\Activity"); // x, not X
        if (flagKey != null)
        {
          object value = flagKey.GetValue(@"InstallationFolder");
          if (value != null)
          {
            installationFolder = (string)value;
            // Only a valid, fully qualified folder is used. data\ is appended by concatenation, so
            // the stored folder needs a trailing separator for the joined path to point inside it.
            if (FolderPath.IsValidAndFullyQualified(installationFolder))
            {
              FolderPath path2 = new FolderPath(installationFolder + @"data\");
              // A registry-based candidate is listed only if its data folder exists.
              if (path2.FolderExists())
              {
                candidates.Add(path2);
              }
            }
          }
        }

        // in the overwriting calibration path

        if (candidates.Count < 1)
        {
          // The override path CalDirOverwrite is tried only when the registry produced no
          // candidate, and it is listed only if it exists.
          if (FolderPath.IsValidAndFullyQualified(CalDirOverwrite))
          {
            FolderPath path2 = new FolderPath(CalDirOverwrite);
            if (path2.FolderExists())
            {
              candidates.Add(path2);
            }
          }
        }

        // in the previous installation path

        if (candidates.Count < 1)
        {
          // The last two sources are added only when neither earlier source produced a candidate.
          // The list therefore holds one registry or override entry, or else up to two entries
          // from here.
          FolderPath formerInstallationPath = Settings.GetFormerInstallationPathFor(reseller);
          if (formerInstallationPath != null)
          {
            // Unlike the earlier sources, this path is added without checking that it exists; the
            // search loop makes that check.
            candidates.Add(formerInstallationPath);

          }

          // and finally in the application's directory

          candidates.Add(new FolderPath(SO_App.AppDirectory.Path + @"data\"));

        }

        // search the candidates path for scanner characteristics

        FolderPath sourcePath = null;
        // Candidates are tried in order, and the first one holding exactly one SO-20* folder wins.
        // A candidate with zero or several such folders is passed over, and if every one is,
        // sourcePath stays null.
        foreach (FolderPath parent in candidates)
        {
          if (parent.FolderExists())
          {
            // The dirs array from the first search is reused here; from this point it holds the
            // matches inside the candidate, not inside simPath.
            dirs = Directory.GetDirectories(parent.Path, "SO-20*");
            if (dirs.Length == 1)
            {
              isUpgrade = true;
              sourcePath = new FolderPath(dirs[0]);
              break;
            }

          }
        }

        // if not found, let the user search

        if (sourcePath == null)
        {
          // Reached when no candidate holds exactly one SO-20* folder. The user is told where the
          // folder belongs and is then asked to pick one.
          System.Windows.Forms.MessageBox.Show(
            String.Format(s_resources.ScannerCharacteristicsNotFound, simPath),
            s_resources.ScannerCharacteristicsNotFoundTitle,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Exclamation
          );

          bool goOn = true;
          // The loop repeats until a valid folder is chosen; the only other way out is Cancel.
          while (goOn)
          {
            RalsaVia.SelectFolderPathForm folderForm = new RalsaVia.SelectFolderPathForm();
            folderForm.Title = s_resources.BrowseScannerCharacteristicsFormTitle;
            folderForm.Prompt = s_resources.BrowseScannerCharacteristicsFormPrompt;
            folderForm.PathDescription = s_resources.BrowseScannerCharacteristicsFormPathDescription;
            folderForm.IsPathTextDirectlyEditable = true;
            // The form is set to insist on an existing folder and to allow cancelling. The checks
            // below still test existence and the folder name themselves.
            folderForm.IsFolderExistenceToBeEnforced = true;
            folderForm.IsCancellable = true;
            System.Windows.Forms.DialogResult selectionResult = folderForm.ShowDialog();
            if (selectionResult == System.Windows.Forms.DialogResult.Cancel)
            {
              log.Warn("User canceled calibration folder browse dialog");
              // Environment.Exit ends the whole process with exit code 0, so on this path the
              // method never returns and nothing after it runs.
              Environment.Exit(0);
            } else if ((folderForm.ChosenPath == null) || (!folderForm.ChosenPath.FolderExists()) || !folderForm.ChosenPath.LastFolderName.ToUpperInvariant().StartsWith("SO-20"))
            {
              // A choice is rejected when it is null, does not exist, or has a last folder name
              // that does not start with SO-20 once upper-cased, so a name starting so-20 is
              // accepted. After the warning the dialog opens again.
              System.Windows.Forms.MessageBox.Show(
                 String.Format(s_resources.ScannerCharacteristicsNotFoundTitle, simPath),
                 s_resources.InvalidPath,
                 System.Windows.Forms.MessageBoxButtons.OK,
                 System.Windows.Forms.MessageBoxIcon.Exclamation
               );
            }
            else
            {
              goOn = false;
              // Reaching this line is the only way the loop ends with a folder, so sourcePath is
              // set whenever the code below runs.
              sourcePath = folderForm.ChosenPath;
            }
          }

        }

        // we should have something by now
        FolderPath newPath = new FolderPath(simPath + sourcePath.LastFolderName);

        // save existing directory if it exists

        FolderPath backupPath = null;
        // The copy goes to simPath plus the source folder's own name. If that folder already
        // exists, it is first renamed to a unique name built with an underscore prefix, so nothing
        // in it is overwritten or merged.
        if (newPath.FolderExists())
        {
          backupPath = FolderPath.GetPathToUniqueFolder(newPath.Parent, "_" + newPath.LastFolderName);
          SO_Folder.RenameDirectory(newPath, backupPath);

        }

        // copy files from old path to new path
        log.Info("Copy directories and files of calibration folder");
        // first directories
        foreach (String directory in Directory.GetDirectories(sourcePath.Path, "*", SearchOption.AllDirectories))
        {
          // Directories are made first by swapping the source prefix for the target prefix in each
          // path, so target folders exist before files land in them. For source D:\data\SO-20x and
          // target C:\Scan\Sensors\SO-20x, the folder D:\data\SO-20x\sub becomes
          // C:\Scan\Sensors\SO-20x\sub.
          Directory.CreateDirectory(directory.Replace(sourcePath.Path, newPath.Path));
        }

        // then files
        foreach (String filename in Directory.GetFiles(sourcePath.Path, "*.*", SearchOption.AllDirectories))
        {
          log.Debug("Copy file [{0}]", filename);
          // The same prefix swap gives each file's target path. Overwrite is true, so a file
          // already at that path is replaced.
          File.Copy(filename, filename.Replace(sourcePath.Path, newPath.Path), true);
        }

        // The third format argument depends on the case: the user settings file path when the
        // folder came from a candidate, a backup note naming the renamed folder when one was made,
        // and otherwise an empty string. The new folder is then stored in sCalDir without its
        // trailing separator.
        System.Windows.Forms.MessageBox.Show(
          string.Format(isUpgrade ? s_resources.ScannerCharacteristicsChanged : s_resources.ScannerCharacteristicsCopied,
            sourcePath.Path, newPath.Path, isUpgrade?Settings.PathToUserSettingsFile.Path : backupPath != null? string.Format(s_resources.ScannerCharacteristicsBackupCopied, newPath.LastFolderName, backupPath.Path) : ""
          ),
          isUpgrade ? s_resources.ScannerCharacteristicsChangedTitle : s_resources.ScannerCharacteristicsCopiedTitle,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Information
        );
        // eventually set new current path

        sCalDir = FolderPath.RemoveDirectorySeparatorAtEnd(newPath.Path);

      }
      else if (dirs.Length > 1)
      {
        // There is more than one directory SO-20*
        log.Info("Found more than one calibration directories");
        // With several matches none is picked, and the user is asked to remove the extra folders.
        // The method marks the class uninitialized and returns false before any sensor properties
        // are loaded.
        System.Windows.Forms.MessageBox.Show(
           String.Format("More than one '{0}\\SO-20.....' Calibration directory found, please delete the wrong directories", simPath),
           "Error",
           System.Windows.Forms.MessageBoxButtons.OK,
           System.Windows.Forms.MessageBoxIcon.Error
         );
        bInitialized = false;
        return false;
      }
      // If there already exist Calibration directory at the right place, everything is ready
      // Load all the Sensor Info values
      System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"SO-(\d{5})\.\d\d\-\d\d\-\d{3,4}$");
      // If the name does not match, Groups[1].Value is an empty string rather than null.
      // SO.SensorInfo.SensorProperties.Current.Load then receives an empty serial, and this method raises no error of
      // its own.
      String sn = re.Match(FolderPath.RemoveDirectorySeparatorAtEnd(sCalDir)).Groups[1].Value;
      // Load receives the folder and the serial, which is the five digits after SO- in the last
      // path element: for ...\SO-12345.01-02-345 the serial is 12345. The trailing separator is
      // stripped before matching because the pattern is anchored at the end of the string.
      SO.SensorInfo.SensorProperties.Current.Load(sCalDir, sn);

      // cache some values 
      bMirrorSensor = SO.SensorInfo.SensorProperties.Current.IsMirrorSensor();

      // The single-folder path and the copied-folder path both end here, with the sensor
      // properties loaded and bMirrorSensor cached from them.
      return true;
    }
  }
}
