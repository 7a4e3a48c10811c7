/*
 * Builds two Oracle SQL queries from resource-table fragments, runs them on the caller's open
 * connection and returns their rows as two named tables in one DataSet. Before the queries it can
 * read client codes from a pipe-delimited text file and send them to the database in a single
 * array-bound statement, committed on that same connection. The caller's Ldcommon object carries
 * all shared state: the connection, firm number, financial year, user identity, the adapter in use
 * and the status or error message. The first query's client clause can use the filter, the single
 * client code and the demat strings; the second uses the filter or code and the sauda strings. The
 * finally block disposes the adapter and connection and sets both to null, so each call needs a
 * freshly opened gcConn.
 */
namespace Inspection
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Oracle.ManagedDataAccess.Client;
    using Resources;

    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns a DataSet with the demat table first and the sauda table second, or null when
        /// the connection is not open, the process bitness is refused, or any exception occurs;
        /// gcErrormessage holds the reason or status. A multi-value client filter takes precedence
        /// over the single client code. The two main and sub strings are pasted into the SQL text
        /// as they are. tnImportedfile equal to 1 both triggers the file import and adds extra
        /// fragments to the demat query.
        /// </summary>
        public DataSet getWeeklystock(
            Ldcommon.ldclasslibrary loVelmera,
            System.DateTime tdStartDate,
            System.DateTime tdEndDate,
            string tcClientCode,
            string tcClientcodefilter,
            string tcDematMainstring,
            string tcDematSubstring,
            string tcSaudaMainstring,
            string tcSaudatSubstring,
            int tnImportedfile,
            string tcImportedfile)
        {

            // One buffer is reused for the import statement, the demat query and the sauda query
            // in turn. The catch block logs whatever text it holds at the moment of failure, so
            // the log shows the statement that was being built or run.
            string lcSqlQuery = string.Empty;
            // Stays empty when neither client argument has non-whitespace text. It is built twice,
            // once here for the demat query and again before the sauda query with a different
            // prefix and replacement.
            string lcClientCode = string.Empty;

            // Collects both result tables in the order they are filled; callers can rely on index
            // 0 being the demat table and index 1 the sauda table.
            DataSet loDataset = new DataSet();

            try
            {
                // A connection that is not open is rejected before the import or any query runs.
                // The finally block still disposes it and sets gcConn to null.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // Only a 32-bit process on a 64-bit operating system is refused; on a 32-bit
                // operating system this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = StringTable.GetString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Created before the import step but filled only by the first query's adapter
                // further down.
                DataTable loDematTable = new DataTable();
                // The multi-value filter wins whenever it has non-whitespace text, even if
                // tcClientCode is also set. Every occurrence of fragment 160062 inside it is
                // replaced by fragment 493916, and the result is wrapped between fragments 493865
                // and 138991. If both arguments are blank, lcClientCode stays empty.
                if (!string.IsNullOrWhiteSpace(tcClientcodefilter))
                {
                    lcClientCode = StringTable.GetString(493865) + tcClientcodefilter.Replace(StringTable.GetString(160062), StringTable.GetString(493916)) + StringTable.GetString(138991);
                }
                else if (!string.IsNullOrWhiteSpace(tcClientCode))
                {
                    // A single client code is wrapped in the same two fragments but gets no
                    // replacement step, so its text passes through unchanged.
                    lcClientCode = StringTable.GetString(493865) + tcClientCode + StringTable.GetString(138991);
                }
                // Declared here and assigned just before the sauda query is built.
                DataTable loSaudaTable;

                // The import runs only when the flag is 1 and the file exists. A missing file is
                // skipped without any message, yet the flag still adds the import-related
                // fragments to the demat query below.
                if (tnImportedfile == 1)
                {
                    if (File.Exists(tcImportedfile))
                    {
                        List<string> loClientList = new List<string>();
                        OracleTransaction loTransaction = null;
                        // The command comes from the caller's connection and the transaction is
                        // begun on that same connection and attached to the command. Because the
                        // queries later run on this connection, anything this statement writes is
                        // committed before they read.
                        OracleCommand loOraclecommand = loVelmera.gcConn.CreateCommand();

                        loTransaction = loVelmera.gcConn.BeginTransaction();
                        loOraclecommand.Transaction = loTransaction;

                        StreamReader loStreamReader = null;

                        // The whole file is read into memory before any database work starts.
                        loStreamReader = File.OpenText(tcImportedfile);
                        List<string> loClientNames = new List<string>();

                        // Peek returns -1 at end of stream, so every line is read. Each line is
                        // split on '|' and only the first field is kept. For example, the line
                        // "C001|X|Y" adds "C001", a line with no '|' is kept whole, and an empty
                        // line adds an empty string.
                        while (loStreamReader.Peek() != -1)
                        {
                            string[] laReadLine = loStreamReader.ReadLine().Split('|');
                            loClientNames.Add(laReadLine[0]);
                        }

                        // The reader is closed as soon as reading ends; the later Dispose call on
                        // it then has no further effect.
                        if (loStreamReader != null)
                        {
                            loStreamReader.Close();
                        }

                        // With no lines in the file, no statement is executed, but the transaction
                        // below is still committed.
                        if (loClientNames.Count > 0)
                        {
                            // One input parameter of Oracle type Char with size 10, named by
                            // fragment 468056, carries the whole array of client names.
                            OracleParameter loparam = new OracleParameter(StringTable.GetString(468056), Oracle.ManagedDataAccess.Client.OracleDbType.Char, 10, ParameterDirection.Input);

                            // The statement text comes from fragment 468083 and must contain a
                            // bind variable matching the parameter name above.
                            lcSqlQuery = StringTable.GetString(468083);

                            loOraclecommand.CommandText = lcSqlQuery;
                            loOraclecommand.CommandType = CommandType.Text;
                            // Parameters are matched to bind variables by name rather than by
                            // position.
                            loOraclecommand.BindByName = true;

                            // With array binding, ODP.NET executes the statement once for each
                            // element of the bound array in a single call. For example, a file of
                            // 3 lines sets ArrayBindCount to 3 and binds a 3-element string array,
                            // so the statement runs 3 times.
                            loOraclecommand.ArrayBindCount = loClientNames.Count();
                            loparam.Value = loClientNames.ToArray();
                            // Clearing first guarantees the command carries exactly this one
                            // parameter, which the array binding requires.
                            loOraclecommand.Parameters?.Clear();
                            loOraclecommand.Parameters.Add(loparam);
                            // Runs all the array-bound executions inside the transaction started
                            // above; a failure here jumps to the catch block without committing.
                            loOraclecommand.ExecuteNonQuery();

                            if (null != loparam)
                            {
                                loparam.Dispose();
                                loparam = null;
                            }
                        }

                        // Commits before the queries are built and run, so the imported rows are
                        // in place when the demat query runs. When no names were read, this
                        // commits an empty transaction.
                        if (loTransaction != null)
                        {
                            loTransaction.Commit();
                        }

                        loStreamReader?.Dispose();
                        loStreamReader = null;

                        // The command's parameters are cleared and the command disposed once the
                        // commit is done; the transaction is disposed after it.
                        loOraclecommand?.Parameters.Clear();
                        loOraclecommand?.Dispose();
                        loOraclecommand = null;

                        loTransaction?.Dispose();
                        loTransaction = null;

                        loClientList?.Clear();
                        loClientList = null;

                    }
                }

                // Resetting the buffer keeps the import statement text from becoming a prefix of
                // the demat query.
                lcSqlQuery = string.Empty;
                {
                    // The demat query is built in one fixed order of fragments, so inserting,
                    // removing or reordering a line changes the SQL structure itself. Several
                    // fragments, such as 403425, 406762 and 406900, appear many times and are
                    // reused verbatim.
                    lcSqlQuery += StringTable.GetString(493965);
                    lcSqlQuery += StringTable.GetString(494006);
                    lcSqlQuery += StringTable.GetString(494099);
                    lcSqlQuery += StringTable.GetString(402329);
                    lcSqlQuery += StringTable.GetString(412013);
                    lcSqlQuery += StringTable.GetString(494184);
                    lcSqlQuery += StringTable.GetString(494269);
                    lcSqlQuery += StringTable.GetString(494374);
                    lcSqlQuery += StringTable.GetString(494467);
                    lcSqlQuery += StringTable.GetString(416977);
                    lcSqlQuery += StringTable.GetString(406495);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(494554);
                    lcSqlQuery += StringTable.GetString(396270);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(396384);
                    lcSqlQuery += StringTable.GetString(494734);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(494554);
                    lcSqlQuery += StringTable.GetString(494799);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(494870);
                    lcSqlQuery += StringTable.GetString(494941);
                    lcSqlQuery += StringTable.GetString(495002);
                    lcSqlQuery += StringTable.GetString(495075);
                    lcSqlQuery += StringTable.GetString(495144);
                    lcSqlQuery += StringTable.GetString(410896);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(406643);
                    lcSqlQuery += StringTable.GetString(406762);
                    lcSqlQuery += StringTable.GetString(406900);
                    lcSqlQuery += StringTable.GetString(407036);
                    lcSqlQuery += StringTable.GetString(406762);
                    lcSqlQuery += StringTable.GetString(406900);
                    lcSqlQuery += StringTable.GetString(410606);
                    lcSqlQuery += StringTable.GetString(471693);
                    lcSqlQuery += StringTable.GetString(495239);
                    lcSqlQuery += StringTable.GetString(495304);
                    lcSqlQuery += StringTable.GetString(495425);
                    lcSqlQuery += StringTable.GetString(495490);
                    lcSqlQuery += StringTable.GetString(495567);
                    lcSqlQuery += StringTable.GetString(495672);
                    lcSqlQuery += StringTable.GetString(495765);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(415101);
                    lcSqlQuery += StringTable.GetString(398682);
                    lcSqlQuery += StringTable.GetString(398741);
                    lcSqlQuery += StringTable.GetString(495987);
                    lcSqlQuery += StringTable.GetString(496100);
                    lcSqlQuery += StringTable.GetString(496217);
                    lcSqlQuery += StringTable.GetString(399175);
                    lcSqlQuery += StringTable.GetString(496332);
                    // When tnImportedfile is 1, fragments 473400 and 496433 are inserted at this
                    // point. The same pair is inserted at the matching point of each later
                    // repeated section, and a different second fragment is used once further down.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(480694);
                    lcSqlQuery += StringTable.GetString(496565);
                    lcSqlQuery += StringTable.GetString(496676);
                    lcSqlQuery += StringTable.GetString(496785);
                    lcSqlQuery += StringTable.GetString(400414);
                    lcSqlQuery += StringTable.GetString(400552);
                    lcSqlQuery += StringTable.GetString(400704);
                    // The financial year and firm number are placed between their opening
                    // fragments and fragment 386, with no other processing of the values.
                    lcSqlQuery += StringTable.GetString(400856) + loVelmera.gcFinancialyear + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    // Both dates are formatted with the same format string from resource 2174, so
                    // that format must match what the surrounding fragments expect. Each is closed
                    // by fragment 382255.
                    lcSqlQuery += StringTable.GetString(401032) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(401125) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(401218);
                    lcSqlQuery += StringTable.GetString(496941);
                    // The client clause is wrapped between two copies of fragment 13528, and here
                    // every occurrence of fragment 497024 in it is replaced by fragment 497037.
                    // The demat main and sub strings follow directly, back to back. When
                    // lcClientCode is empty, the two 13528 fragments end up adjacent.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode.Replace(StringTable.GetString(497024), StringTable.GetString(497037)) + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(497052);
                    lcSqlQuery += StringTable.GetString(497204);
                    lcSqlQuery += StringTable.GetString(497358);
                    lcSqlQuery += StringTable.GetString(401764);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(402157);
                    lcSqlQuery += StringTable.GetString(497457);
                    lcSqlQuery += StringTable.GetString(402329);
                    lcSqlQuery += StringTable.GetString(497542);
                    lcSqlQuery += StringTable.GetString(497651);
                    lcSqlQuery += StringTable.GetString(497738);
                    lcSqlQuery += StringTable.GetString(402616);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(497843);
                    lcSqlQuery += StringTable.GetString(402942);
                    lcSqlQuery += StringTable.GetString(396583);
                    lcSqlQuery += StringTable.GetString(87116);
                    lcSqlQuery += StringTable.GetString(403123);
                    lcSqlQuery += StringTable.GetString(403190);
                    lcSqlQuery += StringTable.GetString(403277);
                    lcSqlQuery += StringTable.GetString(403346);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(403470);
                    lcSqlQuery += StringTable.GetString(397183);
                    lcSqlQuery += StringTable.GetString(397319);
                    lcSqlQuery += StringTable.GetString(397453);
                    lcSqlQuery += StringTable.GetString(397183);
                    lcSqlQuery += StringTable.GetString(397319);
                    lcSqlQuery += StringTable.GetString(396335);
                    lcSqlQuery += StringTable.GetString(403849);
                    lcSqlQuery += StringTable.GetString(403898);
                    lcSqlQuery += StringTable.GetString(403953);
                    lcSqlQuery += StringTable.GetString(404006);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(414697);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(414756);
                    lcSqlQuery += StringTable.GetString(404323);
                    lcSqlQuery += StringTable.GetString(404392);
                    lcSqlQuery += StringTable.GetString(404493);
                    lcSqlQuery += StringTable.GetString(404580);
                    lcSqlQuery += StringTable.GetString(404667);
                    lcSqlQuery += StringTable.GetString(497979);
                    lcSqlQuery += StringTable.GetString(495490);
                    lcSqlQuery += StringTable.GetString(498044);
                    lcSqlQuery += StringTable.GetString(495672);
                    lcSqlQuery += StringTable.GetString(495765);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(498149);
                    lcSqlQuery += StringTable.GetString(398682);
                    lcSqlQuery += StringTable.GetString(398741);
                    lcSqlQuery += StringTable.GetString(498252);
                    lcSqlQuery += StringTable.GetString(498373);
                    lcSqlQuery += StringTable.GetString(498498);
                    lcSqlQuery += StringTable.GetString(498621);
                    lcSqlQuery += StringTable.GetString(498704);
                    // Starts the next repeated section, which ends in the same financial year,
                    // firm, date and client sequence as the first one.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(399561);
                    lcSqlQuery += StringTable.GetString(498807);
                    lcSqlQuery += StringTable.GetString(498945);
                    lcSqlQuery += StringTable.GetString(499072);
                    lcSqlQuery += StringTable.GetString(475308);
                    lcSqlQuery += StringTable.GetString(499191);
                    lcSqlQuery += StringTable.GetString(499304);
                    lcSqlQuery += StringTable.GetString(499415);
                    // Fragments 400414, 400552, 400704, then the year, firm and date clauses,
                    // repeat the run that ends the previous section.
                    lcSqlQuery += StringTable.GetString(400414);
                    lcSqlQuery += StringTable.GetString(400552);
                    lcSqlQuery += StringTable.GetString(400704);
                    lcSqlQuery += StringTable.GetString(400856) + loVelmera.gcFinancialyear + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(401032) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(401125) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(401218);
                    // Uses the same 497024 to 497037 replacement as the first section, but here
                    // fragment 401218 comes before the client clause rather than after it.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode.Replace(StringTable.GetString(497024), StringTable.GetString(497037)) + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(401395);
                    lcSqlQuery += StringTable.GetString(499504);
                    lcSqlQuery += StringTable.GetString(499662);
                    lcSqlQuery += StringTable.GetString(405770);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(499820);
                    lcSqlQuery += StringTable.GetString(499911);
                    lcSqlQuery += StringTable.GetString(414356);
                    lcSqlQuery += StringTable.GetString(497542);
                    lcSqlQuery += StringTable.GetString(497651);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(406432);
                    lcSqlQuery += StringTable.GetString(403190);
                    lcSqlQuery += StringTable.GetString(406495);
                    lcSqlQuery += StringTable.GetString(406564);
                    lcSqlQuery += StringTable.GetString(82977);
                    lcSqlQuery += StringTable.GetString(406643);
                    lcSqlQuery += StringTable.GetString(406762);
                    lcSqlQuery += StringTable.GetString(406900);
                    lcSqlQuery += StringTable.GetString(407036);
                    lcSqlQuery += StringTable.GetString(406762);
                    lcSqlQuery += StringTable.GetString(406900);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(407313);
                    lcSqlQuery += StringTable.GetString(407372);
                    lcSqlQuery += StringTable.GetString(404006);
                    lcSqlQuery += StringTable.GetString(407427);
                    lcSqlQuery += StringTable.GetString(410793);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(407593);
                    lcSqlQuery += StringTable.GetString(407777);
                    lcSqlQuery += StringTable.GetString(468916);
                    lcSqlQuery += StringTable.GetString(407844);
                    lcSqlQuery += StringTable.GetString(500188);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(407593);
                    lcSqlQuery += StringTable.GetString(407978);
                    lcSqlQuery += StringTable.GetString(468916);
                    lcSqlQuery += StringTable.GetString(408051);
                    lcSqlQuery += StringTable.GetString(408124);
                    lcSqlQuery += StringTable.GetString(411048);
                    lcSqlQuery += StringTable.GetString(408276);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(500255);
                    lcSqlQuery += StringTable.GetString(500401);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(500480);
                    lcSqlQuery += StringTable.GetString(500547);
                    lcSqlQuery += StringTable.GetString(500614);
                    lcSqlQuery += StringTable.GetString(495672);
                    lcSqlQuery += StringTable.GetString(500717);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(415101);
                    lcSqlQuery += StringTable.GetString(500824);
                    // The imported-file pair is added again at the matching point of this section.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(398741);
                    lcSqlQuery += StringTable.GetString(398812);
                    lcSqlQuery += StringTable.GetString(398931);
                    lcSqlQuery += StringTable.GetString(399054);
                    lcSqlQuery += StringTable.GetString(399175);
                    lcSqlQuery += StringTable.GetString(496332);
                    lcSqlQuery += StringTable.GetString(500883);
                    lcSqlQuery += StringTable.GetString(500942);
                    lcSqlQuery += StringTable.GetString(501061);
                    lcSqlQuery += StringTable.GetString(501184);
                    lcSqlQuery += StringTable.GetString(501311);
                    lcSqlQuery += StringTable.GetString(501426);
                    lcSqlQuery += StringTable.GetString(501537);
                    lcSqlQuery += StringTable.GetString(501646);
                    lcSqlQuery += StringTable.GetString(475308);
                    lcSqlQuery += StringTable.GetString(501749);
                    lcSqlQuery += StringTable.GetString(501860);
                    lcSqlQuery += StringTable.GetString(499415);
                    lcSqlQuery += StringTable.GetString(400414);
                    lcSqlQuery += StringTable.GetString(400552);
                    lcSqlQuery += StringTable.GetString(400704);
                    // This section is the last one that restricts by financial year; the sections
                    // after it filter by firm and dates only.
                    lcSqlQuery += StringTable.GetString(400856) + loVelmera.gcFinancialyear + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(401032) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(401125) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    // From this section on, lcClientCode is inserted without any replacement, and
                    // the client clause comes before fragment 401218 instead of after it.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(401218);
                    lcSqlQuery += StringTable.GetString(401395);
                    lcSqlQuery += StringTable.GetString(501969);
                    lcSqlQuery += StringTable.GetString(497358);
                    lcSqlQuery += StringTable.GetString(405770);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(502187);
                    lcSqlQuery += StringTable.GetString(499911);
                    lcSqlQuery += StringTable.GetString(414356);
                    lcSqlQuery += StringTable.GetString(502278);
                    lcSqlQuery += StringTable.GetString(494184);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(410030);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(412248);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(81552);
                    lcSqlQuery += StringTable.GetString(410324);
                    lcSqlQuery += StringTable.GetString(410391);
                    lcSqlQuery += StringTable.GetString(412530);
                    lcSqlQuery += StringTable.GetString(412613);
                    lcSqlQuery += StringTable.GetString(82977);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(414697);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(414756);
                    lcSqlQuery += StringTable.GetString(410651);
                    lcSqlQuery += StringTable.GetString(410724);
                    lcSqlQuery += StringTable.GetString(410793);
                    lcSqlQuery += StringTable.GetString(502385);
                    lcSqlQuery += StringTable.GetString(502466);
                    lcSqlQuery += StringTable.GetString(502549);
                    lcSqlQuery += StringTable.GetString(411161);
                    lcSqlQuery += StringTable.GetString(408341);
                    lcSqlQuery += StringTable.GetString(411226);
                    lcSqlQuery += StringTable.GetString(495672);
                    lcSqlQuery += StringTable.GetString(500717);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(415101);
                    lcSqlQuery += StringTable.GetString(398682);
                    // The imported-file pair is added again at the matching point of this section.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(398741);
                    lcSqlQuery += StringTable.GetString(398812);
                    lcSqlQuery += StringTable.GetString(398931);
                    lcSqlQuery += StringTable.GetString(399054);
                    lcSqlQuery += StringTable.GetString(399175);
                    lcSqlQuery += StringTable.GetString(496332);
                    lcSqlQuery += StringTable.GetString(399561);
                    lcSqlQuery += StringTable.GetString(400046);
                    lcSqlQuery += StringTable.GetString(400180);
                    lcSqlQuery += StringTable.GetString(405373);
                    lcSqlQuery += StringTable.GetString(475308);
                    lcSqlQuery += StringTable.GetString(502668);
                    lcSqlQuery += StringTable.GetString(502777);
                    lcSqlQuery += StringTable.GetString(496785);
                    // The date clauses in this section use opening fragments 411483 and 411574
                    // instead of 401032 and 401125 used above, with the same date format and
                    // closing fragment.
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(411483) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(411574) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(401218);
                    lcSqlQuery += StringTable.GetString(401395);
                    lcSqlQuery += StringTable.GetString(502884);
                    lcSqlQuery += StringTable.GetString(405770);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(499820);
                    lcSqlQuery += StringTable.GetString(499911);
                    lcSqlQuery += StringTable.GetString(414356);
                    lcSqlQuery += StringTable.GetString(412013);
                    lcSqlQuery += StringTable.GetString(494184);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(503106);
                    lcSqlQuery += StringTable.GetString(412248);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(81552);
                    lcSqlQuery += StringTable.GetString(403123);
                    lcSqlQuery += StringTable.GetString(82977);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(503246);
                    lcSqlQuery += StringTable.GetString(410606);
                    lcSqlQuery += StringTable.GetString(289743);
                    lcSqlQuery += StringTable.GetString(410324);
                    lcSqlQuery += StringTable.GetString(503319);
                    lcSqlQuery += StringTable.GetString(412530);
                    lcSqlQuery += StringTable.GetString(412613);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(414697);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(414756);
                    lcSqlQuery += StringTable.GetString(410651);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(503106);
                    lcSqlQuery += StringTable.GetString(404217);
                    lcSqlQuery += StringTable.GetString(403019);
                    lcSqlQuery += StringTable.GetString(404270);
                    lcSqlQuery += StringTable.GetString(412930);
                    lcSqlQuery += StringTable.GetString(410793);
                    lcSqlQuery += StringTable.GetString(404493);
                    lcSqlQuery += StringTable.GetString(404580);
                    lcSqlQuery += StringTable.GetString(408195);
                    lcSqlQuery += StringTable.GetString(412999);
                    lcSqlQuery += StringTable.GetString(503388);
                    lcSqlQuery += StringTable.GetString(411226);
                    lcSqlQuery += StringTable.GetString(503467);
                    lcSqlQuery += StringTable.GetString(500717);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(415101);
                    lcSqlQuery += StringTable.GetString(398682);
                    // The imported-file pair is added again at the matching point of this section.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(398741);
                    lcSqlQuery += StringTable.GetString(398812);
                    lcSqlQuery += StringTable.GetString(398931);
                    lcSqlQuery += StringTable.GetString(399054);
                    lcSqlQuery += StringTable.GetString(399175);
                    lcSqlQuery += StringTable.GetString(496332);
                    lcSqlQuery += StringTable.GetString(399561);
                    lcSqlQuery += StringTable.GetString(400046);
                    lcSqlQuery += StringTable.GetString(400180);
                    lcSqlQuery += StringTable.GetString(405373);
                    lcSqlQuery += StringTable.GetString(413443);
                    lcSqlQuery += StringTable.GetString(413552);
                    lcSqlQuery += StringTable.GetString(413690);
                    lcSqlQuery += StringTable.GetString(413817);
                    lcSqlQuery += StringTable.GetString(475308);
                    lcSqlQuery += StringTable.GetString(502668);
                    lcSqlQuery += StringTable.GetString(502777);
                    lcSqlQuery += StringTable.GetString(496785);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(411483) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(411574) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(503558);
                    lcSqlQuery += StringTable.GetString(503621);
                    lcSqlQuery += StringTable.GetString(414100);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(499820);
                    lcSqlQuery += StringTable.GetString(499911);
                    lcSqlQuery += StringTable.GetString(414356);
                    lcSqlQuery += StringTable.GetString(503849);
                    lcSqlQuery += StringTable.GetString(494184);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(503956);
                    lcSqlQuery += StringTable.GetString(410606);
                    lcSqlQuery += StringTable.GetString(81552);
                    lcSqlQuery += StringTable.GetString(414516);
                    lcSqlQuery += StringTable.GetString(416977);
                    lcSqlQuery += StringTable.GetString(406495);
                    lcSqlQuery += StringTable.GetString(412530);
                    lcSqlQuery += StringTable.GetString(412613);
                    lcSqlQuery += StringTable.GetString(403425);
                    lcSqlQuery += StringTable.GetString(404079);
                    lcSqlQuery += StringTable.GetString(414697);
                    lcSqlQuery += StringTable.GetString(504027);
                    lcSqlQuery += StringTable.GetString(414756);
                    lcSqlQuery += StringTable.GetString(410651);
                    lcSqlQuery += StringTable.GetString(407427);
                    lcSqlQuery += StringTable.GetString(410793);
                    lcSqlQuery += StringTable.GetString(414815);
                    lcSqlQuery += StringTable.GetString(414880);
                    lcSqlQuery += StringTable.GetString(502549);
                    lcSqlQuery += StringTable.GetString(414949);
                    lcSqlQuery += StringTable.GetString(504080);
                    lcSqlQuery += StringTable.GetString(411226);
                    lcSqlQuery += StringTable.GetString(503467);
                    lcSqlQuery += StringTable.GetString(500717);
                    lcSqlQuery += StringTable.GetString(495874);
                    lcSqlQuery += StringTable.GetString(415101);
                    lcSqlQuery += StringTable.GetString(398682);
                    // The imported-file pair is added again at the matching point of this section.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(415204);
                    lcSqlQuery += StringTable.GetString(398812);
                    lcSqlQuery += StringTable.GetString(398931);
                    lcSqlQuery += StringTable.GetString(399054);
                    lcSqlQuery += StringTable.GetString(504173);
                    lcSqlQuery += StringTable.GetString(496332);
                    lcSqlQuery += StringTable.GetString(415285);
                    lcSqlQuery += StringTable.GetString(400046);
                    lcSqlQuery += StringTable.GetString(400180);
                    lcSqlQuery += StringTable.GetString(405373);
                    lcSqlQuery += StringTable.GetString(480694);
                    lcSqlQuery += StringTable.GetString(502668);
                    lcSqlQuery += StringTable.GetString(502777);
                    lcSqlQuery += StringTable.GetString(496785);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(411483) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(411574) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    // In this section two extra fragments, 415756 and 504248, come between the
                    // date clauses and the client clause.
                    lcSqlQuery += StringTable.GetString(415756);
                    lcSqlQuery += StringTable.GetString(504248);
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(504333);
                    lcSqlQuery += StringTable.GetString(504420);
                    lcSqlQuery += StringTable.GetString(504505);
                    lcSqlQuery += StringTable.GetString(413936);
                    lcSqlQuery += StringTable.GetString(504420);
                    lcSqlQuery += StringTable.GetString(504505);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(416314);
                    lcSqlQuery += StringTable.GetString(416383);
                    lcSqlQuery += StringTable.GetString(416450);
                    // The start date is inserted twice after the same opening fragment 416511,
                    // each time with a different closing fragment (416558, then 504661).
                    lcSqlQuery += StringTable.GetString(416511) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(416558);
                    lcSqlQuery += StringTable.GetString(416511) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(504661);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(504724);
                    lcSqlQuery += StringTable.GetString(416977);
                    lcSqlQuery += StringTable.GetString(417040);
                    lcSqlQuery += StringTable.GetString(417109);
                    lcSqlQuery += StringTable.GetString(417174);
                    lcSqlQuery += StringTable.GetString(404006);
                    lcSqlQuery += StringTable.GetString(407427);
                    lcSqlQuery += StringTable.GetString(417235);
                    lcSqlQuery += StringTable.GetString(417308);
                    lcSqlQuery += StringTable.GetString(417375);
                    lcSqlQuery += StringTable.GetString(417446);
                    lcSqlQuery += StringTable.GetString(417527);
                    lcSqlQuery += StringTable.GetString(417592);
                    lcSqlQuery += StringTable.GetString(417671);
                    lcSqlQuery += StringTable.GetString(503467);
                    lcSqlQuery += StringTable.GetString(417821);
                    lcSqlQuery += StringTable.GetString(417894);
                    lcSqlQuery += StringTable.GetString(417973);
                    lcSqlQuery += StringTable.GetString(398682);
                    lcSqlQuery += StringTable.GetString(423540);
                    lcSqlQuery += StringTable.GetString(400046);
                    lcSqlQuery += StringTable.GetString(400180);
                    lcSqlQuery += StringTable.GetString(405373);
                    // The imported-file pair is added here ahead of the firm clause of this
                    // section rather than after it.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(496433);
                    }
                    lcSqlQuery += StringTable.GetString(475308);
                    lcSqlQuery += StringTable.GetString(502668);
                    lcSqlQuery += StringTable.GetString(502777);
                    lcSqlQuery += StringTable.GetString(496785);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    // This section filters by the start date only, through fragment 504849; no end
                    // date clause is added here.
                    lcSqlQuery += StringTable.GetString(504849) + tdStartDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(504938);
                    lcSqlQuery += StringTable.GetString(402116);
                    lcSqlQuery += StringTable.GetString(416314);
                    lcSqlQuery += StringTable.GetString(416383);
                    lcSqlQuery += StringTable.GetString(416450);
                    // The end date is inserted twice after fragment 416511, closed by 505080 and
                    // then by 505149, mirroring the two start date lines above.
                    lcSqlQuery += StringTable.GetString(416511) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(505080);
                    lcSqlQuery += StringTable.GetString(416511) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(505149);
                    lcSqlQuery += StringTable.GetString(499994);
                    lcSqlQuery += StringTable.GetString(500097);
                    lcSqlQuery += StringTable.GetString(422910);
                    lcSqlQuery += StringTable.GetString(416977);
                    lcSqlQuery += StringTable.GetString(410391);
                    lcSqlQuery += StringTable.GetString(417109);
                    lcSqlQuery += StringTable.GetString(417174);
                    lcSqlQuery += StringTable.GetString(423035);
                    lcSqlQuery += StringTable.GetString(407427);
                    lcSqlQuery += StringTable.GetString(417235);
                    lcSqlQuery += StringTable.GetString(417308);
                    lcSqlQuery += StringTable.GetString(417375);
                    lcSqlQuery += StringTable.GetString(423108);
                    lcSqlQuery += StringTable.GetString(423189);
                    lcSqlQuery += StringTable.GetString(423256);
                    lcSqlQuery += StringTable.GetString(417671);
                    lcSqlQuery += StringTable.GetString(503467);
                    lcSqlQuery += StringTable.GetString(417821);
                    lcSqlQuery += StringTable.GetString(417894);
                    lcSqlQuery += StringTable.GetString(417973);
                    lcSqlQuery += StringTable.GetString(398682);
                    lcSqlQuery += StringTable.GetString(423540);
                    lcSqlQuery += StringTable.GetString(400046);
                    lcSqlQuery += StringTable.GetString(400180);
                    lcSqlQuery += StringTable.GetString(405373);
                    lcSqlQuery += StringTable.GetString(480694);
                    lcSqlQuery += StringTable.GetString(502668);
                    lcSqlQuery += StringTable.GetString(502777);
                    lcSqlQuery += StringTable.GetString(496785);
                    lcSqlQuery += StringTable.GetString(496872) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    // Here the client clause is added before the end date clause, and there is no
                    // start date clause in this section.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += StringTable.GetString(411574) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(505210);
                    lcSqlQuery += StringTable.GetString(505356);
                    lcSqlQuery += StringTable.GetString(505395);
                    lcSqlQuery += StringTable.GetString(505484);
                    lcSqlQuery += StringTable.GetString(505565);
                    lcSqlQuery += StringTable.GetString(505638);
                    lcSqlQuery += StringTable.GetString(505768);
                    // In this last conditional pair, fragment 505823 replaces the 496433 used
                    // everywhere else.
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += StringTable.GetString(473400);
                        lcSqlQuery += StringTable.GetString(505823);
                    }
                    // The firm number is inserted again here and at several later points, each
                    // time with its own opening fragment and closing fragment 386.
                    lcSqlQuery += StringTable.GetString(505946) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(506025);
                    lcSqlQuery += StringTable.GetString(506128);
                    lcSqlQuery += StringTable.GetString(506247);
                    lcSqlQuery += StringTable.GetString(506276);
                    lcSqlQuery += StringTable.GetString(428829);
                    lcSqlQuery += StringTable.GetString(506434);
                    lcSqlQuery += StringTable.GetString(506519);
                    lcSqlQuery += StringTable.GetString(429106);
                    lcSqlQuery += StringTable.GetString(506610);
                    lcSqlQuery += StringTable.GetString(506693);
                    lcSqlQuery += StringTable.GetString(429337);
                    lcSqlQuery += StringTable.GetString(506786);
                    lcSqlQuery += StringTable.GetString(506881);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(506990);
                    lcSqlQuery += StringTable.GetString(507097);
                    lcSqlQuery += StringTable.GetString(431210);
                    lcSqlQuery += StringTable.GetString(507206);
                    lcSqlQuery += StringTable.GetString(429916);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(429997);
                    lcSqlQuery += StringTable.GetString(507259);
                    lcSqlQuery += StringTable.GetString(431210);
                    lcSqlQuery += StringTable.GetString(507206);
                    lcSqlQuery += StringTable.GetString(430215);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(430292);
                    lcSqlQuery += StringTable.GetString(507097);
                    lcSqlQuery += StringTable.GetString(431210);
                    lcSqlQuery += StringTable.GetString(507206);
                    lcSqlQuery += StringTable.GetString(430450);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(430531);
                    lcSqlQuery += StringTable.GetString(507259);
                    lcSqlQuery += StringTable.GetString(431210);
                    lcSqlQuery += StringTable.GetString(507206);
                    lcSqlQuery += StringTable.GetString(430636);
                    lcSqlQuery += StringTable.GetString(507380);
                    lcSqlQuery += StringTable.GetString(507463);
                    lcSqlQuery += StringTable.GetString(507554);
                    lcSqlQuery += StringTable.GetString(431839);
                    lcSqlQuery += StringTable.GetString(432041);
                    lcSqlQuery += StringTable.GetString(432128);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(432215);
                    lcSqlQuery += StringTable.GetString(432316);
                    lcSqlQuery += StringTable.GetString(431210);
                    lcSqlQuery += StringTable.GetString(432395);
                    lcSqlQuery += StringTable.GetString(507645);
                    lcSqlQuery += StringTable.GetString(507781);
                    lcSqlQuery += StringTable.GetString(507919);
                    lcSqlQuery += StringTable.GetString(508049);
                    lcSqlQuery += StringTable.GetString(508187);
                    lcSqlQuery += StringTable.GetString(508317);
                    lcSqlQuery += StringTable.GetString(433438);
                    lcSqlQuery += StringTable.GetString(433501);
                    lcSqlQuery += StringTable.GetString(508453);
                    lcSqlQuery += StringTable.GetString(508540);
                    lcSqlQuery += StringTable.GetString(508631);
                    lcSqlQuery += StringTable.GetString(508750);
                    lcSqlQuery += StringTable.GetString(433976);
                    lcSqlQuery += StringTable.GetString(7948);
                    lcSqlQuery += StringTable.GetString(508853);
                    lcSqlQuery += StringTable.GetString(508991);
                    lcSqlQuery += StringTable.GetString(434382);
                    lcSqlQuery += StringTable.GetString(509133);
                    lcSqlQuery += StringTable.GetString(509279);
                    lcSqlQuery += StringTable.GetString(72423);
                    lcSqlQuery += StringTable.GetString(434480);
                    lcSqlQuery += StringTable.GetString(434543);
                    lcSqlQuery += StringTable.GetString(430713);
                    lcSqlQuery += StringTable.GetString(509336);
                    lcSqlQuery += StringTable.GetString(509512);
                    lcSqlQuery += StringTable.GetString(509627);
                    lcSqlQuery += StringTable.GetString(509694);
                    lcSqlQuery += StringTable.GetString(509840);
                    lcSqlQuery += StringTable.GetString(509990);
                    lcSqlQuery += StringTable.GetString(510093);
                    lcSqlQuery += StringTable.GetString(510156);
                    lcSqlQuery += StringTable.GetString(510300);
                    lcSqlQuery += StringTable.GetString(510444);
                    lcSqlQuery += StringTable.GetString(510588);
                    lcSqlQuery += StringTable.GetString(510689);
                    lcSqlQuery += StringTable.GetString(510768);
                    lcSqlQuery += StringTable.GetString(510938);
                    lcSqlQuery += StringTable.GetString(511090);
                    lcSqlQuery += StringTable.GetString(511171);
                    lcSqlQuery += StringTable.GetString(511341);
                    lcSqlQuery += StringTable.GetString(511493);
                    lcSqlQuery += StringTable.GetString(511566);
                    lcSqlQuery += StringTable.GetString(511728);
                    lcSqlQuery += StringTable.GetString(72423);
                    lcSqlQuery += StringTable.GetString(511809);
                    lcSqlQuery += StringTable.GetString(511880);
                    lcSqlQuery += StringTable.GetString(511939);
                    lcSqlQuery += StringTable.GetString(437125);
                    lcSqlQuery += StringTable.GetString(437188);
                    lcSqlQuery += StringTable.GetString(512175) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(437346);
                    lcSqlQuery += StringTable.GetString(437457);
                    lcSqlQuery += StringTable.GetString(437566);
                    lcSqlQuery += StringTable.GetString(437669);
                    lcSqlQuery += StringTable.GetString(512252);
                    lcSqlQuery += StringTable.GetString(512315) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(437894);
                    lcSqlQuery += StringTable.GetString(512392);
                    lcSqlQuery += StringTable.GetString(438134);
                    lcSqlQuery += StringTable.GetString(438280);
                    lcSqlQuery += StringTable.GetString(512517);
                    lcSqlQuery += StringTable.GetString(512584) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(438570);
                    lcSqlQuery += StringTable.GetString(512663);
                    lcSqlQuery += StringTable.GetString(438764);
                    lcSqlQuery += StringTable.GetString(438875);
                    lcSqlQuery += StringTable.GetString(438972);
                    // Fragments 324702 through 14569 form a run that the sauda query repeats
                    // unchanged, including the firm number placed between fragments 14512 and
                    // 14569.
                    lcSqlQuery += StringTable.GetString(14644);
                    lcSqlQuery += StringTable.GetString(324702);
                    lcSqlQuery += StringTable.GetString(14039);
                    lcSqlQuery += StringTable.GetString(14134);
                    lcSqlQuery += StringTable.GetString(14199);
                    lcSqlQuery += StringTable.GetString(14226);
                    lcSqlQuery += StringTable.GetString(14241);
                    lcSqlQuery += StringTable.GetString(14286);
                    lcSqlQuery += StringTable.GetString(14341);
                    lcSqlQuery += StringTable.GetString(14398);
                    lcSqlQuery += StringTable.GetString(14455);
                    lcSqlQuery += StringTable.GetString(14512) + loVelmera.gcFirmnumber + StringTable.GetString(14569);
                    // This client clause has only the leading 13528, replaces fragment 409687 with
                    // fragment 512746, and adds no demat main or sub strings.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode.Replace(StringTable.GetString(409687), StringTable.GetString(512746));
                    lcSqlQuery += StringTable.GetString(20057);
                    lcSqlQuery += StringTable.GetString(512775);
                    lcSqlQuery += StringTable.GetString(512814);
                    lcSqlQuery += StringTable.GetString(512851);
                    lcSqlQuery += StringTable.GetString(512920);
                    lcSqlQuery += StringTable.GetString(513027);
                    lcSqlQuery += StringTable.GetString(513088);
                    lcSqlQuery += StringTable.GetString(513215);
                    lcSqlQuery += StringTable.GetString(513262);
                    lcSqlQuery += StringTable.GetString(513307);
                    lcSqlQuery += StringTable.GetString(513348);
                    lcSqlQuery += StringTable.GetString(513397);
                    lcSqlQuery += StringTable.GetString(513438);
                    // The adapter is stored on loVelmera so the finally block can dispose it even
                    // when Fill throws. Because gcConn is already open, Fill leaves it open for
                    // the sauda query.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loDematTable);
                }

                // The table gets its name from fragment 513483 before it joins the DataSet as the
                // first table.
                loDematTable.TableName = StringTable.GetString(513483);
                loDataset.Tables.Add(loDematTable);
                // The client clause is rebuilt for the sauda query with the same precedence, now
                // prefixed by fragment 513504 and replacing fragment 160062 with fragment 513549.
                // When both arguments are blank, nothing is rebuilt and lcClientCode stays empty
                // from the first build.
                if (!string.IsNullOrWhiteSpace(tcClientcodefilter))
                {
                    lcClientCode = StringTable.GetString(513504) + tcClientcodefilter.Replace(StringTable.GetString(160062), StringTable.GetString(513549)) + StringTable.GetString(138991);
                }
                else if (!string.IsNullOrWhiteSpace(tcClientCode))
                {
                    lcClientCode = StringTable.GetString(513504) + tcClientCode + StringTable.GetString(138991);
                }

                loSaudaTable = new DataTable();
                lcSqlQuery = string.Empty;
                {
                    // The sauda query is a second, separate statement, again built in a fixed
                    // order of fragments and run with its own adapter on the same connection.
                    lcSqlQuery += StringTable.GetString(513592);
                    lcSqlQuery += StringTable.GetString(513635);
                    lcSqlQuery += StringTable.GetString(513762);
                    lcSqlQuery += StringTable.GetString(513817) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(513894);
                    lcSqlQuery += StringTable.GetString(513985);
                    lcSqlQuery += StringTable.GetString(514096);
                    lcSqlQuery += StringTable.GetString(324702);
                    lcSqlQuery += StringTable.GetString(14039);
                    lcSqlQuery += StringTable.GetString(14134);
                    lcSqlQuery += StringTable.GetString(14199);
                    lcSqlQuery += StringTable.GetString(14226);
                    lcSqlQuery += StringTable.GetString(14241);
                    lcSqlQuery += StringTable.GetString(14286);
                    lcSqlQuery += StringTable.GetString(14341);
                    lcSqlQuery += StringTable.GetString(14398);
                    lcSqlQuery += StringTable.GetString(14455);
                    lcSqlQuery += StringTable.GetString(14512) + loVelmera.gcFirmnumber + StringTable.GetString(14569);
                    // Applies its own replacement, fragment 514159 to fragment 512746, to the
                    // rebuilt client clause, with only a leading 13528.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode.Replace(StringTable.GetString(514159), StringTable.GetString(512746));
                    lcSqlQuery += StringTable.GetString(20057);
                    lcSqlQuery += StringTable.GetString(514188);
                    lcSqlQuery += StringTable.GetString(514315);
                    lcSqlQuery += StringTable.GetString(514400);
                    lcSqlQuery += StringTable.GetString(514495);
                    lcSqlQuery += StringTable.GetString(514584);
                    lcSqlQuery += StringTable.GetString(514633);
                    lcSqlQuery += StringTable.GetString(514708);
                    lcSqlQuery += StringTable.GetString(514783);
                    lcSqlQuery += StringTable.GetString(514858);
                    lcSqlQuery += StringTable.GetString(514941);
                    lcSqlQuery += StringTable.GetString(515034);
                    lcSqlQuery += StringTable.GetString(515093);
                    lcSqlQuery += StringTable.GetString(515148);
                    lcSqlQuery += StringTable.GetString(515207);
                    lcSqlQuery += StringTable.GetString(515262);
                    lcSqlQuery += StringTable.GetString(515351);
                    lcSqlQuery += StringTable.GetString(515434);
                    lcSqlQuery += StringTable.GetString(515507);
                    lcSqlQuery += StringTable.GetString(515584);
                    lcSqlQuery += StringTable.GetString(515613);
                    lcSqlQuery += StringTable.GetString(515795);
                    lcSqlQuery += StringTable.GetString(358700);
                    lcSqlQuery += StringTable.GetString(515959);
                    lcSqlQuery += StringTable.GetString(515998);
                    lcSqlQuery += StringTable.GetString(515584);
                    lcSqlQuery += StringTable.GetString(516049);
                    lcSqlQuery += StringTable.GetString(516237);
                    lcSqlQuery += StringTable.GetString(358700);
                    lcSqlQuery += StringTable.GetString(158177);
                    lcSqlQuery += StringTable.GetString(516411);
                    lcSqlQuery += StringTable.GetString(516456);
                    lcSqlQuery += StringTable.GetString(516497);
                    lcSqlQuery += StringTable.GetString(516544);
                    lcSqlQuery += StringTable.GetString(516585);
                    lcSqlQuery += StringTable.GetString(516624);
                    lcSqlQuery += StringTable.GetString(516681);
                    lcSqlQuery += StringTable.GetString(516724);
                    lcSqlQuery += StringTable.GetString(516769);
                    lcSqlQuery += StringTable.GetString(515584);
                    lcSqlQuery += StringTable.GetString(516816);
                    lcSqlQuery += StringTable.GetString(517008);
                    lcSqlQuery += StringTable.GetString(517075);
                    lcSqlQuery += StringTable.GetString(517267);
                    lcSqlQuery += StringTable.GetString(153978);
                    lcSqlQuery += StringTable.GetString(517336);
                    lcSqlQuery += StringTable.GetString(517373);
                    lcSqlQuery += StringTable.GetString(517412);
                    lcSqlQuery += StringTable.GetString(517449);
                    lcSqlQuery += StringTable.GetString(517516);
                    lcSqlQuery += StringTable.GetString(517623);
                    lcSqlQuery += StringTable.GetString(517726);
                    lcSqlQuery += StringTable.GetString(517847);
                    lcSqlQuery += StringTable.GetString(517910) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(517977);
                    lcSqlQuery += StringTable.GetString(518098);
                    lcSqlQuery += StringTable.GetString(518236);
                    lcSqlQuery += StringTable.GetString(518349);
                    lcSqlQuery += StringTable.GetString(518436);
                    lcSqlQuery += StringTable.GetString(518521);
                    lcSqlQuery += StringTable.GetString(518600);
                    lcSqlQuery += StringTable.GetString(518663);
                    lcSqlQuery += StringTable.GetString(518768);
                    lcSqlQuery += StringTable.GetString(518865);
                    lcSqlQuery += StringTable.GetString(518984);
                    lcSqlQuery += StringTable.GetString(519118);
                    lcSqlQuery += StringTable.GetString(519243);
                    lcSqlQuery += StringTable.GetString(519310);
                    lcSqlQuery += StringTable.GetString(519417);
                    lcSqlQuery += StringTable.GetString(519516);
                    lcSqlQuery += StringTable.GetString(519609);
                    lcSqlQuery += StringTable.GetString(519710);
                    lcSqlQuery += StringTable.GetString(519795);
                    lcSqlQuery += StringTable.GetString(519888) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    lcSqlQuery += StringTable.GetString(519945);
                    lcSqlQuery += StringTable.GetString(520016);
                    lcSqlQuery += StringTable.GetString(520133);
                    lcSqlQuery += StringTable.GetString(520285) + loVelmera.gcFirmnumber + StringTable.GetString(386);
                    // The sauda query uses only the end date, twice, with different opening
                    // fragments; the start date does not reach this query.
                    lcSqlQuery += StringTable.GetString(520344) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    lcSqlQuery += StringTable.GetString(520415) + tdEndDate.ToString(StringTable.GetString(2174)) + StringTable.GetString(382255);
                    // Unlike the demat strings, the sauda main and sub strings are each preceded
                    // by fragment 13528, giving the sequence separator, client clause, separator,
                    // main string, separator, sub string.
                    lcSqlQuery += StringTable.GetString(13528) + lcClientCode + StringTable.GetString(13528) + tcSaudaMainstring + StringTable.GetString(13528) + tcSaudatSubstring;
                    lcSqlQuery += StringTable.GetString(520494);
                    lcSqlQuery += StringTable.GetString(520561);
                    lcSqlQuery += StringTable.GetString(520632);
                    lcSqlQuery += StringTable.GetString(520691);
                    lcSqlQuery += StringTable.GetString(520750);
                    lcSqlQuery += StringTable.GetString(520821);
                    lcSqlQuery += StringTable.GetString(520884);
                    lcSqlQuery += StringTable.GetString(520951);
                    lcSqlQuery += StringTable.GetString(520988);
                    lcSqlQuery += StringTable.GetString(521168);
                    lcSqlQuery += StringTable.GetString(521239);
                    lcSqlQuery += StringTable.GetString(521282);
                    lcSqlQuery += StringTable.GetString(521333);
                    lcSqlQuery += StringTable.GetString(521370);
                    lcSqlQuery += StringTable.GetString(521429);
                    lcSqlQuery += StringTable.GetString(521498);
                    lcSqlQuery += StringTable.GetString(521561);
                    lcSqlQuery += StringTable.GetString(521622);
                    lcSqlQuery += StringTable.GetString(521707);
                    lcSqlQuery += StringTable.GetString(521778);
                    lcSqlQuery += StringTable.GetString(521839);
                    // A new adapter is assigned to moDataadapter for the sauda query; the finally
                    // block disposes whatever adapter moDataadapter holds at that point.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loSaudaTable);
                }

                // Named from fragment 522011 and added second, so it sits at index 1 of the
                // DataSet.
                loSaudaTable.TableName = StringTable.GetString(522011);
                loDataset.Tables.Add(loSaudaTable);

                // The status text is followed by the row count of the first table only, the demat
                // table; for example twelve demat rows give a suffix of 12, whatever the sauda
                // table holds.
                loVelmera.gcErrormessage = StringTable.GetString(13626) + loDataset.Tables[0].Rows.Count.ToString();

                // The connection is closed here and then disposed in finally.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Clearing the buffer means a later failure in this method would log no SQL text.
                lcSqlQuery = null;

                return loDataset;
            }
            catch (Exception ex)
            {
                // lnErrLine stays 0 unless the stack trace matches pattern 13633 at a position
                // greater than zero.
                System.Int32 lnErrLine = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        // The text after marker 13644 plus six characters is searched for its
                        // first run of digits, and that run becomes the line number. For example,
                        // a tail of "ab 123 xyz" yields 123.
                        lnErrLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }

                // The message combines the exception text, this method's name and the line number
                // found above, or 0.
                loVelmera.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnErrLine.ToString();
                // Closing here is followed by disposal in finally, so the connection is released
                // on this path too.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The log entry receives the method name, stack trace, composed message, firm
                // number, user id joined with login IP, and the SQL text in lcSqlQuery. That text
                // may be the import statement, a partial query or a complete query, depending on
                // where the failure happened.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlQuery);

                return null;
            }
            finally
            {
                // Runs after every return and every exception. The null check covers paths where
                // no adapter was ever created, such as the early returns and failures during the
                // import.
                if (loVelmera.moDataadapter != null)
                {
                    loVelmera.moDataadapter.Dispose();
                    loVelmera.moDataadapter = null;
                }

                // The caller's connection is disposed and cleared whenever it is present, so
                // loVelmera.gcConn is null after every call and must be opened again before the
                // next one.
                if (loVelmera.gcConn != null)
                {
                    loVelmera.gcConn.Dispose();
                    loVelmera.gcConn = null;
                }
            }
        }
    }
};
