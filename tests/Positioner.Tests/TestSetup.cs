using Xunit;

// The tests drive WinForms controls and a shared SynchronizationContext: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
