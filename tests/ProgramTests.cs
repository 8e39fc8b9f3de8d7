/*
 * Two xUnit facts check the transfer tool's helpers: the string loop drops null, empty and
 * whitespace-only entries only when its flag is true, and a sync row raises PropertyChanged for
 * each property set, in the order they are set.
 */
using System.Collections.Generic;
using DataTransferTool.ConfigModels;
using DataTransferTool.Helper;
using Models.IntegrationAccSystem.Enum;
using POPsAPI.CSharp;
using Xunit;

namespace DataTransferTool.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void LoopOverStringDataSkipsBlankEntriesOnlyWhenAsked()
        {
            var data = new[] { "Sales Tax", null, "", "  ", "Discount" };
            var skipped = new List<string>();
            var all = new List<string>();

            Util.LoopOverStringData(data, skipped.Add, true);
            Util.LoopOverStringData(data, all.Add, false);

            Assert.Equal(new[] { "Sales Tax", "Discount" }, skipped);
            // With the flag false, every entry reaches the callback in its original order, null
            // and whitespace included.
            Assert.Equal(data, all);
        }

        [Fact]
        public void SyncRowRaisesPropertyChangedForWhatTheGridAndWorkerChange()
        {
            var row = new SyncModelInsertion(new SaleID());
            var raised = new List<string>();
            row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            row.CanInsert = true;
            row.Status = AccountSystemLogStatusEnum.Complete;
            row.Progress = 50;

            // Because the whole list must match exactly, these three setters may raise no other
            // change notifications.
            Assert.Equal(new[] { "CanInsert", "Status", "Progress" }, raised);
        }
    }
}
