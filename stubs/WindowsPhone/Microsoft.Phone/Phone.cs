// Stand-in for the phone's Microsoft.Phone.Controls, Microsoft.Phone.Shell and Microsoft.Phone.Tasks
// members the app calls: the frames, the web browser's navigating arguments, the application service
// with its state and four lifetime events (raised by the phone host through the Raise... methods), the
// system tray's progress indicator, and the web browser task, which prints the address it would open
// and, as the browser comes to the front, deactivates the app.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : Frame
    {
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    /// <summary>Arguments of the web browser control's Navigating event.</summary>
    public class NavigatingEventArgs : CancelEventArgs
    {
        public NavigatingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum StartupMode
    {
        Launch,
        Activate
    }

    /// <summary>
    /// The application's lifetime on the phone. One instance is Current per run of the app: the host
    /// makes a new one, with StartupMode.Activate and the saved State, when it brings a tombstoned app
    /// back; otherwise the first read of Current makes one for a fresh launch. State outlives a
    /// deactivation but not a close. A new run drops the previous run's open Guide message box.
    /// </summary>
    public sealed class PhoneApplicationService
    {
        private static PhoneApplicationService _current;

        public PhoneApplicationService(StartupMode startupMode, IDictionary<string, object> state)
        {
            StartupMode = startupMode;
            State = state ?? new Dictionary<string, object>();
            _current = this;
            Guide.Dismiss();
        }

        public static PhoneApplicationService Current
        {
            get { return _current ?? new PhoneApplicationService(StartupMode.Launch, null); }
        }

        public IDictionary<string, object> State { get; private set; }

        public StartupMode StartupMode { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            EventHandler<LaunchingEventArgs> handler = Launching;
            if (handler != null)
            {
                handler(this, new LaunchingEventArgs());
            }
        }

        public void RaiseActivated(bool isApplicationInstancePreserved)
        {
            StartupMode = StartupMode.Activate;
            EventHandler<ActivatedEventArgs> handler = Activated;
            if (handler != null)
            {
                handler(this, new ActivatedEventArgs(isApplicationInstancePreserved));
            }
        }

        public void RaiseDeactivated()
        {
            EventHandler<DeactivatedEventArgs> handler = Deactivated;
            if (handler != null)
            {
                handler(this, new DeactivatedEventArgs());
            }
        }

        public void RaiseClosing()
        {
            EventHandler<ClosingEventArgs> handler = Closing;
            if (handler != null)
            {
                handler(this, new ClosingEventArgs());
            }
        }
    }

    public sealed class LaunchingEventArgs : EventArgs
    {
    }

    public sealed class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
    }

    public sealed class ClosingEventArgs : EventArgs
    {
    }

    public static class SystemTray
    {
        public static ProgressIndicator ProgressIndicator { get; set; }
    }

    public class ProgressIndicator
    {
        public bool IsVisible { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        /// <summary>The browser opens over the app, so the phone deactivates the app, as it does for every task.</summary>
        public void Show()
        {
            Console.WriteLine("[WebBrowserTask] {0}", Uri);
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => Microsoft.Phone.Shell.PhoneApplicationService.Current.RaiseDeactivated());
        }
    }
}
