// Stand-in for the outside XhtmlUtility (owner unknown) that the news article converter calls: decodes
// the entities of an XHTML fragment through the framework's HTML decoder.
using System.Net;
using System.Text.RegularExpressions;

namespace System.Windows.Controls
{
    public static class XhtmlUtility
    {
        private static readonly Regex EntityRegex = new Regex(@"&(#x?[0-9a-f]+|[a-z][a-z0-9]*);", RegexOptions.IgnoreCase);

        /// <summary>
        /// Replaces each entity by its character; the ones that stand for markup characters
        /// (&lt; &gt; &amp; &quot; &apos;) are decoded only when decodeMarkup is set, so the
        /// fragment stays well-formed otherwise.
        /// </summary>
        public static string Decode(string xhtml, bool decodeMarkup)
        {
            if (string.IsNullOrEmpty(xhtml))
            {
                return xhtml;
            }

            return EntityRegex.Replace(xhtml, m =>
                {
                    string decoded = WebUtility.HtmlDecode(m.Value);
                    return !decodeMarkup && decoded.Length == 1 && "<>&\"'".IndexOf(decoded[0]) >= 0 ? m.Value : decoded;
                });
        }
    }
}
