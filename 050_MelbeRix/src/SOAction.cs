using System;

namespace MelbeRix
{
    /// <summary>
    /// A user action (button, touchscreen key) that handlers subscribe to. trigger() raises
    /// triggered while the action is enabled.
    /// </summary>
    public class SOAction
    {
        private bool m_enabled = true;

        public event Action triggered;

        public void enable()
        {
            m_enabled = true;
        }

        public void disable()
        {
            m_enabled = false;
        }

        public void trigger()
        {
            if (m_enabled)
            {
                triggered?.Invoke();
            }
        }

        /// <summary>Triggers from an event that passes its sender, as the viewer's rescan start does.</summary>
        public void trigger(object sender, EventArgs e)
        {
            trigger();
        }

        public void AddAction(Action action)
        {
            triggered += action;
        }

        public void RemoveAction(Action action)
        {
            triggered -= action;
        }
    }
}
