/*
 * Read-only view of one RSS item: title, link, description, publication time and Guid.
 */
using System;

namespace Dravaza.WOTAssistant.Domain.Rss
{
    public interface IRssFeed
    {
        string Title { get; }
        string Link { get; }
        string Description { get; }
        DateTime PublicationDate { get; }
        DateTime Guid { get; }
    }
}
