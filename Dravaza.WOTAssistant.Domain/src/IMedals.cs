/*
 * Read-only integer counts, one per named medal, reached through IAchievements.Medals; every
 * member is a getter, so consumers cannot change the counts through this interface.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IMedals
    {
        int Abrams { get; }
        int Billotte { get; }
        int Burda { get; }
        int Carius { get; }
        int Ekins { get; }
        int Fadin { get; }
        int Halonen { get; }
        int Kay { get; }
        int Knispel { get; }
        int Kolobanov { get; }
        int Lavrinenko { get; }
        int LeClerc { get; }
        int Orlik { get; }
        int Oskin { get; }
        int Poppel { get; }
        int Wittmann { get; }
    }
}
