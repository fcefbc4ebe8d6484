using Xunit;

// The device bus, the seeds and the profile events are process-wide, so the tests run one at a
// time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
