/*
 * Collects the results of several geometry tasks and keeps only those for which the supplied
 * predicate returns true, preserving input order.
 */
using System;
using System.Collections.Generic;

namespace SO
{
    public class FilterOperation<GeometryType> : GeometryTask<List<GeometryType>> where GeometryType : class
    {
        private readonly List<GeometryTask<GeometryType>> m_geometriesToBeFiltered;
        private readonly Func<GeometryType, bool> m_filterFunc;

        public FilterOperation(ViewUI viewUi, List<GeometryTask<GeometryType>> geometriesToBeFiltered, Func<GeometryType, bool> filterFunc) :
            base("Filtering geometries", "Filter", viewUi)
        {
            m_geometriesToBeFiltered = geometriesToBeFiltered;
            m_filterFunc = filterFunc;
            foreach (var geometry in m_geometriesToBeFiltered)
                AddDependency(geometry);
        }

        protected override void TriggerWork()
        {
            // A fresh list is built on each run, so a repeated TriggerWork does not accumulate
            // items; with no input tasks the result is an empty list.
            Result = new List<GeometryType>();

            foreach (var geometry in m_geometriesToBeFiltered)
            {
                if (!m_filterFunc(geometry.Result))
                    continue;

                Result.Add(geometry.Result);
            }
            FinishedWork();
        }
    }
}
