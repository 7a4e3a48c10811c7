/*
 * Builds one large Oracle query from numbered string-table fragments and runs it on the caller's
 * open connection, returning the filled table. The firm number, the period's start and end dates,
 * and a branch filter clause are spliced into the fragments. All context comes from the
 * ldclasslibrary argument: the connection, firm, user and branch settings, and the gcErrormessage
 * field, which receives a status code. Every path ends by disposing the adapter and the connection
 * and setting both fields to null, so each call needs a newly opened connection. Errors are
 * written to the error log together with the query text and give a null result.
 */
using System;
using System.Data;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Keeps no state of its own; the method below reads and writes only the ldclasslibrary object
    /// passed to it.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// On success it returns the table and sets gcErrormessage to "MF00|" plus the row count.
        /// It returns null with "E7000|" when the connection is not open, with "E707203|" for a
        /// 32-bit process on a 64-bit OS, and with an "E7000007208" message after an exception.
        /// </summary>
        public DataTable getcategorycountdetails(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon)
        {
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch block can pass the query built so far to the
            // error log.
            string lcSqlstr = string.Empty;
            try
            {
                // The finally block still runs after this early return, so even a connection that
                // is not open is disposed and gcConn becomes null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "E7000|";
                    return null;
                }
                // Only a 32-bit process on a 64-bit OS is rejected; a 32-bit OS passes straight
                // through.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "E707203|";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Stays empty unless the branch id starts with "6" and is not "6A"; an empty
                // filter adds nothing where it is spliced in below.
                string lcSubbranc = "";
                bool lbBranchbind = false;
                // Sub-SubBranch Hierarchy
                if (loLdcommon.gcBranchid.Substring(0, 1) == "6")
                {
                    if (loLdcommon.gcBranchid != "6A")
                    {
                        // When gnSubho is 1, the filter is built from the gaSubbranchho entries or
                        // the firm and user; otherwise it compares against a single branch code
                        // passed as a bind parameter.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int lnArrayCnt = 0;
                            // Entries are listed inline when there are at most 75 of them or for
                            // an individual login. Otherwise the clause is composed from
                            // string-table text, the escaped firm number and the user id, without
                            // listing the entries.
                            if ((loLdcommon.gaSubbranchho.Length <= 75) || (loLdcommon.gnIndividuallogin == 1))
                            {
                                lcSubbranc = StringTable.GetString(340);
                                // Each entry is wrapped in fragment 13738 and a closing quote, and
                                // entries are joined with " union all ". The loop stops at the
                                // first blank entry. For {"A","B",""}: A is appended and " union
                                // all " added because B follows; then B is appended and the loop
                                // breaks because the next entry is blank. Only the following entry
                                // is checked, so a blank first entry is still appended.
                                for (lnArrayCnt = 0; lnArrayCnt <= (loLdcommon.gaSubbranchho.Length - 1); lnArrayCnt++)
                                {
                                    lcSubbranc = lcSubbranc + StringTable.GetString(13738) + EscapeSqlLiteral(loLdcommon.gaSubbranchho[lnArrayCnt]) + "'";
                                    // The last element has no successor, so no trailing " union
                                    // all " is written.
                                    if ((lnArrayCnt + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
                                    {
                                        if (loLdcommon.gaSubbranchho[lnArrayCnt + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranc = lcSubbranc + " union all ";
                                        }
                                        else
                                        {
                                            lcSubbranc = lcSubbranc + "";
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                lcSubbranc = StringTable.GetString(13771);
                                lcSubbranc = lcSubbranc + StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
                                lcSubbranc += StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // The bind parameter is added only when lbBranchbind is set; without
                            // it this placeholder would stay unbound.
                            lcSubbranc = "and cmm_accashaallochd.cnBranch_code = :tcBranchcode";
                            lbBranchbind = true;
                        }
                    }
                }
                // The fragments are appended in a fixed order, and each continues the text of the
                // one before, so reordering or dropping one changes the statement.
                lcSqlstr += StringTable.GetString(13986);
                lcSqlstr += StringTable.GetString(14039);
                lcSqlstr += StringTable.GetString(14134);
                lcSqlstr += StringTable.GetString(14199);
                lcSqlstr += StringTable.GetString(14226);
                lcSqlstr += StringTable.GetString(14241);
                lcSqlstr += StringTable.GetString(14286);
                lcSqlstr += StringTable.GetString(14341);
                lcSqlstr += StringTable.GetString(14398);
                lcSqlstr += StringTable.GetString(14455);
                lcSqlstr = lcSqlstr + StringTable.GetString(14512) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(14569);
                lcSqlstr += StringTable.GetString(14644);
                lcSqlstr += StringTable.GetString(14657);
                lcSqlstr += StringTable.GetString(14686);
                lcSqlstr += StringTable.GetString(14731);
                lcSqlstr += StringTable.GetString(1423);
                lcSqlstr = lcSqlstr + StringTable.GetString(14818) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcSqlstr += StringTable.GetString(14889);
                // Dates are inserted as text in "dd/MMM/yyyy" form, closed by fragment 2195. The
                // month abbreviation and the separator are the invariant culture's, whatever the
                // thread's current culture.
                lcSqlstr = lcSqlstr + StringTable.GetString(14972) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetString(2195);
                lcSqlstr = lcSqlstr + StringTable.GetString(15057) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetString(2195);
                lcSqlstr += StringTable.GetString(15142);
                lcSqlstr += StringTable.GetString(15229);
                lcSqlstr += StringTable.GetString(15324);
                lcSqlstr += StringTable.GetString(15413);
                lcSqlstr += StringTable.GetString(15490);
                lcSqlstr += StringTable.GetString(15567);
                // The branch filter is inserted with fragment 13531 replaced by 5026 here and by
                // 5039 below, and unchanged after 19706 twice further on. An empty filter stays
                // empty through Replace.
                lcSqlstr = lcSqlstr + StringTable.GetString(15644) + lcSubbranc.Replace(StringTable.GetString(13531), StringTable.GetString(5026));
                lcSqlstr += StringTable.GetString(15723);
                lcSqlstr += StringTable.GetString(15800);
                lcSqlstr += StringTable.GetString(15877);
                lcSqlstr += StringTable.GetString(15904);
                lcSqlstr += StringTable.GetString(15949);
                lcSqlstr += StringTable.GetString(16040);
                lcSqlstr = lcSqlstr + StringTable.GetString(16095) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcSqlstr += StringTable.GetString(16172);
                lcSqlstr = lcSqlstr + StringTable.GetString(16259) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetString(2195);
                lcSqlstr = lcSqlstr + StringTable.GetString(16348) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetString(2195);
                lcSqlstr += StringTable.GetString(16437);
                lcSqlstr += StringTable.GetString(16528);
                lcSqlstr = lcSqlstr + StringTable.GetString(16627) + lcSubbranc.Replace(StringTable.GetString(13531), StringTable.GetString(5039));
                lcSqlstr += StringTable.GetString(16720);
                lcSqlstr += StringTable.GetString(16795);
                lcSqlstr += StringTable.GetString(16920);
                lcSqlstr += StringTable.GetString(16939);
                lcSqlstr += StringTable.GetString(16982);
                lcSqlstr += StringTable.GetString(17116);
                lcSqlstr += StringTable.GetString(17163);
                lcSqlstr += StringTable.GetString(17266);
                lcSqlstr += StringTable.GetString(17351);
                lcSqlstr += StringTable.GetString(17402);
                lcSqlstr += StringTable.GetString(17465);
                // Fragments 17116, 17266, 17351 and 17402 recur in several runs here. Editing one
                // occurrence leaves the others as they were.
                lcSqlstr += StringTable.GetString(17116);
                lcSqlstr += StringTable.GetString(17548);
                lcSqlstr += StringTable.GetString(17266);
                lcSqlstr += StringTable.GetString(17351);
                lcSqlstr += StringTable.GetString(17402);
                lcSqlstr += StringTable.GetString(17651);
                lcSqlstr += StringTable.GetString(17740);
                lcSqlstr += StringTable.GetString(17785);
                lcSqlstr += StringTable.GetString(17266);
                lcSqlstr += StringTable.GetString(17351);
                lcSqlstr += StringTable.GetString(17402);
                lcSqlstr += StringTable.GetString(17917);
                lcSqlstr += StringTable.GetString(18014);
                lcSqlstr += StringTable.GetString(18061);
                lcSqlstr += StringTable.GetString(18146);
                lcSqlstr += StringTable.GetString(18265);
                lcSqlstr += StringTable.GetString(18376);
                lcSqlstr += StringTable.GetString(18441);
                lcSqlstr += StringTable.GetString(18550);
                lcSqlstr += StringTable.GetString(18651);
                lcSqlstr += StringTable.GetString(18756);
                lcSqlstr += StringTable.GetString(18888);
                lcSqlstr += StringTable.GetString(19015);
                lcSqlstr += StringTable.GetString(19108);
                lcSqlstr += StringTable.GetString(19231);
                lcSqlstr += StringTable.GetString(19346);
                lcSqlstr += StringTable.GetString(19431);
                lcSqlstr += StringTable.GetString(19544);
                lcSqlstr += StringTable.GetString(19603);
                lcSqlstr = lcSqlstr + StringTable.GetString(19706) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + lcSubbranc;
                lcSqlstr += StringTable.GetString(19767);
                lcSqlstr += StringTable.GetString(19840);
                lcSqlstr += StringTable.GetString(19935);
                lcSqlstr += StringTable.GetString(19960);
                lcSqlstr += StringTable.GetString(20057);
                lcSqlstr += StringTable.GetString(20068);
                lcSqlstr += StringTable.GetString(20193);
                lcSqlstr += StringTable.GetString(20232);
                lcSqlstr += StringTable.GetString(20327);
                lcSqlstr += StringTable.GetString(8155);
                lcSqlstr += StringTable.GetString(20404);
                lcSqlstr += StringTable.GetString(20459);
                lcSqlstr += StringTable.GetString(20193);
                lcSqlstr += StringTable.GetString(20534);
                lcSqlstr += StringTable.GetString(20327);
                lcSqlstr += StringTable.GetString(8155);
                lcSqlstr += StringTable.GetString(20404);
                lcSqlstr += StringTable.GetString(20629);
                lcSqlstr += StringTable.GetString(20710);
                lcSqlstr += StringTable.GetString(20749);
                lcSqlstr += StringTable.GetString(20874);
                lcSqlstr += StringTable.GetString(20953);
                lcSqlstr += StringTable.GetString(20998);
                lcSqlstr += StringTable.GetString(21055);
                lcSqlstr += StringTable.GetString(21138);
                lcSqlstr += StringTable.GetString(21294);
                lcSqlstr += StringTable.GetString(21462);
                // This run of fragments, 18014 through 19431, repeats the earlier run exactly.
                lcSqlstr += StringTable.GetString(18014);
                lcSqlstr += StringTable.GetString(18061);
                lcSqlstr += StringTable.GetString(18146);
                lcSqlstr += StringTable.GetString(18265);
                lcSqlstr += StringTable.GetString(18376);
                lcSqlstr += StringTable.GetString(18441);
                lcSqlstr += StringTable.GetString(18550);
                lcSqlstr += StringTable.GetString(18651);
                lcSqlstr += StringTable.GetString(18756);
                lcSqlstr += StringTable.GetString(18888);
                lcSqlstr += StringTable.GetString(19015);
                lcSqlstr += StringTable.GetString(19108);
                lcSqlstr += StringTable.GetString(19231);
                lcSqlstr += StringTable.GetString(19346);
                lcSqlstr += StringTable.GetString(19431);
                lcSqlstr += StringTable.GetString(21624);
                lcSqlstr += StringTable.GetString(21709);
                lcSqlstr = lcSqlstr + StringTable.GetString(19706) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + lcSubbranc;
                lcSqlstr += StringTable.GetString(19767);
                // This second block uses only the end date, unlike the earlier blocks, which take
                // both dates.
                lcSqlstr = lcSqlstr + StringTable.GetString(21875) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.GetString(2195);
                lcSqlstr += StringTable.GetString(21982);
                lcSqlstr += StringTable.GetString(19840);
                lcSqlstr += StringTable.GetString(19935);
                lcSqlstr += StringTable.GetString(19960);

                OracleCommand loCommand = new OracleCommand(lcSqlstr, loLdcommon.gcConn);
                // Matching by name lets the single tcBranchcode parameter serve every place the
                // filter text puts :tcBranchcode.
                loCommand.BindByName = true;
                if (lbBranchbind)
                {
                    loCommand.Parameters.Add(new OracleParameter("tcBranchcode", loLdcommon.gcBranchcode));
                }
                // The adapter is kept on loLdcommon so the finally block can dispose it whatever
                // path is taken.
                loLdcommon.moDataadapter = new OracleDataAdapter(loCommand);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // Closed here, then disposed in the finally block; the returned table stays usable
                // because Fill has already copied the rows.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // For example, 12 rows give "MF00|12".
                loLdcommon.gcErrormessage = "MF00|" + loDatatable.Rows.Count.ToString();
                lcSqlstr = null;
                return loDatatable;
            }
            catch (Exception ex)
            {
                int lnErrorLine = 0;
                // The line number stays 0 unless the trace contains ":line" followed by digits at a
                // position after the start. The digits of the first ":line N" are then converted.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                    {
                        lnErrorLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }
                loLdcommon.gcErrormessage = "E7000007208" + ex.Message + Environment.NewLine;
                loLdcommon.gcErrormessage += "ErrorInMethod:" + MethodBase.GetCurrentMethod().Name;
                loLdcommon.gcErrormessage += "ErrorLinenumber:" + lnErrorLine.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The user id and login IP address are joined into one argument. lcSqlstr holds
                // whatever part of the query had been built before the failure.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlstr);
                return null;
            }
            finally
            {
                // Runs on every path, including the early returns, so afterwards loLdcommon holds
                // neither an adapter nor a connection.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
