/*
 * Exercises getRegdofficedet on Inspectionofbooksofaccounts against a database that each test
 * rebuilds with Database.Reset. A test builds a context with Database.Context, sets branch fields
 * on it, runs the report for March 2024, and checks the per-office rows, the gcErrormessage text
 * and that gcConn is null afterwards. The seed rows sit inside the period, just outside it and in
 * a second firm, so the summed columns show which rows the report counts.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class RegdofficedetTests
    {
        /// <summary>
        /// The period is inclusive at both ends: the seed rows dated 1 and 31 March are both
        /// summed.
        /// </summary>
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);

        private static void Seed()
        {
            // For firm 1 office SB1, March holds vouchers 2 and 3 and stock 100 and 50. The 29
            // February row and the firm 2 row carry large values, so any wrong inclusion shows in
            // the sums.
            Database.Reset(
                "INSERT INTO refsubbrho VALUES ('1','SB1','Office One','tester'), ('1','SB2','Office Two','tester'), ('2','SB1','Other firm','tester')",
                "INSERT INTO onroledtr VALUES ('1','SB1','RO North','2024-03-05'), ('1','SB2','RO South','2024-03-31'), ('1','SB1','RO North','2024-04-01')",
                @"INSERT INTO dematonroledtr (firmnumber, on_demtsubbrhono, on_demt_brh_desc, trans_date, non_tra_dea_vou, tot_amt_of_stock) VALUES
                  ('1','SB1','RO North','2024-03-01',2,100), ('1','SB1','RO North','2024-03-31',3,50),
                  ('1','SB1','RO North','2024-02-29',100,100), ('1','SB2','RO South','2024-03-10',5,7),
                  ('2','SB1','RO North','2024-03-10',1000,1000)");
        }

        /// <summary>
        /// Single throws when an office has no row or several, so a duplicated office fails the
        /// test here.
        /// </summary>
        private static DataRow Office(DataTable toTable, string tcSubbranch) =>
            toTable.Rows.Cast<DataRow>().Single(r => (string)r["on_subbrhono"] == tcSubbranch);

        [Fact]
        public void SumsPerOfficeForBothBranchFilters()
        {
            Seed();
            var loReport = new Inspectionofbooksofaccounts();

            var loBranch = Database.Context();
            loBranch.gcBranchid = "01";
            loBranch.gcBranchcode = "SB1";
            // Run under a culture whose month abbreviations are not English.
            CultureInfo loCulture = CultureInfo.CurrentCulture;
            // The previous culture is restored in finally, so a failing call does not leave fr-FR
            // on the thread for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            DataTable loOne;
            try { loOne = loReport.getRegdofficedet(gdStart, gdEnd, loBranch); }
            finally { CultureInfo.CurrentCulture = loCulture; }
            Assert.True(loOne != null, loBranch.gcErrormessage);
            // Only SB1 comes back although SB2 has March data, because gcBranchcode limits the
            // report to that office.
            DataRow loRow = Assert.Single(loOne.Rows.Cast<DataRow>());
            Assert.Equal("SB1", loRow["on_subbrhono"]);
            // br_desc comes from firm 1's refsubbrho row; firm 2 has its own SB1 row named 'Other
            // firm'.
            Assert.Equal("Office One", loRow["br_desc"]);
            Assert.Equal("RO North", loRow["r_o_name"]);
            // 2 + 3 = 5 vouchers and 100 + 50 = 150 stock.
            Assert.Equal(5m, Convert.ToDecimal(loRow["non_tra_dea_vou"]));
            Assert.Equal(150m, Convert.ToDecimal(loRow["tot_amt_of_stock"]));
            Assert.Null(loBranch.gcConn);

            var loSubho = Database.Context();
            loSubho.gcBranchid = "01";
            loSubho.gnSubho = 1;
            // With gnSubho set to 1, the list rather than gcBranchcode picks the offices.
            loSubho.gaSubbranchho = new[] { "SB1", "SB2", "" };
            DataTable loBoth = loReport.getRegdofficedet(gdStart, gdEnd, loSubho);
            Assert.True(loBoth != null, loSubho.gcErrormessage);
            Assert.Equal(2, loBoth.Rows.Count);
            Assert.Equal(5m, Convert.ToDecimal(Office(loBoth, "SB1")["non_tra_dea_vou"]));
            Assert.Equal(5m, Convert.ToDecimal(Office(loBoth, "SB2")["non_tra_dea_vou"]));
            Assert.Equal("Office Two", Office(loBoth, "SB2")["br_desc"]);
        }

        [Fact]
        public void SubhoListLeavesOutOfficesNotInIt()
        {
            Seed();
            var loSubho = Database.Context();
            loSubho.gcBranchid = "01";
            loSubho.gnSubho = 1;
            // SB1 also has March data, so its absence shows the list leaves it out.
            loSubho.gaSubbranchho = new[] { "SB2", "" };
            DataTable loTable = new Inspectionofbooksofaccounts().getRegdofficedet(gdStart, gdEnd, loSubho);
            Assert.True(loTable != null, loSubho.gcErrormessage);
            Assert.Equal("SB2", Assert.Single(loTable.Rows.Cast<DataRow>())["on_subbrhono"]);

            // A list without a blank entry is closed after its last entry.
            var loNoBlank = Database.Context();
            loNoBlank.gcBranchid = "01";
            loNoBlank.gnSubho = 1;
            loNoBlank.gaSubbranchho = new[] { "SB1" };
            loTable = new Inspectionofbooksofaccounts().getRegdofficedet(gdStart, gdEnd, loNoBlank);
            Assert.True(loTable != null, loNoBlank.gcErrormessage);
            Assert.Equal("SB1", Assert.Single(loTable.Rows.Cast<DataRow>())["on_subbrhono"]);
        }

        [Fact]
        public void ClosedConnectionOrRefusedQueryGivesNullAndMessage()
        {
            var loContext = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().getRegdofficedet(gdStart, gdEnd, loContext));
            Assert.Equal("Connection State is Not Open", loContext.gcErrormessage);

            // Two refsubbrho rows for one office make the branch description subquery return more
            // than one row, so the database refuses the query.
            Seed();
            Database.Exec("INSERT INTO refsubbrho VALUES ('1','SB1','Office One again','tester')");
            var loBad = Database.Context();
            Assert.Null(new Inspectionofbooksofaccounts().getRegdofficedet(gdStart, gdEnd, loBad));
            Assert.StartsWith("Error: ", loBad.gcErrormessage);
            // SourceLine finds the line of the Fill call in the source, so the expected number
            // follows that call if it moves.
            int lnLine = Database.SourceLine("Inspectionofbooksofaccounts.Regdofficedet.cs", "moDataadapter.Fill(loTbl)");
            // The message closes with the method name and that line, and gcConn is cleared on this
            // path too.
            Assert.EndsWith("Stack Trace: getRegdofficedet :Line:" + lnLine, loBad.gcErrormessage);
            Assert.Null(loBad.gcConn);
        }
    }
}
