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
            String loComand = string.Empty;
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
                    loComand += StringTable.GetString(219214);
                    loComand += StringTable.GetString(219261);
                    loComand += StringTable.GetString(219352);
                    loComand += StringTable.GetString(219453);
                    loComand += StringTable.GetString(219583);
                    loComand += StringTable.GetString(219668);
                    loComand += StringTable.GetString(219779);
                    // EscapeSqlLiteral doubles any single quote in the firm number, and the appended
                    // quote closes the literal, so the value stays inside one SQL string literal.
                    loComand = loComand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    // The financial year is an integer rendered with ToString, so it is inserted
                    // without quotes or escaping.
                    loComand = loComand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    // Dates are written with the "dd/MMM/yyyy" pattern in the invariant culture, so
                    // the month abbreviation and separator are the same on every machine.
                    loComand = loComand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    // The raw branch filter is spliced in as built above, followed by the role
                    // filter. When both are empty, only the StringTable fragment is added.
                    loComand = loComand + StringTable.GetString(220131) + lcBranchFilter + lcBranchfil;
                    loComand += StringTable.GetString(220598);
                    loComand += StringTable.GetString(220635);
                    loComand += StringTable.GetString(220700);
                    loComand += StringTable.GetString(220767);
                    loComand += StringTable.GetString(220812);
                    loComand += StringTable.GetString(220927);
                    loComand += StringTable.GetString(221026);
                    loComand += StringTable.GetString(221075);
                    loComand += StringTable.GetString(221231);
                    loComand += StringTable.GetString(113878);
                    loComand += StringTable.GetString(155473);
                    loComand += StringTable.GetString(221338);
                    loComand += StringTable.GetString(221417);
                    loComand += StringTable.GetString(221486);
                    // Both bounds are inserted in this block: the start date here and the end date
                    // a few fragments later. This order matches the fragment sequence, so
                    // reordering these lines changes the meaning of the SQL.
                    loComand = loComand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    loComand += StringTable.GetString(221731);
                    loComand += StringTable.GetString(221818);
                    // The same StringTable prefix is used with the end date and then with the
                    // start date, each followed by a different closing fragment.
                    loComand = loComand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    loComand = loComand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    loComand += StringTable.GetString(222090);
                    loComand += StringTable.GetString(222157);
                    loComand += StringTable.GetString(222272);
                    loComand += StringTable.GetString(222359);
                    loComand += StringTable.GetString(222404);
                    loComand += StringTable.GetString(222465);
                    loComand += StringTable.GetString(222633);
                    loComand += StringTable.GetString(175701);
                    loComand += StringTable.GetString(222752);
                    loComand += StringTable.GetString(222823);
                    loComand += StringTable.GetString(222894);
                    loComand += StringTable.GetString(222955);
                    // The second block repeats the first block's pattern with partly different
                    // fragments. It inserts the firm number, the financial year, the end date and
                    // the filter again, because each block needs its own copies.
                    loComand += StringTable.GetString(219352);
                    loComand += StringTable.GetString(223060);
                    loComand += StringTable.GetString(246411);
                    loComand += StringTable.GetString(223329);
                    loComand = loComand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    loComand = loComand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    loComand = loComand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    // This block opens the filter with fragment 223452 instead of 220131, but the
                    // filter text itself is the same.
                    loComand = loComand + StringTable.GetString(223452) + lcBranchFilter + lcBranchfil;
                    loComand += StringTable.GetString(220598);
                    loComand += StringTable.GetString(224107);
                    loComand += StringTable.GetString(220700);
                    loComand += StringTable.GetString(224186);
                    loComand += StringTable.GetString(224237);
                    loComand += StringTable.GetString(220927);
                    loComand += StringTable.GetString(221026);
                    loComand += StringTable.GetString(224358);
                    loComand += StringTable.GetString(224520);
                    loComand += StringTable.GetString(113878);
                    loComand += StringTable.GetString(155473);
                    loComand += StringTable.GetString(221338);
                    loComand += StringTable.GetString(224633);
                    loComand += StringTable.GetString(221486);
                    loComand = loComand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    loComand += StringTable.GetString(221731);
                    loComand += StringTable.GetString(221818);
                    loComand = loComand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    loComand = loComand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    loComand += StringTable.GetString(222090);
                    loComand += StringTable.GetString(224708);
                    loComand += StringTable.GetString(222272);
                    loComand += StringTable.GetString(222359);
                    loComand += StringTable.GetString(222404);
                    loComand += StringTable.GetString(224829);
                    loComand += StringTable.GetString(225003);
                    loComand += StringTable.GetString(175701);
                    loComand += StringTable.GetString(222752);
                    loComand += StringTable.GetString(222823);
                }
                else
                {
                    // With equal start and end dates, the start date is inserted once in each of
                    // the two blocks, replacing the range arithmetic used in the branch above. The
                    // firm, year, end date and filter insertions stay at the same relative points.
                    loComand += StringTable.GetString(225128);
                    loComand += StringTable.GetString(219261);
                    // Only the start date is used in this comparison. On this path it equals the
                    // end date, so either value would give the same text.
                    loComand = loComand + StringTable.GetString(225175) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    loComand += StringTable.GetString(219453);
                    loComand += StringTable.GetString(219583);
                    loComand += StringTable.GetString(219668);
                    loComand += StringTable.GetString(219779);
                    loComand = loComand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    loComand = loComand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    loComand = loComand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    loComand = loComand + StringTable.GetString(220131) + lcBranchFilter + lcBranchfil;
                    loComand += StringTable.GetString(220598);
                    loComand += StringTable.GetString(225297);
                    loComand += StringTable.GetString(225360);
                    loComand += StringTable.GetString(225393);
                    loComand += StringTable.GetString(225496);
                    loComand += StringTable.GetString(225521);
                    loComand += StringTable.GetString(222955);
                    loComand = loComand + StringTable.GetString(225175) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    loComand += StringTable.GetString(223060);
                    loComand += StringTable.GetString(246411);
                    loComand += StringTable.GetString(223329);
                    loComand = loComand + StringTable.GetString(219882) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    loComand = loComand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    loComand = loComand + StringTable.GetString(220042) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    loComand = loComand + StringTable.GetString(223452) + lcBranchFilter + lcBranchfil;
                    loComand += StringTable.GetString(220598);
                    loComand += StringTable.GetString(225582);
                    loComand += StringTable.GetString(225360);
                    loComand += StringTable.GetString(225393);
                    loComand += StringTable.GetString(225496);
                }
                // This section runs for both date forms. It applies the firm number, the start
                // date and the end date as separate conditions, then adds a modified copy of the
                // branch filter.
                loComand += StringTable.GetString(225659);
                loComand += StringTable.GetString(225706);
                loComand += StringTable.GetString(225819);
                loComand += StringTable.GetString(225938);
                loComand += StringTable.GetString(226142);
                loComand = loComand + StringTable.GetString(226294) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                loComand = loComand + StringTable.GetString(226389) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand = loComand + StringTable.GetString(226496) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand += StringTable.GetString(226603);
                loComand += StringTable.GetString(226737);
                loComand += StringTable.GetString(226867);
                loComand += StringTable.GetString(226948);
                // Replace returns a new string, so lcBranchFilter is unchanged for the later
                // splices. Every occurrence of StringTable text 227205 is swapped for 227240 in
                // this copy only. An empty filter gives an empty copy.
                loComand = loComand + StringTable.GetString(227078) + lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                loComand += StringTable.GetString(227597);
                loComand += StringTable.GetString(227640);
                loComand += StringTable.GetString(227731);
                // This is the second branch on the same date comparison, so it always agrees with
                // the choice made at the first one for the same call.
                if (tdStartdate != tdEnddate)
                {
                    loComand += StringTable.GetString(227822);
                    loComand += StringTable.GetString(227869);
                    loComand += StringTable.GetString(227974);
                    loComand += StringTable.GetString(228093);
                    loComand += StringTable.GetString(228202);
                    loComand += StringTable.GetString(228317);
                    loComand = loComand + StringTable.GetString(228424) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    // The end date is used here in both the range and the single-date branches.
                    loComand = loComand + StringTable.GetString(228515) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    loComand += StringTable.GetString(228624);
                    // The end date is inserted a second time between its own prefix and suffix
                    // fragments, 228737 and 228871.
                    loComand = loComand + StringTable.GetString(228737) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(228871);
                    loComand += StringTable.GetString(228908);
                    loComand += StringTable.GetString(228999);
                    loComand += StringTable.GetString(229124);
                    // This is the same substituted copy of the filter as before, appended with no
                    // prefix of its own, so the fragment just before it supplies the joining text.
                    loComand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                    loComand += StringTable.GetString(229681);
                    loComand += StringTable.GetString(229732);
                    loComand += StringTable.GetString(229811);
                    loComand += StringTable.GetString(229894);
                    loComand += StringTable.GetString(229979);
                    loComand += StringTable.GetString(230026);
                    loComand += StringTable.GetString(230147);
                    loComand += StringTable.GetString(230252);
                    loComand += StringTable.GetString(230307);
                    loComand += StringTable.GetString(230459);
                    loComand += StringTable.GetString(230605);
                    loComand += StringTable.GetString(230767);
                    loComand += StringTable.GetString(82631);
                    loComand += StringTable.GetString(82692);
                    loComand += StringTable.GetString(230880);
                    loComand += StringTable.GetString(230965);
                    loComand += StringTable.GetString(221486);
                    // This repeats the start and end date sequence used in the first range
                    // section, with the same fragment ids.
                    loComand = loComand + StringTable.GetString(221561) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221646);
                    loComand += StringTable.GetString(221731);
                    loComand += StringTable.GetString(221818);
                    loComand = loComand + StringTable.GetString(221907) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(221990);
                    loComand = loComand + StringTable.GetString(221907) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(222029);
                    loComand += StringTable.GetString(222090);
                    loComand += StringTable.GetString(231030);
                    loComand += StringTable.GetString(231145);
                }
                else
                {
                    loComand += StringTable.GetString(231236);
                    loComand += StringTable.GetString(227869);
                    // In the single-date form the start date replaces the range fragments. This
                    // branch also appends 228908 before 228624, the reverse of the range branch's
                    // order.
                    loComand = loComand + StringTable.GetString(231285) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(225220);
                    loComand += StringTable.GetString(228202);
                    loComand += StringTable.GetString(228317);
                    loComand = loComand + StringTable.GetString(228424) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                    loComand = loComand + StringTable.GetString(228515) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                    loComand += StringTable.GetString(228908);
                    loComand += StringTable.GetString(228624);
                    loComand = loComand + StringTable.GetString(228737) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(228871);
                    loComand += StringTable.GetString(228999);
                    loComand += StringTable.GetString(229124);
                    loComand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                    loComand += StringTable.GetString(229681);
                    loComand += StringTable.GetString(231336);
                }
                // This is the common section again, independent of the date form. It takes the
                // firm number and both dates, then another substituted copy of the filter.
                loComand += StringTable.GetString(231417);
                loComand += StringTable.GetString(231468);
                loComand += StringTable.GetString(231591);
                loComand += StringTable.GetString(231723);
                loComand += StringTable.GetString(231770);
                loComand += StringTable.GetString(231879);
                loComand += StringTable.GetString(231994);
                loComand += StringTable.GetString(82871);
                loComand += StringTable.GetString(232047);
                loComand += StringTable.GetString(231723);
                loComand += StringTable.GetString(232116);
                loComand += StringTable.GetString(231879);
                loComand += StringTable.GetString(231994);
                loComand += StringTable.GetString(147535);
                loComand += StringTable.GetString(232225);
                loComand += StringTable.GetString(232292);
                loComand = loComand + StringTable.GetString(232468) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                loComand = loComand + StringTable.GetString(232575) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand = loComand + StringTable.GetString(232698) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand += StringTable.GetString(232821);
                loComand += StringTable.GetString(232969);
                loComand += StringTable.GetString(233109);
                loComand += StringTable.GetString(233251);
                // The filter is substituted with the same pair of texts as in the earlier
                // sections.
                loComand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcBranchfil;
                loComand += StringTable.GetString(233909);
                loComand += StringTable.GetString(233954);
                loComand += StringTable.GetString(246524);
                loComand += StringTable.GetString(246627);
                loComand += StringTable.GetString(246662);
                loComand += StringTable.GetString(246954);
                loComand += StringTable.GetString(247296);
                loComand += StringTable.GetString(247421);
                loComand += StringTable.GetString(247559);
                loComand += StringTable.GetString(247686);
                loComand += StringTable.GetString(247793);
                loComand += StringTable.GetString(247900);
                loComand += StringTable.GetString(248025);
                loComand += StringTable.GetString(248261);
                loComand += StringTable.GetString(241029);
                loComand += StringTable.GetString(241080);
                loComand += StringTable.GetString(241169);
                loComand += StringTable.GetString(241319);
                loComand += StringTable.GetString(241487);
                loComand += StringTable.GetString(241570);
                loComand += StringTable.GetString(241792);
                loComand += StringTable.GetString(242042);
                loComand += StringTable.GetString(242123);
                loComand += StringTable.GetString(242393);
                loComand += StringTable.GetString(242703);
                loComand += StringTable.GetString(242788);
                loComand += StringTable.GetString(243112);
                loComand += StringTable.GetString(245685);
                // The start and end dates are inserted after the same prefix, 245865, but with
                // different closing fragments: 245908 for the start and 159907 for the end.
                loComand = loComand + StringTable.GetString(245865) + tdStartdate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(245908);
                loComand += StringTable.GetString(245951);
                loComand = loComand + StringTable.GetString(245865) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand += StringTable.GetString(246131);
                loComand += StringTable.GetString(248513);
                loComand += StringTable.GetString(248693);
                loComand += StringTable.GetString(248732);
                loComand += StringTable.GetString(248821);
                loComand += StringTable.GetString(248902);
                loComand += StringTable.GetString(248981);
                loComand += StringTable.GetString(249050);
                loComand += StringTable.GetString(249127);
                loComand += StringTable.GetString(249238);
                loComand += StringTable.GetString(249333);
                loComand += StringTable.GetString(249406);
                loComand += StringTable.GetString(249509);
                loComand += StringTable.GetString(249574);
                loComand += StringTable.GetString(249671);
                loComand += StringTable.GetString(249794);
                loComand += StringTable.GetString(249942);
                loComand += StringTable.GetString(250078);
                loComand += StringTable.GetString(250147);
                loComand += StringTable.GetString(250246);
                loComand += StringTable.GetString(250307);
                loComand += StringTable.GetString(250400);
                loComand += StringTable.GetString(250536);
                // After the firm number, the filter is appended with 227205 replaced by 250761, a
                // different substitution from the other copies. Only this splice gets that
                // version.
                loComand = loComand + StringTable.GetString(250694) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                loComand += lcBranchFilter.Replace(StringTable.GetString(227205), StringTable.GetString(250761)) + lcBranchfil;
                // The end date is the only date applied from here to the end of the statement.
                loComand = loComand + StringTable.GetString(250786) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand += StringTable.GetString(250875);
                loComand += StringTable.GetString(250992);
                loComand += StringTable.GetString(251089);
                loComand += StringTable.GetString(251196);
                loComand += StringTable.GetString(251295);
                loComand += StringTable.GetString(251412);
                loComand = loComand + StringTable.GetString(251513) + tdEnddate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + StringTable.GetString(159907);
                loComand += StringTable.GetString(251608);
                loComand += StringTable.GetString(251647);
                loComand += StringTable.GetString(251716);
                loComand += StringTable.GetString(251779);
                loComand += StringTable.GetString(251842);
                loComand += StringTable.GetString(251897);
                loComand += StringTable.GetString(251956);
                loComand += StringTable.GetString(252029);
                loComand += StringTable.GetString(252066);
                loComand += StringTable.GetString(252167);
                loComand += StringTable.GetString(251647);
                loComand += StringTable.GetString(252208);
                loComand += StringTable.GetString(252283);
                loComand += StringTable.GetString(234768);
                loComand += StringTable.GetString(234859);
                loComand += StringTable.GetString(234926);
                loComand += StringTable.GetString(235001);
                loComand += StringTable.GetString(235080);
                loComand += StringTable.GetString(235163);
                loComand += StringTable.GetString(235248);
                loComand += StringTable.GetString(235349);
                loComand += StringTable.GetString(235458);
                loComand += StringTable.GetString(235565);
                loComand += StringTable.GetString(235672);
                loComand += StringTable.GetString(235775);
                loComand += StringTable.GetString(235878);
                loComand += StringTable.GetString(235973);
                loComand += StringTable.GetString(236064);
                loComand += StringTable.GetString(236167);
                loComand += StringTable.GetString(236258);
                loComand += StringTable.GetString(236385);
                loComand += StringTable.GetString(236512);
                loComand += StringTable.GetString(236652);
                loComand += StringTable.GetString(236792);
                loComand += StringTable.GetString(236932);
                loComand += StringTable.GetString(237072);
                loComand += StringTable.GetString(237212);
                loComand += StringTable.GetString(237370);
                loComand += StringTable.GetString(237528);
                loComand += StringTable.GetString(237662);
                loComand += StringTable.GetString(237796);
                loComand += StringTable.GetString(237942);
                loComand += StringTable.GetString(238088);
                loComand += StringTable.GetString(238222);
                loComand += StringTable.GetString(238356);
                loComand += StringTable.GetString(238490);
                loComand += StringTable.GetString(252384);
                loComand += StringTable.GetString(252481);
                loComand += StringTable.GetString(252574);
                loComand += StringTable.GetString(252653);
                loComand += StringTable.GetString(252742);
                loComand += StringTable.GetString(252839);
                // tnStocktimes is inserted six times as plain integer text, between fixed prefix
                // and suffix fragments. For example, 3 is written as 3, and a negative value keeps
                // its minus sign. Each pair of uses shares a prefix and differs only in the
                // fragment after it.
                loComand = loComand + StringTable.GetString(252928) + tnStocktimes.ToString() + StringTable.GetString(253017);
                loComand += StringTable.GetString(253126);
                loComand = loComand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253276);
                loComand += StringTable.GetString(253371);
                loComand = loComand + StringTable.GetString(252928) + tnStocktimes.ToString() + StringTable.GetString(253017);
                loComand += StringTable.GetString(253126);
                loComand = loComand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253472);
                loComand += StringTable.GetString(253626);
                loComand += StringTable.GetString(253735);
                loComand = loComand + StringTable.GetString(253830) + tnStocktimes.ToString() + StringTable.GetString(253017);
                loComand += StringTable.GetString(253126);
                loComand = loComand + StringTable.GetString(253199) + tnStocktimes.ToString() + StringTable.GetString(253907);
                loComand += StringTable.GetString(253946);
                loComand += StringTable.GetString(254027);
                loComand += StringTable.GetString(254118);
                loComand += StringTable.GetString(254254);
                // The firm number is inserted twice in a row with different prefixes, each time
                // escaped and closed with a quote.
                loComand = loComand + StringTable.GetString(254329) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                loComand += StringTable.GetString(254402);
                loComand += StringTable.GetString(254523);
                loComand = loComand + StringTable.GetString(254594) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
                loComand += StringTable.GetString(254665);
                loComand += StringTable.GetString(243849);
                loComand += StringTable.GetString(190854);
                loComand += StringTable.GetString(190963);
                loComand += StringTable.GetString(243930);
                loComand += StringTable.GetString(191185);
                loComand += StringTable.GetString(191315);
                loComand += StringTable.GetString(244047);
                loComand += StringTable.GetString(191547);
                loComand += StringTable.GetString(191695);
                loComand += StringTable.GetString(244160);
                loComand += StringTable.GetString(191912);
                loComand += StringTable.GetString(192021);
                loComand += StringTable.GetString(244241);
                loComand += StringTable.GetString(192215);
                loComand += StringTable.GetString(244334);
                loComand += StringTable.GetString(244445);
                loComand += StringTable.GetString(192524);
                loComand += StringTable.GetString(192633);
                loComand += StringTable.GetString(244526);
                loComand += StringTable.GetString(192851);
                loComand += StringTable.GetString(192976);
                loComand += StringTable.GetString(244635);
                loComand += StringTable.GetString(193225);
                loComand += StringTable.GetString(193350);
                loComand += StringTable.GetString(244744);
                loComand += StringTable.GetString(193615);
                loComand += StringTable.GetString(193745);
                loComand += StringTable.GetString(244861);
                loComand += StringTable.GetString(194018);
                loComand += StringTable.GetString(194166);
                loComand += StringTable.GetString(244974);
                loComand += StringTable.GetString(194451);
                loComand += StringTable.GetString(194597);
                loComand += StringTable.GetString(245087);
                loComand += StringTable.GetString(194888);
                loComand += StringTable.GetString(195038);
                loComand += StringTable.GetString(245208);
                loComand += StringTable.GetString(195333);
                loComand += StringTable.GetString(195483);
                loComand += StringTable.GetString(245321);
                loComand += StringTable.GetString(195787);
                loComand += StringTable.GetString(195941);
                loComand += StringTable.GetString(245451);
                loComand += StringTable.GetString(196252);
                loComand += StringTable.GetString(196408);
                loComand += StringTable.GetString(245568);
                loComand += StringTable.GetString(196701);
                loComand += StringTable.GetString(196851);
                // The last two stock-multiplier insertions use prefixes of their own, 254786 and
                // 254970, rather than the earlier pairs.
                loComand = loComand + StringTable.GetString(254786) + tnStocktimes.ToString() + StringTable.GetString(253017);
                loComand += StringTable.GetString(254879);
                loComand = loComand + StringTable.GetString(254970) + tnStocktimes.ToString() + StringTable.GetString(255065);
                loComand += StringTable.GetString(255078);
                loComand += StringTable.GetString(255113);
                loComand += StringTable.GetString(255188);

                // The adapter is stored on loLdcommon rather than in a local, so the finally block
                // can dispose it on every exit path. Fill opens no connection itself here because
                // gcConn was checked as open on entry.
                loLdcommon.moDataadapter = new OracleDataAdapter(loComand, loLdcommon.gcConn);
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
                loComand = null;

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

                // The log receives the partial or complete query text in loComand, along with the
                // firm number and the user id joined directly to the login IP address, so a
                // failure can be traced to the SQL that produced it.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, loComand);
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
