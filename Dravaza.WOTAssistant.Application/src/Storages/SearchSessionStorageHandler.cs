using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="SearchSession"/> instance.
    /// </summary>
    public class SearchSessionStorageHandler : StorageHandler<SearchSession>
    {
        #region Overrides of StorageHandler<SearchSession>

        /// <summary>
        /// Should initialize the property instructions.
        /// </summary>
        public override void Configure()
        {
            // One stored entry per session type; query text and search mode are kept across
            // suspension.
            Id(x => x.GetType().FullName);
            this.Property(x => x.QueryText).InPhoneState();
            this.Property(x => x.Mode).InPhoneState();
        }

        #endregion
    }
}
