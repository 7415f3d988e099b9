// Stand-in for the Android host: the AlertDialogs Xamarin.Forms.Platform.Android shows for
// Page.DisplayAlert, DisplayActionSheet and DisplayPromptAsync, answered from the screen or a test.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// An open alert, action sheet or prompt: held until the user (or a test) presses one of its
	/// buttons, which completes the page's Display... task with the answer Android gives.
	/// </summary>
	public sealed class PhoneDialog
	{
		#region Fields

		private readonly Action<string> m_Answer;

		#endregion

		#region Constructor

		private PhoneDialog(Page page, string title, string message, IEnumerable<string> buttons, string cancel, bool isPrompt, string text, Action<string> answer)
		{
			Page = page;
			Title = title;
			Message = message;
			Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
			Cancel = cancel;
			IsPrompt = isPrompt;
			Text = text;
			m_Answer = answer;
		}

		#endregion

		#region Properties

		/// <summary>The page that asked.</summary>
		public Page Page { get; }

		/// <summary>The dialog's title.</summary>
		public string Title { get; }

		/// <summary>The dialog's message (alerts and prompts).</summary>
		public string Message { get; }

		/// <summary>The dialog's buttons, in the order shown.</summary>
		public IReadOnlyList<string> Buttons { get; }

		/// <summary>The button that cancels (also what the back key presses), or null.</summary>
		public string Cancel { get; }

		/// <summary>True for a prompt, which has a text field.</summary>
		public bool IsPrompt { get; }

		/// <summary>The prompt's text field; typed into before pressing its accept button.</summary>
		public string Text { get; set; }

		/// <summary>True once a button was pressed.</summary>
		public bool IsAnswered { get; private set; }

		#endregion

		#region Methods

		/// <summary>Presses the button with this text; the dialog closes.</summary>
		public void Press(string button)
		{
			if (!Buttons.Contains(button))
				throw new ArgumentException($"The dialog has no button \"{button}\".", nameof(button));
			Close(button);
		}

		/// <summary>Closes the dialog with the back key: as its cancel button, else with no answer.</summary>
		public void Dismiss()
		{
			Close(Cancel);
		}

		/// <summary>A dialog for Page.DisplayAlert: accept answers true, cancel false.</summary>
		internal static PhoneDialog ForAlert(Page page, AlertArguments arguments)
		{
			return new PhoneDialog(page, arguments.Title, arguments.Message, new[] { arguments.Accept, arguments.Cancel }, arguments.Cancel, false, null,
				button => arguments.SetResult(button != null && button == arguments.Accept && button != arguments.Cancel));
		}

		/// <summary>A dialog for Page.DisplayActionSheet: answers the pressed button's text.</summary>
		internal static PhoneDialog ForActionSheet(Page page, ActionSheetArguments arguments)
		{
			IEnumerable<string> buttons = new[] { arguments.Destruction }.Concat(arguments.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { arguments.Cancel });
			return new PhoneDialog(page, arguments.Title, null, buttons, arguments.Cancel, false, null, arguments.SetResult);
		}

		/// <summary>A dialog for Page.DisplayPromptAsync: accept answers the text typed, cancel null.</summary>
		internal static PhoneDialog ForPrompt(Page page, PromptArguments arguments)
		{
			PhoneDialog dialog = null;
			dialog = new PhoneDialog(page, arguments.Title, arguments.Message, new[] { arguments.Accept, arguments.Cancel }, arguments.Cancel, true, arguments.InitialValue,
				button => arguments.SetResult(button != null && button == arguments.Accept ? dialog.Text ?? string.Empty : null));
			return dialog;
		}

		/// <summary>
		/// The list dialog Android's PickerRenderer opens when a Picker is focused (or tapped): a press
		/// on an item selects it; Cancel leaves the choice as it was.
		/// </summary>
		internal static PhoneDialog ForPicker(Picker picker)
		{
			const string cancel = "Cancel";
			Element page = picker;
			while (page != null && !(page is Page))
				page = page.Parent;
			return new PhoneDialog((Page)page, picker.Title, null, picker.Items.Concat(new[] { cancel }), cancel, false, null,
				button => picker.SelectedIndex = button == null || button == cancel ? picker.SelectedIndex : picker.Items.IndexOf(button));
		}

		/// <summary>Answers with the button pressed (null: none) and takes the dialog off the screen.</summary>
		private void Close(string button)
		{
			if (IsAnswered)
				return;
			IsAnswered = true;
			PhonePlatform.CloseDialog(this);
			m_Answer(button);
		}

		#endregion
	}
}
