// Stand-in for the Android host: one thing on the phone's touch screen (a native view the renderers
// would draw), as the text screen lists it.
using System;
using Xamarin.Forms;

namespace PhoneHost
{
	/// <summary>One numbered line of the text screen: a label, entry, button, switch, list item ... and what touching it does.</summary>
	public sealed class ScreenItem
	{
		#region Fields

		private readonly Action m_Tap;
		private readonly Action<string> m_Type;

		#endregion

		#region Constructor

		/// <summary>Creates an item; <paramref name="tap"/> and <paramref name="type"/> are null when it can't be tapped or typed into.</summary>
		public ScreenItem(int number, string kind, string text, BindableObject element, Action tap, Action<string> type)
		{
			Number = number;
			Kind = kind;
			Text = text ?? string.Empty;
			Element = element;
			m_Tap = tap;
			m_Type = type;
		}

		#endregion

		#region Properties

		/// <summary>The item's number on the screen, from 1.</summary>
		public int Number { get; }

		/// <summary>What it is: label, entry, button, switch, checkbox, picker, date, item, group, tab, toolbar, link, tap, web, busy.</summary>
		public string Kind { get; }

		/// <summary>The text shown for it.</summary>
		public string Text { get; }

		/// <summary>The element (or cell, span, menu item) it shows.</summary>
		public BindableObject Element { get; }

		/// <summary>True if a tap does something.</summary>
		public bool CanTap => m_Tap != null;

		/// <summary>True if it takes typed text.</summary>
		public bool CanType => m_Type != null;

		#endregion

		#region Methods

		/// <summary>Taps it.</summary>
		public void Tap()
		{
			if (m_Tap == null)
				throw new InvalidOperationException($"Item {Number} ({Kind} \"{Text}\") can't be tapped.");
			m_Tap();
		}

		/// <summary>Types text into it (replacing what was there) and presses the keyboard's done key.</summary>
		public void Type(string text)
		{
			if (m_Type == null)
				throw new InvalidOperationException($"Item {Number} ({Kind} \"{Text}\") takes no text.");
			m_Type(text);
		}

		/// <summary>The item's line on the screen.</summary>
		public override string ToString()
		{
			string actions = CanTap ? (CanType ? " [tap, type]" : " [tap]") : CanType ? " [type]" : string.Empty;
			return $"{Number,3}. {Kind}: {Text}{actions}";
		}

		#endregion
	}
}
