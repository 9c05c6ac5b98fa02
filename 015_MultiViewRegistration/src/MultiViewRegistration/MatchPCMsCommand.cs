/*
 * Runs as a background command that writes a new scan transform into a PCM file. It takes the
 * cache's read-write lock, updates the loaded copy if the entry is in memory, releases the lock,
 * and then updates the file itself. An event lets listeners follow progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace MultiViewRegistration
{
  internal partial class MatchPCMsCommand : BackgroundThreadControl.RegularCommand
  {
    public delegate void ProgressEvent(BackgroundThreadControl.RegularCommand sender,
      int progress);
    public event ProgressEvent progressEvent;
    private List<PCMRegistrationObjectDesc> m_objects;
    private bool m_matchTwice;
    private int m_minProgress;
    private int m_maxProgress;
    private bool m_removeFromCache;
    private int m_skipPixels;

    internal static unsafe void updateScanTrafoInPcmFile(PagodaResourceTable.ObjectInfo objInfo,
      int index, Matrix4f trafo)
    {
      string pcmFileName = objInfo.get_PcmFileName(index);
      Debug.Assert(pcmFileName != null);
      // A missing cache entry throws. The unlock sits in finally so that a failing in-memory
      // update cannot leave the file locked.
      PCMCache.CacheEntry cacheEntry = PCMCache.Instance().ReadWriteLock(pcmFileName);
      if (cacheEntry == null)
        throw new Exception("Missing cache entry for " + pcmFileName);
      try
      {
        if (cacheEntry.InMemory)
          MatchPCMsCommand.updateScanTrafoInPcm(cacheEntry.Load(), trafo);
      }
      finally
      {
        PCMCache.Instance().ReadWriteUnlock(pcmFileName);
      }
      // This runs after the unlock, whether or not the entry was in memory.
      MatchPCMsCommand.updateScanTrafoInPcmFile(pcmFileName, trafo);
    }
    public void emitProgressEvent(int progress)
    {
      // With no subscribers the event is null, so nothing is raised.
      if (this.progressEvent == null)
        return;
      this.progressEvent((BackgroundThreadControl.RegularCommand) this, progress);
    }
  }
}
