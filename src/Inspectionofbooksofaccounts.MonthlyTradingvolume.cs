/*
 * Fills a DataTable from Oracle by assembling one long query out of StringTable resource strings
 * and running it on the connection held by the caller's context object, returning null on any
 * failure. The method first rejects a closed connection or a 32-bit process on a 64-bit OS, then
 * derives a branch condition from the login settings on the context. A preliminary query only
 * decides whether a 1 or a 0 is written into later blocks of the main query, while the firm
 * number, the branch condition, optional date bounds and an optional exchange filter are spliced
 * into several blocks. Success notes and error text both come back through gcErrormessage. Every
 * path ends with the adapter and connection disposed and set to null, so the caller needs a new
 * open connection before calling again.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using BLL;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// All inputs and outputs besides the arguments travel through loLdcommon: the connection,
        /// firm number, user id, branch settings, the data adapter, and gcErrormessage.
        /// </summary>
        public DataTable getMonthlyTradingvolume(int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, Ldcommon.ldclasslibrary loLdcommon)
        {
            // The table is returned only on success; every failure path returns null and leaves
            // the reason in gcErrormessage.
            DataTable dtSubInfo = new DataTable();
            // SQL is declared outside the try so the catch block can pass whatever text was built
            // so far to the error log.
            string SQL = string.Empty;
            try
            {
                // This early return still runs the finally block, so gcConn ends up disposed and
                // null here too.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }
                // Only a 32-bit process on a 64-bit OS is rejected; a 32-bit OS passes this check.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if ((loLdcommon.gcConn.State == ConnectionState.Open))
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                // If the branch checks below are not met, lcBranchcondition stays empty and
                // nothing is spliced into the query after the branch-condition prefixes.
                string lcBranchcondition = "";
                string lcFilterstring = "";
                // Branch filtering applies only when the first character of gcBranchid equals
                // resource 326 and the whole id differs from resource 329.
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326))
                {
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // With gnSubho set to 1 the condition is built from the sub-branch list or
                        // from the user; otherwise it names the single gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int i = 0;
                            // Lists of at most 75 entries, and individual logins, get every code
                            // written inline; larger lists fall to the firm-and-user form in the
                            // else branch.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcBranchcondition = StringTable.GetString(340);
                                // Each code is wrapped between resource 355 and resource 386.
                                // Resource 391 goes between entries, and a blank next entry
                                // appends resource 400 and stops the loop, so for ["A","B",""] the
                                // loop writes A, a separator, then B and the closing text.
                                for (i = 0; i <= (loLdcommon.gaSubbranchho.Length) - 1; i++)
                                {
                                    lcBranchcondition = lcBranchcondition + StringTable.GetString(355) + loLdcommon.gaSubbranchho[i] + StringTable.GetString(386);
                                    if ((i + 1) <= (loLdcommon.gaSubbranchho.Length) - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcBranchcondition = lcBranchcondition + StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcBranchcondition = lcBranchcondition + StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                }

                                if (((((loLdcommon.gnFamilyfilter == 1) || (loLdcommon.gnSubFamilyfilter == 1)) || (loLdcommon.gnDealerfilter == 1)) || (loLdcommon.gnTeamleaderfilter == 1)) || (loLdcommon.gnRelationshipfilter == 1) || (loLdcommon.gnIntroducerfilter == 1) || (loLdcommon.gnCurDealerfilter == 1))
                                {
                                    i = 0;

                                    lcFilterstring = lcFilterstring + StringTable.GetString(403);
                                    for (i = 0; i <= (loLdcommon.gaSubbranchcode.Length) - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);

                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            lcFilterstring = lcFilterstring + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        if ((i + 1) <= (loLdcommon.gaSubbranchcode.Length) - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcFilterstring = lcFilterstring + StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcFilterstring = lcFilterstring + StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For long lists the condition names no codes; it carries the firm
                                // number and user id instead, between resources 899, 972 and 386.
                                lcBranchcondition = StringTable.GetString(727);
                                lcBranchcondition = lcBranchcondition + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
                                lcBranchcondition = lcBranchcondition + StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // The branch code is written inline between resources 1118 and 1157.
                            lcBranchcondition = StringTable.GetString(1118) + loLdcommon.gcBranchcode + StringTable.GetString(1157);
                        }

                    }
                }
                DataTable dtCheck = new DataTable();

                // This preliminary query runs before the main text is built; only whether it
                // returns any rows is used afterwards.
                SQL = StringTable.GetString(197210);
                SQL += StringTable.GetString(197267);
                SQL += StringTable.GetString(197282);
                loLdcommon.moDataadapter = new OracleDataAdapter(SQL, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(dtCheck);
                // lbresultnull is true when the check returned no rows, and that later writes 0
                // rather than 1 into the query.
                bool lbresultnull = (dtCheck.Rows.Count == 0);

                SQL = string.Empty;
                SQL += StringTable.GetString(163558);
                SQL += StringTable.GetString(197389);
                SQL += StringTable.GetString(197498);
                SQL += StringTable.GetString(167087);
                SQL += StringTable.GetString(197611);
                // The firm number is written inline between resource 197662 and resource 386.
                SQL = SQL + StringTable.GetString(197662) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                SQL += StringTable.GetString(168243);
                SQL += StringTable.GetString(168330);
                // This block takes the branch condition exactly as built above.
                SQL = SQL + StringTable.GetString(197741) + lcBranchcondition;
                SQL += StringTable.GetString(168704);
                SQL += StringTable.GetString(168783);

                // A tnEntiredates value of 0 adds start and end bounds; any other value leaves the
                // dates out, so the block is not limited by date.
                if (tnEntiredates == 0)
                {
                    // Both dates are formatted with the format string held in resource 2174 and
                    // closed with resource 159907.
                    SQL = SQL + StringTable.GetString(168921) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    SQL = SQL + StringTable.GetString(169006) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                // A null or empty filter adds nothing; otherwise each occurrence of resource
                // 160062 in it is replaced with resource 160065 before it is spliced in.
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    SQL = SQL + StringTable.GetString(169091) + tcExchangefilter.Replace(StringTable.GetString(160062), StringTable.GetString(160065)) + StringTable.GetString(138991);
                }

                SQL += StringTable.GetString(5056);
                SQL += StringTable.GetString(197895);
                SQL += StringTable.GetString(197988);
                SQL += StringTable.GetString(169609);
                SQL += StringTable.GetString(198081);
                SQL += StringTable.GetString(198196);
                SQL += StringTable.GetString(176007);
                SQL += StringTable.GetString(176082);
                SQL += StringTable.GetString(176131);
                SQL += StringTable.GetString(176263);
                SQL += StringTable.GetString(113878);
                SQL += StringTable.GetString(176358);
                SQL += StringTable.GetString(176488);
                SQL += StringTable.GetString(198315);
                SQL = SQL + StringTable.GetString(198376) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                SQL += StringTable.GetString(198457);
                SQL += StringTable.GetString(178193);
                // This block uses the branch condition with resource 5026 rewritten to resource
                // 5039, and its date and exchange pieces come from different resource keys than
                // the block above.
                SQL = SQL + StringTable.GetString(198546) + lcBranchcondition.Replace(StringTable.GetString(5026), StringTable.GetString(5039));
                SQL += StringTable.GetString(178430);
                SQL += StringTable.GetString(178511);

                if (tnEntiredates == 0)
                {
                    SQL = SQL + StringTable.GetString(178651) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    SQL = SQL + StringTable.GetString(178738) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    // This exchange filter swaps resource 160062 for resource 163332, not the
                    // replacement used in the other block.
                    SQL = SQL + StringTable.GetString(178825) + tcExchangefilter.Replace(StringTable.GetString(160062), StringTable.GetString(163332)) + StringTable.GetString(138991);
                }

                // The blocks that follow repeat the firm, branch, date and exchange pieces of the
                // two blocks above, in the same order.
                SQL += StringTable.GetString(178892);
                SQL += StringTable.GetString(198694);
                SQL += StringTable.GetString(198791);
                SQL += StringTable.GetString(169609);
                SQL += StringTable.GetString(198888);
                SQL += StringTable.GetString(198999);
                SQL += StringTable.GetString(199114);
                SQL += StringTable.GetString(199241);
                SQL = SQL + StringTable.GetString(197662) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                SQL += StringTable.GetString(168243);
                SQL += StringTable.GetString(168330);
                SQL = SQL + StringTable.GetString(197741) + lcBranchcondition;
                SQL += StringTable.GetString(168704);
                SQL += StringTable.GetString(168783);

                if (tnEntiredates == 0)
                {
                    SQL = SQL + StringTable.GetString(168921) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    SQL = SQL + StringTable.GetString(169006) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    SQL = SQL + StringTable.GetString(169091) + tcExchangefilter.Replace(StringTable.GetString(160062), StringTable.GetString(160065)) + StringTable.GetString(138991);
                }
                // The flag from the check query is appended here; for example, if the check
                // returned 3 rows, lbresultnull is false and "1" follows resource 199340.
                SQL = SQL + StringTable.GetString(199340) + (!lbresultnull ? 1 : 0).ToString();

                SQL += StringTable.GetString(5056);
                SQL += StringTable.GetString(197895);
                SQL += StringTable.GetString(197988);
                SQL += StringTable.GetString(169609);
                SQL += StringTable.GetString(198081);
                SQL += StringTable.GetString(198196);
                SQL += StringTable.GetString(176007);
                SQL += StringTable.GetString(176082);
                SQL += StringTable.GetString(176131);
                SQL += StringTable.GetString(176263);
                SQL += StringTable.GetString(113878);
                SQL += StringTable.GetString(176358);
                SQL += StringTable.GetString(176488);
                SQL += StringTable.GetString(199383);
                SQL = SQL + StringTable.GetString(198376) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                SQL += StringTable.GetString(198457);
                SQL += StringTable.GetString(178193);
                SQL = SQL + StringTable.GetString(198546) + lcBranchcondition.Replace(StringTable.GetString(5026), StringTable.GetString(5039));
                SQL += StringTable.GetString(178430);
                SQL += StringTable.GetString(178511);

                if (tnEntiredates == 0)
                {
                    SQL = SQL + StringTable.GetString(178651) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    SQL = SQL + StringTable.GetString(178738) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    SQL = SQL + StringTable.GetString(178825) + tcExchangefilter.Replace(StringTable.GetString(160062), StringTable.GetString(163332)) + StringTable.GetString(138991);
                }
                // This second block ends with the same flag, so both repeated blocks see the same
                // value.
                SQL = SQL + StringTable.GetString(199340) + (!lbresultnull ? 1 : 0).ToString();

                // These closing resource strings finish the statement after the last block.
                SQL += StringTable.GetString(178892);
                SQL += StringTable.GetString(198694);
                SQL += StringTable.GetString(199488);
                SQL += StringTable.GetString(199587);
                SQL += StringTable.GetString(199654);
                SQL += StringTable.GetString(199725);
                SQL += StringTable.GetString(199820);
                SQL += StringTable.GetString(199871);
                SQL += StringTable.GetString(199910);
                SQL += StringTable.GetString(199973);
                SQL += StringTable.GetString(200036);
                SQL += StringTable.GetString(200063);
                SQL += StringTable.GetString(200114);

                loLdcommon.moDataadapter = new OracleDataAdapter(SQL, loLdcommon.gcConn);
                // Only this fill produces the returned rows; the check table is kept separately
                // and disposed below.
                loLdcommon.moDataadapter.Fill(dtSubInfo);


                // On success gcErrormessage holds a note made of resource 13626 and the row count
                // rather than an error.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + dtSubInfo.Rows.Count.ToString();
                if ((loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcConn.Close();
                }
                SQL = null;
                dtCheck?.Dispose();
                dtCheck = null;
                return dtSubInfo;
            }
            catch (Exception ex)
            {
                int lnLineno = 0;
                // lnLineno stays 0 unless the stack trace matches the pattern in resource 13633 at
                // a position after the start; then the text from six characters past the first
                // occurrence of resource 13644 to the end is converted to a number.
                if (Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633)))
                {
                    if ((Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Captures[0].Index) > 0)
                    {
                        lnLineno = Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6));
                    }
                }
                // The message joins the exception text, the method name and the line number, and
                // the same text is passed to the error log below.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLineno.ToString();

                if ((loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcConn.Close();
                }

                // The log entry joins the user id and login IP address into one field and also
                // records the SQL built up to the failure.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, SQL);
                return null;
            }
            finally
            {
                // This block runs on every path, including the early returns, so afterwards the
                // caller's adapter and connection are both null.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
