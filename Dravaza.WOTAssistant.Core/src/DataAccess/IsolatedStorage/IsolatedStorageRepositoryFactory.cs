/*
 * Creates isolated storage repositories. All of them share one logger factory, and each gets its
 * own new comparer instance.
 */
using Tequila.Phone.Infrastructure.Logging;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    public sealed class IsolatedStorageRepositoryFactory : IIsolatedStorageRepositoryFactory
    {
        #region Constructors and Destructors

        public IsolatedStorageRepositoryFactory(ILoggerFactory loggerFactory)
        {
            // A null logger factory is replaced here, so every created repository receives a
            // non-null one.
            _loggerFactory = loggerFactory ?? new DefaultLoggerFactory();
        }

        #endregion

        #region Public Methods and Operators

        public IIsolatedStorageRepository<TType> CreateRepository<TType, TComparer>()
            where TType : class
            where TComparer : class, IEntityEqualityComparer<TType>, new()
        {
            // Each call builds a separate repository, so two repositories for one type hold
            // separate lists over the same file.
            return new IsolatedStorageRepository<TType>(_loggerFactory, new TComparer());
        }

        #endregion

        #region Fields

        private readonly ILoggerFactory _loggerFactory;

        #endregion
    }
}
