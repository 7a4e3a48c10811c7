/*
 * Builds one Oracle query from text pieces held in StringTable, runs it on the connection held by
 * the shared ldclasslibrary object, and returns a DataTable of client settlement and ledger
 * balances for the firm between two dates. The caller must pass an already open connection in
 * loLdcommon.gcConn. Status comes back through loLdcommon.gcErrormessage, and the method returns
 * null on any failure. A branch or sub-broker filter, and a staff filter when a filter flag is
 * set, are built first from the login fields in loLdcommon and then spliced into the query three
 * times, with some text swapped at each spot.
 * Whatever happens, the adapter and connection are disposed and cleared, so each call uses up the
 * connection.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using Ldcommon;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Holds only the query method and a quoting helper. All state it reads or writes lives on the
    /// ldclasslibrary object passed in, so the class keeps no fields of its own.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// To retrieve the client balance amount.
        /// Explanation
        ///     tnConsiderassettle - 1 will be considered, 0 no
        ///     tnIgnoreinstitution - 1 will be ignored, 0 no
        ///     tnIgnoreSubbroker - 1 will be ignored, 0 no
        /// </summary>
        public DataTable getClientSettleinformation(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon, int tnAngleselection, int tnConsiderassettle, int tnIgnoreinstitution, int tnIgnoreSubbroker)
        {
            // Filled only by the adapter near the end. On success it is handed to the caller.
            DataTable tbSettle = new DataTable();
            // Declared outside the try so the catch block can log whatever query text was built
            // before the failure.
            string lcCommand = string.Empty;

            try
            {
                // Nothing here opens the connection, so the caller must open it first. Because the
                // finally block still runs on this early return, the connection is disposed and
                // gcConn is set to null even here.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Unable to connect the back office database";
                    return null;
                }

                // Only a 32-bit process on a 64-bit OS is rejected, and that happens before any
                // query runs. A 64-bit process, or any process on a 32-bit OS, goes on.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = "This program must be compiled with the ‘Prefer 32 bit’ option cleared in order to work on a 64-bit system.";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                            loLdcommon.gcConn.Close();
                        return null;
                    }
                }

                // lcSubeBrokers holds a SQL fragment that starts with " and". It stays empty, so
                // no branch filter applies, when the branch id does not start with "2" or equals
                // "2I1".
                string lcSubeBrokers = "";
                string lcSubqueryin = "";
                // Substring(0, 1) needs a non-empty gcBranchid, and an empty one throws into the
                // catch block. For example, "2AB" enters this block, "1AB" skips it, and "2I1"
                // enters but then skips the inner block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "2")
                {
                    if (loLdcommon.gcBranchid != "2I1")
                    {
                        // When gnSubho is 1 the filter is built from gaSubbranchho. Otherwise it
                        // is a single equality on gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int lnIndex = 0;
                            // Up to 75 codes, or any number for an individual login, are written
                            // out inline as an IN list. Longer lists take the else branch, which
                            // filters by firm number and user id instead of listing codes.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSubeBrokers = " and gub_usparent_cd IN (" + " ";

                                for (lnIndex = 0; lnIndex <= loLdcommon.gaSubbranchho.Length - 1; lnIndex++)
                                {
                                    // Each code has its quotes doubled by EscapeSqlLiteral and is closed
                                    // with a quote. The opening text comes from StringTable.
                                    lcSubeBrokers += StringTable.GetString(355) + EscapeSqlLiteral(loLdcommon.gaSubbranchho[lnIndex]) + "'";
                                    // A comma is added only when a next element exists and is not
                                    // blank. A blank next element, or none, appends StringTable text
                                    // 400 and ends the loop. Example: {"A","B","",""} and {"A","B"}
                                    // both write A, then a comma, then B, then the closing text.
                                    if (lnIndex + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[lnIndex + 1].Trim() != string.Empty)
                                            lcSubeBrokers += ", ";
                                        else
                                        {
                                            lcSubeBrokers += StringTable.GetString(400);
                                            break;  // break functionality added to handle the rare condition when somehow we are expecting more items in array but first blank element in array can be found in the middle of array
                                        }
                                    }
                                    else
                                        lcSubeBrokers += StringTable.GetString(400);
                                }

                                // Code added to avoid the errors when sub broker logs in
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    // Reset before reusing the counter for the second list.
                                    lnIndex = 0;
                                    lcSubqueryin += " and entity_cd IN (";

                                    // Each entry follows the same comma and early-stop rule as the
                                    // list above. The prefix each code gets depends on the first
                                    // filter flag set, in this order: family, sub-family, dealer,
                                    // current dealer, team leader, introducer, and otherwise
                                    // relationship.
                                    for (lnIndex = 0; lnIndex <= loLdcommon.gaSubbranchcode.Length - 1; lnIndex++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else if (loLdcommon.gnDealerfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[lnIndex] + "'";
                                        else
                                            lcSubqueryin = lcSubqueryin + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[lnIndex] + "'";

                                        if (lnIndex + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[lnIndex + 1].Trim() != string.Empty)
                                                lcSubqueryin += ", ";
                                            else
                                            {
                                                lcSubqueryin += StringTable.GetString(400);
                                                break;  // break functionality added to handle the rare condition when somehow we are expecting more items in array but first blank element in array can be found in the middle of array
                                            }
                                        }
                                        else
                                            lcSubqueryin += StringTable.GetString(400);
                                    }
                                }
                            }
                            else
                            {
                                // Built from three StringTable pieces with the quoted firm number
                                // and user id, so its length does not grow with the sub-branch
                                // list.
                                lcSubeBrokers = StringTable.GetString(727);
                                lcSubeBrokers = lcSubeBrokers + StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
                                lcSubeBrokers += StringTable.GetString(1033);
                            }
                        }
                        else
                            lcSubeBrokers = " and gub_usparent_cd ='" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                    }
                }

                // The query is formed by appending StringTable pieces in a fixed order. Each piece
                // continues the SQL text of the one before, so moving or dropping a line changes
                // the statement.
                lcCommand = string.Empty;
                lcCommand += StringTable.GetString(612943);
                lcCommand += StringTable.GetString(613012);
                lcCommand += StringTable.GetString(613119);
                // Both dates use the same format string (StringTable 2174) and are embedded as
                // literals. The same date pair is written again further down for a second part of
                // the query, so a range change affects both parts.
                lcCommand = lcCommand + StringTable.GetString(613174) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(613279);
                lcCommand = lcCommand + StringTable.GetString(613320) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(89659);
                lcCommand += StringTable.GetString(613425);
                lcCommand += StringTable.GetString(613494);
                lcCommand += StringTable.GetString(613555);
                lcCommand += StringTable.GetString(613624);
                lcCommand += StringTable.GetString(613703);
                lcCommand += StringTable.GetString(613812);
                // The quoted firm number is written in three places, each tied to one splice of
                // the branch filter.
                lcCommand = lcCommand + StringTable.GetString(613881) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand += StringTable.GetString(613964);
                // The first splice uses the branch filter, followed by the staff filter, exactly as
                // built; when they are empty, nothing is added.
                lcCommand = lcCommand + StringTable.GetString(614049) + lcSubeBrokers + lcSubqueryin;
                lcCommand += StringTable.GetString(614134);
                lcCommand += StringTable.GetString(614181);
                lcCommand += StringTable.GetString(614252);
                lcCommand += StringTable.GetString(614297);
                lcCommand += StringTable.GetString(613119);
                lcCommand = lcCommand + StringTable.GetString(614408) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(613279);
                lcCommand = lcCommand + StringTable.GetString(614517) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(89659);
                lcCommand += StringTable.GetString(613425);
                lcCommand += StringTable.GetString(613494);
                lcCommand += StringTable.GetString(613555);
                lcCommand += StringTable.GetString(614626);
                lcCommand += StringTable.GetString(614699);
                lcCommand += StringTable.GetString(614812);
                lcCommand = lcCommand + StringTable.GetString(614883) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                // Every occurrence of one StringTable text in the filters is swapped for another
                // before this second splice. An empty filter passes through unchanged.
                lcCommand = lcCommand + StringTable.GetString(614970) + (lcSubeBrokers + lcSubqueryin).Replace(StringTable.GetString(181184), StringTable.GetString(609087));
                lcCommand += StringTable.GetString(615061);
                lcCommand += StringTable.GetString(615106);
                lcCommand += StringTable.GetString(615179);
                lcCommand += StringTable.GetString(615208);
                lcCommand += StringTable.GetString(615271);
                lcCommand += StringTable.GetString(615398);
                lcCommand += StringTable.GetString(615519);
                lcCommand += StringTable.GetString(615642);
                lcCommand += StringTable.GetString(615749);
                lcCommand += StringTable.GetString(615806);
                lcCommand += StringTable.GetString(615913);
                lcCommand += StringTable.GetString(615936);
                lcCommand += StringTable.GetString(616023);
                lcCommand += StringTable.GetString(616120);
                lcCommand += StringTable.GetString(616213);
                lcCommand += StringTable.GetString(616338);
                lcCommand += StringTable.GetString(616461);
                lcCommand += StringTable.GetString(616582);
                lcCommand += StringTable.GetString(616718);
                lcCommand += StringTable.GetString(616866);
                lcCommand += StringTable.GetString(616903);
                lcCommand += StringTable.GetString(617012);
                lcCommand += StringTable.GetString(617139);
                lcCommand += StringTable.GetString(617258);
                lcCommand += StringTable.GetString(617341);
                lcCommand += StringTable.GetString(617454);
                // Only the value 1 adds this clause; any other value leaves institutional clients
                // in.
                if (tnIgnoreinstitution == 1)
                    lcCommand += StringTable.GetString(617559);
                lcCommand += StringTable.GetString(617733);
                lcCommand += StringTable.GetString(617844);
                lcCommand += StringTable.GetString(617969);
                lcCommand += StringTable.GetString(618092);
                lcCommand += StringTable.GetString(618211);
                lcCommand += StringTable.GetString(618330);
                lcCommand += StringTable.GetString(618457);
                lcCommand += StringTable.GetString(618599);
                // The third splice swaps the same text as before, but for a different replacement.
                lcCommand = lcCommand + StringTable.GetString(618733) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + (lcSubeBrokers + lcSubqueryin).Replace(StringTable.GetString(181184), StringTable.GetString(618788));
                // The extra clause is added when settled assets are not considered, that is for 0.
                // Any other value, including 1, leaves it out.
                if (tnConsiderassettle == 0)
                    lcCommand += StringTable.GetString(618815);
                // Only the value 1 adds this clause.
                if (tnIgnoreSubbroker == 1)
                    lcCommand += StringTable.GetString(619069);
                lcCommand += StringTable.GetString(619130);
                lcCommand += StringTable.GetString(619235);
                lcCommand += StringTable.GetString(619278);
                lcCommand += StringTable.GetString(619345);

                // The adapter is stored on loLdcommon so the finally block can dispose it. Fill on
                // an already open connection leaves it open, which is why it is closed right
                // after.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcCommand, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(tbSettle);

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();
                // On success this field carries a status, not an error. For example, 12 rows give
                // "Row count : 12".
                loLdcommon.gcErrormessage = "Row count : " + tbSettle.Rows.Count.ToString();

                lcCommand = null;

                return tbSettle;
            }
            catch (Exception Ex)
            {
                // Stays 0 unless the stack trace ends with ":line" and a number; the number is then
                // read from the first ":line N" marker.
                int lnErrLine = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(Ex.StackTrace, @":line \d+$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @":line \d+$").Index > 0)
                        lnErrLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                }

                // Includes the method name and the parsed line number, which is 0 when none was
                // found.
                loLdcommon.gcErrormessage = "Unable to execute client balance amount. Error: " + Ex.Message + Environment.NewLine + " at " + MethodBase.GetCurrentMethod().Name + " - " + lnErrLine.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();

                // Logs the query text built so far, which may be partial or empty if the failure
                // came early.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, Ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcCommand);
                // Callers tell failure by the null result and read the reason from gcErrormessage.
                return null;
            }
            finally
            {
                // Runs on every path, including the early returns, so the adapter and connection
                // are always disposed and set to null. The caller must give loLdcommon a new open
                // connection before calling again.
                if (loLdcommon.moDataadapter != null)
                    loLdcommon.moDataadapter.Dispose();
                loLdcommon.moDataadapter = null;
                if (loLdcommon.gcConn != null)
                    loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
