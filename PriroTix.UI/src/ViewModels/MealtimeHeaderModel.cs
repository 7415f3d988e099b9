/*
 * Holds the data for a meal-time header: salutation, meal name, image and gradient colours. Its
 * auto-properties raise no change notification when set.
 */
using PriroTix.UI.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
	public class MealtimeHeaderModel: ExtendedBindableObject
	{
		public string Salutation { get; set; } 
		public string MealTime { get; set; }
		public string ImageSource { get; set; }
		public Color BackgroundGradientStartColor { get; set; }
		public Color BackgroundGradientEndColor { get; set; }

		public MealtimeHeaderModel()
		{
		}
	}
}
