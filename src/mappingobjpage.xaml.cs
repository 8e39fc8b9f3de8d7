/*
 * Builds the step-two mapping page that pairs tax, charge and payment-method entries with choices
 * taken from the main window's setup data. When MainWindow.Me raises ConfigureRequest, the page
 * fetches tax names and payment methods, relabels the three tax rows, rebuilds one grid row per
 * payment method and refills the choice collections. When Step2Done is raised, it checks that
 * every fixed row and each required payment row has a selection, showing an error for the first
 * gap and returning false.
 */
using DataTransferTool.Helper;
using Models;
using POPsAPI.Helper;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataTransferTool
{
    /// <summary>
    /// Interaction logic for MappingObjPage.xaml
    /// </summary>
    public partial class MappingObjPage : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty TaxListProperty = DependencyProperty.Register("TaxList", typeof(ObservableCollection<string>), typeof(MappingObjPage), new PropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> TaxList
        {
            get { return (ObservableCollection<string>)GetValue(TaxListProperty); }
            set { SetValue(TaxListProperty, value); }
        }

        public static readonly DependencyProperty PaymentsMethodListProperty = DependencyProperty.Register("PaymentsMethodList", typeof(ObservableCollection<string>), typeof(MappingObjPage), new PropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> PaymentsMethodList
        {
            get { return (ObservableCollection<string>)GetValue(PaymentsMethodListProperty); }
            set { SetValue(PaymentsMethodListProperty, value); }
        }

        public static readonly DependencyProperty ChargesListProperty = DependencyProperty.Register("ChargesList", typeof(ObservableCollection<string>), typeof(MappingObjPage), new PropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> ChargesList
        {
            get { return (ObservableCollection<string>)GetValue(ChargesListProperty); }
            set { SetValue(ChargesListProperty, value); }
        }

        public MappingObjPage()
        {
            InitializeComponent();
            // Gives each page its own collections, because the defaults registered in the metadata
            // are single instances shared by every MappingObjPage.
            SetValue(TaxListProperty, new ObservableCollection<string>());
            SetValue(ChargesListProperty, new ObservableCollection<string>());
            SetValue(PaymentsMethodListProperty, new ObservableCollection<string>());
            // Handlers are attached only if the main window already exists when the page is
            // created; otherwise the page never reacts to configure or step-two requests.
            if (MainWindow.Me != null)
            {
                MainWindow.Me.ConfigureRequest += Me_ConfigureRequest;
                MainWindow.Me.Step2Done += Me_Step2Done;
            }
        }

        /// <summary>
        /// The payment grid is built before FillCombos, so its rows are handed the
        /// PaymentsMethodList instance that FillCombos then clears and refills.
        /// </summary>
        private void Me_ConfigureRequest()
        {
            var data = POPsAPI.Helper.Util.GetTaxesInfo();
            SetTaxLabels(data);
            var dict = POPsAPI.Helper.Util.GetAllPaymentsMethods();
            SetPaymentsGrid(dict);
            FillCombos();
        }

        /// <summary>
        /// Each list is cleared before refilling so repeated configure requests do not duplicate
        /// entries. Taxes and charges both read index 0 of CurrectSetupData and payment methods
        /// read index 1; each slot must hold a string array or the cast throws.
        /// </summary>
        private void FillCombos()
        {
            TaxList.Clear();
            Helper.Util.LoopOverStringData((string[])MainWindow.Me.CurrectSetupData[0], item =>
            {
                TaxList.Add(item);
            }, true);

            ChargesList.Clear();
            Helper.Util.LoopOverStringData((string[])MainWindow.Me.CurrectSetupData[0], item =>
            {
                ChargesList.Add(item);
            }, true);

            PaymentsMethodList.Clear();
            Helper.Util.LoopOverStringData((string[])MainWindow.Me.CurrectSetupData[1], item =>
            {
                PaymentsMethodList.Add(item);
            }, true);
        }

        /// <summary>
        /// Creates one row definition and one MappingRowItem per dictionary entry, with the key as
        /// Tag and the value passed to the constructor. Rows keyed PY100 and PY101 are flagged
        /// required, which Me_Step2Done enforces.
        /// </summary>
        private void SetPaymentsGrid(Dictionary<string, string> paymentsInfo)
        {
            // Children and row definitions are both cleared, so a rerun starts from an empty grid.
            paymentMethodGrid.Children.Clear();
            paymentMethodGrid.RowDefinitions.Clear();
            int count = 0;
            foreach (var item in paymentsInfo)
            {
                paymentMethodGrid.RowDefinitions.Add(new RowDefinition());
                var mpr = new MappingRowItem(item.Value) { Tag = item.Key, List = PaymentsMethodList };
                if(item.Key == "PY100" || item.Key == "PY101")
                {
                    mpr.IsRequired = true;
                }
                // Even rows (0, 2, 4) use this control's SecondColor resource and odd rows plain
                // white; the as-cast yields null if that resource is not a SolidColorBrush.
                mpr.Background = count % 2 == 0 ? (this.Resources["SecondColor"] as SolidColorBrush) : Brushes.White;
                // Post-increment places the first entry in row 0 and advances count for the next
                // row and stripe.
                mpr.SetValue(Grid.RowProperty, count++);
                paymentMethodGrid.Children.Add(mpr);
            }
        }

        private void SetTaxLabels(TaxInfo taxes)
        {
            // Only null falls back to the default label; an empty name is shown as empty.
            tax1Row.Label = taxes.Tax1Name ?? "Tax 1";
            tax2Row.Label = taxes.Tax2Name ?? "Tax 2";
            tax3Row.Label = taxes.Tax3Name ?? "Tax 3";
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first empty selection, so the user sees one
        /// message per attempt. A null SelectedValue becomes null through ?. and counts as empty,
        /// as does whitespace. The bool goes back to whoever raised Step2Done.
        /// </summary>
        private bool Me_Step2Done()
        {
            if (string.IsNullOrWhiteSpace(tax1Row.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (TAX1) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(tax2Row.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (TAX2) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(tax3Row.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (TAX3) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(surchargeTaxRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Surcharge Tax) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(delChargeTaxRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Delivery Charge Tax) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(discountRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Discount) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(surchargeRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Surcharge) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(gratuityRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Gratuity) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(deliveryChargeRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Delivery Charge) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(tableChargeRow.SelectedValue?.ToString()))
            {
                MessageBox.Show("You have to map POPs Restaurnt (Table Charge) to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Only rows flagged IsRequired in SetPaymentsGrid are checked; other payment methods
            // may stay unmapped.
            foreach (var item in paymentMethodGrid.Children.OfType<MappingRowItem>())
            {
                if(item.IsRequired && string.IsNullOrWhiteSpace(item.SelectedValue?.ToString()))
                {
                    MessageBox.Show($"You have to map POPs Restaurnt ({item.Label}) payment method to => Quickbooks correspond", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            // Reached only when all ten fixed rows and every required payment row have a value.
            return true;
        }
    }
}
