using System.Text.RegularExpressions;

namespace Dravaza.WOTAssistant.Application.Helpers
{
    public static class RegularExpressionHelper
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// True for a name@domain.tld address; null and empty text are not e-mails.
        /// </summary>
        public static bool IsValidEmail(string text)
        {
            return !string.IsNullOrEmpty(text) && EmailRegex.IsMatch(text);
        }
    }
}
