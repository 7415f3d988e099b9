/*
 * Links a view's event, chosen by name, to a bound ICommand. When attached it finds the event by
 * reflection, builds a delegate of that event's own handler type pointing at OnEventRaised, and
 * subscribes it; when detached it removes that same delegate. EventName is read only when
 * attaching, so it must be set before the behavior is added to the view.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName. The command gets
    /// CommandParameter, or the event's arguments when no parameter is set.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        #region Bindable Properties

        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        #endregion

        #region Fields

        private EventInfo m_EventInfo;
        private Delegate m_Handler;

        #endregion

        #region Bindable Properties GET SET

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        #endregion

        #region Override Methods

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // With no event name the behavior still attaches and shares the binding context, but
            // it listens to nothing.
            if (string.IsNullOrEmpty(EventName))
                return;

            // The event is looked up on the view's runtime type, so an event of a subclass is
            // found; a name that matches no event throws when attaching.
            m_EventInfo = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"EventToCommandBehavior: can't register the '{EventName}' event.");
            // The delegate is kept because removing a handler needs the same instance that was
            // added.
            m_Handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised)).CreateDelegate(m_EventInfo.EventHandlerType, this);
            m_EventInfo.AddEventHandler(bindable, m_Handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // m_EventInfo is null when no event was hooked, so nothing is removed then.
            m_EventInfo?.RemoveEventHandler(bindable, m_Handler);
            m_EventInfo = null;
            m_Handler = null;
            base.OnDetachingFrom(bindable);
        }

        #endregion

        #region Event Handler

        private void OnEventRaised(object sender, EventArgs eventArgs)
        {
            // With no CommandParameter set, the command gets the event's own arguments.
            var parameter = CommandParameter ?? eventArgs;
            // A null command, or CanExecute returning false, skips the call.
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }

        #endregion
    }
}
