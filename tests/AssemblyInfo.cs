using Xunit;

// The engine stand-in, the containers and the services keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
