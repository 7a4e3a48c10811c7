/*
 * Exercises getSebiTurnTab, which returns trade rows from sebi_turn and sebi_turn_hst joined to
 * exchange, arbitrage flag, branch and client attribute descriptions, and under one condition also
 * rows from sebi_turn_combine_hst. Each test reseeds the database and calls the method with a
 * leading int, the March 2024 period, an exchange filter fragment, a context and a trailing int.
 * It then checks the trade numbers in returned order, gcErrormessage, and that gcConn ends null.
 * Seed trades sit on the period edges, on an exchange the filter leaves out and in a second firm,
 * so each exclusion is visible.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class SebiTurnTabTests
    {
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);
        /// <summary>
        /// The fragment begins with an operator, so the method must place it after a column; the
        /// last test shows that a bare "IN (" makes the query fail.
        /// </summary>
        private const string gcFilter = "IN ('NSE','BSE')";

        /// <summary>
        /// Only the table, firm, exchange, trade number, trade time and value vary. Segment, scrip,
        /// arbitrage flag, branch BR1, client attribute RI and entry time are fixed.
        /// </summary>
        private static string Trade(string tcTable, string tcFirm, string tcExchange, string tcTradeno, string tcTime, int tnComvalue) =>
            "INSERT INTO " + tcTable + " (firm_no, exchange, segment, instrument_type, scrip_code, trade_no, cm_tradetime, com_value, " +
            "arbitarage_trade_flag, branch_code, client_attribute, cm_enterdate) VALUES ('" + tcFirm + "','" + tcExchange +
            "','CASH','EQ','INFY','" + tcTradeno + "','" + tcTime + "'," + tnComvalue + ",'N','BR1','RI','2024-03-05 10:07:00')";

        private static void Seed()
        {
            // T1 and T2 fall in March, with T2 at 23:30 on the last day. T3 is 30 seconds into
            // April and H2 one minute before March. T4 is on MCX, T5 belongs to firm 2, and C1
            // sits only in the combine table.
            Database.Reset(
                Trade("sebi_turn", "1", "NSE", "T1", "2024-03-05 10:00:00", 100),
                Trade("sebi_turn", "1", "NSE", "T2", "2024-03-31 23:30:00", 100),
                Trade("sebi_turn", "1", "NSE", "T3", "2024-04-01 00:00:30", 100),
                Trade("sebi_turn", "1", "MCX", "T4", "2024-03-06 10:00:00", 100),
                Trade("sebi_turn", "2", "NSE", "T5", "2024-03-06 10:00:00", 100),
                Trade("sebi_turn_hst", "1", "BSE", "H1", "2024-03-10 09:00:00", 100),
                Trade("sebi_turn_hst", "1", "NSE", "H2", "2024-02-29 23:59:00", 100),
                Trade("sebi_turn_combine_hst", "1", "NSE", "C1", "2024-03-15 11:00:00", 100),
                "INSERT INTO arbit_flag VALUES ('NSE','N','Normal'), ('BSE','N','Normal'), ('MCX','N','Normal')",
                "INSERT INTO exchorseg VALUES ('NSE','CASH','EXCH','CM','National'), ('BSE','CASH','EXCH','CM','Bombay')",
                "INSERT INTO branch VALUES ('BR1','Main branch')",
                "INSERT INTO client_attributes VALUES ('RI','Retail')");
        }

        /// <summary>
        /// Keeps the returned row order, so the assertions also pin the ordering.
        /// </summary>
        private static string[] Trades(DataTable toTable) =>
            toTable.Rows.Cast<DataRow>().Select(r => (string)r["trade_no"]).ToArray();

        [Fact]
        public void ListsTradesOfThePeriodFromBothTablesInOrder()
        {
            Seed();
            var loContext = Database.Context();
            DataTable loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loContext, 0);
            Assert.True(loTable != null, loContext.gcErrormessage);
            // The order is not by trade time: H1 on 10 March comes before T1 on 5 March.
            Assert.Equal(new[] { "H1", "T1", "T2" }, Trades(loTable));
            DataRow loRow = loTable.Rows[1];
            Assert.Equal("National", loRow["exchangename"]);
            Assert.Equal("Normal", loRow["arbit_flag_desc"]);
            Assert.Equal("Main branch", loRow["bfdesc"]);
            Assert.Equal("Retail", loRow["clientattrdesc"]);
            // The entry time 2024-03-05 10:07:00 comes back as a day, abbreviated month, year and
            // hour-minute string.
            Assert.Equal("05-Mar-2024 10:07", loRow["cm_enterdate"]);
            // On success the message reports the row count, here the three trades.
            Assert.Equal("After fetching the record the total record count is :3", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);

            var loAll = Database.Context();
            // With a leading 1, H2 and T3 just outside the period come back too. T4 and T5 still
            // stay out, so the exchange and firm filters still apply.
            loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(1, gdStart, gdEnd, gcFilter, loAll, 0);
            Assert.True(loTable != null, loAll.gcErrormessage);
            Assert.Equal(new[] { "H1", "H2", "T1", "T2", "T3" }, Trades(loTable));

            // The placeholder in the filter names the exchange column in the history table too.
            var loNoBse = Database.Context();
            loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd,
                gcFilter + " AND <XXXXXXXXXXXXXXXXLDINSERTXXXXXXXXXXXXXXXXXX> <> 'BSE'", loNoBse, 0);
            Assert.True(loTable != null, loNoBse.gcErrormessage);
            // H1, the only BSE trade, is in the history table, so its removal shows the extra
            // condition reached that table.
            Assert.Equal(new[] { "T1", "T2" }, Trades(loTable));

            // The period's month names do not follow the caller's culture.
            CultureInfo loCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var loGerman = Database.Context();
                loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loGerman, 0);
                Assert.True(loTable != null, loGerman.gcErrormessage);
                Assert.Equal(new[] { "H1", "T1", "T2" }, Trades(loTable));
            }
            finally
            {
                CultureInfo.CurrentCulture = loCulture;
            }
        }

        [Fact]
        public void RestrictedLoginsGetOnlyTheirTrades()
        {
            // Sub-broker SB1 has T1 (family F1) and H3 on branch BR1; T2 and H1 are SB2's on BR2.
            Seed();
            Database.Exec(Trade("sebi_turn_hst", "1", "NSE", "H3", "2024-03-12 09:00:00", 100));
            // T2 and H1 move to SB2 on BR2. T1 and H3 stay on BR1, and only T1 gets family F1.
            Database.Exec("UPDATE sebi_turn SET subbroker = 'SB1', org_type = 'F1' WHERE trade_no = 'T1';" +
                "UPDATE sebi_turn SET subbroker = 'SB2', branch_code = 'BR2' WHERE trade_no = 'T2';" +
                "UPDATE sebi_turn_hst SET subbroker = 'SB2', branch_code = 'BR2' WHERE trade_no = 'H1';" +
                "UPDATE sebi_turn_hst SET subbroker = 'SB1' WHERE trade_no = 'H3';" +
                "INSERT INTO uam_subbroker_rights VALUES ('1','tester','SB1')");
            // Every login is expected to return T1 and H3 except the last, whose family filter on
            // F1 keeps only T1. The list of 76 SB2 entries is expected to give the same T1 and H3.
            Action<Ldcommon.ldclasslibrary>[] laLogins =
            {
                c => { c.gnSubho = 1; c.gaSubbranchho = new[] { "SB1", "SB9", "" }; },
                c => { c.gnSubho = 1; c.gaSubbranchho = new[] { "SB9", "SB1" }; },
                c => { c.gnSubho = 1; c.gaSubbranchho = Enumerable.Repeat("SB2", 76).ToArray(); },
                c => c.gcBranchcode = "BR1",
                c => { c.gnSubho = 1; c.gaSubbranchho = new[] { "SB1", "SB2", "" }; c.gnFamilyfilter = 1; c.gaSubbranchcode = new[] { "F1" }; }
            };
            foreach (var loLogin in laLogins)
            {
                var loContext = Database.Context();
                loContext.gcBranchid = "Y0001";
                loLogin(loContext);
                DataTable loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loContext, 1);
                Assert.True(loTable != null, loContext.gcErrormessage);
                Assert.Equal(loContext.gnFamilyfilter == 1 ? new[] { "T1" } : new[] { "T1", "H3" }, Trades(loTable));
            }
        }

        [Fact]
        public void PreviousYearReadsCombineTableOnlyWhenNoCurrentTurnover()
        {
            Seed();
            var loContext = Database.Context();
            DataTable loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loContext, 1);
            Assert.True(loTable != null, loContext.gcErrormessage);
            // With NSE turnover present, C1 in the combine table is not returned.
            Assert.Equal(new[] { "H1", "T1", "T2" }, Trades(loTable));

            // Turnover left only on MCX, which the exchange filter leaves out.
            Database.Exec("UPDATE sebi_turn SET com_value = 0 WHERE exchange = 'NSE'");
            loContext = Database.Context();
            loTable = new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loContext, 1);
            Assert.True(loTable != null, loContext.gcErrormessage);
            // C1 now appears between T1 and T2, and the zero-value rows T1 and T2 are still
            // listed.
            Assert.Equal(new[] { "H1", "T1", "C1", "T2" }, Trades(loTable));
        }

        [Fact]
        public void ClosedConnectionOrBadFilterGivesNullAndMessage()
        {
            var loClosed = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, gcFilter, loClosed, 0));
            Assert.Equal("Database is not expected state.", loClosed.gcErrormessage);
            Assert.Null(loClosed.gcConn);

            Seed();
            var loBad = Database.Context();
            Assert.Null(new Inspectionofbooksofaccounts().getSebiTurnTab(0, gdStart, gdEnd, "IN (", loBad, 0));
            // Note the space before the colon, unlike the "Error: " of the office report.
            Assert.StartsWith("Error :", loBad.gcErrormessage);
            int lnLine = Database.SourceLine("Inspectionofbooksofaccounts.SebiTurnTab.cs", "moDataadapter.Fill(loCheckDatatable)");
            // The message ends with the method name and the line of the Fill call that SourceLine
            // finds in the source.
            Assert.EndsWith("Procedure Name :getSebiTurnTab, Line No :" + lnLine, loBad.gcErrormessage);
            Assert.Null(loBad.gcConn);
        }
    }
}
