/*
 * Extracts a news article from an HTML page. The stream is read as UTF-8, and the block from the
 * b-content div to the first b-content-footer div is located. The footer marker is then removed,
 * the base URL is prepended to relative src attributes, and the result is wrapped in a styled
 * body. Without that block, ItemContent is left unset.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	public class HtmlDeserializer
	{
		/// <summary>
		/// Quotes may appear raw or as &amp;quot; or &amp;#34; entities; Singleline lets the lazy
		/// .*? span line breaks.
		/// </summary>
		private const string SearchPattern = @"(<div\s*?class=(\""|&quot;|&\#34;)b-content(\""|&quot;|&\#34;).*?>).*?(<div\s*?class=(\""|&quot;|&\#34;)b-content-footer)"; 
		private const string FooterReplacePattern = @"(<div\s*?class=(\""|&quot;|&\#34;)b-content-footer)"; 
		private readonly string _baseUrl;
		private readonly Stream _inputStream;
		private const string ContentHolder = "<style>a{{color: #F25322;}}</style><body style='color:#BABFBA; background:#18181A'>{0}</body>";

		public HtmlDeserializer(Stream inputStream, string baseUrl)
		{
			if(inputStream == null)
				throw new ArgumentNullException("inputStream");
			_inputStream = inputStream;
			_baseUrl = baseUrl;
		}

		public NewsItem Deserialize()
		{
			var newsItem = new NewsItem();
			// Disposing the reader also closes the input stream, so one call consumes it.
			using (var reader = new StreamReader(_inputStream, Encoding.UTF8))
			{
				var page = reader.ReadToEnd();
				var search = new Regex(SearchPattern, RegexOptions.Singleline);
				var match = search.Match(page);
				if (match.Success)
				{
					Console.WriteLine("\nCaptured text:\n");

					var captured = match.ToString(); 
					var footerRegex = new Regex(FooterReplacePattern, RegexOptions.Singleline);
					var footerMatch = footerRegex.Match(captured);

					if (footerMatch.Success)
					{
						var footer = footerMatch.ToString(); 
						// For base URL B, src="/a.png" becomes src="B/a.png"; the match is
						// case-sensitive and skips values that start with http.
						captured = Regex.Replace(captured.Replace(footer, string.Empty), "src=[\"'](?!http)", m => m.Value + _baseUrl);
						captured = string.Format(ContentHolder, captured);
					}
					if (!string.IsNullOrEmpty(captured))
					{
						newsItem.ItemContent = captured; 
					}
				}

				return newsItem;
			}
		}
	}
}
