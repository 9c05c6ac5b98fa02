/*
 * Carries the index of a selected tab to event handlers.
 */
using System;

namespace CalviDex
{
    public class TabSelectedEventArgs : EventArgs
    {
        public int Index;
        public TabSelectedEventArgs(int selectedIndex)
        {
            Index = selectedIndex;
        }
    }
}
