using Xunit;

// ScrCapFF and NetSocket keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
