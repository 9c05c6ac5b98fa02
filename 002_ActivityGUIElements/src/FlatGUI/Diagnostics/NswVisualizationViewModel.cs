/*
 * Keeps an MSAGL drawing Graph in step with three observable collections of view-model nodes,
 * edges and subgraphs. Each collection's change handler builds or removes the matching drawing
 * object and records it in a dictionary keyed by the view-model item. Edges and subgraphs look up
 * their endpoints and members in the node dictionary, so those nodes must be added to Nodes first.
 * A node's State changes are posted through the synchronization context to recolour it. Clearing
 * any collection reruns the layered layout through ResetView, which then raises LayoutReset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.Layout.Layered;
using SO.ViewModelUtils;
using SO.ViewModelUtils.Utils;

namespace ActivityGUIElements.FlatGUI.Diagnostics
{
    public sealed class NswVisualizationViewModel : ViewModelBase
    {
        /// <summary>
        /// ColorForState maps these states to node colours.
        /// </summary>
        public enum WorkState
        {
            Virgin,
            Working,
            Finished,
            WaitingForSuccessorsToRevert,
        }
        public ObservableCollection<GraphNode> Nodes { get; } = new ObservableCollection<GraphNode>();
        public ObservableCollection<GraphEdge> Edges { get; } = new ObservableCollection<GraphEdge>();
        public ObservableCollection<SubGraph> SubGraphs { get; } = new ObservableCollection<SubGraph>();

        public Graph Graph { get; } = new Microsoft.Msagl.Drawing.Graph("graph");

        /// <summary>
        /// Each dictionary maps a view-model item to the drawing object made for it, so Remove and
        /// Reset can find what to take out of Graph. SetSelectedGraphNode searches them in reverse,
        /// by value.
        /// </summary>
        private readonly Dictionary<GraphNode, Node> m_graphNodes = new Dictionary<GraphNode, Node>();
        private readonly Dictionary<GraphEdge, Microsoft.Msagl.Drawing.Edge> m_graphEdges = new Dictionary<GraphEdge, Microsoft.Msagl.Drawing.Edge>();
        private readonly Dictionary<SubGraph, Microsoft.Msagl.Drawing.Subgraph> m_graphSubGraphs = new Dictionary<SubGraph, Microsoft.Msagl.Drawing.Subgraph>();
        /// <summary>
        /// Colour updates from State changes run through this context's Post, not on the thread
        /// that set State.
        /// </summary>
        private readonly System.Threading.SynchronizationContext m_context;

        public NswVisualizationViewModel(System.Threading.SynchronizationContext context)
        {
            m_context = context;

            Nodes.CollectionChanged += Nodes_CollectionChanged;
            Edges.CollectionChanged += Edges_CollectionChanged;
            SubGraphs.CollectionChanged += SubGraphs_CollectionChanged;
            // The geometry graph is created here so that ResetView can run the layout and its
            // CanExecute is true.
            Graph.CreateGeometryGraph();
            m_resetView = new RelayCommand(
                () =>
                {
                    // The cast throws InvalidCastException if the graph's layout settings are not
                    // SugiyamaLayoutSettings.
                    var set = (SugiyamaLayoutSettings)Graph.LayoutAlgorithmSettings;
                    var layout = new LayeredLayout(Graph.GeometryGraph, set);
                    layout.Run();

                    // Raised only after layout.Run has returned, so listeners see the new
                    // positions.
                    LayoutReset?.Invoke(this, EventArgs.Empty);
                },
                () => Graph?.GeometryGraph != null);
        }
        private ICommand m_resetView;
        public ICommand ResetView { get => m_resetView; set => SetProperty(ref m_resetView, value); }
        public event EventHandler LayoutReset;

        private GraphNode m_selectedNode;

        public GraphNode SelectedNode
        {
            get => m_selectedNode;
            private set => SetProperty(ref m_selectedNode, value);
        }

        /// <summary>
        /// Maps a clicked drawing node back to its view-model node, searching the node dictionary
        /// first and then the subgraphs. A matching subgraph gets a newly built GraphNode each
        /// call, with a fresh Id and a null TabVm. A null value, or a node found in neither
        /// dictionary, clears SelectedNode.
        /// </summary>
        public void SetSelectedGraphNode(Microsoft.Msagl.Drawing.Node value)
        {
            if (value == null)
            {
                SelectedNode = null;
            }
            else
            {
                // If no pair matches, FirstOrDefault returns the default pair, whose Key is null,
                // and that triggers the subgraph search.
                var item = m_graphNodes.FirstOrDefault(elem => elem.Value == value).Key;
                if (item == null)
                {
                    var descr = m_graphSubGraphs.FirstOrDefault(elem => elem.Value == value).Key;
                    if (descr != null)
                    {
                        item = new GraphNode(descr.Name, $"TabVm: {descr.Name}");
                    }
                }

                SelectedNode = item;
            }
        }
        /// <summary>
        /// Remove relies on the item having been added, because the indexer throws
        /// KeyNotFoundException for an unknown item. Reset uses the dictionary and not the event,
        /// since a Reset event carries no OldItems.
        /// </summary>
        private void Nodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (GraphNode item in e.NewItems)
                    {
                        var node = CreateNode(item, m_context);
                        Graph.AddNode(node);
                        // Dictionary.Add throws ArgumentException if the same GraphNode instance
                        // is added twice.
                        m_graphNodes.Add(item, node);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (GraphNode item in e.OldItems)
                    {
                        Graph.RemoveNode(m_graphNodes[item]);
                        m_graphNodes.Remove(item);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    foreach (var item in m_graphNodes.Values)
                    {
                        Graph.RemoveNode(item);
                    }
                    m_graphNodes.Clear();
                    // Reset is the only action that relayouts automatically. Add and Remove leave
                    // positions as they are.
                    if (ResetView.CanExecute(null))
                    {
                        ResetView.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Any value outside the four named states is drawn red.
        /// </summary>
        private static Microsoft.Msagl.Drawing.Color ColorForState(WorkState state)
        {
            switch (state)
            {
                case WorkState.Virgin:
                    return Microsoft.Msagl.Drawing.Color.White;
                case WorkState.Working:
                    return Microsoft.Msagl.Drawing.Color.Blue;
                case WorkState.WaitingForSuccessorsToRevert:
                    return Microsoft.Msagl.Drawing.Color.Yellow;
                case WorkState.Finished:
                    return Microsoft.Msagl.Drawing.Color.Green;
                default:
                    return Microsoft.Msagl.Drawing.Color.Red;
            }
        }
        private static Microsoft.Msagl.Drawing.Node CreateNode(GraphNode item, System.Threading.SynchronizationContext context)
        {
            var node = new Microsoft.Msagl.Drawing.Node(item.Id)
            {
                LabelText = item.ShortName,
            };

            // The handler reacts only to State changes, and it captures the drawing node so the
            // posted callback recolours the right one.
            item.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(GraphNode.State))
                {
                    // State is read before Post. If State changes twice before the callbacks run,
                    // each callback applies the value current at its own change, in posting order.
                    var state = ((GraphNode)o).State;
                    context.Post(_ =>
                    {
                        node.Attr.Color = ColorForState(state);
                    },
                    null);
                }
            };
            // The first colour is set directly, on the calling thread, before the node reaches the
            // graph.
            node.Attr.Color = ColorForState(item.State);
            return node;
        }
        private void Edges_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (GraphEdge item in e.NewItems)
                    {
                        // Both endpoints must already be in Nodes, or the lookup throws. The edge
                        // runs from Item to the node it DependsOn.
                        var item1 = m_graphNodes[item.Item];
                        var item2 = m_graphNodes[item.DependsOn];
                        var edge = new Microsoft.Msagl.Drawing.Edge(item1, item2, ConnectionToGraph.Connected);
                        Graph.AddPrecalculatedEdge(edge);
                        m_graphEdges.Add(item, edge);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (GraphEdge item in e.OldItems)
                    {
                        Graph.RemoveEdge(m_graphEdges[item]);
                        m_graphEdges.Remove(item);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    foreach (var item in m_graphEdges.Values)
                    {
                        Graph.RemoveEdge(item);
                    }
                    m_graphEdges.Clear();
                    if (ResetView.CanExecute(null))
                    {
                        ResetView.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// item.Nodes is read once, here. GraphNodes added to that list later never join the
        /// drawing subgraph, and every listed node must already be in Nodes.
        /// </summary>
        private Microsoft.Msagl.Drawing.Subgraph CreateSubGraph(SubGraph item)
        {
            var node = new Microsoft.Msagl.Drawing.Subgraph(item.Id)
            {
                LabelText = item.Name,
            };

            foreach (var node2 in item.Nodes)
            {
                node.AddNode(m_graphNodes[node2]);
            }

            return node;
        }
        private void SubGraphs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (SubGraph item in e.NewItems)
                    {
                        var graph = CreateSubGraph(item);
                        Graph.RootSubgraph.AddSubgraph(graph);
                        // The indexer overwrites an existing entry for the same SubGraph instead
                        // of throwing, unlike the node and edge Add handlers.
                        m_graphSubGraphs[item] = graph;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (SubGraph item in e.OldItems)
                    {
                        Graph.RootSubgraph.RemoveSubgraph(m_graphSubGraphs[item]);
                        m_graphSubGraphs.Remove(item);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    foreach (var item in m_graphSubGraphs.Values)
                    {
                        Graph.RootSubgraph.RemoveSubgraph(item);
                    }
                    m_graphSubGraphs.Clear();
                    if (ResetView.CanExecute(null))
                    {
                        ResetView.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// A view-model node whose State setter raises change notification through SetProperty,
        /// which CreateNode's handler watches. Id is a new GUID string per instance and serves as
        /// the drawing node's id, so nodes that share a ShortName stay distinct.
        /// </summary>
        public sealed class GraphNode : ViewModelBase
        {
            public GraphNode(string shortName, string fullName, string tabVm = null)
            {
                ShortName = shortName;
                FullName = fullName;
                TabVm = tabVm;
            }

            public string Id { get; } = Guid.NewGuid().ToString();
            public string ShortName { get; private set; }
            public string FullName { get; private set; }
            public string TabVm { get; private set; }

            private WorkState m_state;
            public WorkState State { get => m_state; set => SetProperty(ref m_state, value); }
        }
        /// <summary>
        /// There is no Equals override, so dictionary lookups use reference equality, and removing
        /// an edge needs the same instance that was added.
        /// </summary>
        public sealed class GraphEdge
        {
            public GraphEdge(GraphNode item, GraphNode dependsOn)
            {
                Item = item;
                DependsOn = dependsOn;
            }

            public GraphNode Item { get; }
            public GraphNode DependsOn { get; }
        }
        public sealed class SubGraph
        {
            public SubGraph(string name)
            {
                Name = name;
            }

            public string Id { get; } = Guid.NewGuid().ToString();
            public string Name { get; private set; }
            public List<GraphNode> Nodes { get; } = new List<GraphNode>();
        }
    }
}
