using Xamarin.Forms;

using BitRateCalculator.Helpers;
using BitRateCalculator.Pages.MISC;

using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace BitRateCalculator
{
	/// <summary>
	/// Base content page class from which all content pages inherit
	/// </summary>
	public abstract class ContentPageBase : ContentPage
	{
		#region Properties

		/// <summary>
		/// The Popup that may have been opened to display instructions on the active page.
		/// </summary>
		protected PopupPage m_instructionPopupObject;

		#endregion
	}
}
