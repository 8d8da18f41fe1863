using System;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    /// <summary>
    /// Repository kept in a file of the isolated storage; changes are written when it is disposed.
    /// </summary>
    public interface IIsolatedStorageRepository<T> : IRepository<T>, IDisposable
    {
    }
}
