/*
 * Tests for Brokerageplusdpc, which returns cover_* rows of BR, FS, CT and DN amounts per bill for
 * a date range, limited by the login's branch rights. Seed writes one fixed data set, described in
 * the comment above it. Rows flattens each result row to "category bill amount" and sorts
 * ordinally, so comparisons do not depend on the order in which the query returns rows. The tests
 * cover a head-office login, sub-branch and dealer-filter logins, a one-day period run under the
 * Thai culture, and the failure paths, which return null with a message.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class BrokerageplusdpcTests
    {
        /// <summary>
        /// The period is March 2024, so B0 and its February rows fall outside it.
        /// </summary>
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);

        // Branches SB1 and SB2 in rbrmst1 (SB1's parent is the login "tester"), ZZ not in it.
        // Brokerage (BR) and fuel/service (FS) bills B1 (SB1) and B2 (SB2) in March, B0 (SB1) in
        // February; CT amounts in TRN_CTMHED, one of them booked with status B; DP charges (DN) in
        // trn_fed1_vw, one on a date no SB1 bill has, one on B0's February date, one of ZZ.
        private static void Seed()
        {
            Database.Reset(
                "INSERT INTO rbrmst1 VALUES ('SB1','Branch One','tester'), ('SB2','Branch Two','boss')",
                @"INSERT INTO trn_fed VALUES ('SB1','B1','2024-03-05','N','V','I1','S','P','BR'),
                  ('SB2','B2','2024-03-31','N','V','I1','S','P','BR'), ('SB1','B0','2024-02-28','N','V','I1','S','P','BR'),
                  ('ZZ','B9','2024-03-10','N','V','I1','S','P','BR')",
                @"INSERT INTO trn_fed1 (branchcd, billno, billdate, tran_cat, errorfield, brokamt, type, booktype, venue, itemc, segmentc, particulars, name, acname, vamt, billamt, scheme) VALUES
                  ('SB1','B1','2024-03-05','BR',NULL,100,'BRK','N','V','I1','S','P','Branch One','Acc1',1,500,'SC'),
                  ('SB2','B2','2024-03-31','BR',NULL,40,'BRK','N','V','I1','S','P','Branch Two','Acc2',1,200,'SC'),
                  ('SB1','B0','2024-02-28','BR',NULL,70,'BRK','N','V','I1','S','P','Branch One','Acc1',1,300,'SC'),
                  ('ZZ','B9','2024-03-10','BR',NULL,55,'BRK','N','V','I1','S','P','Other','Acc9',1,100,'SC'),
                  ('SB1','B1','2024-03-05','FS','FUELF',5,'FUEL','N','V','I1','S','P','Branch One','Acc1',1,500,'SC'),
                  ('SB1','B1','2024-03-05','FS','ServiceChrgs',3,'FUEL','N','V','I1','S','P','Branch One','Acc1',1,500,'SC'),
                  ('SB2','B2','2024-03-31','FS','FUELF',4,'FUEL','N','V','I1','S','P','Branch Two','Acc2',1,200,'SC'),
                  ('SB1','B0','2024-02-28','FS','FUELF',6,'FUEL','N','V','I1','S','P','Branch One','Acc1',1,300,'SC')",
                @"INSERT INTO trn_ctmhed VALUES ('SB1','Branch One','Acc1',1,12,'2024-03-05','B1','SC','A','CT'),
                  ('SB1','Branch One','Acc1',1,7,'2024-02-20','B0','SC','A','CT'), ('SB1','Branch One','Acc1',1,50,'2024-03-06','B1','SC','B','CT'),
                  ('SB2','Branch Two','Acc2',1,9,'2024-03-31','B2','SC','A','CT')",
                @"INSERT INTO trn_fed1_vw VALUES ('SB1','Branch One','M1',1,2.5,'2024-03-05','B1','SC','N','DPCHRGS','I1','S','P','DP'),
                  ('SB1','Branch One','M1',1,8,'2024-03-07','B7','SC','N','DPCHRGS','I1','S','P','DP'),
                  ('SB1','Branch One','M1',1,6,'2024-02-28','B0','SC','N','DPCHRGS','I1','S','P','DP'),
                  ('SB2','Branch Two','M2',1,3,'2024-03-31','B2','SC','N','DPCHRGS','I1','S','P','DP'),
                  ('ZZ','Other','M9',1,4,'2024-03-10','B9','SC','N','DPCHRGS','I1','S','P','DP')");
        }

        /// <summary>
        /// Convert.ToDecimal accepts any numeric column type. The format "0.##" prints 100 as "100"
        /// and 2.5 as "2.5".
        /// </summary>
        private static string[] Rows(DataTable toTable) => toTable.Rows.Cast<DataRow>()
            .Select(r => r["cover_tran_cat"] + " " + r["cover_billno"] + " " + Convert.ToDecimal(r["cover_brokamt"]).ToString("0.##"))
            .OrderBy(s => s, StringComparer.Ordinal).ToArray();

        [Fact]
        public void HeadOfficeGetsEveryBranchInThePeriod()
        {
            Seed();
            var loContext = Database.Context();
            loContext.gcBranchid = "HO000";
            DataTable loTable = new Inspectionofbooksofaccounts().Brokerageplusdpc(gdStart, gdEnd, loContext);
            Assert.True(loTable != null, loContext.gcErrormessage);
            // FS B1 is 8 because SB1's FUELF 5 and ServiceChrgs 3 are added together. CT B1 is 12
            // because the status B amount of 50 and February's 7 are left out. DN B1 is 2.5
            // because the 8 on 7 March matches no SB1 bill date. ZZ is absent because it is not in
            // rbrmst1.
            Assert.Equal(new[] { "BR B1 100", "BR B2 40", "CT B1 12", "CT B2 9", "DN B1 2.5", "DN B2 3", "FS B1 8", "FS B2 4" }, Rows(loTable));
            DataRow loCt = loTable.Rows.Cast<DataRow>().Single(r => (string)r["cover_tran_cat"] == "CT" && (string)r["cover_branchcode"] == "SB1");
            // The SB1 CT row carries the date of its own TRN_CTMHED row, 5 March.
            Assert.Equal(new DateTime(2024, 3, 5), Convert.ToDateTime(loCt["cover_billdate"]));
            // On success, gcErrormessage reports the row count, here 8.
            Assert.Equal("Total No of Records = 8", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);

            // A one-day period: CT amounts are summed over that day, SB2's comes back as 0; the dates
            // are written in the Gregorian calendar whatever the caller's culture.
            CultureInfo loCulture = CultureInfo.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar, whose years differ from Gregorian ones. The
            // same expected rows show the date filter is unaffected by it.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                loContext = Database.Context();
                loContext.gcBranchid = "HO000";
                loTable = new Inspectionofbooksofaccounts().Brokerageplusdpc(new DateTime(2024, 3, 5), new DateTime(2024, 3, 5), loContext);
            }
            finally
            {
                CultureInfo.CurrentCulture = loCulture;
            }
            Assert.True(loTable != null, loContext.gcErrormessage);
            // Only B1 has bills on 5 March, yet SB2 still gets a CT row, with amount 0.
            Assert.Equal(new[] { "BR B1 100", "CT B1 12", "CT B2 0", "DN B1 2.5", "FS B1 8" }, Rows(loTable));
        }

        [Fact]
        public void SubBranchLoginsGetOnlyTheirBranches()
        {
            Seed();
            var loReport = new Inspectionofbooksofaccounts();
            // Every login form below must narrow the result to SB1. The first two lists include
            // the unknown SB9, with and without a trailing blank. The 76-entry list names only SB2
            // but still yields SB1, the branch whose rbrmst1 parent is the login "tester". The
            // last form sets a single branch code.
            Action<Ldcommon.ldclasslibrary>[] laLogins =
            {
                c => { c.gnSubho = 1; c.gaSubbranchho = new[] { "SB1", "SB9", "" }; },
                c => { c.gnSubho = 1; c.gaSubbranchho = new[] { "SB9", "SB1" }; },
                c => { c.gnSubho = 1; c.gaSubbranchho = Enumerable.Repeat("SB2", 76).ToArray(); },
                c => c.gcBranchcode = "SB1"
            };
            foreach (var loLogin in laLogins)
            {
                var loContext = Database.Context();
                // "H0001" differs from the head-office id "HO000" used above, so the branch
                // restrictions apply.
                loContext.gcBranchid = "H0001";
                loLogin(loContext);
                DataTable loTable = loReport.Brokerageplusdpc(gdStart, gdEnd, loContext);
                Assert.True(loTable != null, loContext.gcErrormessage);
                Assert.Equal(new[] { "BR B1 100", "CT B1 12", "DN B1 2.5", "FS B1 8" }, Rows(loTable));
            }

            // The dealer filter's branch list limits every part.
            foreach (var laDealt in new[] { new[] { "SB2", "SB9", "" }, new[] { "SB9", "SB2" } })
            {
                var loDealer = Database.Context();
                loDealer.gcBranchid = "H0001";
                loDealer.gnSubho = 1;
                loDealer.gaSubbranchho = new[] { "SB1", "SB2", "" };
                // With gnDealerfilter set, gaSubbranchcode narrows the sub-branch list SB1, SB2 to
                // SB2. The unknown SB9 and the blank add nothing.
                loDealer.gnDealerfilter = 1;
                loDealer.gaSubbranchcode = laDealt;
                DataTable loDealt = loReport.Brokerageplusdpc(gdStart, gdEnd, loDealer);
                Assert.True(loDealt != null, loDealer.gcErrormessage);
                Assert.Equal(new[] { "BR B2 40", "CT B2 9", "DN B2 3", "FS B2 4" }, Rows(loDealt));
            }
        }

        [Fact]
        public void ClosedConnectionAndFailingQueryGiveNullAndMessage()
        {
            // The connection is created but not opened. The method returns null with the message
            // below and still sets gcConn to null.
            var loContext = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().Brokerageplusdpc(gdStart, gdEnd, loContext));
            Assert.Equal("Statement Generator Facility is not available.\n", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);

            // Firm 2 has no branch table rbrmst2.
            loContext = Database.Context();
            // The branch table's name includes the firm number, so firm 2 makes the query refer to
            // the absent rbrmst2, and the message names it.
            loContext.gcFirmnumber = "2";
            Assert.Null(new Inspectionofbooksofaccounts().Brokerageplusdpc(gdStart, gdEnd, loContext));
            Assert.StartsWith("Error: ", loContext.gcErrormessage);
            Assert.Contains("rbrmst2", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);
        }
    }
}
