/*
 * Backs a popup for editing a customer's given and family names. The constructor seeds two
 * validatable fields from the passed model and attaches a required rule and a format rule to each.
 * Callers then run Validate, or one of the per-field methods, before using the values. Each
 * per-field check trims the stored value first, so validation and any later read both see the
 * trimmed text.
 */
using System;
using PriroTix.UI.Validations;
using PriroTix.AppResources;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Customer name update popup view model.
    /// </summary>
    public class CustomerNameUpdatePopupViewModel : BaseProfileViewModel
    {
        public CustomerNameUpdatePopupViewModel(CustomerNameModel customerName)
        {
            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();

            Firstname.Value = customerName.FirstName;
            Lastname.Value = customerName.LastName;

            // Rules are only attached here. The constructor itself never runs a Validate method.
            AddValidations();
        }

        /// <summary>
        /// Add validations.
        /// </summary>
        private void AddValidations()
        {
            // Each name gets a Basic rule for presence and a Format rule for its form.
            // Validate(ValidationType.All) in the methods below runs both.
            m_Firstname.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = EditProfilePage.Validation_GivenName_Required,
                ValidationType = ValidationType.Basic
            });

            m_Firstname.Validations.Add(new IsValidGivenNameRule
            {
                ValidationMessage = EditProfilePage.Validation_GivenName_Invalid,
                ValidationType = ValidationType.Format
            });

            m_Lastname.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = EditProfilePage.Validation_FamilyName_Required,
                ValidationType = ValidationType.Basic
            });

            m_Lastname.Validations.Add(new IsValidFamilyNameRule
            {
                ValidationMessage = EditProfilePage.Validation_FamilyName_Invalid,
                ValidationType = ValidationType.Format
            });
        }

        /// <summary>
        /// Validates all views
        /// </summary>
        /// <returns>True when the view pass validation</returns>
        public bool Validate()
        {
            // The && short-circuits: if the first name fails, ValidateLastname is never called, so
            // the last name is neither trimmed nor checked on that pass.
            return ValidateFirstname() && 
                   ValidateLastname();
        }

        /// <summary>
        /// Validates first name
        /// </summary>
        /// <returns>True when the input pass validation</returns>
        public bool ValidateFirstname()
        {
            // The trimmed text is written back, so for example "  Ann " is stored as "Ann" before
            // the rules see it. The ?. keeps a null value null instead of throwing.
            Firstname.Value = Firstname.Value?.Trim();
            return m_Firstname.Validate(ValidationType.All);
        }

        /// <summary>
        /// Validates last name
        /// </summary>
        /// <returns>True when the input pass validation</returns>
        public bool ValidateLastname()
        {
            Lastname.Value = Lastname.Value?.Trim();
            return m_Lastname.Validate(ValidationType.All);
        }
    }
}
