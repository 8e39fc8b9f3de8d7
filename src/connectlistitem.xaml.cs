/*
 * Shows one connectable application as a list entry: logo, name, description and a connection
 * state held in dependency properties, plus a label for how long ago the last sync ran. Changes to
 * ConnectionState are forwarded to listeners through OnConnectionStatusChanged, with the item
 * itself as the argument. LastSync turns an optional timestamp into a coarse elapsed-time text and
 * shows or collapses the sync panel to match.
 */
using Models.Enum;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for ConnectListItem.xaml
    /// </summary>
    public partial class ConnectListItem : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty LogoProperty = DependencyProperty.Register("Logo", typeof(ImageSource), typeof(ConnectListItem), new PropertyMetadata(null));

        public static readonly DependencyProperty AppNameProperty = DependencyProperty.Register("AppName", typeof(string), typeof(ConnectListItem), new PropertyMetadata(""));

        public static readonly DependencyProperty AppDescProperty = DependencyProperty.Register("AppDesc", typeof(string), typeof(ConnectListItem), new PropertyMetadata(""));

        /// <summary>
        /// Defaults to NonConnected; OnStateChanged runs only when the effective value changes, so
        /// setting the same state again raises no event.
        /// </summary>
        public static readonly DependencyProperty ConnectionStateProperty = DependencyProperty.Register("ConnectionState", typeof(StateIndicatorControl.StateEnum), typeof(ConnectListItem), new FrameworkPropertyMetadata(StateIndicatorControl.StateEnum.NonConnected, OnStateChanged));

        public ConnectListItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the item itself, so a handler shared by several items can tell which one changed.
        /// </summary>
        public event Action<ConnectListItem> OnConnectionStatusChanged;

        public ImageSource Logo
        {
            get { return (ImageSource)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        public string AppName
        {
            get { return (string)GetValue(AppNameProperty); }
            set { SetValue(AppNameProperty, value); }
        }

        public string AppDesc
        {
            get { return (string)GetValue(AppDescProperty); }
            set { SetValue(AppDescProperty, value); }
        }

        public StateIndicatorControl.StateEnum ConnectionState
        {
            get { return (StateIndicatorControl.StateEnum)GetValue(ConnectionStateProperty); }
            set { SetValue(ConnectionStateProperty, value); }
        }

        /// <summary>
        /// Plain CLR property, unlike the others, so it raises no change notification and cannot be
        /// a binding target.
        /// </summary>
        public AccountingSystemEnum AccountingSystem { get; set; }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectListItem clist = (ConnectListItem)d;
            clist.OnConnectionStatusChanged?.Invoke(clist);
        }

        /// <summary>
        /// Picks the largest unit that fits: under 60 minutes gives whole minutes, under one day
        /// whole hours, under 365 days whole days, otherwise days divided by 365. Values are
        /// truncated by the int cast, so 90 minutes gives "1 Hours" and 400 days gives "1 Years". A
        /// null date collapses the panel instead.
        /// </summary>
        internal void LastSync(DateTime? date)
        {
            if(date.HasValue)
            {
                string text = "";
                // Measured against local DateTime.Now; a date later than now yields a negative
                // span, which lands in the minutes branch.
                TimeSpan span = (DateTime.Now - date.Value);
                var totdays = span.TotalDays;
                if(span.TotalMinutes < 60)
                {
                    text = $"{(int)span.TotalMinutes} Minute";
                }
                else if(totdays < 1)
                {
                    text = $"{(int)span.TotalHours} Hours";
                }
                else if(totdays < 365)
                {
                    text = $"{(int)span.TotalDays} Days";
                }
                else
                {
                    text = $"{(int)(span.TotalDays / 365)} Years";
                }
                SetLabelPeriod(text);
            }
            else
            {
                HideLabelPeriod();
            }
        }

        private void HideLabelPeriod()
        {
            syncPanel.Visibility = Visibility.Collapsed;
        }

        private void SetLabelPeriod(string dateText)
        {
            syncPanel.Visibility = Visibility.Visible;
            syncLbl.Text = dateText;
        }
    }
}
