using System;
using System.Collections.Generic;

namespace AlneVik
{
    /// <summary>
    /// The chains a ProcessingManager has started and not yet seen end. A chain is found by its
    /// name.
    /// </summary>
    public class ProcessingChainContainer
    {
        private readonly List<ProcessingChain> myChains = new List<ProcessingChain>();

        public int Count { get { lock (myChains) return myChains.Count; } }

        public void add(ProcessingChain chain)
        {
            lock (myChains) myChains.Add(chain);
        }

        public ProcessingChain get(ProcessingChain chain)
        {
            lock (myChains) return myChains.Find(c => String.Equals(c.getName(), chain.getName()));
        }

        public ProcessingChain getAt(int i)
        {
            lock (myChains) return myChains[i];
        }

        public void remove(ProcessingChain chain)
        {
            lock (myChains) myChains.RemoveAll(c => String.Equals(c.getName(), chain.getName()));
        }
    }
}
