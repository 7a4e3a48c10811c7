/*
 * Builds and runs an Oracle query listing transaction rows with instrument_mode 'DC' for one firm,
 * in one of three modes: bounced, failures, or a default union over several sources. It can then
 * turn each row into a file-status record. Financedigitalclifilter first checks the connection,
 * process bitness and the optional import file. It then derives branch and hierarchy fragments
 * from the login state in loLdcommon, loads import-file names into imported_filename when asked,
 * and appends shared joins and filters. With no rows it returns null and sets gcErrormessage; with
 * tlDigital false it returns the raw rows. SqlText escapes each session value spliced into the
 * SQL, and the finally block disposes the connection on every exit.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using BLL;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BllDisposable	
	{
        #region Inspection Of Books Of Accounts
        /// <summary>
        /// Gets the the Digital CLI
        /// </summary>
        /// <param name="loLdcommon">Ldcommon object.</param>
        /// <param name="tcClientFilter"></param>
        /// <param name="tnSortorder"></param>
        /// <param name="tdStartdate">StartDate</param>
        /// <param name="tdEnddate">EndDate</param>
        /// <param name="tnAngleselection"></param>
        /// <param name="tcClientnamefilter">Client Name</param>
        /// <param name="tcDigitalprovider"></param>
        /// <param name="tcFilepath"></param>
        /// <param name="loLdAddon"> Daladdon object</param>
        /// <param name="tlDigital"></param>
        /// <param name="tnPrintonlybounced"></param>
        /// <param name="tnPrintonlyFailures"></param>
        /// <param name="tdTransactiondate"></param>
        /// <param name="tnIgnoreeconfirm"></param>
        /// <param name="tnIncludeinstitution"></param>
        /// <param name="tnImportedfile"></param>
        /// <param name="tcImportedfile"></param>
        /// <returns>Table</returns>
        public DataTable Financedigitalclifilter(Ldcommon.ldclasslibrary loLdcommon, string tcClientFilter, int tnSortorder, DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection, string tcClientnamefilter, string tcDigitalprovider, string tcFilepath, LdAddon.ldclasslibrary loLdAddon, bool tlDigital, int tnPrintonlybounced, int tnPrintonlyFailures, DateTime tdTransactiondate, int tnIgnoreeconfirm, int tnIncludeinstitution, int tnImportedfile, string tcImportedfile)
        {
            // lcqry is kept at method scope so the catch can log whatever SQL text had been built
            // or run when the failure occurred.
            string lcqry = string.Empty;
            DataTable tmptbl = new DataTable();
            // The three branch fragments target different column names: lcbranchcode is retargeted
            // to banktran.dli_branch_code in the final WHERE, lcbranchcode1 filters
            // subho_branchcode (or dli_branch_code after Replace), and lcbranchcode2 filters
            // branch_code. All stay empty, adding no restriction, unless the branch id starts with
            // H and is not H1.
            string lcbranchcode, lcbranchcode1, lcbranchcode2;
            string lcOuterquery, lcProcessquery;
            DataTable loFiletable, loDigitalfiles;
            DateTime trailstartdate;
            try
            {
                // The connection must be open on entry; the finally block disposes it on every
                // exit, so loLdcommon needs a fresh connection before its next query.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Invalid connection";
                    return null;
                }

                //check 64/86bit architectures
                if (System.Environment.Is64BitOperatingSystem == true)
                {
                    // Only a 32-bit process on a 64-bit OS is rejected.
                    if (System.Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = "bad image format";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // A missing import file is rejected before any SQL is built, but only when
                // tnImportedfile is 1; otherwise tcImportedfile is ignored.
                if (tnImportedfile == 1 && !System.IO.File.Exists(tcImportedfile))
                {
                    loLdcommon.gcErrormessage = "Filtered File does not exists. Please select valid file. File path:" + tcImportedfile + ".";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return null;
                }

                tmptbl = new DataTable();
                lcbranchcode = "";
                lcbranchcode1 = "";
                lcbranchcode2 = "";
                lcOuterquery = "";
                lcProcessquery = "";

                // Branch restriction applies only to ids beginning with H other than H1; other ids
                // leave all three fragments and lcOuterquery empty.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "H1")
                    {
                        // With gnSubho set, the restriction covers a list of branches; otherwise
                        // it is a single equality on gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            // More than 75 entries in gaSubbranchho, for a login that is not
                            // individual, switches from a literal OR list to a sub-select on tds
                            // keyed by firm and login id.
                            if (loLdcommon.gaSubbranchho.Length > 75 && loLdcommon.gnIndividuallogin != 1)
                            {
                                // tds's columns stay in capitals, so that the queries' Replace of the
                                // outer column name leaves the sub-select reading tds.
                                lcbranchcode = " AND (leader_subbranch_code IN (SELECT DISTINCT LEADER_SUBBRANCH_CODE FROM tds";
                                // SqlText doubles any quote in the firm number and user id so each
                                // stays inside its literal.
                                lcbranchcode = lcbranchcode + " WHERE firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "' AND login_id='" + SqlText(loLdcommon.gcUserid) + "'";
                                lcbranchcode = lcbranchcode + " AND respective_reports IN ('Y','B')))";

                                lcbranchcode1 = " AND (subho_branchcode IN (SELECT DISTINCT SUBHO_BRANCHCODE FROM tds";
                                lcbranchcode1 = lcbranchcode1 + " WHERE firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "' AND login_id='" + SqlText(loLdcommon.gcUserid) + "'";
                                lcbranchcode1 = lcbranchcode1 + " AND respective_reports IN ('Y','B')))";

                                lcbranchcode2 = " AND (branch_code IN (SELECT DISTINCT BRANCH_CODE FROM tds";
                                lcbranchcode2 = lcbranchcode2 + " WHERE firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "' AND login_id='" + SqlText(loLdcommon.gcUserid) + "'";
                                lcbranchcode2 = lcbranchcode2 + " AND respective_reports IN ('Y','B')))";

                            }
                            else
                            {
                                // Builds an OR list in parentheses, stopping at the first blank
                                // entry. Example: gaSubbranchho {"A","B",""} gives lcbranchcode2 "
                                // AND (branch_code='A' OR branch_code='B')": at i=0 the next entry
                                // B is non-blank so OR is added, and at i=1 the next entry is
                                // blank so ")" closes the list and the loop breaks. A list with no
                                // blank entry is closed by the else branch on its last element.
                                lcbranchcode = " AND (";
                                lcbranchcode1 = " AND (";
                                lcbranchcode2 = " AND (";

                                for (int i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                                {
                                    lcbranchcode = lcbranchcode + "leader_subbranch_code='" + SqlText(loLdcommon.gaSubbranchho[i]) + "'";
                                    lcbranchcode1 = lcbranchcode1 + "subho_branchcode='" + SqlText(loLdcommon.gaSubbranchho[i]) + "'";
                                    lcbranchcode2 = lcbranchcode2 + "branch_code='" + SqlText(loLdcommon.gaSubbranchho[i]) + "'";
                                    if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            lcbranchcode = lcbranchcode + " OR ";
                                            lcbranchcode1 = lcbranchcode1 + " OR ";
                                            lcbranchcode2 = lcbranchcode2 + " OR ";
                                        }
                                        else
                                        {
                                            lcbranchcode = lcbranchcode + ")";
                                            lcbranchcode1 = lcbranchcode1 + ")";
                                            lcbranchcode2 = lcbranchcode2 + ")";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcbranchcode = lcbranchcode + ")";
                                        lcbranchcode1 = lcbranchcode1 + ")";
                                        lcbranchcode2 = lcbranchcode2 + ")";
                                    }
                                }

                                // lcOuterquery is built only when at least one hierarchy flag is
                                // set. One column is chosen for the whole list by the first set
                                // flag in this order: family, subfamily, dealer, current dealer,
                                // cross dealer, team leader, introducer. With only the
                                // relationship flag set, the list compares employee_code. These
                                // column names are aliases from the dealermap join added later.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                                {
                                    lcOuterquery = lcOuterquery + " AND ( ";
                                    // Same blank-terminated OR list as above, over
                                    // gaSubbranchcode. Example: {"X",""} with the family flag set
                                    // gives " AND ( transaction_branch_code='X')".
                                    for (int i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "transaction_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "subfamily_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "primarydealer_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "mappeddealer_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnCrossdealerfilter == 1)
                                        {
                                            // The cross-dealer case compares two columns for each
                                            // entry, joined by OR inside the same list.
                                            lcOuterquery = lcOuterquery + "primarydealer_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "' OR mapped_dealer_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "teamleader_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            lcOuterquery = lcOuterquery + "introducer_branch_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }
                                        else
                                        {
                                            lcOuterquery = lcOuterquery + "employee_code='" + SqlText(loLdcommon.gaSubbranchcode[i]) + "'";
                                        }

                                        if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                            {
                                                lcOuterquery = lcOuterquery + " OR ";
                                            }
                                            else
                                            {
                                                lcOuterquery = lcOuterquery + ")";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            lcOuterquery = lcOuterquery + ")";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without gnSubho, the three fragments compare against the session's
                            // single gcBranchcode.
                            lcbranchcode = " AND leader_subbranch_code='" + SqlText(loLdcommon.gcBranchcode) + "' ";
                            lcbranchcode1 = " AND subho_branchcode='" + SqlText(loLdcommon.gcBranchcode) + "'";
                            lcbranchcode2 = " AND branch_code='" + SqlText(loLdcommon.gcBranchcode) + "'";
                        }
                    }
                }

                // The import step loads names from tcImportedfile into imported_filename; the
                // default query and the ltfile join read them back later in this call.
                if(tnImportedfile == 1)
                {
                    if (System.IO.File.Exists(tcImportedfile))
                    {
                        List<string> loImportFileslist = new List<string>();
                        OracleTransaction loTransaction = null;

                        //command with a transaction on the connection
                        OracleCommand loCmd = loLdcommon.gcConn.CreateCommand();
                        // The inserts run in a transaction on the same connection and are
                        // committed before the main query is built, so the rows are committed by
                        // the time the joins below read imported_filename.
                        loTransaction = loLdcommon.gcConn.BeginTransaction();
                        loCmd.Transaction = loTransaction;

                        //stream reader for reading txt file to list variable for inserting into oracle table
                        StreamReader loReader = File.OpenText (tcImportedfile);
                        List<string> loFilteredlist = new List<string>();
                        while (loReader.Peek() != -1)
                        {
                            // Each line is split on '|' and only the first field is kept; a line
                            // without '|' is kept whole, and an empty line adds an empty string.
                            string[] laData = loReader.ReadLine().Split('|');
                            loFilteredlist.Add(laData[0]);
                        }
                        if (loReader != null)
                        {
                            loReader.Close();
                        }
                        // An empty file skips the insert, but the transaction is still committed,
                        // and the later filters on imported_filename then match only rows already
                        // in that table.
                        if (loFilteredlist.Count > 0)
                        {
                            // Array binding sends every name in one ExecuteNonQuery:
                            // ArrayBindCount is the list size and the parameter value is the whole
                            // array, giving one INSERT per element into a CHAR parameter of size
                            // 10.
                            OracleParameter loFileparameter = new OracleParameter("p_filename",OracleDbType.Char, 10, ParameterDirection.Input);
                            lcqry = "INSERT INTO imported_filename (filename) VALUES (:p_filename)";
                            loCmd.CommandText = lcqry;
                            loCmd.CommandType = CommandType.Text;
                            loCmd.BindByName = true;
                            loCmd.ArrayBindCount = loFilteredlist.Count();
                            loFileparameter.Value = loFilteredlist.ToArray();
                            loCmd.Parameters?.Clear();
                            loCmd.Parameters.Add(loFileparameter);

                            loCmd.ExecuteNonQuery();
                           
                            loFileparameter?.Dispose();
                            loFileparameter = null;
                        }
                        if (loTransaction != null)
                        {
                            loTransaction.Commit();
                        }
                        loReader?.Dispose();
                        loReader = null;
                        loCmd?.Parameters.Clear();
                        loCmd?.Dispose();
                        loCmd = null;
                        loTransaction?.Dispose();
                        loTransaction = null;
                        loImportFileslist?.Clear();
                        loImportFileslist = null;
                    }
                }

                lcqry = string.Empty;
                loDigitalfiles = new DataTable();
                // trailstartdate lies 730 days before tdStartdate. Several default-mode
                // sub-selects use it as an exclusive lower bound on bos_date, with tdEnddate as an
                // exclusive upper bound. Example: a start day S gives bos_date > S-730 and <
                // tdEnddate.
                trailstartdate = tdStartdate.AddDays(-730);

                //bounced transactions
                if (tnPrintonlybounced == 1)
                {
                    // Bounced mode takes precedence over failures mode when both flags are 1.
                    // lcFucondition rewrites the client filter's A.dli_user to
                    // a.dli_account_number, the column aliased as dli_user inside the sub-select.
                    string lcFucondition;
                    lcFucondition = string.Empty;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcFucondition = tcClientFilter.Replace("A.dli_user", "a.dli_account_number");
                    }

                    // Every mode selects the columns that the file-record loop later reads:
                    // returnedmicrofilename, original_digital_status, firmusername4, bsr_code,
                    // respstatus3, dli_user, micr_code and processingdate.
                    lcqry = lcqry + "SELECT su_email1,su_group_leader,";
                    lcqry = lcqry + "firmmaster.firm_name,a.dli_user,scheme.pan_number,bank_master.bsr_code, bank_master.bank_name, bank_master.micr_code,";
                    lcqry = lcqry + "a.dli_amount_paise AS respstatus3,banktran.microfilename AS firmusername4,banktran.microfilename AS returnedmicrofilename,banktran.dli_processing_date AS processingdate,";
                    // original_digital_status keeps the raw status, while digital_status reports
                    // OBSOLETE as DISABLED.
                    lcqry = lcqry + "a.digital_status AS original_digital_status,CASE WHEN a.digital_status ='OBSOLETE' THEN 'DISABLED' ELSE a.digital_status END AS digital_status FROM ( SELECT lpad(a.m_instrument_id,10,'0') AS microfilename, a.dli_account_number dli_user, a.onlineitgcownchargedform dli_ifsc_code, a.dli_min_debit_amount dli_amount_paise, a.digital_status, a.respstatus ";
                    lcqry = lcqry + "FROM bos_master a WHERE a.firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND a.instrument_mode ='DC' AND a.dli_min_debit_amount <> 0 ";
                    // tdTransactiondate is embedded as a dd/MM/yyyy literal that to_date reads
                    // back with the matching mask.
                    lcqry = lcqry + "AND a.transaction_date = to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY') ";
                    lcqry = lcqry + "AND a.digital_status IN ('BOUNCED', 'OBSOLETE') ";
                    // The first part leaves out instruments whose id equals the digits left in
                    // remarks1, after stripping non-digits, of a BOUNCED, OBSOLETE or DISABLED
                    // transaction whose remarks contain CHANGE.
                    lcqry = lcqry + "AND a.m_instrument_id NOT IN ( ";
                    lcqry = lcqry + "SELECT REGEXP_replace(remarks1, '[^0-9]', '') FROM financetransactions ";
                    lcqry = lcqry + "WHERE txn_status IN ('BOUNCED', 'OBSOLETE','DISABLED') ";
                    lcqry = lcqry + "AND remarks1 LIKE '%CHANGE%' ";
                    lcqry = lcqry + ") ";
                    // The second part adds rows with rebanked_failures above zero whose instrument
                    // and credit id pair is OBSOLETE for the firm, on the same transaction date,
                    // and reports them as DISABLED.
                    lcqry = lcqry + "UNION ALL ";
                    lcqry = lcqry + "SELECT lpad(a.m_instrument_id,10,'0') AS microfilename, a.dli_account_number dli_user, a.onlineitgcownchargedform dli_ifsc_code, a.dli_min_debit_amount dli_amount_paise, 'DISABLED' digital_status, a.respstatus ";
                    lcqry = lcqry + "FROM bos_master a ";
                    // The client filter is concatenated straight after a condition, so it must
                    // begin with its own AND, as every use in this method assumes.
                    lcqry = lcqry + "WHERE a.rebanked_failures > 0" + lcFucondition;
                    lcqry = lcqry + " AND a.transaction_date = to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY') ";
                    lcqry = lcqry + "AND a.instrument_mode ='DC' ";
                    lcqry = lcqry + "AND a.dli_min_debit_amount <> 0 ";
                    lcqry = lcqry + "AND a.m_instrument_id||a.s_credit_id IN ( ";
                    lcqry = lcqry + "SELECT a.m_instrument_id||a.s_credit_id ";
                    lcqry = lcqry + "FROM bos_master a WHERE a.firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND a.digital_status = 'OBSOLETE'" + lcFucondition + ")";
                    lcqry = lcqry + " AND a.instrument_mode ='DC' AND a.dli_min_debit_amount <> 0 ";
                    lcqry = lcqry + "AND a.transaction_date = to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY') ";
                    lcqry = lcqry + ") a ";
                }
                else if (tnPrintonlyFailures == 1) //failure transactions
                {
                    // Failures mode reads bosnachimportmaster for the firm on tdTransactiondate
                    // and uses the client filter unchanged.
                    string lcClicondition;
                    lcClicondition = string.Empty;
                    if (!string.IsNullOrEmpty(tcClientFilter))
                    {
                        lcClicondition = tcClientFilter;
                    }

                    lcqry = lcqry + "SELECT su_email1,su_group_leader,";
                    lcqry = lcqry + "firmmaster.firm_name,a.dli_user,scheme.pan_number,bank_master.bsr_code, bank_master.bank_name, bank_master.micr_code,a.dli_amount_paise AS respstatus3,";
                    lcqry = lcqry + "REGEXP_replace(banktran.gcchk_ifsc_code, '[^0-9]', '') AS gcchk_ifsc_code,banktran.microfilename AS firmusername4,banktran.dli_processing_date AS processingdate,";
                    lcqry = lcqry + "banktran.microfilename AS returnedmicrofilename, a.respstatus AS original_digital_status FROM (SELECT a.* FROM bosnachimportmaster a ";
                    lcqry = lcqry + "WHERE a.firm_number = '" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND a.instrument_mode = 'DC' AND a.amount <> 0" + lcClicondition;
                    lcqry = lcqry + " AND a.bos_date = to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY') ";
                    // COALESCE maps a null respstatus to 81, so rows with no status are excluded
                    // together with 80 and 81.
                    lcqry = lcqry + "AND COALESCE(a.respstatus,'81') NOT IN ('81','80') ) a ";
                }
                else
                {
                    // Default mode unions several sources over a date window: direct rows from
                    // dlitransactions, and bosnachimportmaster rows whose user or file name
                    // appears in matching dlitransactions sub-selects.
                    lcqry = lcqry + "SELECT su_email1,su_group_leader,";
                    lcqry = lcqry + "firmmaster.firm_name,bank_master.bsr_code, bank_master.bank_name, bank_master.micr_code,REGEXP_replace(banktran.gcchk_ifsc_code, '[^0-9]', '') AS gcchk_ifsc_code,a.dli_user,a.dli_account_number,a.dli_ifsc_code,a.dli_branch_code,a.dli_amount_paise,a.dli_amount_paise AS respstatus3,a.bos_date,a.processeddate,a.realisationdate,a.cancel_reasoncode,a.respstatus AS original_digital_status,banktran.microfilename AS firmusername4,banktran.dli_processing_date AS processingdate,banktran.microfilename AS returnedmicrofilename,banktran.respstatus FROM ( ";
                    lcqry = lcqry + "SELECT microfilename, dli_user, dli_account_number, dli_ifsc_code, dli_branch_code, dli_amount_paise, bos_date, processeddate, realisationdate, respstatus, cancel_reasoncode ";
                    lcqry = lcqry + "FROM ( ";
                    lcqry = lcqry + "SELECT tran_id, microfilename, dli_user, dli_account_number, dli_ifsc_code, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, dli_amount_paise, bos_date, processeddate, realisationdate, respstatus, cancel_reasoncode ";
                    lcqry = lcqry + "FROM dlitransactions ";
                    lcqry = lcqry + "WHERE firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    // Replace is called on tcClientFilter here, so in default mode the filter must
                    // not be null, or a NullReferenceException ends the call in the catch. Replace
                    // is case-sensitive and rewrites only the exact text A.dli_user.
                    lcqry = lcqry + " AND 1=1 " + tcClientFilter.Replace("A.dli_user", "dli_user");
                    lcqry = lcqry + " AND bos_date > to_date('" + trailstartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    lcqry = lcqry + " AND bos_date < to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + lcbranchcode1 + ")";
                    // Rows with respstatus 80, 81 or null are dropped from this source.
                    lcqry = lcqry + " c WHERE COALESCE(respstatus,'81') NOT IN ('81','80') ";
                    lcqry = lcqry + "UNION ALL ";
                    lcqry = lcqry + "SELECT jv.microfilename, jv.dli_user, jv.dli_account_number, jv.dli_ifsc_code, jv.dli_branch_code, jv.dli_amount_paise, jv.bos_date, jv.processeddate, jv.realisationdate, jv.respstatus, jv.cancel_reasoncode ";
                    lcqry = lcqry + "FROM bosnachimportmaster jv WHERE jv.instrument_mode = 'DC' AND jv.amount <> 0 AND jv.dli_user IN ( SELECT dli_user ";
                    lcqry = lcqry + "FROM ( ";
                    lcqry = lcqry + "SELECT dli_user, respstatus, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, bos_date ";
                    lcqry = lcqry + "FROM dlitransactions WHERE approved = 'Y' AND instrument_mode = 'DC' AND reg_amt<>0 ";
                    lcqry = lcqry + "AND firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    // The folio test compares five characters of the reversed moh_folio_no,
                    // starting at the sixth, with a fixed text; the same test recurs in banktran
                    // below.
                    lcqry = lcqry + " AND substr(reverse(moh_folio_no),6,5)='N 14' " + tcClientFilter.Replace("A.dli_user", "dli_user");
                    lcqry = lcqry + " AND bos_date > to_date('" + trailstartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    // Replace retargets the subho_branchcode fragment to this sub-select's
                    // dli_branch_code, which holds the last six characters of moh_Folio_no.
                    lcqry = lcqry + " AND bos_date < to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + lcbranchcode1.Replace("subho_branchcode", "dli_branch_code") + ")";
                    lcqry = lcqry + "UNION ALL ";
                    lcqry = lcqry + "SELECT dli_user FROM ( ";
                    lcqry = lcqry + "SELECT microfilename, dli_user, dli_account_number, dli_ifsc_code, dli_branch_code, dli_amount_paise, bos_date, processeddate, realisationdate, respstatus, cancel_reasoncode ";
                    lcqry = lcqry + "FROM ( ";
                    lcqry = lcqry + "SELECT tran_id, microfilename, dli_user, dli_account_number, dli_ifsc_code, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, dli_amount_paise, bos_date, processeddate, realisationdate, respstatus, cancel_reasoncode ";
                    lcqry = lcqry + "FROM dlitransactions ";
                    lcqry = lcqry + "WHERE firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND financial_year IN (" + loLdcommon.gnFinancialyear.ToString() + ")" + tcClientFilter.Replace("A.dli_user", "dli_user");
                    lcqry = lcqry + " AND bos_date >= to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    // SUBSTR(LPAD(respstatus,2,'0'),1,1)='2' keeps statuses whose two-digit form
                    // starts with 2: a status of 2 pads to 02 and fails, while 25 passes.
                    lcqry = lcqry + " AND approved = 'Y' AND SUBSTR(LPAD(respstatus,2,'0'),1,1)='2' ";
                    lcqry = lcqry + " AND 1=1 " + lcbranchcode1 + ")";
                    lcqry = lcqry + " b ";
                    lcqry = lcqry + ") ";
                    lcqry = lcqry + "UNION ALL ";
                    lcqry = lcqry + "SELECT dli_user FROM dlitransactions b ";
                    lcqry = lcqry + "WHERE b.approved = 'Y' AND b.instrument_mode = 'DC' ";
                    lcqry = lcqry + "AND b.firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND b.bos_date >= to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + tcClientFilter.Replace("A.dli_user", "b.dli_user");
                    lcqry = lcqry + " AND b.bos_date <= to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + lcbranchcode2 + ")";

                    // With an import file, this condition comes after the parenthesis closing the
                    // user list, so it narrows the first bosnachimportmaster block to imported
                    // names; those names are compared after every non-alphanumeric character is
                    // removed.
                    if(tnImportedfile == 1)
                    {
                        lcqry = lcqry + " AND jv.microfilename IN (select distinct rtrim(regexp_replace(filename,'[^A-Za-z0-9]')) filename ";
                        lcqry = lcqry + "from imported_filename) ";
                    }

                    lcqry = lcqry + "UNION ALL ";
                    // This block matches imported rows by file name rather than by user.
                    lcqry = lcqry + "SELECT bn.microfilename, bn.dli_user, bn.dli_account_number, bn.dli_ifsc_code, bn.dli_branch_code, bn.dli_amount_paise, bn.bos_date, bn.processeddate, bn.realisationdate, bn.respstatus, bn.cancel_reasoncode ";
                    lcqry = lcqry + "FROM bosnachimportmaster bn WHERE bn.instrument_mode = 'DC' AND bn.amount <> 0 AND bn.microfilename IN ( SELECT microfilename ";
                    lcqry = lcqry + "FROM ( ";
                    lcqry = lcqry + "SELECT microfilename, respstatus, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, bos_date ";
                    lcqry = lcqry + "FROM dlitransactions WHERE approved = 'Y' AND substr(reverse(moh_folio_no),6,5)='N 14' ";
                    lcqry = lcqry + "AND firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND bos_date > to_date('" + trailstartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    lcqry = lcqry + " AND bos_date < to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + lcbranchcode1.Replace("subho_branchcode", "dli_branch_code") + "))";
                    lcqry = lcqry + "UNION ALL ";
                    lcqry = lcqry + "SELECT jv.microfilename, jv.dli_user, jv.dli_account_number, jv.dli_ifsc_code, jv.dli_branch_code, jv.dli_amount_paise, jv.bos_date, jv.processeddate, jv.realisationdate, jv.respstatus, jv.cancel_reasoncode ";
                    lcqry = lcqry + "FROM bosnachimportmaster jv WHERE jv.instrument_mode = 'DC' AND jv.amount <> 0 AND jv.dli_user IN ( SELECT dli_user ";
                    lcqry = lcqry + "FROM ( ";
                    lcqry = lcqry + "SELECT dli_user, respstatus, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, bos_date ";
                    lcqry = lcqry + "FROM dlitransactions WHERE approved = 'Y' AND instrument_mode = 'DC' AND reg_amt<>0 ";
                    lcqry = lcqry + "AND firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'";
                    lcqry = lcqry + " AND bos_date > to_date('" + trailstartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + tcClientFilter.Replace("A.dli_user", "dli_user");
                    // Replace turns each branch_code test into dli_branch_code so the fragment
                    // fits this sub-select.
                    lcqry = lcqry + " AND bos_date < to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') " + lcbranchcode2.Replace("branch_code", "dli_branch_code") + "))";
                    lcqry = lcqry + ") a ";
                }

                // The joins below apply to whichever base query was built; they read a.dli_user,
                // a.dli_ifsc_code, a.microfilename and a.respstatus from it.
                lcqry = lcqry + "LEFT OUTER JOIN ( ";
                lcqry = lcqry + "SELECT su_login_id,firm_number,su_pan_no pan_number,su_email1,su_group_leader,su_group_code,su_subho_branchcode,su_branchcode ";
                lcqry = lcqry + "FROM scheme ";
                lcqry = lcqry + "WHERE su_login_id IS NOT NULL ";
                lcqry = lcqry + ") scheme ";
                lcqry = lcqry + "ON(a.dli_user = scheme.su_login_id) ";
                lcqry = lcqry + " LEFT OUTER JOIN ( ";
                lcqry = lcqry + "select bsi_ifsc_number bsr_code, bsb_bank_code, bsb_bank_name bank_name, bsi_micr_number micr_code from bankcodes ";
                lcqry = lcqry + ") bank_master ";
                lcqry = lcqry + "ON(TRIM(bank_master.bsr_code)=TRIM(a.dli_ifsc_code)) ";
                lcqry = lcqry + "LEFT OUTER JOIN( ";
                lcqry = lcqry + "SELECT remarks1 FROM financetransactions ";
                lcqry = lcqry + "WHERE txn_status IN ('BOUNCED', 'OBSOLETE','DISABLED') AND remarks1 LIKE '%CHANGE%' ";
                lcqry = lcqry + "GROUP BY remarks1 ";
                lcqry = lcqry + ") remarktable ";
                lcqry = lcqry + "ON(REGEXP_replace(remarktable.remarks1, '[^0-9]', '') = a.dli_ifsc_code) ";
                lcqry = lcqry + "LEFT OUTER JOIN(";
                // banktran takes approved dlitransactions rows with reg_amt not zero whose tran_id
                // passes the folio test with a status other than 80 or 81. It attaches, by
                // tran_id, the row b whose status starts with 2. File name, user, branch and
                // status come from b, so a tran_id with no such row yields nulls and never matches
                // the join on file name and user.
                lcqry = lcqry + "select b.microfilename, a.gcchk_ifsc_code, b.dli_user, b.dli_branch_code, b.respstatus, b.bsr_code, a.dli_processing_date from( ";
                lcqry = lcqry + "SELECT tran_id, gcchk_ifsc_code, dli_branch_code, respstatus , microfilename ,dli_processing_date ,dli_processing_date_time ";
                lcqry = lcqry + "  FROM ( ";
                lcqry = lcqry + "SELECT tran_id, gcchk_ifsc_code, respstatus , microfilename, dli_branch_code  ,dli_processing_date ,dli_processing_date_time  ";
                lcqry = lcqry + "    FROM ( ";
                lcqry = lcqry + "      SELECT (tran_id) tran_id, SUBSTR(moh_Folio_no,-6,6) dli_branch_code, bsr_code,(gcchk_ifsc_code) gcchk_ifsc_code, respstatus, microfilename, dli_processing_date ,dli_processing_date_time ";
                lcqry = lcqry + "      FROM dlitransactions ";
                lcqry = lcqry + "      WHERE instrument_mode = 'DC' AND approved = 'Y' AND reg_amt<>0 ";
                lcqry = lcqry + "  ) c WHERE tran_id IN ( ";
                lcqry = lcqry + "  SELECT tran_id FROM ( ";
                lcqry = lcqry + "  SELECT  (tran_id) tran_id, respstatus ";
                lcqry = lcqry + "  FROM dlitransactions WHERE substr(REVERSE(moh_folio_no),6,5) ='N 14' AND approved   = 'Y'  ) ";
                lcqry = lcqry + "      WHERE respstatus NOT IN('80', '81')   ";
                lcqry = lcqry + "      ) GROUP BY tran_id, gcchk_ifsc_code, respstatus, microfilename, dli_branch_code, dli_processing_date, dli_processing_date_time ";
                lcqry = lcqry + "  )a ";
                lcqry = lcqry + "  ) a ";
                lcqry = lcqry + "left outer join  (  ";
                lcqry = lcqry + "select tran_id,dli_user,bsr_code,dli_amount_paise,microfilename,dli_branch_code,respstatus ";
                lcqry = lcqry + "from dlitransactions ";
                lcqry = lcqry + "WHERE approved = 'Y' ";
                lcqry = lcqry + "  and substr(reverse(moh_folio_no),6,5)='N 14' ";
                lcqry = lcqry + "  and SUBSTR(LPAD(respstatus,2,'0'),1,1)='2' ";
                lcqry = lcqry + "  ) b on a.tran_id=b.tran_id ";
                lcqry = lcqry + ")banktran  ";
                lcqry = lcqry + "ON(a.microfilename=banktran.microfilename and a.dli_user=banktran.dli_user) ";
                lcqry = lcqry + "LEFT OUTER JOIN ";
                // dealermap exposes scheme columns under the alias names that lcOuterquery
                // compares, several of them drawn from the same source column.
                lcqry = lcqry + "( SELECT su_login_id AS map_login_id, ";
                lcqry = lcqry + "su_branchcode AS transaction_branch_code, ";
                lcqry = lcqry + "su_subho_branchcode AS subfamily_branch_code, ";
                lcqry = lcqry + "su_group_code AS primarydealer_branch_code, ";
                lcqry = lcqry + "su_group_code AS mappeddealer_branch_code, ";
                lcqry = lcqry + "su_group_code AS mapped_dealer_code, ";
                lcqry = lcqry + "su_group_leader AS teamleader_branch_code, ";
                lcqry = lcqry + "su_group_leader AS introducer_branch_code, ";
                lcqry = lcqry + "su_login_id AS employee_code ";
                lcqry = lcqry + "FROM scheme ";
                lcqry = lcqry + ") dealermap ";
                lcqry = lcqry + "ON(dealermap.map_login_id = a.dli_user) ";
                // This join is INNER, so only users present in scheme remain; NVL counts a null
                // institution or econfirm flag as N.
                lcqry = lcqry + "INNER JOIN ( ";
                lcqry = lcqry + "SELECT su_login_id AS inst_login_id, ";
                lcqry = lcqry + "NVL(su_institution,'N') AS su_institution, ";
                lcqry = lcqry + "NVL(su_econfirm,'N') AS su_econfirm ";
                lcqry = lcqry + "FROM scheme ";
                lcqry = lcqry + ") inst ";
                lcqry = lcqry + "ON(inst.inst_login_id = a.dli_user ";
                // With tnIncludeinstitution 0, institution users are excluded; any other value
                // keeps them.
                if (tnIncludeinstitution == 0)
                {
                    lcqry = lcqry + "AND inst.su_institution = 'N') ";
                }
                else
                {
                    lcqry = lcqry + ") ";
                }
                if (tnImportedfile == 1)
                {
                    // With an import file, only rows whose banktran file name matches an imported
                    // name remain.
                    lcqry = lcqry + " INNER JOIN (select distinct rtrim(regexp_replace(filename,'[^A-Za-z0-9]')) filename from imported_filename) ltfile ";
                    lcqry = lcqry + "on(ltfile.filename=banktran.microfilename) ";
                }
                lcqry = lcqry + "LEFT OUTER JOIN ( ";
                lcqry = lcqry + "SELECT f.firm_number, f.firm_name ";
                lcqry = lcqry + "FROM firmmaster f ";
                lcqry = lcqry + ") firmmaster ";
                lcqry = lcqry + "ON(firmmaster.firm_number = scheme.firm_number) ";
                lcqry = lcqry + "WHERE 1=1 ";
                // Filtering on scheme.firm_number drops rows without a scheme match even though
                // that join is LEFT. The leader-branch fragment is retargeted to
                // banktran.dli_branch_code, and lcOuterquery refers to dealermap aliases.
                lcqry = lcqry + " AND scheme.firm_number='" + SqlText(loLdcommon.gcFirmnumber) + "'" + lcbranchcode.Replace("leader_subbranch_code", "banktran.dli_branch_code") + lcOuterquery;
                lcqry = lcqry + " AND COALESCE(a.respstatus,'81') NOT IN ('81','80') ";
                lcqry = lcqry + " AND a.dli_user IS NOT NULL ";
                // tnIgnoreeconfirm 1 keeps only econfirm N, 2 keeps only Y, and any other value
                // keeps both.
                if (tnIgnoreeconfirm == 1)
                {
                    lcqry = lcqry + " AND inst.su_econfirm = 'N' ";
                }
                else if (tnIgnoreeconfirm == 2)
                {
                    lcqry = lcqry + " AND inst.su_econfirm = 'Y' ";
                }
                // The client filter is applied again to the outer query as given; Oracle treats
                // unquoted identifiers case-insensitively, so A.dli_user resolves to alias a.
                lcqry = lcqry + " " + tcClientFilter + lcProcessquery;

                // ORDER BY 1,2 sorts by su_email1 then su_group_leader, the first two selected
                // columns in every mode; any other value reverses them.
                if (tnSortorder == 1)
                {
                    lcqry = lcqry + "ORDER BY 1,2";
                }
                else
                {
                    lcqry = lcqry + "ORDER BY 2,1";
                }
                loLdcommon.moDataadapter = new OracleDataAdapter(lcqry, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(tmptbl);

                // An empty result returns null with a message asking for a different filter, so
                // callers must read gcErrormessage to tell this apart from an error.
                if (tmptbl.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = "No Digital CLI Details To Print. Please change the filter.";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }

                    if (tmptbl != null)
                    {
                        tmptbl.Dispose();
                        tmptbl = null;
                    }
                    if (loDigitalfiles != null)
                    {
                        loDigitalfiles.Dispose();
                        loDigitalfiles = null;
                    }
                    return null;
                }
                else if (!tlDigital)
                {
                    // Without tlDigital, the raw query rows are returned and the caller owns
                    // tmptbl.
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    if (loDigitalfiles != null)
                    {
                        loDigitalfiles.Dispose();
                        loDigitalfiles = null;
                    }
                    lcqry = null;
                    return tmptbl;
                }
                loFiletable = new DataTable();
                // WHERE 1=2 returns no rows, so Fill only gives loFiletable the ldccfsc column
                // layout that the loop below fills in.
                lcqry = ("SELECT '2018-11-26' bredirectionjvdate, (ldccfsc.firmrefno) firmrefno,(ldccfsc.firmusername) firmusername, ");
                lcqry = lcqry + ("(ldccfsc.respstatus) respstatus, (ldccfsc.fileno) fileno, (ldccfsc.userid) userid, ");
                lcqry = lcqry + ("(ldccfsc.noof_records) noof_records, (ldccfsc.firmrefno2) firmrefno2, (ldccfsc.firmusername2) firmusername2, ");
                lcqry = lcqry + ("(ldccfsc.firmrefno3) firmrefno3, (ldccfsc.firmusername3) firmusername3, (ldccfsc.firmrefno4) firmrefno4, ");
                lcqry = lcqry + ("(ldccfsc.firmusername4) firmusername4, (ldccfsc.respstatus2) respstatus2, (ldccfsc.respstatus3) respstatus3, ");
                lcqry = lcqry + ("(ldccfsc.respstatus4) respstatus4, (ldccfsc.features) features, (ldccfsc.nach_rejected) dli_nach_rejected, ");
                lcqry = lcqry + ("(ldccfsc.nach_rejectedamt) dli_nach_rejectedamt, (ldccfsc.processingdate) processingdate, (ldccfsc.processed_from) processed_from, ");
                lcqry = lcqry + ("(ldccfsc.processed_to) processed_to, (ldccfsc.processed_credits) processed_credits, (ldccfsc.unprocessed_credits) unprocessed_credits, ");
                lcqry = lcqry + ("(ldccfsc.firmid) firmid, (ldccfsc.cron_process) cron_process, (ldccfsc.cron_name) cron_name, (ldccfsc.current_date1) current_date1, (ldccfsc.now) now  ");
                lcqry = lcqry + ("FROM ldccfsc ");
                lcqry = lcqry + ("WHERE 1= 2 ");
                loLdcommon.moDataadapter = new OracleDataAdapter(lcqry, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loFiletable);
                // The loop builds one record per query row, and the path built for it depends on
                // the trimmed tcDigitalprovider.
                for (int i = 0; i <= tmptbl.Rows.Count - 1; i++)
                {
                    string lcFilepath;
                    switch (tcDigitalprovider.Trim())
                    {
                        case "NACH":
                            // Example for NACH with file name F and the end date written as
                            // ddMMyyyy T: the path is tcFilepath + "//dlitransactions_F_T_F.pdf".
                            lcFilepath = tcFilepath + "//dlitransactions_" + Convert.ToString(tmptbl.Rows[i]["returnedmicrofilename"]).Trim() + "_" + tdEnddate.ToString("ddMMyyyy") + "_" + Convert.ToString(tmptbl.Rows[i]["returnedmicrofilename"]).Trim() + ".pdf";
                            break;
                        case "NEFT":
                            // NEFT and the default case append directly to tcFilepath, so it must
                            // end with a separator; NEFT adds the 1-based row number, so row 0
                            // with file name F gives "F_1_T.pdf".
                            lcFilepath = tcFilepath + Convert.ToString(tmptbl.Rows[i]["returnedmicrofilename"]).Trim() + "_" + Convert.ToString(i + 1).Trim() + "_" + tdEnddate.ToString("ddMMyyyy") + ".pdf";
                            break;
                        default:
                            lcFilepath = tcFilepath + "CLI_Schedule_" + tdEnddate.ToString("ddMMyyyy") + Convert.ToString(tmptbl.Rows[i]["returnedmicrofilename"]).Trim() + ".pdf";
                            break;
                    }
                    DataRow loNewrow = loFiletable.NewRow();
                    // ldccfsc columns carry other values here: firmusername takes the financial
                    // year, respstatus the transaction date, features the PDF path, respstatus2
                    // the bsr code, respstatus4 the user and dli_nach_rejectedamt the micr code.
                    loNewrow["firmrefno"] = loLdcommon.gcFirmnumber;
                    loNewrow["firmusername"] = loLdcommon.gcFinancialyear;
                    loNewrow["firmrefno2"] = tmptbl.Rows[i]["returnedmicrofilename"];
                    loNewrow["firmrefno3"] = tmptbl.Rows[i]["original_digital_status"];
                    loNewrow["firmrefno4"] = "";
                    loNewrow["respstatus"] = tdTransactiondate;
                    loNewrow["fileno"] = "";
                    loNewrow["userid"] = "";
                    loNewrow["noof_records"] = 0;
                    loNewrow["features"] = lcFilepath;
                    loNewrow["firmusername2"] = "";
                    loNewrow["firmusername3"] = "";
                    loNewrow["firmusername4"] = tmptbl.Rows[i]["firmusername4"];
                    loNewrow["respstatus2"] = tmptbl.Rows[i]["bsr_code"];
                    loNewrow["respstatus3"] = tmptbl.Rows[i]["respstatus3"];
                    loNewrow["respstatus4"] = tmptbl.Rows[i]["dli_user"];
                    loNewrow["dli_nach_rejected"] = 0;
                    loNewrow["dli_nach_rejectedamt"] = tmptbl.Rows[i]["micr_code"];
                    loNewrow["processingdate"] = tmptbl.Rows[i]["processingdate"];
                    // processed_from is Y when a file already exists at the built path and N
                    // otherwise.
                    if (System.IO.File.Exists(lcFilepath))
                    {
                        loNewrow["processed_from"] = "Y";
                    }
                    else
                    {
                        loNewrow["processed_from"] = "N";
                    }


                    loFiletable.Rows.Add(loNewrow);
                }
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                lcqry = null;
                tmptbl?.Dispose();
                tmptbl = null;
                loDigitalfiles?.Dispose();
                loDigitalfiles = null;
                // DefaultView.ToTable returns a new table holding the rows added above.
                return loFiletable.DefaultView.ToTable();
            }
            catch (Exception err)
            {
                String methodName = string.Empty;
                // The message gets a trailing slice of the stack trace, starting six characters
                // after its first "in".
                if (Regex.IsMatch(err.StackTrace, "at (.*?) at"))
                {
                    if (Regex.Match(err.StackTrace, "at (.*?) at").Index > 0)
                        methodName = err.StackTrace.Substring(err.StackTrace.IndexOf("in", 0) + 6);
                }
                loLdcommon.gcErrormessage = "METHODNAME :" + err.Message + Environment.NewLine + "MESSAGE :" + MethodBase.GetCurrentMethod().Name + " Query:" + methodName;
                // lcqry is logged with the error, so a failing statement appears in the log; for
                // failures before the main query is built, it holds whatever text was last
                // assigned, such as the insert statement.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, err.StackTrace, loLdcommon.gcErrormessage, "", "", lcqry);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return null;
            }
            finally
            {
                // The finally block runs on every exit, including early returns, so the adapter
                // and connection in loLdcommon are disposed and set to null.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }

        /// <summary>
        /// Converts the value to text and doubles each single quote so it stays inside a SQL
        /// literal; Convert.ToString turns null into an empty string. Example: ab'c becomes ab''c.
        /// </summary>
        private static string SqlText(object toValue)
        {
            return Convert.ToString(toValue).Replace("'", "''");
        }
        #endregion
    }
}
