// Stand-in for the point-of-sale API's sale identifier.
using System;
using Models.IntegrationAccSystem.DataModels.Other;
using POPsAPI.Pipe.AccountingSystem.Controllers;

namespace POPsAPI.CSharp
{
    /// <summary>
    /// One POS check. A void, refund or payment-method change is a check of its own (SaleType "V",
    /// "R" or "C") whose CheckLink names the check it changes; a plain sale's CheckLink is its own.
    /// </summary>
    public class SaleID
    {
        public string Hdate { get; set; }
        public string Hno { get; set; }
        public string SaleType { get; set; }
        public string CheckLink { get; set; }
        public string CusotmerName { get; set; }
        public DateTime SaleAcLastUpdate { get; set; }
        public DateTime? RegDate { get; set; }

        public SaleIDAccounting ToAccountingSaleID(BaseController controller)
        {
            return new SaleIDAccounting(this);
        }
    }
}
