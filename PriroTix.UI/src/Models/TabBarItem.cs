/*
 * Describes one tab bar entry. Image, Color and FontFamily each return the active variant when
 * IsActive is true and the default one otherwise, so one flag switches all three. Path names the
 * page type the tab leads to, and IsVisible shows or hides the tab.
 */
using PriroTix.UI.Core;

using Xamarin.Forms;

namespace PriroTix.UI.Models
{
    public partial class TabBarItem
    {
        public int id { get; set; }

        public string Image => IsActive ? ActiveImage : DefaultImage;

        public string DefaultImage { get; set; }

        public string ActiveImage { get; set; }

        public string Label { get; set; }

        public Color Color => IsActive ? ActiveColor : DefaultColor;

        public Color DefaultColor { get; set; }

        public Color ActiveColor { get; set; }

        public string FontFamily => IsActive ? ActiveFontFamily : DefaultFontFamily;

        public string DefaultFontFamily { get; set; }

        public string ActiveFontFamily { get; set; }

        public bool IsActive { get; set; }

        public PageType Path { get; set; }

        public bool IsVisible { get; set; }
    }
}
