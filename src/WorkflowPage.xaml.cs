/*
 * Sets up the workflow page: it gives the sales and payment option controls one combo entry each
 * and opens an invoice-events dialog on request, passing it the page's four invoice events.
 */
using DataTransferTool.Page;
using static Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for WorkflowPage.xaml
    /// </summary>
    public partial class WorkflowPage : UserControl
    {
        /// <summary>
        /// Handed as it stands to a new InvoicesOptions dialog on each click of the events button.
        /// </summary>
        public InvoiceEvents[] InvoiceEvents { get; set; } =
            new[]
            {
                Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration.InvoiceEvents.convertOrder,
                Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration.InvoiceEvents.receipt,
                Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration.InvoiceEvents.Paid,
                Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings.InvoicesConfiguration.InvoiceEvents.Void
            };

        public WorkflowPage()
        {
            InitializeComponent();
            // Subscribes only if the main window exists when this page is built; the handler
            // always returns true.
            if (MainWindow.Me != null)
                MainWindow.Me.Step1Done += Me_Step1Done;

            saleWorkflow.ComboItems.Add("Invoice");
            hwWorkflow.ComboItems.Add("Payment");
        }

        private bool Me_Step1Done()
        {
            return true;
        }

        private void btnEvents_Click(object sender, RoutedEventArgs e)
        {
            InvoicesOptions ev = new InvoicesOptions(InvoiceEvents);
            MainWindow.Me.ShowMyDialog(ev);
        }
    }
}
