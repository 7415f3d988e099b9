// Stand-in for the Android host: the Droid head's MainActivity, which starts the app, and the
// phone's screen and touches, given here by a console.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;

namespace PhoneHost
{
	/// <summary>
	/// The host program: starts the app on <see cref="PhonePlatform"/> and runs the text screen on
	/// the console, printing the screen each time it settles on something new and carrying out one
	/// typed command each time (see <see cref="PhoneScreen.Help"/>).
	/// </summary>
	public static class Program
	{
		#region Fields

		/// <summary>How much UI-thread time passes between looks at the screen.</summary>
		private static readonly TimeSpan m_CheckInterval = TimeSpan.FromMilliseconds(100);

		/// <summary>How many looks in a row must find the same screen before it is printed and a command runs.</summary>
		private const int SettledChecks = 2;

		/// <summary>How many, after a command that hasn't changed the screen yet (it may be waiting for the server).</summary>
		private const int UnchangedChecks = 20;

		/// <summary>How many, while the screen shows an activity indicator running.</summary>
		private const int BusyChecks = 100;

		/// <summary>Creates the app the host runs.</summary>
		private static readonly Func<Application> m_CreateApp = AppHost.CreateApp;

		#endregion

		#region Methods

		/// <summary>
		/// Runs the app against the server stand-in: the one PRIROTIX_SERVER names (its origin), else
		/// one started here on a free port. The first argument, if any, is a link the app is opened with.
		/// </summary>
		public static int Main(string[] args)
		{
			string server = Environment.GetEnvironmentVariable(AppHost.ServerVariable);
			WebApplication ownServer = string.IsNullOrEmpty(server) ? AppHost.StartServer() : null;
			server = ownServer?.Urls.First() ?? server;
			Console.WriteLine($"(server stand-in at {server}; state in {PhonePlatform.StateDirectory})");
			AppHost.UseServer(server);
			StartApp(m_CreateApp, args.Length > 0 ? new Uri(args[0]) : null);
			if (ownServer != null)
				AppHost.StopServer(ownServer);
			return 0;
		}

		/// <summary>Starts the app as the phone does and runs the text screen on the console until quit or the input ends.</summary>
		public static void StartApp(Func<Application> createApp, Uri appLink = null)
		{
			AppHost.Init();
			PhonePlatform.StartApplication(createApp, appLink);
			RunScreen(new PhoneScreen(), Console.In, Console.Out);
		}

		/// <summary>
		/// Runs the UI thread on the calling thread, printing the screen whenever it settles on
		/// something new and then carrying out the next command line read from <paramref name="input"/>.
		/// After a command, the next one waits for the screen to change (or a while, as a user waits
		/// for an answer), and waits longer while an activity indicator runs, so commands given ahead
		/// (piped in) meet the screen they were written for. Ends when the app quits, or when the
		/// input has ended and every command ran.
		/// </summary>
		public static void RunScreen(PhoneScreen screen, TextReader input, TextWriter output)
		{
			ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
			bool inputEnded = false;
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
					commands.Enqueue(line);
				Volatile.Write(ref inputEnded, true);
			}) { IsBackground = true, Name = "PhoneHost input" };
			reader.Start();

			string printed = null;
			string last = null;
			int sameChecks = 0;
			int urisPrinted = 0;
			int externalPrinted = 0;
			string beforeCommand = null;
			while (!PhonePlatform.IsQuitRequested)
			{
				try
				{
					PhonePlatform.RunUntil(() => PhonePlatform.IsQuitRequested, m_CheckInterval);
				}
				catch (Exception e)
				{
					output.WriteLine($"(the app threw) {e}");
				}
				for (; urisPrinted < PhonePlatform.OpenedUris.Count; urisPrinted++)
					output.WriteLine($"(opened {PhonePlatform.OpenedUris[urisPrinted]})");
				// What the device API opened outside the app (store, browser, map, dialer).
				for (; externalPrinted < Xamarin.Essentials.ExternalApps.Opened.Count; externalPrinted++)
					output.WriteLine($"(opened outside the app: {Xamarin.Essentials.ExternalApps.Opened[externalPrinted]})");

				string text = screen.Render();
				sameChecks = text == last ? sameChecks + 1 : 0;
				last = text;
				if (sameChecks < SettledChecks)
					continue;
				if (text != printed)
				{
					output.Write(text);
					printed = text;
				}
				if (text != beforeCommand)
					beforeCommand = null;
				bool isBusy = screen.Items.Any(item => item.Kind == "busy");
				if (beforeCommand != null && sameChecks < UnchangedChecks || isBusy && sameChecks < BusyChecks)
					continue;
				if (commands.TryDequeue(out string command))
				{
					beforeCommand = text;
					output.WriteLine($"> {command}");
					try
					{
						string reply = screen.Execute(command);
						if (reply != null)
							output.WriteLine(reply);
					}
					catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
					{
						output.WriteLine(e.Message);
					}
					catch (Exception e)
					{
						output.WriteLine($"(the app threw) {e}");
					}
					sameChecks = 0;
				}
				else if (Volatile.Read(ref inputEnded))
				{
					break;
				}
			}
			PhonePlatform.RunUntilIdle(m_CheckInterval);
		}

		#endregion
	}
}
