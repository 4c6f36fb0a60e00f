// The test classes run one after another: under Mono, tests that start processes or redirect the console
// while others run in parallel crashed the test host now and then.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
