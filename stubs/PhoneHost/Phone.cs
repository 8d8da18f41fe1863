// Stands in for the phone, the device that runs the app: it owns the UI thread, creates App (whose
// App.xaml resources create the bootstrapper), raises the lifetime events, opens the start page, and
// then is the screen and the finger: it prints the current page's view model and carries out the
// user's commands on it. It knows no page of the app by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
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
  back                          the back button
  deactivate                    leave the app
  activate dormant|tombstoned   come back to it, kept in memory or started afresh from its saved state
  answer [<n>]                  pick button n of the open message box; no n dismisses it
  wait                          wait until background work is done
  quit                          close the app";

        private const string StartPage = "/Views/LoginPage.xaml";
        private const int QuietPolls = 4;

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
                    foreach (string name in store.GetFileNames("*"))
                    {
                        store.DeleteFile(name);
                    }
                }
            }

            OnUIThread(() =>
                {
                    new PhoneApplicationService(StartupMode.Launch, null);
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
                        if (!Frame.CanGoBack)
                        {
                            return false;
                        }

                        OnUIThread(() => Frame.GoBack());
                        break;
                    case "deactivate":
                        OnUIThread(() => PhoneApplicationService.Current.RaiseDeactivated());
                        _deactivated = true;
                        break;
                    case "activate":
                        Activate(words.Length > 1 && words[1] == "tombstoned");
                        break;
                    case "answer":
                        Guide.AnswerMessageBox(words.Length > 1 ? int.Parse(words[1]) : (int?)null);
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

        /// <summary>Closes the app, as the back button on its first page does.</summary>
        public void Close()
        {
            OnUIThread(() =>
                {
                    PhoneApplicationService.Current.RaiseClosing();
                    System.Windows.Application.Current.RaiseExit();
                });
        }

        /// <summary>Waits until the UI thread, the scheduled background work and the HTTP calls are quiet.</summary>
        public void WaitForIdle()
        {
            for (int quiet = 0; quiet < QuietPolls; )
            {
                Thread.Sleep(50);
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

                DiagnosticListener.AllListeners.Subscribe(new HttpRequestCounter());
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

        private static void CreateApp()
        {
            new Dravaza.WOTAssistant.Application.App();
            System.Windows.Application.Current.RaiseStartup();
        }

        /// <summary>
        /// Dormant, the app is still in memory. Tombstoned, the phone keeps only the serialized state
        /// and the pages' addresses: a new app starts with them and reopens the last page.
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
            OnUIThread(() =>
                {
                    new PhoneApplicationService(StartupMode.Activate, state);
                    CreateApp();
                    PhoneApplicationService.Current.RaiseActivated(false);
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
            PropertyInfo list = item.Success ? Page.GetType().GetProperty(item.Groups[1].Value) : null;
            if (list != null && typeof(IList).IsAssignableFrom(list.PropertyType))
            {
                return ((IList)list.GetValue(Page))[int.Parse(item.Groups[2].Value)];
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
                    Console.WriteLine("{0}{1}: {2}", indent, property.Name, value);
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
            }
        }

        /// <summary>One line: the value itself, or the scalar properties of a model.</summary>
        private static string Summary(object element)
        {
            if (IsScalar(element) || !IsModel(element))
            {
                return Convert.ToString(element);
            }

            return string.Join(", ", OwnProperties(element)
                .Select(p => new { p.Name, Value = p.GetValue(element) })
                .Where(p => IsScalar(p.Value))
                .Select(p => p.Name + "=" + p.Value));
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

        /// <summary>The app's own view models and data, not its services.</summary>
        private static bool IsModel(object value)
        {
            return value.GetType().Namespace.StartsWith("Dravaza") &&
                   (value is INotifyPropertyChanged || value.GetType().Namespace.Contains(".Domain"));
        }

        /// <summary>Counts the HTTP calls in flight, so waiting for idle waits for them too.</summary>
        private sealed class HttpRequestCounter : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this);
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key.EndsWith("HttpRequestOut.Start"))
                {
                    Interlocked.Increment(ref _httpRequests);
                }
                else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                {
                    Interlocked.Decrement(ref _httpRequests);
                }
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
