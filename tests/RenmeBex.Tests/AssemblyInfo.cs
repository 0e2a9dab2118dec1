using Xunit;

// The stand-ins' state (native environment, device and input files, the hook) is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
