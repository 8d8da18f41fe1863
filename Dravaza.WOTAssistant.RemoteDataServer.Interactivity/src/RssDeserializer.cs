using System;
using System.Collections.Generic;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain;
using System.Xml;
using System.IO;
using System.Globalization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    /// <summary>
    /// Reads an RSS feed into NewsItem objects, one per item element, keeping title, link,
    /// description, pubDate and guid.
    /// </summary>
    public class RssDeserializer
    {
        private const string StartDiv = "<div>";
        private const string EndDiv = "</div>";

        private readonly Stream _inputStream;

        public RssDeserializer(Stream inputStream)
        {
            if (inputStream == null)
                throw new ArgumentNullException("inputStream");

            _inputStream = inputStream;
        }

        /// <summary>
        /// The XmlReader is disposed when reading ends, which may also close the given stream. The
        /// feed can therefore be read only once per instance.
        /// </summary>
        public IEnumerable<NewsItem> Deserialize()
        {
            using (XmlReader xmlReader = XmlReader.Create(_inputStream))
            {
                var newsItems = new List<NewsItem>();

                // Elements such as the channel's own title appear outside any item, and this flag
                // keeps them from being copied into an entry.
                bool itemNodeOpened = false;

                var newsItem = new NewsItemData();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name == "item")
                        {
                            // A fresh object for each item keeps fields of one entry from carrying
                            // into the next.
                            newsItem = new NewsItemData();
                            itemNodeOpened = true;
                        }
                        else if (xmlReader.Name == "title" && itemNodeOpened != false)
                        {
                            // ReadString stops on the end tag, so the next Read starts right after
                            // this element and no sibling is skipped.
                            newsItem.Title = xmlReader.ReadString();
                        }
                        else if (xmlReader.Name == "link" && itemNodeOpened != false)
                        {
                            newsItem.Link = xmlReader.ReadString();
                        }

                        else if (xmlReader.Name == "description" && itemNodeOpened != false)
                        {
                            newsItem.Description = xmlReader.ReadString();
                            if (!string.IsNullOrEmpty(newsItem.Description))
                            {
                                newsItem.Description = ParseDescription(newsItem.Description);
                            }
                        }

                        else if (xmlReader.Name == "pubDate" && itemNodeOpened != false)
                        {
                            string pubDate = xmlReader.ReadString();
                            newsItem.PublicationDate = ParseDateTime(pubDate);
                        }
                        else if (xmlReader.Name == "guid")
                        {
                            if (itemNodeOpened)
                            {
                                string guid = xmlReader.ReadString();
                                // The guid text goes through the same date parsing as pubDate;
                                // text that does not parse becomes the current time.
                                newsItem.Guid = ParseDateTime(guid);
                            }
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (xmlReader.Name == "item")
                        {
                            if (itemNodeOpened)
                            {
                                itemNodeOpened = false;
                                // An entry is added only at its closing tag, so an item cut off at
                                // the end of the stream is dropped.
                                newsItems.Add(newsItem.ToNewsItem());
                            }
                        }
                    }
                }
                return newsItems;
            }
        }

        /// <summary>
        /// Keeps only the text between the first "&lt;div&gt;" and the first "&lt;/div&gt;". The
        /// opening tag is matched ignoring case, the closing one by culture-sensitive search. For
        /// "&lt;div&gt;abc&lt;/div&gt;", start is 5, end is 8, and the result is "abc".
        /// </summary>
        private static string ParseDescription(string description)
        {
            // When "<div>" is missing, IndexOf gives -1 and adding 5 yields 4, so a found tag
            // gives a start of at least 5.
            int startDivIndex = description.IndexOf(StartDiv, StringComparison.OrdinalIgnoreCase) + StartDiv.Length;
            int endDivIndex = description.IndexOf(EndDiv);

            // An empty div, or a closing tag before the opening one, leaves the description
            // unchanged.
            if (startDivIndex >= StartDiv.Length && endDivIndex != -1 && (endDivIndex - startDivIndex) > 0)
            {
                description = description.Substring(startDivIndex, endDivIndex - startDivIndex);
            }

            return description;
        }

        /// <summary>
        /// Parses using the invariant culture, as feed dates carry English day and month names
        /// whatever the phone's UI culture. Text that cannot be parsed becomes the local current
        /// time instead of throwing, so one bad date does not stop the whole feed.
        /// </summary>
        private static DateTime ParseDateTime(string dateString)
        {
            DateTime result;
            if (!DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                result = DateTime.Now;

            return result;
        }
    }
}
