using Xunit;

// The programs' settings, scanner and logger are process-wide singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
