using System;

namespace SO
{

    /// <summary>
    /// Allows retrieving of one item from a tuple. Calling this with item pick type t,
    /// the cast will be performed accordingly.
    /// </summary>
    /// <typeparam name="T1">Type of item 1</typeparam>
    /// <typeparam name="T2">Type of item 2</typeparam>
    /// <typeparam name="T_Out">Expected output type (cast). Must be equal to T1 or T2</typeparam>
    public class MultiplexTupleOperation<T1,T2,T_Out> : GeometryTask<T_Out> where T_Out : class
    {
        public enum Item
        {
            Item1 = 1,
            Item2 = 2
        }

        private readonly GeometryTask<Tuple<T1, T2>> m_childDependency;
        private readonly Item m_itemToPick;

        public MultiplexTupleOperation(string shortName, ViewUI viewUi, GeometryTask<Tuple<T1, T2>> childDependency, Item itemToPick, string nameForItem) :
            base(nameForItem, shortName, viewUi)
        {
            m_childDependency = childDependency;
            m_itemToPick = itemToPick;
            
            AddDependency(childDependency);
        }

        /// <summary>
        /// Because of the "as" cast, if T_Out does not match the picked item's type, Result becomes
        /// null without an error.
        /// </summary>
        protected override void TriggerWork()
        {
            var tuple = m_childDependency.Result;
          
            switch (m_itemToPick)
            {
                case Item.Item1:
                    Result = tuple.Item1 as T_Out;
                    break;
                case Item.Item2:
                    Result = tuple.Item2 as T_Out;
                    break;
            }

            FinishedWork();
        }
    }
}
