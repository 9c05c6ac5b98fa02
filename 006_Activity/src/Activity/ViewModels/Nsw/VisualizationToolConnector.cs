/*
 * Builds the visualization of the new-scan workflow's dependency graph. The first pass walks from
 * the root item, creates one view node per item, adds one edge per direct dependency and ties each
 * node's state to its item's work-state events. The second pass walks the same graph again and
 * groups nodes into one subgraph per user-interaction UI. Connect must run the passes in this
 * order, because the grouping pass looks up nodes in the dictionary the first pass fills.
 */
using System;
using System.Collections.Generic;
using ActivityGUIElements.FlatGUI.Diagnostics;
using SO;

namespace Activity.ViewModels.Nsw
{
    internal static class VisualizationToolConnector
    {
        public static void Connect(NswVisualizationViewModel viewModel, NewScanWorkflow newScanWorkflow)
        {
            var nodes = CreateDependencyItemGraph(newScanWorkflow, viewModel);

            AddTabVMSubGraphs(newScanWorkflow, viewModel, nodes);

            // The reset runs only when the command reports that it can execute.
            if (viewModel.ResetView.CanExecute(null))
            {
                viewModel.ResetView.Execute(null);
            }
        }

        private static void AddTabVMSubGraphs(NewScanWorkflow newScanWorkflow, NswVisualizationViewModel model, IDictionary<DependencyGraphItem, NswVisualizationViewModel.GraphNode> nodes)
        {
            var subGraphs = new Dictionary<ViewUI, NswVisualizationViewModel.SubGraph>();
            // Every user-interaction UI gets a subgraph up front, even one that ends up with no
            // nodes, and all of them are added to the model.
            foreach (var tabVM in newScanWorkflow.UserInteractionUserInterfaces)
            {
                subGraphs[tabVM] = new NswVisualizationViewModel.SubGraph(tabVM.Name);
            }

            var visited = new HashSet<DependencyGraphItem>();
            void visit(DependencyGraphItem item)
            {
                if (visited.Contains(item))
                {
                    return;
                }

                // Only geometry tasks with a non-null Ui join a subgraph. The node lookup relies
                // on the first pass having created a node for every reachable item.
                if (item is GeometryTaskBase { Ui: { } tabVM })
                {
                    subGraphs[tabVM].Nodes.Add(nodes[item]);
                }

                foreach (var dependency in item.DirectDependencies)
                {
                    visit(dependency);
                }

                // An item reached again through a second dependency path is skipped, so its node
                // joins its subgraph only once.
                visited.Add(item);
            }

            visit(newScanWorkflow.Graph.RootItem);

            foreach (var pair in subGraphs)
            {
                model.SubGraphs.Add(pair.Value);
            }
        }

        private static Dictionary<DependencyGraphItem, NswVisualizationViewModel.GraphNode> CreateDependencyItemGraph(NewScanWorkflow newScanWorkflow, NswVisualizationViewModel model)
        {
            var nodes = new Dictionary<DependencyGraphItem, NswVisualizationViewModel.GraphNode>();

            var visited = new HashSet<DependencyGraphItem>();
            NswVisualizationViewModel.GraphNode getNode(DependencyGraphItem item)
            {
                if (nodes.TryGetValue(item, out var nodeViewModel))
                {
                    return nodeViewModel;
                }

                // New nodes start as Virgin whatever the item's current state, and change only
                // when WorkStateChanged fires.
                var node = new NswVisualizationViewModel.GraphNode(item.ShortName, item.Name, (item as GeometryTaskBase)?.Ui?.Name)
                {
                    State = NswVisualizationViewModel.WorkState.Virgin
                };
                // Because nodes are cached per item, this handler is attached once per item.
                // States not listed below leave the node's state unchanged.
                item.WorkStateChanged += (object o, DependencyGraphItem.WorkState state) =>
                {
                    switch (state)
                    {
                        default:
                            break;
                        case DependencyGraphItem.WorkState.Virgin:
                            node.State = NswVisualizationViewModel.WorkState.Virgin;
                            break;
                        case DependencyGraphItem.WorkState.Working:
                            node.State = NswVisualizationViewModel.WorkState.Working;
                            break;
                        case DependencyGraphItem.WorkState.WaitingForSuccessorsToRevert:
                            node.State = NswVisualizationViewModel.WorkState.WaitingForSuccessorsToRevert;
                            break;
                        case DependencyGraphItem.WorkState.Finished:
                            node.State = NswVisualizationViewModel.WorkState.Finished;
                            break;
                    }
                };

                model.Nodes.Add(node);
                nodes[item] = node;

                return node;
            }

            void connect(DependencyGraphItem from, DependencyGraphItem to)
            {
                model.Edges.Add(new NswVisualizationViewModel.GraphEdge(getNode(from), getNode(to)));
            }

            void visit(DependencyGraphItem item)
            {
                if (visited.Contains(item))
                {
                    return;
                }

                foreach (var dependency in item.DirectDependencies)
                {
                    // The edge points from the item to its dependency, and getNode creates either
                    // end on first use.
                    connect(item, dependency);
                    visit(dependency);
                }

                visited.Add(item);
            }

            // Creating the root's node here means a root with no dependencies still shows as a
            // single node, since visit would add none for it.
            getNode(newScanWorkflow.Graph.RootItem);
            visit(newScanWorkflow.Graph.RootItem);
            return nodes;
        }
    }
}
