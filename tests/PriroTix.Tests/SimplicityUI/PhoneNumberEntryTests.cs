/*
 * Checks that a PhoneNumberEntry set to MobileAU accepts mobile numbers written locally or with
 * +61, and rejects a number of another kind and one with another country code.
 */
using Simplicity.UI.XF;
using Xunit;

namespace PriroTix.Tests.SimplicityUI
{
    public class PhoneNumberEntryTests
    {
        [Fact]
        public void AustralianMobileEntryJudgesNumbers()
        {
            var entry = new PhoneNumberEntry { Options = PhoneNumberOption.MobileAU };

            entry.Text = "0412 345 678";
            Assert.True(entry.IsValid);

            entry.Text = "02 9876 5432";
            Assert.False(entry.IsValid);

            entry.Text = "+61 412 345 678";
            Assert.True(entry.IsValid);

            entry.Text = "+64 21 123 4567";
            Assert.False(entry.IsValid);
        }
    }
}
