/*
 * Adapts a camera object to the serial-port contract, so the base class's mutex-guarded public
 * methods reach the camera's SendBytes and ReceiveBytes. Each send-and-receive override writes a
 * byte frame, reads count bytes within time milliseconds, copies the reply into the shared static
 * PrtDat and returns the reply's second byte as the status. 0xFF is returned when no reply
 * arrives, and by the guarded methods when no camera is set. The rate starts at 9600 baud at
 * construction, and Init selects the port.
 */
namespace SO_CardControl
{
    /// <include file='API-doc.xml' path='ComWrapper/class[@name="DecoderComWrapper"]/*' />
    public class Camera_COM : SerialCOMInterface
    {
        /// <summary>
        /// Every byte sent or received goes through this camera; it may be null, which the guarded
        /// overrides answer with 0xFF.
        /// </summary>
        private SO_CameraWrapper.Camera m_Camera;

        /// <summary>
        /// Copies errorcode, length and the first length bytes of a reply into PrtDat.
        /// </summary>
        private void SetDat(portin_data dat)
        {
            SerialCOMInterface.PrtDat.errorcode = dat.errorcode;
            SerialCOMInterface.PrtDat.length = dat.length;
            {
                // The bound is the length just assigned, so dat.portin must hold at least that
                // many bytes.
                for (int i = 0; i < SerialCOMInterface.PrtDat.length; i++)
                {
                    SerialCOMInterface.PrtDat.set_portin(i, dat.portin[i]);
                }
            }
        }

        public Camera_COM(SO_CameraWrapper.Camera camera)
        {
            this.m_Camera = camera;
            if (this.m_Camera != null)
            {
                // Puts the camera at 9600 baud, the rate vf_SetBaudRate also falls back to.
                this.m_Camera.SetBaudRate(SO_CameraWrapper.Camera.BaudRates.Baud_9k6);
            }
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="Init"]/*' />
        public override void Init(byte comport)
        {
            if (this.m_Camera == null)
            {
                return;
            }

            // The port number is cast straight to the camera's ComPorts enum.
            this.m_Camera.SetComPort((SO_CameraWrapper.Camera.ComPorts)comport);

            // Set only after the camera has taken the port, so Port keeps its old value when no
            // camera exists.
            m_port = comport;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="SetBaudRate"]/*' />
        public override byte vf_SetBaudRate(uint bps)
        {
            if (this.m_Camera == null)
            {
                return 0xFF;
            }

            // Only exactly 115200 selects the fast rate; any other value, such as 19200, gives
            // 9600.
            if (bps == 115200)
            {
                this.m_Camera.SetBaudRate(SO_CameraWrapper.Camera.BaudRates.Baud_115k2);
            }
            else
            {
                this.m_Camera.SetBaudRate(SO_CameraWrapper.Camera.BaudRates.Baud_9k6);
            }

            return 0x00;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="Close"]/*' />
        public override byte vf_Close()
        {
            // Nothing is released here; success is reported.
            return 0x00;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="Put_byte"]/*' />
        public override byte vf_Put_byte(byte command)
        {
            if (this.m_Camera == null)
            {
                return 0xFF;
            }

            // A one-byte frame; no reply is read, so a following vf_Wait_reply can collect it.
            byte[] buffer = new byte[] {command};
            this.m_Camera.SendBytes(buffer);
            return 0x00;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="SendArray"]/*' />
        public override byte vf_SendArray(System.Collections.ArrayList buf, int count, int time)
        {
            int nil = buf.Count;
            byte[] command = new byte[nil];
            for (int n = 0; n < nil; n++)
            {
                // Convert.ToByte throws for values outside 0 to 255, and the base class wraps that
                // in SerialComException.
                command[n] = System.Convert.ToByte(buf[n]);
            }

            this.m_Camera.SendBytes(command);
            byte[] retVal = this.m_Camera.ReceiveBytes((uint)count, (uint)time);

            if (retVal != null)
            {
                // Byte 1 of the reply is the status; GetErrorFor matches byte 0 against the
                // command. For example, the reply {0x21, 0x00} to command 0x21 returns 0.
                SerialCOMInterface.PrtDat.errorcode = retVal[1];
                // The cast keeps only the low byte, so a count of 300 is stored as 44.
                SerialCOMInterface.PrtDat.length = (byte)count;
                for (int N = 0; N < count; N++)
                {
                    SerialCOMInterface.PrtDat.set_portin(N, retVal[N]);
                }

                return retVal[1];
            }

            // Signals that no reply came within time.
            return 0xFF;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="SendCommand_2"]/*' />
        public override byte vf_SendCommand(byte command, int count, int time)
        {
            if (this.m_Camera == null)
            {
                return 0xFF;
            }

            byte[] buffer = new byte[] {command};
            this.m_Camera.SendBytes(buffer);
            byte[] retVal = this.m_Camera.ReceiveBytes((uint)count, (uint)time);

            if (retVal != null)
            {
                SerialCOMInterface.PrtDat.errorcode = retVal[1];
                SerialCOMInterface.PrtDat.length = (byte)count;
                for (int N = 0; N < count; N++)
                {
                    SerialCOMInterface.PrtDat.set_portin(N, retVal[N]);
                }

                return retVal[1];
            }

            return 0xFF;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="SendCommand_4_characters"]/*' />
        public override byte vf_SendCommand(byte command, System.Collections.ArrayList Param, int count, int time)
        {
            // One slot for the command, then the parameters: command 0x30 with Param {5, 7} sends
            // {0x30, 5, 7}.
            int nil = Param.Count + 1;
            byte[] buffer = new byte[nil];
            buffer[0] = command;
            for (int n = 1; n < nil; n++)
            {
                buffer[n] = System.Convert.ToByte(Param[n - 1]);
            }

            this.m_Camera.SendBytes(buffer);
            byte[] retVal = this.m_Camera.ReceiveBytes((uint)count, (uint)time);

            if (retVal != null)
            {
                SerialCOMInterface.PrtDat.errorcode = retVal[1];
                SerialCOMInterface.PrtDat.length = (byte)count;
                for (int N = 0; N < count; N++)
                {
                    SerialCOMInterface.PrtDat.set_portin(N, retVal[N]);
                }

                return retVal[1];
            }

            // This is the only overload here that logs a timeout, giving the command byte and the
            // wait in milliseconds.
            Tools.Logger.GetLogger("Device").Warn("Timeout on sending µC command: [{0}]. Timeout used: [{1}] ms.",
                buffer[0], time);
            return 0xFF;
        }

        /// <include file='API-doc.xml' path='ComWrapper/method[@name="Wait_reply"]/*' />
        public override byte vf_Wait_reply(int count, int time)
        {
            // Sends nothing; it reads a reply to bytes sent earlier.
            byte[] buffer = this.m_Camera.ReceiveBytes((uint)count, (uint)time);

            if (buffer != null)
            {
                SerialCOMInterface.PrtDat.errorcode = buffer[1];
                SerialCOMInterface.PrtDat.length = (byte)count;
                for (int N = 0; N < count; N++)
                {
                    SerialCOMInterface.PrtDat.set_portin(N, buffer[N]);
                }

                return buffer[1];
            }

            return 0xFF;
        }
    }
}
