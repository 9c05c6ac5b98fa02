/*
 * Chooses and builds the workflow dependency graph for a project's scan mode, then wires progress
 * reporting across its user-facing parts. CreateFromDentalProject first calls
 * CreateGraphFromDentalProject, which delegates to a mode-specific factory, and then runs
 * CreateCompositeProgresses on the result. That step groups the graph's items that have a Ui,
 * using UndirectedGraph.ColorGraph with a same-Ui comparison. It cuts each group again at
 * user-interaction operations and gives each part one CompositeProgress. That progress becomes the
 * follow-up progress of the user interactions the part depends on and the input progress of its
 * view. GetStrategyStringFromIndication is a separate helper that classifies a jaw by tooth
 * counts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using Tools;
using DentalProjectModel = TorneLin.DentalProjectModel;
using MelbeRix.Progress;
using MultiViewRegistration;

using DentalDefinition = DentInfoModul.DentalDefinition;
using Logger = SO.Logging.Logger;


namespace SO
{
    public class DependencyGraphFactory
    {
        // Create needed classes for to establish the workflow graph
        public static Tuple<DependencyGraph, List<ViewUI>, List<MVRViewUI>>
            CreateFromDentalProject(
                DentalProjectModel dentalProjectModel,
                NewScanWorkflow newScanWorkflow,
                ViewControlProvider mvrViewControlProvider)
        {
            // Progress wiring runs only after the graph exists, because it sets FollowUpProgress
            // and InputProgress on the built items; the returned tuple carries those changes.
            var result = CreateGraphFromDentalProject(
                dentalProjectModel,
                newScanWorkflow,
                mvrViewControlProvider);
            CreateCompositeProgresses(result.Item1);
            return result;
        }

        /// <summary>
        /// Reads exactly Teeth[0] to Teeth[15], so the jaw must have at least 16 tooth entries.
        /// </summary>
        public static String GetStrategyStringFromIndication(DentInfoModul.Jaw jaw)
        {
            int frontOccluded = 0;          // The count of front teeth in an upper or lower jaw.
            int rearOccluded = 0;           // The count of rear teeth in an upper or lower jaw.

            for (int i = 0; i < 16; i++)
            {
                if (!jaw.Teeth[i].IsEmpty)
                {
                    // Indices 5 to 10 count as front and all others as rear; e.g. teeth present at
                    // 0, 5, 6 and 7 give front 3 and rear 1.
                    if ((i >= 5) && (i <= 10))
                    {
                        frontOccluded += 1;
                    }
                    else
                    {
                        rearOccluded += 1;
                    }
                }
            }

            // A tie, including a jaw with no teeth (0 against 0), returns "Rear".
            if (frontOccluded > rearOccluded)
            {
                return "Front";
            }
            else
            {
                return "Rear";
            }
        }

        // Now create the graph from the Dental Definition class
        private static
            Tuple<DependencyGraph,
                  List<ViewUI>,
                  List<MVRViewUI>>
        CreateGraphFromDentalProject(
            DentalProjectModel dentalProjectModel,
            NewScanWorkflow newScanWorkflow,
            ViewControlProvider mvrViewControlProvider)
        {
            DentalDefinition definition = dentalProjectModel.DentalDefinition;
            switch (definition.ScanMode)
            {
                case ScanModeTypes.TripleTray:
                {
                    logger.Debug("Create TripleTray dependency graph");
                    // TripleTray and BalticDenture share one factory and differ only in the
                    // boolean; only the AllIn mode uses mvrViewControlProvider.
                    return TripleTrayDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow, false);
                }
                case ScanModeTypes.BalticDenture:
                {
                    logger.Debug("Create BalticDenture dependency graph");
                    return TripleTrayDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow, true);
                }
                case ScanModeTypes.AllIn:
                {
                    logger.Debug("Create AllIn dependency graph");
                    return AllInDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow, mvrViewControlProvider);
                }
                case ScanModeTypes.FullImpression:
                {
                    // The two-jaw graph is built only when both jaws carry scan data; if either
                    // jaw is NoScanData, the single-jaw factory is used.
                    if (definition.Jaws.Upper.PresentationMode != PresentationType.NoScanData &&
                        definition.Jaws.Lower.PresentationMode != PresentationType.NoScanData)
                    {
                        logger.Debug("Create FullImpression dependency graph");
                        return FullImpressionDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow, false);
                    }
                    else
                    {
                        logger.Debug("Create FullImpressionSingle dependency graph");
                        return FullImpressionSingleDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow);
                    }
                }
                case ScanModeTypes.FullImpressionInOcclusion:
                {
                    logger.Debug("Create FullImpressionInOcclusion dependency graph");
                    // Same factory as the two-jaw FullImpression case, with the flag set to true.
                    return FullImpressionDependencyGraphFactory.Create(dentalProjectModel, newScanWorkflow, true);
                }
                default:
                {
                    // Any scan mode not listed above ends graph creation with this exception.
                    throw new ArgumentException(
                        "SO.DependencyGraphFactory.createFromDentalProject.createFromDentalProject (DentalProjectModel dentalProjectModel) startProject failed with invalid argument: unknown ScanModeType");
                }
            }


        }
        
        // Create the progresses for the user interface
        private static void
            CreateCompositeProgresses(
                DependencyGraph graph)
        {
            // Each partition holds items grouped by the same-Ui coloring; each split part inside
            // it gets its own CompositeProgress.
            foreach (var partition in PartitionByViewUi(graph.RootItem))
            {
                foreach (var views in SplitUserInteractionOperations(partition))
                {
                    // Sums the progress of every geometry task in the part, weighted by each
                    // task's ProgressWeight.
                    CompositeProgress progress = Utils.CreateCompositeProgress(views);

                    // connect preceding (progress reporting) user interactions to the composite progress
                    foreach (var item in Utils.OnlyUserInteractionItems(partition))
                    {
                        // Only user interactions of the same partition that some item of this part
                        // directly depends on get this progress as their follow-up; the else
                        // branch handles ScanUserInteractionOperation, the only other type
                        // IsUserInteractionItem admits.
                        if (Utils.IsDependencyOf(item, views))
                        {
                            if (item is UserInteractionOperation)
                            {
                                (item as UserInteractionOperation).FollowUpProgress = progress.TargetProgress;
                            }
                            else
                            {
                                (item as ScanUserInteractionOperation).FollowUpProgress = progress.TargetProgress;
                            }
                        }
                    }

                    // Looks for the first item that is a graph leaf or has a direct dependency
                    // outside the partition, sets its Ui's input progress, and stops; if no item
                    // qualifies, no input progress is set for this part.
                    foreach (var item in views)
                    {
                        bool isInput = graph.LeafItems.Contains(item);
                        foreach (var dependency in item.DirectDependencies)
                        {
                            if (partition.Contains(dependency))
                                continue;

                            isInput = true;
                            break;
                        }

                        if (isInput)
                        {
                            (item as GeometryTaskBase).Ui.InputProgress = progress.TargetProgress;
                            break;
                        }
                    }
                }
            }
        }

        // Now the user interface has to be displayed. We have to separate the DependencyGraph into
        // partitions that contain items related to the UI and the ones that don't
        private static List<List<DependencyGraphItem>>
            PartitionByViewUi(DependencyGraphItem in_item)
        {
            // Builds an undirected graph over every sub-item of the root, keeps only vertices
            // whose item has a Ui, then groups the coloring with the same-Ui comparison.
            var vertices = new List<UndirectedGraph.Vertex>(UndirectedGraph.FromDependencyGraph(new List<DependencyGraphItem>(in_item.GetAllSubItems())).Values);
            Func<DependencyGraphItem, bool> hasViewUi = Utils.HasViewUi;
            UndirectedGraph.Filter(ref vertices, in hasViewUi);
            return Utils.EachColor(UndirectedGraph.ColorGraph(vertices, Utils.HaveHaveViewUi));
        }

        // Splitting the user interface input elements
        private static List<List<DependencyGraphItem>>
            SplitUserInteractionOperations(
                List<DependencyGraphItem> graph)
        {
            // Each user-interaction vertex is replaced by up to two vertices with no item: copy0
            // links the neighbours it depends on, copy1 the other neighbours. The original vertex
            // is disconnected from all of them and dropped, so user interactions never appear in
            // the returned parts.
            var doubledVertices = new List<UndirectedGraph.Vertex>();
            foreach (var pair in UndirectedGraph.FromDependencyGraph(graph))
            {
                if (Utils.IsUserInteractionItem(pair.Key))
                {
                    var copy0 = new UndirectedGraph.Vertex(null);
                    var copy1 = new UndirectedGraph.Vertex(null);
                    var adjacent = pair.Value;                
                    foreach (var guy in adjacent.GetConnectedVertices())
                    {
                        if (pair.Key.DirectDependencies.Contains(guy.m_referenceItem))
                        {
                            guy.Connect(copy0);
                        }
                        else
                        {
                            guy.Connect(copy1);
                        }

                        guy.Disconnect(adjacent);
                    }

                    // A copy with no connections is left out, so the coloring sees no isolated
                    // empty vertices.
                    if (copy0.m_connectedVertices.Count > 0)
                    {
                        doubledVertices.Add(copy0);
                    }

                    if (copy1.m_connectedVertices.Count > 0)
                    {
                        doubledVertices.Add(copy1);
                    }
                }
                else
                {
                    doubledVertices.Add(pair.Value);
                }
            }

            // Colors without a comparison function; the item-less copies are then filtered out so
            // EachColor never adds a null item.
            var coloring = UndirectedGraph.ColorGraph(doubledVertices, null);
            var coloring1 = new Dictionary<UndirectedGraph.Vertex, int>();
            foreach (var pair in coloring)
            {
                if (pair.Key.m_referenceItem != null)
                {
                    coloring1[pair.Key] = pair.Value;
                }
            }

            return Utils.EachColor(coloring1);
        }

        // Now define the Utils for the graph factory
        private static class Utils
        {
            /// <summary>
            /// True only for a GeometryTaskBase whose Ui is not null.
            /// </summary>
            public static bool HasViewUi(DependencyGraphItem item)
            {
                var geometryTask = item as GeometryTaskBase;
                if ((geometryTask != null) && (geometryTask.Ui != null))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Casts both items to GeometryTaskBase, so callers must pass only such items;
            /// PartitionByViewUi filters with HasViewUi before coloring.
            /// </summary>
            public static bool HaveHaveViewUi(
                DependencyGraphItem item1,
                DependencyGraphItem item2)
            {
                return ((GeometryTaskBase)item1).Ui == ((GeometryTaskBase)item2).Ui;
            }

            /// <summary>
            /// Returns one list per distinct color; WithValue scans the whole dictionary once per
            /// color.
            /// </summary>
            public static List<List<DependencyGraphItem>>
                EachColor(
                Dictionary<UndirectedGraph.Vertex, int> colored)
            {
                var outlist = new List<List<DependencyGraphItem>>();
                foreach (var color in colored.Values.Distinct())
                {
                    var sublist = new List<DependencyGraphItem>();
                    foreach (var item in WithValue(colored, color))
                    {
                        sublist.Add(item.m_referenceItem);
                    }

                    outlist.Add(sublist);
                }

                return outlist;
            }

            public static bool IsUserInteractionItem(DependencyGraphItem item)
            {
                return item is UserInteractionOperation || item is ScanUserInteractionOperation;
            }

            /// <summary>
            /// Skips user interactions. If an item already has a color, every item with that old
            /// color is moved to the new one before the item itself is set, merging the two
            /// classes. E.g. {A:1, B:1, C:2} with A and color 3 gives A and B 3, and C stays 2.
            /// </summary>
            public static void ColorNonUserInteractionItems(
                IEnumerable<DependencyGraphItem> items,
                Dictionary<DependencyGraphItem, int> colored,
                int color)
            {
                foreach (var item in items)
                {
                    if (IsUserInteractionItem(item))
                    {
                        continue;
                    }

                    if (colored.ContainsKey(item))
                    {
                        int key = colored[item];
                        // Iterates over a copy of the keys because assigning through the indexer
                        // while enumerating the dictionary's own Keys would invalidate the
                        // enumeration.
                        foreach (var slave in new List<DependencyGraphItem>(colored.Keys))
                        {
                            if (colored[slave] == key)
                            {
                                colored[slave] = color;
                            }
                        }
                    }

                    colored[item] = color;
                }
            }

            /// <summary>
            /// Collects every key mapped to the given value, in the dictionary's enumeration order;
            /// an empty list if none match.
            /// </summary>
            public static List<T> WithValue<T>(
                Dictionary<T, int> dict,
                int value)
            {
                var l = new List<T>();
                foreach (var pair in dict)
                {
                    if (pair.Value == value)
                    {
                        l.Add(pair.Key);
                    }
                }

                return l;
            }

            public static List<DependencyGraphItem> OnlyUserInteractionItems(
                List<DependencyGraphItem> items)
            {
                var l = new List<DependencyGraphItem>();
                foreach (var item in items)
                {
                    if (IsUserInteractionItem(item))
                    {
                        l.Add(item);
                    }
                }

                return l;
            }

            /// <summary>
            /// True when any item lists root among its direct dependencies; an empty list gives
            /// false.
            /// </summary>
            public static bool IsDependencyOf(DependencyGraphItem root, List<DependencyGraphItem> items)
            {
                foreach (var item in items)
                {
                    if (item.DirectDependencies.Contains(root))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Casts each item to GeometryTaskBase, so every item must be one; each item's Progress
            /// is added with its ProgressWeight.
            /// </summary>
            public static CompositeProgress CreateCompositeProgress(List<DependencyGraphItem> items)
            {
                CompositeProgress progress = new CompositeProgress(new Progress());
                foreach (var item in items)
                {
                    GeometryTaskBase geometryTask = (GeometryTaskBase)item;
                    Trace.Assert(item != null);
                    progress.addSubTask(geometryTask.Progress, geometryTask.ProgressWeight);
                }

                return progress;
            }
        }

        // WORKFLOW LOGGER
        private static readonly Logger logger = Logger.GetLogger("Workflow");
    }
}
