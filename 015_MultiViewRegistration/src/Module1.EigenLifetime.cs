/*
 * Low-level helpers over raw pointers to fixed-shape matrix structures, vectors, and managed
 * handles. Most constructors, destructors, assignments and placement-new overloads either return
 * their argument unchanged or do nothing, and shape queries return a constant for each type. The
 * real work happens in a few places. Pointer slots at offset zero are read and written for map
 * data, nested expressions and vector storage. Element addresses are computed with a stride of
 * four floats, and GCHandle slots bind ManualResetEventSlim and MatchPCMsCommand objects to native
 * structures. The rest are sixteen sums of three nml calls over rotating index triples and a
 * buffer allocator that sizes elements at twelve bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using MultiViewRegistration;

internal partial class Module1
{
    /// <summary>
    /// Copies the first pointer-sized field of A_0 into a, so both structures then point at the
    /// same float data that GetDataPointer(aic*) returns; the floats themselves are not copied, and
    /// a is returned so assignments can chain.
    /// </summary>
    [SpecialName]
    internal unsafe static Eigen.aic* CopyAssignAic(Eigen.aic* a, Eigen.aic* A_0)
    {
        *(nint*)(void*)a = *(nint*)(void*)A_0;
        return a;
    }

    /// <summary>
    /// Leaves a untouched and returns it; no field of A_0 is read, so this assignment moves no
    /// state.
    /// </summary>
    [SpecialName]
    internal unsafe static Eigen.aid* Assign(Eigen.aid* a, Eigen.aid* A_0)
    {
        return a;
    }

    /// <summary>
    /// Like the aid overload: a is returned unchanged and A_0 is ignored.
    /// </summary>
    [SpecialName]
    internal unsafe static Eigen.aif* Assign(Eigen.aif* a, Eigen.aif* A_0)
    {
        return a;
    }

    /// <summary>
    /// Constructors of this shape, here and below, write nothing and return the address they were
    /// given, so the storage keeps whatever bytes it already held.
    /// </summary>
    internal unsafe static Eigen.aih* Construct(Eigen.aih* a)
    {
        return a;
    }

    /// <summary>
    /// Destructors of this shape, here and below, have empty bodies, so calling one on any address,
    /// or twice on the same address, has no effect.
    /// </summary>
    internal unsafe static void Destruct(Eigen.@internal.ais* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ait* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.aiu* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.aiv* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.aiy* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.aiz* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.aja* a)
    {
    }

    internal unsafe static Eigen.@internal.aja* Construct(Eigen.@internal.aja* a)
    {
        return a;
    }

    internal unsafe static Eigen.@internal.aiz* Construct(Eigen.@internal.aiz* a)
    {
        return a;
    }

    internal unsafe static void Destruct(Eigen.@internal.aix* A_0)
    {
    }

    /// <summary>
    /// AsBase overloads reinterpret the same address as the base type with no offset, so the base
    /// data must begin at the first byte of the derived structure; a null input gives a null
    /// result.
    /// </summary>
    internal unsafe static Eigen.@internal.tb* AsBase(Eigen.@internal.aiq.Data* a)
    {
        return (Eigen.@internal.tb*)(void*)a;
    }

    internal unsafe static Eigen.@internal.aiy* Construct(Eigen.@internal.aiy* a)
    {
        return a;
    }

    /// <summary>
    /// Returns a constant and never dereferences a, so a null pointer is accepted.
    /// </summary>
    internal unsafe static long FixedDimension(Eigen.@internal.aia* a)
    {
        return 1L;
    }

    /// <summary>
    /// Reads the pointer held in the first slot of a, the slot CopyAssignAic copies, and returns it
    /// as a float pointer without a null check.
    /// </summary>
    internal unsafe static float* GetDataPointer(Eigen.aic* a)
    {
        return (float*)(nint)(*(nint*)(void*)a);
    }

    /// <summary>
    /// Does nothing with dst, src or the functor, so the destination keeps its previous contents.
    /// </summary>
    internal unsafe static void RunAssignment(Eigen.rg* dst, Eigen.ss* src, Eigen.@internal.xy* A_2)
    {
    }

    /// <summary>
    /// FixedDimension for ss is 3, compared with 1 for aia; the argument is never read.
    /// </summary>
    internal unsafe static long FixedDimension(Eigen.ss* a)
    {
        return 3L;
    }

    internal unsafe static Eigen.@internal.xc* AsBase(Eigen.@internal.air.Data* a)
    {
        return (Eigen.@internal.xc*)(void*)a;
    }

    /// <summary>
    /// Together with Cols below, describes aiv as 3 rows by 1 column regardless of a.
    /// </summary>
    internal unsafe static long Rows(Eigen.@internal.aiv* a)
    {
        return 3L;
    }

    internal unsafe static long Cols(Eigen.@internal.aiv* a)
    {
        return 1L;
    }

    /// <summary>
    /// Placement-new overloads, here and below, return _Where unchanged and ignore the requested
    /// size, so nothing is allocated and the caller must supply storage at least that large.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, aa.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, ce.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    /// <summary>
    /// Copies evv into evq, so it has to run after evv has been set; the other
    /// InitializeStaticField methods follow the same pattern.
    /// </summary>
    internal static void InitializeStaticField1()
    {
        evq = evv;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, cj.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, ab.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, cf.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, at.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal static void InitializeStaticField2()
    {
        ewx = exc;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, ag.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, u.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    /// <summary>
    /// The first pointer-sized slot of an ajn holds a GCHandle stored as an integer, and this
    /// converts it back and casts its target. If the slot is zero, as after FreeEventHandle, the
    /// GCHandle conversion throws, so AllocEventHandle must run first. A null target comes back as
    /// null, and a target of another type makes the cast throw.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static ManualResetEventSlim ReadEventHandle(ajn* a)
    {
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)a);
        return (ManualResetEventSlim)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ajn* WriteEventHandle(ajn* a, ManualResetEventSlim value)
    {
        // Keeps the handle already in the slot and only swaps its target, so the slot value does
        // not change and the new event stays reachable until FreeEventHandle runs.
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)a);
        gCHandle.Target = value;
        return a;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeEventHandle(ajn* A_0)
    {
        // Freeing releases the handle's hold on its target. Zeroing the slot marks it empty so the
        // freed handle value is not reused. Any Read, Write or Free after this needs a new
        // AllocEventHandle.
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)A_0);
        gCHandle.Free();
        *(nint*)(void*)A_0 = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static ajn* AllocEventHandle(ajn* a)
    {
        // Allocates a handle with no target, so ReadEventHandle returns null until
        // WriteEventHandle sets one; the handle value is then written into the slot as a 64-bit
        // number.
        nint handle = (nint)GCHandle.Alloc(null);
        *(long*)(void*)a = (long)handle.ToPointer();
        return a;
    }

    /// <summary>
    /// Uses the same slot layout and rules as the event-handle helpers, but the target is a
    /// MatchPCMsCommand; the required order is Alloc, then Write and Read, then Free.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static MatchPCMsCommand ReadCommandHandle(ajo* a)
    {
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)a);
        return (MatchPCMsCommand)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ajo* WriteCommandHandle(ajo* a, MatchPCMsCommand value)
    {
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)a);
        gCHandle.Target = value;
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeCommandHandle(ajo* A_0)
    {
        // After Free the slot is zero, so a second FreeCommandHandle fails in the GCHandle
        // conversion instead of freeing twice.
        GCHandle gCHandle = (GCHandle)(nint)(*(nint*)(void*)A_0);
        gCHandle.Free();
        *(nint*)(void*)A_0 = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static ajo* AllocCommandHandle(ajo* a)
    {
        // Like AllocEventHandle: the handle starts with a null target and its value goes into the
        // first eight bytes of a.
        nint handle = (nint)GCHandle.Alloc(null);
        *(long*)(void*)a = (long)handle.ToPointer();
        return a;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, bc.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal static void InitializeStaticField3()
    {
        eyv = eza;
    }

    internal unsafe static void Destruct(int* A_0)
    {
    }

    /// <summary>
    /// Stores the address of a in the first slot of b, the slot that NestedExpression and
    /// AssignExpressionImpl later read, and returns b.
    /// </summary>
    internal unsafe static Eigen.ajp* WrapInto(Eigen.sa* a, Eigen.ajp* b)
    {
        *(long*)(void*)b = (long)a;
        return b;
    }

    /// <summary>
    /// Stores the expression pointer in a's first slot. The other ajp methods only read that slot,
    /// so this must run before NestedExpression or AssignExpression.
    /// </summary>
    internal unsafe static Eigen.ajp* Construct(Eigen.ajp* a, Eigen.ri* xpr)
    {
        *(long*)(void*)a = (long)xpr;
        return a;
    }

    internal unsafe static Eigen.ajp* AsBase(Eigen.ajq* a)
    {
        return (Eigen.ajp*)(void*)a;
    }

    internal unsafe static Eigen.ajr* Construct(Eigen.ajr* a)
    {
        return a;
    }

    internal unsafe static Eigen.ajs* Construct(Eigen.ajs* a)
    {
        return a;
    }

    internal unsafe static Eigen.ajt* Construct(Eigen.ajt* a)
    {
        return a;
    }

    /// <summary>
    /// Reads nothing from A_1 and writes nothing to a.
    /// </summary>
    internal unsafe static void ConstructFrom(Eigen.ry* a, Eigen.ajq* A_1)
    {
    }

    /// <summary>
    /// With Cols below, reports ajp as a 4 by 4 expression without reading a.
    /// </summary>
    internal unsafe static long Rows(Eigen.ajp* a)
    {
        return 4L;
    }

    internal unsafe static long Cols(Eigen.ajp* a)
    {
        return 4L;
    }

    /// <summary>
    /// Forwards to AssignExpressionImpl; func is passed along but not used there.
    /// </summary>
    internal unsafe static void AssignExpression(Eigen.ri* dst, Eigen.ajp* src, Eigen.@internal.xy* func)
    {
        AssignExpressionImpl(dst, src, func);
    }

    internal unsafe static void AssignExpressionImpl(Eigen.ri* dst, Eigen.ajp* src, Eigen.@internal.xy* A_2)
    {
        // Reads the nested pointer from src's first slot, stored there by Construct(ajp, ri*) or
        // WrapInto, and hands it with dst to nkj, which does the assignment work.
        nkj(*(nint*)(void*)src, dst);
    }

    internal unsafe static Eigen.ri* NestedExpression(Eigen.ajp* a)
    {
        return (Eigen.ri*)(nint)(*(nint*)(void*)a);
    }

    /// <summary>
    /// Stores only dataPtr in the first slot. Rows and cols are not kept, so the map records no
    /// extent of its own, and GetDataPointer(akc*) returns exactly dataPtr.
    /// </summary>
    internal unsafe static Eigen.akc* ConstructMap(Eigen.akc* a, float* dataPtr, long rows, long cols)
    {
        *(nint*)(void*)a = (nint)dataPtr;
        return a;
    }

    internal unsafe static Eigen.akd* ConstructMap(Eigen.akd* a, float* dataPtr, long rows, long cols)
    {
        *(nint*)(void*)a = (nint)dataPtr;
        return a;
    }

    internal unsafe static Eigen.ake* Construct(Eigen.ake* a)
    {
        return a;
    }

    internal unsafe static Eigen.akf* ConstructMap(Eigen.akf* a, float* dataPtr, long rows, long cols)
    {
        *(nint*)(void*)a = (nint)dataPtr;
        return a;
    }

    internal unsafe static Eigen.akg* Construct(Eigen.akg* a)
    {
        return a;
    }

    internal unsafe static Eigen.akh* Construct(Eigen.akh* a)
    {
        return a;
    }

    internal unsafe static Eigen.aki* Construct(Eigen.aki* a)
    {
        return a;
    }

    internal unsafe static float DeterminantTermA(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 3, 1, 2, 3);
        // The sum runs in double: the second term plus the first, then the third is added, and
        // only the total is narrowed to float, so rounding to float happens once.
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 1, 1, 2, 3) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 3, 1, 2, 1, 2, 3) + num2);
    }

    /// <summary>
    /// Uses the same rotated triples as A; only the fixed triple changes, to 2,3,0.
    /// </summary>
    internal unsafe static float DeterminantTermB(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 3, 2, 3, 0);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 1, 2, 3, 0) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 3, 1, 2, 2, 3, 0) + num2);
    }

    internal unsafe static float DeterminantTermC(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 3, 3, 0, 1);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 1, 3, 0, 1) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 3, 1, 2, 3, 0, 1) + num2);
    }

    internal unsafe static float DeterminantTermD(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 3, 0, 1, 2);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 1, 0, 1, 2) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 3, 1, 2, 0, 1, 2) + num2);
    }

    /// <summary>
    /// Starts the second group, whose rotated triples come from indices 0,1,3: first 0,1,3, then
    /// 3,0,1, then 1,3,0.
    /// </summary>
    internal unsafe static float DeterminantTermE(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 3, 1, 2, 3);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 1, 1, 2, 3) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 1, 3, 0, 1, 2, 3) + num2);
    }

    internal unsafe static float DeterminantTermF(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 3, 2, 3, 0);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 1, 2, 3, 0) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 1, 3, 0, 2, 3, 0) + num2);
    }

    internal unsafe static float DeterminantTermG(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 3, 3, 0, 1);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 1, 3, 0, 1) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 1, 3, 0, 3, 0, 1) + num2);
    }

    internal unsafe static float DeterminantTermH(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 3, 0, 1, 2);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 1, 0, 1, 2) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 1, 3, 0, 0, 1, 2) + num2);
    }

    /// <summary>
    /// Third group: rotations of 3,0,2, with the fixed triples in the same order as before.
    /// </summary>
    internal unsafe static float DeterminantTermI(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 2, 1, 2, 3);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 0, 1, 2, 3) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 0, 2, 3, 1, 2, 3) + num2);
    }

    internal unsafe static float DeterminantTermJ(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 2, 2, 3, 0);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 0, 2, 3, 0) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 0, 2, 3, 2, 3, 0) + num2);
    }

    internal unsafe static float DeterminantTermK(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 2, 3, 0, 1);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 0, 3, 0, 1) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 0, 2, 3, 3, 0, 1) + num2);
    }

    internal unsafe static float DeterminantTermL(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 3, 0, 2, 0, 1, 2);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 2, 3, 0, 0, 1, 2) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 0, 2, 3, 0, 1, 2) + num2);
    }

    /// <summary>
    /// Last group: rotations of 0,1,2; with P's fixed triple also 0,1,2, P's first call gets the
    /// same triple twice.
    /// </summary>
    internal unsafe static float DeterminantTermM(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 2, 1, 2, 3);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 0, 1, 2, 3) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 2, 0, 1, 1, 2, 3) + num2);
    }

    internal unsafe static float DeterminantTermN(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 2, 2, 3, 0);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 0, 2, 3, 0) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 2, 0, 1, 2, 3, 0) + num2);
    }

    internal unsafe static float DeterminantTermO(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 2, 3, 0, 1);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 0, 3, 0, 1) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 2, 0, 1, 3, 0, 1) + num2);
    }

    internal unsafe static float DeterminantTermP(Eigen.ri* matrix)
    {
        double num = (double)nml((Eigen.sa*)(void*)matrix, 0, 1, 2, 0, 1, 2);
        double num2 = (double)nml((Eigen.sa*)(void*)matrix, 1, 2, 0, 0, 1, 2) + num;
        return (float)((double)nml((Eigen.sa*)(void*)matrix, 2, 0, 1, 0, 1, 2) + num2);
    }

    /// <summary>
    /// Touches neither the map nor mapbase.
    /// </summary>
    internal unsafe static void InitializeMap(Eigen.akd* a, void* mapbase)
    {
    }

    internal unsafe static void InitializeMap(Eigen.akf* a, void* mapbase)
    {
    }

    internal unsafe static Eigen.akk* AsBase(Eigen.akn* a)
    {
        return (Eigen.akk*)(void*)a;
    }

    internal unsafe static Eigen.akj* AsBase(Eigen.ako* a)
    {
        return (Eigen.akj*)(void*)a;
    }

    internal unsafe static Eigen.ajw* AsBase(Eigen.akp* a)
    {
        return (Eigen.ajw*)(void*)a;
    }

    internal unsafe static Eigen.ajx* AsBase(Eigen.akq* a)
    {
        return (Eigen.ajx*)(void*)a;
    }

    internal unsafe static Eigen.akr* Construct(Eigen.akr* a)
    {
        return a;
    }

    internal unsafe static Eigen.aks* Construct(Eigen.aks* a)
    {
        return a;
    }

    internal unsafe static Eigen.akt* Construct(Eigen.akt* a)
    {
        return a;
    }

    internal unsafe static Eigen.akl* Construct(Eigen.akl* a)
    {
        return a;
    }

    /// <summary>
    /// The Assign overloads for akt, akl, aku, ake, akg, akh and aki leave a as it was; only the
    /// akd and akf overloads copy a field.
    /// </summary>
    [SpecialName]
    internal unsafe static Eigen.akt* Assign(Eigen.akt* a, Eigen.akt* A_0)
    {
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.akl* Assign(Eigen.akl* a, Eigen.akl* A_0)
    {
        return a;
    }

    /// <summary>
    /// Copies the data pointer from A_0's first slot, so both maps then refer to the same floats;
    /// no float is copied.
    /// </summary>
    [SpecialName]
    internal unsafe static Eigen.akd* Assign(Eigen.akd* a, Eigen.akd* A_0)
    {
        *(nint*)(void*)a = *(nint*)(void*)A_0;
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.aku* Assign(Eigen.aku* a, Eigen.aku* A_0)
    {
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.ake* Assign(Eigen.ake* a, Eigen.ake* A_0)
    {
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.akf* Assign(Eigen.akf* a, Eigen.akf* A_0)
    {
        *(nint*)(void*)a = *(nint*)(void*)A_0;
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.akg* Assign(Eigen.akg* a, Eigen.akg* A_0)
    {
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.akh* Assign(Eigen.akh* a, Eigen.akh* A_0)
    {
        return a;
    }

    [SpecialName]
    internal unsafe static Eigen.aki* Assign(Eigen.aki* a, Eigen.aki* A_0)
    {
        return a;
    }

    internal unsafe static Eigen.akm* Construct(Eigen.akm* a)
    {
        return a;
    }

    internal unsafe static Eigen.aku* Construct(Eigen.aku* a)
    {
        return a;
    }

    internal unsafe static void Destruct(Eigen.@internal.akz* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ala* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alb* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alc* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ald* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ale* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alf* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alg* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alh* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ali* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alj* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alk* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.all* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.alm* a)
    {
    }

    /// <summary>
    /// Reads a base address from the first eight bytes of a and adds the byte offset of (row, col)
    /// in a column-major layout of four rows of 4-byte floats. For row 1, col 2 that is (2*4+1)*4 =
    /// 36 bytes, float index 9. Indices are not range-checked.
    /// </summary>
    internal unsafe static float* ColMajorElementPointer(Eigen.@internal.rv* a, long row, long col)
    {
        return (float*)((col * 4 + row) * 4 + *(long*)(void*)a);
    }

    internal unsafe static Eigen.@internal.alm* Construct(Eigen.@internal.alm* a)
    {
        return a;
    }

    internal unsafe static Eigen.@internal.alk* Construct(Eigen.@internal.alk* a)
    {
        return a;
    }

    internal unsafe static Eigen.ajw* AsBase(Eigen.akj* a)
    {
        return (Eigen.ajw*)(void*)a;
    }

    internal unsafe static Eigen.@internal.all* Construct(Eigen.@internal.all* a)
    {
        return a;
    }

    internal unsafe static long FixedDimension(Eigen.@internal.akb* a)
    {
        return 1L;
    }

    /// <summary>
    /// Returns the data pointer stored by ConstructMap or copied by Assign(akd), unchanged.
    /// </summary>
    internal unsafe static float* GetDataPointer(Eigen.akd* a)
    {
        return (float*)(nint)(*(nint*)(void*)a);
    }

    internal unsafe static Eigen.@internal.alj* Construct(Eigen.@internal.alj* a)
    {
        return a;
    }

    internal unsafe static long FixedDimension(Eigen.@internal.aka* a)
    {
        return 1L;
    }

    internal unsafe static float* GetDataPointer(Eigen.akc* a)
    {
        return (float*)(nint)(*(nint*)(void*)a);
    }

    internal unsafe static Eigen.@internal.xc* AsBase(Eigen.@internal.aky.Data* a)
    {
        return (Eigen.@internal.xc*)(void*)a;
    }

    /// <summary>
    /// Row-major counterpart: for row 1, col 2 the offset is (1*4+2)*4 = 24 bytes, float index 6,
    /// where ColMajorElementPointer would give index 9.
    /// </summary>
    internal unsafe static float* RowMajorElementPointer(Eigen.@internal.ale* a, long row, long col)
    {
        return (float*)((row * 4 + col) * 4 + *(long*)(void*)a);
    }

    /// <summary>
    /// Same arithmetic as ColMajorElementPointer, applied to ali. Since ali reports 4 rows by 1
    /// column below, only col 0 addresses its first four floats.
    /// </summary>
    internal unsafe static float* ColMajorElementPointer2(Eigen.@internal.ali* a, long row, long col)
    {
        return (float*)((col * 4 + row) * 4 + *(long*)(void*)a);
    }

    /// <summary>
    /// Reports alf as 4 rows by 1 column, the same shape as ali, without reading a.
    /// </summary>
    internal unsafe static long Rows(Eigen.@internal.alf* a)
    {
        return 4L;
    }

    internal unsafe static long Cols(Eigen.@internal.alf* a)
    {
        return 1L;
    }

    internal unsafe static long Rows(Eigen.@internal.ali* a)
    {
        return 4L;
    }

    internal unsafe static long Cols(Eigen.@internal.ali* a)
    {
        return 1L;
    }

    internal unsafe static void Destruct(Eigen.@internal.alx* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.ama* A_0)
    {
    }

    internal unsafe static Eigen.ri* AsBase(Eigen.rz* a)
    {
        return (Eigen.ri*)(void*)a;
    }

    internal unsafe static Eigen.@internal.ama* Construct(Eigen.@internal.ama* a)
    {
        return a;
    }

    /// <summary>
    /// Divides in double and narrows the quotient back into *a, so the dividend is overwritten. A
    /// zero divisor raises no exception: 1/0 stores positive infinity and 0/0 stores NaN. The
    /// functor c is not read.
    /// </summary>
    internal unsafe static void DivideInPlace(Eigen.@internal.akv* c, float* a, float* b)
    {
        *a = (float)((double)(*a) / (double)(*b));
    }

    /// <summary>
    /// Linear form of the element address: index 5 lands 20 bytes past the stored base, with no
    /// bounds check.
    /// </summary>
    internal unsafe static float* ElementPointerAtIndex(Eigen.@internal.rv* a, long index)
    {
        return (float*)(index * 4 + *(long*)(void*)a);
    }

    internal unsafe static void Destruct(Eigen.@internal.alz* A_0)
    {
    }

    internal unsafe static void RunAssignment(Eigen.ri* dst, Eigen.wi* src, Eigen.@internal.akv* A_2)
    {
    }

    /// <summary>
    /// Returns the float at the start of a; index is not read, so every index yields that same
    /// value.
    /// </summary>
    internal unsafe static float ReadFloat(Eigen.@internal.alx* a, long index)
    {
        float value = *(float*)(void*)a;
        return value;
    }

    internal unsafe static void Destruct(Eigen.ri* A_0)
    {
    }

    internal unsafe static void Destruct(Eigen.wi* A_0)
    {
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, aj.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal static void InitializeStaticField4()
    {
        fgl = fgq;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, bq.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, av.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal static void InitializeStaticField5()
    {
        fhf = fhk;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, ap.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    /// <summary>
    /// Delegates to sqrtf with no checks of its own.
    /// </summary>
    internal static float Sqrt(float _Xx)
    {
        return sqrtf(_Xx);
    }

    /// <summary>
    /// Returns the largest finite float, about 3.4028235e38.
    /// </summary>
    internal static float MaxFloat()
    {
        return float.MaxValue;
    }

    internal static void InitializeStaticField6()
    {
        fht = fhy;
    }

    /// <summary>
    /// Passes the container and the three float pointers straight to nrd and returns its element
    /// pointer.
    /// </summary>
    internal unsafe static Eigen.rg* EmplaceBack(StandardLibrary.rf* a, float* b, float* c, float* d)
    {
        return nrd(a, b, c, d);
    }

    /// <summary>
    /// Runs nqx on the container first, then releases its 24 bytes with delete only when the low
    /// bit of A_1 is set. A_1 = 1 tears down and frees, while 0 or 2 only tears down. The same
    /// address is returned either way.
    /// </summary>
    internal unsafe static void* DestroyAndFree(StandardLibrary.rf* a, uint A_1)
    {
        nqx(a);
        if ((A_1 & 1) != 0)
        {
            delete(a, 24uL);
        }
        return a;
    }

    /// <summary>
    /// Like Forward, Unfancy, AddressOf and Move further down, this returns its pointer argument
    /// unchanged.
    /// </summary>
    internal unsafe static Eigen.rg* PointerIdentity(Eigen.rg* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// The first pointer slot of rf marks the start of its element storage, read here as an rg
    /// pointer.
    /// </summary>
    internal unsafe static Eigen.rg* DataBegin(StandardLibrary.rf* a)
    {
        return (Eigen.rg*)(nint)(*(nint*)(void*)a);
    }

    internal unsafe static void Destroy(StandardLibrary.rf* a)
    {
        nqx(a);
    }

    /// <summary>
    /// Reinterprets the container address as its allocator, so the allocator view starts at the
    /// container's first byte.
    /// </summary>
    internal unsafe static StandardLibrary.ams* GetAllocator(StandardLibrary.rf* a)
    {
        return (StandardLibrary.ams*)(void*)a;
    }

    internal unsafe static StandardLibrary.ams* GetAllocator(StandardLibrary.amt* a)
    {
        return (StandardLibrary.ams*)(void*)a;
    }

    internal unsafe static float* Forward(float* _Arg)
    {
        return _Arg;
    }

    internal unsafe static Eigen.rg* Unfancy(Eigen.rg* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Touches no element in the range and does not use the allocator.
    /// </summary>
    internal unsafe static void DestroyRange(Eigen.rg* _First, Eigen.rg* _Last, StandardLibrary.ams* _Al)
    {
    }

    internal unsafe static StandardLibrary.ams* Construct(StandardLibrary.ams* a)
    {
        return a;
    }

    internal unsafe static Eigen.amy* Construct(Eigen.amy* a)
    {
        return a;
    }

    internal unsafe static Eigen.amv* Construct(Eigen.amv* a)
    {
        return a;
    }

    internal unsafe static Eigen.amz* Construct(Eigen.amz* a)
    {
        return a;
    }

    /// <summary>
    /// Same as Sqrt, but reads the value through x first, so x must point at a valid float.
    /// </summary>
    internal unsafe static float SquareRootOfPointer(float* x)
    {
        return sqrtf(*x);
    }

    internal unsafe static float SquareRootOfReference(float* x)
    {
        return sqrtf(*x);
    }

    internal unsafe static Eigen.ana* AsBase(Eigen.ane* a)
    {
        return (Eigen.ana*)(void*)a;
    }

    internal unsafe static Eigen.amu* AsBase(Eigen.ang* a)
    {
        return (Eigen.amu*)(void*)a;
    }

    internal unsafe static void OrphanRange(StandardLibrary.rf* a, Eigen.rg* A_1, Eigen.rg* A_2)
    {
    }

    /// <summary>
    /// This is the largest count whose 12-byte total still fits in a ulong: 1537228672809129301 *
    /// 12 = 18446744073709551612, and one more element would pass 2^64 - 1. AllocateBuffer checks
    /// the same bound.
    /// </summary>
    internal unsafe static ulong MaxElementCount(StandardLibrary.rf* a)
    {
        return 1537228672809129301uL;
    }

    internal unsafe static Eigen.anh* Construct(Eigen.anh* a)
    {
        return a;
    }

    internal unsafe static Eigen.@internal.ani* Construct(Eigen.@internal.ani* a)
    {
        return a;
    }

    internal unsafe static Eigen.anb* Construct(Eigen.anb* a)
    {
        return a;
    }

    internal unsafe static Eigen.ank* Construct(Eigen.ank* a)
    {
        return a;
    }

    internal unsafe static StandardLibrary.ams* GetAllocatorConst(StandardLibrary.rf* a)
    {
        return (StandardLibrary.ams*)(void*)a;
    }

    internal unsafe static ulong MaxElementCount(StandardLibrary.ams* A_1)
    {
        return 1537228672809129301uL;
    }

    internal unsafe static Eigen.anm* Construct(Eigen.anm* a)
    {
        return a;
    }

    internal unsafe static Eigen.ann* Construct(Eigen.ann* a)
    {
        return a;
    }

    internal unsafe static Eigen.ano* Construct(Eigen.ano* a)
    {
        return a;
    }

    internal unsafe static StandardLibrary.ams* GetAllocatorConst(StandardLibrary.amt* a)
    {
        return (StandardLibrary.ams*)(void*)a;
    }

    /// <summary>
    /// Reads *x into a local and returns it, so later writes through x do not change the result.
    /// </summary>
    internal unsafe static float DereferenceCopy(float* x)
    {
        float result = *x;
        return result;
    }

    internal unsafe static Eigen.rg* AddressOf(Eigen.rg* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Dereferences _Count, so it must not be null, and asks AllocateBuffer for that many elements.
    /// </summary>
    internal unsafe static Eigen.rg* AllocateCount(StandardLibrary.ams* _Al, ulong* _Count)
    {
        return AllocateBuffer(_Al, *_Count);
    }

    /// <summary>
    /// Reads the rg pointer stored at _It, turning an iterator slot into a raw element pointer.
    /// </summary>
    internal unsafe static Eigen.rg* UnwrapIterator(Eigen.rg** _It)
    {
        return *(Eigen.rg**)_It;
    }

    internal unsafe static void Destruct(StandardLibrary.anp* a)
    {
    }

    internal unsafe static float Dereference(float* x)
    {
        return *x;
    }

    internal unsafe static Eigen.anf* AsBase(Eigen.anr* a)
    {
        return (Eigen.anf*)(void*)a;
    }

    internal unsafe static Eigen.rg* AllocateBuffer(StandardLibrary.ams* a, ulong _Count)
    {
        // Counts above the bound go to lda before the multiply, because a larger count would wrap
        // the 12-byte size product.
        if (_Count > 1537228672809129301uL)
        {
            lda();
        }

        // Each element takes 12 bytes, so 3 elements need 36 bytes; a count of 0 gives 0 and
        // yields null below without calling either allocator.
        ulong num = _Count * 12;
        void* ptr;
        if (num == 0)
        {
            ptr = null;
        }
        else if (num >= 4096)
        {
            // Sizes of 4096 bytes or more go to lhp and smaller ones to @new: 341 elements (4092
            // bytes) use @new, while 342 (4104 bytes) use lhp.
            ptr = lhp(num);
        }
        else
        {
            ptr = @new(num);
        }
        return (Eigen.rg*)ptr;
    }

    /// <summary>
    /// Reports amu as 1 row by 3 columns, the same shape ana and aok report, without reading a.
    /// </summary>
    internal unsafe static long Rows(Eigen.amu* a)
    {
        return 1L;
    }

    internal unsafe static long Cols(Eigen.amu* a)
    {
        return 3L;
    }

    internal unsafe static Eigen.rg* Forward(Eigen.rg* _Arg)
    {
        return _Arg;
    }

    internal unsafe static void Destruct(Eigen.@internal.any* a)
    {
    }

    internal unsafe static void Destruct(Eigen.@internal.anz* a)
    {
    }

    internal unsafe static Eigen.@internal.anz* Construct(Eigen.@internal.anz* a)
    {
        return a;
    }

    internal unsafe static Eigen.@internal.any* Construct(Eigen.@internal.any* a)
    {
        return a;
    }

    internal unsafe static Eigen.rg* Move(Eigen.rg* _Arg)
    {
        return _Arg;
    }

    internal unsafe static Eigen.@internal.anj* AsBase(Eigen.@internal.anu.Data* a)
    {
        return (Eigen.@internal.anj*)(void*)a;
    }

    /// <summary>
    /// Squares in double and narrows: 3 gives 9, but 2e20 gives 4e40, which is beyond float range
    /// and becomes positive infinity when narrowed. A_0 is not read.
    /// </summary>
    internal unsafe static float SquareOfDouble(Eigen.@internal.anj* A_0, float* A_1)
    {
        float num = *A_1;
        return (float)((double)num * (double)num);
    }

    internal unsafe static Eigen.@internal.amw* AsBase(Eigen.@internal.anx.Data* a)
    {
        return (Eigen.@internal.amw*)(void*)a;
    }

    /// <summary>
    /// Subtracts in double before narrowing; A_0, the functor, is not read.
    /// </summary>
    internal unsafe static float DifferenceOf(Eigen.@internal.amw* A_0, float* A_1, float* A_2)
    {
        return (float)((double)(*A_1) - (double)(*A_2));
    }

    internal unsafe static Eigen.rp* Forward(Eigen.rp* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Squares the same way as SquareOfDouble but takes no functor; SquareOfValue and
    /// SquareOfReference below give the identical result.
    /// </summary>
    internal unsafe static float Square(float* x)
    {
        float num = *x;
        return (float)((double)num * (double)num);
    }

    internal unsafe static float SquareOfValue(float* x)
    {
        float num = *x;
        return (float)((double)num * (double)num);
    }

    internal unsafe static float SquareOfReference(float* x)
    {
        float num = *x;
        return (float)((double)num * (double)num);
    }

    internal unsafe static Eigen.td* AsBase(Eigen.ana* a)
    {
        return (Eigen.td*)(void*)a;
    }

    internal unsafe static long Rows(Eigen.ana* a)
    {
        return 1L;
    }

    internal unsafe static long Cols(Eigen.ana* a)
    {
        return 3L;
    }

    internal unsafe static Eigen.aom* Construct(Eigen.aom* a)
    {
        return a;
    }

    internal unsafe static Eigen.@internal.aon* Construct(Eigen.@internal.aon* a)
    {
        return a;
    }

    internal unsafe static Eigen.aoo* Construct(Eigen.aoo* a)
    {
        return a;
    }

    internal unsafe static Eigen.aop* Construct(Eigen.aop* a)
    {
        return a;
    }

    internal unsafe static void Destruct(Eigen.@internal.aou* a)
    {
    }

    internal unsafe static Eigen.@internal.aou* Construct(Eigen.@internal.aou* a)
    {
        return a;
    }

    internal unsafe static Eigen.td* AsBase(Eigen.aok* a)
    {
        return (Eigen.td*)(void*)a;
    }

    internal unsafe static void Destruct(Eigen.@internal.aot* A_0)
    {
    }

    /// <summary>
    /// Leaves dst unchanged and reads neither src nor the functor.
    /// </summary>
    internal unsafe static void RunAssignment(Eigen.rg* dst, Eigen.aok* src, Eigen.@internal.xy* A_2)
    {
    }

    internal unsafe static long Rows(Eigen.aok* a)
    {
        return 1L;
    }

    internal unsafe static long Cols(Eigen.aok* a)
    {
        return 3L;
    }

    internal unsafe static void Destruct(Eigen.@internal.apb* A_0)
    {
    }

    internal unsafe static void RunAssignment(Eigen.rg* dst, Eigen.amu* src, Eigen.@internal.xy* A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, bs.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, cu.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    /// <summary>
    /// Reads the interface pointer stored in apg's first slot; nothing is called on it here.
    /// </summary>
    internal unsafe static SO_Registration.ILibraryStatus* GetLibraryStatus(RENVORA.apg* a)
    {
        return *(SO_Registration.ILibraryStatus**)(void*)a;
    }

    internal unsafe static void* PlacementNew(ulong A_0, void* _Where, cc.__clr_placement_new_t A_2)
    {
        return _Where;
    }

    /// <summary>
    /// Takes the absolute value in double and narrows; the round trip is exact, so NaN stays NaN
    /// and -0 becomes 0.
    /// </summary>
    internal static float fabsf(float _X)
    {
        return (float)Math.Abs((double)_X);
    }
}
