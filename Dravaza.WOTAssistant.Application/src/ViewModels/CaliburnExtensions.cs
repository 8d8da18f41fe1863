/*
 * Runs navigation for a navigator on the UI thread. The arguments and the navigation service are
 * checked at once on the calling thread. The URI builder is then created, attached to the service
 * and navigated from the dispatcher.
 */
using Caliburn.Micro;
using System;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    internal static class CaliburnExtensions
    {
        /// <summary>
        /// Navigate with specifying uri with NavigationService.
        /// </summary>		
        public static void NavigateOnUIThread<T>(this INavigator navigator, Func<UriBuilder<T>> uriBuilder)
        {
            #region Validation
            if (navigator == null)
            {
                throw new ArgumentNullException("navigator");
            }

            if (uriBuilder == null)
            {
                throw new ArgumentNullException("uriBuilder");
            }

            if (navigator.NavigationService == null)
            {
                throw new InvalidOperationException(); // Application is shutting down...
            }
            #endregion

            Execute.OnUIThread(() =>
            {
                // An InvalidOperationException raised while building the URI or navigating is
                // caught and ignored; other exceptions are not caught here.
                try
                {
                    var uriBuilderWithAttachedNavigationService = uriBuilder().AttachTo(navigator.NavigationService);
                    // A navigator that is also a screen navigates only while it is active, and an
                    // inactive screen's request is dropped without notice. A navigator that is not
                    // a screen always navigates.
                    if (navigator is IScreen)
                    {
                        if ((navigator as IScreen).IsActive) // current screen is active
                        {
                            uriBuilderWithAttachedNavigationService.Navigate();
                        }
                        else
                        {
                            // error - parent of conductor doesn't active 
                        }
                    }
                    else
                    {
                        uriBuilderWithAttachedNavigationService.Navigate();
                    }
                }
                catch (InvalidOperationException)
                {
                    // it is OK, navigation to some screen doesn't allow now
                }
            });
        }
    }
}
