/*
 * Registers four login-page properties with Caliburn.Micro's storage handler so each is kept in
 * phone state and restored after the screen activates, letting a resumed page show the same user
 * name, password, cluster and remember flag.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    public class LoginPageViewModelStorageHandler : ScreenStorageHandler<LoginPageViewModel>
    {
        public override void Configure()
        {
            base.Configure();

            this.Property(x => x.UserName)
                .InPhoneState()
                .RestoreAfterActivation();

            this.Property(x => x.UserPassword)
                .InPhoneState()
                .RestoreAfterActivation();

            this.Property(x => x.CurrentCluster)
                .InPhoneState()
                .RestoreAfterActivation();

            this.Property(x => x.ShouldRememberUser)
                .InPhoneState()
                .RestoreAfterActivation();
        }
    }
}
