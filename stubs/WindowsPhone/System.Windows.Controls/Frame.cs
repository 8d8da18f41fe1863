// Stand-in for Silverlight's navigation frame (System.Windows.Controls.Frame) and the
// System.Windows.Navigation event arguments and delegates: the current page, its URI, the back stack
// and the four navigation events. No XAML page is built here: ContentLoader gives the content of a
// page URI (the navigation service makes it the page's view model). A navigation asked for while
// another one runs (from its handlers) starts when that one has finished, as the real frame does.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Frame
    {
        private readonly List<JournalEntry> _backStack = new List<JournalEntry>();
        private readonly Queue<Action> _deferred = new Queue<Action>();
        private bool _navigating;

        public Uri CurrentSource { get; private set; }

        public object Content { get; private set; }

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        /// <summary>The pages behind the current one, the most recent first.</summary>
        public IEnumerable<JournalEntry> BackStack
        {
            get { return Enumerable.Reverse(_backStack).ToList(); }
        }

        public Func<Uri, object> ContentLoader { get; set; }

        public event NavigatingCancelEventHandler Navigating;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>
        /// NavigationStopped is never raised in this stub. Silverlight's frame raises it when a
        /// navigation is stopped.
        /// </summary>
        public event NavigationStoppedEventHandler NavigationStopped;

        public bool Navigate(Uri source)
        {
            if (_navigating)
            {
                _deferred.Enqueue(() => Navigate(source));
                return true;
            }

            _navigating = true;
            try
            {
                if (!RaiseNavigating(source, NavigationMode.New))
                {
                    return false;
                }

                object content;
                try
                {
                    content = ContentLoader(source);
                }
                catch (Exception e)
                {
                    var failed = new NavigationFailedEventArgs(source, e);
                    NavigationFailedEventHandler handler = NavigationFailed;
                    if (handler != null)
                    {
                        handler(this, failed);
                    }

                    if (!failed.Handled)
                    {
                        throw;
                    }

                    return false;
                }

                if (CurrentSource != null)
                {
                    _backStack.Add(new JournalEntry(CurrentSource, Content));
                }

                // Here Content changes and Navigated is raised before Navigate returns.
                // Silverlight's frame loads the page asynchronously and raises Navigated
                // afterwards.
                Show(source, content, NavigationMode.New);
                return true;
            }
            finally
            {
                EndNavigation();
            }
        }

        /// <summary>
        /// The phone puts back the journal of a tombstoned app, oldest page first: its pages are made
        /// again when the user goes back to them.
        /// </summary>
        public void RestoreBackStack(IEnumerable<Uri> sources)
        {
            _backStack.AddRange(sources.Select(source => new JournalEntry(source, null)));
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("No page to go back to.");
            }

            if (_navigating)
            {
                _deferred.Enqueue(GoBack);
                return;
            }

            _navigating = true;
            try
            {
                JournalEntry entry = _backStack[_backStack.Count - 1];
                if (RaiseNavigating(entry.Source, NavigationMode.Back))
                {
                    _backStack.RemoveAt(_backStack.Count - 1);
                    // If the page fails to load on the way back, the exception leaves GoBack
                    // without NavigationFailed being raised. Silverlight's frame raises that event
                    // for a failed back navigation too.
                    Show(entry.Source, entry.Content ?? ContentLoader(entry.Source), NavigationMode.Back);
                }
            }
            finally
            {
                EndNavigation();
            }
        }

        private bool RaiseNavigating(Uri source, NavigationMode mode)
        {
            var args = new NavigatingCancelEventArgs(source, mode);
            NavigatingCancelEventHandler handler = Navigating;
            if (handler != null)
            {
                handler(this, args);
            }

            return !args.Cancel;
        }

        private void Show(Uri source, object content, NavigationMode mode)
        {
            CurrentSource = source;
            Content = content;
            NavigatedEventHandler handler = Navigated;
            if (handler != null)
            {
                handler(this, new NavigationEventArgs(content, source, mode));
            }
        }

        private void EndNavigation()
        {
            _navigating = false;
            if (_deferred.Count > 0)
            {
                _deferred.Dequeue()();
            }
        }
    }
}

namespace System.Windows.Navigation
{
    /// <summary>
    /// Only New and Back exist here. The platform's NavigationMode also has Forward and Refresh.
    /// </summary>
    public enum NavigationMode
    {
        New,
        Back
    }

    public sealed class JournalEntry
    {
        internal JournalEntry(Uri source, object content)
        {
            Source = source;
            Content = content;
        }

        public Uri Source { get; private set; }

        internal object Content { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
            : this(content, uri, NavigationMode.New)
        {
        }

        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);
}
