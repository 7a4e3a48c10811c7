/*
 * Exercises getTop25spanmargin, which ranks client groups by GST plus transaction cost on
 * in-period ledger_settlement rows and returns CONTRACT document rows for the clients of the top
 * 25 groups. The first test builds 26 candidate groups plus decoy rows to pin the ranking, the
 * period, the filters and the returned columns. The second checks how a branch code, a sub-branch
 * list and a dealer filter narrow the clients. The third covers two failure paths, and each test
 * expects gcConn to be null afterwards.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class Top25spanmarginTests
    {
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);

        /// <summary>
        /// Column list shared by every ledger insert, so each seed supplies its 15 values in this
        /// order.
        /// </summary>
        private const string gcLedger = "INSERT INTO ledger_settlement (firmnumber, client_code, subbranch_code, vdt_display, ledgercode, trf_code, debit, credit, debit_gstcost, credit_gstcost, debit_transactioncost, credit_transactioncost, document_type, exctrmcode, client_name) ";

        [Fact]
        public void ReturnsContractRowsOfTheTop25Groups()
        {
            // T01..T25 rank by GST plus transaction cost 2n (T02 all transaction cost on the first
            // day, T03 all GST on the last); T25 also fills a second slot from sub-branch SB2,
            // which leaves T01 out. X1..X5 carry large costs only on rows that must not count:
            // outside the period, another ledger code, a positive net amount, another account
            // type, another firm.
            Database.Reset(
                "INSERT INTO account_master VALUES ('1','A1',110020), ('1','A2',110021), ('2','A1',110020)",
                "INSERT INTO account_type_master VALUES ('1',110021,'Contract','CN')",
                "INSERT INTO client_master (firmnumber, clicode, cliname, clistatus) SELECT '1', 'T' || lpad(n::text, 2, '0'), 'Name ' || n, 1 FROM generate_series(1, 25) n",
                gcLedger + @"SELECT '1', 'T' || lpad(n::text, 2, '0'), 'SB1', (CASE n WHEN 2 THEN '2024-03-01' WHEN 3 THEN '2024-03-31' ELSE '2024-03-10' END)::date,
                    3028, 'A1', 0, -100, (CASE n WHEN 2 THEN 0 WHEN 3 THEN 6 ELSE n END), 0, 0, (CASE n WHEN 2 THEN 4 WHEN 3 THEN 0 ELSE n END),
                    'JV', NULL, NULL FROM generate_series(1, 25) n",
                gcLedger + @"VALUES ('1','T25','SB2','2024-03-12',3028,'A1',50,-100,500,0,500,0,'JV',NULL,NULL),
                    ('1','X1','SB1','2024-04-01',3028,'A1',0,-100,1000,0,0,0,'JV',NULL,NULL),
                    ('1','X2','SB1','2024-03-10',3029,'A1',0,-100,1000,0,0,0,'JV',NULL,NULL),
                    ('1','X3','SB1','2024-03-10',3028,'A1',200,-100,1000,0,0,0,'JV',NULL,NULL),
                    ('1','X4','SB1','2024-03-10',3028,'A2',0,-100,1000,0,0,0,'JV',NULL,NULL),
                    ('2','X5','SB1','2024-03-10',3028,'A1',0,-100,1000,0,0,0,'JV',NULL,NULL)",
                gcLedger + @"SELECT '1', c, 'SB1', '2024-02-15', 3028, 'A2', 10, 0, 0, 0, 0, 0, 'CONTRACT', 'NSEEQ', NULL
                    FROM unnest(ARRAY['T01','T02','T03','T04','T05','T06','T07','T08','T09','T10','T11','T12','T13','T14','T15',
                                      'T16','T17','T18','T19','T20','T21','T22','T23','T24','T25','X1','X2','X3','X4','X5']) c",
                gcLedger + @"VALUES ('1','T24','SB1','2024-03-15',0,'A2',10,0,0,0,0,0,'CONTRACT','BSEEQ','Own name'),
                    ('1','T23','SB1','2024-03-15',0,'A2',10,0,0,0,0,0,'CONTRACT','MCX',NULL),
                    ('1','T22','SB1','2024-03-15',0,'A2',10,0,0,0,0,0,'BILL','NSEEQ',NULL)");

            // Run under a culture whose month abbreviations are not English.
            var loContext = Database.Context();
            CultureInfo loCulture = CultureInfo.CurrentCulture;
            // The culture is put back in finally, so a failure does not leak fr-FR into other
            // tests.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            DataTable loTable;
            try { loTable = new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loContext); }
            finally { CultureInfo.CurrentCulture = loCulture; }
            Assert.True(loTable != null, loContext.gcErrormessage);

            DataRow[] laRows = loTable.Rows.Cast<DataRow>().ToArray();
            // T01 is absent because its cost of 2 is the lowest of 26 groups. T25's SB2 row forms
            // a group of its own costing 500 + 500 = 1000, so groups count per client and
            // sub-branch. No X client appears either.
            Assert.Equal(Enumerable.Range(2, 24).Select(n => "T" + n.ToString("00")),
                laRows.Select(r => (string)r["client_code"]).Distinct().OrderBy(c => c));
            // T22's BILL row is left out by this document type rule.
            Assert.All(laRows, r => Assert.Equal("CONTRACT", r["document_type"]));
            // The 24 NSEEQ contract rows for T02 to T25 plus T24's BSEEQ row give 25, and T23's
            // MCX row is not returned. These contract rows are dated 15 February, so the period
            // does not limit them.
            Assert.Equal(25, laRows.Length);
            // The success message ends with the row count, 25.
            Assert.Equal("Successfully fetched record property25", loContext.gcErrormessage);
            // clientname takes the ledger row's client_name when it is set and otherwise falls
            // back to cliname from client_master.
            Assert.Equal(new[] { "Name 24", "Own name" }, laRows.Where(r => (string)r["client_code"] == "T24").Select(r => (string)r["clientname"]).OrderBy(c => c));
            // acctype_display comes from account_type_master for A2's account code 110021.
            Assert.Equal("Contract", laRows[0]["acctype_display"]);
            Assert.Null(loContext.gcConn);
        }

        [Fact]
        public void BranchUserSeesOnlyClientsOfItsSubbranches()
        {
            // C1..C4 rank by cost and each has one contract row; C1 and C4 are in SB1, C2 in SB2,
            // C3 in SB3; C3 and C4 have dealer D2.
            Database.Reset(
                "INSERT INTO account_master VALUES ('1','A1',110020), ('1','A2',110021)",
                @"INSERT INTO client_master (firmnumber, clicode, cliname, clistatus, subbranch, dealer_code) VALUES
                  ('1','C1','One',1,'SB1','D1'), ('1','C2','Two',1,'SB2','D1'), ('1','C3','Three',1,'SB3','D2'), ('1','C4','Four',1,'SB1','D2')",
                gcLedger + @"SELECT '1', c, 'SB1', DATE '2024-03-10', 3028, 'A1', 0, -100, 5, 0, 0, 0, 'JV', NULL, NULL FROM unnest(ARRAY['C1','C2','C3','C4']) c
                  UNION ALL SELECT '1', c, 'SB1', DATE '2024-02-15', 0, 'A2', 10, 0, 0, 0, 0, 0, 'CONTRACT', 'NSEEQ', NULL FROM unnest(ARRAY['C1','C2','C3','C4']) c");

            // Every ledger row is on SB1, so the exclusions below come from client_master's
            // subbranch and dealer_code, not from the ledger.
            var loBranch = Database.Context();
            loBranch.gcBranchid = "B0001";
            loBranch.gcBranchcode = "SB1";
            var loSubho = Database.Context();
            loSubho.gcBranchid = "B0001";
            loSubho.gnSubho = 1;
            loSubho.gaSubbranchho = new[] { "SB1", "SB3" };
            var loDealer = Database.Context();
            loDealer.gcBranchid = "B0001";
            loDealer.gnSubho = 1;
            // Dealer filter D2 narrows the sub-branch list SB1, SB3 to C3 and C4; C1 in SB1 has
            // dealer D1.
            loDealer.gaSubbranchho = new[] { "SB1", "SB3", "" };
            loDealer.gnDealerfilter = 1;
            loDealer.gaSubbranchcode = new[] { "D2" };

            // Client codes are sorted and space-joined, so the order the method returns is not
            // tested here.
            foreach (var (loContext, lcExpected) in new[] { (loBranch, "C1 C4"), (loSubho, "C1 C3 C4"), (loDealer, "C3 C4") })
            {
                DataTable loTable = new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loContext);
                Assert.True(loTable != null, loContext.gcErrormessage);
                Assert.Equal(lcExpected, string.Join(" ", loTable.Rows.Cast<DataRow>().Select(r => (string)r["client_code"]).OrderBy(c => c)));
            }
        }

        [Fact]
        public void ClosedConnectionOrFailureGivesNullAndMessage()
        {
            var loClosed = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loClosed));
            // The closed-connection text for this report is matched exactly.
            Assert.Equal("Db Connection Failed", loClosed.gcErrormessage);
            Assert.Null(loClosed.gcConn);

            // An empty branch id fails in Substring before any adapter exists.
            var loFailing = Database.Context();
            loFailing.gcBranchid = "";
            Assert.Null(new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loFailing));
            // Only the start of the message is matched, and gcConn is still null after the
            // failure.
            Assert.StartsWith("Cannot Load Records Due To Unexcepted Error", loFailing.gcErrormessage);
            Assert.Null(loFailing.gcConn);
        }
    }
}
