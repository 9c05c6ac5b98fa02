using System;

namespace SO_CardControl
{
    /// <summary>
    /// Base for the serial transport to the µC. Public calls take a named system-wide mutex, so
    /// they are serialised across threads and processes, then forward to the matching abstract vf_
    /// method.
    /// </summary>
    public abstract class SerialCOMInterface
    {
        public SerialCOMInterface()
        {
            m_port = 0;
            // Default receive timeout in ms; per the original comment, -1 means wait forever.
            myStdTimeout = 50; // -1 bedeutet unendlich
            myCommandDisplayTimeout = 20;
            // Raised default for picture and display commands, which need more time than the
            // standard timeout.
            myPicLoadTimeout =
                500; // Bei Picture- bzw. Displaybefehlen den Defaultwert auf 500 ms erhöht (11.2011)
        }

        protected int m_port;
        protected int myStdTimeout;
        public int StdTimeout
        {
            get { return this.myStdTimeout; }
            set { this.myStdTimeout = value; }
        }

        protected int myCommandDisplayTimeout;
        public int CommandDisplayTimeout
        {
            get { return this.myCommandDisplayTimeout; }
            set { this.myCommandDisplayTimeout = value; }
        }

        protected int myPicLoadTimeout;
        public int PicLoadTimeout
        {
            get { return this.myPicLoadTimeout; }
            set { this.myPicLoadTimeout = value; }
        }

        ///<summary>
        /// port number
        ///</summary>
        public int Port
        {
            get { return this.m_port; }
        }

        /// <summary>
        /// if the SerialComPort.DLL is used, then close port and reopen with new settings
        /// for the Camera COM this is not necessary.
        /// </summary>
        public static bool OnSetBaudrateDoCloseAndReopen = true;

        /// <summary>
        /// contains the last response from the reader
        /// </summary>
        public static PortinData PrtDat = new PortinData();

        /// <summary>
        /// Named mutex, so every process opening "SO_PortcomMutex" shares the same lock; not owned
        /// initially.
        /// </summary>
        public static System.Threading.Mutex m_PortcomMutex = new System.Threading.Mutex(false, "SO_PortcomMutex");
        private static Tools.Logger log = Tools.Logger.GetLogger("Device");

        /// <summary>
        /// open the port with default settings
        /// should be called before the port gets used
        /// </summary>
        /// <param name="comport">Port number</param>
        public abstract void Init(byte comport);

        /// <summary>
        /// open the port with new baud rate
        /// </summary>
        /// <param name="bps">baud rate for port</param>
        public byte SetBaudRate(uint bps)
        {
            // The mutex is released on both paths by hand; any new return or throw inside must
            // release it too, or later callers block.
            m_PortcomMutex.WaitOne();
            byte retval;
            try
            {
                retval = vf_SetBaudRate(bps);
            }
            catch (Exception e)
            {
                m_PortcomMutex.ReleaseMutex();
                // Only the message of the inner exception is kept; its type and stack are lost.
                throw new SerialComException(e);
            }

            m_PortcomMutex.ReleaseMutex();
            return retval;
        }

        public abstract byte vf_SetBaudRate(uint bps);

        /// <summary>
        /// close the application
        /// </summary>
        public byte Close()
        {
            byte retval = 0;
            // The outer catch turns any failure, including the rethrown SerialComException, into
            // return code 1, so Close never throws.
            try
            {
                m_PortcomMutex.WaitOne();
                try
                {
                    retval = vf_Close();
                }
                catch (Exception e)
                {
                    m_PortcomMutex.ReleaseMutex();
                    throw new SerialComException(e);
                }

                m_PortcomMutex.ReleaseMutex();
            }
            catch
            {
                retval = 1;
            }

            return retval;
        }

        /// <summary>
        /// close the port
        /// </summary>
        public abstract byte vf_Close();

        /// <summary>
        /// send a single byte
        /// </summary>
        /// <param name="command">Command to be sent</param>
        public byte Put_byte(byte command)
        {
            m_PortcomMutex.WaitOne();
            byte retval;
            try
            {
                retval = vf_Put_byte(command);
            }
            catch (Exception e)
            {
                m_PortcomMutex.ReleaseMutex();
                throw new SerialComException(e);
            }

            m_PortcomMutex.ReleaseMutex();
            return retval;
        }

        public abstract byte vf_Put_byte(byte wert);

        /// <summary>
        /// send command with paramters to the µC
        /// </summary>
        /// <param name="buf">Parameters, as ArrayList</param>
        /// <param name="count">number of bytes to be received</param>
        /// <param name="time">timeout in ms</param>
        public byte SendArray(System.Collections.ArrayList buf, int count, int time)
        {
            m_PortcomMutex.WaitOne();
            byte retval;
            try
            {
                retval = vf_SendArray(buf, count, time);
            }
            catch (Exception e)
            {
                m_PortcomMutex.ReleaseMutex();
                throw new SerialComException(e);
            }

            m_PortcomMutex.ReleaseMutex();
            return retval;
        }

        public abstract byte vf_SendArray(System.Collections.ArrayList buf, int count, int time);

        /// <summary>
        /// send single command to the µC
        /// </summary>
        /// <param name="command">command code, see µC documentation</param>
        /// <param name="count">expected number of bytes received</param>
        /// <param name="time">timeout until all bytes have arrived [ms]</param>
        public byte SendCommand(byte command, int count, int time)
        {
            m_PortcomMutex.WaitOne();
            byte retval;
            try
            {
                retval = vf_SendCommand(command, count, time);
            }
            catch (Exception e)
            {
                m_PortcomMutex.ReleaseMutex();
                throw new SerialComException(e);
            }

            m_PortcomMutex.ReleaseMutex();
            return retval;
        }

        public abstract byte vf_SendCommand(byte command, int count, int time);

        /// <summary>
        /// send command to µC, where the µC needs parameters to display the markers
        /// </summary>
        /// <param name="command">command code, see µC documentation</param>
        /// <param name="Param">arry of parameters needed for the command</param>
        /// <param name="count">expected number of bytes received</param>
        /// <param name="time">timeout until all bytes have arrived [ms]</param>
        public byte SendCommand(byte command, System.Collections.ArrayList Param, int count, int time)
        {
            m_PortcomMutex.WaitOne();
            byte retval;
            try
            {
                retval = vf_SendCommand(command, Param, count, time);
            }
            catch (Exception e)
            {
                m_PortcomMutex.ReleaseMutex();
                throw new SerialComException(e);
            }

            m_PortcomMutex.ReleaseMutex();
            return retval;
        }

        public abstract byte vf_SendCommand(byte command, System.Collections.ArrayList Param, int count, int time);

        public abstract byte vf_Wait_reply(int count, int time);

        /// <summary>
        /// Get the error code of the last serial communication
        /// </summary>
        /// <param name="command">serial command code</param>
        /// <returns>ErrorCode</returns>
        public byte GetErrorFor(byte command)
        {
            // 254 is returned when there is no error code and byte 0 of the reply does not echo
            // the command.
            byte errcode = 254;
            if (SerialCOMInterface.PrtDat.errorcode != 0) // updated portdata contains error
            {
                // A non-zero stored error code takes priority over the reply bytes.
                errcode = (byte)SerialCOMInterface.PrtDat.errorcode;
            }
            else if (SerialCOMInterface.PrtDat.get_portin(0) == command) // responding command ok -> portdata contains error
            {
                // When the µC echoes the command in byte 0, byte 1 holds its status; 0 means
                // success.
                errcode = SerialCOMInterface.PrtDat.get_portin(1);
            }

            // Only non-zero codes are logged, including the 254 mismatch case.
            if (errcode != 0) log.Trace("Error {0}, GetErrorFor command 0x{1:X2}", errcode, command);
            return errcode;
        }
    }
}
