/*
 * Holds the localized application resources and application bar resources for data binding.
 * ResetResources raises change notifications on both properties so bound UI re-reads the strings,
 * for example after the base class switches language.
 */
using System.Windows;
using Tequila.Phone.Infrastructure.Localization;
using Dravaza.WOTAssistant.Localization;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    /// <summary>
    /// Both resource objects are created once in the constructor and are never replaced afterwards.
    /// </summary>
    public class LocalizationManager : LocalizationManagerBase
    {
        private readonly ApplicationResources _resources;
        private readonly ApplicationBarResources _barResources;

        public LocalizationManager()
        {
            _resources = LocalizableResourcesLocator.CreateApplicationResources();
            _barResources = LocalizableResourcesLocator.CreateApplicationBarResources();
        }

        public ApplicationBarResources ApplicationBar
        {
            get { return _barResources; }
        }

        public ApplicationResources Application
        {
            get { return _resources; }
        }

        /// <summary>
        /// Casts the base Current. It is null when Current is unset or is a different manager type.
        /// </summary>
        public static LocalizationManager CurrentManager
        {
            get { return Current as LocalizationManager; }
        }

        /// <summary>
        /// Only notifies. The objects stay the same, so bindings re-evaluate the existing
        /// resources.
        /// </summary>
        protected override void ResetResources()
        {
            OnPropertyChanged(() => Application);
            OnPropertyChanged(() => ApplicationBar);
        }
    }
}
