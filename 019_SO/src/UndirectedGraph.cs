using System;
using System.Collections.Generic;
using System.Linq;

namespace SO
{
    public class UndirectedGraph
    {
        /// <summary>
        /// Edges are stored as WeakReferences in both directions. A vertex that nothing else keeps
        /// alive can be collected, and its Target then reads null.
        /// </summary>
        public class Vertex
        {
            public DependencyGraphItem m_referenceItem;

            public Vertex(DependencyGraphItem referenceItem)
                { m_referenceItem = referenceItem; }

            // Mirror connection on other side
            public void Connect(Vertex vertex)
            {
                vertex.m_connectedVertices.Add(new WeakReference(this));
                m_connectedVertices.Add(new WeakReference(vertex));
            }

            public void Disconnect(Vertex vertex)
            {
                RemoveFrom(vertex, m_connectedVertices); // Disconnect
                RemoveFrom(this, vertex.m_connectedVertices); // Disconnect mirrored
            }

            // List may become outdated after any Connect/Disconnect operations on this vertex or any other vertex with identical List<Vertex> object since the list includes "virtual" pointers.
            public List<Vertex> GetConnectedVertices()
            {
                List<Vertex> result = new List<Vertex>();
                foreach (var reference in m_connectedVertices)
                    result.Add((Vertex)reference.Target);
                return result;
            }

            private static void RemoveFrom(Vertex vertex, List<WeakReference> list)
            {
                WeakReference elementToRemove = null;
                foreach (var element in list)
                {
                    if (element.Target == vertex) { elementToRemove = element; break; }
                }
                // If the vertex is not found, Remove(null) does nothing.
                list.Remove(elementToRemove);
            }

            public List<WeakReference> m_connectedVertices = new List<WeakReference>();
        }

        /// <summary>
        /// Transform worflow item graph into vertex graph by copy. Does not deep copy reference items.
        /// </summary>
        /// <param name="items">Every item must have its dependencies contained in this list</param>
        /// <returns>Graph as vertices</returns>
        public static Dictionary<DependencyGraphItem, Vertex> FromDependencyGraph(List<DependencyGraphItem> items)
        {
            Dictionary<DependencyGraphItem, Vertex> result = new Dictionary<DependencyGraphItem, Vertex>();

            foreach (var item in items)
                result[item] = new Vertex(item);

            foreach (var item in items)
            { // For every item
                Vertex currentVertex = result[item];
                foreach (var dependency in item.DirectDependencies)
                {
                    // Dependencies outside the list are left out, so edges only join listed items.
                    if(items.Contains(dependency))
                    { // Make sure dependency is in graph
                        currentVertex.Connect(result[dependency]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Filters all vertices whose reference item does not fulfill the predicate. The connecting edges are removed as well.
        /// </summary>
        /// <param name="graph">The vertex graph containing the vertices to be filtered.</param>
        /// <param name="predicate">A function that is called with every vertex' reference item and must return true if the vertex should be kept, otherwise false.</param>
        public static void Filter(ref List<Vertex> graph, in Func<DependencyGraphItem, bool> predicate)
        {
            var verticesToRemove = new List<Vertex>();
            foreach (var vertex in graph)
            {
                if (!predicate(vertex.m_referenceItem))
                {
                    // Iterates a snapshot because Disconnect changes m_connectedVertices.
                    foreach (var connectedVertex in vertex.GetConnectedVertices())
                        vertex.Disconnect(connectedVertex);
                    vertex.m_connectedVertices.Clear(); // For robustness
                    verticesToRemove.Add(vertex);
                }
            }
            foreach (var vertex in verticesToRemove)
                graph.Remove(vertex);
        }

        /// <summary>
        /// Attempts to color the given graph. The colors are positive integers and every vertex is either colored or missing from the dictionary.
        /// </summary>
        /// <param name="graph">The undirected graph to  be colored.</param>
        /// <param name="colorEqually">A function that takes the reference items of two vertices and returns true if they may be painted in the same color, otherwise false.</param>
        /// <returns>A dictionary mapping vertices to their color. Only colored vertices are keys in the result dictionary.</returns>
        public static Dictionary<Vertex, int> ColorGraph(List<Vertex> graph, Func<DependencyGraphItem, DependencyGraphItem, bool> colorEqually)
        {
            Dictionary<Vertex, int> result = new Dictionary<Vertex, int>();
            int currentColor = 0;
            foreach (var vertex in graph)
            {
                // Each vertex first gets a fresh color one above the current maximum, so
                // unconnected parts get different colors.
                if (result.Count > 0) { currentColor = result.Values.Max() + 1; }
                if (result.ContainsKey(vertex)) { currentColor = result[vertex]; } // Going to traverse graph beginning from item with color to ensure that it really only had one color
                else { result[vertex] = currentColor; }
                foreach (var item in vertex.GetConnectedVertices())
                {
                    if (colorEqually == null || colorEqually(vertex.m_referenceItem, item.m_referenceItem)) { ColorVertex(item, result, currentColor); }
                }
            }
            return result;
        }

        private static void ColorVertex(Vertex vertex, Dictionary<Vertex, int> colored, int color)
        {
            // If the vertex is already colored, every vertex with its old color is merged into the
            // new one. This joins components that were reached from different starting points.
            if (colored.ContainsKey(vertex)) // May not have been colored by ColorGraph()
            {
                var contingent = colored[vertex];
                foreach (var examinedVertex in new List<Vertex>(colored.Keys))
                {
                    if (colored[examinedVertex] == contingent) { colored[examinedVertex] = color; }
                }
            }
            else { colored[vertex] = color; }
        }
    }
}
