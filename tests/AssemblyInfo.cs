using Xunit;

// The engine stand-in, Player.Current and the GUI manager are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
