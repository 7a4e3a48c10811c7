/*
 * Writes the rows of an XML file into comma-separated text files, using two export routines that
 * follow the same calling pattern. Each method first checks that the caller's Oracle connection in
 * loLdcommon is open and that the code is not a 32-bit process on a 64-bit OS. It then loads the
 * XML file into a DataTable, picks the output folder (the temp folder when tcFilepath is blank)
 * and writes one line per row. It returns "OK" with the file path in tcExportfile, or null with
 * the reason in loLdcommon.gcErrormessage. On every path the finally block disposes
 * loLdcommon.gcConn and moDataadapter and sets them to null, so the caller must open a fresh
 * connection before the next call.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using BLL;
using Ldcommon;
using Path = System.IO.Path;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Exports the XML rows into a file under a PMSBook subfolder named with the transferor
        /// code. Before writing, it reads that code from the database and asks
        /// loLdAddon.getExchangeparameter about the exchange code. A trimmed tcOperation of
        /// "export" gives a .txt file and anything else gives a .csv file with the same content;
        /// tcExportfile is set only on success.
        /// </summary>
        public string benzerofileexport(ldclasslibrary loLdcommon, string tcFilepath, string tcXmlfilename, DateTime tdTransactiondate, out string tcExportfile, string tcOperation, string tcExchangecode, LdAddon.ldclasslibrary loLdAddon)
        {
            tcExportfile = null;
            var loResultsetdataset01 = new DataTable();
            StreamWriter loTextstreamwriter = null;
            string lcFilepath, lcSQLselectcomand, lcTransorgcode, lcTextstringvariable;
            int lnExportorimport;
            string lcExchangepath;
            DataTable loExchparaspmsresults;
            string lcReturn;

            try
            {
                lcFilepath = string.Empty;
                // If the connection is not open the method returns null at once, yet the finally
                // block still disposes it and clears loLdcommon.gcConn.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "You must open the connection before call this method." +
                                                System.Environment.NewLine;
                    return (null);
                }
                // A 32-bit process on a 64-bit OS is refused; on a 32-bit OS this check is
                // skipped.
                if (Environment.Is64BitOperatingSystem)
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Can not run the Oracle Oledb driver in WOW64." +
                                                    System.Environment.NewLine;
                        if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                        return (null);
                    }
                if (!File.Exists(tcXmlfilename))
                {
                    loLdcommon.gcErrormessage = "Can not open the XML scheme ( " + tcXmlfilename.Trim() + " )." +
                                                System.Environment.NewLine;
                    if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                    loResultsetdataset01.Dispose();
                    loResultsetdataset01 = null;
                    return (null);
                }
                // ReadXml fills the table's rows; the write loop later reads the columns inspdat,
                // code and oinspectorname by name, so the file must provide them.
                loResultsetdataset01.ReadXml(tcXmlfilename);
                // A blank or whitespace tcFilepath falls back to the temp folder. The folder is
                // joined to the file name without adding a separator, so a supplied path needs its
                // own trailing separator; Path.GetTempPath already ends with one.
                if (tcFilepath.Trim() == "") lcFilepath = Path.GetTempPath();
                else lcFilepath = tcFilepath.Trim();
                var loDataExportparameters = new DataTable();

                lcSQLselectcomand = string.Empty;
                // Reads the transferor code and transfer address for the firm number and financial
                // year held in loLdcommon, passed as bound Oracle parameters; only the first
                // returned row's pmtransferorcode is used below.
                lcSQLselectcomand = "select pmtransferorcode, ";
                lcSQLselectcomand = lcSQLselectcomand + "       xpmstransferaddresss.address transferaddress ";
                lcSQLselectcomand = lcSQLselectcomand + "  from pmswireparameter, xpmstransferaddresss ";
                lcSQLselectcomand = lcSQLselectcomand + " where xpmstransferaddresss.firmnumber = :firmnumber";
                lcSQLselectcomand = lcSQLselectcomand + "   and financialyear = :financialyear";
                var loSelectcommand = new Oracle.ManagedDataAccess.Client.OracleCommand(lcSQLselectcomand, loLdcommon.gcConn);
                loSelectcommand.Parameters.Add("firmnumber", loLdcommon.gcFirmnumber);
                loSelectcommand.Parameters.Add("financialyear", loLdcommon.gcFinancialyear);
                // The adapter is stored on loLdcommon.moDataadapter, which the finally block
                // disposes and clears.
                loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(loSelectcommand);
                loLdcommon.moDataadapter.Fill(loDataExportparameters);
                // No matching row means there is no transferor code to name the folder and rows
                // with, so the export stops with null.
                if (loDataExportparameters.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = "Can not find the transfer code." +
                                                System.Environment.NewLine;
                    if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                    loTextstreamwriter?.Dispose();
                    loTextstreamwriter = null;
                    loDataExportparameters.Dispose();
                    loDataExportparameters = null;
                    loResultsetdataset01.Dispose();
                    loResultsetdataset01 = null;
                    return (null);
                }
                lcTransorgcode = Convert.ToString(loDataExportparameters.Rows[0]["pmtransferorcode"]);
                // Builds the SQL fragment handed to getExchangeparameter. The exchange code is
                // quoted by hand with each single quote doubled, so O'X becomes 'O''X'; a null
                // code gives an empty quoted value.
                lcSQLselectcomand = "count(_id) as countofid from xpmsframwork where exchangecode = " +
                                    (char)39 + tcExchangecode?.Replace("'", "''") + (char)39 +
                                    " and financialyear = " + (char)39 + loLdcommon.gcFinancialyear + (char)39;
                lnExportorimport = 1;
                lcTextstringvariable = string.Empty;
                loExchparaspmsresults = new DataTable();
                loExchparaspmsresults = loLdAddon.getExchangeparameter(lnExportorimport, 1, lcSQLselectcomand, lcTextstringvariable, "pmsbookaccountbig", "pmsbook", tcExchangecode, "", loLdcommon);
                // Any message not starting with "OK" ends the call with null and leaves that
                // message in gcErrormessage for the caller.
                if (loLdcommon.gcErrormessage.Substring(0, 2) != "OK")
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                    loTextstreamwriter?.Dispose();
                    loTextstreamwriter = null;
                    loDataExportparameters.Dispose();
                    loDataExportparameters = null;
                    loExchparaspmsresults?.Dispose();
                    loExchparaspmsresults = null;
                    loResultsetdataset01.Dispose();
                    loResultsetdataset01 = null;
                    return (null);
                }
                lcExchangepath = string.Empty;
                // With folder F ending in a separator, code T7, month 3 and day 5, "export" gives
                // F + "PMSBookT7" + separator + "PMSBOOK0305.txt"; any other operation gives the
                // same name ending in .csv.
                if (tcOperation.Trim() == "export")
                    lcExchangepath = lcFilepath + "PMSBook" + lcTransorgcode.Trim() + Path.DirectorySeparatorChar + "PMSBOOK" + tdTransactiondate.ToString("MMdd") + ".txt";
                else
                    lcExchangepath = lcFilepath + "PMSBook" + lcTransorgcode.Trim() + Path.DirectorySeparatorChar + "PMSBOOK" + tdTransactiondate.ToString("MMdd") + ".csv";
                // Creates the PMSBook subfolder if needed. StreamWriter then overwrites an
                // existing file, so a second export for the same code and month-day replaces the
                // first.
                Directory.CreateDirectory(Path.GetDirectoryName(lcExchangepath));
                loTextstreamwriter = new StreamWriter(lcExchangepath);
                loTextstreamwriter.WriteLine("P01,Pssmber,AccountCode,Amount,TransactionDate");
                // Each row is the trimmed transferor code followed by the trimmed inspdat, code
                // and oinspectorname of that XML row. An empty table yields a file holding only
                // the header.
                for (var i = 0; i <= (loResultsetdataset01.Rows.Count - 1); i++)
                    loTextstreamwriter.WriteLine(lcTransorgcode.Trim() + "," + Convert.ToString(loResultsetdataset01.Rows[i]["inspdat"]).Trim() + "," +
                    Convert.ToString(loResultsetdataset01.Rows[i]["code"]).Trim() + "," + Convert.ToString(loResultsetdataset01.Rows[i]["oinspectorname"]).Trim());
                loTextstreamwriter?.Close();
                // tcExportfile is set only after the writer is closed, so the returned path points
                // to a flushed, complete file.
                tcExportfile = lcExchangepath;
                loTextstreamwriter?.Dispose();
                loTextstreamwriter = null;
                loDataExportparameters.Dispose();
                loDataExportparameters = null;
                loExchparaspmsresults?.Dispose();
                loExchparaspmsresults = null;
                loResultsetdataset01.Dispose();
                loResultsetdataset01 = null;
                lcReturn = "OK";
            }
            catch (Exception ex)
            {
                var liLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                    if (Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                        liLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
// ReSharper disable PossibleNullReferenceException
                loLdcommon.gcErrormessage = "??????????? " + ex.Message + System.Environment.NewLine +
                                            "??????????? Last function executed ( " + MethodBase.GetCurrentMethod().Name +
                                            " which at line ( " + liLinenumber;
                // Logs the method name, stack trace and built message together with the firm
                // number and user id from loLdcommon.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, "");
// ReSharper restore PossibleNullReferenceException
                if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                lcReturn = null;
            }
            finally
            {
                // Runs after every return, including the early ones inside try. Disposing the
                // writer again after Close does nothing more. The caller's connection and adapter
                // are disposed and cleared, so loLdcommon needs a new connection before reuse.
                loTextstreamwriter?.Dispose();
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
            return (lcReturn);
        }
        /// <summary>
        /// Writes each XML row as one comma-separated line, without a header, into a file named
        /// after the user and today's date. No database query is made here; the connection is only
        /// checked, then disposed in the finally block. Returns "OK" with tcExportfile set, or
        /// null.
        /// </summary>
        public string ExportInspBookofAccounts(ldclasslibrary loLdcommon, string tcFilepath, string tcXmlfilename, out string tcExportfile)
        {
            tcExportfile = null;
            var loResultsetdataset01 = new DataTable();
            StreamWriter loTextstreamwriter = null;
            string lcFilepath, lcExchangepath, lcReturn;

            try
            {
                lcFilepath = string.Empty;
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "You must open the connection before call this method." +
                                                System.Environment.NewLine;
                    return (null);
                }
                if (Environment.Is64BitOperatingSystem)
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Can not run the Oracle Oledb driver in WOW64." +
                                                    System.Environment.NewLine;
                        if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                        return (null);
                    }
                if (!File.Exists(tcXmlfilename))
                {
                    loLdcommon.gcErrormessage = "Can not open the XML scheme ( " + tcXmlfilename.Trim() + " )." +
                                                System.Environment.NewLine;
                    if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                    loResultsetdataset01 = null;
                    return (null);
                }
                loResultsetdataset01.ReadXml(tcXmlfilename);
                if (tcFilepath.Trim() == "") lcFilepath = Path.GetTempPath();
                else lcFilepath = tcFilepath.Trim();

                // The name joins the trimmed user id with the current local date as day, month and
                // four-digit year without separators. Repeated exports by one user on one day
                // therefore overwrite the same file, and a supplied folder needs a trailing
                // separator.
                lcExchangepath = lcFilepath + "ExpInspBookOfAccounts" + loLdcommon.gcUserid.Trim() + "_" + DateTime.Now.ToString("ddMMyyyy") + ".txt";
                loTextstreamwriter = new StreamWriter(lcExchangepath);
                // Field order: inspdat and efdate as MM/dd/yyyy in the invariant culture, then
                // entnumber through eatel trimmed, then prmday, peoday and pfday with a '.'
                // decimal point (1.5 stays "1.5"), and inspnote untrimmed last. A null or empty
                // efdate becomes an empty field. An empty or unconvertible inspdat or day value
                // throws, and the export returns null.
                for (var i = 0; i <= (loResultsetdataset01.Rows.Count - 1); i++)
                    loTextstreamwriter.WriteLine((Convert.ToDateTime(loResultsetdataset01.Rows[i]["inspdat"])).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture).Trim() + "," +
                    (string.IsNullOrEmpty(Convert.ToString(loResultsetdataset01.Rows[i]["efdate"])) ? string.Empty : (Convert.ToDateTime(loResultsetdataset01.Rows[i]["efdate"])).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture).Trim()) + "," + System.Convert.ToString(loResultsetdataset01.Rows[i]["entnumber"]).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["enname"]).Trim() + "," + System.Convert.ToString(loResultsetdataset01.Rows[i]["omname"]).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["oinsomname"]).Trim() + "," + System.Convert.ToString(loResultsetdataset01.Rows[i]["oinspectorname"]).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["eentadd"]).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["easubdst"]).Trim() + "," + System.Convert.ToString(loResultsetdataset01.Rows[i]["eaprov"]).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["eatel"]).Trim() + "," +
                    System.Convert.ToDouble(loResultsetdataset01.Rows[i]["prmday"]).ToString(CultureInfo.InvariantCulture).Trim() + "," + System.Convert.ToDouble(loResultsetdataset01.Rows[i]["peoday"]).ToString(CultureInfo.InvariantCulture).Trim() + "," + System.Convert.ToDouble(loResultsetdataset01.Rows[i]["pfday"]).ToString(CultureInfo.InvariantCulture).Trim() + "," +
                    System.Convert.ToString(loResultsetdataset01.Rows[i]["inspnote"]));
                // Closing flushes the file before its path is handed back in tcExportfile.
                loTextstreamwriter?.Close();
                loTextstreamwriter?.Dispose();
                loResultsetdataset01?.Dispose();
                loResultsetdataset01 = null;
                tcExportfile = lcExchangepath;
                lcReturn = "OK";
            }
            catch (Exception ex)
            {
                // Same line-number extraction as in benzerofileexport: the first ":line N" in the
                // stack trace, or 0 when none is present.
                var liLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                    if (Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                        liLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                // ReSharper disable PossibleNullReferenceException
                loLdcommon.gcErrormessage = "??????????? " + ex.Message + Environment.NewLine +
                                            "??????????? Last function executed ( " + MethodBase.GetCurrentMethod().Name +
                                            " which at line ( " + liLinenumber;
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, "");
                // ReSharper restore PossibleNullReferenceException
                if (loLdcommon.gcConn.State == ConnectionState.Open) loLdcommon.gcConn.Close();
                lcReturn = null;
            }
            finally
            {
                // As in benzerofileexport, the connection and adapter on loLdcommon are disposed
                // and cleared whichever path the method took.
                loTextstreamwriter?.Dispose();
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
            return (lcReturn);
        }
    }
}
