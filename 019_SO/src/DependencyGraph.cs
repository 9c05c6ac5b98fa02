using System;
using System.Collections.Generic;
using System.Linq;

namespace SO
{
    /// <summary>
    /// The graph of scan operations: the leaf items (the scans, which depend on nothing) start the
    /// work, and the root item (the finalize operation) depends on all others.
    /// </summary>
    public sealed class DependencyGraph : IDisposable
    {
        public DependencyGraph(DependencyGraphItem rootItem, List<DependencyGraphItem> leafItems)
        {
            RootItem = rootItem;
            LeafItems = leafItems;
            RootItem.OperationFinished += item => ExecutionFinished?.Invoke();
        }

        public DependencyGraphItem RootItem { get; }

        public List<DependencyGraphItem> LeafItems { get; }

        public event Action ExecutionFinished;

        public IEnumerable<DependencyGraphItem> GetAllItems()
        {
            return RootItem.GetAllSubItems();
        }

        public void StartExecution()
        {
            foreach (var leafItem in LeafItems)
            {
                leafItem.Execute();
            }
        }

        public string Print()
        {
            return RootItem.PrintSubGraph(0);
        }

        public string CreateAsciiGraph()
        {
            return RootItem.CreateAsciiSubGraph();
        }

        public void Dispose()
        {
            foreach (var item in GetAllItems().OfType<IDisposable>())
            {
                item.Dispose();
            }
        }
    }
}
