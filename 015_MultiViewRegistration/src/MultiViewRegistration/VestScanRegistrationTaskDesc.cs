/*
 * Describes a vest scan registration as three object slots (vest scan, upper jaw and lower jaw)
 * together with the auto-registration switch and the search radius factor for the extra-jaw ICP.
 * The index-based getters expose the slots in the fixed order 0, 1, 2, with the vest scan as
 * master. The workflow items and the task's viewer objects rely on that same order.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
//--------------------------------------------------------------------
using SO.Logging;
using SO_Registration;

namespace MultiViewRegistration
{
	public class VestScanRegistrationTaskDesc : RegistrationTaskDesc
	{
		/// <summary>
		/// The slots start empty and must be filled before the task uses them. By default auto
		/// registration is on and the search radius factor is 10.
		/// </summary>
		public VestScanRegistrationTaskDesc()
		{
			m_upperJaw = null;
			m_lowerJaw = null;
			m_vestScan = null;
			m_enableAutoRegistration = true;
			m_extraJawICPSearchRadFac = 10.0f;
		}

		public RegistrationObjectDesc UpperJaw
		{
			get { return m_upperJaw; }
			set { m_upperJaw = value; }
		}

		public RegistrationObjectDesc LowerJaw
		{
			get { return m_lowerJaw; }
			set { m_lowerJaw = value; }
		}

		public RegistrationObjectDesc VestScan
		{
			get { return m_vestScan; }
			set { m_vestScan = value; }
		}

		public float ExtraJawICPSearchRadFac
		{
			get { return m_extraJawICPSearchRadFac; }
			set { m_extraJawICPSearchRadFac = value; }
		}

		public bool EnableAutoRegistration
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_enableAutoRegistration; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_enableAutoRegistration = value; }
		}

		public override MVRRegistrationType GetRegistrationType()
		{
			return MVRRegistrationType.RegType_VestScan;
		}

		/// <summary>
		/// An index outside 0 to 2 fails the assert in debug builds and gives null otherwise.
		/// </summary>
		public override RegistrationObjectDesc GetRegistrationObject(int index)
		{
			bool check = 0 <= index && index < GetNumberOfRegistrationObjects();
			Debug.Assert(check);

			switch(index)
			{
				case 0:
					GC.KeepAlive(this);
					return m_vestScan;

				case 1:
					GC.KeepAlive(this);
					return m_upperJaw;

				case 2:
					GC.KeepAlive(this);
					return m_lowerJaw;

				default:
					GC.KeepAlive(this);
					return null;
			}
		}

		public override int GetNumberOfRegistrationObjects()
		{
			return 3;
		}

		public override int GetMasterObjectIndex()
		{
			return 0;
		}

		private RegistrationObjectDesc m_upperJaw;
		private RegistrationObjectDesc m_lowerJaw;
		private RegistrationObjectDesc m_vestScan;
		private bool m_enableAutoRegistration;
		private float m_extraJawICPSearchRadFac;
	}
}
