using System.Collections.Generic;
using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// What the registration tasks share: the background thread, the objects uploaded to the
	/// scan-processing engine (PagodaResourceTable) and the registration engine's scene.
	/// </summary>
	public class ResourcePool
	{
		private static readonly ResourcePool s_instance = new ResourcePool();

		public static ResourcePool Instance()
		{
			return s_instance;
		}

		public static BackgroundThreadControl ThreadControl { get; } = new BackgroundThreadControl();

		/// <summary>
		/// The objects added to the registration scene through this pool, in scene order.
		/// </summary>
		internal readonly List<RegistrationObjectDesc> m_sceneObjects = new List<RegistrationObjectDesc>();

		/// <summary>
		/// Uploads the object's scans to the scan-processing engine on the background thread;
		/// returns the id of that command.
		/// </summary>
		public int AddPagodaObject(RegistrationObjectDesc desc)
		{
			return ThreadControl.AddCommand(new UploadCommand(desc, null));
		}

		/// <summary>
		/// Adds the object's points to the registration scene on the background thread; returns
		/// the id of that command.
		/// </summary>
		public int AddToScene(RegistrationObjectDesc desc, MVRRegistrationType type)
		{
			return ThreadControl.AddCommand(new UploadCommand(null, desc));
		}

		public void RemovePagodaObject(string name)
		{
			lock (PagodaResourceTable.LockObject())
			{
				PagodaResourceTable table = PagodaResourceTable.Instance();
				if (table.Exists(name))
				{
					table.NeedObjectInfo(name).DeleteObject();
					table.RemoveObjectInfo(name);
				}
			}
		}

		/// <summary>
		/// Deletes the uploaded objects from the engine; their infos stay.
		/// </summary>
		public void ClearPagodaObjects()
		{
			lock (PagodaResourceTable.LockObject())
			{
				PagodaResourceTable table = PagodaResourceTable.Instance();
				foreach (string name in table.EnumKeys())
					table.NeedObjectInfo(name).DeleteObject();
			}
		}

		public void ClearPagodaObjectsAndObjectInfos()
		{
			ClearPagodaObjects();
			lock (PagodaResourceTable.LockObject())
				PagodaResourceTable.Instance().Clear();
		}

		public unsafe void ClearScene()
		{
			lock (RegistrationTask.SceneLockObject)
			{
				SO_Registration.Engine.SO_Reg_ClearScene(RegistrationTask.Scene);
				m_sceneObjects.Clear();
			}
		}

		/// <summary>
		/// Takes the named object out of the registration scene: the scene is refilled with the
		/// other objects added through this pool, in their order.
		/// </summary>
		public unsafe void RemoveSceneObject(string name)
		{
			lock (RegistrationTask.SceneLockObject)
			{
				if (m_sceneObjects.RemoveAll(o => o.ObjectName == name) == 0)
					return;
				SO_Registration.Engine.SO_Reg_ClearScene(RegistrationTask.Scene);
				foreach (RegistrationObjectDesc sceneObject in m_sceneObjects)
					sceneObject.AddToScene(RegistrationTask.Scene);
			}
		}

		public void WaitForBackgroundCommands()
		{
			ThreadControl.WaitUntilIdle();
		}

		/// <summary>
		/// Stops the background work and frees everything the tasks uploaded.
		/// </summary>
		public void Reset()
		{
			ThreadControl.Abort();
			WaitForBackgroundCommands();
			ClearPagodaObjectsAndObjectInfos();
			ClearScene();
		}

		private class UploadCommand : BackgroundThreadControl.RegularCommand
		{
			private readonly RegistrationObjectDesc m_pagodaObject;
			private readonly RegistrationObjectDesc m_sceneObject;

			public UploadCommand(RegistrationObjectDesc pagodaObject, RegistrationObjectDesc sceneObject)
			{
				m_pagodaObject = pagodaObject;
				m_sceneObject = sceneObject;
			}

			public override unsafe void Execute(ManualResetEventSlim abortFlag)
			{
				if (abortFlag.IsSet)
					return;
				if (m_pagodaObject != null)
					m_pagodaObject.UploadToPagoda();
				if (m_sceneObject != null)
				{
					lock (RegistrationTask.SceneLockObject)
					{
						m_sceneObject.AddToScene(RegistrationTask.Scene);
						s_instance.m_sceneObjects.Add(m_sceneObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes the low-resolution point cloud of an object on the background thread.
	/// </summary>
	internal class CreateLowResPointCloudCommand : BackgroundThreadControl.RegularCommand
	{
		private readonly RegistrationObjectDesc m_desc;

		public CreateLowResPointCloudCommand(RegistrationObjectDesc desc)
		{
			m_desc = desc;
		}

		public override void Execute(ManualResetEventSlim abortFlag)
		{
			if (!abortFlag.IsSet)
				m_desc.CreateLowResPointCloud();
		}
	}
}
