// Stand-in for the point-of-sale API's repositories: they read and write the POS data file
// (see PosDatabase) instead of the POS database server.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Models.Enum;
using Models.IntegrationAccSystem.DataModels.Other;
using Models.IntegrationAccSystem.Enum;
using Models.IntegrationAccSystem.SettingsModels;
using POPsAPI.CSharp;

namespace POPsAPI.Repositories
{
    public static class AccountingSystemRepository
    {
        private const string Table = "AccountingSystems";
        private static readonly string[] Columns = { "SystemType", "ConnectionSettings", "ConfigSettings", "LastSync", "PosID" };

        public static DateTime? GetLastSync(AccountingSystemEnum type)
        {
            return PosDatabase.GetDate(Find(PosDatabase.Rows(Table), type), "LastSync");
        }

        public static void SetLastSync(AccountingSystemEnum type)
        {
            Write(type, "LastSync", PosDatabase.FormatDate(DateTime.Now));
        }

        public static LocalConnectionSettings GetConnectionSettings(AccountingSystemEnum type)
        {
            return Deserialize<LocalConnectionSettings>(Read(type, "ConnectionSettings"));
        }

        public static void SetConnectionSettings(AccountingSystemEnum type, LocalConnectionSettings settings)
        {
            Write(type, "ConnectionSettings", Serialize(settings));
        }

        /// <summary>Null when never saved (or cleared).</summary>
        public static ConfigSettings GetConfigSettings(AccountingSystemEnum type)
        {
            return Deserialize<ConfigSettings>(Read(type, "ConfigSettings"));
        }

        /// <summary>Null removes the saved configuration.</summary>
        public static void SetConfigSettings(AccountingSystemEnum type, ConfigSettings settings)
        {
            Write(type, "ConfigSettings", Serialize(settings));
        }

        public static void AssignToPosID(AccountingSystemEnum type, int posId)
        {
            Write(type, "PosID", posId.ToString(CultureInfo.InvariantCulture));
        }

        public static bool IsConfigured(AccountingSystemEnum type)
        {
            DataRow row = Find(PosDatabase.Rows(Table), type);
            return !string.IsNullOrEmpty(PosDatabase.Get(row, "ConfigSettings"))
                && PosDatabase.Get(row, "PosID") == ZENMETOR.Util.clsUtil.getposid().ToString(CultureInfo.InvariantCulture);
        }

        private static DataRow Find(IEnumerable<DataRow> rows, AccountingSystemEnum type)
        {
            return rows.FirstOrDefault(r => PosDatabase.Get(r, "SystemType") == type.ToString());
        }

        private static string Read(AccountingSystemEnum type, string column)
        {
            return PosDatabase.Get(Find(PosDatabase.Rows(Table), type), column);
        }

        /// <summary>Sets one column of the system's row (null clears it), adding the row when first written.</summary>
        private static void Write(AccountingSystemEnum type, string column, string value)
        {
            lock (PosDatabase.Lock)
            {
                DataSet ds = PosDatabase.Load();
                DataTable table = PosDatabase.EnsureTable(ds, Table, Columns);
                DataRow row = Find(table.Rows.Cast<DataRow>(), type);
                if (row == null)
                {
                    row = table.NewRow();
                    row["SystemType"] = type.ToString();
                    table.Rows.Add(row);
                }
                row[column] = (object)value ?? DBNull.Value;
                PosDatabase.Save(ds);
            }
        }

        private static string Serialize<T>(T settings) where T : class
        {
            if (settings == null)
            {
                return null;
            }
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, settings);
                return writer.ToString();
            }
        }

        private static T Deserialize<T>(string text) where T : class
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            using (var reader = new StringReader(text))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    public static class AccountingSystemLogRepository
    {
        private const string Table = "AccountingSystemLog";

        public static DataTable GetSaleLinkOfDoneInvoices(DateTime from, DateTime to)
        {
            return Done(from, to, "SaleLink", "LastSaleAC_REGDATE",
                AccountSystemLogOperationEnum.Sale_Insertion,
                AccountSystemLogOperationEnum.Void_Invoice,
                AccountSystemLogOperationEnum.Refund_Sale,
                AccountSystemLogOperationEnum.Change_paymentMethod);
        }

        public static DataTable GetPaymentIDOfDonePayments(DateTime from, DateTime to)
        {
            return Done(from, to, "LocalPaymentID", "LastCUSTOMER_AC_REGDATE", AccountSystemLogOperationEnum.HA_Payment);
        }

        /// <summary>Records a sale, void, refund or payment change that reached the accounting system.</summary>
        internal static void LogSale(SaleID sale, AccountSystemLogOperationEnum operation)
        {
            Add(operation, sale.Hdate + sale.Hno, sale.RegDate ?? sale.SaleAcLastUpdate, sale.SaleAcLastUpdate);
        }

        /// <summary>Records a house-account payment that reached the accounting system.</summary>
        internal static void LogPayment(HAPaymentID payment)
        {
            Add(AccountSystemLogOperationEnum.HA_Payment, payment.HDATE + payment.HNO + payment.Sno, payment.RegDate, payment.RegDate);
        }

        private static void Add(AccountSystemLogOperationEnum operation, string localRef, DateTime recordDate, DateTime lastUpdate)
        {
            lock (PosDatabase.Lock)
            {
                DataSet ds = PosDatabase.Load();
                DataTable table = PosDatabase.EnsureTable(ds, Table, "Operation", "LocalRef", "RecordDate", "LastUpdate");
                table.Rows.Add(operation.ToString(), localRef, PosDatabase.FormatDate(recordDate), PosDatabase.FormatDate(lastUpdate));
                PosDatabase.Save(ds);
            }
        }

        /// <summary>Reference and last update of the log rows of these operations recorded within [from, to].</summary>
        private static DataTable Done(DateTime from, DateTime to, string refColumn, string dateColumn, params AccountSystemLogOperationEnum[] operations)
        {
            var result = new DataTable();
            result.Columns.Add(refColumn, typeof(string));
            result.Columns.Add(dateColumn, typeof(string));
            foreach (DataRow row in PosDatabase.Rows(Table))
            {
                DateTime? recordDate = PosDatabase.GetDate(row, "RecordDate");
                if (operations.Any(o => o.ToString() == PosDatabase.Get(row, "Operation")) && recordDate >= from && recordDate <= to)
                {
                    result.Rows.Add(PosDatabase.Get(row, "LocalRef"), PosDatabase.Get(row, "LastUpdate"));
                }
            }
            return result;
        }
    }

    public static class HouseAccountRepository
    {
        public static HAPaymentID[] GetPaymentRange(DateTime from, DateTime to)
        {
            var payments = new List<HAPaymentID>();
            foreach (DataRow row in PosDatabase.Rows("HouseAccountPayments"))
            {
                DateTime? regDate = PosDatabase.GetDate(row, "RegDate");
                if (regDate >= from && regDate <= to)
                {
                    payments.Add(new HAPaymentID
                    {
                        HDATE = PosDatabase.Get(row, "HDATE"),
                        HNO = PosDatabase.Get(row, "HNO"),
                        Sno = PosDatabase.Get(row, "Sno"),
                        CustomerName = PosDatabase.Get(row, "CustomerName"),
                        RegDate = regDate.Value,
                        Amount = (double)PosDatabase.GetDecimal(row, "Amount")
                    });
                }
            }
            return payments.ToArray();
        }
    }

    public static class SalesRepository
    {
        /// <summary>A sale's amount columns beside SubTotal, with the program's charge-map keys.</summary>
        internal static readonly (string Column, string Key)[] Charges =
        {
            ("Tax1", "TAX 1"),
            ("Tax2", "TAX 2"),
            ("Tax3", "TAX 3"),
            ("SurchargeTax", "Surcharge Tax"),
            ("DeliveryChargeTax", "Delivery Charge Tax"),
            ("Surcharge", "Surcharge"),
            ("Gratuity", "Gratuity"),
            ("DeliveryCharge", "Delivery Charge"),
            ("TableCharge", "Table Charge"),
            ("Discount", "Discount")
        };

        public static IEnumerable<SaleID> GetCheckLinkBetween(DateTime from, DateTime to, SaleStatusEnum status)
        {
            string wanted = status == SaleStatusEnum.Voided ? "V" : status == SaleStatusEnum.Refund ? "R" : status == SaleStatusEnum.ChangePayment ? "C" : "";
            var sales = new List<SaleID>();
            foreach (DataRow row in PosDatabase.Rows("Sales"))
            {
                DateTime? regDate = PosDatabase.GetDate(row, "RegDate");
                string saleType = PosDatabase.Get(row, "SaleType") ?? "";
                if (regDate >= from && regDate <= to && saleType == wanted)
                {
                    sales.Add(new SaleID
                    {
                        Hdate = PosDatabase.Get(row, "Hdate"),
                        Hno = PosDatabase.Get(row, "Hno"),
                        SaleType = saleType == "" ? null : saleType,
                        CheckLink = PosDatabase.Get(row, "CheckLink"),
                        CusotmerName = PosDatabase.Get(row, "CustomerName"),
                        RegDate = regDate,
                        SaleAcLastUpdate = PosDatabase.GetDate(row, "SaleAcLastUpdate") ?? regDate.Value
                    });
                }
            }
            return sales;
        }

        public static double GetTAMT(SaleID sale)
        {
            DataRow row = GetSaleRow(sale);
            decimal total = PosDatabase.GetDecimal(row, "SubTotal");
            foreach (var charge in Charges)
            {
                total += GetChargeAmount(row, charge.Column);
            }
            return (double)total;
        }

        /// <summary>The Sales row of the check (matched on Hdate and Hno).</summary>
        internal static DataRow GetSaleRow(SaleID sale)
        {
            DataRow row = PosDatabase.Rows("Sales").FirstOrDefault(r => PosDatabase.Get(r, "Hdate") == sale.Hdate && PosDatabase.Get(r, "Hno") == sale.Hno);
            if (row == null)
            {
                throw new InvalidOperationException($"Sale {sale.Hdate}-{sale.Hno} not found in the POS data file");
            }
            return row;
        }

        /// <summary>The charge as it counts toward the total: the discount negative.</summary>
        internal static decimal GetChargeAmount(DataRow row, string column)
        {
            decimal amount = PosDatabase.GetDecimal(row, column);
            return column == "Discount" ? -amount : amount;
        }
    }

    public static class EmployeeRepository
    {
        /// <summary>The employee's name when the code and password match one, else null.</summary>
        public static string Login(string code, string password)
        {
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(password))
            {
                return null;
            }
            DataRow row = PosDatabase.Rows("Employees").FirstOrDefault(r => PosDatabase.Get(r, "Code") == code && PosDatabase.Get(r, "Password") == password);
            return PosDatabase.Get(row, "Name");
        }
    }
}
