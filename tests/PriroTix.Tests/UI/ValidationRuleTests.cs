/*
 * Checks the validation rules one by one, each with a passing and a failing input, and then checks
 * a ValidatableObject that holds a list of rules. The second test shows how Validate picks rules
 * by ValidationType and which message ends up in Error. The phone rules run only after a default
 * country is set through the static PhoneNumberConfiguration.Configure call.
 */
using System;
using Simplicity.Internationalization.Telephony;
using PriroTix.UI.Validations;
using Xunit;

namespace PriroTix.Tests.UI
{
    public class ValidationRuleTests
    {
        [Fact]
        public void EachRulePassesAGoodValueAndFailsABadOne()
        {
            var required = new IsNotNullOrEmptyRule<string>();
            Assert.True(required.Check("x"));
            Assert.False(required.Check(string.Empty));

            // For DateTime, only the default value counts as empty.
            var requiredDate = new IsNotNullOrEmptyRule<DateTime>();
            Assert.True(requiredDate.Check(new DateTime(1990, 5, 1)));
            Assert.False(requiredDate.Check(default(DateTime)));

            // For a nullable decimal, zero passes and only null fails, so "empty" does not mean
            // zero.
            var requiredAmount = new IsNotNullOrEmptyRule<decimal?>();
            Assert.True(requiredAmount.Check(0m));
            Assert.False(requiredAmount.Check(null));

            Assert.True(new IsTrue().Check(true));
            Assert.False(new IsTrue().Check(false));

            Assert.True(new IsValidEmailRule().Check("jo.smith@example.com"));
            Assert.False(new IsValidEmailRule().Check("jo.smith@example"));

            Assert.True(new IsValidGivenNameRule().Check("Anne-Marie"));
            Assert.False(new IsValidGivenNameRule().Check("Anne2"));

            Assert.True(new IsValidFamilyNameRule().Check("O'Neil"));
            Assert.False(new IsValidFamilyNameRule().Check("<O'Neil>"));

            Assert.True(new IsValidAmountRule<string>().Check("12.50"));
            Assert.False(new IsValidAmountRule<string>().Check("-1"));

            // This runs before the phone checks because the numbers that follow have no country
            // prefix.
            PhoneNumberConfiguration.Configure(new PhoneNumberConfigurationOptions { DefaultCountry = CountryPhoneInfo.FromCountryCode("61") });
            Assert.True(new IsValidPhoneNumberRule().Check("02 9876 5432"));
            Assert.False(new IsValidPhoneNumberRule().Check("12"));
            Assert.True(new IsValidMobileNumberRule().Check("0412 345 678"));
            // A number that passes the general phone rule can still fail the mobile rule.
            Assert.False(new IsValidMobileNumberRule().Check("02 9876 5432"));
        }

        [Fact]
        public void ValidateRunsTheRulesOfTheRequestedTypeAndKeepsTheFirstFailure()
        {
            var email = new ValidatableObject<string>();
            email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "required", ValidationType = ValidationType.Basic });
            email.Validations.Add(new IsValidEmailRule { ValidationMessage = "invalid", ValidationType = ValidationType.Format });

            email.Value = "not-an-address";
            // Asking for Basic runs only the required rule, so a badly formed address still
            // passes.
            Assert.True(email.Validate(ValidationType.Basic));
            // With no argument both rules run, the format rule fails, and its message goes into
            // Error.
            Assert.False(email.Validate());
            Assert.Equal("invalid", email.Error);
            Assert.True(email.NotValid);

            email.Value = string.Empty;
            // An empty value fails both rules, yet Error holds "required", the message of the
            // first rule in the list.
            Assert.False(email.Validate());
            Assert.Equal("required", email.Error);

            email.Value = "jo@example.com";
            Assert.True(email.Validate());
            // A passing run clears the earlier message back to null.
            Assert.Null(email.Error);
        }
    }
}
