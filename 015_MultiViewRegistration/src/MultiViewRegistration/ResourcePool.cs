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
				SO_Registration.Engine.SO_Reg_ClearScene(RegistrationTask.Scene);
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
						m_sceneObject.AddToScene(RegistrationTask.Scene);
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
