/*
 * Holds the cached swipe-popup state: whether it has been shown, and the time of its next showing.
 */
using System;

namespace PriroTix.UI.Helpers
{
	public class SwipePopupCache
	{
		public bool HasShown { get; set; }

		public DateTime NextShowTime { get; set; }
	}
}
