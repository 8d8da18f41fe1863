/*
 * Keeps both nicknames of the profile comparison page in phone state and restores them once the
 * page activates. base.Configure runs first so the page is identified by its display name.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles storage of the profile comparision <see cref="ProfilePageViewModel"/>.
    /// </summary>
    public class ProfileComparisionPageViewModelStorageHandler : ScreenStorageHandler<ProfilePageViewModel>
    {
        public override void Configure()
        {
            base.Configure();
            this.Property(x => x.FirstNickname).InPhoneState().RestoreAfterActivation();
            this.Property(x => x.SecondNickname).InPhoneState().RestoreAfterActivation();
        }
    }
}
