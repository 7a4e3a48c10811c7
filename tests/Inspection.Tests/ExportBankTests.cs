/*
 * Tests for ExportBank, which reads bank-book rows from an XML file and writes five text files, B
 * to F, into a folder. The files are named after the firm's setupparameters code and the run date,
 * and the method returns a table of their paths. Seed writes the setupparameters and
 * pisysbd.exchangecode rows. Row builds one XML row per SCCD value with padded text and fixed
 * amounts. The failure test covers a missing XML file, a firm with no parameters and a missing
 * column.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class ExportBankTests
    {
        /// <summary>
        /// The run date is Thursday 7 March 2024. Header lines list 2 March (Saturday) to 7 March,
        /// as in gcWeek, except file D, which lists only the run date.
        /// </summary>
        private static readonly DateTime gdThursday = new DateTime(2024, 3, 7);
        private static readonly string[] gaColumns = { "SCCD", "ACCNTND", "DSCD", "NDTAKE", "NDGIVE", "AMT", "KRWDRAMT", "KRWCRAMT", "KRWBLAMT" };
        private const string gcWeek = "20240302,20240303,20240304,20240305,20240306,20240307";

        /// <summary>
        /// Firm 1 uses the code 'BK01 ', and its trailing blank does not reach the file name, which
        /// is "BK01_…". No row exists for firm 3, which the failure test uses.
        /// </summary>
        private static void Seed() =>
            Database.Reset(
                "INSERT INTO setupparameters VALUES ('1',1,5,'BK01 '), ('1',1,4,'OTHER'), ('2',1,5,'FIRM2')",
                "INSERT INTO pisysbd.exchangecode VALUES ('9','15','FED','EMP'), ('9','16','NO','NO')");

        /// <summary>
        /// The blanks around A and D show that the export trims these values. The last value,
        /// tnNumber*100, ends each written line.
        /// </summary>
        private static object[] Row(string tcSccd, int tnNumber) =>
            new object[] { tcSccd, " A" + tnNumber, "D" + tnNumber + " ", 1d, 2d, 3.5, 4d, 5d, tnNumber * 100d };

        [Fact]
        public void ExportBankWritesFiveFilesInTheFolder()
        {
            Seed();
            using var loFolder = new ExportFolder();
            string lcXml = loFolder.Xml(gaColumns, Row("70", 1), Row("71", 2), Row("72", 3), Row(" 99", 4));
            // The folder is passed without its trailing separator, and Path.Combine below rebuilds
            // each file path.
            string lcFolder = loFolder.Path.TrimEnd(Path.DirectorySeparatorChar);
            var loContext = Database.Context();

            DataTable loFiles = new Inspectionofbooksofaccounts().ExportBank(loContext, lcFolder, lcXml, gdThursday);
            Assert.True(loFiles != null, loContext.gcErrormessage);
            string File(string tcSuffix) => Path.Combine(lcFolder, "BK01_20240307_00000000_BookOfAccounts_01600_" + tcSuffix + ".txt");
            // The rows of the pisysbd.exchangecode query stay ahead of the five file rows.
            Assert.Equal(new object[] { DBNull.Value, File("B"), File("C"), File("D"), File("E"), File("F") },
                loFiles.Rows.Cast<DataRow>().Select(r => r["FILEPATH"]));
            Assert.Equal("FED", loFiles.Rows[0]["exchange_federal"]);
            Assert.Null(loContext.gcConn);

            // For i = 0 and c = "002", this builds "A1,D1,002,1,2,3.5,4,5,100". With tlAmounts
            // false it builds "A1,D1,002,100".
            string[] Lines(string tcPrefix, string tcCodes, bool tlAmounts = true) =>
                tcCodes.Split(' ').Select((c, i) => tcPrefix + "A" + (i + 1) + ",D" + (i + 1) + "," + c + (tlAmounts ? ",1,2,3.5,4,5," : ",") + (i + 1) * 100).ToArray();
            // In B, C and D the SCCD values 70, 71, 72 and " 99" come out as 002, 001, 003 and
            // 004, in row order. B also prefixes each line with the fixed text shown.
            Assert.Equal(new[] { "TX6111400" + gcWeek }.Concat(Lines("장부,", "002 001 003 004")), System.IO.File.ReadAllLines(File("B")));
            Assert.Equal(new[] { "TX6111600" + gcWeek }.Concat(Lines("", "002 001 003 004")), System.IO.File.ReadAllLines(File("C")));
            Assert.Equal(new[] { "TX611160020240307" }.Concat(Lines("", "002 001 003 004", false)), System.IO.File.ReadAllLines(File("D")));
            // E writes the same rows as 70, 71, 73 and 79, and F writes them as 1 to 4.
            Assert.Equal(new[] { "TX6111700" + gcWeek }.Concat(Lines("", "70 71 73 79")), System.IO.File.ReadAllLines(File("E")));
            Assert.Equal(new[] { "TX6111800" + gcWeek }.Concat(Lines("", "1 2 3 4")), System.IO.File.ReadAllLines(File("F")));
            // The folder holds six files: rows.xml and the five exports.
            Assert.Equal(6, Directory.GetFiles(lcFolder).Length);
        }

        [Fact]
        public void ExportBankFailuresGiveNullAndMessage()
        {
            Seed();
            using var loFolder = new ExportFolder();
            var loReport = new Inspectionofbooksofaccounts();

            var loContext = Database.Context();
            Assert.Null(loReport.ExportBank(loContext, loFolder.Path, loFolder.Path + "none.xml", gdThursday));
            Assert.Equal("Can not find import xml file('" + loFolder.Path + "none.xml')", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);

            loContext = Database.Context();
            loContext.gcFirmnumber = "3";
            // Firm 3 has no setupparameters row, and the message for that case starts with "01 ".
            Assert.Null(loReport.ExportBank(loContext, loFolder.Path, loFolder.Xml(gaColumns, Row("70", 1)), gdThursday));
            Assert.StartsWith("01 ", loContext.gcErrormessage);

            loContext = Database.Context();
            // Dropping the ninth column makes the read of KRWBLAMT fail. The message starts with
            // "96 ", followed by the ADO.NET error text, and ends with the function name and a
            // code line.
            Assert.Null(loReport.ExportBank(loContext, loFolder.Path, loFolder.Xml(gaColumns.Take(8).ToArray(), Row("70", 1).Take(8).ToArray()), gdThursday));
            Assert.StartsWith("96 Column 'KRWBLAMT' does not belong to table rows.", loContext.gcErrormessage);
            Assert.Matches(@"ErrorFunction: ExportBank Code Line: [1-9][0-9]*$", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);
        }
    }
}
