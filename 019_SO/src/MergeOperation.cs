/*
 * Combines the list produced by one task into a single geometry of GeometryType and updates the
 * displayed geometries from the inputs to the merged one.
 */
using System.Collections.Generic;
using System;

namespace SO
{
    public class MergeOperation<GeometryType> : GeometryTask<GeometryType> where GeometryType : class
    {
        private readonly GeometryTask<List<GeometryType>> m_geometriesToBeMerged;
        private bool m_disposed;

        public MergeOperation(ViewUI viewUi, GeometryTask<List<GeometryType>> geometriesToBeMerged) : 
            base("Merging geometries: " + geometriesToBeMerged.Name , "Merge", viewUi)
        {
         
            m_geometriesToBeMerged = geometriesToBeMerged;
            AddDependency(m_geometriesToBeMerged);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
                DeleteResult();

            m_disposed = true;
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {
            var geometriesToBeMerged = m_geometriesToBeMerged.Result;
            // Activator calls a GeometryType constructor taking the list as its only argument; if
            // none exists, this throws a MissingMethodException at runtime.
            Result = (GeometryType) Activator.CreateInstance(typeof(GeometryType), geometriesToBeMerged);

            foreach (var geometry in geometriesToBeMerged)
                FireGeometryRemoved((dynamic)geometry);

            FireGeometryAdded((dynamic)Result);
            FinishedWork();
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            DeleteResult();
        }
    }
}
