// Stand-in for the WP7-era Caliburn.Micro navigation: INavigationService on the phone's root frame, and
// UriBuilder<T>, which makes a page URI from a view model type. A page URI /Views/[Sub/]XPage.xaml?A=1
// stands for the view model ViewModels.[Sub.]XPageViewModel of the app assembly, got through the
// bootstrapper's GetInstance (by its type, else by its I... interface), with the query values set on its
// properties. A new page deactivates the previous one and activates its view model, whose view then
// counts as loaded and ready; going back deactivates (closes) the current one and activates the
// previous one again, kept as it was (or made again, with a new view, after a tombstone).
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Caliburn.Micro
{
    public interface INavigationService
    {
        bool CanGoBack { get; }

        event NavigatingCancelEventHandler Navigating;

        event NavigatedEventHandler Navigated;

        event NavigationFailedEventHandler NavigationFailed;

        event NavigationStoppedEventHandler NavigationStopped;

        bool Navigate(Uri source);

        void GoBack();
    }

    internal sealed class FrameAdapter : INavigationService
    {
        private const string ViewsFolder = "/Views/";
        private const string ViewExtension = ".xaml";

        private readonly Frame _frame;
        // Going back shows the page kept in the journal; only one made again (after a tombstone) has a new view.
        private readonly HashSet<Screen> _shown = new HashSet<Screen>();
        private IScreen _active;

        public FrameAdapter(Frame frame)
        {
            _frame = frame;
            _frame.ContentLoader = LoadViewModel;
            _frame.Navigated += OnNavigated;
        }

        public bool CanGoBack
        {
            get { return _frame.CanGoBack; }
        }

        public event NavigatingCancelEventHandler Navigating
        {
            add { _frame.Navigating += value; }
            remove { _frame.Navigating -= value; }
        }

        public event NavigatedEventHandler Navigated
        {
            add { _frame.Navigated += value; }
            remove { _frame.Navigated -= value; }
        }

        public event NavigationFailedEventHandler NavigationFailed
        {
            add { _frame.NavigationFailed += value; }
            remove { _frame.NavigationFailed -= value; }
        }

        public event NavigationStoppedEventHandler NavigationStopped
        {
            add { _frame.NavigationStopped += value; }
            remove { _frame.NavigationStopped -= value; }
        }

        public bool Navigate(Uri source)
        {
            return _frame.Navigate(source);
        }

        public void GoBack()
        {
            _frame.GoBack();
        }

        /// <summary>The view model type of a page: ...ViewModels.[Sub.]XPageViewModel for /Views/[Sub/]XPage.xaml.</summary>
        internal static string ViewModelTypeSuffix(string path)
        {
            if (!path.StartsWith(ViewsFolder) || !path.EndsWith(ViewExtension))
            {
                throw new InvalidOperationException("Not a page: " + path);
            }

            string page = path.Substring(ViewsFolder.Length, path.Length - ViewsFolder.Length - ViewExtension.Length);
            return ".ViewModels." + page.Replace('/', '.') + "ViewModel";
        }

        /// <summary>The page path of a view model type: the reverse of ViewModelTypeSuffix.</summary>
        internal static string PagePath(Type viewModelType)
        {
            string name = viewModelType.FullName;
            int start = name.IndexOf(".ViewModels.");
            if (start < 0 || !name.EndsWith("ViewModel"))
            {
                throw new InvalidOperationException("Not a page view model: " + name);
            }

            start += ".ViewModels.".Length;
            return ViewsFolder + name.Substring(start, name.Length - start - "ViewModel".Length).Replace('.', '/') + ViewExtension;
        }

        private static object LoadViewModel(Uri source)
        {
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            string suffix = ViewModelTypeSuffix(parts[0]);
            Type type = IoC.AppAssembly.GetTypes().FirstOrDefault(t => t.FullName.EndsWith(suffix));
            if (type == null)
            {
                throw new InvalidOperationException("No view model for " + source);
            }

            object viewModel = IoC.GetInstance(type, null);
            Type contract = type.GetInterfaces().FirstOrDefault(i => i.Name == "I" + type.Name);
            if (viewModel == null && contract != null)
            {
                viewModel = IoC.GetInstance(contract, null);
            }

            if (viewModel == null)
            {
                throw new InvalidOperationException("No view model registered for " + source);
            }

            string query = parts.Length > 1 ? parts[1] : string.Empty;
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameAndValue = pair.Split(new[] { '=' }, 2);
                string name = Uri.UnescapeDataString(nameAndValue[0]);
                PropertyInfo property = viewModel.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.CanWrite);
                if (property != null)
                {
                    string value = nameAndValue.Length > 1 ? Uri.UnescapeDataString(nameAndValue[1]) : string.Empty;
                    property.SetValue(viewModel, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
                }
            }

            return viewModel;
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            bool back = e.NavigationMode == NavigationMode.Back;
            if (_active != null)
            {
                _active.Deactivate(back);
            }

            _active = e.Content as IScreen;
            if (_active == null)
            {
                return;
            }

            _active.Activate();
            var screen = _active as Screen;
            if (screen != null && (_shown.Add(screen) || !back))
            {
                screen.ViewLoadedAndReady(new object());
            }
        }
    }

    /// <summary>Builds /Views/[Sub/]XPage.xaml?Name=value&amp;... for TViewModel (enums by name) and navigates to it.</summary>
    public class UriBuilder<TViewModel>
    {
        private readonly List<string> _parameters = new List<string>();
        private INavigationService _navigationService;

        public UriBuilder<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            if (value != null)
            {
                Expression body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
                _parameters.Add(Uri.EscapeDataString(((MemberExpression)body).Member.Name) + "="
                    + Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)));
            }

            return this;
        }

        public UriBuilder<TViewModel> AttachTo(INavigationService navigationService)
        {
            _navigationService = navigationService;
            return this;
        }

        /// <summary>InvalidOperationException when there is no navigation service or the navigation does not happen.</summary>
        public void Navigate()
        {
            string uri = FrameAdapter.PagePath(typeof(TViewModel));
            if (_parameters.Count > 0)
            {
                uri += "?" + string.Join("&", _parameters);
            }

            if (_navigationService == null || !_navigationService.Navigate(new Uri(uri, UriKind.Relative)))
            {
                throw new InvalidOperationException("Cannot navigate to " + uri);
            }
        }
    }
}
