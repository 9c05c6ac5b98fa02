/*
 * Declares the static state and native entry points of the partial Module1 class. Every static
 * field carries FixedAddressValueType, so its storage keeps one address for its whole lifetime,
 * and a native pointer to it stays valid while the garbage collector moves other objects. The
 * extern methods fall into a few groups: Windows pointer encoding and module lookup, C runtime
 * memory, math, stdio and exit helpers, C++ exception and standard-library stream internals,
 * OpenMP loop scheduling, and the PAGDLL_ and SO_Reg_ native APIs. None of these methods has a
 * managed body. Each call crosses into native code with raw pointers, so the caller owns pinning,
 * buffer sizes and lifetimes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Process-wide integer slot. Because its address is fixed, native code can keep a pointer to
	/// it and write into it without the runtime moving it between calls.
	/// </summary>
	[FixedAddressValueType]
	internal static int LastErrorCode;

	/// <summary>
	/// One of four static k.Progress slots in this class. Each is held at a fixed address, so a
	/// pointer to it can be handed to native code and still point to the same storage later.
	/// </summary>
	[FixedAddressValueType]
	internal static k.Progress PrimaryProgress;

	/// <summary>
	/// Second k.Progress slot, kept separate from PrimaryProgress, so the two can be updated
	/// independently through their own fixed addresses.
	/// </summary>
	[FixedAddressValueType]
	internal static k.Progress SecondaryProgress;

	/// <summary>
	/// Static integer counter with a fixed address. A native writer and a managed reader therefore
	/// see the same storage.
	/// </summary>
	[FixedAddressValueType]
	internal static int StepCount;

	/// <summary>
	/// Shared flag with a fixed address. Any code that reads it while another thread writes it gets
	/// no ordering guarantee from the declaration itself.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsRunning;

	/// <summary>
	/// Further k.Progress slot at a fixed address, distinct from the primary, secondary and trafo
	/// slots.
	/// </summary>
	[FixedAddressValueType]
	internal static k.Progress ScanProgress;

	/// <summary>
	/// Further k.Progress slot at a fixed address, distinct from the other three progress fields.
	/// </summary>
	[FixedAddressValueType]
	internal static k.Progress TrafoProgress;

	/// <summary>
	/// Pointer to an array of parameterless function pointers, marking the end of a list whose
	/// start is __onexitbegin_app_domain. The span between the two pointers, together with
	/// __exit_list_size_app_domain, describes the list.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Untyped native pointer kept at a fixed address. It is never dereferenced here, so its
	/// meaning comes only from the code that stores and reads it.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* ModuleHandle;

	/// <summary>
	/// Integer flag word stored at a fixed address next to ModuleHandle.
	/// </summary>
	[FixedAddressValueType]
	internal static int ModuleFlags;

	/// <summary>
	/// Unsigned 64-bit count that goes with the begin and end pointers of the function-pointer
	/// list. Being a ulong, it cannot go negative, but subtracting from it at zero wraps to a huge
	/// value.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the parameterless function-pointer list. Paired with __onexitend_app_domain, it
	/// bounds the entries; when the two are equal the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Windows API that reverses EncodePointer. Passing it a value that was not produced by
	/// EncodePointer in the same process yields a meaningless pointer. The reliability contract
	/// declares that the call does not corrupt state and succeeds, which lets it run inside
	/// constrained execution regions.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Windows API that transforms a pointer with a per-process secret, so the stored value is not
	/// the raw address. The result must go back through DecodePointer before use.
	/// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission stack walk on
	/// each call.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	/// <summary>
	/// C runtime routine for reporting an invalid argument. It is not expected to return, so code
	/// after a call to it is not reached on that path.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// Raises a native C++ exception from an object pointer and its throw-description block.
	/// Control does not come back to the caller; the exception unwinds through native and managed
	/// frames instead.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Releases the storage held by an exception-pointer object. It must pair with a copy or
	/// creation of that object, and the object must not be used after it is destroyed.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void delete(void* p0, ulong p1);

	/// <summary>
	/// Copies standard-exception data from the first block into the second. The destination then
	/// owns its own copy, which must later be released with __std_exception_destroy.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sjb(sbyte* p0);

	/// <summary>
	/// Copies one exception-pointer object into another. Each copy needs its own later
	/// __ExceptionPtrDestroy call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Native allocation of the given byte count. The returned block is unmanaged memory that the
	/// garbage collector neither tracks nor frees, so it must be released with delete and the same
	/// size.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong p0);

	/// <summary>
	/// C memmove: copies p2 bytes from p1 to p0 and gives back p0. Unlike a plain copy it tolerates
	/// overlapping ranges; for example, moving 8 bytes one position to the right within the same
	/// buffer keeps the original order intact.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sjc(void* p0, ulong p1);

	/// <summary>
	/// Frees the contents of a standard-exception data block previously filled by
	/// __std_exception_copy. A block should be destroyed once only.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	/// <summary>
	/// PAGDLL_ entry point taking an int and a float buffer. The buffer must be allocated and
	/// pinned by the caller for the length the native side expects, and success is reported through
	/// the returned PAGRetVal rather than an exception.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe PAGRetVal PAGDLL_TrafoScan(int p0, float* p1);

	/// <summary>
	/// PAGDLL_ entry point taking three float buffers, a uint buffer, a float scalar and an int
	/// pointer the native side can write back through. Every pointer must stay valid for the whole
	/// call.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe PAGRetVal PAGDLL_AddCloudData(int p0, float* p1, float* p2, float* p3, uint* p4, float p5, int* p6);

	/// <summary>
	/// Creates a native object from a narrow, null-terminated string argument and gives back a
	/// pointer to its RENVORA.IObject interface. The pointer is unmanaged, so releasing the object
	/// is the caller's job.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RENVORA.IObject* SO_Reg_NewInstance(sbyte* p0);

	/// <summary>
	/// Largest PAGDLL_ call here, with eighteen arguments mixing ints, floats and five pointers.
	/// Arguments bind by position only, so swapping two ints or two floats compiles but passes
	/// wrong data. The last int pointer is the one slot the native side can write back through.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe PAGRetVal PAGDLL_AddScan(int p0, int p1, float* p2, float* p3, float* p4, uint* p5, int p6, float p7, float p8, int p9, float p10, int p11, float* p12, float* p13, int p14, float p15, int p16, int* p17);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float* sjd(PcmStorage.PcmBuffer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float* sje(PcmStorage.PcmBuffer* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe float* sjf(PcmStorage.PcmBuffer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int sjg(PcmStorage.PcmBuffer* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int sjh(PcmStorage.PcmBuffer* p0);

	/// <summary>
	/// Reports how many bytes a native C++ exception object needs. Callers size their buffer from
	/// this value before registering an exception object.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	/// <summary>
	/// Tests whether the given exception record is a rethrow of an exception already in flight and
	/// returns a nonzero int when it is.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// Undoes __CxxRegisterExceptionObject; the int must be the value that the matching register
	/// call returned. Skipping it leaves the exception registered after its handler ends.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Decides whether a catch clause applies to the current native exception and returns an int
	/// verdict that the surrounding filter uses.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Records an exception object for the current handler and returns an int that has to be passed
	/// back to __CxxUnregisterExceptionObject when the handler exits.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Single-precision sine of an angle in radians; for example, sinf(0f) is 0 and sinf of about
	/// 1.5708f is close to 1.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float sinf(float p0);

	/// <summary>
	/// Single-precision cosine of an angle in radians; cosf(0f) is 1, and values always lie in [-1,
	/// 1] for finite input.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float cosf(float p0);

	/// <summary>
	/// PAGDLL_ call taking an int and a float buffer that the native side can fill. The buffer must
	/// be large enough for what it writes, and the returned PAGRetVal is the only failure signal.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe PAGRetVal PAGDLL_GetScanTrafo(int p0, float* p1);

	/// <summary>
	/// Takes a wide-character string and a float buffer. The return value is marshalled as a single
	/// byte (U1), matching a one-byte native bool rather than the four-byte Win32 BOOL.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool sji(char* p0, float* p1);

	/// <summary>
	/// Single-precision square root; sqrtf(9f) gives 3f, and a negative argument gives NaN rather
	/// than throwing.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float sqrtf(float p0);

	/// <summary>
	/// Initialization call of the SO_Reg_ group. It has a counterpart in SO_Reg_FinalizeModule, and
	/// other SO_Reg_ calls are paired around it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void SO_Reg_InitializeModule();

	/// <summary>
	/// PAGDLL_ call that takes only an int and reports through PAGRetVal. Failure is visible only
	/// by inspecting that return value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern PAGRetVal PAGDLL_UnlockDLL(int p0);

	/// <summary>
	/// C abort: ends the process at once without running normal exit handlers, and never returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	/// <summary>
	/// Counterpart of SO_Reg_InitializeModule. It takes no arguments, so it relies on whatever
	/// state that initialization left behind.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void SO_Reg_FinalizeModule();

	/// <summary>
	/// C runtime classification of the float at the pointer. It returns a short code that separates
	/// NaN, infinity, zero, denormal and ordinary finite values, so the float does not have to be
	/// compared by hand.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe short _fdtest(float* p0);

	/// <summary>
	/// PAGDLL_ call that takes an int identifying what to remove. As with the other PAGDLL_ calls,
	/// its outcome comes back as a PAGRetVal.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern PAGRetVal PAGDLL_DeleteObject(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe PcmStorage.PcmBuffer* sjj(PcmStorage.PcmBuffer* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sjk(PcmStorage.PcmBuffer* p0);

	/// <summary>
	/// Takes a buffer pointer, a wide-character string and three flags. All three flags and the
	/// result are marshalled as one-byte values (U1), so each maps to a native bool of one byte.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool sjl(PcmStorage.PcmBuffer* p0, char* p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, [MarshalAs(UnmanagedType.U1)] bool p4);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe PcmStorage.PcmBuffer* sjm(PcmStorage.PcmBuffer* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe PcmStorage.PcmBuffer* sjn(PcmStorage.PcmBuffer* p0, int p1, int p2);

	/// <summary>
	/// Single-precision arccosine returning radians in [0, pi]; acosf(1f) is 0, and arguments
	/// outside [-1, 1] give NaN.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern float acosf(float p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary.BrxBlock* sjo(StandardLibrary.BrxBlock* p0);

	/// <summary>
	/// Takes three RENVORA pointers and returns an EmPointer*. Its shape, a destination followed by
	/// two operands, means the first argument should point to storage that is valid and writable.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RENVORA.EmPointer* sjp(RENVORA.EmPointer* p0, RENVORA.MxPointer* p1, RENVORA.MxPointer* p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RENVORA.EmPointer* sjq(RENVORA.EmPointer* p0, RENVORA.MxPointer* p1, float p2);

	/// <summary>
	/// First of two sjr overloads; this one takes a ByteLengthBlock pointer. C# picks the overload
	/// from the pointer type of the second argument, so passing a NameBlock* selects the other one.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe RENVORA.EmPointer* sjr(RENVORA.EmPointer* p0, StandardLibrary.ByteLengthBlock* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3, int p4, float p5);

	/// <summary>
	/// Second sjr overload, differing only in taking a NameBlock pointer. The flag, two ints and
	/// float follow in the same order as in the other overload.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RENVORA.EmPointer* sjr(RENVORA.EmPointer* p0, StandardLibrary.NameBlock* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3, int p4, float p5);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void sjs(StandardLibrary.ByteLengthBlock* p0, StandardLibrary.NativePointCloudArray* p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)] bool p4);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sjt(StandardLibrary.ByteLengthBlock* p0, RENVORA.MxPointer* p1, float p2, float p3, StandardLibrary.brz* p4, void* p5);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sju(StandardLibrary.RegistryBlock* p0, StandardLibrary.RegistryBlock* p1, StandardLibrary.RegistryBlock* p2, StandardLibrary.DigestBlock* p3, int p4, int p5, int p6, int p7, [MarshalAs(UnmanagedType.U1)] bool p8);

	/// <summary>
	/// Takes a buffer, three ints, three RegistryBlock pointers and a wide string, and returns a
	/// one-byte bool. The three RegistryBlock arguments share one type, so their order is checked
	/// only by position.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool sjv(PcmStorage.PcmBuffer* p0, int p1, int p2, int p3, StandardLibrary.RegistryBlock* p4, StandardLibrary.RegistryBlock* p5, StandardLibrary.RegistryBlock* p6, char* p7);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sjw(StandardLibrary.ByteLengthBlock* p0, StandardLibrary.DigestBlock* p1);

	/// <summary>
	/// Like sjl but with two one-byte flags instead of three. The two differ only in arity, so
	/// choose by the number of flags.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool sjx(PcmStorage.PcmBuffer* p0, char* p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe byte* sjy(PcmStorage.PcmBuffer* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe uint* sjz(PcmStorage.PcmBuffer* p0);

	/// <summary>
	/// Vectorized search for the largest float in the range [p0, p1) that returns a pointer to that
	/// element. When the range is empty, the result is p1 itself.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* __std_max_element_f(void* p0, void* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	/// <summary>
	/// Same search over 4-byte elements. The bool selects how the 4-byte values are compared, and
	/// an empty range gives back p1.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* __std_max_element_4(void* p0, void* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	/// <summary>
	/// OpenMP runtime call for a statically scheduled loop. Given the bounds and step, it writes
	/// the range assigned to the calling thread through the two int pointers. It must be followed
	/// by _vcomp_for_static_end on the same thread.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _vcomp_for_static_simple_init(int p0, int p1, int p2, nint p3, int* p4, int* p5);

	/// <summary>
	/// Closes the loop region opened by _vcomp_for_static_simple_init. It must be called once for
	/// each init on that thread.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _vcomp_for_static_end();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe ulong ska(StandardLibrary.locale.id* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool skb(StandardLibrary.codecvt_base* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool skc(StandardLibrary.ios_base* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void skd(StandardLibrary.ios_base* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ske(StandardLibrary.ios_base* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe long skf(StandardLibrary.ios_base* p0);

	/// <summary>
	/// Second skf overload, taking an extra long. C# selects it when two arguments are passed and
	/// the one-argument form otherwise.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long skf(StandardLibrary.ios_base* p0, long p1);

	/// <summary>
	/// skg overload taking a float; a separate overload below takes an int. The argument's static
	/// type decides which one runs, so an int literal will not reach this one.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary.gt* skg(StandardLibrary.gt* p0, float p1);

	/// <summary>
	/// skg overload taking an int. An int argument binds here rather than being widened to float.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary.gt* skg(StandardLibrary.gt* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void skh(StandardLibrary.gt* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ski(StandardLibrary.gv* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe long skj(StandardLibrary.he* p0, sbyte* p1, long p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe long skk(StandardLibrary.he* p0, sbyte* p1, long p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void skl(StandardLibrary.he* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.gt* skm(StandardLibrary.gt* p0, StandardLibrary.he* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.gv* skn(StandardLibrary.gv* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte sko(StandardLibrary.gv* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.he* skp(StandardLibrary.gv* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void skq(StandardLibrary.gv* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long skr(StandardLibrary.he* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* sks(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void skt(StandardLibrary.he* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe long sku(StandardLibrary.he* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* skv(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe sbyte* skw(StandardLibrary.he* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* skx(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void sky(StandardLibrary.he* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe sbyte* skz(StandardLibrary.he* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe sbyte* sla(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe sbyte* slb(StandardLibrary.he* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe sbyte* slc(StandardLibrary.he* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int sld(StandardLibrary.hf* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int sle(StandardLibrary.hf* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.gt* slf(StandardLibrary.gt* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void slg(StandardLibrary.gt* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary.gt* slh(StandardLibrary.gv* p0);

	/// <summary>
	/// sli overload with six out-style pointer parameters. The parameterless-pointer sli below is
	/// chosen when only the first argument is given.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void sli(StandardLibrary.he* p0, sbyte** p1, sbyte** p2, int* p3, sbyte** p4, sbyte** p5, int* p6);

	/// <summary>
	/// Single-argument sli overload, resolved apart from the seven-argument form by parameter
	/// count.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void sli(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void slj(StandardLibrary.he* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary.locale* slk(StandardLibrary.he* p0, StandardLibrary.locale* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.he* sll(StandardLibrary.he* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int slm(StandardLibrary.hf* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte sln(StandardLibrary.gv* p0, sbyte p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int slo(StandardLibrary.he* p0, sbyte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.gt* slp(StandardLibrary.gt* p0, sbyte p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long slq(StandardLibrary.he* p0, sbyte* p1, long p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe ulong slr(StandardLibrary.locale.facet** p0, StandardLibrary.locale* p1);

	/// <summary>
	/// Reads the internal buffer pointers of a C FILE through three out pointers and returns an int
	/// status.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int _get_stream_buffer_pointers(_iobuf* p0, sbyte*** p1, sbyte*** p2, int** p3);

	/// <summary>
	/// 64-bit file seek. The int origin uses the C SEEK_SET, SEEK_CUR and SEEK_END values, and the
	/// result is 0 on success. The long offset lets positions beyond 2 GB be reached.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int _fseeki64(_iobuf* p0, long p1, int p2);

	/// <summary>
	/// C fread: reads up to p2 items of p1 bytes each into p0 and returns the count of whole items
	/// read. For example, asking for 10 items of 4 bytes when only 22 bytes remain returns 5.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong fread(void* p0, ulong p1, ulong p2, _iobuf* p3);

	/// <summary>
	/// Restores a file position earlier saved by fgetpos. The long pointer must hold a value
	/// obtained from that same stream.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fsetpos(_iobuf* p0, long* p1);

	/// <summary>
	/// Pushes one character back onto the input stream so the next read returns it. It returns the
	/// character, or EOF if the push-back fails.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ungetc(int p0, _iobuf* p1);

	/// <summary>
	/// Sets a stream's buffering mode and buffer. It has to be called before any other operation on
	/// the stream, and p1 may be a caller-owned buffer of p3 bytes that must outlive the stream.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int setvbuf(_iobuf* p0, sbyte* p1, int p2, ulong p3);

	/// <summary>
	/// Saves the current file position into the long pointed to, for a later fsetpos. It returns 0
	/// on success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int fgetpos(_iobuf* p0, long* p1);

	/// <summary>
	/// C fwrite: writes p2 items of p1 bytes from p0 and returns how many whole items were written.
	/// A count lower than p2 means a write error.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong fwrite(void* p0, ulong p1, ulong p2, _iobuf* p3);

	/// <summary>
	/// Locks a FILE for the calling thread. Every call must be matched by _unlock_file, or other
	/// threads using that stream will block.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _lock_file(_iobuf* p0);

	/// <summary>
	/// Releases the lock taken by _lock_file on the same stream.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _unlock_file(_iobuf* p0);

	/// <summary>
	/// Reads one byte from the stream and returns it widened to int, or EOF at end or on error. The
	/// int return is what lets EOF be told apart from byte 255.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int fgetc(_iobuf* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* sls(char* p0, int p1, int p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void slt(sbyte* p0);

	/// <summary>
	/// Parameterless query whose one-byte bool result is marshalled as U1.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern bool slu();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StandardLibrary.locale._Locimp* slv();

	/// <summary>
	/// Constructs a lock-holder object in the storage at p0 for the int lock kind. It must be
	/// released by slx on the same storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe StandardLibrary._Lockit* slw(StandardLibrary._Lockit* p0, int p1);

	/// <summary>
	/// Releases the lock held by the object that slw set up.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void slx(StandardLibrary._Lockit* p0);

	/// <summary>
	/// C fclose: flushes and closes the stream and returns 0 on success. The FILE pointer must not
	/// be used afterward.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int fclose(_iobuf* p0);

	/// <summary>
	/// C fflush: writes pending output of the stream and returns 0 on success or EOF on failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fflush(_iobuf* p0);

	/// <summary>
	/// C fputc: writes one character and returns it, or EOF on failure.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int fputc(int p0, _iobuf* p1);

	/// <summary>
	/// Win32 GetModuleHandleExW: p0 holds flags, p1 a module name or an address inside a module
	/// depending on those flags, and p2 receives the handle. A nonzero return means success.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetModuleHandleExW(uint p0, char* p1, HINSTANCE__** p2);

	/// <summary>
	/// Returns an identifier for the fiber running the caller. Two calls on the same fiber give the
	/// same value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// C runtime cleanup that runs termination handlers and flushes streams without ending the
	/// process. Code may keep running afterward, but CRT state is then torn down.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	/// <summary>
	/// Win32 Sleep: suspends the calling thread for the given number of milliseconds. Sleep(0)
	/// gives up the rest of the time slice.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Seeds the stack-protection cookie. It must run before any function that checks the cookie,
	/// since a check against an unseeded cookie can fail later.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Filter used while frames unwind during an exception. It inspects the exception pointers and
	/// returns an int verdict telling the runtime whether to handle the exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Returns the address of the per-thread slot that holds the current exception context. Code
	/// that saves and restores exception state reads and writes through it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void** __current_exception_context();

	/// <summary>
	/// C++ terminate: ends the process through the registered terminate handler and never returns
	/// to the caller.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	/// <summary>
	/// Returns the address of the per-thread slot that holds the exception currently being handled.
	/// Saving and restoring this slot keeps nested handlers from overwriting each other's state.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception();
}
