/*
 * Provides low-level pointer helpers for code that reads PLY data through tinyply types. The
 * helpers allocate arrays of elements, properties, property lookups and nodes, each checked
 * against an overflow limit. Separate max-size queries return the same limits as those allocators.
 * Other helpers move, clear or swap a pointer held in an 8-byte slot, adapt raw pointers and
 * integer keys for hashing and equality, and run or free objects according to a flag. Many helpers
 * return their argument, either unchanged or cast to another type. No state is shared: every
 * method works only on memory the caller passes in.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Moves the facet pointer out of its holder. It reads the first 8 bytes of _This as the
	/// pointer and then nulls that slot, so a later release of the holder finds nothing and the
	/// caller alone owns the facet.
	/// </summary>
	internal unsafe static std._Facet_base* TakeFacet(std.ia* _This)
	{
		std._Facet_base* ptr = *(std._Facet_base**)_This;
		*(sbyte**)_This = null;
		return ptr;
	}

	/// <summary>
	/// Reinterprets both arguments as std.tq and leaves the assignment to gcb. AssignTj does the
	/// same for std.tj, through std.tr and gcc.
	/// </summary>
	internal unsafe static void AssignTk(std.tk* A_0, std.tk* A_1)
	{
		gcb((std.tq*)A_0, (std.tq*)A_1);
	}

	internal unsafe static void AssignTj(std.tj* A_0, std.tj* A_1)
	{
		gcc((std.tr*)A_0, (std.tr*)A_1);
	}

	/// <summary>
	/// Compares only the first byte of each Type and returns true when those bytes differ and false
	/// when they match: bytes 2 and 2 give false, bytes 2 and 5 give true. The std.si argument is
	/// never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreTypesEqual(std.si* A_0, tinyply.Type* A_1, tinyply.Type* A_2)
	{
		byte result;
		if (*(sbyte*)A_1 == *(sbyte*)A_2)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Reads the Type pointer held in the iterator's first 8 bytes.
	/// </summary>
	internal unsafe static tinyply.Type* ReadTypePointer(std.sj* _This)
	{
		return *(tinyply.Type**)_This;
	}

	/// <summary>
	/// Returns the same pointer it receives, so the caller keeps the same object with nothing
	/// copied. The other As* helpers whose parameter and return types match behave the same way.
	/// </summary>
	internal unsafe static std.uu* AsUuRef(std.uu* _This)
	{
		return _This;
	}

	internal unsafe static std.um* AsUmRef(std.um* _This)
	{
		return _This;
	}

	internal unsafe static std.va* AsVaRef(std.va* _This)
	{
		return _This;
	}

	internal unsafe static std.un* AsUnRef(std.un* _This)
	{
		return _This;
	}

	internal unsafe static std.nt* AsNtRef(std.nt* _This)
	{
		return _This;
	}

	/// <summary>
	/// A capacity above MaxSizeNm (288230376151711743) sends control to gci before gcj is reached.
	/// Smaller requests go straight to gcj. This number is the same count limit that
	/// AllocElementArray checks.
	/// </summary>
	internal unsafe static void ReserveNm(std.nm* _This, ulong _Newcapacity)
	{
		if (_Newcapacity > MaxSizeNm(_This))
		{
			gci();
		}
		gcj(_This, _Newcapacity);
	}

	internal unsafe static std.oa* AsOaRef(std.oa* _This)
	{
		return _This;
	}

	/// <summary>
	/// Writes the _Where pointer into the first 8 bytes of __unnamed000 and returns that object.
	/// _This is not read.
	/// </summary>
	internal unsafe static std.tz* BindTz(std.ue* _This, std.tz* __unnamed000, std.us* _Where)
	{
		*(long*)__unnamed000 = (long)_Where;
		return __unnamed000;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PlyDataCursor* ReadCursorPointer(std.ta* _This)
	{
		return *(tinyply.PlyFile.PlyFileImpl.PlyDataCursor**)_This;
	}

	internal unsafe static std.oc* AsOcRef(std.oc* _This)
	{
		return _This;
	}

	/// <summary>
	/// Stores the new pointer before freeing the old one, so the slot never holds an address that
	/// Free has already released. A null old pointer skips Free. The caller must pass a pointer
	/// other than the one already held, because the old value is freed after the swap.
	/// </summary>
	internal unsafe static void ReplacePointer(std.np* _This, byte* _Ptr)
	{
		byte* ptr = *(byte**)_This;
		*(byte**)_This = _Ptr;
		if (ptr != null)
		{
			Free(ptr);
		}
	}

	/// <summary>
	/// Works like TakeFacet for a byte buffer: it returns the held pointer and clears the slot,
	/// leaving the caller to free the buffer.
	/// </summary>
	internal unsafe static byte* ReleaseBytePointer(std.np* _This)
	{
		byte* ptr = *(byte**)_This;
		*(byte**)_This = null;
		return ptr;
	}

	/// <summary>
	/// Views the std.dj object as std.gj and returns the character pointer that ebz gives for it.
	/// </summary>
	internal unsafe static sbyte* GetSbytePointer(std.dj* _This)
	{
		return ebz((std.gj*)_This);
	}

	internal unsafe static std.io* AsIoRef(std.SingleLinkA* _This)
	{
		return (std.io*)_This;
	}

	/// <summary>
	/// Reads the object's first 4 bytes as a float. ReadFloatTn does the same for std.tn.
	/// </summary>
	internal unsafe static float ReadFloat(std.sy* _This)
	{
		return *(float*)_This;
	}

	/// <summary>
	/// Each MaxSize* method returns a fixed count and ignores its argument. Where an allocator
	/// below takes the same allocator type, the count equals the limit that allocator checks before
	/// it multiplies. MaxSizeOa matches AllocElementArray, MaxSizeUm matches AllocNjSized,
	/// MaxSizeVa matches AllocPropertyLookupsSized, MaxSizeUn matches AllocUcSized and MaxSizeOc
	/// matches AllocPropertiesSized.
	/// </summary>
	internal unsafe static ulong MaxSizeTv(std.tv* _This)
	{
		return 576460752303423487uL;
	}

	internal unsafe static ulong MaxSizeNm(std.nm* _This)
	{
		return 288230376151711743uL;
	}

	/// <summary>
	/// Pairs with SetClearGuardTarget, which stores the target in the guard's slot. A zero slot
	/// means no target, so gdh runs only after a target has been set.
	/// </summary>
	internal unsafe static void ClearGuardRelease(std.sy._Clear_guard* _This)
	{
		ulong num = (ulong)(*(long*)_This);
		if (num != 0)
		{
			gdh(num);
		}
	}

	internal unsafe static std.sy._Clear_guard* SetClearGuardTarget(std.sy._Clear_guard* _This, std.sy* _Target_)
	{
		*(long*)_This = (long)_Target_;
		return _This;
	}

	/// <summary>
	/// Returns the address 16 bytes past the pointer stored in the slot: a stored 0x1000 gives
	/// 0x1010. GetVjHeader uses the same offset.
	/// </summary>
	internal unsafe static std.wh* GetSpHeader(std.sp* _This)
	{
		return (std.wh*)(*(long*)_This + 16L);
	}

	/// <summary>
	/// Compares the two stored 8-byte pointers by value, not the objects they point to, and returns
	/// true when they differ. IsVjEqual returns the opposite result for the same inputs.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVjNotEqual(std.vj* _This, std.vj* _Right)
	{
		byte b = ((*(nint*)_This != *(nint*)_Right) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVjEqual(std.vj* _This, std.vj* _Right)
	{
		byte b = ((*(nint*)_This == *(nint*)_Right) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	internal unsafe static std.wh* GetVjHeader(std.vj* _This)
	{
		return (std.wh*)(*(long*)_This + 16L);
	}

	internal unsafe static ulong MaxSizeTu(std.tu* A_0)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static float* AsFloatRef(std.sy* _This)
	{
		return (float*)_This;
	}

	/// <summary>
	/// Reinterprets the object as std.ux at the same address. The As*From* helpers below do the
	/// same for other pairs of types.
	/// </summary>
	internal unsafe static std.ux* AsUxRef(std.tv* _This)
	{
		return (std.ux*)_This;
	}

	internal unsafe static ulong MaxSizeUx(std.ux* A_0)
	{
		return 576460752303423487uL;
	}

	internal unsafe static ulong MaxSizeOa(std.oa* A_0)
	{
		return 288230376151711743uL;
	}

	internal unsafe static std.uw* AsUwRef(std.TripleSlotI* _This)
	{
		return (std.uw*)_This;
	}

	internal unsafe static ulong MaxSizeUw(std.uw* A_0)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static std.ux* AsUxFromVl(std.PairSlotA* _This)
	{
		return (std.ux*)_This;
	}

	internal unsafe static float* AsFloatFromUk(std.uk* _This)
	{
		return (float*)_This;
	}

	/// <summary>
	/// Has no effect. The NoOp* methods take their arguments and change nothing.
	/// </summary>
	internal unsafe static void NoOpVi(std.vi* _This)
	{
	}

	/// <summary>
	/// Copies the float at _Val into the slot's first 4 bytes. The tag argument is not read.
	/// </summary>
	internal unsafe static std.IntSlotA* ConstructFloatWj(std.IntSlotA* __unnamed000, std._Zero_then_variadic_args_t __unnamed001, float* _Val)
	{
		*(float*)__unnamed000 = *_Val;
		return __unnamed000;
	}

	internal unsafe static std.IntSlotB* ConstructFloatWk(std.IntSlotB* __unnamed000, std._Zero_then_variadic_args_t __unnamed001, float* _Val)
	{
		*(float*)__unnamed000 = *_Val;
		return __unnamed000;
	}

	/// <summary>
	/// Returns the object unchanged and never reads _Newval. ConstructVf, AssignUw, AssignVe and
	/// the Assign*FromAlloc helpers do the same.
	/// </summary>
	internal unsafe static std.ux* ConstructUx(std.ux* __unnamed000, std.ul* _Newval)
	{
		return __unnamed000;
	}

	internal unsafe static std.vf* ConstructVf(std.vf* __unnamed000, std.up* _Newval)
	{
		return __unnamed000;
	}

	/// <summary>
	/// Stores the facet pointer in the slot's first 8 bytes. TakeFacet later reads and clears that
	/// same slot.
	/// </summary>
	internal unsafe static std.ia* SetFacetPointer(std.ia* __unnamed000, std._Facet_base* _Ptr)
	{
		*(long*)__unnamed000 = (long)_Ptr;
		return __unnamed000;
	}

	internal unsafe static tinyply.Buffer.delete_array* AsBufferDeleteArray(tinyply.Buffer.delete_array* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Sets the slot to a null pointer. ZeroInitUq does the same for std.SingleLinkB.
	/// </summary>
	internal unsafe static std.nv* ZeroInitNv(std.nv* __unnamed000, std._Zero_then_variadic_args_t A_1)
	{
		*(long*)__unnamed000 = 0L;
		return __unnamed000;
	}

	internal unsafe static tinyply.Buffer.delete_array* AsBufferDeleteArrayAlt(tinyply.Buffer.delete_array* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the pointer held at _Ptr into the slot. The delete_array argument is not read.
	/// </summary>
	internal unsafe static std.nv* ConstructNvFromPointer(std.nv* __unnamed000, std._One_then_variadic_args_t __unnamed001, tinyply.Buffer.delete_array* __unnamed002, byte** _Ptr)
	{
		*(long*)__unnamed000 = *(long*)_Ptr;
		return __unnamed000;
	}

	/// <summary>
	/// Hashes the uint key through gou and ignores std.uo. HashUint and HashUintPtr make the same
	/// gou call, so all three give the same hash for the same key.
	/// </summary>
	internal unsafe static ulong HashUo(std.uo* __unnamed000, uint* _Keyval)
	{
		return gou(_Keyval);
	}

	internal unsafe static std.fd* AsFdRef(std.fd* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// GetNjFirst, GetNjIterator and GetNjValue all read the first 8 bytes of std.sb as a std.nj
	/// pointer.
	/// </summary>
	internal unsafe static std.nj* GetNjFirst(std.sb* _It)
	{
		return *(std.nj**)_It;
	}

	internal unsafe static std.nj* GetNjIterator(std.sb* _This)
	{
		return *(std.nj**)_This;
	}

	internal unsafe static tinyply.PlyData* AsPlyDataRef(tinyply.PlyData* _Val)
	{
		return _Val;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PlyDataCursor* AsCursorRef(tinyply.PlyFile.PlyFileImpl.PlyDataCursor* _Val)
	{
		return _Val;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.ParsingHelper* AsParsingHelperRef(tinyply.PlyFile.PlyFileImpl.ParsingHelper* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tc* AsTcRef(std.tc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void NoOpRange(std.sj* _First, std.sj* _Last)
	{
	}

	/// <summary>
	/// Copies the pointer held at _UIt into the iterator's first 8 bytes.
	/// </summary>
	internal unsafe static void AssignSjFromType(std.sj* _It, tinyply.Type** _UIt)
	{
		*(long*)_It = *(long*)_UIt;
	}

	internal unsafe static tinyply.at.__l5.tf* AsTfRef(tinyply.at.__l5.tf* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.at.__l5.tg* AsTgRef(tinyply.at.__l5.tg* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.at.__l7.th* AsThRef(tinyply.at.__l7.th* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.at.__l7.ti* AsTiRef(tinyply.at.__l7.ti* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.SingleLinkB* ZeroInitUq(std.SingleLinkB* __unnamed000, std._Zero_then_variadic_args_t A_1)
	{
		*(long*)__unnamed000 = 0L;
		return __unnamed000;
	}

	/// <summary>
	/// Passes the address of the stored PlyData pointer to gos. HashPlyData and HashPlyDataPtr make
	/// the same call, so they agree for the same key.
	/// </summary>
	internal unsafe static ulong HashUk(std.uk* __unnamed000, tinyply.PlyData** _Keyval)
	{
		return gos(_Keyval);
	}

	internal unsafe static tinyply.PlyData** AsPlyDataPtr(tinyply.PlyData** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the address of the PlyData pointer itself, not the PlyData pointer held there.
	/// </summary>
	internal unsafe static std.wm* SetWmPlyData(std.wm* __unnamed000, tinyply.PlyData** __unnamed001)
	{
		*(long*)__unnamed000 = (long)__unnamed001;
		return __unnamed000;
	}

	internal unsafe static tinyply.PlyData** CastToPlyDataPtr(std.wh* _This)
	{
		return (tinyply.PlyData**)_This;
	}

	internal unsafe static std.nj* AsNjPtr(std.nj* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static std.nj* AsNjRef(std.nj* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PropertyLookup* AsPropertyLookupRef(tinyply.PlyFile.PlyFileImpl.PropertyLookup* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.uc* AsUcRef(std.uc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.un* AsUnRefSelf(std.un* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.uc** AsUcPtr(std.uc** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.dj* AsDjRef(std.dj* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.PlyElement* AsElementRef(tinyply.PlyElement* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.oa* AsOaRefSelf(std.oa* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.PlyElement** AsElementPtr(tinyply.PlyElement** _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.PlyElement* ReadElementPointer(tinyply.PlyElement** _It)
	{
		return *_It;
	}

	internal unsafe static std.oc* AsOcRefSelf(std.oc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tinyply.PlyProperty** AsPropertyPtr(tinyply.PlyProperty** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ul* AsUlRef(std.ul* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Frees a 32-byte block at _Ptr. The std.ux argument is not read.
	/// </summary>
	internal unsafe static void DeallocateVh(std.ux* _Al, std.vh* _Ptr)
	{
		delete((void*)_Ptr, 32uL);
	}

	internal unsafe static void NoOpVhPtr(std.vh** _Obj)
	{
	}

	internal unsafe static float* AsFloatPtr(float* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.uc* AsUcRefSelf(std.uc* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Runs fro on the object but does not free its storage. ReleaseUc with bit 0 set does both.
	/// </summary>
	internal unsafe static void DestroyUc(std.un* __unnamed000, std.uc* _Ptr)
	{
		fro(_Ptr);
	}

	internal unsafe static std.up* AsUpRef(std.up* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void NoOpUsPtr(std.us** _Obj)
	{
	}

	internal unsafe static void NoOpSpRange(std.sp** _First, std.sp** _Last)
	{
	}

	internal unsafe static void NoOpSqRange(std.sq** _First, std.sq** _Last)
	{
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PlyDataCursor** AsCursorPtr(tinyply.PlyFile.PlyFileImpl.PlyDataCursor** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Ref_count_base** AsRefCountPtr(std._Ref_count_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.go* AsGoRef(std.go* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.vh** AsVhPtr(std.vh** _Val)
	{
		return _Val;
	}

	internal unsafe static std.vh** AsVhPtrAlt(std.vh** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.us** AsUsPtr(std.us** _Val)
	{
		return _Val;
	}

	internal unsafe static std.us** AsUsPtrAlt(std.us** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.wh* AsWhRef(std.wh* _Val)
	{
		return _Val;
	}

	internal unsafe static void NoOpWh(std.ux* __unnamed000, std.wh* _Ptr)
	{
	}

	/// <summary>
	/// Returns the old pointer and writes the new one, moving each as an 8-byte value. For example,
	/// a slot holding 0x10 and a new value of 0x20 leaves the slot at 0x20 and returns 0x10.
	/// ExchangeFacet, ExchangeBytePtr, ExchangeBytePtrVoid and ExchangeUs work the same way.
	/// </summary>
	internal unsafe static std.vh* ExchangeVh(std.vh** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (std.vh*)result;
	}

	internal unsafe static void NoOpCursor(tinyply.PlyFile.PlyFileImpl.PlyDataCursor* _Obj)
	{
	}

	/// <summary>
	/// Passes the PlyData to gin without freeing it. ReleasePlyDataAndFree adds the free.
	/// </summary>
	internal unsafe static void ReleasePlyData(tinyply.PlyData* _Obj)
	{
		gin(_Obj);
	}

	internal unsafe static std._Facet_base* ExchangeFacet(std._Facet_base** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (std._Facet_base*)result;
	}

	internal unsafe static tinyply.Type* AsTypeRef(tinyply.Type* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies one stored pointer over another. AssignUs does the same for std.us.
	/// </summary>
	internal unsafe static void AssignVh(std.vh** _Obj, std.vh** __unnamed001)
	{
		*(long*)_Obj = *(long*)__unnamed001;
	}

	internal unsafe static std.ut* AsUtRef(std.ut* _Val)
	{
		return _Val;
	}

	internal unsafe static byte* ExchangeBytePtr(byte** _Val, byte** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (byte*)result;
	}

	internal unsafe static byte* ExchangeBytePtrVoid(byte** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (byte*)result;
	}

	internal unsafe static std.tq* AsTqRef(std.tq* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tr* AsTrRef(std.tr* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns true when the two stored PlyData pointers differ by address, whatever the objects
	/// contain.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPlyDataPairNotEqual(std.uk* __unnamed000, tinyply.PlyData** _Keyval1, tinyply.PlyData** _Keyval2)
	{
		byte b = ((*(nint*)_Keyval1 != *(nint*)_Keyval2) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	/// <summary>
	/// Reads the count through the pointer and forwards it to AllocElementArray. Each Alloc*
	/// wrapper that takes a ulong* count follows this pattern with its own sized allocator.
	/// </summary>
	internal unsafe static tinyply.PlyElement* AllocElements(std.oa* _Al, ulong* _Count)
	{
		return AllocElementArray(_Al, (ulong)(*(long*)_Count));
	}

	/// <summary>
	/// Calls fro first, then frees 24 bytes only when bit 0 of A_1 is set. Flags 0 and 2 keep the
	/// memory; flags 1 and 3 free it. The return value is always the original address, so after a
	/// free it must not be dereferenced. The 24 matches the entry size used by AllocUcSized.
	/// </summary>
	internal unsafe static void* ReleaseUc(std.uc* _This, uint A_1)
	{
		fro(_This);
		if ((A_1 & 1) != 0)
		{
			delete(_This, 24uL);
		}
		return _This;
	}

	/// <summary>
	/// Follows the same flag rule as ReleaseUc: gin always runs, and 48 bytes are freed only when
	/// bit 0 of A_1 is set.
	/// </summary>
	internal unsafe static void* ReleasePlyDataAndFree(tinyply.PlyData* _This, uint A_1)
	{
		gin(_This);
		if ((A_1 & 1) != 0)
		{
			delete(_This, 48uL);
		}
		return _This;
	}

	internal unsafe static uint* AsUintRef(std.tc* _Val)
	{
		return (uint*)_Val;
	}

	/// <summary>
	/// Stores the Type pointer in the iterator's first 8 bytes.
	/// </summary>
	internal unsafe static void SetTypeIterator(std.ts* __unnamed000, tinyply.Type* _It)
	{
		*(long*)__unnamed000 = (long)_It;
	}

	internal unsafe static void NoOpTypeRange(std.tt* _This, tinyply.Type* A_1, tinyply.Type* A_2)
	{
	}

	internal unsafe static ulong MaxSizeTt(std.tt* A_0)
	{
		return 9223372036854775807uL;
	}

	internal unsafe static std.nj* GetNjValue(std.sb* _This)
	{
		return *(std.nj**)_This;
	}

	internal unsafe static std.wu* AsWuRef(std.IntSlotC* _This)
	{
		return (std.wu*)_This;
	}

	internal unsafe static std.wv* AsWvRef(std.IntSlotA* _This)
	{
		return (std.wv*)_This;
	}

	internal unsafe static ulong HashPlyData(std.ww* __unnamed000, tinyply.PlyData** _Keyval)
	{
		return gos(_Keyval);
	}

	/// <summary>
	/// Compares the two stored PlyData pointers by address. The same pointer gives true; two
	/// different pointers give false even when the PlyData contents match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPlyDataEqual(std.wv* _This, tinyply.PlyData** _Left, tinyply.PlyData** _Right)
	{
		byte b = ((*(nint*)_Left == *(nint*)_Right) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	internal unsafe static ulong MaxSizeTx(std.tx* A_0)
	{
		return 1152921504606846975uL;
	}

	internal unsafe static void NoOpPropertyLookupPair(std.uc* _This, tinyply.PlyFile.PlyFileImpl.PropertyLookup* A_1, tinyply.PlyFile.PlyFileImpl.PropertyLookup* A_2)
	{
	}

	internal unsafe static ulong MaxSizeUc(std.uc* A_0)
	{
		return 576460752303423487uL;
	}

	internal unsafe static void NoOpSvRange(std.sv* _This, std.uc* A_1, std.uc* A_2)
	{
	}

	internal unsafe static ulong MaxSizeSv(std.sv* A_0)
	{
		return 768614336404564650uL;
	}

	internal unsafe static void NoOpNkRange(std.nk* _This, std.dj* A_1, std.dj* A_2)
	{
	}

	internal unsafe static void NoOpNmRange(std.nm* _This, tinyply.PlyElement* A_1, tinyply.PlyElement* A_2)
	{
	}

	/// <summary>
	/// Counts above 288230376151711743 call dyg before the multiply. That limit is the largest
	/// count whose product with 64 fits in a ulong: 288230376151711743 × 64 = 2^64 − 64.
	/// </summary>
	internal unsafe static tinyply.PlyElement* AllocElementArray(std.oa* _This, ulong _Count)
	{
		if (_Count > 288230376151711743uL)
		{
			dyg();
		}
		// 63 elements give 4032 bytes and are allocated by @new; 64 elements give 4096 bytes and
		// are allocated by ekp.
		ulong num = _Count * 64;
		void* ptr;
		// A zero count returns null without any allocation call, so callers must accept null for
		// an empty array.
		if (num == 0L)
		{
			ptr = null;
		}
		else if (num >= 4096)
		{
			ptr = ekp(num);
		}
		else
		{
			ptr = @new(num);
		}
		return (tinyply.PlyElement*)ptr;
	}

	internal unsafe static std.wy* AsWyRef(std.IntSlotD* _This)
	{
		return (std.wy*)_This;
	}

	internal unsafe static ulong HashUint(std.wz* __unnamed000, uint* _Keyval)
	{
		return gou(_Keyval);
	}

	internal unsafe static void NoOpNoRange(std.no* _This, tinyply.PlyProperty* A_1, tinyply.PlyProperty* A_2)
	{
	}

	internal unsafe static ulong MaxSizeNo(std.no* A_0)
	{
		return 384307168202282325uL;
	}

	/// <summary>
	/// Appends the character through fsk and returns the same string object, so calls can be
	/// chained.
	/// </summary>
	internal unsafe static std.dj* AppendChar(std.dj* __unnamed000, sbyte A_1)
	{
		fsk(__unnamed000, A_1);
		return __unnamed000;
	}

	internal unsafe static std.uu* AsUuFromTt(std.tt* _This)
	{
		return (std.uu*)_This;
	}

	internal unsafe static ulong MaxSizeUu(std.uu* A_0)
	{
		return ulong.MaxValue;
	}

	internal unsafe static ulong HashPlyDataPtr(tinyply.PlyData** __unnamed000)
	{
		return gos(__unnamed000);
	}

	internal unsafe static std.um* AsUmFromTx(std.tx* _This)
	{
		return (std.um*)_This;
	}

	internal unsafe static ulong MaxSizeUm(std.um* A_0)
	{
		return 1152921504606846975uL;
	}

	internal unsafe static std.va* AsVaFromUc(std.uc* _Arg)
	{
		return (std.va*)_Arg;
	}

	internal unsafe static ulong MaxSizeVa(std.va* A_0)
	{
		return 576460752303423487uL;
	}

	internal unsafe static std.un* AsUnFromSv(std.sv* _This)
	{
		return (std.un*)_This;
	}

	internal unsafe static ulong MaxSizeUn(std.un* A_0)
	{
		return 768614336404564650uL;
	}

	internal unsafe static float ReadFloatTn(std.tn* _This)
	{
		return *(float*)_This;
	}

	internal unsafe static ulong MaxSizeUe(std.ue* _This)
	{
		return 288230376151711743uL;
	}

	internal unsafe static ulong HashUintPtr(uint* _Keyval)
	{
		return gou(_Keyval);
	}

	internal unsafe static std.oc* AsOcFromNo(std.no* _This)
	{
		return (std.oc*)_This;
	}

	internal unsafe static ulong MaxSizeOc(std.oc* A_0)
	{
		return 384307168202282325uL;
	}

	internal unsafe static void ClearGuardTnRelease(std.tn._Clear_guard* _This)
	{
		ulong num = (ulong)(*(long*)_This);
		if (num != 0)
		{
			glv(num);
		}
	}

	internal unsafe static std.tn._Clear_guard* SetTnClearGuard(std.tn._Clear_guard* _This, std.tn* _Target_)
	{
		*(long*)_This = (long)_Target_;
		return _This;
	}

	internal unsafe static std.uu* AsUuFromVk(std.TripleSlotE* _This)
	{
		return (std.uu*)_This;
	}

	internal unsafe static std.um* AsUmFromUz(std.TripleSlotL* _This)
	{
		return (std.um*)_This;
	}

	internal unsafe static std.va* AsVaFromVm(std.TripleSlotO* _This)
	{
		return (std.va*)_This;
	}

	internal unsafe static std.un* AsUnFromVb(std.TripleSlotM* _This)
	{
		return (std.un*)_This;
	}

	internal unsafe static ulong MaxSizeUd(std.ud* A_0)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static float* AsFloatFromTn(std.tn* _This)
	{
		return (float*)_This;
	}

	internal unsafe static std.vf* AsVfFromUe(std.ue* _This)
	{
		return (std.vf*)_This;
	}

	internal unsafe static ulong MaxSizeVf(std.vf* A_0)
	{
		return 288230376151711743uL;
	}

	internal unsafe static std.oc* AsOcFromOf(std.TripleSlotP* _This)
	{
		return (std.oc*)_This;
	}

	internal unsafe static std.ve* AsVeFromVd(std.TripleSlotJ* _This)
	{
		return (std.ve*)_This;
	}

	internal unsafe static ulong MaxSizeVe(std.ve* A_0)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static std.vf* AsVfFromVn(std.PairSlotB* _This)
	{
		return (std.vf*)_This;
	}

	internal unsafe static float* AsFloatFromUo(std.uo* _This)
	{
		return (float*)_This;
	}

	internal unsafe static void NoOpUt(std.ut* _This)
	{
	}

	internal unsafe static std.uw* AssignUw(std.uw* __unnamed000, std.ul* _Newval)
	{
		return __unnamed000;
	}

	internal unsafe static std.ve* AssignVe(std.ve* __unnamed000, std.up* _Newval)
	{
		return __unnamed000;
	}

	/// <summary>
	/// Stores the facet pointer held at _Ptr in the slot's first 8 bytes.
	/// </summary>
	internal unsafe static std.SingleLinkA* ConstructImFacet(std.SingleLinkA* __unnamed000, std._Zero_then_variadic_args_t __unnamed001, std._Facet_base** _Ptr)
	{
		*(long*)__unnamed000 = *(long*)_Ptr;
		return __unnamed000;
	}

	internal unsafe static byte** AsBytePtr(byte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards the element and the std.fd argument to fjn. DestroyProperty forwards to fjm the
	/// same way.
	/// </summary>
	internal unsafe static void DestroyElement(std.oa* __unnamed000, tinyply.PlyElement* _Ptr, std.fd* __unnamed002)
	{
		fjn(_Ptr, __unnamed002);
	}

	internal unsafe static tinyply.PlyElement* ReadElementPtr(tinyply.PlyElement** _It)
	{
		return *_It;
	}

	internal unsafe static void DestroyProperty(std.oc* __unnamed000, tinyply.PlyProperty* _Ptr, std.fd* __unnamed002)
	{
		fjm(_Ptr, __unnamed002);
	}

	internal unsafe static tinyply.PlyProperty* AllocProperties(std.oc* _Al, ulong* _Count)
	{
		return AllocPropertiesSized(_Al, (ulong)(*(long*)_Count));
	}

	internal unsafe static tinyply.PlyProperty* ReadPropertyPtr(tinyply.PlyProperty** _It)
	{
		return *_It;
	}

	internal unsafe static void NoOpSbRange(std.sb* _First, std.sb* _Last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNjEqual(std.px* __unnamed000, std.nj* _Left, std.nj* _Right)
	{
		byte b = ((*(nint*)_Left == *(nint*)_Right) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	/// <summary>
	/// Copies the pointer held at _UIt into the iterator. AssignNjFromPtrAlt is identical.
	/// </summary>
	internal unsafe static void AssignNjFromPtr(std.sb* _It, std.nj** _UIt)
	{
		*(long*)_It = *(long*)_UIt;
	}

	internal unsafe static void AssignNjFromPtrAlt(std.sb* _It, std.nj** _UIt)
	{
		*(long*)_It = *(long*)_UIt;
	}

	internal unsafe static uint* AsUintFromTw(std.tw* _Val)
	{
		return (uint*)_Val;
	}

	internal unsafe static tinyply.Type** AsTypePtr(tinyply.Type** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the single byte that holds a Type value. CopyTypeByteAlt does the same and ignores
	/// its std.uu argument.
	/// </summary>
	internal unsafe static void CopyTypeByte(tinyply.Type* _Obj, tinyply.Type* __unnamed001)
	{
		*(sbyte*)_Obj = *(sbyte*)__unnamed001;
	}

	internal unsafe static tinyply.Type* AllocTypes(std.uu* _Al, ulong* _Count)
	{
		return AllocTypesSized(_Al, (ulong)(*(long*)_Count));
	}

	internal unsafe static tinyply.Type* AsTypeRefAlt(tinyply.Type* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void CopyTypeByteAlt(std.uu* __unnamed000, tinyply.Type* _Ptr, tinyply.Type* __unnamed002)
	{
		*(sbyte*)_Ptr = *(sbyte*)__unnamed002;
	}

	/// <summary>
	/// After gru copies the range, returns the destination end as _Dest plus the byte distance from
	/// _First to _Last. For example, _First 0x100, _Last 0x105 and _Dest 0x200 give 0x205. Each
	/// Type here is read as one byte, so that distance is also the element count.
	/// </summary>
	internal unsafe static tinyply.Type* CopyRangeTypes(tinyply.Type* _First, tinyply.Type* _Last, tinyply.Type* _Dest, std.uu* _Al)
	{
		gru(_First, _Last, _Dest);
		return (tinyply.Type*)((nint)_Last - (nint)_First + (nint)_Dest);
	}

	internal unsafe static tinyply.Type* ReadTypePtr(tinyply.Type** _It)
	{
		return *_It;
	}

	internal unsafe static std.wm* SetWmPlyDataThis(std.wm* __unnamed000, tinyply.PlyData** _This_arg)
	{
		*(long*)__unnamed000 = (long)_This_arg;
		return __unnamed000;
	}

	internal unsafe static std.wm* AsWmRef(std.wm* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.vh** AsVhPtrThird(std.vh** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.nj* AllocNj(std.um* _Al, ulong* _Count)
	{
		return AllocNjSized(_Al, (ulong)(*(long*)_Count));
	}

	internal unsafe static std.nj* ReadNjPtr(std.nj** _It)
	{
		return *_It;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PropertyLookup* AllocPropertyLookups(std.va* _Al, ulong* _Count)
	{
		return AllocPropertyLookupsSized(_Al, (ulong)(*(long*)_Count));
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PropertyLookup* AsPropertyLookupPtr(tinyply.PlyFile.PlyFileImpl.PropertyLookup* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PropertyLookup* ReadPropertyLookupPtr(tinyply.PlyFile.PlyFileImpl.PropertyLookup** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Passes the range to foc without reading the allocator. DestroyDj and DestroyPropertyPair
	/// forward their ranges to ebe and fjm the same way.
	/// </summary>
	internal unsafe static void DestroyUcRange(std.un* __unnamed000, std.uc* _Ptr, std.uc* __unnamed002)
	{
		foc(_Ptr, __unnamed002);
	}

	internal unsafe static std.uc* AllocUc(std.un* _Al, ulong* _Count)
	{
		return AllocUcSized(_Al, (ulong)(*(long*)_Count));
	}

	internal unsafe static std.uc* ReadUcPtr(std.uc** _It)
	{
		return *_It;
	}

	internal unsafe static void DestroyDj(std.nt* __unnamed000, std.dj* _Ptr, std.dj* __unnamed002)
	{
		ebe(_Ptr, __unnamed002);
	}

	internal unsafe static std.dj* ReadDjPtr(std.dj** _It)
	{
		return *_It;
	}

	internal unsafe static tinyply.PlyElement** AsElementPtrAlt(tinyply.PlyElement** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyPropertyPair(std.oc* __unnamed000, tinyply.PlyProperty* _Ptr, tinyply.PlyProperty* __unnamed002)
	{
		fjm(_Ptr, __unnamed002);
	}

	internal unsafe static std.sp* AsSpRef(std.sp* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.sq* AsSqRef(std.sq* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.vh** AsVhPtrFourth(std.vh** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.us* ExchangeUs(std.us** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (std.us*)result;
	}

	internal unsafe static tinyply.Type* AsTypeRefThird(tinyply.Type* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void AssignUs(std.us** _Obj, std.us** __unnamed001)
	{
		*(long*)_Obj = *(long*)__unnamed001;
	}

	/// <summary>
	/// Returns true when the two uint keys differ and false when they match: 7 and 7 give false.
	/// IsUintEqualAlt returns the opposite result for the same inputs.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUintEqual(std.uo* __unnamed000, uint* _Keyval1, uint* _Keyval2)
	{
		byte b = ((*(int*)_Keyval1 != *(int*)_Keyval2) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	internal unsafe static void NoOpXf(std.xf* A_0)
	{
	}

	internal unsafe static void NoOpXh(std.xh* A_0)
	{
	}

	/// <summary>
	/// Frees 40 bytes only when _Dealloc is true and otherwise does nothing. DeleteXk uses 32
	/// bytes; DeleteXl and DeleteXm use 40.
	/// </summary>
	internal unsafe static void DeleteXj(std.ProxyStateC* _This, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete(_This, 40uL);
		}
	}

	internal unsafe static void DeleteXk(std.ProxyStateD* _This, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete(_This, 32uL);
		}
	}

	internal unsafe static void DeleteXl(std.ProxyStateB* _This, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete(_This, 40uL);
		}
	}

	internal unsafe static void DeleteXm(std.ProxyStateA* _This, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete(_This, 40uL);
		}
	}

	internal unsafe static tinyply.Type* AllocTypesSized(std.uu* _Al, ulong _Count)
	{
		void* ptr;
		if (_Count == 0L)
		{
			ptr = null;
		}
		else if (_Count >= 4096)
		{
			ptr = ekp(_Count);
		}
		else
		{
			ptr = @new(_Count);
		}
		return (tinyply.Type*)ptr;
	}

	internal unsafe static void SetNjIterator(std.sc* _This, std.nj* _It)
	{
		*(long*)_This = (long)_It;
	}

	internal unsafe static std.nj* AllocNjSized(std.um* _Al, ulong _Count)
	{
		if (_Count > 1152921504606846975uL)
		{
			dyg();
		}
		ulong num = _Count * 16;
		void* ptr;
		if (num == 0L)
		{
			ptr = null;
		}
		else if (num >= 4096)
		{
			ptr = ekp(num);
		}
		else
		{
			ptr = @new(num);
		}
		return (std.nj*)ptr;
	}

	internal unsafe static tinyply.PlyFile.PlyFileImpl.PropertyLookup* AllocPropertyLookupsSized(std.va* _Al, ulong _Count)
	{
		if (_Count > 576460752303423487uL)
		{
			dyg();
		}
		ulong num = _Count * 32;
		void* ptr;
		if (num == 0L)
		{
			ptr = null;
		}
		else if (num >= 4096)
		{
			ptr = ekp(num);
		}
		else
		{
			ptr = @new(num);
		}
		return (tinyply.PlyFile.PlyFileImpl.PropertyLookup*)ptr;
	}

	internal unsafe static std.uc* AllocUcSized(std.un* _Al, ulong _Count)
	{
		if (_Count > 768614336404564650uL)
		{
			dyg();
		}
		ulong num = _Count * 24;
		void* ptr;
		if (num == 0L)
		{
			ptr = null;
		}
		else if (num >= 4096)
		{
			ptr = ekp(num);
		}
		else
		{
			ptr = @new(num);
		}
		return (std.uc*)ptr;
	}

	internal unsafe static std.xn* AsXnRef(std.IntSlotB* _This)
	{
		return (std.xn*)_This;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUintEqualAlt(std.xn* _This, uint* _Left, uint* _Right)
	{
		byte b = ((*(int*)_Left == *(int*)_Right) ? ((byte)1) : ((byte)0));
		return (b != 0) ? true : false;
	}

	internal unsafe static tinyply.PlyProperty* AllocPropertiesSized(std.oc* _Al, ulong _Count)
	{
		if (_Count > 384307168202282325uL)
		{
			dyg();
		}
		ulong num = _Count * 48;
		void* ptr;
		if (num == 0L)
		{
			ptr = null;
		}
		else if (num >= 4096)
		{
			ptr = ekp(num);
		}
		else
		{
			ptr = @new(num);
		}
		return (tinyply.PlyProperty*)ptr;
	}

	internal unsafe static std.va* AssignVaFromAlloc(std.va* _This, std.va* _Al)
	{
		return _This;
	}

	internal unsafe static std.oc* AssignOcFromAlloc(std.oc* _This, std.oc* _Al)
	{
		return _This;
	}

	/// <summary>
	/// Returns _This unchanged without reading A_0.
	/// </summary>
	[SpecialName]
	internal unsafe static std.va* AssignVa(std.va* _This, std.va* A_0)
	{
		return _This;
	}

	/// <summary>
	/// Returns true whatever its argument holds. IsTgTrue does the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTfTrue(tinyply.at.__l5.tf* A_0)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTgTrue(tinyply.at.__l5.tg* A_0)
	{
		return true;
	}
}
