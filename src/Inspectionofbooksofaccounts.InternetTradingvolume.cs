/*
 * Produces one DataTable of per-client trading figures by building a long Oracle SQL statement
 * from resource string fragments and filling the table through an adapter held on the shared
 * Ldcommon object. The single public method first checks the connection and the process bitness.
 * It then turns the caller's branch and sub-branch rights into a SQL filter. That filter, the
 * quoted firm number, optional date bounds and an optional exchange filter are spliced into three
 * points of the statement. Results, error text and the connection all travel through the Ldcommon
 * instance: the method writes gcErrormessage, replaces moDataadapter, and always disposes and
 * nulls gcConn before it returns, so every call needs a freshly opened connection.
 */
using System;
using BLL;
using System.Text.RegularExpressions;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Holds no fields of its own. Everything the query needs, including the connection and the
    /// adapter, arrives on the Ldcommon argument, and every outcome goes back through that object
    /// or the return value.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {

        /// <summary>
        /// Returns the filled table on success, which may have zero rows. It returns null on a
        /// closed connection, on a 32-bit process running on a 64-bit OS, or on any exception, and
        /// the reason is then in loLdcommon.gcErrormessage. tnEntiredates 0 adds start and end date
        /// bounds, and any other value leaves the dates open. A null or empty tcExchangefilter adds
        /// no exchange condition. tnStrikepriceplusprem 1 picks one of two alternative blocks of
        /// the statement, and any other value picks the other.
        /// </summary>
        public DataTable getInternetTradingvolume(int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, Ldcommon.ldclasslibrary loLdcommon, int tnStrikepriceplusprem)
        {
            // The same instance is filled and returned, so a caller gets the columns the statement
            // selects even when no rows match.
            DataTable loDatatable = new DataTable();
            // Grows only by appending. The catch block logs whatever has been built so far, so a
            // failure part-way through the build records the partial statement.
            string lcSqlcmd = String.Empty;

            try
            {
                // The method never opens the connection itself, so the caller must pass one that
                // is already open. Returning here still runs the finally block, which disposes the
                // connection and sets gcConn to null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Server connection error, please contact helpdesk.";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected with error code 205 before any SQL
                // is built. On a 32-bit OS, or in a 64-bit process, this check passes.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Specific error: 205, please contact helpdesk.";
                        // Closed here and then disposed again by the finally block after the
                        // return.
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                            loLdcommon.gcConn.Close();
                        return null;
                    }
                }

                // lcBranchfilter is spliced into the statement at three points below and stays
                // empty when no branch restriction applies. lcBranchfilter1 is built only when one
                // of the sub-branch role flags is set, and follows lcBranchfilter at each point.
                string lcBranchfilter = "";
                string lcBranchfilter1 = "";

                // Only branch ids starting with M and not equal to MMM get a restriction; for any
                // other id both filters stay empty and the query is not narrowed by branch. An
                // empty gcBranchid makes Substring throw, and that exception lands in the catch
                // block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "M")
                {
                    if (loLdcommon.gcBranchid != "MMM")
                    {
                        // With gnSubho 1 the filter comes from the gaSubbranchho list or from a
                        // firm subquery. Any other value pins the query to the single branch in
                        // gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            // A list of up to 75 entries, or a list of any length for an
                            // individual login, becomes a literal IN list. A longer list uses the
                            // firm subquery in the else branch instead. The single | evaluates
                            // both sides, and both sides are plain field reads.
                            if (loLdcommon.gaSubbranchho.Length <= 75 | loLdcommon.gnIndividuallogin == 1)
                            {
                                lcBranchfilter = " and branch_code in(";
                                // Entries are joined with commas until the first blank entry or
                                // the last entry, where the list is closed with a parenthesis.
                                // Example with { "B1", "B2", "" }: i=0 appends 'B1' and a comma
                                // because B2 is not blank; i=1 appends 'B2', sees the blank third
                                // entry, appends " )" and breaks, giving " and branch_code in(
                                // 'B1' , 'B2'  )". { "B1", "B2" } gives the same text.
                                for (int i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcBranchfilter = lcBranchfilter + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + "' ";
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        // Because of Trim, an entry made only of spaces also
                                        // counts as the end of the list.
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcBranchfilter = lcBranchfilter + ",";
                                        }
                                        else
                                        {
                                            lcBranchfilter = lcBranchfilter + " )";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchfilter = lcBranchfilter + " )";
                                    }
                                }

                                // When any one of the seven role flags is set, the codes in
                                // gaSubbranchcode form the second filter. For each entry the
                                // column is chosen by the first flag found in the order family,
                                // subfamily, dealer, current dealer, team leader and introducer,
                                // which differs from the order the flags are tested in this
                                // condition.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    lcBranchfilter1 = "and (";
                                    for (int i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " family_scode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " subfamily_scode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " dealer_code = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " cur_dealer_code = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " teammgr_code = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " intro_code = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        else
                                        {
                                            // Reached only when gnRelationshipfilter is the one
                                            // flag set, because the enclosing condition requires
                                            // at least one of the seven flags.
                                            lcBranchfilter1 = lcBranchfilter1 + " account_manager = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' ";
                                        }
                                        // Uses the same rule as the branch list, with "or" in place
                                        // of the comma before each next entry that is not blank,
                                        // and a closing parenthesis at the first blank one or after
                                        // the last. Example with codes { "D1", "D2" } and only the
                                        // dealer flag set: "and ( dealer_code = 'D1'  or
                                        // dealer_code = 'D2'  )".
                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcBranchfilter1 = lcBranchfilter1 + " or ";
                                            }
                                            else
                                            {
                                                lcBranchfilter1 = lcBranchfilter1 + " )";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcBranchfilter1 = lcBranchfilter1 + " )";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a longer sub-branch list outside an individual login, the
                                // user's branches are looked up in online.firm by mother firm
                                // number and login id instead of being listed. Resource string
                                // 1033 supplies the rest of this condition, so the text here is
                                // not complete without it.
                                lcBranchfilter = "and ((( branch_id in ( Select branch_id from online.firm where  mother_firmnumber=";
                                lcBranchfilter = lcBranchfilter + "'" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + " and login_id='" + EscapeSqlLiteral(loLdcommon.gcUserid) + "' ";
                                lcBranchfilter = lcBranchfilter + StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // Without gnSubho the user sees only the one branch in gcBranchcode,
                            // quoted the same way as the list entries.
                            lcBranchfilter = " and branch_Code in ( '" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "' ) ";
                        }
                    }
                }

                // The statement is built from resource fragments in a fixed sequence. Each line
                // appends the next piece, so reordering, removing or adding a line changes the SQL
                // text. Several ids appear more than once, such as 164483, 17351, 147535 and
                // 155595. Each occurrence is a separate piece of the text, so a repeated line
                // cannot be dropped as a duplicate.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163558);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163591);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163682);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163781);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163818);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163980);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(8155);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164045);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164106);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164173);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164327);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164374);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164483);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164546);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164712);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164884);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164999);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165169);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165335);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165507);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165622);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165792);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(89827);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164483);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164546);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165853);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164884);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166019);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165169);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166183);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165507);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166349);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(165792);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166513);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(155595);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166636);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166733);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166840);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(155595);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166915);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(166733);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167012);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167087);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167212);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167331);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167467);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167611);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167767);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(167925);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168077);
                // First of six places where the quoted firm number sits between two fragments.
                // Each of them is followed by fragment 386.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168164) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168243);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168330);
                // First splice point of the branch and role filters. When the user has no branch
                // restriction this appends nothing after fragment 168468.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168468) + lcBranchfilter + lcBranchfilter1;
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168704);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(168783);
                // tnEntiredates 0 adds a start bound and an end bound. Each date is formatted with
                // the pattern from resource 2174 and followed by fragment 159907. The same pair is
                // added at each of the three splice points, so every part of the query is limited
                // to the same period.
                if (tnEntiredates == 0)
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(168921) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(169006) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                // A null or empty value means no exchange filter. The value is quoted first, then
                // one resource string in it is replaced by another, and the result is wrapped
                // between 169091 and 138991. The replacement target differs at each splice point:
                // 160065 here, 163332 and 181527 later.
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(169091) + EscapeSqlLiteral(tcExchangefilter).Replace(StringTable.GetString(160062), StringTable.GetString(160065)) + StringTable.GetString(138991);
                }
                // The first splice point ends here, and the fragments that follow do not depend on
                // any argument.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(5056);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169156);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169217);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(82977);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169278);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169442);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(20953);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169509);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169572);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169609);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169644);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169741);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(82977);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169846);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170002);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169442);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(20953);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(169509);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170164);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170233);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170385);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170434);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170549);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170616);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170842);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170980);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(171172);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(171408);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(171598);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170842);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(170980);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(171824);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(171408);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(81031);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(81104);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172060);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(113878);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172185);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172254);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172482);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172622);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172858);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(173096);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(173330);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(172482);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(173558);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(173794);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(174032);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(174266);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(174341);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(174420);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(174537);
                // tnStrikepriceplusprem 1 appends the longer of two alternative blocks, and any
                // other value appends the shorter one. Both start with 157629 and 174618 and share
                // several later fragments, so a change to the shared text has to be made in both
                // branches.
                if (tnStrikepriceplusprem == 1)
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(157629);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(174618);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(164483);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(174721);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(174867);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(174976);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175045);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175189);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(166840);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(155595);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175288);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175389);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175450);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175594);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175701);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175768);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175910);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(167012);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176007);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176082);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176131);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176263);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(113878);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176358);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176488);
                }
                else
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(157629);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(174618);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176565);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(166840);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(155595);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(175288);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176686);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(17351);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(147535);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(167012);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(176805);
                }
                // The common text resumes after either block. From here the second splice point
                // repeats the firm number, branch filter, dates and exchange filter.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(176939);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177058);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177192);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177334);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177484);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177636);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177788);
                // Second splice point for the firm number, quoted and followed by fragment 386 as
                // before.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(177934) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178015);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178104);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178193);
                // The branch filter is reused with resource 5026 replaced by 5039 in its text, so
                // this splice gets the same branch list with one piece of text swapped. An empty
                // filter stays empty.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178333) + lcBranchfilter.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + lcBranchfilter1;
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178430);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178511);
                // Same date rule and format as the first splice point, behind different leading
                // fragments.
                if (tnEntiredates == 0)
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(178651) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(178738) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                // Same exchange rule as the first splice point, but 160062 becomes 163332 here.
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(178825) + EscapeSqlLiteral(tcExchangefilter).Replace(StringTable.GetString(160062), StringTable.GetString(163332)) + StringTable.GetString(138991);
                }
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178892);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178925);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(178988);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163781);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179051);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179205);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(163980);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(8155);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(164045);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179365);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179404);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179437);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179466);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179577);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(7948);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179678);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179826);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179980);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(20953);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180043);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180102);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180167);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180284);
                // Third splice point for the firm number.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180361) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180452);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180598);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180746);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(180894);
                // Third use of the branch filter, this time with 181184 swapped for 181209. The
                // date and exchange conditions that follow complete the third splice point.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181040) + lcBranchfilter.Replace(StringTable.GetString(181184), StringTable.GetString(181209)) + lcBranchfilter1;
                if (tnEntiredates == 0)
                {
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(181256) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(181353) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                }
                if (!string.IsNullOrEmpty(tcExchangefilter))
                {
                    // Same exchange rule again, with 160062 becoming 181527.
                    lcSqlcmd = lcSqlcmd + StringTable.GetString(181450) + EscapeSqlLiteral(tcExchangefilter).Replace(StringTable.GetString(160062), StringTable.GetString(181527)) + StringTable.GetString(138991);
                }
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181584);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181613);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181682);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179678);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(179826);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181715);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181776);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181815);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181872);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181905);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(181976);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182015);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182116);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182237);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182338);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182453);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182560);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182667);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182774);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182879);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182940);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(182987);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183070);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183163);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183246);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183351);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183456);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(150542);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183581);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183666);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(150641);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183741);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183828);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(183919);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184012);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184121);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184238);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184353);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184468);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184579);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184690);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184793);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(184892);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185003);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185102);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185238);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185374);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185522);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185670);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185818);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(185966);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186114);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186280);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186446);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186588);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186730);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(186884);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187038);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187180);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187322);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187464);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187606);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187772);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(187887);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188002);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188117);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188212);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188311);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188414);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188521);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188630);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188731);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188832);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(188933);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189034);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189155);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189323);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(77242);
                // The closing part of the statement inserts the quoted firm number three more
                // times, each followed by fragment 386, and adds no further argument-dependent
                // text.
                lcSqlcmd = lcSqlcmd + StringTable.GetString(77317) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189400);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189523);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189665) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189768);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(189920);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190041) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190134);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190276);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190353);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190485);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190617);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190769);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190854);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(190963);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191064);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191185);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191315);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191430);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191547);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191695);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191827);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(191912);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192021);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192118);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192215);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192330);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192439);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192524);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192633);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192738);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192851);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(192976);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193112);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193225);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193350);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193494);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193615);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193745);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(193901);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194018);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194166);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194334);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194451);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194597);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194763);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(194888);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195038);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195216);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195333);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195483);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195653);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195787);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(195941);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196131);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196252);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196408);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196580);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196701);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(196851);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(197017);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(197050);
                lcSqlcmd = lcSqlcmd + StringTable.GetString(197123);

                // The adapter is stored on loLdcommon rather than in a local variable. The finally
                // block disposes it and sets it back to null on every path.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcmd, loLdcommon.gcConn);
                // DbDataAdapter.Fill leaves an already open connection open, so the connection is
                // closed explicitly next.
                loLdcommon.moDataadapter.Fill(loDatatable);

                // On success the message is set to the row count, for example "No record : 0" for
                // an empty result. A non-empty gcErrormessage therefore does not by itself mean
                // the call failed; a null return does.
                loLdcommon.gcErrormessage = "No record : " + loDatatable.Rows.Count;

                // Closed on the success path before returning; the finally block then disposes it.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();

                // The returned table, possibly with zero rows, is never null on this path.
                lcSqlcmd = null;
                return loDatatable;
            }
            catch (Exception ex)
            {
                // The line stays 0 when the stack trace carries no file and line information,
                // which happens when no debug symbols are present.
                int lnerrorline = 0;

                string methodname = System.Reflection.MethodBase.GetCurrentMethod().Name;

                // Only a stack trace with a ":line N" marker yields a line number. The substring
                // starts six characters after the first occurrence of resource string 13644, and its
                // leading digits become the line number. If nothing parses, TryParse leaves 0.
                if (Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                {
                    // A match at index 0 is skipped and any later position passes.
                    if (Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                    {
                        string lcLinetext = ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6);
                        int.TryParse(Regex.Match(lcLinetext, @"^\s*\d+").Value, out lnerrorline);
                    }
                }

                // The method name is shown under the label File, followed by the extracted line;
                // for example "Specific error: <message>", a newline, then
                // "File:getInternetTradingvolume Line:0".
                loLdcommon.gcErrormessage = "Specific error: " + ex.Message + System.Environment.NewLine + "File:" + methodname +
                " Line:" + lnerrorline.ToString();

                // Closed before logging; the finally block disposes it afterwards.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();

                // The log receives the method name, the stack trace, the composed message and the
                // firm number. It also gets the user id joined directly to the login IP address,
                // and the SQL text built up to the point of failure.
                loLdcommon.WriteToErrorLog(methodname, ex.StackTrace, loLdcommon.gcErrormessage,
                loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcmd);

                // Null tells the caller to read gcErrormessage for the reason.
                return null;
            }
            finally
            {
                // Runs after every return, including the early ones, so gcConn and moDataadapter
                // are always null afterwards. The next call needs a new open connection assigned
                // to loLdcommon.gcConn first.
                loLdcommon.moDataadapter?.Dispose(); loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose(); loLdcommon.gcConn = null;
            }
        }
    }
}
