// The engine stand-in's loop is one per process: tests that run frames must not run in parallel.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
