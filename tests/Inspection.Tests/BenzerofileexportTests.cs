/*
 * Tests for benzerofileexport and ExportInspBookofAccounts on Inspectionofbooksofaccounts. Each
 * test gets a fresh temp folder from ExportFolder, writes the rows the export reads into rows.xml
 * there, and runs the method with a new login context from Database. It then checks the returned
 * "OK" or null, the written file's path and lines, the text left in gcErrormessage, and that
 * gcConn is null afterwards. The benzerofileexport tests seed their database rows first through
 * Seed. The using declarations delete each folder and everything written into it when the test
 * ends.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    /// <summary>The export folder of a test and the XML result set (with its schema) the exports read.</summary>
    internal sealed class ExportFolder : IDisposable
    {
        /// <summary>
        /// The path ends with a directory separator, so file names can be joined by plain
        /// concatenation, as Xml and the expected paths do. The GUID gives every instance its own
        /// folder.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "inspection-" + Guid.NewGuid().ToString("N")) + System.IO.Path.DirectorySeparatorChar;

        public ExportFolder() => Directory.CreateDirectory(Path);

        /// <summary>Writes rows.xml; each column takes the type of its first non-null value.</summary>
        public string Xml(string[] taColumns, params object[][] taRows)
        {
            var loTable = new DataTable("rows");
            for (int i = 0; i < taColumns.Length; i++)
                loTable.Columns.Add(taColumns[i], taRows.Select(r => r[i]).First(v => v != null).GetType());
            foreach (object[] laRow in taRows)
                loTable.Rows.Add(laRow.Select(v => v ?? DBNull.Value).ToArray());
            string lcFile = Path + "rows.xml";
            // WriteSchema stores the column types next to the data, so a reader gets DateTime and
            // double values back rather than strings.
            loTable.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        /// <summary>
        /// The delete is recursive, so it also removes subfolders the exports create, such as
        /// PMSBookTR9.
        /// </summary>
        public void Dispose() => Directory.Delete(Path, true);
    }

    public class BenzerofileexportTests
    {
        private static readonly DateTime gdDate = new DateTime(2024, 3, 5);

        private static void Seed(string tcAddressfirm = "1") =>
            Database.Reset(
                "INSERT INTO pmswireparameter VALUES ('2024','TR9'), ('2023','OLD')",
                "INSERT INTO xpmstransferaddresss VALUES ('" + tcAddressfirm + "','Main street')",
                "INSERT INTO xpmsframwork VALUES (1,'NSE','2024'), (2,'BSE','2023')");

        /// <summary>
        /// Each call builds a new context, so every assertion reads the gcErrormessage and gcConn
        /// of that call alone.
        /// </summary>
        private static string Benzero(ExportFolder toFolder, string tcXml, string tcOperation, string tcExchange, out string tcFile, out Ldcommon.ldclasslibrary toContext)
        {
            toContext = Database.Context();
            return new Inspectionofbooksofaccounts().benzerofileexport(toContext, toFolder.Path, tcXml, gdDate, out tcFile, tcOperation, tcExchange, new LdAddon.ldclasslibrary());
        }

        [Fact]
        public void BenzerofileexportWritesIntoTheTransferorFolder()
        {
            Seed();
            using var loFolder = new ExportFolder();
            string lcXml = loFolder.Xml(new[] { "inspdat", "code", "oinspectorname" },
                new object[] { " 05/03/2024", "C1 ", "Inspector A" }, new object[] { "06/03/2024", "C2", "Inspector B" });

            // Both operations write the same lines. Only the extension differs: .txt for export
            // and .csv for import.
            foreach (string lcOperation in new[] { "export", "import" })
            {
                Assert.Equal("OK", Benzero(loFolder, lcXml, lcOperation, "NSE", out string lcFile, out var loContext));
                // The subfolder is PMSBook plus TR9, the pmswireparameter code for NSE's year
                // 2024.
                Assert.Equal(loFolder.Path + "PMSBookTR9" + Path.DirectorySeparatorChar + "PMSBOOK0305" + (lcOperation == "export" ? ".txt" : ".csv"), lcFile);
                // After a fixed header line, each row is written as TR9 followed by its trimmed
                // values, so " 05/03/2024" becomes "05/03/2024" and "C1 " becomes "C1".
                Assert.Equal(new[] { "P01,Pssmber,AccountCode,Amount,TransactionDate", "TR9,05/03/2024,C1,Inspector A", "TR9,06/03/2024,C2,Inspector B" },
                    File.ReadAllLines(lcFile));
                Assert.Null(loContext.gcConn);
            }
        }

        [Fact]
        public void BenzerofileexportFailuresGiveNullAndMessage()
        {
            Seed();
            using var loFolder = new ExportFolder();
            string lcXml = loFolder.Xml(new[] { "inspdat", "code", "oinspectorname" }, new object[] { "05/03/2024", "C1", "A" });

            // BSE, whose xpmsframwork row carries 2023, gives null, that message and a null file
            // path.
            Assert.Null(Benzero(loFolder, lcXml, "export", "BSE", out string lcFile, out var loContext));
            Assert.Equal("NO pmsbook parameters for exchange BSE", loContext.gcErrormessage);
            Assert.Null(lcFile);
            Assert.Null(loContext.gcConn);

            // A missing XML file puts its full path in the message, which ends with a newline.
            Assert.Null(Benzero(loFolder, loFolder.Path + "none.xml", "export", "NSE", out lcFile, out loContext));
            Assert.Equal("Can not open the XML scheme ( " + loFolder.Path + "none.xml )." + Environment.NewLine, loContext.gcErrormessage);

            // Renaming the table makes the method's query on it fail. The finally block restores
            // the name even when the assertion fails, so the rest of the test still finds it.
            Database.Exec("ALTER TABLE xpmsframwork RENAME TO xpmsframwork_gone");
            try { Assert.Null(Benzero(loFolder, lcXml, "export", "NSE", out lcFile, out loContext)); }
            finally { Database.Exec("ALTER TABLE xpmsframwork_gone RENAME TO xpmsframwork"); }
            // The message ends with the function name and a line number of at least 1.
            Assert.Matches(@"Last function executed \( benzerofileexport which at line \( [1-9][0-9]*$", loContext.gcErrormessage);

            Seed("2");
            Assert.Null(Benzero(loFolder, lcXml, "export", "NSE", out lcFile, out loContext));
            Assert.Equal("Can not find the transfer code." + Environment.NewLine, loContext.gcErrormessage);
            // Only rows.xml is left, so none of the four failed runs created a subfolder or file.
            Assert.Single(Directory.GetFileSystemEntries(loFolder.Path));
        }

        [Fact]
        public void ExportInspBookofAccountsWritesOneLinePerRowAndReportsItsErrorLine()
        {
            using var loFolder = new ExportFolder();
            // These columns are typed DateTime and double, unlike the string columns above.
            string lcXml = loFolder.Xml(
                new[] { "inspdat", "efdate", "entnumber", "enname", "omname", "oinsomname", "oinspectorname", "eentadd", "easubdst", "eaprov", "eatel", "prmday", "peoday", "pfday", "inspnote" },
                new object[] { new DateTime(2024, 3, 5), new DateTime(2024, 2, 1), "E1", "Entity One ", "Owner", "Office", "Inspector", "Addr", "Sub", "Prov", "0123", 1.5, 2d, 3d, " note " },
                new object[] { new DateTime(2024, 3, 6), null, "E2", "Entity Two", "O2", "F2", "I2", "A2", "S2", "P2", "T2", 0d, 10d, 0.25, "" });
            var loContext = Database.Context();
            string lcFile;

            // A machine culture with other date and decimal separators leaves the file as it is.
            var loCulture = CultureInfo.CurrentCulture;
            // de-DE writes dates with dots and decimals with commas. The expected lines still use
            // MM/dd/yyyy with slashes and a decimal point (1.5, 0.25), so the export formats
            // independently of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal("OK", new Inspectionofbooksofaccounts().ExportInspBookofAccounts(loContext, loFolder.Path, lcXml, out lcFile)); }
            finally { CultureInfo.CurrentCulture = loCulture; }
            // The name joins "tester", the context's user id, with today's date as ddMMyyyy.
            Assert.Equal(loFolder.Path + "ExpInspBookOfAccountstester_" + DateTime.Now.ToString("ddMMyyyy") + ".txt", lcFile);
            // "Entity One " is trimmed, but the last field keeps " note " with its spaces. The
            // double 2 is written as "2".
            Assert.Equal(new[]
            {
                "03/05/2024,02/01/2024,E1,Entity One,Owner,Office,Inspector,Addr,Sub,Prov,0123,1.5,2,3, note ",
                "03/06/2024,,E2,Entity Two,O2,F2,I2,A2,S2,P2,T2,0,10,0.25,"
            }, File.ReadAllLines(lcFile));
            Assert.Null(loContext.gcConn);

            // A new context is needed because the previous call left gcConn null.
            loContext = Database.Context();
            // With the string "no date", inspdat becomes a string column that cannot be read as a
            // date.
            Assert.Null(new Inspectionofbooksofaccounts().ExportInspBookofAccounts(loContext, loFolder.Path, loFolder.Xml(new[] { "inspdat" }, new object[] { "no date" }), out lcFile));
            // The message starts with the fixed prefix shown, followed by the .NET date-parsing
            // error text.
            Assert.StartsWith("??????????? The string 'no date' was not recognized", loContext.gcErrormessage);
            Assert.Matches(@"\( ExportInspBookofAccounts which at line \( [1-9][0-9]*$", loContext.gcErrormessage);
        }
    }
}
