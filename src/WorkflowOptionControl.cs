/*
 * Provides a reusable option block whose three text values, combo item list, state flag and
 * check-box enable flag are exposed as dependency properties, so a host can set or bind them. The
 * constructor gives each instance its own observable list and watches it, so that when the host
 * changes the list the inner combo box goes back to its first entry. Hosts fill the list through
 * ComboItems after construction.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for WorkflowOptionControl.xaml
    /// </summary>
    public partial class WorkflowOptionControl : UserControl
    {

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(WorkflowOptionControl), new PropertyMetadata(""));

        public static readonly DependencyProperty Text1Property =
            DependencyProperty.Register("Text1", typeof(string), typeof(WorkflowOptionControl), new PropertyMetadata(""));

        public static readonly DependencyProperty Text2Property =
            DependencyProperty.Register("Text2", typeof(string), typeof(WorkflowOptionControl), new PropertyMetadata(""));


        /// <summary>
        /// The metadata default is one list object shared by every instance of the control; the
        /// constructor replaces it per instance so items added to one control do not show up in the
        /// others.
        /// </summary>
        public static readonly DependencyProperty ComboItemsProperty =
            DependencyProperty.Register("ComboItems", typeof(ObservableCollection<string>), typeof(WorkflowOptionControl), new PropertyMetadata(new ObservableCollection<string>()));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(bool), typeof(WorkflowOptionControl), new PropertyMetadata(false));

        public static readonly DependencyProperty CheckBoxsEnableProperty =
            DependencyProperty.Register("CheckBoxsEnable", typeof(bool), typeof(WorkflowOptionControl), new PropertyMetadata(true));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Text1
        {
            get { return (string)GetValue(Text1Property); }
            set { SetValue(Text1Property, value); }
        }

        public string Text2
        {
            get { return (string)GetValue(Text2Property); }
            set { SetValue(Text2Property, value); }
        }

        public ObservableCollection<string> ComboItems
        {
            get { return (ObservableCollection<string>)GetValue(ComboItemsProperty); }
            set { SetValue(ComboItemsProperty, value); }
        }

        public bool State
        {
            get { return (bool)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public bool CheckBoxsEnable
        {
            get { return (bool)GetValue(CheckBoxsEnableProperty); }
            set { SetValue(CheckBoxsEnableProperty, value); }
        }

        public WorkflowOptionControl()
        {
            InitializeComponent();
            
            // Only this list is watched; if ComboItems is later set to another collection, changes
            // to that collection no longer reset the selection.
            var obcCollection = new ObservableCollection<string>();
            obcCollection.CollectionChanged += Collection_CollectionChanged;
            SetValue(ComboItemsProperty, obcCollection);
        }

        private void Collection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove or reset of the list; with no items in the combo the
            // selection is left alone, otherwise it always returns to index 0, so adding a second
            // item also reselects the first.
            if (combo.Items.Count > 0)
            {
                combo.SelectedIndex = 0;
            }
        }

    }
}
