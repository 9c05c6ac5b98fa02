/*
 * A generic tree or graph node that holds a key payload, a value and its children.
 * FindNodeWithPayload searches depth-first from this node and returns the first reachable node
 * whose payload matches according to a caller-supplied equality delegate, or null if none does.
 */
using System.Collections.Generic;

namespace ActivityGUIElements.FlatGUI.Diagnostics.AntiFlicker
{
    internal sealed class Node<TKey, TValue>
    {
        public IList<Node<TKey, TValue>> Children { get; } = new List<Node<TKey, TValue>>();
        public TValue Value { get; set; }
        public TKey Payload { get; set; }

        public Node<TKey, TValue> FindNodeWithPayload(TKey payload, EqualCompararSimplified comp)
        {
            var stack = new Stack<Node<TKey, TValue>>();
            var set = new List<Node<TKey, TValue>>();

            stack.Push(this);
            while (stack.Count != 0)
            {
                var cur = stack.Pop();
                // A node already visited is skipped. A node reachable along two paths, or a cycle
                // back to an ancestor, is therefore checked once, and the loop still ends.
                if (set.Contains(cur))
                {
                    continue;
                }
                set.Add(cur);

                if (comp(cur.Payload, payload))
                {
                    return cur;
                }

                // Children are pushed in order, so the last child is popped first and siblings are
                // searched from last to first.
                foreach (var item in cur.Children)
                {
                    stack.Push(item);
                }
            }

            return null;
        }
        public delegate bool EqualCompararSimplified(TKey a, TKey b);
    }
}
