using Xunit;

// The engine's scene is one per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
