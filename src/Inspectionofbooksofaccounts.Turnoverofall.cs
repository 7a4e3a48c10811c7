/*
 * Returns turnover rows for a date range as a DataTable, read over the open Oracle connection held
 * by the shared ldclasslibrary object. The one method first checks that connection and the process
 * bitness. It then builds branch and other filter text from the user's branch id, sub-office flags
 * and code arrays, and assembles the query from StringTable fragments with the dates, firm
 * number and filters spliced in. The ldclasslibrary object carries all shared state: the
 * connection, the adapter, and gcErrormessage, which reports either the record count or why the
 * call failed. Every exit disposes the adapter and the connection and sets both to null, so
 * callers must supply a fresh open connection before each call.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using BLL;
using Ldcommon;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Keeps no state of its own; everything a call reads or changes lives on the ldclasslibrary
    /// argument.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null on any refusal or error, with the reason left in
        /// loLdcommon.gcErrormessage. The caller's connection must already be open, and the finally
        /// block disposes it whatever the outcome.
        /// </summary>
        public DataTable getturnoverofall(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon)
        {
            System.Data.DataTable loDatatable = new System.Data.DataTable();
            string lcCmdtxt = string.Empty;
            // Holds the line number read from an exception's stack trace; it stays 0 when none can
            // be read.
            int lnLinenumber = 0;
            try
            {
                // Fill is never reached without an open connection; this early return still passes
                // through the finally block, so the connection is disposed and nulled here too.
                if ((loLdcommon.gcConn.State != ConnectionState.Open))
                {
                    loLdcommon.gcErrormessage = "Database Connection not established. No connection";
                    return null;
                }

                // A 32-bit process on a 64-bit system is refused before any query runs, with the
                // message telling the user to run the 64-bit build.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loLdcommon.gcErrormessage = "Please use 64 Bit version of CHQBOX for this operation.";
                    if ((loLdcommon.gcConn.State == ConnectionState.Open))
                    {
                        loLdcommon.gcConn.Close();
                    }

                    return null;
                }

                string lcBranchstring = "";
                string lcOtherfilter = "";
                // Filters are built only for branch ids starting with H other than H000; any other
                // id leaves both strings empty. An empty gcBranchid makes Substring throw, which
                // the catch turns into a null result with a logged message.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if ((loLdcommon.gcBranchid != "H000"))
                    {
                        if ((loLdcommon.gnSubho == 1))
                        {
                            // For subbranchflag='Y' ---> Sub office

                            int Inx = 0;
                            // The inline list is used when there are at most 75 sub-branch ids, or
                            // for an individual login whatever the count; otherwise the
                            // table-driven filter built from firm number and user id is used
                            // instead.
                            if (((loLdcommon.gaSubbranchho.Length <= 75)) | (loLdcommon.gnIndividuallogin == 1))
                            {
                                // Take branchids filter for Branch filter
                                lcBranchstring = "and branchid in (";
                                // Walks the ids until a blank entry. With gaSubbranchho =
                                // {"B1","B2",""} the steps give 'B1', then ", " because B2 is not
                                // blank, then 'B2', then ") " because the next entry is blank, and
                                // the loop stops there: "and branchid in ('B1', 'B2') ". The last
                                // entry closes the list the same way, so {"B1","B2"} gives the
                                // same text.
                                for (Inx = 0; (Inx <= (loLdcommon.gaSubbranchho.Length - 1)); Inx++)
                                {
                                    lcBranchstring =  lcBranchstring + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[Inx]) + "'";

                                    if ((Inx + 1 <= loLdcommon.gaSubbranchho.Length - 1))
                                    {
                                        if ((loLdcommon.gaSubbranchho[Inx + 1].Trim() != string.Empty))
                                        {
                                            lcBranchstring += ", ";
                                        }
                                        else
                                        {
                                            lcBranchstring += ") ";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchstring += ") ";
                                    }
                                }

                                // take agent & dealer filter for Other filter
                                if (((loLdcommon.gnFamilyfilter == 1) | (loLdcommon.gnSubFamilyfilter == 1) | (loLdcommon.gnDealerfilter == 1) | (loLdcommon.gnTeamleaderfilter == 1) | (loLdcommon.gnIntroducerfilter == 1) | (loLdcommon.gnRelationshipfilter == 1) | (loLdcommon.gnCurDealerfilter == 1)))
                                {
                                    Inx = 0;
                                    lcOtherfilter += StringTable.GetString(403);
                                    // Same walk as the branch list, but the conditions are joined
                                    // with " or " until a blank one or the last, which writes ") ".
                                    for (Inx = 0; (Inx <= (loLdcommon.gaSubbranchcode.Length - 1)); Inx++)
                                    {
                                        // Only the first set flag in this order picks the prefix
                                        // used for every code: family, sub-family, dealer, current
                                        // dealer, team leader, introducer. Because the enclosing
                                        // test guarantees one flag is set, the final else covers
                                        // the relationship flag. Each entry ends with a closing
                                        // quote after the escaped code.
                                        if ((loLdcommon.gnFamilyfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(416) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else if ((loLdcommon.gnSubFamilyfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(449) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else if ((loLdcommon.gnDealerfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(488) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else if ((loLdcommon.gnCurDealerfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(529) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else if ((loLdcommon.gnTeamleaderfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(578) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else if ((loLdcommon.gnIntroducerfilter == 1))
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(621) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }
                                        else
                                        {
                                            lcOtherfilter = lcOtherfilter + StringTable.GetString(672) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[Inx]) + "'";
                                        }

                                        if ((Inx + 1 <= loLdcommon.gaSubbranchcode.Length - 1))
                                        {
                                            if ((loLdcommon.gaSubbranchcode[Inx + 1].Trim() != string.Empty))
                                            {
                                                lcOtherfilter += " or ";
                                            }
                                            else
                                            {
                                                lcOtherfilter += ") ";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcOtherfilter += ") ";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // take branch filter
                                lcBranchstring = StringTable.GetString(727);
                                // Firm number and user id are escaped and placed between
                                // StringTable pieces; the last one is closed with a quote.
                                lcBranchstring = lcBranchstring + StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
                                lcBranchstring += StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // For subbranchflag='N' ---> Branch office
                            lcBranchstring = StringTable.GetString(1118) + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                        }
                    }
                }

                // The statement is assembled from StringTable fragments in a fixed order, and some
                // fragments are appended more than once, so the order of these appends must not
                // change.
                lcCmdtxt = StringTable.GetString(102303);
                lcCmdtxt += StringTable.GetString(102344);
                lcCmdtxt += StringTable.GetString(102407);
                lcCmdtxt += StringTable.GetString(102555);
                lcCmdtxt += StringTable.GetString(102598);
                lcCmdtxt += StringTable.GetString(102754);
                lcCmdtxt += StringTable.GetString(52824);
                lcCmdtxt += StringTable.GetString(80545);
                lcCmdtxt += StringTable.GetString(102863);
                lcCmdtxt += StringTable.GetString(102932);
                lcCmdtxt += StringTable.GetString(102979);
                lcCmdtxt += StringTable.GetString(103100);
                lcCmdtxt += StringTable.GetString(103232);
                // Both dates are rendered with the format string from entry 2174 and followed by
                // entry 2195; the same date and firm-number splicing appears again further down
                // the statement.
                lcCmdtxt = lcCmdtxt + StringTable.GetString(103359) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcCmdtxt = lcCmdtxt + StringTable.GetString(103436) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                // The firm number is escaped and closed with a quote, the same way as every other
                // user value spliced in; the branch and agent/dealer filters follow it.
                lcCmdtxt = lcCmdtxt + StringTable.GetString(103513) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + lcBranchstring + lcOtherfilter;
                lcCmdtxt += StringTable.GetString(103576);
                lcCmdtxt += StringTable.GetString(103641);
                lcCmdtxt += StringTable.GetString(103706);
                lcCmdtxt += StringTable.GetString(103771);
                lcCmdtxt += StringTable.GetString(103836);
                lcCmdtxt += StringTable.GetString(103907);
                lcCmdtxt += StringTable.GetString(103992);
                lcCmdtxt += StringTable.GetString(104063);
                lcCmdtxt += StringTable.GetString(104128);
                lcCmdtxt += StringTable.GetString(104205);
                lcCmdtxt += StringTable.GetString(104282);
                lcCmdtxt += StringTable.GetString(104345);
                lcCmdtxt += StringTable.GetString(104372);
                lcCmdtxt += StringTable.GetString(104471);
                lcCmdtxt += StringTable.GetString(102344);
                lcCmdtxt += StringTable.GetString(102407);
                lcCmdtxt += StringTable.GetString(102555);
                lcCmdtxt += StringTable.GetString(104504);
                lcCmdtxt += StringTable.GetString(104666);
                lcCmdtxt += StringTable.GetString(104878);
                lcCmdtxt += StringTable.GetString(3361);
                lcCmdtxt += StringTable.GetString(3567);
                lcCmdtxt += StringTable.GetString(3745);
                lcCmdtxt += StringTable.GetString(3840);
                lcCmdtxt += StringTable.GetString(100066);
                lcCmdtxt += StringTable.GetString(52824);
                lcCmdtxt += StringTable.GetString(80545);
                lcCmdtxt += StringTable.GetString(104977);
                lcCmdtxt += StringTable.GetString(102555);
                lcCmdtxt += StringTable.GetString(104504);
                lcCmdtxt += StringTable.GetString(105044);
                lcCmdtxt += StringTable.GetString(105212);
                lcCmdtxt += StringTable.GetString(3361);
                lcCmdtxt += StringTable.GetString(3567);
                lcCmdtxt += StringTable.GetString(3745);
                lcCmdtxt += StringTable.GetString(3840);
                lcCmdtxt += StringTable.GetString(100066);
                lcCmdtxt += StringTable.GetString(52824);
                lcCmdtxt += StringTable.GetString(80545);
                lcCmdtxt += StringTable.GetString(105313);
                lcCmdtxt += StringTable.GetString(102555);
                lcCmdtxt += StringTable.GetString(104504);
                lcCmdtxt += StringTable.GetString(105386);
                lcCmdtxt += StringTable.GetString(105212);
                lcCmdtxt += StringTable.GetString(3361);
                lcCmdtxt += StringTable.GetString(3567);
                lcCmdtxt += StringTable.GetString(3745);
                lcCmdtxt += StringTable.GetString(3840);
                lcCmdtxt += StringTable.GetString(100066);
                lcCmdtxt += StringTable.GetString(52824);
                lcCmdtxt += StringTable.GetString(80545);
                lcCmdtxt += StringTable.GetString(105558);
                lcCmdtxt += StringTable.GetString(105629);
                lcCmdtxt += StringTable.GetString(101468);
                lcCmdtxt += StringTable.GetString(105688);
                lcCmdtxt += StringTable.GetString(105807);
                lcCmdtxt += StringTable.GetString(105910);
                lcCmdtxt += StringTable.GetString(106033);
                lcCmdtxt += StringTable.GetString(106177);
                // Second use of the start date, end date, firm number and filters, formatted and
                // closed exactly as above.
                lcCmdtxt = lcCmdtxt + StringTable.GetString(106319) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcCmdtxt = lcCmdtxt + StringTable.GetString(106402) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                lcCmdtxt = lcCmdtxt + StringTable.GetString(106485) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + lcBranchstring + lcOtherfilter;
                lcCmdtxt += StringTable.GetString(106554);
                lcCmdtxt += StringTable.GetString(106625);
                lcCmdtxt += StringTable.GetString(106702);
                lcCmdtxt += StringTable.GetString(106779);
                lcCmdtxt += StringTable.GetString(56951);
                lcCmdtxt += StringTable.GetString(106860);
                lcCmdtxt += StringTable.GetString(106943);
                lcCmdtxt += StringTable.GetString(107020);
                lcCmdtxt += StringTable.GetString(107111);
                lcCmdtxt += StringTable.GetString(107180);
                lcCmdtxt += StringTable.GetString(104345);
                lcCmdtxt += StringTable.GetString(107245);
                lcCmdtxt += StringTable.GetString(107342);
                lcCmdtxt += StringTable.GetString(107542);
                lcCmdtxt += StringTable.GetString(107651);
                lcCmdtxt += StringTable.GetString(107750);
                lcCmdtxt += StringTable.GetString(107855);
                lcCmdtxt += StringTable.GetString(107958);
                lcCmdtxt += StringTable.GetString(107999);
                lcCmdtxt += StringTable.GetString(108066);
                lcCmdtxt += StringTable.GetString(108214);

                // The adapter is stored on loLdcommon rather than in a local so the finally block
                // can dispose it on every path.
                loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcCmdtxt, loLdcommon.gcConn);
                // The connection was checked open at entry, so Fill runs on it as it is, and the
                // explicit close below is what ends it.
                loLdcommon.moDataadapter.Fill(loDatatable);

                if ((loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcConn.Close();
                }

                // gcErrormessage also carries the success status; a table of 42 rows leaves "Total
                // Records : 42".
                loLdcommon.gcErrormessage = "Total Records : " + loDatatable.Rows.Count.ToString();
                lcCmdtxt = null;

                return loDatatable;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                // The line number is read from the digits of the first ":line N" marker in the
                // stack trace. It is attempted only when such a marker occurs beyond the very
                // first character; otherwise lnLinenumber stays 0.
                if (Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                {
                    if (Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }

                // The message combines the exception text, this method's name and the parsed line
                // number, and it is what the caller sees in gcErrormessage.
                loLdcommon.gcErrormessage = "System Message : " + ex.Message + Environment.NewLine + " Program : " + MethodBase.GetCurrentMethod().Name + " Program Line : " + lnLinenumber.ToString();
                if ((loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcConn.Close();
                }

                // lcCmdtxt is logged with the error, so the log holds the full statement when the
                // failure came after assembly, or an empty string when it came earlier.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcCmdtxt);

                // A null return always comes with gcErrormessage set, whether by a refusal above
                // or by this handler.
                return null;
            }
            finally
            {
                // The adapter is disposed only if one was created, since the early returns leave
                // it unset.
                if (loLdcommon.moDataadapter != null)
                {
                    loLdcommon.moDataadapter.Dispose();
                }
                loLdcommon.moDataadapter = null;
                // Runs after every return, including both early refusals, so gcConn is null once
                // this method ends and must be replaced before the next database call.
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
