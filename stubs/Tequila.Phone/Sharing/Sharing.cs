// Stand-in for the Tequila library's sharing services (Tequila.Phone.Sharing and its Twitter, Facebook
// and Twitpic parts). These sign-in and posting services are not rebuilt: a share service gives a login
// address on an example host that nobody fetches and takes the browser's result: a URI whose query or
// fragment carries a token (oauth_token= or access_token=) signs the current user in (LoginSuccess), the
// service's callback address without one fails (LoginError), any other page changes nothing. A post, an
// image post or a Twitpic upload is printed and reported done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tequila.Phone.Sharing.Twitter;

namespace Tequila.Phone.Sharing
{
    /// <summary>
    /// The default value is one the sign-in page is never set to, since that page sets up its service
    /// only when the type changes.
    /// </summary>
    public enum SocialNetworkType
    {
        Twitpic,
        Twitter,
        Facebook,
        RenRen
    }

    public interface IShareServiceFactory
    {
        IShareService GetShareService(SocialNetworkType type);
    }

    public interface IShareService
    {
        event EventHandler LoginSuccess;

        event EventHandler InitSuccess;

        event EventHandler PostSuccess;

        event EventHandler<ErrorEventArgs> LoginError;

        event EventHandler<ErrorEventArgs> InitError;

        event EventHandler<ErrorEventArgs> PostError;

        event EventHandler<ErrorEventArgs> ConnectionError;

        long CurrentUserId { get; set; }

        void Init();

        void BuildLoginUri();

        Uri GetOAuthLoginUri();

        /// <summary>The address that signs the user out, or null when there is nothing to sign out of.</summary>
        Uri GetLogoutUrl();

        void ProcessOAuthBrowserResult(Uri uri);

        bool IsAuthenticated();

        void Post(Article article);

        void PostImage(GaleryImage image);
    }

    public class Article
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string OriginalLink { get; set; }

        public string ThumbnailOriginalLink { get; set; }
    }

    public class GaleryImage
    {
    }

    public class ErrorEventArgs : EventArgs
    {
    }

    public enum ShareServiceErrorType
    {
        InvalidSession
    }

    public class ShareServiceException : Exception
    {
        public ShareServiceException(ShareServiceErrorType errorType)
            : base("Share service error: " + errorType)
        {
        }
    }

    /// <summary>One service per network, the same instance on every call.</summary>
    public class ShareServiceFactory : IShareServiceFactory
    {
        private const string FacebookCallbackUrl = "http://www.facebook.com/connect/login_success.html";

        private readonly Dictionary<SocialNetworkType, IShareService> _services = new Dictionary<SocialNetworkType, IShareService>();
        private readonly string _twitterCallbackUrl;

        public ShareServiceFactory(TwitterAuthorizationSession twitterSession)
        {
            _twitterCallbackUrl = twitterSession == null ? null : twitterSession.CallbackUrl;
        }

        public IShareService GetShareService(SocialNetworkType type)
        {
            lock (_services)
            {
                IShareService service;
                if (!_services.TryGetValue(type, out service))
                {
                    string name = type.ToString().ToLowerInvariant();
                    string callbackUrl = type == SocialNetworkType.Facebook ? FacebookCallbackUrl
                        : type == SocialNetworkType.Twitter && !string.IsNullOrEmpty(_twitterCallbackUrl) ? _twitterCallbackUrl
                        : "https://" + name + ".example/callback";
                    service = new ShareService(type.ToString(), name, callbackUrl);
                    _services.Add(type, service);
                }

                return service;
            }
        }

        private sealed class ShareService : IShareService
        {
            private readonly Dictionary<long, string> _tokens = new Dictionary<long, string>();
            private readonly string _displayName;
            private readonly Uri _loginUri;
            private readonly string _callbackUrl;

            public ShareService(string displayName, string hostName, string callbackUrl)
            {
                _displayName = displayName;
                _callbackUrl = callbackUrl;
                _loginUri = new Uri("https://" + hostName + ".example/oauth/authorize?redirect_uri=" + Uri.EscapeDataString(callbackUrl));
            }

            public event EventHandler LoginSuccess;

            public event EventHandler InitSuccess;

            public event EventHandler PostSuccess;

            public event EventHandler<ErrorEventArgs> LoginError;

            public event EventHandler<ErrorEventArgs> InitError;

            public event EventHandler<ErrorEventArgs> PostError;

            public event EventHandler<ErrorEventArgs> ConnectionError;

            public long CurrentUserId { get; set; }

            /// <summary>Signed in already for the current user: the login succeeds at once; else the login is ready.</summary>
            public void Init()
            {
                if (IsAuthenticated())
                {
                    Console.WriteLine("[{0}] signed in already", _displayName);
                    Raise(LoginSuccess);
                    return;
                }

                Raise(InitSuccess);
            }

            public void BuildLoginUri()
            {
            }

            public Uri GetOAuthLoginUri()
            {
                return _loginUri;
            }

            public Uri GetLogoutUrl()
            {
                return null;
            }

            public void ProcessOAuthBrowserResult(Uri uri)
            {
                if (uri == null || !uri.IsAbsoluteUri)
                {
                    return;
                }

                string token = TokenOf(uri.Query) ?? TokenOf(uri.Fragment);
                if (token != null)
                {
                    lock (_tokens)
                    {
                        _tokens[CurrentUserId] = token;
                    }

                    Console.WriteLine("[{0}] signed in", _displayName);
                    Raise(LoginSuccess);
                }
                else if (uri.GetLeftPart(UriPartial.Path).TrimEnd('/') == _callbackUrl.TrimEnd('/'))
                {
                    Console.WriteLine("[{0}] sign-in refused", _displayName);
                    EventHandler<ErrorEventArgs> handler = LoginError;
                    if (handler != null)
                    {
                        handler(this, new ErrorEventArgs());
                    }
                }
            }

            public bool IsAuthenticated()
            {
                lock (_tokens)
                {
                    return _tokens.ContainsKey(CurrentUserId);
                }
            }

            public void Post(Article article)
            {
                Console.WriteLine("[{0}] posted: {1} | {2} | {3} | {4}", _displayName, article.Title, article.Description,
                    article.OriginalLink, article.ThumbnailOriginalLink);
                Raise(PostSuccess);
            }

            public void PostImage(GaleryImage image)
            {
                Console.WriteLine("[{0}] posted an image", _displayName);
                Raise(PostSuccess);
            }

            private static string TokenOf(string part)
            {
                return part.TrimStart('?', '#').Split('&')
                    .Select(pair => pair.Split(new[] { '=' }, 2))
                    .Where(pair => pair.Length == 2 && pair[1].Length > 0 && (pair[0] == "oauth_token" || pair[0] == "access_token"))
                    .Select(pair => Uri.UnescapeDataString(pair[1]))
                    .FirstOrDefault();
            }

            private void Raise(EventHandler handler)
            {
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}

namespace Tequila.Phone.Sharing.Twitter
{
    public class TwitterAuthorizationSession
    {
        public string CallbackUrl { get; set; }

        public string ConsumerKey { get; set; }

        public string ConsumerSecret { get; set; }
    }
}

namespace Tequila.Phone.Sharing.Facebook
{
    public class FacebookAuthorizationSession
    {
        public string AppId { get; set; }

        public string AppSecret { get; set; }
    }
}

namespace Tequila.Phone.Sharing.Twitpic
{
    public class TwitpicAuthorizationSession
    {
        public string ConsumerKey { get; set; }

        public string ConsumerSecret { get; set; }

        public string AccessTokenKey { get; set; }

        public string AccessTokenSecret { get; set; }

        public string ApiKey { get; set; }

        public bool IsValid
        {
            get
            {
                return new[] { ConsumerKey, ConsumerSecret, AccessTokenKey, AccessTokenSecret, ApiKey }.All(s => !string.IsNullOrEmpty(s));
            }
        }
    }

    public enum TwitpicResponseErrorType
    {
        None,
        InvalidSession,
        ServiceAccessLimitReached
    }

    public class TwitpicResponse
    {
        public bool IsSuccess { get; set; }

        public TwitpicResponseErrorType ErrorCode { get; set; }

        public string MediaUrl { get; set; }

        public string ThumbImage { get; set; }
    }

    /// <summary>Reads the stream at once (the caller disposes it on return), prints the upload and calls back.</summary>
    public class TwitpicClient
    {
        private readonly Action<TwitpicResponse> _callback;

        public TwitpicClient(TwitpicAuthorizationSession session, Action<TwitpicResponse> callback)
        {
            _callback = callback;
        }

        public void BeginUpload(Stream stream, string message, string fileName)
        {
            var content = new MemoryStream();
            stream.CopyTo(content);
            string mediaId = Path.GetFileNameWithoutExtension(fileName);
            Console.WriteLine("[Twitpic] uploaded {0} ({1} bytes): {2}", fileName, content.Length, message);
            _callback(new TwitpicResponse
                {
                    IsSuccess = true,
                    ErrorCode = TwitpicResponseErrorType.None,
                    MediaUrl = "https://twitpic.example/" + mediaId,
                    ThumbImage = "https://twitpic.example/show/thumb/" + mediaId
                });
        }
    }
}
