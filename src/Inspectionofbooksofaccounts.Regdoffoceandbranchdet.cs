/*
 * Fetches one report table from Oracle and returns it to the caller. It builds a single SQL text
 * from string-table fragments, the firm number, a start and end date, and a branch restriction,
 * then fills a DataTable through the connection and adapter held on the shared ldclasslibrary
 * object. That object also carries status back: gcErrormessage holds a row-count message on
 * success and an error description whenever null is returned. On every path the finally block
 * disposes and clears both the adapter and the connection, so each call needs a freshly opened
 * connection on loLdcommon.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Ldcommon;
using System.Reflection;
using System.Text.RegularExpressions;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null in three cases: the connection is not open, a 32-bit
        /// process is running on a 64-bit OS, or any step throws. In each null case gcErrormessage
        /// says why.
        /// </summary>
        public DataTable getRegdoffoceandbranchdet(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon)
        {
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch can pass the SQL built so far to the error
            // log.
            string sqlstring = string.Empty;
            try
            {
                // Returning here still runs the finally block, so even this early exit disposes
                // and nulls gcConn.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Error : Connection Closed . Please contact Admin.";
                    return null;
                }
                // Only a 32-bit process on a 64-bit OS is refused; a 32-bit OS or a 64-bit process
                // passes both checks.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = "Currently you are using 32 Bit Office Application. Please use 64 Bit Office Application.";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Holds the branch restriction that is spliced into the query twice further down.
                // It keeps this initial value unless the branch id starts with "H" and differs
                // from string-table entry 329.
                string lsFldcompbn = "";

                // Substring(0, 1) throws on an empty branch id, which lands in the catch and
                // yields null.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // There are three forms. With gnSubho 1 and either a short list (at most
                        // 75 ids) or an individual login, the ids are listed explicitly. With
                        // gnSubho 1 and a longer list, a fragment keyed on firm number and user id
                        // is used. Otherwise a fragment built from gcBranchcode alone is used.
                        if (loLdcommon.gnSubho == 1)
                        {
                            Int32 nI = 0;
                            // Each id is wrapped in entries 355 and 386, entry 391 separates ids,
                            // and entry 400 closes the list, which stops at the first blank id.
                            // For ids A, B, blank the result is 340 A-wrapped 391 B-wrapped 400,
                            // and the blank is never emitted. A single id A gives 340 A-wrapped
                            // 400. An empty array leaves only entry 340.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lsFldcompbn = StringTable.GetString(340);
                                for (nI = 0; nI <= loLdcommon.gaSubbranchho.Length - 1; nI++)
                                {
                                    lsFldcompbn += StringTable.GetString(355) + loLdcommon.gaSubbranchho[nI] + StringTable.GetString(386);
                                    if ((nI + 1) <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if ((loLdcommon.gaSubbranchho[nI + 1].Trim() != string.Empty))
                                        {
                                            lsFldcompbn += StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lsFldcompbn += StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lsFldcompbn += StringTable.GetString(400);
                                    }
                                }
                            }
                            else
                            {
                                // Above 75 ids, unless the login is individual, the ids are not
                                // listed; the restriction is built from the firm number and user
                                // id instead.
                                lsFldcompbn = StringTable.GetString(727);
                                lsFldcompbn = lsFldcompbn + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
                                lsFldcompbn += StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            lsFldcompbn = StringTable.GetString(1118) + loLdcommon.gcBranchcode + StringTable.GetString(1157);
                        }
                    }
                }
                // The query is concatenated in a fixed order. The firm number, the date pair and
                // the branch restriction each appear in two separate parts, the second part
                // repeating the same values.
                sqlstring = StringTable.GetString(38401);
                sqlstring += StringTable.GetString(38440);
                sqlstring += StringTable.GetString(38529);
                sqlstring += StringTable.GetString(38749);
                sqlstring += StringTable.GetString(38856);
                sqlstring += StringTable.GetString(38919);
                sqlstring += StringTable.GetString(38998);
                sqlstring += StringTable.GetString(39061);
                sqlstring = sqlstring + StringTable.GetString(39112) + loLdcommon.gcFirmnumber + StringTable.GetString(39173);
                sqlstring += StringTable.GetString(39182);
                sqlstring += StringTable.GetString(39211);
                sqlstring += StringTable.GetString(39361);
                sqlstring += StringTable.GetString(39462);
                sqlstring += StringTable.GetString(39592);
                sqlstring = sqlstring + StringTable.GetString(39659) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                sqlstring += StringTable.GetString(39750);
                // Both dates use the format pattern from entry 2174 and are closed by entry 2195;
                // the same pattern is reused for the second date pair below.
                sqlstring = sqlstring + StringTable.GetString(39855) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                sqlstring = sqlstring + StringTable.GetString(39960) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                sqlstring += StringTable.GetString(40065);
                sqlstring += StringTable.GetString(40172);
                sqlstring += StringTable.GetString(40287);
                sqlstring += StringTable.GetString(40396);
                sqlstring += StringTable.GetString(40493);
                sqlstring += StringTable.GetString(40590);
                sqlstring += StringTable.GetString(40687);
                sqlstring = sqlstring + StringTable.GetString(40786) + lsFldcompbn;
                sqlstring += StringTable.GetString(40883);
                sqlstring += StringTable.GetString(40936);
                sqlstring += StringTable.GetString(41009);
                sqlstring += StringTable.GetString(41058);
                sqlstring += StringTable.GetString(41169);
                sqlstring += StringTable.GetString(3361);
                sqlstring += StringTable.GetString(3567);
                sqlstring += StringTable.GetString(3745);
                sqlstring += StringTable.GetString(3840);
                sqlstring += StringTable.GetString(41276);
                sqlstring += StringTable.GetString(41387);
                sqlstring = sqlstring + StringTable.GetString(41464) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                sqlstring += StringTable.GetString(41565);
                sqlstring = sqlstring + StringTable.GetString(41676) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                sqlstring = sqlstring + StringTable.GetString(41787) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                sqlstring += StringTable.GetString(41898);
                sqlstring += StringTable.GetString(42011);
                sqlstring += StringTable.GetString(42132);
                sqlstring += StringTable.GetString(42247);
                // In the second copy of the branch restriction, every occurrence of entry 5026 is
                // replaced by entry 5039 before it is inserted; the first copy is inserted
                // unchanged.
                sqlstring = sqlstring + StringTable.GetString(42344) + lsFldcompbn.Replace(StringTable.GetString(5026), StringTable.GetString(5039));
                sqlstring += StringTable.GetString(40883);
                sqlstring += StringTable.GetString(42492);
                sqlstring += StringTable.GetString(42569);
                sqlstring += StringTable.GetString(42618);
                sqlstring += StringTable.GetString(42659);
                sqlstring += StringTable.GetString(42738);
                sqlstring += StringTable.GetString(42831);
                sqlstring += StringTable.GetString(42912);
                sqlstring += StringTable.GetString(43029);
                sqlstring += StringTable.GetString(43126);
                sqlstring += StringTable.GetString(43256);
                sqlstring += StringTable.GetString(43361);
                sqlstring += StringTable.GetString(43450);
                sqlstring += StringTable.GetString(43505);
                // The adapter is stored on loLdcommon rather than in a local so the finally block
                // can dispose it on every path; Fill runs on the connection already opened by the
                // caller.
                loLdcommon.moDataadapter = new OracleDataAdapter(sqlstring, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // The connection is closed before the status message is set; the finally block
                // then disposes it as well.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // On success gcErrormessage carries entry 13626 followed by the row count, so
                // callers read it for status as well as for errors. A query with no matching rows
                // still returns an empty table, not null.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count;
                // Cleared only after success; on the catch path sqlstring still holds the partial
                // or full SQL for the log.
                sqlstring = null;
                return loDatatable;

            }
            catch (Exception loError)
            {
                // The line number is parsed from the first ":line N" in the stack trace; when the
                // trace has no line information it stays 0.
                Int32 lnLinenumber = 0;
                if ((Regex.IsMatch(loError.StackTrace, ":line [0-9]+")))
                {
                    // Index > 0 skips a match at the very start of the trace text.
                    if (Regex.Match(loError.StackTrace, ":line [0-9]+").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(loError.StackTrace, ":line ([0-9]+)").Groups[1].Value);
                    };
                };

                loLdcommon.gcErrormessage = ("Error : " + loError.Message + Environment.NewLine + " Error in Function :" + MethodBase.GetCurrentMethod().Name + " Error Line : " + lnLinenumber);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // User id and login IP address are concatenated into one argument for the log,
                // followed by the SQL built so far.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loError.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, sqlstring);
                return null;
            }
            finally
            {

                // Runs after every return above, including the early null returns, so loLdcommon
                // leaves this method with no adapter and no connection.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
