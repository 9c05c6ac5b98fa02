using System;
using System.Diagnostics;

namespace Tools
{
    /// <summary>
    /// Timing trace of named blocks of the scan pipeline: a block writes its name, context and
    /// duration to the trace listeners when it is disposed.
    /// </summary>
    public static class EtwTraceHelper
    {
        public static readonly Tracer SO_Tracer = new Tracer();

        public static BlockTraceHelper TraceBlock(string name, string context = null)
        {
            return new BlockTraceHelper(name, context);
        }

        public sealed class Tracer
        {
            public void LogString(string message)
            {
                Trace.WriteLine(message, "SO");
            }
        }
    }

    public sealed class BlockTraceHelper : IDisposable
    {
        private readonly string m_name;
        private readonly Stopwatch m_watch = Stopwatch.StartNew();

        public BlockTraceHelper(string name, string context)
        {
            m_name = context == null ? name : $"{name} ({context})";
        }

        public void Dispose()
        {
            Trace.WriteLine($"{m_name}: {m_watch.ElapsedMilliseconds} ms", "SO");
        }
    }
}
