// Stand-in for the Android host: the phone's touch screen (what Xamarin.Forms.Platform.Android's
// renderers draw and the touches they pass on), as text with numbered items and typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;

namespace PhoneHost
{
	/// <summary>
	/// Shows the current page as text: its title, then its labels, entries, buttons, switches, list
	/// items ... numbered, or the open dialog or popup over it; and carries out the user's commands
	/// on those numbers: tap N, type N text, back, link URL, sleep, resume, offline, online, quit.
	/// </summary>
	/// <remarks>
	/// Numbers refer to the last <see cref="Render"/>. Call it and the commands on the UI thread
	/// (the thread that pumps <see cref="PhonePlatform"/>).
	/// </remarks>
	public class PhoneScreen
	{
		#region Fields

		/// <summary>What the commands are, shown for a command the screen doesn't know.</summary>
		public const string Help = "commands: tap N | type N text | back | link URL | sleep | resume | offline | online | quit";

		private readonly List<ScreenItem> m_Items = new List<ScreenItem>();
		private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> m_ItemContents = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

		#endregion

		#region Properties

		/// <summary>The numbered items of the last render.</summary>
		public IReadOnlyList<ScreenItem> Items => m_Items;

		/// <summary>The title of the last render.</summary>
		public string Title { get; private set; }

		#endregion

		#region Methods

		/// <summary>Renders the screen as text and numbers its items for the commands.</summary>
		public string Render()
		{
			m_Items.Clear();
			List<Page> shown = PhonePlatform.ShownPages.ToList();
			List<Page> popups = (PhonePlatform.PopupStack?.Invoke() ?? Enumerable.Empty<Page>()).ToList();
			List<Page> pages = shown.TakeWhile(page => !popups.Contains(page)).ToList();
			if (pages.Count == 0)
			{
				Title = null;
				return "=== (no page) ===";
			}
			Title = TitleOf(pages);

			StringBuilder text = new StringBuilder();
			text.AppendLine($"=== {Title} ===");
			PhoneDialog dialog = PhonePlatform.Dialog;
			if (dialog != null)
			{
				RenderDialog(dialog, text);
			}
			else
			{
				Page popup = popups.LastOrDefault();
				if (popup != null)
				{
					pages = shown.SkipWhile(page => page != popup).ToList();
					text.AppendLine($"--- popup: {TitleOf(pages)} ---");
				}
				RenderPages(pages);
			}
			foreach (ScreenItem item in m_Items)
				text.AppendLine(item.ToString());
			return text.ToString();
		}

		/// <summary>The item with this number in the last render.</summary>
		public ScreenItem Item(int number)
		{
			if (number < 1 || number > m_Items.Count)
				throw new ArgumentOutOfRangeException(nameof(number), $"There is no item {number} on the screen.");
			return m_Items[number - 1];
		}

		/// <summary>The first item of the last render whose text is <paramref name="text"/> (else the first that contains it).</summary>
		public ScreenItem Item(string text)
		{
			return m_Items.FirstOrDefault(item => item.Text == text)
				?? m_Items.FirstOrDefault(item => item.Text.Contains(text))
				?? throw new ArgumentException($"There is no \"{text}\" on the screen.", nameof(text));
		}

		/// <summary>Taps the numbered item.</summary>
		public void Tap(int number)
		{
			Item(number).Tap();
		}

		/// <summary>Taps the item showing this text.</summary>
		public void Tap(string text)
		{
			Item(text).Tap();
		}

		/// <summary>Types into the numbered item.</summary>
		public void Type(int number, string text)
		{
			Item(number).Type(text);
		}

		/// <summary>
		/// The back key: closes the open dialog, else the page on top handles it (a navigation page
		/// goes back); if it doesn't, a modal page is closed.
		/// </summary>
		public void Back()
		{
			if (PhonePlatform.Dialog != null)
			{
				PhonePlatform.Dialog.Dismiss();
				return;
			}
			Application application = Application.Current;
			IReadOnlyList<Page> modals = application.NavigationProxy.ModalStack;
			Page root = modals.Count > 0 ? modals[modals.Count - 1] : application.MainPage;
			if (!root.SendBackButtonPressed() && modals.Count > 0)
				application.NavigationProxy.PopModalAsync();
		}

		/// <summary>
		/// Carries out one command line. Returns a line to show the user (help, or what happened), or
		/// null. A bad number or text throws ArgumentException/FormatException; the app's own
		/// exceptions from what the command touched pass through too.
		/// </summary>
		public string Execute(string line)
		{
			string[] words = (line ?? string.Empty).Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return null;
			Application application = Application.Current;
			switch (words[0].ToLowerInvariant())
			{
				case "tap" when words.Length == 2:
					Tap(int.Parse(words[1], CultureInfo.InvariantCulture));
					return null;
				case "type" when words.Length >= 2:
					Type(int.Parse(words[1], CultureInfo.InvariantCulture), words.Length > 2 ? words[2] : string.Empty);
					return null;
				case "back" when words.Length == 1:
					Back();
					return null;
				case "link" when words.Length == 2:
					application.SendOnAppLinkRequestReceived(new Uri(words[1]));
					return null;
				case "sleep" when words.Length == 1:
					application.SendSleep();
					return "(the app is in the background)";
				case "resume" when words.Length == 1:
					application.SendResume();
					return null;
				case "offline" when words.Length == 1:
					Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
					return "(the phone has no network)";
				case "online" when words.Length == 1:
					Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
					return "(the phone is on the internet)";
				case "quit" when words.Length == 1:
					application.SendSleep();
					PhonePlatform.RequestQuit();
					return null;
				default:
					return Help;
			}
		}

		/// <summary>
		/// Lets a subclass show an element its own way (a control whose native renderer adds
		/// touches). Returns true when it added the element's items itself.
		/// </summary>
		protected virtual bool AddItems(Element element, bool isPartOfItem)
		{
			return false;
		}

		/// <summary>Adds a numbered item; <paramref name="tap"/>/<paramref name="type"/> null when it takes none.</summary>
		protected void AddItem(string kind, string text, BindableObject element, Action tap, Action<string> type = null)
		{
			m_Items.Add(new ScreenItem(m_Items.Count + 1, kind, text, element, tap, type));
		}

		/// <summary>Adds the items of an element and what it holds; labels of an item already listed are left out.</summary>
		protected void Walk(Element element, bool isPartOfItem)
		{
			if (element is VisualElement visual)
			{
				if (!visual.IsVisible || visual.Opacity <= 0)
					return;
				PhonePlatform.EnableElement(visual);
			}
			if (AddItems(element, isPartOfItem))
				return;
			switch (element)
			{
				case Label label:
					AddLabel(label, isPartOfItem);
					return;
				case Button button:
					AddItem("button", Transform(button.Text, button.TextTransform) + Disabled(button), button, CanTouch(button) ? button.SendClicked : (Action)null);
					return;
				case ImageButton imageButton:
					AddItem("button", ImageName(imageButton.Source) + Disabled(imageButton), imageButton, CanTouch(imageButton) ? imageButton.SendClicked : (Action)null);
					return;
				case InputView input:
					AddItem("entry", InputText(input) + Disabled(input), input, null, CanTouch(input) ? text => TypeInto(input, text) : (Action<string>)null);
					return;
				case Picker picker:
					AddItem("picker", $"{picker.Title} = {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null)} ({string.Join(", ", picker.Items)})", picker, null, CanTouch(picker) ? text => Select(picker, text) : (Action<string>)null);
					return;
				case DatePicker datePicker:
					AddItem("date", datePicker.Date.ToString(datePicker.Format), datePicker, null, CanTouch(datePicker) ? text => datePicker.Date = DateTime.Parse(text, CultureInfo.InvariantCulture) : (Action<string>)null);
					return;
				case Switch toggle:
					AddItem("switch", toggle.IsToggled ? "on" : "off", toggle, CanTouch(toggle) ? () => toggle.IsToggled = !toggle.IsToggled : (Action)null);
					return;
				case CheckBox check:
					// The Android renderer of the app's CustomCheckBox raises its Clicked after the tap toggles it.
					AddItem("checkbox", check.IsChecked ? "[x]" : "[ ]", check, CanTouch(check) ? () => { check.IsChecked = !check.IsChecked; (check as PriroTix.UI.CustomRenderers.CustomCheckBox)?.RaiseClickEvent(check, EventArgs.Empty); } : (Action)null);
					return;
				case ActivityIndicator indicator:
					if (indicator.IsRunning)
						AddItem("busy", "...", indicator, null);
					return;
				case WebView web:
					AddItem("web", (web.Source as UrlWebViewSource)?.Url ?? "(page)", web, null);
					return;
				case ListView list:
					AddListView(list);
					return;
				case ItemsView items:
					AddItemsView(items);
					return;
			}
			if (element is View view && TapOf(view) is Action tap)
			{
				AddItem("tap", TextOf(view), view, tap);
				isPartOfItem = true;
			}
			foreach (Element child in ((IElementController)element).LogicalChildren)
				Walk(child, isPartOfItem);
		}

		/// <summary>The items of the shown pages: tabs, title views and toolbar items of each, then the innermost page's content.</summary>
		private void RenderPages(List<Page> pages)
		{
			foreach (Page page in pages)
			{
				if (page is TabbedPage tabbed)
				{
					foreach (Page tab in tabbed.Children)
						AddItem("tab", tab.Title + (tab == tabbed.CurrentPage ? " (current)" : string.Empty), tab, () => tabbed.CurrentPage = tab);
				}
				if (page is NavigationPage navigation && navigation.CurrentPage != null && NavigationPage.GetHasNavigationBar(navigation.CurrentPage)
					&& NavigationPage.GetTitleView(navigation.CurrentPage) is View titleView)
				{
					Walk(titleView, false);
				}
				foreach (ToolbarItem toolbarItem in page.ToolbarItems)
					AddItem("toolbar", toolbarItem.Text, toolbarItem, toolbarItem.IsEnabled ? ((IMenuItemController)toolbarItem).Activate : (Action)null);
			}
			Walk(pages[pages.Count - 1], false);
		}

		/// <summary>The items of a dialog: its message, the prompt's text field and the buttons.</summary>
		private void RenderDialog(PhoneDialog dialog, StringBuilder text)
		{
			text.AppendLine($"--- dialog: {dialog.Title} ---");
			if (!string.IsNullOrEmpty(dialog.Message))
				AddItem("label", dialog.Message, dialog.Page, null);
			if (dialog.IsPrompt)
				AddItem("entry", $"\"{dialog.Text}\"", dialog.Page, null, typed => dialog.Text = typed);
			foreach (string button in dialog.Buttons)
				AddItem("button", button, dialog.Page, () => dialog.Press(button));
		}

		/// <summary>A label, tappable if it has a tap gesture, and its tappable spans as links.</summary>
		private void AddLabel(Label label, bool isPartOfItem)
		{
			Action tap = TapOf(label);
			if (!isPartOfItem || tap != null)
				AddItem("label", LabelText(label), label, tap);
			foreach (Span span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
			{
				TapGestureRecognizer recognizer = span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
				if (recognizer != null)
					AddItem("link", span.Text, span, CanTouch(label) ? () => recognizer.SendTapped(label) : (Action)null);
			}
		}

		/// <summary>A list view's header, rows (by group when grouped) and footer; a tap on a row taps it as Android's list does.</summary>
		private void AddListView(ListView list)
		{
			if (list.HeaderElement != null)
				Walk(list.HeaderElement, false);
			ITemplatedItemsList<Cell> rows = list.TemplatedItems;
			if (list.IsGroupingEnabled)
			{
				for (int group = 0; group < rows.Count; group++)
				{
					ITemplatedItemsList<Cell> groupRows = rows.GetGroup(group);
					if (groupRows.HeaderContent != null)
						AddCell(groupRows.HeaderContent, null, "group");
					for (int row = 0; row < groupRows.Count; row++)
					{
						int groupIndex = group, rowIndex = row;
						Cell cell = groupRows[row];
						AddCell(cell, list.IsEnabled ? () => list.NotifyRowTapped(groupIndex, rowIndex, cell) : (Action)null);
					}
				}
			}
			else
			{
				for (int row = 0; row < rows.Count; row++)
				{
					int rowIndex = row;
					Cell cell = rows[row];
					AddCell(cell, list.IsEnabled ? () => list.NotifyRowTapped(rowIndex, cell) : (Action)null);
				}
			}
			if (list.FooterElement != null)
				Walk(list.FooterElement, false);
		}

		/// <summary>One list row (or group header): its texts as an item, then what in it can be touched.</summary>
		private void AddCell(Cell cell, Action tap, string kind = "item")
		{
			tap = cell.IsEnabled ? tap : null;
			switch (cell)
			{
				case TextCell textCell:
					AddItem(kind, string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : $"{textCell.Text} | {textCell.Detail}", cell, tap);
					break;
				case SwitchCell switchCell:
					AddItem("switch", $"{switchCell.Text}: {(switchCell.On ? "on" : "off")}", cell, cell.IsEnabled ? () => switchCell.On = !switchCell.On : (Action)null);
					break;
				case EntryCell entryCell:
					AddItem("entry", $"{entryCell.Label}: \"{entryCell.Text}\" ({entryCell.Placeholder})", cell, null, cell.IsEnabled ? text => { entryCell.Text = text; entryCell.SendCompleted(); } : (Action<string>)null);
					break;
				case ViewCell viewCell when viewCell.View != null:
					if (!viewCell.View.IsVisible)
						break;
					AddItem(kind, TextOf(viewCell.View), cell, tap);
					Walk(viewCell.View, true);
					break;
			}
		}

		/// <summary>
		/// A collection view's header, items (their content made from the item template, kept while
		/// the item is in the source) or empty view, and footer. A tap on an item selects it when the
		/// view selects, else taps the item's own gesture.
		/// </summary>
		private void AddItemsView(ItemsView view)
		{
			StructuredItemsView structured = view as StructuredItemsView;
			if (structured != null)
				AddHeaderOrFooter(structured.Header);

			List<object> items = view.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
			Dictionary<object, View> contents = m_ItemContents.GetOrCreateValue(view);
			foreach (object gone in contents.Keys.Where(item => !items.Contains(item)).ToList())
			{
				view.RemoveLogicalChild(contents[gone]);
				contents.Remove(gone);
			}
			if (items.Count == 0)
			{
				AddHeaderOrFooter(view.EmptyView);
			}
			SelectableItemsView selectable = view as SelectableItemsView;
			foreach (object item in items)
			{
				if (!contents.TryGetValue(item, out View content))
				{
					DataTemplate template = view.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : view.ItemTemplate;
					content = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
					content.BindingContext = item;
					view.AddLogicalChild(content);
					contents[item] = content;
				}
				if (!content.IsVisible)
					continue;
				Action tap = selectable != null && selectable.SelectionMode != SelectionMode.None && view.IsEnabled ? () => Select(selectable, item) : TapOf(content);
				AddItem("item", TextOf(content), content, tap);
				Walk(content, true);
			}
			if (structured != null)
				AddHeaderOrFooter(structured.Footer);
		}

		/// <summary>A header, footer or empty view given as a view or as text.</summary>
		private void AddHeaderOrFooter(object headerOrFooter)
		{
			if (headerOrFooter is View view)
				Walk(view, false);
			else if (headerOrFooter != null)
				AddItem("label", headerOrFooter.ToString(), null, null);
		}

		/// <summary>Selects an item as a tap on it does: the one selected item, or one more or less of many.</summary>
		private static void Select(SelectableItemsView view, object item)
		{
			if (view.SelectionMode == SelectionMode.Single)
				view.SelectedItem = item;
			else if (view.SelectedItems.Contains(item))
				view.SelectedItems.Remove(item);
			else
				view.SelectedItems.Add(item);
		}

		/// <summary>Picks the picker's item shown as <paramref name="text"/>.</summary>
		private static void Select(Picker picker, string text)
		{
			int index = picker.Items.IndexOf(text);
			if (index < 0)
				throw new ArgumentException($"The picker has no item \"{text}\".", nameof(text));
			picker.SelectedIndex = index;
		}

		/// <summary>Types as the keyboard does: the field gets focus, takes the text (cut to its length), then done is pressed and it loses focus.</summary>
		private static void TypeInto(InputView input, string text)
		{
			input.SetValue(VisualElement.IsFocusedPropertyKey, true);
			input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
			switch (input)
			{
				case Entry entry:
					entry.SendCompleted();
					break;
				case SearchBar searchBar:
					searchBar.OnSearchButtonPressed();
					break;
			}
			input.SetValue(VisualElement.IsFocusedPropertyKey, false);
			(input as Editor)?.SendCompleted();
		}

		/// <summary>What a tap on a view with tap gestures does (its single-tap gestures, else its first), or null.</summary>
		private static Action TapOf(View view)
		{
			List<TapGestureRecognizer> recognizers = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
			if (recognizers.Count == 0 || !CanTouch(view))
				return null;
			List<TapGestureRecognizer> singleTaps = recognizers.Where(recognizer => recognizer.NumberOfTapsRequired <= 1).ToList();
			return () => (singleTaps.Count > 0 ? singleTaps : recognizers.Take(1)).ToList().ForEach(recognizer => recognizer.SendTapped(view));
		}

		/// <summary>True if touches reach the element.</summary>
		private static bool CanTouch(VisualElement element)
		{
			return element.IsEnabled && !element.InputTransparent;
		}

		/// <summary>" (disabled)" for an element that takes no touches.</summary>
		private static string Disabled(VisualElement element)
		{
			return CanTouch(element) ? string.Empty : " (disabled)";
		}

		/// <summary>The title: the innermost shown page's, else the nearest outer one that has one.</summary>
		private static string TitleOf(List<Page> pages)
		{
			return pages.Select(page => page.Title).LastOrDefault(title => !string.IsNullOrEmpty(title)) ?? pages[pages.Count - 1].GetType().Name;
		}

		/// <summary>The texts an item shows (labels, buttons, fields), joined; its images' names if it shows no text.</summary>
		private static string TextOf(Element element)
		{
			List<string> texts = new List<string>();
			List<string> images = new List<string>();
			CollectTexts(element, texts, images);
			return texts.Count > 0 ? string.Join(" | ", texts) : images.Count > 0 ? "image " + string.Join(", ", images) : string.Empty;
		}

		/// <summary>Collects the shown texts and image names of an element and what it holds.</summary>
		private static void CollectTexts(Element element, List<string> texts, List<string> images)
		{
			if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
				return;
			string text = element switch
			{
				Label label => LabelText(label),
				Button button => Transform(button.Text, button.TextTransform),
				InputView input => InputText(input),
				_ => null
			};
			if (!string.IsNullOrWhiteSpace(text))
				texts.Add(text);
			if (element is Image image)
				images.Add(ImageName(image.Source));
			if (text == null)
			{
				foreach (Element child in ((IElementController)element).LogicalChildren)
					CollectTexts(child, texts, images);
			}
		}

		/// <summary>A label's text as shown: its spans, or its text with its text transform.</summary>
		private static string LabelText(Label label)
		{
			return label.FormattedText != null ? label.FormattedText.ToString() : Transform(label.Text, label.TextTransform);
		}

		/// <summary>A field's text as shown: its text (dots for a password) and its placeholder.</summary>
		private static string InputText(InputView input)
		{
			bool isPassword = input is Entry entry && entry.IsPassword;
			string text = string.IsNullOrEmpty(input.Text) ? string.Empty : $"\"{(isPassword ? new string('*', input.Text.Length) : input.Text)}\" ";
			return $"{text}({input.Placeholder})";
		}

		/// <summary>Text in upper or lower case as its text transform asks.</summary>
		private static string Transform(string text, TextTransform transform)
		{
			switch (transform)
			{
				case TextTransform.Uppercase: return text?.ToUpperInvariant();
				case TextTransform.Lowercase: return text?.ToLowerInvariant();
				default: return text;
			}
		}

		/// <summary>An image's file name or address.</summary>
		private static string ImageName(ImageSource source)
		{
			switch (source)
			{
				case FileImageSource file: return file.File;
				case UriImageSource uri: return uri.Uri?.ToString();
				default: return source == null ? "(none)" : "(image)";
			}
		}

		#endregion
	}
}
