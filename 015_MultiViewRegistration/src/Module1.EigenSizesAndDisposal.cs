/*
 * Provides pointer-level helpers for structures in the Eigen namespace: fixed size getters,
 * element and data pointer accessors, reinterpreting casts, identity pass-throughs, scalar
 * operators and assignment helpers. Most accessors treat the first eight bytes of a structure as
 * the address of a float buffer and add a byte offset computed from the given indices. Callers
 * must therefore pass a structure whose first field already holds a valid buffer address, usually
 * one written by a SetXxxData helper. Casts and pass-throughs return the incoming address
 * unchanged, so one block of memory can be viewed through several struct types without copying.
 * The assign helpers copy only that first field, so structures assigned from one another end up
 * sharing one buffer.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class Module1
{
    /// <summary>
    /// Returns the constant 4 without reading self, so any pointer, including null, gives the same
    /// answer; the size getters below follow the same pattern with their own fixed values.
    /// </summary>
    internal static unsafe long GetSizeFour(Eigen.axk* self) => 4L;

    internal static unsafe long GetSizeTwoA(Eigen.axk* self) => 2L;

    /// <summary>
    /// Same result as GetSizeTwoA for the same argument type; callers can use either one.
    /// </summary>
    internal static unsafe long GetSizeTwoB(Eigen.axk* self) => 2L;

    internal static unsafe void ReleaseAxrBuffer(Eigen.axr* self, void* buffer)
    {
    }

    internal static unsafe void DisposeAybHandle(Eigen.@internal.ayb* self)
    {
    }

    internal static unsafe void DisposeAycHandle(Eigen.@internal.ayc* self)
    {
    }

    internal static unsafe void DisposeAydHandle(Eigen.@internal.ayd* self)
    {
    }

    internal static unsafe void DisposeAyeHandle(Eigen.@internal.aye* self)
    {
    }

    internal static unsafe void DisposeAyfHandle(Eigen.@internal.ayf* self)
    {
    }

    internal static unsafe void DisposeAyiHandle(Eigen.@internal.ayi* self)
    {
    }

    internal static unsafe void DisposeAyqHandle(Eigen.@internal.ayq* self)
    {
    }

    /// <summary>
    /// Reinterprets the ayz address as an axy view with no copy or conversion, so reads through the
    /// result see the same bytes; the two layouts must agree for those reads to be meaningful.
    /// </summary>
    internal static unsafe Eigen.axy* CastToAxyView(Eigen.ayz* self)
    {
        return (Eigen.axy*)((Eigen.axy*)self);
    }

    /// <summary>
    /// Builds the address of element index in a strided float buffer: the base address stored in
    /// self's first eight bytes, plus the value osj returns for the same structure, times index,
    /// times four bytes per float. For example, with stored base B, osj returning 3 and index 2,
    /// the result is B + 3 * 2 * 4 = B + 24. No bounds check is made, so index must stay inside the
    /// buffer.
    /// </summary>
    internal static unsafe float* GetAxqElementPointer(Eigen.axq* self, long index)
    {
        // All terms are converted to ulong and multiplied modulo 2^64, so a negative product wraps
        // and in effect subtracts from the base instead of throwing.
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)osj((Eigen.azm*)self) * (ulong)index * 4UL);
    }

    /// <summary>
    /// Fixed value 2 for aza; GetAzaSizeTwoAlt below returns the same value and GetAzaSizeOne
    /// returns 1, none of them reading self.
    /// </summary>
    internal static unsafe long GetAzaSizeTwo(Eigen.aza* self) => 2L;

    /// <summary>
    /// Same reinterpreting cast as CastToAwyViewAlt further down; both return the aza address
    /// unchanged, typed as awy.
    /// </summary>
    internal static unsafe Eigen.awy* CastToAwyView(Eigen.aza* self)
    {
        return (Eigen.awy*)((Eigen.awy*)self);
    }

    internal static unsafe Eigen.avh* CastToAvhView(Eigen.azc* self)
    {
        return (Eigen.avh*)((Eigen.avh*)self);
    }

    /// <summary>
    /// Identity pass-through: returns self unchanged so that code expecting a conversion or
    /// accessor call can take the same address back.
    /// </summary>
    internal static unsafe Eigen.azd* PassThroughAzd(Eigen.azd* self)
    {
        return (Eigen.azd*)self;
    }

    internal static unsafe Eigen.@internal.aze* PassThroughAze(Eigen.@internal.aze* self)
    {
        return (Eigen.@internal.aze*)self;
    }

    internal static unsafe Eigen.azf* PassThroughAzf(Eigen.azf* self)
    {
        return (Eigen.azf*)self;
    }

    internal static unsafe Eigen.@internal.ayi* PassThroughAyi(Eigen.@internal.ayi* self)
    {
        return (Eigen.@internal.ayi*)self;
    }

    /// <summary>
    /// Computes the address of (row, col) in a float buffer laid out with three floats per column,
    /// consecutive rows adjacent: byte offset (col * 3 + row) * 4 added to the base held in self's
    /// first eight bytes. For example, row 1, col 2 gives (6 + 1) * 4 = 28 bytes, the eighth float.
    /// Neither index is range-checked.
    /// </summary>
    internal static unsafe float* GetAybElementPointer(Eigen.@internal.ayb* self, long row, long col)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)((col * 3L + row) * 4L));
    }

    internal static unsafe long GetAybSizeOne(Eigen.@internal.ayb* self) => 1L;

    internal static unsafe Eigen.axz* PassThroughAxz(Eigen.axz* self)
    {
        return (Eigen.axz*)self;
    }

    internal static unsafe long GetAzaSizeTwoAlt(Eigen.aza* self) => 2L;

    internal static unsafe long GetAzaSizeOne(Eigen.aza* self) => 1L;

    internal static unsafe long GetAzcSizeOne(Eigen.azc* self) => 1L;

    /// <summary>
    /// Reads self's first eight bytes as an address and returns it typed as a tk pointer rather
    /// than a float pointer, so callers get a structured view of the referenced data.
    /// </summary>
    internal static unsafe Eigen.tk* GetAquDataPointer(Eigen.aqu* self)
    {
        return (Eigen.tk*)(*(long*)((long*)self));
    }

    /// <summary>
    /// Same column layout as GetAybElementPointer: row 2, col 0 gives (0 + 2) * 4 = 8 bytes past
    /// the stored base, and row 0, col 1 gives 12 bytes, the start of the second column.
    /// </summary>
    internal static unsafe float* GetAyfElementPointer(Eigen.@internal.ayf* self, long row, long col)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)((col * 3L + row) * 4L));
    }

    internal static unsafe long GetAxrSizeTwo(Eigen.axr* self) => 2L;

    internal static unsafe long GetAxrSizeOne(Eigen.axr* self) => 1L;

    internal static unsafe Eigen.awy* CastToAwyViewAlt(Eigen.aza* self)
    {
        return (Eigen.awy*)((Eigen.awy*)self);
    }

    internal static unsafe long GetAwbSizeOne(Eigen.awb* self) => 1L;

    internal static unsafe long GetAyfSizeThree(Eigen.@internal.ayf* self) => 3L;

    internal static unsafe long GetAyfSizeOne(Eigen.@internal.ayf* self) => 1L;

    /// <summary>
    /// Takes no argument at all, unlike the other size getters, and always yields 2.
    /// </summary>
    internal static long GetDefaultSizeTwo() => 2L;

    internal static unsafe void DisposeAyhHandle(Eigen.@internal.ayh* handle)
    {
    }

    internal static unsafe void DisposeAykHandle(Eigen.@internal.ayk* handle)
    {
    }

    internal static unsafe Eigen.@internal.ayq* PassThroughAyq(Eigen.@internal.ayq* self)
    {
        return (Eigen.@internal.ayq*)self;
    }

    /// <summary>
    /// Offset and start getters for awn both return 0 regardless of self, so any index built from
    /// them begins at the first element.
    /// </summary>
    internal static unsafe long GetAwnOffsetZero(Eigen.@internal.awn* self) => 0L;

    internal static unsafe long GetAwnStartZero(Eigen.@internal.awn* self) => 0L;

    internal static unsafe long GetAvtSizeOne(Eigen.@internal.avt* self) => 1L;

    /// <summary>
    /// Returns the float buffer address stored in the first field of avx; the pointer is only as
    /// valid as whatever was stored there, and no length travels with it.
    /// </summary>
    internal static unsafe float* GetAvxDataPointer(Eigen.avx* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    /// <summary>
    /// Reinterprets the nested Data block of awo as an asg operator view; the result is the same
    /// address, so it can be passed straight to GetAbsoluteValue as its op argument.
    /// </summary>
    internal static unsafe Eigen.@internal.asg* CastToAsgView(Eigen.@internal.awo.Data* self)
    {
        return (Eigen.@internal.asg*)self;
    }

    /// <summary>
    /// Ignores op and returns the magnitude of the float at value; the operator pointer is accepted
    /// only to match the shape shared with the other binary and unary helpers.
    /// </summary>
    internal static unsafe float GetAbsoluteValue(Eigen.@internal.asg* op, float* value)
    {
        float number = *value;
        // The float is widened to double, Math.Abs is applied, and the result is narrowed back;
        // every float is exact as a double, so the narrowing loses nothing, negative zero becomes
        // positive zero and NaN stays NaN.
        return (float)Math.Abs((double)number);
    }

    internal static unsafe void CopyRgToRg(Eigen.rg* dst, Eigen.rg* src, Eigen.@internal.vm* functor)
    {
    }

    internal static unsafe void CopyAqqToRg(Eigen.rg* dst, Eigen.aqq* src, Eigen.@internal.akv* functor)
    {
    }

    /// <summary>
    /// Reads the first four bytes of the structure itself as a float, rather than following a
    /// stored buffer pointer as the element-pointer helpers do.
    /// </summary>
    internal static unsafe float ReadAycElement(Eigen.@internal.ayc* self, long index)
    {
        return *(float*)((Eigen.@internal.ayc*)self);
    }

    internal static unsafe void DisposeBakHandle(Eigen.@internal.bak* self)
    {
    }

    internal static unsafe void DisposeBalHandle(Eigen.@internal.bal* self)
    {
    }

    internal static unsafe void DisposeBamHandle(Eigen.@internal.bam* self)
    {
    }

    internal static unsafe void DisposeBanHandle(Eigen.@internal.ban* self)
    {
    }

    internal static unsafe void DisposeBaoHandle(Eigen.@internal.bao* self)
    {
    }

    internal static unsafe void DisposeBapHandle(Eigen.@internal.bap* self)
    {
    }

    internal static unsafe void DisposeBaqHandle(Eigen.@internal.baq* self)
    {
    }

    internal static unsafe void DisposeBarHandle(Eigen.@internal.bar* self)
    {
    }

    internal static unsafe void DisposeBbcHandle(Eigen.@internal.bbc* self)
    {
    }

    internal static unsafe void DisposeBbfHandle(Eigen.@internal.bbf* self)
    {
    }

    internal static unsafe void DisposeBbjHandle(Eigen.@internal.bbj* self)
    {
    }

    /// <summary>
    /// Reinterpreting cast from bbk to axv; the axv size getters further down return 4 without
    /// reading the address.
    /// </summary>
    internal static unsafe Eigen.axv* CastToAxvView(Eigen.bbk* self)
    {
        return (Eigen.axv*)((Eigen.axv*)self);
    }

    internal static unsafe Eigen.arn* CastToArnView(Eigen.ats* self)
    {
        return (Eigen.arn*)((Eigen.arn*)self);
    }

    internal static unsafe Eigen.bbl* PassThroughBbl(Eigen.bbl* self)
    {
        return (Eigen.bbl*)self;
    }

    internal static unsafe Eigen.axw* PassThroughAxw(Eigen.axw* self)
    {
        return (Eigen.axw*)self;
    }

    internal static unsafe Eigen.@internal.bbf* PassThroughBbf(Eigen.@internal.bbf* self)
    {
        return (Eigen.@internal.bbf*)self;
    }

    /// <summary>
    /// Reinterprets the apz structure as a float pointer, so its floats are read from the
    /// structure's own storage rather than through a stored address as in the GetXxxDataPointer
    /// helpers.
    /// </summary>
    internal static unsafe float* CastToFloatPointer(Eigen.apz* self)
    {
        return (float*)((float*)self);
    }

    /// <summary>
    /// Size comes from oix applied to the same address viewed as aqd; this getter adds nothing to
    /// that result.
    /// </summary>
    internal static unsafe long GetBcbSize(Eigen.bcb* self)
    {
        return oix((Eigen.aqd*)((Eigen.aqd*)self));
    }

    /// <summary>
    /// Steps through the stored buffer in blocks of four floats, 16 bytes per index: index 2 yields
    /// the base plus 32 bytes, the start of the third block. No bounds check is made.
    /// </summary>
    internal static unsafe float* GetBaqElementPointer(Eigen.@internal.baq* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L * 4L));
    }

    internal static unsafe Eigen.@internal.bbc* PassThroughBbc(Eigen.@internal.bbc* self)
    {
        return (Eigen.@internal.bbc*)self;
    }

    /// <summary>
    /// Returns its first argument and ignores the second; SelectInner is its counterpart, so a
    /// caller can pick either component of an (outer, inner) pair through a common two-argument
    /// signature.
    /// </summary>
    internal static long SelectOuter(long outer, long inner) => outer;

    internal static long SelectInner(long outer, long inner) => inner;

    /// <summary>
    /// Plain contiguous float indexing: index 5 yields the stored base plus 20 bytes.
    /// </summary>
    internal static unsafe float* GetBarElementPointer(Eigen.@internal.bar* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L));
    }

    /// <summary>
    /// Same computation as GetBarElementPointer, so both return the same address for the same
    /// arguments.
    /// </summary>
    internal static unsafe float* GetBarElementPointerAlt(Eigen.@internal.bar* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L));
    }

    internal static unsafe Eigen.@internal.bbj* PassThroughBbj(Eigen.@internal.bbj* self)
    {
        return (Eigen.@internal.bbj*)self;
    }

    /// <summary>
    /// The first value is held in temp before the overwrite; without it both locations would end up
    /// holding the second value. Passing the same pointer twice leaves the float unchanged.
    /// </summary>
    internal static unsafe void SwapFloats(Eigen.@internal.awh* op, float* left, float* right)
    {
        float temp = *left;
        *left = *right;
        *right = temp;
    }

    /// <summary>
    /// Multiplies in double and rounds the product back to float, storing it in left while right is
    /// only read; if both pointers refer to the same float, it is squared. op is ignored.
    /// </summary>
    internal static unsafe void MultiplyFloatsInPlace(Eigen.@internal.awf* op, float* left, float* right)
    {
        *left = (float)((double)(*left) * (double)(*right));
    }

    internal static unsafe long GetAvnSizeOne(Eigen.@internal.avn* self) => 1L;

    /// <summary>
    /// Returns the float buffer address stored in the first field of avs.
    /// </summary>
    internal static unsafe float* GetAvsDataPointer(Eigen.avs* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    /// <summary>
    /// Contiguous float indexing over the stored base; GetZvElementPointerAlt below computes the
    /// same address.
    /// </summary>
    internal static unsafe float* GetZvElementPointer(Eigen.@internal.zv* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L));
    }

    internal static unsafe float* GetZvElementPointerAlt(Eigen.@internal.zv* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L));
    }

    internal static unsafe float* CastToFloatPointerAqc(Eigen.aqc* self)
    {
        return (float*)((float*)self);
    }

    internal static unsafe float* GetAqmDataPointer(Eigen.aqm* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    internal static unsafe void DisposeBatHandle(Eigen.@internal.bat* handle)
    {
    }

    internal static unsafe void DisposeBavHandle(Eigen.@internal.bav* handle)
    {
    }

    internal static unsafe void DisposeBaxHandle(Eigen.@internal.bax* handle)
    {
    }

    internal static unsafe void DisposeBazHandle(Eigen.@internal.baz* handle)
    {
    }

    internal static unsafe void DisposeBbbHandle(Eigen.@internal.bbb* handle)
    {
    }

    /// <summary>
    /// Row-major layout with four floats per row: byte offset (row * 4 + col) * 4 from the stored
    /// base. For example, row 1, col 2 gives (4 + 2) * 4 = 24 bytes, the seventh float. Indices are
    /// not range-checked.
    /// </summary>
    internal static unsafe float* GetBanElementPointer(Eigen.@internal.ban* self, long row, long col)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)((row * 4L + col) * 4L));
    }

    internal static unsafe void DisposeBbhHandle(Eigen.@internal.bbh* handle)
    {
    }

    internal static unsafe void DisposeBbeHandle(Eigen.@internal.bbe* handle)
    {
    }

    internal static unsafe void CopyAqqToRgWithXy(Eigen.rg* dst, Eigen.aqq* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void DisposeAqqHandle(Eigen.aqq* handle)
    {
    }

    internal static unsafe void CopyTkToTk(Eigen.tk* dst, Eigen.tk* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyApmToRi(Eigen.ri* dst, Eigen.apm* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyRgToArn(Eigen.arn* dst, Eigen.rg* src, Eigen.@internal.vm* functor)
    {
    }

    internal static unsafe void CopyApuToApu(Eigen.apu* dst, Eigen.apu* src, Eigen.@internal.awh* functor)
    {
    }

    internal static unsafe void CopyAqtToTk(Eigen.tk* dst, Eigen.aqt* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyRgToApu(Eigen.apu* dst, Eigen.rg* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyAqqToApu(Eigen.apu* dst, Eigen.aqq* src, Eigen.@internal.awf* functor)
    {
    }

    internal static unsafe void CopyAqqToRgScaled(Eigen.rg* dst, Eigen.aqq* src, Eigen.@internal.awf* functor)
    {
    }

    internal static unsafe void DisposeBdoHandle(Eigen.@internal.bdo* self)
    {
    }

    internal static unsafe void DisposeBdrHandle(Eigen.@internal.bdr* self)
    {
    }

    internal static unsafe void ResizeAqp(Eigen.aqp* self, long rows, long cols)
    {
    }

    internal static unsafe Eigen.bdw* PassThroughBdw(Eigen.bdw* self)
    {
        return (Eigen.bdw*)self;
    }

    internal static unsafe Eigen.@internal.bdx* PassThroughBdx(Eigen.@internal.bdx* self)
    {
        return (Eigen.@internal.bdx*)self;
    }

    internal static unsafe Eigen.bdy* PassThroughBdy(Eigen.bdy* self)
    {
        return (Eigen.bdy*)self;
    }

    internal static unsafe Eigen.bea* PassThroughBea(Eigen.bea* self)
    {
        return (Eigen.bea*)self;
    }

    internal static unsafe Eigen.@internal.bdr* PassThroughBdr(Eigen.@internal.bdr* self)
    {
        return (Eigen.@internal.bdr*)self;
    }

    internal static unsafe void DisposeBdqHandle(Eigen.@internal.bdq* handle)
    {
    }

    /// <summary>
    /// Views the nested Data block of bdn as an rn structure at the same address, without copying.
    /// </summary>
    internal static unsafe Eigen.@internal.rn* CastToRnView(Eigen.@internal.bdn.Data* self)
    {
        return (Eigen.@internal.rn*)self;
    }

    internal static unsafe void DisposeArnHandle(Eigen.arn* handle)
    {
    }

    internal static unsafe void DisposeApuHandle(Eigen.apu* handle)
    {
    }

    internal static unsafe void CopyAruToApu(Eigen.apu* dst, Eigen.aru* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void DisposeBekHandle(Eigen.@internal.bek* self)
    {
    }

    internal static unsafe void DisposeBelHandle(Eigen.@internal.bel* self)
    {
    }

    internal static unsafe void DisposeBemHandle(Eigen.@internal.bem* self)
    {
    }

    internal static unsafe void DisposeBenHandle(Eigen.@internal.ben* self)
    {
    }

    internal static unsafe void DisposeBeoHandle(Eigen.@internal.beo* self)
    {
    }

    internal static unsafe void DisposeBepHandle(Eigen.@internal.bep* self)
    {
    }

    internal static unsafe void DisposeBeqHandle(Eigen.@internal.beq* self)
    {
    }

    internal static unsafe void DisposeBerHandle(Eigen.@internal.ber* self)
    {
    }

    internal static unsafe void DisposeBesHandle(Eigen.@internal.bes* self)
    {
    }

    internal static unsafe void DisposeBetHandle(Eigen.@internal.bet* self)
    {
    }

    internal static unsafe void DisposeBewHandle(Eigen.@internal.bew* self)
    {
    }

    internal static unsafe void DisposeBexHandle(Eigen.@internal.bex* self)
    {
    }

    internal static unsafe void DisposeBfaHandle(Eigen.@internal.bfa* self)
    {
    }

    internal static unsafe void DisposeBfbHandle(Eigen.@internal.bfb* self)
    {
    }

    internal static unsafe void DisposeBfcHandle(Eigen.@internal.bfc* self)
    {
    }

    internal static unsafe void DisposeBfhHandle(Eigen.@internal.bfh* self)
    {
    }

    internal static unsafe void DisposeBfiHandle(Eigen.@internal.bfi* self)
    {
    }

    internal static unsafe long GetAruSizeOne(Eigen.aru* self) => 1L;

    internal static unsafe long GetAruSizeThree(Eigen.aru* self) => 3L;

    internal static unsafe Eigen.aro* CastToAroView(Eigen.ath* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe long GetAthSizeOne(Eigen.ath* self) => 1L;

    internal static unsafe long GetAthSizeThree(Eigen.ath* self) => 3L;

    internal static unsafe Eigen.aro* CastToAroViewAlt(Eigen.ate* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe long GetAteSizeOne(Eigen.ate* self) => 1L;

    internal static unsafe long GetAteSizeThree(Eigen.ate* self) => 3L;

    internal static unsafe Eigen.td* CastToTdView(Eigen.asr* self)
    {
        return (Eigen.td*)((Eigen.td*)self);
    }

    internal static unsafe long GetAsrSizeOne(Eigen.asr* self) => 1L;

    internal static unsafe long GetAsrSizeThree(Eigen.asr* self) => 3L;

    internal static unsafe Eigen.@internal.bex* PassThroughBex(Eigen.@internal.bex* self)
    {
        return (Eigen.@internal.bex*)self;
    }

    internal static unsafe Eigen.@internal.bfc* PassThroughBfc(Eigen.@internal.bfc* self)
    {
        return (Eigen.@internal.bfc*)self;
    }

    internal static unsafe Eigen.@internal.bfi* PassThroughBfi(Eigen.@internal.bfi* self)
    {
        return (Eigen.@internal.bfi*)self;
    }

    /// <summary>
    /// Returns the address stored in bdj's first field, typed as tk, in the same way as
    /// GetAquDataPointer.
    /// </summary>
    internal static unsafe Eigen.tk* GetBdjDataPointer(Eigen.bdj* self)
    {
        return (Eigen.tk*)(*(long*)((long*)self));
    }

    internal static unsafe long GetAuzSizeThree(Eigen.auz* self) => 3L;

    internal static unsafe long GetAraSizeOne(Eigen.ara* self) => 1L;

    /// <summary>
    /// Six numbered select helpers follow, each returning either its outer or its inner argument
    /// unchanged and never reading the other.
    /// </summary>
    internal static unsafe long SelectOuterFirst(long outer, long inner) => outer;

    internal static unsafe long SelectInnerFirst(long outer, long inner) => inner;

    internal static unsafe long SelectOuterSecond(long outer, long inner) => outer;

    internal static unsafe long SelectInnerSecond(long outer, long inner) => inner;

    internal static unsafe long SelectOuterThird(long outer, long inner) => outer;

    internal static unsafe long SelectInnerThird(long outer, long inner) => inner;

    internal static unsafe long GetAqySizeOne(Eigen.aqy* self) => 1L;

    /// <summary>
    /// Views bej's Data block as an atw operator, the type DivideFloats takes as op;
    /// CastToAtwViewAlt does the same for bei.
    /// </summary>
    internal static unsafe Eigen.@internal.atw* CastToAtwView(Eigen.@internal.bej.Data* self)
    {
        return (Eigen.@internal.atw*)self;
    }

    internal static unsafe Eigen.@internal.bfh* PassThroughBfh(Eigen.@internal.bfh* self)
    {
        return (Eigen.@internal.bfh*)self;
    }

    /// <summary>
    /// Divides in double and narrows to float; op is ignored. Division follows IEEE rules, so a
    /// zero divisor yields infinity or NaN instead of throwing, and neither input is modified.
    /// </summary>
    internal static unsafe float DivideFloats(Eigen.@internal.atw* op, float* left, float* right)
    {
        return (float)((double)(*left) / (double)(*right));
    }

    internal static unsafe long GetAqxSizeOne(Eigen.aqx* self) => 1L;

    internal static unsafe Eigen.tk* GetAqsDataPointer(Eigen.aqs* self)
    {
        return (Eigen.tk*)(*(long*)((long*)self));
    }

    internal static unsafe Eigen.@internal.bew* PassThroughBew(Eigen.@internal.bew* self)
    {
        return (Eigen.@internal.bew*)self;
    }

    internal static unsafe Eigen.@internal.atw* CastToAtwViewAlt(Eigen.@internal.bei.Data* self)
    {
        return (Eigen.@internal.atw*)self;
    }

    internal static unsafe Eigen.@internal.bfa* PassThroughBfa(Eigen.@internal.bfa* self)
    {
        return (Eigen.@internal.bfa*)self;
    }

    internal static unsafe long GetBetSizeThree(Eigen.@internal.bet* self) => 3L;

    internal static unsafe long GetBetSizeOne(Eigen.@internal.bet* self) => 1L;

    internal static unsafe Eigen.@internal.bfb* PassThroughBfb(Eigen.@internal.bfb* self)
    {
        return (Eigen.@internal.bfb*)self;
    }

    internal static unsafe long GetAuvSizeOne(Eigen.@internal.auv* self) => 1L;

    internal static unsafe float* GetAtxDataPointer(Eigen.atx* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    /// <summary>
    /// Stores dataPtr into the first field of self, the field the bhe data pointer and element
    /// helpers later read, and returns self so the call can be chained. Only that field is written.
    /// </summary>
    internal static unsafe Eigen.bhe* SetBheData(Eigen.bhe* self, float* dataPtr, long rows, long cols)
    {
        *(long*)self = (long)dataPtr;
        // Returning the same pointer lets callers use the result directly as the initialized
        // object.
        return self;
    }

    internal static unsafe Eigen.bhf* SetBhfData(Eigen.bhf* self, float* dataPtr, long rows, long cols)
    {
        *(long*)self = (long)dataPtr;
        return self;
    }

    internal static unsafe long GetAqsSizeThree(Eigen.aqs* self) => 3L;

    internal static unsafe float* GetAseDataPointer(Eigen.ase* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    /// <summary>
    /// Passes the buffer address stored in ase's first field, as a raw long, to mrr and returns
    /// that result as the size.
    /// </summary>
    internal static unsafe long GetAseSizeFromData(Eigen.ase* self) => Module1.mrr((long)(*(long*)((long*)self)));

    internal static unsafe long GetAseSizeOne(Eigen.ase* self) => 1L;

    internal static unsafe Eigen.bhg* PassThroughBhg(Eigen.bhg* self)
    {
        return (Eigen.bhg*)self;
    }

    internal static unsafe Eigen.bhh* PassThroughBhh(Eigen.bhh* self)
    {
        return (Eigen.bhh*)self;
    }

    internal static unsafe void DisposeBevHandle(Eigen.@internal.bev* handle)
    {
    }

    internal static unsafe void DisposeBezHandle(Eigen.@internal.bez* handle)
    {
    }

    internal static unsafe void DisposeBfeHandle(Eigen.@internal.bfe* handle)
    {
    }

    internal static unsafe void DisposeBfgHandle(Eigen.@internal.bfg* handle)
    {
    }

    internal static unsafe Eigen.bhm* PassThroughBhm(Eigen.bhm* self)
    {
        return (Eigen.bhm*)self;
    }

    internal static unsafe Eigen.bhn* PassThroughBhn(Eigen.bhn* self)
    {
        return (Eigen.bhn*)self;
    }

    internal static unsafe void CopyBdjToTk(Eigen.tk* dst, Eigen.bdj* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyUdToTk(Eigen.tk* dst, Eigen.ud* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyAszToTk(Eigen.tk* dst, Eigen.asz* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyAsvToTk(Eigen.tk* dst, Eigen.asv* src, Eigen.@internal.xy* functor)
    {
    }

    /// <summary>
    /// Like ReadAycElement, returns the float held in the first four bytes of the structure itself.
    /// </summary>
    internal static unsafe float ReadBerElement(Eigen.@internal.ber* self, long index)
    {
        return *(float*)((Eigen.@internal.ber*)self);
    }

    /// <summary>
    /// Reads the float at the structure's own start, in the same way as ReadBerElement, without
    /// following a stored pointer.
    /// </summary>
    internal static unsafe float ReadBeqElement(Eigen.@internal.beq* self, long row, long col)
    {
        return *(float*)((Eigen.@internal.beq*)self);
    }

    internal static unsafe void ReleaseBheBuffer(Eigen.bhe* self, void* buffer)
    {
    }

    internal static unsafe void ReleaseBhfBuffer(Eigen.bhf* self, void* buffer)
    {
    }

    internal static unsafe void DisposeBhvHandle(Eigen.@internal.bhv* self)
    {
    }

    internal static unsafe void DisposeBhwHandle(Eigen.@internal.bhw* self)
    {
    }

    internal static unsafe void DisposeBhxHandle(Eigen.@internal.bhx* self)
    {
    }

    internal static unsafe void DisposeBhyHandle(Eigen.@internal.bhy* self)
    {
    }

    internal static unsafe void DisposeBhzHandle(Eigen.@internal.bhz* self)
    {
    }

    internal static unsafe void DisposeBiaHandle(Eigen.@internal.bia* self)
    {
    }

    internal static unsafe void DisposeBidHandle(Eigen.@internal.bid* self)
    {
    }

    internal static unsafe void DisposeBigHandle(Eigen.@internal.big* self)
    {
    }

    internal static unsafe Eigen.bht* CastToBhtView(Eigen.bii* self)
    {
        return (Eigen.bht*)((Eigen.bht*)self);
    }

    internal static unsafe Eigen.bgi* CastToBgiView(Eigen.bij* self)
    {
        return (Eigen.bgi*)((Eigen.bgi*)self);
    }

    internal static unsafe Eigen.bhr* CastToBhrView(Eigen.bik* self)
    {
        return (Eigen.bhr*)((Eigen.bhr*)self);
    }

    internal static unsafe Eigen.bgj* CastToBgjView(Eigen.bil* self)
    {
        return (Eigen.bgj*)((Eigen.bgj*)self);
    }

    internal static unsafe long GetBdjSizeThree(Eigen.bdj* self) => 3L;

    internal static unsafe long GetBdjSizeThreeAlt(Eigen.bdj* self) => 3L;

    internal static unsafe Eigen.atj* CastToAtjView(Eigen.axb* self)
    {
        return (Eigen.atj*)((Eigen.atj*)self);
    }

    internal static unsafe Eigen.aro* CastToAroViewBeta(Eigen.atr* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe long GetAsvSizeThree(Eigen.asv* self) => 3L;

    internal static unsafe long GetAsvSizeThreeAlt(Eigen.asv* self) => 3L;

    internal static unsafe Eigen.bim* PassThroughBim(Eigen.bim* self)
    {
        return (Eigen.bim*)self;
    }

    internal static unsafe Eigen.bin* PassThroughBin(Eigen.bin* self)
    {
        return (Eigen.bin*)self;
    }

    internal static unsafe Eigen.bio* PassThroughBio(Eigen.bio* self)
    {
        return (Eigen.bio*)self;
    }

    internal static unsafe Eigen.bhs* PassThroughBhs(Eigen.bhs* self)
    {
        return (Eigen.bhs*)self;
    }

    /// <summary>
    /// SpecialName marks this method as having a name with special meaning to tools and the
    /// runtime; it returns self, so it can stand as the result of an assignment expression.
    /// </summary>
    [SpecialName]
    internal static unsafe Eigen.bio* SetBioValue(Eigen.bio* self, Eigen.bio* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bhs* SetBhsValue(Eigen.bhs* self, Eigen.bhs* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bip* SetBipValue(Eigen.bip* self, Eigen.bip* other)
    {
        return self;
    }

    /// <summary>
    /// Copies only the first eight bytes of other, its stored buffer address, into self. Afterwards
    /// both structures refer to the same float buffer, so writes through one are visible through
    /// the other, and only one of them should be treated as owning it.
    /// </summary>
    [SpecialName]
    internal static unsafe Eigen.bhe* AssignBheValue(Eigen.bhe* self, Eigen.bhe* other)
    {
        *(long*)self = *(long*)other;
        // Returns the destination so assignments can be chained, as with a = b = c.
        return self;
    }

    /// <summary>
    /// Same shallow copy as AssignBheValue for bhf: the stored address is shared between both
    /// structures, not the floats it points to.
    /// </summary>
    [SpecialName]
    internal static unsafe Eigen.bhf* AssignBhfValue(Eigen.bhf* self, Eigen.bhf* other)
    {
        *(long*)self = *(long*)other;
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bhg* SetBhgValue(Eigen.bhg* self, Eigen.bhg* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bhh* SetBhhValue(Eigen.bhh* self, Eigen.bhh* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bhm* SetBhmValue(Eigen.bhm* self, Eigen.bhm* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe Eigen.bhn* SetBhnValue(Eigen.bhn* self, Eigen.bhn* other)
    {
        return self;
    }

    internal static unsafe Eigen.bhu* PassThroughBhu(Eigen.bhu* self)
    {
        return (Eigen.bhu*)self;
    }

    internal static unsafe Eigen.bip* PassThroughBip(Eigen.bip* self)
    {
        return (Eigen.bip*)self;
    }

    internal static unsafe long GetAtzSizeThree(Eigen.atz* self) => 3L;

    internal static unsafe long GetAtzSizeThreeAlt(Eigen.atz* self) => 3L;

    /// <summary>
    /// Contiguous float indexing over the address held in bia's first field: index 3 yields the
    /// base plus 12 bytes.
    /// </summary>
    internal static unsafe float* GetBiaElementPointer(Eigen.@internal.bia* self, long index)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)(index * 4L));
    }

    internal static unsafe Eigen.@internal.bid* PassThroughBid(Eigen.@internal.bid* self)
    {
        return (Eigen.@internal.bid*)self;
    }

    /// <summary>
    /// Returns inner; paired with SelectOuterFourth, which returns outer for the same arguments.
    /// </summary>
    internal static long SelectInnerFourth(long outer, long inner) => inner;

    internal static long SelectOuterFourth(long outer, long inner) => outer;

    internal static unsafe Eigen.@internal.big* PassThroughBig(Eigen.@internal.big* self)
    {
        return (Eigen.@internal.big*)self;
    }

    internal static unsafe long GetAvmSizeOne(Eigen.@internal.avm* self) => 1L;

    internal static unsafe float* GetAvrDataPointer(Eigen.avr* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    internal static unsafe long GetAuuSizeOne(Eigen.@internal.auu* self) => 1L;

    internal static unsafe float* GetAuyDataPointer(Eigen.auy* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    internal static unsafe void DisposeBicHandle(Eigen.@internal.bic* handle)
    {
    }

    /// <summary>
    /// Row-major with four floats per row, matching GetBanElementPointer: row 3, col 3 gives (12 +
    /// 3) * 4 = 60 bytes, the sixteenth float. GetBhzSizeFour and GetBhzSizeOne report 4 and 1
    /// without reading self.
    /// </summary>
    internal static unsafe float* GetBhzElementPointer(Eigen.@internal.bhz* self, long row, long col)
    {
        return (float*)((ulong)((long)(*(long*)((long*)self))) + (ulong)((row * 4L + col) * 4L));
    }

    internal static unsafe long GetBhzSizeOne(Eigen.@internal.bhz* self) => 1L;

    internal static unsafe long GetBhzSizeFour(Eigen.@internal.bhz* self) => 4L;

    internal static unsafe void DisposeBifHandle(Eigen.@internal.bif* handle)
    {
    }

    internal static unsafe void CopyTkToAro(Eigen.aro* dst, Eigen.tk* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyWkToAtj(Eigen.atj* dst, Eigen.wk* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void DisposeBjkHandle(Eigen.@internal.bjk* self)
    {
    }

    internal static unsafe void DisposeBjlHandle(Eigen.@internal.bjl* self)
    {
    }

    internal static unsafe void DisposeBjmHandle(Eigen.@internal.bjm* self)
    {
    }

    internal static unsafe void DisposeBjnHandle(Eigen.@internal.bjn* self)
    {
    }

    internal static unsafe void DisposeBjoHandle(Eigen.@internal.bjo* self)
    {
    }

    internal static unsafe void DisposeBjpHandle(Eigen.@internal.bjp* self)
    {
    }

    internal static unsafe void DisposeBjqHandle(Eigen.@internal.bjq* self)
    {
    }

    internal static unsafe void DisposeBjrHandle(Eigen.@internal.bjr* self)
    {
    }

    internal static unsafe void DisposeBjsHandle(Eigen.@internal.bjs* self)
    {
    }

    internal static unsafe void DisposeBjtHandle(Eigen.@internal.bjt* self)
    {
    }

    internal static unsafe void DisposeBjuHandle(Eigen.@internal.bju* self)
    {
    }

    internal static unsafe void DisposeBjvHandle(Eigen.@internal.bjv* self)
    {
    }

    internal static unsafe void DisposeBjwHandle(Eigen.@internal.bjw* self)
    {
    }

    internal static unsafe void DisposeBjxHandle(Eigen.@internal.bjx* self)
    {
    }

    internal static unsafe void DisposeBjyHandle(Eigen.@internal.bjy* self)
    {
    }

    internal static unsafe void ResizeAtk(Eigen.atk* self, long rows, long cols)
    {
    }

    internal static unsafe long GetAuzSizeThreeAlt(Eigen.auz* self) => 3L;

    internal static unsafe void ResizeAvb(Eigen.avb* self, long rows, long cols)
    {
    }

    internal static unsafe Eigen.bkc* PassThroughBkc(Eigen.bkc* self)
    {
        return (Eigen.bkc*)self;
    }

    internal static unsafe Eigen.@internal.bkd* PassThroughBkd(Eigen.@internal.bkd* self)
    {
        return (Eigen.@internal.bkd*)self;
    }

    internal static unsafe Eigen.bke* PassThroughBke(Eigen.bke* self)
    {
        return (Eigen.bke*)self;
    }

    internal static unsafe Eigen.bkf* PassThroughBkf(Eigen.bkf* self)
    {
        return (Eigen.bkf*)self;
    }

    internal static unsafe Eigen.@internal.bkg* PassThroughBkg(Eigen.@internal.bkg* self)
    {
        return (Eigen.@internal.bkg*)self;
    }

    internal static unsafe Eigen.bkh* PassThroughBkh(Eigen.bkh* self)
    {
        return (Eigen.bkh*)self;
    }

    internal static unsafe Eigen.bki* PassThroughBki(Eigen.bki* self)
    {
        return (Eigen.bki*)self;
    }

    internal static unsafe Eigen.@internal.bkj* PassThroughBkj(Eigen.@internal.bkj* self)
    {
        return (Eigen.@internal.bkj*)self;
    }

    internal static unsafe Eigen.bkk* PassThroughBkk(Eigen.bkk* self)
    {
        return (Eigen.bkk*)self;
    }

    internal static unsafe Eigen.bkl* PassThroughBkl(Eigen.bkl* self)
    {
        return (Eigen.bkl*)self;
    }

    internal static unsafe Eigen.bkm* PassThroughBkm(Eigen.bkm* self)
    {
        return (Eigen.bkm*)self;
    }

    internal static unsafe Eigen.bkn* PassThroughBkn(Eigen.bkn* self)
    {
        return (Eigen.bkn*)self;
    }

    internal static unsafe Eigen.@internal.bjy* PassThroughBjy(Eigen.@internal.bjy* self)
    {
        return (Eigen.@internal.bjy*)self;
    }

    internal static unsafe Eigen.@internal.bjx* PassThroughBjx(Eigen.@internal.bjx* self)
    {
        return (Eigen.@internal.bjx*)self;
    }

    /// <summary>
    /// Reinterprets bhr as bgj; CastToBgjView converts bil to the same target type, so bgj views
    /// can come from either source.
    /// </summary>
    internal static unsafe Eigen.bgj* CastToBgjViewAlt(Eigen.bhr* self)
    {
        return (Eigen.bgj*)((Eigen.bgj*)self);
    }

    internal static unsafe Eigen.@internal.bjv* PassThroughBjv(Eigen.@internal.bjv* self)
    {
        return (Eigen.@internal.bjv*)self;
    }

    internal static unsafe long GetBgySizeOne(Eigen.@internal.bgy* self) => 1L;

    /// <summary>
    /// Returns the address written by SetBheData or copied by AssignBheValue; if neither ran, the
    /// result is whatever the first field held.
    /// </summary>
    internal static unsafe float* GetBheDataPointer(Eigen.bhe* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    internal static unsafe Eigen.@internal.bjw* PassThroughBjw(Eigen.@internal.bjw* self)
    {
        return (Eigen.@internal.bjw*)self;
    }

    internal static unsafe long GetBgzSizeOne(Eigen.@internal.bgz* self) => 1L;

    /// <summary>
    /// Counterpart of GetBheDataPointer for bhf, reading the first field that SetBhfData writes.
    /// </summary>
    internal static unsafe float* GetBhfDataPointer(Eigen.bhf* self)
    {
        return (float*)(*(long*)((long*)self));
    }

    internal static unsafe void CopyAxvToApm(Eigen.apm* dst, Eigen.axv* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void DisposeBkxHandle(Eigen.@internal.bkx* self)
    {
    }

    internal static unsafe void DisposeBlaHandle(Eigen.@internal.bla* self)
    {
    }

    internal static unsafe void DisposeBldHandle(Eigen.@internal.bld* self)
    {
    }

    internal static unsafe long GetAxvSizeFour(Eigen.axv* self) => 4L;

    internal static unsafe long GetAxvSizeFourAlt(Eigen.axv* self) => 4L;

    internal static unsafe void ResizeApz(Eigen.apz* self, long rows, long cols)
    {
    }

    /// <summary>
    /// Another cast to aro; aro views are also produced from ath, ate, atr, bjf and bje, always at
    /// the incoming address.
    /// </summary>
    internal static unsafe Eigen.aro* CastToAroViewGamma(Eigen.axy* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe long GetAxySizeThree(Eigen.axy* self) => 3L;

    internal static unsafe long GetAxySizeThreeAlt(Eigen.axy* self) => 3L;

    internal static unsafe void ResizeAqc(Eigen.aqc* self, long size, long rows, long cols)
    {
    }

    internal static unsafe Eigen.@internal.bkx* PassThroughBkx(Eigen.@internal.bkx* self)
    {
        return (Eigen.@internal.bkx*)self;
    }

    internal static unsafe Eigen.@internal.bla* PassThroughBla(Eigen.@internal.bla* self)
    {
        return (Eigen.@internal.bla*)self;
    }

    internal static unsafe Eigen.@internal.bld* PassThroughBld(Eigen.@internal.bld* self)
    {
        return (Eigen.@internal.bld*)self;
    }

    /// <summary>
    /// Views bjg as td at the same address, as CastToTdView does for asr.
    /// </summary>
    internal static unsafe Eigen.td* CastToTdViewAlt(Eigen.bjg* self)
    {
        return (Eigen.td*)((Eigen.td*)self);
    }

    internal static unsafe Eigen.aro* CastToAroViewDelta(Eigen.bjf* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe Eigen.aro* CastToAroViewEpsilon(Eigen.bje* self)
    {
        return (Eigen.aro*)((Eigen.aro*)self);
    }

    internal static unsafe void DisposeBkwHandle(Eigen.@internal.bkw* handle)
    {
    }

    internal static unsafe void DisposeBkzHandle(Eigen.@internal.bkz* handle)
    {
    }

    internal static unsafe void DisposeBlcHandle(Eigen.@internal.blc* handle)
    {
    }

    /// <summary>
    /// Views the nested Data block of bjj as an xc structure without copying it.
    /// </summary>
    internal static unsafe Eigen.@internal.xc* CastToXcView(Eigen.@internal.bjj.Data* self)
    {
        return (Eigen.@internal.xc*)self;
    }

    internal static unsafe long GetBjrSizeOne(Eigen.@internal.bjr* self) => 1L;

    internal static unsafe long GetBjrSizeThree(Eigen.@internal.bjr* self) => 3L;

    internal static unsafe long GetBjuSizeThree(Eigen.@internal.bju* self) => 3L;

    internal static unsafe long GetBjuSizeOne(Eigen.@internal.bju* self) => 1L;

    /// <summary>
    /// Stores dataPtr into blz's first field and returns self for chaining, the same pattern as
    /// SetBheData and SetBhfData.
    /// </summary>
    internal static unsafe Eigen.blz* SetBlzData(Eigen.blz* self, float* dataPtr, long rows, long cols)
    {
        *(long*)self = (long)dataPtr;
        return self;
    }

    internal static unsafe Eigen.bma* PassThroughBma(Eigen.bma* self)
    {
        return (Eigen.bma*)self;
    }

    internal static unsafe Eigen.bmb* PassThroughBmb(Eigen.bmb* self)
    {
        return (Eigen.bmb*)self;
    }

    internal static unsafe void CopyBjgToRg(Eigen.rg* dst, Eigen.bjg* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyBjfToRg(Eigen.rg* dst, Eigen.bjf* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void CopyBjeToRg(Eigen.rg* dst, Eigen.bje* src, Eigen.@internal.xy* functor)
    {
    }

    internal static unsafe void ReleaseBlzBuffer(Eigen.blz* self, void* buffer)
    {
    }

    /// <summary>
    /// Reinterprets bmj as bmh at the same address; the two casts that follow do the same for bmk
    /// to bmf and bml to bmd.
    /// </summary>
    internal static unsafe Eigen.bmh* CastToBmhView(Eigen.bmj* self)
    {
        return (Eigen.bmh*)((Eigen.bmh*)self);
    }

    internal static unsafe Eigen.bmf* CastToBmfView(Eigen.bmk* self)
    {
        return (Eigen.bmf*)((Eigen.bmf*)self);
    }

    internal static unsafe Eigen.bmd* CastToBmdView(Eigen.bml* self)
    {
        return (Eigen.bmd*)((Eigen.bmd*)self);
    }
}
