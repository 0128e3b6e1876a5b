// Replacement of the Rg.Plugins.Popup package, written from its callers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The app's stack of open popups, the last one on top. Pushing and popping raise the popup's
    /// appearing and disappearing as a navigation would; the page below is left as it is.
    /// </summary>
    public sealed class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        private PopupNavigation()
        {
            PopupStack = _popupStack.AsReadOnly();
        }

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// The open popups, the bottom one first.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>
        /// Puts the page on top of the stack; there is no animation to run.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the top popup; the task fails when none is open.
        /// </summary>
        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                return Task.FromException(new InvalidOperationException("No popup page is open."));
            }
            Remove(_popupStack.Count - 1);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes every open popup, the top one first.
        /// </summary>
        public Task PopAllAsync(bool animate = true)
        {
            while (_popupStack.Count > 0)
            {
                Remove(_popupStack.Count - 1);
            }
            return Task.CompletedTask;
        }

        private void Remove(int index)
        {
            PopupPage page = _popupStack[index];
            _popupStack.RemoveAt(index);
            page.SendDisappearing();
        }
    }
}
