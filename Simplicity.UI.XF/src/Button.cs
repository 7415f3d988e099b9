/*
 * Swaps the button's Style for DisabledStyle while it is disabled and puts the saved style back
 * when it is enabled again or DisabledStyle is cleared. UpdateStyle runs both when IsEnabled
 * changes and when DisabledStyle changes, and the two fields below carry the saved style between
 * those calls.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="Xamarin.Forms.Button"/> that takes DisabledStyle while it is disabled and its
    /// own Style back when enabled again.
    /// </summary>
    public class Button : Xamarin.Forms.Button
    {
        public static readonly BindableProperty DisabledStyleProperty = BindableProperty.Create(
            propertyName: nameof(DisabledStyle),
            returnType: typeof(Style),
            declaringType: typeof(Button),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((Button)bindable).UpdateStyle());

        private Style m_EnabledStyle;
        private bool m_IsDisabledStyleApplied;

        public Style DisabledStyle
        {
            get { return (Style)GetValue(DisabledStyleProperty); }
            set { SetValue(DisabledStyleProperty, value); }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == IsEnabledProperty.PropertyName)
                UpdateStyle();
        }

        private void UpdateStyle()
        {
            if (!IsEnabled && DisabledStyle != null)
            {
                // The style is saved only on the first swap; a second run while still disabled,
                // such as DisabledStyle changing, would otherwise save DisabledStyle as the
                // enabled style.
                if (!m_IsDisabledStyleApplied)
                    m_EnabledStyle = Style;
                m_IsDisabledStyleApplied = true;
                Style = DisabledStyle;
            }
            else if (m_IsDisabledStyleApplied)
            {
                // This is reached when enabled again or when DisabledStyle becomes null while
                // disabled; the flag keeps a button that never took DisabledStyle from being given
                // the still null saved style.
                m_IsDisabledStyleApplied = false;
                Style = m_EnabledStyle;
            }
        }
    }
}
