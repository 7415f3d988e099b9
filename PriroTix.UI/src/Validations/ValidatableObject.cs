using System.Collections.Generic;
using System.Linq;
using PriroTix.UI.Models;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// A field value with its rules; Validate runs the rules of the requested ValidationType and
    /// keeps the first failing rule's message in Error.
    /// </summary>
    public class ValidatableObject<T> : ExtendedBindableObject, IValidity
    {
        private readonly List<IValidationRule<T>> m_Validations = new List<IValidationRule<T>>();
        private T m_Value;
        private string m_Error;
        private bool m_IsValid = true;

        public List<IValidationRule<T>> Validations => m_Validations;

        public T Value
        {
            get => m_Value;
            set
            {
                m_Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public string Error
        {
            get => m_Error;
            set
            {
                m_Error = value;
                OnPropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// True until a validation fails, so an untouched field shows no error.
        /// </summary>
        public bool IsValid
        {
            get => m_IsValid;
            set
            {
                m_IsValid = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(NotValid));
            }
        }

        public bool NotValid => !m_IsValid;

        public bool Validate()
        {
            return Validate(ValidationType.All);
        }

        /// <summary>
        /// Runs the rules whose ValidationType shares a flag with validationType.
        /// </summary>
        public bool Validate(ValidationType validationType)
        {
            var failed = m_Validations.FirstOrDefault(rule => (rule.ValidationType & validationType) != 0 && !rule.Check(m_Value));

            Error = failed?.ValidationMessage;
            IsValid = failed == null;

            return IsValid;
        }
    }
}
