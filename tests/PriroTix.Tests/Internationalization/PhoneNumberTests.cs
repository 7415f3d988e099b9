/*
 * Checks that PhoneNumber splits text into country code, area code and local number, picks a
 * category from the country's rules, and prints the number in national or international form.
 * Numbers are read either through the default country set by PhoneNumberConfiguration.Configure or
 * through a country passed to the constructor. Countries.Australia.IsValid is the gate for input
 * that does not fit.
 */
using Simplicity.Internationalization.Telephony;
using Xunit;

namespace PriroTix.Tests.Internationalization
{
    public class PhoneNumberTests
    {
        /// <summary>
        /// National form, with the area code kept apart and given its trunk prefix, so area code
        /// 412 prints as "0412" and the local number is grouped.
        /// </summary>
        private static readonly PhoneNumberFormatOptions National = new PhoneNumberFormatOptions
        {
            Format = PhoneNumberFormat.National,
            SeparateAreaCodeAndLocalNumber = true,
            UseLocalNumberGrouping = true,
            UseAreaCodePrefixForNationalPhoneNumber = true
        };

        /// <summary>
        /// International form: no trunk prefix on the area code, so the country code leads instead,
        /// as in "+61 412 345 678".
        /// </summary>
        private static readonly PhoneNumberFormatOptions International = new PhoneNumberFormatOptions
        {
            Format = PhoneNumberFormat.Formatting,
            SeparateAreaCodeAndLocalNumber = true,
            UseLocalNumberGrouping = true
        };

        [Fact]
        public void NumbersAreSplitFormattedAndCheckedForMobileByCountryRules()
        {
            // Configure is called on the type and comes before the parameterless PhoneNumber and
            // Init, which take their country from it.
            PhoneNumberConfiguration.Configure(new PhoneNumberConfigurationOptions { AlwaysIncludeCountryCode = true, DefaultCountry = CountryPhoneInfo.FromCountryCode("61") });

            // Australia, read through the configured default country.
            var mobile = new PhoneNumber();
            mobile.Init("0412 345 678");
            // The leading 0 is dropped from the area code and the spaces from the number: "0412
            // 345 678" splits into area 412 and local 345678.
            Assert.Equal(("61", "412", "345678", PhoneNumberCategory.Mobile), (mobile.CountryCode, mobile.AreaCode, mobile.LocalNumber, mobile.Category));
            Assert.True(mobile.SupportsIsMobileNumber() && mobile.IsMobileNumber());
            Assert.Equal("0412 345 678", mobile.ToString(National));
            Assert.Equal("+61 412 345 678", mobile.ToString(International));

            // Brackets and the hyphen are stripped as well, and area 2 makes this a geographic
            // fixed line.
            var landline = new PhoneNumber(Countries.Australia, "(02) 9876-5432");
            Assert.Equal(("2", "98765432", PhoneNumberCategory.GeographicFixedLine), (landline.AreaCode, landline.LocalNumber, landline.Category));
            Assert.False(landline.IsMobileNumber());
            Assert.True(Countries.Australia.IsValid(landline));
            Assert.Equal("02 9876 5432", landline.ToString(National));

            // New Zealand, given with its country code.
            var nzMobile = new PhoneNumber(Countries.NewZealand, "+64 21 123 4567");
            Assert.Equal(("64", "21", "1234567", PhoneNumberCategory.Mobile), (nzMobile.CountryCode, nzMobile.AreaCode, nzMobile.LocalNumber, nzMobile.Category));
            Assert.True(nzMobile.IsMobileNumber());
            // The +64 given on input is left out of the national form, and the trunk 0 is put back
            // before area 21.
            Assert.Equal("021 123 4567", nzMobile.ToString(National));

            var nzLandline = new PhoneNumber(CountryPhoneInfo.FromCountryCode("64"), "09 303 1234");
            Assert.Equal(("64", "9", "3031234", PhoneNumberCategory.GeographicFixedLine), (nzLandline.CountryCode, nzLandline.AreaCode, nzLandline.LocalNumber, nzLandline.Category));
            // SupportsIsMobileNumber is true for this country, so the false from IsMobileNumber is
            // an answer about the number.
            Assert.True(nzLandline.SupportsIsMobileNumber());
            Assert.False(nzLandline.IsMobileNumber());
        }

        [Fact]
        public void MalformedNumbersAreRefused()
        {
            // A letter among the digits, a number too short to split and empty text are each built
            // without throwing and are refused only by IsValid.
            foreach (var text in new[] { "04x2 345 678", "0412", "" })
            {
                var number = new PhoneNumber(Countries.Australia, text);
                Assert.False(Countries.Australia.IsValid(number), text);
            }
            // A well-formed New Zealand number still fails the Australian rules, so IsValid checks
            // more than the shape of the number.
            Assert.False(Countries.Australia.IsValid(new PhoneNumber(Countries.Australia, "+64 21 123 4567")));
        }
    }
}
