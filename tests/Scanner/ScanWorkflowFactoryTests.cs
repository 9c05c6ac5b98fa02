using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelvoVex;
using DentInfoModul;
using SO;
using Tools;
using TorneLin;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class ScanWorkflowFactoryTests
    {
        /// <summary>
        /// The dependency path from the graph's root (the last step) down to its leaf (the first).
        /// </summary>
        private static List<DependencyGraphItem> PathToLeaf(DependencyGraph graph)
        {
            var path = new List<DependencyGraphItem> { graph.RootItem };
            while (path.Last().DirectDependencies.Count() == 1)
                path.Add(path.Last().DirectDependencies.Single());
            return path;
        }

        [Fact]
        public void AnImpressionOfOneJawIsScannedThenApprovedThenMeshedThenSaved()
        {
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            string folder = Path.Combine(Path.GetTempPath(), "nsw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ScanMode = ScanModeTypes.FULL_IMPRESSION_SCAN_MODE };
            definition.Jaws.Upper.PresentationMode = PresentationType.PRESENTATIONTYPE_MODEL;
            definition.Jaws.Lower.PresentationMode = PresentationType.NoScanData;
            var model = new DentalProjectModel("Case 9", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);

            var (graph, views, dialogs) = DependencyGraphFactory.CreateFromDentalProject(model, null, null);

            var path = PathToLeaf(graph);
            Assert.IsType<FinalizeOperation>(path.First());
            Assert.IsType<Scan>(path.Last());
            Assert.Contains(graph.LeafItems, item => item == path.Last());
            int scan = path.FindIndex(i => i is Scan), input = path.FindIndex(i => i is ScanUserInteractionOperation), mesh = path.FindIndex(i => i is MeshOperation);
            Assert.True(scan > input && input > mesh && mesh > 0, string.Join(" <- ", path.Select(i => i.GetType().Name)));
            Assert.Single(views);
            Assert.Empty(dialogs);
        }
    }
}
