/*
 * Turns a user-search service's completed, cancelled and failed events into event-aggregator
 * messages, and keeps a history of looked-up members in an isolated-storage repository. The
 * constructor subscribes to the service's three events, and Dispose detaches them. Search results
 * never come back from the call that starts a search; they arrive later as
 * SearchUsersCompletedMessage or as a failure message. History entries are keyed by the member's
 * account id together with the signed-in owner's account id and cluster. Each entry is either a
 * favourite or a remembered (non-favourite) member.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Caliburn.Micro;
using Microsoft.Phone.Reactive;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Application.Infrastructure;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Models;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Member = Dravaza.WOTAssistant.Domain.Member;

namespace Dravaza.WOTAssistant.Application.Facades.Impl
{
    public class UserSearchHistoryFacade : FacadeBase, IUserSearchHistoryFacade
    {
        #region Properties

        private readonly ILogger _log;
        private readonly IAuthorizationProvider _authorizationProvider;
        private readonly IIsolatedStorageRepositoryFactory _storageRepositoryFactory;
        private readonly IUsersSearchService _searchService;

        /// <summary>
        /// These subscriptions are held only so DeInitializeSearchUsersObservation can detach the
        /// service event handlers when the facade is disposed.
        /// </summary>
        private IDisposable _searchUsersSuccess;
        private IDisposable _searchUsersFailure;
        private IDisposable _searchUsersCancelled;

        #region Constructors
        public UserSearchHistoryFacade(IEventAggregator eventAggregator, ILoggerFactory loggerFactory, IAuthorizationProvider authorizationProvider, IIsolatedStorageRepositoryFactory storageRepositoryFactory, IUsersSearchService searchService)
            : base(eventAggregator)
        {
            if (authorizationProvider == null)
            {
                throw new ArgumentNullException("authorizationProvider");
            }
            if (storageRepositoryFactory == null)
            {
                throw new ArgumentNullException("storageRepositoryFactory");
            }
            if (searchService == null)
            {
                throw new ArgumentNullException("searchService");
            }
            
            _searchService = searchService;
            _authorizationProvider = authorizationProvider;
            // A null loggerFactory falls back to DefaultLoggerFactory, whereas the other
            // dependencies must be supplied.
            _log = (loggerFactory ?? new DefaultLoggerFactory()).Get(GetType());
            _storageRepositoryFactory = storageRepositoryFactory;

            // Subscribing in the constructor means service events are relayed as messages for the
            // whole life of the facade, until it is disposed.
            InitializeSearchUsersObservation();           
        }
        #endregion

        #region Search Businesslogic
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Intentional")]
        private void InitializeSearchUsersObservation()
        {
            // FromEvent attaches the handler when Subscribe runs and detaches it when the returned
            // subscription is disposed. A completion carrying null data is published as a failure
            // with a null exception rather than as an empty result.
            _searchUsersSuccess = Observable.FromEvent<EventArgs<Domain.PagedResult<Member>>>(
                eh => _searchService.SearchUsersCompleted += eh, 
                eh => _searchService.SearchUsersCompleted -= eh)
                .Subscribe(evt =>
                    {
                        var pagedResult = evt.EventArgs.Data;
                        if (pagedResult == null)
                        {
                            OnSearchUsersFailed(null);
                            return;
                        }
                        OnSearchUsersCompleted(pagedResult);
                    }, OnSearchUsersFailed);

            _searchUsersCancelled = Observable.FromEvent<EventArgs>(
                eh => _searchService.SearchUsersCancelled += eh, 
                eh => _searchService.SearchUsersCancelled -= eh)
                .Subscribe(evt => OnSearchUsersCancelled(), OnSearchUsersFailed);

            _searchUsersFailure = Observable.FromEvent<ServiceErrorEventArgs>(
                eh => _searchService.SearchUsersFailed += eh, 
                eh => _searchService.SearchUsersFailed -= eh)
                .Subscribe(evt => OnSearchUsersFailed(evt.EventArgs.Error), OnSearchUsersFailed);
        }

        private void OnSearchUsersCancelled()
        {
            Event.Publish(new SearchUsersCancelledMessage());
        }

        private void OnSearchUsersCompleted(Domain.PagedResult<Member> pagedResult)
        {
            Event.Publish(new SearchUsersCompletedMessage
            {
                Users = pagedResult
            });
        }

        private void OnSearchUsersFailed(Exception exception)
        {
            // All failure paths end here: the failed event, the null-result case, errors in any of
            // the three event streams, and synchronous exceptions caught in SearhMembersAsync. The
            // exception may be null.
            PublishServiceFailureEvent<SearchUsersFailureMessage>(exception, FailureMessageMode.Normal);
        }

        /// <summary>
        /// Each subscription is disposed and then set to null, so a second call does nothing.
        /// </summary>
        private void DeInitializeSearchUsersObservation()
        {
            if (_searchUsersSuccess != null)
            {
                _searchUsersSuccess.Dispose();
                _searchUsersSuccess = null;
            }
            if (_searchUsersFailure != null)
            {
                _searchUsersFailure.Dispose();
                _searchUsersFailure = null;
            }
            if (_searchUsersCancelled != null)
            {
                _searchUsersCancelled.Dispose();
                _searchUsersCancelled = null;
            }
        }

        #endregion

        #region UserSearchHistory repository businesslogic

        /// <summary>
        /// OwnerId and ClusterType are read from the current authorization on every access, so a
        /// later change of signed-in account changes which entries the history methods see.
        /// </summary>
        private long OwnerId
        {
            get { return _authorizationProvider.Current.Details.AccountId; }
        }

        private Domain.DataServerClusterType ClusterType
        {
            get { return _authorizationProvider.Current.UserCredentials.Domain; }
        }

        /// <summary>
        /// For example, member 42 saved by owner 7 and the same member saved by owner 8 on the same
        /// cluster get two different keys, and so two separate entries.
        /// </summary>
        private UserSearchHistoryKey CreateUserSearchHistoryKey(long accountId)
        {
            return new UserSearchHistoryKey
                {
                    AccountId = accountId,
                    ClusterType = ClusterType,
                    OwnerAccountId = OwnerId
                };
        }

        /// <summary>
        /// Filters to the current owner's favourite entries on the current cluster and orders the
        /// members by nickname.
        /// </summary>
        public IEnumerable<Member> GetFavouriteMembers()
        {
            using (var repository = CreateRepostory())
            {
                return repository
                    .Where(e => e.Key.OwnerAccountId == OwnerId
                        && e.Key.ClusterType == ClusterType
                        && e.IsInFavourites)
                    .Select(e => e.Member)
                    .OrderBy(e => e.NickName);
            }
        }

        /// <summary>
        /// Returns the complement of GetFavouriteMembers within the same owner and cluster: entries
        /// whose favourite flag is false, ordered by nickname.
        /// </summary>
        public IEnumerable<Member> GetRememberedMembers()
        {
            using (var repository = CreateRepostory())
            {
                return repository
                    .Where(e => e.Key.OwnerAccountId == OwnerId
                        && e.Key.ClusterType == ClusterType
                        && !e.IsInFavourites)
                    .Select(e => e.Member)
                    .OrderBy(e => e.NickName);
            }
        }

        /// <summary>
        /// Calls AddTo with its default isInFavourites value of true.
        /// </summary>
        public UserSearchHistoryEntity AddToFavourites(Member member)
        {
            return AddTo(member);
        }

        public UserSearchHistoryEntity AddToRemembered(Member member)
        {
            return AddTo(member, false);
        }

        /// <summary>
        /// Returns false when no entry exists for the key. An existing entry is not deleted; it is
        /// removed and saved again with the flag cleared, so the member moves to the remembered
        /// list.
        /// </summary>
        public bool DeleteFromFavourites(long accountId)
        {
            var key = CreateUserSearchHistoryKey(accountId);
            using (var repository = CreateRepostory())
            {
                var entity = repository.Where(e => e.Key.Equals(key)).FirstOrDefault();
                if (entity == null)
                {
                    return false;
                }
                repository.Remove(entity);
                entity.IsInFavourites = false;
                repository.Save(entity);
            }
            return true;
        }

        /// <summary>
        /// Rejects a null member, then delegates by account id, so both overloads use the same key.
        /// </summary>
        public bool DeleteFromFavourites(Member member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            return DeleteFromFavourites(member.AccountId);
        }

        /// <summary>
        /// Only non-favourite entries of the current owner and cluster are removed, and favourites
        /// survive. ToList materializes the matches before they are passed to Remove.
        /// </summary>
        public void ClearRememberedMembers()
        {
            using (var repository = CreateRepostory())
            {
                var entities = repository
                    .Where(e => e.Key.OwnerAccountId == OwnerId
                        && e.Key.ClusterType == ClusterType
                        && !e.IsInFavourites)
                    .ToList();

                repository.Remove(entities);
            }
        }

        /// <summary>
        /// The page value is sent as PagesLoaded in the filter. Exceptions thrown while starting
        /// the search are logged and published as a failure message instead of being rethrown.
        /// </summary>
        public void SearhMembersAsync(string query, int page, long limit)
        {
            try
            {
                var filter = new Domain.UsersSearchParameters
                    {
                        Limit = limit,
                        PagesLoaded = page,
                        Query = query
                    };
                _searchService.SearchUsers(_authorizationProvider.Current, filter);
            }
            catch (Exception e)
            {
                _log.Write(Level.Error, e);
                OnSearchUsersFailed(e);
            }
        }

        /// <summary>
        /// Behaves as an upsert keyed by account, owner and cluster. If an entry already exists,
        /// only its flag changes, and the stored Member object is kept rather than replaced by the
        /// argument. For example, calling AddToFavourites on a remembered member turns it into a
        /// favourite. Otherwise a new entry is created with the given member.
        /// </summary>
        private UserSearchHistoryEntity AddTo(Member member, bool isInFavourites = true)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            var key = CreateUserSearchHistoryKey(member.AccountId);
            using (var repository = CreateRepostory())
            {
                var entity = repository
                    .Where(e => e.Key.Equals(key))
                    .FirstOrDefault();

                if (entity != null)
                {
                    repository.Remove(entity);
                    entity.IsInFavourites = isInFavourites;
                }
                else
                {
                    entity = new UserSearchHistoryEntity
                        {
                            Key = key,
                            IsInFavourites = isInFavourites,
                            Member = member
                        };
                }
                repository.Save(entity);
                return entity;
            }
        }

        /// <summary>
        /// A new repository is created per operation and disposed by each caller's using block.
        /// Equality of entities within it is defined by UserSearchHistoryEntityEqualityComparer.
        /// </summary>
        private IIsolatedStorageRepository<UserSearchHistoryEntity> CreateRepostory()
        {
            return _storageRepositoryFactory.CreateRepository<UserSearchHistoryEntity, UserSearchHistoryEntityEqualityComparer>();
        }

        /// <summary>
        /// Event subscriptions are released only on explicit disposal (disposing is true), before
        /// the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeInitializeSearchUsersObservation();
            }
            base.Dispose(disposing);
        }

        #endregion
        #endregion
    }
}
