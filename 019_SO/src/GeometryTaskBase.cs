using SO_Data3D;
using MelbeRix.Progress;
using System;
using System.Linq;

namespace SO
{
  /// <summary>
  /// Base class of all tasks in incus frame that operate on point cloud data.
  /// Every derived class has its own progress, only one Ui element, and though can have multiple
  /// point cloud inputs and outputs.In detail, a geometry task can add and remove point clouds and meshes.
  /// </summary>
  public abstract class GeometryTaskBase : DependencyGraphItem, IDisposable
  {
    /// <summary>
    /// Allows this task to add an point cloud.
    /// </summary>
    internal event Action<PointcloudMaybeMeshed> PointcloudAdded;
    /// <summary>
    /// Allows this task to add a mesh.
    /// </summary>
    internal event Action<Mesh> MeshAdded;
    /// <summary>
    /// Allows this task to remove an existing point cloud.
    /// </summary>
    internal event Action<PointcloudMaybeMeshed> PointcloudRemoved;
    /// <summary>
    /// Allows this task to remove an existing mesh.
    /// </summary>
    internal event Action<Mesh> MeshRemoved;

    public Progress Progress { get; private set; }
    public float ProgressWeight { get; private set; }

    // Has to be here.
    // Otherwise ViewUI.OnPointcloudAdded needs casting.
    public new ViewUI Ui
    {
      // Throws InvalidCastException if base.Ui holds something other than a ViewUI; null passes
      // through.
      get { return (ViewUI)base.Ui; }
    }

    private bool m_disposed;

    protected GeometryTaskBase(string name, string shortName, ViewUI viewUi, float progressWeight) : base(name, shortName)
    {
      base.Ui = viewUi;
      Progress = new Progress();
      ProgressWeight = progressWeight;
      OperationStarted += OnOperationStarted;
      OperationAborted += OnOperationAborted;
      OperationFinished += OnOperationFinished;
      if (viewUi != null)
        ConnectWithTabUI(viewUi);
    }

    ~GeometryTaskBase()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void ConnectWithTabUI(ViewUI ui)
    {
      // Connecting the same ui twice subscribes twice, so each event reaches it twice until
      // disconnected twice.
      this.PointcloudAdded += ui.OnPointcloudAdded;
      this.MeshAdded += ui.OnMeshAdded;
      this.PointcloudRemoved += ui.OnPointcloudRemoved;
      this.MeshRemoved += ui.OnMeshRemoved;
    }

    public void DisconnectWithTabUI(ViewUI ui)
    {
      this.PointcloudAdded -= ui.OnPointcloudAdded;
      this.MeshAdded -= ui.OnMeshAdded;
      this.PointcloudRemoved -= ui.OnPointcloudRemoved;
      this.MeshRemoved -= ui.OnMeshRemoved;
    }

    /// <summary>
    /// Only the add events are detached, so removals still reach the Ui. Detaching a handler that
    /// is not attached does nothing.
    /// </summary>
    public void DoNotShowGeometries()
    {
      if (Ui != null)
      {
        PointcloudAdded -= Ui.OnPointcloudAdded;
        MeshAdded -= Ui.OnMeshAdded;
      }
    }

    protected void FireGeometryAdded(PointcloudMaybeMeshed pointcloud)
    {
      // With no subscriber, nothing happens.
      PointcloudAdded?.Invoke(pointcloud);
    }

    protected void FireGeometryAdded(Mesh mesh)
    {
      MeshAdded?.Invoke(mesh);
    }

    protected void FireGeometryRemoved(Mesh mesh)
    {
      MeshRemoved?.Invoke(mesh);
    }

    protected void FireGeometryRemoved(PointcloudMaybeMeshed pointcloud)
    {
      PointcloudRemoved?.Invoke(pointcloud);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls do nothing.
      if (m_disposed)
        return;

      // Only on explicit disposal: during finalization the Ui may already be finalized, so it is
      // not touched.
      if (disposing && Ui != null)
        // Decouple UI from this.
        DisconnectWithTabUI(Ui);

      m_disposed = true;
    }

    protected override void RevertWork()
    {
      base.RevertWork();
      Progress.resetProgress();
    }

    private protected void OnOperationStarted(DependencyGraphItem item)
    {
      // Clears an abort left from an earlier run so it cannot cancel the new one.
      Progress.resetAbortRequested();
      Progress.resetProgress();
    }

    protected void OnOperationAborted(DependencyGraphItem item)
    {
      Progress.resetProgress();
    }

    protected void OnOperationFinished(DependencyGraphItem item)
    {
      Progress.completeProgress();
    }
  }
}
