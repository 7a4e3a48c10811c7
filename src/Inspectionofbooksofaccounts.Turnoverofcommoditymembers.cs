/*
 * Runs a turnover query for commodity members over a start-to-end date range and returns the rows
 * as a DataTable, or null on any failure. It works entirely through the shared loLdcommon object:
 * it reads the open connection gcConn and the branch and filter settings, writes its status or
 * error text to gcErrormessage, and keeps the OracleDataAdapter in moDataadapter. The SQL is
 * assembled from numbered StringTable fragments, with a branch scope clause and an optional
 * sales-user clause placed before the fixed tail. Whatever the outcome, the finally block disposes
 * and nulls both moDataadapter and gcConn, so every call needs a freshly opened connection on
 * loLdcommon.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {

        /// <summary>
        /// Returns the filled table with gcErrormessage set to a row-count message. It returns null
        /// after setting gcErrormessage when the connection is not open, when a 32-bit process runs
        /// on a 64-bit OS, or when anything throws. The dates only contribute their day part,
        /// formatted as yyyyMMdd, so time of day is ignored.
        /// </summary>
        public System.Data.DataTable getturnoverofcommoditymembers(System.DateTime tdStartdate, System.DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon)
        {
            System.Data.DataTable loTable = new System.Data.DataTable();
            string lsSql = string.Empty;
            try
            {
                // Checked first so that no SQL is built without a live connection; the finally
                // block still disposes gcConn on this early return.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "65535->접속실패!!!->파워렌트프로그램을 재시작 해주세요...";
                    return null;
                }
                else
                {
                    // A 32-bit process on a 64-bit OS is refused: the connection is closed and
                    // null is returned before any query runs.
                    if ((System.Environment.Is64BitOperatingSystem == true))
                    {
                        if ((System.Environment.Is64BitProcess == false))
                        {
                            loLdcommon.gcErrormessage = "65535: 잘못된 32bit OS에서 64bit버전을 실행했으므로 js1.dll을 32bit버전으로 설치하셔야합니다.";
                            if ((loLdcommon.gcConn.State == ConnectionState.Open))
                            {
                                loLdcommon.gcConn.Close();
                            }
                            return null;
                        }
                    }
                }
                // Both clauses start empty, so users whose branch id does not start with C, and
                // the CA1 branch, get no extra scope filter. lsSalesuserwhere stays empty unless
                // the sub-HO filter path below fills it, and that also decides whether a bind
                // parameter is added later.
                string lsCustomwhere = "";
                string lsSalesuserwhere = "";
                // gcBranchid needs at least one character; an empty value throws inside the try,
                // and the method returns null through the catch block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "C")
                {
                    if (!(loLdcommon.gcBranchid == "CA1"))
                    {
                        if ((loLdcommon.gnSubho == 1))
                        {
                            int i = 0;
                            // Sub-HO users with at most 75 sub-branches, or with individual login,
                            // get an explicit branch-code IN list; otherwise the scope is narrowed
                            // to the current firm and user.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || (loLdcommon.gnIndividuallogin == 1))
                            {
                                lsCustomwhere = "  and ( A.FIRMNUMBER = B.FIRMNUMBER AND A.FIRMNUMBER = D.FIRMNUMBER and b.USERID(+)=d.userid  and (d.SUPERVISOR=c.salesuser or c.FIRMNUMBER<>d.FIRMNUMBER)  ) and d.BRANCHCODE in ( ";
                                // Builds the IN list from gaSubbranchho and stops at the first
                                // blank entry. For {"A1","B2",""}: i=0 appends 'A1' and, since
                                // "B2" is not blank, a comma; i=1 appends 'B2', sees the blank
                                // next entry, closes with ) and breaks, giving ('A1' , 'B2' ).
                                // Without a blank entry, the last element closes the list.
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lsCustomwhere = lsCustomwhere + "  " + "'" + loLdcommon.gaSubbranchho[i] + "'";
                                    if ((i + 1 <= loLdcommon.gaSubbranchho.Length - 1))
                                    {
                                        if (!(loLdcommon.gaSubbranchho[i + 1].Trim() == string.Empty))
                                        {
                                            lsCustomwhere = lsCustomwhere + " , ";
                                        }
                                        else
                                        {
                                            lsCustomwhere = lsCustomwhere + " )";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lsCustomwhere = lsCustomwhere + " )";
                                    }
                                }
                                // Any of the seven filter flags adds a clause on alias E, joined
                                // to D by user id, that ORs together one equality per entry of
                                // gaSubbranchcode.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    i = 0;
                                    // The firm number here is the :1 placeholder, bound further
                                    // down only when this clause exists.
                                    lsSalesuserwhere = lsSalesuserwhere + "   and E.FIRMNUMBER = :1  and (E.USERID = D.USERID ) AND ";
                                    lsSalesuserwhere = lsSalesuserwhere + " (  ";
                                    // Every entry is compared against the same single column: the
                                    // first flag found set in the order family, sub-family,
                                    // dealer, current dealer, team leader, introducer. The final
                                    // else is reached only for the relationship flag. The list is
                                    // closed, and cut off at a blank entry, exactly as in the
                                    // branch-code loop above.
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.FAMILYCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.SUBFAMILYCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.DEALERCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.CURDEALERCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.TEAMLEADERCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.INTRODUCERCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }
                                        else
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + "  " + "e.RELATIONSHIPCODE" + " = '" + loLdcommon.gaSubbranchcode[i] + "'" + " ";
                                        }

                                        if ((i + 1 <= loLdcommon.gaSubbranchcode.Length - 1))
                                        {
                                            if (!(loLdcommon.gaSubbranchcode[i + 1].Trim() == string.Empty))
                                            {
                                                lsSalesuserwhere = lsSalesuserwhere + " or ";
                                            }
                                            else
                                            {
                                                lsSalesuserwhere = lsSalesuserwhere + " )";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lsSalesuserwhere = lsSalesuserwhere + " )";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Too many sub-branches without individual login: a fixed
                                // StringTable clause plus the user's own firm number and user id
                                // replace the branch list.
                                lsCustomwhere = Resources.StringTable.GetString(99608);
                                lsCustomwhere = lsCustomwhere + "  and E.FIRMNUMBER = '" + loLdcommon.gcFirmnumber + "' and E.USERID = '" + loLdcommon.gcUserid + "' ";
                                lsCustomwhere = lsCustomwhere + "";
                            }
                        }
                        else
                        {
                            // Not a sub-HO user: rows are limited to the user's own branch code.
                            lsCustomwhere = "and ( a.FIRMNUMBER = b.FIRMNUMBER AND a.FIRMNUMBER = D.FIRMNUMBER and b.USERID(+)=d.userid)  and a.BRANCHCODE = " + "'" + loLdcommon.gcBranchcode + "'";
                        }
                    }
                }
                // Fragment ids in query order; repeated ids such as 3361 insert the same text
                // again. Changing the order or the values changes the SQL.
                int[] laQueryparts = { 99827, 99977, 3361, 3567, 3745, 3840, 100066, 20953, 100155, 100200, 100281,
                                       99977, 3361, 3567, 3745, 3840, 100066, 20953, 100155, 100429, 100504, 100656,
                                       3361, 3567, 3745, 3840, 100066, 100747, 87116, 100794, 100879, 100656,
                                       3361, 3567, 3745, 3840, 100066, 100747, 87116, 101029, 101106, 101163,
                                       101246, 101361, 101468, 101551, 101666 };
                // Tail fragments, appended after the scope and sales-user clauses.
                int[] laQuerytail = { 56781, 56862, 56951, 101765, 101836, 101955 };
                lsSql = string.Empty;
                foreach (int liPart in laQueryparts)
                {
                    lsSql = lsSql + Resources.StringTable.GetString(liPart);
                }
                // The firm number, start date and end date are inserted between fixed fragments;
                // the dates become eight-digit yyyyMMdd text.
                lsSql = lsSql + Resources.StringTable.GetString(56479) + loLdcommon.gcFirmnumber + Resources.StringTable.GetString(386);
                lsSql = lsSql + Resources.StringTable.GetString(56546);
                lsSql = lsSql + Resources.StringTable.GetString(56623) + tdStartdate.ToString("yyyyMMdd") + Resources.StringTable.GetString(2195);
                lsSql = lsSql + Resources.StringTable.GetString(56702) + tdEnddate.ToString("yyyyMMdd") + Resources.StringTable.GetString(2195);
                // The scope clauses go after the date range and before the tail; either may be
                // empty.
                lsSql = lsSql + lsCustomwhere + lsSalesuserwhere;
                foreach (int liPart in laQuerytail)
                {
                    lsSql = lsSql + Resources.StringTable.GetString(liPart);
                }
                // The adapter is stored on loLdcommon, so it is shared state, and the finally
                // block disposes it.
                loLdcommon.moDataadapter = new OracleDataAdapter(lsSql, loLdcommon.gcConn);
                if (lsSalesuserwhere != string.Empty)
                {
                    // ODP.NET binds by position by default, so this single value fills :1. It is
                    // added only when lsSalesuserwhere, the only text containing :1, is present.
                    loLdcommon.moDataadapter.SelectCommand.Parameters.Add("1", loLdcommon.gcFirmnumber);
                }
                loLdcommon.moDataadapter.Fill(loTable);
                // Fill leaves an already open connection open, so it is closed here before the
                // finally block disposes it.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // On success gcErrormessage carries a row-count status message rather than an
                // error.
                loLdcommon.gcErrormessage = "현재 테이블 건수->" + loTable.Rows.Count;
                lsSql = null;
                return loTable;
            }
            catch (Exception ex)
            {
                int liErl = 0;
                // Takes the first ':line N' in the stack trace, which is the innermost frame, as
                // the reported line. When the trace has no line info, or the match sits at index
                // 0, liErl stays 0.
                if ((Regex.IsMatch(ex.StackTrace, @":line [0-9]+")))
                {
                    if ((Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0))
                    {
                        liErl = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }
                loLdcommon.gcErrormessage = "ErrorMessage: " + ex.Message + Environment.NewLine + "Program: " + MethodBase.GetCurrentMethod().Name + " die near line: " + liErl;
                if ((loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcConn.Close();
                }
                // lsSql is logged as far as it was built, so an empty string means the failure
                // came before query assembly.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lsSql);
                return null;
            }
            finally
            {
                // Runs on every path, including the early returns, so gcConn is disposed and
                // nulled each time and must be reopened before the next query.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
