/*
 * Checks the request builder and the text and date helpers in DorvaZo.Test.Utility, and how
 * LocalDateConverter shows feed dates.
 */
using System;
using System.Globalization;
using DorvaZo.ValueConverter;
using Xunit;

namespace DorvaZo.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void RequestCarriesTheMobileUserAgentAndItsOwnAddressAsReferer()
        {
            var request = DorvaZo.Test.Utility.BuildRequest("http://mob.magazine.example/api/star_home_api/");

            Assert.Contains("iPhone", request.UserAgent);
            Assert.Equal("http://mob.magazine.example/api/star_home_api/", request.Referer);
        }

        [Fact]
        public void NonAsciiCharactersBecomeEntities()
        {
            // Each non-ASCII character becomes its decimal code point, so 新, U+65B0, becomes
            // 26032. ASCII text and markup stay as they are.
            Assert.Equal("<p>&#26032;&#32862; news</p>", DorvaZo.Test.Utility.ConvertExtendedASCII("<p>新聞 news</p>"));
        }

        [Fact]
        public void HongKongDateIsDayMonthAndTwoDigitYear()
        {
            // Text before the date is skipped, and 13/5/11 reads as day, month and two-digit year.
            // Text with no date gives 1 January 2008.
            Assert.Equal(new DateTime(2011, 5, 13), DorvaZo.Test.Utility.ParseFromHkString("更新: 13/5/11"));
            Assert.Equal(new DateTime(2008, 1, 1), DorvaZo.Test.Utility.ParseFromHkString("昨日"));
        }

        [Fact]
        public void FeedDateIsShownShortAndOtherTextAsItIs()
        {
            var converter = new LocalDateConverter();

            // 01/02/12 is 1 February 2012, shown in the current culture's short form. Text that is
            // not a date comes back unchanged.
            Assert.Equal(new DateTime(2012, 2, 1).ToShortDateString(),
                converter.Convert("01/02/12", typeof(string), null, CultureInfo.CurrentCulture));
            Assert.Equal("昨日", converter.Convert("昨日", typeof(string), null, CultureInfo.CurrentCulture));
        }
    }
}
