// Stand-in for the POS database server: one XML file (POS_DATA_FILE, else PosData.xml beside the
// program) read and written whole as a DataSet, every value kept as text.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace POPsAPI
{
    internal static class PosDatabase
    {
        /// <summary>Held around every load-modify-save; the program calls in from a worker thread too.</summary>
        internal static readonly object Lock = new object();

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("POS_DATA_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PosData.xml") : path;
            }
        }

        internal static DataSet Load()
        {
            lock (Lock)
            {
                var ds = new DataSet("PosData");
                ds.ReadXml(FilePath);
                return ds;
            }
        }

        internal static void Save(DataSet ds)
        {
            lock (Lock)
            {
                ds.DataSetName = "PosData";
                ds.WriteXml(FilePath, XmlWriteMode.IgnoreSchema);
            }
        }

        /// <summary>The rows of a table, none when the file has no such table.</summary>
        internal static DataRow[] Rows(string table)
        {
            DataTable found = Load().Tables[table];
            return found == null ? new DataRow[0] : found.Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>The table with these text columns, added where the file had none.</summary>
        internal static DataTable EnsureTable(DataSet ds, string name, params string[] columns)
        {
            DataTable table = ds.Tables[name] ?? ds.Tables.Add(name);
            foreach (string column in columns)
            {
                if (!table.Columns.Contains(column))
                {
                    table.Columns.Add(column, typeof(string));
                }
            }
            return table;
        }

        /// <summary>The value as text; null for a missing row, a missing column or DBNull.</summary>
        internal static string Get(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column) || row.IsNull(column))
            {
                return null;
            }
            return row[column].ToString();
        }

        internal static DateTime? GetDate(DataRow row, string column)
        {
            string text = Get(row, column);
            return string.IsNullOrEmpty(text) ? (DateTime?)null : DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The amount, 0 when missing.</summary>
        internal static decimal GetDecimal(DataRow row, string column)
        {
            string text = Get(row, column);
            return string.IsNullOrEmpty(text) ? 0m : decimal.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Dates are stored in the sortable "s" format, whole seconds.</summary>
        internal static string FormatDate(DateTime date)
        {
            return date.ToString("s", CultureInfo.InvariantCulture);
        }
    }
}
