using System.Caching;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="ComparisionSession"/>.
    /// </summary>
    public class ComparisionSessionStorageHandler : StorageHandler<ComparisionSession>
    {
        #region Overrides of StorageHandler<ComparisionSession>

        /// <summary>
        /// Should initialize the property instructions.
        /// </summary>
        public override void Configure()
        {
            // Keying by the type's full name gives exactly one stored entry per session type, so
            // both account ids come back into whichever single instance is restored.
            Id(x => x.GetType().FullName);
            this.Property(x => x.FirstAccountId).InPhoneState();
            this.Property(x => x.SecondAccountId).InPhoneState();
        }

        #endregion
    }
}
