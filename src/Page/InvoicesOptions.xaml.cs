using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration;

namespace DataTransferTool.Page
{
    /// <summary>
    /// Interaction logic for InvoicesOptions.xaml
    /// </summary>
    public partial class InvoicesOptions : UserControl
    {
        /// <summary>
        /// One check box per invoice event, ticked where the given array holds it.
        /// </summary>
        public InvoicesOptions(InvoiceEvents[] events)
        {
            InitializeComponent();
            foreach (InvoiceEvents ev in Enum.GetValues(typeof(InvoiceEvents)))
            {
                eventsPanel.Children.Add(new CheckBox { Content = ev.ToString(), Tag = ev, IsChecked = events.Contains(ev), Margin = new Thickness(0, 2, 0, 2) });
            }
        }

        /// <summary>
        /// The ticked events go back to the workflow page, which the wizard saves.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Me.configPage.workflowPage.InvoiceEvents = eventsPanel.Children.OfType<CheckBox>()
                .Where(o => o.IsChecked == true).Select(o => (InvoiceEvents)o.Tag).ToArray();
            MainWindow.Me.HideMyDialog();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Me.HideMyDialog();
        }
    }
}
