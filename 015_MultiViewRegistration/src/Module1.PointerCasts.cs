/*
 * Gathers static helpers for native-style memory handling in the registration code. They cover
 * sized allocation with overflow checks on byte counts, moves and swaps of raw object pointers,
 * placement-new overloads, and many pointer casts and fixed dimension or stride getters. A few
 * methods carry real logic: CheckRegistrationResult and AllObjectsPresentInPagoda decide whether a
 * registration result or input set is acceptable. A group of handle methods keeps an
 * AutoRegistrationInfo reachable from unmanaged memory through a GCHandle stored in the first
 * eight bytes of a slot. Those need a fixed order: allocate the handle, then set or read its
 * target, then free it, after which the slot holds zero. Most other methods return their argument,
 * a constant or nothing, changing only the pointer type the caller sees.
 */
using Eigen;
using Eigen.@internal;
using Eigen.symbolic;
using RENVORA;
using MultiViewRegistration;
using PcmStorage;
using SO_Registration;
using StandardLibrary;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Allocates room for _Count two-byte characters and returns it as char*. The byte count is
    /// _Count * 2, and the allocator is chosen by that byte count, not by _Count.
    /// </summary>
    internal static unsafe char* AllocateWideChars(iv* allocator, ulong _Count)
    {
        // 9223372036854775807 is long.MaxValue. Any count above it would push _Count * 2 past the
        // ulong range, so lda is called before the multiply in that case.
        bool flag = _Count > 9223372036854775807UL;
        if (flag)
        {
            lda();
        }
        ulong num = _Count * 2UL;
        void* result_;
		// A zero count yields a null pointer without calling either allocator, so callers must
		// accept null for an empty request.
		bool isEmpty = num == 0UL;
        if (isEmpty)
        {
            result_ = null;
		}
		else
		{
			// Requests of 4096 bytes or more go to lhp and smaller ones to @new. For example,
			// _Count 3 gives 6 bytes and @new(6), while _Count 2048 gives exactly 4096 bytes and
			// goes to lhp.
			bool flag2 = num >= 4096UL;
			if (flag2)
			{
				result_ = lhp(num);
			}
			else
			{
				result_ = @new(num);
			}
        }
        return (char*)result_;
    }


    internal static unsafe MessageHandleA* ForwardNfPointer(MessageHandleA* _Val)
    {
        return _Val;
    }


    internal static unsafe MessageHandleB* ForwardNgPointer(MessageHandleB* _Arg)
    {
        return _Arg;
    }


    internal static unsafe PcmBuffer** ForwardPcmPointer(PcmBuffer** _Val)
    {
        return _Val;
    }


    /// <summary>
    /// Follows one level of indirection and returns the PcmBuffer** stored at _Val. _Val must point
    /// to readable memory, since null is not checked here.
    /// </summary>
    internal static unsafe PcmBuffer** DereferencePcmPointer(PcmBuffer*** _Val)
    {
        return *_Val;
    }


    internal static unsafe char** ForwardCharPointer(char** _Val)
    {
        return _Val;
    }


    internal static unsafe char** DereferenceCharPointer(char*** _Val)
    {
        return *_Val;
    }


    /// <summary>
    /// Exchanges the two stored pointers through a temporary. Passing the same address for both
    /// leaves it unchanged.
    /// </summary>
    internal static unsafe void SwapPointSourcePointers(IPointSource** _Left, IPointSource** _Right)
    {
        IPointSource* _Ptr = *_Left;
        *_Left = *_Right;
        *_Right = _Ptr;
    }


    /// <summary>
    /// Turns an element count into a byte count for eight-byte elements. 2305843009213693951 is the
    /// largest count whose product with 8 still fits in a ulong; above it, lda is called before the
    /// multiply.
    /// </summary>
    internal static ulong ScaleByEight(ulong _Count)
    {
        bool flag = _Count > 2305843009213693951UL;
        if (flag)
        {
            lda();
        }
        return _Count * 8UL;
    }


    /// <summary>
    /// Same check for 32-byte elements. 576460752303423487 is the last count whose product with 32
    /// fits in a ulong; for example, count 10 gives 320.
    /// </summary>
    internal static ulong ScaleByThirtyTwo(ulong _Count)
    {
        bool flag = _Count > 576460752303423487UL;
        if (flag)
        {
            lda();
        }
        return _Count * 32UL;
    }


    /// <summary>
    /// Uses the same bound as AllocateWideChars but returns the byte count instead of allocating;
    /// count 5 gives 10.
    /// </summary>
    internal static ulong ScaleByTwo(ulong _Count)
    {
        bool flag = _Count > 9223372036854775807UL;
        if (flag)
        {
            lda();
        }
        return _Count * 2UL;
    }


    internal static unsafe MessageHandleB* ForwardNgPointerAlias(MessageHandleB* _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Transfers the IMeasurement pointer held in the first eight bytes of source into _Ptr.
    /// Afterwards source holds zero, so only _Ptr refers to the measurement. The allocator argument
    /// is not read.
    /// </summary>
    internal static unsafe void MoveMeasurementIntoSlot(nl* allocator, MessageHandleB* _Ptr, MessageHandleB* source)
    {
        *(long*)_Ptr = 0L;
        // The destination was cleared just before; whatever _Ptr held earlier is overwritten
        // without any call on it.
        IMeasurement* ptr = *(IMeasurement**)source;
        *(long*)source = 0L;
        *(IMeasurement**)_Ptr = ptr;
    }


    internal static unsafe IPointSource** ForwardPointSourcePointer(IPointSource** _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Same move as MoveMeasurementIntoSlot: target is cleared, the pointer is taken from source,
    /// and source is zeroed. It returns target so the call can be chained.
    /// </summary>
    internal static unsafe MessageHandleB* MoveNgPointer(MessageHandleB* target, MessageHandleB* source)
    {
        *(long*)target = 0L;
        IMeasurement* ptr = *(IMeasurement**)source;
        *(long*)source = 0L;
        *(IMeasurement**)target = ptr;
        return target;
    }


    /// <summary>
    /// Exchanges the two IMeasurement pointers through a temporary; the same address for both
    /// leaves it unchanged.
    /// </summary>
    internal static unsafe void SwapMeasurementPointers(IMeasurement** _Left, IMeasurement** _Right)
    {
        IMeasurement* _Ptr = *_Left;
        *_Left = *_Right;
        *_Right = _Ptr;
    }


    internal static unsafe IMeasurement** ForwardMeasurementPointer(IMeasurement** _Arg)
    {
        return _Arg;
    }


    /// <summary>
    /// Placement-new overload: size and tag are ignored, and _Where is returned as is, with no
    /// initialisation of the memory. The tag's type only selects which overload runs, and the
    /// overloads for ch, cq and cv below behave the same.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, o.__clr_placement_new_t tag)
    {
        return _Where;
    }


    internal static unsafe all_t* ForwardAllTypePointer(all_t* pointer)
    {
        return pointer;
    }


    internal static void CopyDdwIntoDdr()
    {
        ddr = ddw;
    }


    /// <summary>
    /// Ignores first and returns second unchanged.
    /// </summary>
    internal static unsafe om* SecondOperandPointer(om* first, om* second)
    {
        return second;
    }


    internal static unsafe ph* ForwardPhPointer(ph* pointer)
    {
        return (ph*)pointer;
    }


    /// <summary>
    /// Ignores first and operand and returns second cast to pv*.
    /// </summary>
    internal static unsafe pv* SelectPvOperand(pu* first, pv* second, om operand)
    {
        return (pv*)second;
    }


    internal static unsafe om* ForwardOmPointer(om* pointer)
    {
        return pointer;
    }


    internal static unsafe qf* ForwardQfPointer(qf* pointer)
    {
        return (qf*)pointer;
    }


    /// <summary>
    /// arg0 and arg1 are not read; only pointer is returned.
    /// </summary>
    internal static unsafe pv* ForwardPvPointer(pv* pointer, ph* arg0, qf* arg1)
    {
        return (pv*)pointer;
    }


    internal static unsafe ph* CastPuToPh(pu* pointer)
    {
        return (ph*)pointer;
    }


    internal static unsafe void* PlacementNew(ulong size, void* _Where, ch.__clr_placement_new_t tag)
    {
        return _Where;
    }


    internal static unsafe void* PlacementNew(ulong size, void* _Where, cq.__clr_placement_new_t tag)
    {
        return _Where;
    }


    internal static unsafe void* PlacementNew(ulong size, void* _Where, cv.__clr_placement_new_t tag)
    {
        return _Where;
    }


    /// <summary>
    /// Single-precision cosine through the C runtime cosf, with the angle in radians.
    /// </summary>
    internal static float Cosine(float _Xx)
    {
        return cosf(_Xx);
    }


    /// <summary>
    /// Single-precision sine through sinf, with the angle in radians.
    /// </summary>
    internal static float Sine(float _Xx)
    {
        return sinf(_Xx);
    }


    internal static void CopyDfeIntoDez()
    {
        dez = dfe;
    }

    /// <summary>
    /// Checks a registration transform only when the info has both LJIndex and UJIndex above -1;
    /// otherwise it returns true, so missing indices never reject a result. The return value is
    /// marshalled as a one-byte boolean.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CheckRegistrationResult(AutoRegistrationInfo regInfo, int iSourceObj, int iMasterObj, Matrix4f t)
    {
        bool flag = regInfo.LJIndex > -1 && regInfo.UJIndex > -1;
        bool result;
        if (flag)
        {
            VestRegistrationResultCheck vestRegistrationResultCheck = new VestRegistrationResultCheck();
            // The check is flagged upside down when the moving object is the UJIndex object. For
            // example, LJIndex 0, UJIndex 1 and iSourceObj 1 give IsUpsideDown true, while
            // iSourceObj 0 gives false.
            byte isUpperObject = iSourceObj == regInfo.UJIndex ? (byte) 1 : (byte) 0;
            vestRegistrationResultCheck.IsUpsideDown = isUpperObject != 0;
            // Both boxes come from the info's indexer. HasSucceeded takes the source box first,
            // then the master box, then t, so the argument order below matters.
            BoundingBox boundingBox = regInfo[iMasterObj];
            BoundingBox boundingBox2 = regInfo[iSourceObj];
            result = vestRegistrationResultCheck.HasSucceeded(boundingBox2, boundingBox, t);
        }
		else
		{
			result = true;
		}
        return result;
    }


    /// <summary>
    /// Looks up the resource-table entry for the master object by its registration name.
    /// </summary>
    internal static PagodaResourceTable.ObjectInfo GetMasterObjectInfo(AutoRegistrationInfo regInfo)
    {
        byte hasMaster = regInfo.MasterIndex > -1 ? (byte) 1 : (byte) 0;
        // Debug.Assert runs only in debug builds; release builds pass MasterIndex straight on even
        // when it is -1.
        Debug.Assert(hasMaster != 0);
        return PagodaResourceTable.Instance().NeedObjectInfo(regInfo.get_RegObjectName(regInfo.MasterIndex));
    }


    /// <summary>
    /// Treats the context pointer as a registration handle slot, so it gets the same eight-byte
    /// GCHandle layout as AllocateRegistrationHandle, and returns it for chaining.
    /// </summary>
    internal static unsafe ProgressCallbackContext* AllocateProgressHandle(ProgressCallbackContext* pointer)
    {
        AllocateRegistrationHandle((rm*)(void*)pointer);
        return pointer;
    }


    /// <summary>
    /// Frees the handle made by AllocateProgressHandle and zeroes its slot; call it once per
    /// allocation.
    /// </summary>
    internal static unsafe void FreeProgressHandle(ProgressCallbackContext* pointer)
    {
        FreeRegistrationHandle((rm*)(void*)pointer);
    }

    /// <summary>
    /// Returns true only when every registration object's UploadStatus is UploadComplete. With zero
    /// objects the loop does not run and the result is true. The whole scan reads the resource
    /// table while holding its lock.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AllObjectsPresentInPagoda(AutoRegistrationInfo regInfo)
    {
        bool flag = true;
        string text = "MultiViewRegistration::AllObjectsPresentInPagoda";
        // The lock is taken outside the try, so the finally only exits a lock that was actually
        // entered. The label text travels with the Enter call.
        MTMonitor.Enter(PagodaResourceTable.LockObject(), text);
        bool result;
        try
        {
            int num = 0;
            // The loop stops at the first object that is not fully uploaded, so only that one
            // object is logged, not every missing one.
            while (num < regInfo.NumberOfRegObjects && flag)
            {
                PagodaResourceTable.ObjectInfo objectInfo = PagodaResourceTable.Instance().NeedObjectInfo(regInfo.get_RegObjectName(num));
                bool isUploaded = objectInfo.UploadStatus == PagodaResourceTable.ObjectInfo.Status.UploadComplete;
                flag = isUploaded;
                bool flag2 = !flag;
                if (flag2)
                {
                    ManagedGlobals.logger.Debug("Object not present in Pagoda DLL: " + regInfo.get_RegObjectName(num));
                    ManagedGlobals.logger.Debug("- UploadStatus: " + objectInfo.UploadStatus.ToString());
                }
                num++;
            }
        }
        finally
        {
            // Exiting in finally releases the lock even when NeedObjectInfo or the logger throws.
            Monitor.Exit(PagodaResourceTable.LockObject());
        }
        result = flag;
        return result;
    }


    internal static unsafe ri* CastRhToRi(rh* pointer)
    {
        return (ri*)pointer;
    }


    internal static unsafe rh* ReleaseRh(rh* pointer)
    {
        // Hands the pointer to lyq as ri* and then returns the original pointer.
        lyq((ri*)pointer);
        return pointer;
    }

    /// <summary>
    /// Reads the GCHandle stored as a 64-bit value in the first eight bytes at pointer and returns
    /// its target as AutoRegistrationInfo. The slot must hold a live handle from
    /// AllocateRegistrationHandle. A null target, as right after allocation, returns null, and a
    /// target of another type makes the cast throw InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe AutoRegistrationInfo GetRegistrationInfoFromHandle(rm* pointer)
    {
        IntPtr intPtr = new IntPtr(*(long*)pointer);
        GCHandle gchandle = (GCHandle)intPtr;
        return (AutoRegistrationInfo)gchandle.Target;
    }

	/// <summary>
	/// Replaces the target of the handle already in the slot; the slot value itself is unchanged,
	/// so every reader of that slot sees t from then on.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
    internal static unsafe rm* SetRegistrationInfoInHandle(rm* pointer, AutoRegistrationInfo t)
    {
        IntPtr intPtr = new IntPtr(*(long*)pointer);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Target = t;
        return pointer;
    }

	/// <summary>
	/// Frees the handle, then stores zero in the slot so the freed handle value is no longer held
	/// there. It must follow AllocateRegistrationHandle and run once per handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
    internal static unsafe void FreeRegistrationHandle(rm* pointer)
    {
        IntPtr intPtr = new IntPtr(*(long*)pointer);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Free();
        *(long*)pointer = 0L;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its 64-bit value in the slot, which must
    /// be at least eight bytes. The target is filled later by SetRegistrationInfoInHandle and stays
    /// reachable until FreeRegistrationHandle.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe rm* AllocateRegistrationHandle(rm* pointer)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)pointer = intPtr.ToInt64();
        return pointer;
    }


    internal static void ReservedNoOpOne()
    {
    }


    internal static unsafe ri* ForwardRiPointer(ri* pointer)
    {
        return (ri*)pointer;
    }


    internal static void ReservedNoOpTwo()
    {
    }


    internal static unsafe ro* ForwardRoPointer(ro* pointer)
    {
        return pointer;
    }


    internal static unsafe float* CastRpToFloat(rp* pointer)
    {
        return (float*)pointer;
    }


    internal static unsafe rg* CastRqToRg(rq* pointer)
    {
        return (rg*)pointer;
    }


    internal static unsafe rr* ForwardRrPointer(rr* pointer)
    {
        return (rr*)pointer;
    }


    internal static unsafe rs* ForwardRsPointer(rs* pointer)
    {
        return (rs*)pointer;
    }


    internal static unsafe void ReservedNoOpThree(rt* pointer)
    {
    }


    internal static unsafe ru* ForwardRuPointer(ru* pointer)
    {
        return (ru*)pointer;
    }


    internal static unsafe void ReservedNoOpFour(rv* pointer)
    {
    }


    /// <summary>
    /// Reads a float pointer from the first field and returns the address of element (row, col),
    /// with columns of four floats: offset = col * 4 + row. For example, row 1, col 2 is 9 floats
    /// past the base, and no bounds check is made.
    /// </summary>
    internal static unsafe float* ComputeElementAddress(rv* pointer, long row, long col)
    {
        return *(float**)pointer + (col * 4L + row);
    }


    internal static unsafe void ReservedNoOpFive(rw* pointer)
    {
    }


    internal static unsafe rx* ForwardRxPointer(rx* pointer)
    {
        return (rx*)pointer;
    }


    internal static void ReservedNoOpSix()
    {
    }


    internal static unsafe ry* ForwardRyPointer(ry* pointer)
    {
        return (ry*)pointer;
    }


    internal static unsafe ri* CastRzToRi(rz* pointer)
    {
        return (ri*)pointer;
    }


    internal static unsafe rp* ForwardRpPointer(rp* pointer)
    {
        return (rp*)pointer;
    }


    internal static unsafe rk* ForwardRkPointer(rk* pointer)
    {
        return (rk*)pointer;
    }


    internal static unsafe sa* ForwardSaPointer(sa* pointer)
    {
        return (sa*)pointer;
    }


    /// <summary>
    /// Constant stride of 4; the pointer is not read.
    /// </summary>
    internal static unsafe long GetSbStride(sb* pointer)
    {
        return 4L;
    }


    internal static unsafe sc* ForwardScPointer(sc* pointer)
    {
        return (sc*)pointer;
    }


    internal static unsafe sd* ForwardSdPointer(sd* pointer)
    {
        return (sd*)pointer;
    }


    internal static unsafe so* ForwardSoPointer(so* pointer)
    {
        return (so*)pointer;
    }


    /// <summary>
    /// Stores ptr as the data pointer in the first eight bytes; outerStride is not stored anywhere.
    /// </summary>
    internal static unsafe sb* BindSbToData(sb* pointer, float* ptr, long outerStride)
    {
        *(float**)pointer = ptr;
        return pointer;
    }


    internal static unsafe rw* ForwardRwPointer(rw* pointer)
    {
        return (rw*)pointer;
    }


    internal static unsafe float* CastRyToFloat(ry* pointer)
    {
        return (float*)pointer;
    }


    internal static unsafe sp* ForwardSpPointer(sp* pointer)
    {
        return (sp*)pointer;
    }


    /// <summary>
    /// Delegates to GetSdInnerStride, which returns 4 whatever the input.
    /// </summary>
    internal static unsafe long GetSdStrideFromSq(sq* pointer)
    {
        return GetSdInnerStride((sd*)pointer);
    }


    internal static unsafe long GetSdStrideFromRi(ri* pointer)
    {
        return GetSdInnerStride((sd*)pointer);
    }


    internal static unsafe float* CastScToFloat(sc* pointer)
    {
        return (float*)pointer;
    }


    internal static unsafe ri* CastRzToRiUnchecked(rz* pointer)
    {
        return (ri*)pointer;
    }


    internal static unsafe long GetSdInnerStride(sd* pointer)
    {
        return 4L;
    }


    /// <summary>
    /// Constant 16; the pointer is not read.
    /// </summary>
    internal static unsafe long GetRzSize16(rz* pointer)
    {
        return 16L;
    }


    internal static unsafe long GetRzStride(rz* pointer)
    {
        return 4L;
    }


    internal static unsafe long GetRzOuterStride(rz* pointer)
    {
        return 4L;
    }


    internal static unsafe long GetRyStride(ry* pointer)
    {
        return 4L;
    }


    internal static unsafe long GetRyOuterStride(ry* pointer)
    {
        return 4L;
    }


    internal static long GetDefaultStride()
    {
        return 4L;
    }


    internal static long GetDefaultOuterStride()
    {
        return 4L;
    }


    /// <summary>
    /// Returns the pointer whose value is smaller: _Left when *_Right &gt;= *_Left, otherwise
    /// _Right, so ties give _Left. For example, *_Left 5 and *_Right 3 return _Right.
    /// </summary>
    internal static unsafe long* MaxPointerByValue(long* _Left, long* _Right)
    {
        long* result;
        if (*_Right >= *_Left)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }


    internal static void ReservedNoOpSeven()
    {
    }


    internal static unsafe void ReservedNoOpEight(long* value)
    {
    }


    internal static void ReservedNoOpNine()
    {
    }


    internal static unsafe te* ForwardTePointer(te* pointer)
    {
        return (te*)pointer;
    }


    internal static unsafe st* ForwardStPointer(st* pointer)
    {
        return (st*)pointer;
    }


    internal static unsafe tf* ForwardTfPointer(tf* pointer)
    {
        return (tf*)pointer;
    }


    internal static unsafe float* CastScToFloatAlt(sc* pointer)
    {
        return (float*)pointer;
    }


    /// <summary>
    /// Calls mce with source as su* and target, then returns target. AssignTkFromTl makes the same
    /// call but takes its parameters in the opposite order.
    /// </summary>
    internal static unsafe tk* InitializeTkFromTl(tk* target, tl* source)
    {
        mce((su*)source, target);
        return target;
    }


    internal static unsafe td* InitializeTdFromTn(tg* target, tn* other)
    {
        // Passes other and target cast to td* to mck; the cast pointer is also the result.
        mck(other, (td*)target);
        return (td*)target;
    }


    /// <summary>
    /// Returns the smaller of *x and *y by value, with x's value on a tie; 4 and 7 give 4.
    /// </summary>
    internal static unsafe long MinLongByValue(long* x, long* y)
    {
        long* result;
        if (*y >= *x)
        {
            result = x;
        }
        else
        {
            result = y;
        }
        return *result;
    }


    internal static unsafe tq* CastTuToTq(tu* pointer)
    {
        return (tq*)pointer;
    }


    internal static unsafe to* CastTvToTo(tv* pointer)
    {
        return (to*)pointer;
    }


    internal static unsafe tk* CastTnToTk(tn* pointer)
    {
        return (tk*)pointer;
    }


    internal static unsafe th* CastTwToTh(tw* pointer)
    {
        return (th*)pointer;
    }


    internal static unsafe td* CastUaToTd(ua* pointer)
    {
        return (td*)pointer;
    }


    internal static unsafe td* CastUaToTdAlt(ua* pointer)
    {
        return (td*)pointer;
    }


    internal static unsafe tc* CastUbToTc(ub* pointer)
    {
        return (tc*)pointer;
    }


    internal static unsafe rl* CastUcToRl(uc* pointer)
    {
        return (rl*)pointer;
    }


    /// <summary>
    /// Same mce call as InitializeTkFromTl, but source comes first in the parameter list.
    /// </summary>
    internal static unsafe tk* AssignTkFromTl(tl* source, tk* target)
    {
        mce((su*)source, target);
        return target;
    }


    internal static unsafe sr* BindSrToXprIndex(sr* pointer, ud* xpr, long i)
    {
        // Passes pointer as uz*, with xpr and i, to mbj, then returns pointer.
        mbj((uz*)pointer, xpr, i);
        return pointer;
    }


    internal static unsafe ss* CastUeToSs(ue* pointer)
    {
        return (ss*)pointer;
    }


    internal static unsafe uf* ForwardUfPointer(uf* pointer)
    {
        return (uf*)pointer;
    }


    internal static unsafe ug* ForwardUgPointer(ug* pointer)
    {
        return (ug*)pointer;
    }


    internal static unsafe tr* ForwardTrPointer(tr* pointer)
    {
        return (tr*)pointer;
    }


    internal static unsafe uh* ForwardUhPointer(uh* pointer)
    {
        return (uh*)pointer;
    }


    internal static unsafe uj* ForwardUjPointer(uj* pointer)
    {
        return (uj*)pointer;
    }


    internal static unsafe tp* ForwardTpPointer(tp* pointer)
    {
        return (tp*)pointer;
    }


    internal static unsafe uk* ForwardUkPointer(uk* pointer)
    {
        return (uk*)pointer;
    }


    internal static unsafe ul* ForwardUlPointer(ul* pointer)
    {
        return (ul*)pointer;
    }


    internal static unsafe tj* ForwardTjPointer(tj* pointer)
    {
        return (tj*)pointer;
    }


    /// <summary>
    /// Returns pointer without reading other, so nothing is copied.
    /// </summary>
    [SpecialName]
    internal static unsafe no_assignment_operator* CopyAssignNoAssignment(no_assignment_operator* pointer, no_assignment_operator* other)
    {
        return (no_assignment_operator*)pointer;
    }


    /// <summary>
    /// Copies the first eight bytes of other into pointer and returns pointer.
    /// </summary>
    [SpecialName]
    internal static unsafe up* CopyAssignUp(up* pointer, up* other)
    {
        up* ptr = (up*)pointer;
        *(long*)ptr = *(long*)other;
        return ptr;
    }


    /// <summary>
    /// Nothing is copied from other; pointer is returned as is.
    /// </summary>
    [SpecialName]
    internal static unsafe tg* CopyAssignTg(tg* pointer, tg* other)
    {
        return (tg*)pointer;
    }


    [SpecialName]
    internal static unsafe uq* CopyAssignUq(uq* pointer, uq* other)
    {
        return (uq*)pointer;
    }


    internal static unsafe us* ForwardUsPointer(us* pointer)
    {
        return (us*)pointer;
    }


    internal static unsafe ut* ForwardUtPointer(ut* pointer)
    {
        return (ut*)pointer;
    }


    internal static unsafe uu* ForwardUuPointer(uu* pointer)
    {
        return (uu*)pointer;
    }


    internal static unsafe su* CastTlToSu(tl* pointer)
    {
        return (su*)pointer;
    }


    internal static unsafe uw* BindUwToXprIndex(uw* pointer, ud* xpr, long i)
    {
        // Same mbj call as BindSrToXprIndex, but for uw.
        mbj((uz*)pointer, xpr, i);
        return pointer;
    }


    internal static unsafe sv* ForwardSvPointer(sv* pointer)
    {
        return (sv*)pointer;
    }


    /// <summary>
    /// Stores dataPtr in the first eight bytes and returns pointer. BindUoToData, BindVbToData,
    /// BindVhToData, BindUpToData and BindViToData follow the same pattern.
    /// </summary>
    internal static unsafe va* BindVaToData(va* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    internal static unsafe uo* BindUoToData(uo* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    internal static unsafe vb* BindVbToData(vb* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    /// <summary>
    /// v is ignored, and pointer is returned as vd*.
    /// </summary>
    internal static unsafe vd* ForwardVdWithValue(vd* pointer, long v)
    {
        return (vd*)pointer;
    }


    /// <summary>
    /// Writes value into the first eight bytes and returns pointer.
    /// </summary>
    internal static unsafe ve* SetVeValue(ve* pointer, long value)
    {
        *(long*)pointer = value;
        return pointer;
    }


    internal static unsafe vf* ForwardVfWithValue(vf* pointer, long v)
    {
        return (vf*)pointer;
    }


    /// <summary>
    /// Constant 3; the pointer is not read.
    /// </summary>
    internal static unsafe long GetUdDimensionThree(ud* pointer)
    {
        return 3L;
    }


    internal static unsafe long GetUdDimensionThreeAlt(ud* pointer)
    {
        return 3L;
    }


    internal static unsafe vg* ForwardVgPointer(vg* pointer)
    {
        return (vg*)pointer;
    }


    internal static unsafe long GetRiUnitStride(ri* pointer)
    {
        return 1L;
    }


    internal static unsafe float* CastRyToFloatAlt(ry* pointer)
    {
        return (float*)pointer;
    }


    internal static unsafe vh* BindVhToData(vh* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    internal static unsafe up* BindUpToData(up* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    internal static unsafe vi* BindViToData(vi* pointer, float* dataPtr)
    {
        *(float**)pointer = dataPtr;
        return pointer;
    }


    internal static long GetDefaultDimensionThree()
    {
        return 3L;
    }


    internal static unsafe vj* ForwardVjPointer(vj* pointer)
    {
        return (vj*)pointer;
    }


    internal static unsafe tg* ForwardTgPointer(tg* pointer)
    {
        return (tg*)pointer;
    }


    internal static unsafe ti* ForwardTiPointer(ti* pointer)
    {
        return (ti*)pointer;
    }


    internal static unsafe tt* ForwardTtPointer(tt* pointer)
    {
        return (tt*)pointer;
    }


    internal static unsafe uq* ForwardUqPointer(uq* pointer)
    {
        return (uq*)pointer;
    }


    internal static unsafe vk* ForwardVkPointer(vk* pointer)
    {
        return (vk*)pointer;
    }


    internal static unsafe ud* ForwardUdPointer(ud* pointer)
    {
        return (ud*)pointer;
    }


    /// <summary>
    /// Empty body; neither pointer nor other is read.
    /// </summary>
    internal static unsafe void ReservedNoOpTen(vh* pointer, void* other)
    {
    }


    internal static unsafe void ReservedNoOpEleven(up* pointer, void* other)
    {
    }


    internal static unsafe void ReservedNoOpTwelve(vi* pointer, void* other)
    {
    }


    /// <summary>
    /// Constants 3 and 1 here and in the next method; the pointer is not read.
    /// </summary>
    internal static unsafe long GetVpDimensionThree(vp* pointer)
    {
        return 3L;
    }


    internal static unsafe long GetVpDimensionOne(vp* pointer)
    {
        return 1L;
    }


    internal static unsafe ts* CastVpToTs(vp* pointer)
    {
        return (ts*)pointer;
    }


    internal static unsafe tk* ForwardTkPointer(tk* pointer)
    {
        return (tk*)pointer;
    }


    internal static unsafe vt* CastVuToVt(vu* pointer)
    {
        return (vt*)pointer;
    }


    internal static unsafe long GetVhDimensionThree(vh* pointer)
    {
        return 3L;
    }


    internal static unsafe long GetVhDimensionOne(vh* pointer)
    {
        return 1L;
    }


    internal static unsafe ts* CastVpToTsAlt(vp* pointer)
    {
        return (ts*)pointer;
    }


    internal static void ReservedNoOpThirteen()
    {
    }


    internal static unsafe vq* ForwardVqPointer(vq* pointer)
    {
        return (vq*)pointer;
    }


    internal static unsafe float* CastVvToFloat(vv* pointer)
    {
        return (float*)pointer;
    }


    internal static long GetDefaultRowsThree()
    {
        return 3L;
    }


    internal static long GetDefaultColsThree()
    {
        return 3L;
    }


    internal static unsafe vw* ForwardVwPointer(vw* pointer)
    {
        return (vw*)pointer;
    }


    internal static unsafe vl* ForwardVlPointer(vl* pointer)
    {
        return (vl*)pointer;
    }


    internal static unsafe wa* ForwardWaPointer(wa* pointer)
    {
        return (wa*)pointer;
    }


    internal static unsafe vv* ForwardVvPointer(vv* pointer)
    {
        return (vv*)pointer;
    }


    internal static unsafe wb* ForwardWbPointer(wb* pointer)
    {
        return (wb*)pointer;
    }


    internal static long GetDefaultUnitOne()
    {
        return 1L;
    }


    internal static unsafe void ReservedNoOpFourteen(wc* pointer)
    {
    }


    internal static unsafe void ReservedNoOpFifteen(wd* pointer)
    {
    }


    /// <summary>
    /// Adds index floats to the base read from the first eight bytes; index 2 gives an address 8
    /// bytes past the base. No bounds check is made.
    /// </summary>
    internal static unsafe float* GetWdElementAddress(wd* pointer, long index)
    {
        return *(float**)pointer + index;
    }


    internal static unsafe float* GetWdElementAddressAlt(wd* pointer, long index)
    {
        return *(float**)pointer + index;
    }


    internal static unsafe void ReservedNoOpSixteen(we* pointer)
    {
    }


    internal static unsafe wf* ForwardWfPointer(wf* pointer)
    {
        return (wf*)pointer;
    }


    internal static unsafe rg* CastRqToRgAlt(rq* pointer)
    {
        return (rg*)pointer;
    }


    /// <summary>
    /// Stores ptr in the first eight bytes; outerStride is dropped.
    /// </summary>
    internal static unsafe wg* BindWgToData(wg* pointer, float* ptr, long outerStride)
    {
        *(float**)pointer = ptr;
        return pointer;
    }


    internal static unsafe we* ForwardWePointer(we* pointer)
    {
        return (we*)pointer;
    }


    internal static unsafe float* CastRoToFloat(ro* pointer)
    {
        return (float*)pointer;
    }


    /// <summary>
    /// Follows GetWhDimension to GetRkDimension to GetRqRowsThree, so the result is always 3.
    /// </summary>
    internal static unsafe long GetWhDimension(wh* pointer)
    {
        return GetRkDimension((rk*)pointer);
    }


    internal static unsafe long GetRgDimension(rg* pointer)
    {
        return GetRkDimension((rk*)pointer);
    }


    internal static unsafe float* CastRpToFloatAlt(rp* pointer)
    {
        return (float*)pointer;
    }


    internal static unsafe long GetRkDimension(rk* pointer)
    {
        return GetRqRowsThree((rq*)pointer);
    }


    internal static unsafe long GetRqRowsThree(rq* pointer)
    {
        return 3L;
    }


    internal static unsafe long GetRqColsOne(rq* pointer)
    {
        return 1L;
    }


    internal static unsafe long GetRqInnerThree(rq* pointer)
    {
        return 3L;
    }


    internal static unsafe long GetRoUnitOne(ro* pointer)
    {
        return 1L;
    }


    internal static unsafe long GetRoThree(ro* pointer)
    {
        return 3L;
    }


    internal static long GetDefaultStrideOne()
    {
        return 1L;
    }


    internal static long GetDefaultStrideThree()
    {
        return 3L;
    }


    /// <summary>
    /// Stores the address of source in target's first eight bytes and returns target.
    /// </summary>
    internal static unsafe wj* BindWjToVl(vl* source, wj* target)
    {
        *(vl**)target = source;
        return target;
    }


    /// <summary>
    /// Returns pointer unchanged; rows, cols and func are not used, so no resize takes place.
    /// </summary>
    internal static unsafe ud* ResizeUdWithFunctor(ud* pointer, long rows, long cols, wr* func)
    {
        return (ud*)pointer;
    }


    internal static unsafe tk* ForwardTkArgument(tk* _Arg)
    {
        return _Arg;
    }


    internal static unsafe vv* ForwardVvArgument(vv* _Arg)
    {
        return _Arg;
    }


    internal static void ReservedNoOpSeventeen()
    {
    }


    internal static unsafe wt* CastWwToWt(ww* pointer)
    {
        return (wt*)pointer;
    }


    internal static unsafe wk* CastWxToWk(wx* pointer)
    {
        return (wk*)pointer;
    }


    internal static unsafe wn* CastWzToWn(wz* pointer)
    {
        return (wn*)pointer;
    }


    internal static unsafe long GetVoUnitOne(vo* pointer)
    {
        return 1L;
    }


    internal static unsafe long GetVoThree(vo* pointer)
    {
        return 3L;
    }


    internal static unsafe vo* CastXbToVo(xb* pointer)
    {
        return (vo*)pointer;
    }


    /// <summary>
    /// Stores matrix in pointer's first eight bytes; a_index is ignored.
    /// </summary>
    internal static unsafe wj* BindWjToMatrix(wj* pointer, tk* matrix, long a_index)
    {
        *(tk**)pointer = matrix;
        return pointer;
    }


    internal static unsafe wj* CastXdToWj(xd* pointer)
    {
        return (wj*)pointer;
    }


    internal static unsafe wl* CastWmToWl(wm* pointer)
    {
        return (wl*)pointer;
    }


    /// <summary>
    /// Copies one float from other into the first four bytes and returns pointer.
    /// </summary>
    internal static unsafe xa* CopyFloatIntoXa(xa* pointer, float* other)
    {
        xa* ptr = (xa*)pointer;
        *(float*)ptr = *other;
        return ptr;
    }


    internal static unsafe tk* CastTnToTkAlt(tn* pointer)
    {
        return (tk*)pointer;
    }


    internal static unsafe ud* ResizeUdWithFunctorAlt(ud* pointer, long rows, long cols, wr* func)
    {
        return (ud*)pointer;
    }


    internal static unsafe sr* CastXfToSr(xf* pointer)
    {
        return (sr*)pointer;
    }


    internal static unsafe xg* ForwardXgPointer(xg* pointer)
    {
        return (xg*)pointer;
    }


    internal static unsafe xh* ForwardXhPointer(xh* pointer)
    {
        return (xh*)pointer;
    }


    internal static unsafe xi* ForwardXiPointer(xi* pointer)
    {
        return (xi*)pointer;
    }


    internal static unsafe xj* ForwardXjPointer(xj* pointer)
    {
        return (xj*)pointer;
    }


    internal static unsafe xk* ForwardXkPointer(xk* pointer)
    {
        return (xk*)pointer;
    }


    internal static unsafe xl* ForwardXlPointer(xl* pointer)
    {
        return (xl*)pointer;
    }


    internal static unsafe xm* ForwardXmPointer(xm* pointer)
    {
        return (xm*)pointer;
    }


    internal static unsafe vn* ForwardVnPointer(vn* pointer)
    {
        return (vn*)pointer;
    }


    internal static unsafe wo* ForwardWoPointer(wo* pointer)
    {
        return (wo*)pointer;
    }


    internal static unsafe xn* ForwardXnPointer(xn* pointer)
    {
        return (xn*)pointer;
    }


    internal static unsafe xo* ForwardXoPointer(xo* pointer)
    {
        return (xo*)pointer;
    }


    internal static unsafe xp* ForwardXpPointer(xp* pointer)
    {
        return (xp*)pointer;
    }


    internal static unsafe xq* ForwardXqPointer(xq* pointer)
    {
        return (xq*)pointer;
    }


    /// <summary>
    /// Returns pointer without copying from other; CopyAssignXl, CopyAssignXp, CopyAssignWa,
    /// CopyAssignXr and CopyAssignXs do the same.
    /// </summary>
    [SpecialName]
    internal static unsafe vw* CopyAssignVw(vw* pointer, vw* other)
    {
        return (vw*)pointer;
    }


    [SpecialName]
    internal static unsafe xl* CopyAssignXl(xl* pointer, xl* other)
    {
        return (xl*)pointer;
    }


    [SpecialName]
    internal static unsafe xp* CopyAssignXp(xp* pointer, xp* other)
    {
        return (xp*)pointer;
    }


    [SpecialName]
    internal static unsafe wa* CopyAssignWa(wa* pointer, wa* other)
    {
        return (wa*)pointer;
    }


    [SpecialName]
    internal static unsafe xr* CopyAssignXr(xr* pointer, xr* other)
    {
        return (xr*)pointer;
    }


    [SpecialName]
    internal static unsafe xs* CopyAssignXs(xs* pointer, xs* other)
    {
        return (xs*)pointer;
    }


    internal static unsafe wu* ForwardWuPointer(wu* pointer)
    {
        return (wu*)pointer;
    }


    internal static unsafe wp* ForwardWpPointer(wp* pointer)
    {
        return (wp*)pointer;
    }


    internal static unsafe xr* ForwardXrPointer(xr* pointer)
    {
        return (xr*)pointer;
    }


    internal static unsafe long GetVtUnitOne(vt* pointer)
    {
        return 1L;
    }


    internal static unsafe long GetVtThree(vt* pointer)
    {
        return 3L;
    }


    internal static unsafe xt* ForwardXtPointer(xt* pointer)
    {
        return (xt*)pointer;
    }


    /// <summary>
    /// v is ignored; only the cast pointer is returned.
    /// </summary>
    internal static unsafe xu* ForwardXuWithValue(xu* pointer, long v)
    {
        return (xu*)pointer;
    }


    internal static unsafe xv* ForwardXvPointer(xv* pointer)
    {
        return (xv*)pointer;
    }


    internal static unsafe xw* ForwardXwPointer(xw* pointer)
    {
        return (xw*)pointer;
    }


    /// <summary>
    /// Copies one float from other into pointer, unlike the copy-assign methods above that copy
    /// nothing.
    /// </summary>
    [SpecialName]
    internal static unsafe xa* CopyAssignXa(xa* pointer, xa* other)
    {
        xa* ptr = (xa*)pointer;
        *(float*)ptr = *(float*)other;
        return ptr;
    }


    internal static unsafe xs* ForwardXsPointer(xs* pointer)
    {
        return (xs*)pointer;
    }


    internal static unsafe xx* ForwardXxPointer(xx* pointer)
    {
        return (xx*)pointer;
    }


    /// <summary>
    /// Empty body; the pointer is not read.
    /// </summary>
    internal static unsafe void ReservedNoOpEighteen(xz* pointer)
    {
    }


    internal static unsafe void ReservedNoOpNineteen(ya* pointer)
    {
    }


    internal static unsafe void ReservedNoOpTwenty(yb* pointer)
    {
    }


    internal static unsafe void ReservedNoOpTwentyOne(ye* pointer)
    {
    }


    internal static unsafe wi* CastYgToWi(yg* pointer)
    {
        return (wi*)pointer;
    }


    internal static unsafe tc* CastUbToTcAlt(ub* pointer)
    {
        return (tc*)pointer;
    }


    internal static unsafe yh* ForwardYhPointer(yh* pointer)
    {
        return (yh*)pointer;
    }


    internal static unsafe yi* ForwardYiPointer(yi* pointer)
    {
        return (yi*)pointer;
    }


    internal static unsafe ws* ForwardWsPointer(ws* pointer)
    {
        return (ws*)pointer;
    }


    /// <summary>
    /// v is ignored, and pointer is returned as yk*.
    /// </summary>
    internal static unsafe yk* ForwardYkWithValue(yk* pointer, long v)
    {
        return (yk*)pointer;
    }
}
