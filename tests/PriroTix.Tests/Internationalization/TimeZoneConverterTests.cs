/*
 * Checks that an IANA zone name gives a TimeZoneInfo that follows daylight saving, maps to its
 * Windows zone id, and maps back to the same IANA name.
 */
using System;
using Simplicity.Internationalization;
using Xunit;

namespace PriroTix.Tests.Internationalization
{
    public class TimeZoneConverterTests
    {
        [Fact]
        public void IanaTimeZoneConvertsTimesWithDaylightSaving()
        {
            TimeZoneInfo sydney = TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone("Australia/Sydney");

            // Midnight UTC reads 11:00 in the southern summer (UTC+11) and 10:00 in winter.
            Assert.Equal(new DateTime(2024, 1, 15, 11, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2024, 1, 15, 0, 0, 0, DateTimeKind.Utc), sydney));
            Assert.Equal(new DateTime(2024, 7, 15, 10, 0, 0), TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2024, 7, 15, 0, 0, 0, DateTimeKind.Utc), sydney));
            Assert.Equal("AUS Eastern Standard Time", TimeZoneConverter.GetWindowsTimeZoneFromIanaTimeZone("Australia/Sydney"));
            Assert.Equal("Australia/Sydney", sydney.GetIanaTimeZone());
        }
    }
}
