/*
 * Pulls an article body out of a news page as an XHTML fragment. The stream overload reads all
 * text, UTF-8 by default, and closes the stream before delegating. The string overload narrows to
 * the l-content area when both markers exist. It then takes the b-content body, strips line breaks
 * and empty markup, and prefixes the base URL to src and href values. An empty string is returned
 * when no b-content block is found.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	internal static class NewsContentHelper
	{
		private const string SearchPattern = @"(<div\s*?class=(\""|&quot;|&\#34;)b-content(\""|&quot;|&\#34;).*?>\s*)(.*)?\s*(\s*</div>\s*<div\s*?class=(\""|&quot;|&\#34;)b-content-footer)";
		private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant;
		/// <summary>
		/// Removes newline characters, paragraphs holding only &amp;nbsp;, and empty ul or ol
		/// lists.
		/// </summary>
		private static readonly string CleanupRegexPattern = string.Format(@"(\n)|({0})|(<p[^>]*>\s*&nbsp;\s*</p>)|(<[uo]l>\s*</[uo]l>)", Environment.NewLine);

		private static readonly Regex CleanupRegex = new Regex(
			CleanupRegexPattern
			, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		private static readonly Regex NewsContentPartRegex = new Regex(SearchPattern, Options | RegexOptions.Singleline);

		public static string GetXhtmlContentPart(string baseUrl, Stream stream, Encoding encoding = null)
		{
			string contentString;
			using (var sr = new StreamReader(stream, encoding ?? Encoding.UTF8))
			{
				contentString = sr.ReadToEnd();
			}

			return GetXhtmlContentPart(contentString, baseUrl);
		}

		public static string GetXhtmlContentPart(string contentString, string baseUrl)
		{
			string result = string.Empty; 
			var startIndex = contentString.IndexOf("<div class=\"l-content\">", StringComparison.OrdinalIgnoreCase);
			var endIndex = contentString.IndexOf("<div class=\"l-sidebar\">", StringComparison.OrdinalIgnoreCase);
			string stringWithArticle;
			if (startIndex >= 0 && endIndex >= 0)
			{
				var start = startIndex + "<div class=\"l-content\">".Length;
				// Keeps text from just after the l-content tag through the first character of the
				// l-sidebar tag; a sidebar tag before the content tag gives a negative length, and
				// Substring throws.
				stringWithArticle = contentString.Substring(start, endIndex + 1 - start);
			}
			else
			{
				stringWithArticle = contentString;
			}

			var match = NewsContentPartRegex.Match(stringWithArticle);
			// Group 4 is the greedy body between the b-content opening div and the closing div
			// just before the last b-content-footer div.
			if (match.Groups[4].Success)
			{
				result = CleanupRegex.Replace(match.Groups[4].Value, string.Empty);

				var regex = new Regex(@"(((src)|(href))\s*=\s*['""]+([^""^']*)['""])+",
					RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
				result = regex.Replace(result,
					m0 =>
					{
						if (m0.Groups[5].Success && m0.Groups[2].Success)
						{
							var type = m0.Groups[2].Value;
							var srcValue = m0.Groups[5].Value.Trim();
							// Quotes become double quotes and the trimmed value gets the base URL
							// unless it starts with http in any case; for base URL B, href='/a'
							// becomes href="B/a".
							return string.Format(@"{0}=""{1}{2}""", type, srcValue.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? string.Empty : baseUrl, srcValue);
						}
						return m0.Value;
					});
			}

			return result;
		}
	}
}
