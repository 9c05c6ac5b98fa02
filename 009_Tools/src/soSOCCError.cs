/*
 * Exception that carries a numeric error code and an axis number. The byte constructor stores
 * both, builds a message such as "0x8B, Axis:2" and logs itself at Error level right away. The
 * wrapping constructor takes another exception, uses the message "SOCC_EXCEPTION, Axis:n", stores
 * -1 as the code and does not log. Static helpers turn codes into symbolic names and hex text for
 * messages.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Tools
{
    public class soSOCCError : soException
    {
        /// <summary>
        /// A member without an explicit value takes the previous value plus one, so
        /// SOCC_Mot_No_Ref_Yet is 0x82 and SOCC_Mot_Illegal_Position is 0x8D; values such as 0x84
        /// and 0x85 have no member.
        /// </summary>
        public enum Errorcode : int
        {
            SOCC_OK = 0,

            SOCC_Mot_Invalid_Axisnr = 0x80,
            SOCC_Mot_Invalid_Mode = 0x81,
            SOCC_Mot_No_Ref_Yet,
            SOCC_Mot_Refsearch_Timeout,
            SOCC_Mot_Stop_Save_Sw = 0x86,
            SOCC_Mot_Stop_LimP_Sw,
            SOCC_Mot_Stop_LimM_Sw,
            SOCC_Mot_Stop_Ref_Sw,
            SOCC_Mot_Stop_Cover_Open,
            SOCC_Mot_Stop_Emergency_Key,
            SOCC_Mot_Controller_Not_Ready,
            SOCC_Mot_Illegal_Position,
            SOCC_Mot_Wait_Finish_Timeout = 0x90,
            SOCC_Mot_No_Reply_Axis,

            SOCC_SerCom_Unknown_Command = 0xE0,
            SOCC_SerErr,
            SOCC_SerErrP,
            SOCC_TmoPar,
            SOCC_IllPar,
            SOCC_IllKey,
            SOCC_IllCheckSum,
            SOCC_ErrFirmUp,
            SOCC_ErrorCommand = 0xfe,
            SOCC_TimeOut = 0xFF
        };

        public int m_errorcode;
        public int m_axis;

        public static string GetErrornameStr(int errorcode)
        {
            // Casting any int to the enum is allowed, so codes without a member, such as 0x84 or
            // -1, reach the default case.
            switch ((Errorcode)errorcode)
            {
                case Errorcode.SOCC_OK:
                    return "ESOC_OK";

                case Errorcode.SOCC_Mot_Invalid_Axisnr:
                    return "SOCC_Mot_Invalid_Axisnr";
                case Errorcode.SOCC_Mot_Invalid_Mode:
                    return "SOCC_Mot_Invalid_Mode";
                case Errorcode.SOCC_Mot_No_Ref_Yet:
                    return "SOCC_Mot_No_Ref_Yet";
                case Errorcode.SOCC_Mot_Refsearch_Timeout:
                    return "SOCC_Mot_Refsearch_Timeout";
                case Errorcode.SOCC_Mot_Stop_Save_Sw:
                    return "SOCC_Mot_Stop_Save_Sw";
                case Errorcode.SOCC_Mot_Stop_LimP_Sw:
                    return "SOCC_Mot_Stop_LimP_Sw";
                case Errorcode.SOCC_Mot_Stop_LimM_Sw:
                    return "SOCC_Mot_Stop_LimM_Sw";
                case Errorcode.SOCC_Mot_Stop_Ref_Sw:
                    return "SOCC_Mot_Stop_Ref_Sw";
                case Errorcode.SOCC_Mot_Stop_Cover_Open:
                    return "SOCC_Mot_Stop_Cover_Open";
                case Errorcode.SOCC_Mot_Stop_Emergency_Key:
                    return "SOCC_Mot_Stop_Emergency_Key";
                case Errorcode.SOCC_Mot_Controller_Not_Ready:
                    return "SOCC_Mot_Controller_Not_Ready";
                case Errorcode.SOCC_Mot_Illegal_Position:
                    return "SOCC_Mot_Illegal_Position";
                case Errorcode.SOCC_Mot_Wait_Finish_Timeout:
                    return "SOCC_Mot_Wait_Finish_Timeout";
                case Errorcode.SOCC_Mot_No_Reply_Axis:
                    return "SOCC_Mot_No_Reply_Axis";
                case Errorcode.SOCC_SerCom_Unknown_Command:
                    return "SOCC_SerCom_Unknown_Command";
                case Errorcode.SOCC_SerErr:
                    return "SOCC_SerErr";
                case Errorcode.SOCC_SerErrP:
                    return "SOCC_SerErrP";
                case Errorcode.SOCC_TmoPar:
                    return "SOCC_TmoPar";
                case Errorcode.SOCC_IllPar:
                    return "SOCC_IllPar";
                case Errorcode.SOCC_IllKey:
                    return "SOCC_IllKey";
                case Errorcode.SOCC_IllCheckSum:
                    return "SOCC_IllCheckSum";
                case Errorcode.SOCC_ErrFirmUp:
                    return "SOCC_ErrFirmUp";
                case Errorcode.SOCC_ErrorCommand:
                    return "SOCC_ErrorCommand";
                case Errorcode.SOCC_TimeOut:
                    return "SOCC_TimeOut";
                default:
                    return "SOCC_Unknown_Errorcode";
            }
        }
        public static string GetErrorcodeStr(int errorcode)
        {
            // Gives at least two hex digits, so 5 becomes "0x05" and 0x8B becomes "0x8B".
            return string.Format("0x{0:X2}", (int)errorcode);
        }
        public static string GetAxisStr(int axis)
        {
            return string.Format("Axis:{0}", (int)axis);
        }
        public static string GetErrorcodeAxisStr(int errorcode, int axis)
        {
            return string.Format("{0}, {1}", GetErrorcodeStr(errorcode), GetAxisStr(axis));
        }

        /// <summary>
        /// Prefix of the message built by the wrapping constructor.
        /// </summary>
        public static string EXCEPTION_NAME = "SOCC_EXCEPTION";

        /// <summary>
        /// The byte arguments are widened to int for the message and for both fields.
        /// </summary>
        public soSOCCError(byte errorcode, byte axis)
            : base(InfoText.EInfoTextType.ITT_ERR, GetErrorcodeAxisStr(errorcode, axis))
        {
            m_errorcode = errorcode;
            m_axis = axis;

            // Logging with this exception appends its stack trace. The empty logger name has no
            // dotted prefix to match, so the "root" level or the default decides whether the line
            // is written.
            Logger.GetLogger("").Error(this, "Exception occurred");
        }
        public soSOCCError(Exception e, byte axis)
          : base(InfoText.EInfoTextType.ITT_ERR,e
           , string.Concat(EXCEPTION_NAME
          , ", "
          , GetAxisStr(axis)
          ))
        {
            // -1 means no numeric code exists; GetErrornameStr reports it as an unknown code.
            m_errorcode = -1;
            m_axis = axis;
        }

    }
}
