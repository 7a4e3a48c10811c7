/*
 * Builds one long Oracle SQL statement out of numbered string-table entries, runs it through an
 * OracleDataAdapter on the caller's already open connection, and returns the rows as a DataTable,
 * or null with the reason in gcErrormessage. The text is built strictly in append order. Fixed
 * entries are joined with values from loLdcommon (firm number, financial year) and from the
 * arguments (two formatted dates, the quote-doubled exchange code, two integers written as text),
 * while the other integer flags and the exchange operation only choose which entries are appended.
 * loLdcommon is shared state: it supplies the connection, holds the adapter, receives the error
 * message and is passed to WriteToErrorLog on failure. On every exit the finally block disposes
 * the adapter and the connection and clears both fields, so each call uses up the connection it
 * was given.
 */
using System;
using System.Data;
using BLL;
using Oracle.ManagedDataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Expects loLdcommon and its gcConn to be non-null, and gcConn to be open already, because
        /// the method never opens a connection. tnPledgetminus1, tnIgnoreRemissier, tnIncludeCdsl
        /// and tnIncludensdl count as on only when they are exactly 1. tnNewformat picks its first
        /// layout only when it is exactly 0. tnIncludeOwnPoaccount and tnSingleproaccount are never
        /// tested and go into the SQL as numbers. Every null return sets gcErrormessage first. A
        /// query that runs but matches nothing still returns a DataTable.
        /// </summary>
        public DataTable benholding(Ldcommon.ldclasslibrary loLdcommon, DateTime tdTransactiondate, int tnPledgetminus1,
                                     String tcExchangeOperation, int tnIncludeOwnPoaccount, int tnNewformat, String tcExchangecode,
                                     DateTime tdEnddate, int tnIgnoreRemissier, int tnSingleproaccount, int tnIncludeCdsl, int tnIncludensdl)
        {
            // Declared before the try so the catch block can pass the text built so far to
            // WriteToErrorLog. If the exception comes before the first assignment, the log
            // receives an empty string. If Fill throws, the log receives the complete statement.
            String lcSqlcommand = string.Empty;
            // Created up front but returned only on success. On every failure path it is dropped
            // and null is returned instead, so callers never see a half-filled table.
            DataTable loDt_details = new DataTable();
            try
            {
                // Relies on the caller having opened gcConn. A closed or broken connection is
                // reported with string-table entry 1 and is not reopened. Even on this early
                // return the finally block still disposes gcConn and sets it to null, so the
                // caller gets nothing reusable back.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // Check if this application is running on a 64 Bit Operating System and the Process is running in 32bit mode
                // If that is determined then return the error message to put into the error info

                if (Environment.Is64BitOperatingSystem == true)
                {
                    // Sits inside the operating-system test so that a 32-bit process on a 32-bit
                    // system passes. Only a 32-bit process on a 64-bit system is rejected, and
                    // this happens before any SQL is built or any database work is done.
                    if (Environment.Is64BitProcess == false)
                    {
                        // The connection is closed here and disposed again in the finally block.
                        // After this error the caller is left with neither an open connection nor
                        // a usable object in gcConn.
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        // Returns before lcSqlcommand is assigned, so WriteToErrorLog is not
                        // called for this case. Only gcErrormessage carries the reason to the
                        // caller.
                        return null;
                    }
                }

                // Both dates use the same format string from the string table, so every place that
                // receives a date gets text of one consistent shape. The transaction date is
                // spliced in many times below. The end date appears only in the sections that take
                // it together with the transaction date, always placed just before it.
                String lcTransactiondate = tdTransactiondate.ToString(StringTable.GetString(2174));
                String lcEnddate = tdEnddate.ToString(StringTable.GetString(2174));
                // A null exchange code becomes an empty string, and each single quote is doubled,
                // so a code such as AB'C is written into the statement as AB''C. This value is
                // used in only one place, inside the first long unconditional run further down.
                String lcExchangecode = (tcExchangecode ?? string.Empty).Replace("'", "''");

                // The statement starts with entry 78350 and then only grows by appending. The
                // order of the appends below is the order of the SQL text, so moving, dropping or
                // repeating an append changes the statement the server receives.
                lcSqlcommand = StringTable.GetString(78350);
                // Compares the trimmed exchange operation with entry 306473. The same trimmed test
                // returns in every later section to add extra entries. A null tcExchangeOperation
                // makes Trim throw here, and the catch turns that into a null return carrying the
                // exception message. Inside this branch the operation is spliced in as passed,
                // untrimmed, next to the firm number.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(306476) + StringTable.GetString(306523) + StringTable.GetString(306590) +
                                    StringTable.GetString(306728) + StringTable.GetString(306799) + StringTable.GetString(306886) +
                                    StringTable.GetString(307038) + StringTable.GetString(307174) +
                                    StringTable.GetString(307293) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                    StringTable.GetString(307388) + tcExchangeOperation + StringTable.GetString(386) +
                                    StringTable.GetString(307469);
                }
                // Appended on every call, whatever the exchange operation is.
                lcSqlcommand += StringTable.GetString(307494) + StringTable.GetString(307521) + StringTable.GetString(307634) +
                                StringTable.GetString(307707) + StringTable.GetString(307792) + StringTable.GetString(307865) +
                                StringTable.GetString(307930) + StringTable.GetString(308027);
                // Exactly 0 selects the first set of entries, and any other value, such as 1, 2 or
                // -1, selects the second. The same choice is made again further down with the same
                // entries except the closing one, so a change to one set usually needs the
                // matching change in its second copy.
                if (tnNewformat == 0)
                {
                    lcSqlcommand += StringTable.GetString(91834) + StringTable.GetString(308120) + StringTable.GetString(308209) +
                                    StringTable.GetString(308252) + StringTable.GetString(308365) + StringTable.GetString(308436) +
                                    StringTable.GetString(308549) + StringTable.GetString(17351) + StringTable.GetString(308620) +
                                    StringTable.GetString(308683) + StringTable.GetString(308726) + StringTable.GetString(308761) +
                                    StringTable.GetString(308798) + StringTable.GetString(308932) + StringTable.GetString(308981) +
                                    StringTable.GetString(309115) + StringTable.GetString(309198) + StringTable.GetString(309253) +
                                    StringTable.GetString(309334) + StringTable.GetString(309387) + StringTable.GetString(308932) +
                                    StringTable.GetString(309430) + StringTable.GetString(309549) + StringTable.GetString(309626) +
                                    StringTable.GetString(309745) + StringTable.GetString(308981) + StringTable.GetString(309822) +
                                    StringTable.GetString(309198) + StringTable.GetString(309899) + StringTable.GetString(309974) +
                                    StringTable.GetString(310021) + StringTable.GetString(310060);
                }
                else
                {
                    // The alternative set, used whenever tnNewformat is not 0. Here it ends with
                    // entry 311983, while its second copy further down ends with 315709.
                    lcSqlcommand += StringTable.GetString(91834) + StringTable.GetString(310119) + StringTable.GetString(310345) +
                                    StringTable.GetString(308726) + StringTable.GetString(310398) + StringTable.GetString(310449) +
                                    StringTable.GetString(310635) + StringTable.GetString(310714) + StringTable.GetString(310837) +
                                    StringTable.GetString(310914) + StringTable.GetString(311037) + StringTable.GetString(311114) +
                                    StringTable.GetString(311237) + StringTable.GetString(311322) + StringTable.GetString(311445) +
                                    StringTable.GetString(311532) + StringTable.GetString(311655) + StringTable.GetString(311740) +
                                    StringTable.GetString(311863) + StringTable.GetString(311938) + StringTable.GetString(311983);
                }
                // Unconditional entries between the first layout choice and the next
                // exchange-operation test.
                lcSqlcommand += StringTable.GetString(312046) + StringTable.GetString(312127) + StringTable.GetString(312208) +
                                StringTable.GetString(312516) + StringTable.GetString(313092) + StringTable.GetString(313640) +
                                StringTable.GetString(314188) + StringTable.GetString(314229) + StringTable.GetString(314320) +
                                StringTable.GetString(314437) + StringTable.GetString(314544) + StringTable.GetString(314645) +
                                StringTable.GetString(314728) + StringTable.GetString(314841) + StringTable.GetString(314960) +
                                StringTable.GetString(315037) + StringTable.GetString(315146);
                // Adds entries 315253 and 315334 only when the trimmed operation matches entry
                // 306473. Entry 315253 leads this same trimmed addition in every later section,
                // followed by 315334 in some sections and by a section-specific entry in others.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(315334);
                }
                // Splices in the firm number and the transaction date. Here and in the later
                // sections the firm number is mostly followed by entry 1157 or 386, and the
                // transaction date mostly by entry 159907. A new splice should copy the entries
                // around a comparable neighbour.
                lcSqlcommand += StringTable.GetString(315439) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(315498) +
                                StringTable.GetString(315573) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(315654);
                // Second copy of the tnNewformat choice. It uses the same entries as the first
                // copy, but both branches now close with entry 315709. Both copies test the same
                // value, so with tnNewformat 0 both take their first branch and the two layouts
                // are never mixed in one statement.
                if (tnNewformat == 0)
                {
                    lcSqlcommand += StringTable.GetString(91834) + StringTable.GetString(308120) + StringTable.GetString(308209) +
                                    StringTable.GetString(308252) + StringTable.GetString(308365) + StringTable.GetString(308436) +
                                    StringTable.GetString(308549) + StringTable.GetString(17351) + StringTable.GetString(308620) +
                                    StringTable.GetString(308683) + StringTable.GetString(308726) + StringTable.GetString(308761) +
                                    StringTable.GetString(308798) + StringTable.GetString(308932) + StringTable.GetString(308981) +
                                    StringTable.GetString(309115) + StringTable.GetString(309198) + StringTable.GetString(309253) +
                                    StringTable.GetString(309334) + StringTable.GetString(309387) + StringTable.GetString(308932) +
                                    StringTable.GetString(309430) + StringTable.GetString(309549) + StringTable.GetString(309626) +
                                    StringTable.GetString(309745) + StringTable.GetString(308981) + StringTable.GetString(309822) +
                                    StringTable.GetString(309198) + StringTable.GetString(309899) + StringTable.GetString(309974) +
                                    StringTable.GetString(310021) + StringTable.GetString(315709);
                }
                else
                {
                    // Same alternative entries as the first copy, apart from the closing entry
                    // 315709.
                    lcSqlcommand += StringTable.GetString(91834) + StringTable.GetString(310119) + StringTable.GetString(310345) +
                                    StringTable.GetString(308726) + StringTable.GetString(310398) + StringTable.GetString(310449) +
                                    StringTable.GetString(310635) + StringTable.GetString(310714) + StringTable.GetString(310837) +
                                    StringTable.GetString(310914) + StringTable.GetString(311037) + StringTable.GetString(311114) +
                                    StringTable.GetString(311237) + StringTable.GetString(311322) + StringTable.GetString(311445) +
                                    StringTable.GetString(311532) + StringTable.GetString(311655) + StringTable.GetString(311740) +
                                    StringTable.GetString(311863) + StringTable.GetString(311938) + StringTable.GetString(315709);
                }
                // Unconditional entries that come before the tnPledgetminus1 choice.
                lcSqlcommand += StringTable.GetString(315738) + StringTable.GetString(315807) + StringTable.GetString(315856) +
                                StringTable.GetString(315911) + StringTable.GetString(315956) + StringTable.GetString(315999) +
                                StringTable.GetString(316038) + StringTable.GetString(316210);
                // The branches differ only in their leading entry: 316321 when the value is
                // exactly 1, and 316488 otherwise. Both then append entry 316414, the transaction
                // date and entry 316451. Values of 0, 2 and -1 all take the second branch.
                if (tnPledgetminus1 == 1)
                {
                    lcSqlcommand += StringTable.GetString(316321) +
                                    StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(316451);
                }
                else
                {
                    lcSqlcommand += StringTable.GetString(316488) +
                                    StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(316451);
                }
                // Long unconditional run that splices in the firm number four times and the
                // transaction date twice. It ends with entry 225496, just before the first
                // tnIgnoreRemissier test.
                lcSqlcommand += StringTable.GetString(316581) + StringTable.GetString(316624) + StringTable.GetString(316792) +
                                StringTable.GetString(316917) + StringTable.GetString(317055) + StringTable.GetString(317231) +
                                StringTable.GetString(317354) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(317467) +
                                StringTable.GetString(317584) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(317633) + StringTable.GetString(317734) + StringTable.GetString(317835) +
                                StringTable.GetString(317940) + StringTable.GetString(317951) + StringTable.GetString(317982) +
                                StringTable.GetString(318138) + StringTable.GetString(318247) + StringTable.GetString(318364) +
                                StringTable.GetString(318475) + StringTable.GetString(318582) + StringTable.GetString(318705) +
                                StringTable.GetString(318808) + StringTable.GetString(318911) + StringTable.GetString(319057) +
                                StringTable.GetString(319197) + StringTable.GetString(319345) + StringTable.GetString(319452) +
                                StringTable.GetString(319495) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(319586) + StringTable.GetString(319734) + StringTable.GetString(319898) +
                                StringTable.GetString(319989) + StringTable.GetString(320080) + StringTable.GetString(320175) +
                                StringTable.GetString(320264) + StringTable.GetString(320349) + StringTable.GetString(320374) +
                                StringTable.GetString(320497) + StringTable.GetString(320598) + StringTable.GetString(320707) +
                                StringTable.GetString(320820) + StringTable.GetString(320931) + StringTable.GetString(321040) +
                                StringTable.GetString(321192) + StringTable.GetString(321307) + StringTable.GetString(321430) +
                                StringTable.GetString(321596) + StringTable.GetString(321758) +
                                StringTable.GetString(321932) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(322029) +
                                StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(322128) + StringTable.GetString(322223) + StringTable.GetString(322314) +
                                StringTable.GetString(322407) + StringTable.GetString(322502) + StringTable.GetString(322597) +
                                StringTable.GetString(322618) + StringTable.GetString(322826) + StringTable.GetString(322835) +
                                StringTable.GetString(322890) + StringTable.GetString(323034) + StringTable.GetString(323145) +
                                StringTable.GetString(323264) + StringTable.GetString(323387) + StringTable.GetString(323506) +
                                StringTable.GetString(323650) + StringTable.GetString(323798) + StringTable.GetString(324008) +
                                StringTable.GetString(324105) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(324206) + StringTable.GetString(324249) + StringTable.GetString(324334) +
                                StringTable.GetString(324423) + StringTable.GetString(324516) + StringTable.GetString(324611) +
                                StringTable.GetString(225496);
                // tnIgnoreRemissier is tested at many points below, and each test adds entries
                // only when the value is exactly 1. With 0, or any value other than 1, none of
                // those additions appear and the statement keeps its base form. This first
                // addition also splices in the firm number, which is followed by entry 14569
                // rather than 1157 or 386.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(324702) + StringTable.GetString(324733) + StringTable.GetString(14134) +
                                    StringTable.GetString(14199) + StringTable.GetString(14226) + StringTable.GetString(14241) +
                                    StringTable.GetString(14286) + StringTable.GetString(14341) + StringTable.GetString(14398) +
                                    StringTable.GetString(14455) +
                                    StringTable.GetString(14512) + loLdcommon.gcFirmnumber + StringTable.GetString(14569) +
                                    StringTable.GetString(14644);
                }
                // Unconditional run with one firm-number splice, leading into the two depository
                // choices that follow.
                lcSqlcommand += StringTable.GetString(324869) + StringTable.GetString(324894) + StringTable.GetString(325034) +
                                StringTable.GetString(325121) + StringTable.GetString(325216) + StringTable.GetString(325311) +
                                StringTable.GetString(325402) + StringTable.GetString(325525) + StringTable.GetString(325594) +
                                StringTable.GetString(325669) + StringTable.GetString(325738) + StringTable.GetString(325811) +
                                StringTable.GetString(325884) + StringTable.GetString(325959) + StringTable.GetString(325996) +
                                StringTable.GetString(326132) + StringTable.GetString(326233) + StringTable.GetString(326340) +
                                StringTable.GetString(326407) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(326490) + StringTable.GetString(326579) + StringTable.GetString(326624) +
                                StringTable.GetString(326705);
                // When tnIncludeCdsl is exactly 1, entries that carry the transaction date are
                // appended and closed by entry 70068. Otherwise a fixed set without any date is
                // appended, closed by entry 317940.
                if (tnIncludeCdsl == 1)
                {
                    lcSqlcommand += StringTable.GetString(326742) + StringTable.GetString(326817) + StringTable.GetString(326961) +
                                    StringTable.GetString(327074) + StringTable.GetString(327212) + StringTable.GetString(327352) +
                                    StringTable.GetString(327502) + StringTable.GetString(327658) +
                                    StringTable.GetString(327798) + lcTransactiondate + StringTable.GetString(159907) +
                                    StringTable.GetString(327930) + StringTable.GetString(328049) + StringTable.GetString(328158) +
                                    StringTable.GetString(328221) + StringTable.GetString(70068);
                }
                else
                {
                    // Entry for entry the same as the set appended when tnIncludensdl is not 1, so
                    // both flags produce the same text when they are off.
                    lcSqlcommand += StringTable.GetString(328407) + StringTable.GetString(328522) + StringTable.GetString(328595) +
                                    StringTable.GetString(328638) + StringTable.GetString(328685) + StringTable.GetString(328742) +
                                    StringTable.GetString(328795) + StringTable.GetString(317940);
                }
                // Always appended, so it separates the tnIncludeCdsl piece from the tnIncludensdl
                // piece whatever values the two flags have.
                lcSqlcommand += StringTable.GetString(328850);
                // Follows the same scheme as tnIncludeCdsl. Exactly 1 appends date-bearing entries
                // closed by entry 70068, and any other value appends the shared date-free set.
                if (tnIncludensdl == 1)
                {
                    lcSqlcommand += StringTable.GetString(328887) + StringTable.GetString(328956) + StringTable.GetString(329136) +
                                    StringTable.GetString(329205) + StringTable.GetString(329294) + StringTable.GetString(329387) +
                                    StringTable.GetString(329488) + StringTable.GetString(329575) + StringTable.GetString(329668) +
                                    StringTable.GetString(329765) + lcTransactiondate + StringTable.GetString(159907) +
                                    StringTable.GetString(329856) + StringTable.GetString(329969) + StringTable.GetString(330026) +
                                    StringTable.GetString(70068);
                }
                else
                {
                    lcSqlcommand += StringTable.GetString(328407) + StringTable.GetString(328522) + StringTable.GetString(328595) +
                                    StringTable.GetString(328638) + StringTable.GetString(328685) + StringTable.GetString(328742) +
                                    StringTable.GetString(328795) + StringTable.GetString(317940);
                }
                // Starts a section that takes the end date and then the transaction date, each
                // placed behind entry 330543. tnSingleproaccount is written as its decimal text,
                // so 1 becomes "1" and 0 becomes "0". No range check is made, so any int reaches
                // the statement as it is.
                lcSqlcommand += StringTable.GetString(330210) + StringTable.GetString(330247) + StringTable.GetString(330304) +
                                StringTable.GetString(330399) + StringTable.GetString(330492) +
                                StringTable.GetString(330543) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(330543) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(267061) + StringTable.GetString(330778) + StringTable.GetString(330942) +
                                StringTable.GetString(331108) + StringTable.GetString(331139) + StringTable.GetString(331273) +
                                StringTable.GetString(331320) + StringTable.GetString(267061) +
                                StringTable.GetString(331425) + tnSingleproaccount.ToString() + StringTable.GetString(331520) +
                                StringTable.GetString(331535) + StringTable.GetString(331108) + StringTable.GetString(331578) +
                                StringTable.GetString(331643) + StringTable.GetString(331700) + StringTable.GetString(267061) +
                                StringTable.GetString(331791) + StringTable.GetString(331927) + StringTable.GetString(331108) +
                                StringTable.GetString(331984) + StringTable.GetString(332083) + StringTable.GetString(332134) +
                                StringTable.GetString(332211);
                // Compares the untrimmed exchange operation with a different entry, 332300, using
                // ordinal, case-sensitive string equality. Surrounding spaces therefore send it to
                // the else branch, unlike the trimmed tests. The same two branches, entry for
                // entry, are appended again in two later sections, so edits here need repeating
                // there.
                if (tcExchangeOperation == StringTable.GetString(332300))
                {
                    lcSqlcommand += StringTable.GetString(332303) + StringTable.GetString(332320) + StringTable.GetString(332447) +
                                    StringTable.GetString(332536) + StringTable.GetString(332657) + StringTable.GetString(332740) +
                                    StringTable.GetString(332763) + StringTable.GetString(332832);
                }
                else
                {
                    // Chosen for any exchange operation that is not exactly equal to entry 332300,
                    // including one that differs only by spaces or letter case.
                    lcSqlcommand += StringTable.GetString(332875) + StringTable.GetString(332900) + StringTable.GetString(333030) +
                                    StringTable.GetString(333121) + StringTable.GetString(333351) + StringTable.GetString(331108) +
                                    StringTable.GetString(333448) + StringTable.GetString(333525);
                }
                // The longest unconditional run and the only place the quote-doubled exchange code
                // is spliced in. It also takes the firm number seven times, the transaction date
                // twice and the financial year twice, and it ends with the financial year followed
                // by entry 386.
                lcSqlcommand += StringTable.GetString(333576) + StringTable.GetString(333675) + StringTable.GetString(267061) +
                                StringTable.GetString(333762) + StringTable.GetString(334014) + StringTable.GetString(334188) +
                                StringTable.GetString(334227) + StringTable.GetString(334324) + StringTable.GetString(334381) +
                                StringTable.GetString(334531) + StringTable.GetString(334711) + StringTable.GetString(334772) +
                                StringTable.GetString(334871) + StringTable.GetString(334924) + StringTable.GetString(334324) +
                                StringTable.GetString(334969) + StringTable.GetString(335129) + StringTable.GetString(334711) +
                                StringTable.GetString(335321) + StringTable.GetString(334871) + StringTable.GetString(335432) +
                                StringTable.GetString(281998) + StringTable.GetString(217925) + StringTable.GetString(335471) +
                                StringTable.GetString(267061) + StringTable.GetString(335532) + StringTable.GetString(335844) +
                                StringTable.GetString(336072) + StringTable.GetString(334227) + StringTable.GetString(334324) +
                                StringTable.GetString(334381) + StringTable.GetString(334531) + StringTable.GetString(334711) +
                                StringTable.GetString(334772) + StringTable.GetString(334871) + StringTable.GetString(334924) +
                                StringTable.GetString(334324) + StringTable.GetString(334969) + StringTable.GetString(335129) +
                                StringTable.GetString(334711) + StringTable.GetString(335321) + StringTable.GetString(334871) +
                                StringTable.GetString(336113) + StringTable.GetString(331108) + StringTable.GetString(217925) +
                                StringTable.GetString(336224) + StringTable.GetString(336271) + StringTable.GetString(336304) +
                                StringTable.GetString(336564) + StringTable.GetString(336748) + StringTable.GetString(336795) +
                                StringTable.GetString(336900) + StringTable.GetString(336965) + StringTable.GetString(337123) +
                                StringTable.GetString(337311) + StringTable.GetString(337382) + StringTable.GetString(337489) +
                                StringTable.GetString(337550) + StringTable.GetString(336900) + StringTable.GetString(337605) +
                                StringTable.GetString(337773) + StringTable.GetString(337311) + StringTable.GetString(337973) +
                                StringTable.GetString(337489) + StringTable.GetString(338092) + StringTable.GetString(181776) +
                                StringTable.GetString(338139) + StringTable.GetString(338182) + StringTable.GetString(336271) +
                                StringTable.GetString(338454) + StringTable.GetString(338774) + StringTable.GetString(176082) +
                                StringTable.GetString(336795) + StringTable.GetString(336900) + StringTable.GetString(336965) +
                                StringTable.GetString(337123) + StringTable.GetString(339010) + StringTable.GetString(337382) +
                                StringTable.GetString(337489) + StringTable.GetString(337550) + StringTable.GetString(336900) +
                                StringTable.GetString(337605) + StringTable.GetString(337773) + StringTable.GetString(339010) +
                                StringTable.GetString(337973) + StringTable.GetString(339079) + StringTable.GetString(339142) +
                                StringTable.GetString(181776) + StringTable.GetString(338139) + StringTable.GetString(339261) +
                                StringTable.GetString(339519) + StringTable.GetString(339713) + StringTable.GetString(339929) +
                                StringTable.GetString(339952) + StringTable.GetString(336072) + StringTable.GetString(340033) +
                                StringTable.GetString(340167) + StringTable.GetString(334924) + StringTable.GetString(340331) +
                                StringTable.GetString(340414) + StringTable.GetString(340451) + StringTable.GetString(336072) +
                                StringTable.GetString(340480) + StringTable.GetString(340624) + StringTable.GetString(340800) +
                                StringTable.GetString(340847) + StringTable.GetString(340414) + StringTable.GetString(340942) +
                                StringTable.GetString(340991) + StringTable.GetString(341042) +
                                StringTable.GetString(341093) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(341160) + StringTable.GetString(341261) +
                                StringTable.GetString(341316) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(341385) + StringTable.GetString(341482) + StringTable.GetString(341555) +
                                StringTable.GetString(341660) + StringTable.GetString(341763) + StringTable.GetString(341872) +
                                StringTable.GetString(341973) + StringTable.GetString(342086) + StringTable.GetString(342147) +
                                StringTable.GetString(342256) +
                                StringTable.GetString(342343) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(342420) + StringTable.GetString(342529) + StringTable.GetString(342628) +
                                StringTable.GetString(342735) +
                                StringTable.GetString(342842) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(342931) + StringTable.GetString(343042) + StringTable.GetString(343163) +
                                StringTable.GetString(343274) + StringTable.GetString(343393) +
                                StringTable.GetString(343512) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(343613) +
                                StringTable.GetString(343720) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(343815) + StringTable.GetString(343947) +
                                StringTable.GetString(344046) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344133) +
                                StringTable.GetString(344256) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344357) + lcExchangecode + StringTable.GetString(386) +
                                StringTable.GetString(344462) + loLdcommon.gcFinancialyear + StringTable.GetString(386) +
                                StringTable.GetString(344555) +
                                StringTable.GetString(344666) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344755) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Adds entries 344836 and 344915 only when tnIgnoreRemissier is exactly 1. Entry
                // 344836 also leads the later tnIgnoreRemissier additions that come in front of
                // the firm-number splice, each time with a different second entry.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(344915);
                }
                // Unconditional entries placed between this section's two tnIgnoreRemissier
                // additions.
                lcSqlcommand += StringTable.GetString(345014) + StringTable.GetString(345083) + StringTable.GetString(345223) +
                                StringTable.GetString(345292) + StringTable.GetString(345359) + StringTable.GetString(345511);
                // Entry 345576 is the single closing tnIgnoreRemissier addition in several
                // sections, while two other sections use 365495 instead. It is appended after the
                // unconditional entries above rather than together with the earlier addition, so
                // the two additions for one section sit apart in the text.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(345576);
                }
                // Second section with the same opening shape as the first: the end date and
                // transaction date behind entry 330543, then tnSingleproaccount as decimal text.
                // Here the number follows entry 346053 instead of 331425.
                lcSqlcommand += StringTable.GetString(160330) + StringTable.GetString(345645) + StringTable.GetString(330304) +
                                StringTable.GetString(330399) + StringTable.GetString(330492) +
                                StringTable.GetString(330543) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(330543) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(345660) + StringTable.GetString(267061) + StringTable.GetString(345794) +
                                StringTable.GetString(345911) + StringTable.GetString(331108) + StringTable.GetString(331535) +
                                StringTable.GetString(345996) + StringTable.GetString(267061) +
                                StringTable.GetString(346053) + tnSingleproaccount.ToString() + StringTable.GetString(331520) +
                                StringTable.GetString(331535) + StringTable.GetString(331108) + StringTable.GetString(331578) +
                                StringTable.GetString(346138) + StringTable.GetString(346195) + StringTable.GetString(346284) +
                                StringTable.GetString(346395) + StringTable.GetString(332211);
                // Same untrimmed comparison, and the same two entry lists, as in the first
                // section.
                if (tcExchangeOperation == StringTable.GetString(332300))
                {
                    lcSqlcommand += StringTable.GetString(332303) + StringTable.GetString(332320) + StringTable.GetString(332447) +
                                    StringTable.GetString(332536) + StringTable.GetString(332657) + StringTable.GetString(332740) +
                                    StringTable.GetString(332763) + StringTable.GetString(332832);
                }
                else
                {
                    lcSqlcommand += StringTable.GetString(332875) + StringTable.GetString(332900) + StringTable.GetString(333030) +
                                    StringTable.GetString(333121) + StringTable.GetString(333351) + StringTable.GetString(331108) +
                                    StringTable.GetString(333448) + StringTable.GetString(333525);
                }
                // Unconditional run with several firm-number splices and one financial-year
                // splice. No date and no exchange code are spliced in.
                lcSqlcommand += StringTable.GetString(333576) + StringTable.GetString(346474) + StringTable.GetString(346573) +
                                StringTable.GetString(346694) + StringTable.GetString(346763) + StringTable.GetString(346828) +
                                StringTable.GetString(346877) + StringTable.GetString(346940) + StringTable.GetString(347110) +
                                StringTable.GetString(341042) +
                                StringTable.GetString(341093) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(347165) + StringTable.GetString(347264) +
                                StringTable.GetString(347325) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(347396) + StringTable.GetString(341261) +
                                StringTable.GetString(341316) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(347499) + StringTable.GetString(342086) + StringTable.GetString(347600) +
                                StringTable.GetString(343613) +
                                StringTable.GetString(343720) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(347711) + StringTable.GetString(347838) + StringTable.GetString(347929) +
                                StringTable.GetString(348048) + StringTable.GetString(348163) + StringTable.GetString(348258) +
                                StringTable.GetString(343947) +
                                StringTable.GetString(344046) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344555) +
                                StringTable.GetString(344666) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344755) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Same trimmed exchange-operation test as elsewhere. In this section it adds
                // entries 315253 and 348361.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(348361);
                }
                // Adds entries 344836 and 348468 for this section when tnIgnoreRemissier is
                // exactly 1.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(348468);
                }
                // tnIncludeOwnPoaccount is never tested in C#. Its decimal text is written between
                // entries 348681 and 13528, so 1 becomes "1" and any other int reaches the
                // statement unchanged. The firm number and the transaction date are also spliced
                // in here.
                lcSqlcommand += StringTable.GetString(348563) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(348626) +
                                StringTable.GetString(348681) + tnIncludeOwnPoaccount.ToString() + StringTable.GetString(13528) +
                                StringTable.GetString(348704) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(348779);
                // Closing tnIgnoreRemissier addition for this section, the same entry 345576 used
                // before.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(345576);
                }
                // Third section, again opening with the end date and transaction date behind entry
                // 330543. Unlike the first two, it has no tnSingleproaccount splice.
                lcSqlcommand += StringTable.GetString(320349) + StringTable.GetString(280993) + StringTable.GetString(348951) +
                                StringTable.GetString(349056) + StringTable.GetString(330492) +
                                StringTable.GetString(330543) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(330543) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(267061) + StringTable.GetString(349159) + StringTable.GetString(349399) +
                                StringTable.GetString(349514) + StringTable.GetString(349666) + StringTable.GetString(349751) +
                                StringTable.GetString(349514) + StringTable.GetString(349870) + StringTable.GetString(349953) +
                                StringTable.GetString(350078) + StringTable.GetString(350177) + StringTable.GetString(349751) +
                                StringTable.GetString(350337) + StringTable.GetString(350368) + StringTable.GetString(350485) +
                                StringTable.GetString(350600) + StringTable.GetString(350649) + StringTable.GetString(350827) +
                                StringTable.GetString(350920) + StringTable.GetString(351019) + StringTable.GetString(351140) +
                                StringTable.GetString(351211);
                // Same untrimmed comparison with entry 332300, but with this section's own
                // entries. Both branches end with entries 145660, 351819 and 351902 and differ in
                // the entries before them.
                if (tcExchangeOperation == StringTable.GetString(332300))
                {
                    lcSqlcommand += StringTable.GetString(351310) + StringTable.GetString(351341) + StringTable.GetString(351483) +
                                    StringTable.GetString(351586) + StringTable.GetString(351722) + StringTable.GetString(145660) +
                                    StringTable.GetString(351819) + StringTable.GetString(351902);
                }
                else
                {
                    // Chosen when the exchange operation is not exactly entry 332300. It shares
                    // several entries with the first branch in a different order.
                    lcSqlcommand += StringTable.GetString(351961) + StringTable.GetString(351586) + StringTable.GetString(351722) +
                                    StringTable.GetString(351992) + StringTable.GetString(351483) + StringTable.GetString(145660) +
                                    StringTable.GetString(351819) + StringTable.GetString(351902);
                }
                // Unconditional run with firm-number splices and two financial-year splices. No
                // date is spliced in.
                lcSqlcommand += StringTable.GetString(352228) + StringTable.GetString(352345) + StringTable.GetString(352408) +
                                StringTable.GetString(352515) + StringTable.GetString(352590) + StringTable.GetString(352661) +
                                StringTable.GetString(352716) + StringTable.GetString(352785) + StringTable.GetString(352892) +
                                StringTable.GetString(36510) +
                                StringTable.GetString(352931) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(353000) + StringTable.GetString(341261) +
                                StringTable.GetString(353097) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(353168) + StringTable.GetString(343613) +
                                StringTable.GetString(353261) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(353358) + StringTable.GetString(353483) + StringTable.GetString(353570) +
                                StringTable.GetString(344133) + StringTable.GetString(353675) + StringTable.GetString(353809) +
                                StringTable.GetString(344462) + loLdcommon.gcFinancialyear + StringTable.GetString(386) +
                                StringTable.GetString(353943) + StringTable.GetString(354010) + StringTable.GetString(354107) +
                                StringTable.GetString(354196) + StringTable.GetString(354283) + StringTable.GetString(354364) +
                                StringTable.GetString(354437) + StringTable.GetString(354538) + StringTable.GetString(343947) +
                                StringTable.GetString(344046) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344555) +
                                StringTable.GetString(344666) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344755) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Trimmed exchange-operation addition of entries 315253 and 315334, the same pair
                // as in the opening part of the statement.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(315334);
                }
                // tnIgnoreRemissier addition of entries 344836 and 354623. The same pair is used
                // again in the next two sections.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(354623);
                }
                // Splices in the firm number once and the transaction date twice, each date
                // followed by entry 159907.
                lcSqlcommand += StringTable.GetString(354716) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(354771) + StringTable.GetString(354818) + StringTable.GetString(354881) +
                                StringTable.GetString(354952) + StringTable.GetString(355029) + StringTable.GetString(355165) +
                                StringTable.GetString(355371) + StringTable.GetString(355474) + StringTable.GetString(355543) +
                                StringTable.GetString(355610) + StringTable.GetString(355667) + StringTable.GetString(355734) +
                                StringTable.GetString(355803) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(355880) + lcTransactiondate + StringTable.GetString(159907);
                // Closing tnIgnoreRemissier addition for this section.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(345576);
                }
                // Fourth section, where the end date and transaction date sit behind entry 357985
                // rather than 330543. Several entries that also appear in the else branch of the
                // earlier untrimmed choice are appended here with no test. The run splices in the
                // firm number five times and the financial year twice.
                lcSqlcommand += StringTable.GetString(355957) + StringTable.GetString(356008) + StringTable.GetString(356059) +
                                StringTable.GetString(291433) + StringTable.GetString(356116) + StringTable.GetString(356362) +
                                StringTable.GetString(356483) + StringTable.GetString(356643) + StringTable.GetString(356734) +
                                StringTable.GetString(356483) + StringTable.GetString(356859) + StringTable.GetString(356948) +
                                StringTable.GetString(357080) + StringTable.GetString(357185) + StringTable.GetString(356734) +
                                StringTable.GetString(154457) + StringTable.GetString(357351) + StringTable.GetString(357474) +
                                StringTable.GetString(357595) + StringTable.GetString(357624) + StringTable.GetString(160330) +
                                StringTable.GetString(357715) + StringTable.GetString(357732) + StringTable.GetString(357835) +
                                StringTable.GetString(357936) +
                                StringTable.GetString(357985) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(357985) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(153795) + StringTable.GetString(358032) + StringTable.GetString(358270) +
                                StringTable.GetString(358383) + StringTable.GetString(358480) + StringTable.GetString(358591) +
                                StringTable.GetString(358700) + StringTable.GetString(358729) + StringTable.GetString(358844) +
                                StringTable.GetString(358957) + StringTable.GetString(359004) + StringTable.GetString(359222) +
                                StringTable.GetString(359315) + StringTable.GetString(359414) + StringTable.GetString(359535) +
                                StringTable.GetString(359606) + StringTable.GetString(351961) + StringTable.GetString(359705) +
                                StringTable.GetString(351722) + StringTable.GetString(359847) + StringTable.GetString(359985) +
                                StringTable.GetString(351483) + StringTable.GetString(145660) + StringTable.GetString(351819) +
                                StringTable.GetString(351902) + StringTable.GetString(360133) + StringTable.GetString(360242) +
                                StringTable.GetString(360299) + StringTable.GetString(360404) + StringTable.GetString(360471) +
                                StringTable.GetString(360534) + StringTable.GetString(360581) + StringTable.GetString(360642) +
                                StringTable.GetString(360747) + StringTable.GetString(360788) + StringTable.GetString(360853) +
                                StringTable.GetString(360956) + StringTable.GetString(361063) + StringTable.GetString(361174) +
                                StringTable.GetString(361239) +
                                StringTable.GetString(361306) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361377) + StringTable.GetString(361478) +
                                StringTable.GetString(361537) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361610) + StringTable.GetString(361707) +
                                StringTable.GetString(361818) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361917) + StringTable.GetString(362047) + StringTable.GetString(362136) +
                                StringTable.GetString(362247) + StringTable.GetString(362372) + StringTable.GetString(362508) +
                                StringTable.GetString(362644) + loLdcommon.gcFinancialyear + StringTable.GetString(386) +
                                StringTable.GetString(362739) + StringTable.GetString(362806) + StringTable.GetString(362909) +
                                StringTable.GetString(363004) + StringTable.GetString(363097) + StringTable.GetString(363184) +
                                StringTable.GetString(363259) + StringTable.GetString(363366) + StringTable.GetString(363457) +
                                StringTable.GetString(363558) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363649) +
                                StringTable.GetString(363762) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363855) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Trimmed exchange-operation addition, the same pair as in the previous section.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(315334);
                }
                // tnIgnoreRemissier addition, the same 344836 and 354623 pair as in the previous
                // section.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(354623);
                }
                // Splices in the firm number once and the transaction date three times, each date
                // followed by entry 159907.
                lcSqlcommand += StringTable.GetString(363940) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363997) + StringTable.GetString(364048) + StringTable.GetString(364101) +
                                StringTable.GetString(364160) + StringTable.GetString(364229) + StringTable.GetString(364338) +
                                StringTable.GetString(364413) + StringTable.GetString(364486) + StringTable.GetString(364559) +
                                StringTable.GetString(364632) + StringTable.GetString(364707) + StringTable.GetString(364782) +
                                StringTable.GetString(364857) + StringTable.GetString(364932) + StringTable.GetString(365007) +
                                StringTable.GetString(365082) +
                                StringTable.GetString(365157) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(365238) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(365315) +
                                StringTable.GetString(365414) + lcTransactiondate + StringTable.GetString(159907);
                // Closing tnIgnoreRemissier addition, which here is entry 365495 rather than
                // 345576.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(365495);
                }
                // Repeats most of the fourth section's entries in the same order, including the
                // end-date and transaction-date splices behind entry 357985. One difference is
                // that entry 366947 stands where the fourth section has 361063 and 361174. Edits
                // to either of these two sections usually need checking against the other.
                lcSqlcommand += StringTable.GetString(365560) + StringTable.GetString(365615) + StringTable.GetString(365670) +
                                StringTable.GetString(181682) + StringTable.GetString(365731) + StringTable.GetString(365979) +
                                StringTable.GetString(366102) + StringTable.GetString(366209) + StringTable.GetString(366330) +
                                StringTable.GetString(366449) + StringTable.GetString(366488) + StringTable.GetString(366613) +
                                StringTable.GetString(302214) + StringTable.GetString(181682) + StringTable.GetString(366736) +
                                StringTable.GetString(366843) + StringTable.GetString(181776) + StringTable.GetString(366894) +
                                StringTable.GetString(292677) + StringTable.GetString(160330) + StringTable.GetString(357715) +
                                StringTable.GetString(357732) + StringTable.GetString(357835) + StringTable.GetString(357936) +
                                StringTable.GetString(357985) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(357985) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(153795) + StringTable.GetString(358032) + StringTable.GetString(358270) +
                                StringTable.GetString(358383) + StringTable.GetString(358480) + StringTable.GetString(358591) +
                                StringTable.GetString(358700) + StringTable.GetString(358729) + StringTable.GetString(358844) +
                                StringTable.GetString(358957) + StringTable.GetString(359004) + StringTable.GetString(359222) +
                                StringTable.GetString(359315) + StringTable.GetString(359414) + StringTable.GetString(359535) +
                                StringTable.GetString(359606) + StringTable.GetString(351961) + StringTable.GetString(359705) +
                                StringTable.GetString(351722) + StringTable.GetString(359847) + StringTable.GetString(359985) +
                                StringTable.GetString(351483) + StringTable.GetString(145660) + StringTable.GetString(351819) +
                                StringTable.GetString(351902) + StringTable.GetString(360133) + StringTable.GetString(360242) +
                                StringTable.GetString(360299) + StringTable.GetString(360404) + StringTable.GetString(360471) +
                                StringTable.GetString(360534) + StringTable.GetString(360581) + StringTable.GetString(360642) +
                                StringTable.GetString(360747) + StringTable.GetString(360788) + StringTable.GetString(360853) +
                                StringTable.GetString(360956) + StringTable.GetString(366947) + StringTable.GetString(361239) +
                                StringTable.GetString(361306) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361377) + StringTable.GetString(361478) +
                                StringTable.GetString(361537) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361610) + StringTable.GetString(361707) +
                                StringTable.GetString(361818) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(361917) + StringTable.GetString(362047) + StringTable.GetString(362136) +
                                StringTable.GetString(362247) + StringTable.GetString(362372) + StringTable.GetString(362508) +
                                StringTable.GetString(362644) + loLdcommon.gcFinancialyear + StringTable.GetString(386) +
                                StringTable.GetString(362739) + StringTable.GetString(362806) + StringTable.GetString(362909) +
                                StringTable.GetString(363004) + StringTable.GetString(363097) + StringTable.GetString(363184) +
                                StringTable.GetString(363259) + StringTable.GetString(363366) + StringTable.GetString(363457) +
                                StringTable.GetString(363558) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363649) +
                                StringTable.GetString(363762) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363855) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Trimmed exchange-operation addition, the same pair as in the two preceding
                // sections.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(315334);
                }
                // tnIgnoreRemissier addition, the same pair as in the two preceding sections.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(354623);
                }
                // Follows the earlier run that starts with entry 363940 and the firm number, but
                // inserts entry 367012 and ends with 367077 instead of splicing in the transaction
                // date three times.
                lcSqlcommand += StringTable.GetString(363940) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(363997) + StringTable.GetString(364048) + StringTable.GetString(364101) +
                                StringTable.GetString(367012) + StringTable.GetString(364160) + StringTable.GetString(364229) +
                                StringTable.GetString(364338) + StringTable.GetString(364413) + StringTable.GetString(364486) +
                                StringTable.GetString(364559) + StringTable.GetString(364632) + StringTable.GetString(364707) +
                                StringTable.GetString(364782) + StringTable.GetString(364857) + StringTable.GetString(364932) +
                                StringTable.GetString(365007) + StringTable.GetString(365082) + StringTable.GetString(367077);
                // Closing tnIgnoreRemissier addition, the same entry 365495 as in the previous
                // section.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(365495);
                }
                // Opens another section with the end date and transaction date behind entry
                // 330543. tnSingleproaccount is spliced after entry 346053, as in the second
                // section.
                lcSqlcommand += StringTable.GetString(365560) + StringTable.GetString(365615) + StringTable.GetString(365670) +
                                StringTable.GetString(181682) + StringTable.GetString(365731) + StringTable.GetString(365979) +
                                StringTable.GetString(366102) + StringTable.GetString(366209) + StringTable.GetString(366330) +
                                StringTable.GetString(366449) + StringTable.GetString(366488) + StringTable.GetString(366613) +
                                StringTable.GetString(302214) + StringTable.GetString(181682) + StringTable.GetString(366736) +
                                StringTable.GetString(366843) + StringTable.GetString(181776) + StringTable.GetString(366894) +
                                StringTable.GetString(292677) + StringTable.GetString(160330) + StringTable.GetString(345645) +
                                StringTable.GetString(330304) + StringTable.GetString(330399) + StringTable.GetString(330492) +
                                StringTable.GetString(330543) + lcEnddate + StringTable.GetString(330592) +
                                StringTable.GetString(330543) + lcTransactiondate + StringTable.GetString(330689) +
                                StringTable.GetString(367150) + StringTable.GetString(367320) + StringTable.GetString(267061) +
                                StringTable.GetString(346053) + tnSingleproaccount.ToString() + StringTable.GetString(331520) +
                                StringTable.GetString(331535) + StringTable.GetString(331108) + StringTable.GetString(331578) +
                                StringTable.GetString(367431) + StringTable.GetString(346195) + StringTable.GetString(346284) +
                                StringTable.GetString(367490) + StringTable.GetString(332211);
                // Third appearance of the identical untrimmed choice between entry lists.
                if (tcExchangeOperation == StringTable.GetString(332300))
                {
                    lcSqlcommand += StringTable.GetString(332303) + StringTable.GetString(332320) + StringTable.GetString(332447) +
                                    StringTable.GetString(332536) + StringTable.GetString(332657) + StringTable.GetString(332740) +
                                    StringTable.GetString(332763) + StringTable.GetString(332832);
                }
                else
                {
                    lcSqlcommand += StringTable.GetString(332875) + StringTable.GetString(332900) + StringTable.GetString(333030) +
                                    StringTable.GetString(333121) + StringTable.GetString(333351) + StringTable.GetString(331108) +
                                    StringTable.GetString(333448) + StringTable.GetString(333525);
                }
                // Unconditional run with the firm number several times and the financial year
                // once. No date is spliced in.
                lcSqlcommand += StringTable.GetString(333576) + StringTable.GetString(367587) + StringTable.GetString(367698) +
                                StringTable.GetString(367793) + StringTable.GetString(346763) + StringTable.GetString(346828) +
                                StringTable.GetString(346877) + StringTable.GetString(367916) + StringTable.GetString(368072) +
                                StringTable.GetString(341042) +
                                StringTable.GetString(341093) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(368159) + StringTable.GetString(347264) +
                                StringTable.GetString(347325) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(368280) + StringTable.GetString(341261) +
                                StringTable.GetString(341316) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(368405) + StringTable.GetString(342086) + StringTable.GetString(368526) +
                                StringTable.GetString(343613) +
                                StringTable.GetString(343720) + loLdcommon.gcFirmnumber + StringTable.GetString(1157) +
                                StringTable.GetString(368658) + StringTable.GetString(343947) +
                                StringTable.GetString(344046) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344555) +
                                StringTable.GetString(344666) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(344755) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                // Trimmed exchange-operation addition. In this section entry 315253 is followed by
                // 368808.
                if (tcExchangeOperation.Trim() == StringTable.GetString(306473))
                {
                    lcSqlcommand += StringTable.GetString(315253) + StringTable.GetString(368808);
                }
                // tnIgnoreRemissier addition that uses entry 368938 after 344836.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(344836) + StringTable.GetString(368938);
                }
                // Splices in the firm number once and the transaction date twice.
                lcSqlcommand += StringTable.GetString(369055) + loLdcommon.gcFirmnumber + StringTable.GetString(386) +
                                StringTable.GetString(369136) +
                                StringTable.GetString(369284) + lcTransactiondate + StringTable.GetString(159907) +
                                StringTable.GetString(369381) + lcTransactiondate + StringTable.GetString(159907);
                // Closing tnIgnoreRemissier addition for the last section.
                if (tnIgnoreRemissier == 1)
                {
                    lcSqlcommand += StringTable.GetString(345576);
                }
                // Final unconditional entries that close the statement. Nothing is appended after
                // them.
                lcSqlcommand += StringTable.GetString(369474) + StringTable.GetString(369479) + StringTable.GetString(369532) +
                                StringTable.GetString(369637) + StringTable.GetString(369750) + StringTable.GetString(369877) +
                                StringTable.GetString(370000) + StringTable.GetString(370105) + StringTable.GetString(370218) +
                                StringTable.GetString(370345) + StringTable.GetString(370468) + StringTable.GetString(370686) +
                                StringTable.GetString(371020) + StringTable.GetString(371276) + StringTable.GetString(371359) +
                                StringTable.GetString(371470) + StringTable.GetString(371602) + StringTable.GetString(371736) +
                                StringTable.GetString(371847) + StringTable.GetString(371979) + StringTable.GetString(372113);

                // The adapter is stored on loLdcommon rather than in a local so the finally block
                // can dispose it. The whole statement goes in as command text with no bind
                // parameters, so every value has already been written into the text.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                // gcConn is already open, so Fill leaves it open, then adds the result's columns
                // and rows to loDt_details. A query that matches nothing still leaves a non-null
                // table with zero rows.
                loLdcommon.moDataadapter.Fill(loDt_details);

                // Closed before returning. The finally block then disposes the connection and
                // clears gcConn.
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                lcSqlcommand = null;
                // Reached only after Fill succeeded, so a non-null result means the statement ran
                // on the server.
                return loDt_details;

            }
            catch (System.Exception e)
            {
                // Stays empty unless the stack trace contains a word, then " line ", then one to
                // six digits, found at a position after the very start of the trace.
                String lcLogline = string.Empty;
                // The first test checks for such text anywhere in the trace. The second requires
                // the match to start after index 0, so a trace that begins with it leaves
                // lcLogline empty.
                if (Regex.IsMatch(e.StackTrace, @"\b\w* line \b\d{1,6}\b.*"))
                {
                    if (Regex.Match(e.StackTrace, @"\b\w* line \b\d{1,6}\b.*").Index > 0)
                    {
                        // Takes the rest of the trace from six characters past the first
                        // occurrence of "line". That occurrence is searched for from the start of
                        // the trace, not from the regex match, and the captured text runs to the
                        // end of the stack trace.
                        lcLogline = e.StackTrace.Substring(e.StackTrace.IndexOf("line", 0) + 6);
                    }
                }

                // Replaces any earlier gcErrormessage with the exception message, the current
                // method name from reflection, which is benholding here, and lcLogline.
                loLdcommon.gcErrormessage = " Exception: " + e.Message + System.Environment.NewLine + " Source: " + MethodBase.GetCurrentMethod().Name + "  Function Line: " + lcLogline;
                // Logs the method name, the raw stack trace, the message just built, the firm
                // number, the fixed value "0000" and lcSqlcommand. The last holds the statement as
                // far as it had been built when the exception occurred.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, e.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, "0000", lcSqlcommand);

                // Closed here so a failed call does not return with an open connection. The
                // finally block disposes it next.
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // null signals failure, and the reason is in gcErrormessage.
                return null;
            }
            finally
            {
                // Runs after every return from the try and catch, including the early null
                // returns. Whatever adapter is in moDataadapter at that moment is disposed, even
                // one left there by an earlier use of loLdcommon.
                if (loLdcommon.moDataadapter != null) { loLdcommon.moDataadapter.Dispose(); }
                loLdcommon.moDataadapter = null;
                // Disposing and clearing gcConn means loLdcommon leaves every call without a
                // connection. The caller must assign and open a new one before calling this method
                // again.
                if (loLdcommon.gcConn != null) { loLdcommon.gcConn.Dispose(); }
                loLdcommon.gcConn = null;
            }
        }
    }
}
