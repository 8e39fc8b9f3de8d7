// Stand-in for the point-of-sale API's helpers: POS settings read from the POS data file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Models;

namespace POPsAPI.Helper
{
    public static class Util
    {
        public static TaxInfo GetTaxesInfo()
        {
            DataRow row = PosDatabase.Rows("Taxes").FirstOrDefault();
            return new TaxInfo
            {
                Tax1Name = PosDatabase.Get(row, "Tax1Name"),
                Tax2Name = PosDatabase.Get(row, "Tax2Name"),
                Tax3Name = PosDatabase.Get(row, "Tax3Name")
            };
        }

        /// <summary>Payment method code to name.</summary>
        public static Dictionary<string, string> GetAllPaymentsMethods()
        {
            var methods = new Dictionary<string, string>();
            foreach (DataRow row in PosDatabase.Rows("PaymentMethods"))
            {
                methods[PosDatabase.Get(row, "Code")] = PosDatabase.Get(row, "Name");
            }
            return methods;
        }

        /// <summary>The POS's decimal places.</summary>
        public static int GetRound()
        {
            return int.Parse(PosDatabase.Get(PosDatabase.Rows("PosSettings").FirstOrDefault(), "DecimalPlaces"), CultureInfo.InvariantCulture);
        }
    }
}
