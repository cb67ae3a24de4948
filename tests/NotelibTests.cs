using Brimeto.Notelib;
using Xunit;

namespace SCS900Map.Tests
{
    public class NotelibTests
    {
        [Fact]
        public void DeflateExtentsMovesEachSideIn()
        {
            NLExtents extent = new NLExtents(50, 0, 0, 100);
            extent.DeflateExtents(2, 1);
            Assert.Equal(96, extent.Width, 9);
            Assert.Equal(48, extent.Height, 9);
        }
    }
}
