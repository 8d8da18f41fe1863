/*
 * Holds per-award counters read from a serialized achievements object, one int property per key.
 * No member is marked required, so a key absent from the payload leaves its property at 0 instead
 * of failing the read. The class has no logic of its own.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    /// <summary>
    /// Data-contract names must match exactly, including case. The keys below mix camelCase forms
    /// ("armorPiercer", "handOfDeath") with all-lowercase ones ("beasthunter", "steelwall"), so
    /// changing the casing of a Name breaks the mapping even when the property name stays the same.
    /// </summary>
    [DataContract]
    public class Achievements 
    {
        /// <summary>
        /// These counters are int, so a payload value above Int32.MaxValue cannot be read into
        /// them.
        /// </summary>
        [DataMember(Name = "armorPiercer")]
        public int ArmorPiercer { get; set; }

        [DataMember(Name = "beasthunter")]
        public int BeastHunter { get; set; }

        [DataMember(Name = "defender")]
        public int Defender { get; set; }

        [DataMember(Name = "diehard")]
        public int Diehard { get; set; }

        [DataMember(Name = "handOfDeath")]
        public int HandOfDeath { get; set; }

        [DataMember(Name = "invader")]
        public int Invader { get; set; }

        [DataMember(Name = "invincible")]
        public int Invincible { get; set; }

        [DataMember(Name = "kamikaze")]
        public int Kamikaze { get; set; }

        [DataMember(Name = "lumberjack")]
        public int Lumberjack { get; set; }

        [DataMember(Name = "mousebane")]
        public int Mousebane { get; set; }

        [DataMember(Name = "raider")]
        public int Raider { get; set; }

        [DataMember(Name = "scout")]
        public int Scout { get; set; }

        [DataMember(Name = "sniper")]
        public int Sniper { get; set; }

        [DataMember(Name = "steelwall")]
        public int Steelwall { get; set; }

        [DataMember(Name = "supporter")]
        public int Supporter { get; set; }

        [DataMember(Name = "tankExpert")]
        public int TankExpert { get; set; }

        [DataMember(Name = "titleSniper")]
        public int TitleSniper { get; set; }

        [DataMember(Name = "warrior")]
        public int Warrior { get; set; }

        /// <summary>
        /// From here on the serialized keys carry a "medal" prefix that the property names drop, so
        /// "medalAbrams" fills Abrams. A property can be renamed without changing the wire format
        /// as long as its Name argument is kept.
        /// </summary>
        [DataMember(Name = "medalAbrams")]
        public int Abrams { get; set; }

        [DataMember(Name = "medalBillotte")]
        public int Billotte { get; set; }

        [DataMember(Name = "medalBurda")]
        public int Burda { get; set; }

        [DataMember(Name = "medalCarius")]
        public int Carius { get; set; }

        [DataMember(Name = "medalEkins")]
        public int Ekins { get; set; }

        [DataMember(Name = "medalFadin")]
        public int Fadin { get; set; }

        [DataMember(Name = "medalHalonen")]
        public int Halonen { get; set; }

        [DataMember(Name = "medalKay")]
        public int Kay { get; set; }

        [DataMember(Name = "medalKnispel")]
        public int Knispel { get; set; }

        [DataMember(Name = "medalKolobanov")]
        public int Kolobanov { get; set; }

        [DataMember(Name = "medalLavrinenko")]
        public int Lavrinenko { get; set; }

        [DataMember(Name = "medalLeClerc")]
        public int LeClerc { get; set; }

        [DataMember(Name = "medalOrlik")]
        public int Orlik { get; set; }

        [DataMember(Name = "medalOskin")]
        public int Oskin { get; set; }

        [DataMember(Name = "medalPoppel")]
        public int Poppel { get; set; }

        [DataMember(Name = "medalWittmann")]
        public int Wittmann { get; set; }
    }
}
