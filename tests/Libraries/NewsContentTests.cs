/*
 * Checks the parsing and conversion of news content: the RSS reader, the extraction of an article
 * page and its conversion from XHTML to XAML, and the HTML reader that completes image addresses.
 * Inputs are built in memory from string literals, so no server is needed, and tests that change
 * the culture restore it in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Xunit;

namespace WOTAssistant.Tests.Libraries
{
    public class NewsContentTests
    {
        /// <summary>
        /// The feed has two items whose guids are publication times, so the day of each guid tells
        /// the items apart.
        /// </summary>
        private const string Feed = @"<?xml version=""1.0"" encoding=""utf-8""?>
<rss version=""2.0"">
  <channel>
    <title>Cluster news</title>
    <item>
      <title>First</title>
      <link>http://127.0.0.1/news/1/</link>
      <description>One</description>
      <pubDate>2026-12-01T10:00:00</pubDate>
      <guid>2026-12-01T10:00:00</guid>
    </item>
    <item>
      <title>Second</title>
      <link>http://127.0.0.1/news/2/</link>
      <description>Two</description>
      <pubDate>2026-12-02T10:00:00</pubDate>
      <guid>2026-12-02T10:00:00</guid>
    </item>
  </channel>
</rss>";

        [Fact]
        public void RssFeedGivesEveryItemWithItsFieldsPrettyPrintedOrOnOneLine()
        {
            // Removing the line breaks and indentation between tags lets the reader run on the
            // same feed with and without whitespace text nodes.
            string oneLine = string.Join(string.Empty, Feed.Split('\n').Select(l => l.Trim()));

            foreach (string feed in new[] { Feed, oneLine })
            {
                // RssDeserialize returns a task, and Result waits for it.
                NewsItem[] items = new MemoryStream(Encoding.UTF8.GetBytes(feed)).RssDeserialize().Result.ToArray();

                Assert.Equal(new[] { "First", "Second" }, items.Select(i => i.Title));
                Assert.Equal(new[] { "http://127.0.0.1/news/1/", "http://127.0.0.1/news/2/" }, items.Select(i => i.Link));
                Assert.Equal(new[] { "One", "Two" }, items.Select(i => i.Description));
                Assert.Equal(new[] { 1, 2 }, items.Select(i => i.Guid.Day));
                Assert.Equal(new[] { 1, 2 }, items.Select(i => i.PublicationDate.Day));
            }
        }

        [Fact]
        public void RssDatesInEnglishAreReadWhateverThePhonesLanguage()
        {
            // Swaps the first date for the RFC 1123 form with an English weekday and GMT; it must
            // still be read under the th-TH UI culture, and it comes back as local time.
            string feed = Feed.Replace("<pubDate>2026-12-01T10:00:00</pubDate>", "<pubDate>Tue, 01 Dec 2026 10:00:00 GMT</pubDate>");
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("th-TH");
            try
            {
                NewsItem first = new MemoryStream(Encoding.UTF8.GetBytes(feed)).RssDeserialize().Result.First();

                Assert.Equal(new DateTimeOffset(2026, 12, 1, 10, 0, 0, TimeSpan.Zero).LocalDateTime, first.PublicationDate);
            }
            finally
            {
                CultureInfo.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void ArticleConversionStripsRowsWithAttributesAndNamesTheCurrencyImage()
        {
            // The content part runs from the b-content div up to the footer div. Its table row has
            // a class attribute, and the prices sit in spans named by currency class.
            string page = @"<div class=""b-content"">
<table><tr class=""odd""><td>T-34</td><td>V</td></tr></table>
<p>Price: <span class=""currency-credit"">1 500</span> and <span class=""currency-gold"">250</span></p>
</div><div class=""b-content-footer"">";

            string xaml = XhtmlToXamlConverter.Convert(NewsContentHelper.GetXhtmlContentPart(page, "http://127.0.0.1/"));

            Assert.StartsWith("<Section", xaml);
            Assert.Contains("T-34", xaml);
            // The row with attributes is dropped while its cell text remains, and each currency
            // span names an image after its own class, never one with an empty currency name.
            Assert.DoesNotContain("<tr", xaml);
            Assert.Contains("currency-credit.png", xaml);
            Assert.Contains("currency-gold.png", xaml);
            Assert.DoesNotContain("currency-.png", xaml);
        }

        [Fact]
        public void ArticleConversionKeepsEveryTagAroundAParagraphAndEveryPartOfALinkWithImages()
        {
            string page = @"<div class=""b-content"">
<b><span style=""color: #FF0000""><p>Red and bold</p></span></b>
<p><a href=""http://127.0.0.1/map/"">The map <img src=""/one.png"" /><img src=""/two.png"" /> in full</a></p>
</div><div class=""b-content-footer"">";

            // This time the base address has no trailing slash, unlike in the test above.
            string xaml = XhtmlToXamlConverter.Convert(NewsContentHelper.GetXhtmlContentPart(page, "http://127.0.0.1"));

            // Both the bold and the colored span around the paragraph stay, with the color given
            // as Foreground.
            Assert.Contains("<Bold><Span Foreground=\"#FF0000\">Red and bold</Span></Bold>", xaml);
            // The link is split around its images: the text before them and the text after them
            // each become their own Hyperlink, and both images are kept.
            Assert.Contains(">The map </Hyperlink>", xaml);
            Assert.Contains("/one.png", xaml);
            Assert.Contains("/two.png", xaml);
            Assert.Contains(">in full</Hyperlink>", xaml);
        }

        [Fact]
        public void HtmlArticleGetsTheBaseAddressOnlyBeforeRelativeImages()
        {
            string page = @"<div class=""b-content""><img src=""/one.png"" /><img src=""http://static.example/two.png"" /></div><div class=""b-content-footer"">";

            string content = new HtmlDeserializer(new MemoryStream(Encoding.UTF8.GetBytes(page)), "http://127.0.0.1").Deserialize().ItemContent;

            // Only the relative image gets the base address in front; the absolute one stays as
            // written.
            Assert.Contains("src=\"http://127.0.0.1/one.png\"", content);
            Assert.Contains("src=\"http://static.example/two.png\"", content);
        }
    }
}
