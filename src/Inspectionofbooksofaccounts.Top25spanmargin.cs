/*
 * Fetches ledger settlement rows for a firm and date range, limited to equity contract entries of
 * the 25 client and sub-branch groups with the highest combined GST and transaction cost. The only
 * method uses the connection, firm, user and branch settings on the caller's ldclasslibrary and
 * reports its outcome through that object's gcErrormessage. It first checks that the connection is
 * open and that a 64-bit OS is not running a 32-bit process. It then builds branch and sub-branch
 * restriction text and runs a single Oracle query bound to the firm number. Every exit closes the
 * connection, and the finally block disposes the shared adapter and connection, so each call needs
 * a freshly opened one.
 */
using BLL;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
namespace Inspection
{
    /// <summary>
    /// Holds a single reporting method on top of BllDisposable; it keeps no state of its own, and
    /// everything it reads or changes lives on the ldclasslibrary argument.
    /// </summary>
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Get the top 25 span margin ledger records for the given period
        /// </summary>
        /// <param name="tdStartdate">The start date of the report</param>
        /// <param name="tdEnddate">The enddate of the report</param>
        /// <param name="loLdcommon">Ldcommon instance</param>
        /// <returns>The fetched records, or null on failure</returns>
        public DataTable getTop25spanmargin(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon)
        {
            // Starts empty so the error log in the catch block receives an empty query text when a
            // failure happens before the SQL is built.
            string lcSQLString = "";
            try
            {
                // Without an open connection the method returns null with a message and does not
                // close anything.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Db Connection Failed";
                    return null;
                }

                #region "32/64 Bit Compatibility check"
                // Only a 32-bit process on a 64-bit OS is stopped here; on a 32-bit OS, or in a
                // 64-bit process, execution continues.
                if (Environment.Is64BitOperatingSystem)
                {
                    #region"Code to handle difference in Woindows Server 2008 and Othe versions of Windows server"

                    if (Environment.Is64BitProcess == false)
                    {
                        // Sets the support message the caller shows and closes the connection
                        // before returning null.
                        loLdcommon.gcErrormessage = "Please Contact Support Team@VELLENO(65)";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                    #endregion
                }
                #endregion

                #region "Branch or subbranch restriction"
                string lcRestrictionClause = "";
                string lcRestrictionClauseSub = "";
                // Restriction text is built only for branch ids starting with "B" other than
                // "BLDMUM"; any other id leaves both clauses empty. An empty gcBranchid throws
                // from Substring and ends up in the catch block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "B")
                {
                    if (loLdcommon.gcBranchid != "BLDMUM")
                    {
                        #region"510190-Seperate Login for SubHo"
                        // When gnSubho is 1 the user may see several sub-branches from
                        // gaSubbranchho; otherwise the clause pins a single subbranch equal to
                        // gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            #region  "505318-Added Limit Conditions in case of maximum scenario's"
                            Int32 i = 1;
                            Int32 lnMaxlimitcount = 75;
                            // Up to 75 sub-branch entries, or any number for an individual login,
                            // are written out as a literal IN list. Larger sets switch to the
                            // subquery in the else branch.
                            if ((loLdcommon.gaSubbranchho.Length <= lnMaxlimitcount || loLdcommon.gnIndividuallogin == 1))
                            {

                                #region "Handling situtation where number of subbranches are"
                                lcRestrictionClause = "and clientdetail.subbranch in(";

                                // Walks gaSubbranchho and quotes each entry. For {"S1","S2",""},
                                // i=0 adds 'S1' and a comma because "S2" is not blank, then i=1
                                // adds 'S2', sees the blank entry, closes the list and breaks,
                                // giving "and clientdetail.subbranch in('S1','S2')"; a list
                                // without a blank entry is closed after its last entry.
                                for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcRestrictionClause = lcRestrictionClause + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + "'";
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcRestrictionClause = lcRestrictionClause + ",";
                                        }
                                        else
                                        {
                                            lcRestrictionClause += ")";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcRestrictionClause += ")";
                                    }
                                }

                                #region "409268-Sub-Family restrictions are applicable"
                                // If any family, dealer, team leader, introducer, relationship or
                                // cross-dealer flag is set, a second clause is built from
                                // gaSubbranchcode in the same blank-terminated way as the list
                                // above, as comparisons joined by "or":
                                // "and (clientdetail.dealer_code='D1' or clientdetail.dealer_code='D2')".
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                                {
                                    i = 0;
                                    lcRestrictionClauseSub += "and (";
                                    for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        // Only the first set flag in this chain picks the column,
                                        // in the order family, sub-family, dealer, current dealer,
                                        // cross dealer, team leader, introducer. A relationship
                                        // flag alone matches none of these and falls through to
                                        // clicode.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.clicodefamilyungroup='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.subfamily_code='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.dealer_code='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.curdealer='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";

                                        }
                                        else if (loLdcommon.gnCrossdealerfilter == 1)
                                        {
                                            // Cross-dealer matching accepts the code either as the
                                            // dealer_code or as the client's own clicode.
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.dealer_code='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "' or clientdetail.clicode='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.team_leader='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.introducer='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else
                                        {
                                            lcRestrictionClauseSub = lcRestrictionClauseSub + "clientdetail.clicode='" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }

                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {

                                                lcRestrictionClauseSub = lcRestrictionClauseSub + " or ";
                                            }
                                            else
                                            {
                                                lcRestrictionClauseSub += ")";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcRestrictionClauseSub += ")";
                                        }

                                    }
                                }
                                #endregion
                                #endregion
                            }
                            else
                            {
                                #region "505318-Handling where number of subbranches exceed the limit"
                                // Instead of listing many codes, this reads the permitted
                                // sub-branches from dmat_ledgerclosing rows of the same firm (the
                                // :firmnumber bind) with client_category 'SUBBROKER' that were
                                // created by the current user.
                                lcRestrictionClause = "and (clientdetail.subbranch in ";
                                lcRestrictionClause = lcRestrictionClause + "(select dlc.subbranch from dmat_ledgerclosing dlc where firmnumber=:firmnumber and client_category='SUBBROKER' and created_by='" + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
                                lcRestrictionClause += ")) ";
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            lcRestrictionClause = "and clientdetail.subbranch='" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "'";
                        }
                        #endregion
                    }
                }
                #endregion
                DataTable loDatatable = new DataTable();
                lcSQLString = "";
                // The clientsource CTE joins client_master to one contact-detail row per client,
                // selected by a fixed ccno. That lets ledger rows fall back to the master client
                // name.
                lcSQLString += "with clientsource as (select bmaster.firmnumber, bmaster.clidisplayorder, bmaster.clicocode, bmaster.cliname, bmaster.clistatus, bmaster.branch, bmaster.subbranch, bmaster.address1, bmaster.address2, bmaster.address3, bmaster.address4, ";
                lcSQLString += " dmat_contact_detail.cacountrycode as calcountrycode, dmat_contact_detail.cacity as calcity, dmat_contact_detail.capostalcode as  calpostalcode, dmat_contact_detail.castatecode as  calstatecode, dmat_contact_detail.caaddress as caladdress,  bmaster.panno, cl_email_id, bmaster.dob, dealer_code, curdealer, team_leader, introducer, relationship, qualification, sebiregno, mobile, businessdetails, residence_status, sourceofmoney, occupation ,firmnameforgroup ,eicode ,clicodefamilyungroup ,netliquidity,amountofequity,residence_country,nationality,gender,bmaster.cltwo,bmaster.clicode,bmaster.cloneone, bmaster.client_catg, subfamily, subfamily_code, eductionqualification  ";
                lcSQLString += " from client_master bmaster  ";
                lcSQLString += " LEFT JOIN dmat_contact_detail on dmat_contact_detail.firmnumber=bmaster.firmnumber and dmat_contact_detail.cocode=bmaster.clicocode and dmat_contact_detail.ccno='109999'   ";
                lcSQLString += " ) , ledgeropening as ( ";
                lcSQLString += " select ls.firmnumber,branch_code,subbranch_code,instrument_code,isin_number,acctype_display,account_code,actype_lang,ls.client_code,vdt_display, vouchertype_lang,vdt_prefix,cbr_display,vdt_no, ";
                lcSQLString += " debit_transactioncost+credit_transactioncost as net_transactioncost,debit_gstcost+credit_gstcost as net_gstcost,debit_dpcharge+credit_dpcharge as net_dpcharge, debit_qty+credit_qty as net_qty,ltime_stamp,document_type,insref,in_name_code,";
                // Uses the ledger row's own client_name when present and otherwise the name of the
                // matching active client, since the join below keeps only clistatus=1.
                lcSQLString += " (case when client_name is null then clientdetail.cliName else client_name end) as clientName,bank_name,brokerage,debit_exchange_turnover_tax+credit_exchange_turnover_tax as excTurnoverTax,transaction_charges, fund as Fund, vdt_header_narration, vdt_line_narration, debit+credit  as net_amt";
                lcSQLString += " from ledger_settlement ls";
                lcSQLString += " left join account_master am on am.account_code=ls.trf_code and ls.firmnumber=am.firmnumber ";
                lcSQLString += " left join account_type_master on account_type_master.acctype_code=am.account_type and account_type_master.firmnumber = am.firmnumber ";
                lcSQLString += " left join instrument_master i on i.instrument=ls.instrument_code and ls.firmnumber=i.firmnumber ";
                lcSQLString += " left join voucher_definition_master ON voucher_definition_master.vdt_code=ls.vdt_code AND voucher_definition_master.firmnumber=ls.firmnumber ";
                lcSQLString += " left join voucher_type_master ON voucher_type_master.vouchertype_code=voucher_definition_master.cat_code and voucher_type_master.firmnumber=voucher_definition_master.firmnumber ";
                lcSQLString += " left join client_brok_detail cbr ON cbr.cbr_code= ls.cbr_code AND cbr.firmnumber=ls.firmnumber ";
                lcSQLString += " left join clientsource clientdetail on clientdetail.firmnumber=ls.firmnumber and clientdetail.cliCode=ls.client_code and clientdetail.clistatus=1  ";
                lcSQLString += " where ls.firmnumber =:firmnumber";
                // The branch restriction limits the ranked rows here and the returned rows below to
                // clients of the user's sub-branches, so the ranking is among those clients.
                lcSQLString += " " + lcRestrictionClause + " " + lcRestrictionClauseSub;
                // Both dates go into the SQL as literal 'dd-MMM-yy' text with the English month
                // abbreviation whatever the current culture, and BETWEEN includes both end days.
                lcSQLString += "   and vdt_display BETWEEN '" + tdStartdate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                lcSQLString += " and '" + tdEnddate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                // ledgeropening keeps only rows with the fixed ledger code and account type and a
                // negative net amount. Its rows are used only to rank clients, not returned.
                lcSQLString += " and ledgercode =3028 and debit+credit <0 and account_type =110020) select ok.* ";
                lcSQLString += " from ( ";
                // The outer select repeats the ledgeropening column list and joins, so the result
                // has the same shape. It is filtered instead to CONTRACT documents on the NSEEQ
                // and BSEEQ exchange codes.
                lcSQLString += " select ls.firmnumber,branch_code,subbranch_code,instrument_code,isin_number,acctype_display,account_code,actype_lang,ls.client_code,vdt_display, vouchertype_lang,vdt_prefix,cbr_display,vdt_no, ";
                lcSQLString += " debit_transactioncost+credit_transactioncost as net_transactioncost,debit_gstcost+credit_gstcost as net_gstcost,debit_dpcharge+credit_dpcharge as net_dpcharge, debit_qty+credit_qty as net_qty,ltime_stamp,document_type,insref,in_name_code,";
                lcSQLString += " (case when client_name is null then clientdetail.cliName else client_name end) as clientName,bank_name,brokerage,debit_exchange_turnover_tax+credit_exchange_turnover_tax as excTurnoverTax,transaction_charges, fund as Fund, vdt_header_narration, vdt_line_narration, debit+credit  as net_amt";
                lcSQLString += " from ledger_settlement ls";
                lcSQLString += " left join account_master am on am.account_code=ls.trf_code and ls.firmnumber=am.firmnumber ";
                lcSQLString += " left join account_type_master on account_type_master.acctype_code=am.account_type and account_type_master.firmnumber = am.firmnumber ";
                lcSQLString += " left join instrument_master i on i.instrument=ls.instrument_code and ls.firmnumber=i.firmnumber ";
                lcSQLString += " left join voucher_definition_master ON voucher_definition_master.vdt_code=ls.vdt_code AND voucher_definition_master.firmnumber=ls.firmnumber ";
                lcSQLString += " left join voucher_type_master ON voucher_type_master.vouchertype_code=voucher_definition_master.cat_code and voucher_type_master.firmnumber=voucher_definition_master.firmnumber ";
                lcSQLString += " left join client_brok_detail cbr ON cbr.cbr_code= ls.cbr_code AND cbr.firmnumber=ls.firmnumber ";
                lcSQLString += " left join clientsource clientdetail on clientdetail.firmnumber=ls.firmnumber and clientdetail.cliCode=ls.client_code and clientdetail.clistatus=1  ";
                lcSQLString += " where ls.firmnumber =:firmnumber";
                lcSQLString += " " + lcRestrictionClause + " " + lcRestrictionClauseSub;
                lcSQLString += "    and  ls.document_type='CONTRACT' and exctrmcode in ('NSEEQ','BSEEQ') and ls.client_code in ( ";
                // Ranks clients by the summed GST and transaction cost from ledgeropening and
                // keeps 25 groups. Grouping by client and sub-branch means one client can fill
                // more than one of those slots.
                lcSQLString += " select f1.client_code from (	select client_code from ledgeropening ls ";
                lcSQLString += " group by client_code , subbranch_code order by sum(net_gstcost+net_transactioncost) desc limit 25 ";
                lcSQLString += " )f1 )";
                lcSQLString += " ) ok";
                OracleCommand loCommand = new OracleCommand(lcSQLString, loLdcommon.gcConn);
                // Binding by name lets the single firmnumber parameter serve both :firmnumber
                // placeholders; positional binding would need one value per occurrence.
                loCommand.BindByName = true;
                loCommand.Parameters.Add("firmnumber", loLdcommon.gcFirmnumber);
                // The adapter is stored on the shared ldclasslibrary, which is why the finally
                // block disposes it there.
                loLdcommon.moDataadapter = new OracleDataAdapter(loCommand);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // The row count is appended with no space, so a 12-row result reads "Successfully
                // fetched record property12".
                loLdcommon.gcErrormessage = "Successfully fetched record property" + loDatatable.Rows.Count.ToString();

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Cleared only on success; the catch block logs whatever query text had been built
                // before the failure.
                lcSQLString = null;
                return loDatatable;
            }
            catch (Exception Ex)
            {
                // Stays 0 unless the stack trace contains a ":line N" marker after its first
                // character; the number is then read from the digits of the first such marker.
                int lnLineNumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(Ex.StackTrace, @":line [0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @":line [0-9]+").Index > 0)
                    {
                        lnLineNumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                    }
                }
                // The message combines the exception text, this method's name taken by reflection,
                // and the line number found above, and it is what the caller reads after the null
                // return.
                loLdcommon.gcErrormessage = "Cannot Load Records Due To Unexcepted Error, Details:" + Ex.Message + Environment.NewLine + "Function Name:" + System.Reflection.MethodBase.GetCurrentMethod().Name + "@:" + "Linenumber" + lnLineNumber.ToString();
                // The log entry also records the firm, the user and the SQL text, so a failed
                // query can be rerun as it was sent.
                loLdcommon.WriteToErrorLog("Cannot Load Records Due To Unexcepted Error", Ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, lcSQLString);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return null;
            }
            finally
            {
                // Runs after every return path, including the early ones. It disposes and clears
                // both the shared adapter and the connection, leaving the ldclasslibrary without a
                // connection until the caller supplies a new one.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
