/*
 * Declares event-based retrieval of a user's period statistics for an account on a given cluster,
 * reported through completed, failed or cancelled events, and exposes a statistics cache.
 */
using System;
using System.Observable.Extension;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using System.Caching;

namespace Dravaza.WOTAssistant.Application.Services
{
    public interface IUserStatisticsService
    {
        event EventHandler<EventArgs<IUserPublicInfoStatistics>> GetUserPeriodStatisticsCompleted;
        event EventHandler<ServiceErrorEventArgs> GetUserPeriodStatisticsFailed;
        event EventHandler<EventArgs> GetUserPeriodStatisticsCancelled;

        void GetUserPeriodStatistics(long accountId, DataServerClusterType dataServerClusterType, bool exceptionsWhoCaresMode = false);
        
        /// <summary>
        /// The cache key is Int64, the same type as the accountId parameter of
        /// GetUserPeriodStatistics.
        /// </summary>
        ICache<Int64, UserPublicInfoStatistics> UserPublicInfoStatisticsCache { get; }
    }
}
