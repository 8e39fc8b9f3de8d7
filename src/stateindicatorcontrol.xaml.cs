/*
 * Shows a connection status by switching the visual state of the inner stack element whenever
 * State changes. The three StateEnum values map one-to-one to visual states of the same name, with
 * transitions enabled. The three text properties carry no logic in this code-behind.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for StateIndicatorControl.xaml
    /// </summary>
    public partial class StateIndicatorControl : UserControl
    {
        /// <summary>
        /// Also used as the type of ConnectListItem's ConnectionState, so both controls share these
        /// three values.
        /// </summary>
        public enum StateEnum
        {
            Connected,
            Connecting,
            NonConnected
        }

        /// <summary>
        /// Default is Connecting; because the callback runs only when the effective value changes,
        /// no visual-state switch happens until State is set to something else.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(StateEnum), typeof(StateIndicatorControl), new FrameworkPropertyMetadata(StateEnum.Connecting, OnStatusChanged));

        public StateEnum State
        {
            get { return (StateEnum)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public static readonly DependencyProperty NotConnectedTextProperty = DependencyProperty.Register("NotConnectedText", typeof(string), typeof(StateIndicatorControl), new PropertyMetadata(""));

        public string NotConnectedText
        {
            get { return (string)GetValue(NotConnectedTextProperty); }
            set { SetValue(NotConnectedTextProperty, value); }
        }

        public static readonly DependencyProperty ConnectingTextProperty = DependencyProperty.Register("ConnectingText", typeof(string), typeof(StateIndicatorControl), new PropertyMetadata(""));

        public string ConnectingText
        {
            get { return (string)GetValue(ConnectingTextProperty); }
            set { SetValue(ConnectingTextProperty, value); }
        }

        public static readonly DependencyProperty ConnectedTextProperty = DependencyProperty.Register("ConnectedText", typeof(string), typeof(StateIndicatorControl), new PropertyMetadata(""));

        public string ConnectedText
        {
            get { return (string)GetValue(ConnectedTextProperty); }
            set { SetValue(ConnectedTextProperty, value); }
        }

        /// <summary>
        /// Each enum value is mapped to the visual-state name spelled the same way;
        /// GoToElementState returns false and changes nothing if the stack has no state of that
        /// name.
        /// </summary>
        private static void OnStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateEnum newS = (StateEnum)e.NewValue;
            StateIndicatorControl sic = d as StateIndicatorControl;
            switch (newS)
            {
                case StateEnum.Connected:
                    VisualStateManager.GoToElementState(sic.stack, "Connected", true);
                    break;
                case StateEnum.Connecting:
                    VisualStateManager.GoToElementState(sic.stack, "Connecting", true);
                    break;
                case StateEnum.NonConnected:
                    VisualStateManager.GoToElementState(sic.stack, "NonConnected", true);
                    break;
            }
        }

        public StateIndicatorControl()
        {
            InitializeComponent();
        }

    }
}
