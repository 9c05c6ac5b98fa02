using System;
using System.Linq;
using System.Collections.Generic;
using SO_Data3D;
using Tools;
using BelvoVex;
using System.Threading.Tasks;

namespace SO
{

    /// <summary>
    /// Operation that "returns" after finalizing. This means it performs all operations that are necessary before
    /// further progress on the Dependency Graph is possible, then calls FinishedWork which will trigger the progression
    /// of the Dependency Graph.
    /// </summary>
    public class FinalizeOperation : DependencyGraphItem
    {
        private readonly List<GeometryTask<Mesh>> m_meshes;
        private readonly List<FilePath> m_filenames;
        private readonly NewScanWorkflow m_newScanWorkflow;

        public FinalizeOperation(List<GeometryTask<Mesh>> children, List<FilePath> filenames, NewScanWorkflow newScanWorkflow, string name, string shortName) : 
            base(name, shortName)
        {
            m_meshes = children;
            m_filenames = filenames;
            m_newScanWorkflow = newScanWorkflow;
            foreach (var child in children)
                AddDependency(child);

            abortRequested += OnAbortRequested;
        }

        /// <summary>
        /// Unsubscribes first, so that a repeated finalize request does not save the meshes twice.
        /// </summary>
        public void FinalizeProject()
        {
            m_newScanWorkflow.FinalizeProjectRequested -= FinalizeProject;
            // Each index pairs m_meshes[i] with m_filenames[i], so both lists must have equal
            // length.
            Parallel.For(0, m_meshes.Count, ParallelizedSavePly);
            FinishedWork();
        }


        /// <summary>
        /// If finalizing is already under way, saving runs at once. Otherwise it waits for the
        /// workflow's request event.
        /// </summary>
        protected override void TriggerWork()
        {
            if (!m_newScanWorkflow.Finalizing)
                m_newScanWorkflow.FinalizeProjectRequested += FinalizeProject;
            else
                FinalizeProject();
        }

        /// <summary>
        /// An abort drops the pending subscription and still finishes, so the graph can progress
        /// without saving.
        /// </summary>
        private void OnAbortRequested()
        {
            m_newScanWorkflow.FinalizeProjectRequested -= FinalizeProject;
            FinishedWork();
        }

        private void ParallelizedSavePly(int index)
        {
            var mesh = m_meshes[index].Result;
            var filename = m_filenames[index];

            // The mesh is written in the internal mesh format, the one its name carries. With STL
            // output, an STL goes beside it with the same base name, for example "a.ply" gives "a.stl"
            // (an STL already written is not written again).
            bool writtenAsStl = Settings.InternalMeshFormat.getType() == SO.ApplicationSettings.Enumerations.OutputFormatTypes.STL;
            if (writtenAsStl)
                mesh.saveSTL(filename);
            else
                mesh.savePLY(filename, false);

            if (Settings.OutputMeshFormat.getType() == SO.ApplicationSettings.Enumerations.OutputFormatTypes.STL)
            {
                var stlName = new FilePath(filename.Directory, filename.FilenameWithoutExtension + ".stl");
                if (!(writtenAsStl && stlName.Path == filename.Path))
                    mesh.saveSTL(stlName);
            }
        }
    }
}
