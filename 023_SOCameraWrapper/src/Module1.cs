/*
 * Tracks module startup and teardown for mixed native and managed code using static progress
 * flags, a shared counter er, and an error-message slot reached through a GCHandle stored in
 * native memory. InitializeLanguageSupport increments er inside a constrained finally block and
 * then calls jt. On any failure it undoes the increment through CleanupOnFailure and rethrows as
 * ModuleLoadException, carrying the message most recently written by SetErrorMessage.
 * DomainUnloadHandler, registered by InitializeUninitializer, runs the exit callbacks at most once
 * per domain and calls jw when er reaches zero. A reference-counted lock object backs EnterLock
 * and ExitLock, and each exit-list initializer allocates a 256-byte block sized for 32 entries.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using b;

internal static partial class Module1
{
	/// <summary>
	/// Returns true in two cases: jb() holds while eq is false, or jc() holds while ew is false and
	/// the native startup state is still uninitialized. The int result only becomes the bool that
	/// is marshaled as one byte.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		int result;
		if ((jb() && !eq) || (jc() && !ew && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// End cursor of the per-domain list, holding the encoded value. It is set equal to the begin
	/// pointer when the list is created, so an empty list has begin equal to end.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Capacity of the per-domain block in entries: 32 eight-byte slots in the 256 bytes allocated
	/// by _initatexit_app_domain.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain block, stored as the value EncodePointer returned rather than the
	/// raw address; DecodePointer recovers the address.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ReadInitializedFlag()
	{
		return eo;
	}

	/// <summary>
	/// Each Reset method here writes exactly one state field back to 0, false or NotStarted and
	/// leaves the others untouched.
	/// </summary>
	internal static void ResetDomainInitialized()
	{
		domainInitialized = 0;
	}

	internal static void ResetUninitializeStarted()
	{
		uninitializeStarted = 0;
	}

	internal static void ResetNativeInitialized()
	{
		nativeInitialized = false;
	}

	internal static void ResetVtablesInitProgress()
	{
		vtablesInitProgress = Progress.NotStarted;
	}

	internal static void ResetNativeInitProgress()
	{
		nativeInitProgress = Progress.NotStarted;
	}

	internal static void ResetPerProcessInitProgress()
	{
		perProcessInitProgress = Progress.NotStarted;
	}

	internal static void ResetPerAppDomainInitProgress()
	{
		perAppDomainInitProgress = Progress.NotStarted;
	}

	/// <summary>
	/// Interlocked.Exchange in DomainUnloadHandler sets this to 1, so the unload work runs once
	/// until ResetUninitializeStarted clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitializeStarted;

	[FixedAddressValueType]
	internal static Progress nativeInitProgress;

	[FixedAddressValueType]
	internal static Progress perAppDomainInitProgress;

	/// <summary>
	/// While this is 0, DomainUnloadHandler does nothing on an unload event.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainInitialized;

	[FixedAddressValueType]
	internal static bool nativeInitialized;

	[FixedAddressValueType]
	internal static Progress vtablesInitProgress;

	[FixedAddressValueType]
	internal static Progress perProcessInitProgress;

	/// <summary>
	/// The message is stored before jf runs, so if jf throws, a later GetErrorMessage returns this
	/// text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* support)
	{
		SetErrorMessage((bh*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		jf();
	}

	/// <summary>
	/// Same order: the message is set first, then DomainUnloadHandler is added to
	/// ModuleUninitializer so it runs on unload events.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(LanguageSupport* support)
	{
		SetErrorMessage((bh*)support, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnloadHandler));
	}

	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	[SecurityCritical]
	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Runs _exit_callback and clears eq. Only when et is set does it call _cexit and reset the
	/// native startup state to uninitialized, after which NeedsInitialization can again return true
	/// if jc() holds. It then clears ew, ignores the cookie and always returns 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int UninitializeDefaultDomain(void* cookie)
	{
		_exit_callback();
		eq = false;
		if (et)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			et = false;
		}
		ew = false;
		return 0;
	}

	[PrePrepareMethod]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnloadHandler(object sender, EventArgs e)
	{
		// Exchange returns the old value, so only the first caller sees 0 and proceeds. With two
		// unload events, the first swaps 0 to 1 and runs, and the second reads 1 and returns.
		if (domainInitialized != 0 && Interlocked.Exchange(ref uninitializeStarted, 1) == 0)
		{
			// The decrement result is captured before the callbacks run, so jw is called only by
			// the call that brought er to 0, and only after the callbacks finish.
			bool isLastReference = Interlocked.Decrement(ref er) == 0;
			RunAppExitCallbacks();
			if (isLastReference)
			{
				jw();
			}
		}
	}

	/// <summary>
	/// Undoes the er increment from InitializeLanguageSupport the same way the unload handler does.
	/// Anything thrown during this cleanup is wrapped together with the original exception, so both
	/// reach the caller.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void CleanupOnFailure(LanguageSupport* support, System.Exception innerException)
	{
		try
		{
			bool isLastReference = Interlocked.Decrement(ref er) == 0;
			RunAppExitCallbacks();
			if (isLastReference)
			{
				jw();
			}
		}
		catch (System.Exception ex)
		{
			Module1.ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			Module1.ThrowNestedModuleLoadException(innerException, null);
		}
	}

	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// Allocates the GCHandle that SetErrorMessage, GetErrorMessage and FreeErrorHandle read from
	/// the first 8 bytes of support, so it must run before any of them.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
	{
		AllocErrorHandle((bh*)support);
		return support;
	}

	/// <summary>
	/// Frees that handle and zeroes its slot.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void DestroyLanguageSupport(LanguageSupport* support)
	{
		FreeErrorHandle((bh*)support);
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void InitializeLanguageSupport(LanguageSupport* support)
	{
		// flag records whether the er increment completed, so the cleanup path decrements only
		// when there is an increment to undo.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetErrorMessage((bh*)support, "The C++ module failed to load.\n");
			// The empty try with its work in finally keeps the increment and the flag update
			// together, because a thread abort does not interrupt a finally block.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref er);
				flag = true;
			}
			// If jt throws, control reaches one of the handlers below with flag already true.
			jt(support);
		}
		catch (System.Exception ex)
		{
			if (flag)
			{
				CleanupOnFailure(support, ex);
			}
			// The message is whatever SetErrorMessage stored last, so the text names the stage
			// that was running when the failure happened.
			Module1.ThrowModuleLoadException(GetErrorMessage((bh*)support), ex);
		}
		catch
		{
			if (flag)
			{
				CleanupOnFailure(support, null);
			}
			Module1.ThrowModuleLoadException(GetErrorMessage((bh*)support), null);
		}
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// The first 8 bytes at support hold a GCHandle as a 64-bit integer, which is rebuilt and whose
	/// target is cast to string. The target is null until a message is set, because
	/// AllocErrorHandle allocates with null.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetErrorMessage(bh* support)
	{
		IntPtr handlePointer = new IntPtr(*(long*)support);
		GCHandle handle = (GCHandle)handlePointer;
		return (string)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static bh* SetErrorMessage(bh* support, string msg)
	{
		IntPtr handlePointer = new IntPtr(*(long*)support);
		GCHandle handle = (GCHandle)handlePointer;
		handle.Target = msg;
		return support;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeErrorHandle(bh* support)
	{
		IntPtr handlePointer = new IntPtr(*(long*)support);
		GCHandle gCHandle = (GCHandle)handlePointer;
		gCHandle.Free();
		*(long*)support = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static bh* AllocErrorHandle(bh* support)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)support = (long)intPtr.ToPointer();
		return support;
	}

	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			IntPtr value = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		ki(value);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		int result;
		if (kj() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	/// <summary>
	/// Returns false when __scrt_native_dllmain_reason is 0 or 1, and true for every other value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint num = __scrt_native_dllmain_reason;
		switch (num)
		{
			case 0:
			case 1:
				return false;
		}
		return true;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockReference()
	{
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockReferenceCount = 0;
		}
		lockReferenceCount++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void RemoveLockReference()
	{
		lockReferenceCount--;
		if (lockReferenceCount == 0)
		{
			kk();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(kj());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(kj());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return IsLockInitialized();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void UninitializeLock()
	{
		RemoveLockReference();
	}

	/// <summary>
	/// Does nothing with the cookie and always returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int EmptyDomainCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (InitializeLock() == flag)
		{
			// 256 bytes hold 32 eight-byte pointers, which matches the 32 stored below.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			gq = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			gu = gq;
			gr = 32uL;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (InitializeLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		System.ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(long)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Raw GCHandle value for the lock object, where null means none; GetLockHandle rebuilds the
	/// handle from it.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Counts AddLockReference calls not yet matched by RemoveLockReference.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockReferenceCount;

	/// <summary>
	/// Camera.TryCreate uses this as its factory and treats a null return as failure.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Camera* CreateNativeCamera(Camera.CAMERA_TYPE cameraType, uint index);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrDestroy(void* exceptionPtr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* pointer, ulong size);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* source, __std_exception_data* destination);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* destination, void* source);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteSized(void* pointer, ulong size);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* data);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception_context();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Widens count to ulong and forwards to the overload that takes a ulong count.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (ulong)count, destructor);
	}

	/// <summary>
	/// Copies _Rhs into t through the native copy and returns t.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* AssignExceptionPtr(std.exception_ptr* t, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(t, _Rhs);
		return t;
	}

	/// <summary>
	/// Copies only the first 8 bytes of the iterator base from _Right into t.
	/// </summary>
	internal unsafe static std._Iterator_base12* AssignIteratorBase(std._Iterator_base12* t, std._Iterator_base12* _Right)
	{
		*(long*)t = *(long*)_Right;
		return t;
	}

	/// <summary>
	/// Placement form: size and the tag are ignored, and the given address is returned unchanged.
	/// </summary>
	internal unsafe static void* @new(ulong size, void* _Where, d.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void DestroyExceptionPtr(std.exception_ptr* t)
	{
		__ExceptionPtrDestroy(t);
	}
}
