/*
 * A user control that shows one mapping row through four dependency properties bound in XAML. Code
 * only creates it, with or without a label.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for MappingRowItem.xaml: one POS value (Label) mapped to one of List.
    /// </summary>
    public partial class MappingRowItem : UserControl
    {
        /// <summary>
        /// The default is an empty string rather than null, so a row made with the parameterless
        /// constructor shows no text.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(MappingRowItem), new PropertyMetadata(""));

        /// <summary>
        /// The default is null, so the row offers no choices until a list is set or bound. Because
        /// the list is an ObservableCollection, items added later still appear in bound views.
        /// </summary>
        public static readonly DependencyProperty ListProperty = DependencyProperty.Register("List", typeof(ObservableCollection<string>), typeof(MappingRowItem), new PropertyMetadata(null));

        /// <summary>
        /// Null until a choice is made or set, meaning nothing is mapped yet.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(string), typeof(MappingRowItem), new PropertyMetadata(null));

        /// <summary>
        /// The default is false, so rows are optional unless marked.
        /// </summary>
        public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.Register("IsRequired", typeof(bool), typeof(MappingRowItem), new PropertyMetadata(false));

        public MappingRowItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs before Label is
        /// assigned.
        /// </summary>
        public MappingRowItem(string label) : this()
        {
            Label = label;
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ObservableCollection<string> List
        {
            get { return (ObservableCollection<string>)GetValue(ListProperty); }
            set { SetValue(ListProperty, value); }
        }

        /// <summary>
        /// Two-way with the combo box selection.
        /// </summary>
        public string SelectedValue
        {
            get { return (string)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// Shows a marker beside the label; the mapping page checks it on step 2.
        /// </summary>
        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }
    }
}
