namespace Dravaza.WOTAssistant.Application
{
    /// <summary>
    /// The part of App that the XAML compiler makes from App.xaml on the phone.
    /// </summary>
    public partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            LoadComponent(this, new System.Uri("/Dravaza.WOTAssistant.Application;component/App.xaml", System.UriKind.Relative));
        }
    }
}
