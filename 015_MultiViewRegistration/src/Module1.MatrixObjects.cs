/*
 * Provides the pointer-level primitives behind fixed-size float matrix and vector objects. It also
 * bridges native-style progress callbacks to a managed user-interface object. Most object helpers
 * either return the pointer they receive or reinterpret it as another type at the same address, so
 * construction, base access and many assignments move no data. Two layouts appear: objects whose
 * floats sit inline at their own address (the Data and ConstData casts), and views whose first
 * pointer-sized slot holds a float pointer written by a Construct overload and read back by
 * ElementAt. Shape, size and stride queries return a fixed number per type rather than reading
 * stored fields. Progress reporting needs ConstructProgressContext, then SetTarget, then any
 * number of ReportProgress calls, and finally DestroyProgressContext, all sharing the GC handle
 * kept in the context's first slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Eigen;
using Eigen.@internal;
using MultiViewRegistration;

using ptrdiff_t = System.Int64;

unsafe internal partial class Module1
{
    /// <summary>
    /// Absolute value through Math.Abs; a NaN argument comes back as NaN.
    /// </summary>
    internal static float abs(float _Xx)
    {
        return (float)Math.Abs(_Xx);
    }
    /// <summary>
    /// Returns the smallest positive normalized single-precision value, 2^-126; nonzero magnitudes
    /// below it are subnormal.
    /// </summary>
    internal static float FloatMin()
    {
        return 1.17549435E-38f;
    }
    /// <summary>
    /// Returns the single-precision machine epsilon, 2^-23, which is the gap between 1 and the next
    /// larger float; Precision returns the same number.
    /// </summary>
    internal static float FloatEpsilon()
    {
        return 1.1920929E-07f;
    }
    /// <summary>
    /// Exact comparison of the pointed-to floats: NaN never equals itself, and 0 equals -0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreEqual(float* x, float* y)
    {
        return *x == *y;
    }
    /// <summary>
    /// Copies the current value of fqg into fqb.
    /// </summary>
    internal static void InitializeStaticValue()
    {
        fqb = fqg;
    }
    /// <summary>
    /// userData must point at a context built by ConstructProgressContext whose handle already has
    /// a target from SetTarget, because the handle starts with a null target and the Progress
    /// assignment needs an object. The value is passed through unchanged, and the return is always
    /// 1.
    /// </summary>
    internal static unsafe int ReportProgress(int iProgress, void* userData)
    {
        var ui = GetTarget((GcHandleRef*)(userData));
        ui.Progress = iProgress;
        return 1;
    }
    internal static unsafe void Initialize(apj* self)
    {
    }
    internal static unsafe void Initialize(apk* self)
    {
    }
    /// <summary>
    /// Allocates the GC handle in place inside the context and returns the same pointer. Each call
    /// should be paired with DestroyProgressContext, since a normal handle keeps its target alive
    /// until it is freed.
    /// </summary>
    internal static unsafe ProgressCallbackContext* ConstructProgressContext(ProgressCallbackContext* self)
    {
        AllocateHandle((GcHandleRef*)(self));
        return self;
    }
    /// <summary>
    /// Frees the handle and zeroes its slot, after which the context can no longer reach the
    /// user-interface object.
    /// </summary>
    internal static unsafe void DestroyProgressContext(ProgressCallbackContext* self)
    {
        FreeHandle((GcHandleRef*)(self));
    }
    /// <summary>
    /// Reinterprets the apl pointer as its apm base at the same address, with no offset applied.
    /// </summary>
    internal static unsafe apm* AsBase(apl* self)
    {
        return (apm*)(self);
    }
    /// <summary>
    /// Runs oaa on the apm view of the object and returns the original pointer. This is the only
    /// Construct overload here that calls other code.
    /// </summary>
    internal static unsafe apl* Construct(apl* self)
    {
        oaa((apm*)(self));
        return self;
    }
    internal static unsafe tk* AsBase(apk* self)
    {
        return (tk*)(self);
    }
    internal static unsafe void Initialize(apn* self)
    {
    }
    /// <summary>
    /// Reads the handle stored as an IntPtr in the first pointer-sized slot and returns its target
    /// cast to AbstractUserInterface. A zeroed slot makes the GCHandle conversion throw
    /// InvalidOperationException, and a target of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe AbstractUserInterface GetTarget(GcHandleRef* self)
    {
        IntPtr ptr = *(IntPtr*)self;
        GCHandle gcHandle = (GCHandle)ptr;
        return (AbstractUserInterface)gcHandle.Target;
    }
    /// <summary>
    /// Replaces the target of the existing handle instead of allocating a new one, so the slot
    /// value stays the same and every holder of it sees the new object. Passing null drops the
    /// handle's hold on the previous object.
    /// </summary>
    [DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe GcHandleRef* SetTarget(GcHandleRef* self, AbstractUserInterface t)
    {
        IntPtr ptr = *(IntPtr*)self;
        GCHandle gcHandle = (GCHandle)ptr;
        gcHandle.Target = t;
        return self;
    }
    /// <summary>
    /// Frees the handle and then writes IntPtr.Zero into the slot. A later GetTarget, SetTarget or
    /// FreeHandle on the same context therefore throws from the GCHandle conversion instead of
    /// reaching a freed handle.
    /// </summary>
    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandle(GcHandleRef* self)
    {
        IntPtr ptr = *(IntPtr*)self;
        GCHandle gcHandle = (GCHandle)ptr;
        gcHandle.Free();
        *(IntPtr*)self = IntPtr.Zero;
    }
    /// <summary>
    /// GCHandle.Alloc(null) creates a normal handle with no target yet. Its IntPtr form overwrites
    /// whatever the slot held, and the earlier value is not freed.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe GcHandleRef* AllocateHandle(GcHandleRef* self)
    {
        var ptr = GCHandle.Alloc(null);
        *(IntPtr*)self = (IntPtr)ptr;
        return self;
    }
    /// <summary>
    /// Same exact comparison as the two-pointer AreEqual; self is never read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreEqual(StandardLibrary.pl* self, float* _Left, float* _Right)
    {
        return *_Left == *_Right;
    }
    internal static void NoOpA()
    {
    }
    /// <summary>
    /// Construct overloads that only return self leave the memory exactly as given and return the
    /// same pointer, so the call can be chained.
    /// </summary>
    internal static unsafe apm* Construct(apm* self)
    {
        return self;
    }
    internal static unsafe void Reinitialize(apk* self)
    {
    }
    internal static void NoOpB()
    {
    }
    internal static unsafe apz* Construct(apz* self)
    {
        return self;
    }
    internal static void NoOpC()
    {
    }
    internal static unsafe apn* Construct(apn* self)
    {
        return self;
    }
    internal static unsafe aqb* Construct(aqb* self)
    {
        return self;
    }
    internal static unsafe aqc* Construct(aqc* self)
    {
        return self;
    }
    internal static unsafe aqd* Construct(aqd* self)
    {
        return self;
    }
    internal static unsafe aql* Construct(aql* self)
    {
        return self;
    }
    /// <summary>
    /// Stores dataPtr in the view's first pointer-sized slot, and ElementAt(aqm) reads it back.
    /// rows and cols are not recorded, so the view's shape comes only from its type.
    /// </summary>
    internal static unsafe aqm* Construct(aqm* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    /// <summary>
    /// vq keeps its floats inline, so the object's own address is its first coefficient.
    /// </summary>
    internal static unsafe float* Data(vq* self)
    {
        return (float*)self;
    }
    internal static unsafe aqn* Construct(aqn* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe aqo* Construct(aqo* self)
    {
        return self;
    }
    internal static unsafe aqp* Construct(aqp* self)
    {
        return self;
    }
    /// <summary>
    /// Reinterprets the vl object as tk and uses the tk overload.
    /// </summary>
    internal static unsafe float Determinant(vl* self)
    {
        return Determinant((tk*)self);
    }
    /// <summary>
    /// Stores the matrix address in the wrapper's first slot without copying any coefficients, so
    /// the matrix must stay alive while the wrapper is used.
    /// </summary>
    internal static unsafe aqs* WrapInto(wb* matrix, aqs* self)
    {
        *(IntPtr*)self = (IntPtr)matrix;
        return self;
    }
    /// <summary>
    /// Same value as FloatEpsilon, 2^-23.
    /// </summary>
    internal static float Precision()
    {
        return 1.1920929E-07f;
    }
    /// <summary>
    /// Release overloads receive a memory pointer but neither free nor touch it.
    /// </summary>
    internal static unsafe void Release(aqn* self, void* memory)
    {
    }
    internal static unsafe ari* Construct(ari* self)
    {
        return self;
    }
    /// <summary>
    /// Returns true without reading matrix, source, rows or cols and without writing to value, so
    /// *value keeps whatever it held before the call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Evaluate(tk* matrix, apj* source, ptrdiff_t rows, ptrdiff_t cols, float* value)
    {
        return true;
    }
    /// <summary>
    /// Combines three oei results on the same object with signs +, -, +. The first index is 0, 1
    /// and 2 in turn, followed by the remaining two indices in ascending order. The sum is computed
    /// in double and narrowed to float at the end; for results 2, 5 and 1 it is 2 - 5 + 1 = -2.
    /// </summary>
    internal static unsafe float Determinant(tk* m)
    {
        return (float)((double)(oei((vl*)m, 0, 1, 2)) - (double)(oei((vl*)m, 1, 0, 2)) + oei((vl*)m, 2, 0, 1));
    }
    internal static unsafe apm* AsBase(arf* self)
    {
        return (apm*)(self);
    }
    internal static unsafe apm* AsExpression(arf* self)
    {
        return (apm*)(self);
    }
    /// <summary>
    /// The arp and arq Evaluate overloads always return false and touch neither source nor matrix.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Evaluate(arp* self, apj* source, tk* matrix)
    {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Evaluate(arq* self, apj* source, tk* matrix)
    {
        return false;
    }
    /// <summary>
    /// AsBase, AsExpression and AsDerived casts return the same address under another pointer type,
    /// with no type check and no data movement.
    /// </summary>
    internal static unsafe aqt* AsBase(ard* self)
    {
        return (aqt*)(self);
    }
    internal static unsafe aqy* AsBase(arr* self)
    {
        return (aqy*)(self);
    }
    internal static unsafe aqx* AsBase(ars* self)
    {
        return (aqx*)(self);
    }
    internal static unsafe aqu* AsBase(aqw* self)
    {
        return (aqu*)(self);
    }
    /// <summary>
    /// Same effect as WrapInto with the arguments swapped: the tk address goes into the first slot.
    /// </summary>
    internal static unsafe aqs* Construct(aqs* self, tk* matrix)
    {
        *(IntPtr*)self = (IntPtr)matrix;
        return self;
    }
    internal static unsafe aqs* AsBase(art* self)
    {
        return (aqs*)(self);
    }
    internal static unsafe apu* AsBase(arv* self)
    {
        return (apu*)(self);
    }
    internal static unsafe aqq* AsBase(aqr* self)
    {
        return (aqq*)(self);
    }
    internal static unsafe arx* Construct(arx* self)
    {
        return self;
    }
    internal static unsafe arc* Construct(arc* self)
    {
        return self;
    }
    internal static unsafe ary* Construct(ary* self)
    {
        return self;
    }
    internal static unsafe arb* Construct(arb* self)
    {
        return self;
    }
    internal static unsafe arz* Construct(arz* self)
    {
        return self;
    }
    internal static unsafe asa* Construct(asa* self)
    {
        return self;
    }
    internal static unsafe aqz* Construct(aqz* self)
    {
        return self;
    }
    internal static unsafe asb* Construct(asb* self)
    {
        return self;
    }
    internal static unsafe asc* Construct(asc* self)
    {
        return self;
    }
    internal static unsafe asd* Construct(asd* self)
    {
        return self;
    }
    /// <summary>
    /// Copies only the stored pointer, so afterwards both views address the same coefficients and a
    /// write through one is visible through the other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aqs* Assign(aqs* self, aqs* other)
    {
        *(IntPtr*)self = *(IntPtr*)other;
        return self;
    }
    internal static unsafe ase* Construct(ase* self)
    {
        return self;
    }
    internal static unsafe aqv* Construct(aqv* self)
    {
        return self;
    }
    /// <summary>
    /// Unlike the pointer-copying overloads, this Assign returns self without reading other; the
    /// aqv, asf and many later Assign overloads behave the same way.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ase* Assign(ase* self, ase* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aqv* Assign(aqv* self, aqv* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe asf* Assign(asf* self, asf* other)
    {
        return self;
    }
    /// <summary>
    /// apz has a fixed 4 x 4 shape, and Data(apz) treats the object itself as 16 inline floats.
    /// </summary>
    internal static unsafe ptrdiff_t Rows(apz* self)
    {
        return 4;
    }
    internal static unsafe ptrdiff_t Cols(apz* self)
    {
        return 4;
    }
    internal static unsafe float* Data(aqc* self)
    {
        return (float*)self;
    }
    /// <summary>
    /// Shape constants that take no object; they give the same 4 x 4 as apz and arf.
    /// </summary>
    internal static ptrdiff_t MatrixRows()
    {
        return 4;
    }
    internal static ptrdiff_t MatrixCols()
    {
        return 4;
    }
    internal static unsafe ash* Construct(ash* self)
    {
        return self;
    }
    internal static unsafe asi* Construct(asi* self)
    {
        return self;
    }
    internal static unsafe asj* Construct(asj* self)
    {
        return self;
    }
    internal static unsafe are* Construct(are* self)
    {
        return self;
    }
    internal static unsafe asf* Construct(asf* self)
    {
        return self;
    }
    internal static unsafe apu* AsExpression(arv* self)
    {
        return (apu*)(self);
    }
    internal static unsafe ask* Construct(ask* self)
    {
        return self;
    }
    internal static unsafe asl* Construct(asl* self)
    {
        return self;
    }
    internal static unsafe asm* Construct(asm* self)
    {
        return self;
    }
    internal static unsafe asn* Construct(asn* self)
    {
        return self;
    }
    /// <summary>
    /// Pointer-only copy, as for aqs: both views end up sharing one data pointer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aqn* Assign(aqn* self, aqn* other)
    {
        *(IntPtr*)self = *(IntPtr*)other;
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aqo* Assign(aqo* self, aqo* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aqp* Assign(aqp* self, aqp* other)
    {
        return self;
    }
    internal static unsafe aso* Construct(aso* self)
    {
        return self;
    }
    internal static unsafe asp* Construct(asp* self)
    {
        return self;
    }
    /// <summary>
    /// Returns self unchanged; rows and cols are ignored.
    /// </summary>
    internal static unsafe ud* ForwardUdPointer(ud* self, ptrdiff_t rows, ptrdiff_t cols)
    {
        return self;
    }
    /// <summary>
    /// Swaps through a temporary; when both pointers address the same float, the value is left as
    /// it was.
    /// </summary>
    internal static unsafe void Swap(float* _Left, float* _Right)
    {
        float _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }
    /// <summary>
    /// Returns *right only when *left &lt; *right is true. Ties therefore return *left, and a NaN
    /// on either side makes the comparison false, so Max(NaN, 1) is NaN while Max(1, NaN) is 1.
    /// </summary>
    internal static unsafe float Max(float* left, float* right)
    {
        return *left < *right ? *right : *left;
    }
    /// <summary>
    /// Returns *second when *mask compares equal to zero, otherwise *first. -0 counts as zero and
    /// NaN as nonzero; for mask 0.5, first 3 and second 7 the result is 3.
    /// </summary>
    internal static unsafe float Select(float* mask, float* first, float* second)
    {
        return *mask == 0 ? *second : *first;
    }
    internal static unsafe vl* Self(vl* mat)
    {
        return mat;
    }
    /// <summary>
    /// Delegates to okh on the same pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Predicate(float* x)
    {
        return okh(x);
    }
    /// <summary>
    /// Same tie and NaN behaviour as Max: a NaN in y returns *x.
    /// </summary>
    internal static unsafe float Maximum(float* x, float* y)
    {
        return *x < *y ? *y : *x;
    }
    /// <summary>
    /// Calls okw with the source first and the destination, viewed as aro, second, then returns
    /// that destination view so calls can be chained.
    /// </summary>
    internal static unsafe aro* AssignFrom(atd* self, tn* other)
    {
        okw(other, (aro*)(self));
        return (aro*)(self);
    }
    /// <summary>
    /// Read and Load each dereference once and return a copy of the float, so a later change to *x
    /// does not affect the result.
    /// </summary>
    internal static unsafe float Read(float* x)
    {
        float x_ = *x;
        return x_;
    }
    internal static unsafe float Load(float* x)
    {
        return *x;
    }
    /// <summary>
    /// Destroy overloads leave the object's memory untouched.
    /// </summary>
    internal static unsafe void Destroy(atm* self)
    {
    }
    internal static unsafe atn* Construct(atn* self)
    {
        return self;
    }
    /// <summary>
    /// Same zero test as Select: a mask of 0 or -0 picks second, and anything else, including NaN,
    /// picks first.
    /// </summary>
    internal static unsafe float SelectValue(float* mask, float* first, float* second)
    {
        return *mask == 0 ? *second : *first;
    }
    internal static unsafe ath* AsBase(atp* self)
    {
        return (ath*)(self);
    }
    internal static unsafe ate* AsBase(atq* self)
    {
        return (ate*)(self);
    }
    internal static unsafe aro* AsBase(atr* self)
    {
        return (aro*)(self);
    }
    internal static unsafe aro* AsExpression(atr* self)
    {
        return (aro*)(self);
    }
    internal static unsafe arn* AsBase(ats* self)
    {
        return (arn*)(self);
    }
    internal static unsafe aru* AsBase(att* self)
    {
        return (aru*)(self);
    }
    internal static unsafe float* Data(ari* self)
    {
        return (float*)self;
    }
    internal static unsafe asu* AsBase(atu* self)
    {
        return (asu*)(self);
    }
    internal static unsafe asx* AsBase(aty* self)
    {
        return (asx*)(self);
    }
    internal static unsafe arw* AsBase(aua* self)
    {
        return (arw*)(self);
    }
    internal static unsafe asr* AsBase(aub* self)
    {
        return (asr*)(self);
    }
    internal static unsafe void Destroy(arp* self, apj* source)
    {
    }
    internal static unsafe void Destroy(arq* self, apj* source)
    {
    }
    internal static unsafe ara* AsBase(auc* self)
    {
        return (ara*)(self);
    }
    /// <summary>
    /// arv is a fixed 1 x 3 row, and Size(arv) below returns the matching 3.
    /// </summary>
    internal static unsafe ptrdiff_t Rows(arv* self)
    {
        return 1;
    }
    internal static unsafe ptrdiff_t Cols(arv* self)
    {
        return 3;
    }
    internal static unsafe apu* AsDerived(arv* self)
    {
        return (apu*)(self);
    }
    /// <summary>
    /// Ignores size; ro's storage is not reallocated or changed.
    /// </summary>
    internal static unsafe void Resize(ro* self, ptrdiff_t size)
    {
    }
    internal static unsafe auf* Construct(auf* self)
    {
        return self;
    }
    internal static unsafe aug* Construct(aug* self)
    {
        return self;
    }
    internal static unsafe ati* Construct(ati* self)
    {
        return self;
    }
    internal static unsafe auh* Construct(auh* self)
    {
        return self;
    }
    internal static unsafe aui* Construct(aui* self)
    {
        return self;
    }
    internal static unsafe atg* Construct(atg* self)
    {
        return self;
    }
    internal static unsafe auj* Construct(auj* self)
    {
        return self;
    }
    internal static unsafe auk* Construct(auk* self)
    {
        return self;
    }
    internal static unsafe aul* Construct(aul* self)
    {
        return self;
    }
    internal static unsafe aum* Construct(aum* self)
    {
        return self;
    }
    internal static unsafe aun* Construct(aun* self)
    {
        return self;
    }
    internal static unsafe auo* Construct(auo* self)
    {
        return self;
    }
    internal static unsafe aup* Construct(aup* self)
    {
        return self;
    }
    internal static unsafe auq* Construct(auq* self)
    {
        return self;
    }
    internal static unsafe aur* Construct(aur* self)
    {
        return self;
    }
    internal static unsafe ass* Construct(ass* self)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aum* Assign(aum* self, aum* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aup* Assign(aup* self, aup* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe auw* Assign(auw* self, auw* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe aux* Assign(aux* self, aux* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe auz* Assign(auz* self, auz* other)
    {
        *(IntPtr*)self = *(IntPtr*)other;
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe asy* Assign(asy* self, asy* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe atd* Assign(atd* self, atd* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ava* Assign(ava* self, ava* other)
    {
        return self;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe avb* Assign(avb* self, avb* other)
    {
        return self;
    }
    /// <summary>
    /// Reads the first pointer-sized field of atm as an atn pointer, so atm refers to an atn rather
    /// than containing one.
    /// </summary>
    internal static unsafe atn* Nested(atm* self)
    {
        return *(atn**)self;
    }
    internal static void NoOpD()
    {
    }
    internal static unsafe ato* Construct(ato* self)
    {
        return self;
    }
    /// <summary>
    /// ato holds two floats: Rows and Size both return 2, and Data and ConstData give its inline
    /// storage.
    /// </summary>
    internal static unsafe ptrdiff_t Rows(ato* self)
    {
        return 2;
    }
    internal static unsafe float* Data(avc* self)
    {
        return (float*)self;
    }
    /// <summary>
    /// VectorRows and VectorCols both return 2.
    /// </summary>
    internal static ptrdiff_t VectorRows()
    {
        return 2;
    }
    internal static ptrdiff_t VectorCols()
    {
        return 2;
    }
    internal static unsafe ave* Construct(ave* self)
    {
        return self;
    }
    internal static unsafe avf* Construct(avf* self)
    {
        return self;
    }
    internal static unsafe ark* Construct(ark* self)
    {
        return self;
    }
    internal static unsafe ata* Construct(ata* self)
    {
        return self;
    }
    internal static unsafe auw* Construct(auw* self)
    {
        return self;
    }
    internal static unsafe asw* Construct(asw* self)
    {
        return self;
    }
    internal static unsafe aux* Construct(aux* self)
    {
        return self;
    }
    internal static unsafe avi* Construct(avi* self)
    {
        return self;
    }
    /// <summary>
    /// aqn is a 1 x 3 view whose floats are reached through the pointer stored by Construct(aqn).
    /// </summary>
    internal static unsafe ptrdiff_t Rows(aqn* self)
    {
        return 1;
    }
    internal static unsafe ptrdiff_t Cols(aqn* self)
    {
        return 3;
    }
    internal static unsafe avj* Construct(avj* self)
    {
        return self;
    }
    internal static unsafe float* ConstData(avc* self)
    {
        return (float*)self;
    }
    internal static unsafe avc* Construct(avc* self)
    {
        return self;
    }
    internal static unsafe avl* Construct(avl* self)
    {
        return self;
    }
    internal static unsafe avq* Construct(avq* self)
    {
        return self;
    }
    /// <summary>
    /// Pointer-only Construct: with no rows or cols parameters, the shape is fixed entirely by the
    /// type.
    /// </summary>
    internal static unsafe avr* Construct(avr* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe auy* Construct(auy* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe avs* Construct(avs* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    /// <summary>
    /// Delegates to the aqd overload, giving 4. Combined with an inner stride of 1, consecutive
    /// inner elements are adjacent and each outer step skips 4 floats.
    /// </summary>
    internal static unsafe ptrdiff_t OuterStride(apm* self)
    {
        return OuterStride((aqd*)(self));
    }
    internal static unsafe ptrdiff_t InnerStride(apm* self)
    {
        return 1;
    }
    internal static unsafe float* Data(apz* self)
    {
        return (float*)self;
    }
    internal static unsafe asy* Construct(asy* self)
    {
        return self;
    }
    internal static unsafe avu* Construct(avu* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe avv* Construct(avv* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe auz* Construct(auz* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe avw* Construct(avw* self, float* dataPtr)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe ava* Construct(ava* self)
    {
        return self;
    }
    /// <summary>
    /// Fixed outer stride of 4 floats, matching the 4-row shape used by apz and arf.
    /// </summary>
    internal static unsafe ptrdiff_t OuterStride(aqd* self)
    {
        return 4;
    }
    internal static unsafe float* Data(ro* self)
    {
        return (float*)self;
    }
    internal static unsafe avy* Construct(avy* self)
    {
        return self;
    }
    internal static unsafe atd* Construct(atd* self)
    {
        return self;
    }
    internal static unsafe atf* Construct(atf* self)
    {
        return self;
    }
    /// <summary>
    /// Stores dataPtr only; the 3 x 1 shape comes from Rows(avz) and Cols(avz), not from rows and
    /// cols.
    /// </summary>
    internal static unsafe avz* Construct(avz* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe atk* Construct(atk* self)
    {
        return self;
    }
    internal static unsafe avb* Construct(avb* self)
    {
        return self;
    }
    internal static unsafe awa* Construct(awa* self)
    {
        return self;
    }
    /// <summary>
    /// 16 is Rows times Cols for the 4 x 4 arf.
    /// </summary>
    internal static unsafe ptrdiff_t Size(arf* self)
    {
        return 16;
    }
    internal static unsafe ptrdiff_t Rows(arf* self)
    {
        return 4;
    }
    internal static unsafe ptrdiff_t Cols(arf* self)
    {
        return 4;
    }
    internal static unsafe awc* Construct(awc* self)
    {
        return self;
    }
    internal static unsafe awd* Construct(awd* self)
    {
        return self;
    }
    internal static unsafe awe* Construct(awe* self)
    {
        return self;
    }
    internal static unsafe atc* Construct(atc* self)
    {
        return self;
    }
    /// <summary>
    /// Returns the argument pointer unchanged.
    /// </summary>
    internal static unsafe float* Forward(float* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Reads the value once and returns Math.Abs of it; the copies through local variables do not
    /// change the value.
    /// </summary>
    internal static unsafe float AbsoluteValue(float* x)
    {
        float x_ = *x;
        float x_1 = x_;
        float x_2 = x_1;
        return Math.Abs(x_2);
    }
    /// <summary>
    /// Ignores value without dereferencing it, so the result is 0 even for a null pointer;
    /// ZeroValue does the same.
    /// </summary>
    internal static unsafe float Zero(float* value)
    {
        return 0;
    }
    /// <summary>
    /// The Assign overloads into ro, vq and ry leave the destination untouched.
    /// </summary>
    internal static unsafe void Assign(ro* self, aqr* other)
    {
    }
    internal static unsafe void Assign(vq* self, aqw* other)
    {
    }
    internal static unsafe void Assign(vq* self, ard* other)
    {
    }
    internal static unsafe void Assign(ro* self, ang* other)
    {
    }
    /// <summary>
    /// Dereferences once and returns a copy of the integer.
    /// </summary>
    internal static unsafe ptrdiff_t Read(ptrdiff_t* x)
    {
        return *x;
    }
    /// <summary>
    /// Same choice as Max, but returns the winning pointer instead of its value. The result aliases
    /// one input, and ties give _Left.
    /// </summary>
    internal static unsafe float* MaxPointer(float* _Left, float* _Right)
    {
        return *_Left < *_Right ? _Right : _Left;
    }
    internal static unsafe void Assign(ry* self, arf* other)
    {
    }
    internal static void NoOpE()
    {
    }
    /// <summary>
    /// None of these Release overloads frees or modifies memory.
    /// </summary>
    internal static unsafe void Release(atx* self, void* memory)
    {
    }
    internal static unsafe void Release(avv* self, void* memory)
    {
    }
    internal static unsafe void Release(auz* self, void* memory)
    {
    }
    internal static unsafe void Release(avw* self, void* memory)
    {
    }
    internal static unsafe void Release(avz* self, void* memory)
    {
    }
    internal static unsafe void Release(awb* self, void* memory)
    {
    }
    internal static unsafe void Destroy(awq* self)
    {
    }
    internal static unsafe void Destroy(awr* self)
    {
    }
    internal static unsafe void Destroy(awu* self)
    {
    }
    internal static unsafe float ZeroValue(float* value)
    {
        return 0;
    }
    /// <summary>
    /// Reads the data pointer written by Construct(avu) and steps index times the stride reported
    /// by onl for the same object. index is not checked against any size.
    /// </summary>
    internal static unsafe float* ElementAt(avu* self, ptrdiff_t index)
    {
        var arrayStart = *(float**)self;
        return arrayStart
            + index * onl((axj*)self);
    }
    /// <summary>
    /// awx has size 3, matching its Rows of 3 and Cols of 1.
    /// </summary>
    internal static unsafe ptrdiff_t Size(awx* self)
    {
        return 3;
    }
    internal static unsafe aud* AsBase(awx* self)
    {
        return (aud*)(self);
    }
    internal static unsafe ud* AsBase(axa* self)
    {
        return (ud*)(self);
    }
    internal static unsafe ptrdiff_t Rows(axb* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(axb* self)
    {
        return 1;
    }
    internal static unsafe atj* AsBase(axb* self)
    {
        return (atj*)(self);
    }
    /// <summary>
    /// Reads the first inline float of ari, at the same address Data(ari) returns.
    /// </summary>
    internal static unsafe float FirstCoefficient(ari* self)
    {
        return *((float*)(self));
    }
    internal static unsafe asz* AsBase(axc* self)
    {
        return (asz*)(self);
    }
    internal static unsafe asv* AsBase(axd* self)
    {
        return (asv*)(self);
    }
    /// <summary>
    /// aqt and aqu both report a fixed 3 x 3 shape.
    /// </summary>
    internal static unsafe ptrdiff_t Rows(aqt* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(aqt* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Rows(aqu* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(aqu* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t InnerStride(aqk* self)
    {
        return 1;
    }
    /// <summary>
    /// The offset is index times InnerStride(axl), which is 1, so index 2 addresses the third float
    /// after the stored pointer; no bounds check applies.
    /// </summary>
    internal static unsafe float* ElementAt(aqm* self, ptrdiff_t index)
    {
        var arrayStart = *(float**)self;
        return arrayStart
            + index * InnerStride((axl*)self);
    }
    internal static unsafe ptrdiff_t Size(arv* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Rows(aqq* self)
    {
        return 1;
    }
    internal static unsafe ptrdiff_t Cols(aqq* self)
    {
        return 3;
    }
    internal static unsafe void Destroy(axe* self)
    {
    }
    internal static unsafe axf* Construct(axf* self)
    {
        return self;
    }
    internal static unsafe axg* Construct(axg* self)
    {
        return self;
    }
    internal static unsafe void Destroy(axh* self)
    {
    }
    /// <summary>
    /// Column-major addressing with two rows per column: offset = col * 2 + row. So (row 1, col 0)
    /// is offset 1 and (row 0, col 1) is offset 2; neither index is checked.
    /// </summary>
    internal static unsafe float* ElementAt(axh* self, ptrdiff_t row, ptrdiff_t col)
    {
        var arrayStart = *(float**)self;
        return arrayStart
            + (col * 2 + row);
    }
    internal static unsafe void Destroy(axi* self)
    {
    }
    internal static unsafe ptrdiff_t Rows(awx* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(awx* self)
    {
        return 1;
    }
    internal static unsafe atn* AsBase(axk* self)
    {
        return (atn*)(self);
    }
    internal static unsafe atn* AsExpression(axk* self)
    {
        return (atn*)(self);
    }
    internal static unsafe ptrdiff_t Rows(avv* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(avv* self)
    {
        return 1;
    }
    internal static unsafe atj* AsExpression(axb* self)
    {
        return (atj*)(self);
    }
    internal static unsafe ast* Construct(ast* self)
    {
        return self;
    }
    /// <summary>
    /// aqs, which wraps a tk pointer, reports 3 rows.
    /// </summary>
    internal static unsafe ptrdiff_t Rows(aqs* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t InnerStride(axl* self)
    {
        return 1;
    }
    internal static unsafe asq* Construct(asq* self)
    {
        return self;
    }
    /// <summary>
    /// Fixed outer stride of 2 floats for axm.
    /// </summary>
    internal static unsafe ptrdiff_t OuterStride(axm* self)
    {
        return 2;
    }
    internal static unsafe awr* Construct(awr* self)
    {
        return self;
    }
    internal static unsafe ptrdiff_t Rows(avz* self)
    {
        return 3;
    }
    internal static unsafe ptrdiff_t Cols(avz* self)
    {
        return 1;
    }
    internal static unsafe aud* AsExpression(awx* self)
    {
        return (aud*)(self);
    }
    /// <summary>
    /// asu reports a size of 0.
    /// </summary>
    internal static unsafe ptrdiff_t Size(asu* self)
    {
        return 0;
    }
    internal static unsafe arw* AsBase(asu* self)
    {
        return (arw*)(self);
    }
    /// <summary>
    /// Stores only ptr; the stride used for axm is the fixed 2 from OuterStride(axm).
    /// </summary>
    internal static unsafe axm* Construct(axm* self, float* ptr, ptrdiff_t outerStride)
    {
        *(IntPtr*)self = (IntPtr)ptr;
        return self;
    }
    internal static unsafe axi* Construct(axi* self)
    {
        return self;
    }
    internal static unsafe awu* Construct(awu* self)
    {
        return self;
    }
    internal static unsafe float* Data(ato* self)
    {
        return (float*)self;
    }
    /// <summary>
    /// Delegates through avl, giving 2; OuterStride(atn) follows the same route.
    /// </summary>
    internal static unsafe ptrdiff_t OuterStride(axp* self)
    {
        return OuterStride((avl*)(self));
    }
    internal static unsafe axq* Construct(axq* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    internal static unsafe ptrdiff_t OuterStride(atn* self)
    {
        return OuterStride((avl*)(self));
    }
    /// <summary>
    /// Inner stride of 1: consecutive inner elements of atn are adjacent floats.
    /// </summary>
    internal static unsafe ptrdiff_t InnerStride(atn* self)
    {
        return 1;
    }
    internal static unsafe float* ConstData(ato* self)
    {
        return (float*)self;
    }
    internal static unsafe ptrdiff_t Size(ato* self)
    {
        return 2;
    }
    /// <summary>
    /// Stores dataPtr only; rows and cols are not kept.
    /// </summary>
    internal static unsafe axr* Construct(axr* self, float* dataPtr, ptrdiff_t rows, ptrdiff_t cols)
    {
        *(IntPtr*)self = (IntPtr)dataPtr;
        return self;
    }
    /// <summary>
    /// Fixed outer stride of 2 floats, shared by axp and atn through delegation.
    /// </summary>
    internal static unsafe ptrdiff_t OuterStride(avl* self)
    {
        return 2;
    }
    internal static unsafe axs* Construct(axs* self)
    {
        return self;
    }
    /// <summary>
    /// v is accepted but never stored, and the memory is returned as given.
    /// </summary>
    internal static unsafe axt* Construct(axt* self, ptrdiff_t v)
    {
        return self;
    }
    internal static unsafe axu* Construct(axu* self)
    {
        return self;
    }
}
