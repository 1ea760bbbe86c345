using Xunit;

namespace DuplicateSweeper.Tests
{
    public class UpdateComparisonTest
    {
        [Fact]
        public void NoUpdateWhenNoTextCanBeFetched()
        {
            // The hidden web address is not decoded, so WebTextFetcher fetches nothing.
            Assert.Null(WebTextFetcher.FetchText());
            Assert.False(UpdateComparison.UpdateAvailable(typeof(UpdateComparison).Assembly));
        }
    }
}
