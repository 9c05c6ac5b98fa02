/*
 * Holds reply data for the card link. portin_data is one reply buffer, and PortinData gives each
 * calling thread its own buffer through ThreadIndex. ScannerData bundles a command, parameter
 * list, count and time, matching the arguments SO_Card passes to SendCommand.
 */
using System.IO.Ports;   
using System.Threading;
using System.Collections;
using Tools;

namespace SO_CardControl
{
	/// <summary>
	/// portin is fixed at 255 bytes; length and errorcode describe the reply stored in it.
	/// </summary>
	public class portin_data
	{
		public byte length;
		public uint errorcode;
		public byte[] portin;
		public portin_data()
		{
			portin = new byte[255];
		}
	}
	/// <summary>
	/// Keeps a separate reply buffer for each thread, so a thread reads its own last reply through
	/// PrtDat. At most 10 threads hold slots at once, and slot buffers are not locked.
	/// </summary>
	public class PortinData {
		private int [] m_ThreadHash; 
		private int [] m_LastUse; 
		private portin_data [] m_PortinData;
		private int m_ThreadCnt;
		private int m_UseCount;
		private const int m_ArrMaxCnt = 10;
		public PortinData() {
			m_ThreadHash = new int[m_ArrMaxCnt];
			m_LastUse = new int[m_ArrMaxCnt];
			m_PortinData = new portin_data[m_ArrMaxCnt];
			m_ThreadCnt = 0;
			m_UseCount = 0;
			for (int i = 0; i < m_ArrMaxCnt; i++)
			{
				m_PortinData[i] = new portin_data();
				m_PortinData[i].length = 0;
				m_PortinData[i].errorcode = 0;
			}
		}

		public byte length {
			get { return m_PortinData[ThreadIndex].length; }
			set { m_PortinData[ThreadIndex].length = value;}
		}
		
		public uint errorcode { 
			get { return m_PortinData[ThreadIndex].errorcode; }
			set { m_PortinData[ThreadIndex].errorcode = value; }
		}

		public byte get_portin(int index) {
			return m_PortinData[ThreadIndex].portin[index];
		}

		public void set_portin(int index, byte c) {
			m_PortinData[ThreadIndex].portin[index] = c;
		}

		/// <summary>
		/// Finds the slot keyed by the current thread's hash code and stamps it with a rising use
		/// counter. A new thread takes the next free slot, and once all 10 are taken it replaces
		/// the slot with the smallest stamp. The evicted thread then gets a different slot and no
		/// longer sees its earlier reply.
		/// </summary>
		private int ThreadIndex {
			get { lock (m_ThreadHash) {
				int i;
				int iThreadHash = System.Threading.Thread.CurrentThread.GetHashCode();
				for (i = 0; i < m_ThreadCnt; i++)
				{
					if (m_ThreadHash[i] == iThreadHash)
					{
						m_LastUse[i] = m_UseCount++;
						return i;
					}
				}
				if (m_ThreadCnt < m_ArrMaxCnt)
				{
					m_ThreadHash[m_ThreadCnt] = iThreadHash;
					m_LastUse[m_ThreadCnt] = m_UseCount++;
					return m_ThreadCnt++;
				}
				int iRetIdx = 0;
				int iMin = m_UseCount;
				for (i = 0; i < m_ArrMaxCnt; i++)
				{
					if (m_LastUse[i] < iMin)
					{
						iMin = m_LastUse[i];
						iRetIdx = i;
					}
				}
				m_ThreadHash[iRetIdx] = iThreadHash;
				m_LastUse[iRetIdx] = m_UseCount++;
				return iRetIdx;
			} }
		}
	}

	public class ScannerData
	{
		public int command ;
		public ArrayList buffer ;
		public int count ;
		public int time ;

		public ScannerData()
		{
			command = 0;
			buffer = null;
			count = 0;
			time = 0;
		}

		public ScannerData( int cmd, ArrayList buf, int c, int t )
		{
			command = cmd;
			buffer = buf;
			count = c;
			time = t;
		}		
	}
}
