/*
 * Queryable entity store contract with single and bulk save, single and bulk removal, and
 * clearing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dravaza.WOTAssistant.Core.DataAccess
{
    public interface IRepository<T> : IQueryable<T>
    {
        void Save(T entity);
        void SaveRange(IEnumerable<T> entities);
        void Remove(IEnumerable<T> entities);
        void Remove(T entity);
        void RemoveAll();
    }
}
