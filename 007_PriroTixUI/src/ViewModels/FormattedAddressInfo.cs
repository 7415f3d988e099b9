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
		/// Wraps each matched substring in highlight tags; on any failure the text returned may be
		/// untagged or only partly tagged.
		/// </summary>
		private string GetFormattedText()
		{
			string mainText = AddressInfo.FormattedAddress.MainText;
			try
			{
				List<string> highlights = new List<string>();

				foreach (PlacesMatchedSubstring matches in AddressInfo.FormattedAddress.MainTextMatchedSubstrings)
				{
					highlights.Add(mainText.Substring(matches.Offset, matches.Length));
				}

				foreach (string sub in highlights)
				{
					// Replace tags every occurrence, not just the matched offset, and a substring
					// repeated in highlights gets tagged twice.
					mainText = mainText.Replace(sub, "<highlight>" + sub + "</highlight>");

				}
			}
			catch (System.Exception)
			{
				// extra garanty
			}

			return mainText;
		}

		/// <summary>
		/// Builds one span per character; offsets from MatchedSubstrings index into AddressLine1.
		/// Example: Offset 2, Length 3 highlights characters 2, 3 and 4.
		/// </summary>
		private FormattedString GetHeavyFormattedString()
		{
			FormattedString strFormattedString = new FormattedString();

			List<int> highlights = new List<int>();

			foreach (PlacesMatchedSubstring matches in AddressInfo.MatchedSubstrings)
			{
				for (int i = matches.Offset; i < (matches.Offset + matches.Length); i++)
				{
					// Overlapping matches would otherwise add the same index twice.
					if (!highlights.Contains(i))
					{
						highlights.Add(i);
					}
				}
			}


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
