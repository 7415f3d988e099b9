/*
 * Builds highlighted display text for an address suggestion by marking the character ranges given
 * as offset and length in its matched substrings. GetFormattedText returns a tagged string built
 * from FormattedAddress.MainText. GetHeavyFormattedString returns one Span per character of
 * AddressLine1, using AddressInfo.MatchedSubstrings. Both properties recompute their value on
 * every read.
 */
using System.Collections.Generic;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
	public class FormattedAddressInfo
	{
		public AddressInfo AddressInfo { get; set; }

		public string FormattedMainText => GetFormattedText();
		public FormattedString FormattedStringMainText => GetHeavyFormattedString();

		/// <summary>
		/// Wraps each matched range in highlight tags; on any failure the text is returned untagged.
		/// </summary>
		private string GetFormattedText()
		{
			string mainText = AddressInfo.FormattedAddress.MainText;
			try
			{
				// One flag per character. An offset past the end throws here and lands in the
				// catch. Example: "Main St" with offset 0 and length 4 gives
				// "<highlight>Main</highlight> St".
				bool[] highlights = new bool[mainText.Length];

				foreach (PlacesMatchedSubstring matches in AddressInfo.FormattedAddress.MainTextMatchedSubstrings)
				{
					for (int i = matches.Offset; i < (matches.Offset + matches.Length); i++)
					{
						highlights[i] = true;
					}
				}

				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				for (int i = 0; i < mainText.Length; i++)
				{
					// Tags wrap only the matched offsets; overlapping matches share one tag.
					if (highlights[i] && (i == 0 || !highlights[i - 1]))
					{
						builder.Append("<highlight>");
					}
					builder.Append(mainText[i]);
					if (highlights[i] && (i == mainText.Length - 1 || !highlights[i + 1]))
					{
						builder.Append("</highlight>");
					}
				}
				mainText = builder.ToString();
			}
			catch (System.Exception)
			{
				// extra garanty
			}

			return mainText;
		}

		private FormattedString GetHeavyFormattedString()
		{
			FormattedString strFormattedString = new FormattedString();

			// Collects distinct highlighted indices. Indices beyond the length of AddressLine1 are
			// never looked up, so they have no effect.
			List<int> highlights = new List<int>();

			foreach (PlacesMatchedSubstring matches in AddressInfo.MatchedSubstrings)
			{
				for (int i = matches.Offset; i < (matches.Offset + matches.Length); i++)
				{
					if (!highlights.Contains(i))
					{
						highlights.Add(i);
					}
				}
			}


		// Every character gets its own Span: highlighted ones use the FootLong font and Grey80,
		// the rest use SixInch and Grey60.
		char[] charArray = AddressInfo.AddressLine1.ToCharArray();
			for (int i = 0; i < charArray.Length; i++)
			{
				if (highlights.Contains(i))
				{
					strFormattedString.Spans.Add(CreateHighlightSpan(charArray[i].ToString()));
				}
				else
				{
					strFormattedString.Spans.Add(CreateNormalSpan(charArray[i].ToString()));
				}
			}

			return strFormattedString;
		}

		private static Span CreateNormalSpan(string text)
		{
			return new Span
			{
				Text = text,
				FontFamily = FontHelper.PeltebexSixInch,
				TextColor = PeltebexColor.Grey60
			};
		}

		private static Span CreateHighlightSpan(string text)
		{
			return new Span
			{
				Text = text,
				FontFamily = FontHelper.PeltebexFootLong,
				TextColor = PeltebexColor.Grey80
			};
		}
	}
}
