/*
 * Checks the culture-aware formatting extensions against fixed cultures, so the results do not
 * depend on the machine's culture. It covers group separators, whole and two-decimal percentages,
 * explicit signs, a null date and Roman tier numerals.
 */
using System;
using System.Globalization;
using Dravaza.WOTAssistant.Application.ViewModels;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class FormattingTests
    {
        [Fact]
        public void NumbersPercentagesDatesAndTiersFollowTheCulture()
        {
            var us = CultureInfo.GetCultureInfo("en-US");
            var de = CultureInfo.GetCultureInfo("de-DE");

            Assert.Equal("1,234,567", 1234567L.ToCultureAwareIntegerString(us));
            Assert.Equal("1.234.567", 1234567L.ToCultureAwareIntegerString(de));
            // 0.5314 rounds to 53 in the whole-number form, while the other form keeps two
            // decimals, 53,14.
            Assert.Equal("53%", 0.5314.ToCultureAwareIntegerPercentage(us));
            Assert.Equal("53,14 %", 0.5314.ToCultureAwarePercentage(de));
            Assert.Equal("+12", 12L.ToCultureAwareSignedIntegerString(us));
            Assert.Equal("-12", (-12L).ToCultureAwareSignedIntegerString(us));
            Assert.Equal("+1.25%", 0.0125.ToCultureAwareSignedPercentageString(us));
            Assert.Null(((DateTime?)null).ToCultureAwareGeneralDateTime(us));
            Assert.Equal("01.12.2026 10:05", new DateTime(2026, 12, 1, 10, 5, 0).ToCultureAwareGeneralDateTime(de));
            // 4 and 9 take the subtractive forms IV and IX.
            Assert.Equal(new[] { "I", "IV", "V", "IX", "X" }, new[] { 1.ToRomanString(), 4.ToRomanString(), 5.ToRomanString(), 9.ToRomanString(), 10.ToRomanString() });
        }
    }
}
