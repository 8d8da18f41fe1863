/*
 * Equality comparer that can also match two entities by key alone.
 */
using System.Collections.Generic;

namespace Dravaza.WOTAssistant.Core.DataAccess
{
    public interface IEntityEqualityComparer<T> : IEqualityComparer<T>
    {
        bool EqualsByKey(T x, T y);
    }
}
