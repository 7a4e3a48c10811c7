/*
 * Builds one long SQL query from numbered string-table fragments, values held on the
 * ldclasslibrary session object, the caller's dates and optional client filters, then runs it on
 * the session's Oracle connection and returns the rows as a DataTable. First it checks the
 * connection and process bitness, then turns the session's branch settings into a company filter
 * and an account filter. It splices those two filters into several sections of the query, and two
 * of those sections change shape depending on whether the start and end dates differ. Status and
 * error text go back through gcErrormessage, and failures return null. Every exit disposes the
 * session's adapter and connection and sets both to null.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process bitness
        /// check fails or any step throws; in every null case gcErrormessage holds the reason. The
        /// connection must be open on entry, and gcBranchid must be non-empty because its first
        /// character is read. The client code range is applied only when both code bounds are
        /// non-empty, and the name range follows the same rule. Each call consumes
        /// loLdcommon.gcConn, so the caller has to supply a new open connection before calling
        /// again.
        /// </summary>
        public DataTable getUpfrontmargin(int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, ldclasslibrary loLdcommon, string tcClientFilter, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname)
        {
            // Created before the try block but handed back only on the success path; the catch
            // block returns null instead of a partly filled table.
            DataTable loFilldata = new DataTable();
            // Declared outside the try block so the catch block can pass whatever part of the
            // command had been built when the exception was thrown to the error log.
            string lcSqlcommand = string.Empty;
            try
            {
                // Returns without touching the connection, but the finally block still runs and
                // disposes and clears both gcConn and moDataadapter, so even this early exit
                // leaves the session without a connection.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }
                else
                {
                    // Refuses to run when a 32-bit process is hosted on a 64-bit operating system,
                    // reporting string-table message 205 instead of querying.
                    if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        // The state check at the top guarantees the connection is open here, so it
                        // is closed before returning; the finally block then disposes it as on
                        // every other path.
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Both filters start empty and stay empty unless the branch rules below fill them.
                // Empty filters add nothing when they are spliced into the query, so those rows
                // are not narrowed by branch.
                string lcCompanyfilter = "";
                string lcAccountfilter = "";
                // Filtering applies only when the first character of gcBranchid matches
                // string-table fragment 326. An empty gcBranchid makes Substring throw
                // ArgumentOutOfRangeException, which ends in the catch block and a null result.
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326))
                {
                    // One specific branch id, fragment 329, is excluded from all filtering, even
                    // though it passes the first-character test above.
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // With gnSubho set to 1 the filter is built from the sub-branch list or
                        // from the firm and user. Any other value filters on the single
                        // gcBranchcode instead.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int i = 0;
                            // Lists of at most 75 entries are spelled out one entry at a time. A
                            // login with gnIndividuallogin set to 1 also gets the entry-by-entry
                            // form, whatever the list length. Longer lists for other logins fall
                            // to the firm-and-user form further down, which does not list the
                            // entries.
                            if ((loLdcommon.gaSubbranchho.Length <= 75) || (loLdcommon.gnIndividuallogin == 1))
                            {
                                // Opening fragment of the list. If gaSubbranchho is empty the loop
                                // below does not run, and the filter is only this opening text
                                // with no closing fragment.
                                lcCompanyfilter = StringTable.GetString(340);
                                // Each entry is wrapped as fragment 77825, then the value, then
                                // fragment 386. Entries are joined with fragment 391 and the list
                                // is closed with fragment 400. For example, with entries A, B and
                                // a blank, the result is 340, then A wrapped, then 391, then B
                                // wrapped, then 400, and the loop stops before the blank entry.
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcCompanyfilter = lcCompanyfilter + StringTable.GetString(77825) + loLdcommon.gaSubbranchho[i] + StringTable.GetString(386);
                                    // Looks one entry ahead to choose between the separator and
                                    // the closing fragment. The current entry itself is never
                                    // tested for blankness, so a blank first entry is still
                                    // wrapped and emitted.
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        // A blank or whitespace-only next entry ends the list. The
                                        // closing fragment is appended and the loop breaks, so any
                                        // entries after the first blank are ignored even if they
                                        // are non-empty.
                                        if (!(loLdcommon.gaSubbranchho[i + 1].Trim() == string.Empty))
                                        {
                                            lcCompanyfilter += StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcCompanyfilter += StringTable.GetString(400);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // The last array element closes the list, so a list with
                                        // no blanks ends with fragment 400 exactly once.
                                        lcCompanyfilter += StringTable.GetString(400);
                                    }
                                }
                                // The account filter is built only on this list-based path and
                                // only when at least one of the seven session filter flags equals
                                // 1. On the firm-and-user path and the single-branch path it stays
                                // empty.
                                if ((loLdcommon.gnFamilyfilter == 1) || (loLdcommon.gnSubFamilyfilter == 1) || (loLdcommon.gnDealerfilter == 1) || (loLdcommon.gnTeamleaderfilter == 1) || (loLdcommon.gnIntroducerfilter == 1) || (loLdcommon.gnRelationshipfilter == 1) || (loLdcommon.gnCurDealerfilter == 1))
                                {
                                    i = 0;
                                    lcAccountfilter += StringTable.GetString(403);
                                    // Iterates gaSubbranchcode, an array separate from
                                    // gaSubbranchho, so the two filters can list different numbers
                                    // of entries. It uses the same separator, closing and
                                    // blank-stops-the-list rules as the company filter loop.
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        // The flags are checked again inside the loop in a fixed
                                        // priority: family, sub-family, dealer, current dealer,
                                        // team leader, introducer. Current dealer is tested before
                                        // team leader here, although the guard above lists them
                                        // the other way round. Only the first flag found set
                                        // chooses the column fragment, and that fragment is used
                                        // for every entry.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            // Reached only when none of the six earlier flags is
                                            // 1. Because the guard required at least one flag to
                                            // be 1, the relationship flag is the one set whenever
                                            // this branch runs.
                                            lcAccountfilter = lcAccountfilter + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        // Uses the same lookahead as the company filter loop. A
                                        // blank next code closes the list with fragment 400 and
                                        // stops, and the last element also closes with 400.
                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (!(loLdcommon.gaSubbranchcode[i + 1].Trim() == string.Empty))
                                            {
                                                lcAccountfilter += StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcAccountfilter += StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcAccountfilter += StringTable.GetString(400);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Used for lists longer than 75 entries when the login is not
                                // individual. Instead of listing entries, the filter is built from
                                // gcFirmnumber and gcUserid placed between fixed fragments, and no
                                // account filter is produced.
                                lcCompanyfilter = StringTable.GetString(77866);
                                lcCompanyfilter = lcCompanyfilter + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
                                lcCompanyfilter += StringTable.GetString(1033);
                            }
                        }
                        else
                        {
                            // Single-branch form: gcBranchcode is wrapped between fragments 78097
                            // and 1157, and the account filter stays empty.
                            lcCompanyfilter = StringTable.GetString(78097) + loLdcommon.gcBranchcode + StringTable.GetString(1157);
                        }
                    }
                }
                // DateTime inequality compares the full ticks value, time of day included. Two
                // values on the same calendar day with different times therefore take this range
                // path rather than the single-day path below.
                if (tdStartdate != tdEnddate)
                {
                    // Range path, first block. The fragment order is positional, because the query
                    // text is plain concatenation, so inserting or moving a fragment shifts
                    // everything after it.
                    lcSqlcommand += StringTable.GetString(219214);
                    lcSqlcommand += StringTable.GetString(219261);
                    lcSqlcommand += StringTable.GetString(219352);
                    lcSqlcommand += StringTable.GetString(219453);
                    lcSqlcommand += StringTable.GetString(219583);
                    lcSqlcommand += StringTable.GetString(219668);
                    lcSqlcommand += StringTable.GetString(219779);
                    // The firm number, financial year and end date are bounded by fixed fragments.
                    // Every date in the command is formatted with the same pattern, fragment 2174,
                    // so changing that fragment changes all date literals at once.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219882) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    // This block is bounded by the end date only; the start date first appears in
                    // the later part of the block.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220042) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    // The company and account filters are appended directly after fragment 220131.
                    // Either filter may be empty, in which case only the fragment is added.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220131) + lcCompanyfilter + lcAccountfilter;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        // Single quotes are doubled first, as in standard SQL literal escaping,
                        // for example AB'C becomes AB''C. The fragment replacement runs after the
                        // doubling, so quotes inside the replacement text are not doubled.
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(220226) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(220293)) + StringTable.GetString(138991);
                    }
                    // The code range is added only when both bounds are non-empty; a start code
                    // without an end code adds nothing. Both values have their quotes doubled
                    // before they are spliced in.
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220338) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220403) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    // The name range follows the same rule: both names are required, and one bound
                    // alone is ignored.
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220468) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220533) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    // A run of fixed fragments that continues the first block after the optional
                    // client conditions.
                    lcSqlcommand += StringTable.GetString(220598);
                    lcSqlcommand += StringTable.GetString(220635);
                    lcSqlcommand += StringTable.GetString(220700);
                    lcSqlcommand += StringTable.GetString(220767);
                    lcSqlcommand += StringTable.GetString(220812);
                    lcSqlcommand += StringTable.GetString(220927);
                    lcSqlcommand += StringTable.GetString(221026);
                    lcSqlcommand += StringTable.GetString(221075);
                    lcSqlcommand += StringTable.GetString(221231);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(155473);
                    lcSqlcommand += StringTable.GetString(221338);
                    lcSqlcommand += StringTable.GetString(221417);
                    lcSqlcommand += StringTable.GetString(221486);
                    // The start date is inserted here between fragments 221561 and 221646. Below,
                    // fragment 221907 introduces first the end date and then the start date, each
                    // with its own closing fragment.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221561) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221646);
                    lcSqlcommand += StringTable.GetString(221731);
                    lcSqlcommand += StringTable.GetString(221818);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221990);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(222029);
                    lcSqlcommand += StringTable.GetString(222090);
                    lcSqlcommand += StringTable.GetString(222157);
                    lcSqlcommand += StringTable.GetString(222272);
                    lcSqlcommand += StringTable.GetString(222359);
                    lcSqlcommand += StringTable.GetString(222404);
                    lcSqlcommand += StringTable.GetString(222465);
                    lcSqlcommand += StringTable.GetString(222633);
                    lcSqlcommand += StringTable.GetString(175701);
                    lcSqlcommand += StringTable.GetString(222752);
                    lcSqlcommand += StringTable.GetString(222823);
                    lcSqlcommand += StringTable.GetString(222894);
                    lcSqlcommand += StringTable.GetString(222955);
                    // Fragment 219352 is reused here from the start of the first block. Identical
                    // ids yield identical text, so editing that string table entry affects both
                    // places.
                    lcSqlcommand += StringTable.GetString(219352);
                    lcSqlcommand += StringTable.GetString(223060);
                    lcSqlcommand += StringTable.GetString(223187);
                    lcSqlcommand += StringTable.GetString(223329);
                    // Second block of the range path. It repeats the firm number, financial year
                    // and end date with the same fragments, but splices the filters after fragment
                    // 223452 instead of 220131.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219882) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220042) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(223452) + lcCompanyfilter + lcAccountfilter;
                    lcSqlcommand += StringTable.GetString(223571);
                    lcSqlcommand += StringTable.GetString(223694);
                    // The client filter in this block is framed by fragment 223809 and uses
                    // replacement fragment 223890. The code range below also uses its own
                    // prefixes, 223949 and 224028, while the name range reuses the first block's
                    // fragments.
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(223809) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(223890)) + StringTable.GetString(138991);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(223949) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(224028) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220468) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220533) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    // A tail of fixed fragments that mirrors the first block's tail, with ids
                    // 224107, 224186, 224237 and others substituted at matching positions.
                    lcSqlcommand += StringTable.GetString(220598);
                    lcSqlcommand += StringTable.GetString(224107);
                    lcSqlcommand += StringTable.GetString(220700);
                    lcSqlcommand += StringTable.GetString(224186);
                    lcSqlcommand += StringTable.GetString(224237);
                    lcSqlcommand += StringTable.GetString(220927);
                    lcSqlcommand += StringTable.GetString(221026);
                    lcSqlcommand += StringTable.GetString(224358);
                    lcSqlcommand += StringTable.GetString(224520);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(155473);
                    lcSqlcommand += StringTable.GetString(221338);
                    lcSqlcommand += StringTable.GetString(224633);
                    lcSqlcommand += StringTable.GetString(221486);
                    // Same start and end date placement as the first block's tail, using the same
                    // fragment ids.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221561) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221646);
                    lcSqlcommand += StringTable.GetString(221731);
                    lcSqlcommand += StringTable.GetString(221818);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221990);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(222029);
                    lcSqlcommand += StringTable.GetString(222090);
                    lcSqlcommand += StringTable.GetString(224708);
                    lcSqlcommand += StringTable.GetString(222272);
                    lcSqlcommand += StringTable.GetString(222359);
                    lcSqlcommand += StringTable.GetString(222404);
                    lcSqlcommand += StringTable.GetString(224829);
                    lcSqlcommand += StringTable.GetString(225003);
                    lcSqlcommand += StringTable.GetString(175701);
                    lcSqlcommand += StringTable.GetString(222752);
                    lcSqlcommand += StringTable.GetString(222823);
                }
                else
                {
                    // Single-day path. It opens with fragment 225128 in place of 219214, and where
                    // the range path has fixed fragment 219352 it inserts the start date between
                    // fragments 225175 and 225220.
                    lcSqlcommand += StringTable.GetString(225128);
                    lcSqlcommand += StringTable.GetString(219261);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(225175) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(225220);
                    lcSqlcommand += StringTable.GetString(219453);
                    lcSqlcommand += StringTable.GetString(219583);
                    lcSqlcommand += StringTable.GetString(219668);
                    lcSqlcommand += StringTable.GetString(219779);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219882) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    // The end date is used here just as in the range path. On this path it formats
                    // to the same text as the start date unless the two values differ only in ways
                    // the format pattern leaves out.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220042) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220131) + lcCompanyfilter + lcAccountfilter;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(220226) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(220293)) + StringTable.GetString(138991);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220338) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220403) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220468) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220533) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    // A shorter tail than the range path, made of fragments 225297 through 225521,
                    // followed by a second date-bearing block.
                    lcSqlcommand += StringTable.GetString(220598);
                    lcSqlcommand += StringTable.GetString(225297);
                    lcSqlcommand += StringTable.GetString(225360);
                    lcSqlcommand += StringTable.GetString(225393);
                    lcSqlcommand += StringTable.GetString(225496);
                    lcSqlcommand += StringTable.GetString(225521);
                    lcSqlcommand += StringTable.GetString(222955);
                    // The start date is inserted again with the same framing fragments as above,
                    // opening the second half of the single-day query.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(225175) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(225220);
                    lcSqlcommand += StringTable.GetString(223060);
                    lcSqlcommand += StringTable.GetString(223187);
                    lcSqlcommand += StringTable.GetString(223329);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219882) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(219957) + loLdcommon.gnFinancialyear.ToString() + StringTable.GetString(13528);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(220042) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(223452) + lcCompanyfilter + lcAccountfilter;
                    lcSqlcommand += StringTable.GetString(223571);
                    lcSqlcommand += StringTable.GetString(223694);
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(223809) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(223890)) + StringTable.GetString(138991);
                    }
                    // A single combined condition that behaves the same as the nested checks used
                    // elsewhere: both code bounds must be non-empty.
                    if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(223949) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(224028) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220468) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(220533) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    lcSqlcommand += StringTable.GetString(220598);
                    lcSqlcommand += StringTable.GetString(225582);
                    lcSqlcommand += StringTable.GetString(225360);
                    lcSqlcommand += StringTable.GetString(225393);
                    lcSqlcommand += StringTable.GetString(225496);
                }
                // This section is appended on both date paths. It carries its own firm number and
                // start-to-end date bounds.
                lcSqlcommand += StringTable.GetString(225659);
                lcSqlcommand += StringTable.GetString(225706);
                lcSqlcommand += StringTable.GetString(225819);
                lcSqlcommand += StringTable.GetString(225938);
                lcSqlcommand += StringTable.GetString(226142);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(226294) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(226389) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(226496) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                lcSqlcommand += StringTable.GetString(226603);
                lcSqlcommand += StringTable.GetString(226737);
                lcSqlcommand += StringTable.GetString(226867);
                lcSqlcommand += StringTable.GetString(226948);
                // Before being spliced in, the company filter has fragment 227205 replaced with
                // fragment 227240, so the same filter fits this section's text. The account filter
                // is appended unchanged, and an empty company filter stays empty.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(227078) + lcCompanyfilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcAccountfilter;
                // The client filter, code range and name range are applied again with this
                // section's own framing fragments. The name range still uses fragments 220468 and
                // 220533.
                if (!string.IsNullOrEmpty(tcClientFilter))
                {
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(227267) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(227356)) + StringTable.GetString(138991);
                }
                if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                {
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(227423) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(227510) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                }
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(220468) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(220533) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                    }
                }
                lcSqlcommand += StringTable.GetString(227597);
                lcSqlcommand += StringTable.GetString(227640);
                lcSqlcommand += StringTable.GetString(227731);
                // Second split on the same date comparison, so a given call takes matching range
                // or single-day variants in both places.
                if (tdStartdate != tdEnddate)
                {
                    lcSqlcommand += StringTable.GetString(227822);
                    lcSqlcommand += StringTable.GetString(227869);
                    lcSqlcommand += StringTable.GetString(227974);
                    lcSqlcommand += StringTable.GetString(228093);
                    lcSqlcommand += StringTable.GetString(228202);
                    lcSqlcommand += StringTable.GetString(228317);
                    // The firm number and end date are bounded here, and the end date is used
                    // again at fragment 228737 with closing fragment 228871.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228424) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228515) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    lcSqlcommand += StringTable.GetString(228624);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228737) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(228871);
                    lcSqlcommand += StringTable.GetString(228908);
                    lcSqlcommand += StringTable.GetString(228999);
                    lcSqlcommand += StringTable.GetString(229124);
                    // Unlike the section above, no prefix fragment comes before the filters here;
                    // the adjusted company filter and the account filter follow fragment 229124
                    // directly.
                    lcSqlcommand += lcCompanyfilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcAccountfilter;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229241) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(229324)) + StringTable.GetString(138991);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229377) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229458) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                    }
                    // The name range in this section has its own framing fragments, 229539 and
                    // 229610.
                    if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229539) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229610) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                    }
                    // A fixed run continuing this section; fragments 82631 and 82692 come from a
                    // lower id range but are spliced in the same way.
                    lcSqlcommand += StringTable.GetString(229681);
                    lcSqlcommand += StringTable.GetString(229732);
                    lcSqlcommand += StringTable.GetString(229811);
                    lcSqlcommand += StringTable.GetString(229894);
                    lcSqlcommand += StringTable.GetString(229979);
                    lcSqlcommand += StringTable.GetString(230026);
                    lcSqlcommand += StringTable.GetString(230147);
                    lcSqlcommand += StringTable.GetString(230252);
                    lcSqlcommand += StringTable.GetString(230307);
                    lcSqlcommand += StringTable.GetString(230459);
                    lcSqlcommand += StringTable.GetString(230605);
                    lcSqlcommand += StringTable.GetString(230767);
                    lcSqlcommand += StringTable.GetString(82631);
                    lcSqlcommand += StringTable.GetString(82692);
                    lcSqlcommand += StringTable.GetString(230880);
                    lcSqlcommand += StringTable.GetString(230965);
                    // The date fragments 221486 through 222090 are reused from the first section,
                    // placing the start and end dates in the same pattern.
                    lcSqlcommand += StringTable.GetString(221486);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221561) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221646);
                    lcSqlcommand += StringTable.GetString(221731);
                    lcSqlcommand += StringTable.GetString(221818);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(221990);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(221907) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(222029);
                    lcSqlcommand += StringTable.GetString(222090);
                    lcSqlcommand += StringTable.GetString(231030);
                    lcSqlcommand += StringTable.GetString(231145);
                }
                else
                {
                    // Single-day variant of the second split. It opens with fragment 231236 and
                    // inserts the start date after fragment 231285.
                    lcSqlcommand += StringTable.GetString(231236);
                    lcSqlcommand += StringTable.GetString(227869);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(231285) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(225220);
                    lcSqlcommand += StringTable.GetString(228202);
                    lcSqlcommand += StringTable.GetString(228317);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228424) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228515) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                    // Fragments 228908 and 228624 appear here in the opposite order to the range
                    // variant. Because the text is positional, keep each variant's order when
                    // editing.
                    lcSqlcommand += StringTable.GetString(228908);
                    lcSqlcommand += StringTable.GetString(228624);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(228737) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(228871);
                    lcSqlcommand += StringTable.GetString(228999);
                    lcSqlcommand += StringTable.GetString(229124);
                    lcSqlcommand += lcCompanyfilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcAccountfilter;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229241) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(229324)) + StringTable.GetString(138991);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229377) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(229458) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(229539) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                            lcSqlcommand = lcSqlcommand + StringTable.GetString(229610) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                        }
                    }
                    lcSqlcommand += StringTable.GetString(229681);
                    lcSqlcommand += StringTable.GetString(231336);
                }
                // Final section, appended on both date paths. It begins with a fixed run in which
                // fragments 231723, 231879 and 231994 each occur twice.
                lcSqlcommand += StringTable.GetString(231417);
                lcSqlcommand += StringTable.GetString(231468);
                lcSqlcommand += StringTable.GetString(231591);
                lcSqlcommand += StringTable.GetString(231723);
                lcSqlcommand += StringTable.GetString(231770);
                lcSqlcommand += StringTable.GetString(231879);
                lcSqlcommand += StringTable.GetString(231994);
                lcSqlcommand += StringTable.GetString(82871);
                lcSqlcommand += StringTable.GetString(232047);
                lcSqlcommand += StringTable.GetString(231723);
                lcSqlcommand += StringTable.GetString(232116);
                lcSqlcommand += StringTable.GetString(231879);
                lcSqlcommand += StringTable.GetString(231994);
                lcSqlcommand += StringTable.GetString(147535);
                lcSqlcommand += StringTable.GetString(232225);
                lcSqlcommand += StringTable.GetString(232292);
                // The firm number and start and end dates for this section, each framed by its own
                // prefix and closed with fragment 386 or 159907.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(232468) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(232575) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(232698) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                lcSqlcommand += StringTable.GetString(232821);
                lcSqlcommand += StringTable.GetString(232969);
                lcSqlcommand += StringTable.GetString(233109);
                lcSqlcommand += StringTable.GetString(233251);
                // The adjusted company filter and the account filter are spliced in once more, as
                // at 344 and 380.
                lcSqlcommand += lcCompanyfilter.Replace(StringTable.GetString(227205), StringTable.GetString(227240)) + lcAccountfilter;
                if (!string.IsNullOrEmpty(tcClientFilter))
                {
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(233389) + tcClientFilter.Replace("'", "''").Replace(StringTable.GetString(160062), StringTable.GetString(233492)) + StringTable.GetString(138991);
                }
                if (!string.IsNullOrEmpty(tcStartclientcode))
                {
                    if (!string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(233569) + tcStartclientcode.Replace("'", "''") + StringTable.GetString(386);
                        lcSqlcommand = lcSqlcommand + StringTable.GetString(233670) + tcEndclientcode.Replace("'", "''") + StringTable.GetString(386);
                    }
                }
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(233771) + tcStartclientname.Replace("'", "''") + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(233840) + tcEndclientname.Replace("'", "''") + StringTable.GetString(386);
                }
                // A long run of fixed fragments with no caller data. Several ids, such as 216836,
                // 239280, 217186 and 240214, appear twice, so changing one of those string table
                // entries changes both occurrences.
                lcSqlcommand += StringTable.GetString(233909);
                lcSqlcommand += StringTable.GetString(233954);
                lcSqlcommand += StringTable.GetString(234057);
                lcSqlcommand += StringTable.GetString(234158);
                lcSqlcommand += StringTable.GetString(234438);
                lcSqlcommand += StringTable.GetString(234768);
                lcSqlcommand += StringTable.GetString(234859);
                lcSqlcommand += StringTable.GetString(234926);
                lcSqlcommand += StringTable.GetString(235001);
                lcSqlcommand += StringTable.GetString(235080);
                lcSqlcommand += StringTable.GetString(235163);
                lcSqlcommand += StringTable.GetString(235248);
                lcSqlcommand += StringTable.GetString(235349);
                lcSqlcommand += StringTable.GetString(235458);
                lcSqlcommand += StringTable.GetString(235565);
                lcSqlcommand += StringTable.GetString(235672);
                lcSqlcommand += StringTable.GetString(235775);
                lcSqlcommand += StringTable.GetString(235878);
                lcSqlcommand += StringTable.GetString(235973);
                lcSqlcommand += StringTable.GetString(236064);
                lcSqlcommand += StringTable.GetString(236167);
                lcSqlcommand += StringTable.GetString(236258);
                lcSqlcommand += StringTable.GetString(236385);
                lcSqlcommand += StringTable.GetString(236512);
                lcSqlcommand += StringTable.GetString(236652);
                lcSqlcommand += StringTable.GetString(236792);
                lcSqlcommand += StringTable.GetString(236932);
                lcSqlcommand += StringTable.GetString(237072);
                lcSqlcommand += StringTable.GetString(237212);
                lcSqlcommand += StringTable.GetString(237370);
                lcSqlcommand += StringTable.GetString(237528);
                lcSqlcommand += StringTable.GetString(237662);
                lcSqlcommand += StringTable.GetString(237796);
                lcSqlcommand += StringTable.GetString(237942);
                lcSqlcommand += StringTable.GetString(238088);
                lcSqlcommand += StringTable.GetString(238222);
                lcSqlcommand += StringTable.GetString(238356);
                lcSqlcommand += StringTable.GetString(238490);
                lcSqlcommand += StringTable.GetString(238624);
                lcSqlcommand += StringTable.GetString(238737);
                lcSqlcommand += StringTable.GetString(238862);
                lcSqlcommand += StringTable.GetString(238977);
                lcSqlcommand += StringTable.GetString(239072);
                lcSqlcommand += StringTable.GetString(239167);
                lcSqlcommand += StringTable.GetString(216836);
                lcSqlcommand += StringTable.GetString(239280);
                lcSqlcommand += StringTable.GetString(239520);
                lcSqlcommand += StringTable.GetString(239750);
                lcSqlcommand += StringTable.GetString(239998);
                lcSqlcommand += StringTable.GetString(217186);
                lcSqlcommand += StringTable.GetString(240214);
                lcSqlcommand += StringTable.GetString(240251);
                lcSqlcommand += StringTable.GetString(216836);
                lcSqlcommand += StringTable.GetString(239280);
                lcSqlcommand += StringTable.GetString(240298);
                lcSqlcommand += StringTable.GetString(240528);
                lcSqlcommand += StringTable.GetString(240768);
                lcSqlcommand += StringTable.GetString(217186);
                lcSqlcommand += StringTable.GetString(240214);
                lcSqlcommand += StringTable.GetString(240980);
                lcSqlcommand += StringTable.GetString(241029);
                lcSqlcommand += StringTable.GetString(241080);
                lcSqlcommand += StringTable.GetString(241169);
                lcSqlcommand += StringTable.GetString(241319);
                lcSqlcommand += StringTable.GetString(241487);
                lcSqlcommand += StringTable.GetString(241570);
                lcSqlcommand += StringTable.GetString(241792);
                lcSqlcommand += StringTable.GetString(242042);
                lcSqlcommand += StringTable.GetString(242123);
                lcSqlcommand += StringTable.GetString(242393);
                lcSqlcommand += StringTable.GetString(242703);
                lcSqlcommand += StringTable.GetString(242788);
                lcSqlcommand += StringTable.GetString(243112);
                lcSqlcommand += StringTable.GetString(243486);
                // The firm number is the only value spliced into this run, framed by fragments
                // 77317 and 386.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(77317) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                // Another long fixed run in which fragments from the 190000 to 196000 range
                // alternate with ones from the 243000 to 245000 range. Keep their positions intact
                // when inserting text.
                lcSqlcommand += StringTable.GetString(243545);
                lcSqlcommand += StringTable.GetString(243849);
                lcSqlcommand += StringTable.GetString(190854);
                lcSqlcommand += StringTable.GetString(190963);
                lcSqlcommand += StringTable.GetString(243930);
                lcSqlcommand += StringTable.GetString(191185);
                lcSqlcommand += StringTable.GetString(191315);
                lcSqlcommand += StringTable.GetString(244047);
                lcSqlcommand += StringTable.GetString(191547);
                lcSqlcommand += StringTable.GetString(191695);
                lcSqlcommand += StringTable.GetString(244160);
                lcSqlcommand += StringTable.GetString(191912);
                lcSqlcommand += StringTable.GetString(192021);
                lcSqlcommand += StringTable.GetString(244241);
                lcSqlcommand += StringTable.GetString(192215);
                lcSqlcommand += StringTable.GetString(244334);
                lcSqlcommand += StringTable.GetString(244445);
                lcSqlcommand += StringTable.GetString(192524);
                lcSqlcommand += StringTable.GetString(192633);
                lcSqlcommand += StringTable.GetString(244526);
                lcSqlcommand += StringTable.GetString(192851);
                lcSqlcommand += StringTable.GetString(192976);
                lcSqlcommand += StringTable.GetString(244635);
                lcSqlcommand += StringTable.GetString(193225);
                lcSqlcommand += StringTable.GetString(193350);
                lcSqlcommand += StringTable.GetString(244744);
                lcSqlcommand += StringTable.GetString(193615);
                lcSqlcommand += StringTable.GetString(193745);
                lcSqlcommand += StringTable.GetString(244861);
                lcSqlcommand += StringTable.GetString(194018);
                lcSqlcommand += StringTable.GetString(194166);
                lcSqlcommand += StringTable.GetString(244974);
                lcSqlcommand += StringTable.GetString(194451);
                lcSqlcommand += StringTable.GetString(194597);
                lcSqlcommand += StringTable.GetString(245087);
                lcSqlcommand += StringTable.GetString(194888);
                lcSqlcommand += StringTable.GetString(195038);
                lcSqlcommand += StringTable.GetString(245208);
                lcSqlcommand += StringTable.GetString(195333);
                lcSqlcommand += StringTable.GetString(195483);
                lcSqlcommand += StringTable.GetString(245321);
                lcSqlcommand += StringTable.GetString(195787);
                lcSqlcommand += StringTable.GetString(195941);
                lcSqlcommand += StringTable.GetString(245451);
                lcSqlcommand += StringTable.GetString(196252);
                lcSqlcommand += StringTable.GetString(196408);
                lcSqlcommand += StringTable.GetString(245568);
                lcSqlcommand += StringTable.GetString(196701);
                lcSqlcommand += StringTable.GetString(196851);
                lcSqlcommand += StringTable.GetString(245685);
                // The last date bounds: the start date closes with fragment 245908 and the end
                // date with fragment 159907, with fixed fragment 245951 between them.
                lcSqlcommand = lcSqlcommand + StringTable.GetString(245865) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(245908);
                lcSqlcommand += StringTable.GetString(245951);
                lcSqlcommand = lcSqlcommand + StringTable.GetString(245865) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(159907);
                lcSqlcommand += StringTable.GetString(246131);
                lcSqlcommand += StringTable.GetString(246164);
                lcSqlcommand += StringTable.GetString(246342);
                // The adapter is stored on the session object rather than in a local, which lets
                // the finally block dispose it on every exit.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                // The connection is already open at this point, so Fill runs on it as is. Any
                // database error thrown here goes to the catch block together with the full
                // command text.
                loLdcommon.moDataadapter.Fill(loFilldata);
                // On success gcErrormessage carries fragment 13626 followed by the row count, for
                // example a suffix of 0 for an empty result. Callers read the count from there
                // rather than from an error.
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loFilldata.Rows.Count.ToString();
                // Closed before the table is returned; the finally block then disposes the
                // connection and clears the reference.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                lcSqlcommand = null;
                return loFilldata;
            }
            catch (Exception loException)
            {
                // Stays 0 when the stack trace does not yield a line number.
                int lnLine = 0;
                // A line number is extracted only when pattern 13633 matches the stack trace at an
                // index greater than 0. A match at position 0 leaves lnLine at 0.
                if ((Regex.IsMatch(loException.StackTrace, StringTable.GetString(13633))))
                {
                    if ((Regex.Match(loException.StackTrace, StringTable.GetString(13633)).Index > 0))
                    {
                        // Skips six characters past the first occurrence of fragment 13644 and
                        // takes the first run of digits that follows. That number becomes the
                        // reported line.
                        lnLine = Convert.ToInt32(Regex.Match(loException.StackTrace.Substring(loException.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }
                // Combines the exception message, the method name from reflection and the
                // extracted line number into gcErrormessage, which the caller sees after getting
                // null.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + loException.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLine.ToString();
                // The connection may still be open if the exception came from Fill or from
                // building the query, so it is closed here before logging.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Logs the method name, stack trace, composed message and firm number, the user id
                // joined directly to the login IP address, and the command text built up to the
                // point of failure. The logged command therefore shows how far construction got.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loException.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcommand);
                return null;
            }
            finally
            {
                // Runs on every exit, including the early returns for a closed connection and
                // bitness. The null-conditional call covers the early returns, where no adapter
                // was created in this call and the property may be null.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                // Disposing and clearing gcConn leaves the session object without a connection
                // after each call. Any later use of loLdcommon.gcConn must follow assignment of a
                // new one.
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
