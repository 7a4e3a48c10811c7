/*
 * Tests the bank balance summary of Inspectionofbooksofaccounts against a database that
 * Database.Reset fills with financial_dtl rows. One test checks the four columns and every figure
 * for the window ending gdEnd, then for the window a day earlier. One adds a row that makes a
 * sub-select return two rows, and checks the null result and the error text. One checks the
 * message from a context built with false, the closed-connection case. The first two also check
 * that gcConn is null after the run.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class BankbalancesummaryTests
    {
        /// <summary>
        /// The last day of the window: Week's k = 6 row falls on this date.
        /// </summary>
        private static readonly DateTime gdEnd = new DateTime(2024, 4, 3);

        // Mar 28 to Apr 3, file types 11, 71 and 91: OPENING+C-D is base*k+3, CLOSING base*k+9 (k = 0..6).
        private static string Week()
        {
            // Each day k and file type f gives firm '1', year 2024, account '50212', totalamount
            // '7', opening f*k, c 5, d 2 and closing f*k+9; for k = 2 and type 71 that is opening
            // 200, OPENING+C-D 203 and closing 209.
            string lcValues = string.Join(",", Enumerable.Range(0, 7).SelectMany(k => new[] { ("11", 1000), ("71", 100), ("91", 10) }
                .Select(f => $"('1',2024,'50212','{f.Item1}','{new DateTime(2024, 3, 28).AddDays(k):yyyy-MM-dd}',{f.Item2 * k},5,2,{f.Item2 * k + 9},'7')")));
            return "INSERT INTO financial_dtl (firmnumber, year, account_code, filetype, day, opening, c, d, closing, totalamount) VALUES " + lcValues;
        }

        /// <summary>
        /// Writes a row as whole numbers separated by spaces, with "-" for DBNull, so a whole row
        /// compares as one string.
        /// </summary>
        private static string Row(DataRow toRow) =>
            string.Join(" ", toRow.ItemArray.Select(o => o == DBNull.Value ? "-" : Convert.ToDecimal(o).ToString("0")));

        [Fact]
        public void SixDaysAcrossSingleDigitDaysGiveEveryFigure()
        {
            // Each extra row differs from a kept Apr 1 row in only one of totalamount, account,
            // firm or year.
            Database.Reset(Week(),
                // Rows the filters leave out on Apr 1; any one taken would give a second row to a sub-select.
                @"INSERT INTO financial_dtl (firmnumber, year, account_code, filetype, day, opening, c, d, closing, totalamount) VALUES
                  ('1',2024,'50212','11','2024-04-01',9,9,9,9,'0'), ('1',2024,'50213','11','2024-04-01',9,9,9,9,'7'),
                  ('2',2024,'50212','11','2024-04-01',9,9,9,9,'7'), ('1',2023,'50212','11','2024-04-01',9,9,9,9,'7')");
            var loContext = Database.Context();
            DataTable loTable = new Inspectionofbooksofaccounts().bankbalancesummary(loContext, gdEnd);
            Assert.True(loTable != null, loContext.gcErrormessage);
            Assert.Equal(new[] { "OPEN_BALANCE", "WITHDRAWAL", "DEPOSITE", "CLOSING_BALANCE" },
                loTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToUpperInvariant()));
            // Per day Mar 29..Apr 3: type 11 gives 1003..6003, type 71 103..603, type 91 13..63.
            Assert.Equal(new[]
            {
                "- 0 0 69", "1003 2003 3003 1273", "1003 5003 4003 1053", "2003 3003 4003 2373", "3003 2003 4003 3463",
                "4003 3003 2003 4093", "5003 6003 1003 5543", "6003 1003 5003 6593", "6003 5003 4003 6563"
            }, loTable.Rows.Cast<DataRow>().Select(Row).OrderBy(r => r, StringComparer.Ordinal));
            // The report must return its rows in ascending DEPOSITE order, not just return the
            // right set.
            Assert.Equal(loTable.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["DEPOSITE"])).OrderBy(n => n),
                loTable.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["DEPOSITE"])));
            Assert.Null(loContext.gcConn);

            // A day earlier the window starts on Mar 28 and closes on Apr 2.
            DataTable loEarlier = new Inspectionofbooksofaccounts().bankbalancesummary(Database.Context(), gdEnd.AddDays(-1));
            // 59 is the type 91 closing on Apr 2 (10*5+9), as 69 in the first window is its
            // closing on Apr 3 (10*6+9).
            Assert.Equal("- 0 0 59", Row(loEarlier.Rows[0]));
            Assert.Contains("3 1003 2003 183", loEarlier.Rows.Cast<DataRow>().Select(Row));
        }

        [Fact]
        public void FailingStatementGivesNullAndMessage()
        {
            // Apr 1 and Mar 1 share the day of month, so a sub-select gets two rows.
            Database.Reset(Week(),
                "INSERT INTO financial_dtl (firmnumber, year, account_code, filetype, day, opening, c, d, closing, totalamount) VALUES ('1',2024,'50212','11','2024-03-01',1,1,1,1,'7')");
            var loContext = Database.Context();
            Assert.Null(new Inspectionofbooksofaccounts().bankbalancesummary(loContext, gdEnd));
            Assert.StartsWith("Failed to execute", loContext.gcErrormessage);
            Assert.Contains("more than one row", loContext.gcErrormessage);
            // The message must end with the report's source line of its Fill call, which
            // Database.SourceLine looks up.
            Assert.EndsWith(";Files.cs:Line Number" + Database.SourceLine("Inspectionofbooksofaccounts.Bankbalancesummary.cs", "moDataadapter.Fill(loDatatable)"),
                loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);
        }

        [Fact]
        public void ClosedConnectionGivesNullAndMessage()
        {
            // The report gives null and this fixed message without any query being run against the
            // seeded data.
            var loContext = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().bankbalancesummary(loContext, gdEnd));
            Assert.Equal("Unable to connect Database", loContext.gcErrormessage);
        }
    }
}
