using Xunit;

// The modules keep one current model and one current solution per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
