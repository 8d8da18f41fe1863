/*
 * Turns an xhtml fragment into a XAML Section string through a chain of regex rewrites rather than
 * a parsed tree. Convert first runs PreProcessContent, which removes line breaks, decodes
 * entities, reshapes currency spans, images inside links, paragraphs inside inline tags and whole
 * tables into XAML Grid markup. It then splits the text at p tags. ProcessParagraphContent sends
 * each piece's tags through MainMatchParser, which maps them to XAML elements, keeps tags that
 * already are XAML and drops unknown ones. The non-empty pieces become Paragraph elements inside
 * SectionTemplate, and all state lives in static read-only regexes and per-call locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	/// <summary>Provides functionality to convert Xhtml fragments to Xaml.</summary>
	public static class XhtmlToXamlConverter
	{
		#region Main

		/// <summary>Extended conversion entry point; returns an empty string.</summary>
		/// <param name="xhtml">The xhtml string to convert.</param>
		public static string ConvertExtended(string xhtml)
		{
			return String.Empty;
		}

		/// <summary>Converts an arbitrary xhtml string to Xaml trying to produce meaningful Xaml instead of memorizing all html (hTML) nodes.</summary>
		/// <param name="xhtml">The xhtml string to convert.</param>
		public static string Convert(string xhtml)
		{
			// PreProcessContent must run first: it turns p and div inside tables into span and
			// removes p tags nested in inline tags, so the split below only cuts at the remaining
			// paragraph tags.
			string val = xhtml;

			// Preprocessing
			val = PreProcessContent(val);

			// Splitting the xhtml fragment into children
			string[] items = XhtmlTagSplitterRegex.Replace(val, new MatchEvaluator(m =>
																     {
																     	// Group 2 holds a closing tag's name and group 4 an
																     	// opening tag's name; every tag other than p is
																     	// returned unchanged, including the whitespace the
																     	// pattern matched around it.
																     	var match = false;

																     	if (m.Groups[2].Success && m.Groups[2].Value.Equals("p", StringComparison.OrdinalIgnoreCase))
																     	{
																     		match = true;
																     	}

																     	if (m.Groups[4].Success && m.Groups[4].Value.Equals("p", StringComparison.OrdinalIgnoreCase))
																     	{
																     		match = true;
																     	}

																     	// p tags become Environment.NewLine, and splitting
																     	// on it with RemoveEmptyEntries drops the empty
																     	// pieces that adjacent tags such as "</p><p>" leave.
																     	// This relies on CharsReplacements having removed
																     	// the input's own line breaks. Example:
																     	// "<p>A</p><p>B</p>" yields the pieces "A" and "B".
																     	return match == false ? m.Value : Environment.NewLine;
																     })).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

			var builder = new StringBuilder();

			// Each piece is converted, null or whitespace pieces are skipped, one LineBreak is
			// trimmed from each end, and pieces left empty by the trimming are skipped too.
			// Example: "<br/>Hi<br/>" becomes "<LineBreak/>Hi<LineBreak/>" and then "Hi". The
			// regex runs once, so only one LineBreak goes from each end and a second leading one
			// stays.
			foreach (var line in (from e in items.Select(ProcessParagraphContent).SelectMany(e => e)
								  where !String.IsNullOrEmpty(e) && !String.IsNullOrWhiteSpace(e)
								  select RedundantLineBreaksRegex.Replace(e, m => String.Empty)
								  into e
								  where !String.IsNullOrEmpty(e)
								  select e))
			{
				// Each surviving piece becomes exactly one Paragraph, so the Section holds one
				// Paragraph per non-empty piece.
				builder.AppendFormat("<Paragraph>{0}</Paragraph>", line);
			}

			val = builder.ToString();

			// SectionTemplate supplies the namespaces, including the teqdocctrls prefix that
			// table, heading and list markup relies on; with no pieces the result is an empty
			// Section.
			return String.Format(SectionTemplate, val);
		}

		/// <summary>
		/// Returns a one-element sequence so the caller can flatten it with SelectMany. Object
		/// blocks are replaced before the general tag pass, so the anchor they produce is then
		/// mapped to a Hyperlink like any other a tag.
		/// </summary>
		private static IEnumerable<string> ProcessParagraphContent(string value)
		{
			// Для значения
			// Enter your Credits to search in the <span style="color: #a880e1"><strong>Vehicles</strong></span> and <span style="color: #aaf38d"><strong>Equipment Catalog</strong></span>. One large battle = 10,000 Credits. <br />

			string val = value;

			// Usually occurs after table
			val = ActiveXRegex.Replace(val, ActiveXMatchParser);

			// Every tag in the piece goes through MainMatchParser, whether it is html or XAML
			// emitted earlier by ProcessTables; text between tags is left untouched.
			val = GeneralXhtmlTagsRegex.Replace(val, MainMatchParser);

			return new[] { val };
		}

		/// <summary>
		/// Rewrites each table into an InlineUIContainer holding a Border and a Grid, with a
		/// LineBreak on each side. PreprocessTables first cuts the text so that each table sits in
		/// its own piece. TableRegex then captures everything between a piece's first opening table
		/// tag and its last closing one, and pieces without a table pass through unchanged.
		/// </summary>
		private static string ProcessTables(string val)
		{
			IEnumerable<string> tables = PreprocessTables(val);

			var convertedTables = tables.Select(item =>
				TableRegex.Replace(item,
					m =>
					{
						// The table tag's attributes in group 2 are trimmed before
						// ProcessTableAttributes sees them; group 3 is everything between the
						// outer table tags.
						string tableAttributesBlock = ProcessTableAttributes(m.Groups[2].Success ? m.Groups[2].Value.Trim() : string.Empty);

						string innerContent = m.Groups[3].Value;
						// tbody tags are removed, and p or div tags inside the table become span,
						// so cell text stays inline and the later paragraph split cannot cut the
						// table apart.
						innerContent = TableBodyTagRegex.Replace(innerContent, string.Empty);
						innerContent = TableBlockOpeningRegex.Replace(innerContent, "<span>");
						innerContent = TableBlockClosingRegex.Replace(innerContent, "</span>");

						var builder = new StringBuilder();

						builder.Append("<LineBreak/><InlineUIContainer><Border HorizontalAlignment=\"Stretch\"");
						if (!string.IsNullOrEmpty(tableAttributesBlock))
						{
							builder.AppendFormat(" {0}", tableAttributesBlock);
						}

						builder.Append("><Grid HorizontalAlignment=\"Stretch\"><Grid.RowDefinitions>");

						// Rows are counted by opening tr tags, with one RowDefinition per tag, so
						// a table with three tr tags gets rows 0 to 2.
						var rowCountRegex = new Regex(@"<tr([^>]*)?>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
						var rowMatches = rowCountRegex.Matches(innerContent);
						int rowCount = rowMatches.Count;
						int currentRowIndex = 0;

						for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
						{
							builder.Append("<RowDefinition />");
						}

						builder.Append("</Grid.RowDefinitions><Grid.ColumnDefinitions>");

						var iterableBuilder = new StringBuilder();
						// maxColumnsPerRow tracks the widest row, with colspan counted, and sets
						// how many ColumnDefinitions are written. Row markup is collected in
						// iterableBuilder because the column definitions must come before it in
						// the output.
						int maxColumnsPerRow = 0;

						// RichTextBox misses Grid.ColumnSpan handling, so it is implemented manually

						if (rowCount > 0)
						{
							// Walks the rows by pairs of tr matches: a row's text runs from its
							// own tr tag to the next one, or to the end of the contents for the
							// last row. The loop only starts when at least one tr exists, and it
							// ends when there is no next match.
							while (true)
							{
								int currentRowColumnCount = 0;
								var rowMatch = rowMatches[currentRowIndex];
								var nextMatch = ((currentRowIndex + 1) < rowCount) ? rowMatches[currentRowIndex + 1] : null;

								var currentRowContent = nextMatch != null ? innerContent.Substring(rowMatch.Index, nextMatch.Index - rowMatch.Index) : innerContent.Substring(rowMatch.Index);
								// Removing the tr and /tr tags leaves only the cells; text outside
								// any td stays in the row unchanged.
								currentRowContent = TableRowStartEndRegex.Replace(currentRowContent, string.Empty);

								var tdRegex = new Regex(@"<td([^>]*)?>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

								// The row index is copied to a local that the lambda captures.
								// currentRowColumnCount is declared inside the loop, so it
								// restarts at zero for each row, and the evaluator advances it as
								// Replace walks the cells in order.
								int tempRowIndex = currentRowIndex;
								currentRowContent = tdRegex.Replace(currentRowContent, cellMatch =>
																							{
																								// A colspan of 0 means no span attribute was found;
																								// the cell then takes one column and no
																								// Grid.ColumnSpan is written.
																								int colspan = 0;
																								string textAlign = "Left";

																								if (cellMatch.Groups[1].Success)
																								{
																									var cellAttributes = cellMatch.Groups[1].Value;
																									// ColSpanRegex accepts only digits, so colspan="2"
																									// or colspan='2' yields 2, while a non-numeric value
																									// leaves colspan at 0.
																									Match attrMatch = ColSpanRegex.Match(cellAttributes);
																									if (attrMatch.Success && attrMatch.Groups[2].Success)
																									{
																										try
																										{
																											colspan = System.Convert.ToInt32(attrMatch.Groups[2].Value);
																										}
																										catch (InvalidCastException)
																										{
																											colspan = 0;
																										}
																									}

																									// Alignment comes from a text-align style entry.
																									// center and right map to Center and Right, and any
																									// other value keeps Left.
																									attrMatch = TableCellTextAlignRegex.Match(cellAttributes);
																									if (attrMatch.Success)
																									{
																										string alignment = attrMatch.Groups[1].Value;

																										if (alignment.Equals("center", StringComparison.OrdinalIgnoreCase))
																										{
																											textAlign = "Center";
																										}
																										else if (alignment.Equals("right", StringComparison.OrdinalIgnoreCase))
																										{
																											textAlign = "Right";
																										}
																									}
																								}

																								// Each td opener becomes a Border at this row and
																								// the running column, using theme resources for its
																								// border settings. The Border wraps a read-only
																								// FlowDocumentElement and an open Paragraph, and the
																								// replacement of /td below closes all three.
																								var result = string.Format(
																									"<Border Grid.Row=\"{0}\" Grid.Column=\"{1}\"{2} {3} HorizontalAlignment=\"Stretch\"><teqdocctrls:FlowDocumentElement IsReadOnly=\"True\" TextWrapping=\"Wrap\" HorizontalAlignment=\"{4}\"><Paragraph>",
																									tempRowIndex, currentRowColumnCount, colspan > 0 ? " Grid.ColumnSpan=\"" + colspan + "\"" : string.Empty,
																									"BorderBrush=\"{StaticResource FlowDocumentTableCellBorderBrush}\" BorderThickness=\"{StaticResource FlowDocumentTableCellBorderThickness}\" Padding=\"{StaticResource FlowDocumentTableCellBorderPadding}\"",
																									textAlign);

																								// The next cell starts after the columns this cell
																								// spans. Example: cells td, td colspan="2", td give
																								// Grid.Column 0, 1 and 3, and the row counts 4
																								// columns.
																								currentRowColumnCount += colspan > 0 ? colspan : 1;

																								return result;
																							});

								maxColumnsPerRow = Math.Max(maxColumnsPerRow, currentRowColumnCount);

								// Closing td tags are replaced case-insensitively with the closing
								// Paragraph, FlowDocumentElement and Border, mirroring the opener
								// above.
								currentRowContent = Regex.Replace(currentRowContent, "</td>", "</Paragraph></teqdocctrls:FlowDocumentElement></Border>", RegexOptions.IgnoreCase);
								iterableBuilder.Append(currentRowContent);

								if (nextMatch == null)
								{
									break;
								}

								currentRowIndex++;
							}
						}

						// The first column is held between 50 and 200 wide; every other column
						// only gets a minimum width of 37.
						for (int columnIndex = 0; columnIndex < maxColumnsPerRow; columnIndex++)
						{
							builder.Append(columnIndex == 0 ? "<ColumnDefinition MinWidth=\"50\" MaxWidth=\"200\" />" : "<ColumnDefinition MinWidth=\"37\" />");
						}

						builder.Append("</Grid.ColumnDefinitions>");

						builder.Append(iterableBuilder.ToString());

						builder.Append("</Grid></Border></InlineUIContainer><LineBreak/>");
						return builder.ToString();
					}));

			// Pieces are joined without separators. PreprocessTables already trimmed them, so
			// whitespace between a table and the text around it is gone.
			return string.Join(string.Empty, convertedTables);
		}

		private static string ProcessTableAttributes(string attrs)
		{
			return string.Empty;
		}

		/// <summary>
		/// Cuts the text at each opening table tag and hands every slice to PreprocessTableEndings,
		/// which cuts after closing tags. Example: "a&lt;table&gt;x&lt;/table&gt;b" gives "a",
		/// "&lt;table&gt;x&lt;/table&gt;" and "b". Text with no table comes back as a single
		/// untrimmed piece. Otherwise pieces are trimmed and blank ones dropped.
		/// </summary>
		private static IEnumerable<string> PreprocessTables(string val)
		{
			MatchCollection matches = TableBeginingRegex.Matches(val);

			if (matches.Count == 0)
			{
				return new[] { val };
			}

			var results = new List<string>();

			if (matches.Count == 1)
			{
				// Обработка случая когда имется только 1 тег таблицы
				results.Add(val.Substring(0, matches[0].Index));
				results.AddRange(PreprocessTableEndings(val.Substring(matches[0].Index)));
			}
			else
			{
				// Обработка случая когда имется сразу несколько тегов таблицы
				for (int matchIndex = 0; matchIndex < matches.Count - 1; matchIndex++)
				{
					var currentMatch = matches[matchIndex];
					var nextMatch = matches[matchIndex + 1];
					// Only the first iteration adds the leading text, and only when the first
					// table does not start at position 0.
					if ((matchIndex == 0) && (currentMatch.Index > 0))
					{
						results.Add(val.Substring(0, currentMatch.Index));
					}

					string currentValue = val.Substring(currentMatch.Index, nextMatch.Index - currentMatch.Index);
					results.AddRange(PreprocessTableEndings(currentValue));

					// The loop stops one match early, so the last pair also adds the slice from
					// the final table start to the end of the text.
					if (matchIndex == matches.Count - 2)
					{
						results.AddRange(PreprocessTableEndings(val.Substring(nextMatch.Index)));
					}
				}
			}

			return (from e in results
					where !String.IsNullOrEmpty(e) && !String.IsNullOrEmpty(e.Trim())
					select e.Trim()).ToList();
		}

		/// <summary>
		/// Splits a slice after its closing table tags. With one closing tag the result is the text
		/// up to and including it, plus the rest, which may be empty and is dropped later by
		/// PreprocessTables. With several, this trace holds:
		/// "&lt;table&gt;a&lt;/table&gt;b&lt;/table&gt;c" gives "&lt;table&gt;a",
		/// "&lt;/table&gt;b&lt;/table&gt;" and "c". Without a closing tag the slice is returned
		/// whole.
		/// </summary>
		private static IEnumerable<string> PreprocessTableEndings(string val)
		{
			var results = new List<string>();
			MatchCollection matches = TableEndingRegex.Matches(val);

			if (matches.Count > 0)
			{
				if (matches.Count == 1)
				{
					// Обработка случая когда имется только 1 конец таблицы
					var match = matches[0];
					results.Add(val.Substring(0, match.Index + match.Length));
					results.Add(val.Substring(match.Index + match.Length));
				}
				else
				{
					// Обработка случая когда имется сразу несколько тегов таблицы
					for (int matchIndex = 0; matchIndex < matches.Count - 1; matchIndex++)
					{
						var currentMatch = matches[matchIndex];
						var nextMatch = matches[matchIndex + 1];
						if ((matchIndex == 0) && (currentMatch.Index > 0))
						{
							results.Add(val.Substring(0, currentMatch.Index));
						}

						results.Add(val.Substring(currentMatch.Index, nextMatch.Index - currentMatch.Index + nextMatch.Length));

						if (matchIndex == matches.Count - 2)
						{
							string remainingValue = val.Substring(nextMatch.Index + nextMatch.Length);
							if (!string.IsNullOrEmpty(remainingValue))
							{
								results.Add(remainingValue);
							}
						}
					}
				}
			}
			else
			{
				results.Add(val);
			}

			return results;
		}

		/// <summary>Performs some stupid default convertion tasks on an arbitrary xhtml string</summary>
		/// <param name="val">The xhtml string to process.</param>
		private static string PreProcessContent(string val)
		{
			// The heading step matches the literal "&nbsp;" text, so it must run before entity
			// decoding. It rewrites the whole match, which is the heading tag plus its text up to
			// the next tag.
			string result = val;

			// Hack : Fix margin offset in h tags when contains &nbsp;
			result = new Regex(@"<h[0-9][^>]*>([^<]*)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace)
				.Replace(result,
					m => m.Groups[0].Value.Replace("&nbsp;", string.Empty));

			// First step sanitization
			result = CharsReplacements.Aggregate(result, (e, pair) => pair.Key.Replace(e, pair.Value));

			// XML Decoding
			result = XhtmlUtility.Decode(result, false);

			// Every br form collapses to "<br/>" together with any whitespace around it.
			// GeneralXhtmlTagsRegex later reads this as a self-closing tag, and
			// GetEmptyTagXamlBlock turns it into a LineBreak.
			result = LineBreakTagRegex.Replace(result, "<br/>");

			// Whitespace between two tags is removed entirely, so "</b> <i>" becomes "</b><i>";
			// whitespace next to text is kept.
			result = WeirdSpacesCleanupRegex.Replace(result, "><");

			// XHTML hack (issue with non-closed TH tags)
			result = new Regex(@"<\s*th", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace).Replace(
				new Regex(@"<\s*/\s*th\s*>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace).Replace(
				result, "</td>"),
				"<td");

			// Solves the issue with wot-a image retriever
			result = CurrencySpanRegex.Replace(result,
				m => String.Format("<bold{2}>{0}</bold><img src=\"http://static.example/static/3.0.9.2/common/css/block/form-elements/img/currency-{1}.png\" />",
					m.Groups[5].Value, m.Groups[1].Value, m.Groups[2].Value.Equals("gold", StringComparison.OrdinalIgnoreCase) ? " style=\"color:#FFC364;\"" : string.Empty));

			// Processing html within anchors
			result = ImageInLinkRegex.Replace(result, m =>
														   {
														   	// Group 4 collects every img tag in the link, group
														   	// 3 the text before the images and group 6 the text
														   	// after them. Images keep their order, and each
														   	// non-blank text part gets its own anchor with the
														   	// original attributes, so no img stays inside an a.
														   	// Example: '<a href="u">Go<img src="i"/></a>'
														   	// becomes '<a href="u">Go</a><img src="i"/>'. An
														   	// &nbsp; on either side of the link is dropped.
														   	var contentBuilder = new StringBuilder(string.Concat(m.Groups[4].Captures.Cast<Capture>().Select(c => c.Value)));

														   	if (m.Groups[3].Success && !String.IsNullOrEmpty(m.Groups[3].Value.Trim()))
														   	{
														   		contentBuilder.Insert(0, String.Format("<a {0}>{1}</a>",
																							m.Groups[2].Value, m.Groups[3].Value));
														   	}

														   	if (m.Groups[6].Success && !String.IsNullOrEmpty(m.Groups[6].Value.Trim()))
														   	{
														   		contentBuilder.AppendFormat("<a {0}>{1}</a>",
																							m.Groups[2].Value, m.Groups[6].Value);
														   	}

														   	return contentBuilder.ToString();
														   });

			// Прибиваем <p> в инлайновых элементах
			result = ParagraphInInlineOpeningRegex.Replace(result, m =>
			{
				// Group 2 holds the name of the last opening tag before the p tags. For the listed
				// inline names, all captured opening tags are returned and the p tags after them
				// disappear; any other name leaves the match as it was. Example:
				// '<strong><span><p>' becomes '<strong><span>'.
				string g = m.Groups[2].Value;
				if (g.Equals("span", StringComparison.OrdinalIgnoreCase) || g.Equals("b", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("i", StringComparison.OrdinalIgnoreCase) || g.Equals("strong", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("italic", StringComparison.OrdinalIgnoreCase) || g.Equals("a", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("blockquote", StringComparison.OrdinalIgnoreCase) || g.Equals("address", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("sup", StringComparison.OrdinalIgnoreCase) || g.Equals("sub", StringComparison.OrdinalIgnoreCase))
				{
					return string.Concat(m.Groups[1].Captures.Cast<Capture>().Select(c => c.Value));
				}

				return m.Value;
			});

			result = ParagraphInInlineClosingRegex.Replace(result, m =>
			{
				// Group 3 is the tag closed after the /p tags. For the listed inline names only
				// that closing tag is kept, so '</p></span>' becomes '</span>'.
				string g = m.Groups[3].Value;
				if (g.Equals("span", StringComparison.OrdinalIgnoreCase) || g.Equals("b", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("i", StringComparison.OrdinalIgnoreCase) || g.Equals("strong", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("italic", StringComparison.OrdinalIgnoreCase) || g.Equals("a", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("blockquote", StringComparison.OrdinalIgnoreCase) || g.Equals("address", StringComparison.OrdinalIgnoreCase) ||
					g.Equals("sup", StringComparison.OrdinalIgnoreCase) || g.Equals("sub", StringComparison.OrdinalIgnoreCase))
				{
					return m.Groups[2].Value;
				}

				return m.Value;
			});

			// Tables are rewritten last, after th cells became td and inline p tags were removed,
			// so the earlier steps never touch the Grid markup ProcessTables emits.
			result = ProcessTables(result);

			return result;
		}

		#endregion Main

		#region Processing handlers

		/// <summary>
		/// An object block that contains a data="..." value becomes an anchor whose href and text
		/// are that URL, after ProcessSourceVideoLink has rewritten it. An object block without
		/// such a value is removed.
		/// </summary>
		private static string ActiveXMatchParser(Match m)
		{
			Match activeXDataUrlMatch = ActiveXDataUrlRegex.Match(m.Value);
			if (activeXDataUrlMatch.Success && activeXDataUrlMatch.Groups[1].Success)
			{
				string url = activeXDataUrlMatch.Groups[1].Value;
				url = ProcessSourceVideoLink(url);
				return string.Format("<a href=\"{0}\">{0}</a>", url);
			}

			return string.Empty;
		}

		/// <summary>
		/// For a YouTube "/v/" embed address, the part after "/v/" up to any query string is taken
		/// as the id and placed in a watch URL; other links are returned unchanged. Example: a link
		/// ending in "/v/abc?fs=1" yields a watch link with v=abc.
		/// </summary>
		private static string ProcessSourceVideoLink(string link)
		{
			var embedLinkRegex = new Regex(@"(youtube[\.]com/v/)([^?]*)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
			Match embedLinkMatch = embedLinkRegex.Match(link);
			if (embedLinkMatch.Success && embedLinkMatch.Groups[2].Success)
			{
				string id = embedLinkMatch.Groups[2].Value;
				return string.Format("http://www.youtube.com/watch?v={0}", id);
			}

			return link;
		}

		/// <summary>
		/// Group 2 is a self-closing tag, group 4 a closing tag and group 6 an opening tag; only
		/// opening tags get a UIConfiguration, built from the attribute text in group 7. Tags that
		/// already are XAML come back as matched. Otherwise GetXamlTag or GetEmptyTagXamlBlock is
		/// tried first, and an empty result falls back to GetXamlReplacementBlock or
		/// GetEmptyXamlReplacementBlock. A tag that neither maps becomes an empty string while its
		/// text survives, so a div opener vanishes but its content stays.
		/// </summary>
		private static string MainMatchParser(Match m)
		{
			MainMatchingMode matchingMode = MainMatchingMode.Empty;
			string group = null;
			UIConfiguration uiConfig = null;

			if (m.Groups[2].Success)
			{
				group = m.Groups[2].Value;
				matchingMode = MainMatchingMode.Empty;
			}
			else if (m.Groups[4].Success)
			{
				group = m.Groups[4].Value;
				matchingMode = MainMatchingMode.Closing;
			}
			else if (m.Groups[6].Success)
			{
				group = m.Groups[6].Value;
				matchingMode = MainMatchingMode.Opening;
				uiConfig = BuildUIConfiguration(m.Groups[7].Value);
			}

			if (string.IsNullOrEmpty(group))
			{
				return string.Empty;
			}

			// The name is only the first word of the tag, so teqdocctrls:FlowDocumentElement is
			// recognised by its prefix and Grid.RowDefinitions by "Grid".
			if (IsXamlTag(group))
			{
				return m.Value;
			}

			string result = matchingMode == MainMatchingMode.Closing ? GetXamlTag(group) :
					  	matchingMode == MainMatchingMode.Opening ? GetXamlTag(group, false, uiConfig) :
					  	GetEmptyTagXamlBlock(group);

			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}

			result = matchingMode == MainMatchingMode.Closing ? GetXamlReplacementBlock(group) :
					  	matchingMode == MainMatchingMode.Opening ? GetXamlReplacementBlock(group, false, uiConfig) :
					  	GetEmptyXamlReplacementBlock(group);

			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}

			return string.Empty;
		}

		#endregion Processing handlers

		#region Support

		/// <summary>
		/// Both Replace calls only visit matches: their return values are discarded, and the
		/// evaluators fill result. Every style attribute goes through FillConfiguration. Every href
		/// or src value sets Url, so the last one wins, and a value without http resets Url to
		/// null. An empty attribute string yields a configuration with all defaults.
		/// </summary>
		private static UIConfiguration BuildUIConfiguration(string val)
		{
			string styleStrings = val;
			var result = new UIConfiguration();

			if (string.IsNullOrEmpty(styleStrings))
			{
				return result;
			}

			StyleExtractorRegex.Replace(styleStrings,
				m =>
				{
					if (m.Groups[2].Success)
					{
						FillConfiguration(result, m.Groups[2].Value);
					}

					return string.Empty;
				});

			SourceLinkRegex.Replace(styleStrings,
				m =>
				{
					// Group 6 is a single-quoted value and group 8 a double-quoted one; an empty
					// value in either counts as missing.
					string tempUrl = m.Groups[6].Success && !String.IsNullOrEmpty(m.Groups[6].Value) ? m.Groups[6].Value :
													m.Groups[8].Success && !String.IsNullOrEmpty(m.Groups[8].Value) ? m.Groups[8].Value : null;

					result.Url = NormalizeUrl(tempUrl);

					return String.Empty;
				});

			return result;
		}

		/// <summary>
		/// Splits a style value on semicolons and each entry on colons, and reads only color and
		/// display. An entry must split into exactly two non-empty parts, so a value containing a
		/// colon is ignored. Example: "color: #a880e1; display: block" sets Color to "#a880e1" and
		/// DisplayMode to Block, while "display: inline" leaves DisplayMode unchanged. Padding and
		/// Margin are never set here.
		/// </summary>
		private static void FillConfiguration(UIConfiguration cfg, string val)
		{
			string valTrimmed = (val + string.Empty).Trim();
			var attrs = valTrimmed.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

			foreach (var attr in attrs)
			{
				var item = (attr + string.Empty).Trim().Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
				if (item.Length == 2)
				{
					string key = item[0].Trim();
					string value = item[1].Trim();
					if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
					{
						if (key.Equals("color", StringComparison.OrdinalIgnoreCase))
						{
							cfg.Color = value;
							continue;
						}

						if (key.Equals(@"display", StringComparison.OrdinalIgnoreCase))
						{
							if (String.Equals(value, "block", StringComparison.OrdinalIgnoreCase))
							{
								cfg.DisplayMode = DisplayMode.Block;
								continue;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A url is kept only when it contains "http" anywhere, in any case; relative paths come
		/// back as null. A null Url later gives an img an empty Source and leaves a Hyperlink
		/// without NavigateUri.
		/// </summary>
		private static string NormalizeUrl(string url)
		{
			if (string.IsNullOrEmpty(url) || !HttpLinkRegex.IsMatch(url))
			{
				return null;
			}

			return url;
		}

		private static string GetEmptyXamlReplacementBlock(string val)
		{
			return null;
		}

		/// <summary>
		/// Used only when GetXamlTag produced nothing. An opening img becomes an Image whose Source
		/// is the escaped Url, with Stretch Fill for display:block and None otherwise. Closing img
		/// tags, and images without a configuration, give an empty InlineUIContainer. Table tags
		/// that ProcessTables did not rewrite get a Grid wrapper, and any other tag returns null.
		/// </summary>
		private static string GetXamlReplacementBlock(string val, bool isClosing = true, UIConfiguration configuration = null)
		{
			if (val.Equals("img", StringComparison.OrdinalIgnoreCase))
			{
				if (isClosing)
				{
					return "<InlineUIContainer></InlineUIContainer>";
				}

				if (configuration != null)
				{
					string stretch = string.Format(" Stretch=\"{0}\"", configuration.DisplayMode == DisplayMode.Block ? "Fill" : "None");
					return string.Format("<InlineUIContainer><Image Source=\"{0}\" {1}/></InlineUIContainer>", EscapeAttributeValue(configuration.Url), stretch);
				}

				return "<InlineUIContainer></InlineUIContainer>";
			}

			if (val.Equals("table", StringComparison.OrdinalIgnoreCase))
			{
				if (isClosing)
				{
					return "</Paragraph></teqdocctrls:FlowDocumentElement></Grid></InlineUIContainer>";
				}

				return "<InlineUIContainer><Grid><teqdocctrls:FlowDocumentElement TextWrapping=\"Wrap\"><Paragraph>";
			}

			return null;
		}

		/// <summary>
		/// Lists the element names the converter emits itself, so they pass through MainMatchParser
		/// untouched. The comparison ignores case, so an input tag with one of these names, such as
		/// border, is also kept as written.
		/// </summary>
		private static bool IsXamlTag(string val)
		{
			return val.Equals("InlineUIContainer", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("Image", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("LineBreak", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("Hyperlink", StringComparison.OrdinalIgnoreCase) ||

				   val.Equals("Grid", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("Grid.RowDefinitions", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("Grid.ColumnDefinitions", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("RowDefinition", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("ColumnDefinition", StringComparison.OrdinalIgnoreCase) ||

				   val.Equals("Border", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("TextBlock", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("RichTextBox", StringComparison.OrdinalIgnoreCase) ||

				   val.StartsWith("teqdocctrls", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("teqdocctrls:FlowDocumentElement", StringComparison.OrdinalIgnoreCase) ||
				   val.Equals("Paragraph", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// br is the only self-closing tag mapped; any other name yields an empty string, which
		/// sends MainMatchParser to its fallback.
		/// </summary>
		private static string GetEmptyTagXamlBlock(string val)
		{
			if (val.Equals("br", StringComparison.OrdinalIgnoreCase))
			{
				return "<LineBreak/>";
			}

			return string.Empty;
		}

		/// <summary>
		/// Maps an html tag name to the opening or closing form of its XAML, so the emitted
		/// elements only nest when each opener has its closer. An empty result means the tag is not
		/// handled here.
		/// </summary>
		private static string GetXamlTag(string val, bool isClosing = true, UIConfiguration configuration = null)
		{
			var tagBuilder = new StringBuilder();

			if (val.Equals("span", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("blockquote", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("sup", StringComparison.OrdinalIgnoreCase) || val.Equals("sub", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("em", StringComparison.OrdinalIgnoreCase) || val.Equals("address", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("i", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("bold", StringComparison.OrdinalIgnoreCase) || val.Equals("b", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("strong", StringComparison.OrdinalIgnoreCase))
			{
				// em, i, address, blockquote, sup and sub become Italic, and the last four also
				// get a smaller semi-light font when opening. b, bold and strong become Bold, and
				// span becomes Span. A style color becomes Foreground on the opening tag only.
				// Example: '<span style="color: #fff">' gives '<Span Foreground="#fff">'.
				tagBuilder.Append(isClosing ? "</" : "<");
				if (val.Equals("em", StringComparison.OrdinalIgnoreCase) || val.Equals("address", StringComparison.OrdinalIgnoreCase) ||
					val.Equals("i", StringComparison.OrdinalIgnoreCase) ||
					val.Equals("sup", StringComparison.OrdinalIgnoreCase) || val.Equals("blockquote", StringComparison.OrdinalIgnoreCase) ||
					val.Equals("sub", StringComparison.OrdinalIgnoreCase))
				{
					tagBuilder.Append("Italic");

					if ((val.Equals("address", StringComparison.OrdinalIgnoreCase) || val.Equals("blockquote", StringComparison.OrdinalIgnoreCase) ||
						val.Equals("sup", StringComparison.OrdinalIgnoreCase) || val.Equals("sub", StringComparison.OrdinalIgnoreCase)) &&
						!isClosing)
					{
						tagBuilder.Append(" FontFamily=\"{StaticResource PhoneFontFamilySemiLight}\" FontSize=\"{StaticResource PhoneFontSizeSmall}\"");
					}
				}
				else if (val.Equals("bold", StringComparison.OrdinalIgnoreCase) || val.Equals("b", StringComparison.OrdinalIgnoreCase) ||
						val.Equals("strong", StringComparison.OrdinalIgnoreCase))
				{
					tagBuilder.Append("Bold");
				}
				else
				{
					tagBuilder.Append("Span");
				}

				if (!isClosing && configuration != null && !string.IsNullOrEmpty(configuration.Color))
				{
					tagBuilder.AppendFormat(" Foreground=\"{0}\"", EscapeAttributeValue(configuration.Color));
				}

				tagBuilder.Append(">");
				return tagBuilder.ToString();
			}

			// Anchors become Hyperlink. On opening, a Url adds NavigateUri with TargetName _blank.
			// Foreground uses the FlowDocumentLinkBrush resource when ContainsResource reports it,
			// and otherwise the style color.
			if (val.Equals("a", StringComparison.OrdinalIgnoreCase))
			{
				tagBuilder.Append(isClosing ? "</" : "<");
				tagBuilder.Append("Hyperlink");
				if (!isClosing)
				{
					if (configuration != null)
					{
						if (ContainsResource("FlowDocumentLinkMouseOverBrush"))
						{
							tagBuilder.AppendFormat(" MouseOverForeground=\"{0}\"", "{StaticResource FlowDocumentLinkMouseOverBrush}");
						}

						if (!string.IsNullOrEmpty(configuration.Url))
						{
							tagBuilder.AppendFormat(" TargetName=\"_blank\" NavigateUri=\"{0}\"", EscapeAttributeValue(configuration.Url));
						}
					}

					string foreground = ContainsResource("FlowDocumentLinkBrush") ? "{StaticResource FlowDocumentLinkBrush}" : configuration != null && !String.IsNullOrEmpty(configuration.Color) ? EscapeAttributeValue(configuration.Color) : null;
					if (foreground != null)
					{
						tagBuilder.AppendFormat(" Foreground=\"{0}\"", foreground);
					}
				}

				tagBuilder.Append(">");
				return tagBuilder.ToString();
			}

			if (val.Equals("h0", StringComparison.OrdinalIgnoreCase) || val.Equals("h1", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("h2", StringComparison.OrdinalIgnoreCase) || val.Equals("h3", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("h4", StringComparison.OrdinalIgnoreCase) || val.Equals("h5", StringComparison.OrdinalIgnoreCase) ||
				val.Equals("h6", StringComparison.OrdinalIgnoreCase))
			{
				// A heading opens a LineBreak, an InlineUIContainer holding two nested Borders, a
				// read-only FlowDocumentElement, a Paragraph and a Span. Its closing form ends all
				// of these in reverse order and appends a LineBreak. The outer Border has a bottom
				// margin of -7.
				if (!isClosing)
				{
					tagBuilder.Append("<LineBreak/><InlineUIContainer><Border Margin=\"0,0,0,-7\"><Border");
					if (configuration != null)
					{
						tagBuilder.AppendFormat(" Padding=\"{0}\"", configuration.Padding);
						// FillConfiguration never sets Padding or Margin, so they hold their
						// default Thickness here. A margin whose text is "0,0,0,0" is replaced by
						// the header offset resource.
						string margin = configuration.Margin.ToString();
						if (margin.Equals("0,0,0,0") && ContainsResource("FlowDocumentHeaderElementOffset"))
						{
							margin = "{StaticResource FlowDocumentHeaderElementOffset}";
						}

						tagBuilder.AppendFormat(" Margin=\"{0}\"", margin);
					}
					else if (ContainsResource("FlowDocumentHeaderElementOffset"))
					{
						tagBuilder.Append(" Margin=\"{StaticResource FlowDocumentHeaderElementOffset}\"");
					}

					tagBuilder.Append("><teqdocctrls:FlowDocumentElement IsReadOnly=\"True\" TextWrapping=\"Wrap\"><Paragraph>");

					tagBuilder.Append("<Span");

					if (ContainsResource("PhoneFontFamilySemiBold"))
					{
						tagBuilder.Append(" FontFamily=\"{StaticResource PhoneFontFamilySemiBold}\"");
					}

					// Font size by level: h1 ExtraLarge, h2 Large, h3 MediumLarge, h4 Medium, h5
					// and h6 Normal, and h0 falls through to Small.
					string fontSized = val.Equals("h1", StringComparison.OrdinalIgnoreCase) ? "PhoneFontSizeExtraLarge" :
										val.Equals("h2", StringComparison.OrdinalIgnoreCase) ? "PhoneFontSizeLarge" :
										val.Equals("h3", StringComparison.OrdinalIgnoreCase) ? "PhoneFontSizeMediumLarge" :
										val.Equals("h4", StringComparison.OrdinalIgnoreCase) ? "PhoneFontSizeMedium" :
										(val.Equals("h5", StringComparison.OrdinalIgnoreCase) || val.Equals("h6", StringComparison.OrdinalIgnoreCase)) ? "PhoneFontSizeNormal" : "PhoneFontSizeSmall";

					tagBuilder.Append(" FontSize=\"{StaticResource ");
					tagBuilder.Append(fontSized);
					tagBuilder.Append("}\"");

					// A style color takes precedence over the header brush resource.
					if (configuration != null && !string.IsNullOrEmpty(configuration.Color))
					{
						tagBuilder.AppendFormat(" Foreground=\"{0}\"", EscapeAttributeValue(configuration.Color));
					}
					else
					{
						if (ContainsResource("FlowDocumentHeaderElementBrush"))
						{
							tagBuilder.Append(" Foreground=\"{StaticResource FlowDocumentHeaderElementBrush}\"");
						}
					}

					tagBuilder.Append(">");
				}
				else
				{
					tagBuilder.Append("</Span></Paragraph></teqdocctrls:FlowDocumentElement></Border></Border></InlineUIContainer><LineBreak/>");
				}

				return tagBuilder.ToString();
			}

			// ul and ol both become the same ItemsControl inside a Grid, so ordered lists get no
			// numbering; each li inside adds one item.
			if (val.Equals("ul", StringComparison.OrdinalIgnoreCase) || val.Equals("ol", StringComparison.OrdinalIgnoreCase))
			{
				if (!isClosing)
				{
					tagBuilder.Append("<InlineUIContainer><Grid");
					if (ContainsResource("FlowDocumentListOffset"))
					{
						tagBuilder.Append(" Margin=\"{StaticResource FlowDocumentListOffset}\"");
					}

					tagBuilder.Append(" HorizontalAlignment=\"Stretch\">");

					// Hack to ensure control spans the whole width available
					tagBuilder.Append("<ItemsControl HorizontalContentAlignment=\"Stretch\" HorizontalAlignment=\"Stretch\">");
					tagBuilder.Append("<ItemsControl.ItemsPanel><ItemsPanelTemplate><StackPanel Orientation=\"Vertical\" HorizontalAlignment=\"Stretch\" VerticalAlignment=\"Stretch\"/></ItemsPanelTemplate></ItemsControl.ItemsPanel>");
					tagBuilder.Append("<ItemsControl.Items>");
				}
				else
				{
					tagBuilder.Append("</ItemsControl.Items></ItemsControl></Grid></InlineUIContainer>");
				}

				return tagBuilder.ToString();
			}

			// Each li is a two-column Grid. Column 0 holds a read-only FlowDocumentElement with
			// the pointer text resource. Column 1 holds the item's content in an open Paragraph
			// that the closing li ends.
			if (val.Equals("li", StringComparison.OrdinalIgnoreCase))
			{
				if (!isClosing)
				{
					tagBuilder.Append("<Grid");
					if (ContainsResource("FlowDocumentListItemOffset"))
					{
						tagBuilder.Append(" Margin=\"{StaticResource FlowDocumentListItemOffset}\"");
					}

					tagBuilder.Append(">");
					tagBuilder.Append("<Grid.ColumnDefinitions><ColumnDefinition Width=\"Auto\" /><ColumnDefinition Width=\"*\" /></Grid.ColumnDefinitions>");
					tagBuilder.Append("<teqdocctrls:FlowDocumentElement Grid.Column=\"0\" IsReadOnly=\"True\"");
					if (ContainsResource("FlowDocumentListItemPointerOffset"))
					{
						tagBuilder.Append(" Margin=\"{StaticResource FlowDocumentListItemPointerOffset}\"");
					}

					if (ContainsResource("FlowDocumentListItemPointerVerticalAlignment"))
					{
						tagBuilder.Append(" VerticalAlignment=\"{StaticResource FlowDocumentListItemPointerVerticalAlignment}\"");
					}

					tagBuilder.Append("><Paragraph>");

					if (ContainsResource("FlowDocumentListItemPointer"))
					{
						tagBuilder.Append("<Run Text=\"{StaticResource FlowDocumentListItemPointer}\"/>");
					}

					tagBuilder.Append("</Paragraph></teqdocctrls:FlowDocumentElement>");
					tagBuilder.Append("<teqdocctrls:FlowDocumentElement Grid.Column=\"1\" IsReadOnly=\"True\" HorizontalAlignment=\"Stretch\"");
					tagBuilder.Append("><Paragraph>");
				}
				else
				{
					tagBuilder.Append("</Paragraph></teqdocctrls:FlowDocumentElement></Grid>");
				}

				return tagBuilder.ToString();
			}

			// Any other name yields an empty string.
			return tagBuilder.ToString();
		}

		private static bool ContainsResource(string key)
		{
			return true;
		}

		/// <summary>
		/// Escapes the five XML special characters so the value can sit in a double-quoted
		/// attribute. A result starting with "{" gets the "{}" prefix so XAML reads it as literal
		/// text rather than a markup extension; for example "{x}" becomes "{}{x}". Null and empty
		/// values are returned unchanged.
		/// </summary>
		private static string EscapeAttributeValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			string escaped = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
			return escaped.StartsWith("{", StringComparison.Ordinal) ? "{}" + escaped : escaped;
		}

		#endregion Support

		#region Common helpers

		/// <summary>
		/// Block comes only from a display:block style entry and gives an image Stretch Fill;
		/// Default gives Stretch None.
		/// </summary>
		private enum DisplayMode
		{
			Default,
			Block
		}

		/// <summary>
		/// Holds the values BuildUIConfiguration reads from one opening tag's attributes; each tag
		/// gets a fresh instance, so nothing carries over between tags.
		/// </summary>
		private sealed class UIConfiguration
		{
			public Thickness Padding { get; set; }
			public Thickness Margin { get; set; }
			public string Url { get; set; }
			public string Color { get; set; }
			public DisplayMode DisplayMode { get; set; }
		}

		/// <summary>
		/// Empty stands for a self-closing tag; Opening and Closing are the two halves of a paired
		/// tag.
		/// </summary>
		private enum MainMatchingMode
		{
			Empty,
			Opening,
			Closing
		}

		#endregion

		#region Replacement definitions

		/// <summary>
		/// PreProcessContent applies these in array order. The escaped \r\n and \n patterns remove
		/// line breaks, so the only newlines left when Convert splits the text are the ones it
		/// inserts for p tags.
		/// </summary>
		private static readonly KeyValuePair<Regex, string>[] CharsReplacements = new[] 
			{
				new KeyValuePair<Regex, string>(new Regex(Environment.NewLine,  RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace), String.Empty),
				new KeyValuePair<Regex, string>(new Regex(@"\r\n",              RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace), String.Empty),
				new KeyValuePair<Regex, string>(new Regex(@"\n",                RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace), String.Empty)
			};

		/// <summary>
		/// The slash is optional and whitespace on both sides is consumed with the tag, so
		/// "&lt;br&gt;", "&lt;BR /&gt;" and " &lt;br/&gt; " normalise alike.
		/// </summary>
		private static readonly Regex LineBreakTagRegex = new Regex(@"\s*<\s*br\s*[/]?\s*>\s*", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// ACTIVEX
		private static readonly Regex ActiveXRegex = new Regex(@"<object[\s0-9A-Za-z\+_\-=\""\./:;!?&]*>(<param[\s0-9A-Za-z\+_\-=\""\./:;!?&]*>)*</object>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// HTTPS HACK
		private static readonly Regex HttpLinkRegex = new Regex("(http[s]?)+", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// XHTML TAG SPLITTER
		private static readonly Regex XhtmlTagSplitterRegex = new Regex(@"(<\s*/(\w+)\s*>\s*)|(\s*<\s*(\w+)\s*[\s0-9A-Za-z\+_\-=\""\./:;!?]*\s*>)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// RESIDUAL CLEANUP 
		private static readonly Regex RedundantLineBreaksRegex = new Regex(@"(^\s*(<LineBreak/>)\s*)|(\s*(<LineBreak/>)\s*$)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// TEXTBLOCK CONTENT PROCESSING

		// Color extraction from style tables
		private static readonly Regex StyleExtractorRegex = new Regex(@"\s*style\s*=\s*([""]|['])+\s*([^""^']*)([""]|['])", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Group 1 matches an attribute-less self-closing tag, with its name in group 2. Group 3
		/// matches a closing tag, with its name in group 4. Group 5 matches an opening tag, with
		/// its name in group 6 and its attribute text in group 7. A self-closing tag with
		/// attributes, such as an img, falls to group 5. Closing tags whose name contains a colon
		/// or a dot do not match and stay in the text as written.
		/// </summary>
		private static readonly Regex GeneralXhtmlTagsRegex = new Regex(@"(<\s*(\w+)\s*/>)|(</(\w+)>)|(<(\w+)([^>]*([/]?))>)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Group 6 is a single-quoted href or src value and group 8 a double-quoted one; the equals
		/// sign must not have spaces around it.
		/// </summary>
		private static readonly Regex SourceLinkRegex = new Regex(@"((href)|(src))+=(([']([^']*)['])|([\""]([^\""]*)[\""]))", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// ACTIVEX data url
		private static readonly Regex ActiveXDataUrlRegex = new Regex(@"data=\""([^\""]*)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// HACK
		// <strong><span style="color: #8f43a2;"><a title="link title">text tags</a>More Text and Tags</span></strong>
		// <p> inside another tags is unacceptable. PARAGRAPH HACK REGEXPS
		// <strong><span style="color: #8f43a2;"><p><a title="link title">text tags</a></p><p>More Text and Tags</p></span></strong>
		private static readonly Regex ParagraphInInlineOpeningRegex = new Regex(@"(<(\w+)(\s+[^>]*)?>)+\s*(<p(\s+[^>]*)?>)+", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		private static readonly Regex ParagraphInInlineClosingRegex = new Regex(@"(<\s*/\s*p>\s*)+(</(\w+)>)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// Images inside links
		private static readonly Regex ImageInLinkRegex = new Regex(@"(&nbsp;)?<a([^>]*)?>([^<]*)(<img([^>]*)?>)+\s*([^<]*)?<\s*/\s*a>(&nbsp;)?", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// Хак для тонкого удаления бесполезной обертки вокруг, и удаления разделяющих пробелов между тегами
		private static readonly Regex WeirdSpacesCleanupRegex = new Regex(@">\s+<", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// TABLES HACK. First of all match tables contents
		private static readonly Regex TableRegex = new Regex(@"(<table([^>]*)>)+(.*)(</table>)+", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// PreprocessTables uses this to find where each table starts.
		/// </summary>
		private static readonly Regex TableBeginingRegex = new Regex(@"<table[^>]*>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// Only the exact form "&lt;/table&gt;" is found, in any case; a closing tag with spaces
		/// inside it is not seen.
		/// </summary>
		private static readonly Regex TableEndingRegex = new Regex(@"</table>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// The quotes are optional, and group 2 holds only the digits.
		/// </summary>
		private static readonly Regex ColSpanRegex = new Regex(@"colspan\s*=\s*([""]|['])?([\d]+)([""]|['])?", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// A value only counts when a semicolon follows it.
		/// </summary>
		private static readonly Regex TableCellTextAlignRegex = new Regex(@"text-align\s*:\s*(\w+)\s*;", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// Whitespace before a p or div opener is removed together with the opener.
		/// </summary>
		private static readonly Regex TableBlockOpeningRegex = new Regex(@"\s*<((p)|(div))+[^>]*>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		private static readonly Regex TableBlockClosingRegex = new Regex(@"</((p)|(div))+>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		/// <summary>
		/// Matches both opening and closing tbody tags.
		/// </summary>
		private static readonly Regex TableBodyTagRegex = new Regex(@"<[/]?tbody([^>]*)?>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		private static readonly Regex TableRowStartEndRegex = new Regex(@"(<tr([^>]*)?>)|(</tr>)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		// wota

		private static readonly Regex CurrencySpanRegex = new Regex(@"<span\s+class=""currency-((gold)|(credit)|(experience))"">([^<]*)</span>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		#endregion Replacement definitions

		#region Static part

		private const RegexOptions Options = RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace;

		/// <summary>
		/// Convert fills {0} with the joined Paragraph elements. The default namespace is the WPF
		/// presentation one, and teqdocctrls declares the prefix used by the emitted
		/// FlowDocumentElement tags.
		/// </summary>
		private const string SectionTemplate = @"<Section xml:space=""preserve"" HasTrailingParagraphBreakOnPaste=""False"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:teqdocctrls=""clr-namespace:Tequila.Phone.Controls;assembly=Tequila.Phone.Controls"">{0}</Section>";

		#endregion
	}
}
