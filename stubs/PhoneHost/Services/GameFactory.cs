// Stand-in for the game module the Android head registers as IGameFactory (its pages, tokens,
// strings and sound): each call that opens the game gives a plain page saying what was opened.
using System.Collections.Generic;
using PriroTix.UI.Game;
using Xamarin.Forms;

namespace PhoneHost.Services
{
	/// <summary>
	/// The game of the phone stand-in: a plain page per call (its title names the call), scanned
	/// tokens kept in order, resource strings given as their keys, and the sound muted or not.
	/// </summary>
	public class GameFactory : IGameFactory
	{
		#region Fields

		private static readonly List<string> m_ScannedTokens = new List<string>();

		#endregion

		#region Properties

		/// <summary>The token ids handed over from scans, oldest first.</summary>
		public static IReadOnlyList<string> ScannedTokens => m_ScannedTokens;

		/// <summary>True while the game's sound is muted.</summary>
		public static bool IsAudioMuted { get; private set; }

		#endregion

		#region Methods

		/// <summary>The game's landing page, for a token if one is given.</summary>
		public Page ViewLandingPage(string tokenId = null)
		{
			return CreatePage("Game", tokenId == null ? null : $"Token {tokenId}");
		}

		/// <summary>The game's menu page.</summary>
		public Page ViewMenuPage()
		{
			return CreatePage("Game menu");
		}

		/// <summary>The page for adding tokens.</summary>
		public Page AddTokens()
		{
			return CreatePage("Add game tokens");
		}

		/// <summary>Takes a token id read from a scan.</summary>
		public void AddTokenFromScan(string tokenId)
		{
			m_ScannedTokens.Add(tokenId);
		}

		/// <summary>The game's text for a resource key: the key itself.</summary>
		public string GetGameResourceString(string resource)
		{
			return resource;
		}

		/// <summary>The game's developer page.</summary>
		public Page DeveloperPage()
		{
			return CreatePage("Game developer");
		}

		/// <summary>Mutes the game's sound.</summary>
		public void MuteAudio()
		{
			IsAudioMuted = true;
		}

		/// <summary>Turns the game's sound back on.</summary>
		public void UnMuteAudio()
		{
			IsAudioMuted = false;
		}

		/// <summary>A plain page with a title and, if given, a line of text.</summary>
		private static Page CreatePage(string title, string text = null)
		{
			return new ContentPage
			{
				Title = title,
				Content = new StackLayout { Children = { new Label { Text = text ?? title } } }
			};
		}

		#endregion
	}
}
