/*
 * Builds one Oracle query that returns business-volume rows, runs it and hands back the filled
 * table, or null with a message in gcErrormessage. All input and output goes through the shared
 * Ldcommon object: its already-open connection, the caller's branch, firm and user identity, the
 * sub-branch arrays and filter flags, and the message field. The SQL is put together from numbered
 * StringTable fragments in two similar halves. Each half gets the firm number, the branch and
 * sub-branch clause, optional date bounds, and the exchange and product filters. Whatever the
 * outcome, the finally block disposes the adapter and the connection and sets both fields to null,
 * so the caller must supply a fresh open connection for the next call.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Resources;
namespace Inspection;
public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
{
    /// <summary>
    /// tnEntiredates 0 adds start and end date bounds to both halves, and any other value leaves
    /// the dates out. An empty or null exchange filter, or an empty or blank product filter, adds
    /// nothing. Every failure returns null, with the reason in loLdcommon.gcErrormessage.
    /// </summary>
    public DataTable getBusinessvolume(int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, string tcProductfilter, Ldcommon.ldclasslibrary loLdcommon)
    {
        // Only returned on success; every failure path returns null instead.
        DataTable loDatatable = new DataTable();
        // Declared outside the try so the catch block can pass whatever part of the query was
        // built before the failure to the error log.
        string tcQuery = "";
        try
        {
            // The caller must open the connection first. This method never opens it. Returning
            // here still runs the finally block, so the connection object is disposed and cleared
            // even on this early exit.
            if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
            {
                // no connection open goodbye
                loLdcommon.gcErrormessage = "Due to connection problems the records could not be retrieved, whether access rights details or order of procedure, please contact tech support.";
                return null;
            }
            // A 32-bit process on a 64-bit OS is refused. On a 32-bit OS the check is skipped and
            // the method carries on.
            if(Environment.Is64BitOperatingSystem)
            { 
                if(!Environment.Is64BitProcess)
                {
                  // we are running as x32 process on x64 OS and it should run at least on an x64 process.

                  loLdcommon.gcErrormessage = "We can't generate the form of x32 version, please contact the system administrator to confirm that the system version is the specified version.";
                  // Closed here before returning. The finally block then disposes it as well.
                  if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                  {
                      loLdcommon.gcConn.Close();
                  }
                  return null;
                }
            }
            // Both clauses start empty. When the branch id does not start with "C", or is exactly
            // "C_1_140", no branch restriction is added to either half of the query.
            string branchcode = "";
            string subbranchcode = "";
            // gcBranchid must be at least one character long. An empty value makes Substring
            // throw, which ends in the catch block. For other custom branches, gnSubho 1 selects
            // the sub-branch list logic. Any other value restricts the query to a single co_branch
            // equal to gcBranchcode.
            if (loLdcommon.gcBranchid.Substring(0, 1) == "C")
            {
                //custom branch
                if (loLdcommon.gcBranchid != "C_1_140")
                {
                    // all custom branches
                    if (loLdcommon.gnSubho == 1)
                    {
                        // One counter is shared by the IN-list loop and the sub-branch loop, and
                        // it is reset before the second loop.
                        int i = 0;
                        // The list is written out inline only when it has at most 75 entries or
                        // the user logged in individually. Otherwise the restriction comes from
                        // table fragments built around the firm number and user id.
                        if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                        {
                            //we limit IN function to 1 000
                            branchcode = "    and co_branch in(";
                            // The loop stops at the first blank entry after the current one, and
                            // anything after that entry is ignored. For example, {"01","02",""}
                            // gives "    and co_branch in( '01' , '02'  )". After '01' the next
                            // value is non-blank, so a comma is added. After '02' the next value
                            // is blank, so the bracket closes and the loop breaks.
                            for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                            {
                                // NB it canot exceed 1000, For Oracle limit the number of items in IN list to 1,000
                                branchcode = branchcode + " '" + loLdcommon.gaSubbranchho[i] + "' ";
                                // The bracket is closed in exactly one of two places: after the
                                // last element, or before the first blank element.
                                if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    // if there is a next value in array then add ','
                                    if (loLdcommon.gaSubbranchho[i + 1].Trim() != "")
                                    {
                                        // A comma is only written when the next value is
                                        // non-blank, so the list never ends with a dangling
                                        // separator.
                                        branchcode += ",";
                                    }
                                    else
                                    {
                                        // if there is ne value it mean the rest of the items are empty, so leaw it and add close bracket ')'
                                        branchcode += " )";
                                        // break is needed here. Without it the loop would keep
                                        // adding the blank entries after the bracket has been
                                        // closed.
                                        break;
                                    }
                                }
                                else
                                {
                                    // last item, add close bracket ')'
                                    branchcode += " )";
                                }
                            }
                            //if there are family branches for sub branch
                            if (loLdcommon.gnFamilyfilter == 1 | loLdcommon.gnSubFamilyfilter == 1 | loLdcommon.gnDealerfilter == 1 | loLdcommon.gnTeamleaderfilter == 1 | loLdcommon.gnIntroducerfilter == 1 | loLdcommon.gnRelationshipfilter == 1 | loLdcommon.gnCurDealerfilter == 1)
                            {
                                //if there are family branches for sub branch, use echo subbranchcode
                                i = 0;
                                // The sub-branch clause is only built when at least one of the
                                // seven filter flags is 1. It becomes a parenthesised chain of
                                // OR'ed equality tests joined to the query by "and".
                                subbranchcode += "    and ( ";
                                // Each entry in gaSubbranchcode becomes one comparison. The column
                                // is wrapped in trim(to_char(...)), so numeric columns are
                                // compared as text against the quoted code.
                                for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                {
                                    // The flags are tested in a fixed order: family, subfamily,
                                    // dealer, current dealer, team leader, introducer. The first
                                    // flag set to 1 picks the column for every entry. When only
                                    // the relationship flag is set, the final else compares
                                    // against b.fi_accountexec.
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_family_branch)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_subfamily_branch)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_dealer_code)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        // This is the only branch that reads the column from alias
                                        // a instead of b.
                                        subbranchcode = subbranchcode + " trim(to_char(a.fi_dealer_code)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_dealer_mentor)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_introducing_dlr)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else
                                    {
                                        //this forces it to behandle any sub branch even though no family branches was defined or defined according to the above..
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_accountexec)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }

                                    // For example, with the family flag and codes {"D1","D2"} the
                                    // result is "    and (  trim(to_char(b.fi_family_branch)) =
                                    // 'D1'  or  trim(to_char(b.fi_family_branch)) = 'D2'  )". A
                                    // blank code ends the chain early, the same way the IN list
                                    // does.
                                    if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        // if there is a next value in array then add 'or'
                                        if (loLdcommon.gaSubbranchcode[i + 1].Trim() != "")
                                        {
                                            // An "or" is only written when a non-blank value
                                            // follows, so the chain never ends with a trailing
                                            // operator.
                                            subbranchcode += " or ";
                                        }
                                        else
                                        {
                                            // Closes the parenthesis at the first blank entry, and
                                            // the break skips the blank entries that remain.
                                            subbranchcode += " )";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Closing parenthesis for a list with no blank entries.
                                        subbranchcode += " )";
                                    }
                                }
                            }
                        }
                        else
                        {
                            //we limit IN function to 1 000
                            branchcode = StringTable.GetString(727);
                            // The user id is followed by a closing quote, so the fragment written
                            // before it must end inside an open quoted literal. On this path
                            // subbranchcode stays empty.
                            branchcode = branchcode + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + "' ";
                            branchcode += StringTable.GetString(1033);
                        }
                    }
                    else
                    {
                        //CHECKS ONLY SUB BRANCHES THAT BELONGS TO LOGGED IN USER
                        branchcode = " and co_branch ='" + loLdcommon.gcBranchcode + "'";
                    }
                }
            }

            // Fragments are appended in query order, and several ids are reused at different
            // points. Reordering or replacing any append changes the SQL text itself.
            tcQuery = StringTable.GetString(153722);
            tcQuery += StringTable.GetString(153795);
            tcQuery += StringTable.GetString(153818);
            tcQuery += StringTable.GetString(153919);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(154007);
            tcQuery += StringTable.GetString(154080);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(154170);
            tcQuery += StringTable.GetString(154261);
            tcQuery += StringTable.GetString(154366);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(154535);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(154602);
            tcQuery += StringTable.GetString(154764);
            tcQuery += StringTable.GetString(154837);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(154938);
            tcQuery += StringTable.GetString(155011);
            tcQuery += StringTable.GetString(155046);
            tcQuery += StringTable.GetString(155093);
            tcQuery += StringTable.GetString(155200);
            tcQuery += StringTable.GetString(155321);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(155473);
            tcQuery += StringTable.GetString(155532);
            tcQuery += StringTable.GetString(155595);
            tcQuery += StringTable.GetString(155640);
            tcQuery += StringTable.GetString(155816);
            tcQuery += StringTable.GetString(155903);
            tcQuery += StringTable.GetString(156020);
            // Fragment ids are not in rising order. 147535 here, like 82871 further down, is
            // shared with other queries.
            tcQuery += StringTable.GetString(147535);
            tcQuery += StringTable.GetString(156071);
            tcQuery += StringTable.GetString(155595);
            tcQuery += StringTable.GetString(155093);
            tcQuery += StringTable.GetString(155200);
            tcQuery += StringTable.GetString(155321);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(155473);
            tcQuery += StringTable.GetString(156120);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(156177);
            tcQuery += StringTable.GetString(156208);
            tcQuery += StringTable.GetString(156269);
            tcQuery += StringTable.GetString(156310);
            tcQuery += StringTable.GetString(156562);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(156685);
            tcQuery += StringTable.GetString(156269);
            tcQuery += StringTable.GetString(156746);
            tcQuery += StringTable.GetString(156996);
            tcQuery += StringTable.GetString(156562);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(157117);
            tcQuery += StringTable.GetString(157184);
            tcQuery += StringTable.GetString(155046);
            tcQuery += StringTable.GetString(157221);
            tcQuery += StringTable.GetString(157489);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(155532);
            tcQuery += StringTable.GetString(157629);
            tcQuery += StringTable.GetString(157676);
            tcQuery += StringTable.GetString(157942);
            tcQuery += StringTable.GetString(157489);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(158067);
            tcQuery += StringTable.GetString(157629);
            tcQuery += StringTable.GetString(157221);
            tcQuery += StringTable.GetString(157489);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(158118);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(158177);
            tcQuery += StringTable.GetString(158210);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(158269);
            tcQuery += StringTable.GetString(156562);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(158463);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(158269);
            tcQuery += StringTable.GetString(156562);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(158526);
            tcQuery += StringTable.GetString(158595);
            tcQuery += StringTable.GetString(158656);
            tcQuery += StringTable.GetString(158812);
            tcQuery += StringTable.GetString(158923);
            tcQuery += StringTable.GetString(159024);
            tcQuery += StringTable.GetString(159109);
            tcQuery += StringTable.GetString(159210);
            // The firm number is placed between the fragment and a closing quote, so the fragment
            // must open the literal.
            tcQuery = tcQuery + StringTable.GetString(103513) + loLdcommon.gcFirmnumber + "' ";
            tcQuery += StringTable.GetString(159303);
            tcQuery += StringTable.GetString(159374);
            // Both clauses may be empty. In that case nothing is added after the fragment, and the
            // first half has no branch restriction.
            tcQuery = tcQuery + StringTable.GetString(159495) + branchcode + subbranchcode;
            tcQuery += StringTable.GetString(104282);
            tcQuery += StringTable.GetString(159715);
            // Only tnEntiredates 0 applies the range. Each date is written as yyyyMMdd: eight
            // digits, year first, with month and day zero-padded. Both bounds use the same closing
            // fragment 159907.
            if (tnEntiredates == 0)
            {
                tcQuery = tcQuery + StringTable.GetString(159836) + tdStartdate.ToString("yyyyMMdd") + StringTable.GetString(159907);
                tcQuery = tcQuery + StringTable.GetString(159942) + tdEnddate.ToString("yyyyMMdd") + StringTable.GetString(159907);
            }
            // The exchange filter is checked with IsNullOrEmpty, so a value of only spaces is
            // still added. The product filter below uses IsNullOrWhiteSpace and skips such a
            // value.
            if (!string.IsNullOrEmpty(tcExchangefilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcExchangecondition = "";
                // Each single quote in the filter text is replaced with table fragment 160065
                // before the filter is placed between the opening fragment and closing fragment
                // 138991.
                lcExchangecondition = StringTable.GetString(160013) + tcExchangefilter.Replace("'", StringTable.GetString(160065)) + StringTable.GetString(138991);
                tcQuery = tcQuery + lcExchangecondition;
            }
            if (!string.IsNullOrWhiteSpace(tcProductfilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcProductcondition = "";
                // Same pattern as the exchange filter, but with its own opening and replacement
                // fragments and the same closing fragment.
                lcProductcondition = StringTable.GetString(160108) + tcProductfilter.Replace("'", StringTable.GetString(160165)) + StringTable.GetString(138991);
                tcQuery = tcQuery + lcProductcondition;
            }
            // These fragments end the first half. The appends from 278 on start the second half,
            // which begins with the same fragment ids as the first.
            tcQuery += StringTable.GetString(150252);
            tcQuery += StringTable.GetString(160216);
            tcQuery += StringTable.GetString(160261);
            tcQuery += StringTable.GetString(160330);
            tcQuery += StringTable.GetString(153722);
            tcQuery += StringTable.GetString(153795);
            tcQuery += StringTable.GetString(153818);
            tcQuery += StringTable.GetString(153919);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(154007);
            tcQuery += StringTable.GetString(154080);
            // The second half mostly repeats the first half's sequence but swaps in different
            // fragments at some points, for example 156269 here where the first half has 154127.
            // Edit both halves together only where their sequences match.
            tcQuery += StringTable.GetString(156269);
            tcQuery += StringTable.GetString(154170);
            tcQuery += StringTable.GetString(160351);
            tcQuery += StringTable.GetString(154366);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(154535);
            tcQuery += StringTable.GetString(156269);
            tcQuery += StringTable.GetString(160464);
            tcQuery += StringTable.GetString(160630);
            tcQuery += StringTable.GetString(160707);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(154938);
            tcQuery += StringTable.GetString(155011);
            tcQuery += StringTable.GetString(155046);
            tcQuery += StringTable.GetString(155093);
            tcQuery += StringTable.GetString(160812);
            tcQuery += StringTable.GetString(155321);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(155473);
            tcQuery += StringTable.GetString(155532);
            tcQuery += StringTable.GetString(155595);
            tcQuery += StringTable.GetString(160942);
            tcQuery += StringTable.GetString(161122);
            tcQuery += StringTable.GetString(161213);
            tcQuery += StringTable.GetString(156020);
            tcQuery += StringTable.GetString(147535);
            tcQuery += StringTable.GetString(156071);
            tcQuery += StringTable.GetString(155595);
            tcQuery += StringTable.GetString(155093);
            tcQuery += StringTable.GetString(160812);
            tcQuery += StringTable.GetString(155321);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(155473);
            tcQuery += StringTable.GetString(156120);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(156177);
            tcQuery += StringTable.GetString(156208);
            tcQuery += StringTable.GetString(161334);
            tcQuery += StringTable.GetString(156310);
            tcQuery += StringTable.GetString(161373);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(156685);
            tcQuery += StringTable.GetString(161334);
            tcQuery += StringTable.GetString(156746);
            tcQuery += StringTable.GetString(161505);
            tcQuery += StringTable.GetString(161373);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(157117);
            tcQuery += StringTable.GetString(155011);
            tcQuery += StringTable.GetString(155046);
            tcQuery += StringTable.GetString(157221);
            tcQuery += StringTable.GetString(161630);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(155532);
            tcQuery += StringTable.GetString(157629);
            tcQuery += StringTable.GetString(157676);
            tcQuery += StringTable.GetString(161778);
            tcQuery += StringTable.GetString(161630);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(158067);
            tcQuery += StringTable.GetString(157629);
            tcQuery += StringTable.GetString(157221);
            tcQuery += StringTable.GetString(161630);
            tcQuery += StringTable.GetString(155420);
            tcQuery += StringTable.GetString(82871);
            tcQuery += StringTable.GetString(158118);
            tcQuery += StringTable.GetString(153978);
            tcQuery += StringTable.GetString(158177);
            tcQuery += StringTable.GetString(158210);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(158269);
            tcQuery += StringTable.GetString(161373);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(158463);
            tcQuery += StringTable.GetString(154127);
            tcQuery += StringTable.GetString(158269);
            tcQuery += StringTable.GetString(161373);
            tcQuery += StringTable.GetString(154457);
            tcQuery += StringTable.GetString(154494);
            tcQuery += StringTable.GetString(158526);
            tcQuery += StringTable.GetString(158595);
            tcQuery += StringTable.GetString(161908);
            tcQuery += StringTable.GetString(162072);
            tcQuery += StringTable.GetString(162191);
            tcQuery += StringTable.GetString(162296);
            tcQuery += StringTable.GetString(162385);
            tcQuery += StringTable.GetString(162490);
            // The firm number goes into the second half the same way as the first half, but with a
            // different lead fragment.
            tcQuery = tcQuery + StringTable.GetString(162587) + loLdcommon.gcFirmnumber + "' ";
            tcQuery += StringTable.GetString(162654);
            tcQuery += StringTable.GetString(162729);
            // The second half uses a changed copy of branchcode, with every occurrence of fragment
            // 5026 replaced by fragment 5039. subbranchcode is reused unchanged. The replacement
            // does nothing when branchcode is empty.
            tcQuery = tcQuery + StringTable.GetString(162854) + branchcode.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + subbranchcode;
            tcQuery += StringTable.GetString(162937);
            tcQuery += StringTable.GetString(163004);
            // The date bounds and both filters repeat the first half's logic with different lead
            // and quote-replacement fragments. A change to one half's filter logic usually has to
            // be mirrored here.
            if (tnEntiredates == 0)
            {
                tcQuery = tcQuery + StringTable.GetString(163129) + tdStartdate.ToString("yyyyMMdd") + StringTable.GetString(159907);
                tcQuery = tcQuery + StringTable.GetString(163204) + tdEnddate.ToString("yyyyMMdd") + StringTable.GetString(159907);
            }
            if (!string.IsNullOrEmpty(tcExchangefilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcExchangecondition = "";
                lcExchangecondition = StringTable.GetString(163279) + tcExchangefilter.Replace("'", StringTable.GetString(163332)) + StringTable.GetString(138991);
                tcQuery = tcQuery + lcExchangecondition;
            }
            if (!string.IsNullOrWhiteSpace(tcProductfilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcProductcondition = "";
                lcProductcondition = StringTable.GetString(163379) + tcProductfilter.Replace("'", StringTable.GetString(163440)) + StringTable.GetString(138991);
                tcQuery = tcQuery + lcProductcondition;
            }
            tcQuery += StringTable.GetString(150252);
            tcQuery += StringTable.GetString(160216);
            tcQuery += StringTable.GetString(160261);
            // These last fragments close the combined query. The full text is only sent to the
            // database as one statement, at the next line.
            tcQuery += StringTable.GetString(163495);
            tcQuery += StringTable.GetString(163516);
            tcQuery += StringTable.GetString(163537);
            // The adapter is stored on the shared object so the finally block can dispose it on
            // every path, including after a failed Fill.
            loLdcommon.moDataadapter = new OracleDataAdapter(tcQuery, loLdcommon.gcConn);
            loLdcommon.moDataadapter.Fill(loDatatable);
            // On success gcErrormessage holds the row count as a status message rather than an
            // error, so callers cannot treat a non-empty message as a failure.
            loLdcommon.gcErrormessage = "Number of rows retrieved: " + loDatatable.Rows.Count.ToString();
            if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
            {
                // Closed on success. The finally block then disposes the connection and sets the
                // field to null.
                loLdcommon.gcConn.Close();
            }
            return loDatatable;
        }
        catch (Exception ex)
        {
            // Stays 0 when the stack trace has no ":line N" entry, or when that entry sits at
            // index 0.
            int lnLinenumber = 0;
            if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
            {
                if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                {
                    // The digits are found by skipping past the position of fragment 13644 plus
                    // six characters and taking the first run of digits after it.
                    lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                }
            }
            // The reported line number comes from the stack trace text. The procedure name is
            // found by reflection, so it matches this method's name.
            loLdcommon.gcErrormessage = "BLL; Error Number: " + ex.Message + Environment.NewLine + "Procedure: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line: " + lnLinenumber.ToString();
            // Closed here so the log write below does not depend on the connection. The finally
            // block still disposes it afterwards.
            if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
            {
                loLdcommon.gcConn.Close();
            }
            // The log gets the method name, the stack trace, the composed message, the firm
            // number, the user id joined directly to the login IP, and the query text built up to
            // the failure.
            loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, tcQuery);
            return null;
        }
        finally
        {
            // Runs on every return, including the two early exits. Because the connection is
            // disposed and its field set to null, the caller must give the shared object a new
            // open connection before calling again.
            loLdcommon.moDataadapter?.Dispose();
            loLdcommon.moDataadapter = null;
            loLdcommon.gcConn.Dispose();
            loLdcommon.gcConn = null;
        }
    }
}
