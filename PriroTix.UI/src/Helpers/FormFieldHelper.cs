/*
 * Finds the last visible input field in a page's validation form. If that field is a RoundedEntry,
 * its keyboard return key is set to show Done and to run the given command.
 */
using PriroTix.UI.CustomRenderers;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
	public class FormFieldHelper
	{
		public void FindSubmitField(Page page, ICommand updateCommand)
		{
			List<VisualElement> fieldList = new List<VisualElement>();

			// The form named "ValidationForm" is tried first, then "ValidationFormUnAuth"; a page
			// with neither named StackLayout is left unchanged.
			StackLayout validationForm = page.FindByName<StackLayout>("ValidationForm") ?? page.FindByName<StackLayout>("ValidationFormUnAuth");

			if (validationForm != null)
			{
				List<View> fullFormFieldList = validationForm.Children.ToList();

				foreach (var field in fullFormFieldList)
				{
					if (field.StyleClass != null)
					{
						// Only the first style class is checked. Only direct children of the form
						// and of each item layout are searched, so fields nested any deeper are
						// never collected.
						if (field.StyleClass[0] == "ValidationItemLayout")
						{
							List<View> childFieldList = ((StackLayout)field)
								.Children.ToList();

							foreach (var item in childFieldList)
							{
								if (item.StyleClass != null)
								{
									if (item.StyleClass[0] == "ValidationField")
									{
										fieldList.Add(item);
									}
								}
							}
						}
					}
				}

				if (fieldList.Count > 0)
				{
					int position = fieldList.Count - 1;
					bool isValid = false;

					// Walks back from the end of the list to the last visible field. Example:
					// fields [A visible, B hidden, C hidden] go from position 2 down to 0 and pick
					// A. If all fields are hidden, the loop stops at 0 with isValid false and no
					// field is changed.
					while (!isValid && position >= 0)
					{
						if (!fieldList[position].IsVisible)
						{
							if (position == 0)
							{
								break;
							}

							position--;
						}
						else
						{
							isValid = true;
							break;
						}
					}

					if (isValid)
					{
						var submitField = fieldList[position];
						if (IsRoundedEntry(submitField) && submitField.IsVisible)
						{
							((RoundedEntry)submitField).ReturnType = ReturnType.Done;
							((RoundedEntry)submitField).ReturnCommand = updateCommand;
						}
					}
				}
			}
		}

		private bool IsRoundedEntry(VisualElement element)
		{
			// Compares the runtime type name, so a subclass of RoundedEntry with a different name
			// does not match.
			return element.GetType().Name == "RoundedEntry";
		}
	}
}
