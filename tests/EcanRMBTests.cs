/*
 * Checks that EcanRMB.CmycurD writes amounts in Chinese capital-numeral words, returns "/"
 * unchanged, and gives an empty string for non-numeric and negative input.
 */
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using Xunit;

namespace Tests
{
    public class EcanRMBTests
    {
        [Theory]
        [InlineData("100", "壹佰元整")]
        [InlineData("12.34", "壹拾贰元叁角肆分")]
        [InlineData("100000101", "壹亿零壹佰零壹元整")]
        [InlineData("1020304.05", "壹佰零贰万零叁佰零肆元零伍分")]
        [InlineData("/", "/")]
        [InlineData("abc", "")]
        [InlineData("-5", "")]
        public void CmycurD_ReadsAmountsInWords(string amount, string words)
        {
            Assert.Equal(words, EcanRMB.CmycurD(amount));
        }
    }
}
