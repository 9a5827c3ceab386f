using Xunit;

// The engine stand-in has one scene and one clock: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
