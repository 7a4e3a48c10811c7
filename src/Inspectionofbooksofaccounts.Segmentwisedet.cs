/*
 * Runs up to two Oracle queries over a date range, one for the cash segment and one for the
 * derivative segment, and returns the rows as tables named "Cash" and "Derivative" in one DataSet.
 * Each query is built by joining many StringTable fragments, with the firm number, the formatted
 * start and end dates and a branch filter spliced in. The branch filter comes from the login
 * context held in the ldclasslibrary object. That object also supplies the open connection and
 * receives the error message. The finally block disposes the connection and the adapter and sets
 * both fields to null, so a caller must give it a new open connection before each call.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Reflection;
using Ldcommon;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// The returned DataSet holds both tables whenever the method succeeds. A segment whose
        /// flag is false keeps an empty table with no columns, so with both flags false the result
        /// is two empty tables. The method returns null when the connection is not open, when a
        /// 32-bit process runs on a 64-bit OS, or when any exception occurs. In each of these cases
        /// gcErrormessage explains why.
        /// </summary>
        public DataSet getSegmentwisedet(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon, bool tbcashsegment, bool tbderivativesegment)
        {
            // Both tables are created up front so that the result always has the same two tables,
            // whichever segment flags are set.
            DataTable loCashtable = new DataTable();
            DataTable loDerivativetable = new DataTable();
            DataSet loDataset = new DataSet();
            // Declared outside the try block so the catch block can log the query text that was
            // being built or run when the failure happened; it is still empty if the failure comes
            // before any query is started.
            String lcQuery = string.Empty;
            try
            {
                // The method needs a connection that is already open. If it is not, the method
                // returns null with message 1. Even on this early return the finally block still
                // disposes the connection and clears it.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // Only a 32-bit process on a 64-bit OS is rejected, with message 205. A 32-bit OS
                // passes this check, and so does a 64-bit process.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Both filter fragments stay empty, so the query has no branch limit, unless the
                // branch id starts with "H" and is not exactly "HO1". Substring(0, 1) throws on an
                // empty branch id, and the catch block reports that error.
                string lcbranchfilter = "";
                string lcSubbranchcode = "";
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HO1")
                    {
                        // With gnSubho set to 1, the filter covers the list of sub-branches.
                        // Otherwise it limits the query to the single branch code of this login.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int iloop = 0;
                            // The sub-branch codes are written into the filter only when there are
                            // 75 or fewer, or when the login is an individual one. Otherwise the
                            // else branch builds a filter from the firm number and user id and
                            // leaves lcSubbranchcode empty.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcbranchfilter = StringTable.GetString(340);
                                iloop = 0;
                                // Each entry is wrapped in fragments 355 and 386. Fragment 391
                                // joins it to the next entry when that entry is not blank;
                                // otherwise fragment 400 closes the list and the loop stops. For
                                // ["A","B"," "] the result is 340, then 355 A 386, then 391, then
                                // 355 B 386, then 400; the blank third entry is never written. An
                                // array with no entries adds only fragment 340, with no closing
                                // fragment.
                                for (iloop = 0; iloop <= loLdcommon.gaSubbranchho.Length - 1; iloop++)
                                {
                                    lcbranchfilter = lcbranchfilter + StringTable.GetString(355) + loLdcommon.gaSubbranchho[iloop] + StringTable.GetString(386);
                                    if (iloop + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[iloop + 1].Trim() != string.Empty)
                                        {
                                            lcbranchfilter = lcbranchfilter + StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcbranchfilter = lcbranchfilter + StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcbranchfilter = lcbranchfilter + StringTable.GetString(400);
                                    }
                                }
                                // The extra code list is added only when one of the seven filter
                                // flags is 1, and only on the path where codes are written into
                                // the filter.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    iloop = 0;
                                    lcSubbranchcode = lcSubbranchcode + StringTable.GetString(403);
                                    iloop = 0;
                                    // This loop follows the same join-and-close rules as the
                                    // branch loop above, walking gaSubbranchcode instead. A blank
                                    // next entry closes the list with fragment 400 and ends the
                                    // loop.
                                    for (iloop = 0; iloop <= loLdcommon.gaSubbranchcode.Length - 1; iloop++)
                                    {
                                        // When more than one flag is 1, the first match wins, in
                                        // this order: family, sub-family, dealer, current dealer,
                                        // team leader, introducer. The last else is reached only
                                        // when the relationship flag alone is set, because the
                                        // outer check requires at least one of the seven flags.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[iloop] + StringTable.GetString(386);
                                        }
                                        // The same look-ahead as in the branch loop. Every entry
                                        // except the last is followed by either the separator or
                                        // the closing fragment, and a blank next entry ends the
                                        // list early.
                                        if (iloop + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[iloop + 1].Trim() != string.Empty)
                                            {
                                                lcSubbranchcode = lcSubbranchcode + StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcSubbranchcode = lcSubbranchcode + StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcSubbranchcode = lcSubbranchcode + StringTable.GetString(400);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a large list, the filter is built from the firm number and
                                // user id instead of naming each code. The query text therefore
                                // stays short no matter how many sub-branches the login has.
                                lcbranchfilter = StringTable.GetString(727);
                                lcbranchfilter = lcbranchfilter + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
                                lcbranchfilter = lcbranchfilter + StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // A login that is not a sub-HO login is limited to its own branch
                            // code. This fragment starts with " AND ", so it is written to be
                            // appended after an existing condition.
                            lcbranchfilter = @" AND Branch_code ='" + loLdcommon.gcBranchcode + @"' ";
                        }
                    }
                }
                //Cash Segment Query Start
                if (tbcashsegment == true)
                {
                    // The cash query is built only when the cash flag is set. The fragments are
                    // joined in this exact order, so inserting, removing or moving an append
                    // changes the SQL text itself.
                    lcQuery = StringTable.GetString(47859);
                    lcQuery = lcQuery + StringTable.GetString(47898);
                    lcQuery = lcQuery + StringTable.GetString(47999);
                    // Here the firm number is spliced between fragment 48042 and the closing
                    // fragment 386. The same pattern appears again at two later points in the cash
                    // query.
                    lcQuery = lcQuery + StringTable.GetString(48042) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(48097);
                    // Both dates are formatted with the format in fragment 2174 and closed with
                    // fragment 2195. The start and end bounds must use the same format so the two
                    // values are compared alike.
                    lcQuery = lcQuery + StringTable.GetString(34248) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcQuery = lcQuery + StringTable.GetString(34317) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcQuery = lcQuery + StringTable.GetString(34386);
                    lcQuery = lcQuery + StringTable.GetString(34457);
                    lcQuery = lcQuery + StringTable.GetString(34536);
                    lcQuery = lcQuery + StringTable.GetString(34609);
                    lcQuery = lcQuery + StringTable.GetString(34670);
                    lcQuery = lcQuery + StringTable.GetString(48164);
                    // The branch filter is appended first and the sub-branch list second. Either
                    // one may be empty, in which case this part adds no limit at all.
                    lcQuery = lcQuery + StringTable.GetString(34731) + lcbranchfilter + lcSubbranchcode;
                    lcQuery = lcQuery + StringTable.GetString(48225);
                    lcQuery = lcQuery + StringTable.GetString(48292);
                    lcQuery = lcQuery + StringTable.GetString(48317);
                    lcQuery = lcQuery + StringTable.GetString(48410);
                    lcQuery = lcQuery + StringTable.GetString(48503);
                    lcQuery = lcQuery + StringTable.GetString(48602);
                    lcQuery = lcQuery + StringTable.GetString(48709);
                    lcQuery = lcQuery + StringTable.GetString(48798);
                    lcQuery = lcQuery + StringTable.GetString(48917);
                    lcQuery = lcQuery + StringTable.GetString(49036);
                    lcQuery = lcQuery + StringTable.GetString(49155);
                    lcQuery = lcQuery + StringTable.GetString(49254);
                    lcQuery = lcQuery + StringTable.GetString(49357);
                    lcQuery = lcQuery + StringTable.GetString(49464);
                    lcQuery = lcQuery + StringTable.GetString(49575);
                    lcQuery = lcQuery + StringTable.GetString(49658);
                    lcQuery = lcQuery + StringTable.GetString(49790);
                    lcQuery = lcQuery + StringTable.GetString(49901);
                    lcQuery = lcQuery + StringTable.GetString(49960);
                    lcQuery = lcQuery + StringTable.GetString(50031);
                    lcQuery = lcQuery + StringTable.GetString(50275);
                    lcQuery = lcQuery + StringTable.GetString(50579);
                    lcQuery = lcQuery + StringTable.GetString(50614) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(50679);
                    lcQuery = lcQuery + StringTable.GetString(50802);
                    lcQuery = lcQuery + StringTable.GetString(50934);
                    lcQuery = lcQuery + StringTable.GetString(51033);
                    // In this part of the query, every occurrence of fragment 5026 in the branch
                    // filter is replaced with fragment 13531. The sub-branch list is appended
                    // unchanged.
                    lcQuery = lcQuery + StringTable.GetString(51140) + lcbranchfilter.Replace(StringTable.GetString(5026), StringTable.GetString(13531)) + lcSubbranchcode;
                    lcQuery = lcQuery + StringTable.GetString(51207);
                    lcQuery = lcQuery + StringTable.GetString(51316);
                    lcQuery = lcQuery + StringTable.GetString(51433);
                    lcQuery = lcQuery + StringTable.GetString(51532);
                    lcQuery = lcQuery + StringTable.GetString(51639);
                    lcQuery = lcQuery + StringTable.GetString(51744);
                    lcQuery = lcQuery + StringTable.GetString(51857);
                    lcQuery = lcQuery + StringTable.GetString(51962);
                    lcQuery = lcQuery + StringTable.GetString(51991);
                    lcQuery = lcQuery + StringTable.GetString(52098);
                    lcQuery = lcQuery + StringTable.GetString(52167);
                    lcQuery = lcQuery + StringTable.GetString(52240);
                    lcQuery = lcQuery + StringTable.GetString(52301);
                    lcQuery = lcQuery + StringTable.GetString(52360);
                    lcQuery = lcQuery + StringTable.GetString(52423);
                    lcQuery = lcQuery + StringTable.GetString(52488);
                    lcQuery = lcQuery + StringTable.GetString(52571);
                    lcQuery = lcQuery + StringTable.GetString(52640);
                    lcQuery = lcQuery + StringTable.GetString(52761);
                    lcQuery = lcQuery + StringTable.GetString(52824);
                    lcQuery = lcQuery + StringTable.GetString(52873);
                    lcQuery = lcQuery + StringTable.GetString(52938);
                    lcQuery = lcQuery + StringTable.GetString(53009);
                    lcQuery = lcQuery + StringTable.GetString(53151);
                    lcQuery = lcQuery + StringTable.GetString(29473);
                    lcQuery = lcQuery + StringTable.GetString(53425) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(53500);
                    lcQuery = lcQuery + StringTable.GetString(53593);
                    lcQuery = lcQuery + StringTable.GetString(53622);
                    lcQuery = lcQuery + StringTable.GetString(53665);
                    lcQuery = lcQuery + StringTable.GetString(53831);
                    lcQuery = lcQuery + StringTable.GetString(53934);
                    lcQuery = lcQuery + StringTable.GetString(54045);
                    lcQuery = lcQuery + StringTable.GetString(54132);
                    lcQuery = lcQuery + StringTable.GetString(54215);
                    lcQuery = lcQuery + StringTable.GetString(54306);
                    lcQuery = lcQuery + StringTable.GetString(54401);
                    lcQuery = lcQuery + StringTable.GetString(54669);
                    lcQuery = lcQuery + StringTable.GetString(54801);
                    lcQuery = lcQuery + StringTable.GetString(54904);
                    lcQuery = lcQuery + StringTable.GetString(54993);
                    lcQuery = lcQuery + StringTable.GetString(55104);
                    lcQuery = lcQuery + StringTable.GetString(55151);
                    lcQuery = lcQuery + StringTable.GetString(55230);
                    lcQuery = lcQuery + StringTable.GetString(55351);
                    lcQuery = lcQuery + StringTable.GetString(55579);
                    lcQuery = lcQuery + StringTable.GetString(55636);
                    lcQuery = lcQuery + StringTable.GetString(13546);
                    lcQuery = lcQuery + StringTable.GetString(55820);

                    // The adapter is kept on the shared object so the finally block can dispose
                    // it. Because the connection is already open, Fill uses it directly, and the
                    // table's columns come from the query result.
                    loLdcommon.moDataadapter = new OracleDataAdapter(lcQuery, loLdcommon.gcConn);
                    loLdcommon.moDataadapter.Fill(loCashtable);
                }

                //Cash Segment Query End

                //Derivative Segment Query Start
                if (tbderivativesegment == true)
                { 
                    // The derivative query is built separately and overwrites lcQuery. If this
                    // part fails, the error log therefore holds the derivative query text rather
                    // than the cash one.
                    lcQuery = StringTable.GetString(22093);
                    lcQuery = lcQuery + StringTable.GetString(14686);
                    lcQuery = lcQuery + StringTable.GetString(55937);
                    lcQuery = lcQuery + StringTable.GetString(56030);
                    lcQuery = lcQuery + StringTable.GetString(56133);
                    lcQuery = lcQuery + StringTable.GetString(56192);
                    lcQuery = lcQuery + StringTable.GetString(56265);
                    lcQuery = lcQuery + StringTable.GetString(56380);
                    lcQuery = lcQuery + StringTable.GetString(56479) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(56546);
                    // The dates are written with the same format and closing fragments as in the
                    // cash query, so both segments cover the same period.
                    lcQuery = lcQuery + StringTable.GetString(56623) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcQuery = lcQuery + StringTable.GetString(56702) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcQuery = lcQuery + StringTable.GetString(56781);
                    lcQuery = lcQuery + StringTable.GetString(56862);
                    lcQuery = lcQuery + StringTable.GetString(56951);
                    // Here fragment 5026 in the branch filter is replaced with fragment 5039,
                    // which differs from the replacement used later in this query and in the cash
                    // query.
                    lcQuery = lcQuery + StringTable.GetString(57034) + lcbranchfilter.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + lcSubbranchcode;
                    lcQuery = lcQuery + StringTable.GetString(57101);
                    lcQuery = lcQuery + StringTable.GetString(22578);
                    lcQuery = lcQuery + StringTable.GetString(57216);
                    lcQuery = lcQuery + StringTable.GetString(57245);
                    lcQuery = lcQuery + StringTable.GetString(57340);
                    lcQuery = lcQuery + StringTable.GetString(23421);
                    lcQuery = lcQuery + StringTable.GetString(57435);
                    lcQuery = lcQuery + StringTable.GetString(57544);
                    lcQuery = lcQuery + StringTable.GetString(57635);
                    lcQuery = lcQuery + StringTable.GetString(57756);
                    lcQuery = lcQuery + StringTable.GetString(57877);
                    lcQuery = lcQuery + StringTable.GetString(57998);
                    lcQuery = lcQuery + StringTable.GetString(58099);
                    lcQuery = lcQuery + StringTable.GetString(58204);
                    lcQuery = lcQuery + StringTable.GetString(58313);
                    lcQuery = lcQuery + StringTable.GetString(23878);
                    lcQuery = lcQuery + StringTable.GetString(23963);
                    lcQuery = lcQuery + StringTable.GetString(58426);
                    lcQuery = lcQuery + StringTable.GetString(58539);
                    lcQuery = lcQuery + StringTable.GetString(58600);
                    lcQuery = lcQuery + StringTable.GetString(58673);
                    lcQuery = lcQuery + StringTable.GetString(58919);
                    lcQuery = lcQuery + StringTable.GetString(59227);
                    lcQuery = lcQuery + StringTable.GetString(59266) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(59337);
                    lcQuery = lcQuery + StringTable.GetString(59467);
                    lcQuery = lcQuery + StringTable.GetString(59605);
                    lcQuery = lcQuery + StringTable.GetString(59710);
                    // This second filter point uses the same replacement as the cash query, 5026
                    // to 13531, and then appends the sub-branch list unchanged.
                    lcQuery = lcQuery + StringTable.GetString(59823) + lcbranchfilter.Replace(StringTable.GetString(5026), StringTable.GetString(13531)) + lcSubbranchcode;
                    lcQuery = lcQuery + StringTable.GetString(59896);
                    lcQuery = lcQuery + StringTable.GetString(60011);
                    lcQuery = lcQuery + StringTable.GetString(60134);
                    lcQuery = lcQuery + StringTable.GetString(60245);
                    lcQuery = lcQuery + StringTable.GetString(60364);
                    lcQuery = lcQuery + StringTable.GetString(60469);
                    lcQuery = lcQuery + StringTable.GetString(60582);
                    lcQuery = lcQuery + StringTable.GetString(60693);
                    lcQuery = lcQuery + StringTable.GetString(60726);
                    lcQuery = lcQuery + StringTable.GetString(60835);
                    lcQuery = lcQuery + StringTable.GetString(60908);
                    lcQuery = lcQuery + StringTable.GetString(60985);
                    lcQuery = lcQuery + StringTable.GetString(61050);
                    lcQuery = lcQuery + StringTable.GetString(61113);
                    lcQuery = lcQuery + StringTable.GetString(61180);
                    lcQuery = lcQuery + StringTable.GetString(61249);
                    lcQuery = lcQuery + StringTable.GetString(61336);
                    lcQuery = lcQuery + StringTable.GetString(61409);
                    lcQuery = lcQuery + StringTable.GetString(61526);
                    lcQuery = lcQuery + StringTable.GetString(8155);
                    lcQuery = lcQuery + StringTable.GetString(61581);
                    lcQuery = lcQuery + StringTable.GetString(61636);
                    lcQuery = lcQuery + StringTable.GetString(61701);
                    lcQuery = lcQuery + StringTable.GetString(61839);
                    lcQuery = lcQuery + StringTable.GetString(62109);
                    lcQuery = lcQuery + StringTable.GetString(62156) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcQuery = lcQuery + StringTable.GetString(62229);
                    lcQuery = lcQuery + StringTable.GetString(62320);
                    lcQuery = lcQuery + StringTable.GetString(62335);
                    lcQuery = lcQuery + StringTable.GetString(62507);
                    lcQuery = lcQuery + StringTable.GetString(62612);
                    lcQuery = lcQuery + StringTable.GetString(62703);
                    lcQuery = lcQuery + StringTable.GetString(62802);
                    lcQuery = lcQuery + StringTable.GetString(62877);
                    lcQuery = lcQuery + StringTable.GetString(62948);
                    lcQuery = lcQuery + StringTable.GetString(63027);
                    lcQuery = lcQuery + StringTable.GetString(63110);
                    lcQuery = lcQuery + StringTable.GetString(63248);
                    lcQuery = lcQuery + StringTable.GetString(63386);
                    lcQuery = lcQuery + StringTable.GetString(63505);
                    lcQuery = lcQuery + StringTable.GetString(63596);
                    lcQuery = lcQuery + StringTable.GetString(63673);
                    lcQuery = lcQuery + StringTable.GetString(63772);
                    lcQuery = lcQuery + StringTable.GetString(63809);
                    lcQuery = lcQuery + StringTable.GetString(63878);
                    lcQuery = lcQuery + StringTable.GetString(63989);
                    lcQuery = lcQuery + StringTable.GetString(64207);
                    lcQuery = lcQuery + StringTable.GetString(64254);
                    lcQuery = lcQuery + StringTable.GetString(64428);

                    // This assignment overwrites the adapter reference set by the cash query. Only
                    // the adapter stored last is disposed in the finally block.
                    loLdcommon.moDataadapter = new OracleDataAdapter(lcQuery, loLdcommon.gcConn);
                    loLdcommon.moDataadapter.Fill(loDerivativetable);
                }
                //Derivative Segment Query End

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    // The connection is closed here once both queries have run. The finally block
                    // then disposes it as well.
                    loLdcommon.gcConn.Close();
                }
                // Callers can find the tables by these fixed names, or by index, with Cash at 0
                // and Derivative at 1, following the order in which they are added.
                loCashtable.TableName = "Cash";
                loDerivativetable.TableName = "Derivative";
                loDataset.Tables.Add(loCashtable);
                loDataset.Tables.Add(loDerivativetable);
                lcQuery = null;
                return loDataset;
            }
            catch (Exception Excep)
            {
                // The line number is taken from the first ":line N" match in the stack trace. That
                // match belongs to the first frame that carries line information. The value stays
                // 0 when the trace has no line information, for example when debug symbols are not
                // present.
                int lnErrline = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(Excep.StackTrace, @":line [0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(Excep.StackTrace, @":line [0-9]+").Index > 0)
                    {
                        lnErrline = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(Excep.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }
                // The message joins the exception text, the name of this method and the parsed
                // line number. Callers read it from gcErrormessage after receiving null.
                loLdcommon.gcErrormessage = "Error occured while data retrieval..\r" + Excep.Message + Environment.NewLine + "Method Name :" + MethodBase.GetCurrentMethod().Name + "\rError Line :" + lnErrline.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry gets the user id and the login IP address joined into one
                // argument. It also gets the query text as it stood when the error happened, which
                // may be partial or empty.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, Excep.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcQuery);
                return null;
            }
            finally
            {
                // The finally block runs on every exit, early returns included. After any call,
                // the shared object holds neither an adapter nor a connection.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
