// Stands in for the phone, the device that runs the app: it owns the UI thread, creates App (whose
// App.xaml resources create the bootstrapper), raises the lifetime events, opens the start page, and
// then is the screen and the finger: it prints the current page's view model and carries out the
// user's commands on it. It knows no page of the app by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Navigation;
using Caliburn.Micro;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.GamerServices;

namespace WOTAssistant.Stubs.PhoneHost
{
    public sealed class Phone
    {
        public const string Help = @"Commands, one a line:
  show                          print the current page
  set <Property> <value>        set a property: text, number, true/false, an enum name, or <List>[<n>]
  tap <Action> [<argument>]     tap an action; its argument: <List>[<n>] or a URI
  back                          the back button (it dismisses an open message box)
  deactivate                    leave the app (opening the browser leaves it too)
  activate dormant|tombstoned   come back to it, kept in memory or started afresh from its saved state
  answer [<n>]                  pick button n of the open message box; no n dismisses it
  put <name> <file>             copy a file of this machine into the app's isolated storage
  wait                          wait until background work is done
  quit                          close the app";

        private const string StartPage = "/Views/LoginPage.xaml";
        private const int QuietPolls = 3;
        private static readonly TimeSpan MaxWait = TimeSpan.FromSeconds(20);

        private static readonly Regex ItemReference = new Regex(@"^(\w+)\[(\d+)\]$");
        private static readonly object Sync = new object();
        private static Thread _uiThread;
        private static int _httpRequests;

        private bool _deactivated;

        public static PhoneApplicationFrame Frame
        {
            get { return (PhoneApplicationFrame)System.Windows.Application.Current.RootVisual; }
        }

        /// <summary>The current page's view model.</summary>
        public object Page
        {
            get { return Frame.Content; }
        }

        /// <summary>
        /// Starts the app as the phone does on a tap of its tile; fresh, it first empties the app's
        /// isolated storage, as a new install has it.
        /// </summary>
        public void Start(bool fresh)
        {
            StartUiThread();
            if (fresh)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Only the files at the root of the store are deleted here, so directories and
                    // the files inside them stay, whereas a phone starts a new install with its
                    // whole isolated store empty.
                    foreach (string name in store.GetFileNames("*"))
                    {
                        store.DeleteFile(name);
                    }
                }
            }

            OnUIThread(() =>
                {
                    Watch(new PhoneApplicationService(StartupMode.Launch, null));
                    CreateApp();
                    PhoneApplicationService.Current.RaiseLaunching();
                    Frame.Navigate(new Uri(StartPage, UriKind.Relative));
                });
            WaitForIdle();
        }

        /// <summary>Carries out one command line; false when the app has closed.</summary>
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            try
            {
                if (_deactivated && (words[0] == "set" || words[0] == "tap" || words[0] == "back" || words[0] == "answer" || words[0] == "deactivate"))
                {
                    throw new InvalidOperationException("The app is not in front; activate it first.");
                }

                if (Guide.OpenMessageBox != null && (words[0] == "set" || words[0] == "tap"))
                {
                    throw new InvalidOperationException("A message box covers the page; answer it first.");
                }

                switch (words[0])
                {
                    case "show":
                        break;
                    case "set":
                        OnUIThread(() => Set(words[1], words.Length > 2 ? words[2] : string.Empty));
                        break;
                    case "tap":
                        OnUIThread(() => Tap(words[1], words.Length > 2 ? words[2] : null));
                        break;
                    case "back":
                        if (Guide.OpenMessageBox != null)
                        {
                            Guide.AnswerMessageBox(null);
                            break;
                        }

                        if (!Frame.CanGoBack)
                        {
                            return false;
                        }

                        OnUIThread(() => Frame.GoBack());
                        break;
                    case "deactivate":
                        // Only the Deactivated event is raised, so the UI thread, scheduled work
                        // and pending HTTP callbacks keep running while the app is away, whereas a
                        // phone stops the threads of a dormant app.
                        OnUIThread(() => PhoneApplicationService.Current.RaiseDeactivated());
                        break;
                    case "activate":
                        Activate(words.Length > 1 && words[1] == "tombstoned");
                        break;
                    case "answer":
                        int? button = words.Length > 1 ? int.Parse(words[1]) : (int?)null;
                        if (Guide.OpenMessageBox != null && button >= Guide.OpenMessageBox.Buttons.Count)
                        {
                            throw new InvalidOperationException("The message box has no button " + button + ".");
                        }

                        Guide.AnswerMessageBox(button);
                        break;
                    case "put":
                        Put(words[1], words[2]);
                        break;
                    case "wait":
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine(Help);
                        return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! {0}", (e is TargetInvocationException ? e.InnerException : e).Message);
            }

            WaitForIdle();
            Print();
            return true;
        }

        /// <summary>Copies a file of this machine into the app's isolated storage, as the phone's storage tools do.</summary>
        private static void Put(string name, string path)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream file = store.CreateFile(name))
            using (FileStream source = File.OpenRead(path))
            {
                source.CopyTo(file);
            }
        }

        /// <summary>Closes the app, as the back button on its first page does.</summary>
        public void Close()
        {
            OnUIThread(() =>
                {
                    PhoneApplicationService.Current.RaiseClosing();
                    System.Windows.Application.Current.RaiseExit();
                });
        }

        /// <summary>
        /// Waits until the UI thread, the scheduled background work and the HTTP calls are quiet (at most
        /// MaxWait, in case the app lost track of a request).
        /// </summary>
        public void WaitForIdle()
        {
            var waited = Stopwatch.StartNew();
            for (int quiet = 0; quiet < QuietPolls && waited.Elapsed < MaxWait; )
            {
                Thread.Sleep(20);
                bool idle = Deployment.Current.Dispatcher.PendingCount == 0 &&
                            Microsoft.Phone.Reactive.Scheduler.PendingCount == 0 &&
                            Volatile.Read(ref _httpRequests) == 0;
                quiet = idle ? quiet + 1 : 0;
            }
        }

        /// <summary>Prints the current page: its view model's own public properties, lists one item a line.</summary>
        public void Print()
        {
            OnUIThread(() =>
                {
                    Console.WriteLine("== {0} ({1})", Frame.CurrentSource, Page == null ? null : Page.GetType().Name);
                    PrintProperties(Page, "  ", 0);
                    if (_deactivated)
                    {
                        Console.WriteLine("  (the app is in the background; activate it)");
                    }

                    GuideMessageBox box = Guide.OpenMessageBox;
                    if (box != null)
                    {
                        Console.WriteLine("  (message box open: {0}; answer it)", box.Title);
                    }
                });
        }

        private static void StartUiThread()
        {
            lock (Sync)
            {
                if (_uiThread != null)
                {
                    return;
                }

                WebRequest.RegisterPrefix("http://", new CountedRequestCreator());
                _uiThread = new Thread(() =>
                    {
                        try
                        {
                            Deployment.Current.Dispatcher.Run();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("! The app stopped: {0}", e);
                            Environment.Exit(1);
                        }
                    }) { IsBackground = true, Name = "UI" };
                _uiThread.Start();
                while (Deployment.Current.Dispatcher.CheckAccess())
                {
                    Thread.Sleep(1);
                }
            }
        }

        private static void OnUIThread(Action action)
        {
            Caliburn.Micro.Execute.OnUIThread(action);
        }

        /// <summary>The app leaves the front when it is deactivated, by the user or by a task it starts.</summary>
        private void Watch(PhoneApplicationService service)
        {
            _deactivated = false;
            service.Deactivated += (sender, e) => _deactivated = true;
        }

        private static void CreateApp()
        {
            new Dravaza.WOTAssistant.Application.App();
            System.Windows.Application.Current.RaiseStartup();
        }

        /// <summary>
        /// Dormant, the app is still in memory. Tombstoned, the phone keeps only the serialized state
        /// and the pages' addresses: a new app starts with them and reopens the last page, and the
        /// pages behind it when the user goes back.
        /// </summary>
        private void Activate(bool tombstoned)
        {
            if (!_deactivated)
            {
                throw new InvalidOperationException("The app is running; deactivate it first.");
            }

            _deactivated = false;
            if (!tombstoned)
            {
                OnUIThread(() => PhoneApplicationService.Current.RaiseActivated(true));
                return;
            }

            IDictionary<string, object> state = SerializedCopy(PhoneApplicationService.Current.State);
            Uri page = Frame.CurrentSource;
            List<Uri> backStack = Frame.BackStack.Select(e => e.Source).Reverse().ToList();
            OnUIThread(() =>
                {
                    // The new App is created in the same process as the old one, so static fields
                    // of the app and its libraries keep their values, whereas a phone starts a
                    // tombstoned app in a new process that has only the saved state and the pages'
                    // addresses.
                    Watch(new PhoneApplicationService(StartupMode.Activate, state));
                    CreateApp();
                    PhoneApplicationService.Current.RaiseActivated(false);
                    Frame.RestoreBackStack(backStack);
                    Frame.Navigate(page);
                });
        }

        /// <summary>The state as the phone keeps it: serialized, with the types of its values as known types.</summary>
        private static IDictionary<string, object> SerializedCopy(IDictionary<string, object> state)
        {
            var values = new Dictionary<string, object>(state);
            var serializer = new DataContractSerializer(values.GetType(),
                values.Values.Where(v => v != null).Select(v => v.GetType()).Distinct());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, values);
                stream.Position = 0;
                return (IDictionary<string, object>)serializer.ReadObject(stream);
            }
        }

        private void Set(string name, string text)
        {
            PropertyInfo property = Page.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
            {
                throw new InvalidOperationException("The page has no property " + name + " to set.");
            }

            property.SetValue(Page, Value(property.PropertyType, text));
        }

        private void Tap(string name, string argument)
        {
            MethodInfo method = Page.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method == null)
            {
                throw new InvalidOperationException("The page has no action " + name + (argument == null ? "." : " that takes an argument."));
            }

            method.Invoke(Page, argument == null ? new object[0] : new[] { Value(method.GetParameters()[0].ParameterType, argument) });
        }

        /// <summary>A typed value: an item of a list of the page, a browser navigation to a URI, or text converted.</summary>
        private object Value(Type type, string text)
        {
            Match item = ItemReference.Match(text);
            PropertyInfo property = item.Success ? Page.GetType().GetProperty(item.Groups[1].Value) : null;
            var list = property == null ? null : property.GetValue(Page) as IList;
            if (list != null)
            {
                return list[int.Parse(item.Groups[2].Value)];
            }

            if (type == typeof(NavigationEventArgs))
            {
                return new NavigationEventArgs(null, new Uri(text));
            }

            if (type == typeof(NavigatingEventArgs))
            {
                return new NavigatingEventArgs(new Uri(text));
            }

            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static void PrintProperties(object model, string indent, int depth)
        {
            if (model == null)
            {
                return;
            }

            foreach (PropertyInfo property in OwnProperties(model))
            {
                object value;
                try
                {
                    value = property.GetValue(model);
                }
                catch (Exception e)
                {
                    value = "! " + (e.InnerException ?? e).Message;
                }

                if (IsScalar(value))
                {
                    Console.WriteLine("{0}{1}: {2}", indent, property.Name, OneLine(value));
                }
                else if (value is IEnumerable)
                {
                    Console.WriteLine("{0}{1}:", indent, property.Name);
                    int index = 0;
                    foreach (object element in (IEnumerable)value)
                    {
                        Console.WriteLine("{0}  [{1}] {2}", indent, index++, Summary(element));
                    }
                }
                else if (IsModel(value) && depth < 3)
                {
                    Console.WriteLine("{0}{1}:", indent, property.Name);
                    PrintProperties(value, indent + "  ", depth + 1);
                }
                else if (IsOwn(value))
                {
                    Console.WriteLine("{0}{1}: {2}", indent, property.Name, Summary(value));
                }
            }
        }

        /// <summary>One line: the value itself, or the scalar properties of a model.</summary>
        private static string Summary(object element)
        {
            if (IsScalar(element) || !IsOwn(element))
            {
                return Convert.ToString(element);
            }

            return string.Join(", ", OwnProperties(element)
                .Select(p => new { p.Name, Value = p.GetValue(element) })
                .Where(p => IsScalar(p.Value) && !string.IsNullOrEmpty(Convert.ToString(p.Value)))
                .Select(p => p.Name + "=" + OneLine(p.Value)));
        }

        /// <summary>A value on one line: its line breaks written as \n.</summary>
        private static string OneLine(object value)
        {
            return Convert.ToString(value).Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        private static IEnumerable<PropertyInfo> OwnProperties(object model)
        {
            return model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Namespace.StartsWith("Dravaza"));
        }

        private static bool IsScalar(object value)
        {
            return value == null || value is string || value is Uri || value is DateTime || value.GetType().IsPrimitive || value.GetType().IsEnum;
        }

        /// <summary>The app's own view models (printed in full), not its data (on one line).</summary>
        private static bool IsModel(object value)
        {
            return IsOwn(value) && value is INotifyPropertyChanged;
        }

        private static bool IsOwn(object value)
        {
            return value.GetType().Namespace.StartsWith("Dravaza");
        }

        /// <summary>
        /// The phone's network: each HTTP request counts as background work from its creation until the
        /// callbacks of its request stream and its response have returned.
        /// </summary>
        private sealed class CountedRequestCreator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return new CountedRequest(WebRequest.CreateDefault(uri));
            }
        }

        private sealed class CountedRequest : WebRequest
        {
            private readonly WebRequest _request;
            private int _begun;

            public CountedRequest(WebRequest request)
            {
                _request = request;
                Interlocked.Increment(ref _httpRequests);
            }

            public override string Method
            {
                get { return _request.Method; }
                set { _request.Method = value; }
            }

            public override string ContentType
            {
                get { return _request.ContentType; }
                set { _request.ContentType = value; }
            }

            public override Uri RequestUri
            {
                get { return _request.RequestUri; }
            }

            public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
            {
                return _request.BeginGetRequestStream(Counted(callback), state);
            }

            public override Stream EndGetRequestStream(IAsyncResult asyncResult)
            {
                return _request.EndGetRequestStream(asyncResult);
            }

            public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
            {
                return _request.BeginGetResponse(Counted(callback), state);
            }

            public override WebResponse EndGetResponse(IAsyncResult asyncResult)
            {
                return _request.EndGetResponse(asyncResult);
            }

            /// <summary>The first callback takes over the hold of the creation; each further one adds its own.</summary>
            private AsyncCallback Counted(AsyncCallback callback)
            {
                if (Interlocked.Exchange(ref _begun, 1) == 1)
                {
                    Interlocked.Increment(ref _httpRequests);
                }

                return result =>
                    {
                        try
                        {
                            callback(result);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref _httpRequests);
                        }
                    };
            }
        }
    }
}
