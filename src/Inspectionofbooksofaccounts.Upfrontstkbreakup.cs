/*
 * Builds one long Oracle SQL statement by joining text fragments from the StringTable resource
 * with the caller's firm number, financial year, dates, stock multiplier and a branch filter drawn
 * from the login held in the shared ldclasslibrary, then fills a DataTable from it. The one method
 * reads all its context from that ldclasslibrary object and writes back into it: the status or
 * error message, the data adapter and the connection. The connection must already be open on
 * entry. On every exit path it is closed, disposed and set to null, so each call needs a newly
 * assigned open connection. Failures return null and are logged with whatever query text had been
 * built.
 */
using System;
using System.Data;
using System.Globalization;
using Oracle.ManagedDataAccess.Client;
using BLL;
using Ldcommon;
using System.Text.RegularExpressions;
using Resources;

namespace Inspection
{
    /// <summary>
    /// Holds no fields of its own; everything the report needs, including the connection and the
    /// message returned to the caller, travels in the ldclasslibrary argument.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process is 32-bit
        /// on a 64-bit OS, or any step throws. In every case loLdcommon.gcErrormessage carries the
        /// outcome. Because the finally block disposes and nulls gcConn and moDataadapter, the
        /// caller's ldclasslibrary holds no usable connection after the call, whether it succeeded
        /// or not.
        /// </summary>
        public DataTable getUpfrontstkbreakup(Int32 tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, String tcExchangefilter, ldclasslibrary loLdcommon, Int32 tnStocktimes)
        {
         
            // Created before the try so that the success path can return it once Fill has
            // populated it.
            DataTable loDataTable = new DataTable();
            // Starts empty rather than null so that the catch block always has a string to log,
            // holding exactly the fragments appended before the failure.
            String lcCommand = string.Empty;
            try
            {

                // The method never opens the connection itself. Returning here still runs the
                // finally block, so the closed connection is disposed and gcConn becomes null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Connection Cannot Be Established. Please Try Again......"; return null;
                }
                // Rejects a 32-bit process running on a 64-bit OS. Both flags come from
                // System.Environment, so the check depends only on how the process was started and
                // not on the database.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loLdcommon.gcErrormessage = "Application can't be opened into x64 OS.....";
                    // Closes explicitly before returning; the finally block then disposes the
                    // connection as well.
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    return null;
                }
                // Stays empty unless the branch rules below set it, and an empty filter adds
                // nothing where it is spliced into the query. Ids that do not start with "B", and
                // the id "BO", therefore get no branch restriction.
                String lcBranchFilter = "";
                // Filled only when sub-branch filtering is active together with one of the family,
                // dealer, team leader, introducer, relationship or current dealer flags.
                String lcBranchfil = "";

                // Substring(0, 1) reads the first character, so gcBranchid must hold at least one
                // character here.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "B")
                {
                    if (loLdcommon.gcBranchid != "BO")
                    {
                        // When gnSubho is 1, the filter is built from the gaSubbranchho list;
                        // otherwise it is a single ho_id comparison on gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            Int32 i = 0;
                            // Up to 75 sub-branch ids, or any count for an individual login, are
                            // written out one by one as OR-ed equality tests. Larger lists for
                            // non-individual logins take the else branch, which uses the firm
                            // number and user id instead of naming each id.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                // Each id is escaped before being placed between quotes. A
                                // separator is chosen by looking at the next entry: " OR " if it
                                // is non-blank, or ") " followed by a stop if it is blank; the
                                // last entry is also followed by ") ".
                                // Example: entries S1, S2 and a blank give "(
                                // mbrmastbranchallocate.subbranchposted_id = 'S1' OR
                                // mbrmastbranchallocate.subbranchposted_id = 'S2') ", and the
                                // blank entry itself is never written.
                                lcBranchFilter = "( ";
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcBranchFilter = lcBranchFilter + "mbrmastbranchallocate.subbranchposted_id = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + "'";
                                    // The bounds test keeps the look-ahead at i + 1 inside the
                                    // array. On the last element the list is closed.
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != "")
                                            lcBranchFilter = lcBranchFilter + " OR ";
                                        else { lcBranchFilter = lcBranchFilter + ") "; break; }
                                    }
                                    else
                                        lcBranchFilter = lcBranchFilter + ") ";
                                }
                                // Any one of these flags enables the second filter, which compares
                                // a wboffaccmaster column with each entry of gaSubbranchcode and
                                // follows the branch filter wherever that is spliced in.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    i = 0;
                                    lcBranchfil = lcBranchfil + " AND (";
                                    // Only one column is used for every entry, picked by the first
                                    // flag that is set in this order: family, sub-family, dealer,
                                    // current dealer, team leader, introducer. When none of those
                                    // is set, which is the case when only the relationship flag is
                                    // on, csubbroker is compared.
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.cfamilycode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.csubfamilycode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else if (loLdcommon.gnDealerfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.cdealercode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.ccurdealercode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.cteamleader = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.cintrcode = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        else
                                            lcBranchfil = lcBranchfil + " wboffaccmaster.csubbroker = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        // Uses the same look-ahead as the sub-branch loop: " OR "
                                        // before a non-blank next entry, or a closing ") " at the
                                        // first blank one or after the last.
                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != "")
                                                lcBranchfil = lcBranchfil + " OR ";
                                            else { lcBranchfil = lcBranchfil + ") "; break; }
                                        }
                                        else
                                            lcBranchfil = lcBranchfil + ") ";
                                    }
                                }
                            }
                            else
                            {
                                // Used when the sub-branch list is too long to spell out. The
                                // sub-branch ids come from the mbrmastbranchallocate rows for this
                                // firm number and user id, both escaped.
                                lcBranchFilter = "mbrmastbranchallocate.subbranchposted_id In (SELECT subbranchposted_id FROM mbrmastbranchallocate ";
                                lcBranchFilter = lcBranchFilter + " WHERE mbrmastbranchallocate.firm_number = '" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'" + " AND mbrmastbranchallocate.cuser_id = '" + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
                                lcBranchFilter = lcBranchFilter + ")";
                            }
                        }
                        else
                        {
                            // The closing part of this comparison comes from StringTable entry
                            // 1157 and is appended directly after the escaped branch code.
                            lcBranchFilter = "ho_id = '" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
                        }
                    }
                }
                // The date range decides which query body is used. DateTime inequality compares
                // ticks, so two values on the same day with different times take the range branch,
                // not the single-date one.
                if (tdStartdate != tdEnddate)
                {
                    // The range form is built from two blocks of similar shape. Each inserts the
                    // firm number, the financial year, the end date and the branch filter at its
                    // own point, and then applies the start and end dates to the later fragments.
                    lcCommand += StringTable.GetString(219214);
                    lcCommand += StringTable.GetString(219261);
                    lcCommand += StringTable.GetString(219352);
                    lcCommand += StringTable.GetString(219453);
                    lcCommand += StringTable.GetString(219583);
                    lcCommand += StringTable.GetString(219668);
                    lcCommand += StringTable.GetString(219779);
                    // EscapeSqlLiteral doubles any single quote in the firm number, and the appended
                    // quote closes the literal, so the value stays inside one SQL string literal.
                    lcCommand = lcCommand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    // The financial year is an integer rendered with ToString, so it is inserted
                    // without quotes or escaping.
                    lcCommand = lcCommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    // Dates are written with the "dd/MMM/yyyy" pattern in the invariant culture, so
                    // the month abbreviation and separator are the same on every machine.
                    lcCommand = lcCommand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    // The raw branch filter is spliced in as built above, followed by the role
                    // filter. When both are empty, only the StringTable fragment is added.
                    lcCommand = lcCommand + StringTable.GetString(220131) + lcBranchFilter + lcBranchfil;
                    lcCommand += StringTable.GetString(220598);
                    lcCommand += StringTable.GetString(220635);
                    lcCommand += StringTable.GetString(220700);
                    lcCommand += StringTable.GetString(220767);
                    lcCommand += StringTable.GetString(220812);
                    lcCommand += StringTable.GetString(220927);
                    lcCommand += StringTable.GetString(221026);
                    lcCommand += StringTable.GetString(221075);
                    lcCommand += StringTable.GetString(221231);
                    lcCommand += StringTable.GetString(113878);
                    lcCommand += StringTable.GetString(155473);
                    lcCommand += StringTable.GetString(221338);
                    lcCommand += StringTable.GetString(221417);
                    lcCommand += StringTable.GetString(221486);
                    // Both bounds are inserted in this block: the start date here and the end date
                    // a few fragments later. This order matches the fragment sequence, so
                    // reordering these lines changes the meaning of the SQL.
                    lcCommand = lcCommand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    lcCommand += StringTable.GetString(221731);
                    lcCommand += StringTable.GetString(221818);
                    // The same StringTable prefix is used with the end date and then with the
                    // start date, each followed by a different closing fragment.
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    lcCommand += StringTable.GetString(222090);
                    lcCommand += StringTable.GetString(222157);
                    lcCommand += StringTable.GetString(222272);
                    lcCommand += StringTable.GetString(222359);
                    lcCommand += StringTable.GetString(222404);
                    lcCommand += StringTable.GetString(222465);
                    lcCommand += StringTable.GetString(222633);
                    lcCommand += StringTable.GetString(175701);
                    lcCommand += StringTable.GetString(222752);
                    lcCommand += StringTable.GetString(222823);
                    lcCommand += StringTable.GetString(222894);
                    lcCommand += StringTable.GetString(222955);
                    // The second block repeats the first block's pattern with partly different
                    // fragments. It inserts the firm number, the financial year, the end date and
                    // the filter again, because each block needs its own copies.
                    lcCommand += StringTable.GetString(219352);
                    lcCommand += StringTable.GetString(223060);
                    lcCommand += StringTable.GetString(246411);
                    lcCommand += StringTable.GetString(223329);
                    lcCommand = lcCommand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    lcCommand = lcCommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    lcCommand = lcCommand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    // This block opens the filter with fragment 223452 instead of 220131, but the
                    // filter text itself is the same.
                    lcCommand = lcCommand + StringTable.GetString(223452) + lcBranchFilter + lcBranchfil;
                    lcCommand += StringTable.GetString(220598);
                    lcCommand += StringTable.GetString(224107);
                    lcCommand += StringTable.GetString(220700);
                    lcCommand += StringTable.GetString(224186);
                    lcCommand += StringTable.GetString(224237);
                    lcCommand += StringTable.GetString(220927);
                    lcCommand += StringTable.GetString(221026);
                    lcCommand += StringTable.GetString(224358);
                    lcCommand += StringTable.GetString(224520);
                    lcCommand += StringTable.GetString(113878);
                    lcCommand += StringTable.GetString(155473);
                    lcCommand += StringTable.GetString(221338);
                    lcCommand += StringTable.GetString(224633);
                    lcCommand += StringTable.GetString(221486);
                    lcCommand = lcCommand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    lcCommand += StringTable.GetString(221731);
                    lcCommand += StringTable.GetString(221818);
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    lcCommand += StringTable.GetString(222090);
                    lcCommand += StringTable.GetString(224708);
                    lcCommand += StringTable.GetString(222272);
                    lcCommand += StringTable.GetString(222359);
                    lcCommand += StringTable.GetString(222404);
                    lcCommand += StringTable.GetString(224829);
                    lcCommand += StringTable.GetString(225003);
                    lcCommand += StringTable.GetString(175701);
                    lcCommand += StringTable.GetString(222752);
                    lcCommand += StringTable.GetString(222823);
                }
                else
                {
                    // With equal start and end dates, the start date is inserted once in each of
                    // the two blocks, replacing the range arithmetic used in the branch above. The
                    // firm, year, end date and filter insertions stay at the same relative points.
                    lcCommand += StringTable.GetString(225128);
                    lcCommand += StringTable.GetString(219261);
                    // Only the start date is used in this comparison. On this path it equals the
                    // end date, so either value would give the same text.
                    lcCommand = lcCommand + StringTable.GetString(225175) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    lcCommand += StringTable.GetString(219453);
                    lcCommand += StringTable.GetString(219583);
                    lcCommand += StringTable.GetString(219668);
                    lcCommand += StringTable.GetString(219779);
                    lcCommand = lcCommand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    lcCommand = lcCommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    lcCommand = lcCommand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    lcCommand = lcCommand + StringTable.GetString(220131) + lcBranchFilter + lcBranchfil;
                    lcCommand += StringTable.GetString(220598);
                    lcCommand += StringTable.GetString(225297);
                    lcCommand += StringTable.GetString(225360);
                    lcCommand += StringTable.GetString(225393);
                    lcCommand += StringTable.GetString(225496);
                    lcCommand += StringTable.GetString(225521);
                    lcCommand += StringTable.GetString(222955);
                    lcCommand = lcCommand + StringTable.GetString(225175) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    lcCommand += StringTable.GetString(223060);
                    lcCommand += StringTable.GetString(246411);
                    lcCommand += StringTable.GetString(223329);
                    lcCommand = lcCommand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    lcCommand = lcCommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    lcCommand = lcCommand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    lcCommand = lcCommand + StringTable.GetString(223452) + lcBranchFilter + lcBranchfil;
                    lcCommand += StringTable.GetString(220598);
                    lcCommand += StringTable.GetString(225582);
                    lcCommand += StringTable.GetString(225360);
                    lcCommand += StringTable.GetString(225393);
                    lcCommand += StringTable.GetString(225496);
                }
                // This section runs for both date forms. It applies the firm number, the start
                // date and the end date as separate conditions, then adds a modified copy of the
                // branch filter.
                lcCommand += StringTable.GetString(225659);
                lcCommand += StringTable.GetString(225706);
                lcCommand += StringTable.GetString(225819);
                lcCommand += StringTable.GetString(225938);
                lcCommand += StringTable.GetString(226142);
                lcCommand = lcCommand + StringTable.GetString(226294) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand = lcCommand + StringTable.GetString(226389) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand = lcCommand + StringTable.GetString(226496) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand += StringTable.GetString(226603);
                lcCommand += StringTable.GetString(226737);
                lcCommand += StringTable.GetString(226867);
                lcCommand += StringTable.GetString(226948);
                // Replace returns a new string, so lcBranchFilter is unchanged for the later
                // splices. Every occurrence of StringTable text 227205 is swapped for 227240 in
                // this copy only. An empty filter gives an empty copy.
                lcCommand = lcCommand + StringTable.GetString(227078) + lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                lcCommand += StringTable.GetString(227597);
                lcCommand += StringTable.GetString(227640);
                lcCommand += StringTable.GetString(227731);
                // This is the second branch on the same date comparison, so it always agrees with
                // the choice made at the first one for the same call.
                if (tdStartdate != tdEnddate)
                {
                    lcCommand += StringTable.GetString(227822);
                    lcCommand += StringTable.GetString(227869);
                    lcCommand += StringTable.GetString(227974);
                    lcCommand += StringTable.GetString(228093);
                    lcCommand += StringTable.GetString(228202);
                    lcCommand += StringTable.GetString(228317);
                    lcCommand = lcCommand + StringTable.GetString(228424) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    // The end date is used here in both the range and the single-date branches.
                    lcCommand = lcCommand + StringTable.GetString(228515) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    lcCommand += StringTable.GetString(228624);
                    // The end date is inserted a second time between its own prefix and suffix
                    // fragments, 228737 and 228871.
                    lcCommand = lcCommand + StringTable.GetString(228737) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(228871);
                    lcCommand += StringTable.GetString(228908);
                    lcCommand += StringTable.GetString(228999);
                    lcCommand += StringTable.GetString(229124);
                    // This is the same substituted copy of the filter as before, appended with no
                    // prefix of its own, so the fragment just before it supplies the joining text.
                    lcCommand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                    lcCommand += StringTable.GetString(229681);
                    lcCommand += StringTable.GetString(229732);
                    lcCommand += StringTable.GetString(229811);
                    lcCommand += StringTable.GetString(229894);
                    lcCommand += StringTable.GetString(229979);
                    lcCommand += StringTable.GetString(230026);
                    lcCommand += StringTable.GetString(230147);
                    lcCommand += StringTable.GetString(230252);
                    lcCommand += StringTable.GetString(230307);
                    lcCommand += StringTable.GetString(230459);
                    lcCommand += StringTable.GetString(230605);
                    lcCommand += StringTable.GetString(230767);
                    lcCommand += StringTable.GetString(82631);
                    lcCommand += StringTable.GetString(82692);
                    lcCommand += StringTable.GetString(230880);
                    lcCommand += StringTable.GetString(230965);
                    lcCommand += StringTable.GetString(221486);
                    // This repeats the start and end date sequence used in the first range
                    // section, with the same fragment ids.
                    lcCommand = lcCommand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    lcCommand += StringTable.GetString(221731);
                    lcCommand += StringTable.GetString(221818);
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    lcCommand = lcCommand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    lcCommand += StringTable.GetString(222090);
                    lcCommand += StringTable.GetString(231030);
                    lcCommand += StringTable.GetString(231145);
                }
                else
                {
                    lcCommand += StringTable.GetString(231236);
                    lcCommand += StringTable.GetString(227869);
                    // In the single-date form the start date replaces the range fragments. This
                    // branch also appends 228908 before 228624, the reverse of the range branch's
                    // order.
                    lcCommand = lcCommand + StringTable.GetString(231285) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    lcCommand += StringTable.GetString(228202);
                    lcCommand += StringTable.GetString(228317);
                    lcCommand = lcCommand + StringTable.GetString(228424) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    lcCommand = lcCommand + StringTable.GetString(228515) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    lcCommand += StringTable.GetString(228908);
                    lcCommand += StringTable.GetString(228624);
                    lcCommand = lcCommand + StringTable.GetString(228737) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(228871);
                    lcCommand += StringTable.GetString(228999);
                    lcCommand += StringTable.GetString(229124);
                    lcCommand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                    lcCommand += StringTable.GetString(229681);
                    lcCommand += StringTable.GetString(231336);
                }
                // This is the common section again, independent of the date form. It takes the
                // firm number and both dates, then another substituted copy of the filter.
                lcCommand += StringTable.GetString(231417);
                lcCommand += StringTable.GetString(231468);
                lcCommand += StringTable.GetString(231591);
                lcCommand += StringTable.GetString(231723);
                lcCommand += StringTable.GetString(231770);
                lcCommand += StringTable.GetString(231879);
                lcCommand += StringTable.GetString(231994);
                lcCommand += StringTable.GetString(82871);
                lcCommand += StringTable.GetString(232047);
                lcCommand += StringTable.GetString(231723);
                lcCommand += StringTable.GetString(232116);
                lcCommand += StringTable.GetString(231879);
                lcCommand += StringTable.GetString(231994);
                lcCommand += StringTable.GetString(147535);
                lcCommand += StringTable.GetString(232225);
                lcCommand += StringTable.GetString(232292);
                lcCommand = lcCommand + StringTable.GetString(232468) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand = lcCommand + StringTable.GetString(232575) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand = lcCommand + StringTable.GetString(232698) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand += StringTable.GetString(232821);
                lcCommand += StringTable.GetString(232969);
                lcCommand += StringTable.GetString(233109);
                lcCommand += StringTable.GetString(233251);
                // The filter is substituted with the same pair of texts as in the earlier
                // sections.
                lcCommand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                lcCommand += StringTable.GetString(233909);
                lcCommand += StringTable.GetString(233954);
                lcCommand += StringTable.GetString(246524);
                lcCommand += StringTable.GetString(246627);
                lcCommand += StringTable.GetString(246662);
                lcCommand += StringTable.GetString(246954);
                lcCommand += StringTable.GetString(247296);
                lcCommand += StringTable.GetString(247421);
                lcCommand += StringTable.GetString(247559);
                lcCommand += StringTable.GetString(247686);
                lcCommand += StringTable.GetString(247793);
                lcCommand += StringTable.GetString(247900);
                lcCommand += StringTable.GetString(248025);
                lcCommand += StringTable.GetString(248261);
                lcCommand += StringTable.GetString(241029);
                lcCommand += StringTable.GetString(241080);
                lcCommand += StringTable.GetString(241169);
                lcCommand += StringTable.GetString(241319);
                lcCommand += StringTable.GetString(241487);
                lcCommand += StringTable.GetString(241570);
                lcCommand += StringTable.GetString(241792);
                lcCommand += StringTable.GetString(242042);
                lcCommand += StringTable.GetString(242123);
                lcCommand += StringTable.GetString(242393);
                lcCommand += StringTable.GetString(242703);
                lcCommand += StringTable.GetString(242788);
                lcCommand += StringTable.GetString(243112);
                lcCommand += StringTable.GetString(245685);
                // The start and end dates are inserted after the same prefix, 245865, but with
                // different closing fragments: 245908 for the start and 159907 for the end.
                lcCommand = lcCommand + StringTable.GetString(245865) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(245908);
                lcCommand += StringTable.GetString(245951);
                lcCommand = lcCommand + StringTable.GetString(245865) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand += StringTable.GetString(246131);
                lcCommand += StringTable.GetString(248513);
                lcCommand += StringTable.GetString(248693);
                lcCommand += StringTable.GetString(248732);
                lcCommand += StringTable.GetString(248821);
                lcCommand += StringTable.GetString(248902);
                lcCommand += StringTable.GetString(248981);
                lcCommand += StringTable.GetString(249050);
                lcCommand += StringTable.GetString(249127);
                lcCommand += StringTable.GetString(249238);
                lcCommand += StringTable.GetString(249333);
                lcCommand += StringTable.GetString(249406);
                lcCommand += StringTable.GetString(249509);
                lcCommand += StringTable.GetString(249574);
                lcCommand += StringTable.GetString(249671);
                lcCommand += StringTable.GetString(249794);
                lcCommand += StringTable.GetString(249942);
                lcCommand += StringTable.GetString(250078);
                lcCommand += StringTable.GetString(250147);
                lcCommand += StringTable.GetString(250246);
                lcCommand += StringTable.GetString(250307);
                lcCommand += StringTable.GetString(250400);
                lcCommand += StringTable.GetString(250536);
                // After the firm number, the filter is appended with 227205 replaced by 250761, a
                // different substitution from the other copies. Only this splice gets that
                // version.
                lcCommand = lcCommand + StringTable.GetString(250694) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(250761)) + lcBranchfil;
                // The end date is the only date applied from here to the end of the statement.
                lcCommand = lcCommand + StringTable.GetString(250786) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand += StringTable.GetString(250875);
                lcCommand += StringTable.GetString(250992);
                lcCommand += StringTable.GetString(251089);
                lcCommand += StringTable.GetString(251196);
                lcCommand += StringTable.GetString(251295);
                lcCommand += StringTable.GetString(251412);
                lcCommand = lcCommand + StringTable.GetString(251513) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                lcCommand += StringTable.GetString(251608);
                lcCommand += StringTable.GetString(251647);
                lcCommand += StringTable.GetString(251716);
                lcCommand += StringTable.GetString(251779);
                lcCommand += StringTable.GetString(251842);
                lcCommand += StringTable.GetString(251897);
                lcCommand += StringTable.GetString(251956);
                lcCommand += StringTable.GetString(252029);
                lcCommand += StringTable.GetString(252066);
                lcCommand += StringTable.GetString(252167);
                lcCommand += StringTable.GetString(251647);
                lcCommand += StringTable.GetString(252208);
                lcCommand += StringTable.GetString(252283);
                lcCommand += StringTable.GetString(234768);
                lcCommand += StringTable.GetString(234859);
                lcCommand += StringTable.GetString(234926);
                lcCommand += StringTable.GetString(235001);
                lcCommand += StringTable.GetString(235080);
                lcCommand += StringTable.GetString(235163);
                lcCommand += StringTable.GetString(235248);
                lcCommand += StringTable.GetString(235349);
                lcCommand += StringTable.GetString(235458);
                lcCommand += StringTable.GetString(235565);
                lcCommand += StringTable.GetString(235672);
                lcCommand += StringTable.GetString(235775);
                lcCommand += StringTable.GetString(235878);
                lcCommand += StringTable.GetString(235973);
                lcCommand += StringTable.GetString(236064);
                lcCommand += StringTable.GetString(236167);
                lcCommand += StringTable.GetString(236258);
                lcCommand += StringTable.GetString(236385);
                lcCommand += StringTable.GetString(236512);
                lcCommand += StringTable.GetString(236652);
                lcCommand += StringTable.GetString(236792);
                lcCommand += StringTable.GetString(236932);
                lcCommand += StringTable.GetString(237072);
                lcCommand += StringTable.GetString(237212);
                lcCommand += StringTable.GetString(237370);
                lcCommand += StringTable.GetString(237528);
                lcCommand += StringTable.GetString(237662);
                lcCommand += StringTable.GetString(237796);
                lcCommand += StringTable.GetString(237942);
                lcCommand += StringTable.GetString(238088);
                lcCommand += StringTable.GetString(238222);
                lcCommand += StringTable.GetString(238356);
                lcCommand += StringTable.GetString(238490);
                lcCommand += StringTable.GetString(252384);
                lcCommand += StringTable.GetString(252481);
                lcCommand += StringTable.GetString(252574);
                lcCommand += StringTable.GetString(252653);
                lcCommand += StringTable.GetString(252742);
                lcCommand += StringTable.GetString(252839);
                // tnStocktimes is inserted six times as plain integer text, between fixed prefix
                // and suffix fragments. For example, 3 is written as 3, and a negative value keeps
                // its minus sign. Each pair of uses shares a prefix and differs only in the
                // fragment after it.
                lcCommand = lcCommand + StringTable.GetString(252928) + tnStocktimes.ToString() + StringTable.GetString(253017);
                lcCommand += StringTable.GetString(253126);
                lcCommand = lcCommand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253276);
                lcCommand += StringTable.GetString(253371);
                lcCommand = lcCommand + StringTable.GetString(252928) + tnStocktimes.ToString() + StringTable.GetString(253017);
                lcCommand += StringTable.GetString(253126);
                lcCommand = lcCommand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253472);
                lcCommand += StringTable.GetString(253626);
                lcCommand += StringTable.GetString(253735);
                lcCommand = lcCommand + StringTable.GetString(253830) + tnStocktimes.ToString() + StringTable.GetString(253017);
                lcCommand += StringTable.GetString(253126);
                lcCommand = lcCommand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253907);
                lcCommand += StringTable.GetString(253946);
                lcCommand += StringTable.GetString(254027);
                lcCommand += StringTable.GetString(254118);
                lcCommand += StringTable.GetString(254254);
                // The firm number is inserted twice in a row with different prefixes, each time
                // escaped and closed with a quote.
                lcCommand = lcCommand + StringTable.GetString(254329) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand += StringTable.GetString(254402);
                lcCommand += StringTable.GetString(254523);
                lcCommand = lcCommand + StringTable.GetString(254594) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                lcCommand += StringTable.GetString(254665);
                lcCommand += StringTable.GetString(243849);
                lcCommand += StringTable.GetString(190854);
                lcCommand += StringTable.GetString(190963);
                lcCommand += StringTable.GetString(243930);
                lcCommand += StringTable.GetString(191185);
                lcCommand += StringTable.GetString(191315);
                lcCommand += StringTable.GetString(244047);
                lcCommand += StringTable.GetString(191547);
                lcCommand += StringTable.GetString(191695);
                lcCommand += StringTable.GetString(244160);
                lcCommand += StringTable.GetString(191912);
                lcCommand += StringTable.GetString(192021);
                lcCommand += StringTable.GetString(244241);
                lcCommand += StringTable.GetString(192215);
                lcCommand += StringTable.GetString(244334);
                lcCommand += StringTable.GetString(244445);
                lcCommand += StringTable.GetString(192524);
                lcCommand += StringTable.GetString(192633);
                lcCommand += StringTable.GetString(244526);
                lcCommand += StringTable.GetString(192851);
                lcCommand += StringTable.GetString(192976);
                lcCommand += StringTable.GetString(244635);
                lcCommand += StringTable.GetString(193225);
                lcCommand += StringTable.GetString(193350);
                lcCommand += StringTable.GetString(244744);
                lcCommand += StringTable.GetString(193615);
                lcCommand += StringTable.GetString(193745);
                lcCommand += StringTable.GetString(244861);
                lcCommand += StringTable.GetString(194018);
                lcCommand += StringTable.GetString(194166);
                lcCommand += StringTable.GetString(244974);
                lcCommand += StringTable.GetString(194451);
                lcCommand += StringTable.GetString(194597);
                lcCommand += StringTable.GetString(245087);
                lcCommand += StringTable.GetString(194888);
                lcCommand += StringTable.GetString(195038);
                lcCommand += StringTable.GetString(245208);
                lcCommand += StringTable.GetString(195333);
                lcCommand += StringTable.GetString(195483);
                lcCommand += StringTable.GetString(245321);
                lcCommand += StringTable.GetString(195787);
                lcCommand += StringTable.GetString(195941);
                lcCommand += StringTable.GetString(245451);
                lcCommand += StringTable.GetString(196252);
                lcCommand += StringTable.GetString(196408);
                lcCommand += StringTable.GetString(245568);
                lcCommand += StringTable.GetString(196701);
                lcCommand += StringTable.GetString(196851);
                // The last two stock-multiplier insertions use prefixes of their own, 254786 and
                // 254970, rather than the earlier pairs.
                lcCommand = lcCommand + StringTable.GetString(254786) + tnStocktimes.ToString() + StringTable.GetString(253017);
                lcCommand += StringTable.GetString(254879);
                lcCommand = lcCommand + StringTable.GetString(254970) + tnStocktimes.ToString() + StringTable.GetString(255065);
                lcCommand += StringTable.GetString(255078);
                lcCommand += StringTable.GetString(255113);
                lcCommand += StringTable.GetString(255188);

                // The adapter is stored on loLdcommon rather than in a local, so the finally block
                // can dispose it on every exit path. Fill opens no connection itself here because
                // gcConn was checked as open on entry.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcCommand, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDataTable);
                // On success the message field holds the row count, for example "Total Records :
                // 0" when nothing matched. Callers read this field for status as well as for
                // errors.
                loLdcommon.gcErrormessage = "Total Records : " + loDataTable.Rows.Count;

                // The connection is closed right after the data is loaded. The finally block then
                // disposes it as well.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();

                // The query text is cleared only on success. In the catch path it keeps its
                // contents for the error log.
                lcCommand = null;

                return loDataTable;
            }
            catch (Exception ex)
            {
                // Stays 0 unless the stack trace contains a ":line N" marker.
                Int32 lnLineNo = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                {
                    // The first digits after marker 13644 give the line number.
                    if (Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                        lnLineNo = Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                }

                // The message joins the exception text, the method name from reflection and the
                // parsed line number. The caller reads it from gcErrormessage after receiving
                // null.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + " Method Name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "  Line No : " + lnLineNo.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();

                // The log receives the partial or complete query text in lcCommand, along with the
                // firm number and the user id joined directly to the login IP address, so a
                // failure can be traced to the SQL that produced it.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcCommand);
                return null;
            }
            finally
            {
                // This runs after every return, including the early ones. The null checks are
                // needed because the adapter is never created on the early paths.
                if (loLdcommon.moDataadapter != null)
                    loLdcommon.moDataadapter.Dispose();
                loLdcommon.moDataadapter = null;
                // Disposing and nulling the shared connection means any later use of
                // loLdcommon.gcConn without a new assignment meets null.
                if (loLdcommon.gcConn != null)
                    loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }

    }
}
