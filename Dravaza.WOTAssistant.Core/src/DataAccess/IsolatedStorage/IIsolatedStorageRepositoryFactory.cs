using System.IO.IsolatedStorage;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    /// <summary>
    /// Create repository from isolated storage
    /// </summary>
    public interface IIsolatedStorageRepositoryFactory
    {
        #region Public Methods and Operators

        /// <summary>
        /// Create isolated storage repository
        /// </summary>
        /// <typeparam name="TType">Entity type</typeparam>
        /// <typeparam name="TComparer">Comparer type</typeparam>
        /// <returns>Instance of isolated storage repository</returns>
        IIsolatedStorageRepository<TType> CreateRepository<TType, TComparer>()
            where TType : class
            where TComparer : class, IEntityEqualityComparer<TType>, new();

        #endregion
    }
}
