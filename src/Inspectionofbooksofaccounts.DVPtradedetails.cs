/*
 * Builds one Oracle SQL query from numbered text fragments, runs it over the caller's open
 * connection for a start and end date, and returns the rows as a DataTable. Before the query is
 * assembled, the user's branch settings on the shared ldclasslibrary object choose an access
 * filter, and that filter goes into both halves of the query. Every value placed in the filter
 * passes through EscapeSqlLiteral. Every outcome is reported through gcErrormessage on that same
 * object, and failures also go to its error log. On every path the method disposes the object's
 * adapter and connection and sets both to null, so each call needs a fresh open connection.
 */
using System;
using System.Data;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using Resources;
using static System.Reflection.MethodBase;
using static System.Text.RegularExpressions.Regex;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table on success. Returns null when the connection is not open, when
        /// the bitness check fails or when any exception is thrown, and in each case gcErrormessage
        /// says what happened.
        /// </summary>
        public DataTable getDVPtradedetails(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon)
        {
            var loDatatable = new DataTable();
            // Declared outside the try so the catch block can pass the query built so far to the
            // error log; it is still empty if the failure came before assembly began.
            var lcStrsqlquery = string.Empty;
            int lnI;
            try
            {
                // The method never opens the connection itself, so the caller must hand in one
                // that is already open.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }


                // A 32-bit process on a 64-bit system is turned away with message 205, and the
                // connection is closed before any query is built; on a 32-bit system this check is
                // skipped.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }

                        return null;
                    }
                }

                // lcSub_head holds the access filter appended to the query, and lcSub_head1 the
                // family/dealer/team filter appended after it; both stay empty, adding no
                // restriction, unless the branch id passes both branch tests below.
                string lcSub_head = "";
                string lcSub_head1 = "";
                // Only branch ids whose first character equals fragment 326, and which are not
                // exactly fragment 329, get a filter; Substring(0, 1) throws on an empty id, which
                // sends control to the catch block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326))
                {
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // With gnSubho set to 1, the sub-branch list decides the filter; otherwise
                        // a single filter on gcBranchcode is used.
                        if (loLdcommon.gnSubho == 1)
                        {
                            // The single | evaluates both sides. Lists of at most 75 entries, and
                            // any individual login, get an inline list of values; longer lists use
                            // the firm number and user id filter instead.
                            if (loLdcommon.gaSubbranchho.Length <= 75 | loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSub_head = StringTable.GetString(340);
                                lnI = 0;
                                // Each entry is escaped and wrapped in fragments 355 and 386.
                                // Fragment 391 goes between entries, but a blank next entry gets
                                // fragment 400 and stops the loop, so a blank ends the list.
                                // Example: {"A", "B", ""} gives A, 391, B, 400, and the blank is
                                // never added. Without a blank entry, 400 follows the last entry.
                                while (lnI <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    lcSub_head = lcSub_head + StringTable.GetString(355) + EscapeSqlLiteral(loLdcommon.gaSubbranchho[lnI]) + StringTable.GetString(386);
                                    if (lnI + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[lnI + 1].Trim() != "")
                                        {
                                            lcSub_head = lcSub_head + StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcSub_head = lcSub_head + StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSub_head = lcSub_head + StringTable.GetString(400);
                                    }
                                    lnI++;
                                }

                                // The flags are not changed inside the loop, so every sub-branch
                                // code gets the same prefix fragment, chosen by the first match in
                                // the else-if chain below.
                                if (loLdcommon.gnFamilyfilter == 1 | loLdcommon.gnSubFamilyfilter == 1 | loLdcommon.gnDealerfilter == 1 | loLdcommon.gnTeamleaderfilter == 1 | loLdcommon.gnIntroducerfilter == 1 | loLdcommon.gnRelationshipfilter == 1 | loLdcommon.gnCurDealerfilter == 1)
                                {
                                    lnI = 0;
                                    lcSub_head1 = lcSub_head1 + StringTable.GetString(403);
                                    lnI = 0;
                                    while (lnI <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        // The chain tests the current dealer flag before the team
                                        // leader flag, which differs from the order in the
                                        // condition above; when several flags are set, only the
                                        // first match counts.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(416) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(449) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(488) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(529) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(578) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(621) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            // Reached when, among the flags in the outer
                                            // condition, only the relationship flag is set.
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(672) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnI]) + StringTable.GetString(386);
                                        }

                                        // Same separator rule as the sub-branch head list: a blank
                                        // next code adds fragment 400 and ends the loop, and the
                                        // last code is followed by 400 too.
                                        if (lnI + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[lnI + 1].Trim() != "")
                                            {
                                                lcSub_head1 = lcSub_head1 + StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcSub_head1 = lcSub_head1 + StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcSub_head1 = lcSub_head1 + StringTable.GetString(400);
                                        }

                                        lnI++;
                                    }
                                }
                            }
                            else
                            {
                                // For long lists the filter names no individual entries; it
                                // carries the escaped firm number and user id between fragments
                                // instead.
                                lcSub_head = StringTable.GetString(727);
                                lcSub_head = lcSub_head + StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + StringTable.GetString(386);
                                lcSub_head = lcSub_head + StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // Without gnSubho the filter holds one escaped branch code between two
                            // fragments.
                            lcSub_head = StringTable.GetString(1118) + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                        }
                    }
                }

                // The query is a fixed sequence of fragments, and the order matters because values
                // and the filter are spliced between specific fragments. The firm number, both
                // dates and lcSub_head are inserted in this first block and again in the second
                // block, which starts where fragment 32436 repeats.
                lcStrsqlquery = StringTable.GetString(32436);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32471);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32558);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32635);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32724);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32799);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32888);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32957);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33040);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33143);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33262);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33305);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33382);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33479);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33584);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33653);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33758);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33855);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(33926);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34033);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34132) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34187);
                // Both dates go into the text through the format string in fragment 2174, each
                // followed by fragment 2195; the second block formats them the same way, so a
                // change here must be matched there.
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34248) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34317) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34386);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34457);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34536);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34609);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34670);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34731);
                // The access filters directly follow fragment 34792; when they are empty, no access
                // restriction is added to this block.
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34792) + lcSub_head + lcSub_head1;
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(34853);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35019);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35076);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35133);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35190);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35245);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35324);
                // The repeat of the opening fragment starts the second block, which takes the same
                // inputs as the first.
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(32436);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35351);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35444);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35527);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35618);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35699);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35790);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35865);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(35956);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36065);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36188);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36235);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36308);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36405);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36510);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36575);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36680);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36777);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36844);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(36951);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37048) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37107);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37174) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37243) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37312);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37383);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37462);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37535);
                // In the second copy of the access filter, every occurrence of fragment 5026 is
                // replaced by fragment 5039; an empty filter stays empty. lcSub_head1 follows as it
                // is, as getcldetailswithdpandbank appends its family filter.
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37594) + lcSub_head.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + lcSub_head1;
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37699);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37861);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37922);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(37983);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38044);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38103);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38160);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38243);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38266);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38319);
                lcStrsqlquery = lcStrsqlquery + StringTable.GetString(38362);
                // The adapter is stored on loLdcommon so the finally block can dispose it. Because
                // the connection is already open, Fill uses it and leaves it open, so it is closed
                // explicitly afterwards.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcStrsqlquery, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // Success also writes gcErrormessage as fragment 13626 followed by the row count;
                // for example, a 12-row result appends 12.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count;
                lcStrsqlquery = null;
                return loDatatable;
            }
            catch (Exception exp)
            {
                int lnerrlineno = 0;
                // lnerrlineno stays 0 unless pattern 13633 matches the stack trace at an index
                // above 0. The number is then read from the first digits after marker 13644.
                if (IsMatch(exp.StackTrace, StringTable.GetString(13633)))
                {
                    if (Match(exp.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        lnerrlineno = Convert.ToInt32(Match(exp.StackTrace.Substring(exp.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }

                // The message joins the exception text, a new line, this method's name and the
                // recovered line number, and it is reused below as the text of the log entry.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + exp.Message + System.Environment.NewLine + StringTable.GetString(13704) + GetCurrentMethod().Name + StringTable.GetString(13723) + lnerrlineno;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // The user id and login IP address are joined into one argument, and the query
                // text passed is whatever had been assembled when the exception was thrown.
                loLdcommon.WriteToErrorLog(GetCurrentMethod().Name, exp.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcStrsqlquery);
                return null;
            }
            finally
            {
                // Runs after every return, including the early ones, so gcConn is always null when
                // the method ends and the caller must supply a new connection for the next call.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;

                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
