/*
 * Holds the base addresses and the relative paths of the data server API, and joins them into the
 * absolute addresses that requests go to. Each value is assigned through an internal setter that
 * rejects null, and a getter returns null until its setter has run. Each Create method builds a
 * new Uri from a base and a relative part through the Uri(Uri, Uri) constructor. That constructor
 * throws if the base is null or not absolute, so both parts must be set before any Create method
 * is called.
 */
using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    internal sealed class DataServerApiConfiguration : IDataServerApiConfiguration
    {
        /// <summary>
        /// Base for every Create method except CreateNewsUri, so it has to be an absolute Uri.
        /// </summary>
        private Uri _rootUri;
        /// <summary>
        /// Separate base used only by CreateNewsUri, so news can live on a different host from the
        /// rest of the API.
        /// </summary>
        private Uri _wotRootUri;
        /// <summary>
        /// The fields from here on are paths resolved against one of the two bases; they are kept
        /// as relative Uris and are only made absolute on request.
        /// </summary>
        private Uri _sessionRelativeUri;
        private Uri _loginRelativeUri;
        private Uri _playerInfoRelativeUri;
        private Uri _searchUsersRelativeUri;
        private Uri _newsRelativeUri;
        private Uri _getUserPeriodStatisticsRelativeUri;
        /// <summary>
        /// Backs UserPeriodStatisticsInitRelativeUri.
        /// </summary>
        private Uri _userPeriodStatisticsInitUri;
        private Uri _notifyMessagesRelativeUri;
        private Uri _privateAccountInfoUri;

        public Uri RootUri
        {
            get
            {
                return _rootUri;
            }
            // Setters are internal, so only code in this assembly can fill the configuration. A
            // null value throws ArgumentNullException and leaves the earlier value as it was.
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _rootUri = value;
            }
        }
        public Uri WotRootUri
        {
            get
            {
                return _wotRootUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _wotRootUri = value;
            }
        }
        public Uri SessionRelativeUri
        {
            get
            {
                return _sessionRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _sessionRelativeUri = value;
            }
        }
        public Uri LoginRelativeUri
        {
            get
            {
                return _loginRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _loginRelativeUri = value;
            }
        }
        public Uri PlayerInfoRelativeUri
        {
            get
            {
                return _playerInfoRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _playerInfoRelativeUri = value;
            }
        }
        public Uri SearchUsersRelativeUri
        {
            get
            {
                return _searchUsersRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _searchUsersRelativeUri = value;
            }
        }
        public Uri NewsRelativeUri
        {
            get
            {
                return _newsRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _newsRelativeUri = value;
            }
        }
        public Uri GetUserPeriodStatisticsRelativeUri
        {
            get
            {
                return _getUserPeriodStatisticsRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _getUserPeriodStatisticsRelativeUri = value;
            }
        }
        public Uri UserPeriodStatisticsInitRelativeUri
        {
            get
            {
                return _userPeriodStatisticsInitUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _userPeriodStatisticsInitUri = value;
            }
        }
        public Uri NotifyMessagesRelativeUri
        {
            get
            {
                return _notifyMessagesRelativeUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _notifyMessagesRelativeUri = value;
            }
        }
        public Uri PrivateAccountInfoUri
        {
            get
            {
                return _privateAccountInfoUri;
            }
            internal set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                _privateAccountInfoUri = value;
            }
        }

        public Uri CreateLoginUri()
        {
            return new Uri(RootUri, LoginRelativeUri);
        }
        public Uri CreatePlayerInfoUri()
        {
            return new Uri(RootUri, PlayerInfoRelativeUri);
        }
        public Uri CreateSessionUri()
        {
            return new Uri(RootUri, SessionRelativeUri);
        }

        public Uri CreateSearchUsersUri()
        {
            return new Uri(RootUri, SearchUsersRelativeUri);
        }

        /// <summary>
        /// This is the only builder that resolves against WotRootUri instead of RootUri.
        /// </summary>
        public Uri CreateNewsUri()
        {
            return new Uri(WotRootUri, NewsRelativeUri);
        }
        public Uri CreateGetUserPeriodStatisticsUri()
        {
            return new Uri(RootUri, GetUserPeriodStatisticsRelativeUri);
        }
        public Uri CreateUserPeriodStatisticsInitUri()
        {
            return new Uri(RootUri, UserPeriodStatisticsInitRelativeUri);
        }
        public Uri CreateNotifyMessagesUri()
        {
            return new Uri(RootUri, NotifyMessagesRelativeUri);
        }
        /// <summary>
        /// Resolves PrivateAccountInfoUri against RootUri, so that value is treated as a relative
        /// path, like the other paths.
        /// </summary>
        public Uri CreatePrivateAccountInfoUri()
        {
            return new Uri(RootUri, PrivateAccountInfoUri);
        }
    }
}
