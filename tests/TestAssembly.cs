// The program keeps its data access, timer and working directory in process-wide singletons: run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
