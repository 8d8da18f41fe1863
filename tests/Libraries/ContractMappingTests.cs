/*
 * Checks that a hit percentage string from the server is parsed with a decimal point whatever the
 * current culture. Under ru-RU the comma is the decimal separator, so culture-bound parsing of
 * "64.5%" would not give 0.645. The culture is put back in finally so that other tests are not
 * affected.
 */
using System.Globalization;
using System.Threading;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain;
using Xunit;

namespace WOTAssistant.Tests.Libraries
{
    public class ContractMappingTests
    {
        [Fact]
        public void TheServersHitPercentageIsReadWithItsDecimalPointOnAPhoneThatWritesAComma()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
            try
            {
                var battles = new BattlesSummaryData { HitsPercentageValue = "64.5%" }.ToBattlesSummary();
                Assert.Equal(0.645, battles.Hits.PercentValue.Value, 6);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
