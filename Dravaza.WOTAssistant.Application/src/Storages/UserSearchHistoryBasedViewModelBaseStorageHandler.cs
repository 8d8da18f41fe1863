using Caliburn.Micro;
using Microsoft.Phone.Shell;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Represents the storage handler for the user search history based view models.
    /// </summary>
    /// <typeparam name="T">Type of view model.</typeparam>
    public abstract class UserSearchHistoryBasedViewModelBaseStorageHandler<T>:ScreenStorageHandler<T>
        where T:UserSearchHistoryBasedViewModelBase
    {
        private readonly IPhoneService _phoneService;

        /// <summary>
        /// Represents the method called when the instance is activated.
        /// </summary>
        protected abstract void InstanceActivated(T sender);

        public override void Configure()
        {
            base.Configure();
            // Shared by every search-history page; subclasses must call this base so the
            // display-name id is set too.
            this.Property(e => e.ComparisionType).InPhoneState().RestoreAfterActivation();
        }

        protected UserSearchHistoryBasedViewModelBaseStorageHandler(IPhoneService phoneService)
        {
            _phoneService = phoneService;
        }

        public override void Restore(T instance, StorageMode mode)
        {
            base.Restore(instance, mode);
            // The handler is attached only when resuming from suspension, never on a fresh launch.
            if (_phoneService.StartupMode == StartupMode.Activate)
            {
                instance.Activated += InstanceActivated;    
            }
        }

        void InstanceActivated(object sender, Caliburn.Micro.ActivationEventArgs e)
        {
            var screen = sender as T;
            if (screen == null) return;
            // Detached on first activation so the subclass hook runs at most once per restore.
            screen.Activated -= InstanceActivated;
            InstanceActivated(screen);
        }
    }
}
