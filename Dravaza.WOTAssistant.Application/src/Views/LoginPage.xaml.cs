namespace Dravaza.WOTAssistant.Application.Views
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Navigation;

    using Microsoft.Phone;

    using global::Microsoft.Phone.Controls;

    public partial class LoginPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter in the user name box moves focus to the password box, so both fields can be filled
        /// in from the keyboard alone.
        /// </summary>
        private void OnUserNameTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.UserPasswordTextBox.Focus();
            }
        }

        private void OnUserPasswordTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Moving focus to the page takes it off the password box. This closes the
                // on-screen keyboard and lets the TwoWay binding commit the typed password.
                this.Focus();
            }
        }

        /// <summary>
        /// The app bar button does not take focus. Focusing the page first commits any pending text
        /// binding before the Login message runs.
        /// </summary>
        private void LoginClick(object sender, System.EventArgs e)
        {
            this.Focus();
        }

        // Reset current page as root page
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Remove all entries in the Frame's back stack.
            ApplicationUtility.RemoveBackStackEntries(0);
            // Back stack is cleared on both arrival and departure, so Back never returns to a page
            // from before the login screen.
            base.OnNavigatedTo(e);
        }

        // Reset current page as root page
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Remove all entries in the Frame's back stack.
            ApplicationUtility.RemoveBackStackEntries(0);
            base.OnNavigatedFrom(e);
        }
    }
}
