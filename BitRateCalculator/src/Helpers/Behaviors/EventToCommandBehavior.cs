/*
 * Turns a named event of the attached view into a command call. On attach, reflection finds the
 * event on the view's runtime type, builds a delegate of that event's handler type bound to
 * OnEvent, and subscribes it. On detach, that stored delegate is removed. While attached, the
 * behavior's BindingContext follows the view's.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers.Behaviors
{
    /// <summary>
    /// Runs Command with the event's args when the attached view raises the event EventName. The
    /// behavior takes the view's BindingContext, so Command can bind to the view's model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View _view;
        private EventInfo _eventInfo;
        /// <summary>
        /// Stored so detach removes exactly the delegate that attach added.
        /// </summary>
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            // Set before the subscription below, as OnViewBindingContextChanged reads it.
            _view = view;
            BindingContext = view.BindingContext;
            view.BindingContextChanged += OnViewBindingContextChanged;

            // EventName must already be set and name a public event of the view's runtime type,
            // such as "ItemTapped" on a ListView.
            _eventInfo = view.GetType().GetRuntimeEvent(EventName);
            // OnEvent takes (object, EventArgs), so binding works for handler types whose args
            // derive from EventArgs, such as EventHandler<ItemTappedEventArgs>.
            _handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(view, _handler);
        }

        protected override void OnDetachingFrom(View view)
        {
            _eventInfo.RemoveEventHandler(view, _handler);
            view.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(view);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // The raw event args are the parameter to both CanExecute and Execute; a null Command
            // does nothing.
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
