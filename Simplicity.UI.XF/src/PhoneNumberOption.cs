using System;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// Which phone numbers a <see cref="PhoneNumberEntry"/> accepts. Without Mobile or Fixed any
    /// kind of number is accepted; without International only numbers of the entry's country.
    /// </summary>
    [Flags]
    public enum PhoneNumberOption
    {
        None = 0,
        /// <summary>Mobile numbers.</summary>
        Mobile = 1,
        /// <summary>Numbers that are not mobile numbers.</summary>
        Fixed = 2,
        /// <summary>Numbers are Australian when the entry has no country code.</summary>
        Australia = 4,
        /// <summary>Numbers of other countries, typed with + and their country code.</summary>
        International = 8,
        MobileAU = Mobile | Australia
    }
}
