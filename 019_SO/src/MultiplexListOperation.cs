/*
 * Picks one item, by fixed index, out of the list that another task produces and passes it on as
 * its own result.
 */
using System.Collections.Generic;

namespace SO
{
    public class MultiplexListOperation<T> : GeometryTask<T> where T : class
    {
        private readonly GeometryTask<List<T>> m_childDependency;
        private readonly int m_indexOfListItemToPick;
        private readonly bool m_singleResultMultiplex;

        public MultiplexListOperation(string shortName,ViewUI viewUi, GeometryTask<List<T>> childDependency, int indexOfListItemToPick, string nameForItem, bool singleResultMultiplex) : 
            base("Multiplex Operation for " + nameForItem + " from " + childDependency.Name, shortName, viewUi)
        {
          
            m_childDependency = childDependency;
            m_indexOfListItemToPick = indexOfListItemToPick;
            m_singleResultMultiplex = singleResultMultiplex;

            AddDependency(childDependency);
        }

        public override string GetGraphVizName(bool shortenMultiplexNames)
        {
            // Shortened labels omit a lone multiplex (null) and show others by their index, e.g.
            // index 2 gives "Item[2]"; otherwise the short name is used.
            return shortenMultiplexNames ? (m_singleResultMultiplex ? null : "Item[" +  m_indexOfListItemToPick + "]") : ShortName;
           

        }

        protected override void TriggerWork()
        {
            var list = m_childDependency.Result;
            // An index beyond the end of the list throws ArgumentOutOfRangeException.
            Result = list[m_indexOfListItemToPick];
            FinishedWork();
        }
    }
}
