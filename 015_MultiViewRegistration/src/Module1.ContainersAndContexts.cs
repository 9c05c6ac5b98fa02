/*
 * Supplies low-level helpers for native containers and contexts, plus the background command
 * worker. Most helpers work on raw pointers: identity returns, reinterpreting casts, fixed size
 * constants, empty destructors, placement forms that return the given address, and accessors that
 * read, copy, swap or move the first 8-byte word of a struct. Several native structs keep a
 * GCHandle in that first word, so the managed handler can be reached through a raw context
 * pointer; Allocate, Set, Get and Free manage it, and Get or Set throw after Free because Free
 * zeroes the word. RunBackgroundThread loops on a BackgroundThreadControl. FilterCommandQueue
 * drains the shared CommandQueue under a lock, handles Quit, Reset and external high-priority
 * commands at once, and moves regular commands into a local queue that the worker runs outside the
 * lock. FindNearestSlotIndex returns the index of the table entry with the smallest qfj value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using MultiViewRegistration;
using SO.Logging;
using SO_Registration;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reinterprets the bmm pointer as a blw pointer at the same address. Nothing is read, copied
    /// or checked, so a null input gives a null result.
    /// </summary>
    internal static Eigen.blw* AsBlwPointer(Eigen.bmm* self)
    {
        return (Eigen.blw*)(self);
    }

    /// <summary>
    /// These bounds are constants and self is never dereferenced. This pair gives start 1 and end
    /// 3, and the second and third dimension pairs below return the same values.
    /// </summary>
    internal static long GetFirstDimensionStart(Eigen.bjg* self)
    {
        return 1;
    }

    internal static long GetFirstDimensionEnd(Eigen.bjg* self)
    {
        return 3;
    }

    internal static long GetSecondDimensionStart(Eigen.bjf* self)
    {
        return 1;
    }

    internal static long GetSecondDimensionEnd(Eigen.bjf* self)
    {
        return 3;
    }

    internal static long GetThirdDimensionStart(Eigen.bje* self)
    {
        return 1;
    }

    internal static long GetThirdDimensionEnd(Eigen.bje* self)
    {
        return 3;
    }

    /// <summary>
    /// Identity helper: the argument comes back unchanged, null included. The other ReturnArgument
    /// functions below behave the same way for their own pointer types.
    /// </summary>
    internal static Eigen.bmn* ReturnArgument(Eigen.bmn* self)
    {
        return self;
    }

    internal static Eigen.bmo* ReturnArgumentBmo(Eigen.bmo* self)
    {
        return self;
    }

    internal static Eigen.bmp* ReturnArgumentBmp(Eigen.bmp* self)
    {
        return self;
    }

    internal static Eigen.bmq* ReturnArgumentBmq(Eigen.bmq* self)
    {
        return self;
    }

    internal static Eigen.bmr* ReturnArgumentBmr(Eigen.bmr* self)
    {
        return self;
    }

    internal static Eigen.bme* ReturnArgumentBme(Eigen.bme* self)
    {
        return self;
    }

    /// <summary>
    /// The other operand is ignored and no bytes move, so self keeps whatever it held before.
    /// AssignBme, AssignBms, AssignBma and AssignBmb follow the same pattern.
    /// </summary>
    [SpecialName()]
    internal static Eigen.bmr* AssignBmr(Eigen.bmr* self, Eigen.bmr* other)
    {
        return self;
    }

    [SpecialName()]
    internal static Eigen.bme* AssignBme(Eigen.bme* self, Eigen.bme* other)
    {
        return self;
    }

    [SpecialName()]
    internal static Eigen.bms* AssignBms(Eigen.bms* self, Eigen.bms* other)
    {
        return self;
    }

    /// <summary>
    /// Copies only the first 8 bytes of other into self. GetBlzDataPointer reads that same word as
    /// a float pointer, so after the copy both objects refer to the same float data; the floats
    /// themselves are not duplicated.
    /// </summary>
    [SpecialName()]
    internal static Eigen.blz* CopyBlz(Eigen.blz* self, Eigen.blz* other)
    {
        *((long*)(self)) = *((long*)(other));

        return self;
    }

    [SpecialName()]
    internal static Eigen.bma* AssignBma(Eigen.bma* self, Eigen.bma* other)
    {
        return self;
    }

    [SpecialName()]
    internal static Eigen.bmb* AssignBmb(Eigen.bmb* self, Eigen.bmb* other)
    {
        return self;
    }

    internal static Eigen.bmi* ReturnArgumentBmi(Eigen.bmi* self)
    {
        return self;
    }

    internal static Eigen.bmg* ReturnArgumentBmg(Eigen.bmg* self)
    {
        return self;
    }

    internal static Eigen.bms* ReturnArgumentBms(Eigen.bms* self)
    {
        return self;
    }

    /// <summary>
    /// Empty destructor body: nothing is freed or reset. The other Destroy helpers with empty
    /// bodies in this class behave the same way.
    /// </summary>
    internal static void DestroyBna(Eigen.@internal.bna* self)
    {
    }

    internal static void DestroyBnb(Eigen.@internal.bnb* self)
    {
    }

    internal static void DestroyBnc(Eigen.@internal.bnc* self)
    {
    }

    internal static void DestroyBnd(Eigen.@internal.bnd* self)
    {
    }

    internal static void DestroyBne(Eigen.@internal.bne* self)
    {
    }

    internal static void DestroyBnf(Eigen.@internal.bnf* self)
    {
    }

    internal static void DestroyBng(Eigen.@internal.bng* self)
    {
    }

    internal static void DestroyBnh(Eigen.@internal.bnh* self)
    {
    }

    internal static void DestroyBni(Eigen.@internal.bni* self)
    {
    }

    internal static void DestroyBnj(Eigen.@internal.bnj* self)
    {
    }

    internal static void DestroyBnk(Eigen.@internal.bnk* self)
    {
    }

    internal static Eigen.bnm* ReturnArgumentBnm(Eigen.bnm* self)
    {
        return self;
    }

    internal static Eigen.@internal.bnn* ReturnArgumentBnn(Eigen.@internal.bnn* self)
    {
        return self;
    }

    internal static Eigen.bno* ReturnArgumentBno(Eigen.bno* self)
    {
        return self;
    }

    internal static Eigen.bnp* ReturnArgumentBnp(Eigen.bnp* self)
    {
        return self;
    }

    internal static Eigen.@internal.bnh* ReturnArgumentBnh(Eigen.@internal.bnh* self)
    {
        return self;
    }

    internal static Eigen.@internal.bnk* ReturnArgumentBnk(Eigen.@internal.bnk* self)
    {
        return self;
    }

    internal static Eigen.@internal.bnj* ReturnArgumentBnj(Eigen.@internal.bnj* self)
    {
        return self;
    }

    internal static Eigen.blw* AsBlwPointerFromBmd(Eigen.bmd* self)
    {
        return (Eigen.blw*)(self);
    }

    internal static Eigen.@internal.bni* ReturnArgumentBni(Eigen.@internal.bni* self)
    {
        return self;
    }

    /// <summary>
    /// Constant 1, whatever self points to.
    /// </summary>
    internal static long GetBlyIndexCount(Eigen.@internal.bly* self)
    {
        return 1;
    }

    /// <summary>
    /// Reads the first 8 bytes of the object as a float pointer; this is the same word that CopyBlz
    /// transfers.
    /// </summary>
    internal static float* GetBlzDataPointer(Eigen.blz* self)
    {
        return *((float**)(self));
    }

    internal static void DestroyBnw(Eigen.@internal.bnw* self)
    {
    }

    internal static Eigen.@internal.bnw* ReturnArgumentBnw(Eigen.@internal.bnw* self)
    {
        return self;
    }

    internal static Eigen.aro* AsAroPointer(Eigen.bmt* self)
    {
        return (Eigen.aro*)(self);
    }

    /// <summary>
    /// Returns the first argument and ignores the second. For (4, 7) the result is 4, while
    /// GetInnerSize below returns 7 for the same pair.
    /// </summary>
    internal static long GetOuterSize(long outer, long inner)
    {
        return outer;
    }

    internal static long GetInnerSize(long outer, long inner)
    {
        return inner;
    }

    /// <summary>
    /// Reinterprets the nested Data block as xc at the same address without touching memory.
    /// </summary>
    internal static Eigen.@internal.xc* AsXcFromBmzData(Eigen.@internal.bmz.Data* self)
    {
        return (Eigen.@internal.xc*)(self);
    }

    internal static Eigen.@internal.xc* AsXcFromBmyData(Eigen.@internal.bmy.Data* self)
    {
        return (Eigen.@internal.xc*)(self);
    }

    /// <summary>
    /// Constant range: start 1 and end 4 for any bng.
    /// </summary>
    internal static long GetBngStartIndex(Eigen.@internal.bng* self)
    {
        return 1;
    }

    internal static long GetBngEndIndex(Eigen.@internal.bng* self)
    {
        return 4;
    }

    internal static void DestroyBnv(Eigen.@internal.bnv* value)
    {
    }

    /// <summary>
    /// Empty body: dst is never written, so src and op have no effect.
    /// </summary>
    internal static void AssignFromBmt(Eigen.tk* dst, Eigen.bmt* src, Eigen.@internal.xy* op)
    {
    }

    internal static Eigen.bor* AsBorPointer(Eigen.bou* self)
    {
        return (Eigen.bor*)(self);
    }

    /// <summary>
    /// Row and column counts are both fixed at 3, so every bmt reports a 3-by-3 shape.
    /// </summary>
    internal static long GetBmtRowCount(Eigen.bmt* self)
    {
        return 3;
    }

    internal static long GetBmtColCount(Eigen.bmt* self)
    {
        return 3;
    }

    internal static Eigen.bov* ReturnArgumentBov(Eigen.bov* self)
    {
        return self;
    }

    internal static Eigen.bow* ReturnArgumentBow(Eigen.bow* self)
    {
        return self;
    }

    internal static Eigen.bos* ReturnArgumentBos(Eigen.bos* self)
    {
        return self;
    }

    internal static void DestroyBpf(Eigen.@internal.bpf* self)
    {
    }

    internal static void DestroyBpg(Eigen.@internal.bpg* self)
    {
    }

    internal static void DestroyBph(Eigen.@internal.bph* self)
    {
    }

    internal static void DestroyBpk(Eigen.@internal.bpk* self)
    {
    }

    internal static void DestroyBpl(Eigen.@internal.bpl* self)
    {
    }

    internal static void DestroyBpm(Eigen.@internal.bpm* self)
    {
    }

    internal static Eigen.@internal.bpm* ReturnArgumentBpm(Eigen.@internal.bpm* self)
    {
        return self;
    }

    internal static Eigen.@internal.bpk* ReturnArgumentBpk(Eigen.@internal.bpk* self)
    {
        return self;
    }

    internal static void DestroyBpj(Eigen.@internal.bpj* value)
    {
    }

    internal static Eigen.@internal.amw* AsAmwFromBpaData(Eigen.@internal.bpa.Data* self)
    {
        return (Eigen.@internal.amw*)(self);
    }

    internal static Eigen.@internal.tb* AsTbFromBpeData(Eigen.@internal.bpe.Data* self)
    {
        return (Eigen.@internal.tb*)(self);
    }

    internal static Eigen.@internal.bpl* ReturnArgumentBpl(Eigen.@internal.bpl* self)
    {
        return self;
    }

    /// <summary>
    /// Reads the first pointer-sized word as the tk data pointer. GetAqxIndexCount pairs it with a
    /// fixed count of 3.
    /// </summary>
    internal static Eigen.tk* GetAqxDataPointer(Eigen.aqx* self)
    {
        return *((Eigen.tk**)(self));
    }

    internal static long GetAqxIndexCount(Eigen.aqx* self)
    {
        return 3;
    }

    internal static void AssignFromAra(Eigen.rg* dst, Eigen.ara* src, Eigen.@internal.xy* op)
    {
    }

    /// <summary>
    /// x and y are never dereferenced; only self is returned.
    /// </summary>
    internal static Eigen.rg* ReturnArgumentRg(Eigen.rg* self, long* x, long* y)
    {
        return self;
    }

    internal static long GetAraIndexCount(Eigen.ara* self)
    {
        return 3;
    }

    internal static long GetAqyIndexCount(Eigen.aqy* self)
    {
        return 3;
    }

    internal static Eigen.@internal.xc* AsXcFromBpbData(Eigen.@internal.bpb.Data* self)
    {
        return (Eigen.@internal.xc*)(self);
    }

    /// <summary>
    /// Empty body: rows and cols are ignored and self keeps its previous shape.
    /// </summary>
    internal static void ResizeRo(Eigen.ro* self, long rows, long cols, long* unused)
    {
    }

    internal static Eigen.bqa* ReturnArgumentBqa(Eigen.bqa* self)
    {
        return self;
    }

    internal static Eigen.@internal.bqb* ReturnArgumentBqb(Eigen.@internal.bqb* self)
    {
        return self;
    }

    internal static Eigen.bqc* ReturnArgumentBqc(Eigen.bqc* self)
    {
        return self;
    }

    internal static Eigen.bqd* ReturnArgumentBqd(Eigen.bqd* self)
    {
        return self;
    }

    internal static void DestroyBqi(Eigen.@internal.bqi* self)
    {
    }

    internal static Eigen.@internal.bqi* ReturnArgumentBqi(Eigen.@internal.bqi* self)
    {
        return self;
    }

    /// <summary>
    /// Same first-word read as GetAqxDataPointer, here for bpy.
    /// </summary>
    internal static Eigen.tk* GetBpyDataPointer(Eigen.bpy* self)
    {
        return *((Eigen.tk**)(self));
    }

    internal static void DestroyBqh(Eigen.@internal.bqh* value)
    {
    }

    internal static void AssignFromBpy(Eigen.rg* dst, Eigen.bpy* src, Eigen.@internal.xy* op)
    {
    }

    internal static Eigen.bqn* AsBqnPointer(Eigen.bqp* self)
    {
        return (Eigen.bqn*)(self);
    }

    /// <summary>
    /// Fixed range from 1 to 3 for any bpy.
    /// </summary>
    internal static long GetBpyIndexStart(Eigen.bpy* self)
    {
        return 1;
    }

    internal static long GetBpyIndexEnd(Eigen.bpy* self)
    {
        return 3;
    }

    internal static Eigen.bqq* ReturnArgumentBqq(Eigen.bqq* self)
    {
        return self;
    }

    internal static Eigen.bqr* ReturnArgumentBqr(Eigen.bqr* self)
    {
        return self;
    }

    internal static Eigen.bqo* ReturnArgumentBqo(Eigen.bqo* self)
    {
        return self;
    }

    internal static void DestroyBqv(Eigen.@internal.bqv* self)
    {
    }

    internal static Eigen.@internal.bqv* ReturnArgumentBqv(Eigen.@internal.bqv* self)
    {
        return self;
    }

    internal static Eigen.@internal.xc* AsXcFromBquData(Eigen.@internal.bqu.Data* self)
    {
        return (Eigen.@internal.xc*)(self);
    }

    /// <summary>
    /// Placement form: no memory is obtained, nothing is initialized and size is unused; _Where is
    /// returned as is. The tag type only selects among the overloads in this class, and all of them
    /// behave the same way.
    /// </summary>
    internal static void* PlacementNew(ulong size, void* _Where, aq.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, aw.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, bn.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Calls sjk on the buffer first, then deletes 280 bytes at self only when bit 0 of other is
    /// set. For other = 1 or 3 the storage is deleted; for 0 or 2 it is not. The same address is
    /// returned in both cases.
    /// </summary>
    internal static void* ReleasePcm(PcmStorage.PcmBuffer* self, uint other)
    {
        sjk(((PcmStorage.PcmBuffer*)(self)));
        if (((other & 1u) != 0u))
        {
            delete(((void*)(self)), 280);
        }

        return self;
    }

    /// <summary>
    /// Both pointers are dereferenced, so neither may be null. Returns the pointer to the smaller
    /// value, and _Left on ties because of the &gt;= test: with 5 and 5 the result is _Left, with 7
    /// and 3 it is _Right.
    /// </summary>
    internal static int* MinPointerByValue(int* _Left, int* _Right)
    {
        int* _Res;
        if ((*((int*)(_Right)) >= *((int*)(_Left))))
        {
            _Res = ((int*)(_Left));
        }
        else
        {
            _Res = ((int*)(_Right));
        }

        return _Res;
    }

    internal static void* PlacementNew(ulong size, void* _Where, bd.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, be.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, bt.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, ar.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, ba.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, bh.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(ulong size, void* _Where, bu.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Filter the high-priority commands from the CommandQueue so that the operator thread is freed quickly.
    /// After this function returns, dest must be checked if any commands remain that should be requested to be filtered.
    /// </summary>
    internal static void FilterCommandQueue(Queue<Tuple<int, BackgroundThreadControl.Command>> source, Queue<Tuple<int, BackgroundThreadControl.RegularCommand>> dest, ref bool doQuitFlag, ManualResetEventSlim abortFlag)
    {
        // The lock on source is held for the whole drain, including while a high-priority command
        // executes below.
        MTMonitor.Enter(source, "FilterCommandQueue");
        try
        {
            // Every entry is dequeued: high-priority ones are handled here and the rest move to
            // dest, so source is empty when the loop ends.
            while ((source.Count > 0))
            {
                Tuple<int, BackgroundThreadControl.Command> commandTuple = source.Dequeue();
                BackgroundThreadControl.Command command = commandTuple.Item2;
                int slot = commandTuple.Item1;
                BackgroundThreadControl.HighPriorityCommand highPriorityCommand = (command as BackgroundThreadControl.HighPriorityCommand);
                if ((highPriorityCommand != null))
                {
                    // Quit only raises the flag and draining continues, so regular commands behind
                    // it still move to dest; the caller decides whether to run them.
                    if ((highPriorityCommand is BackgroundThreadControl.Quit))
                    {
                        doQuitFlag = true;
                    }
                    else if ((highPriorityCommand is BackgroundThreadControl.Reset))
                    {
                        // Reset drops all pending work: the remaining source entries, and any
                        // regular commands already in dest from this or an earlier pass. It then
                        // clears the abort flag the caller passed in. It signals the Reset's own
                        // event last, so whoever waits on it resumes only after the queues are
                        // empty. Because source is now empty, the loop ends.
                        BackgroundThreadControl.Reset r = ((BackgroundThreadControl.Reset)(highPriorityCommand));
                        source.Clear();
                        dest.Clear();
                        abortFlag.Reset();
                        r.Event.Set();
                    }
                    else
                    {
                        BackgroundThreadControl.ExternalHighPriCommand highPriCommand = (highPriorityCommand as BackgroundThreadControl.ExternalHighPriCommand);
                        if ((highPriCommand != null))
                        {
                            // Runs on this thread while the lock on source is still held.
                            highPriCommand.Execute();
                        }
                        else
                        {
                            // Any other high-priority type is logged as a warning and dropped.
                            SO.Logging.Logger.GetLogger("MVR").Warn(("Unhandled command: " + highPriorityCommand.ToString()));
                        }
                    }
                }
                else
                {
                    // This must still re-sent to the protected executor queue
                    BackgroundThreadControl.RegularCommand regularCommand = (command as BackgroundThreadControl.RegularCommand);
                    // The slot index stays paired with the command, so RunBackgroundThread can
                    // report completion for that slot through AsyncCommandExecuted.
                    dest.Enqueue(Tuple.Create(slot, regularCommand));
                }
            }
        }
        finally
        {
            // Released in finally, so an exception thrown by an executed high-priority command
            // does not leave source locked.
            Monitor.Exit(source);
        }
    }

    /// <summary>
    /// Worker loop for the BackgroundThreadControl passed as object. It runs until
    /// FilterCommandQueue has seen a Quit command.
    /// </summary>
    internal static void RunBackgroundThread(object poolThreadCtrl)
    {
        // Created once and reused across iterations. It is passed into every filter pass, so a
        // Reset clears it too.
        Queue<Tuple<int, BackgroundThreadControl.RegularCommand>> reuseFilteredCommands = new Queue<Tuple<int, BackgroundThreadControl.RegularCommand>>();
        {
            bool doQuitFlag = false;
            // Each pass waits up to 500 ms on WakeThread and ignores whether it was signalled, so
            // the command queue is polled at least every half second even without a wake-up.
            do
            {
                ((BackgroundThreadControl)(poolThreadCtrl)).WakeThread.WaitOne(500);
                // Important: Use locally stored AbortFlag for entire iteration
                // to avoid race conditions.
                ManualResetEventSlim abortFlag = ((BackgroundThreadControl)(poolThreadCtrl)).AbortFlag;
                // First pass of commands: Filter high priority commands.
                FilterCommandQueue(((BackgroundThreadControl)(poolThreadCtrl)).CommandQueue, reuseFilteredCommands, ref doQuitFlag, abortFlag);
                // Regular commands run outside the queue lock, one at a time and in arrival order.
                if ((reuseFilteredCommands.Count > 0))
                {
                    do
                    {
                        // Checked before each dequeue: once Quit has been seen, the remaining
                        // regular commands are not executed and the outer loop ends.
                        if (doQuitFlag)
                        {
                            break;
                        }

                        Tuple<int, BackgroundThreadControl.RegularCommand> tuple = reuseFilteredCommands.Dequeue();
                        int slot = tuple.Item1;
                        BackgroundThreadControl.RegularCommand requestedCommand = tuple.Item2;
                        // While aborted, commands are still dequeued but only logged, so the abort
                        // flushes the local queue without running them.
                        if ((!((BackgroundThreadControl)(poolThreadCtrl)).IsAborted()))
                        {
                            // The flag is read again from the control object rather than taken
                            // from the local copy above.
                            requestedCommand.Execute(((BackgroundThreadControl)(poolThreadCtrl)).AbortFlag);
                            ((BackgroundThreadControl)(poolThreadCtrl)).AsyncCommandExecuted(slot);
                            // Filtering after every command lets a Quit or Reset that arrived
                            // during a long-running command take effect before the next regular
                            // command. A Reset empties reuseFilteredCommands, which ends this
                            // inner loop.
                            ManualResetEventSlim abortFlag2 = ((BackgroundThreadControl)(poolThreadCtrl)).AbortFlag;
                            FilterCommandQueue(((BackgroundThreadControl)(poolThreadCtrl)).CommandQueue, reuseFilteredCommands, ref doQuitFlag, abortFlag2);
                        }
                        else
                        {
                            ManagedGlobals.logger.Info(("Command skipped due to Abort(): " + requestedCommand.ToString()));
                        }
                    }
                    while ((reuseFilteredCommands.Count > 0));
                }
            }
            while ((doQuitFlag == false));
        }
        // Reached only once doQuitFlag is true.
        ManagedGlobals.logger.Debug("Background thread finished.");
    }

    internal static void* PlacementNew(ulong size, void* _Where, al.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Marshalled as a single byte; returns false unconditionally.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReturnFalse()
    {
        return false;
    }

    internal static float ReturnPositiveInfinity()
    {
        return  float.PositiveInfinity;
    }

    /// <summary>
    /// Ignores self and returns null.
    /// </summary>
    internal static StandardLibrary._Container_base0* GetNullContainerBase(StandardLibrary._Iterator_base0* self)
    {
        return null;
    }

    /// <summary>
    /// Any negative index is invalid, and 0 or above is valid. This matches the -1 that
    /// FindNearestSlotIndex returns when it finds no match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidIndex(int idx)
    {
        return (idx > -1) ? true : false;
    }

    /// <summary>
    /// Linear scan over every entry. An empty table returns -1 before qfj is ever called.
    /// </summary>
    internal static int FindNearestSlotIndex(float x, float y, IList<Tuple<float, float>> slotLocationTable)
    {
        if ((slotLocationTable.Count == 0))
        {
            return -1;
        }

        int i = 0;
        int indexOfClosestLocation = 0;
        // The first entry seeds the best value, so the loop starts at index 1.
        float shortestSquareDist = qfj(x, y, slotLocationTable[0]);
        i = 1;
        if ((i < slotLocationTable.Count))
        {
            do
            {
                float thisSquareDist = qfj(x, y, slotLocationTable[i]);
                // The strict comparison keeps the earliest index on ties: for values 9, 4, 4 the
                // result is index 1.
                if ((thisSquareDist < shortestSquareDist))
                {
                    indexOfClosestLocation = i;
                    shortestSquareDist = thisSquareDist;
                }

                i = (i + 1);
            }
            while ((i < slotLocationTable.Count));
        }

        // A best value that is not below positive infinity, such as +inf or NaN, yields -1 instead
        // of an index.
        return ((shortestSquareDist < float.PositiveInfinity)
                    ? indexOfClosestLocation
                    : -1);
    }

    /// <summary>
    /// Reinterprets the pointer as a BstAllocator and forwards it; DestroyBst in turn passes it to
    /// qvo.
    /// </summary>
    internal static void DestroyBrt(StandardLibrary.brt* self)
    {
        DestroyBst(((StandardLibrary.BstAllocator*)(self)));
    }

    /// <summary>
    /// Appends empty lists until list holds slotCount entries. Existing lists and their strings are
    /// kept, and a longer list is never shrunk. With 1 entry and slotCount 3, two lists are added;
    /// a zero or negative slotCount changes nothing.
    /// </summary>
    internal static void EnsureSlotLists(int slotCount, List<List<string>> list)
    {
        if ((list.Count < slotCount))
        {
            do
            {
                list.Add(new List<string>());
            }
            while ((list.Count < slotCount));
        }
    }

    /// <summary>
    /// context must point at a bsp whose handle was given a handler through
    /// SetReduceConfsProgressHandler. With the null target left by AllocateReduceConfsHandle, the
    /// call throws NullReferenceException. Returns the handler's answer for progress p.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReportProgressAndCheckAbort(float p, void* context)
    {
        return GetReduceConfsProgressHandler(((bsp*)(context))).reportProgressAndCheckAbortFlag(p);
    }

    /// <summary>
    /// Only the first float is set, to 0.2; the remaining fields are left as they were.
    /// </summary>
    internal static SO_Registration.IHybridScanMerger.AddPaddingParams* SetDefaultPaddingParams(SO_Registration.IHybridScanMerger.AddPaddingParams* self)
    {
        *((float*)(self)) = 0.2f;

        return self;
    }

    internal static RENVORA.EmPointer* ReturnRenvoraEm(StandardLibrary.NativePointCloudArray* self, RENVORA.EmPointer* result)
    {
        return qti(self, result);
    }

    internal static RENVORA.MxPointer* ReturnRenvoraMx(StandardLibrary.ValueSlotBlock* self, RENVORA.EmPointer* result)
    {
        return qtk(self, result);
    }

    /// <summary>
    /// Allocates a GCHandle and stores it in the context's first word. Pair each call with
    /// ReleaseReduceConfsContext, and set the handler before ReportProgressAndCheckAbort uses the
    /// context.
    /// </summary>
    internal static al.ReduceConfsContext* InitializeReduceConfsContext(al.ReduceConfsContext* self)
    {
        AllocateReduceConfsHandle(((bsp*)(self)));

        return self;
    }

    internal static void ReleaseReduceConfsContext(al.ReduceConfsContext* self)
    {
        // Frees the handle and zeroes the word. A second call on the same context throws, because
        // the stored value is then 0.
        FreeReduceConfsHandle(((bsp*)(self)));
    }

    /// <summary>
    /// Same target as DestroyBse: both hand the object to qmu.
    /// </summary>
    internal static void DestroyBrz(StandardLibrary.brz* self)
    {
        qmu(((StandardLibrary.bse*)(self)));
    }

    /// <summary>
    /// Compares only the first 8 bytes, the stored addresses, and not the floats they point to.
    /// Equal addresses give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualBrp(StandardLibrary.FloatIterator* self, StandardLibrary.FloatIterator* _Right)
    {
        return ((*((long*)(self)) == *((long*)(_Right))) == false);
    }

    internal static float* GetBrpDataPointer(StandardLibrary.FloatIterator* self)
    {
        return *((float**)(self));
    }

    internal static float* GetMcDataPointer(StandardLibrary.WindowBlock* self)
    {
        return *((float**)(self));
    }

    /// <summary>
    /// Copies the WindowBlock's first word into the iterator, so the iterator starts at the address
    /// that GetMcDataPointer returns.
    /// </summary>
    internal static StandardLibrary.FloatIterator* AssignBrpFromMc(StandardLibrary.WindowBlock* self, StandardLibrary.FloatIterator* result)
    {
        *((long*)(result)) = *((long*)(self));

        return result;
    }

    /// <summary>
    /// Moves the pointer from r into self and leaves r holding 0. Because self is cleared before r
    /// is read, passing the same object for both leaves it holding 0. MoveAssignBsb, MoveAssignBsa,
    /// MoveAssignMx, MoveAssignBrw, MoveAssignMv and MoveAssignMu use the same order.
    /// </summary>
    internal static RENVORA.bsc* MoveAssignBsc(RENVORA.bsc* self, RENVORA.bsc* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IFloatImage* ptr = *((SO_Registration.IFloatImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    /// <summary>
    /// Reads the stored image pointer and leaves self unchanged, unlike the move assignments, which
    /// clear their source.
    /// </summary>
    internal static SO_Registration.IFloatImage* GetBsbImage(RENVORA.bsb* self)
    {
        return *((SO_Registration.IFloatImage**)(self));
    }

    internal static RENVORA.bsb* MoveAssignBsb(RENVORA.bsb* self, RENVORA.bsb* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IFloatImage* ptr = *((SO_Registration.IFloatImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    internal static RENVORA.bsa* MoveAssignBsa(RENVORA.bsa* self, RENVORA.bsa* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IIntImage* ptr = *((SO_Registration.IIntImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    internal static SO_Registration.IDistanceField* GetBsdDistanceField(RENVORA.bsd* self)
    {
        return *((SO_Registration.IDistanceField**)(self));
    }

    internal static void DestroyBse(StandardLibrary.bse* self)
    {
        qmu(self);
    }

    internal static RENVORA.IActionMonitor* GetBsfActionMonitor(RENVORA.bsf* self)
    {
        return *((RENVORA.IActionMonitor**)(self));
    }

    /// <summary>
    /// Reads the first word as the base of an array of float pointers.
    /// </summary>
    internal static float** GetBsgDataPointer(StandardLibrary.ImageBlock* self)
    {
        return *((float***)(self));
    }

    /// <summary>
    /// Forwards the value to qtx; the getter above reads from the same object.
    /// </summary>
    internal static void AssignBsg(StandardLibrary.ImageBlock* self, float** _Val)
    {
        qtx(self, _Val);
    }

    internal static void DestroyBsg(StandardLibrary.ImageBlock* self)
    {
        qmw(self);
    }

    internal static byte** GetBshDataPointer(StandardLibrary.HashBlock* self)
    {
        return *((byte***)(self));
    }

    internal static void AssignBsh(StandardLibrary.HashBlock* self, byte** _Val)
    {
        qub(self, _Val);
    }

    internal static void DestroyBsh(StandardLibrary.HashBlock* self)
    {
        qmx(self);
    }

    /// <summary>
    /// The element address is the base pointer in the first word plus _Pos times 8 bytes, one
    /// pointer per slot: _Pos 3 gives base + 24. _Pos is not checked, so the caller must keep it
    /// below the element count.
    /// </summary>
    internal static float** GetBsiElementAt(StandardLibrary.KeyBlock* self, ulong _Pos)
    {
        return (float**)(*((long*)(self)) + (long)(_Pos * 8));
    }

    internal static float** GetBsiDataPointer(StandardLibrary.KeyBlock* self)
    {
        return *((float***)(self));
    }

    internal static void AssignBsi(StandardLibrary.KeyBlock* self, float** _Val)
    {
        quf(self, _Val);
    }

    internal static void DestroyBsi(StandardLibrary.KeyBlock* self)
    {
        qmy(self);
    }

    internal static SO_Registration.IPcmHybridScanMerger* GetBsjPcmHybridScanMerger(RENVORA.bsj* self)
    {
        return *((SO_Registration.IPcmHybridScanMerger**)(self));
    }

    internal static void AssignMatrix4x4(StandardLibrary.IndexBlock* self, SO_Registration.Matrix4x4* _Val)
    {
        quh(self, _Val);
    }

    internal static void DestroyMw(StandardLibrary.IndexBlock* self)
    {
        qnb(self);
    }

    internal static SO_Registration.IPointCloud* GetMxPointCloud(RENVORA.MxPointer* self)
    {
        return *((SO_Registration.IPointCloud**)(self));
    }

    internal static RENVORA.MxPointer* MoveAssignMx(RENVORA.MxPointer* self, RENVORA.MxPointer* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IPointCloud* ptr = *((SO_Registration.IPointCloud**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    /// <summary>
    /// Same 8-byte stride as GetBsiElementAt, yielding the address of an int pointer slot.
    /// </summary>
    internal static int** GetBskElementAt(StandardLibrary.MaskBlock* self, ulong _Pos)
    {
        return (int**)(*((long*)(self)) + (long)(_Pos * 8));
    }

    internal static void DestroyBsk(StandardLibrary.MaskBlock* self)
    {
        qnf(self);
    }

    internal static StandardLibrary.IntPtrAllocator* ReturnArgumentBsl(StandardLibrary.IntPtrAllocator* self)
    {
        return self;
    }

    internal static SO_Registration.ISimpleRegionFilter* GetBsmSimpleRegionFilter(RENVORA.bsm* self)
    {
        return *((SO_Registration.ISimpleRegionFilter**)(self));
    }

    internal static StandardLibrary.bsn* CopyBsnFromBry(StandardLibrary.ValueSlotBlock* self, StandardLibrary.bsn* result)
    {
        *((long*)(result)) = *((long*)(self));

        return result;
    }

    /// <summary>
    /// Reads the first word as the base of an MxPointer array; CopyBsnFromBry copies that same
    /// word.
    /// </summary>
    internal static RENVORA.MxPointer* GetBryPointCloud(StandardLibrary.ValueSlotBlock* self)
    {
        return *((RENVORA.MxPointer**)(self));
    }

    internal static void DestroyBry(StandardLibrary.ValueSlotBlock* self)
    {
        qnj(self);
    }

    /// <summary>
    /// Elements here are 32 bytes wide: _Pos 2 gives base + 64.
    /// </summary>
    internal static StandardLibrary.WideRangeBlock* GetNdElementAt(StandardLibrary.DigestBlock* self, ulong _Pos)
    {
        return (StandardLibrary.WideRangeBlock*)(*((long*)(self)) + (long)(_Pos * 32));
    }

    internal static void DestroyNd(StandardLibrary.DigestBlock* self)
    {
        qnk(self);
    }

    internal static StandardLibrary.GpAllocator* ReturnArgumentBso(StandardLibrary.GpAllocator* self)
    {
        return self;
    }

    /// <summary>
    /// Uses an 8-byte stride over EmPointer slots, so _Pos 0 gives the same address as
    /// GetNcDataPointer.
    /// </summary>
    internal static RENVORA.EmPointer* GetNcElementAt(StandardLibrary.NativePointCloudArray* self, ulong _Pos)
    {
        return (RENVORA.EmPointer*)(*((long*)(self)) + (long)(_Pos * 8));
    }

    internal static RENVORA.EmPointer* GetNcDataPointer(StandardLibrary.NativePointCloudArray* self)
    {
        return *((RENVORA.EmPointer**)(self));
    }

    /// <summary>
    /// Copies the array's base pointer into result.
    /// </summary>
    internal static StandardLibrary.brl* CopyBrlFromNc(StandardLibrary.NativePointCloudArray* self, StandardLibrary.brl* result)
    {
        *((long*)(result)) = *((long*)(self));

        return result;
    }

    internal static void DestroyNc(StandardLibrary.NativePointCloudArray* self)
    {
        qnm(self);
    }

    /// <summary>
    /// Uses an 8-byte stride over PcmBuffer pointer slots.
    /// </summary>
    internal static PcmStorage.PcmBuffer** GetNbElementAt(StandardLibrary.ByteLengthBlock* self, ulong _Pos)
    {
        return (PcmStorage.PcmBuffer**)(*((long*)(self)) + (long)(_Pos * 8));
    }

    /// <summary>
    /// The first 8 bytes of the bsp hold a GCHandle as an integer. Converting it back and reading
    /// Target yields the handler. A stored value of 0, as left by FreeReduceConfsHandle, makes the
    /// conversion throw InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical()]
    internal static al.ReduceConfsProgressHandler GetReduceConfsProgressHandler(bsp* self)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        return ((al.ReduceConfsProgressHandler)(handle.Target));
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static bsp* SetReduceConfsProgressHandler(bsp* self, al.ReduceConfsProgressHandler t)
    {
        // Retargets the existing handle instead of allocating a new one, so the handle value
        // stored in self does not change.
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        handle.Target = t;

        return self;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void FreeReduceConfsHandle(bsp* self)
    {
        // Zeroing after Free makes later Get or Set calls throw instead of converting a freed
        // handle value.
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        handle.Free();
        *((long*)(self)) = 0;
    }

    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static bsp* AllocateReduceConfsHandle(bsp* self)
    {
        // Allocates a normal handle with a null target. A managed object set on it later stays
        // reachable until the handle is freed.
        System.IntPtr ptr = ((System.IntPtr)(GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(ptr));

        return self;
    }

    /// <summary>
    /// Uses an 8-byte stride over BrxBlock slots.
    /// </summary>
    internal static StandardLibrary.BrxBlock* GetBsqElementAt(StandardLibrary.QueueBlock* self, ulong _Pos)
    {
        return (StandardLibrary.BrxBlock*)(*((long*)(self)) + (long)(_Pos * 8));
    }

    /// <summary>
    /// Forwards to qvd, passing _Val along with the new size.
    /// </summary>
    internal static void ResizeBsq(StandardLibrary.QueueBlock* self, ulong _Newsize, StandardLibrary.BrxBlock* _Val)
    {
        qvd(self, _Newsize, _Val);
    }

    internal static void DestroyBsq(StandardLibrary.QueueBlock* self)
    {
        qnq(self);
    }

    internal static StandardLibrary.RegistryBlock* GetBsrElementAt(StandardLibrary.RouteBlock* self, ulong _Pos)
    {
        // Elements are 24 bytes wide: _Pos 2 gives base + 48.
        return (StandardLibrary.RegistryBlock*)(*((long*)(self)) + (long)(_Pos * 24));
    }

    internal static void DestroyBsr(StandardLibrary.RouteBlock* self)
    {
        qnr(self);
    }

    internal static RENVORA.NativePointerHolder* MoveAssignBrw(RENVORA.NativePointerHolder* self, RENVORA.NativePointerHolder* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IBoolImage* ptr = *((SO_Registration.IBoolImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    internal static SO_Registration.IClusterDetector* GetBssClusterDetector(RENVORA.bss* self)
    {
        return *((SO_Registration.IClusterDetector**)(self));
    }

    internal static SO_Registration.IBoolImage* GetMvBoolImage(RENVORA.mv* self)
    {
        return *((SO_Registration.IBoolImage**)(self));
    }

    internal static RENVORA.mv* MoveAssignMv(RENVORA.mv* self, RENVORA.mv* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IBoolImage* ptr = *((SO_Registration.IBoolImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    internal static StandardLibrary.brn* CopyBrnFromNe(StandardLibrary.ArrayBlock* self, StandardLibrary.brn* result)
    {
        *((long*)(result)) = *((long*)(self));

        return result;
    }

    internal static byte* GetNeDataPointer(StandardLibrary.ArrayBlock* self)
    {
        return *((byte**)(self));
    }

    internal static void DestroyNe(StandardLibrary.ArrayBlock* self)
    {
        qnw(self);
    }

    internal static SO_Registration.IIntImage* GetMuIntImage(RENVORA.mu* self)
    {
        return *((SO_Registration.IIntImage**)(self));
    }

    /// <summary>
    /// Exchanges the first words of self and r; when both are the same object, the value is
    /// unchanged.
    /// </summary>
    internal static RENVORA.mu* SwapMu(RENVORA.mu* self, RENVORA.mu* r)
    {
        SO_Registration.IIntImage* ptr = *((SO_Registration.IIntImage**)(self));
        *((long*)(self)) = *((long*)(r));
        *((long*)(r)) = (long)ptr;

        return self;
    }

    internal static RENVORA.mu* MoveAssignMu(RENVORA.mu* self, RENVORA.mu* r)
    {
        *((long*)(self)) = 0;
        SO_Registration.IIntImage* ptr = *((SO_Registration.IIntImage**)(r));
        *((long*)(r)) = 0;
        *((long*)(self)) = (long)ptr;

        return self;
    }

    /// <summary>
    /// Follows the node pointer in the first word and returns the address 28 bytes past it, viewed
    /// as an int.
    /// </summary>
    internal static int* GetBrkDataOffset(StandardLibrary.NodeIterator* self)
    {
        return ((int*)((*((byte**)(self)) + 28)));
    }

    /// <summary>
    /// Copies the first word, so the iterator starts at the node that the allocator's first word
    /// refers to.
    /// </summary>
    internal static StandardLibrary.NodeIterator* CopyBrkFromBst(StandardLibrary.BstAllocator* self, StandardLibrary.NodeIterator* result)
    {
        *((long*)(result)) = *((long*)(self));

        return result;
    }

    internal static void DestroyBst(StandardLibrary.BstAllocator* self)
    {
        // Passes the same address to qvo under two pointer types.
        qvo(((StandardLibrary.btc*)(self)), ((StandardLibrary.BtdAllocator*)(self)));
    }

    /// <summary>
    /// Uses the same handle scheme as the ReduceConfs helpers, here holding a
    /// HybridScanAsyncProgressEventHandler. Allocate stores a null-target handle, Set retargets it,
    /// Get reads it back, and Free releases it and zeroes the word.
    /// </summary>
    [SecuritySafeCritical()]
    internal static PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler GetBsuProgressHandler(bsu* self)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        return ((PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler)(handle.Target));
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static bsu* SetBsuProgressHandler(bsu* self, PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler t)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        handle.Target = t;

        return self;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void FreeBsuHandle(bsu* self)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        handle.Free();
        *((long*)(self)) = 0;
    }

    [DebuggerStepThrough()]
    [SecuritySafeCritical()]
    internal static bsu* AllocateBsuHandle(bsu* self)
    {
        System.IntPtr ptr = ((System.IntPtr)(GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(ptr));

        return self;
    }

    /// <summary>
    /// Untyped variant that returns the target as object without a cast, so whatever SetBsvTarget
    /// stored comes back unchanged.
    /// </summary>
    [SecuritySafeCritical()]
    internal static object GetBsvTarget(bsv* self)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        return handle.Target;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static bsv* SetBsvTarget(bsv* self, object t)
    {
        System.IntPtr ipt = new System.IntPtr(((long)(*((long*)(self)))));
        GCHandle handle = ((GCHandle)(ipt));
        handle.Target = t;

        return self;
    }
}
