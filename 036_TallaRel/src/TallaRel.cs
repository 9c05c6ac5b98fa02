/*
 * Wraps a native PMT_BaseControl pointer in a disposable managed class and defines the enums and
 * error type used with it. The constructor stores the pointer and binds instance dispatcher
 * methods to delegate fields. Those dispatchers forward print messages and imageset load or unload
 * requests by index to optional managed handlers held in other fields, and do nothing for a
 * handler that is null. Every dispatcher ends with GC.KeepAlive(this). Both Dispose overloads and
 * __PMT_WRAPPER_DESTRUCTOR call ReleaseNative. PmtError converts a native error code by integer
 * cast and reports failure for any code other than Ok.
 */
#pragma warning disable 0105
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
namespace TallaRel
{
    public partial class PmtBaseControl : global::System.IDisposable
    {
        public enum Ranges : int
        {
            Dr = 256,
            Ii = 256,
            Pr = 1032,
            Tr = 57352,
            D = 248,
            I = 248,
            P = 1024,
            T = 57344,
            U = 286720,
            Ur = 286760,
        }
        /// <summary>
        /// Values run downward from Noval = 8 to External = 0 with no gaps.
        /// </summary>
        public enum ErrorValues : int
        {
            Noval = 8,
            WrongSecondFilter = 7,
            Overflow = 6,
            LowContrast = 5,
            Shading = 4,
            MmFailure = 3,
            TooLow = 2,
            TooHigh = 1,
            External = 0,
        }
        /// <summary>
        /// Backed by short, and the values are not contiguous: 13, 14 and 17.
        /// </summary>
        public enum SaveLineModes : short
        {
            Phase1 = 13,
            Phase2 = 14,
            HeightUncalib = 17,
        }
        public enum OldCalcHeightReferenceMode : int
        {
            ByTau = 1,
            JustDelta = 3,
        }
        delegate nint LoadImagesetFuncDelegate(int i);
        delegate void UnloadImagesetFuncDelegate(int i);
        unsafe delegate void PrintFuncDispatcherDelegate(char* msg);

        /// <summary>
        /// Raw native pointer. It is stored only by the constructor, and no null check is made
        /// before it is kept.
        /// </summary>
        unsafe PMT_BaseControl* m_baseControl;
        PrintFuncDispatcherDelegate m_printFuncDelegate;
        Action<string> m_printAction;
        Func<int, byte[]> m_loadImagesetFunc;
        Action<int> m_unloadImagesetAction;
        Func<int, byte[]> m_loadXYImagesetFunc;
        Action<int> m_unloadXYImagesetAction;
        /// <summary>
        /// The delegate fields stay reachable for as long as this object is, so the same delegate
        /// instances can be handed out repeatedly.
        /// </summary>
        LoadImagesetFuncDelegate m_loadImagesetFuncDelegate;
        UnloadImagesetFuncDelegate m_unloadImagesetFuncDelegate;
        LoadImagesetFuncDelegate m_loadXYImagesetFuncDelegate;
        UnloadImagesetFuncDelegate m_unloadXYImagesetFuncDelegate;
        /// <summary>
        /// The handler fields are cleared before the pointer is assigned. Each dispatcher delegate
        /// is created once here, so later reads of these fields give the same instance.
        /// </summary>
        unsafe PmtBaseControl(PMT_BaseControl* baseControlNative)
        {
            m_baseControl = null;
            m_printAction = null;
            m_loadImagesetFunc = null;
            m_unloadImagesetAction = null;
            m_loadXYImagesetFunc = null;
            m_unloadXYImagesetAction = null;
            m_baseControl = baseControlNative;
            m_printFuncDelegate = PrintFuncDispatcher;
            m_loadImagesetFuncDelegate = LoadImagesetFuncDispatcher;
            m_unloadImagesetFuncDelegate = UnloadImagesetFuncDispatcher;
            m_loadXYImagesetFuncDelegate = LoadXYImagesetFuncDispatcher;
            m_unloadXYImagesetFuncDelegate = UnloadXYImagesetFuncDispatcher;
        }
        /// <summary>
        /// new string(char*) reads UTF-16 characters up to the first null character. A null msg, or
        /// no print handler, means the message is dropped.
        /// </summary>
        unsafe void PrintFuncDispatcher(char* msg)
        {
            if (!(this.m_printAction is null))
            {
                if (msg != null)
                {
                    m_printAction(new string(msg));
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Delegates to the static overload, passing the current m_loadImagesetFunc.
        /// </summary>
        nint LoadImagesetFuncDispatcher(int i)
        {
            var result = LoadImagesetFuncDispatcher(i, m_loadImagesetFunc);
            GC.KeepAlive(this);
            return result;
        }


        void UnloadImagesetFuncDispatcher(int i)
        {
            // The field is copied to a local first. Clearing it after the null check cannot then
            // make the call fail with a NullReferenceException.
            var action = m_unloadImagesetAction;
            if (!(action is null))
            {
                action(i);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Static form of the unload dispatch. It invokes the action it is given, and nothing else,
        /// when that action is not null.
        /// </summary>
        static void UnloadImagesetFuncDispatcher(int i, Action<int> unloadImagesetAction)
        {
            if (!(unloadImagesetAction is null))
                unloadImagesetAction(i);
        }

        /// <summary>
        /// Same path as LoadImagesetFuncDispatcher, but it passes m_loadXYImagesetFunc.
        /// </summary>
        nint LoadXYImagesetFuncDispatcher(int i)
        {
            var result = LoadImagesetFuncDispatcher(i, m_loadXYImagesetFunc);
            GC.KeepAlive(this);
            return result;
        }

        void UnloadXYImagesetFuncDispatcher(int i)
        {
            var action = m_unloadXYImagesetAction;
            if (!(action is null))
            {
                action(i);
            }
            GC.KeepAlive(this);
        }

        void __PMT_WRAPPER_DESTRUCTOR()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Both branches call ReleaseNative, so the disposing flag does not change the outcome. The
        /// flag is marshaled as a one-byte bool.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                ReleaseNative();
            else
                ReleaseNative();
        }

        public void Dispose()
        {
            // SuppressFinalize tells the GC not to run a finalizer for this object after explicit
            // disposal.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
    public partial class PmtError
    {
        /// <summary>
        /// Contiguous codes from 0 to 38. Only Ok (0) means success.
        /// </summary>
        public enum ErrorCode : int
        {
            Ok = 0,
            FileNotOpened = 1,
            FileNotClosed = 2,
            NoPlanepoints = 3,
            ValueOutOfRange = 4,
            UnwrappingExceedsRange = 5,
            ParameterInvalid = 6,
            ObjectNonexistent = 7,
            DataRwError = 8,
            ImageLoadFailed = 9,
            CrossDetectionFailed = 10,
            OpenDefltFailed = 11,
            OpenCylinderFailed = 12,
            OpenFinetuneFailed = 13,
            OpenTable1Failed = 14,
            OpenTable2Failed = 15,
            OpenTautabFailed = 16,
            OpenSublutFailed = 17,
            OpenCoeffFailed = 18,
            OpenZvolumeFailed = 19,
            DefltReadFailed = 20,
            CylinderReadFailed = 21,
            FinetuneReadFailed = 22,
            Table1ReadFailed = 23,
            Table2ReadFailed = 24,
            TautabReadFailed = 25,
            SublutReadFailed = 26,
            CoeffReadFailed = 27,
            ZvolumeReadFailed = 28,
            CloseDefltFailed = 29,
            CloseCylinderFailed = 30,
            CloseFinetuneFailed = 31,
            CloseTable1Failed = 32,
            CloseTable2Failed = 33,
            CloseTautabFailed = 34,
            CloseSublutFailed = 35,
            CloseCoeffFailed = 36,
            CloseZvolumeFailed = 37,
            UndefinedError = 38,
        }



        PmtError.ErrorCode m_errorCode;
        string m_description;

        internal PmtError(PMT_ErrorCode pmtErrorCode)
        {
            m_description = null;
            // The cast does not validate. A native value with no matching member is kept as-is
            // rather than mapped to UndefinedError.
            m_errorCode = ((PmtError.ErrorCode)((int)pmtErrorCode));
        }

        /// <summary>
        /// A default-constructed error reports UndefinedError, so IsFailed is true.
        /// </summary>
        public PmtError()
        {
            m_description = null;
            m_errorCode = PmtError.ErrorCode.UndefinedError;
        }

        public PmtError.ErrorCode Code
        {
            get
            {
                return m_errorCode;
            }

        }

        public bool IsFailed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The same as m_errorCode != Ok. Unnamed cast values, for example 40, also count
                // as failed.
                return ((m_errorCode == PmtError.ErrorCode.Ok) ? 0 : 1) != 0;
            }

        }
    }
}
