/*
 * A connection list page that passes three kinds of events on. A selection change sets the main
 * window's selected index; a double-click raises ForceShowConnectionOptions with the clicked item;
 * and the QuickBooks item's status changes are re-raised as ListItemStatusChanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for ConnectionPage.xaml
    /// </summary>
    public partial class ConnectionPage : UserControl
    {
        public event Action<ConnectListItem> ForceShowConnectionOptions;
        public event Action<ConnectListItem> ListItemStatusChanged;

        public ConnectionPage()
        {
            InitializeComponent();
            quickBooksItem.OnConnectionStatusChanged += Item_OnConnectionStatusChanged;
        }

        /// <summary>
        /// The list position is the AccountingSystemEnum value the main window works with.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MainWindow.Me.SelectedAccountingIndex = listBox.SelectedIndex;
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender's Content must be a ConnectListItem, or this cast throws.
            ForceShowConnectionOptions?.Invoke((ConnectListItem)((ListBoxItem)sender).Content);
        }

        private void Item_OnConnectionStatusChanged(ConnectListItem item)
        {
            ListItemStatusChanged?.Invoke(item);
        }
    }
}
