// Stands in for the game's data server and news site: the model of its data file, DataServer.json.
using System.Collections.Generic;

namespace WOTAssistant.Stubs.DataServer
{
    public class StandInData
    {
        public List<VehicleKind> Vehicles { get; set; }
        public List<Player> Players { get; set; }
        public List<Article> News { get; set; }
        public List<Notice> Notices { get; set; }
    }

    public class VehicleKind
    {
        public string Name { get; set; }
        public string LocalizedName { get; set; }
        public string Nation { get; set; }
        public int Level { get; set; }
        public string Class { get; set; }
    }

    public class Player
    {
        public long AccountId { get; set; }
        public string Server { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public long CreatedAt { get; set; }
        public long Rating { get; set; }
        public long MaxXp { get; set; }
        public int HitsPercents { get; set; }
        public PlayerClan Clan { get; set; }
        public Account Account { get; set; }
        /// <summary>
        /// The player's figures now, one entry a vehicle; the profile's totals are their sums.
        /// </summary>
        public List<Figures> Vehicles { get; set; }
        /// <summary>
        /// The battles of the last weeks; taking them away gives the profile as it was before.
        /// </summary>
        public List<Activity> Activity { get; set; }
    }

    public class PlayerClan
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public string Color { get; set; }
        public string Role { get; set; }
        public long Since { get; set; }
    }

    public class Account
    {
        public long Gold { get; set; }
        public long Credits { get; set; }
        public long FreeXp { get; set; }
        public long PremiumExpiresAt { get; set; }
        public string BanInfo { get; set; }
        public long BanTime { get; set; }
    }

    public class Figures
    {
        public string Vehicle { get; set; }
        public long Battles { get; set; }
        public long Wins { get; set; }
        public long Losses { get; set; }
        public long Survived { get; set; }
        public long Xp { get; set; }
        public long Frags { get; set; }
        public long Spotted { get; set; }
        public long Damage { get; set; }
        public long Capture { get; set; }
        public long Defence { get; set; }

        /// <summary>
        /// These figures with the other's added (sign 1) or taken away (sign -1).
        /// </summary>
        public Figures Add(Figures other, int sign)
        {
            return new Figures
            {
                Vehicle = Vehicle,
                Battles = Battles + sign * other.Battles,
                Wins = Wins + sign * other.Wins,
                Losses = Losses + sign * other.Losses,
                Survived = Survived + sign * other.Survived,
                Xp = Xp + sign * other.Xp,
                Frags = Frags + sign * other.Frags,
                Spotted = Spotted + sign * other.Spotted,
                Damage = Damage + sign * other.Damage,
                Capture = Capture + sign * other.Capture,
                Defence = Defence + sign * other.Defence
            };
        }
    }

    public class Activity : Figures
    {
        public long HoursAgo { get; set; }
        public long Rating { get; set; }
    }

    public class Article
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Date { get; set; }
        public string Content { get; set; }
    }

    public class Notice
    {
        public int Id { get; set; }
        public string Server { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string ActionButtonTitle { get; set; }
        public string ActionButtonUri { get; set; }
    }
}
