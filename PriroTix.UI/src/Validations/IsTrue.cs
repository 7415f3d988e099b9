namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes only a true value (a ticked check box).
    /// </summary>
    public class IsTrue : IValidationRule<bool>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(bool value)
        {
            return value;
        }
    }
}
