using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PeltebexApi;
using PhoneHost;
using PriroTix.UI.Views;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using Strings = PriroTix.AppResources;

namespace PriroTix.Tests.Jobs
{
    /// <summary>
    /// The app on the phone stand-in against a server stand-in of its own: one per test. It starts
    /// the server on a free loopback port and gives the phone a fresh state folder; <see cref="Start"/>
    /// then starts the app as a new process on the phone would, and the helpers wait for pages and
    /// texts, tap and type as the user does, and read the server's <see cref="Store"/>.
    /// </summary>
    public sealed class PhoneApp : IDisposable
    {
        /// <summary>How long a wait lasts before the test fails.</summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        /// <summary>How long an app runs on before its process ends, to finish what it was doing (answers on their way, work on other threads).</summary>
        private static readonly TimeSpan m_SettleTime = TimeSpan.FromMilliseconds(500);

        /// <summary>The assemblies whose statics make up the app's process (the app, its parts and the stand-ins it loads).</summary>
        private static readonly string[] m_ProcessAssemblies =
        {
            "PriroTix", "PriroTix.UI", "PriroTix.AppResources", "Simplicity.UI.XF", "Simplicity.Internationalization",
            "Peltebex.Game.Models", "Peltebex.Order.Models", "Peltebex.NornenorSettings.Models", "Xamarin.Essentials",
            "FFImageLoading", "FFImageLoading.Forms", "Lottie.Forms", "SkiaSharp.Views.Forms", "Microsoft.AppCenter", "Microsoft.AppCenter.Crashes",
        };

        /// <summary>The app's static fields as they were before its first start in this test run.</summary>
        private static Dictionary<FieldInfo, object> m_FirstStatics;

        private readonly WebApplication m_Server;
        private readonly string m_StateDirectory;
        private readonly string m_PreviousStateDirectory;

        /// <summary>
        /// Takes the app's statics as a new process has them when this test assembly loads, before
        /// any test (one that runs app code without a <see cref="PhoneApp"/> too) has changed them.
        /// </summary>
        [ModuleInitializer]
        internal static void TakeFirstStatics()
        {
            AppHost.Init();
            ForgetProcess();
        }

        public PhoneApp()
        {
            m_Server = AppHost.StartServer();
            Origin = m_Server.Urls.First();
            Store = m_Server.Services.GetRequiredService<Store>();
            m_StateDirectory = Directory.CreateTempSubdirectory("prirotix-state-").FullName;
            m_PreviousStateDirectory = Environment.GetEnvironmentVariable(PhonePlatform.StateDirectoryVariable);
            Environment.SetEnvironmentVariable(PhonePlatform.StateDirectoryVariable, m_StateDirectory);
        }

        /// <summary>The server stand-in's origin (http://host:port).</summary>
        public string Origin { get; }

        /// <summary>The server stand-in's state.</summary>
        public Store Store { get; }

        /// <summary>The app last started.</summary>
        public App App { get; private set; }

        /// <summary>The phone's screen as text; <see cref="PhoneScreen.Items"/> are those of the last wait or render.</summary>
        public PhoneScreen Screen { get; } = new PhoneScreen();

        /// <summary>
        /// Starts the app as a new process on the phone does (a second call is the next launch): the
        /// app's statics and messages are those of a process that has just begun, the settings point
        /// at this test's server, and the phone's state folder is kept.
        /// </summary>
        public App Start(Uri appLink = null)
        {
            AppHost.Init();
            ForgetProcess();
            AppHost.UseServer(Origin);
            App = AppHost.Start(appLink);
            return App;
        }

        /// <summary>Waits until the page the user sees is a <typeparamref name="T"/> and returns it.</summary>
        public T WaitFor<T>() where T : Page
        {
            WaitUntil(() => PhonePlatform.CurrentPage is T, $"a {typeof(T).Name}");
            return (T)PhonePlatform.CurrentPage;
        }

        /// <summary>
        /// Waits until the screen shows an item with this text (see <see cref="PhoneScreen.Item(string)"/>),
        /// one that can be tapped if <paramref name="tappable"/>, and returns it.
        /// </summary>
        public ScreenItem WaitForText(string text, bool tappable = false)
        {
            ScreenItem item = null;
            WaitUntil(() => (item = Find(text, tappable)) != null, tappable ? $"\"{text}\" to tap" : $"\"{text}\"");
            return item;
        }

        /// <summary>Waits until the item showing this text can be tapped, then taps it.</summary>
        public void Tap(string text)
        {
            WaitForText(text, true).Tap();
        }

        /// <summary>Types into the field showing this text (its placeholder or value), once it takes text.</summary>
        public void Type(string field, string text)
        {
            ScreenItem item = null;
            WaitUntil(() => (item = Find(field, false, true)) != null, $"a field \"{field}\"");
            item.Type(text);
        }

        /// <summary>
        /// Signs in from the landing page as the user does (Log in, then the account's e-mail and
        /// password; the keyboard's done key on the password sends it) and returns the home page.
        /// </summary>
        public HomePage SignIn(SeedAccount account)
        {
            Tap(Strings.LandingPage.Login);
            WaitFor<LoginPage>();
            Type(Strings.LoginPage.Email, account.Profile.Email);
            Type(Strings.LoginPage.Password, account.Password);
            return WaitFor<HomePage>();
        }

        /// <summary>Sends the app to the background, as the home key does.</summary>
        public void Sleep()
        {
            App.SendSleep();
            Pump(m_SettleTime);
        }

        /// <summary>Brings the app back to the foreground.</summary>
        public void Resume()
        {
            App.SendResume();
            Pump(m_SettleTime);
        }

        /// <summary>Lets the phone run for a while: the UI thread's work, timers and animations, and answers coming back.</summary>
        public static void Pump(TimeSpan time)
        {
            PhonePlatform.RunUntil(() => false, time);
        }

        /// <summary>Pumps the phone until <paramref name="condition"/> holds; fails with the screen shown if it doesn't in time.</summary>
        public void WaitUntil(Func<bool> condition, string what)
        {
            if (!PhonePlatform.RunUntil(condition, Timeout))
                throw new TimeoutException($"Waited {Timeout.TotalSeconds} s for {what}. The screen:{Environment.NewLine}{Screen.Render()}");
        }

        public void Dispose()
        {
            ForgetProcess();
            AppHost.StopServer(m_Server);
            Environment.SetEnvironmentVariable(PhonePlatform.StateDirectoryVariable, m_PreviousStateDirectory);
            try
            {
                Directory.Delete(m_StateDirectory, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The item showing this text on the screen now (one that can be tapped or typed into, if asked), or null.</summary>
        private ScreenItem Find(string text, bool tappable, bool typeable = false)
        {
            Screen.Render();
            List<ScreenItem> items = Screen.Items.Where(item => (!tappable || item.CanTap) && (!typeable || item.CanType)).ToList();
            return items.FirstOrDefault(item => item.Text == text) ?? items.FirstOrDefault(item => item.Text.Contains(text));
        }

        /// <summary>
        /// Ends the app's process after letting it settle, so the next app (or another test) begins as
        /// a new process does: no popups, the static fields of the app and of the host's platform
        /// services as they were before the first start here (taken then), and no message
        /// subscriptions (the phone's own dialogs are subscribed again as an app starts).
        /// </summary>
        private static void ForgetProcess()
        {
            if (Application.Current != null)
                Pump(m_SettleTime);
            // The app's prompt timers tick on threads of their own: an old app's must not ask the next one.
            if (m_FirstStatics != null)
            {
                PriroTix.UI.Helpers.PushNotificationTimer.Instance.Stop();
                PriroTix.UI.Helpers.TrackingPermissionTimer.Instance.Stop();
            }
            IPopupNavigation popups = PopupNavigation.Instance;
            foreach (PopupPage popup in popups.PopupStack.Reverse().ToList())
                popups.RemovePageAsync(popup, false);
            PhonePlatform.RunUntil(() => popups.PopupStack.Count == 0, Timeout);
            if (m_FirstStatics == null)
            {
                m_FirstStatics = m_ProcessAssemblies.Select(Assembly.Load)
                    .SelectMany(assembly => assembly.GetTypes())
                    .Concat(typeof(AppHost).Assembly.GetTypes().Where(type => type.Namespace == typeof(PhoneHost.Services.GameFactory).Namespace))
                    .Where(type => !type.ContainsGenericParameters && !type.IsDefined(typeof(CompilerGeneratedAttribute)))
                    .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(field => !field.IsLiteral && !field.IsInitOnly)
                    .ToDictionary(field => field, field => field.GetValue(null));
            }
            else
            {
                foreach (KeyValuePair<FieldInfo, object> field in m_FirstStatics)
                    field.Key.SetValue(null, field.Value);
            }
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }
    }
}
