// Stands in for Microsoft.Msagl.Drawing and Microsoft.Msagl.WpfGraphControl (the drawing layer and the WPF viewer
// of MSAGL), which the registry here does not serve: only the layout core (AutomaticGraphLayout) is served. The
// drawing graph keeps its nodes, edges and subgraphs and builds the core's geometry graph for the layout; the
// viewer is a plain stand-in that holds the graph without drawing it (WPF does not run here).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Msagl.Core.Geometry;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Layout.Layered;

namespace Microsoft.Msagl.Drawing
{
    /// <summary>
    /// A colour of the drawing, by its channels.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Red => new Color(255, 0, 0);
    }

    /// <summary>
    /// How a node is drawn.
    /// </summary>
    public class NodeAttr
    {
        public Color Color { get; set; } = Color.Black;
        public Color FillColor { get; set; } = Color.White;
    }

    public enum ConnectionToGraph
    {
        Connected,
        Disconnected
    }

    /// <summary>
    /// A node of the drawing, named by its id.
    /// </summary>
    public class Node
    {
        public Node(string id)
        {
            Id = id;
            LabelText = id;
        }

        public string Id { get; }

        public string LabelText { get; set; }

        public NodeAttr Attr { get; } = new NodeAttr();

        /// <summary>
        /// The node in the geometry graph the layout works on, once it is built.
        /// </summary>
        public Microsoft.Msagl.Core.Layout.Node GeometryNode { get; set; }

        public object UserData { get; set; }
    }

    /// <summary>
    /// An edge of the drawing from its source node to its target node.
    /// </summary>
    public class Edge
    {
        public Edge(Node source, Node target, ConnectionToGraph connection)
        {
            SourceNode = source;
            TargetNode = target;
        }

        public Node SourceNode { get; }

        public Node TargetNode { get; }

        public Microsoft.Msagl.Core.Layout.Edge GeometryEdge { get; set; }
    }

    /// <summary>
    /// A group of nodes and subgraphs drawn together.
    /// </summary>
    public class Subgraph : Node
    {
        private readonly List<Node> myNodes = new List<Node>();
        private readonly List<Subgraph> mySubgraphs = new List<Subgraph>();

        public Subgraph(string id) : base(id)
        {
        }

        public IEnumerable<Node> Nodes => myNodes;

        public IEnumerable<Subgraph> Subgraphs => mySubgraphs;

        public void AddNode(Node node) => myNodes.Add(node);

        public void AddSubgraph(Subgraph subgraph) => mySubgraphs.Add(subgraph);

        public void RemoveSubgraph(Subgraph subgraph) => mySubgraphs.Remove(subgraph);
    }

    /// <summary>
    /// The drawing graph: its nodes, edges and the subgraphs below RootSubgraph.
    /// </summary>
    public class Graph
    {
        private readonly Dictionary<string, Node> myNodes = new Dictionary<string, Node>();
        private readonly List<Edge> myEdges = new List<Edge>();

        public Graph(string label)
        {
            Label = label;
        }

        public string Label { get; }

        public IEnumerable<Node> Nodes => myNodes.Values;

        public IEnumerable<Edge> Edges => myEdges;

        public Subgraph RootSubgraph { get; } = new Subgraph("the root subgraph's boundary");

        public GeometryGraph GeometryGraph { get; set; }

        public LayoutAlgorithmSettings LayoutAlgorithmSettings { get; set; } = new SugiyamaLayoutSettings();

        public void AddNode(Node node)
        {
            myNodes[node.Id] = node;
            if (GeometryGraph != null)
            {
                AddGeometryNode(node);
            }
        }

        public void RemoveNode(Node node)
        {
            myNodes.Remove(node.Id);
            foreach (var edge in myEdges.Where(e => e.SourceNode == node || e.TargetNode == node).ToList())
            {
                RemoveEdge(edge);
            }
            if (GeometryGraph != null && node.GeometryNode != null)
            {
                GeometryGraph.Nodes.Remove(node.GeometryNode);
            }
        }

        public Node FindNode(string id) => myNodes.TryGetValue(id, out var node) ? node : null;

        /// <summary>
        /// Adds an edge between nodes that are in the graph already.
        /// </summary>
        public void AddPrecalculatedEdge(Edge edge)
        {
            myEdges.Add(edge);
            if (GeometryGraph != null)
            {
                AddGeometryEdge(edge);
            }
        }

        public void RemoveEdge(Edge edge)
        {
            myEdges.Remove(edge);
            if (GeometryGraph != null && edge.GeometryEdge != null)
            {
                GeometryGraph.Edges.Remove(edge.GeometryEdge);
                edge.GeometryEdge.Source.RemoveOutEdge(edge.GeometryEdge);
                edge.GeometryEdge.Target.RemoveInEdge(edge.GeometryEdge);
            }
        }

        /// <summary>
        /// Builds the geometry graph the layout runs on: a box for each node, sized by its label,
        /// and an edge for each edge; nodes and edges added later join it.
        /// </summary>
        public void CreateGeometryGraph()
        {
            GeometryGraph = new GeometryGraph();
            foreach (var node in myNodes.Values)
            {
                AddGeometryNode(node);
            }
            foreach (var edge in myEdges)
            {
                AddGeometryEdge(edge);
            }
        }

        private void AddGeometryNode(Node node)
        {
            double width = 10 + 7 * (node.LabelText ?? string.Empty).Length;
            node.GeometryNode = new Microsoft.Msagl.Core.Layout.Node(CurveFactory.CreateRectangle(width, 30, new Point()), node);
            GeometryGraph.Nodes.Add(node.GeometryNode);
        }

        private void AddGeometryEdge(Edge edge)
        {
            if (edge.SourceNode.GeometryNode == null || edge.TargetNode.GeometryNode == null)
            {
                return;
            }
            edge.GeometryEdge = new Microsoft.Msagl.Core.Layout.Edge(edge.SourceNode.GeometryNode, edge.TargetNode.GeometryNode);
            GeometryGraph.Edges.Add(edge.GeometryEdge);
        }
    }

    /// <summary>
    /// What the viewer shows for a node.
    /// </summary>
    public interface IViewerNode
    {
        Node Node { get; }
    }

    /// <summary>
    /// The viewer's object under the mouse changed from OldObject to NewObject.
    /// </summary>
    public class ObjectUnderMouseCursorChangedEventArgs : EventArgs
    {
        public ObjectUnderMouseCursorChangedEventArgs(object oldObject, object newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }

        public object OldObject { get; }

        public object NewObject { get; }
    }
}

namespace Microsoft.Msagl.WpfGraphControl
{
    using Microsoft.Msagl.Drawing;

    /// <summary>
    /// The WPF graph viewer: bound to a panel, it holds the graph it shows and reports the object
    /// under the mouse. It does not draw.
    /// </summary>
    public class GraphViewer
    {
        public System.Windows.Controls.Panel Panel { get; private set; }

        public Graph Graph { get; set; }

        public object ObjectUnderMouseCursor { get; private set; }

        public event EventHandler<ObjectUnderMouseCursorChangedEventArgs> ObjectUnderMouseCursorChanged;

        public void BindToPanel(System.Windows.Controls.Panel panel)
        {
            Panel = panel;
        }

        /// <summary>
        /// Sets the object under the mouse, telling the listeners when it changes.
        /// </summary>
        public void SetObjectUnderMouseCursor(object value)
        {
            var old = ObjectUnderMouseCursor;
            if (!Equals(old, value))
            {
                ObjectUnderMouseCursor = value;
                ObjectUnderMouseCursorChanged?.Invoke(this, new ObjectUnderMouseCursorChangedEventArgs(old, value));
            }
        }
    }
}
