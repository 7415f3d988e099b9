namespace Simplicity.UI.XF
{
    /// <summary>
    /// An <see cref="Entry"/> that hides what is typed.
    /// </summary>
    public class PasswordEntry : Entry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordEntry"/> class.
        /// </summary>
        public PasswordEntry()
        {
            IsPassword = true;
        }
    }
}
