using System;
using System.Collections.Generic;
using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// Reads objects' PCMs into the cache on the background thread (PCMs already there, possibly
	/// changed by the commands before, stay as they are), and hands them on to the
	/// scan-processing engine and the registration scene.
	/// </summary>
	internal class ReloadPCMsCommand : BackgroundThreadControl.RegularCommand
	{
		private readonly List<PCMRegistrationObjectDesc> m_objs;
		private readonly bool m_rereadFiles;
		private readonly bool m_uploadToPagoda;
		private readonly bool m_addToScene;

		/// <param name="rereadFiles"> Drop the PCMs from the cache first, so that they are read from their files. </param>
		/// <param name="uploadToPagoda"> Upload the objects to the scan-processing engine anew. </param>
		/// <param name="addToScene"> Add the objects to the registration scene. </param>
		public ReloadPCMsCommand(List<PCMRegistrationObjectDesc> objs, bool rereadFiles, bool uploadToPagoda, bool addToScene)
		{
			m_objs = objs;
			m_rereadFiles = rereadFiles;
			m_uploadToPagoda = uploadToPagoda;
			m_addToScene = addToScene;
		}

		public override unsafe void Execute(ManualResetEventSlim abortFlag)
		{
			foreach (PCMRegistrationObjectDesc obj in m_objs)
			{
				if (abortFlag.IsSet)
					return;
				if (m_rereadFiles)
					obj.RemoveFilesFromCache();
				obj.LoadFilesIntoCache(abortFlag);
				if (m_uploadToPagoda)
					obj.UploadToPagoda();
				if (m_addToScene)
				{
					lock (RegistrationTask.SceneLockObject)
					{
						obj.AddToScene(RegistrationTask.Scene);
						ResourcePool.Instance().m_sceneObjects.Add(obj);
					}
				}
			}
			GC.KeepAlive(this);
		}
	}
}
