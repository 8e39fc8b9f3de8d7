using DataTransferTool.ConfigModels.IntegrationConfigurationModels.IIntegrationControllerBase;
using System.Collections.ObjectModel;
using System.Windows;

namespace DataTransferTool.Windows
{
    /// <summary>
    /// Interaction logic for InsertItemStatus.xaml: the items of a sync that failed or whose
    /// amount did not match.
    /// </summary>
    public partial class InsertItemStatus : Window
    {
        public enum OpenTypeEnum
        {
            Invoice
        }

        public ObservableCollection<ErrorItem> Items { get; } = new ObservableCollection<ErrorItem>();

        public InsertItemStatus(OpenTypeEnum openType)
        {
            InitializeComponent();
            Title = $"{openType} status";
        }

        /// <summary>
        /// Called from the sync's worker thread, so the change goes through this window's
        /// dispatcher.
        /// </summary>
        public void AddErrorItem(ErrorItem item)
        {
            Dispatcher.Invoke(() => Items.Add(item));
        }

        public bool HasErrorsItems()
        {
            return Dispatcher.Invoke(() => Items.Count > 0);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
