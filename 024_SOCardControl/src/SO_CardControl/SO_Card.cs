/*
 * Drives the scanner's controller card over a SerialCOMInterface. Each method packs a command byte
 * and any parameter bytes, sends them, and reads the card's error byte with GetErrorFor. Where a
 * command returns data, the reply bytes are read back through SerialCOMInterface.PrtDat. With a
 * null port the class talks to no hardware, and most methods then return success without sending
 * anything. Initialize must run after construction: it reads the firmware version, then sets up
 * fast scan, fringe mirroring, the click mask and brightness defaults. EEPROM access is gated by a
 * static unlocker and by the address ranges of the operation objects built in
 * listAllowedOperations, while brightness values and the measurement timeout are static and shared
 * by every instance.
 */
using System;
using System.Threading;
using System.Collections;
using System.Text;
using SO.Resources;
using Tools;
using SO.ScannerInfo;
using SO.SensorInfo;
using IxbeLix;

namespace SO_CardControl
{   
    /// <summary>
    /// Communication class for the scanner's controller card
    /// </summary>
    public class SO_Card : IDisposable
    {
        #region Enums
        /// <summary>
        /// Command bytes sent as the first byte of each request. Some names share a value:
        /// SOCC_STATUS and SOCC_GET_MOTORCUR_STATE are 0x01, SOCC_FASTSCANMODE and SOCC_CROSS_ON
        /// are 0x21, SOCC_SET_MOTCUR and SOCC_STOP are 0x3A, and SOCC_SPIN and SOCC_SET_POS_MODE
        /// are 0x3B. Either name sends the same byte, and formatting such a value in a log may show
        /// either name.
        /// </summary>
        public enum ESOC_Command : byte
        {
            SOCC_VERSION			= 0x00,
            SOCC_STATUS				= 0x01,
            SOCC_GET_MOTORCUR_STATE	= 0x01,
            SOCC_RESTART			= 0x0C,
            SOCC_WAKEUP			    = 0x0D,
            SOCC_MEASURE			= 0x10,
            SOCC_LICHT  			= 0x11,
            SOCC_RGBLED				= 0x12,
            SOCC_HELL_LED			= 0x13,
            SOCC_HELL_SAVE			= 0x14,
            SOCC_PICLOAD			= 0x15,
            SOCC_GLASSTEUERUNG		= 0x1B,
            SOCC_SETPIXEL			= 0x19,
            SOCC_INVERTPIXEL		= 0x1A,
            SOCC_EEPREAD			= 0x0E,
            SOCC_EEPWRITE			= 0x0F,
            SOCC_FASTSCANMODE       = 0x21,
            SOCC_CROSS_ON           = 0x21,
            SOCC_CROSS_OFF          = 0x22,
            SOCC_SEND_TRIMOTPAR_TMC5160= 0x2A,		
            SOCC_SEND_TRIMOTPAR		= 0x2E,
            SOCC_UPDATE_TRIMOTPAR	= 0x2F,
            SOCC_REF				= 0x30,
            SOCC_POS				= 0x31,
            SOCC_POSRET				= 0x32,
            SOCC_SEND_MOTPAR_1		= 0x33,
            SOCC_SEND_MOTPAR_2		= 0x34,
            SOCC_SAVE_MOTPAR		= 0x35,
            SOCC_READ_MOTPAR		= 0x36,
            SOCC_REFSET				= 0x37,
            SOCC_SEND_MOTPAR_2AXIS	= 0x38,
            SOCC_CONF_MOTCUR_REDUCT = 0x39,
            SOCC_SET_MOTCUR         = 0x3A,
            SOCC_STOP				= 0x3A,
            SOCC_SPIN				= 0x3B,
            SOCC_SET_POS_MODE       = 0x3B,
            SOCC_SEND_RAMPEN_MOTPAR	= 0x3C,
            SOCC_ANZEIGE_L			= 0x40,
            SOCC_ANZEIGE_R			= 0x41,
            SOCC_DSP_LED			= 0x42,
            SOCC_DSP_CLICK			= 0x43,
            SOCC_ANZEIGE2_L			= 0x44,
            SOCC_ANZEIGE2_R			= 0x45,
            SOCC_ENC_READ			= 0x48,
            SOCC_DONE				= 0x4C,
            SOCC_ACKNOWLEDGEMENT	= 0x4D,
            SOCC_BLINK				= 0x4E,
            SOCC_STATUS_LED			= 0x4F,
            SOCC_GETREGISTER		= 0x50,
            SOCC_SETREGISTER		= 0x51,
            SOCC_SET_IMG_TO_DISPLAY = 0x60,
            SOCC_SET_OK_BUT_TO_DISPLAY = 0x61,
            SOCC_GET_BUTTON_STATE   = 0x62,
            SOCC_RESET_BUTTONSTATE  = 0x63,
            SOCC_CHANGEPICSYNC      = 0x74,
            SOCC_PICEXECUTE			= 0x7B,
            SOCC_SEND_REGISTER_DUMP = 0x7F,
        };

		/// <summary>
		/// These values are not the bytes sent; PerformMotorPowerAction maps them to 0x01, 0x02 and
		/// 0x04.
		/// </summary>
		public enum MotorPowerAction
		{
			LowerPowerImmediately	= 0x00,
			SwithOffPowerImmediately= 0x01,
			BlockPowerLoweringForNextPositioningCommand = 0x02,
		};
		/// <summary>
		/// Decoded by GetMotorPowerState from bits 1 to 3 of the status reply byte.
		/// </summary>
		public enum MotorPowerState
		{
			FullPower		= 0x00,
			LoweredPower	= 0x01,
			ZeroPower		= 0x02,
		};

        /// <summary>
        /// Bit flags sent as the SOCC_LICHT parameter; SOCL_LEDWTH (0xE0) is the OR of the red,
        /// green and blue bits 0x20, 0x40 and 0x80.
        /// </summary>
        public enum ESOC_LICHT : byte
		{
			SOCL_OFF	 	= 0x00,
			SOCL_LED3D    	= 0x01,
			SOCL_LED2D    	= 0x02,
			SOCL_LED2Db  	= 0x04,
			SOCL_LEDRED		= 0x20,
			SOCL_LEDGRN   	= 0x40,
			SOCL_LEDBLU   	= 0x80,
			SOCL_LEDWTH		= 0xE0,
		};

        /// <summary>
        /// Parameter byte of SOCC_MEASURE, passed through by Measurement.
        /// </summary>
        public enum ESOC_MESTYPE : byte
		{
			SOCMT_STD   = 0x01,
			SOCMT_OVL  	= 0x02,
		};

		public enum ESOC_STATUS : byte
		{
			SOCS_READY  = 0x01,
			SOCS_SLEEP  = 0x02,
			SOCS_HICCUP = 0x04,
			SOCA_PICLOAD = 0x80,
		}

		public enum ESOC_STATUS_LED : byte
		{
			SOCSL_OFF   = 0x00,
			SOCSL_BLUE  = 0x20,
			SOCSL_GREEN = 0x40,
			SOCSL_RED   = 0x80,	
		};

        /// <summary>
        /// One bit per button, and SOCBT_ALL (0x0F) is the OR of the four. GetOKButtonState treats
        /// the button as pressed only when the reply byte equals SOCBT_OK exactly.
        /// </summary>
        public enum ESOC_BUTTON : byte
        {
            SOCBT_OK = 0x01,
            SOCBT_CANCEL = 0x02,
            SOCBT_LEFT = 0x04,
            SOCBT_RIGHT = 0x08,
            SOCBT_ALL = 0x0F,
            SOCBT_ALL_OFF = 0x00,
        };
        #endregion

        #region Attributes
        /// <summary>
        /// Upper bound on count in readEEPROMBytes and on the range size in writeEEPROMBytes.
        /// </summary>
        private const int myMaxBytesWrite = 32;
        protected const int ourMaxPortNo = 24;
        private static Logger log = Logger.GetLogger("Device");
        private static byte[] Card_Version = new byte [8] {0x00, 0x00, 0x37, 0x35, 0x30, 0x31, 0x30, 0x31 };
        private Array myCardVersion;
        /// <summary>
        /// -1 never equals a byte mask, so the first SetClickMask after construction always sends.
        /// </summary>
        private int m_currentClickMask = -1;
        /// <summary>
        /// Created lazily by getUnlocker and shared by all instances; while it reports IsLocked,
        /// every EEPROM read and write returns false.
        /// </summary>
        private static ModuleUnlocker ourUnlocker = null;
        //User brightness values for the 3D and 2D lighting
        private static int s_iHelligkeit3D = -1;
        private static int s_iHelligkeit2D = -1;

        /// <summary>
        /// Grows by 30% after each Measurement timeout and is capped at 6000 ms. Being static, the
        /// larger value applies to every later measurement from any instance, and nothing in this
        /// class lowers it again.
        /// </summary>
        private static int SOCC_MEASURE_TIMEOUT = 4000;
        /// <summary>
        /// Both refs are replaced by every construct call and are used only for their runtime types
        /// in checkAddress.
        /// </summary>
        private static SensorNumberOperation ourCurrSensorNumberOperationRef = null;        //Reference to the sensor number eeprom memory range in flash
        private static SensorNumberPastOperation ourPastSensorNumberOperationRef = null;    //Reference to the history sensor number eeprom memory range in flash
        #endregion

        #region Properties
        /// <summary>
        /// Six version bytes filled by getVersion and decoded as ASCII by VersionString.
        /// </summary>
        private byte[] m_sCardVersion;

        /// <summary>
        /// Operations whose address ranges checkAddress keeps free from writes made under a
        /// different operation type.
        /// </summary>
        private ArrayList myAllowedOperations;
        /// <summary>
        /// Its range bounds every EEPROM address that checkAddress accepts.
        /// </summary>
        private EEPROM_Operation myStandardEEPROM_Operation;
        protected SerialCOMInterface myPort;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        #endregion

        //------------------------------------------------------------------------
        private static int getSOc()
        {
            return 0x1144C1D;
        }
        private static ModuleUnlocker getUnlocker()
        {
            if (null == ourUnlocker)
                ourUnlocker = new ModuleUnlocker(getSOc());
            return ourUnlocker;
        }
        //------------------------------------------------------------------------
        public SO_Card(SerialCOMInterface comInterface)
        {
            construct(comInterface);
        }
        //------------------------------------------------------------------------
        public SO_Card()
        {
            construct(null);
        }
        //------------------------------------------------------------------------
        private void construct(SerialCOMInterface comInterface)
        {
            m_currentClickMask = -1;
            myPort = comInterface;
            m_sCardVersion = new byte[6];
            listAllowedOperations();
        }
        //------------------------------------------------------------------------
        private void listAllowedOperations()
        {
            // Builds the operation objects that checkAddress consults; each one receives this
            // card.
            myAllowedOperations = new ArrayList();
            myAllowedOperations.Add(new DeviceNumberOperation(this));
            myAllowedOperations.Add(new SensorNumberOperation(this));
            myAllowedOperations.Add(new EncodedDongleOperation(this));
            myAllowedOperations.Add(new ScanCountOperation(this));
            myAllowedOperations.Add(new SoftwareUsageTimestampOperation(this));
            myStandardEEPROM_Operation = new StandardEEPROM_Operation(this);
            ourCurrSensorNumberOperationRef = new SensorNumberOperation(this);
            ourPastSensorNumberOperationRef = new SensorNumberPastOperation(this);
        }
        //------------------------------------------------------------------------
        public SerialCOMInterface getPortCommunicator()
        {
            return myPort;
        }
        //------------------------------------------------------------------------
        protected bool Initialize()
        {
            // With no port, Initialize reports success without talking to the card.
            if (myPort == null)
                return true;
            
            log.Debug("InitCard");

            myCardVersion = Array.CreateInstance(typeof(byte), 8);

            // The version must be read first, because the next step derives scanner properties
            // from VersionString.
            if (!getVersion())
            {
                log.Error("getVersion Error");
                return false;
            }

            // A false result aborts initialization before any further command is sent.
            if (!DeviceInfo.Current.setScannerPropertiesAccordingToFirmware(VersionString(), ActivityRegKey.sScannerMode))
            {
                return false;
            }

            if (DeviceInfo.Current.isFastScanSupported())
            {
                log.Debug("FastScan Turned ON");

                // Parameter bytes are 1, 2 and the DLP frame count from the sensor properties. The
                // command goes straight to myPort, so its error byte is neither read nor logged
                // here.
                ArrayList alBuf = new ArrayList();
                alBuf.Add(1);
                alBuf.Add(2);
                alBuf.Add(((byte)SensorProperties.Current.FastScanNumDlpFrames));

                myPort.SendCommand((byte)SO_Card.ESOC_Command.SOCC_FASTSCANMODE, alBuf, 2, 100);
            }

            // The error byte is logged inside SendCommand but does not affect the result of
            // Initialize.
            SendCommand(ESOC_Command.SOCC_PICEXECUTE, 400);

            if (SensorProperties.Current.getBackwardFringePattern())
            {
                // A failed mirror setup is only logged, and Initialize still continues.
                int iCommErr = this.useBackwardFringePatternBecauseOfMirroredSensor();
                log.Debug("Streifenraster wird gespiegelt!");
                if (0 != iCommErr)
                    log.Error("Spiegeln des Streifenrasters fehlgeschlagen! Fehlernummer {0}", iCommErr);
            }

            // Clears the click mask, and on success records 0 in m_currentClickMask.
            DSP_ClickMask(0);

            s_iHelligkeit2D = Tools.ActivityRegKey.iHelligkeit2D;
            // Maps the plaster type to a default 3D brightness of 1, 2 or 3. For any other type
            // the static value keeps what it held before, which is -1 if nothing has set it yet.
            if (Tools.Settings.propPlasterType.Equals(new Tools.BrightPlaster()))
            {
                s_iHelligkeit3D = 1;
            }
            else if (Tools.Settings.propPlasterType.Equals(new Tools.StandardPlaster()))
            {
                s_iHelligkeit3D = 2;
            }
            else if (Tools.Settings.propPlasterType.Equals(new Tools.DarkPlaster()))
            {
                s_iHelligkeit3D = 3;
            }

            log.Debug("Versiontest OK");

            return true;
        }

        //------------------------------------------------------------------------
        void IDisposable.Dispose()
        {
            log.Debug("Close");
            if (myPort != null)
                myPort.Close();
        }

        //------------------------------------------------------------------------
        protected byte RunCommand(ESOC_Command esocCmd, byte param, int time, byte count)
        {
            if (myPort == null)
                return 0;
            ArrayList alBuf = new ArrayList();
            alBuf.Add(param);
            myPort.SendCommand((byte)esocCmd, alBuf, count, time);
            byte commErrCode = myPort.GetErrorFor((byte)esocCmd);
            if (0 != commErrCode)
            {
                log.Error("RunCommand 0x{0:x}(0x{1:x}) - Error 0x{2:x}",esocCmd, param, commErrCode);
            }
            return commErrCode;
        }

        //------------------------------------------------------------------------
        protected byte RunCommand(ESOC_Command esocCmd, byte param, int time)
        {
            if (myPort == null)
                return 0;
            // Default reply length of 2, meaning no data byte is read back.
            return RunCommand(esocCmd, param, time, 2);
        }

        //------------------------------------------------------------------------
        protected byte SendCommand(ESOC_Command esocCmd, int time, byte count)
        {
            if (myPort == null)
                return 0;
            myPort.SendCommand((byte)esocCmd, count, time);
            byte commErrCode = myPort.GetErrorFor((byte)esocCmd);
            if (0 != commErrCode)
            {
                log.Error((string.Format("SendCommand 0x{0:x} - Error 0x{1:x}", esocCmd, commErrCode)));
            }
            return commErrCode;
        }

        //------------------------------------------------------------------------
        protected byte SendCommand(ESOC_Command esocCmd, int time)
        {
            if (myPort == null)
                return 0;
            myPort.SendCommand((byte)esocCmd, 2, time);
            byte commErrCode = myPort.GetErrorFor((byte)esocCmd);
            if (0 != commErrCode)
            {
                log.Error((string.Format("SendCommand 0x{0:x} - Error 0x{1:x}", esocCmd, commErrCode)));
            }
            return commErrCode;
        }

        //------------------------------------------------------------------------
        public bool getVersion()
        {
            if (myPort == null)
                return true;
            // Expects exactly 8 reply bytes; any other length, or a nonzero send result, fails
            // without touching m_sCardVersion.
            if (myPort.SendCommand((byte)SO_Card.ESOC_Command.SOCC_VERSION, 8, 250) != 0 || SerialCOMInterface.PrtDat.length != 8)
                return false;
            // Reply bytes 2 to 7 hold the version, so six bytes are copied.
            for (int i = 0; i < 6; i++)
                m_sCardVersion[i] = SerialCOMInterface.PrtDat.get_portin(i + 2);
            return true;
        }

        /// <summary>
        /// Initiiert das Spiegeln des Streifenrasters
        /// </summary>
        /// <returns>0 falls erfolgreich.</returns>
        public int useBackwardFringePatternBecauseOfMirroredSensor()
        {
            
            const byte registerMirrorDlpMsbXy = 0x00;
            const byte mirrDLPinYandX = 0x79;

            // Returns the SetRegister error byte: 0 on success, and also 0 when there is no port.
            return SetRegister(registerMirrorDlpMsbXy, mirrDLPinYandX);
        }
        public string VersionString()
        {
            return Encoding.ASCII.GetString(m_sCardVersion);
        }
        //------------------------------------------------------------------------
        public int SendGamma(int iNum, int iVal)
        {
            // Each entry uses two consecutive registers starting at 6, so iNum 0 uses 6 and 7 and
            // iNum 16 (SendVCOM) uses 38 and 39. For iVal 0x1234 the MSB 0x12 goes to the first
            // register and the LSB 0x34 to the second, and bits above 16 are dropped.
            int iReg = 6 + iNum * 2;
            // The byte cast wraps for iNum above 124, since 6 + 125 * 2 = 256.
            byte bReg = (byte)iReg;
            byte bValMSB = (byte)((iVal & 0xff00) >> 8);
            byte bValLSB = (byte)(iVal & 0x00ff);

            // The LSB write is skipped when the MSB write fails. The returned code is that of the
            // first failing write, or 0.
            int iErr = SetRegister(bReg, bValMSB);
            if (0 != iErr) 
            {
                log.Error((string.Format("SendCommand 0x{0:x} - Error 0x{1:x}", SO_Card.ESOC_Command.SOCC_SETREGISTER, iErr)));
            }
            else
            {
                iErr = SetRegister((byte)(bReg + 1), bValLSB);
            }

            if (0 != iErr)
            {
                log.Error((string.Format("SendCommand 0x{0:x} - Error 0x{1:x}", SO_Card.ESOC_Command.SOCC_SETREGISTER, iErr)));
            }
            return iErr;
        
        }


        //------------------------------------------------------------------------
        public int SendVCOM(int iVal)
        {
            return SendGamma(16, iVal);
        }


        //------------------------------------------------------------------------
        private int SetRegister(byte adr, byte val)
        {
            // Sends two parameter bytes, address then value, and returns the card's error byte, or
            // 0 with no port.
            if (myPort == null)
                return 0;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_SETREGISTER;
            ArrayList alBuf = new ArrayList();
            alBuf.Add(adr);
            alBuf.Add(val);
            myPort.SendCommand((byte)cmd, alBuf, 2, myPort.StdTimeout);
            return myPort.GetErrorFor((byte)cmd);
        }

        //------------------------------------------------------------------------
        public static void setFeatureStatus(int accessCode)
        {
            // Does nothing once the unlocker is unlocked; otherwise hands accessCode to Unlock.
            var unlocker = getUnlocker();
            if (!unlocker.IsLocked) 
                return;             //not locked any more
            unlocker.Unlock(accessCode);
        }

        //------------------------------------------------------------------------
        public virtual bool readEEPROMBytes(byte addr, ref byte[] buffer, int count)
        {
            // count must be between 1 and 32, and buffer must hold at least count entries.
            if (myPort == null || getUnlocker().IsLocked || buffer == null || (1 > count || count >myMaxBytesWrite))
                return false;
            bool bOk = true;
            byte localReadAddr = addr;
            // Addresses wrap through the byte cast, so addr 250 with count 10 reads 250 to 255 and
            // then 0 to 3. The loop stops at the first failed read, leaving earlier entries filled
            // and later ones unchanged.
            for (int i = 0; bOk && i < count; ++i)
            {
                bOk = readEEPROMByte((byte)(localReadAddr + i), ref buffer[i]);
            }
            return bOk;
        }

        //------------------------------------------------------------------------
        public virtual bool writeEEPROMBytes(EEPROM_Operation op, byte[] buffer, string password)
        {
            if (op == null)
                return false;
            // The whole range of op is written, so buffer must hold at least its size; for
            // example, a range of 4 to 9 writes buffer[0] to buffer[5].
            byte addr = op.LowestAddressInRange;
            int count = op.HighestAddressInRange - op.LowestAddressInRange + 1;
            if (myPort == null || getUnlocker().IsLocked || buffer == null ||  1 > count || count > myMaxBytesWrite)
                return false;
            // Every address is checked before the first write, so a rejected range writes nothing.
            if (!checkAddressRange(addr, count, op))
                return false;
            // Authorization is checked only for operations that require it, and a failed check
            // throws instead of returning false.
            if (op.IsAuthenticationReqired)
            {
                if (false == IxbeLix.IxbeLixgrapher.CheckEEPROMAuthorization(password))
                {
                    throw new ArgumentException(s_resources.EEPROMAccessNotAuthorized,
                                                "password");
                }

            }
            bool bOk = true;

            // Writing stops at the first byte that fails verification, leaving the earlier bytes
            // written.
            for (int i = 0; bOk && i < count; ++i)
            {
                bOk = writeEEPROMByte((byte)(addr + i), buffer[i], op);
            }
            return bOk;
        }

        //------------------------------------------------------------------------
        private bool checkAddressRange(byte addr, int count, EEPROM_Operation op)
        {
            // The int loop variable keeps the bound from wrapping, and each address is cast back
            // to byte for checkAddress.
            for (int i = addr; i < addr + count; ++i)
            {
                if (!checkAddress((byte)i, op))
                    return false;
            }
            return true;
        }

        //------------------------------------------------------------------------
        public bool readEEPROMByte(byte addr, ref byte pWert)
        {
             if (myPort == null || getUnlocker().IsLocked)
                 return false;
            // The reply length is 3 and the read byte sits at index 2; pWert is left unchanged on
            // failure.
            bool bOk = this.RunCommand(SO_Card.ESOC_Command.SOCC_EEPREAD, addr,
                myPort.StdTimeout, 3) == 0;
            if (bOk)
                pWert = SerialCOMInterface.PrtDat.get_portin(2);
            return bOk;
        }

        //------------------------------------------------------------------------
        private bool _writeEEPROMByte(byte adr, byte wert,  EEPROM_Operation op)
        {
            // A single write attempt without read-back; success means only that the card returned
            // error byte 0.
            if (myPort == null || getUnlocker().IsLocked || !checkAddress(adr, op))
                return false;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_EEPWRITE;
            ArrayList alBuf = new ArrayList();
            alBuf.Add(adr);
            alBuf.Add(wert);
            myPort.SendCommand((byte)cmd, alBuf, 2, myPort.StdTimeout);
            return myPort.GetErrorFor((byte)cmd) == 0 ;
        }

        //------------------------------------------------------------------------
        private bool writeEEPROMByte(byte adr, byte wert, EEPROM_Operation op)
        {
            if (myPort == null || getUnlocker().IsLocked || !checkAddress(adr, op))
                return false;
            bool bOk = false;

            byte rdVal = 0;
            
            // Makes up to 11 attempts (i from 10 down to 0). Each attempt waits 10 ms, writes,
            // waits another 10 ms and reads the byte back. Success requires the read-back value to
            // equal wert, so a write the card acknowledges but stores differently is retried.
            for (int i = 10; i >= 0 && !bOk; --i)
            {
                Thread.Sleep(10);
                bOk = _writeEEPROMByte(adr, wert, op);
                if (bOk)
                {
                    Thread.Sleep(10);
                    bOk = readEEPROMByte(adr, ref rdVal);
                    if (bOk)
                        bOk = (rdVal == wert);
                }
            }
            return bOk;
            
        }

        //------------------------------------------------------------------------
        private bool checkAddress(byte addr, EEPROM_Operation op)
        {
            // An address is accepted only inside the standard EEPROM range. It must also lie
            // outside the range of every listed operation of a different runtime type, so an
            // operation's own range stays writable because same-type entries are skipped.
            if (addr < myStandardEEPROM_Operation.LowestAddressInRange || 
                addr > myStandardEEPROM_Operation.HighestAddressInRange ||  op == null)
            {
                return false;
            }
            
            IEnumerator operationEnumerator = myAllowedOperations.GetEnumerator();
            EEPROM_Operation eeprom_op = null;
            while (operationEnumerator.MoveNext())
            {
                eeprom_op = (EEPROM_Operation)operationEnumerator.Current;
                // Types are compared exactly, so a subclass of a listed operation counts as a
                // different operation.
                if (op.GetType() != eeprom_op.GetType())
                {
                    if (ourCurrSensorNumberOperationRef.GetType() == op.GetType() &&        //Special handling for SensorNumber and SensorNumberPast; here SensorNumber may write to SensorNumberPast's and own address range
                       ourPastSensorNumberOperationRef.GetType() == eeprom_op.GetType())
                        continue;

                    if (addr >= eeprom_op.LowestAddressInRange &&
                        addr <= eeprom_op.HighestAddressInRange)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true with no port; an error byte of 0xff is handled as a timeout.
        /// </summary>
        public bool Measurement(ESOC_MESTYPE Type)
        {
            if (myPort == null)
                return true;
            log.Debug("Doing Runcommand SOCC_MEASURE now");
            byte state = RunCommand(ESOC_Command.SOCC_MEASURE, (byte)Type, SOCC_MEASURE_TIMEOUT);
            log.Debug("Runcommand SOCC_MEASURE finished");
            if (0xff == state)
            {
                // Starting from 4000 ms, successive timeouts give 5200 and then 6760, which is
                // capped to 6000.
                SOCC_MEASURE_TIMEOUT = (int)(SOCC_MEASURE_TIMEOUT * 1.3);     //increase by 30%
                if (SOCC_MEASURE_TIMEOUT > 6000)
                    SOCC_MEASURE_TIMEOUT = 6000;
                log.Error("Timeout occured for Measurement - SOCC_MEASURE_TIMEOUT set to: {0}", SOCC_MEASURE_TIMEOUT);
            }
            return 0 == state;
        }

        /// <summary>
        /// Sends the flag as given, without the 2D fallback and brightness resend that Licht
        /// performs, and discards the error byte.
        /// </summary>
        public void LEDLight(ESOC_LICHT flag)
        {
            if (myPort == null)
                return;
            RunCommand(ESOC_Command.SOCC_LICHT, (byte)flag, myPort.StdTimeout);
        }

        /// <summary>
        /// All LEDs are turned off after specified amount of milliseconds.
        /// Leave method and don't wait until switch off happens.
        /// Returns false if the command couldn't be sent.
        /// </summary>
        /// <param name="milliseconds">How many milliseconds do LEDs keep lighting?</param>
        public bool triggeredRGBLED(byte milliseconds)
        {
            if (myPort == null)
                return true;
            // Waits at least 1000 ms, or longer when three times the LED time plus three standard
            // timeouts is larger. With milliseconds 255 and a StdTimeout of 200 that gives 765 +
            // 600 = 1365 ms.
            int waitingTime = Math.Max(1000,3*(int)milliseconds + 3*myPort.StdTimeout);
            return ( RunCommand(ESOC_Command.SOCC_RGBLED, milliseconds, waitingTime) == 0 );
        }
        
        public bool Licht(ESOC_LICHT bflag)
        {
            if (myPort == null)
                return true;
            // A 2D request on a device without 2D light turns on 3D light instead, and this
            // substitute does not resend the 3D brightness.
            if (bflag == ESOC_LICHT.SOCL_LED2D)
            {
                if (!DeviceInfo.Current.doesLight2DExist())
                    bflag = ESOC_LICHT.SOCL_LED3D;
            }
            else if (bflag == ESOC_LICHT.SOCL_LED3D)
                Set3DHelligkeits(s_iHelligkeit3D);
            else if (bflag == ESOC_LICHT.SOCL_OFF)
            {
                // Switching off resends both stored brightness values first.
                Set2DHelligkeits(s_iHelligkeit2D);
                Set3DHelligkeits(s_iHelligkeit3D);
            }

            return (RunCommand(ESOC_Command.SOCC_LICHT, (byte)bflag, myPort.StdTimeout) == 0);
        }


        /// <summary>
        /// Insert brightness value for the 3D lightning.
        /// </summary>
        /// <param name="wert">Value between 0 and 100.</param>
        /// <returns>True, if command could be issued.</returns>
        public bool Set3DHelligkeits(int wert)
        {
            if (myPort == null)
                return true;
            // The plaster factor is applied before clamping to 0..100. The stored value is the
            // unscaled one, so a later Licht(SOCL_LED3D) scales it only once.
            int unscaledWert = wert;
            // Example: wert 80 with a factor of 1.5 gives 120, which is clamped to 100, while 80
            // is stored.
            wert = (int)(wert * Tools.ActivityRegKey.dPlasterFactor);
            if (wert < 0) wert = 0;
            if (wert > 100) wert = 100;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_HELL_LED;
            ArrayList buf = new ArrayList();
            // The first parameter selects the channel: 0x00 here, and 0x01 in Set2DHelligkeits
            // with the same command.
            int dpi3D_indicator = 0x00;
            buf.Add(dpi3D_indicator);
            buf.Add(wert);

            myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);           
            bool everythingOkay = (myPort.GetErrorFor((byte)cmd) == 0);
            if (everythingOkay)
                s_iHelligkeit3D = unscaledWert;

            return everythingOkay;
        }

        /// <summary>
        /// Insert brightness value for the 2D lightning.
        /// </summary>
        /// <param name="wert">Value between 0 (fully off) and 100 (fully on).</param>
        /// <returns>True, if command could be issued.</returns>
        public bool Set2DHelligkeits(int wert)
        {
            if (myPort == null)
                return true;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_HELL_LED;
            ArrayList buf = new ArrayList();
            const int dpi2D_indicator = 0x01;
            buf.Add(dpi2D_indicator);
            // wert is sent as given, with no plaster factor and no clamping, and is stored on
            // success.
            buf.Add(wert);
            myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);           
            bool everythingOkay = (myPort.GetErrorFor((byte)cmd) == 0);
            if (everythingOkay)
                s_iHelligkeit2D = wert;

            return everythingOkay;
        }

        //Returns false if there was a communications error or timeout
        public bool DSP_ClickMask(byte msk)
        {
            try
            {
                if (myPort == null)
                    return false;
                SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_DSP_CLICK;
                ArrayList buf = new ArrayList();
                buf.Add(msk);
                myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);
                bool everythingOkay = (myPort.GetErrorFor((byte)cmd) == 0);
                // Recording the mask only on success lets SetClickMask send again after a failed
                // attempt.
                if (everythingOkay)
                    m_currentClickMask = msk;
                return everythingOkay;
            }
            catch
            {
                log.Error("DSP_ClickMask failed...");
                return true;
            }
        }

        public bool SetBlinking(byte b)
        {
            if (myPort == null)
                return true;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_BLINK;
            ArrayList buf = new ArrayList();
            buf.Add(b);
            myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);
            return (myPort.GetErrorFor((byte)cmd) == 0);
        }

        /// <summary>
        /// No reaction on invalid commands.
        /// </summary>
        public bool SetStatusLED(byte b)
        {
            // Returns false with no port and on any exception.
            if (myPort == null)
                return false;
            try
            {
                SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_STATUS_LED;
                ArrayList buf = new ArrayList();
                buf.Add(b);
                myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);
                return (myPort.GetErrorFor((byte)cmd) == 0);
            }
            catch
            {
                log.Error("SetStatusLED failed...");
                return false;
            }      
        }

        public bool SetLED(byte b)
        {
            if (myPort == null)
                return true;
            try
            {
                SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_DSP_LED;
                ArrayList buf = new ArrayList();
                buf.Add(b);
                myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout); 
                return (myPort.GetErrorFor((byte)cmd) == 0);
            }
            catch
            {
                log.Error("SetLED failed...");
                return true;
            }
         }

        /// <summary>
        /// The comparison runs before the port check, and m_currentClickMask changes only after a
        /// successful send. With no port it therefore stays -1, and the method returns false.
        /// </summary>
        public bool SetClickMask(byte mask)
        {
            //Mask should not be changed
            if (mask == m_currentClickMask)
                return true;
            
            if (myPort == null)
                return false;

            // A nonzero mask is preceded by SOCC_DONE and a zero mask by SOCC_ACKNOWLEDGEMENT.
            // Their error bytes are only logged, and the result comes from DSP_ClickMask.
            if (mask != 0)
                SendCommand(ESOC_Command.SOCC_DONE, myPort.StdTimeout);
            else
                SendCommand(ESOC_Command.SOCC_ACKNOWLEDGEMENT, myPort.StdTimeout);

            return DSP_ClickMask(mask);
        }

		protected MotorPowerState GetMotorPowerState()
		{
			// Devices without motor current reduction report full power without asking the card.
			if(!DeviceInfo.Current.getCanDoMotorCurrentReduction())
				return MotorPowerState.FullPower;

			byte powerState = 0;
			ESOC_Command cmd = ESOC_Command.SOCC_STATUS;
			// The reply must be 3 bytes with the state in byte 2; a send error or any other length
			// throws instead of returning a value.
			myPort.SendCommand((byte)cmd, 3, myPort.StdTimeout);
			if (myPort.GetErrorFor((byte)cmd) == 0 && 3 == SerialCOMInterface.PrtDat.length)
			{
				powerState = SO_CardControl.SerialCOMInterface.PrtDat.get_portin(2);
				// Only the low nibble counts, and bit 0 is dropped. So 0x05 gives 5 >> 1 = 2,
				// which is ZeroPower; 0x08 gives 4, FullPower; and 0x0A to 0x0F give 5 to 7, which
				// throw.
				powerState &= 0x0f;
				switch (powerState >> 1)
				{
					case 0:
						return MotorPowerState.FullPower;
					case 1:
						return MotorPowerState.LoweredPower;
					case 2:
						return MotorPowerState.ZeroPower;
					case 3:
						return MotorPowerState.LoweredPower;
					case 4:
						return MotorPowerState.FullPower;
					default:
						throw new Exception(string.Format("Exception in function GetMotorPowerState. The returned byte {0} represents an unknown power state", powerState));
				}
			}
			throw new Exception("Exception in function GetMotorPowerState. Communcition error or did not receive expected number of answer bytes.");
		}

		protected bool PerformMotorPowerAction(MotorPowerAction actionToPerform)
		{
			// Without motor current reduction support, the action is skipped and reported as
			// success.
			if(!DeviceInfo.Current.getCanDoMotorCurrentReduction())
				return true;

			ESOC_Command cmd = ESOC_Command.SOCC_SET_MOTCUR;
			ArrayList sendBuffer = new ArrayList();
			// Any other enum value adds no parameter byte, so the command is sent with an empty
			// list.
			switch (actionToPerform)
			{
				case MotorPowerAction.LowerPowerImmediately:
					sendBuffer.Add(0x01);
					break;
				case MotorPowerAction.SwithOffPowerImmediately:
					sendBuffer.Add(0x02);
					break;
				case MotorPowerAction.BlockPowerLoweringForNextPositioningCommand:
					sendBuffer.Add(0x04);
					break;

			}
			myPort.SendCommand((byte)cmd, sendBuffer, 2, myPort.StdTimeout);
			return (myPort.GetErrorFor((byte)cmd) == 0);
		}

        //There is no wait for success of this operation.
        public bool SetImageToTouchscreen(byte imageIndex)
        {
            if (myPort == null)
                return true;
            // Devices without a simple touchscreen display skip the command and report success.
            if (!DeviceInfo.Current.HasSimpleTouchscreenDisplay)
                return true;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_SET_IMG_TO_DISPLAY;
            ArrayList buf = new ArrayList();
            buf.Add(imageIndex);
            myPort.SendCommand((byte)cmd, buf, 2, myPort.StdTimeout);
            byte errorcode = myPort.GetErrorFor((byte)cmd);
            if (0 == errorcode)
                return true;

            log.Error("SetImageToTouchscreen failed with errorcode: {0}", errorcode);
            return false;
        }

        //There is no wait for success of this operation.
        public bool SetOKButtonToTouchscreen()
        {
            if (myPort == null)
                return true;
            if (!DeviceInfo.Current.HasSimpleTouchscreenDisplay)
                return true;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_SET_OK_BUT_TO_DISPLAY;
            // SendCommand already logs a failure; the error is read again here to choose the
            // return value.
            SendCommand(cmd, myPort.StdTimeout);
            byte errorcode = myPort.GetErrorFor((byte)cmd);
            if (0 == errorcode)
                return true;

            log.Error("SetOKButtonToTouchscreen failed with errorcode: {0}", errorcode);
            return false;
        }

        public bool GetOKButtonState(ref bool buttonWasPressed)
        {
            // Both early returns leave buttonWasPressed as the caller passed it in; only a real
            // query sets it.
            if (myPort == null)
                return true;
            if (!DeviceInfo.Current.HasSimpleTouchscreenDisplay)
                return true;
            buttonWasPressed = false;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_GET_BUTTON_STATE;
            myPort.SendCommand((byte)cmd, 3, myPort.StdTimeout);
            byte errorcode = myPort.GetErrorFor((byte)cmd);
            if (0 == errorcode)
            {
                if (3 == SerialCOMInterface.PrtDat.length)
                {
                    byte bValRead = SerialCOMInterface.PrtDat.get_portin(2);
                    // Any other reply byte, including the OK bit combined with other bits, counts
                    // as not pressed.
                    buttonWasPressed = (bValRead == ((byte)ESOC_BUTTON.SOCBT_OK));
                    return true;
                }
                else
                {
                    log.Error("GetOKButtonState returned {0} bytes when 3 have been expected",
                              SerialCOMInterface.PrtDat.length);
                    return false;
                }
            }
            log.Error("GetOKButtonState failed with errorcode: {0}", errorcode);
            return false;
        }

        //There is no wait for success of this operation.
        public bool ResetOKButtonState()
        {
            if (myPort == null)
                return true;
            if (!DeviceInfo.Current.HasSimpleTouchscreenDisplay)
                return true;
            SO_Card.ESOC_Command cmd = SO_Card.ESOC_Command.SOCC_RESET_BUTTONSTATE;
            this.SendCommand(cmd, myPort.StdTimeout);
            byte errorcode = myPort.GetErrorFor((byte)cmd);
            if (0 == errorcode)
            {
                // Waits 500 ms after a successful reset before returning.
                Thread.Sleep(500);
                return true;
            }
            log.Error("ResetOKButtonState failed with errorcode: {0}", errorcode);
            return false;
        }
    }
}
