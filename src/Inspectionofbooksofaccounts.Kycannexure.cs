/*
 * Runs an Oracle query that fills the KYC Annexure dropdown and returns the rows as a DataTable,
 * or null on any failure. The method first checks that the caller's connection is open and that
 * the process is 64-bit on a 64-bit OS. It then builds optional branch restrictions from the
 * session state on loLdcommon. Next it joins many resource-table SQL fragments around the firm
 * number, the exchange filter and those restrictions. Results and errors both come back through
 * loLdcommon.gcErrormessage. The finally block disposes loLdcommon.gcConn and
 * loLdcommon.moDataadapter and sets both to null, so each call needs a newly assigned open
 * connection.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Text.RegularExpressions;
namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>Binding dropdhown of KYC Annexure</summary>
        public System.Data.DataTable getKycannexure(string tcExchangefilter, Ldcommon.ldclasslibrary loLdcommon)
        {
            // lcSqlcmd is declared outside the try so the catch block can pass the partly built
            // SQL to the error log.
            System.Data.DataTable dtCombo = new DataTable(); string lcSqlcmd = string.Empty;
            try
            {
                // The connection must already be open, because this method never opens it. Even on
                // this early return the finally block still disposes the connection and clears it.
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = Resources.StringTable.GetString(1);
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused. The connection is closed before
                // returning null with the resource message.
                if (Environment.Is64BitOperatingSystem && (Environment.Is64BitProcess == false))
                {
                    loLdcommon.gcErrormessage = Resources.StringTable.GetString(205);
                    if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                    return null;
                }
                // lcfilter holds the branch restriction and lcfilter6 a second restriction on code
                // columns. Both stay empty when no restriction applies, so appending them later
                // adds nothing to the SQL.
                string lcfilter = "", lcfilter6 = "";
                // Branch filtering applies only to branch ids starting with "I", apart from HO001.
                // An empty gcBranchid makes Substring throw, which ends in the catch block and a
                // null result.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "I")
                {
                    if (loLdcommon.gcBranchid != "HO001")
                    {
                        // With gnSubho set, the restriction comes from the sub-branch arrays.
                        // Otherwise a single-branch filter on gcBranchcode is built.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int I = 0;
                            // Lists of up to 75 sub-branches, or any list when gnIndividuallogin
                            // is 1, are written inline as an IN list. Longer lists fall to the
                            // firm-and-user filter in the else branch.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcfilter = " AND TRIM(BRANCHID) IN (";
                                for (I = 0; I <= loLdcommon.gaSubbranchho.Length - 1; I++)
                                {
                                    // Each entry is wrapped between resource fragments 13738 and
                                    // 386. Fragment 391 is added only when a non-blank entry
                                    // follows. A blank next entry closes the list and stops the
                                    // loop, so trailing blanks are dropped. For example,
                                    // {"A","B",""} gives A, separator, B, ")" and then the loop
                                    // stops.
                                    lcfilter = lcfilter + Resources.StringTable.GetString(13738) + loLdcommon.gaSubbranchho[I] + Resources.StringTable.GetString(386);
                                    if ((I + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
                                    { if (loLdcommon.gaSubbranchho[I + 1].Trim() != string.Empty) { lcfilter += Resources.StringTable.GetString(391); } else { lcfilter += ")"; break; } }
                                    else { lcfilter += ")"; }
                                }
                                // If any one of these seven flags is set, a second list is built
                                // from gaSubbranchcode, separate from the branch IN list.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1
                                    || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    I = 0;
                                    // Fragment 403 opens the second list. Its entries use the same
                                    // separator and closing rules as the branch list above.
                                    lcfilter6 += Resources.StringTable.GetString(403);
                                    for (I = 0; I <= loLdcommon.gaSubbranchcode.Length - 1; I++)
                                    {

                                        // The first set flag picks the column, in the order
                                        // family, sub-family, dealer, current dealer, team leader,
                                        // introducer. That order differs from the flag order in
                                        // the condition above. When only gnRelationshipfilter is
                                        // set, the final else uses BRANCHCODE.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        { lcfilter6 = lcfilter6 + "OWNERCODE2='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        { lcfilter6 = lcfilter6 + "OWNERCODE3='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        { lcfilter6 = lcfilter6 + "OWNERCODE4='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        { lcfilter6 = lcfilter6 + "CURRENTDEALER='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        { lcfilter6 = lcfilter6 + "teamleader='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        { lcfilter6 = lcfilter6 + "introducercode='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }
                                        else
                                        { lcfilter6 = lcfilter6 + "BRANCHCODE='" + loLdcommon.gaSubbranchcode[I] + Resources.StringTable.GetString(386); }

                                        // Same rule as the branch list: add a separator before a
                                        // non-blank next code, and close and stop at a blank one
                                        // or at the array end.
                                        if ((I + 1) <= (loLdcommon.gaSubbranchcode.Length - 1))
                                        { if (loLdcommon.gaSubbranchcode[I + 1].Trim() != string.Empty) { lcfilter6 += Resources.StringTable.GetString(391); } else { lcfilter6 += ")"; break; } }
                                        else { lcfilter6 += ")"; }
                                    }
                                }
                            }
                            else
                            {

                                // For larger sub-branch sets, the codes are not listed. The filter
                                // is built from resource fragments around gcFirmnumber and
                                // gcUserid.
                                lcfilter = Resources.StringTable.GetString(13771);
                                lcfilter = lcfilter + Resources.StringTable.GetString(899) + loLdcommon.gcFirmnumber + Resources.StringTable.GetString(972) + loLdcommon.gcUserid + Resources.StringTable.GetString(386);
                                lcfilter += Resources.StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // A login that is not sub-HO gets a filter on its own gcBranchcode
                            // only.
                            lcfilter = Resources.StringTable.GetString(13945) + loLdcommon.gcBranchcode + Resources.StringTable.GetString(1157);
                        }
                    }
                }


                #region OracleSQL
                // The query is the fragments below joined in fixed order, each one continuing the
                // last, so reordering or removing any of them changes the SQL. Fragment pairs
                // 267061/267086 and the single fragment 267488 each appear twice.
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265227);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265348);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265425);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265502);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265621);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265722);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265817);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(265912);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266007);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266159);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266250);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266361);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266458);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266551);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266632);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266707);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266818);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266919);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(266988);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267061);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267086);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267232);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267287);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267437);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267488);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267628);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267691);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267734);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267787);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267061);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267086);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267830);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268046);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268220);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268402);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268552);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268770);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(268944);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(267488);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269114);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269322);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269492);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269541);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269666);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269717);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269762);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269855);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(269956);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270029);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270094);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270131);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270271);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270374) + loLdcommon.gcFirmnumber + Resources.StringTable.GetString(386);
                // Before insertion, every occurrence of fragment 160062 in tcExchangefilter is
                // replaced with fragment 270562. A null tcExchangefilter throws and ends in the
                // catch block.
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270471) + tcExchangefilter.Replace(Resources.StringTable.GetString(160062), Resources.StringTable.GetString(270562)) + Resources.StringTable.GetString(270631);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270640);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270765) + loLdcommon.gcFirmnumber + Resources.StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270822);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(270939);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271052);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271171);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271282);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271387);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271484);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271585);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271678);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271777);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271868);
                // The branch restrictions from above are appended after fragment 271949. When both
                // are empty, the query has no branch restriction.
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(271949) + lcfilter + lcfilter6; // BRANCH FILTER
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(163495);
                lcSqlcmd = lcSqlcmd + Resources.StringTable.GetString(272044);
                #endregion
                // The adapter is stored on loLdcommon rather than in a local, and the finally
                // block disposes it from there.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcmd, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(dtCombo);
                // On success gcErrormessage carries a row-count text such as "Record found:12",
                // not an error. Callers must tell the two apart by the return value, not by
                // whether the message is empty.
                loLdcommon.gcErrormessage = "Record found:" + dtCombo.Rows.Count.ToString();
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) { loLdcommon.gcConn.Close();    }
                lcSqlcmd = null;
                return dtCombo;
            }
            catch (Exception ex)
            {
                int lnlinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line\s\d+$"))
                {
                    if (Regex.Match(ex.StackTrace, @":line\s\d+$").Index > 0)
                    {
                        lnlinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }
                // The message joins the exception text, the method name and the line number with
                // no separator before "Line No:". This replaces any earlier message.
                loLdcommon.gcErrormessage = "Exception:" + ex.Message + Environment.NewLine + "Method :" + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No:" + lnlinenumber.ToString();
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // The log receives the method name, stack trace, message, firm number, user id
                // joined directly with the login IP, and the SQL built up to the failure.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcmd);
                return null;
            }
            finally
            {
                // This runs on every exit, including the early null returns. Afterwards both the
                // adapter and the caller's connection are disposed and set to null on loLdcommon.
                loLdcommon.moDataadapter?.Dispose(); loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose(); loLdcommon.gcConn = null;
            }
        }
    }
}
