/*
 * Keeps a process-wide table that maps object names to records of scanned objects. Each record
 * holds a list of scan slots, with their scan IDs, PCM file names, ICP-exclusion flags and
 * per-slot matrices, plus object-wide center, rough and low-resolution-cloud matrices. Initialize
 * must run before Instance returns a table. Callers get or create records with NeedObjectInfo and
 * size each record with Alloc before any indexed accessor is used. Transform calls compose
 * matrices by passing the new matrix as the first argument of Matrix4f.Multiply and forward it to
 * TransformScanID, so ResetTransformation can undo them by applying inverses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SO.Logging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace MultiViewRegistration
{
    public partial class PagodaResourceTable
    {
        static PagodaResourceTable()
        {
        }

        public partial class ObjectInfo
        {
            public enum ObjectType
            {
                Invalid,
                SetOfPCMs,
                SinglePointCloud
            }

            public enum Status
            {
                Invalid,
                AboutToUpload,
                UploadInProgress,
                UploadFailed,
                UploadComplete
            }

            Status m_status;
            ObjectType m_type;
            /// <summary>
            /// Scan ID of the low-resolution cloud, or -1 when none is set; TransformLowResCloud
            /// and ResetLowResCloudTransformation assert it is set, and DeleteObject puts it back
            /// to -1 after deleting it.
            /// </summary>
            int m_lowResScanID;

            /// <summary>
            /// Only ResetTransformation clears the three trafo flags; HasRegFailed is left
            /// untouched by it.
            /// </summary>
            bool m_roughTrafoValid;
            bool m_fineTrafoValid;
            bool m_extraJawTrafoValid;
            bool m_failed;

            /// <summary>
            /// These seven lists are parallel. Alloc gives each one entry per slot and every
            /// indexed accessor uses the same index into them, so an index must lie in 0..Count-1
            /// or List throws ArgumentOutOfRangeException.
            /// </summary>
            List<int> m_scanIDs;
            List<Matrix4f> m_storedTrafos;
            List<Matrix4f> m_fineTrafos;
            List<Matrix4f> m_extraJawTrafos;
            /// <summary>
            /// Accumulated product of every matrix applied to the slot through TransformScan or
            /// ApplyImplicitTransform; ResetTransformation inverts it to undo them.
            /// </summary>
            List<Matrix4f> m_currentTrafos;
            List<bool> m_excludeFromNormalICPFlags;
            List<string> m_pcmFileNames;
            /// <summary>
            /// Object-wide factors that CalcTransformation applies after the stored trafo;
            /// m_roughTrafo also collects each TransformObject matrix.
            /// </summary>
            Matrix4f m_centerTrafo;
            Matrix4f m_roughTrafo;
            /// <summary>
            /// Accumulates matrices applied to the low-resolution cloud, separately from the slot
            /// lists.
            /// </summary>
            Matrix4f m_lowResCloudTrafo;

            /// <summary>
            /// Starts with empty slot lists, identity matrices, Invalid status and type, all flags
            /// false and no low-resolution scan, so indexed accessors can't be used until Alloc has
            /// run.
            /// </summary>
            public ObjectInfo()
            {
                m_scanIDs = new List<int>();
                m_storedTrafos = new List<Matrix4f>();
                m_fineTrafos = new List<Matrix4f>();
                m_extraJawTrafos = new List<Matrix4f>();
                m_currentTrafos = new List<Matrix4f>();
                m_excludeFromNormalICPFlags = new List<bool>();
                m_pcmFileNames = new List<string>();
                m_centerTrafo = new Matrix4f();
                m_roughTrafo = new Matrix4f();
                m_lowResCloudTrafo = new Matrix4f();

                m_status = Status.Invalid;
                m_type = ObjectType.Invalid;
                m_roughTrafoValid = false;
                m_fineTrafoValid = false;
                m_extraJawTrafoValid = false;
                m_failed = false;

                m_centerTrafo.SetIdentity();
                m_roughTrafo.SetIdentity();
                m_lowResCloudTrafo.SetIdentity();

                m_lowResScanID = -1;
            }

            /// <summary>
            /// Discards previous slots and creates numScanIDs fresh ones; zero or a negative count
            /// leaves all lists empty. Existing scan IDs are dropped from the lists without
            /// DeleteScanID being called for them.
            /// </summary>
            public void Alloc(int numScanIDs)
            {
                m_scanIDs.Clear();
                m_storedTrafos.Clear();
                m_fineTrafos.Clear();
                m_extraJawTrafos.Clear();
                m_currentTrafos.Clear();
                m_excludeFromNormalICPFlags.Clear();
                m_pcmFileNames.Clear();

                // Each slot starts unused (scan ID -1), included in ICP, with no PCM file name and
                // new matrices.
                for (int n = numScanIDs; n > 0; --n)
                {
                    m_scanIDs.Add(-1);
                    m_storedTrafos.Add(new Matrix4f());
                    m_fineTrafos.Add(new Matrix4f());
                    m_extraJawTrafos.Add(new Matrix4f());
                    m_currentTrafos.Add(new Matrix4f());
                    m_excludeFromNormalICPFlags.Add(false);
                    m_pcmFileNames.Add(null);
                }

                // Matrices are set to identity in a second pass; for example Alloc(3) yields three
                // unused slots whose four trafos are all identity.
                for (int n = 0; n < numScanIDs; ++n)
                {
                    m_storedTrafos[n].SetIdentity();
                    m_fineTrafos[n].SetIdentity();
                    m_extraJawTrafos[n].SetIdentity();
                    m_currentTrafos[n].SetIdentity();
                }

                // GC.KeepAlive(this) keeps this instance reachable until this point; the same call
                // closes most accessors in this file.
                GC.KeepAlive(this);
            }

            // General accessors
            //
            public Status UploadStatus
            {
                get { return m_status; }
                set { m_status = value; }
            }
            public ObjectType ObjType
            {
                get { return m_type; }
                set { m_type = value; }
            }

            // Interpret this object as a set of PCMs
            //
            public int get_ScanID(int index)
            {
                int result = m_scanIDs[index];
                GC.KeepAlive(this);
                return result;
            }
            public void set_ScanID(int index, int value)
            {
                m_scanIDs[index] = value;
                GC.KeepAlive(this);
            }

            public string get_PcmFileName(int index)
            {
                string result = m_pcmFileNames[index];
                GC.KeepAlive(this);
                return result;
            }
            public void set_PcmFileName(int index, string value)
            {
                m_pcmFileNames[index] = value;
                GC.KeepAlive(this);
            }

            /// <summary>
            /// A scan counts as valid when its ID is above -1, so the -1 written by Alloc and
            /// DeleteObject marks an unused slot. The U1 attribute here and on the other bool
            /// members marshals the bool as one byte for interop callers.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public bool get_IsValidScan(int index)
            {
                return (get_ScanID(index) > -1);
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool get_ExcludeFromNormalICP(int index)
            {
                bool result = m_excludeFromNormalICPFlags[index];
                GC.KeepAlive(this);
                return result;
            }
            public void set_ExcludeFromNormalICP(
                int index, [MarshalAs(UnmanagedType.U1)] bool value)
            {
                m_excludeFromNormalICPFlags[index] = value;
                GC.KeepAlive(this);
            }

            public int Count
            {
                get
                {
                    int result = m_scanIDs.Count;
                    GC.KeepAlive(this);
                    return result;
                }
            }
            /// <summary>
            /// Counts slots with valid scan IDs; for example IDs {5, -1, 8} give 2.
            /// </summary>
            public int NumValidScanIDs
            {
                get
                {
                    int result = 0;
                    for (int n = 0; n < Count; ++n)
                        if (get_IsValidScan(n))
                            ++result;
                    return result;
                }
            }
            /// <summary>
            /// Like NumValidScanIDs but also skips slots flagged for exclusion; IDs {5, -1, 8} with
            /// slot 2 excluded give 1.
            /// </summary>
            public int NumICPScanIDs
            {
                get
                {
                    int result = 0;
                    for (int n = 0; n < Count; ++n)
                        if (get_IsValidScan(n) &&
                            !m_excludeFromNormalICPFlags[n])
                            ++result;
                    return result;
                }
            }

            public int LowResScanID
            {
                get { return m_lowResScanID; }
                set { m_lowResScanID = value; }
            }

            /// <summary>
            /// Returns the first slot holding ID, or -1 if none does; passing -1 finds the first
            /// unused slot.
            /// </summary>
            public int IndexOfScanID(int ID)
            {
                int result = m_scanIDs.IndexOf(ID);
                GC.KeepAlive(this);
                return result;
            }
            /// <summary>
            /// Copies valid IDs in slot order into an array sized by NumValidScanIDs; the assertion
            /// checks that the fill count matched that size.
            /// </summary>
            public int[] ValidScanIDsToArray()
            {
                var result = new int[NumValidScanIDs];
                int m = 0;
                for (int n = 0; n < Count; ++n)
                {
                    if (get_IsValidScan(n))
                    {
                        result[m] = m_scanIDs[n];
                        ++m;
                    }
                }

                Debug.Assert(m == result.Length);
                GC.KeepAlive(this);
                return result;
            }
            /// <summary>
            /// Same selection as NumICPScanIDs, collected in slot order; {5, -1, 8} with slot 0
            /// excluded returns {8}.
            /// </summary>
            public int[] ValidScanIDsForICPToArray()
            {
                var result = new List<int>();
                for (int n = 0; n < Count; ++n)
                {
                    if (get_IsValidScan(n))
                    {
                        if (!m_excludeFromNormalICPFlags[n])
                        {
                            int ID = m_scanIDs[n];
                            result.Add(ID);
                        }
                    }
                }
                int[] rv = result.ToArray();
                GC.KeepAlive(this);
                return rv;
            }

            /// <summary>
            /// Stored trafos are only read here and in CalcTransformation, and ResetTransformation
            /// leaves them unchanged.
            /// </summary>
            public Matrix4f get_StoredTrafo(int index)
            {
                Matrix4f result;

                result = m_storedTrafos[index];
                GC.KeepAlive(this);
                return result;
            }

            public Matrix4f CenterTrafo
            {
                get { return m_centerTrafo; }
            }
            public Matrix4f RoughTrafo
            {
                get { return m_roughTrafo; }
            }
            public Matrix4f get_FineTrafo(int index)
            {
                Matrix4f result;

                result = m_fineTrafos[index];
                GC.KeepAlive(this);

                return result;
            }
            public Matrix4f get_ExtraJawTrafo(int index)
            {
                Matrix4f result;
                result = m_extraJawTrafos[index];
                GC.KeepAlive(this);
                return result;
            }

            public bool IsRoughTrafoValid
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get { return m_roughTrafoValid; }
                [param: MarshalAs(UnmanagedType.U1)]
                set { m_roughTrafoValid = value; }
            }
            public bool IsFineTrafoValid
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get { return m_fineTrafoValid; }
                [param: MarshalAs(UnmanagedType.U1)]
                set { m_fineTrafoValid = value; }
            }
            public bool IsExtraJawTrafoValid
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get { return m_extraJawTrafoValid; }
                [param: MarshalAs(UnmanagedType.U1)]
                set { m_extraJawTrafoValid = value; }
            }
            public bool HasRegFailed
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get { return m_failed; }
                [param: MarshalAs(UnmanagedType.U1)]
                set { m_failed = value; }
            }

            /// <summary>
            /// Builds the requested product starting from identity. The stored trafo replaces
            /// identity when requested. Center, rough, fine and extra-jaw matrices are then each
            /// passed as the first Multiply argument, in that order. With every flag set the result
            /// is Multiply(extraJaw, Multiply(fine, Multiply(rough, Multiply(center, stored)))).
            /// With all flags false the result is identity.
            /// </summary>
            public Matrix4f CalcTransformation(
                int index,
                [MarshalAs(UnmanagedType.U1)] bool stored,
                [MarshalAs(UnmanagedType.U1)] bool center,
                [MarshalAs(UnmanagedType.U1)] bool rough,
                [MarshalAs(UnmanagedType.U1)] bool fine,
                [MarshalAs(UnmanagedType.U1)] bool extraJaw)
            {
                Matrix4f result = new Matrix4f();
                result.SetIdentity();

                if (stored)
                {
                    Matrix4f tmp = m_storedTrafos[index];
                    GC.KeepAlive(this);
                    result.Assign(tmp);
                }

                if (center)
                {
                    result = Matrix4f.Multiply(m_centerTrafo, result);

                }

                if (rough)
                    result = Matrix4f.Multiply(m_roughTrafo, result);

                if (fine)
                {
                    Matrix4f tmp = m_fineTrafos[index];
                    GC.KeepAlive(this);
                    result = Matrix4f.Multiply(tmp, result);
                }

                if (extraJaw)
                {
                    Matrix4f tmp = m_extraJawTrafos[index];
                    GC.KeepAlive(this);
                    result = Matrix4f.Multiply(tmp, result);
                }

                GC.KeepAlive(this);
                return result;
            }
            /// <summary>
            /// Shorthand using every factor except the stored trafo: Multiply(extraJaw,
            /// Multiply(fine, Multiply(rough, center))).
            /// </summary>
            public Matrix4f CalcTransformation(int index)
            {
                return CalcTransformation(
                    index, false, true, true, true, true);
            }

            /// <summary>
            /// Does nothing for an unused slot. For a valid one, m is composed onto the slot's
            /// current trafo and the same matrix is passed to TransformScanID with the slot's ID,
            /// so the recorded matrix matches what was sent.
            /// </summary>
            public void TransformScan(int index, Matrix4f m)
            {
                if (get_IsValidScan(index))
                {
                    m_currentTrafos[index] =
                        Matrix4f.Multiply(m, m_currentTrafos[index]);
                    int ID = m_scanIDs[index];
                    GC.KeepAlive(this);
                    TransformScanID(ID, m);
                }

                GC.KeepAlive(this);
            }
            /// <summary>
            /// Records m in the rough trafo as well as in every valid slot, so CalcTransformation
            /// also picks it up through the rough factor.
            /// </summary>
            public void TransformObject(Matrix4f m)
            {
                m_roughTrafo =
                    Matrix4f.Multiply(m, m_roughTrafo);
                for (int n = 0; n < Count; ++n)
                    TransformScan(n, m);
            }

            /// <summary>
            /// Records m without forwarding it to TransformScanID and without the validity check
            /// TransformScan makes; a later ResetTransformation still sends the inverse through
            /// TransformScan for valid slots.
            /// </summary>
            public void ApplyImplicitTransform(int index, Matrix4f m)
            {
                m_currentTrafos[index] =
                    Matrix4f.Multiply(m, m_currentTrafos[index]);

                GC.KeepAlive(this);
            }
            /// <summary>
            /// Exposed to other .NET languages under the indexer name CurrentTrafo; returns the
            /// slot's accumulated matrix.
            /// </summary>
            [IndexerName("CurrentTrafo")]
            public Matrix4f this[int index]
            {
                get
                {
                    Matrix4f result;
                    result = m_currentTrafos[index];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            /// <summary>
            /// Undoes all slot transforms: each slot receives the inverse of its current trafo
            /// through TransformScan before that trafo is set back to identity. Reversing these two
            /// steps would send the inverse of identity and leave scans moved. Unused slots get no
            /// call but their current trafo is still reset. Stored and center trafos, the
            /// low-resolution cloud and HasRegFailed are unchanged.
            /// </summary>
            public void ResetTransformation()
            {
                m_roughTrafo.SetIdentity();

                for (int n = 0; n < Count; ++n)
                {
                    TransformScan(n, m_currentTrafos[n].Inverse());
                    m_currentTrafos[n].SetIdentity();
                }

                foreach (var m in m_fineTrafos)
                    m.SetIdentity();

                foreach (var m in m_extraJawTrafos)
                    m.SetIdentity();

                // The rough, fine and extra-jaw matrices are identity again, so their validity
                // flags are cleared to match.
                m_roughTrafoValid = false;
                m_fineTrafoValid = false;
                m_extraJawTrafoValid = false;
            }

            public Matrix4f CurrentLowResCloudTrafo
            {
                get
                {
                    return m_lowResCloudTrafo;
                }
            }

            /// <summary>
            /// Composes m onto the cloud trafo and forwards it to TransformScanID with the
            /// low-resolution ID, which must have been set.
            /// </summary>
            public void TransformLowResCloud(Matrix4f m)
            {
                Debug.Assert(m_lowResScanID != -1);
                m_lowResCloudTrafo = Matrix4f.Multiply(m, m_lowResCloudTrafo);
                TransformScanID(m_lowResScanID, m);
                GC.KeepAlive(this);
            }

            /// <summary>
            /// Records m for the cloud without forwarding it to TransformScanID.
            /// </summary>
            public void ApplyImplicitTransformToLowResCloud(Matrix4f m)
            {
                m_lowResCloudTrafo = Matrix4f.Multiply(m, m_lowResCloudTrafo);
                GC.KeepAlive(this);
            }

            /// <summary>
            /// Sends the inverse of the accumulated cloud trafo through TransformLowResCloud, which
            /// leaves the trafo at Multiply(inverse, trafo), identity up to rounding.
            /// </summary>
            public void ResetLowResCloudTransformation()
            {
                Debug.Assert(m_lowResScanID != -1);
                Matrix4f tmp = m_lowResCloudTrafo.Inverse();
                TransformLowResCloud(tmp);
            }

            /// <summary>
            /// Deletes every slot ID other than -1, and the low-resolution ID. Each is marked -1
            /// afterwards even when the delete call reported failure, so a second call deletes
            /// nothing. Matrices and flags are left as they are.
            /// </summary>
            public void DeleteObject()
            {
                for (int n = 0; n < m_scanIDs.Count; ++n)
                {
                    if (m_scanIDs[n] != -1)
                    {
                        DeleteScanID(m_scanIDs[n]);
                        m_scanIDs[n] = -1;
                    }
                }

                if (m_lowResScanID != -1)
                {
                    DeleteScanID(m_lowResScanID);
                    m_lowResScanID = -1;
                }
            }

            /// <summary>
            /// Logs the slot count and each slot's ID at debug level, with unused slots shown as
            /// -1.
            /// </summary>
            public void DumpObjectInfo()
            {
                ManagedGlobals.logger.Debug(
                    "Number of scan IDs: " + m_scanIDs.Count.ToString());
                for (int n = 0; n < m_scanIDs.Count; ++n)
                {
                    ManagedGlobals.logger.Debug(
                        "- ScanID[{0}] = {1}", n, m_scanIDs[n]);
                }
                GC.KeepAlive(this);
            }

            // Helper functions
            //
            void DeleteScanID(int scan_id)
            {
                // A non-zero return from the external delete call counts as failure and is only
                // logged as a warning; nothing is thrown.
                if (AlneVik.Module1.PAGDLL_DeleteObject(scan_id) != 0)
                {
                    ManagedGlobals.logger.Warn(
                        "Failed to delete scanID " +
                        scan_id.ToString() +
                        " with PAGDLL_DeleteObject().");
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Get-or-create lookup, so the result is never null. An unknown name gets a new record
        /// with Invalid status and no slots, which needs Alloc before indexed access. A null name
        /// makes the Dictionary throw ArgumentNullException.
        /// </summary>
        public PagodaResourceTable.ObjectInfo NeedObjectInfo(string name)
        {
            PagodaResourceTable.ObjectInfo result;

            if (m_objectInfos.ContainsKey(name))
            {
                result = m_objectInfos[name];
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                result = new PagodaResourceTable.ObjectInfo();
                m_objectInfos.Add(name, result);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Returns whether the name was present. Only the table entry is dropped; the record's scan
        /// IDs are not passed to DeleteObject here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveObjectInfo(string name)
        {
            if (m_objectInfos.ContainsKey(name))
            {
                m_objectInfos.Remove(name);
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Exists(string name)
        {
            bool result = m_objectInfos.ContainsKey(name);
            GC.KeepAlive(this);
            return result;
        }

        public void DumpKeys()
        {
            ManagedGlobals.logger.Debug("Keys in PagodaResourceTable:");

            // Logs each name with its upload status.
            foreach (var elem in m_objectInfos.Keys)
            {
                string str;
                str = elem +
                    " - status: " +
                    m_objectInfos[elem].UploadStatus.ToString();
                ManagedGlobals.logger.Debug(str);
            }
            GC.KeepAlive(this);
        }
        public void DumpAllObjectInfos()
        {
            ManagedGlobals.logger.Debug("ObjectInfos in PagodaResourceTable:");
            // Keys come from the dictionary, so NeedObjectInfo only finds existing entries and the
            // dictionary is not modified while it is enumerated.
            foreach (var elem in m_objectInfos.Keys)
            {
                string str;
                str = elem + " - ";
                ManagedGlobals.logger.Debug(str);
                NeedObjectInfo(elem).DumpObjectInfo();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Returns a copy of the keys, so callers may add or remove entries while walking the
        /// result.
        /// </summary>
        public List<string> EnumKeys()
        {
            var result = m_objectInfos.Keys.ToList();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Drops all records without calling DeleteObject on any of them.
        /// </summary>
        public void Clear()
        {
            m_objectInfos.Clear();
            GC.KeepAlive(this);
        }

        public void ResetTransformations()
        {
            // Iterates over the EnumKeys copy; every name in it exists, so NeedObjectInfo only
            // looks it up.
            foreach (var objInfo in EnumKeys())
                NeedObjectInfo(objInfo).ResetTransformation();

            GC.KeepAlive(this);
        }



        /// <summary>
        /// s_table and s_lockObject are null before Initialize and after CleanUp, so Instance and
        /// LockObject return null then.
        /// </summary>
        static private PagodaResourceTable s_table;
        static private object s_lockObject;
        private Dictionary<string, PagodaResourceTable.ObjectInfo> m_objectInfos =
            new Dictionary<string, PagodaResourceTable.ObjectInfo>();

        /// <summary>
        /// Private, so instances come only from Initialize.
        /// </summary>
        private PagodaResourceTable()
        {
        }

        static public PagodaResourceTable Instance()
        {
            return s_table;
        }

        /// <summary>
        /// Calling it again replaces both the table and the lock object, discarding existing
        /// records.
        /// </summary>
        static public void Initialize()
        {
            s_lockObject = new object();
            s_table = new PagodaResourceTable();
        }
        /// <summary>
        /// Disposes the table and lock object only if they implement IDisposable, then clears both
        /// statics.
        /// </summary>
        static public void CleanUp()
        {
            IDisposable disp_table = s_table as IDisposable;
            if (disp_table != null)
                disp_table.Dispose();
            s_table = null;
            IDisposable disp_lo = s_lockObject as IDisposable;
            if (disp_lo != null)
                disp_lo.Dispose();
            s_lockObject = null;
        }
        /// <summary>
        /// Shared lock object; the dictionary methods above do not lock on it themselves.
        /// </summary>
        static public object LockObject()
        {
            return s_lockObject;
        }
    };
}
