using Xunit;

// The engine stand-in and the caches are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
