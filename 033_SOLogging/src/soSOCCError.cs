using SO.Logging;
using System;


namespace SO.Logging
{
	public sealed class soSOCCError : soException
	{
        public static string EXCEPTION_NAME = "SOCC_EXCEPTION";

        public enum ErrorCode:int
        {
            SOCC_OK = 0x0,
            SOCC_Mot_Invalid_Axisnr = 0x80,
            SOCC_Mot_Invalid_Mode = 0x81,
            SOCC_Mot_No_Ref_Yet = 0x82,
            SOCC_Mot_Refsearch_Timeout = 0x83,
            SOCC_Mot_Stop_Save_Sw = 0x86,
            SOCC_Mot_Stop_LimP_Sw = 0x87,
            SOCC_Mot_Stop_LimM_Sw = 0x88,
            SOCC_Mot_Stop_Ref_Sw = 0x89,
            SOCC_Mot_Stop_Cover_Open = 0x8A,
            SOCC_Mot_Stop_Emergency_Key = 0x8B,
            SOCC_Mot_Controller_Not_Ready = 0x8C,
            SOCC_Mot_Illegal_Position = 0x8D,
            SOCC_Mot_Wait_Finish_Timeout = 0x90,
            SOCC_Mot_No_Reply_Axis = 0x91,
            SOCC_SerCom_Unknown_Command = 0xE0,
            SOCC_SerErr = 0xE1,
            SOCC_SerErrP = 0xE2,
            SOCC_TmoPar = 0xE3,
            SOCC_IllPar = 0xE4,
            SOCC_IllKey = 0xE5,
            SOCC_IllCheckSum = 0xE6,
            SOCC_ErrFirmUp = 0xE7,
            SOCC_ErrorCommand = 0xFE,
            SOCC_TimeOut = 0xFF
        };

        /// <summary>
        /// Return error code as string.
        /// </summary>
        /// <param name="errorcode">Error code as int.</param>
        /// <returns>Error code as string</returns>
        public static string GetErrorcodeStr(int errorcode)
        {
            // Always at least two hex digits: 0x8A gives "0x8A", 5 gives "0x05".
            return "0x" + errorcode.ToString("X2");
        }

        /// <summary>
        /// Return axis as string.
        /// </summary>
        /// <param name="axis">Axis as int</param>
        /// <returns>Axis as string</returns>
        public static string GetAxisStr(int axis)
        {
            // Example: axis 2 gives "Axis:2".
            return "Axis" + ":" + axis;
        }

        /// <summary>
        /// Return errorcode and axis as string.
        /// </summary>
        /// <param name="errorcode">Errorcode as int</param>
        /// <param name="axis">Axis as int</param>
        /// <returns>Error code and axis as string</returns>
        public static string GetErrorcodeAxisStr(int errorcode, int axis)
        {
            return GetErrorcodeStr(errorcode) + ", " + GetAxisStr(axis);
        }

        public int Code { get; }

        public int Axis { get; }

        /// <summary>
        /// Constructor for soSOCCError class
        /// </summary>
        /// <param name="errorCode">Error code as byte</param>
        /// <param name="axis">Axis as byte</param>
        public soSOCCError(Byte errorCode, Byte axis)
            : base(LogLevel.Error, GetErrorcodeAxisStr(errorCode, axis))
        {
            this.Code = (int)errorCode;
            this.Axis = axis;
            
            // Add error log entry.
            Logger.GetLogger("").Error(this, "Exception occurred");
        }

        /// <summary>
        /// Constructor for soSOCCError class
        /// </summary>
        /// <param name="e">Exception to be added</param>
        /// <param name="axis">Axis as byte</param>
        public soSOCCError(Exception e, Byte axis)
            : base(LogLevel.Error, e, EXCEPTION_NAME + ", " + GetAxisStr(axis))
        {
            // -1 marks an error that wraps an exception rather than a device code.
            this.Code = -1;
            this.Axis = axis;
        }
    }
}
