using System;

namespace MelbeRix
{
    /// <summary>
    /// A user action like <see cref="SOAction"/> that hands one value to its handlers. trigger()
    /// raises triggered while the action is enabled.
    /// </summary>
    public class SOGenericAction<T>
    {
        private bool m_enabled = true;

        public event Action<T> triggered;

        public void enable()
        {
            m_enabled = true;
        }

        public void disable()
        {
            m_enabled = false;
        }

        public void trigger(T value)
        {
            if (m_enabled)
            {
                triggered?.Invoke(value);
            }
        }
    }

    /// <summary>
    /// A user action like <see cref="SOAction"/> that hands two values to its handlers.
    /// </summary>
    public class SOGenericAction<T1, T2>
    {
        private bool m_enabled = true;

        public event Action<T1, T2> triggered;

        public void enable()
        {
            m_enabled = true;
        }

        public void disable()
        {
            m_enabled = false;
        }

        public void trigger(T1 value1, T2 value2)
        {
            if (m_enabled)
            {
                triggered?.Invoke(value1, value2);
            }
        }
    }
}
