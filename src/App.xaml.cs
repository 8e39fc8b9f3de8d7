using System.Windows;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The employee who logged in; null until the login dialog accepts one.
        /// </summary>
        public static string LoggedEmployee;

        /// <summary>
        /// The app starts in explicit shutdown mode so that closing the login dialog does not end
        /// it; once logged in, closing the main window does.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var window = new MainWindow();
            if (window.CheckLogin())
            {
                MainWindow = window;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                window.Show();
            }
            else
            {
                Shutdown();
            }
        }
    }
}
