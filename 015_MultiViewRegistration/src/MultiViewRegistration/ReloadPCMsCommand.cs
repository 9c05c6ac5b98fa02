using System;
using System.Collections.Generic;
using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// Reads objects' PCMs into the cache on the background thread, and hands them on to the
	/// registration scene and the scan-processing engine.
	/// </summary>
	internal class ReloadPCMsCommand : BackgroundThreadControl.RegularCommand
	{
		private readonly List<PCMRegistrationObjectDesc> m_objs;
		private readonly bool m_addToScene;
		private readonly bool m_uploadToPagoda;
		private readonly bool m_rereadFiles;

		/// <param name="addToScene"> Add the objects to the registration scene. </param>
		/// <param name="uploadToPagoda"> Upload the objects to the scan-processing engine anew. </param>
		/// <param name="rereadFiles"> Drop the PCMs from the cache first, so that files written since are read. </param>
		public ReloadPCMsCommand(List<PCMRegistrationObjectDesc> objs, bool addToScene, bool uploadToPagoda, bool rereadFiles)
		{
			m_objs = objs;
			m_addToScene = addToScene;
			m_uploadToPagoda = uploadToPagoda;
			m_rereadFiles = rereadFiles;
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
						obj.AddToScene(RegistrationTask.Scene);
				}
			}
			GC.KeepAlive(this);
		}
	}
}
