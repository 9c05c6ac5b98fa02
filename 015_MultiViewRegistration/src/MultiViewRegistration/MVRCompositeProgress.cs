using System;
using System.Collections.Generic;

namespace MultiViewRegistration
{
    /// <summary>
    /// This class implements methods to join the progress status reports from multiple
    /// automatic tasks.
    /// 
    /// <para>Tasks can be added by calling the constructor and passing a list of references
    /// to the tasks (which are derived from AutoProceedWorkflowItem).</para>
    /// 
    /// <para>Note that no more tasks can be added</para>
    /// </summary>
    public class MVRCompositeProgress : IDisposable
    {
        public MVRCompositeProgress(float totalWeight, int initialProgress,
            params AutoProceedWorkflowItem[] items)
        {
            m_initialProgress = initialProgress;
            m_totalWeight = totalWeight;
            m_subTasks = new Dictionary<object, int>();
            foreach (AutoProceedWorkflowItem i in items)
            {
                // Each item starts at 0. Items passed more than once share a single entry but
                // subscribe more than once.
                m_subTasks[i] = 0;
                i.ProgressChanged += OnSubProgressChanged;
            }

            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Raised when the overall progress has changed
        /// </summary>
        public event Action<int> ProgressChanged;

        private void removeAllCallbacks()
        {
            object key;
            foreach (var it in m_subTasks.Keys)
            {
                key = it;
                System.Diagnostics.Debug.Assert(key as AutoProceedWorkflowItem != null);
                (key as AutoProceedWorkflowItem).ProgressChanged -= OnSubProgressChanged;
            }
            // After clearing, calcProgress would divide by a zero count. With an integer
            // denominator the double division gives infinity or NaN, and the int cast of that is
            // undefined.
            m_subTasks.Clear();
            System.GC.KeepAlive(this);
        }

        private void OnSubProgressChanged(object sender, int p)
        {

            System.Diagnostics.Debug.Assert(m_subTasks.ContainsKey(sender));
            // Unchanged values are filtered out, so listeners hear only real changes.
            if (m_subTasks[sender] != p)
            {

                m_subTasks[sender] = p;

                var progressChanged = ProgressChanged;
                if (progressChanged != null)                
                    progressChanged(calcProgress());
            }
        }

        /// <summary>
        /// Calcualtes the overall progress
        /// </summary>
        /// <returns></returns>
        int calcProgress()
        {
            float val = 0;
            foreach (var progress in m_subTasks.Values)
                val += progress;
            double tmpProgress = (double)m_totalWeight * val;
            int denom = m_subTasks.Count;

            // Overall progress is initialProgress plus totalWeight times the average child
            // progress. For example, initial 10, weight 0.5, children 40 and 80 give 10 + 0.5 *
            // 120 / 2 = 40.
            int ret = m_initialProgress + (int)((double)tmpProgress / denom);
            GC.KeepAlive(this);
            return ret;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) removeAllCallbacks();
        }

        #region IDisposable Members
        /// <summary>
        /// Implements <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion

        private Dictionary<object, int> m_subTasks;
        private int m_initialProgress;
        private float m_totalWeight;
    }
}
