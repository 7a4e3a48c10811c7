/*
 * Loads a DataTable from Oracle for a firm and date range, using the connection, branch, filter
 * and user settings held on the passed ldclasslibrary, and reports the outcome through its
 * gcErrormessage. getTop25Clients first checks that the connection is open and that a 64-bit OS is
 * not running a 32-bit process. It then builds sub-branch and filter text and concatenates it with
 * string table pieces, the firm number and both dates into one SQL string. It fills the table
 * through an adapter stored on the ldclasslibrary. Every exit closes the connection, and the
 * finally block disposes and clears both the adapter and the connection, so each call needs a
 * freshly opened connection.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, a 32-bit process runs
        /// on a 64-bit OS, or any exception is thrown; in each null case gcErrormessage holds the
        /// reason.
        /// </summary>
        public DataTable getTop25Clients(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon)
        {
            DataTable loDatatable = new DataTable();

            // Starts empty so the error log in the catch block receives empty query text when a
            // failure happens before the SQL is built.
            string lcSqlcommand = string.Empty;
            try
            {
                // Without an open connection the method returns null without closing anything,
                // though the finally block still disposes the connection and sets it to null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "No open connection to the DATABOSE was found :: Connection Error";
                    return null;
                }



                //***START - to make sure that app is running in 64-bit
                if (Environment.Is64BitOperatingSystem)
                {
                    // Only a 32-bit process on a 64-bit OS is stopped here; on a 32-bit OS, or in
                    // a 64-bit process, execution continues.
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "This application is running in 32-bit mode. Please restart the application.";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                //***END - to make sure that app is running in 64-bit
                string lcSubbranch = "";
                string lcWhere = "";

                // Restriction text is built only for branch ids starting with "F" other than
                // "FZ3"; any other id leaves lcSubbranch and lcWhere empty. An empty gcBranchid
                // throws from Substring and ends up in the catch block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "F")
                {
                    if (loLdcommon.gcBranchid != "FZ3")
                    {
                        // A gnSubho of 1 restricts rows to the sub-branches in gaSubbranchho; any
                        // other value pins a single branch code in the else branch.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int i = 0;
                            // Up to 75 entries, or any number for an individual login, are written
                            // out as a literal L_ACPCODE IN list; larger sets use the
                            // firm-and-user text in the else branch.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSubbranch = " AND " + "L_ACPCODE IN(";
                                // For {"A","B",""}, i=0 adds 'A' and a comma because "B" is not
                                // blank, then i=1 adds 'B', sees the blank next entry, closes with
                                // ")" and breaks, giving " AND L_ACPCODE IN('A','B')"; a list with
                                // no blank entry is closed after its last element.
                                for (i = 0; i <= (loLdcommon.gaSubbranchho.Length - 1); i++)
                                {
                                    lcSubbranch = lcSubbranch + "'" + loLdcommon.gaSubbranchho[i] + "'";
                                    if ((i + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranch += ",";
                                        }
                                        else
                                        {
                                            lcSubbranch += ")";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSubbranch += ")";
                                    }
                                }

                                // Any of the seven filter flags adds a second clause over
                                // gaSubbranchcode, built with the same blank-terminated walk but
                                // with comparisons joined by OR inside parentheses.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    i = 0;
                                    lcWhere += " AND (";
                                    for (i = 0; i <= (loLdcommon.gaSubbranchcode.Length - 1); i++)
                                    {
                                        // Only the first set flag in this chain picks the column,
                                        // in the order family, sub-family, dealer, current dealer,
                                        // team leader, introducer; a relationship flag alone
                                        // matches none of these and falls through to F_DEALMODPDN.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                            lcWhere = lcWhere + " F_FAMILYCD = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                            lcWhere = lcWhere + " F_SUBFAMCD = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else if (loLdcommon.gnDealerfilter == 1)
                                            lcWhere = lcWhere + " F_PUDEALER = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                            lcWhere = lcWhere + " F_CURDEALER = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                            lcWhere = lcWhere + " F_PUTLID = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                            lcWhere = lcWhere + " F_INTRODUCER = '" + loLdcommon.gaSubbranchcode[i] + "'";
                                        else
                                            lcWhere = lcWhere + " F_DEALMODPDN ='" + loLdcommon.gaSubbranchcode[i] + "'";

                                        if ((i + 1) <= (loLdcommon.gaSubbranchcode.Length - 1))
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcWhere += " OR ";
                                            }
                                            else
                                            {
                                                lcWhere += ")";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcWhere += ")";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Above the limit, the restriction is assembled from string table
                                // pieces around the firm number and user id instead of listing
                                // each code, and lcWhere stays empty.
                                lcSubbranch = StringTable.GetString(727);
                                lcSubbranch = lcSubbranch + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + "'";
                                lcSubbranch += StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // The single-branch case wraps gcBranchcode between two string table
                            // pieces.
                            lcSubbranch = StringTable.GetString(1118) + loLdcommon.gcBranchcode + StringTable.GetString(1157);

                        }
                    }
                }

                // The query is assembled in order from string table pieces, with the restriction
                // text, firm number and dates spliced in at fixed points, so reordering these
                // lines changes the SQL.
                lcSqlcommand = StringTable.GetString(67524);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67561);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67642);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67774);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67819) + loLdcommon.gcFirmnumber + StringTable.GetString(4234);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67890);
                // Both dates are written into the SQL as dd/MM/yyyy text and parsed back by
                // to_date with the matching DD/MM/YYYY mask, bounding F_DATE on both sides.
                lcSqlcommand = lcSqlcommand + " FROM T_0301JTRNTTLS where F_DATE >= to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','DD/MM/YYYY')";
                lcSqlcommand = lcSqlcommand + " AND F_DATE <= to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','DD/MM/YYYY')";
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2311);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2396);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2489);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2576);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2726);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2651);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(67971);
                // The sub-branch and filter text follow this piece, so this part of the query is
                // limited to the same sub-branches and filter codes.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(2878) + lcSubbranch + lcWhere;
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68046);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68073);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68124);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68153);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68250);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68337);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68541);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68717);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68810);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68933);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69050);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69113) + loLdcommon.gcFirmnumber + StringTable.GetString(4234);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69198);
                // The date range is applied a second time here, in the same text format.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69293) + tdStartdate.ToString("dd/MM/yyyy") + "','DD/MM/YYYY')";
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69390) + tdEnddate.ToString("dd/MM/yyyy") + "','DD/MM/YYYY')";
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69487);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69586);
                // The same restriction is repeated with each F_CMPCODE rewritten to
                // T_01ACCMST.F_CMPCODE, while lcWhere is added unchanged.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69693) + lcSubbranch.Replace("F_CMPCODE", "T_01ACCMST.F_CMPCODE") + lcWhere;
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69794);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(69879);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(68046);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70013);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70068);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70083);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70120);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70205);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70292);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70444);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(42618);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70503);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(20057);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70574);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70669);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70752);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70831);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70916);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(70987);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(71056) + loLdcommon.gcFirmnumber + "'";
                lcSqlcommand = lcSqlcommand + StringTable.GetString(71125);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(71232);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(71269);

                // The adapter is stored on the shared ldclasslibrary, which is why the finally
                // block disposes it there.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // For a 12-row result the message reads "Records Successfully Loaded - total
                // Count: 12".
                loLdcommon.gcErrormessage = "Records Successfully Loaded - total Count: " + loDatatable.Rows.Count.ToString();
                // Cleared only on success; the catch block logs whatever query text had been built
                // before the failure.
                lcSqlcommand = null;

                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 unless the stack trace contains a ":line N" marker after its first
                // character; the number is then the first digit run found six characters past the
                // position of a string table lookup text.
                int lnLineno = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line [0-9]+"))
                {
                    if (Regex.Match(ex.StackTrace, ":line [0-9]+").Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }
                // The caller reads this after the null return; it combines the exception text,
                // this method's name taken by reflection and the line number found above.
                loLdcommon.gcErrormessage = "Error :: " + ex.Message + Environment.NewLine + ":: Error in Procedure :: " + MethodBase.GetCurrentMethod().Name + " :: Line no:: " + lnLineno.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry records the firm, the user id and login IP joined with no
                // separator, and the SQL text built so far.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + (loLdcommon.gcLoginipaddress), lcSqlcommand);
                return null;
            }
            finally
            {
                // Runs after every return path, including the early ones, disposing and clearing
                // the shared adapter and connection so the ldclasslibrary has no connection until
                // the caller supplies a new one.
                if (loLdcommon.moDataadapter != null)
                {
                    loLdcommon.moDataadapter.Dispose();
                }
                loLdcommon.moDataadapter = null;
                if (loLdcommon.gcConn != null)
                {
                    loLdcommon.gcConn.Dispose();
                }
                loLdcommon.gcConn = null;
            }
        
        }

    }
}
