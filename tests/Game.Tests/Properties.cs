using Xunit;

// The stand-in engine runs one scene in one process, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
