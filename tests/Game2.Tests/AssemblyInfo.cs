using Xunit;

// The game's singletons (GameInfo, PhysicManager, the sound managers) are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
