/*
 * Builds one Oracle query from text fragments held in StringTable and fills a DataTable from it.
 * The query takes the firm number, the period's start and end dates, the first four characters of
 * the financial year, and branch or user restrictions, all read from the shared ldclasslibrary
 * object. All state flows through that object: the caller hands over an open connection, and the
 * method reports its outcome in gcErrormessage and stores its adapter on moDataadapter. It always
 * disposes and clears both the adapter and the connection before returning. Branch and user
 * restrictions are built first as two text fragments and then spliced into the query at fixed
 * positions. Any exception becomes an error message with a parsed line number, is logged with the
 * query text, and returns null.
 */
using System;
using System.Reflection;
using System.Data;
using Oracle.ManagedDataAccess.Client;

using BLL;

using Ldcommon;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Exposes one query method and holds no state of its own, so everything a call needs lives on
    /// the ldclasslibrary argument.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BllDisposable

    {
        // This is the default constructor
        public Inspectionofbooksofaccounts()
        {
        }

        /// <summary>
        /// This Method returns Client Details
        /// </summary>
        /// <returns>A DataTable containing Client Details</returns>
        public System.Data.DataTable getcldetails(System.DateTime tdStartdate, System.DateTime tdEnddate, ldclasslibrary loLdcommon)
        {
            // This table is returned only on success. The three failure paths return null instead,
            // so callers must check for null before reading rows. A successful query with no
            // matches yields an empty table, not null.
            System.Data.DataTable loDatatable = new System.Data.DataTable();
            // Declared outside the try so the catch block can log whatever query text had been
            // built when the failure happened. It is still empty if the failure came before any
            // fragment was appended.
            string lcSqlcommand = string.Empty;
            try
            {
                // The connection must already be open, because the method never opens it. Even on
                // this early return the finally block disposes the connection and sets gcConn to
                // null, so every call uses up the connection it is given.
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }
                // A 32-bit process on a 64-bit operating system is refused with its own message.
                // The connection is closed here and then disposed by the finally block.
                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(205);
                    if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }

                    return null;
                }
                // Both fragments stay empty unless the branch checks below apply. In that case the
                // query gets empty text at the positions where they are inserted.
                string lcSubBranchIDs = "";
                string lcUserIDs = "";
                // Restrictions are built only when gcBranchid starts with one particular character
                // and is not equal to one particular full value, both read from StringTable. An
                // empty gcBranchid makes Substring throw, which lands in the catch block and
                // returns null.
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326))
                {
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // When gnSubho is 1, the restriction comes from the sub-branch arrays.
                        // Otherwise a single-value fragment is built from gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            // Sub ho is checked
                            int i = 0;
                            // Arrays of up to 75 entries, or of any size when gnIndividuallogin is
                            // 1, are written out as an explicit list. Larger arrays use a fragment
                            // keyed on firm number and user id instead, and in that case no user
                            // list is built.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSubBranchIDs = StringTable.GetString(340);
                                // Each entry is quoted and wrapped, and a separator is added only
                                // when the next entry is non-blank. The first blank next entry
                                // adds a closing string and stops the loop, so trailing blank
                                // slots are ignored. Example with {"A","B"," "}: A is appended,
                                // then a separator, then B, then the closing string, and the loop
                                // ends at i = 1.
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcSubBranchIDs = lcSubBranchIDs + StringTable.GetString(355) + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + StringTable.GetString(386);
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcSubBranchIDs = lcSubBranchIDs + StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcSubBranchIDs = lcSubBranchIDs + StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                }

                                // A user list is built only when at least one filter flag is 1. If
                                // none is set, lcUserIDs stays empty.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    i = 0;
                                    lcUserIDs = lcUserIDs + StringTable.GetString(403);
                                    // One prefix is used for every entry. It is chosen by the
                                    // first set flag in the order family, sub-family, dealer,
                                    // current dealer, team leader, introducer, so the final else
                                    // is reached only when the relationship filter is the one set.
                                    // The list ends the same way as the sub-branch list, at the
                                    // first blank following entry.
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(416) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(449) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(488) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(529) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(578) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(621) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            lcUserIDs = lcUserIDs + StringTable.GetString(672) + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + StringTable.GetString(386);
                                        }
                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcUserIDs = lcUserIDs + StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcUserIDs = lcUserIDs + StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Used when there are more than 75 sub-branches without individual
                                // login. The firm number and user id are embedded instead of
                                // listing each value.
                                lcSubBranchIDs = StringTable.GetString(727);
                                lcSubBranchIDs = lcSubBranchIDs + StringTable.GetString(899) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(972) + EscapeSqlLiteral(loLdcommon.gcUserid) + StringTable.GetString(386);
                                lcSubBranchIDs = lcSubBranchIDs + StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // Without gnSubho, the single branch code in gcBranchcode is the only
                            // restriction.
                            lcSubBranchIDs = StringTable.GetString(1118) + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                        }
                    }
                }
                // Quoted once and reused wherever the firm number appears in the query.
                string lcFirmnumber = EscapeSqlLiteral(loLdcommon.gcFirmnumber);
                // Both dates are formatted with this pattern, and each one is inserted at two
                // separate positions of the query.
                string lcDateformat = StringTable.GetString(2174);
                // The query is assembled by joining fragments in a fixed order. Each fragment's
                // meaning depends on the ones around it, so moving or dropping one changes the
                // statement.
                lcSqlcommand = StringTable.GetString(1160);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1215);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1304);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1423);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1470);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1571);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1696);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1830);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(1945) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2008);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2091) + tdStartdate.ToString(lcDateformat) + StringTable.GetString(2195);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2228) + tdEnddate.ToString(lcDateformat) + StringTable.GetString(2195);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2311);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2396);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2489);
                // First use of the branch fragment, inserted exactly as built.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2576) + lcSubBranchIDs;
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2651);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2726);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2801);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2878);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2953);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3028);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3059);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3116);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3173);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3272);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3361);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3567);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3745);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3840);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(3965);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4090);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4153) + lcFirmnumber + StringTable.GetString(4234);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4241);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4334) + tdStartdate.ToString(lcDateformat) + StringTable.GetString(2195);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4427) + tdEnddate.ToString(lcDateformat) + StringTable.GetString(2195);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4520);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4615);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4718);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4815);
                // The same branch fragment is reused here with every occurrence of one table
                // string replaced by another, so one built fragment serves several positions. When
                // the fragment is empty, Replace leaves it empty.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(4896) + lcSubBranchIDs.Replace(StringTable.GetString(5026), StringTable.GetString(5039));
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5056);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5091);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5160);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5199);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5296);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5353) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5420);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5505);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5522);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5714);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5803);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(5920);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6037);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6154);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6251);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6352);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6457);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6566);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6677);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6770);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(6908);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7013);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7191);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7272);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7391);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7512);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7621);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7738);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7851);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7948);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(7983);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8104);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8155);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8198);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8249);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8324);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8447);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8585);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8791);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8856);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(8947);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9079);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9233);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9294) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9365);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9571);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9640) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9715);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(9925);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10042) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10141);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10375);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10464) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10549);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10769);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10878) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(10975);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11211);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11332) + lcFirmnumber + StringTable.GetString(386);
                // Only the first four characters of gcFinancialyear are used. A shorter value
                // makes Substring throw, which ends in the catch block.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11435) + EscapeSqlLiteral(loLdcommon.gcFinancialyear.Substring(0, 4)) + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11526);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11768);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11865) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(11954);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12180);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12257) + lcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12336);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12552);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12605);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12714);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12815);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(12910);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13128);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13209);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13345);
                // lcUserIDs follows the firm number directly. It is empty when no filter flag was
                // set or the large-array branch was taken.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13460) + lcFirmnumber + StringTable.GetString(13519) + lcUserIDs;
                // Third use of the branch fragment, with the same token swapped for a different
                // replacement than at the second use.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13528) + lcSubBranchIDs.Replace(StringTable.GetString(5026), StringTable.GetString(13531));
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13546);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(13573);
                // The adapter is kept on the shared object so the finally block can dispose it
                // whichever path is taken.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // Fill leaves an already open connection open, so it is closed here before the
                // finally block disposes it.
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // gcErrormessage also carries the success status: a table string followed by the
                // row count, for example 0 for an empty result.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count.ToString();
                lcSqlcommand = null;
                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 when no line number can be found in the stack trace.
                int lnLinenumber = 0;
                // A line number is parsed only when the table pattern matches the stack trace
                // somewhere after its first character. The number is then read from six characters
                // past the first occurrence of another table string, up to the end of the trace.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6));
                    }
                }

                // Combines the exception text, the method name from reflection and the parsed line
                // number, and replaces whatever gcErrormessage held before.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + System.Environment.NewLine +
                                             StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLinenumber.ToString();
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // The log receives the query text built up to the failure, which is empty if the
                // failure came before any fragment was appended. User id and login address are
                // joined without a separator into one argument.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name,
                                ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber
                                , loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcommand);

                // Null signals failure, and the details are only in gcErrormessage and the log.
                return null;
            }
            finally
            {
                // Runs after every return, including the early ones, and the null-conditional call
                // covers paths that never created an adapter. Because gcConn is set to null, the
                // caller must supply a new open connection before the next call.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
