/*
 * Unsafe helpers over native blocks whose first field holds a pointer. Iterators are a single
 * stored address moved in steps of the element size, and containers expose their elements through
 * that first field. Many helpers only return their argument or give the same address another type.
 * Swap, move and exchange helpers rearrange that first pointer field between two slots. GC handles
 * live in a slot as a raw handle value: AllocGcHandle writes it, and FreeGcHandle frees it and
 * zeroes the slot. Capacity and allocation helpers check a request against fixed limits before
 * handing the work to separate routines.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;
using RENVORA;
using SO_Registration;
using StandardLibrary;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the handle value that AllocGcHandle stored in the slot's first 8 bytes, frees that
    /// GCHandle, then zeroes the slot. A second call on the zeroed slot turns IntPtr.Zero back into
    /// a GCHandle, which throws InvalidOperationException, so each AllocGcHandle pairs with exactly
    /// one FreeGcHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeGcHandle(GcRootSlot* a)
    {
        var h1 = new IntPtr(*(long*)a);
        var h0 = (GCHandle)h1;
        h0.Free();

        *(ulong*)a = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its raw IntPtr value into the
    /// slot's first 8 bytes. Returns the same slot pointer so calls can be chained. The handle
    /// table entry stays in use until FreeGcHandle releases it.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static GcRootSlot* AllocGcHandle(GcRootSlot* a)
    {
        var h0 = GCHandle.Alloc(null);
        var h1 = (IntPtr)h0;
        *(long*)a = (long)h1.ToPointer();
        return a;
    }

    /// <summary>
    /// Tests only the first pointer-sized field, so the slot itself must be a valid address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotNull(EmPointer* a) => *(void**)a != null;

    /// <summary>
    /// Reads the interface pointer held in the slot's first field and leaves the slot unchanged.
    /// </summary>
    internal static SO_Registration.IPointCloud* GetPointCloud(EmPointer* a) => *(SO_Registration.IPointCloud**)(a);

    /// <summary>
    /// Exchanges the pointers held by the two slots through a temporary, so neither value is lost.
    /// When a and r are the same slot, the slot ends unchanged. Returns a.
    /// </summary>
    internal static EmPointer* SwapPointers(EmPointer* a, EmPointer* r)
    {
        var t0 = *(SO_Registration.IPointCloud***)(a);
        *(SO_Registration.IPointCloud***)(a) = *(SO_Registration.IPointCloud***)(r);
        *(SO_Registration.IPointCloud***)(r) = t0;
        return a;
    }

    /// <summary>
    /// Moves the pointer from r into a and leaves r null, so only a holds it afterwards.
    /// </summary>
    internal static EmPointer* MovePointer(EmPointer* a, EmPointer* r)
    {
        *(SO_Registration.IPointCloud***)(a) = null;
        // r is read only after a has been cleared, so when a and r are the same slot the result is
        // null rather than the original pointer.
        var t0 = *(SO_Registration.IPointCloud***)(r);
        *(SO_Registration.IPointCloud***)(r) = null;
        *(SO_Registration.IPointCloud***)(a) = t0;
        return a;
    }

    /// <summary>
    /// Gives the block the PortBlock type and hands it to qri. DestroyBlock, DestroyBitBuffer and
    /// DestroyBsoContainer end in the same call.
    /// </summary>
    internal static void DestroyContainer(WideRangeBlock* a) => qri((PortBlock*)(a));

    /// <summary>
    /// Moves the stored address by _Off elements of 4 bytes each. For example, _Off = 3 adds 12
    /// bytes and _Off = -1 steps back 4. No bounds are checked.
    /// </summary>
    internal static IntIterator* AdvanceIterator(IntIterator* a, long _Off)
    {
        *(long*)(a) += _Off * 4;
        return a;
    }

    /// <summary>
    /// Compares stored addresses only, so two iterators that hold the same address compare equal
    /// whatever container they came from.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorsEqual(IteratorSlot* a, IteratorSlot* _Right) => *(int**)(a) == *(int**)(_Right);

    /// <summary>
    /// Subtracts int pointers, so the result counts elements, not bytes: addresses 0x1010 and
    /// 0x1000 give 4. The result is negative when a lies before _Right.
    /// </summary>
    internal static long IteratorDistance(IteratorSlot* a, IteratorSlot* _Right) => *(int**)(a) - *(int**)(_Right);

    /// <summary>
    /// Indexes from the data pointer in the block's first field, so _Pos 5 yields the base plus 20
    /// bytes. ElementAtUnchecked does the same arithmetic, and neither compares _Pos with an
    /// element count.
    /// </summary>
    internal static int* ElementAt(RegistryBlock* a, ulong _Pos) => *(int**)(a) + _Pos;

    internal static int* ElementAtUnchecked(RegistryBlock* a, ulong _Pos) => *(int**)(a) + _Pos;

    internal static int* GetDataPointer(RegistryBlock* a) => *(int**)(a);

    /// <summary>
    /// Copies the block's data pointer into b, which makes an iterator at the first element, and
    /// returns b.
    /// </summary>
    internal static IteratorSlot* MakeBeginIterator(RegistryBlock* a, IteratorSlot* b)
    {
        *(int***)(b) = *(int***)(a);
        return b;
    }

    internal static IntIterator* MakeIntBeginIterator(RegistryBlock* a, IntIterator* b)
    {
        *(int***)(b) = *(int***)(a);
        return b;
    }

    internal static int* GetFirstPointer(RegistryBlock* a) => *(int**)(a);

    internal static int* GetDataStart(RegistryBlock* a) => *(int**)(a);

    /// <summary>
    /// Hands the storing of the new data pointer to qvu.
    /// </summary>
    internal static void SetDataPointer(RegistryBlock* a, int* _Val) => qvu(a, _Val);

    internal static GrIterator* PassThrough(GrIterator* a) => a;

    /// <summary>
    /// Stores only the element pointer and ignores the container argument. The other Init helpers
    /// below do the same, so these iterators keep no link back to a container.
    /// </summary>
    internal static MxIterator* InitFromNodePointer(MxIterator* a, MxPointer* A_0, _Container_base0* A_1)
    {
        *(MxPointer**)(a) = A_0;
        return a;
    }

    internal static ByteIterator* InitFromBytePointer(ByteIterator* a, byte* A_0, _Container_base0* A_1)
    {
        *(byte**)(a) = A_0;
        return a;
    }

    internal static IntIterator* InitFromIntPointer(IntIterator* a, int* A_0, _Container_base0* A_1)
    {
        *(int**)(a) = A_0;
        return a;
    }

    /// <summary>
    /// Address equality for float iterators, the counterpart of IteratorsEqual for int iterators.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SameAddress(FloatIterator* a, FloatIterator* _Right) => *(float**)(a) == *(float**)(_Right);

    /// <summary>
    /// Builds a float iterator at the pointer stored first in the window block and returns b.
    /// </summary>
    internal static FloatIterator* CopyPointerTo(WindowBlock* a, FloatIterator* b)
    {
        *(float**)(b) = *(float**)(a);
        return b;
    }

    /// <summary>
    /// Returns the same address typed as an allocator, without reading or copying any data. The
    /// other ViewAs helpers in this class work the same way.
    /// </summary>
    internal static MatrixAllocator* ViewAsBuffer(IndexBlock* a) => (MatrixAllocator*)(a);

    internal static ByteViewIterator* InitFromBytePointerView(ByteViewIterator* a, byte* _Parg, _Container_base0* _Pvector)
    {
        *(byte**)(a) = _Parg;
        return a;
    }

    internal static MxViewIterator* InitFromNodeView(MxViewIterator* a, MxPointer* _Parg, _Container_base0* _Pvector)
    {
        *(MxPointer**)(a) = _Parg;
        return a;
    }

    internal static MxAllocator* ViewAsCollection(ValueSlotBlock* a) => (MxAllocator*)(a);

    internal static EmAllocator* ViewAsStringBuffer(NativePointCloudArray* a) => (EmAllocator*)(a);

    internal static EmAllocator* ViewAsStringBufferAlt(NativePointCloudArray* a) => (EmAllocator*)(a);

    /// <summary>
    /// Copies the array's first pointer-sized field into b, which gives an iterator at its first
    /// element.
    /// </summary>
    internal static PointerIterator* CopyStringIterator(NativePointCloudArray* a, PointerIterator* b)
    {
        *(IntPtr*)(b) = *(IntPtr*)(a);
        return b;
    }

    /// <summary>
    /// Ignores _Al and returns a unchanged.
    /// </summary>
    internal static EmAllocator* ReturnFirstArg(EmAllocator* a, EmAllocator* _Al) => a;

    internal static byte* GetByteBuffer(ArrayBlock* a) => *(byte**)(a);

    internal static ByteAllocator* ReturnNodeSelf(ByteAllocator* a) => a;

    internal static NodeList* ViewAsNodeA(BstAllocator* a) => (NodeList*)(a);

    internal static NodeList* ViewAsNodeB(BstAllocator* a) => (NodeList*)(a);

    internal static BtdAllocator* ViewAsNodeC(BstAllocator* a) => (BtdAllocator*)(a);

    /// <summary>
    /// Copies the allocator's first pointer-sized field into the node iterator and returns it.
    /// </summary>
    internal static NodeIterator* CopyNodeIterator(BstAllocator* a, NodeIterator* b)
    {
        *(IntPtr*)(b) = *(IntPtr*)(a);
        return b;
    }

    internal static uint* GetUintPointer(UintSource* a) => *(uint**)(a);

    internal static void DestroyBlock(BitBlock* a) => qri((PortBlock*)(a));

    internal static BitAllocator* ReturnAllocatorSelf(BitAllocator* a) => a;

    internal static void NoOpIteratorAssign(IteratorSlot* a, IteratorSlot* _Right)
    {
    }

    /// <summary>
    /// Uses the same 4-byte stride as AdvanceIterator, applied to an IteratorSlot.
    /// </summary>
    internal static IteratorSlot* AdvanceIntIterator(IteratorSlot* a, long _Off)
    {
        *(long*)(a) += _Off * 4;
        return a;
    }

    internal static IteratorSlot* InitIntIterator(IteratorSlot* a, int* _Parg, _Container_base0* _Pvector)
    {
        *(int**)(a) = _Parg;
        return a;
    }

    /// <summary>
    /// Copies the block's data pointer as a whole IntPtr, with the same effect as
    /// MakeBeginIterator.
    /// </summary>
    internal static IteratorSlot* MakeIterator(RegistryBlock* a, IteratorSlot* b)
    {
        *(IntPtr*)(b) = *(IntPtr*)(a);
        return b;
    }

    /// <summary>
    /// Returns a without reading A_0.
    /// </summary>
    internal static EmAllocator* AssignBufferRef(EmAllocator* a, EmAllocator* A_0) => a;

    /// <summary>
    /// Stores the node pointer and does not keep the list argument.
    /// </summary>
    internal static NodeIterator* InitNodeIterator(NodeIterator* a, NodePointer* A_0, NodeList* A_1)
    {
        *(NodePointer**)(a) = A_0;
        return a;
    }

    /// <summary>
    /// Passes the move to qqu through a RawIterator-typed view of the same address, then returns a.
    /// </summary>
    internal static FaIterator* AdvanceFaIterator(FaIterator* a, long _Off)
    {
        qqu((RawIterator*)(a), _Off);
        return a;
    }

    internal static void NoOpFloatAssign(FloatIterator* a, FloatIterator* _Right)
    {
    }

    internal static FloatIterator* InitFloatIterator(FloatIterator* a, float* _Parg, _Container_base0* _Pvector)
    {
        *(float**)(a) = _Parg;
        return a;
    }

    internal static BthAllocator* ViewAsThNode(ImageBlock* a) => (BthAllocator*)(a);

    internal static BtiAllocator* ViewAsTiNode(HashBlock* a) => (BtiAllocator*)(a);

    internal static BtjAllocator* ViewAsTjNode(KeyBlock* a) => (BtjAllocator*)(a);

    internal static MatrixAllocator* ViewAsBufferFromBtk(BtkAllocator* a) => (MatrixAllocator*)(a);

    internal static IntPtrAllocator* ViewAsSlBuffer(MaskBlock* a) => (IntPtrAllocator*)(a);

    internal static PointerIterator* InitPointerIterator(PointerIterator* a, EmPointer* _Parg, _Container_base0* _Pvector)
    {
        *(EmPointer**)(a) = _Parg;
        return a;
    }

    internal static MxAllocator* ViewAsBufferFromBtl(BtlAllocator* a) => (MxAllocator*)(a);

    internal static GpAllocator* ViewAsBsoBuffer(DigestBlock* a) => (GpAllocator*)(a);

    internal static EmAllocator* ViewAsBszBuffer(MatrixBufferBlock* a) => (EmAllocator*)(a);

    internal static EmAllocator* ViewAsBszBufferAlt(MatrixBufferBlock* a) => (EmAllocator*)(a);

    internal static BtnAllocator* ViewAsBtnBuffer(QueueBlock* a) => (BtnAllocator*)(a);

    internal static GqAllocator* ViewAsBtoBuffer(RouteBlock* a) => (GqAllocator*)(a);

    internal static ByteAllocator* ViewAsBtbBuffer(ArrayBlock* a) => (ByteAllocator*)(a);

    /// <summary>
    /// Keeps only _Pnode; _Plist is not stored.
    /// </summary>
    internal static NodeRef* InitNodeList(NodeRef* a, NodePointer* _Pnode, NodeList* _Plist)
    {
        *(NodePointer**)(a) = _Pnode;
        return a;
    }

    internal static BtdAllocator* ViewAsBtdNode(BtpAllocator* a) => (BtdAllocator*)(a);

    /// <summary>
    /// Treats the allocator as a BtdAllocator, gets a pointer from qwy and writes it into the
    /// allocator's first field, overwriting the previous value.
    /// </summary>
    internal static void ResetNodeHead(BstAllocator* a) => *(void**)(a) = qwy((BtdAllocator*)(a));

    internal static uint* GetUintData(PortBlock* a) => *(uint**)(a);

    internal static void DestroyBitBuffer(PortBlock* a) => qri(a);

    internal static void NoOpIteratorAdvance(IteratorSlot* a, long _Off)
    {
    }

    internal static void NoOpEuAssign(RawIterator* a, RawIterator* _Right)
    {
    }

    internal static BthAllocator* ViewAsThQ(BtqAllocator* a) => (BthAllocator*)(a);

    internal static BtiAllocator* ViewAsTiR(BtrAllocator* a) => (BtiAllocator*)(a);

    internal static BtjAllocator* ViewAsTjS(BtsAllocator* a) => (BtjAllocator*)(a);

    internal static IntPtrAllocator* ViewAsSlT(IntPtrBlock* a) => (IntPtrAllocator*)(a);

    internal static GpAllocator* ViewAsBsoU(MatrixPtrBlock* a) => (GpAllocator*)(a);

    internal static BtnAllocator* ViewAsBtnV(BtvAllocator* a) => (BtnAllocator*)(a);

    internal static GqAllocator* ViewAsBtoW(BtwAllocator* a) => (GqAllocator*)(a);

    internal static ByteAllocator* ViewAsBtbX(ByteBlock* a) => (ByteAllocator*)(a);

    /// <summary>
    /// Multiplies the limit from GetBitMaxSize by 32 and clamps to long.MaxValue when the product
    /// would not fit. 288230376151711743 is 2^58 − 1, and times 32 it gives 2^63 − 32, the largest
    /// value still in range. GetBitMaxSize returns 2^62 − 1, which is above that threshold, so the
    /// result is always 9223372036854775807.
    /// </summary>
    internal static ulong GetMaxByteSize(WideRangeBlock* a)
    {
        var s0 = GetBitMaxSize((PortBlock*)(a));
        return (s0 > 288230376151711743) ? 9223372036854775807 : (s0 * 32);
    }

    internal static UintAllocator* ViewAsIqBits(PortBlock* a) => (UintAllocator*)(a);

    /// <summary>
    /// Indexes 32-bit words from the block's first field: _Pos 2 gives the base plus 8 bytes.
    /// </summary>
    internal static uint* GetBitWordAt(PortBlock* a, ulong _Pos) => *(uint**)(a) + _Pos;

    internal static BitIterator* CopyBitIterator(PortBlock* a, BitIterator* b)
    {
        *(uint***)(b) = *(uint***)(a);
        return b;
    }

    /// <summary>
    /// Passes the new size and the fill value pointer to qxf.
    /// </summary>
    internal static void ResizeBitBuffer(PortBlock* a, ulong _Newsize, uint* _Val) => qxf(a, _Newsize, _Val);

    /// <summary>
    /// Rounds up to whole 32-bit words by adding 31 before shifting right by 5: 0 gives 0, 32 gives
    /// 63 &gt;&gt; 5 = 1, and 33 gives 64 &gt;&gt; 5 = 2.
    /// </summary>
    internal static ulong BitCountToWordCount(ulong _Count) => (_Count + 31) >> 5;

    internal static BitIterator* InitBitIterator(BitIterator* a, uint* A_0, _Container_base0* A_1)
    {
        *(uint**)(a) = A_0;
        return a;
    }

    /// <summary>
    /// Steps by whole 4-byte words, so one step covers 32 bits rather than a single bit.
    /// </summary>
    internal static BitIterator* AdvanceBitIterator(BitIterator* a, long _Off)
    {
        *(long*)(a) += _Off * 4;
        return a;
    }

    internal static UintIterator* InitUintIterator(UintIterator* a, uint* _Parg, _Container_base0* _Pvector)
    {
        *(uint**)(a) = _Parg;
        return a;
    }

    internal static UintAllocator* ViewAsIqFromIz(BitWordBlock* a) => (UintAllocator*)(a);

    internal static void NoOpBitFill(PortBlock* a, uint* A_0, uint* A_1)
    {
    }

    /// <summary>
    /// A fixed limit of 2^62 − 1 that does not depend on the block. GetIqMaxSize returns the same
    /// value.
    /// </summary>
    internal static ulong GetBitMaxSize(PortBlock* a) => 4611686018427387903;

    internal static UintIterator* AdvanceUintIterator(UintIterator* a, long _Off)
    {
        *(long*)(a) += _Off * 4;
        return a;
    }

    internal static UintAllocator* ViewAsIqAlt(PortBlock* a) => (UintAllocator*)(a);

    internal static ulong GetIqMaxSize(UintAllocator* A_0) => 4611686018427387903;

    internal static void NoOpUintAdvance(UintIterator* a, long _Off)
    {
    }

    internal static UintAllocator* ViewAsIqFromIzAlt(BitWordBlock* a) => (UintAllocator*)(a);

    internal static RegistryBlock* ReturnIntPointerSelf(RegistryBlock* _Arg) => _Arg;

    internal static int* GetIntIteratorTarget(IntIterator* _It) => *(int**)(_It);

    internal static int* DerefIntPointer(int** _It) => *(int**)(_It);

    /// <summary>
    /// Returns _Last minus _First in int elements, so a range of three ints gives 3. The operand
    /// order is the reverse of IteratorDistance, which computes a minus _Right.
    /// </summary>
    internal static long IntPointerDistance(int** _First, int** _Last) => *(int**)(_Last) - *(int**)(_First);

    internal static int* DerefIntPointerAlt(int** _It) => *(int**)(_It);

    internal static byte* DerefBytePointer(byte** _It, long _Off) => *(byte**)(_It);

    internal static float* ViewAsFloatPointer(BrxBlock* _Pr) => (float*)(_Pr);

    internal static float* ViewAsFloatPointerAlt(BrxBlock* _Pr) => (float*)(_Pr);

    /// <summary>
    /// Places the iterator at the container's first element by copying the container's data
    /// pointer.
    /// </summary>
    internal static IntIterator* InitIterFromContainer(IntIterator* a, RegistryBlock* _Cont)
    {
        *(int***)(a) = *(int***)(_Cont);
        return a;
    }

    internal static EmPointer* GetPointerIteratorTarget(PointerIterator* _It) => *(EmPointer**)(_It);

    /// <summary>
    /// Compares the pointed-to values, not the addresses, and returns the pointer to the larger
    /// one. On a tie it returns _Left. Both pointers must be dereferenceable.
    /// </summary>
    internal static int* MaxIntPointer(int* _Left, int* _Right) => (*_Left >= *_Right) ? _Left : _Right;

    internal static byte* GetByteIteratorTarget(ByteIterator* _It) => *(byte**)(_It);

    /// <summary>
    /// Stores the container's own address, not its data pointer, unlike InitIterFromContainer.
    /// </summary>
    internal static BroIterator* InitCollectionIterator(BroIterator* a, ValueSlotBlock* _Cont)
    {
        *(ValueSlotBlock**)(a) = _Cont;
        return a;
    }

    /// <summary>
    /// Counts 8-byte pointer elements between the two stored addresses: a 40-byte gap gives 40
    /// &gt;&gt; 3 = 5.
    /// </summary>
    internal static long PointerRangeCount(EmPointer** _First, EmPointer** _Last) => (*(long*)(_Last) - *(long*)(_First)) >> 3;

    internal static BroIterator* ReturnCollectionIterator(BroIterator* _It, long _Off) => _It;

    internal static EmPointer* ReturnPointerSelf(EmPointer* _Arg) => _Arg;

    internal static EmPointer* ReturnPointerSelfAlt(EmPointer* _Arg) => _Arg;

    /// <summary>
    /// Rescales x linearly from [inputStart, inputEnd] to [outputStart, outputEnd]. For example, x
    /// = 5 mapped from 0..10 to 0..100 has slope 10 and gives 50. Values outside the input range
    /// extrapolate instead of being clamped. Equal input bounds divide by zero in double arithmetic
    /// and yield infinity or NaN, not an exception. The slope is narrowed to float before the
    /// multiply.
    /// </summary>
    internal static float MapRange(float x, float inputStart, float inputEnd, float outputStart, float outputEnd) => (float)((float)(((double)outputEnd - outputStart) / ((double)inputEnd - inputStart)) * ((double)x - inputStart) + outputStart);

    /// <summary>
    /// Exchanges the two interface pointers in place through a temporary. SwapFloatImagesAlt,
    /// SwapIntImages and the bool image and point cloud swaps below follow the same three steps for
    /// their own types.
    /// </summary>
    internal static void SwapFloatImages(IFloatImage** _Left, IFloatImage** _Right)
    {
        var t0 = *(IFloatImage***)(_Left);
        *(IFloatImage***)(_Left) = *(IFloatImage***)(_Right);
        *(IFloatImage***)(_Right) = t0;
    }

    internal static void SwapFloatImagesAlt(IFloatImage** _Left, IFloatImage** _Right)
    {
        var t0 = *(IFloatImage***)(_Left);
        *(IFloatImage***)(_Left) = *(IFloatImage***)(_Right);
        *(IFloatImage***)(_Right) = t0;
    }

    internal static void SwapIntImages(IIntImage** _Left, IIntImage** _Right)
    {
        var t0 = *(IIntImage***)(_Left);
        *(IIntImage***)(_Left) = *(IIntImage***)(_Right);
        *(IIntImage***)(_Right) = t0;
    }

    internal static float** ReturnFloatPointerRef(float** _Ptr) => (float**)(_Ptr);

    internal static float** ReturnFloatPointerArg(float** _Arg) => _Arg;

    internal static byte** ReturnBytePointerRef(byte** _Ptr) => (byte**)(_Ptr);

    internal static byte** ReturnBytePointerArg(byte** _Arg) => _Arg;

    internal static float** ReturnFloatPointerRefAlt(float** _Ptr) => (float**)(_Ptr);

    internal static float** ReturnFloatPointerArgAlt(float** _Arg) => _Arg;

    internal static MatrixAllocator* ReturnBswArg(MatrixAllocator* _Arg) => _Arg;

    /// <summary>
    /// Writes the pointer read from _New_val into _Val and returns the previous value of _Val.
    /// _New_val is left unchanged, so afterwards both slots hold the new pointer.
    /// </summary>
    internal static Matrix4x4* ExchangeMatrixPointer(Matrix4x4** _Val, void** _New_val)
    {
        var t0 = *(Matrix4x4**)(_Val);
        *(Matrix4x4**)(_Val) = *(Matrix4x4**)(_New_val);
        return t0;
    }

    internal static void SwapPointCloudPointers(SO_Registration.IPointCloud** _Left, SO_Registration.IPointCloud** _Right)
    {
        var t0 = *(SO_Registration.IPointCloud***)(_Left);
        *(SO_Registration.IPointCloud***)(_Left) = *(SO_Registration.IPointCloud***)(_Right);
        *(SO_Registration.IPointCloud***)(_Right) = t0;
    }

    internal static PointCloudAllocator* ReturnBtzValue(PointCloudAllocator* _Val) => _Val;

    internal static MxPointer* ReturnMxPointer(MxPointer* _Ptr) => _Ptr;

    internal static EmPointer* ReturnEmPointer(EmPointer* _Ptr) => _Ptr;

    internal static EmAllocator* ReturnBszArg(EmAllocator* _Arg) => _Arg;

    /// <summary>
    /// The same exchange steps as ExchangeMatrixPointer, applied to EmPointer slots.
    /// </summary>
    internal static EmPointer* ExchangeEmPointer(EmPointer** _Val, void** _New_val)
    {
        var t0 = *(EmPointer**)(_Val);
        *(EmPointer**)(_Val) = *(EmPointer**)(_New_val);
        return t0;
    }

    internal static void SwapBoolImages(IBoolImage** _Left, IBoolImage** _Right)
    {
        var t0 = *(IBoolImage***)(_Left);
        *(IBoolImage***)(_Left) = *(IBoolImage***)(_Right);
        *(IBoolImage***)(_Right) = t0;
    }

    internal static void SwapBoolImagesAlt(IBoolImage** _Left, IBoolImage** _Right)
    {
        var t0 = *(IBoolImage***)(_Left);
        *(IBoolImage***)(_Left) = *(IBoolImage***)(_Right);
        *(IBoolImage***)(_Right) = t0;
    }

    internal static BoolAllocator* ReturnBuaValue(BoolAllocator* _Val) => _Val;

    internal static byte* ReturnBytePointer(byte* _Ptr) => _Ptr;

    internal static void SwapIntImagesAlt(IIntImage** _Left, IIntImage** _Right)
    {
        var t0 = *(IIntImage***)(_Left);
        *(IIntImage***)(_Left) = *(IIntImage***)(_Right);
        *(IIntImage***)(_Right) = t0;
    }

    internal static void SwapPointCloudPointersAlt(IPointCloud** _Left, IPointCloud** _Right)
    {
        var t0 = *(IPointCloud***)(_Left);
        *(IPointCloud***)(_Left) = *(IPointCloud***)(_Right);
        *(IPointCloud***)(_Right) = t0;
    }

    internal static int* ReturnIntPointer(int* _Ptr) => _Ptr;

    internal static IntAllocator* ReturnIeValue(IntAllocator* _Val) => _Val;

    internal static GrIterator* ReturnGrArg(GrIterator* _Arg) => _Arg;

    /// <summary>
    /// The same exchange for int pointers: with *_Val = p and *_New_val = q, it returns p and both
    /// slots then hold q.
    /// </summary>
    internal static int* ExchangeIntPointer(int** _Val, void** _New_val)
    {
        var t0 = *(int**)(_Val);
        *(int**)(_Val) = *(int**)(_New_val);
        return t0;
    }

    internal static PointCloudVectorAllocator* ReturnMqValue(PointCloudVectorAllocator* _Val) => _Val;

    internal static void DestroyFloatRange(float** _First, float** _Last, BthAllocator* _Al)
    {
    }

    internal static void DestroyByteRange(byte** _First, byte** _Last, BtiAllocator* _Al)
    {
    }

    internal static void DestroyFloatRangeAlt(float** _First, float** _Last, BtjAllocator* _Al)
    {
    }

    internal static void DestroyMatrixRange(SO_Registration.Matrix4x4* _First, SO_Registration.Matrix4x4* _Last, MatrixAllocator* _Al)
    {
    }

    internal static void DestroyIntRange(int** _First, int** _Last, IntPtrAllocator* _Al)
    {
    }

    internal static BoolVectorAllocator* ReturnBubValue(BoolVectorAllocator* _Val) => _Val;

    internal static void DestroyFloatRangeBtn(BrxBlock* _First, BrxBlock* _Last, BtnAllocator* _Al)
    {
    }

    internal static void DestroyByteSpan(byte* _First, byte* _Last, ByteAllocator* _Al)
    {
    }

    internal static NodeList* ReturnBtcValue(NodeList* _Val) => _Val;

    internal static NodeList* ReturnBtcValueAlt(NodeList* _Val) => _Val;

    internal static FaIterator* ReturnFaIterator(FaIterator* _It) => _It;

    internal static FaIterator* ReturnFaIteratorOffset(FaIterator* _It, long _Off) => _It;

    internal static UintAllocator* ReturnIqWithAllocator(UintAllocator* a, BitAllocator* A_0) => a;

    internal static IntAllocator* ReturnIeValueAlt(IntAllocator* _Val) => _Val;

    internal static uint* ReturnUintPointer(uint* _Ptr) => _Ptr;

    internal static void DestroyUintRange(uint* _First, uint* _Last, UintAllocator* _Al)
    {
    }

    internal static StringAllocator* ReturnJcValue(StringAllocator* _Val) => _Val;

    /// <summary>
    /// Hands the range and destination to rdo and returns its result unchanged.
    /// </summary>
    internal static uint* CopyUintRange(uint* _First, uint* _Last, uint* _Dest) => rdo(_First, _Last, _Dest);

    internal static MatrixAllocator* AssignBswRef(MatrixAllocator* a, MatrixAllocator* A_0) => a;

    internal static IntPtrAllocator* AssignBslRef(IntPtrAllocator* a, IntPtrAllocator* A_0) => a;

    internal static GpAllocator* AssignBsoRef(GpAllocator* a, GpAllocator* A_0) => a;

    internal static ByteAllocator* AssignBtbRef(ByteAllocator* a, ByteAllocator* A_0) => a;

    /// <summary>
    /// Reads the holder's first 8 bytes as a value and passes it to qnw only when it is non-zero,
    /// so an empty holder causes no call. The next three Free functions follow the same pattern
    /// with qnm, qnk and qnf.
    /// </summary>
    internal static void FreeBudBuffer(FirstBufferHolder* a)
    {
        ulong s0 = (ulong)(*(long*)(a));
        if (s0 != 0)
        {
            qnw(s0);
        }
    }

    internal static void FreeBueBuffer(SecondBufferHolder* a)
    {
        ulong s0 = (ulong)(*(long*)(a));
        if (s0 != 0)
        {
            qnm(s0);
        }
    }

    internal static void FreeBufBuffer(ThirdBufferHolder* a)
    {
        ulong s0 = (ulong)(*(long*)(a));
        if (s0 != 0)
        {
            qnk(s0);
        }
    }

    internal static void FreeBugBuffer(FourthBufferHolder* a)
    {
        ulong s0 = (ulong)(*(long*)(a));
        if (s0 != 0)
        {
            qnf(s0);
        }
    }

    internal static void NoOpMcFill(WindowBlock* a, float* A_0, float* A_1)
    {
    }

    internal static BthAllocator* ReturnThValue(BthAllocator* a) => a;

    internal static BtiAllocator* ReturnTiValue(BtiAllocator* a) => a;

    internal static BtjAllocator* ReturnTjValue(BtjAllocator* a) => a;

    internal static BroIterator* InitCollectionIteratorAlt(BroIterator* a, ValueSlotBlock* _Cont)
    {
        *(ValueSlotBlock**)(a) = _Cont;
        return a;
    }

    internal static MatrixAllocator* ReturnBswSelf(MatrixAllocator* a) => a;

    internal static byte* GetByteIteratorValue(ByteIterator* a) => *(byte**)(a);

    /// <summary>
    /// Compares the requested capacity with GetSlMaxSize (2^61 − 1) and calls qyv when the request
    /// is larger; a request equal to the limit passes. The capacity is then handed to qyw.
    /// </summary>
    internal static void ReserveSlBuffer(MaskBlock* a, ulong _Newcapacity)
    {
        if (_Newcapacity > GetSlMaxSize(a))
        {
            qyv();
        }

        qyw(a, _Newcapacity);
    }

    internal static EmPointer* GetPointerIteratorValue(PointerIterator* a) => *(EmPointer**)(a);

    /// <summary>
    /// Builds an iterator _Offset 8-byte elements past the address in a's first field: base 0x1000
    /// with _Offset 3 gives 0x1018.
    /// </summary>
    internal static MxIterator* OffsetCollectionIterator(ValueSlotBlock* a, MxIterator* b, ulong _Offset)
    {
        *(long*)(b) = (long)_Offset * 8 + *(long*)(a);
        return b;
    }

    internal static MxAllocator* ReturnBsyValue(MxAllocator* a) => a;

    /// <summary>
    /// Follows the same check-then-delegate order as ReserveSlBuffer, with the limit 2^59 − 1 from
    /// GetBsoMaxSize, qyy when that limit is exceeded, and qyz afterwards.
    /// </summary>
    internal static void ReserveBsoBuffer(DigestBlock* a, ulong _Newcapacity)
    {
        if (_Newcapacity > GetBsoMaxSize(a))
        {
            qyy();
        }

        qyz(a, _Newcapacity);
    }

    /// <summary>
    /// Uses the limit 2^61 − 1 from GetStringMaxSize, calls qzb when the request is larger, then
    /// calls qzc.
    /// </summary>
    internal static void ReserveStringBuffer(NativePointCloudArray* a, ulong _Newcapacity)
    {
        if (_Newcapacity > GetStringMaxSize(a))
        {
            qzb();
        }

        qzc(a, _Newcapacity);
    }

    internal static EmAllocator* ReturnBszSelf(EmAllocator* a) => a;

    internal static void NoOpBsqFill(QueueBlock* a, BrxBlock* A_0, BrxBlock* A_1)
    {
    }

    internal static BtnAllocator* ReturnBtnValue(BtnAllocator* a) => a;

    internal static void NoOpBsrFill(RouteBlock* a, RegistryBlock* A_0, RegistryBlock* A_1)
    {
    }

    internal static GqAllocator* ReturnBtoValue(GqAllocator* a) => a;

    internal static void NoOpNeFill(ArrayBlock* a, byte* A_0, byte* A_1)
    {
    }

    /// <summary>
    /// The limit from GetByteMaxSize is 2^63 − 1, so only requests above long.MaxValue reach qze
    /// before qzf is called.
    /// </summary>
    internal static void ReserveByteBuffer(ArrayBlock* a, ulong _Newcapacity)
    {
        if (_Newcapacity > GetByteMaxSize(a))
        {
            qze();
        }

        qzf(a, _Newcapacity);
    }

    internal static NodePointer* AllocateNodeBlock(BtdAllocator* a, ulong _Count)
    {
        // 576460752303423487 is 2^59 − 1, the largest count whose product with 32 (2^64 − 32)
        // still fits in a ulong. Larger counts reach lda before any multiplication.
        if (_Count > 576460752303423487)
        {
            lda();
        }

        var s1 = _Count * 32;
        return (NodePointer*)((s1 == 0) ? null
                                        : ((s1 >= 4096) ? lhp(s1)
                                                        : @new(s1)));
    }

    internal static int* GetIntIteratorPointer(IntIterator* a) => *(int**)(a);

    internal static int* GetIteratorPointer(IteratorSlot* a) => *(int**)(a);

    internal static void NoOpGqFill(RegistryBlock* a, int* A_0, int* A_1)
    {
    }

    /// <summary>
    /// Fixed capacity limits used by the Reserve helpers above; the values do not depend on the
    /// block passed in.
    /// </summary>
    internal static ulong GetSlMaxSize(MaskBlock* a) => 2305843009213693951;

    internal static ulong GetBsoMaxSize(DigestBlock* a) => 576460752303423487;

    internal static ulong GetStringMaxSize(NativePointCloudArray* a) => 2305843009213693951;

    internal static ulong GetByteMaxSize(ArrayBlock* a) => 9223372036854775807;

    internal static IntPtrAllocator* ViewAsBslBuffer(MaskBlock* a) => (IntPtrAllocator*)(a);

    internal static ulong GetBslMaxSize(IntPtrAllocator* A_0) => 2305843009213693951;

    internal static GpAllocator* ViewAsBsoBufferAlt(DigestBlock* a) => (GpAllocator*)(a);

    internal static ulong GetBsoMaxSizeAlt(GpAllocator* A_0) => 576460752303423487;

    internal static ulong GetBszMaxSize(EmAllocator* A_0) => 2305843009213693951;

    internal static ByteAllocator* ViewAsBtbBufferAlt(ArrayBlock* a) => (ByteAllocator*)(a);

    /// <summary>
    /// Returns ulong.MaxValue, which is higher than the long.MaxValue limit from GetByteMaxSize
    /// that ReserveByteBuffer checks against.
    /// </summary>
    internal static ulong GetBtbMaxSize(ByteAllocator* A_0) => ulong.MaxValue;

    internal static IntPtrAllocator* ViewAsBslFromBtt(IntPtrBlock* a) => (IntPtrAllocator*)(a);

    internal static GpAllocator* ViewAsBsoFromBtu(MatrixPtrBlock* a) => (GpAllocator*)(a);

    internal static ByteAllocator* ViewAsBtbFromBtx(ByteBlock* a) => (ByteAllocator*)(a);

    internal static int* ReturnIntPointerArg(int* _Arg) => _Arg;

    internal static int* ReturnIntPointerArgAlt(int* _Arg) => _Arg;

    internal static void NoOpEiFill(IntIterator* _First, IntIterator* _Last)
    {
    }

    internal static void NoOpEkFill(IteratorSlot* _First, IteratorSlot* _Last)
    {
    }

    internal static void NoOpIntRangeFill(int** _First, int** _Last)
    {
    }

    /// <summary>
    /// Copies the node pointer stored in the iterator into the reference slot and returns a.
    /// </summary>
    internal static NodeRef* AssignListIterator(NodeRef* a, NodeIterator* _It)
    {
        *(IntPtr*)(a) = *(IntPtr*)(_It);
        return a;
    }

    /// <summary>
    /// Copies the byte pointer held in _UIt into _It.
    /// </summary>
    internal static void AssignByteIterator(byte** _It, byte** _UIt)
    {
        *(byte***)(_It) = *(byte***)(_UIt);
    }

    internal static float* ReturnFloatArg(float* _Arg) => _Arg;

    internal static float* ReturnFloatArgAlt(float* _Arg) => _Arg;

    internal static void NoOpBrlFill(PointerIterator* _First, PointerIterator* _Last)
    {
    }

    internal static int* GetEkTarget(IteratorSlot* _It) => *(int**)(_It);

    internal static int** ReturnIntPointerRef(int** _Arg) => _Arg;

    internal static void NoOpBrnFill(ByteIterator* _First, ByteIterator* _Last)
    {
    }

    internal static byte* GetByteTarget(byte** _Val) => *(byte**)(_Val);

    internal static float* GetFloatIteratorTarget(FloatIterator* _It) => *(float**)(_It);

    internal static IFloatImage** ReturnFloatImageRef(IFloatImage** _Arg) => _Arg;

    internal static IFloatImage** ReturnFloatImageRefAlt(IFloatImage** _Arg) => _Arg;

    internal static IIntImage** ReturnIntImageRef(IIntImage** _Arg) => _Arg;

    internal static float** ReturnFloatRef(float** _Arg) => _Arg;

    internal static byte** ReturnByteRef(byte** _Arg) => _Arg;

    internal static Matrix4x4* ReturnMatrixArg(Matrix4x4* _Arg) => _Arg;

    internal static MatrixAllocator* ReturnBswArgAlt(MatrixAllocator* _Arg) => _Arg;

    internal static Matrix4x4** ReturnMatrixRef(Matrix4x4** _Arg) => _Arg;

    internal static IPointCloud** ReturnPointCloudRef(IPointCloud** _Arg) => _Arg;

    internal static IntPtrAllocator* ReturnBslArg(IntPtrAllocator* _Arg) => _Arg;

    internal static MxPointer* ReturnMxArg(MxPointer* _Ptr) => _Ptr;

    internal static GpAllocator* ReturnBsoArg(GpAllocator* _Arg) => _Arg;

    internal static EmPointer* ReturnEmArg(EmPointer* _Ptr) => _Ptr;

    internal static EmAllocator* ReturnBszArgAlt(EmAllocator* _Arg) => _Arg;

    internal static EmPointer** ReturnEmRef(EmPointer** _Arg) => _Arg;

    internal static EmPointer** ReturnEmRefAlt(EmPointer** _Arg) => _Arg;

    internal static EmPointer* GetEmTarget(EmPointer** _It) => *(EmPointer**)(_It);

    internal static IBoolImage** ReturnBoolImageRef(IBoolImage** _Arg) => _Arg;

    internal static IBoolImage** ReturnBoolImageRefAlt(IBoolImage** _Arg) => _Arg;

    internal static IIntImage** ReturnIntImageRefAlt(IIntImage** _Arg) => _Arg;

    /// <summary>
    /// Releases the node memory through delete with a size argument of 32; the allocator argument
    /// is not used.
    /// </summary>
    internal static void FreeNodeBlock(BtdAllocator* _Al, NodePointer* _Ptr)
    {
        delete(_Ptr, 32);
    }

    internal static IPointCloud** ReturnPointCloudRefAlt(IPointCloud** _Arg) => _Arg;

    internal static int* GetIntTarget(int** _It) => *(int**)(_It);

    internal static int* ReturnIntArg(int* _Arg) => _Arg;

    internal static int** ReturnIntRef(int** _Arg) => _Arg;

    internal static GrIterator* ReturnGrArgAlt(GrIterator* _Arg) => _Arg;

    internal static sbyte* GetSbyteTarget(sbyte** _Val) => *(sbyte**)(_Val);

    internal static WideRangeBlock* ReturnGpPointer(WideRangeBlock* _Ptr) => _Ptr;

    /// <summary>
    /// Ignores the allocator and hands the block to qri, as DestroyContainer does.
    /// </summary>
    internal static void DestroyBsoContainer(GpAllocator* __unnamed000, WideRangeBlock* _Ptr) => qri((PortBlock*)(_Ptr));

    internal static RegistryBlock* ReturnGqPointer(RegistryBlock* _Ptr) => _Ptr;

    /// <summary>
    /// Ignores the allocator and passes the block to leu.
    /// </summary>
    internal static void DestroyBtoContainer(GqAllocator* __unnamed000, RegistryBlock* _Ptr) => leu(_Ptr);

    internal static ByteAllocator* ReturnBtbArg(ByteAllocator* _Arg) => _Arg;

    internal static CompareBte* ReturnBteArg(CompareBte* _Arg) => _Arg;

    internal static _Zero_then_variadic_args_t* ReturnZeroArgTag(_Zero_then_variadic_args_t* _Arg) => _Arg;

    internal static void NoOpFaFill(FaIterator* _First, FaIterator* _Last)
    {
    }

    /// <summary>
    /// Passes a and the three iterators, by value, to rmv, then returns a. The caller's own
    /// iterator variables cannot be changed through this call.
    /// </summary>
    internal static FaIterator* MoveFaRange(FaIterator* a, FaIterator _First, FaIterator _Last, FaIterator _Dest)
    {
        rmv(a, _First, _Last, _Dest);
        return a;
    }
}
