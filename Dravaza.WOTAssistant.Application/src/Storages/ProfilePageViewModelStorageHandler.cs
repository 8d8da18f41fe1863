/*
 * Keeps the profile page's selected statistics period in phone state and restores it after
 * activation, while the base configuration identifies the page by display name.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels.Profile;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="ProfilePageViewModel"/>.
    /// </summary>
    public class ProfilePageViewModelStorageHandler : ScreenStorageHandler<ProfilePageViewModel>
    {
        public override void Configure()
        {
            base.Configure();
            this.Property(x => x.CurrentStatisticsPeriod).InPhoneState().RestoreAfterActivation();
        }
    }
}
