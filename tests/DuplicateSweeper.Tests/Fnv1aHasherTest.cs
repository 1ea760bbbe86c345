using Xunit;

namespace DuplicateSweeper.Tests
{
    public class Fnv1aHasherTest
    {
        [Fact]
        public void HashesNullEmptyAndText()
        {
            // null gives 0, not the offset basis that the empty string gives.
            Assert.Equal(0u, Fnv1aHasher.Fnv1aHash(null));
            Assert.Equal(2166136261u, Fnv1aHasher.Fnv1aHash(""));
            Assert.Equal(0xE40C292Cu, Fnv1aHasher.Fnv1aHash("a"));
        }
    }
}
