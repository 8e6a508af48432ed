using Xunit;

// The windows and dialogs of the tests share one display and one set of open forms.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
