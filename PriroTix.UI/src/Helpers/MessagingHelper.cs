/*
 * Holds one shared message-data object and the string names of app-wide messages for profile,
 * settings, splash, connection, cart, pickup time, favourites, reorder, search and payment events.
 */
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    public static class MessagingHelper
    {
        /// <summary>
        /// Public, static and writable, so every caller reads and replaces the same single value,
        /// and the last write is the one others see.
        /// </summary>
        public static MessageCenterData MsgObj;

        /// <summary>
        /// These are constants, so their values are compiled into each caller; changing a string
        /// means that a sender and a receiver built apart no longer match.
        /// </summary>
        public static class RegisteredMessage
        {
            public const string ProfileUpdate = "PROFILE_UPDATE";
            public const string SettingsLoaded = "SETTINGS_LOADED";
            public const string SplashScreenStarted = "SPLASH_SCREEN_STARTED";
            public const string SplashScreenCompleted = "SPLASH_SCREEN_COMPLETED";
            public const string InternetConnectionActive = "INTERNET_CONNECTION_ACTIVE";
            public const string CartModified = "CART_MODIFIED";
            public const string CartItemModified = "CART_ITEM_MODIFIED";
            public const string OrderPickupTimeChanged = "ORDER_PICKUP_TIME_CHANGED";
            public const string FavoritesModified = "FAVORITES_MODIFIED";
            public const string ReorderItemModified = "REORDER_ITEM_MODIFIED";
            public const string CartItemQuantityModified = "CART_ITEM_QUANTITY_MODIFIED";
            public const string SettingsNotLoaded = "SETTINGS_NOT_LOADED";
            public const string ComboNotLoaded = "COMBO_NOT_LOADED";
            public const string FindAPeltebexClearSearch = "FIND_A_PELTEBEX_CLEAR_SEARCH";
            public const string PaymentProcessComplete = "PAYMENT_PROCESS_COMPLETE";
        }

    }
}
