/*
 * Runs a date-ranged query and returns its rows as a DataTable, or null on failure. It uses the
 * same shared loLdcommon state as the turnover query: the open gcConn, the branch and filter
 * settings, gcErrormessage for status and moDataadapter for the adapter. The SQL is stitched
 * together from StringTable fragments through AppendSql. Branch and sales-filter clauses are
 * inserted after the firm-number condition, and two fragment pairs are switched by
 * tnAngleselection. All values, including firm, user and branch codes, are placed directly into
 * the text, and no bind parameters are added. The finally block disposes and nulls the adapter and
 * gcConn on every path.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Ldcommon;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// tnAngleselection equal to 1 picks one fragment at each of two switch points, and any
        /// other value picks the others. Null is returned after setting gcErrormessage when the
        /// connection is closed, when a 32-bit process runs on a 64-bit OS, or on any exception.
        /// </summary>
        public DataTable getUccmodificationinformation(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon, Int32 tnAngleselection)
        {
            DataTable loDatatable = new DataTable();
            string lcSql = String.Empty;
            try
            {
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1); // Db connection fail
                    return null;
                }

                // The connection is closed and null is returned before any SQL is built when a
                // 32-bit process runs on a 64-bit OS.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = StringTable.GetString(205); // This program should be run under x64 mode
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Both stay empty unless the branch id starts with ^ and differs from the
                // StringTable 329 value; an empty gcBranchid throws in Substring and ends in the
                // catch block.
                string lcSubsql2 = "";
                string lcSubsql3 = "";
                if (loLdcommon.gcBranchid.Substring(0, 1) == "^")
                {
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        if (loLdcommon.gnSubho == 1) //HO지정점인 경우
                        {
                            // At most 75 sub-branches, or individual login, gives an explicit list
                            // of branch codes; otherwise the condition is built from the firm
                            // number and user id.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSubsql2 = "AND (a.ucm_opn_br_cde IN (";
                                // Each entry is wrapped in asc_hex and followed by StringTable
                                // fragment 386, and entries are separated by commas. Fragment 400
                                // closes the list at the last entry, or before a blank next entry,
                                // which also ends the loop. For {"A",""}, only A is emitted before
                                // the closing fragment.
                                for (int lni = 0; lni <= loLdcommon.gaSubbranchho.Length - 1; lni++) //하위지점
                                {
                                    lcSubsql2 = lcSubsql2 + "' '|| TRIM(asc_hex('" + loLdcommon.gaSubbranchho[lni] + StringTable.GetString(386);
                                    if (lni + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[lni + 1].Trim() != String.Empty)
                                        {
                                            lcSubsql2 += ",";
                                        }
                                        else
                                        {
                                            lcSubsql2 += StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSubsql2 += StringTable.GetString(400);
                                    }
                                }
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1
                                        || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1) //직원계좌 조회,영업가족 조회
                                {
                                    // The list always opens with the fixed '0_' entry, then adds
                                    // one asc_hex term per gaSubbranchcode entry.
                                    lcSubsql3 = "AND nvl(loan.ln_sph_no,loan.ln_bp_stf_no)  IN ('0_'"; //자기 계좌일 경우 조회 가능
                                    // The first set flag wins, in the order family, sub-family,
                                    // dealer, current dealer, team leader, introducer, with
                                    // relationship as the fallback. The branches differ only in
                                    // the literal written before each code: family and introducer
                                    // write the same text, and so do dealer and relationship.
                                    for (int lni = 0; lni <= loLdcommon.gaSubbranchcode.Length - 1; lni++) //HO지정점의 하위지점
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1) //영업가족일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex(' "
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1) //소속조직계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex(' _"
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1) //딜러 계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex('"
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1) //소속딜러계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex('_"
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1) //팀장 계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex('_ _"
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1) //영업가족 계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex(' "
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        else //협조딜러 계좌일 경우
                                        {
                                            lcSubsql3 = lcSubsql3 + "||' '' ''||asc_hex('"
                                                            + loLdcommon.gaSubbranchcode[lni] + StringTable.GetString(386);
                                        }
                                        // Same ending rule as the branch loop: a comma if a
                                        // non-blank entry follows, otherwise fragment 400,
                                        // breaking early on a blank.
                                        if (lni + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[lni + 1].Trim() != String.Empty)
                                            {
                                                lcSubsql3 += ",";
                                            }
                                            else
                                            {
                                                lcSubsql3 += StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcSubsql3 += StringTable.GetString(400);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Too many sub-branches without individual login: the branch
                                // condition is built from gcFirmnumber and gcUserid instead of a
                                // list.
                                lcSubsql2 = "AND (lt2.lntbrnchtrnsctn2_branch_cde IN (";
                                lcSubsql2 = lcSubsql2 + "RJUST(rtrim(ltrim(RAWCONCAT('" + loLdcommon.gcFirmnumber + "', ";
                                lcSubsql2 = lcSubsql2 + "asc_hex('" + loLdcommon.gcUserid + StringTable.GetString(386);

                                lcSubsql2 += "'') ";
                            }
                        }
                        else
                        {
                            // Not a sub-HO user: only the user's own branch code is matched.
                            lcSubsql2 = "AND (lt2.lntbrnchtrnsctn2_branch_cde IN ('" + loLdcommon.gcBranchcode + "','') ";
                        }
                    }
                }
                lcSql = String.Empty;
                // Fixed head of the query; the fragment ids must stay in this order.
                lcSql = AppendSql(lcSql, 624519, 624570, 624710, 624850, 624947, 625079, 625211, 625288, 625383, 625488, 625613);
                // Both dates are formatted with the pattern held in StringTable entry 2174, but
                // are closed by different fragments, 2195 and 75756.
                lcSql = lcSql + StringTable.GetString(625696) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcSql = lcSql + StringTable.GetString(625828) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(75756);
                // The firm-number condition comes right before the branch and filter clauses,
                // which are empty strings for users outside the ^ branch path.
                lcSql = lcSql + StringTable.GetString(625960) + loLdcommon.gcFirmnumber + StringTable.GetString(386) + lcSubsql2 + lcSubsql3;
                lcSql = AppendSql(lcSql, 626075, 626227, 626371, 626392, 626441, 626502, 626708, 626771, 626822,
                                   626877, 626946, 627005, 627118, 627231, 627403, 627518, 627621, 627728);
                // First switch on tnAngleselection. The second switch below tests the same value,
                // so both choices always move together.
                if (tnAngleselection == 1)
                {
                    lcSql += StringTable.GetString(627841);
                }
                else
                {
                    lcSql += StringTable.GetString(627968);
                }
                lcSql = AppendSql(lcSql, 628134, 628209, 628294, 628377, 628476, 628664, 628779, 628890, 628985,
                                   629072, 629177, 629325, 629446, 629545, 629644, 629767, 629866, 630026,
                                   630125, 630244, 630321, 630398, 630530, 630657, 630762, 630922, 631078,
                                   631179, 631337, 631495, 631584, 631730, 631900);
                if (tnAngleselection == 1)
                {
                    lcSql += StringTable.GetString(632042);
                }
                else
                {
                    lcSql += StringTable.GetString(632169);
                }
                lcSql = AppendSql(lcSql, 632337, 632491, 632645, 632815, 163495, 632989, 633022);

                // No parameters are added; every value is already in lcSql.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);

                // Fill leaves an already open connection open, so it is closed here and then
                // disposed in finally.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // On success gcErrormessage holds StringTable text 13626 followed by the row
                // count.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count.ToString();
                lcSql = null;
                return loDatatable;
            }
            catch (Exception ex)
            {
                Int32 lnLine = 0;
                // When the StringTable 13633 pattern matches past position 0, the line number is
                // read as the first run of digits starting six characters after the first
                // occurrence of StringTable text 13644. Otherwise lnLine stays 0.
                if (Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633)))
                {
                    if (Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        lnLine = Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }

                loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + StringTable.GetString(13704) + System.Reflection.MethodInfo.GetCurrentMethod().Name
                                          + StringTable.GetString(13723) + lnLine.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // lcSql is logged as far as it was assembled; it is still empty if the failure
                // came before query building.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.StackTrace,
                                           loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSql);
                return null;
            }
            finally
            {
                // Runs on every path, including the early returns, and leaves gcConn null, so the
                // caller must supply a new open connection for the next call.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }

        /// <summary>
        /// Appends the StringTable text for each id in argument order and returns the result; with
        /// no ids the input comes back unchanged. Strings are immutable, so callers must assign the
        /// result back, as every call here does.
        /// </summary>
        private static string AppendSql(string tcSql, params Int32[] taStringIds)
        {
            foreach (Int32 lnStringId in taStringIds)
            {
                tcSql += StringTable.GetString(lnStringId);
            }
            return tcSql;
        }
    }
}
