using Xunit;

// Forms and the shared settings file are used by every test class, so the classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
