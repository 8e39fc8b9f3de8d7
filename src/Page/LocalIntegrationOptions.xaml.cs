/*
 * A dialog that lets the user pick a company file, tests it through the given controller off the
 * UI thread, and reports the outcome through a TaskCompletionSource that a caller can await. The
 * path is written into the controller's settings before the test, and is put back only if the test
 * throws, so after a success the new path stays in the controller. Cancel completes the task with
 * false.
 */
using Models.IntegrationAccSystem.SettingsModels;
using POPsAPI.Pipe.AccountingSystem.Controllers;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool.Page
{
    /// <summary>
    /// Interaction logic for LocalIntegrationOptions.xaml
    /// </summary>
    public partial class LocalIntegrationOptions : UserControl
    {
        /// <summary>
        /// The default is null; the constructor then fills it from the controller's saved DataPath.
        /// </summary>
        public static readonly DependencyProperty CompanyFileProperty = DependencyProperty.Register("CompanyFile", typeof(string), typeof(LocalIntegrationOptions), new PropertyMetadata(null));

        private readonly BaseController<LocalConnectionSettings> controller;

        /// <summary>
        /// True once the company file connected, false when the dialog was cancelled.
        /// </summary>
        public TaskCompletionSource<bool> WaitAsync { get; } = new TaskCompletionSource<bool>();

        public string CompanyFile
        {
            get { return (string)GetValue(CompanyFileProperty); }
            set { SetValue(CompanyFileProperty, value); }
        }

        public LocalIntegrationOptions(BaseController<LocalConnectionSettings> controller)
        {
            InitializeComponent();
            this.controller = controller;
            CompanyFile = controller.ConnectionSettings.DataPath;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // When no path is chosen yet, FileName falls back to an empty string, so the dialog
            // opens with a blank name.
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Company file (*.xml)|*.xml|All files (*.*)|*.*", FileName = CompanyFile ?? "" };
            if (dialog.ShowDialog() == true)
                CompanyFile = dialog.FileName;
        }

        /// <summary>
        /// Tests the chosen file through the controller off the UI thread; a failure puts the
        /// previous path back and keeps the dialog open.
        /// </summary>
        private async void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            // The old path is kept so a failed test can restore it. The test reads the path from
            // the controller's settings rather than from CompanyFile, which is why the path is
            // written in first.
            var previous = controller.ConnectionSettings.DataPath;
            controller.ConnectionSettings.DataPath = CompanyFile;
            // The button stays disabled while the test runs, so a second click cannot start
            // another test. The finally block enables it again on both outcomes.
            btnConnect.IsEnabled = false;
            try
            {
                await Task.Run(() => controller.TestConnection());
                // Completes the awaited task with true before the dialog is hidden.
                WaitAsync.SetResult(true);
                MainWindow.Me.HideMyDialog();
            }
            catch (Exception ex)
            {
                controller.ConnectionSettings.DataPath = previous;
                // The exception's own message is shown, so the controller's wording is what the
                // user sees.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                btnConnect.IsEnabled = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            WaitAsync.SetResult(false);
            MainWindow.Me.HideMyDialog();
        }
    }
}
