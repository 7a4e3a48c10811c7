/*
 * Builds one Oracle query for the accounts-inspection report by appending hundreds of StringTable
 * resource entries in a fixed order. The firm number, financial year, formatted transaction date
 * and own-account flag are spliced into that text. The query is then run through an
 * OracleDataAdapter on the connection held by the Ldcommon object, and the rows come back in a
 * DataTable. Two integer flags change the text: tnIgnoreRemissier adds matched pairs of blocks at
 * several points, and tnPledgetminus1 swaps one fragment. Failures set gcErrormessage and return
 * null. On every path the method closes and disposes the shared connection and clears gcConn and
 * moDataadapter, so each call uses up the connection it is given.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using BLL;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    /// <summary>
    /// This is the BLL class of the Inspectionofbooksofaccounts report.
    /// </summary>
    /// 
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Builds and runs the report query for the given transaction date.
        /// </summary>
        /// <param name="loLdcommon">The common class</param>
        /// <param name="tdTransactiondate">The transaction date</param>
        /// <returns>The report rows, or null on failure</returns>
        public DataTable benholdingzero(Ldcommon.ldclasslibrary loLdcommon, DateTime tdTransactiondate, int tnPledgetminus1, string tcExchangeOperation, int tnIncludeOwnPoaccount, int tnIgnoreRemissier)
        {
            // Declared before the try so the catch block can pass the query text built so far to
            // the error log. If a failure happens partway through assembly, the log receives only
            // the fragments appended up to that point.
            string lcPbsalarepfinal = String.Empty;
            // Created before any checks, but returned only when Fill succeeds; every failure path
            // returns null instead. Fill adds the columns from the result set to this table as
            // well as the rows.
            DataTable loDataTable = new DataTable();

            // Every exit from this block, including the early returns and the successful return,
            // passes through the finally block. That block disposes the adapter and the connection
            // held on loLdcommon and sets both fields to null.
            try
            {
                // Precondition: the caller must already have opened gcConn, because this method
                // never opens it. Any other state (Closed, Connecting, Broken) produces the
                // message and a null return. The finally block still disposes the connection in
                // that case.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // The bitness check applies only on a 64-bit operating system. A 32-bit process on
                // a 32-bit system passes straight through, while a 32-bit process on a 64-bit
                // system is rejected before any query text is built.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        // The connection is closed here before returning; the finally block then
                        // disposes it as well, so the caller cannot reuse it after this rejection.
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }

                        return null;
                    }
                }

                // Formatted once with a format pattern taken from the resource table, and the same
                // text is spliced into every date position below. All date comparisons in the
                // query therefore receive identical text, and changing that resource entry changes
                // all of them together.
                string lcTransactiondate = tdTransactiondate.ToString(StringTable.GetString(2174));

                // Assembly starts here. The order of the appends is the order of the final
                // statement, so inserting, removing or reordering a line changes the SQL the
                // server receives. Fragments are never separated by added spaces or newlines, so
                // each resource entry must carry its own separators.
                lcPbsalarepfinal = StringTable.GetString(372198);
                lcPbsalarepfinal += StringTable.GetString(372231);
                lcPbsalarepfinal += StringTable.GetString(307634);
                lcPbsalarepfinal += StringTable.GetString(307707);
                lcPbsalarepfinal += StringTable.GetString(307792);
                lcPbsalarepfinal += StringTable.GetString(307865);
                // The entries from 91834 through 310021 on these lines are appended again, in the
                // same order, further down. Both copies read the same resource entries, so editing
                // one of those entries changes the query text in both places at once.
                lcPbsalarepfinal += StringTable.GetString(91834);
                lcPbsalarepfinal += StringTable.GetString(308120);
                lcPbsalarepfinal += StringTable.GetString(308209);
                lcPbsalarepfinal += StringTable.GetString(308252);
                lcPbsalarepfinal += StringTable.GetString(308365);
                lcPbsalarepfinal += StringTable.GetString(17351);
                lcPbsalarepfinal += StringTable.GetString(308620);
                lcPbsalarepfinal += StringTable.GetString(308683);
                lcPbsalarepfinal += StringTable.GetString(308726);
                lcPbsalarepfinal += StringTable.GetString(308761);
                lcPbsalarepfinal += StringTable.GetString(308798);
                lcPbsalarepfinal += StringTable.GetString(308932);
                lcPbsalarepfinal += StringTable.GetString(308981);
                lcPbsalarepfinal += StringTable.GetString(309115);
                lcPbsalarepfinal += StringTable.GetString(309198);
                lcPbsalarepfinal += StringTable.GetString(309253);
                lcPbsalarepfinal += StringTable.GetString(309334);
                lcPbsalarepfinal += StringTable.GetString(309387);
                lcPbsalarepfinal += StringTable.GetString(308932);
                lcPbsalarepfinal += StringTable.GetString(309430);
                lcPbsalarepfinal += StringTable.GetString(309549);
                lcPbsalarepfinal += StringTable.GetString(308981);
                lcPbsalarepfinal += StringTable.GetString(309822);
                lcPbsalarepfinal += StringTable.GetString(309198);
                lcPbsalarepfinal += StringTable.GetString(309899);
                lcPbsalarepfinal += StringTable.GetString(309974);
                lcPbsalarepfinal += StringTable.GetString(310021);
                lcPbsalarepfinal += StringTable.GetString(310060);
                lcPbsalarepfinal += StringTable.GetString(312046);
                lcPbsalarepfinal += StringTable.GetString(312127);
                lcPbsalarepfinal += StringTable.GetString(312208);
                lcPbsalarepfinal += StringTable.GetString(312516);
                lcPbsalarepfinal += StringTable.GetString(313092);
                lcPbsalarepfinal += StringTable.GetString(313640);
                lcPbsalarepfinal += StringTable.GetString(314188);
                lcPbsalarepfinal += StringTable.GetString(314229);
                lcPbsalarepfinal += StringTable.GetString(314320);
                lcPbsalarepfinal += StringTable.GetString(314437);
                lcPbsalarepfinal += StringTable.GetString(314544);
                lcPbsalarepfinal += StringTable.GetString(314645);
                lcPbsalarepfinal += StringTable.GetString(314728);
                lcPbsalarepfinal += StringTable.GetString(314841);
                lcPbsalarepfinal += StringTable.GetString(314960);
                lcPbsalarepfinal += StringTable.GetString(315037);
                lcPbsalarepfinal += StringTable.GetString(315146);
                // The firm number is concatenated directly into the statement text. No
                // OracleParameter is used anywhere in this method, so every value reaches the
                // server as part of the query string. Each splice is framed by a fixed pair of
                // fragments on either side.
                lcPbsalarepfinal += StringTable.GetString(315439) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(315498);
                // The formatted date from above is placed between two fragments. The same closing
                // entry, 159907, follows most date splices in this method.
                lcPbsalarepfinal += StringTable.GetString(315573) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(315654);
                // The second copy of the repeated block begins here and runs through 310021,
                // matching the earlier sequence exactly. After that it continues with different
                // entries (372304 onward) instead of 310060.
                lcPbsalarepfinal += StringTable.GetString(91834);
                lcPbsalarepfinal += StringTable.GetString(308120);
                lcPbsalarepfinal += StringTable.GetString(308209);
                lcPbsalarepfinal += StringTable.GetString(308252);
                lcPbsalarepfinal += StringTable.GetString(308365);
                lcPbsalarepfinal += StringTable.GetString(17351);
                lcPbsalarepfinal += StringTable.GetString(308620);
                lcPbsalarepfinal += StringTable.GetString(308683);
                lcPbsalarepfinal += StringTable.GetString(308726);
                lcPbsalarepfinal += StringTable.GetString(308761);
                lcPbsalarepfinal += StringTable.GetString(308798);
                lcPbsalarepfinal += StringTable.GetString(308932);
                lcPbsalarepfinal += StringTable.GetString(308981);
                lcPbsalarepfinal += StringTable.GetString(309115);
                lcPbsalarepfinal += StringTable.GetString(309198);
                lcPbsalarepfinal += StringTable.GetString(309253);
                lcPbsalarepfinal += StringTable.GetString(309334);
                lcPbsalarepfinal += StringTable.GetString(309387);
                lcPbsalarepfinal += StringTable.GetString(308932);
                lcPbsalarepfinal += StringTable.GetString(309430);
                lcPbsalarepfinal += StringTable.GetString(309549);
                lcPbsalarepfinal += StringTable.GetString(308981);
                lcPbsalarepfinal += StringTable.GetString(309822);
                lcPbsalarepfinal += StringTable.GetString(309198);
                lcPbsalarepfinal += StringTable.GetString(309899);
                lcPbsalarepfinal += StringTable.GetString(309974);
                lcPbsalarepfinal += StringTable.GetString(310021);
                lcPbsalarepfinal += StringTable.GetString(372304);
                lcPbsalarepfinal += StringTable.GetString(372333);
                lcPbsalarepfinal += StringTable.GetString(372388);
                lcPbsalarepfinal += StringTable.GetString(372449);
                // The query text up to here is always appended. From this point on, some blocks
                // depend on the two integer flags and others are appended unconditionally.
                lcPbsalarepfinal += StringTable.GetString(372500);

                // Only the exact value 1 adds this block; 0, 2 or any negative value leave it out.
                // The block contains its own firm-number splice, so the firm number appears here
                // only when the flag is 1.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(324702);
                    lcPbsalarepfinal += StringTable.GetString(14039);
                    lcPbsalarepfinal += StringTable.GetString(14134);
                    lcPbsalarepfinal += StringTable.GetString(14199);
                    lcPbsalarepfinal += StringTable.GetString(14226);
                    lcPbsalarepfinal += StringTable.GetString(14241);
                    lcPbsalarepfinal += StringTable.GetString(14286);
                    lcPbsalarepfinal += StringTable.GetString(14341);
                    lcPbsalarepfinal += StringTable.GetString(14398);
                    lcPbsalarepfinal += StringTable.GetString(14455);
                    // Unlike most firm-number splices, this one is closed by entry 14569 rather
                    // than 1157 or 386.
                    lcPbsalarepfinal += StringTable.GetString(14512) + loLdcommon.gcFirmnumber + StringTable.GetString(14569);
                    lcPbsalarepfinal += StringTable.GetString(14644);
                }

                lcPbsalarepfinal += StringTable.GetString(315999);
                lcPbsalarepfinal += StringTable.GetString(372549);
                lcPbsalarepfinal += StringTable.GetString(316210);

                // Any value other than 1 takes the else branch. The two branches differ only in
                // their first fragment (316321 versus 316488). The second append, with the date
                // between 316414 and 316451, is identical in both.
                if (tnPledgetminus1 == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(316321);
                    lcPbsalarepfinal += StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(316451);
                }
                else
                {
                    lcPbsalarepfinal += StringTable.GetString(316488);
                    lcPbsalarepfinal += StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(316451);
                }

                // The text continues unconditionally after the flag choice. The firm number and
                // date are spliced again below within this section.
                lcPbsalarepfinal += StringTable.GetString(316581);
                lcPbsalarepfinal += StringTable.GetString(372681);
                lcPbsalarepfinal += StringTable.GetString(316792);
                lcPbsalarepfinal += StringTable.GetString(316917);
                lcPbsalarepfinal += StringTable.GetString(317055);
                lcPbsalarepfinal += StringTable.GetString(317231);
                lcPbsalarepfinal += StringTable.GetString(317354) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(317467);
                lcPbsalarepfinal += StringTable.GetString(317584) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(317633);
                lcPbsalarepfinal += StringTable.GetString(317734);
                lcPbsalarepfinal += StringTable.GetString(317835);
                lcPbsalarepfinal += StringTable.GetString(317940);
                lcPbsalarepfinal += StringTable.GetString(317951);
                lcPbsalarepfinal += StringTable.GetString(372808);
                lcPbsalarepfinal += StringTable.GetString(318138);
                lcPbsalarepfinal += StringTable.GetString(318247);
                lcPbsalarepfinal += StringTable.GetString(318364);
                lcPbsalarepfinal += StringTable.GetString(318475);
                lcPbsalarepfinal += StringTable.GetString(318582);
                lcPbsalarepfinal += StringTable.GetString(372923);
                lcPbsalarepfinal += StringTable.GetString(319345);
                lcPbsalarepfinal += StringTable.GetString(319452);
                // This section splices the firm number twice more, using the same 1157 closing
                // entry as the earlier firm-number splices.
                lcPbsalarepfinal += StringTable.GetString(319495) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(373024);
                lcPbsalarepfinal += StringTable.GetString(319898);
                lcPbsalarepfinal += StringTable.GetString(319989);
                lcPbsalarepfinal += StringTable.GetString(320080);
                lcPbsalarepfinal += StringTable.GetString(320175);
                lcPbsalarepfinal += StringTable.GetString(320264);
                lcPbsalarepfinal += StringTable.GetString(320349);
                lcPbsalarepfinal += StringTable.GetString(320374);
                lcPbsalarepfinal += StringTable.GetString(320497);
                lcPbsalarepfinal += StringTable.GetString(320598);
                lcPbsalarepfinal += StringTable.GetString(320707);
                lcPbsalarepfinal += StringTable.GetString(320820);
                lcPbsalarepfinal += StringTable.GetString(320931);
                lcPbsalarepfinal += StringTable.GetString(321040);
                lcPbsalarepfinal += StringTable.GetString(321192);
                lcPbsalarepfinal += StringTable.GetString(321307);
                lcPbsalarepfinal += StringTable.GetString(321430);
                lcPbsalarepfinal += StringTable.GetString(321596);
                lcPbsalarepfinal += StringTable.GetString(321758);
                lcPbsalarepfinal += StringTable.GetString(321932) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(322029);
                // This date splice reuses opening entry 316414 from the flag branches above, but
                // closes with 159907 instead of 316451. Each opening/closing pair must be kept
                // exactly as written for the statement to stay consistent.
                lcPbsalarepfinal += StringTable.GetString(316414) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(322128);
                lcPbsalarepfinal += StringTable.GetString(322223);
                lcPbsalarepfinal += StringTable.GetString(322314);
                lcPbsalarepfinal += StringTable.GetString(322407);
                lcPbsalarepfinal += StringTable.GetString(322502);
                lcPbsalarepfinal += StringTable.GetString(373170);
                lcPbsalarepfinal += StringTable.GetString(324869);
                lcPbsalarepfinal += StringTable.GetString(373382);
                lcPbsalarepfinal += StringTable.GetString(325034);
                lcPbsalarepfinal += StringTable.GetString(325121);
                lcPbsalarepfinal += StringTable.GetString(325216);
                lcPbsalarepfinal += StringTable.GetString(325311);
                lcPbsalarepfinal += StringTable.GetString(325402);
                lcPbsalarepfinal += StringTable.GetString(325525);
                lcPbsalarepfinal += StringTable.GetString(325594);
                lcPbsalarepfinal += StringTable.GetString(325669);
                lcPbsalarepfinal += StringTable.GetString(325738);
                lcPbsalarepfinal += StringTable.GetString(325811);
                lcPbsalarepfinal += StringTable.GetString(325884);
                lcPbsalarepfinal += StringTable.GetString(325959);
                lcPbsalarepfinal += StringTable.GetString(373481);
                lcPbsalarepfinal += StringTable.GetString(326132);
                lcPbsalarepfinal += StringTable.GetString(326233);
                lcPbsalarepfinal += StringTable.GetString(326340);
                // This firm-number splice closes with entry 386 instead of 1157; both closing
                // entries are used throughout the method at different positions.
                lcPbsalarepfinal += StringTable.GetString(326407) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(326490);
                lcPbsalarepfinal += StringTable.GetString(326579);
                lcPbsalarepfinal += StringTable.GetString(326624);
                lcPbsalarepfinal += StringTable.GetString(373576);
                lcPbsalarepfinal += StringTable.GetString(373613);
                // Entries 341042, 341093 and 341261, 341316 with the firm number also appear again
                // further down (from 296 onward). The repeated fragments share resource entries,
                // so an edit to any of them affects every place that uses it.
                lcPbsalarepfinal += StringTable.GetString(340991);
                lcPbsalarepfinal += StringTable.GetString(341042);
                lcPbsalarepfinal += StringTable.GetString(341093) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(341160);
                lcPbsalarepfinal += StringTable.GetString(341261);
                lcPbsalarepfinal += StringTable.GetString(341316) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(341385);
                lcPbsalarepfinal += StringTable.GetString(341482);
                lcPbsalarepfinal += StringTable.GetString(341555);
                lcPbsalarepfinal += StringTable.GetString(341660);
                lcPbsalarepfinal += StringTable.GetString(341763);
                lcPbsalarepfinal += StringTable.GetString(341872);
                lcPbsalarepfinal += StringTable.GetString(341973);
                lcPbsalarepfinal += StringTable.GetString(342086);
                lcPbsalarepfinal += StringTable.GetString(342147);
                lcPbsalarepfinal += StringTable.GetString(342256);
                lcPbsalarepfinal += StringTable.GetString(342343) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(342420);
                lcPbsalarepfinal += StringTable.GetString(342529);
                lcPbsalarepfinal += StringTable.GetString(342628);
                lcPbsalarepfinal += StringTable.GetString(342735);
                lcPbsalarepfinal += StringTable.GetString(342842) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(343613);
                lcPbsalarepfinal += StringTable.GetString(343720) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(343815);

                // This is the opening half of a pair. The matching closing entry 373874 is
                // appended a few lines later under the same test. Because tnIgnoreRemissier is a
                // value parameter and is not changed in this method, both halves are always added
                // together or both left out.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373710);
                    lcPbsalarepfinal += StringTable.GetString(373777);
                }

                lcPbsalarepfinal += StringTable.GetString(345014);
                lcPbsalarepfinal += StringTable.GetString(345083);
                lcPbsalarepfinal += StringTable.GetString(345223);
                lcPbsalarepfinal += StringTable.GetString(345292);
                lcPbsalarepfinal += StringTable.GetString(345359);
                lcPbsalarepfinal += StringTable.GetString(345511);

                // This is the closing half of the pair opened at 276. Moving one half without the
                // other would leave an unbalanced block whenever the flag is 1.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373874);
                }

                lcPbsalarepfinal += StringTable.GetString(373941);
                lcPbsalarepfinal += StringTable.GetString(373954);
                // The text repeats the firm-number framing used in the block beginning at 250,
                // followed by further splices at 301, 304 and 309.
                lcPbsalarepfinal += StringTable.GetString(347110);
                lcPbsalarepfinal += StringTable.GetString(341042);
                lcPbsalarepfinal += StringTable.GetString(341093) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(347165);
                lcPbsalarepfinal += StringTable.GetString(347264);
                lcPbsalarepfinal += StringTable.GetString(347325) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(347396);
                lcPbsalarepfinal += StringTable.GetString(341261);
                lcPbsalarepfinal += StringTable.GetString(341316) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(347499);
                lcPbsalarepfinal += StringTable.GetString(342086);
                lcPbsalarepfinal += StringTable.GetString(347600);
                lcPbsalarepfinal += StringTable.GetString(343613);
                lcPbsalarepfinal += StringTable.GetString(343720) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(347711);

                // This is the opening half of the second pair, with 374049 as its second fragment.
                // It is closed by 373874 at 323 under the same flag value.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373710);
                    lcPbsalarepfinal += StringTable.GetString(374049);
                }

                // The firm number here uses the 386 closing entry and is followed by the
                // own-account flag and the date.
                lcPbsalarepfinal += StringTable.GetString(348563) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(348626);
                // The own-account flag is written as its decimal text; for example, 1 becomes "1"
                // and 0 becomes "0". Unlike the other two flags it is never tested in C#, so
                // whatever integer the caller passes reaches the statement unchanged.
                lcPbsalarepfinal += StringTable.GetString(348681) + tnIncludeOwnPoaccount.ToString() + StringTable.GetString(13528);
                lcPbsalarepfinal += StringTable.GetString(348704) + lcTransactiondate + StringTable.GetString(159907);

                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373874);
                }

                lcPbsalarepfinal += StringTable.GetString(374142);
                lcPbsalarepfinal += StringTable.GetString(374159);
                lcPbsalarepfinal += StringTable.GetString(352892);
                lcPbsalarepfinal += StringTable.GetString(36510);
                lcPbsalarepfinal += StringTable.GetString(352931) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(353000);
                lcPbsalarepfinal += StringTable.GetString(341261);
                lcPbsalarepfinal += StringTable.GetString(353097) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(353168);
                lcPbsalarepfinal += StringTable.GetString(343613);
                lcPbsalarepfinal += StringTable.GetString(353261) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(353358);
                lcPbsalarepfinal += StringTable.GetString(353483);
                lcPbsalarepfinal += StringTable.GetString(353570);
                lcPbsalarepfinal += StringTable.GetString(344133);
                lcPbsalarepfinal += StringTable.GetString(353675);
                lcPbsalarepfinal += StringTable.GetString(353809);
                // The financial year from loLdcommon is spliced here and again at 404 and 417,
                // each time framed by a different opening entry and closing entry 386.
                lcPbsalarepfinal += StringTable.GetString(344462) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(353943);
                lcPbsalarepfinal += StringTable.GetString(354010);
                lcPbsalarepfinal += StringTable.GetString(354107);
                lcPbsalarepfinal += StringTable.GetString(354196);
                lcPbsalarepfinal += StringTable.GetString(354283);
                lcPbsalarepfinal += StringTable.GetString(354364);
                lcPbsalarepfinal += StringTable.GetString(354437);
                lcPbsalarepfinal += StringTable.GetString(354538);

                // This is the opening half of the third pair, with 374258 as its second fragment.
                // It is closed by 373874 at 376. The fourth pair, at 419 and 442, uses exactly the
                // same two opening entries.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373710);
                    lcPbsalarepfinal += StringTable.GetString(374258);
                }

                lcPbsalarepfinal += StringTable.GetString(354716) + loLdcommon.gcFirmnumber + StringTable.GetString(1157);
                lcPbsalarepfinal += StringTable.GetString(374349);
                lcPbsalarepfinal += StringTable.GetString(354771);
                lcPbsalarepfinal += StringTable.GetString(354881);
                lcPbsalarepfinal += StringTable.GetString(354818);
                lcPbsalarepfinal += StringTable.GetString(354952);
                lcPbsalarepfinal += StringTable.GetString(374396);
                lcPbsalarepfinal += StringTable.GetString(374528);
                lcPbsalarepfinal += StringTable.GetString(355474);
                lcPbsalarepfinal += StringTable.GetString(355543);
                lcPbsalarepfinal += StringTable.GetString(355667);
                lcPbsalarepfinal += StringTable.GetString(355734);
                // The date is spliced twice in a row here, each time between a different opening
                // entry and closing entry 159907.
                lcPbsalarepfinal += StringTable.GetString(355803) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(355880) + lcTransactiondate + StringTable.GetString(159907);

                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373874);
                }

                lcPbsalarepfinal += StringTable.GetString(374581);
                lcPbsalarepfinal += StringTable.GetString(357715);
                lcPbsalarepfinal += StringTable.GetString(374596);
                lcPbsalarepfinal += StringTable.GetString(360747);
                lcPbsalarepfinal += StringTable.GetString(360788);
                lcPbsalarepfinal += StringTable.GetString(360853);
                lcPbsalarepfinal += StringTable.GetString(360956);
                lcPbsalarepfinal += StringTable.GetString(361063);
                lcPbsalarepfinal += StringTable.GetString(361174);
                lcPbsalarepfinal += StringTable.GetString(361239);
                // Three firm-number splices follow in close succession (391, 394, 397), all closed
                // by entry 386.
                lcPbsalarepfinal += StringTable.GetString(361306) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(361377);
                lcPbsalarepfinal += StringTable.GetString(361478);
                lcPbsalarepfinal += StringTable.GetString(361537) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(361610);
                lcPbsalarepfinal += StringTable.GetString(361707);
                lcPbsalarepfinal += StringTable.GetString(361818) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(361917);
                lcPbsalarepfinal += StringTable.GetString(362047);
                lcPbsalarepfinal += StringTable.GetString(362136);
                lcPbsalarepfinal += StringTable.GetString(362247);
                lcPbsalarepfinal += StringTable.GetString(362372);
                lcPbsalarepfinal += StringTable.GetString(362508);
                lcPbsalarepfinal += StringTable.GetString(362644) + loLdcommon.gcFinancialyear + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(362739);
                lcPbsalarepfinal += StringTable.GetString(362806);
                lcPbsalarepfinal += StringTable.GetString(362909);
                lcPbsalarepfinal += StringTable.GetString(363004);
                lcPbsalarepfinal += StringTable.GetString(363097);
                lcPbsalarepfinal += StringTable.GetString(363184);
                lcPbsalarepfinal += StringTable.GetString(363259);
                lcPbsalarepfinal += StringTable.GetString(363366);
                lcPbsalarepfinal += StringTable.GetString(363457);
                // The firm number and the financial year are both spliced in this short stretch,
                // just ahead of the fourth flag-dependent pair.
                lcPbsalarepfinal += StringTable.GetString(363558) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(363649);
                lcPbsalarepfinal += StringTable.GetString(363762) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(363855) + loLdcommon.gcFinancialyear + StringTable.GetString(386);

                // This is the opening half of the fourth pair, matched by 373874 at 442. It
                // repeats the same two entries as the pair at 355.
                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373710);
                    lcPbsalarepfinal += StringTable.GetString(374258);
                }

                lcPbsalarepfinal += StringTable.GetString(363940) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(363997);
                lcPbsalarepfinal += StringTable.GetString(364048);
                lcPbsalarepfinal += StringTable.GetString(364160);
                lcPbsalarepfinal += StringTable.GetString(374689);
                lcPbsalarepfinal += StringTable.GetString(364338);
                lcPbsalarepfinal += StringTable.GetString(365082);
                lcPbsalarepfinal += StringTable.GetString(364413);
                lcPbsalarepfinal += StringTable.GetString(364486);
                lcPbsalarepfinal += StringTable.GetString(364559);
                lcPbsalarepfinal += StringTable.GetString(364632);
                lcPbsalarepfinal += StringTable.GetString(364707);
                lcPbsalarepfinal += StringTable.GetString(364782);
                lcPbsalarepfinal += StringTable.GetString(364857);
                lcPbsalarepfinal += StringTable.GetString(364932);
                lcPbsalarepfinal += StringTable.GetString(365007);

                if (tnIgnoreRemissier == 1)
                {
                    lcPbsalarepfinal += StringTable.GetString(373874);
                }

                // The date is spliced three more times in this stretch. Together with the earlier
                // splices, every date position in the statement uses the single lcTransactiondate
                // string formatted at the start.
                lcPbsalarepfinal += StringTable.GetString(365157) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(365238) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(365315);
                lcPbsalarepfinal += StringTable.GetString(365414) + lcTransactiondate + StringTable.GetString(159907);
                lcPbsalarepfinal += StringTable.GetString(369474);
                lcPbsalarepfinal += StringTable.GetString(374748);
                lcPbsalarepfinal += StringTable.GetString(267061);
                lcPbsalarepfinal += StringTable.GetString(331791);
                lcPbsalarepfinal += StringTable.GetString(331927);
                lcPbsalarepfinal += StringTable.GetString(331108);
                lcPbsalarepfinal += StringTable.GetString(331984);
                lcPbsalarepfinal += StringTable.GetString(374833);
                lcPbsalarepfinal += StringTable.GetString(374884);
                lcPbsalarepfinal += StringTable.GetString(374927);
                lcPbsalarepfinal += StringTable.GetString(375046);
                lcPbsalarepfinal += StringTable.GetString(375176);
                lcPbsalarepfinal += StringTable.GetString(36235);
                lcPbsalarepfinal += StringTable.GetString(375297);
                lcPbsalarepfinal += StringTable.GetString(375402);
                lcPbsalarepfinal += StringTable.GetString(375499);
                lcPbsalarepfinal += StringTable.GetString(375600);
                lcPbsalarepfinal += StringTable.GetString(375719);
                lcPbsalarepfinal += StringTable.GetString(375830);
                lcPbsalarepfinal += StringTable.GetString(375907);
                lcPbsalarepfinal += StringTable.GetString(376018);
                // This is the last firm-number splice. The fragments that follow it complete the
                // statement, which is final once entry 377078 is appended.
                lcPbsalarepfinal += StringTable.GetString(376111) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                lcPbsalarepfinal += StringTable.GetString(376176);
                lcPbsalarepfinal += StringTable.GetString(376257);
                lcPbsalarepfinal += StringTable.GetString(376407);
                lcPbsalarepfinal += StringTable.GetString(376502);
                lcPbsalarepfinal += StringTable.GetString(376599);
                lcPbsalarepfinal += StringTable.GetString(376668);
                lcPbsalarepfinal += StringTable.GetString(376781);
                lcPbsalarepfinal += StringTable.GetString(377015);
                lcPbsalarepfinal += StringTable.GetString(38243);
                lcPbsalarepfinal += StringTable.GetString(377078);

                // The adapter is stored on loLdcommon rather than in a local variable, so the
                // finally block can dispose it no matter where control leaves the method. Storing
                // it here also replaces any adapter left on that field by an earlier call.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcPbsalarepfinal, loLdcommon.gcConn);
                // The connection is already open (checked at the top), so Fill leaves it open
                // after running the query. That is why it is closed explicitly just below. A query
                // that matches nothing yields a table with zero rows, not null.
                loLdcommon.moDataadapter.Fill(loDataTable);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // The text is cleared only after Fill has succeeded. If Fill throws, the catch
                // block still has the complete statement to write to the error log.
                lcPbsalarepfinal = null;

                // The table is returned to the caller, but the finally block runs first, so the
                // connection and adapter are already disposed when the caller receives the rows.
                return loDataTable;
            }
            catch (Exception loEx)
            {
                // The name of the method where the failure happened is extracted from the stack
                // trace for the error message. The name stays empty when the pattern does not
                // match, or when it matches only at position 0.
                string lcMethodName = String.Empty;
                // The same resource pattern is evaluated twice, once by IsMatch and once by Match.
                // The Index > 0 test rejects a match that starts at the very beginning of the
                // trace.
                if (Regex.IsMatch(loEx.StackTrace, StringTable.GetString(13633)))
                {
                    if (Regex.Match(loEx.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        // Substring keeps everything from the found marker plus 6 characters to
                        // the end of the trace, so the captured text can span several frames. If
                        // the marker is absent, IndexOf returns -1 and the cut starts at offset 5.
                        lcMethodName = loEx.StackTrace.Substring(loEx.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6);
                    }
                }

                // The message combines the exception text, a newline, this method's own name taken
                // through reflection, and the extracted name. Callers read it from gcErrormessage
                // after getting null back.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + loEx.Message + Environment.NewLine + StringTable.GetString(13704) + System.Reflection.MethodBase.GetCurrentMethod().Name + StringTable.GetString(306452) + lcMethodName;
                // Along with the message, the log entry records the stack trace, the firm number,
                // a fixed resource entry and the query text as far as it was built. That text may
                // be partial when the exception came during assembly.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loEx.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, StringTable.GetString(13528), lcPbsalarepfinal);
                // The connection is closed only if it is still open. Exceptions thrown while the
                // connection was in another state skip this step and rely on the finally block to
                // dispose it.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // Null is the only failure signal returned to the caller; the reason is available
                // only through gcErrormessage and the error log.
                return null;
            }
            finally
            {
                // The null check covers calls that returned before the adapter was created. If
                // moDataadapter still held an adapter from an earlier call, that adapter is
                // disposed here instead.
                if (loLdcommon.moDataadapter != null)
                {
                    loLdcommon.moDataadapter.Dispose();
                }
                // Clearing the field means a later call starts without a stale adapter reference
                // on the shared Ldcommon object.
                loLdcommon.moDataadapter = null;
                // The connection is disposed and the field cleared on success and failure alike.
                // The caller must assign and open a new gcConn on loLdcommon before calling this
                // method again.
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
