/*
 * Holds one page of items; assigning Items replaces the internal list's contents, and null empties
 * it.
 */
using System.Collections.Generic;

namespace Dravaza.WOTAssistant.Domain
{
    public class PagedResult<T>
    {
        public IEnumerable<T> Items { get { return _items; } set { _items.Clear(); if (value != null) _items.AddRange(value); } }

        private readonly List<T> _items = new List<T>();
    }
}
