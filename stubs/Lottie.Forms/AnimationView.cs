// Stands in for Lottie.Forms.AnimationView (Com.Airbnb.Xamarin.Forms.Lottie 4.x). It reads the
// animation's JSON (fr = frame rate, ip/op = first and last frame) and plays it on the platform's
// timer, raising OnFinishedAnimation when its duration has passed. Drawing the frames is the
// platform renderer's part. A file name is looked up as the phone looks up an asset: here, the
// embedded resource of a loaded assembly whose name ends with that file name.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Lottie.Forms
{
    /// <summary>
    /// Plays a Lottie animation.
    /// </summary>
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation),
            typeof(object), typeof(AnimationView), default(object), propertyChanged: OnPlaybackSettingChanged);

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay),
            typeof(bool), typeof(AnimationView), true, propertyChanged: OnPlaybackSettingChanged);

        public static readonly BindableProperty IsAnimatingProperty = BindableProperty.Create(nameof(IsAnimating),
            typeof(bool), typeof(AnimationView), default(bool));

        object m_LoadedAnimation;
        int m_Playback;

        /// <summary>The animation: a file name (an asset), or the JSON itself as a stream.</summary>
        public object Animation
        {
            get { return GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        /// <summary>Whether the animation plays as soon as it is loaded.</summary>
        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        /// <summary>Whether the animation is playing.</summary>
        public bool IsAnimating
        {
            get { return (bool)GetValue(IsAnimatingProperty); }
            internal set { SetValue(IsAnimatingProperty, value); }
        }

        /// <summary>Raised when the animation has played to its end.</summary>
        public event EventHandler OnFinishedAnimation;

        /// <summary>
        /// Plays the animation from its start.
        /// </summary>
        public void PlayAnimation()
        {
            var duration = ReadDuration(Animation);
            if (duration == null)
                return;

            var playback = ++m_Playback;
            IsAnimating = true;
            Device.StartTimer(duration.Value, () =>
            {
                // A later play or a new animation replaces this one.
                if (playback == m_Playback)
                {
                    IsAnimating = false;
                    OnFinishedAnimation?.Invoke(this, EventArgs.Empty);
                }
                return false;
            });
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            LoadAnimation();
        }

        static void OnPlaybackSettingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((AnimationView)bindable).LoadAnimation();
        }

        /// <summary>
        /// Once the view is in a page and has its animation, loads it, and plays it when AutoPlay is set.
        /// </summary>
        void LoadAnimation()
        {
            if (Parent == null || Animation == null || ReferenceEquals(Animation, m_LoadedAnimation))
                return;

            m_LoadedAnimation = Animation;
            m_Playback++;
            IsAnimating = false;

            if (AutoPlay)
                PlayAnimation();
        }

        /// <summary>
        /// The animation's length from its JSON, or null when it cannot be had (as Lottie reports a
        /// failure: nothing plays).
        /// </summary>
        static TimeSpan? ReadDuration(object animation)
        {
            try
            {
                string json;
                var stream = animation as Stream ?? OpenAsset(animation as string);
                if (stream == null)
                {
                    Debug.WriteLine($"Lottie: animation {animation} not found");
                    return null;
                }

                using (var reader = new StreamReader(stream))
                    json = reader.ReadToEnd();

                var composition = JObject.Parse(json);
                var frameRate = (double)composition["fr"];
                var frames = (double)composition["op"] - (double)composition["ip"];
                return TimeSpan.FromSeconds(Math.Max(frames, 0) / frameRate);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Lottie: animation {animation} could not be read: {ex.Message}");
                return null;
            }
        }

        static Stream OpenAsset(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string[] names;
                try
                {
                    names = assembly.GetManifestResourceNames();
                }
                catch (Exception)
                {
                    continue;
                }

                var name = names.FirstOrDefault(n => n == fileName || n.EndsWith("." + fileName, StringComparison.Ordinal));
                if (name != null)
                    return assembly.GetManifestResourceStream(name);
            }

            return null;
        }
    }
}
