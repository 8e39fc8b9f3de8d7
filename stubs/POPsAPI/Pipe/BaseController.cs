// Stand-in for the point-of-sale API's accounting-system controller base: what every
// accounting integration offers the program.
using System;
using Models.Enum;
using Models.IntegrationAccSystem.DataModels;
using Models.IntegrationAccSystem.DataModels.Other;
using Models.IntegrationAccSystem.SettingsModels;

namespace POPsAPI.Pipe.AccountingSystem.Controllers
{
    public abstract class BaseController
    {
        public AccountingSystemEnum SystemType { get; protected set; }

        public ConfigSettings ConfigurationSettings { get; set; }

        public event Action<ProgressBase> ProgressChanged;

        /// <summary>The accounting system's decimal places for amounts.</summary>
        public abstract int DecimalFraction { get; }

        /// <summary>Path of the help page for this system.</summary>
        public abstract string HelpDoc { get; }

        /// <summary>A List&lt;object&gt;: [0] string[] item names, [1] string[] payment method names.</summary>
        public abstract object GetSetupData();

        /// <summary>Throws with a plain message when the system cannot be reached.</summary>
        public abstract void TestConnection();

        /// <summary>Writes the sale as an invoice and returns the invoice's total.</summary>
        public abstract decimal InsertInvoice(SaleIDAccounting sale, bool applyPayment);

        public abstract void ChangeInvoicePaymentMethod(SaleIDAccounting sale);

        public abstract void RefundInvoice(SaleIDAccounting sale);

        public abstract void VoidInvoice(SaleIDAccounting sale);

        public abstract void InsertHouseAccountsPayments(HAPaymentID payment);

        protected void OnProgressChanged(ProgressBase data)
        {
            ProgressChanged?.Invoke(data);
        }
    }

    public abstract class BaseController<T> : BaseController
    {
        public T ConnectionSettings { get; set; }
    }
}
