// Stand-in for the QuickBooks desktop host: works on a company file that is an XML file
// (see README) instead of the real program.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Models;
using Models.Enum;
using Models.IntegrationAccSystem.DataModels;
using Models.IntegrationAccSystem.DataModels.Other;
using Models.IntegrationAccSystem.Enum;
using Models.IntegrationAccSystem.SettingsModels;
using POPsAPI.Repositories;

namespace POPsAPI.Pipe.AccountingSystem.Controllers
{
    public class QuickBooksController : BaseController<LocalConnectionSettings>
    {
        public QuickBooksController()
        {
            SystemType = AccountingSystemEnum.QuickBooks;
        }

        public override int DecimalFraction => 2;

        public override string HelpDoc => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuickBooksHelp.html");

        public override object GetSetupData()
        {
            XDocument doc = LoadCompanyFile();
            return new List<object> { ItemNames(doc), MethodNames(doc) };
        }

        public override void TestConnection()
        {
            LoadCompanyFile();
        }

        public override decimal InsertInvoice(SaleIDAccounting sale, bool applyPayment)
        {
            XDocument doc = LoadCompanyFile();
            DataRow row = SalesRepository.GetSaleRow(sale.SaleID);
            string checkLink = sale.ToLocalCheckLink();
            var invoice = new XElement("Invoice",
                new XAttribute("RefNumber", checkLink),
                new XAttribute("Customer", sale.SaleID.CusotmerName ?? ""),
                new XAttribute("Date", DateText(sale.SaleID.RegDate)));
            decimal total = AddLine(invoice, null, "Sale " + checkLink, PosDatabase.GetDecimal(row, "SubTotal"));
            foreach (var charge in SalesRepository.Charges)
            {
                decimal amount = SalesRepository.GetChargeAmount(row, charge.Column);
                if (amount != 0)
                {
                    total += AddLine(invoice, MapItem(doc, charge.Key), charge.Key, amount);
                }
            }
            if (applyPayment)
            {
                invoice.Add(new XElement("Payment",
                    new XAttribute("Method", MapMethod(doc, PosDatabase.Get(row, "PaymentMethod"))),
                    new XAttribute("Amount", AmountText(total))));
            }
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 50 });

            Put(Section(doc, "Invoices"), invoice, "RefNumber");
            Save(doc);
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 100 });
            AccountingSystemLogRepository.LogSale(sale.SaleID, AccountSystemLogOperationEnum.Sale_Insertion);
            return total;
        }

        public override void ChangeInvoicePaymentMethod(SaleIDAccounting sale)
        {
            XDocument doc = LoadCompanyFile();
            XElement invoice = FindInvoice(doc, sale.ToLocalCheckLink());
            string method = MapMethod(doc, PosDatabase.Get(SalesRepository.GetSaleRow(sale.SaleID), "PaymentMethod"));
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 50 });

            XElement payment = invoice.Element("Payment");
            if (payment == null)
            {
                payment = new XElement("Payment", new XAttribute("Amount", AmountText(invoice.Elements("Line").Sum(l => (decimal)l.Attribute("Amount")))));
                invoice.Add(payment);
            }
            payment.SetAttributeValue("Method", method);
            Save(doc);
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 100 });
            AccountingSystemLogRepository.LogSale(sale.SaleID, AccountSystemLogOperationEnum.Change_paymentMethod);
        }

        public override void RefundInvoice(SaleIDAccounting sale)
        {
            XDocument doc = LoadCompanyFile();
            XElement invoice = FindInvoice(doc, sale.ToLocalCheckLink());
            string method = MapMethod(doc, PosDatabase.Get(SalesRepository.GetSaleRow(sale.SaleID), "PaymentMethod"));
            decimal amount = Round((decimal)SalesRepository.GetTAMT(sale.SaleID));
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 50 });

            invoice.Add(new XElement("Refund",
                new XAttribute("Amount", AmountText(amount)),
                new XAttribute("Method", method),
                new XAttribute("Date", DateText(sale.SaleID.RegDate))));
            Save(doc);
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 100 });
            AccountingSystemLogRepository.LogSale(sale.SaleID, AccountSystemLogOperationEnum.Refund_Sale);
        }

        public override void VoidInvoice(SaleIDAccounting sale)
        {
            XDocument doc = LoadCompanyFile();
            XElement invoice = FindInvoice(doc, sale.ToLocalCheckLink());
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 50 });

            invoice.SetAttributeValue("Voided", "true");
            Save(doc);
            OnProgressChanged(new InvoiceProgressData { Sale = sale.SaleID, Percentage = 100 });
            AccountingSystemLogRepository.LogSale(sale.SaleID, AccountSystemLogOperationEnum.Void_Invoice);
        }

        public override void InsertHouseAccountsPayments(HAPaymentID payment)
        {
            XDocument doc = LoadCompanyFile();
            var received = new XElement("ReceivePayment",
                new XAttribute("Ref", payment.ToLocalRef()),
                new XAttribute("Customer", payment.CustomerName ?? ""),
                new XAttribute("Amount", AmountText(Round((decimal)payment.Amount))),
                new XAttribute("Date", DateText(payment.RegDate)));
            OnProgressChanged(new PaymentProgressData { PaymentID = payment, Percentage = 50 });

            Put(Section(doc, "ReceivedPayments"), received, "Ref");
            Save(doc);
            OnProgressChanged(new PaymentProgressData { PaymentID = payment, Percentage = 100 });
            AccountingSystemLogRepository.LogPayment(payment);
        }

        private XDocument LoadCompanyFile()
        {
            string path = ConnectionSettings?.DataPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FileNotFoundException("QuickBooks company file not found: " + path, path);
            }
            XDocument doc;
            try
            {
                doc = XDocument.Load(path);
            }
            catch (XmlException)
            {
                throw new InvalidOperationException(path + " is not a QuickBooks company file");
            }
            if (doc.Root.Name != "CompanyFile")
            {
                throw new InvalidOperationException(path + " is not a QuickBooks company file");
            }
            return doc;
        }

        private void Save(XDocument doc)
        {
            doc.Save(ConnectionSettings.DataPath);
        }

        private static XElement Section(XDocument doc, string name)
        {
            XElement section = doc.Root.Element(name);
            if (section == null)
            {
                section = new XElement(name);
                doc.Root.Add(section);
            }
            return section;
        }

        /// <summary>Adds the element to the section, replacing the one with the same key attribute.</summary>
        private static void Put(XElement section, XElement element, string key)
        {
            XElement existing = section.Elements(element.Name).FirstOrDefault(e => (string)e.Attribute(key) == (string)element.Attribute(key));
            if (existing != null)
            {
                existing.ReplaceWith(element);
            }
            else
            {
                section.Add(element);
            }
        }

        private static XElement FindInvoice(XDocument doc, string checkLink)
        {
            XElement invoice = Section(doc, "Invoices").Elements("Invoice").FirstOrDefault(e => (string)e.Attribute("RefNumber") == checkLink);
            if (invoice == null)
            {
                throw new InvalidOperationException($"Invoice {checkLink} not found in the company file");
            }
            return invoice;
        }

        private static string[] ItemNames(XDocument doc)
        {
            return doc.Root.Elements("Items").Elements("Item").Select(e => (string)e.Attribute("Name")).ToArray();
        }

        private static string[] MethodNames(XDocument doc)
        {
            return doc.Root.Elements("PaymentMethods").Elements("PaymentMethod").Select(e => (string)e.Attribute("Name")).ToArray();
        }

        private string MapItem(XDocument doc, string key)
        {
            return Map(ConfigurationSettings?.MappingConfig?.ChargesMap, "Charge", key, ItemNames(doc));
        }

        private string MapMethod(XDocument doc, string code)
        {
            return Map(ConfigurationSettings?.MappingConfig?.PaymentsMethod, "Payment method", code, MethodNames(doc));
        }

        /// <summary>The mapped name of the key, which must be one of the company file's names.</summary>
        private static string Map(List<KeyValue<string, string>> map, string label, string key, string[] names)
        {
            string name = map?.FirstOrDefault(m => m.Key == key).Value;
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new InvalidOperationException($"{label} {key} is not mapped");
            }
            if (!names.Contains(name))
            {
                throw new InvalidOperationException($"{label} {key} is mapped to {name}, which is not in the company file");
            }
            return name;
        }

        /// <summary>Adds an invoice line with the rounded amount and returns that amount.</summary>
        private decimal AddLine(XElement invoice, string item, string description, decimal amount)
        {
            decimal rounded = Round(amount);
            invoice.Add(new XElement("Line",
                item == null ? null : new XAttribute("Item", item),
                new XAttribute("Description", description),
                new XAttribute("Amount", AmountText(rounded))));
            return rounded;
        }

        private decimal Round(decimal amount)
        {
            return Math.Round(amount, DecimalFraction, MidpointRounding.AwayFromZero);
        }

        private string AmountText(decimal amount)
        {
            return amount.ToString("F" + DecimalFraction, CultureInfo.InvariantCulture);
        }

        private static string DateText(DateTime? date)
        {
            return date == null ? "" : PosDatabase.FormatDate(date.Value);
        }
    }
}
