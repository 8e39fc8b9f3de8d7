// Stand-in for the point-of-sale's shared model library: the settings, enums and record
// identifiers that DataTransferTool uses, with only the members it calls.
using System;
using System.Collections.Generic;
using Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings;

namespace Models
{
    public struct KeyValue<K, V>
    {
        public KeyValue(K key, V value)
        {
            Key = key;
            Value = value;
        }

        public K Key { get; set; }
        public V Value { get; set; }
    }

    public class TaxInfo
    {
        public string Tax1Name { get; set; }
        public string Tax2Name { get; set; }
        public string Tax3Name { get; set; }
    }
}

namespace Models.Enum
{
    /// <summary>The connection list's positions follow these values.</summary>
    public enum AccountingSystemEnum
    {
        QuickBooks = 0,
        Sage50
    }

    /// <summary>The sales whose SaleType is null, "V", "R" and "C".</summary>
    public enum SaleStatusEnum
    {
        Normal,
        Voided,
        Refund,
        ChangePayment
    }
}

namespace Models.IntegrationAccSystem.Enum
{
    public enum AccountSystemLogStatusEnum
    {
        Pending,
        InProgress,
        Complete,
        Failed
    }

    public enum AccountSystemLogOperationEnum
    {
        Sale_Insertion,
        Void_Invoice,
        Refund_Sale,
        Change_paymentMethod,
        HA_Payment
    }
}

namespace Models.IntegrationAccSystem.SettingsModels
{
    public class LocalConnectionSettings
    {
        /// <summary>The company file the accounting system works on.</summary>
        public string DataPath { get; set; }
    }

    /// <summary>What goes across and how it maps; a new one has every part set.</summary>
    public class ConfigSettings
    {
        public InvoicesConfiguration InvoiceConfig { get; set; } = new InvoicesConfiguration();
        public HouseAccountConfiguration HouseAccountConfig { get; set; } = new HouseAccountConfiguration();
        public MappingConfiguration MappingConfig { get; set; } = new MappingConfiguration();
        public ItemsConfiguration ItemsConfig { get; set; } = new ItemsConfiguration();
        public SyncConfiguration SyncConfig { get; set; } = new SyncConfiguration();
    }
}

namespace Models.IntegrationAccSystem.SettingsModels.BaseConfigSettings
{
    public class InvoicesConfiguration
    {
        public enum InvoiceEvents
        {
            convertOrder,
            receipt,
            Paid,
            Void,
            Refund,
            ChangePaymentMethod
        }

        public bool DoInsertInvoice { get; set; }
        public InvoiceEvents[] Events { get; set; } = new InvoiceEvents[0];
    }

    public class HouseAccountConfiguration
    {
        public bool DoInsertHouseAccountPayment { get; set; }
    }

    public class MappingConfiguration
    {
        /// <summary>POS charge name (TAX 1, Surcharge, Discount ...) to accounting item name.</summary>
        public List<KeyValue<string, string>> ChargesMap { get; set; } = new List<KeyValue<string, string>>();
        /// <summary>POS payment method code to accounting payment method name.</summary>
        public List<KeyValue<string, string>> PaymentsMethod { get; set; } = new List<KeyValue<string, string>>();
    }

    public class ItemsConfiguration
    {
    }

    public class SyncConfiguration
    {
        public enum SyncTypeEnum
        {
            Instant
        }

        public SyncTypeEnum SyncType { get; set; }
    }
}

namespace Models.IntegrationAccSystem.DataModels
{
    public class ProgressBase
    {
        public double Percentage { get; set; }
    }

    public class InvoiceProgressData : ProgressBase
    {
        public POPsAPI.CSharp.SaleID Sale { get; set; }
    }

    public class PaymentProgressData : ProgressBase
    {
        public Other.HAPaymentID PaymentID { get; set; }
    }
}

namespace Models.IntegrationAccSystem.DataModels.Other
{
    /// <summary>A POS sale as the accounting side sees it; wraps the very SaleID it came from.</summary>
    public class SaleIDAccounting
    {
        public SaleIDAccounting(POPsAPI.CSharp.SaleID saleID)
        {
            SaleID = saleID;
        }

        public POPsAPI.CSharp.SaleID SaleID { get; }

        /// <summary>The check the accounting invoice is kept under.</summary>
        public string ToLocalCheckLink()
        {
            return SaleID.CheckLink;
        }
    }

    /// <summary>One house-account payment of the POS.</summary>
    public class HAPaymentID
    {
        public string HDATE { get; set; }
        public string HNO { get; set; }
        public string Sno { get; set; }
        public string CustomerName { get; set; }
        public DateTime RegDate { get; set; }
        public double Amount { get; set; }

        public string ToLocalRef()
        {
            return HDATE + HNO + Sno;
        }
    }
}
