/*
 * Checks that the generated resource classes read their strings from the embedded resx files.
 * Fixed texts are read through typed properties, format strings through string.Format with the
 * arguments the app passes, and keys built at run time through each class's ResourceManager. A key
 * that is renamed or missing shows up here as a null from GetString or a failed match, rather than
 * as a blank label in the app.
 */
using System;
using System.Globalization;
using PriroTix.AppResources;
using PriroTix.AppResources.Helpers;
using Xunit;

namespace PriroTix.Tests.AppResources
{
    public class ResourceStringTests
    {
        [Fact]
        public void EachResxIsEmbeddedUnderItsClassName()
        {
            // Two exact texts pin the English resx as the one read; the other strings only need to
            // be non-empty, so their wording can change without breaking this test.
            Assert.Equal("Unsaved Changes", EditProfilePage.Unsaved_Title);
            Assert.Equal("Please enter a valid mobile number", EditProfilePage.Validation_MobileNumber_Invalid);
            Assert.False(string.IsNullOrEmpty(ErrorMessages.General_ErrorMessage));
            Assert.False(string.IsNullOrEmpty(FaqPage.SourceUrl));
            Assert.False(string.IsNullOrEmpty(LoginPage.Login));
            // CountryResourceHelper takes a "resx:Class.Key" reference and a country code, and for
            // "AU" it must give the same text as the typed Disclaimers property, so the prefix,
            // class and key parts all have to resolve.
            Assert.Equal(Disclaimers.Disclaimer_4, CountryResourceHelper.GetCountryResource("resx:Disclaimers.Disclaimer_4", "AU"));
        }

        [Fact]
        public void FormattedStringsTakeTheCallersArguments()
        {
            // RegistrationViewModel.Title, TopUpViewModel's amount detail and ErrorMessageHelper's wrapper.
            Assert.Equal("Step 2 of 4", string.Format(RegisterPage.ProgressSteps, 2, 4));

            // The four arguments fill {0} to {3}. The checks expect the currency sign directly
            // before each amount, so they hold only if that placeholder sits in front of both
            // amount placeholders.
            string amountDetail = string.Format(TopUpPage.Amount_Detail, "10", "500", "help@example.org", Format.Currency_Symbol);
            Assert.Contains("$10", amountDetail);
            Assert.Contains("$500", amountDetail);
            Assert.Contains("help@example.org", amountDetail);

            // The arguments are the message, a line break, then three numbers that the format
            // joins with hyphens, as the "24011-400-22" check shows; StartsWith pins the message
            // and line break as the opening.
            string wrapped = string.Format(ErrorMessages.ErrorMessage_FormatString, ErrorMessages.General_ErrorMessage, Environment.NewLine, 24011, 400, 22);
            Assert.StartsWith(ErrorMessages.General_ErrorMessage + Environment.NewLine, wrapped);
            Assert.Contains("24011-400-22", wrapped);
        }

        [Fact]
        public void ComputedKeysResolveAndFallBack()
        {
            // ErrorMessageHelper: "{page}_ServiceProviderErrorMessage_{code with - as _}", then "General_...", then the bare fallback.
            string code = "ORDR-3008".Replace("-", "_");
            // The service code's hyphen becomes an underscore, so "ORDR-3008" gives the key part
            // "ORDR_3008"; the OrderPayment page has an entry for it.
            Assert.Equal(ErrorMessages.OrderPayment_ServiceProviderErrorMessage_ORDR_3008, ErrorMessages.ResourceManager.GetString($"OrderPayment_ServiceProviderErrorMessage_{code}"));
            // Neither the Cart key nor the General key for this code exists, so on the Cart page
            // the lookup falls through to the bare General_ServiceProviderErrorMessage, which must
            // exist.
            Assert.Null(ErrorMessages.ResourceManager.GetString("Cart_ServiceProviderErrorMessage_ORDR_3008"));
            Assert.Null(ErrorMessages.ResourceManager.GetString("General_ServiceProviderErrorMessage_ORDR_3008"));
            Assert.False(string.IsNullOrEmpty(ErrorMessages.ResourceManager.GetString("General_ServiceProviderErrorMessage")));

            // RedirectHelper: "Payment_Error_ResponseCode_{code}", else Payment_Error_Default formatted with the code.
            Assert.Equal(ErrorMessages.Payment_Error_ResponseCode_51, ErrorMessages.ResourceManager.GetString("Payment_Error_ResponseCode_" + "51"));
            // Code 05 has no entry of its own, so the default text is used and must carry the code
            // through its {0} placeholder.
            Assert.Null(ErrorMessages.ResourceManager.GetString("Payment_Error_ResponseCode_" + "05"));
            Assert.Contains("05", string.Format(ErrorMessages.ResourceManager.GetString("Payment_Error_Default"), "05"));
            Assert.False(string.IsNullOrEmpty(ErrorMessages.ResourceManager.GetString("Cart_Validation_Error_Title_Default")));

            // DateHelper: day names by DayOfWeek name and number, month names by number.
            for (DateTime date = new DateTime(2024, 1, 1); date.Year == 2024; date = date.AddDays(1))
            {
                Assert.Equal(date.DayOfWeek.ToString(), DaysOfWeek.ResourceManager.GetString(date.DayOfWeek.ToString()));
                // Short names are keyed by the enum's number, 0 for Sunday to 6 for Saturday, and
                // must equal the invariant three-letter form.
                Assert.Equal(date.ToString("ddd", CultureInfo.InvariantCulture), DaysOfWeekShort.ResourceManager.GetString(((int)date.DayOfWeek).ToString()));
                // Month keys run 1 to 12 without a leading zero, because int.ToString gives "1",
                // not "01".
                Assert.Equal(date.ToString("MMMM", CultureInfo.InvariantCulture), MonthsLong.ResourceManager.GetString(date.Month.ToString()));
            }
        }
    }
}
