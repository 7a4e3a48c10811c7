/*
 * Builds one Oracle command text from numbered StringTable fragments and returns the rows it
 * yields as a DataTable, or null on failure. Fixed fragments are spliced with the firm number, the
 * two date bounds, and condition text built from the login state on the ldclasslibrary object.
 * tnAngleselection chooses between two fragment sequences, and each one uses the firm, the dates
 * and the conditions in two places. The ldclasslibrary object is shared state in both directions:
 * it supplies the already open connection and the login fields, and it receives the outcome in
 * gcErrormessage. Its adapter and connection are disposed and set to null when the method exits,
 * so each call needs a freshly opened connection. Exceptions raised while building or running the
 * command are caught, logged through WriteToErrorLog with the text built so far, and reported as
 * null.
 */
using BLL;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using Resources;
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null in three cases: the connection is not open, a 32-bit
        /// process is running on a 64-bit OS, or an exception is thrown. In every case
        /// gcErrormessage is overwritten, with either a row-count message or error text. Callers
        /// should test the return for null and read that field for the reason. Only a
        /// tnAngleselection of exactly 1 selects the first fragment sequence; 0, negatives and
        /// every other value select the second.
        /// </summary>
        public DataTable getTradeinformation(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon,
        int tnAngleselection)
        {
            // Created before the try so the same instance is filled and returned on success. Every
            // failure path returns null instead of this empty table, so a zero-row result and a
            // failure stay distinguishable to the caller.
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch block can pass whatever text has been built so
            // far to WriteToErrorLog. If the failure comes before any fragment is appended, the
            // logged command text is empty.
            string lcSqlcommand = string.Empty;
            // Every exit from here passes through the finally block, including the two early
            // returns for a closed connection and a 32-bit process. That block disposes the
            // adapter and the connection held on loLdcommon and clears both fields.
            try
            {
                // The method never opens the connection itself, so the caller must hand over one
                // that is already open. Any other state takes this branch. The finally block still
                // runs, so the connection is disposed and set to null even though nothing was
                // sent.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    // Message key 1 is the text reported for this case; callers see it through
                    // gcErrormessage alongside the null return.
                    loLdcommon.gcErrormessage = StringTable.GetString(1); ;
                    return null;
                }
                // The bitness check applies only on a 64-bit operating system. On a 32-bit OS both
                // the check and its error are skipped, and the method goes on to build the
                // command.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        // A 32-bit process on a 64-bit OS is rejected with message key 205 before
                        // any condition or command text is built.
                        loLdcommon.gcErrormessage = StringTable.GetString(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                        return null;
                    }
                }
                // Two condition pieces are built here and later spliced into the command.
                // lcbranchcondtion restricts by branch, and lcdear2condtion adds a
                // person-attribute restriction. Both stay empty, so the command carries neither
                // restriction, when gcBranchid does not start with fragment 326 or is equal to
                // fragment 329. The Substring(0, 1) test throws on an empty gcBranchid, which
                // lands in the catch block and yields null.
                string lcbranchcondtion = "", lcdear2condtion = ""; ;
                //分公司语句
                if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326))
                {
                    // Reached only after the first character of gcBranchid matched fragment 326.
                    // An id equal to fragment 329 as a whole is excluded here and leaves both
                    // conditions empty.
                    if (loLdcommon.gcBranchid != StringTable.GetString(329))
                    {
                        // When gnSubho is 1, a list is built over the sub-branches in
                        // gaSubbranchho. Any other value restricts to the single branch in
                        // gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {//总机构登陆
                            // Used as the loop index by both list-building loops below; each loop
                            // resets it before use.
                            int i = 0;
                            // Lists of up to 75 entries are written out element by element, as are
                            // lists of any size when gnIndividuallogin is 1. Longer lists on a
                            // non-individual login switch to a compact condition built from the
                            // firm number and the user id. In that case no person-attribute
                            // condition is added, because the attribute block sits inside this
                            // branch.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                // Fragment 340 opens the list. Each entry is wrapped as fragment
                                // 355, the entry, then fragment 386; entries are joined by 391,
                                // and 400 closes the list. With an empty array the loop body never
                                // runs, so only the opening fragment is appended.
                                lcbranchcondtion = StringTable.GetString(340);
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    // Entries are copied in as they stand, without trimming; Trim
                                    // is used only by the look-ahead below to test for blanks.
                                    lcbranchcondtion = lcbranchcondtion + StringTable.GetString(355) + loLdcommon.gaSubbranchho[i] + StringTable.GetString(386);
                                    // Look-ahead rule: after entry i is written, a non-blank entry
                                    // i+1 earns separator 391, while a blank or whitespace-only
                                    // entry i+1 closes the list and stops the loop. This drops
                                    // trailing empty slots in a fixed-size array. Example with
                                    // {"A", "B", " "}: A is written and B is non-blank, so 391
                                    // follows; B is written and the next entry is blank, so 400
                                    // follows and the loop ends. The result is 340 355 A 386 391
                                    // 355 B 386 400.
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcbranchcondtion = lcbranchcondtion + StringTable.GetString(391);
                                        }
                                        else
                                        {
                                            lcbranchcondtion = lcbranchcondtion + StringTable.GetString(400);
                                            // Without this break the loop would carry on and write
                                            // the blank entry, and anything after it, after the
                                            // list had already been closed by fragment 400.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // The last array element always closes the list, so a
                                        // fully populated array ends with 400 exactly once. A
                                        // blank first element is still written, because the
                                        // look-ahead only ever tests the next slot.
                                        lcbranchcondtion = lcbranchcondtion + StringTable.GetString(400);
                                    }
                                }
                                //条件的过滤，业务后台规定了人员属性（介绍人、客服、客服经理、人员），系统可以过滤登陆者选择的人员属性如果没有过滤登陆者不能看属性下的人员
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1
                                    || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1
                                    || loLdcommon.gnCurDealerfilter == 1)
                                {
                                    // Built only when at least one of the seven attribute flags is
                                    // 1. Fragment 403 opens this second list, which follows the
                                    // same wrap, join and close pattern as the branch list but
                                    // walks gaSubbranchcode instead.
                                    i = 0; lcdear2condtion = lcdear2condtion + StringTable.GetString(403);
                                    // Every element in one call gets the same prefix fragment,
                                    // because the flags do not change inside the loop; only the
                                    // code value differs from one element to the next.
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        // When several flags are 1, the first in this order picks
                                        // the prefix: gnFamilyfilter, gnSubFamilyfilter,
                                        // gnDealerfilter, gnCurDealerfilter, gnTeamleaderfilter,
                                        // gnIntroducerfilter, then gnRelationshipfilter.
                                        // gnCurDealerfilter is tested before gnTeamleaderfilter
                                        // here, although the enclosing condition lists them in a
                                        // different order. Reordering these branches changes which
                                        // prefix wins.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        else
                                        {
                                            // Reached only when gnRelationshipfilter is 1. The
                                            // enclosing condition requires one of the seven flags
                                            // to be 1, and the six tested above were not.
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[i] + StringTable.GetString(386);
                                        }
                                        // Same termination as the branch list. A blank or
                                        // whitespace next code closes the list with 400 and
                                        // breaks, the last code closes it with 400, and a
                                        // non-blank next code adds separator 391.
                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcdear2condtion = lcdear2condtion + StringTable.GetString(391);
                                            }
                                            else
                                            {
                                                lcdear2condtion = lcdear2condtion + StringTable.GetString(400);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcdear2condtion = lcdear2condtion + StringTable.GetString(400);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Compact form for long lists on a non-individual login. Instead
                                // of naming each sub-branch, the condition is built from fragments
                                // 727, 899, 972 and 1033 around the firm number and the user id,
                                // so its length no longer depends on how many sub-branches there
                                // are.
                                lcbranchcondtion = StringTable.GetString(727);
                                // gcUserid is closed with fragment 386, the same suffix used after
                                // each list entry and after the firm number in the command body.
                                lcbranchcondtion = lcbranchcondtion + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
                                lcbranchcondtion = lcbranchcondtion + StringTable.GetString(1033);
                            }
                        }
                        else
                        {//单个分公司登陆
                            // Single-branch login: gcBranchcode is wrapped between fragments 1118
                            // and 1157. lcdear2condtion stays empty here, so no person-attribute
                            // restriction applies.
                            lcbranchcondtion = StringTable.GetString(1118) + loLdcommon.gcBranchcode + StringTable.GetString(1157);
                        }
                    }
                }

                // The two fragment sequences share much of their text. The opening run from 562450
                // to 569638 appears in both, with the second inserting 591177 and 591309 after
                // 562640. Both finish with largely the same closing fragments, ending in 591065
                // and 591104. Only the value 1 selects this first sequence.
                if (tnAngleselection == 1)
                {
                    // Fragments are appended in a fixed order and each key contributes a piece of
                    // command text. Adding, removing or reordering a line changes the statement
                    // sent to Oracle and can leave it malformed. Some keys recur, for example
                    // 157629, 564259, 113878 and 82871, and each time they contribute the same
                    // text at a new position.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(562450);
                    lcSqlcommand += StringTable.GetString(179437);
                    lcSqlcommand += StringTable.GetString(562513);
                    lcSqlcommand += StringTable.GetString(562640);
                    lcSqlcommand += StringTable.GetString(562765);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(562903);
                    lcSqlcommand += StringTable.GetString(563053);
                    lcSqlcommand += StringTable.GetString(563203);
                    lcSqlcommand += StringTable.GetString(563353);
                    lcSqlcommand += StringTable.GetString(563503);
                    lcSqlcommand += StringTable.GetString(563653);
                    lcSqlcommand += StringTable.GetString(563803);
                    lcSqlcommand += StringTable.GetString(563955);
                    lcSqlcommand += StringTable.GetString(564105);
                    lcSqlcommand += StringTable.GetString(564259);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(82871);
                    lcSqlcommand += StringTable.GetString(564380);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(564475);
                    lcSqlcommand += StringTable.GetString(564635);
                    lcSqlcommand += StringTable.GetString(564793);
                    lcSqlcommand += StringTable.GetString(564951);
                    lcSqlcommand += StringTable.GetString(565109);
                    lcSqlcommand += StringTable.GetString(565265);
                    lcSqlcommand += StringTable.GetString(565421);
                    lcSqlcommand += StringTable.GetString(565579);
                    lcSqlcommand += StringTable.GetString(565737);
                    lcSqlcommand += StringTable.GetString(565895);
                    lcSqlcommand += StringTable.GetString(566053);
                    lcSqlcommand += StringTable.GetString(566211);
                    lcSqlcommand += StringTable.GetString(566369);
                    lcSqlcommand += StringTable.GetString(566527);
                    lcSqlcommand += StringTable.GetString(566685);
                    lcSqlcommand += StringTable.GetString(566843);
                    lcSqlcommand += StringTable.GetString(567001);
                    lcSqlcommand += StringTable.GetString(567159);
                    lcSqlcommand += StringTable.GetString(567319);
                    lcSqlcommand += StringTable.GetString(567477);
                    lcSqlcommand += StringTable.GetString(567637);
                    lcSqlcommand += StringTable.GetString(567799);
                    lcSqlcommand += StringTable.GetString(567957);
                    lcSqlcommand += StringTable.GetString(568117);
                    lcSqlcommand += StringTable.GetString(568277);
                    lcSqlcommand += StringTable.GetString(568435);
                    lcSqlcommand += StringTable.GetString(568593);
                    lcSqlcommand += StringTable.GetString(568751);
                    lcSqlcommand += StringTable.GetString(568909);
                    lcSqlcommand += StringTable.GetString(569069);
                    lcSqlcommand += StringTable.GetString(569227);
                    lcSqlcommand += StringTable.GetString(569387);
                    lcSqlcommand += StringTable.GetString(564259);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(82871);
                    lcSqlcommand += StringTable.GetString(569543);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(569638);
                    // Both sequences emit the run 564259, 89827, 82871, 569788, 569873, 569992 and
                    // 570228 at this point. This first sequence also inserts 570109 before 570228
                    // and appends 570109 again after the date bounds.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(564259) + StringTable.GetString(89827) + StringTable.GetString(82871) + StringTable.GetString(569788) + StringTable.GetString(569873) + StringTable.GetString(569992) + StringTable.GetString(570109) + StringTable.GetString(570228);
                    // The firm number sits between fragment 570347 and the shared suffix 386.
                    // gcFirmnumber is inserted as text, so its exact characters become part of the
                    // statement.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570347) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    // Both date bounds are formatted with the format string from key 2174 and
                    // closed with key 2195, so start and end are rendered alike; only the prefixes
                    // 570458 and 570583 differ. The time of day appears only if that format
                    // includes it, and the bounds are passed exactly as the caller gave them.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570458) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570583) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand += StringTable.GetString(570109);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570708);
                    // The combined branch and attribute conditions are inserted after every
                    // occurrence of fragment 181184 has been replaced by fragment 570934. That
                    // makes this copy differ from the unreplaced copy this sequence inserts
                    // further down. The replacement covers both pieces at once because they are
                    // concatenated first.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570821) + (lcbranchcondtion + lcdear2condtion).Replace(StringTable.GetString(181184), StringTable.GetString(570934));
                    lcSqlcommand += StringTable.GetString(199871);
                    lcSqlcommand += StringTable.GetString(570975);
                    lcSqlcommand += StringTable.GetString(571070);
                    lcSqlcommand += StringTable.GetString(571165);
                    lcSqlcommand += StringTable.GetString(571268);
                    lcSqlcommand += StringTable.GetString(571331);
                    lcSqlcommand += StringTable.GetString(571432);
                    lcSqlcommand += StringTable.GetString(571535);
                    lcSqlcommand += StringTable.GetString(571644);
                    lcSqlcommand += StringTable.GetString(571743);
                    lcSqlcommand += StringTable.GetString(571846);
                    lcSqlcommand += StringTable.GetString(571957);
                    lcSqlcommand += StringTable.GetString(572091);
                    lcSqlcommand += StringTable.GetString(572216);
                    lcSqlcommand += StringTable.GetString(572350);
                    lcSqlcommand += StringTable.GetString(572475);
                    lcSqlcommand += StringTable.GetString(572572);
                    lcSqlcommand += StringTable.GetString(572665);
                    lcSqlcommand += StringTable.GetString(572762);
                    lcSqlcommand += StringTable.GetString(572861);
                    lcSqlcommand += StringTable.GetString(572984);
                    lcSqlcommand += StringTable.GetString(573206);
                    lcSqlcommand += StringTable.GetString(573257);
                    lcSqlcommand += StringTable.GetString(573370);
                    lcSqlcommand += StringTable.GetString(573437);
                    lcSqlcommand += StringTable.GetString(573607);
                    lcSqlcommand += StringTable.GetString(573783);
                    lcSqlcommand += StringTable.GetString(573902);
                    lcSqlcommand += StringTable.GetString(574076);
                    lcSqlcommand += StringTable.GetString(574246);
                    lcSqlcommand += StringTable.GetString(574422);
                    lcSqlcommand += StringTable.GetString(574541);
                    lcSqlcommand += StringTable.GetString(574715);
                    lcSqlcommand += StringTable.GetString(574782);
                    lcSqlcommand += StringTable.GetString(574841);
                    lcSqlcommand += StringTable.GetString(574910);
                    lcSqlcommand += StringTable.GetString(575082);
                    lcSqlcommand += StringTable.GetString(575254);
                    lcSqlcommand += StringTable.GetString(575375);
                    lcSqlcommand += StringTable.GetString(575545);
                    lcSqlcommand += StringTable.GetString(575717);
                    lcSqlcommand += StringTable.GetString(575889);
                    lcSqlcommand += StringTable.GetString(576010);
                    lcSqlcommand += StringTable.GetString(574715);
                    lcSqlcommand += StringTable.GetString(576180);
                    lcSqlcommand += StringTable.GetString(576303);
                    lcSqlcommand += StringTable.GetString(576587);
                    lcSqlcommand += StringTable.GetString(576993);
                    lcSqlcommand += StringTable.GetString(577355);
                    lcSqlcommand += StringTable.GetString(577755);
                    lcSqlcommand += StringTable.GetString(577814);
                    lcSqlcommand += StringTable.GetString(577935);
                    lcSqlcommand += StringTable.GetString(578010);
                    lcSqlcommand += StringTable.GetString(578188);
                    lcSqlcommand += StringTable.GetString(578372);
                    lcSqlcommand += StringTable.GetString(578499);
                    lcSqlcommand += StringTable.GetString(578681);
                    lcSqlcommand += StringTable.GetString(578859);
                    lcSqlcommand += StringTable.GetString(579043);
                    lcSqlcommand += StringTable.GetString(579170);
                    lcSqlcommand += StringTable.GetString(579352);
                    lcSqlcommand += StringTable.GetString(579425);
                    lcSqlcommand += StringTable.GetString(577935);
                    lcSqlcommand += StringTable.GetString(578010);
                    lcSqlcommand += StringTable.GetString(579490);
                    lcSqlcommand += StringTable.GetString(578372);
                    lcSqlcommand += StringTable.GetString(579668);
                    lcSqlcommand += StringTable.GetString(578681);
                    lcSqlcommand += StringTable.GetString(579844);
                    lcSqlcommand += StringTable.GetString(579043);
                    lcSqlcommand += StringTable.GetString(580022);
                    lcSqlcommand += StringTable.GetString(579352);
                    lcSqlcommand += StringTable.GetString(580198);
                    lcSqlcommand += StringTable.GetString(580482);
                    lcSqlcommand += StringTable.GetString(580650);
                    lcSqlcommand += StringTable.GetString(580822);
                    lcSqlcommand += StringTable.GetString(580988);
                    lcSqlcommand += StringTable.GetString(581055);
                    lcSqlcommand += StringTable.GetString(581150);
                    lcSqlcommand += StringTable.GetString(581280);
                    lcSqlcommand += StringTable.GetString(581403);
                    lcSqlcommand += StringTable.GetString(581537);
                    lcSqlcommand += StringTable.GetString(581685);
                    lcSqlcommand += StringTable.GetString(581841);
                    lcSqlcommand += StringTable.GetString(581934);
                    lcSqlcommand += StringTable.GetString(582064);
                    lcSqlcommand += StringTable.GetString(582185);
                    lcSqlcommand += StringTable.GetString(582335);
                    lcSqlcommand += StringTable.GetString(582485);
                    lcSqlcommand += StringTable.GetString(582633);
                    lcSqlcommand += StringTable.GetString(582793);
                    lcSqlcommand += StringTable.GetString(582874);
                    lcSqlcommand += StringTable.GetString(582955);
                    lcSqlcommand += StringTable.GetString(583036);
                    lcSqlcommand += StringTable.GetString(2726);
                    lcSqlcommand += StringTable.GetString(583117);
                    lcSqlcommand += StringTable.GetString(583198);
                    // This is the second use of the firm number and conditions in this sequence.
                    // Here lcbranchcondtion and lcdear2condtion are appended unchanged, without
                    // the 181184 replacement, directly after the firm number's closing fragment
                    // 386.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(583291) + loLdcommon.gcFirmnumber + StringTable.GetString(386) + lcbranchcondtion + lcdear2condtion;
                    lcSqlcommand += StringTable.GetString(583364);
                    // The date range is applied a second time, with prefixes 583445 and 583532 but
                    // the same format and suffix as before. Changing key 2174 therefore affects
                    // every date in both sequences.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(583445) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(583532) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand += StringTable.GetString(583619);
                    lcSqlcommand += StringTable.GetString(583650);
                    lcSqlcommand += StringTable.GetString(583727);
                    lcSqlcommand += StringTable.GetString(583806);
                    lcSqlcommand += StringTable.GetString(584224);
                    lcSqlcommand += StringTable.GetString(584510);
                    lcSqlcommand += StringTable.GetString(584960);
                    lcSqlcommand += StringTable.GetString(585360);
                    lcSqlcommand += StringTable.GetString(585676);
                    lcSqlcommand += StringTable.GetString(585942);
                    lcSqlcommand += StringTable.GetString(586264);
                    lcSqlcommand += StringTable.GetString(586692);
                    lcSqlcommand += StringTable.GetString(587014);
                    lcSqlcommand += StringTable.GetString(587061);
                    lcSqlcommand += StringTable.GetString(587166);
                    lcSqlcommand += StringTable.GetString(587213);
                    lcSqlcommand += StringTable.GetString(587322);
                    lcSqlcommand += StringTable.GetString(587443);
                    lcSqlcommand += StringTable.GetString(587548);
                    lcSqlcommand += StringTable.GetString(587645);
                    lcSqlcommand += StringTable.GetString(587666);
                    lcSqlcommand += StringTable.GetString(587789);
                    lcSqlcommand += StringTable.GetString(587908);
                    lcSqlcommand += StringTable.GetString(588027);
                    lcSqlcommand += StringTable.GetString(588138);
                    lcSqlcommand += StringTable.GetString(588253);
                    lcSqlcommand += StringTable.GetString(588376);
                    lcSqlcommand += StringTable.GetString(588491);
                    lcSqlcommand += StringTable.GetString(588602);
                    lcSqlcommand += StringTable.GetString(588713);
                    lcSqlcommand += StringTable.GetString(588816);
                    lcSqlcommand += StringTable.GetString(588923);
                    lcSqlcommand += StringTable.GetString(589038);
                    lcSqlcommand += StringTable.GetString(589149);
                    lcSqlcommand += StringTable.GetString(589252);
                    lcSqlcommand += StringTable.GetString(589490);
                    lcSqlcommand += StringTable.GetString(589708);
                    lcSqlcommand += StringTable.GetString(589835);
                    lcSqlcommand += StringTable.GetString(590077);
                    lcSqlcommand += StringTable.GetString(590301);
                    lcSqlcommand += StringTable.GetString(590439);
                    lcSqlcommand += StringTable.GetString(590695);
                    lcSqlcommand += StringTable.GetString(590925);
                    lcSqlcommand += StringTable.GetString(591065);
                    // Final fragment of the first sequence. The second sequence ends with the same
                    // two keys, 591065 and 591104.
                    lcSqlcommand += StringTable.GetString(591104);
                }
                else
                {
                    // Second sequence, used for every tnAngleselection other than 1. It starts
                    // with the same four fragments as the first, then adds 591177 and 591309
                    // before continuing with the shared run.
                    lcSqlcommand += StringTable.GetString(562450);
                    lcSqlcommand += StringTable.GetString(179437);
                    lcSqlcommand += StringTable.GetString(562513);
                    lcSqlcommand += StringTable.GetString(562640);
                    lcSqlcommand += StringTable.GetString(591177);
                    lcSqlcommand += StringTable.GetString(591309);
                    lcSqlcommand += StringTable.GetString(562765);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(562903);
                    lcSqlcommand += StringTable.GetString(563053);
                    lcSqlcommand += StringTable.GetString(563203);
                    lcSqlcommand += StringTable.GetString(563353);
                    lcSqlcommand += StringTable.GetString(563503);
                    lcSqlcommand += StringTable.GetString(563653);
                    lcSqlcommand += StringTable.GetString(563803);
                    lcSqlcommand += StringTable.GetString(563955);
                    lcSqlcommand += StringTable.GetString(564105);
                    lcSqlcommand += StringTable.GetString(564259);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(82871);
                    lcSqlcommand += StringTable.GetString(564380);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(564475);
                    lcSqlcommand += StringTable.GetString(564635);
                    lcSqlcommand += StringTable.GetString(564793);
                    lcSqlcommand += StringTable.GetString(564951);
                    lcSqlcommand += StringTable.GetString(565109);
                    lcSqlcommand += StringTable.GetString(565265);
                    lcSqlcommand += StringTable.GetString(565421);
                    lcSqlcommand += StringTable.GetString(565579);
                    lcSqlcommand += StringTable.GetString(565737);
                    lcSqlcommand += StringTable.GetString(565895);
                    lcSqlcommand += StringTable.GetString(566053);
                    lcSqlcommand += StringTable.GetString(566211);
                    lcSqlcommand += StringTable.GetString(566369);
                    lcSqlcommand += StringTable.GetString(566527);
                    lcSqlcommand += StringTable.GetString(566685);
                    lcSqlcommand += StringTable.GetString(566843);
                    lcSqlcommand += StringTable.GetString(567001);
                    lcSqlcommand += StringTable.GetString(567159);
                    lcSqlcommand += StringTable.GetString(567319);
                    lcSqlcommand += StringTable.GetString(567477);
                    lcSqlcommand += StringTable.GetString(567637);
                    lcSqlcommand += StringTable.GetString(567799);
                    lcSqlcommand += StringTable.GetString(567957);
                    lcSqlcommand += StringTable.GetString(568117);
                    lcSqlcommand += StringTable.GetString(568277);
                    lcSqlcommand += StringTable.GetString(568435);
                    lcSqlcommand += StringTable.GetString(568593);
                    lcSqlcommand += StringTable.GetString(568751);
                    lcSqlcommand += StringTable.GetString(568909);
                    lcSqlcommand += StringTable.GetString(569069);
                    lcSqlcommand += StringTable.GetString(569227);
                    lcSqlcommand += StringTable.GetString(569387);
                    lcSqlcommand += StringTable.GetString(564259);
                    lcSqlcommand += StringTable.GetString(113878);
                    lcSqlcommand += StringTable.GetString(82871);
                    lcSqlcommand += StringTable.GetString(569543);
                    lcSqlcommand += StringTable.GetString(157629);
                    lcSqlcommand += StringTable.GetString(569638);
                    // In this sequence the run 564259, 89827, 82871, 569788, 569873, 569992,
                    // 570228 is appended line by line rather than in one expression. It yields the
                    // same text as the first sequence's run, except that 570109 is left out.
                    lcSqlcommand += StringTable.GetString(564259);
                    lcSqlcommand += StringTable.GetString(89827);
                    lcSqlcommand += StringTable.GetString(82871);
                    lcSqlcommand += StringTable.GetString(569788);
                    lcSqlcommand += StringTable.GetString(569873);
                    lcSqlcommand += StringTable.GetString(569992);
                    lcSqlcommand += StringTable.GetString(570228);
                    // Firm number and date bounds use the same prefixes, format key and suffixes
                    // as in the first sequence.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570347) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570458) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(570583) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    // Conditions are inserted with prefix 591436 instead of 570821, using the same
                    // replacement of 181184 by 570934.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(591436) + (lcbranchcondtion + lcdear2condtion).Replace(StringTable.GetString(181184), StringTable.GetString(570934));
                    lcSqlcommand += StringTable.GetString(199871);
                    lcSqlcommand += StringTable.GetString(570975);
                    lcSqlcommand += StringTable.GetString(571070);
                    lcSqlcommand += StringTable.GetString(591549);
                    lcSqlcommand += StringTable.GetString(591652);
                    lcSqlcommand += StringTable.GetString(571165);
                    lcSqlcommand += StringTable.GetString(591753);
                    lcSqlcommand += StringTable.GetString(591814);
                    lcSqlcommand += StringTable.GetString(591915);
                    lcSqlcommand += StringTable.GetString(592014);
                    lcSqlcommand += StringTable.GetString(592119);
                    lcSqlcommand += StringTable.GetString(592218);
                    lcSqlcommand += StringTable.GetString(592317);
                    lcSqlcommand += StringTable.GetString(592426);
                    lcSqlcommand += StringTable.GetString(592531);
                    lcSqlcommand += StringTable.GetString(592636);
                    lcSqlcommand += StringTable.GetString(592747);
                    lcSqlcommand += StringTable.GetString(592872);
                    lcSqlcommand += StringTable.GetString(592989);
                    lcSqlcommand += StringTable.GetString(593114);
                    lcSqlcommand += StringTable.GetString(593231);
                    lcSqlcommand += StringTable.GetString(593328);
                    lcSqlcommand += StringTable.GetString(593421);
                    lcSqlcommand += StringTable.GetString(593518);
                    lcSqlcommand += StringTable.GetString(593617);
                    lcSqlcommand += StringTable.GetString(593692);
                    lcSqlcommand += StringTable.GetString(593884);
                    lcSqlcommand += StringTable.GetString(594048);
                    lcSqlcommand += StringTable.GetString(594129);
                    lcSqlcommand += StringTable.GetString(594240);
                    lcSqlcommand += StringTable.GetString(594349);
                    // The group 3361, 3567, 3745, 3840 is appended three times in this sequence,
                    // each time at a different position in the statement.
                    lcSqlcommand += StringTable.GetString(3361);
                    lcSqlcommand += StringTable.GetString(3567);
                    lcSqlcommand += StringTable.GetString(3745);
                    lcSqlcommand += StringTable.GetString(3840);
                    lcSqlcommand += StringTable.GetString(594495);
                    lcSqlcommand += StringTable.GetString(594651);
                    lcSqlcommand += StringTable.GetString(594700);
                    lcSqlcommand += StringTable.GetString(594815);
                    lcSqlcommand += StringTable.GetString(594882);
                    lcSqlcommand += StringTable.GetString(595108);
                    lcSqlcommand += StringTable.GetString(595246);
                    lcSqlcommand += StringTable.GetString(595438);
                    lcSqlcommand += StringTable.GetString(595674);
                    lcSqlcommand += StringTable.GetString(595862);
                    lcSqlcommand += StringTable.GetString(595108);
                    lcSqlcommand += StringTable.GetString(595246);
                    lcSqlcommand += StringTable.GetString(596088);
                    lcSqlcommand += StringTable.GetString(595674);
                    lcSqlcommand += StringTable.GetString(281539);
                    lcSqlcommand += StringTable.GetString(596324);
                    lcSqlcommand += StringTable.GetString(596393);
                    lcSqlcommand += StringTable.GetString(596518);
                    lcSqlcommand += StringTable.GetString(596575);
                    lcSqlcommand += StringTable.GetString(596644);
                    lcSqlcommand += StringTable.GetString(596872);
                    lcSqlcommand += StringTable.GetString(597012);
                    lcSqlcommand += StringTable.GetString(597248);
                    lcSqlcommand += StringTable.GetString(597486);
                    lcSqlcommand += StringTable.GetString(597720);
                    lcSqlcommand += StringTable.GetString(596872);
                    lcSqlcommand += StringTable.GetString(597948);
                    lcSqlcommand += StringTable.GetString(598184);
                    lcSqlcommand += StringTable.GetString(598422);
                    lcSqlcommand += StringTable.GetString(598656);
                    lcSqlcommand += StringTable.GetString(596324);
                    lcSqlcommand += StringTable.GetString(598731);
                    lcSqlcommand += StringTable.GetString(598848);
                    lcSqlcommand += StringTable.GetString(598925);
                    lcSqlcommand += StringTable.GetString(3361);
                    lcSqlcommand += StringTable.GetString(3567);
                    lcSqlcommand += StringTable.GetString(3745);
                    lcSqlcommand += StringTable.GetString(3840);
                    lcSqlcommand += StringTable.GetString(599008);
                    lcSqlcommand += StringTable.GetString(599372);
                    lcSqlcommand += StringTable.GetString(3361);
                    lcSqlcommand += StringTable.GetString(3567);
                    lcSqlcommand += StringTable.GetString(3745);
                    lcSqlcommand += StringTable.GetString(3840);
                    lcSqlcommand += StringTable.GetString(599526);
                    lcSqlcommand += StringTable.GetString(599950);
                    lcSqlcommand += StringTable.GetString(600602);
                    lcSqlcommand += StringTable.GetString(601328);
                    lcSqlcommand += StringTable.GetString(601385);
                    lcSqlcommand += StringTable.GetString(601508);
                    lcSqlcommand += StringTable.GetString(601583);
                    lcSqlcommand += StringTable.GetString(601817);
                    lcSqlcommand += StringTable.GetString(601963);
                    lcSqlcommand += StringTable.GetString(602163);
                    lcSqlcommand += StringTable.GetString(602407);
                    lcSqlcommand += StringTable.GetString(602605);
                    lcSqlcommand += StringTable.GetString(601817);
                    lcSqlcommand += StringTable.GetString(601963);
                    lcSqlcommand += StringTable.GetString(602839);
                    lcSqlcommand += StringTable.GetString(602407);
                    lcSqlcommand += StringTable.GetString(81031);
                    lcSqlcommand += StringTable.GetString(81104);
                    lcSqlcommand += StringTable.GetString(603083);
                    lcSqlcommand += StringTable.GetString(579425);
                    lcSqlcommand += StringTable.GetString(603219);
                    lcSqlcommand += StringTable.GetString(603298);
                    lcSqlcommand += StringTable.GetString(603536);
                    lcSqlcommand += StringTable.GetString(603686);
                    lcSqlcommand += StringTable.GetString(603932);
                    lcSqlcommand += StringTable.GetString(604180);
                    lcSqlcommand += StringTable.GetString(604424);
                    lcSqlcommand += StringTable.GetString(603536);
                    lcSqlcommand += StringTable.GetString(604662);
                    lcSqlcommand += StringTable.GetString(604908);
                    lcSqlcommand += StringTable.GetString(605156);
                    lcSqlcommand += StringTable.GetString(605400);
                    lcSqlcommand += StringTable.GetString(605485);
                    lcSqlcommand += StringTable.GetString(605568);
                    lcSqlcommand += StringTable.GetString(605698);
                    lcSqlcommand += StringTable.GetString(606014);
                    lcSqlcommand += StringTable.GetString(606176);
                    lcSqlcommand += StringTable.GetString(606342);
                    lcSqlcommand += StringTable.GetString(606502);
                    lcSqlcommand += StringTable.GetString(606569);
                    lcSqlcommand += StringTable.GetString(606658);
                    lcSqlcommand += StringTable.GetString(606785);
                    lcSqlcommand += StringTable.GetString(606906);
                    lcSqlcommand += StringTable.GetString(607025);
                    lcSqlcommand += StringTable.GetString(607167);
                    lcSqlcommand += StringTable.GetString(475308);
                    lcSqlcommand += StringTable.GetString(607317);
                    lcSqlcommand += StringTable.GetString(607444);
                    lcSqlcommand += StringTable.GetString(607563);
                    lcSqlcommand += StringTable.GetString(607707);
                    lcSqlcommand += StringTable.GetString(607849);
                    lcSqlcommand += StringTable.GetString(607989);
                    lcSqlcommand += StringTable.GetString(608139);
                    lcSqlcommand += StringTable.GetString(608285);
                    lcSqlcommand += StringTable.GetString(608437);
                    lcSqlcommand += StringTable.GetString(608518);
                    lcSqlcommand += StringTable.GetString(608599);
                    lcSqlcommand += StringTable.GetString(608680);
                    lcSqlcommand += StringTable.GetString(608759);
                    lcSqlcommand += StringTable.GetString(608840);
                    // This sequence places the firm number and its second copy of the conditions
                    // before the date range, the reverse of the first sequence's order. Its
                    // conditions use replacement fragment 609087 rather than 570934, so neither
                    // copy here is inserted unreplaced.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(608933) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(609006) + (lcbranchcondtion + lcdear2condtion).Replace(StringTable.GetString(181184), StringTable.GetString(609087));
                    // The date prefixes 178651 and 178738 differ from those used in the first
                    // sequence's second date range, while format key 2174 and suffix 2195 are
                    // shared.
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(178651) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    lcSqlcommand = lcSqlcommand + StringTable.GetString(178738) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
                    // From here the closing run mirrors the first sequence, with some keys swapped
                    // or added, for example 609116, 609532, and 612594 through 612828.
                    lcSqlcommand += StringTable.GetString(583619);
                    lcSqlcommand += StringTable.GetString(583650);
                    lcSqlcommand += StringTable.GetString(583727);
                    lcSqlcommand += StringTable.GetString(583806);
                    lcSqlcommand += StringTable.GetString(609116);
                    lcSqlcommand += StringTable.GetString(609532);
                    lcSqlcommand += StringTable.GetString(584960);
                    lcSqlcommand += StringTable.GetString(609982);
                    lcSqlcommand += StringTable.GetString(610426);
                    lcSqlcommand += StringTable.GetString(610822);
                    lcSqlcommand += StringTable.GetString(611272);
                    lcSqlcommand += StringTable.GetString(611700);
                    lcSqlcommand += StringTable.GetString(612150);
                    lcSqlcommand += StringTable.GetString(612288);
                    lcSqlcommand += StringTable.GetString(587213);
                    lcSqlcommand += StringTable.GetString(612343);
                    lcSqlcommand += StringTable.GetString(612456);
                    lcSqlcommand += StringTable.GetString(587322);
                    lcSqlcommand += StringTable.GetString(587443);
                    lcSqlcommand += StringTable.GetString(587548);
                    lcSqlcommand += StringTable.GetString(612567);
                    lcSqlcommand += StringTable.GetString(587666);
                    lcSqlcommand += StringTable.GetString(587789);
                    lcSqlcommand += StringTable.GetString(587908);
                    lcSqlcommand += StringTable.GetString(588027);
                    lcSqlcommand += StringTable.GetString(588138);
                    lcSqlcommand += StringTable.GetString(588253);
                    lcSqlcommand += StringTable.GetString(588376);
                    lcSqlcommand += StringTable.GetString(588491);
                    lcSqlcommand += StringTable.GetString(588602);
                    lcSqlcommand += StringTable.GetString(612594);
                    lcSqlcommand += StringTable.GetString(612713);
                    lcSqlcommand += StringTable.GetString(612828);
                    lcSqlcommand += StringTable.GetString(588713);
                    lcSqlcommand += StringTable.GetString(588816);
                    lcSqlcommand += StringTable.GetString(588923);
                    lcSqlcommand += StringTable.GetString(589038);
                    lcSqlcommand += StringTable.GetString(589149);
                    lcSqlcommand += StringTable.GetString(589252);
                    lcSqlcommand += StringTable.GetString(589490);
                    lcSqlcommand += StringTable.GetString(589708);
                    lcSqlcommand += StringTable.GetString(589835);
                    lcSqlcommand += StringTable.GetString(590077);
                    lcSqlcommand += StringTable.GetString(590301);
                    lcSqlcommand += StringTable.GetString(590439);
                    lcSqlcommand += StringTable.GetString(590695);
                    lcSqlcommand += StringTable.GetString(590925);
                    lcSqlcommand += StringTable.GetString(591065);
                    lcSqlcommand += StringTable.GetString(591104);
                }
                // The adapter is stored on loLdcommon rather than kept local, which lets the
                // finally block dispose it. It is bound to the connection that was checked as open
                // at the start.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                // Fill executes the statement and adds its rows to loDatatable. Because the
                // connection arrives open, Fill leaves it open, which is why it is closed
                // explicitly next. A database error raised here reaches the catch block with the
                // complete command text available for logging.
                loLdcommon.moDataadapter.Fill(loDatatable);
                // Closing here, before the message is built, releases the session as soon as the
                // rows are in memory; the finally block later disposes the object and clears the
                // field.
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // On success gcErrormessage holds a status, not an error: message key 13626
                // followed by the row count. A 42-row result, for example, gives that fragment
                // followed by "42".
                loLdcommon.gcErrormessage = StringTable.GetString(13626) + loDatatable.Rows.Count.ToString();
                lcSqlcommand = null;
                // The table is returned directly. The adapter that filled it is disposed in the
                // finally block, which does not affect rows already loaded into the table.
                return loDatatable;
            }
            catch (Exception loErr)
            {
                // lnRow stays 0 when no position can be read from the stack trace, and the error
                // message then reports 0.
                int lnRow = 0;
                // The pattern from key 13633 is tested first, so extraction runs only when the
                // stack trace contains it. A match that starts at position 0 is treated as no
                // match by the Index check below.
                if (Regex.IsMatch(loErr.StackTrace, StringTable.GetString(13633)))
                {
                    if (Regex.Match(loErr.StackTrace, StringTable.GetString(13633)).Index > 0)
                    {
                        // The number is the first run of digits found from six characters past the
                        // start of fragment 13644 in the stack trace. IndexOf finds the earliest
                        // occurrence, so with several frames the number comes from the first one
                        // in the trace text. If the fragment is absent, IndexOf returns -1 and the
                        // search starts at position 5.
                        lnRow = Convert.ToInt32(Regex.Match(loErr.StackTrace.Substring(loErr.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                    }
                }
                // The message combines key 13657, the exception message, a line break, key 13704
                // with this method's name, and key 13723 with lnRow. It replaces any earlier value
                // of gcErrormessage.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + loErr.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnRow.ToString();
                // The connection may still be open when the failure came after the state check,
                // for example during Fill, so it is closed before logging.
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // The log entry receives the method name, the raw stack trace, the composed
                // message and the firm number. It also gets the user id joined directly to the
                // login IP address, and the command text as far as it was built. That text is the
                // full statement when Fill failed and a partial or empty string when the failure
                // came earlier.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loErr.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcommand);
                // Null signals failure to the caller; the details are available only in
                // gcErrormessage and the error log.
                return null;
            }
            finally { loLdcommon.moDataadapter?.Dispose(); loLdcommon.moDataadapter = null; loLdcommon.gcConn?.Dispose(); loLdcommon.gcConn = null; }
        }
    }

}
