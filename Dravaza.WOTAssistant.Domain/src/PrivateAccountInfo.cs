/*
 * Account details visible only to its owner: gold, credits, free experience, premium status and
 * expiry, and ban status with a nullable end time.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class PrivateAccountInfo
    {
        public Int64 AccountId { get; set; }
        public Int64 Gold { get; set; }
        public Int64 Credits { get; set; }
        public Int64 FreeXp { get; set; }
        public bool IsPremium { get; set; }
        public DateTime PremiumAccountExpiresOn { get; set; }
        public bool IsBanned { get; set; }
        public DateTime? BanExpiresOn { get; set; }
    }
}
