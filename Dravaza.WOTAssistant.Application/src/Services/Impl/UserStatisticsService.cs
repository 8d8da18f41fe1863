/*
 * Requests a player's period statistics from a data server and reports the outcome to callers
 * through completed, failed and cancelled events, while also exposing an injected per-account
 * statistics cache. The constructor subscribes to the data server's completion event.
 * GetUserPeriodStatistics only starts the request, and the result comes back later through that
 * subscription to ProcessGetUserPeriodStatisticsResponse, which raises one of the three events.
 * Dispose drops the subscription so that later completions are no longer handled.
 */
using System;
using System.Caching;
using System.Collections.Generic;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.Application.Services.Impl
{
    /// <summary>
    /// Acts as the cache itself by forwarding every cache call to the injected cache, so callers
    /// can read and write statistics through the service.
    /// </summary>
    public class UserStatisticsService : ServiceBase, IUserStatisticsService, ICache<long, UserPublicInfoStatistics>
    {
        #region Constructor and related methods

        /// <summary>
        /// The data server and cache are required, but a null logger factory falls back to a
        /// DefaultLoggerFactory.
        /// </summary>
        public UserStatisticsService(ILoggerFactory factory, IDataServer dataServer, ICache<long, UserPublicInfoStatistics> userStatisticsCache)
        {
            if (dataServer == null)
                throw new ArgumentNullException("dataServer");
            if (userStatisticsCache == null)
                throw new ArgumentNullException("userStatisticsCache");
            _userStatisticsCache = userStatisticsCache;
            _dataServer = dataServer;

            var loggerFactory = factory ?? new DefaultLoggerFactory();
            _logger = loggerFactory.Get(GetType());

            // The event is found by its string name, so this must stay equal to the data server's
            // event name.
            var getUserStatisticsObs = CreateObservableFromEvent<UserStatisticsRequest, OperationResponse<IUserPublicInfoStatistics>>
                (_dataServer, "GetUserPeriodStatisticsCompleted");
            // An error on the observable is reported as a failure, the same way a failed response
            // is.
            _userGetStatisticsSubscription = getUserStatisticsObs.Subscribe(data =>
                                                                        ProcessGetUserPeriodStatisticsResponse(data.EventArgs),
                                                                    ex => OnServiceOperationFailed(GetUserPeriodStatisticsFailed, ex));
        }

        /// <summary>
        /// Maps the response through ProcessResponse's three handlers: success raises Completed
        /// with resp.Data, cancellation raises Cancelled, and failure raises Failed with the
        /// exception.
        /// </summary>
        private void ProcessGetUserPeriodStatisticsResponse(AsyncOperationCompletedEventArgs<UserStatisticsRequest, OperationResponse<IUserPublicInfoStatistics>> eventArgs)
        {
            try
            {
                ProcessResponse(eventArgs, (req, resp) => OnServiceOperationSuccess(GetUserPeriodStatisticsCompleted, resp.Data),
                                                       (req, resp) =>
                                                           {
                                                               // Cancelled is raised directly and only when it has
                                                               // subscribers; Completed and Failed go through the
                                                               // base class helpers.
                                                               if (GetUserPeriodStatisticsCancelled != null)
                                                                   GetUserPeriodStatisticsCancelled(this, EventArgs.Empty);
                                                           },
                                                       (req, resp, ex) => OnServiceOperationFailed(GetUserPeriodStatisticsFailed, ex));
            }
            catch (Exception exc)
            {
                // Any other exception thrown while processing the response is logged and then
                // turned into a Failed event, so it does not escape into the subscription.
                _logger.Write(Level.Error, exc);
                OnServiceOperationFailed(GetUserPeriodStatisticsFailed, exc);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Disposing the subscription first stops completions from reaching this instance. Setting
        /// the field to null makes a repeated Dispose skip the step.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_userGetStatisticsSubscription != null)
                {
                    _userGetStatisticsSubscription.Dispose();
                    _userGetStatisticsSubscription = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        public event EventHandler<System.EventArgs<IUserPublicInfoStatistics>> GetUserPeriodStatisticsCompleted;

        public event EventHandler<ServiceErrorEventArgs> GetUserPeriodStatisticsFailed;

        public event EventHandler<EventArgs> GetUserPeriodStatisticsCancelled;

        public ICache<long, UserPublicInfoStatistics> UserPublicInfoStatisticsCache
        {
            get { return _userStatisticsCache; }
        }

        /// <summary>
        /// Получаем статистику игрока
        /// </summary>
        /// <param name="accountId">Id аккаунта</param>
        /// <param name="dataServerClusterType">Тип кластера DataServer.</param>
        /// <param name="exceptionsWhoCaresMode">Режим обработки на вызывающем стеке исключения DataServer. 
        /// При значении false все исключения DataServer будут обработаны и отправлены в подписчиков события GetUserPeriodStatisticsFailed. При true - все исключения необработанные 
        /// будут проброшены наружу. Режим обработки исключений необходим для некоторых вызывающих сторон - при выполнении запросов из UI их обработки не имеет смысла. При
        /// выполнении из фоновых служб - необходима.</param>
        /// <exception cref="System.ArgumentException">Если задан неверный режим обработки исключений DataServer.</exception>
        public void GetUserPeriodStatistics(long accountId, DataServerClusterType dataServerClusterType, bool exceptionsWhoCaresMode = false)
        {
            try
            {
                // Returns once the request is started; the statistics arrive later through the
                // Completed event. ExceptionsWhoCaresMode travels inside the request object.
                _dataServer.GetUserPeriodStatisticsAsync(new UserStatisticsRequest(accountId, dataServerClusterType) { ExceptionsWhoCaresMode = exceptionsWhoCaresMode});
            }
            catch (DataServerInteractivityException e)
            {
                // Only DataServerInteractivityException is caught here and turned into a Failed
                // event; any other exception reaches the caller.
                _logger.Write(Level.Error, e);
                OnServiceOperationFailed(GetUserPeriodStatisticsFailed, e);
            }
        }

        #region ICache<long, UserPublicInfoStatistics> implementation

        /// <summary>
        /// Every cache member except Initialize simply forwards to the injected cache.
        /// </summary>
        public IEnumerable<KeyValuePair<long, UserPublicInfoStatistics>> GetAll()
        {
            return _userStatisticsCache.GetAll();
        }

        public void Initialize(IEnumerable<KeyValuePair<long, UserPublicInfoStatistics>> items)
        {
            // Bulk initialization always throws NotSupportedException, so a cache can only be
            // filled entry by entry through TryPut.
            throw new NotSupportedException();
        }

        public bool Contains(long key)
        {
            return _userStatisticsCache.Contains(key);
        }

        public bool TryGet(long key, out UserPublicInfoStatistics value)
        {
            return _userStatisticsCache.TryGet(key, out value);
        }

        public bool TryPut(long key, UserPublicInfoStatistics value)
        {
            return _userStatisticsCache.TryPut(key, value);
        }

        public void Clear()
        {
            _userStatisticsCache.Clear();
        }

        #endregion

        #region Private data members

        private readonly IDataServer _dataServer;
        private readonly ILogger _logger;
        private readonly ICache<long, UserPublicInfoStatistics> _userStatisticsCache;
        /// <summary>
        /// Not readonly because Dispose clears it.
        /// </summary>
        private IDisposable _userGetStatisticsSubscription;

        #endregion
    }
}
