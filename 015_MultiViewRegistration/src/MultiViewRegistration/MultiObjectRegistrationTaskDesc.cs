using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MultiViewRegistration
{
	/// <summary>
	/// Description of a registration task that registers any number of objects to one master
	/// object. The master has index 0, the other objects follow in the order they were added.
	/// </summary>
	public class MultiObjectRegistrationTaskDesc : RegistrationTaskDesc
	{
		private RegistrationObjectDesc m_master;
		private readonly List<RegistrationObjectDesc> m_objects = new List<RegistrationObjectDesc>();
		private bool m_enableAutoRegistration = true;

		/// <summary>
		/// The object the others are registered to.
		/// </summary>
		public RegistrationObjectDesc MasterObject
		{
			get { return m_master; }
			set { m_master = value; }
		}

		/// <summary>
		/// Whether the task starts with the automatic registration of all objects.
		/// </summary>
		public bool EnableAutoRegistration
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_enableAutoRegistration; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_enableAutoRegistration = value; }
		}

		/// <summary>
		/// The index-th object that is not the master.
		/// </summary>
		public new RegistrationObjectDesc this[int index]
		{
			get { return m_objects[index]; }
		}

		public RegistrationObjectDesc get_Object(int index)
		{
			return m_objects[index];
		}

		public void AddObject(RegistrationObjectDesc obj)
		{
			m_objects.Add(obj);
		}

		public void ClearObjects()
		{
			m_objects.Clear();
		}

		public override MVRRegistrationType GetRegistrationType()
		{
			return MVRRegistrationType.RegType_Teeth;
		}

		public override int GetMasterObjectIndex()
		{
			return 0;
		}

		public override int GetNumberOfRegistrationObjects()
		{
			return m_objects.Count + 1;
		}

		public override RegistrationObjectDesc GetRegistrationObject(int index)
		{
			return index == 0 ? m_master : m_objects[index - 1];
		}
	}
}
