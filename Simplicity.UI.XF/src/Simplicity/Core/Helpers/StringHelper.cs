using System;

namespace Simplicity.Core.Helpers
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Escapes text for a URL query value: every character but the unreserved ones
        /// (letters, digits, '-', '.', '_', '~') becomes a %XX escape of its UTF-8 bytes.
        /// </summary>
        public static string UrlEncode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
