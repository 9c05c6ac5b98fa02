/*
 * Holds one shared scan setting value that callers can either suggest or fix. The value counts as
 * fixed while at least one fixer entry is recorded: a weak reference to the fixing Scan, or a null
 * entry when no Scan is given. While the value is fixed, suggestions are ignored, but FixToValue
 * still overwrites the value. Each member locks on the instance.
 */
using System;
using System.Collections.Generic;
using MelbeRix;

namespace SO
{
    public class SharedFixableScanSetting<T>
    {
        public SharedFixableScanSetting()
        {
            m_fixedBy = new List<WeakReference>();
            m_preselected = Optional<T>.None;
        }

        public SharedFixableScanSetting(Optional<T> preselectedDefault)
            : this()
        {
            m_preselected = preselectedDefault;
        }

        public Optional<T> GetPreselected()
        {
            lock (this)
            {
                return m_preselected;
            }
        }

        public void SuggestPreselected(T value)
        {
            lock (this)
            {
                if (!IsFixed())
                {
                    m_preselected = Optional<T>.Some(value);
                }
            }
        }

        public bool IsFixed()
        {
            lock (this)
            {
                return m_fixedBy.Count > 0;
            }
        }

        public void FixToValue(T value, Scan by)
        {
            lock (this)
            {
                m_preselected = Optional<T>.Some(value);

                if (!(by is null))
                {
                    // The weak reference lets the Scan be collected. A dead entry then has a null
                    // Target, so it keeps IsFixed true until a ResetFixBy(null) removes it.
                    m_fixedBy.Add(new WeakReference(by));
                } else
                {
                    m_fixedBy.Add(null);
                }
            }
        }

        public void ResetFixBy(Scan by)
        {
            lock (this)
            {
                // Only the first matching entry is removed, so a Scan that fixed the value twice
                // needs two resets to release it.
                int indexOfEquals = -1;

                for (int i = 0; i < m_fixedBy.Count; i++)
                {
                    if ((m_fixedBy[i] is null && by is null) ||
                        (!(m_fixedBy[i] is null) && m_fixedBy[i].Target == by))
                    {
                        indexOfEquals = i;
                        break;
                    }
                }

                if (indexOfEquals != -1)
                {
                    m_fixedBy.RemoveAt(indexOfEquals);
                }
            }
        }

        readonly List<WeakReference> m_fixedBy;
        Optional<T> m_preselected;
    }
}
