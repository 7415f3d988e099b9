/*
 * Reads the main display once, on the main thread, and stores its width and height in dp in static
 * fields shared by the whole class. The three public properties each work out a platform-specific
 * size test through the nested IOS or Android class and cache the answer. Until the Init callback
 * has run, the dp fields are 0, so the properties return false and cache nothing. The nested
 * classes read the same static fields directly, so they also depend on Init having finished.
 */
using PriroTix.AppResources;
using PriroTix.UI.Core;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Sorts the screen by size in dp. The sizes are only filled in once Init's main thread
    /// callback has run.
    /// </summary>
    public class DeviceHelper
    {
        /// <summary>
        /// Each cached answer stays null until its property first runs with a non-zero dimension.
        /// After that it is never worked out again, even if Init runs again and changes the dp
        /// fields.
        /// </summary>
        private static bool? m_IsSmallDevice = null;
        private static bool? m_IsSmallDeviceLessThan340Dp = null;

        private static DisplayInfo m_DisplayInfo;
        /// <summary>
        /// Both stay 0 until the Init callback has run, and the properties treat 0 as display info
        /// that is not yet available.
        /// </summary>
        private static int m_DisplayWidthDp = 0;
        private static int m_DisplayHeightDp = 0;

        private static bool? m_IsSmallHeightDevice = null;

        public static void Init()
        {
            // The display is read inside a callback queued on the main thread, so Init can return
            // before the sizes are set, and a property read straight after it can still see 0.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                m_DisplayInfo = DeviceDisplay.MainDisplayInfo;
                // Pixels divided by density, rounded down. For example, 1080 px at density 3 gives
                // 360 dp.
                m_DisplayWidthDp = (int)Math.Floor((m_DisplayInfo.Width) / m_DisplayInfo.Density);
                m_DisplayHeightDp = (int)Math.Floor((m_DisplayInfo.Height) / m_DisplayInfo.Density);
            }
            );
        }

        public static bool IsSmallDevice
        {
            get
            {
                bool retVal = false;

                // While the display info has not been set yet, this returns false and caches
                // nothing, so a later read checks again.
                if (!m_IsSmallDevice.HasValue && m_DisplayWidthDp > 0)
                {
                    // The platform is chosen here through DeviceInfo, and each nested check also
                    // tests Device.RuntimePlatform, so both have to agree before the result can be
                    // true.
                    if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                    { 
                        // iOS 375/667 points(750x1334 pixels at 2x) (screen size: 4.7 inches)
                        m_IsSmallDevice = IOS.SmallDevice();
                    }
                    else
                    {
                        m_IsSmallDevice = Android.SmallDevice();
                    }
                }

                if (m_IsSmallDevice.HasValue)
                {
                    retVal = m_IsSmallDevice.Value;
                }

                return retVal;
            }
        }

        public static bool IsSmallDeviceLessThan340Dp
        {
            get
            {
                bool retVal = false;

                if (!m_IsSmallDeviceLessThan340Dp.HasValue && m_DisplayWidthDp > 0)
                {
                    // On iOS this uses the same under-375 test as IsSmallDevice, not a 340 limit,
                    // so a 360 dp wide iPhone gives true here.
                    if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        // iOS 375/667 points(750x1334 pixels at 2x) (screen size: 4.7 inches)
                        m_IsSmallDeviceLessThan340Dp = IOS.SmallDevice();
                    }
                    else
                    {
                        m_IsSmallDeviceLessThan340Dp = Android.SmallDeviceLessThan340Dp();
                    }
                }

                if (m_IsSmallDeviceLessThan340Dp.HasValue)
                {
                    retVal = m_IsSmallDeviceLessThan340Dp.Value;
                }

                return retVal;
            }
        }

        public static bool IsSmallHeightDeviceLessThanEqual640Dp
        {
            get
            {
                bool retVal = false;

                // This property waits on the height rather than the width, so it depends only on
                // m_DisplayHeightDp having been set.
                if (!m_IsSmallHeightDevice.HasValue && m_DisplayHeightDp > 0)
                {
                    if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        m_IsSmallHeightDevice = IOS.SmallHeightDevice();
                    }
                    else
                    {
                        m_IsSmallHeightDevice = Android.SmallHeightDevice();
                    }
                }

                if (m_IsSmallHeightDevice.HasValue)
                {
                    retVal = m_IsSmallHeightDevice.Value;
                }

                return retVal;
            }
        }

        public class IOS
        {
            public static bool SmallDevice()
            {
                // 320 dp wide counts as small; 375 does not.
                return Device.RuntimePlatform == Device.iOS
                    && m_DisplayWidthDp < 375;
            }

            public static bool IsIphone4()
            {
                // These checks need an exact width and height pair in dp, so any screen size that
                // is not listed returns false.
                return (Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 320 && m_DisplayHeightDp == 480);
            }

            public static bool IsIphone5()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 320 && m_DisplayHeightDp == 568;
            }

            public static bool IsIphone6()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 375 && m_DisplayHeightDp == 667;
            }

            public static bool IsIphone6Plus()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 414 && m_DisplayHeightDp == 736;
            }

            // 11 pro is iphone x
            public static bool IsIphone11Pro()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 375 && m_DisplayHeightDp == 812;
            }

            public static bool IsIphone11()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 414 && m_DisplayHeightDp == 896;
            }

            /// <summary>
            /// It tests the same 414 by 896 pair as IsIphone11, so both return true on the same
            /// screen.
            /// </summary>
            public static bool IsIphone11ProMax()
            {
                return Device.RuntimePlatform == Device.iOS && m_DisplayWidthDp == 414 && m_DisplayHeightDp == 896;
            }

            public static bool SmallHeightDevice()
            {
                // A screen exactly 640 dp tall still counts as small, because the test is less
                // than or equal.
                return Device.RuntimePlatform == Device.iOS
                    && m_DisplayHeightDp <= 640;
            }

        }

        public class Android
        {
            public static bool SmallDevice()
            {
                // The cut-off is 360 dp, which is wider than the 375 point limit on iOS is not;
                // 359 counts as small.
                return Device.RuntimePlatform == Device.Android
                    && m_DisplayWidthDp < 360;
            }

            public static bool SmallDeviceLessThan340Dp()
            {
                // For example, 320 dp gives true and 340 dp gives false.
                return Device.RuntimePlatform == Device.Android
                    && m_DisplayWidthDp < 340;
            }

            public static bool MediumDevice()
            {
                // This compares the page width with the display width in dp and does not check the
                // platform.
                return Application.Current.MainPage.Width >= 360
                    && m_DisplayWidthDp < 400;
            }

            public static bool LargeDevice()
            {
                // Widths of 400 dp and up count as large, while MediumDevice covers display widths
                // below 400.
                return Device.RuntimePlatform == Device.Android
                    && m_DisplayWidthDp >= 400;
            }

            public static bool SmallHeightDevice()
            {
                // Uses the same 640 dp limit as the iOS version, applied only when the runtime
                // platform is Android.
                return Device.RuntimePlatform == Device.Android
                    && m_DisplayHeightDp <= 640;
            }
        }
    }
}
