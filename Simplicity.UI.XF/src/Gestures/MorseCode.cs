using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Simplicity.UI.XF.Gestures
{
    /// <summary>
    /// The international Morse code alphabet: letters, digits and punctuation as dots and dashes.
    /// </summary>
    public static class MorseCode
    {
        static readonly Dictionary<char, string> m_Alphabet = new Dictionary<char, string>
        {
            { 'A', ".-" }, { 'B', "-..." }, { 'C', "-.-." }, { 'D', "-.." }, { 'E', "." },
            { 'F', "..-." }, { 'G', "--." }, { 'H', "...." }, { 'I', ".." }, { 'J', ".---" },
            { 'K', "-.-" }, { 'L', ".-.." }, { 'M', "--" }, { 'N', "-." }, { 'O', "---" },
            { 'P', ".--." }, { 'Q', "--.-" }, { 'R', ".-." }, { 'S', "..." }, { 'T', "-" },
            { 'U', "..-" }, { 'V', "...-" }, { 'W', ".--" }, { 'X', "-..-" }, { 'Y', "-.--" },
            { 'Z', "--.." },
            { '0', "-----" }, { '1', ".----" }, { '2', "..---" }, { '3', "...--" }, { '4', "....-" },
            { '5', "....." }, { '6', "-...." }, { '7', "--..." }, { '8', "---.." }, { '9', "----." },
            { '.', ".-.-.-" }, { ',', "--..--" }, { '?', "..--.." }, { '\'', ".----." }, { '!', "-.-.--" },
            { '/', "-..-." }, { '(', "-.--." }, { ')', "-.--.-" }, { '&', ".-..." }, { ':', "---..." },
            { ';', "-.-.-." }, { '=', "-...-" }, { '+', ".-.-." }, { '-', "-....-" }, { '_', "..--.-" },
            { '"', ".-..-." }, { '$', "...-..-" }, { '@', ".--.-." }
        };

        static readonly Dictionary<string, char> m_Characters = m_Alphabet.ToDictionary(x => x.Value, x => x.Key);

        /// <summary>
        /// Whether the dots and dashes are the code of one character.
        /// </summary>
        public static bool IsValidMorseCodeCharacterSequence(string sequence)
        {
            return sequence != null && m_Characters.ContainsKey(sequence);
        }

        /// <summary>
        /// The character whose code is the given dots and dashes.
        /// </summary>
        /// <exception cref="KeyNotFoundException">The sequence is no character's code.</exception>
        public static char GetCharacterFromMorseCode(string sequence)
        {
            return m_Characters[sequence];
        }

        /// <summary>
        /// Encodes text: characters are separated by a space and words by " / ". Characters
        /// without a code are left out.
        /// </summary>
        public static string EncodeString(string text)
        {
            var words = (text ?? string.Empty).ToUpperInvariant()
                .Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(word => string.Join(" ", word.Where(m_Alphabet.ContainsKey).Select(c => m_Alphabet[c])));

            return string.Join(" / ", words);
        }
    }
}
