/*
 * Exposes to managed code a COM ActiveX control whose members load 3D data (meshes, scans, point
 * sets, needles, 3D lines) and drive its view, clip plane, pick-point spheres, segmentation,
 * alignment, undo, animation and overlays. The class holds no fields and no managed logic: every
 * method, the DrawMode property and every event is extern, so the runtime creates the COM object
 * from the class GUID and forwards each call to it. Any state shared between calls, such as loaded
 * objects, ids, selections and view parameters, is therefore held by the native control, and the
 * Get/Set pairs read and write that same state. Results come back as return values or through ref
 * parameters, and bulk data crosses as VARIANT-marshaled objects. Notifications travel the other
 * way, through the events declared at the end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SO_3DVCONTROLLib;

namespace QuaraRio
{
	/// <summary>
	/// With ComImport and this Guid, `new OBSAVOControlClass()` makes the runtime create the COM
	/// class registered under that class ID. If no such class is registered, creation fails with a
	/// COMException.
	/// </summary>
	[ComImport]
	[Guid("C65C1197-E1F2-4E7C-A84E-A73E8285A94D")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("QuaraRio._DSO_3DVControlEvents\0\0")]
	public class OBSAVOControlClass : _DSO_3DVControl, OBSAVOControl, _DSO_3DVControlEvents_Event
	{
		/// <summary>
		/// Both sizes are shorts, so each must lie in -32768..32767. An unchecked cast from a
		/// larger int wraps: (short)40000 becomes -25536.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetSize(short sx, short sy);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ClearData();

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ClearUndoStack();

		/// <summary>
		/// Each region gets an int color and its own float opacity. Because the floats are passed
		/// unchanged, any range they must keep is enforced, if at all, by the control.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetLassoCuttingColors(int inside, float insideOpacity, int outside, float outsideOpacity);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void DisplayClipPlanePartCloseToData();

		/// <summary>
		/// Screen coordinates arrive as ints here, while SetSize takes shorts. The int result has
		/// the same type as the id taken by RemovePickPointSphere, GetPickPointSphereCoords and
		/// MovePickPointSphere. The value returned when no sphere is near is decided by the
		/// control.
		/// </summary>
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int FindNearestPickPointSphere(int sx, int sy);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void RemovePickPointSphere(int id);

		/// <summary>
		/// R4 marshals each ref float as a pointer to a 4-byte float, so the control writes the
		/// coordinates back into the caller's variables. C# requires those variables to be assigned
		/// before the call.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetPickPointSphereCoords(int id, [MarshalAs(UnmanagedType.R4)] ref float x, [MarshalAs(UnmanagedType.R4)] ref float y, [MarshalAs(UnmanagedType.R4)] ref float z);

		/// <summary>
		/// This count is changed by AddPickPointSphere, RemovePickPointSphere and
		/// ClearPickPointSpheres; PickPointCountChanged is the matching event.
		/// </summary>
		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int GetNumberOfPickPointSpheres();

		/// <summary>
		/// The limit is stored inside the control, alongside the needles created by CreateNeedle
		/// and CreateNeedles.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetMaxNumberOfNeedles(int num);

		/// <summary>
		/// A bool with no MarshalAs in a COM signature is marshaled as VARIANT_BOOL by default. The
		/// same holds for every bool return and parameter in this class.
		/// </summary>
		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool DeselectNeedle(int id);

		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void DeselectAllNeedles();

		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SelectNeedle(int id);

		/// <summary>
		/// Takes a major and minor OpenGL version plus a sample count, all as ints, and reports
		/// through its bool result.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool RecreateOpenglContext(int majorVersion, int minorVersion, int numberOfSamples);

		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void UnlockControl(int key);

		/// <summary>
		/// SetPickMode and GetPickMode share the short mode value, so a value read can be restored
		/// later by passing it back.
		/// </summary>
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetPickMode(short mode);

		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short GetPickMode();

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetCrossColor(int color);

		[DispId(22)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int GetCrossColor();

		/// <summary>
		/// Fills three p components and three v components through the refs and returns a bool. The
		/// refs are written by the control, so their prior contents serve only to satisfy C#
		/// definite assignment.
		/// </summary>
		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetViewDirection([MarshalAs(UnmanagedType.R4)] ref float px, [MarshalAs(UnmanagedType.R4)] ref float py, [MarshalAs(UnmanagedType.R4)] ref float pz, [MarshalAs(UnmanagedType.R4)] ref float vx, [MarshalAs(UnmanagedType.R4)] ref float vy, [MarshalAs(UnmanagedType.R4)] ref float vz);

		/// <summary>
		/// The count is a short, the same type as the idx and objIdx parameters of GetObjectColor,
		/// SetObjectColor, DeleteObject, GetMeshDataSize and the others, so object indices stay
		/// within short range.
		/// </summary>
		[DispId(24)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short GetNumObjects();

		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int GetObjectColor(short idx);

		[DispId(26)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetObjectColor(short idx, int color);

		/// <summary>
		/// StartSegmentation has a counterpart, EndSegmentation, and a SegmentationDone event; the
		/// shown code does not fix which one ends a run.
		/// </summary>
		[DispId(27)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void StartSegmentation(short mode);

		/// <summary>
		/// Both sizes come back through plain ref ints, each marshaled as a pointer to a 32-bit
		/// integer.
		/// </summary>
		[DispId(28)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetMeshDataSize(short objIdx, ref int numP, ref int numT);

		[DispId(29)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ClearPickPointSpheres();

		[DispId(30)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void MovePickPointSphere(int id, float x, float y, float z);

		/// <summary>
		/// Returns an int, and ClearUndoStack discards whatever history it would undo from.
		/// </summary>
		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int PerformUndo();

		/// <summary>
		/// The path is marshaled as a BSTR; a null string is passed as a null BSTR.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ImportMesh([MarshalAs(UnmanagedType.BStr)] string path);

		[DispId(33)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ExportMesh(short objIdx, [MarshalAs(UnmanagedType.BStr)] string path);

		/// <summary>
		/// Unlike ImportMesh, a scan import also takes an int color.
		/// </summary>
		[DispId(34)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ImportScan([MarshalAs(UnmanagedType.BStr)] string path, int color);

		/// <summary>
		/// Several switches in this class are shorts (ShowLightingArrow, TracingMode, ShowAxes),
		/// some are bools (SetAllowEmptyObjects, BlockPaintEvents) and some are ints
		/// (ToggleAnimationOnSpacebar). Callers must pass the declared type, since each maps to a
		/// different COM type.
		/// </summary>
		[DispId(35)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ShowLightingArrow(short show);

		[DispId(36)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetArrowColor(int color);

		[DispId(37)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void TracingMode(short on);

		[DispId(38)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void FlipMouseButtons(short flip);

		/// <summary>
		/// SetRotationMode and SetViewMode take a short mode each; their valid values are defined
		/// by the control.
		/// </summary>
		[DispId(39)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetRotationMode(short mode);

		[DispId(40)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetViewMode(short mode);

		[DispId(41)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ResetSelection();

		/// <summary>
		/// AddSelection and AddVariableObject build up lists inside the control, and ResetSelection
		/// and ResetVariableObjects empty them.
		/// </summary>
		[DispId(42)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AddSelection(short idx);

		[DispId(43)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ResetVariableObjects();

		[DispId(44)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AddVariableObject(short idx);

		/// <summary>
		/// AlignInteractive and AlignPickPoints take no arguments, so they work from state already
		/// held by the control. AlignmentDone is the matching event.
		/// </summary>
		[DispId(45)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AlignInteractive();

		[DispId(46)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AlignPickPoints();

		[DispId(47)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void PerformRefresh();

		[DispId(48)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetArrowAngle(short angle);

		[DispId(49)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void CenterView();

		[DispId(50)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetScanSkipVal(short skipVal);

		/// <summary>
		/// Sixteen separate ref floats, v0 to v15, are filled for the scan at idx, rather than an
		/// array. SetTrafoOfScan takes the same sixteen values in the same order, so a result read
		/// here can be written back unchanged. Both return a short.
		/// </summary>
		[DispId(51)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short GetTrafoOfScan(short idx, [MarshalAs(UnmanagedType.R4)] ref float v0, [MarshalAs(UnmanagedType.R4)] ref float v1, [MarshalAs(UnmanagedType.R4)] ref float v2, [MarshalAs(UnmanagedType.R4)] ref float v3, [MarshalAs(UnmanagedType.R4)] ref float v4, [MarshalAs(UnmanagedType.R4)] ref float v5, [MarshalAs(UnmanagedType.R4)] ref float v6, [MarshalAs(UnmanagedType.R4)] ref float v7, [MarshalAs(UnmanagedType.R4)] ref float v8, [MarshalAs(UnmanagedType.R4)] ref float v9, [MarshalAs(UnmanagedType.R4)] ref float v10, [MarshalAs(UnmanagedType.R4)] ref float v11, [MarshalAs(UnmanagedType.R4)] ref float v12, [MarshalAs(UnmanagedType.R4)] ref float v13, [MarshalAs(UnmanagedType.R4)] ref float v14, [MarshalAs(UnmanagedType.R4)] ref float v15);

		[DispId(52)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetObjectVisibility(short idx, short visible);

		[DispId(53)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ShowAxes(short show);

		[DispId(54)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetConfidenceFilter(float confFilter);

		[DispId(55)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void FinishInteraction();

		[DispId(56)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetBackgroundColors(int TopColor, int BottomColor);

		[DispId(57)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void DeleteObject(short idx);

		/// <summary>
		/// UnmanagedType.Struct marshals each object as a VARIANT; a managed array stored in it
		/// crosses as a SAFEARRAY. Because the parameters are ref, the control may also replace the
		/// objects. The number argument is passed separately and is not derived from the arrays.
		/// </summary>
		[DispId(58)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool CreateNeedles(int number, [MarshalAs(UnmanagedType.Struct)] ref object id, [MarshalAs(UnmanagedType.Struct)] ref object pinPosXYZ, [MarshalAs(UnmanagedType.Struct)] ref object headPosXYZ);

		[DispId(59)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void DeleteNeedles();

		/// <summary>
		/// Returns a bool and writes the center through the three R4 refs.
		/// </summary>
		[DispId(60)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetObjectCenter(short objectIdx, [MarshalAs(UnmanagedType.R4)] ref float x, [MarshalAs(UnmanagedType.R4)] ref float y, [MarshalAs(UnmanagedType.R4)] ref float z);

		/// <summary>
		/// The first ten parameters match GetViewParams in name and order, so saved view values can
		/// be replayed. freezeBBox is an extra short, and the call reports through a bool.
		/// </summary>
		[DispId(61)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool SetViewParams(float wx1, float wx2, float wx3, float wy1, float wy2, float wy3, float cx, float cy, float cz, float zoom, short freezeBBox);

		/// <summary>
		/// The int returned is the id that the other pick-point sphere methods take. The color is
		/// an int, as in the other color setters.
		/// </summary>
		[DispId(62)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int AddPickPointSphere(float x, float y, float z, int color);

		[DispId(63)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AllowMouseInteraction(short on);

		[DispId(64)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool SaveCuttingToPcms();

		[DispId(65)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetIGDRotation(short on);

		[DispId(66)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetReflection(float brightness, float shining);

		[DispId(67)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short SetTrafoOfScan(short idx, float v0, float v1, float v2, float v3, float v4, float v5, float v6, float v7, float v8, float v9, float v10, float v11, float v12, float v13, float v14, float v15);

		/// <summary>
		/// Unlike SetViewParams, this getter returns nothing and has no freezeBBox counterpart.
		/// </summary>
		[DispId(68)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetViewParams([MarshalAs(UnmanagedType.R4)] ref float wx1, [MarshalAs(UnmanagedType.R4)] ref float wx2, [MarshalAs(UnmanagedType.R4)] ref float wx3, [MarshalAs(UnmanagedType.R4)] ref float wy1, [MarshalAs(UnmanagedType.R4)] ref float wy2, [MarshalAs(UnmanagedType.R4)] ref float wy3, [MarshalAs(UnmanagedType.R4)] ref float cx, [MarshalAs(UnmanagedType.R4)] ref float cy, [MarshalAs(UnmanagedType.R4)] ref float cz, [MarshalAs(UnmanagedType.R4)] ref float zoom);

		[DispId(69)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void EndSegmentation();

		[DispId(70)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetShadowMode(short mode);

		[DispId(71)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short GetShadowMode();

		[DispId(72)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetBackgroundColorsFourCorners(int TopLeftColor, int TopRightColor, int BottomLeftColor, int BottomRightColor);

		[DispId(73)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetPickRadius(float r);

		[DispId(74)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void PerformInvalidate();

		/// <summary>
		/// These ref floats carry no MarshalAs. A float already marshals as a 4-byte R4 by default,
		/// so they cross exactly like the annotated refs elsewhere.
		/// </summary>
		[DispId(75)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetObjectBoundingBox(short objectIdx, ref float x_min, ref float x_max, ref float y_min, ref float y_max, ref float z_min, ref float z_max);

		/// <summary>
		/// The caller chooses the needle id, unlike pick-point spheres, whose ids come back from
		/// AddPickPointSphere. The same id is later passed to SelectNeedle, DeselectNeedle,
		/// DeleteNeedle and GetNeedle.
		/// </summary>
		[DispId(76)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool CreateNeedle(int id, float pinPosX, float pinPosY, float pinPosZ, float headPosX, float headPosY, float headPosZ);

		/// <summary>
		/// Both arguments are VARIANTs. EndParallelImport is the parameterless counterpart of this
		/// call.
		/// </summary>
		[DispId(77)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void BeginParallelImport([MarshalAs(UnmanagedType.Struct)] ref object p_this, [MarshalAs(UnmanagedType.Struct)] ref object p_fn);

		[DispId(78)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void EndParallelImport();

		[DispId(79)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetAllowEmptyObjects(bool allow);

		/// <summary>
		/// Takes a bool, marshaled as VARIANT_BOOL, rather than the short used by older switches
		/// such as ShowAxes.
		/// </summary>
		[DispId(80)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void BlockPaintEvents(bool block);

		[DispId(81)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetMeshFilename_Removed();

		[DispId(82)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetLine3DDrawingMode(bool enable);

		[DispId(83)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetLine3DDrawingMode();

		/// <summary>
		/// The point count is passed separately from the XYZs VARIANT. The id is chosen by the
		/// caller, as with CreateNeedle.
		/// </summary>
		[DispId(84)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool CreateLine3D(int id, int numberOfXYZs, [MarshalAs(UnmanagedType.Struct)] ref object XYZs);

		[DispId(85)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void DeletePoints(int id);

		[DispId(86)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetPointsVisibility(int id, bool visible);

		/// <summary>
		/// The color data and the alpha are separate arguments, so one alpha float is passed for
		/// the whole call. The int result is produced by the control.
		/// </summary>
		[DispId(87)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int ImportPoints(int numPoints, [MarshalAs(UnmanagedType.Struct)] ref object xyz, [MarshalAs(UnmanagedType.Struct)] ref object colors, float alpha);

		/// <summary>
		/// Reads back the short written by SetScanSkipVal.
		/// </summary>
		[DispId(88)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern short GetScanSkipVal();

		[DispId(89)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetBlendObjectColors(short idx, short enabled);

		/// <summary>
		/// The shadow color is given as three float channels, unlike the int colors used everywhere
		/// else in this class.
		/// </summary>
		[DispId(90)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetShadowColor(float red, float green, float blue);

		[DispId(91)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ImportMeshedMeasurement([MarshalAs(UnmanagedType.Struct)] ref object mesh, [MarshalAs(UnmanagedType.BStr)] string filename, int color);

		/// <summary>
		/// StartAnimation and SetAnimationSpeed take the same revolutionsPerSecond float.
		/// IsAnimationRunning reports the current state as a bool.
		/// </summary>
		[DispId(92)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void StartAnimation(float revolutionsPerSecond);

		[DispId(93)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void StopAnimation();

		[DispId(94)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ToggleAnimationOnSpacebar(int enabled);

		[DispId(95)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool IsAnimationRunning();

		[DispId(96)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetAnimationSpeed(float revolutionsPerSecond);

		[DispId(97)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetPointCloudRenderPointSize(float size);

		/// <summary>
		/// The buffer is a ref VARIANT, so the control can hand back data in it.
		/// GetScreenShotResolution reports width and height through ref ints.
		/// </summary>
		[DispId(98)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void CaptureScreenShot([MarshalAs(UnmanagedType.Struct)] ref object buffer);

		[DispId(99)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetScreenShotResolution(ref int width, ref int height);

		/// <summary>
		/// Pixel data arrives as a VARIANT beside its int width and height, followed by six float
		/// placement values. The int result has the same type as the index taken by
		/// SetOverlayVisibility.
		/// </summary>
		[DispId(100)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int AddOverlayData([MarshalAs(UnmanagedType.Struct)] ref object argbU8DataPtrHack, int width, int height, float relPosX, float relPosY, float relOffsetX, float relOffsetY, float absOffsetX, float absOffsetY);

		[DispId(101)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetOverlayVisibility(int index, int enable);

		[DispId(102)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetDefaultZoomFactor(float newDefault);

		/// <summary>
		/// Enabling takes an int argument, while disabling is a separate parameterless call.
		/// </summary>
		[DispId(103)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetClipPlaneEnabled(int displayClipPlane);

		[DispId(104)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetClipPlaneDisabled();

		/// <summary>
		/// A center point and a normal, three floats each. GetClipPlane returns the same six values
		/// in the same order.
		/// </summary>
		[DispId(105)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetClipPlane(float centerX, float centerY, float centerZ, float normalX, float normalY, float normalZ);

		[DispId(106)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetClipPlaneColor(int color, int handleColor, int outlineColor);

		[DispId(107)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetClipPlane([MarshalAs(UnmanagedType.R4)] ref float centerX, [MarshalAs(UnmanagedType.R4)] ref float centerY, [MarshalAs(UnmanagedType.R4)] ref float centerZ, [MarshalAs(UnmanagedType.R4)] ref float normalX, [MarshalAs(UnmanagedType.R4)] ref float normalY, [MarshalAs(UnmanagedType.R4)] ref float normalZ);

		[DispId(108)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetNeedlePickingMode(bool enable);

		[DispId(109)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetNeedleDrawingMode(bool enable);

		/// <summary>
		/// Floats and ints alternate for sizes and colors. Swapping two arguments of the same type
		/// still compiles, so the order must follow the declaration exactly.
		/// </summary>
		[DispId(110)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void SetNeedleRenderParameters(float needleLength, float needleHeadRadius, int needleHeadColor, float needlePinSize, int needlePinColor, float needleHitPointRadius, int needleHitPointColor, int needleHeadSelectionColor);

		[DispId(111)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetNeedlePickingMode();

		[DispId(112)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetNeedleDrawingMode();

		[DispId(113)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool DeleteNeedle(int id);

		[DispId(114)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern int GetNumberOfNeedles();

		/// <summary>
		/// Reads one needle by id into six R4 refs and returns a bool. GetNeedles fills the same
		/// three kinds of data for all needles through VARIANTs.
		/// </summary>
		[DispId(115)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetNeedle(int id, [MarshalAs(UnmanagedType.R4)] ref float pinPosX, [MarshalAs(UnmanagedType.R4)] ref float pinPosY, [MarshalAs(UnmanagedType.R4)] ref float pinPosZ, [MarshalAs(UnmanagedType.R4)] ref float headPosX, [MarshalAs(UnmanagedType.R4)] ref float headPosY, [MarshalAs(UnmanagedType.R4)] ref float headPosZ);

		[DispId(116)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void GetNeedles([MarshalAs(UnmanagedType.Struct)] ref object id, [MarshalAs(UnmanagedType.Struct)] ref object pinPosXYZ, [MarshalAs(UnmanagedType.Struct)] ref object headPosXYZ);

		/// <summary>
		/// Grid width and height are passed beside three VARIANTs for points, confidence and trafo,
		/// plus an int color.
		/// </summary>
		[DispId(117)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ImportMeasurementFromMemory(int width, int height, [MarshalAs(UnmanagedType.Struct)] ref object points, [MarshalAs(UnmanagedType.Struct)] ref object confidence, [MarshalAs(UnmanagedType.Struct)] ref object trafo, int color);

		/// <summary>
		/// The vertex and triangle counts are passed separately from the arrays, so nothing here
		/// checks that they agree with the arrays' lengths.
		/// </summary>
		[DispId(118)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ImportMeshFromMemory(int numberOfVertices, int numberOfTriangles, [MarshalAs(UnmanagedType.Struct)] ref object vertices, [MarshalAs(UnmanagedType.Struct)] ref object triangles);

		/// <summary>
		/// The count comes back through a ref int and the masks through a ref VARIANT, with a bool
		/// result. ClearCutMasks is the parameterless counterpart, and CutMaskApplied is the
		/// related event.
		/// </summary>
		[DispId(119)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern bool GetCutMasks(ref int count, [MarshalAs(UnmanagedType.Struct)] ref object cutMaskPtrs);

		[DispId(120)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void ClearCutMasks();

		/// <summary>
		/// -552 is the standard COM dispatch ID for an About box method.
		/// </summary>
		[DispId(-552)]
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		public virtual extern void AboutBox();

		/// <summary>
		/// DrawMode is a short property. Both accessors are extern, so each read and each write is
		/// a call into the control.
		/// </summary>
		[DispId(1)]
		public virtual extern short DrawMode
		{
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			set;
		}

		/// <summary>
		/// Events are extern as well. Adding a handler makes the runtime attach a sink to the
		/// control's connection point, and the control then raises the event by calling back into
		/// that handler.
		/// </summary>
		public virtual extern event _DSO_3DVControlEvents_ReadyStateChangeEventHandler ReadyStateChange;

		public virtual extern event _DSO_3DVControlEvents_SelectViewDirectionEventHandler SelectViewDirection;

		public virtual extern event _DSO_3DVControlEvents_SelectObjCoordsEventHandler SelectObjCoords;

		public virtual extern event _DSO_3DVControlEvents_SegmentationDoneEventHandler SegmentationDone;

		public virtual extern event _DSO_3DVControlEvents_ViewDirectionChangedEventHandler ViewDirectionChanged;

		public virtual extern event _DSO_3DVControlEvents_AlignmentDoneEventHandler AlignmentDone;

		/// <summary>
		/// Four needle events (NeedleCreated, NeedleSelected, NeedleDeleted and NeedleDeselected)
		/// have names that match CreateNeedle, SelectNeedle, DeleteNeedle and DeselectNeedle.
		/// </summary>
		public virtual extern event _DSO_3DVControlEvents_NeedleCreatedEventHandler NeedleCreated;

		public virtual extern event _DSO_3DVControlEvents_NeedleSelectedEventHandler NeedleSelected;

		public virtual extern event _DSO_3DVControlEvents_NeedleDeletedEventHandler NeedleDeleted;

		public virtual extern event _DSO_3DVControlEvents_NeedleDeselectedEventHandler NeedleDeselected;

		public virtual extern event _DSO_3DVControlEvents_CustomKeyDownEventHandler CustomKeyDown;

		/// <summary>
		/// Its name matches GetNumberOfPickPointSpheres; a handler can call that method for the
		/// current count.
		/// </summary>
		public virtual extern event _DSO_3DVControlEvents_PickPointCountChangedEventHandler PickPointCountChanged;

		/// <summary>
		/// CutMaskApplied has a name matching GetCutMasks and ClearCutMasks.
		/// </summary>
		public virtual extern event _DSO_3DVControlEvents_CutMaskAppliedEventHandler CutMaskApplied;
	}
}
