/*
 * Builds one Oracle SQL query from resource-table fragments, runs it against the caller's open
 * connection and returns the rows as a DataTable. The caller's Ldcommon object carries all shared
 * state: the connection, the firm and user identity, the branch list, the hierarchy filter flags,
 * and the status or error message. The query has fixed parts plus parts that depend on whether a
 * client code is given, and it ends with a branch restriction built from the user's branch
 * settings. Every exit path, including early returns and errors, disposes the adapter and the
 * connection and sets both to null on the caller's object.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Keeps no state of its own. Each call reads and changes only the Ldcommon instance passed in.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process bitness
        /// does not match, or any exception occurs; in each case gcErrormessage holds the reason.
        /// The connection is always disposed before returning, so each later call needs a freshly
        /// opened gcConn.
        /// </summary>
        public DataTable getVarmargindetails(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon, string tcClientcode)
        {
            DataTable loDatatable = new DataTable();
            string strsql = string.Empty;
            try
            {
                // A closed connection is rejected before any query text is built. The finally
                // block still disposes it.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // Only a 32-bit process on a 64-bit operating system is refused. On a 32-bit
                // operating system the check is skipped entirely.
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
                // lcBranchfilter stays empty unless the branch rules below apply, and then the
                // query gets no extra branch restriction.
                string lcBranchfilter = "";
                string lcCodefilter = "";
                // Branch filtering happens only when the first character of gcBranchid matches
                // resource 326 and the whole id differs from resource 329.
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326) && loLdcommon.gcBranchid != StringTable.GetString(329))
                {
                    if (loLdcommon.gnSubho == 1)
                    {
                        int i = 0;
                        // Branches are listed one by one when there are at most 75 of them, or
                        // when the user logs in individually. With 76 or more entries and no
                        // individual login, the else branch uses a clause built from the firm
                        // number and user id instead.
                        if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                        {
                            lcBranchfilter = StringTable.GetString(340);
                            // Each branch is wrapped in fragments 13738 and 386. A following
                            // non-blank entry adds separator 391. The first blank entry closes the
                            // list with fragment 400 and stops the loop. For example, ["A","B",""]
                            // gives A, separator, B, closing fragment, and the loop ends.
                            for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                            {
                                lcBranchfilter += StringTable.GetString(13738) + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + StringTable.GetString(386);
                                if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter += StringTable.GetString(391);
                                    }
                                    else
                                    {
                                        lcBranchfilter += StringTable.GetString(400);
                                        break;
                                    }
                                }
                            }

                            // Code filtering is built only when at least one hierarchy flag is
                            // set.
                            if (loLdcommon.gnFamilyfilter == 1 ||
                                loLdcommon.gnSubFamilyfilter == 1 ||
                                loLdcommon.gnDealerfilter == 1 ||
                                loLdcommon.gnTeamleaderfilter == 1 ||
                                loLdcommon.gnIntroducerfilter == 1 ||
                                loLdcommon.gnRelationshipfilter == 1 ||
                                loLdcommon.gnCurDealerfilter == 1)
                            {
                                i = 0;
                                lcCodefilter += StringTable.GetString(403);
                                for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                {
                                    // If several flags are set, the first match in this chain
                                    // wins: family, sub-family, dealer, current dealer, team
                                    // leader, introducer. The else branch is reached only when the
                                    // relationship flag is the one set.
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(416) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(449) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(488) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(529) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(578) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcCodefilter += StringTable.GetString(621) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    else
                                    {
                                        lcCodefilter += StringTable.GetString(672) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                    }
                                    // Uses the same separator and blank-entry stop rule as the
                                    // branch list above, applied to gaSubbranchcode.
                                    if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcCodefilter += StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcCodefilter += StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Builds the branch restriction from the firm number and user id
                            // rather than from the gaSubbranchho entries.
                            lcBranchfilter = StringTable.GetString(13771);
                            lcBranchfilter += StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + StringTable.GetString(386);
                            lcBranchfilter += StringTable.GetString(1033);
                        }
                    }
                    else
                    {
                        // A user without sub-branch access is limited to their own gcBranchcode.
                        lcBranchfilter = StringTable.GetString(13945) + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                    }
                }

                // The query is assembled in a fixed order of fragments, so inserting or reordering
                // lines changes the SQL structure itself.
                strsql += StringTable.GetString(255229);
                strsql += StringTable.GetString(255340);
                // These fragments are added only for a report across all clients. When a client
                // code is supplied they are left out, and a client filter is appended later.
                if (string.IsNullOrEmpty(tcClientcode))
                {
                    strsql += StringTable.GetString(255459);
                    strsql += StringTable.GetString(234768);
                    strsql += StringTable.GetString(234859);
                    strsql += StringTable.GetString(234926);
                    strsql += StringTable.GetString(235001);
                    strsql += StringTable.GetString(235080);
                    strsql += StringTable.GetString(235163);
                    strsql += StringTable.GetString(235248);
                    strsql += StringTable.GetString(235349);
                    strsql += StringTable.GetString(255570);
                    strsql += StringTable.GetString(255679);
                    strsql += StringTable.GetString(255780);
                    strsql += StringTable.GetString(255881);
                    strsql += StringTable.GetString(255982);
                    strsql += StringTable.GetString(235973);
                    strsql += StringTable.GetString(236064);
                    strsql += StringTable.GetString(236167);
                    strsql += StringTable.GetString(236258);
                    strsql += StringTable.GetString(236385);
                    strsql += StringTable.GetString(236512);
                    strsql += StringTable.GetString(236652);
                    strsql += StringTable.GetString(236792);
                    strsql += StringTable.GetString(236932);
                    strsql += StringTable.GetString(237072);
                    strsql += StringTable.GetString(237212);
                    strsql += StringTable.GetString(237370);
                    strsql += StringTable.GetString(237528);
                    strsql += StringTable.GetString(237662);
                    strsql += StringTable.GetString(237796);
                    strsql += StringTable.GetString(237942);
                    strsql += StringTable.GetString(238088);
                    strsql += StringTable.GetString(238222);
                    strsql += StringTable.GetString(238356);
                    strsql += StringTable.GetString(238490);
                }
                strsql += StringTable.GetString(256083);
                strsql += StringTable.GetString(252574);
                strsql += StringTable.GetString(256190);
                strsql += StringTable.GetString(256299);
                strsql += StringTable.GetString(256402);
                // Fragments 256594 through 257162 appear twice in this sequence, at this point and
                // again after fragment 257532. They are reused verbatim.
                strsql += StringTable.GetString(256594);
                strsql += StringTable.GetString(256790);
                strsql += StringTable.GetString(256980);
                strsql += StringTable.GetString(257162);
                strsql += StringTable.GetString(257350);
                strsql += StringTable.GetString(257532);
                strsql += StringTable.GetString(256594);
                strsql += StringTable.GetString(256790);
                strsql += StringTable.GetString(256980);
                strsql += StringTable.GetString(257162);
                strsql += StringTable.GetString(257722);
                strsql += StringTable.GetString(257912);
                strsql += StringTable.GetString(258009);
                strsql += StringTable.GetString(258080);
                strsql += StringTable.GetString(258214);
                strsql += StringTable.GetString(258341);
                strsql += StringTable.GetString(258408);
                strsql += StringTable.GetString(258540);
                if (string.IsNullOrEmpty(tcClientcode))
                {
                    strsql += StringTable.GetString(258663);
                    strsql += StringTable.GetString(258730);
                    strsql += StringTable.GetString(258831);
                    strsql += StringTable.GetString(258924);
                    strsql += StringTable.GetString(259027);
                    strsql += StringTable.GetString(259148);
                    strsql += StringTable.GetString(259255);
                    strsql += StringTable.GetString(259354);
                    strsql += StringTable.GetString(259494);
                    strsql += StringTable.GetString(259617);
                    strsql += StringTable.GetString(259694);
                    strsql += StringTable.GetString(259795);
                    strsql += StringTable.GetString(259884);
                    strsql += StringTable.GetString(259973);
                    strsql += StringTable.GetString(260080);
                    strsql += StringTable.GetString(260181);
                    strsql += StringTable.GetString(260258);
                    strsql += StringTable.GetString(260359);
                    strsql += StringTable.GetString(260456);
                    strsql += StringTable.GetString(260561);
                    strsql += StringTable.GetString(260678);
                    strsql += StringTable.GetString(260805);
                    strsql += StringTable.GetString(260910);
                    strsql += StringTable.GetString(261027);
                    strsql += StringTable.GetString(261163);
                    strsql += StringTable.GetString(261276);
                    strsql += StringTable.GetString(261397);
                    strsql += StringTable.GetString(261545);
                    strsql += StringTable.GetString(261654);
                    strsql += StringTable.GetString(261794);
                    strsql += StringTable.GetString(261954);
                    strsql += StringTable.GetString(262063);
                    strsql += StringTable.GetString(262201);
                    strsql += StringTable.GetString(262359);
                    strsql += StringTable.GetString(262476);
                    strsql += StringTable.GetString(262618);
                    strsql += StringTable.GetString(262788);
                    strsql += StringTable.GetString(262897);
                    strsql += StringTable.GetString(263039);
                    strsql += StringTable.GetString(263201);
                    strsql += StringTable.GetString(263326);
                    strsql += StringTable.GetString(263472);
                    strsql += StringTable.GetString(263654);
                    strsql += StringTable.GetString(263767);
                    strsql += StringTable.GetString(263915);
                    strsql += StringTable.GetString(264079);
                    strsql += StringTable.GetString(264192);
                    strsql += StringTable.GetString(264334);
                }
                // Rows are always limited to the caller's firm number.
                strsql += StringTable.GetString(264492) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(386);
                // Both dates are formatted with the same format string, resource 2174, so the
                // format must match what the SQL fragments around them expect. Only the date parts
                // are used; nothing else about the DateTime values reaches the query.
                strsql += StringTable.GetString(264585) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                // The branch restriction is appended directly after the end-date fragment. When
                // lcBranchfilter is empty, the end-date clause is followed straight by the
                // fragments below.
                strsql += StringTable.GetString(264694) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(264803) + lcBranchfilter;
                if (!string.IsNullOrEmpty(tcClientcode))
                {
                    // The client filter is added only for a non-empty client code. This mirrors
                    // the two conditional blocks above.
                    strsql += StringTable.GetString(264840) + EscapeSqlLiteral(tcClientcode) + StringTable.GetString(386);
                }
                strsql += StringTable.GetString(264925);
                strsql += StringTable.GetString(265014);
                strsql += StringTable.GetString(265109);
                strsql += StringTable.GetString(265168);
                // The adapter is stored on loLdcommon so the finally block can dispose it even
                // when Fill throws.
                loLdcommon.moDataadapter = new OracleDataAdapter(strsql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // On success gcErrormessage carries a status text followed by the row count, for
                // example a suffix of 12 for twelve rows. Callers read this field for both results
                // and errors.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count;
                // The connection is closed here as well as disposed in finally.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                strsql = null;
                return loDatatable;
            }
            catch (Exception ex)
            {
                // lnLinenumber stays 0 unless the stack trace matches pattern 13633 at a position
                // greater than zero.
                int lnLinenumber = 0;
                if ((Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633))))
                {
                    if (Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        // The line number is read as everything after marker 13644 plus six
                        // characters. It is converted to an integer from that remaining tail of
                        // the stack trace.
                        lnLinenumber = Convert.ToInt32((ex.StackTrace.Substring((ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6))));
                    }
                }
                // The message combines the exception text, this method's name and the line number
                // found above, or 0.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLinenumber;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry receives the method name, stack trace, composed message, firm
                // number, user id joined with login IP, and the SQL text built so far. The SQL
                // text is partial or empty when the failure happened before the query was
                // complete.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, strsql);
                return null;
            }
            finally
            {
                // Runs after every return and every exception. The null-conditional handles paths
                // where the adapter was never created, such as the early returns.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                // The caller's connection is disposed and cleared unconditionally, so
                // loLdcommon.gcConn is null after every call.
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
