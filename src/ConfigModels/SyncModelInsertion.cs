/*
 * A grid row model made from either a sale or a house-account payment, whose changeable fields all
 * store through one shared setter that raises PropertyChanged with the calling property's name.
 * The two references are fixed at construction; every other field can be set at any time, from any
 * thread.
 */
using Models.IntegrationAccSystem.DataModels.Other;
using Models.IntegrationAccSystem.Enum;
using POPsAPI.CSharp;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DataTransferTool.ConfigModels
{
    /// <summary>
    /// One row of the sync grid: a sale (SaleIDRef) or a house-account payment (PaymentIDRef).
    /// Every set raises PropertyChanged, since the grid binds to it and the worker thread changes
    /// Status and Progress.
    /// </summary>
    public class SyncModelInsertion : INotifyPropertyChanged
    {
        /// <summary>
        /// Only SaleIDRef is set, so PaymentIDRef stays null; a row made this way holds a sale and
        /// no payment.
        /// </summary>
        public SyncModelInsertion(SaleID sale)
        {
            SaleIDRef = sale;
        }

        /// <summary>
        /// The payment counterpart: SaleIDRef stays null here.
        /// </summary>
        public SyncModelInsertion(HAPaymentID payment)
        {
            PaymentIDRef = payment;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Get-only and set once by a constructor, so they need no change notice.
        /// </summary>
        public SaleID SaleIDRef { get; }
        public HAPaymentID PaymentIDRef { get; }

        string _invoiceRef;
        public string InvoiceRef { get { return _invoiceRef; } set { Set(ref _invoiceRef, value); } }

        double _amountDue;
        public double AmountDue { get { return _amountDue; } set { Set(ref _amountDue, value); } }

        string _customer;
        public string Customer { get { return _customer; } set { Set(ref _customer, value); } }

        double _progress;
        public double Progress { get { return _progress; } set { Set(ref _progress, value); } }

        AccountSystemLogStatusEnum _status;
        public AccountSystemLogStatusEnum Status { get { return _status; } set { Set(ref _status, value); } }

        bool _canInsert;
        public bool CanInsert { get { return _canInsert; } set { Set(ref _canInsert, value); } }

        AccountSystemLogOperationEnum _operation;
        public AccountSystemLogOperationEnum Operation { get { return _operation; } set { Set(ref _operation, value); } }

        string _date;
        public string Date { get { return _date; } set { Set(ref _date, value); } }

        /// <summary>
        /// The event is raised on every set, even when the new value equals the old one.
        /// CallerMemberName fills propertyName, so a call from the Status setter reports "Status".
        /// Handlers run on whatever thread did the set.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
