using System;
using System.Collections.Generic;
using System.Threading;
using PcmStorage;
using SO_Registration;

namespace MultiViewRegistration
{
  internal partial class MatchPCMsCommand
  {
    /// <param name="objects">The first object is the reference; the others are matched to it by ICP.</param>
    /// <param name="matchTwice">Match every object a second time, starting from the first result.</param>
    /// <param name="minProgress">Progress reported when starting.</param>
    /// <param name="maxProgress">Progress reported when done.</param>
    /// <param name="removeFromCache">Drop the PCMs from the cache when done.</param>
    /// <param name="skipPixels">Pixels skipped between two points taken from a PCM.</param>
    public MatchPCMsCommand(List<PCMRegistrationObjectDesc> objects, bool matchTwice, int minProgress, int maxProgress,
      bool removeFromCache, int skipPixels)
    {
      m_objects = objects;
      m_matchTwice = matchTwice;
      m_minProgress = minProgress;
      m_maxProgress = maxProgress;
      m_removeFromCache = removeFromCache;
      m_skipPixels = skipPixels;
    }

    /// <summary>
    /// Matches each object to the first one by ICP on their PCMs' points (where the PCMs' trafos
    /// put them: their own trafo and the registration saved into them), skipPixels pixels skipped
    /// between two of the object's points and none of the first one's (the planes the points are
    /// brought onto are fitted through the first one's closest points). The correction goes into
    /// the object's fine transformation, and each PCM's trafo becomes its scan's trafo with the
    /// corrected registration, composed as SubtractionWorkflowItem saves it.
    /// </summary>
    public override unsafe void Execute(ManualResetEventSlim abortFlag)
    {
      int passes = m_matchTwice ? 2 : 1;
      int steps = passes * (m_objects.Count - 1);
      int step = 0;
      emitProgressEvent(m_minProgress);
      for (int pass = 0; pass < passes; ++pass)
      {
        for (int k = 1; k < m_objects.Count; ++k)
        {
          if (abortFlag.IsSet)
            return;
          Matrix4f delta = new Matrix4f();
          delta.SetIdentity();
          IPointCloud* fixedCloud = Engine.SO_Reg_CreatePointCloud(m_objects[0].GetPoints(0));
          IPointCloud* moving = Engine.SO_Reg_CreatePointCloud(m_objects[k].GetPoints(m_skipPixels));
          bool ok;
          try
          {
            ok = Engine.SO_Reg_ICP(fixedCloud, moving, m_objects[k].ManualRegICPSearchRadFac, 50, delta.Data()) >= 0;
          }
          finally
          {
            Engine.SO_Reg_DeletePointCloud(fixedCloud);
            Engine.SO_Reg_DeletePointCloud(moving);
          }
          if (ok)
          {
            MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::MatchPCMsCommand::Execute");
            try
            {
              PagodaResourceTable.ObjectInfo objInfo = PagodaResourceTable.Instance().NeedObjectInfo(m_objects[k].ObjectName);
              for (int index = 0; index < objInfo.Count; ++index)
              {
                objInfo.get_FineTrafo(index).Assign(Matrix4f.Multiply(delta, objInfo.get_FineTrafo(index)));
                objInfo.TransformScan(index, delta);
                if (objInfo.get_PcmFileName(index) != null)
                  updateScanTrafoInPcmFile(objInfo, index, objInfo.CalcTransformation(index, true, false, true, true, false));
              }
              objInfo.IsFineTrafoValid = true;
            }
            finally
            {
              Monitor.Exit(PagodaResourceTable.LockObject());
            }
          }
          ++step;
          emitProgressEvent(m_minProgress + (m_maxProgress - m_minProgress) * step / steps);
        }
      }
      if (m_removeFromCache)
      {
        foreach (PCMRegistrationObjectDesc obj in m_objects)
          obj.RemoveFilesFromCache();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Writes trafo (the scan's whole trafo, its own included) as the trafo of a PCM; the
    /// registration's trafo is in millimetres, the PCM's in micrometres.
    /// </summary>
    internal static unsafe void updateScanTrafoInPcm(PCM* pcm, Matrix4f trafo)
    {
      NativeModule.pcmStorageData(pcm).Trafo = Matrix4f.toSimpleTrafo(trafo).ToFloatArray();
    }

    /// <summary>
    /// Writes trafo as the trafo of a PCM file.
    /// </summary>
    private static void updateScanTrafoInPcmFile(string pcmFileName, Matrix4f trafo)
    {
      PcmFile data = PcmFile.Read(pcmFileName);
      data.Trafo = Matrix4f.toSimpleTrafo(trafo).ToFloatArray();
      data.Write(pcmFileName);
    }
  }
}
