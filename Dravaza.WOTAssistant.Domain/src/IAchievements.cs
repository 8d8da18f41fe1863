/*
 * Read-only integer counts for each named achievement of an account, with the medal counts reached
 * separately through the nested IMedals property rather than listed alongside.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IAchievements
    {
        int ArmorPiercer { get; }
        int BeastHunter { get; }
        int Defender { get; }
        int Diehard { get; }
        int HandOfDeath { get; }
        int Invader { get; }
        int Invincible { get; }
        int Kamikaze { get; }
        int Lumberjack { get; }
        int Mousebane { get; }
        int Raider { get; }
        int Scout { get; }
        int Sniper { get; }
        int Steelwall { get; }
        int Supporter { get; }
        int TankExpert { get; }
        int TitleSniper { get; }
        int Warrior { get; }
        IMedals Medals { get; }
    }
}
