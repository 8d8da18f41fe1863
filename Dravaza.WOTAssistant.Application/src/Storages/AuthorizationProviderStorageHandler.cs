/*
 * Configures storage for the authorization provider, keyed by its runtime type's full name, with
 * Current kept in phone state.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Infrastructure;

namespace Dravaza.WOTAssistant.Application.Storages
{
    public class AuthorizationProviderStorageHandler : StorageHandler<IAuthorizationProvider>
    {
        public override void Configure()
        {
            Id(x => x.GetType().FullName);
            Property(x => x.Current).InPhoneState();
        }
    }
}
