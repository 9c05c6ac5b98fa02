/*
 * Converts between typed C# values (bool, int and double) and the raw form held by a set of key
 * objects, so the rest of the program can read and write these settings without handling that raw
 * form. Every member is a thin wrapper: a getter passes a raw value from Value, ValueExtern,
 * get_ValueItem or get_ValueExternItem through a NamedKey.TO_TYPE_* helper, and a setter passes
 * the caller's value through the matching NamedKey.FROM_TYPE_* helper before storing it the same
 * way. Static members reach the keys without an instance, so the keys are shared by all
 * ActivityRegKey instances and a write through any accessor is seen by every reader of the same
 * key and slot. The plain and Extern properties are static for both reading and writing, but the
 * indexed setters are instance methods, so writing an indexed entry needs an ActivityRegKey object
 * while reading one does not. No call order is required, and no member here checks an index or a
 * value itself.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Tools;


namespace Tools
{
	public partial class ActivityRegKey : ResourceDirectories
	{
		#region KeyEntries
		/// <summary>
		/// Writes only the indexed external entry of DeleteScandataOnExit. The bool is first turned
		/// into the raw form by NamedKey.FROM_TYPE_BOOL, and i is passed on unchanged, so any
		/// bounds handling is left to set_ValueExternItem.
		/// </summary>
		public void set_bDeleteScandataOnExitExternItem(int i, bool value)
		{
			DeleteScandataOnExit.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Static read and write of the plain slot of EnableLogging. The getter decodes
		/// EnableLogging.Value with TO_TYPE_BOOL and the setter encodes with FROM_TYPE_BOOL before
		/// storing, so callers of this property only ever pass or receive a bool.
		/// </summary>
		public static bool bEnableLogging
		{
			get { return NamedKey.TO_TYPE_BOOL(EnableLogging.Value); }
			set { EnableLogging.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Reads indexed entry i of EnableLogging. For example, get_bEnableLoggingItem(2) asks
		/// EnableLogging.get_ValueItem(2) for the raw value and returns TO_TYPE_BOOL of it; these
		/// wrappers never copy values between the indexed entries and the plain Value slot.
		/// </summary>
		public static bool get_bEnableLoggingItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(EnableLogging.get_ValueItem(i));
		}
		/// <summary>
		/// Declared as an instance method even though it only touches the shared EnableLogging key,
		/// so a write made through any ActivityRegKey instance is seen by the static getter above.
		/// </summary>
		public void set_bEnableLoggingItem(int i, bool value)
		{
			EnableLogging.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// Uses the same conversion pair as bEnableLogging but works on ValueExtern, a separate
		/// accessor from Value; these wrappers do not copy between the two, so callers must pick
		/// the slot they mean.
		/// </summary>
		public static bool bEnableLoggingExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(EnableLogging.ValueExtern); }
			set { EnableLogging.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Indexed counterpart of the external slot. The index goes unchanged to
		/// get_ValueExternItem and the raw result is decoded with TO_TYPE_BOOL.
		/// </summary>
		public static bool get_bEnableLoggingExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(EnableLogging.get_ValueExternItem(i));
		}
		/// <summary>
		/// Instance setter for indexed external entries. It encodes with FROM_TYPE_BOOL, so the
		/// getter above reads back through the matching helper.
		/// </summary>
		public void set_bEnableLoggingExternItem(int i, bool value)
		{
			EnableLogging.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean wrapper around the Logfile key, built on the same pattern as EnableLogging: a
		/// plain slot, indexed entries, an external slot and indexed external entries, each
		/// converted with the BOOL helper pair.
		/// </summary>
		public static bool bLogfile
		{
			get { return NamedKey.TO_TYPE_BOOL(Logfile.Value); }
			set { Logfile.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static reader of Logfile entry i. The index is not checked here.
		/// </summary>
		public static bool get_bLogfileItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(Logfile.get_ValueItem(i));
		}
		/// <summary>
		/// Stores FROM_TYPE_BOOL(value) into Logfile entry i. As with the other indexed setters,
		/// this needs an instance although the key is shared.
		/// </summary>
		public void set_bLogfileItem(int i, bool value)
		{
			Logfile.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of Logfile, kept apart from the plain Logfile.Value handled by bLogfile.
		/// </summary>
		public static bool bLogfileExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(Logfile.ValueExtern); }
			set { Logfile.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Decodes Logfile.get_ValueExternItem(i) with TO_TYPE_BOOL.
		/// </summary>
		public static bool get_bLogfileExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(Logfile.get_ValueExternItem(i));
		}
		/// <summary>
		/// Encodes and writes Logfile external entry i. It pairs with get_bLogfileExternItem.
		/// </summary>
		public void set_bLogfileExternItem(int i, bool value)
		{
			Logfile.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean wrapper for the Viewer3DViewBar key. Reads decode with TO_TYPE_BOOL and writes
		/// encode with FROM_TYPE_BOOL, so the stored form stays the one NamedKey defines for
		/// booleans.
		/// </summary>
		public static bool bViewer3DViewBar
		{
			get { return NamedKey.TO_TYPE_BOOL(Viewer3DViewBar.Value); }
			set { Viewer3DViewBar.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static indexed read of Viewer3DViewBar, returning TO_TYPE_BOOL of get_ValueItem(i).
		/// </summary>
		public static bool get_bViewer3DViewBarItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(Viewer3DViewBar.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write of Viewer3DViewBar. The index is passed on unchanged.
		/// </summary>
		public void set_bViewer3DViewBarItem(int i, bool value)
		{
			Viewer3DViewBar.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// Reads and writes the external slot of Viewer3DViewBar, which is separate from the plain
		/// Value slot used by bViewer3DViewBar.
		/// </summary>
		public static bool bViewer3DViewBarExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(Viewer3DViewBar.ValueExtern); }
			set { Viewer3DViewBar.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Indexed external read of Viewer3DViewBar.
		/// </summary>
		public static bool get_bViewer3DViewBarExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(Viewer3DViewBar.get_ValueExternItem(i));
		}
		/// <summary>
		/// Indexed external write of Viewer3DViewBar, encoded with FROM_TYPE_BOOL so it matches the
		/// getter above.
		/// </summary>
		public void set_bViewer3DViewBarExternItem(int i, bool value)
		{
			Viewer3DViewBar.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// The only integer-typed key in this file. All six of its accessors use TO_TYPE_INT and
		/// FROM_TYPE_INT instead of the BOOL pair, so changing its type means changing all six
		/// converters together to keep reads and writes on the matching helper pair.
		/// </summary>
		public static int iHelligkeit2D
		{
			get { return NamedKey.TO_TYPE_INT(Helligkeit2D.Value); }
			set { Helligkeit2D.Value = NamedKey.FROM_TYPE_INT(value); }
		}
		/// <summary>
		/// Static read of Helligkeit2D entry i, decoded with TO_TYPE_INT.
		/// </summary>
		public static int get_iHelligkeit2DItem(int i)
		{
			return NamedKey.TO_TYPE_INT(Helligkeit2D.get_ValueItem(i));
		}
		/// <summary>
		/// For example, set_iHelligkeit2DItem(3, 50) hands index 3 and FROM_TYPE_INT(50) to
		/// Helligkeit2D.set_ValueItem; get_iHelligkeit2DItem(3) then returns TO_TYPE_INT of
		/// whatever get_ValueItem(3) yields. No range limit is applied here.
		/// </summary>
		public void set_iHelligkeit2DItem(int i, int value)
		{
			Helligkeit2D.set_ValueItem(i, NamedKey.FROM_TYPE_INT(value));
		}
		/// <summary>
		/// External slot of Helligkeit2D with the same INT conversion. It is independent of
		/// iHelligkeit2D as far as these wrappers go.
		/// </summary>
		public static int iHelligkeit2DExtern
		{
			get { return NamedKey.TO_TYPE_INT(Helligkeit2D.ValueExtern); }
			set { Helligkeit2D.ValueExtern = NamedKey.FROM_TYPE_INT(value); }
		}
		/// <summary>
		/// Indexed external read of Helligkeit2D, decoded with TO_TYPE_INT.
		/// </summary>
		public static int get_iHelligkeit2DExternItem(int i)
		{
			return NamedKey.TO_TYPE_INT(Helligkeit2D.get_ValueExternItem(i));
		}
		/// <summary>
		/// Indexed external write of Helligkeit2D. The int is encoded with FROM_TYPE_INT before it
		/// reaches set_ValueExternItem.
		/// </summary>
		public void set_iHelligkeit2DExternItem(int i, int value)
		{
			Helligkeit2D.set_ValueExternItem(i, NamedKey.FROM_TYPE_INT(value));
		}

		/// <summary>
		/// Boolean wrapper for the DebugInfo key, following the same six-accessor pattern and BOOL
		/// conversion as the keys above.
		/// </summary>
		public static bool bDebugInfo
		{
			get { return NamedKey.TO_TYPE_BOOL(DebugInfo.Value); }
			set { DebugInfo.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static indexed read of DebugInfo.
		/// </summary>
		public static bool get_bDebugInfoItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(DebugInfo.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write of DebugInfo. The index is passed through unchanged.
		/// </summary>
		public void set_bDebugInfoItem(int i, bool value)
		{
			DebugInfo.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of DebugInfo, separate from the plain slot read by bDebugInfo.
		/// </summary>
		public static bool bDebugInfoExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(DebugInfo.ValueExtern); }
			set { DebugInfo.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Indexed external read of DebugInfo, decoded with TO_TYPE_BOOL.
		/// </summary>
		public static bool get_bDebugInfoExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(DebugInfo.get_ValueExternItem(i));
		}
		/// <summary>
		/// Indexed external write of DebugInfo, encoded with FROM_TYPE_BOOL.
		/// </summary>
		public void set_bDebugInfoExternItem(int i, bool value)
		{
			DebugInfo.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean wrapper for CreateRegisteredVestibularMeshAvailable. The getter and setter touch
		/// only the plain Value slot, not the indexed or external entries below.
		/// </summary>
		public static bool bCreateRegisteredVestibularMeshAvailable
		{
			get { return NamedKey.TO_TYPE_BOOL(CreateRegisteredVestibularMeshAvailable.Value); }
			set { CreateRegisteredVestibularMeshAvailable.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static indexed read of CreateRegisteredVestibularMeshAvailable.
		/// </summary>
		public static bool get_bCreateRegisteredVestibularMeshAvailableItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(CreateRegisteredVestibularMeshAvailable.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write of CreateRegisteredVestibularMeshAvailable, with the bool encoded
		/// by FROM_TYPE_BOOL.
		/// </summary>
		public void set_bCreateRegisteredVestibularMeshAvailableItem(int i, bool value)
		{
			CreateRegisteredVestibularMeshAvailable.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of CreateRegisteredVestibularMeshAvailable, handled with the same BOOL
		/// pair.
		/// </summary>
		public static bool bCreateRegisteredVestibularMeshAvailableExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(CreateRegisteredVestibularMeshAvailable.ValueExtern); }
			set { CreateRegisteredVestibularMeshAvailable.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Indexed external read of CreateRegisteredVestibularMeshAvailable.
		/// </summary>
		public static bool get_bCreateRegisteredVestibularMeshAvailableExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(CreateRegisteredVestibularMeshAvailable.get_ValueExternItem(i));
		}
		/// <summary>
		/// Indexed external write of CreateRegisteredVestibularMeshAvailable.
		/// </summary>
		public void set_bCreateRegisteredVestibularMeshAvailableExternItem(int i, bool value)
		{
			CreateRegisteredVestibularMeshAvailable.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// First of six boolean FitIntoReferenceBeforeMeshing keys, one each for WaxupMultiCase,
		/// Waxup, Abutment, Gingiva, Mushbite and AestheticPlate. Each is its own key, so the
		/// WaxupMultiCase flag is read and written independently of the plain Waxup one.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForWaxupMultiCase
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxupMultiCase.Value); }
			set { FitIntoReferenceBeforeMeshingForWaxupMultiCase.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static indexed read of the WaxupMultiCase flag.
		/// </summary>
		public static bool get_bFitIntoReferenceBeforeMeshingForWaxupMultiCaseItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxupMultiCase.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write of the WaxupMultiCase flag.
		/// </summary>
		public void set_bFitIntoReferenceBeforeMeshingForWaxupMultiCaseItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForWaxupMultiCase.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the WaxupMultiCase flag, separate from its plain Value slot.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForWaxupMultiCaseExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxupMultiCase.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForWaxupMultiCase.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForWaxupMultiCaseExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxupMultiCase.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForWaxupMultiCaseExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForWaxupMultiCase.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean flag for Waxup alone. Setting bFitIntoReferenceBeforeMeshingForWaxupMultiCase
		/// does not touch this key through any wrapper here.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForWaxup
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxup.Value); }
			set { FitIntoReferenceBeforeMeshingForWaxup.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForWaxupItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxup.get_ValueItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForWaxupItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForWaxup.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the Waxup flag, with the same BOOL conversion.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForWaxupExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxup.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForWaxup.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForWaxupExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForWaxup.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForWaxupExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForWaxup.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean flag for Abutment, with the same accessor set and BOOL conversion as the Waxup
		/// flags.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForAbutment
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAbutment.Value); }
			set { FitIntoReferenceBeforeMeshingForAbutment.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForAbutmentItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAbutment.get_ValueItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForAbutmentItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForAbutment.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the Abutment flag.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForAbutmentExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAbutment.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForAbutment.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForAbutmentExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAbutment.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForAbutmentExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForAbutment.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean flag for Gingiva. The plain, indexed and external slots are reached only through
		/// the accessors that follow.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForGingiva
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForGingiva.Value); }
			set { FitIntoReferenceBeforeMeshingForGingiva.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForGingivaItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForGingiva.get_ValueItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForGingivaItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForGingiva.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the Gingiva flag.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForGingivaExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForGingiva.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForGingiva.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForGingivaExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForGingiva.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForGingivaExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForGingiva.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean flag for Mushbite, following the same pattern.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForMushbite
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForMushbite.Value); }
			set { FitIntoReferenceBeforeMeshingForMushbite.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForMushbiteItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForMushbite.get_ValueItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForMushbiteItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForMushbite.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the Mushbite flag.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForMushbiteExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForMushbite.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForMushbite.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForMushbiteExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForMushbite.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForMushbiteExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForMushbite.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Boolean flag for AestheticPlate, the last of the six fit flags.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForAestheticPlate
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAestheticPlate.Value); }
			set { FitIntoReferenceBeforeMeshingForAestheticPlate.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForAestheticPlateItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAestheticPlate.get_ValueItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForAestheticPlateItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForAestheticPlate.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the AestheticPlate flag.
		/// </summary>
		public static bool bFitIntoReferenceBeforeMeshingForAestheticPlateExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAestheticPlate.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingForAestheticPlate.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		public static bool get_bFitIntoReferenceBeforeMeshingForAestheticPlateExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(FitIntoReferenceBeforeMeshingForAestheticPlate.get_ValueExternItem(i));
		}
		public void set_bFitIntoReferenceBeforeMeshingForAestheticPlateExternItem(int i, bool value)
		{
			FitIntoReferenceBeforeMeshingForAestheticPlate.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Double-valued SearchRad keys follow, with the same six suffixes as the boolean fit
		/// flags. The pairing exists only in the names: no accessor here reads one key while
		/// handling another, so a flag and its SearchRad value are set separately.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		/// <summary>
		/// Static indexed read decoded with TO_TYPE_DOUBLE. This wrapper applies no rounding or
		/// range limit of its own.
		/// </summary>
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCaseItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write, encoded with FROM_TYPE_DOUBLE before it reaches set_ValueItem.
		/// </summary>
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCaseItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the WaxupMultiCase SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCaseExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCaseExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCaseExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForWaxupMultiCase.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// SearchRad for Waxup, a key separate from the WaxupMultiCase one above.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForWaxup
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxup.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForWaxup.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForWaxupItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxup.get_ValueItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForWaxupItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForWaxup.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the Waxup SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForWaxupExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxup.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForWaxup.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForWaxupExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForWaxup.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForWaxupExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForWaxup.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// SearchRad for Abutment, using the DOUBLE helper pair for all six accessors.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForAbutment
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAbutment.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForAbutment.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForAbutmentItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAbutment.get_ValueItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForAbutmentItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForAbutment.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the Abutment SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForAbutmentExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAbutment.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForAbutment.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForAbutmentExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAbutment.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForAbutmentExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForAbutment.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// SearchRad for Gingiva.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForGingiva
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForGingiva.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForGingiva.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForGingivaItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForGingiva.get_ValueItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForGingivaItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForGingiva.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the Gingiva SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForGingivaExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForGingiva.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForGingiva.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForGingivaExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForGingiva.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForGingivaExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForGingiva.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// SearchRad for Mushbite.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForMushbite
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForMushbite.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForMushbite.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForMushbiteItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForMushbite.get_ValueItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForMushbiteItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForMushbite.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the Mushbite SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForMushbiteExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForMushbite.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForMushbite.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForMushbiteExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForMushbite.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForMushbiteExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForMushbite.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// SearchRad for AestheticPlate, the last of the six double keys.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlate
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.Value); }
			set { FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.Value = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlateItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.get_ValueItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlateItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.set_ValueItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}
		/// <summary>
		/// External slot of the AestheticPlate SearchRad key.
		/// </summary>
		public static double dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlateExtern
		{
			get { return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.ValueExtern); }
			set { FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.ValueExtern = NamedKey.FROM_TYPE_DOUBLE(value); }
		}
		public static double get_dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlateExternItem(int i)
		{
			return NamedKey.TO_TYPE_DOUBLE(FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.get_ValueExternItem(i));
		}
		public void set_dFitIntoReferenceBeforeMeshingSearchRadForAestheticPlateExternItem(int i, double value)
		{
			FitIntoReferenceBeforeMeshingSearchRadForAestheticPlate.set_ValueExternItem(i, NamedKey.FROM_TYPE_DOUBLE(value));
		}

		/// <summary>
		/// Boolean keys again, with WaxupMultiCase and Waxup kept as two separate keys, the same
		/// split as in the fit flags.
		/// </summary>
		public static bool bSubtractReferenceMeasurementFromWaxupMultiCase
		{
			get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxupMultiCase.Value); }
			set { SubtractReferenceMeasurementFromWaxupMultiCase.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Static indexed read of the WaxupMultiCase subtract flag.
		/// </summary>
		public static bool get_bSubtractReferenceMeasurementFromWaxupMultiCaseItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxupMultiCase.get_ValueItem(i));
		}
		/// <summary>
		/// Instance indexed write of the WaxupMultiCase subtract flag.
		/// </summary>
		public void set_bSubtractReferenceMeasurementFromWaxupMultiCaseItem(int i, bool value)
		{
			SubtractReferenceMeasurementFromWaxupMultiCase.set_ValueItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}
		/// <summary>
		/// External slot of the WaxupMultiCase subtract flag, separate from its plain Value slot.
		/// </summary>
		public static bool bSubtractReferenceMeasurementFromWaxupMultiCaseExtern
		{
			get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxupMultiCase.ValueExtern); }
			set { SubtractReferenceMeasurementFromWaxupMultiCase.ValueExtern = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Indexed external read of the WaxupMultiCase subtract flag.
		/// </summary>
		public static bool get_bSubtractReferenceMeasurementFromWaxupMultiCaseExternItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxupMultiCase.get_ValueExternItem(i));
		}
		/// <summary>
		/// Indexed external write of the WaxupMultiCase subtract flag, encoded with FROM_TYPE_BOOL.
		/// </summary>
		public void set_bSubtractReferenceMeasurementFromWaxupMultiCaseExternItem(int i, bool value)
		{
			SubtractReferenceMeasurementFromWaxupMultiCase.set_ValueExternItem(i, NamedKey.FROM_TYPE_BOOL(value));
		}

		/// <summary>
		/// Within this file, the Waxup subtract key is reached through this static property on its
		/// plain slot and the indexed reader below.
		/// </summary>
		public static bool bSubtractReferenceMeasurementFromWaxup
		{
			get { return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxup.Value); }
			set { SubtractReferenceMeasurementFromWaxup.Value = NamedKey.FROM_TYPE_BOOL(value); }
		}
		/// <summary>
		/// Returns TO_TYPE_BOOL of SubtractReferenceMeasurementFromWaxup.get_ValueItem(i). With i =
		/// 0 the value comes through get_ValueItem, not through the Value property that
		/// bSubtractReferenceMeasurementFromWaxup reads.
		/// </summary>
		public static bool get_bSubtractReferenceMeasurementFromWaxupItem(int i)
		{
			return NamedKey.TO_TYPE_BOOL(SubtractReferenceMeasurementFromWaxup.get_ValueItem(i));
		}
		#endregion
	}
}
