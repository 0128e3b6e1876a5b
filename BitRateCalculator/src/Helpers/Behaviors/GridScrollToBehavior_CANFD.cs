/*
 * Scrolls the attached list whenever the CAN FD results model raises its static CANFDCellOpened
 * event. The list is kept from attach until detach, which unsubscribes before clearing it.
 */
using System;
using BitRateCalculator.Pages.CANFD;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers.Behaviors
{
    /// <summary>
    /// Scrolls the CAN FD results list to the match whose details were opened.
    /// </summary>
    public class GridScrollToBehavior_CANFD : Behavior<ListView>
    {
        private ListView _listView;

        protected override void OnAttachedTo(ListView listView)
        {
            base.OnAttachedTo(listView);
            _listView = listView;
            Page5_CANFD_ViewModel.CANFDCellOpened += OnCellOpened;
        }

        protected override void OnDetachingFrom(ListView listView)
        {
            Page5_CANFD_ViewModel.CANFDCellOpened -= OnCellOpened;
            _listView = null;
            base.OnDetachingFrom(listView);
        }

        private void OnCellOpened(object sender, EventArgs e)
        {
            // Any raise reaches every attached list; only one bound to a CAN FD model scrolls, to
            // that model's SelectedMatch, without animation.
            if (_listView.BindingContext is Page5_CANFD_ViewModel model)
            {
                _listView.ScrollTo(model.SelectedMatch, ScrollToPosition.MakeVisible, false);
            }
        }
    }
}
