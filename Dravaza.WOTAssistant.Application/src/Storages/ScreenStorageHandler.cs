using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Generic screen storage handler.
    /// </summary>
    /// <typeparam name="T"> Screen with message.</typeparam>
    public abstract class ScreenStorageHandler<T>:StorageHandler<T>
        where T:Screen
    {
        public override void Configure()
        {
            // Entries are keyed by display name, so two screens of the same type with the same
            // display name share stored state.
            Id(x => x.DisplayName);
        }
    }
}
