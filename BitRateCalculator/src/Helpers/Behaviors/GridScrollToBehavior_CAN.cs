/*
 * Scrolls the attached list whenever the classic CAN results model raises its static CANCellOpened
 * event. Attach keeps the list and subscribes; detach unsubscribes before dropping the list.
 */
using System;
using BitRateCalculator.Pages;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers.Behaviors
{
    /// <summary>
    /// Scrolls the classic CAN results list to the match whose details were opened.
    /// </summary>
    public class GridScrollToBehavior_CAN : Behavior<ListView>
    {
        private ListView _listView;

        protected override void OnAttachedTo(ListView listView)
        {
            base.OnAttachedTo(listView);
            _listView = listView;
            Page5_CAN_Config_ViewModel.CANCellOpened += OnCellOpened;
        }

        protected override void OnDetachingFrom(ListView listView)
        {
            Page5_CAN_Config_ViewModel.CANCellOpened -= OnCellOpened;
            _listView = null;
            base.OnDetachingFrom(listView);
        }

        private void OnCellOpened(object sender, EventArgs e)
        {
            // The sender is ignored, so every attached list hears the event, and only a list bound
            // to this model type scrolls, to its own SelectedMatch, without animation.
            if (_listView.BindingContext is Page5_CAN_Config_ViewModel model)
            {
                _listView.ScrollTo(model.SelectedMatch, ScrollToPosition.MakeVisible, false);
            }
        }
    }
}
