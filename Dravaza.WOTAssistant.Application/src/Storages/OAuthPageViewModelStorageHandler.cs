/*
 * Keeps the OAuth page's used navigation id in phone state and restores it after activation;
 * base.Configure runs first to set the display name as the storage id.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="OAuthPageViewModel"/>.
    /// </summary>
    public class OAuthPageViewModelStorageHandler : ScreenStorageHandler<OAuthPageViewModel>
    {
        public override void Configure()
        {
            base.Configure();
            this.Property(x => x.UsedNavigationId).InPhoneState().RestoreAfterActivation();
        }
    }
}
