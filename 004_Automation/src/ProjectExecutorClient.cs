/*
 * Executors read IsProjectDefined to refuse a new project while one exists.
 */
using System;

namespace Automation {
    public interface ProjectExecutorClient {
        Boolean IsProjectDefined { get; }
    }
}
