/*
 * Holds private account fields: account type, gold, credits, free experience, premium flag and
 * expiry, and ban info. Every member except ban_time is required, so the read fails if any of the
 * others is missing.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class PrivateAccountInfoData
    {
        [DataMember(Name = "account_type", IsRequired = true)]
        public string AccountType { get; set; }

        [DataMember(Name = "gold", IsRequired = true)]
        public long Gold { get; set; }

        [DataMember(Name = "credits", IsRequired = true)]
        public long Credits { get; set; }

        [DataMember(Name = "free_xp", IsRequired = true)]
        public long FreeXp { get; set; }

        [DataMember(Name = "is_premium", IsRequired = true)]
        public bool IsPremium { get; set; }

        [DataMember(Name = "premium_expires_at", IsRequired = true)]
        public double PremiumAccountExpiresAt { get; set; }

        [DataMember(Name = "ban_info", IsRequired = true)]
        public string BanInfo { get; set; }

        /// <summary>
        /// This is the only optional member here, so it quietly stays 0.0 when its key is absent.
        /// </summary>
        [DataMember(Name = "ban_time", IsRequired = false)]
        public double BannedUntil { get; set; }
    }
}
