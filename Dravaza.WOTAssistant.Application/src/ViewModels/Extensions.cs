/*
 * Formats domain statistics values (summary entries and ratings) as culture-aware strings for view
 * models, returning null for missing data, and makes link strings unique by appending a random
 * suffix.
 */
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Localization;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    using System;
    using System.Globalization;
    using System.Linq.Expressions;
    using Caliburn.Micro;

    internal static class Extensions
    {
        public static string ToCultureAwareIntegerPercentage(this SummaryEntry entry)
        {
            return entry == null ? null : (entry.PercentValue != null ? entry.PercentValue.Value.ToCultureAwareIntegerPercentage() : null);
        }

        public static string ToCultureAwarePlaceString(this Rating entry, CultureInfo culture = null)
        {
            return entry == null || entry.Place == null ? null : (entry.Place.Value.ToCultureAwareIntegerString(culture));
        }

        public static string ToCultureAwareValueString(this Rating entry, CultureInfo culture = null)
        {
            // Percentage ratings are divided by 100 first; for example, a Value of 5234 becomes
            // 52.34 before formatting.
            return entry == null ? null : (!entry.IsPercentage ? entry.Value.ToCultureAwareIntegerString(culture) : (entry.Value / 100d).ToCultureAwareIntegerPercentage(culture));
        }

        public static string ToCultureAwareNumberString(this SummaryEntry entry, string nullValueReplacement = null)
        {
            // A null entry yields nullValueReplacement, but an entry with neither value yields
            // null. IntegerValue wins when both values are set.
            return entry == null
                ? nullValueReplacement 
                : (entry.IntegerValue != null ? entry.IntegerValue.Value.ToCultureAwareIntegerString() : (entry.RealValue != null ? entry.RealValue.Value.ToCultureAwareRealString() : null));
        }

        public static string ToUniqueLink(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;
            // For example, "page" becomes "page?/ts=" plus a 32-character hex GUID without
            // hyphens, so each call returns a different string. Null or empty input gives an empty
            // string.
            return string.Format("{0}{1}", source, "?/ts=" + Guid.NewGuid().ToString().Replace("-", string.Empty));
        }
    }
}
