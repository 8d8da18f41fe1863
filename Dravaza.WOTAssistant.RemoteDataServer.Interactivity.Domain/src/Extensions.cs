/*
 * Converts the remote data server's contract objects into the domain models the app displays:
 * search results, private account data, public profiles with their summaries, ratings, clan and
 * vehicle groups, login sessions, notifications and news items. ToUserPublicInfo is the main
 * entry: it stores the root address in the static RootUrl and then calls the summary, rating, clan
 * and vehicle-group mappers, which in turn build image links from that shared root. Because
 * RootUrl is one static value, image links depend on the most recent ToUserPublicInfo call, so a
 * profile must be mapped before its links are needed. Server times pass through
 * JsonUnixTicksToDateTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Rss = Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    /// <summary>
    /// Maps the web service's data contracts onto the app's display models. Most mappers return
    /// null for null input, but the summary mappers return an empty model so the public info page
    /// always has its sections.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Fills in root, portal version and nation code; the root is placed directly before
        /// "static", so it must end with its own separator. With root "R/", version "V" and nation
        /// "N" the result is "R/static/V/common/img/nation/N.png".
        /// </summary>
        private const string NationImageUrlTemplateValue = "{0}static/{1}/common/img/nation/{2}.png";
        /// <summary>
        /// The vehicle and emblem templates only join the root and the relative part, with nothing
        /// between them.
        /// </summary>
        private const string VehicleImageUrlTemplateValue = "{0}{1}";
        private const string EmblemImageUrlTemplateValue = "{0}{1}";

        /// <summary>
        /// Only Items is set, so any other paging data on PagedResult keeps its default value.
        /// </summary>
        public static PagedResult<Member> ToPagedResult(this UsersSearchResult data)
        {
            if (data != null)
            {
                // A null ItemsData gives an empty Items list rather than null; each User goes
                // through ToMember, so a null entry in the list becomes a null member.
                return new PagedResult<Member> { Items = ((data.ItemsData == null) ? Enumerable.Empty<User>() : new List<User>(data.ItemsData)).Select(e => ToMember(e)).ToList() };
            }

            return null;
        }
        /// <summary>
        /// Banned state comes from the ban text, not from the ban date.
        /// </summary>
        public static PrivateAccountInfo ToPrivateAccountInfo(this PrivateAccountInfoData data)
        {
            if(data != null)
            {
                // BanExpiresOn is converted only when BanInfo is non-empty, while the premium
                // expiry date is converted whether or not IsPremium is set.
                return new PrivateAccountInfo
                {
                    Credits = data.Credits,
                    Gold = data.Gold,
                    FreeXp = data.FreeXp,
                    IsBanned = !string.IsNullOrEmpty(data.BanInfo),
                    BanExpiresOn = string.IsNullOrEmpty(data.BanInfo) ? (DateTime?)null : data.BannedUntil.JsonUnixTicksToDateTime(),
                    IsPremium = data.IsPremium,
                    PremiumAccountExpiresOn = data.PremiumAccountExpiresAt.JsonUnixTicksToDateTime()
                };
            }

            return null;
        }

        /// <summary>
        /// Shared by every image link builder and set by ToUserPublicInfo, so links built before
        /// that call, or after a call with a different root, use whatever root was stored last.
        /// </summary>
        public static string RootUrl { get; set; }

        /// <summary>
        /// Stores rootUrl before the null check, so even a null payload replaces the root used by
        /// the nation, vehicle and emblem links.
        /// </summary>
        public static IUserPublicInfo ToUserPublicInfo(this UserPublicInfoData data, string portalVersion, string rootUrl)
        {
            RootUrl = rootUrl;

            if (data != null)
            {
                // AccountId is set to 0 rather than read from the payload; Clan and ClanMember
                // both come from ClanInfoData, so a membership without clan details gives a
                // ClanMember beside a null Clan.
                return new UserPublicInfo
                {
                    AccountId = 0,
                    NickName = data.NickName,
                    CreatedOn = data.CreatedAt.JsonUnixTicksToDateTime(),
                    GeneralSummary = data.GeneralSummary.ToGeneralSummary(),
                    BattlesSummary = data.BattlesSummary.ToBattlesSummary(),
                    ExperienceSummary = data.ExperienceSummary.ToExperienceSummary(),
                    Ratings = data.Ratings.ToRatings(),
                    Clan = data.ClanInfoData.ToClan(),
                    ClanMember = data.ClanInfoData.ToClanMember(),
                    LightTanks = data.Vehicles.ToVehiclesAverageStatistics("lightTank", portalVersion),
                    MediumTanks = data.Vehicles.ToVehiclesAverageStatistics("mediumTank", portalVersion),
                    HeavyTanks = data.Vehicles.ToVehiclesAverageStatistics("heavyTank", portalVersion),
                    AtSpgs = data.Vehicles.ToVehiclesAverageStatistics("AT-SPG", portalVersion),
                    Spgs = data.Vehicles.ToVehiclesAverageStatistics("SPG", portalVersion)
                };
            }

            return null;
        }

        /// <summary>
        /// Copies only the account id, session id and nick name of the logged-in player.
        /// </summary>
        public static SessionDetails ToAuthenticatedUserInfo(this AuthenticatedUserData data)
        {
            if (data != null)
            {
                return new SessionDetails
                {
                    AccountId = data.AccountId,
                    SessionId = data.SessionId,
                    NickName = data.NickName
                };
            }

            return null;
        }
        /// <summary>
        /// Each rating maps separately, so one missing rating becomes a single null property while
        /// the rest are still filled.
        /// </summary>
        public static Ratings ToRatings(this RatingsData data)
        {
            if (data != null)
            {
                // Only BattleAveragePerformance is passed true, so it is the only rating marked as
                // a percentage.
                return new Ratings
                {
                    BaseCapturePoints = data.BaseCapturePointsData.ToRating(),
                    BaseDefencePoints = data.BaseDefencePointsData.ToRating(),
                    BattleAveragePerformance = data.BattleAveragePerformanceData.ToRating(true),
                    BattleAverageXp = data.BattleAverageXpData.ToRating(),
                    BattleWins = data.BattleWinsData.ToRating(),
                    Battles = data.BattlesData.ToRating(),
                    DamageDealt = data.DamageDealtData.ToRating(),
                    EnemiesDefeated = data.EnemiesDefeatedData.ToRating(),
                    EnemiesSpotted = data.EnemiesSpottedData.ToRating(),
                    GeneralXp = data.GeneralXpData.ToRating(),
                    IntegratedRating = data.IntegratedRatingData.ToRating()
                };
            }

            return null;
        }

        /// <summary>
        /// Place and Value are copied as they stand; isPercentage tells the view how to format
        /// Value.
        /// </summary>
        public static Rating ToRating(this RatingData ratingData, bool isPercentage = false)
        {
            if (ratingData != null)
            {
                return new Rating
                {
                    IsPercentage = isPercentage,
                    Place = ratingData.Place,
                    Value = ratingData.Value
                };
            }

            return null;
        }

        public static VehiclesAverageStatistics ToVehiclesAverageStatistics(this Vehicle[] vehicles, string type, string portalVersion)
        {
            // A null vehicle array yields a group with an empty Items list rather than null, so
            // every class group always exists.
            IEnumerable<Vehicle> vs = vehicles == null ? Enumerable.Empty<Vehicle>() : vehicles;

            // A vehicle with a null Type throws here, because Equals is called on e.Type.
            var data = vs.Where(e => e.Type.Equals(type, StringComparison.OrdinalIgnoreCase)).Select(
                e => new VehicleStatistics
                {
                    Name = e.Name,
                    LocalizedName = e.LocalizedName,
                    Level = e.Level,
                    Nation = e.Nation,
                    WinsCount = e.WinsCount,
                    BattlesCount = e.BattlesCount,
                    NationFlagUri = e.Nation.ToNationImageUri(portalVersion),
                    VehicleImageUri = e.VehicleImageRelativeUrl.ToVehicleImageUri()
                } as IVehicleStatistics);

            // ToList runs the filter and builds every image Uri right away, so the links use the
            // RootUrl stored at this moment rather than whatever it holds when the list is read
            // later.
            return new VehiclesAverageStatistics
            {
                Key = type,
                Items = data.ToList()
            };
        }
        /// <summary>
        /// With a null portalVersion, string.Format puts an empty string in its place and the path
        /// gets an empty segment.
        /// </summary>
        public static System.Uri ToNationImageUri(this string nation, string portalVersion)
        {
            // An empty or null nation gives no flag, rather than a link ending in "/.png".
            if(string.IsNullOrEmpty(nation))
                return null;
            // The Uri constructor throws a UriFormatException when the formatted text is not an
            // absolute address, for example when RootUrl is null.
            return new Uri(string.Format(NationImageUrlTemplateValue, RootUrl, portalVersion, nation));
        }

        /// <summary>
        /// The relative url is appended directly to RootUrl, so it must begin with whatever
        /// separator the root lacks.
        /// </summary>
        public static System.Uri ToVehicleImageUri(this string relativeVehicleUrl)
        {
            if(string.IsNullOrEmpty(relativeVehicleUrl))
                return null;
            // The Uri constructor throws if RootUrl is null and the relative part alone is not an
            // absolute address.
            return new Uri(string.Format(VehicleImageUrlTemplateValue, RootUrl, relativeVehicleUrl));
        }

        /// <summary>
        /// Follows the same rules as ToVehicleImageUri: the relative emblem url is appended
        /// directly to RootUrl, and a missing url gives no link.
        /// </summary>
        public static System.Uri ToEmblemUri(this string relativeEmblemUrl)
        {
            if (string.IsNullOrEmpty(relativeEmblemUrl))
                return null;
            return new Uri(string.Format(EmblemImageUrlTemplateValue, RootUrl, relativeEmblemUrl));
        }

        /// <summary>
        /// Maps a search result user; clan data comes from the search result's UrlClanDetails, so
        /// ToClanMember here yields an empty membership.
        /// </summary>
        public static Member ToMember(this User user)
        {
            if (user != null)
            {
                return new Member
                {
                    AccountId = user.AccountId,
                    NickName = user.NickName,
                    CreatedOn = user.CreatedAt.JsonUnixTicksToDateTime(),
                    Clan = user.UrlClanDetailsData.ToClan(),
                    ClanMember = user.UrlClanDetailsData.ToClanMember()
                };
            }

            return null;
        }

        /// <summary>
        /// Copies the message fields unchanged; ActionButtonUri is passed on without any check.
        /// </summary>
        public static NotifyMessage ToNotifyMessage(this ServerNotifyMessage serverNotifyMessage)
        {
            if (serverNotifyMessage != null)
            {
                return new NotifyMessage
                {
                    ActionButtonTitle = serverNotifyMessage.ActionButtonTitle,
                    ActionButtonUri = serverNotifyMessage.ActionButtonUri,
                    Message = serverNotifyMessage.Message,
                    Title = serverNotifyMessage.Title
                };
            }

            return null;
        }

        public static Clan ToClan(this ClanInfo clanInfo)
        {
            if (clanInfo != null)
            {
                // A ClanInfo without Details means the player has no clan, even when Membership is
                // present.
                if (clanInfo.Details == null)
                {
                    return null;
                }

                // The emblem link is built from the small emblem url joined with RootUrl; missing
                // emblem data gives a clan without an emblem.
                return new Clan
                {
                    Id = clanInfo.Details.Id,
                    Color = clanInfo.Details.Color,
                    Name = clanInfo.Details.Name,
                    Abbreviation = clanInfo.Details.Abbreviation,
                    EmblemUri = clanInfo.Details.EmblemsData != null ? clanInfo.Details.EmblemsData.SmallEmblemUrl.ToEmblemUri() : null
                };
            }

            return null;
        }

        /// <summary>
        /// Depends only on Membership, so a membership is returned even when ToClan returns null
        /// for missing Details.
        /// </summary>
        public static ClanMember ToClanMember(this ClanInfo clanInfo)
        {
            if (clanInfo == null || clanInfo.Membership == null)
            {
                return null;
            }

            // Since is converted from Unix seconds to local time like the other server dates.
            return new ClanMember
            {
                MemberSince = clanInfo.Membership.Since.JsonUnixTicksToDateTime(),
                Position = clanInfo.Membership.Position
            };
        }

        /// <summary>
        /// The emblem url here is used as a full address and is not joined with RootUrl, and new
        /// Uri throws if it is not absolute; every clan from this source gets the same fixed Color.
        /// </summary>
        public static Clan ToClan(this UrlClanDetails data)
        {
            if (data != null)
            {
                return new Clan
                {
                    Id = data.Id,
                    Abbreviation = data.Abbreviation,
                    Name = data.Name,
                    EmblemUri = string.IsNullOrEmpty(data.Url) ? null : new Uri(data.Url),
                    Color = "#FFFFD700"
                };
            }

            return null;
        }

        public static ClanMember ToClanMember(this UrlClanDetails data)
        {
            if (data != null)
            {
                // Search results carry no membership details, so this member has default values
                // and only shows that a clan exists.
                return new ClanMember();
            }

            return null;
        }
        
        /// <summary>
        /// Percentages are stored as fractions of the battle count: 55 wins in 100 battles gives
        /// 0.55.
        /// </summary>
        public static GeneralSummary ToGeneralSummary(this GeneralSummaryData general)
        {
            if (general != null)
            {
                // The battles check avoids 0/0, which in double arithmetic would give NaN; with no
                // battles each percentage is 0.
                return new GeneralSummary
                {
                    Wins = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IsPercentValueContainer = true,
                        IntegerValue = general.WinsValue,
                        PercentValue = general.BattlesCountValue > 0 
                            ? ((double)general.WinsValue) / general.BattlesCountValue 
                            : 0
                    },
                    Losses = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IsPercentValueContainer = true,
                        IntegerValue = general.LossesValue,
                        PercentValue = general.BattlesCountValue > 0
                            ? ((double)general.LossesValue) / general.BattlesCountValue
                            : 0
                    },
                    Battles = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = general.BattlesCountValue
                    },
                    SurvivedInBattles = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IsPercentValueContainer = true,
                        IntegerValue = general.SurvivedInBattlesValue,
                        PercentValue = general.BattlesCountValue > 0
                            ? ((double)general.SurvivedInBattlesValue) / general.BattlesCountValue
                            : 0
                    }
                };
            }

            // An empty summary instead of null keeps the bindings on the summary page from
            // failing.
            return new GeneralSummary();
        }

        /// <summary>
        /// All battle entries are plain integers except Hits, which is the only percentage in this
        /// summary.
        /// </summary>
        public static BattlesSummary ToBattlesSummary(this BattlesSummaryData battles)
        {
            if (battles != null)
            {
                return new BattlesSummary
                {
                    Spotted = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = battles.SpottedValue
                    },
                    DamageDealt = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = battles.DamageDealtValue
                    },
                    CapturePoints = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = battles.CapturePointsValue
                    },
                    DroppedCapturePoints = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = battles.DroppedCapturePointsValue
                    },
                    Frags = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = battles.FragsValue
                    },
                    Hits = new SummaryEntry
                    {
                        IsPercentValueContainer = true,
                        PercentValue = Convert.ToDouble(battles.HitsPercentageValue.Replace("%", string.Empty).Trim(), CultureInfo.InvariantCulture) / 100,
                    }
                };
            }

            // As with the general summary, a missing section gives an empty model instead of null.
            return new BattlesSummary();
        }

        /// <summary>
        /// Copies the three experience values as numeric entries; none of them is a percentage.
        /// </summary>
        public static ExperienceSummary ToExperienceSummary(this ExperienceSummaryData experience)
        {
            if (experience != null)
            {
                return new ExperienceSummary
                {
                    Xp = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = experience.XpValue
                    },
                    BattleAverageXp = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = experience.BattleAverageXpValue
                    },
                    MaxXp = new SummaryEntry
                    {
                        IsNumericValueContainer = true,
                        IntegerValue = experience.MaxXpValue
                    }
                };
            }

            // An empty experience summary is returned for a null section so the profile always has
            // this part.
            return new ExperienceSummary();
        }

        /// <summary>
        /// PublicationDate is passed through unchanged, unlike the other dates here, which are
        /// converted from Unix seconds.
        /// </summary>
        public static Rss.NewsItem ToNewsItem(this NewsItemData data)
        {
            if(data != null)
            {
                return new Rss.NewsItem 
                {
                    Title = data.Title,
                    Description = data.Description,
                    Link = data.Link,
                    PublicationDate = data.PublicationDate,
                    Guid = data.Guid,
                    ItemContent = data.ItemContent
                };    
            }
            
            return null;
        }
    }
}
