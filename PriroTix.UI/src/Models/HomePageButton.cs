/*
 * One home-page tile: an image, a caption and the command it runs.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.Models
{
    public class HomePageButton
    {
        public ImageSource Image { get; set; }
        public ICommand Command { get; set; }
        public string Text { get; set; }
    }
}
