using System;
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool.OptionPages
{
    /// <summary>
    /// Interaction logic for SyncPeriod.xaml
    /// </summary>
    public partial class SyncPeriod : UserControl
    {
        public SyncPeriod()
        {
            InitializeComponent();
            dpFrom.SelectedDate = DateTime.Today;
            dpTo.SelectedDate = DateTime.Today;
        }

        /// <summary>
        /// The period runs from the start of the From day to the end of the To day, so the To
        /// day's sales are included.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var from = (dpFrom.SelectedDate ?? DateTime.Today).Date;
            var to = (dpTo.SelectedDate ?? DateTime.Today).Date.AddDays(1).AddSeconds(-1);
            MainWindow.Me.HideMyDialog();
            new Windows.SyncDataLoading(from, to) { Owner = MainWindow.Me }.ShowDialog();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.Me.HideMyDialog();
        }
    }
}
