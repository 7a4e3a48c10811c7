/*
 * Tests for Financedigitalclifilter, whose mode depends on two arguments. With tnBounced it lists
 * bounced or obsolete mandates of one day from bos_master. With tnFailures it lists failed imports
 * of that day from bosnachimportmaster. With both 0 it lists the processed debits of the period
 * from dlitransactions. Run fixes every other argument, so each test varies only the mode, the SQL
 * client filter, the digital flag with its folder, and the imported-file input. Users returns
 * dli_user in result order, so each assertion also checks row order.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class FinancedigitalclifilterTests
    {
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);
        /// <summary>
        /// Bounced and failure modes look only at this day. Processed mode uses the March period.
        /// </summary>
        private static readonly DateTime gdDay = new DateTime(2024, 3, 15);

        /// <summary>
        /// The shared column list lets each test add dlitransactions rows with the same column
        /// order.
        /// </summary>
        private const string gcDli = "INSERT INTO dlitransactions (firm_number, financial_year, tran_id, microfilename, dli_user, dli_account_number, dli_ifsc_code, dli_branch_code, subho_branchcode, branch_code, moh_folio_no, bsr_code, gcchk_ifsc_code, dli_amount_paise, reg_amt, bos_date, respstatus, instrument_mode, approved, dli_processing_date) VALUES ";

        // C1, C2: mandates in bos_master and processed debits in dlitransactions; C3, C4: failed imports only.
        // Left out: 103 and MF006 (other day), 105 (changed mandate), 106 (active), MF005 and MF007 (status 80).
        private static void Seed()
        {
            Database.Reset(
                @"INSERT INTO scheme VALUES ('1','C1','PANC1','c1@x.in','GL1','GC1','BR1','BR1','N','N'), ('1','C2','PANC2','c2@x.in','GL2','GC2','BR2','BR2','N','N'),
                  ('1','C3','PANC3','c3@x.in','GL1','GC1','BR1','BR1','N','N'), ('1','C4','PANC4','c4@x.in','GL2','GC2','BR2','BR2','N','N')",
                "INSERT INTO bankcodes VALUES ('IFSC1','B1','First Bank','400002001')",
                "INSERT INTO firmmaster VALUES ('1','Firm One')",
                @"INSERT INTO bos_master VALUES ('1','101','S1','C1','IFSC1',500,'BOUNCED',21,'DC','2024-03-15',0),
                  ('1','102','S2','C2','IFSC1',700,'OBSOLETE',21,'DC','2024-03-15',0), ('1','103','S3','C1','IFSC1',900,'BOUNCED',21,'DC','2024-03-14',0),
                  ('1','105','S5','C2','IFSC1',300,'BOUNCED',21,'DC','2024-03-15',0), ('1','106','S6','C1','IFSC1',400,'ACTIVE',21,'DC','2024-03-15',0)",
                "INSERT INTO financetransactions VALUES ('MANDATE CHANGE NO 1-05','BOUNCED')",
                @"INSERT INTO bosnachimportmaster VALUES ('1','MF003','C3','ACC3','IFSC1','BR1',1500,15,'2024-03-15',null,null,31,'R01','DC'),
                  ('1','MF004','C4','ACC4','IFSC1','BR2',1600,16,'2024-03-15',null,null,32,'R02','DC'),
                  ('1','MF005','C4','ACC4','IFSC1','BR2',1700,17,'2024-03-15',null,null,80,null,'DC'),
                  ('1','MF006','C3','ACC3','IFSC1','BR1',1800,18,'2024-03-14',null,null,33,null,'DC')",
                gcDli + @"('1',2024,1,'MF001','C1','ACC1','IFSC1','BR1','BR1','BR1','41 NBR001','IFSC1','CHK-1/23',1000,1000,'2024-03-10',21,'DC','Y','2024-03-11'),
                  ('1',2024,2,'MF002','C2','ACC2','IFSC1','BR2','BR2','BR2','41 NBR002','IFSC1','CHK-4/56',2000,2000,'2024-03-20',22,'DC','Y','2024-03-21'),
                  ('1',2024,3,'MF007','C1','ACC1','IFSC1','BR1','BR1','BR1','41 NBR001','IFSC1','CHK-7/89',3000,3000,'2024-03-20',80,'DC','Y','2024-03-21')");
        }

        /// <summary>
        /// The arguments are positional: tnBounced comes before tnFailures, and gdDay is the day
        /// the first two modes filter on.
        /// </summary>
        private static DataTable Run(Ldcommon.ldclasslibrary toContext, int tnBounced, int tnFailures, string tcFilter = "",
            bool tlDigital = false, string tcPath = "", int tnImported = 0, string tcFile = "") =>
            new Inspectionofbooksofaccounts().Financedigitalclifilter(toContext, tcFilter, 1, gdStart, gdEnd, 0, "", "",
                tcPath, null, tlDigital, tnBounced, tnFailures, gdDay, 0, 0, tnImported, tcFile);

        /// <summary>
        /// The cast to string throws if a row's dli_user is DBNull.
        /// </summary>
        private static string[] Users(DataTable toTable) => toTable.Rows.Cast<DataRow>().Select(r => (string)r["dli_user"]).ToArray();

        [Fact]
        public void BouncedModeListsBouncedAndObsoleteMandatesOfTheDay()
        {
            Seed();
            var loContext = Database.Context();
            DataTable loTable = Run(loContext, 1, 0);
            Assert.True(loTable != null, loContext.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Users(loTable));
            // respstatus3 carries bos_master's amount, 500 for mandate 101. Bank and firm names
            // come from bankcodes and firmmaster.
            Assert.Equal(new object[] { "BOUNCED", "BOUNCED", 500m, "First Bank", "Firm One" },
                new[] { "original_digital_status", "digital_status", "respstatus3", "bank_name", "firm_name" }.Select(c => loTable.Rows[0][c]));
            Assert.Equal("OBSOLETE", loTable.Rows[1]["original_digital_status"]);
            // An OBSOLETE mandate keeps that value in original_digital_status but shows DISABLED
            // in digital_status.
            Assert.Equal("DISABLED", loTable.Rows[1]["digital_status"]);
            Assert.Null(loContext.gcConn);
        }

        [Fact]
        public void FailureModeListsFailedImportsOfTheDay()
        {
            Seed();
            var loContext = Database.Context();
            // MF003 (status 31) and MF004 are listed. MF005 with status 80 and MF006 from 14 March
            // are not.
            DataTable loTable = Run(loContext, 0, 1);
            Assert.True(loTable != null, loContext.gcErrormessage);
            Assert.Equal(new[] { "C3", "C4" }, Users(loTable));
            // Numeric database columns come back as decimal, so the expected values are written as
            // 31m and 1600m.
            Assert.Equal(31m, loTable.Rows[0]["original_digital_status"]);
            Assert.Equal(1600m, loTable.Rows[1]["respstatus3"]);
        }

        [Fact]
        public void ProcessedModeListsTheDebitsOfThePeriodWithTheirBankFile()
        {
            Seed();
            var loContext = Database.Context();
            // MF001 and MF002 fall in March. MF007 is left out for its status 80.
            DataTable loTable = Run(loContext, 0, 0);
            Assert.True(loTable != null, loContext.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Users(loTable));
            DataRow loRow = loTable.Rows[0];
            // "CHK-1/23" keeps only its digits, "123". dli_branch_code shows moh_folio_no "41
            // NBR001" without its leading "41 ", not the stored BR1. processingdate is
            // dli_processing_date.
            Assert.Equal(new object[] { "MF001", "123", "NBR001", 21m, new DateTime(2024, 3, 11) },
                new[] { "returnedmicrofilename", "gcchk_ifsc_code", "dli_branch_code", "original_digital_status", "processingdate" }.Select(c => loRow[c]));
        }

        [Fact]
        public void ClientFilterKeepsItsClientsInEveryMode()
        {
            Seed();
            // The filter text is appended to the query and refers to alias A. Each mode keeps a
            // single client: C1 in bounced mode, C3 in failure mode, C1 in processed mode.
            foreach (var (lnBounced, lnFailures, lcUser) in new[] { (1, 0, "C1"), (0, 1, "C3"), (0, 0, "C1") })
            {
                var loContext = Database.Context();
                DataTable loTable = Run(loContext, lnBounced, lnFailures, " AND A.dli_user IN ('C1','C3')");
                Assert.True(loTable != null, loContext.gcErrormessage);
                Assert.Equal(new[] { lcUser }, Users(loTable));
            }
        }

        [Fact]
        public void BranchLoginKeepsItsBranch()
        {
            Seed();
            var loContext = Database.Context();
            // A non-head-office login with branch code BR1 sees only C1's BR1 debit.
            loContext.gcBranchid = "H2";
            loContext.gcBranchcode = "BR1";
            DataTable loTable = Run(loContext, 0, 0);
            Assert.True(loTable != null, loContext.gcErrormessage);
            Assert.Equal(new[] { "C1" }, Users(loTable));

            // A sub-branch login: its list with no trailing blank, a family filter list likewise, and
            // over 75 sub-branches, which tds narrows to BR2 (so C1's imported debit on BR1 stays out).
            foreach (var (laSubho, laFamily, lcUser) in new[] { (new[] { "BR1" }, new string[0], "C1"),
                (new[] { "BR1", "BR2", "" }, new[] { "BR2" }, "C2"), (Enumerable.Repeat("BR1", 76).ToArray(), new string[0], "C2") })
            {
                // These rows are added only for the last, 76-entry case, so the earlier cases run
                // without them.
                if (laSubho.Length > 75)
                    Database.Exec(@"INSERT INTO tds VALUES ('1','tester','BR2','BR2','BR2','Y');
                        INSERT INTO bosnachimportmaster VALUES ('1','MF001','C1','ACC1','IFSC1','BR1',1000,10,'2024-03-10',null,null,21,null,'DC')");
                var loSubho = Database.Context();
                loSubho.gcBranchid = "H2";
                loSubho.gnSubho = 1;
                loSubho.gaSubbranchho = laSubho;
                // gnFamilyfilter is the list length, so an empty list turns the family filter off.
                loSubho.gnFamilyfilter = laFamily.Length;
                loSubho.gaSubbranchcode = laFamily;
                DataTable loSubhoTable = Run(loSubho, 0, 0);
                Assert.True(loSubhoTable != null, loSubho.gcErrormessage);
                Assert.Equal(new[] { lcUser }, Users(loSubhoTable));
            }
        }

        [Fact]
        public void DigitalTableFlagsWhetherTheScheduleFileExists()
        {
            Seed();
            // The trailing "/" lets the method join the folder and file name by concatenation. The
            // file name is CLI_Schedule_, then the period end as ddMMyyyy (31032024), then the
            // microfilename.
            string lcDir = Path.Combine(Path.GetTempPath(), "digitalcli-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(lcDir);
            try
            {
                File.WriteAllText(lcDir + "CLI_Schedule_31032024MF001.pdf", "");
                var loContext = Database.Context();
                DataTable loTable = Run(loContext, 0, 0, "", true, lcDir);
                Assert.True(loTable != null, loContext.gcErrormessage);
                // If the schedule file exists, processed_from is "Y" and features holds its full
                // path. respstatus4 repeats dli_user, respstatus is the day, and firmrefno is the
                // firm.
                Assert.Equal(new object[] { "MF001", "Y", lcDir + "CLI_Schedule_31032024MF001.pdf", "C1", gdDay, "1" },
                    new[] { "firmrefno2", "processed_from", "features", "respstatus4", "respstatus", "firmrefno" }.Select(c => loTable.Rows[0][c]));
                // MF002 has no schedule file, so it gets "N".
                Assert.Equal(new object[] { "MF002", "N" }, new[] { "firmrefno2", "processed_from" }.Select(c => loTable.Rows[1][c]));
            }
            finally
            {
                Directory.Delete(lcDir, true);
            }
        }

        [Fact]
        public void ImportedFileRestrictsToItsNamesAndMustExist()
        {
            Seed();
            string lcFile = Path.GetTempFileName();
            try
            {
                // The line "MF-001 |C1" still selects MF001's debit, so only C1 remains.
                File.WriteAllText(lcFile, "MF-001 |C1\n");
                var loContext = Database.Context();
                DataTable loTable = Run(loContext, 0, 0, "", false, "", 1, lcFile);
                Assert.True(loTable != null, loContext.gcErrormessage);
                Assert.Equal(new[] { "C1" }, Users(loTable));
            }
            finally
            {
                File.Delete(lcFile);
            }
            var loMissing = Database.Context();
            // Once the file is deleted, asking for an imported file returns null with a message
            // that quotes the path.
            Assert.Null(Run(loMissing, 0, 0, "", false, "", 1, lcFile));
            Assert.Equal("Filtered File does not exists. Please select valid file. File path:" + lcFile + ".", loMissing.gcErrormessage);
        }
    }
}
