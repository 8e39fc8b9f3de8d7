/*
 * A confirmation dialog that, on Yes, empties the selected accounting system's stored settings and
 * its controller's in-memory settings, then marks its list item as not connected. Both buttons
 * close the dialog through the main window's HideMyDialog.
 */
using Models.IntegrationAccSystem.SettingsModels;
using POPsAPI.Pipe.AccountingSystem.Controllers;
using POPsAPI.Repositories;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataTransferTool.OptionPages
{
    /// <summary>
    /// Interaction logic for ClearSystem.xaml
    /// </summary>
    public partial class ClearSystem : UserControl
    {
        /// <summary>
        /// The default is null, so no logo shows until one is set or bound.
        /// </summary>
        public static readonly DependencyProperty SystemLogoProperty = DependencyProperty.Register("SystemLogo", typeof(ImageSource), typeof(ClearSystem), new PropertyMetadata(null));

        public ImageSource SystemLogo
        {
            get { return (ImageSource)GetValue(SystemLogoProperty); }
            set { SetValue(SystemLogoProperty, value); }
        }

        public ClearSystem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removes the saved connection and configuration, both stored and in the controller, so
        /// the next connect and configure start blank.
        /// </summary>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the selected controller uses LocalConnectionSettings. Any other
            // controller type throws InvalidCastException here, before anything is cleared.
            var controller = (BaseController<LocalConnectionSettings>)MainWindow.Me.SelectedController;
            AccountingSystemRepository.SetConnectionSettings(controller.SystemType, null);
            AccountingSystemRepository.SetConfigSettings(controller.SystemType, null);
            // New empty objects rather than null, so code that reads these settings afterwards
            // finds objects to work with.
            controller.ConnectionSettings = new LocalConnectionSettings();
            controller.ConfigurationSettings = new ConfigSettings();
            // The list item at the selected index is updated by hand, since clearing the settings
            // does not change its indicator.
            MainWindow.Me.GetConnectListItem(MainWindow.Me.SelectedAccountingIndex).ConnectionState = StateIndicatorControl.StateEnum.NonConnected;
            MainWindow.Me.HideMyDialog();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Me.HideMyDialog();
        }
    }
}
