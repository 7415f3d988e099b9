namespace Simplicity.UI.XF
{
    using System;

    using ZXing;

    /// <summary>
    /// Multi format barcode validator.
    /// </summary>
    public class MultiFormatBarcodeValidator
    {
        /// <summary>
        /// Default barcode invalid.
        /// </summary>
        private const string DEFAULT_BARCODE_INVALID = "INVALID";

        /// <summary>
        /// Numeric barcode invalid.
        /// </summary>
        private const string NUMERIC_BARCODE_INVALID = "00000000";

        /// <summary>
        /// EAN8 barcode invalid.
        /// </summary>
        private const string EAN8_BARCODE_INVALID = "00000000";

        /// <summary>
        /// EAN13 barcode invalid.
        /// </summary>
        private const string EAN13_BARCODE_INVALID = "0000000000000";

        /// <summary>
        /// Codabar barcode invalid.
        /// </summary>
        private const string CODABAR_BARCODE_INVALID = "0000";

        /// <summary>
        /// UPCA barcode invalid.
        /// </summary>
        private const string UPCA_BARCODE_INVALID = "000000000000";
        /// <summary>
        /// Allowed characters for CODE_39 and CODE_93 input; a value passes only if every character
        /// is found here.
        /// </summary>
        private static readonly string m_Code39_Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
        /// <summary>
        /// Codabar guard characters; a value starting with one of these must also end with one of
        /// these.
        /// </summary>
        private static readonly char[] START_END_CHARS = new char[] { 'A', 'B', 'C', 'D' };
        /// <summary>
        /// Alternate Codabar guards; checked separately, so a value mixing a guard from this set
        /// with one from the other set fails.
        /// </summary>
        private static readonly char[] ALT_START_END_CHARS = new char[] { 'T', 'N', '*', 'E' };
        /// <summary>
        /// Codabar data characters that add 10 to the running width total, against 9 for digits,
        /// '-' and '$'.
        /// </summary>
        private static readonly char[] CHARS_WHICH_ARE_TEN_LENGTH_EACH_AFTER_DECODED = new char[] { '/', ':', '+', '.' };
        /// <summary>
        /// Guard wrapped around Codabar values that lack their own start and end characters.
        /// </summary>
        private static readonly char DEFAULT_GUARD = START_END_CHARS[0];

        /// <summary>
        /// Determines whether the given barcode is valid.
        /// </summary>
        /// <param name="barcodeFormat">The barcode format.</param>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        public static bool IsBarcodeValid(BarcodeFormat barcodeFormat, string value)
        {
            bool valid = false;

            // Null or empty input is invalid for every format, so the private validators below can
            // read value.Length without a null check.
            if (!string.IsNullOrEmpty(value))
            {
                switch (barcodeFormat)
                {
                    // These formats have no validator, so a non-empty value still returns false.
                    case BarcodeFormat.All_1D:
                    case BarcodeFormat.ITF:
                    case BarcodeFormat.RSS_14:
                    case BarcodeFormat.RSS_EXPANDED:
                    case BarcodeFormat.UPC_E:
                    case BarcodeFormat.UPC_EAN_EXTENSION:
                    case BarcodeFormat.PLESSEY:
                    case BarcodeFormat.IMB:
                        break;
                    case BarcodeFormat.AZTEC:
                        valid = Validate_ASCIICode(value);
                        break;
                    case BarcodeFormat.CODABAR:
                        valid = Validate_Codabar(value);
                        break;
                    case BarcodeFormat.CODE_128:
                        valid = Validate_Code128(value);
                        break;
                    case BarcodeFormat.CODE_39:
                    // CODE_93 is checked against the CODE_39 alphabet and length limit.
                    case BarcodeFormat.CODE_93:
                        valid = Validate_Code39(value);
                        break;
                    case BarcodeFormat.DATA_MATRIX:
                        valid = Validate_ASCIICode(value);
                        break;
                    case BarcodeFormat.EAN_13:
                        valid = Validate_EAN13(value);
                        break;
                    case BarcodeFormat.EAN_8:
                        valid = Validate_EAN8(value);
                        break;
                    case BarcodeFormat.MAXICODE:
                        valid = Validate_ASCIICode(value);
                        break;
                    case BarcodeFormat.MSI:
                        valid = Validate_NumericCode(value);
                        break;
                    case BarcodeFormat.PDF_417:
                        valid = Validate_ASCIICode(value);
                        break;
                    case BarcodeFormat.QR_CODE:
                        valid = Validate_QRCode(value);
                        break;
                    case BarcodeFormat.UPC_A:
                        valid = Validate_UPCA(value);
                        break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Gets the default invalid barcode value.
        /// </summary>
        /// <param name="barcodeFormat">The barcode format.</param>
        /// <returns>The default invalid barcode value.</returns>
        public static string GetDefaultInvalidBarcodeValue(BarcodeFormat barcodeFormat)
        {
            string value = string.Empty;

            // Formats without a placeholder return an empty string, which is the same set that
            // IsBarcodeValid always rejects.
            switch (barcodeFormat)
            {
                case BarcodeFormat.All_1D:
                    break;
                case BarcodeFormat.AZTEC:
                    value = DEFAULT_BARCODE_INVALID;
                    break;
                case BarcodeFormat.CODABAR:
                    {
                        value = CODABAR_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.CODE_128:
                    {
                        value = DEFAULT_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.CODE_39:
                case BarcodeFormat.CODE_93:
                    {
                        value = DEFAULT_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.DATA_MATRIX:
                    {
                        value = DEFAULT_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.EAN_13:
                    {
                        value = EAN13_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.EAN_8:
                    {
                        // EAN_8 takes the shared numeric placeholder, which has the same eight
                        // zeros as the EAN8 constant.
                        value = NUMERIC_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.ITF:
                    break;
                case BarcodeFormat.MAXICODE:
                case BarcodeFormat.PDF_417:
                case BarcodeFormat.MSI:
                    {
                        value = DEFAULT_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.PLESSEY:
                    break;
                case BarcodeFormat.IMB:
                    break;
                case BarcodeFormat.QR_CODE:
                    {
                        value = DEFAULT_BARCODE_INVALID;
                        break;
                    }
                case BarcodeFormat.RSS_14:
                    break;
                case BarcodeFormat.RSS_EXPANDED:
                    break;
                case BarcodeFormat.UPC_E:
                    break;
                case BarcodeFormat.UPC_EAN_EXTENSION:
                    break;
                case BarcodeFormat.UPC_A:
                    {
                        value = UPCA_BARCODE_INVALID;
                        break;
                    }
            }

            return value;
        }

        /// <summary>
        /// Determines whether the given barcode format is supported.
        /// </summary>
        /// <param name="barcodeFormat">The barcode format.</param>
        /// <returns>True if valid, false if invalid.</returns>
        public static bool IsBarcodeFormatSupported(BarcodeFormat barcodeFormat)
        {
            // Only formats that IsBarcodeValid can accept are reported as supported; All_1D and
            // those IsBarcodeValid always rejects are not.
            bool supported = false;

            switch (barcodeFormat)
            {
                case BarcodeFormat.AZTEC:
                case BarcodeFormat.CODABAR:
                case BarcodeFormat.CODE_128:
                case BarcodeFormat.CODE_39:
                case BarcodeFormat.CODE_93:
                case BarcodeFormat.DATA_MATRIX:
                case BarcodeFormat.EAN_8:
                case BarcodeFormat.EAN_13:
                case BarcodeFormat.MAXICODE:
                case BarcodeFormat.MSI:
                case BarcodeFormat.PDF_417:
                case BarcodeFormat.QR_CODE:
                case BarcodeFormat.UPC_A:
                    supported = true;
                    break;
                default:
                    supported = false;
                    break;
            }

            return supported;
        }

        /// <summary>
        /// Validates the given string in compliance with code 128 specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_Code128(string value)
        {
            bool isValid = false;

            // Accepts 1 to 80 characters; longer input fails even when every character is allowed.
            if (value.Length >= 1 && value.Length <= 80)
            {
                //check if only letter,number & punctuation
                isValid = true;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    // Printable ASCII from space (32) to tilde (126).
                    if (c >= ' ' && c <= '~') // From ' ' to '~' in ascii table
                    {
                        // do nothing
                    }
                    else if (c == 'ñ' || c == 'ò' || c == 'ó' || c == 'ô')
                    {
                        // do nothing;
                    }
                    else
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the given string in compliance with code 39 specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_Code39(string value)
        {
            bool isValid = false;

            if (value.Length >= 1 && value.Length <= 80)
            {
                isValid = true;
                for (int i = 0; i < value.Length; i++)
                {
                    if (m_Code39_Alphabet.IndexOf(value[i]) < 0)
                    {
                        isValid = false;
                        break;
                    }
                }

                // Repeats the alphabet check above with the same condition, so it cannot change
                // the result.
                if (isValid)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (m_Code39_Alphabet.IndexOf(value[i]) < 0)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the given string in compliance with ean13 specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_EAN13(string value)
        {
            bool isValid = false;

            // A 12-digit value is accepted on its digits alone; only a 13-digit value has its
            // final check digit verified.
            if (value.Length == 12 || value.Length == 13)
            {
                isValid = true;
                foreach (char c in value)
                {
                    // char.IsDigit also accepts non-ASCII Unicode digits; for 13-digit input the
                    // checksum rejects any char outside '0' to '9'.
                    if (!char.IsDigit(c))
                    {
                        isValid = false;
                        break;
                    }
                }

                if (isValid && value.Length == 13)
                {
                    // the last digit is the check sum
                    isValid = Validate_UPC_EAN_Checksum(value);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the check summation for the given string.
        /// </summary>
        /// <param name="s">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_UPC_EAN_Checksum(string s)
        {
            int length = s.Length;
            // Guards the loops below from indexing an empty string.
            if (length == 0)
            {
                return false;
            }

            int sum = 0;
            // Walks back from the second-to-last digit, which gets weight 3; the last digit and
            // every second one before it get weight 1. Example 4006381333931: weighted sum 90, 90
            // % 10 == 0, so it is valid.
            for (int i = length - 2; i >= 0; i -= 2)
            {
                int digit = (int)s[i] - (int)'0';
                if (digit < 0 || digit > 9)
                {
                    return false;
                }

                sum += digit;
            }

            sum *= 3;
            for (int i = length - 1; i >= 0; i -= 2)
            {
                int digit = (int)s[i] - (int)'0';
                if (digit < 0 || digit > 9)
                {
                    return false;
                }

                sum += digit;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// Validates the given string in compliance with ean8 specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_EAN8(string value)
        {
            bool isValid = false;

            // Seven or eight digits are accepted with no check-digit test, unlike EAN_13.
            if (value.Length == 7 || value.Length == 8)
            {
                isValid = true;
                foreach (char c in value)
                {
                    if (!char.IsDigit(c))
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the given string in compliance with UPCA specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_UPCA(string value)
        {
            bool isValid = true;

            // An 11-character value gets a computed check digit appended before validation. The
            // digit loop does not check each char, so non-digits only fail later in the EAN-13
            // digit test.
            if (value.Length == 11)
            {
                int sum = 0;
                for (int i = 0; i < 11; i++)
                {
                    // Even positions (0, 2, ...) get weight 3, matching the weights the EAN-13
                    // checksum uses once a leading 0 is added.
                    sum += ((int)value[i] - (int)'0') * (i % 2 == 0 ? 3 : 1);
                }
                // 1000 keeps the difference positive for any digit sum up to 1000. Example: sum 58
                // gives (1000 - 58) % 10 = 2.
                value += ((1000 - sum) % 10).ToString();
            }
            else if (value.Length != 12)
            {
                isValid = false;
            }

            if (isValid)
            {
                // A leading zero turns the 12-digit UPC-A value into 13 digits, so the EAN-13
                // checksum runs over it.
                isValid = Validate_EAN13("0" + value);
            }

            return isValid;
        }

        /// <summary>
        /// Validates the given string in compliance with QrCode specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_QRCode(string value)
        {
            // we are not going to be too strict here.
            return value != null;
        }

        /// <summary>
        /// Validates the given string in compliance with ascii encoding..
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_ASCIICode(string value)
        {
            return value != null;
        }

        /// <summary>
        /// Validates the given string in compliance with numerical encoding.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_NumericCode(string value)
        {
            bool isValid = false;

            if (!string.IsNullOrEmpty(value))
            {
                isValid = true;
                foreach (char c in value)
                {
                    if (!char.IsDigit(c))
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the given string in compliance with codebar specification.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>True if valid, false if invalid.</returns>
        private static bool Validate_Codabar(string value)
        {
            bool isValid = true;

            // Values shorter than 2 characters cannot hold both guards, so the default guard is
            // added on both sides. A single guard letter such as "A" then fails, since A is not a
            // data character.
            if (value.Length < 2)
            {
                value = DEFAULT_GUARD + value + DEFAULT_GUARD;
            }
            else
            {
                // Upper-casing lets lowercase guards match the guard arrays; the data loop below
                // uses the original case.
                char firstChar = char.ToUpper(value[0]);
                char lastChar = char.ToUpper(value[value.Length - 1]);
                bool firstCharIsStartEnd = Array.IndexOf(START_END_CHARS, firstChar) >= 0;
                bool lastCharIsStartEnd = Array.IndexOf(START_END_CHARS, lastChar) >= 0;
                bool firstCharIsAltStartEnd = (Array.IndexOf(ALT_START_END_CHARS, firstChar) >= 0);
                bool lastCharIsAltStartEnd = (Array.IndexOf(ALT_START_END_CHARS, lastChar) >= 0);

                if (firstCharIsStartEnd)
                {
                    if (!lastCharIsStartEnd)
                    {
                        isValid = false;
                    }
                }
                else if (firstCharIsAltStartEnd)
                {
                    if (!lastCharIsAltStartEnd)
                    {
                        isValid = false;
                    }
                }
                else
                {
                    // doesn't start with valid guard pattern
                    if (lastCharIsStartEnd || lastCharIsAltStartEnd)
                    {
                        isValid = false;
                    }

                    // add default guard
                    value = DEFAULT_GUARD + value + DEFAULT_GUARD;
                }
            }

            if (isValid)
            {
                // Starts at 20 and adds 9 or 10 per data character. The total is never compared
                // with anything, so only the character check decides validity.
                int runningTotal = 20;

                // Skips the first and last characters, which are the guards.
                for (int i = 1; i < value.Length - 1; i++)
                {
                    if (char.IsDigit(value[i]) || value[i] == '-' || value[i] == '$')
                    {
                        runningTotal = runningTotal + 9;
                    }
                    else if (Array.IndexOf(CHARS_WHICH_ARE_TEN_LENGTH_EACH_AFTER_DECODED, value[i]) >= 0)
                    {
                        runningTotal = runningTotal + 10;
                    }
                    else
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }
    }
}
