/*
 * A managed declaration of a COM dispatch interface for a 3D view control. It covers sizing and
 * drawing settings, importing meshes, scans, point sets and measurements, per-object colors and
 * visibility, pick spheres, needles, 3D lines, the clip plane, animation, screenshots, overlays
 * and cut masks. No managed logic runs here. Each call becomes an IDispatch invoke keyed by the
 * member's DispId, and the runtime converts each argument as its MarshalAs says: I2 to a 16-bit
 * integer, I4 to a 32-bit integer, R4 to a 32-bit float, VariantBool, BStr, or a VARIANT for ref
 * object. Objects, spheres, needles and selections live in the control, so callers keep track of
 * what they have created.
 */
namespace SO_3DVCONTROLLib
{
   /// <summary>
   /// ComImport with this Guid makes the runtime treat the interface as the COM interface with that
   /// IID, not as a managed type. Casting a control instance to it succeeds only if the COM object
   /// answers QueryInterface for that IID. InterfaceIsIDispatch sends calls through IDispatch keyed
   /// by DispId, so the order of declarations has no effect and only the DispId values must match
   /// the control. FHidden and FDispatchable are type-library flags describing the interface.
   /// </summary>
   [global::System.Runtime.InteropServices.ComImportAttribute(), global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable), global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch), global::System.Runtime.InteropServices.GuidAttribute("49CD63A6-195A-4339-9A41-8E2CF4415AF7")]
   public interface _DSO_3DVControl
   {
      /// <summary>
      /// Both sizes are marshalled as I2, so each is a 16-bit short with a maximum of 32767. A
      /// wider int must be cast by the caller, and an unchecked cast wraps: for example,
      /// (short)40000 becomes -25536, and the control receives that negative number unchanged.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(4)]
      void SetSize([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short sx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short sy);

      /// <summary>
      /// Takes no arguments and returns nothing, so this call cannot report how much was cleared.
      /// Calls that return counts, such as GetNumObjects or GetNumberOfPickPointSpheres, are the
      /// way to observe the state afterwards.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(5)]
      void ClearData();

      /// <summary>
      /// Parameterless and without a result. Whatever it resets is held inside the control, because
      /// this interface keeps no state of its own, and nothing here tells the caller whether there
      /// was anything to clear.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(6)]
      void ClearUndoStack();

      /// <summary>
      /// The arguments alternate color, opacity, color, opacity: the two colors are 32-bit integers
      /// and the two opacities are 32-bit floats. Swapping the inside and outside pairs still
      /// compiles, because the two int slots and the two float slots have the same types.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(7)]
      void SetLassoCuttingColors([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int inside, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float insideOpacity, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int outside, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float outsideOpacity);

      /// <summary>
      /// No arguments and no result. Any clip plane settings it depends on must already be in the
      /// control from earlier calls such as SetClipPlane, because nothing is passed here.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(8)]
      void DisplayClipPlanePartCloseToData();

      /// <summary>
      /// Unlike SetSize, these two screen-style coordinates are I4, so values above 32767 pass
      /// unchanged. The 32-bit result has the same type as the id parameter of
      /// RemovePickPointSphere, GetPickPointSphereCoords and MovePickPointSphere. Which value means
      /// no sphere was found is decided by the control.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(9)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int FindNearestPickPointSphere([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int sx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int sy);

      /// <summary>
      /// Returns nothing, so an unknown id produces no signal here. Reading
      /// GetNumberOfPickPointSpheres before and after the call shows whether the count changed.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(10)]
      void RemovePickPointSphere([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id);

      /// <summary>
      /// x, y and z are ref floats. The runtime sends the caller's current values in and copies
      /// back what the control writes, so C# requires the three variables to be assigned before the
      /// call. An id the control does not know leaves no error flag, because the method returns
      /// void.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(11)]
      void GetPickPointSphereCoords([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float x, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float y, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float z);

      /// <summary>
      /// Returns a 32-bit count straight from the control. It is the only read-back for the sphere
      /// list besides the per-id coordinate query, so callers use it to confirm the effect of add,
      /// remove and clear calls.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(12)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int GetNumberOfPickPointSpheres();

      /// <summary>
      /// A single 32-bit integer passed by value. The declaration places no bounds on it, so zero,
      /// negative or very large values reach the control unchanged and are handled, or not, by the
      /// control.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(13)]
      void SetMaxNumberOfNeedles([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int num);

      /// <summary>
      /// The VariantBool result is converted from VARIANT_BOOL: VARIANT_FALSE (0) becomes false and
      /// VARIANT_TRUE (-1) becomes true. This boolean is the caller's only indication of whether
      /// the id was acted on.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(14)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool DeselectNeedle([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id);

      /// <summary>
      /// Takes no id and returns nothing, so unlike DeselectNeedle it gives back no success flag.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(15)]
      void DeselectAllNeedles();

      /// <summary>
      /// Takes the same 32-bit id as DeselectNeedle but returns void rather than a VariantBool, so
      /// the caller cannot tell from this call alone whether the id existed.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(16)]
      void SelectNeedle([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id);

      /// <summary>
      /// The three 32-bit integers are passed by value. The VariantBool result is the only feedback
      /// on whether the control accepted them, so check it before drawing or reading the view
      /// again.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(17)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool RecreateOpenglContext([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int majorVersion, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int minorVersion, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int numberOfSamples);

      /// <summary>
      /// The key is one 32-bit integer passed by value. The call returns nothing, so whether the
      /// value was accepted cannot be read from it.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(18)]
      void UnlockControl([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int key);

      /// <summary>
      /// The mode is sent as a 16-bit integer. GetPickMode returns the same type, so a caller can
      /// read the mode back and compare it with the value set here to see what the control kept.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(19)]
      void SetPickMode([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short mode);

      /// <summary>
      /// Returns the mode as a raw I2 short. No enum is declared for it, so callers compare numbers
      /// directly, and the values have to agree with whatever the caller passed to SetPickMode.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(20)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short GetPickMode();

      /// <summary>
      /// The color is an opaque 32-bit integer passed by value. GetCrossColor returns the same I4
      /// type, so all 32 bits cross the boundary in both directions without conversion.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(21)]
      void SetCrossColor([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// Returns the cross color as the same 32-bit integer type that SetCrossColor takes, so the
      /// result can be passed back in unchanged.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(22)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int GetCrossColor();

      /// <summary>
      /// Six ref floats, three named p and three named v, receive values written by the control,
      /// and the VariantBool reports the outcome. Check the result before using the outputs,
      /// because the declaration does not guarantee that they were written when it is false.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(23)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool GetViewDirection([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float px, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float py, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float pz, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float vx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float vy, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float vz);

      /// <summary>
      /// The object count comes back as a 16-bit short. That type matches the short index taken by
      /// the per-object calls, such as GetObjectColor, SetObjectVisibility and DeleteObject. A
      /// count above 32767 could not be represented in the return type.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(24)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short GetNumObjects();

      /// <summary>
      /// The index is an I2 short, and the color returns as a 32-bit int of the same type
      /// SetObjectColor accepts. What happens for an index outside the control's range is not
      /// expressed in this declaration.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(25)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int GetObjectColor([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx);

      /// <summary>
      /// Takes the same short index as GetObjectColor and a 32-bit color by value. It returns
      /// nothing, so reading the color back through GetObjectColor is the way to confirm the
      /// change.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(26)]
      void SetObjectColor([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// The mode is a 16-bit code. EndSegmentation, at DispId 69, takes no arguments, so it cannot
      /// be told which mode to end; the control must remember that itself.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(27)]
      void StartSegmentation([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short mode);

      /// <summary>
      /// numP and numT are ref 32-bit ints that the control overwrites; C# still requires them to
      /// be assigned before the call. Because objIdx is a short, one call covers one object, so
      /// sizes for several objects need one call each.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(28)]
      void GetMeshDataSize([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short objIdx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] ref int numP, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] ref int numT);

      /// <summary>
      /// No arguments and no result. Unlike RemovePickPointSphere it takes no id;
      /// GetNumberOfPickPointSpheres can confirm the list's new size.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(29)]
      void ClearPickPointSpheres();

      /// <summary>
      /// The coordinates are by-value floats marked In, so the control cannot write them back. This
      /// is the write-side mirror of GetPickPointSphereCoords, which takes the same id with ref
      /// floats.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(30)]
      void MovePickPointSphere([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float x, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float y, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float z);

      /// <summary>
      /// Returns a 32-bit integer whose meaning is set by the control. It is an I4, not a
      /// VariantBool, so treating it as true or false means assuming what its codes mean.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(31)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int PerformUndo();

      /// <summary>
      /// The path is marshalled as a BSTR, a length-prefixed COM string that the runtime allocates
      /// for the call and frees afterwards. A null C# string is sent as a null BSTR.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(32)]
      void ImportMesh([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string path);

      /// <summary>
      /// The object index comes first as a short and the destination path second as a BSTR. No
      /// result is returned, so an invalid index or a path that cannot be written produces no
      /// return value here.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(33)]
      void ExportMesh([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short objIdx, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string path);

      /// <summary>
      /// The path is sent as a BSTR and the color as a 32-bit integer, both by value. The color is
      /// in the same I4 form the other color-taking calls use.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(34)]
      void ImportScan([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string path, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// Takes a 16-bit value rather than a bool, so the caller passes a number. Which non-zero
      /// values the control treats as on is not fixed by this declaration.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(35)]
      void ShowLightingArrow([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short show);

      /// <summary>
      /// The color is a 32-bit integer passed by value, in the same I4 form as the other color
      /// arguments in this interface.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(36)]
      void SetArrowColor([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// Although the name has no Set prefix, this takes a 16-bit value and returns nothing; it is
      /// a setter in practice, and there is no matching getter.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(37)]
      void TracingMode([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short on);

      /// <summary>
      /// Takes a 16-bit flag by value instead of a bool. The control decides how it reads values
      /// other than 0 and 1.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(38)]
      void FlipMouseButtons([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short flip);

      /// <summary>
      /// The rotation mode is a raw 16-bit code. No getter is declared, so the caller must keep its
      /// own copy if it needs the current value later.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(39)]
      void SetRotationMode([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short mode);

      /// <summary>
      /// The view mode is sent as a 16-bit short. Like SetRotationMode it has no paired getter.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(40)]
      void SetViewMode([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short mode);

      /// <summary>
      /// Parameterless. It pairs with AddSelection: a caller that wants a selection made of
      /// specific indices calls this first and then adds each index, because AddSelection only adds
      /// one at a time.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(41)]
      void ResetSelection();

      /// <summary>
      /// Adds one short index per call, so a selection of n objects takes n calls after
      /// ResetSelection. Nothing is returned, so duplicate or out-of-range indices give no
      /// feedback.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(42)]
      void AddSelection([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx);

      /// <summary>
      /// Parameterless. It pairs with AddVariableObject in the same reset-then-add pattern that
      /// ResetSelection and AddSelection use.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(43)]
      void ResetVariableObjects();

      /// <summary>
      /// Takes a single short object index per call, so several objects need one call each after
      /// ResetVariableObjects. There is no return value to report rejected indices.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(44)]
      void AddVariableObject([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx);

      /// <summary>
      /// Takes no arguments and returns nothing. Any objects or points it works on must already be
      /// set in the control, for example through the variable-object or pick-point calls.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(45)]
      void AlignInteractive();

      /// <summary>
      /// Parameterless and void. Whatever input it uses has to be placed in the control beforehand,
      /// because nothing is passed here.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(46)]
      void AlignPickPoints();

      /// <summary>
      /// Takes nothing and returns nothing. It is a separate DispId from PerformInvalidate at 74,
      /// so the two reach different entry points in the control.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(47)]
      void PerformRefresh();

      /// <summary>
      /// The angle is a 16-bit integer, so only whole numbers from -32768 to 32767 can be
      /// expressed. A fractional value such as 12.5 has to be rounded by the caller first.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(48)]
      void SetArrowAngle([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short angle);

      /// <summary>
      /// Parameterless and void; any view state it changes can be read afterwards through
      /// GetViewParams.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(49)]
      void CenterView();

      /// <summary>
      /// The skip value is a 16-bit short. GetScanSkipVal at DispId 88 returns the same type, so a
      /// value set here can be checked by reading it back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(50)]
      void SetScanSkipVal([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short skipVal);

      /// <summary>
      /// Sixteen ref floats v0 to v15 are filled by position, and the short result is returned by
      /// the control. All sixteen variables must be assigned before the call because they are ref.
      /// SetTrafoOfScan takes the same sixteen values in the same order, so a read-modify-write
      /// passes them straight back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(51)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short GetTrafoOfScan([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v0, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v4, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v5, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v6, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v7, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v8, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v9, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v10, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v11, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v12, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v13, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v14, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float v15);

      /// <summary>
      /// Both the index and the visibility flag are 16-bit shorts, so the flag is a number, not a
      /// bool. No getter is declared for visibility.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(52)]
      void SetObjectVisibility([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short visible);

      /// <summary>
      /// Takes a 16-bit show value by value and returns nothing; there is no getter for the axes
      /// state.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(53)]
      void ShowAxes([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short show);

      /// <summary>
      /// A single 32-bit float passed by value. The declaration does not limit its range, so the
      /// control alone decides how it treats values outside what it expects.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(54)]
      void SetConfidenceFilter([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float confFilter);

      /// <summary>
      /// Parameterless and void. The control decides whether there is anything to finish, because
      /// no state is passed in and no result comes back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(55)]
      void FinishInteraction();

      /// <summary>
      /// Two 32-bit colors, top then bottom, by value. SetBackgroundColorsFourCorners at DispId 72
      /// is the variant that takes one color per corner.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(56)]
      void SetBackgroundColors([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int TopColor, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int BottomColor);

      /// <summary>
      /// Takes a short index and returns nothing, so the caller learns the new object count only by
      /// calling GetNumObjects again. Indices held from before the call may then need re-reading
      /// against that count.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(57)]
      void DeleteObject([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx);

      /// <summary>
      /// number is passed by value while id, pinPosXYZ and headPosXYZ are ref VARIANTs. The
      /// declaration does not check that number agrees with what the caller put into those objects.
      /// After the call, read them from the ref variables, because the runtime rebuilds each
      /// variable from the VARIANT the control leaves there.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(58)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool CreateNeedles([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int number, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object id, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pinPosXYZ, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object headPosXYZ);

      /// <summary>
      /// Parameterless and void. Unlike DeleteNeedle at DispId 113 it takes no id and returns no
      /// success flag. GetNumberOfNeedles shows the result.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(59)]
      void DeleteNeedles();

      /// <summary>
      /// Writes three ref floats for one short object index and returns a VariantBool. When the
      /// result is false, the caller should not rely on x, y and z.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(60)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool GetObjectCenter([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short objectIdx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float x, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float y, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float z);

      /// <summary>
      /// Ten floats and a 16-bit freezeBBox flag are sent by value, and a VariantBool reports the
      /// outcome. GetViewParams at DispId 68 returns the same ten floats in the same order, without
      /// freezeBBox, so a saved view can be restored by passing them back plus a flag.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(61)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool SetViewParams([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wx1, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wx2, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wx3, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wy1, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wy2, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float wy3, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float cx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float cy, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float cz, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float zoom, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short freezeBBox);

      /// <summary>
      /// The position is three by-value floats and the color a 32-bit integer. The returned 32-bit
      /// int has the same type as the id taken by the remove, move and coordinate calls for pick
      /// spheres.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(62)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int AddPickPointSphere([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float x, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float y, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float z, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// Takes a 16-bit on value by value and returns nothing; no getter is declared for the
      /// current setting.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(63)]
      void AllowMouseInteraction([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short on);

      /// <summary>
      /// Takes no arguments and reports only through its VariantBool result, so a false return is
      /// the caller's sole sign that the call did not succeed.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(64)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool SaveCuttingToPcms();

      /// <summary>
      /// A 16-bit on value passed by value, with no result and no matching getter; the name is used
      /// as it stands.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(65)]
      void SetIGDRotation([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short on);

      /// <summary>
      /// Two floats by value, brightness first and shining second. Both are R4, so swapping them
      /// compiles and goes through unnoticed.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(66)]
      void SetReflection([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float brightness, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float shining);

      /// <summary>
      /// Sixteen by-value floats mirror the sixteen ref floats of GetTrafoOfScan in the same v0 to
      /// v15 order, with the scan index as a short. The short result comes from the control and is
      /// the only feedback.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(67)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short SetTrafoOfScan([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v0, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v1, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v2, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v3, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v4, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v5, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v6, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v7, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v8, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v9, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v10, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v11, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v12, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v13, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v14, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float v15);

      /// <summary>
      /// Ten ref floats receive the values in the same order SetViewParams takes them. There is no
      /// return value, so all ten must be assigned before the call, and they are overwritten with
      /// whatever the control writes.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(68)]
      void GetViewParams([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wx1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wx2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wx3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wy1, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wy2, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float wy3, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float cx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float cy, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float cz, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float zoom);

      /// <summary>
      /// Parameterless and void. It takes no mode, so it cannot say which segmentation
      /// StartSegmentation began.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(69)]
      void EndSegmentation();

      /// <summary>
      /// The shadow mode is a 16-bit code. GetShadowMode returns the same type, so the caller can
      /// read back what the control kept.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(70)]
      void SetShadowMode([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short mode);

      /// <summary>
      /// Returns the current shadow mode as a raw short, in the same form SetShadowMode takes.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(71)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short GetShadowMode();

      /// <summary>
      /// Four 32-bit colors by value, in the order top left, top right, bottom left, bottom right.
      /// Since all four are ints, a misordered call compiles without warning.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(72)]
      void SetBackgroundColorsFourCorners([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int TopLeftColor, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int TopRightColor, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int BottomLeftColor, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int BottomRightColor);

      /// <summary>
      /// One 32-bit float by value; the declaration sets no range, so zero or negative radii reach
      /// the control unchanged.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(73)]
      void SetPickRadius([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float r);

      /// <summary>
      /// Parameterless and void. It is dispatched through DispId 74, separate from PerformRefresh
      /// at 47.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(74)]
      void PerformInvalidate();

      /// <summary>
      /// Six ref floats receive minimum and maximum per axis, in the order x_min, x_max, y_min,
      /// y_max, z_min, z_max. There is no return value, so an invalid objectIdx cannot be detected
      /// from this call.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(75)]
      void GetObjectBoundingBox([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short objectIdx, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float x_min, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float x_max, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float y_min, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float y_max, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float z_min, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float z_max);

      /// <summary>
      /// The caller chooses the 32-bit id here, and pin and head positions are six by-value floats.
      /// This is the single-needle form of CreateNeedles, and its VariantBool result reports
      /// whether the control accepted the id and positions.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(76)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool CreateNeedle([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float pinPosX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float pinPosY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float pinPosZ, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float headPosX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float headPosY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float headPosZ);

      /// <summary>
      /// Both arguments are ref objects marshalled as VARIANTs, and the runtime rebuilds each from
      /// what the control leaves there. The call pairs with EndParallelImport, which takes nothing,
      /// so the control must keep whatever it receives here until then.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(77)]
      void BeginParallelImport([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object p_this, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object p_fn);

      /// <summary>
      /// Parameterless and void. It closes what BeginParallelImport opened; calling it without that
      /// earlier call passes nothing that could tell the control which import to end.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(78)]
      void EndParallelImport();

      /// <summary>
      /// The flag is marshalled as VARIANT_BOOL, so true is sent as -1 and false as 0.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(79)]
      void SetAllowEmptyObjects([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool allow);

      /// <summary>
      /// A VariantBool passed by value with no result. Since there is no getter, a caller that sets
      /// it to true keeps track itself of when to send false again.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(80)]
      void BlockPaintEvents([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)] bool block);

      /// <summary>
      /// Takes no arguments and returns nothing; calling it only invokes DispId 81 on the control.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(81)]
      void SetMeshFilename_Removed();

      /// <summary>
      /// The bool parameter has no MarshalAs, so the interop default for interface methods decides
      /// how it is sent. The getter at DispId 83 returns the value through an explicit VariantBool.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(82)]
      void SetLine3DDrawingMode([global::System.Runtime.InteropServices.In] bool enable);

      /// <summary>
      /// Returns the mode through an explicit VariantBool, converting VARIANT_TRUE (-1) to true and
      /// VARIANT_FALSE (0) to false.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(83)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool GetLine3DDrawingMode();

      /// <summary>
      /// The caller supplies the 32-bit id and a separate point count, and the coordinates travel
      /// in one ref VARIANT. The count and the contents of XYZs are not checked against each other
      /// by this declaration. The VariantBool result reports whether the control accepted them.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(84)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool CreateLine3D([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int numberOfXYZs, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object XYZs);

      /// <summary>
      /// Takes one 32-bit id by value and returns nothing. The id has the same type as the result
      /// of ImportPoints and the id parameters of CreateLine3D and SetPointsVisibility.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(85)]
      void DeletePoints([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id);

      /// <summary>
      /// The id is an I4 and visible is a bool with no MarshalAs, so the interop default for
      /// interface methods converts it.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(86)]
      void SetPointsVisibility([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.In] bool visible);

      /// <summary>
      /// numPoints and alpha go by value, while xyz and colors are ref VARIANTs whose contents the
      /// caller must keep consistent with numPoints. The returned 32-bit int has the same type as
      /// the id taken by DeletePoints and SetPointsVisibility.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(87)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int ImportPoints([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int numPoints, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object xyz, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object colors, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float alpha);

      /// <summary>
      /// Returns the skip value as a short, the same type SetScanSkipVal takes, so values
      /// round-trip without conversion.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(88)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)]
      short GetScanSkipVal();

      /// <summary>
      /// Both the object index and the enabled flag are 16-bit shorts. As with SetObjectVisibility,
      /// the flag is a number rather than a bool.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(89)]
      void SetBlendObjectColors([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short idx, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I2)] short enabled);

      /// <summary>
      /// Unlike the other color setters, which take one packed 32-bit integer, this takes three
      /// separate floats for red, green and blue.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(90)]
      void SetShadowColor([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float red, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float green, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float blue);

      /// <summary>
      /// mesh is a ref VARIANT rebuilt from what the control leaves in it, filename is a BSTR and
      /// color a 32-bit integer. Only mesh can be changed by the call.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(91)]
      void ImportMeshedMeasurement([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object mesh, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string filename, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// The speed is a float in revolutions per second, as the parameter name says.
      /// SetAnimationSpeed at DispId 96 takes the same kind of value, to change the speed without
      /// calling this again.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(92)]
      void StartAnimation([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float revolutionsPerSecond);

      /// <summary>
      /// Parameterless and void. IsAnimationRunning can confirm the state afterwards.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(93)]
      void StopAnimation();

      /// <summary>
      /// Unlike most flags here, enabled is a 32-bit I4 rather than a short or bool, so the caller
      /// passes an int such as 0 or 1.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(94)]
      void ToggleAnimationOnSpacebar([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int enabled);

      /// <summary>
      /// Returns a VariantBool that the runtime turns into a C# bool. It is the read-back for
      /// StartAnimation and StopAnimation.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(95)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool IsAnimationRunning();

      /// <summary>
      /// A single float by value with the same parameter name as StartAnimation. The declaration
      /// does not say whether it takes effect when no animation is running.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(96)]
      void SetAnimationSpeed([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float revolutionsPerSecond);

      /// <summary>
      /// One float by value with no result and no getter; the declaration sets no lower bound, so
      /// zero or negative sizes reach the control as they are.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(97)]
      void SetPointCloudRenderPointSize([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float size);

      /// <summary>
      /// The buffer is a ref VARIANT, so the runtime rebuilds the caller's variable from what the
      /// control writes there. GetScreenShotResolution at DispId 99 returns the width and height as
      /// two ref ints.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(98)]
      void CaptureScreenShot([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object buffer);

      /// <summary>
      /// Both outputs are ref 32-bit ints written by the control. Multiplying width by height, for
      /// example 640 by 480 giving 307200, gives the pixel count a caller can use when working with
      /// the buffer from CaptureScreenShot.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(99)]
      void GetScreenShotResolution([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] ref int width, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] ref int height);

      /// <summary>
      /// The pixel data travels as a ref VARIANT and the size as two 32-bit ints, followed by six
      /// floats: two relPos, two relOffset and two absOffset values. The name argbU8DataPtrHack is
      /// used as it stands. The returned int has the same type as the index taken by
      /// SetOverlayVisibility.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(100)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int AddOverlayData([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object argbU8DataPtrHack, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int width, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int height, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float relPosX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float relPosY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float relOffsetX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float relOffsetY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float absOffsetX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float absOffsetY);

      /// <summary>
      /// Both the index and the enable flag are 32-bit integers, unlike the short flags used
      /// elsewhere, so the caller passes ints here.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(101)]
      void SetOverlayVisibility([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int index, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int enable);

      /// <summary>
      /// One float by value with no result; there is no getter to read the default back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(102)]
      void SetDefaultZoomFactor([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float newDefault);

      /// <summary>
      /// Takes a 32-bit integer named displayClipPlane. The separate SetClipPlaneDisabled at DispId
      /// 104 takes no arguments and is a distinct call, not this one with a zero.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(103)]
      void SetClipPlaneEnabled([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int displayClipPlane);

      /// <summary>
      /// Parameterless and void, dispatched through its own DispId rather than as an argument to
      /// SetClipPlaneEnabled.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(104)]
      void SetClipPlaneDisabled();

      /// <summary>
      /// Six by-value floats: a center x, y, z followed by a normal x, y, z. GetClipPlane at DispId
      /// 107 returns the same six in the same order, so the values can be read, changed and sent
      /// back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(105)]
      void SetClipPlane([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float centerX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float centerY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float centerZ, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float normalX, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float normalY, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float normalZ);

      /// <summary>
      /// Three 32-bit colors by value, in the order color, handleColor, outlineColor. All are ints,
      /// so a misordered call still compiles.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(106)]
      void SetClipPlaneColor([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int handleColor, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int outlineColor);

      /// <summary>
      /// Six ref floats are written by the control in the same center-then-normal order that
      /// SetClipPlane takes. There is no result, so the caller has no flag for whether they were
      /// set.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(107)]
      void GetClipPlane([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float centerX, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float centerY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float centerZ, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float normalX, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float normalY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float normalZ);

      /// <summary>
      /// The bool has no MarshalAs, so the interop default for interface methods converts it.
      /// GetNeedlePickingMode reads the setting back.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(108)]
      void SetNeedlePickingMode([global::System.Runtime.InteropServices.In] bool enable);

      /// <summary>
      /// Same form as SetNeedlePickingMode: a bool with default interop conversion, read back by
      /// GetNeedleDrawingMode.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(109)]
      void SetNeedleDrawingMode([global::System.Runtime.InteropServices.In] bool enable);

      /// <summary>
      /// Eight by-value arguments that alternate between float sizes and 32-bit int colors, ending
      /// with a second color (needleHeadSelectionColor). Neighbouring floats and ints differ in
      /// type, but two floats or two ints swapped among themselves compile without warning.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(110)]
      void SetNeedleRenderParameters([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float needleLength, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float needleHeadRadius, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int needleHeadColor, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float needlePinSize, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int needlePinColor, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] float needleHitPointRadius, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int needleHitPointColor, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int needleHeadSelectionColor);

      /// <summary>
      /// Unlike most boolean getters here, the result has no return MarshalAs, so the interop
      /// default for interface methods decides its conversion.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(111)]
      bool GetNeedlePickingMode();

      /// <summary>
      /// Declared like GetNeedlePickingMode, with a bool result and no return MarshalAs, so the
      /// default interop conversion applies.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(112)]
      bool GetNeedleDrawingMode();

      /// <summary>
      /// Takes one 32-bit id and reports through a VariantBool. This is the per-id form, while
      /// DeleteNeedles at DispId 59 takes nothing and returns nothing.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(113)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool DeleteNeedle([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id);

      /// <summary>
      /// Returns a 32-bit count, wider than the short count of GetNumObjects.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(114)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)]
      int GetNumberOfNeedles();

      /// <summary>
      /// Six ref floats receive the pin and head positions for the id, and the VariantBool tells
      /// whether the control found it. When it is false, the six outputs should not be used.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(115)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool GetNeedle([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int id, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float pinPosX, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float pinPosY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float pinPosZ, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float headPosX, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float headPosY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.R4)] ref float headPosZ);

      /// <summary>
      /// Three ref VARIANTs receive the ids and positions, each rebuilt by the runtime from what
      /// the control writes. GetNumberOfNeedles gives the count separately, because this method
      /// returns nothing.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(116)]
      void GetNeedles([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object id, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pinPosXYZ, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object headPosXYZ);

      /// <summary>
      /// Width and height are 32-bit ints by value, and points, confidence and trafo are ref
      /// VARIANTs. The caller keeps the size of each VARIANT's contents consistent with width and
      /// height, because this declaration does not check it.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(117)]
      void ImportMeasurementFromMemory([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int width, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int height, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object points, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object confidence, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object trafo, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int color);

      /// <summary>
      /// The vertex and triangle counts are passed by value, separate from the two ref VARIANTs
      /// that carry the data. The counts must match what the caller puts into vertices and
      /// triangles, because nothing here compares them.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(118)]
      void ImportMeshFromMemory([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int numberOfVertices, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] int numberOfTriangles, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object vertices, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object triangles);

      /// <summary>
      /// count is a ref int and cutMaskPtrs a ref VARIANT, both written by the control. The
      /// VariantBool result tells whether they were filled. ClearCutMasks at DispId 120 is the
      /// parameterless call paired with it.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(119)]
      [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      bool GetCutMasks([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.I4)] ref int count, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] ref object cutMaskPtrs);

      /// <summary>
      /// Parameterless and void. It takes no count or index, so it cannot clear only some masks;
      /// GetCutMasks can be called afterwards to see what remains.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(120)]
      void ClearCutMasks();

      /// <summary>
      /// DispId -552 is the standard OLE dispatch id for an about box, so hosts that look for that
      /// id reach this member.
      /// </summary>
      [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), global::System.Runtime.InteropServices.DispId(-552)]
      void AboutBox();

      /// <summary>
      /// The draw mode of the view as a 16-bit code; reading returns the code last set.
      /// </summary>
      [global::System.Runtime.InteropServices.DispId(1)]
      short DrawMode
      {
         // The getter is a property-get on DispId 1 and returns the 16-bit code the control
         // reports.
         [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
         get;
         // The setter is a property-put on DispId 1 with a short value. Values outside the 16-bit
         // range must be cast by the caller, and an unchecked cast wraps as with SetSize.
         [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
         set;
      }
   }
}
