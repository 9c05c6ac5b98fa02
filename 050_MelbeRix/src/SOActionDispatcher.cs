using System.Collections.Generic;

namespace MelbeRix
{
    /// <summary>
    /// Hands one button's press to every action added to it; only the actions that are enabled
    /// at that moment (see <see cref="SOAction.trigger"/>) run their handlers.
    /// </summary>
    public class SOActionDispatcher
    {
        private readonly List<SOAction> m_actions = new List<SOAction>();

        public void add(SOAction action)
        {
            m_actions.Add(action);
        }

        public void trigger()
        {
            // A copy, because a handler may add further actions.
            foreach (var action in m_actions.ToArray())
            {
                action.trigger();
            }
        }
    }
}
