/*
 * Checks StringUtil's tag extraction: Find strips spaces and returns empty without a start tag,
 * while Find2 keeps spaces and accepts a missing end tag.
 */
using Xunit;

namespace PELRIFEN.SerialPort.Tests
{
    public class StringUtilTests
    {
        [Fact]
        public void FindCutsBetweenTags()
        {
            Assert.Equal("12", StringUtil.Find("<a> 1 2 </a>", "<a>", "</a>"));
            Assert.Equal(" 1 2 ", StringUtil.Find2("<a> 1 2 </a>", "<a>", "</a>"));
            Assert.Equal("", StringUtil.Find("1 2 </a>", "<a>", "</a>"));
            Assert.Equal("12", StringUtil.Find2("<a>12", "<a>", "</a>"));
        }

        [Fact]
        public void FindTurnsHexIntoDecimal()
        {
            // With true, the joined hex 01FF becomes decimal 511 (1×256+255); non-hex input
            // converts to an empty string.
            Assert.Equal("511", StringUtil.Find("AA 01 FF BB", "AA", "BB", true));
            Assert.Equal("01FF", StringUtil.Find("AA 01 FF BB", "AA", "BB", false));
            Assert.Equal("", StringUtil.Convert16To10("xyz"));
        }
    }
}
