/*
 * Builds one Oracle anonymous PL/SQL block that gathers ledger rows for a client and a date range
 * from fund ledger, master ledger, bank details and the multi-exchange tables, runs it through an
 * OracleDataAdapter, reworks some columns of the filled DataTable and returns it. The shared
 * loLdcommon object supplies the open connection, firm number, financial year and sort setting,
 * holds the adapter while it runs, and receives a status or error text in gcErrormessage. Every
 * return path, including the early ones and the error path, goes through the finally block, which
 * disposes and clears both the adapter and the connection. A caller must therefore put a fresh
 * open connection on loLdcommon before each call, and must read gcErrormessage whenever null comes
 * back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Reflection;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary>
        /// Returns the filled table on success and null on any failure. tcClientcodefilter is a
        /// comma-separated list of codes and takes precedence over tcClientCode. tcProductfilter is
        /// pasted as raw SQL into every branch, so it must be empty or a clause starting with "
        /// and" that is valid against the aliases of each branch. tnVirtualLedger becomes the
        /// corder value of the third branch. tnEpn80 picks between two ledger-snap lists.
        /// tnIncludeMarginaccount equal to 1 adds the RMSMARGIN control-code condition.
        /// </summary>
        public DataTable getInspectionledger(Ldcommon.ldclasslibrary loLdcommon, DateTime tdStartDate,
            DateTime tdEndDate, string tcClientCode, string tcClientcodefilter, string tcProductfilter,
             int tnVirtualLedger, int tnEpn80, int tnIncludeMarginaccount)
        {
            string lcSQLQuery = string.Empty;
            string clclientcondition = string.Empty;
            string lcMarginclientCondition = string.Empty;
            // Stays empty unless a filter list is given, so the bind loop further down adds no
            // clientfilter parameters by default.
            string[] laClientfilter = new string[0];
            // This is read before the try block, so an exception here reaches the caller directly
            // and does not go through the cleanup in finally.
            string lcFinancialsorting = loLdcommon.gcFinancialsorting.Trim();

            try
            {
                // Returning here is still inside the try, so finally disposes and clears gcConn
                // and moDataadapter even on this early exit.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Connection is not open";
                    return null;
                }

                // Only a 32-bit process on a 64-bit OS is rejected; on a 32-bit OS this check is
                // skipped entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Process must match bitness of the operating system" + ".";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }



                DataTable loDatatable = new DataTable();

                // The filter list wins over the single code; if both are blank, clclientcondition
                // stays empty and no client restriction is added to the first three branches.
                if (tcClientcodefilter != null && tcClientcodefilter.Trim() != string.Empty)
                {
                    laClientfilter = tcClientcodefilter.Split(',');
                    // Each entry gets its own numbered bind placeholder rather than its text. For
                    // example, "'A1', 'B2'" becomes " and (b.cclientcode in
                    // (:clientfilter0,:clientfilter1))", and the loop after the adapter is created
                    // binds A1 and B2 to those names.
                    clclientcondition = " and (b.cclientcode in (" + string.Join(",", laClientfilter.Select((lcCode, lnIndex) => ":clientfilter" + lnIndex)) + "))";
                }
                else if (tcClientCode != null && tcClientCode.Trim() != string.Empty)
                {
                    // The single-code case reuses the :clientcode placeholder, which the later
                    // branches also use unconditionally.
                    clclientcondition = " and (b.cclientcode = :clientcode)";
                }


                if (tcClientcodefilter != null && tcClientcodefilter.Trim() != string.Empty)
                {
                    lcMarginclientCondition = " and (m.cclientcode in (" + tcClientcodefilter.Replace("'", "''") + "))";
                }
                else if (tcClientCode != null && tcClientCode.Trim() != string.Empty)
                {
                    lcMarginclientCondition = " and (m.cclientcode = '" + tcClientCode + "')";
                }

                // Only the exact trimmed value "VOUCHER" selects the voucher-date ordering; any
                // other value, including empty, orders by transaction date. The clause is appended
                // once at the very end, so it sorts the combined result of all branches.
                string financialsorting = lcFinancialsorting == "VOUCHER" ? " order by dvoucherdate,cscripcode,ivalue" : " order by dtranstrandate,cscripcode,ivalue";

                lcSQLQuery = " ";
                // The block declares lccondition and fills it from the BANKRECON dataset row. A
                // SELECT INTO that finds no row, or more than one, raises an error for the whole
                // block.
                lcSQLQuery = lcSQLQuery + " declare ";
                lcSQLQuery = lcSQLQuery + "     lccondition varchar2(10); ";
                lcSQLQuery = lcSQLQuery + " begin ";
                lcSQLQuery = lcSQLQuery + "   select ccharacter into lccondition from dataset where cparameter = 'BANKRECON' and cfirmid = '" + loLdcommon.gcFirmnumber + "';";
                // Opens the first cursor over the combined query. The second cursor follows after
                // the terminating semicolon.
                lcSQLQuery = lcSQLQuery + "   open :1 for  ";
                // First branch: fund-ledger rows joined to the master ledger through
                // CCHQPAYACACODE. Every branch below must keep these same twenty columns in the
                // same order and with compatible types, because UNION matches columns by position
                // and takes the column names from this first branch.
                lcSQLQuery = lcSQLQuery + " SELECT B.CCLIENTCODE,UPPER(A.CCLIENTNAME) AS CCLIENTNAME,CFUNDSCRIPTYPE CSCRIPTYPE,CBRANCHCODE, ";
                lcSQLQuery = lcSQLQuery + "        A.CPROCESSTYPE,TO_CHAR(DTRANSTRANDATE,'DD/MM/YYYY') DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + "        CVCHNUMBER  ,CVCHRDESCRIPTION,CFUNDSCRIPTYPE VOUCHER_SCRIP,corder,sum(idebit) DEBIT, ";
                lcSQLQuery = lcSQLQuery + "     sum(icredit) CREDIT,cchequenumber,C.CNAME BANK,c.ctype,dchequedate,dtranstrandate dvoucherdate,0. ibalance,ctranstrancode,0.idays ";
                lcSQLQuery = lcSQLQuery + "     FROM ACCOUNTS.FUNDEDGER A ,ACCOUNTS.MASTERLEDGER B ";
                lcSQLQuery = lcSQLQuery + "     LEFT OUTER JOIN  ";
                lcSQLQuery = lcSQLQuery + "     ( ";
                lcSQLQuery = lcSQLQuery + "     SELECT CPARTYCODE,CTYPE,CNAME,corderby FROM ACCOUNTS.bankdetails WHERE CFIRMID= '" + loLdcommon.gcFirmnumber + "' ";
                // In this branch the bank details are matched on the ledger's cheque number. The
                // second branch matches them on b.CLONGNAME instead.
                lcSQLQuery = lcSQLQuery + "     ) C ON A.CCHEQUENUMBER =C.CPARTYCODE ";
                // Dates are rendered as day, abbreviated month name and four-digit year with the
                // invariant culture, so the month name does not follow the machine's culture. The
                // database then compares this string with dtranstrandate.
                lcSQLQuery = lcSQLQuery + " WHERE (dtranstrandate BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = '" + loLdcommon.gcFirmnumber + "'";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                // The (+) markers are Oracle's outer-join syntax and make the master-ledger side B
                // optional for each fund-ledger row.
                lcSQLQuery = lcSQLQuery + "     AND A.CCHQPAYACCODE = B.CCLIENTCODE(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = B.CYEARMONTH(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";
                lcSQLQuery = lcSQLQuery + clclientcondition;
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                // Every non-aggregated select expression has to appear in GROUP BY, because Oracle
                // rejects the query otherwise. DEBIT and CREDIT are therefore sums per distinct
                // combination of these columns.
                lcSQLQuery = lcSQLQuery + "     GROUP BY   B.CCLIENTCODE,A.CCLIENTNAME,cchequenumber,CFUNDSCRIPTYPE,CBRANCHCODE,A.CPROCESSTYPE,DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + "     CVCHNUMBER  ,CVCHRDESCRIPTION,CFUNDSCRIPTYPE,C.CNAME,c.corderby,c.ctype,dchequedate,corder,dtranstrandate,ctranstrancode ";
                // A plain UNION removes duplicate rows from everything combined so far. A row that
                // appears identically in this branch and the first one is kept only once.
                lcSQLQuery = lcSQLQuery + " UNION ";
                lcSQLQuery = lcSQLQuery + "   SELECT B.CCLIENTCODE,UPPER(A.CCLIENTNAME) AS CCLIENTNAME,CFUNDSCRIPTYPE CSCRIPTYPE,CBRANCHCODE,A.CPROCESSTYPE,TO_CHAR(DTRANSTRANDATE,'DD/MM/YYYY') DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + "   CVCHNUMBER  ,CVCHRDESCRIPTION,CFUNDSCRIPTYPE VOUCHER_SCRIP,corder,sum(idebit) DEBIT , ";
                lcSQLQuery = lcSQLQuery + "   sum(icredit) CREDIT,cchequenumber,C.CNAME BANK,c.ctype,dchequedate,dtranstrandate dvoucherdate,0. ibalance,ctranstrancode,0.idays ";
                lcSQLQuery = lcSQLQuery + "     FROM ACCOUNTS.FUNDEDGER A ,ACCOUNTS.MASTERLEDGER B ";
                lcSQLQuery = lcSQLQuery + "     LEFT OUTER JOIN ";
                lcSQLQuery = lcSQLQuery + "     ( ";
                lcSQLQuery = lcSQLQuery + "     SELECT CPARTYCODE,CTYPE,CNAME,corderby FROM ACCOUNTS.bankdetails WHERE CFIRMID= '" + loLdcommon.gcFirmnumber + "' ";
                lcSQLQuery = lcSQLQuery + "     ) C ON b.CLONGNAME =C.CPARTYCODE ";
                lcSQLQuery = lcSQLQuery + " WHERE (dtranstrandate BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = '" + loLdcommon.gcFirmnumber + "'";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + "     AND A.CCHQPAYACCODE = B.CCLIENTCODE(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = B.CYEARMONTH(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";
                lcSQLQuery = lcSQLQuery + clclientcondition;
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                lcSQLQuery = lcSQLQuery + "     GROUP BY   B.CCLIENTCODE,A.CCLIENTNAME,cchequenumber,CFUNDSCRIPTYPE,CBRANCHCODE,A.CPROCESSTYPE,DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + "     CVCHNUMBER  ,CVCHRDESCRIPTION,CFUNDSCRIPTYPE,C.CNAME,c.corderby,c.ctype,dchequedate,corder,dtranstrandate,ctranstrancode ";
                lcSQLQuery = lcSQLQuery + "     UNION ";
                // Third branch: it links the fund ledger's CLEDGERCODE, rather than the cheque pay
                // account, to the master ledger. The client code comes from the :clientcode bind,
                // and the process type and branch code are fixed literals.
                lcSQLQuery = lcSQLQuery + "     SELECT :clientcode   CCLIENTCODE,B.CNAME   CCLIENTNAME , '' CSCRIPTYPE,'04'  CBRANCHCODE, ";
                lcSQLQuery = lcSQLQuery + "     '1' CPROCESSTYPE , TO_CHAR(DTRANSTRANDATE,'DD/MM/YYYY') DTRANSTRANDATE, ";
                // tnVirtualLedger is concatenated in as a quoted literal, so the corder column
                // carries that number as text for every row of this branch.
                lcSQLQuery = lcSQLQuery + "     CVCHNUMBER  ,CVCHRDESCRIPTION,'' VOUCHER_SCRIP,'"+tnVirtualLedger+ "' corder,sum(idebit) DEBIT , ";
                lcSQLQuery = lcSQLQuery + "     sum(icredit) CREDIT,cchequenumber,C.CNAME BANK, '' ctype,dchequedate,dtranstrandate dvoucherdate,0. ibalance,ctranstrancode,0.idays ";
                lcSQLQuery = lcSQLQuery + "     FROM ACCOUNTS.FUNDEDGER A ,ACCOUNTS.MASTERLEDGER B ";
                lcSQLQuery = lcSQLQuery + "     LEFT OUTER JOIN ";
                lcSQLQuery = lcSQLQuery + "     ( ";
                lcSQLQuery = lcSQLQuery + "     SELECT CPARTYCODE,CTYPE,CNAME,corderby FROM ACCOUNTS.bankdetails WHERE CFIRMID= '" + loLdcommon.gcFirmnumber + "' ";
                lcSQLQuery = lcSQLQuery + "     ) C ON B.CLONGNAME =C.CPARTYCODE ";
                lcSQLQuery = lcSQLQuery + "     WHERE (dtranstrandate BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = '" + loLdcommon.gcFirmnumber + "'";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + "     AND A.CLEDGERCODE = B.CCLIENTCODE(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CYEARMONTH = B.CYEARMONTH(+) ";
                lcSQLQuery = lcSQLQuery + "     AND A.CFIRMID = B.CFIRMID(+) ";

                // When the flag is 1, master-ledger accounts whose CCTRLCODE equals the firm's
                // RMSMARGIN dataset value are left out of this branch. A subquery returning more
                // than one row raises an error.
                if (tnIncludeMarginaccount == 1)
                {
                    lcSQLQuery = lcSQLQuery + "     AND  B.CCTRLCODE <> (select ccharacter from dataset where cfirmid = '" + loLdcommon.gcFirmnumber + "' and cparameter = 'RMSMARGIN') ";
                }

                lcSQLQuery = lcSQLQuery + clclientcondition;
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                lcSQLQuery = lcSQLQuery + "     GROUP BY   B.CCLIENTCODE,B.CNAME,cchequenumber,CFUNDSCRIPTYPE,CBRANCHCODE,A.CPROCESSTYPE,DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + "     CVCHNUMBER  ,CVCHRDESCRIPTION,CFUNDSCRIPTYPE,C.CNAME,c.corderby,c.ctype,dchequedate,corder,dtranstrandate,ctranstrancode ";
                // From here on, UNION ALL keeps duplicates between adjacent branches. Oracle
                // evaluates the set operators left to right, so the later plain UNION still
                // de-duplicates everything accumulated before it.
                lcSQLQuery = lcSQLQuery + "  UNION ALL";
                // Fourth branch: non-tax multi-exchange transactions for the ledger code bound to
                // :clientcode, restricted to the ledger-snap list chosen by tnEpn80.
                lcSQLQuery = lcSQLQuery + "  SELECT :clientcode CCLIENTCODE,A.cscripname   CCLIENTNAME,A.CSCRIPTYPE,'09'  CBRANCHCODE,";
                lcSQLQuery = lcSQLQuery + "  '2' CPROCESSTYPE,TO_CHAR(B.DDATE,'DD/MM/YYYY') DTRANSTRANDATE,";
                // LPAD pads the invoice number on the left with zeros to ten characters. For
                // example, 1234 becomes 0000001234, and a value longer than ten characters is cut
                // to ten.
                lcSQLQuery = lcSQLQuery + "  LPAD(B.CINVNO,10,0)  CVCHNUMBER,B.CPARTYNAME CVCHRDESCRIPTION ,";
                // The voucher scrip is the scrip code for the three matched description patterns.
                // Otherwise it is a substring of the description whose start adds two positions
                // derived from the first '-' and whose length is the '@' position minus the '-'
                // position in the space-prefixed text.
                lcSQLQuery = lcSQLQuery + "  CASE WHEN SUBSTR(CVARIETYCODE,1,2) = 'DP' AND CVCHRDESCRIPTION LIKE '%CHARGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN (SUBSTR(CVARIETYCODE,1,2) IN ('ON','OT','MT') OR SUBSTR(CVCHNUMBER,3,2) = 'CU') AND CVCHRDESCRIPTION LIKE '%BROKERAGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN CVCHRDESCRIPTION LIKE '%ADVISORY FEES%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  ELSE SUBSTR(CVCHRDESCRIPTION,";
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN instr(' '||CVCHRDESCRIPTION,'-') = 0  THEN 0 ELSE instr(' '||CVCHRDESCRIPTION,'-')END )+";
                lcSQLQuery = lcSQLQuery + "	 (CASE WHEN INSTR(CVCHRDESCRIPTION,'-') = 0  THEN 1 ELSE INSTR(CVCHRDESCRIPTION,'-')+1 END),(INSTR(CVCHRDESCRIPTION,'@')-(instr(' '||CVCHRDESCRIPTION,'-')))) END";
                lcSQLQuery = lcSQLQuery + "  CVOUCHER_SCRIP ,'0'  corder,";
                // CDRCR is in the GROUP BY, so each group is wholly debit or wholly credit. The
                // CASE places the rounded sum in one column and 0.00 in the other.
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN CDRCR = 'D' THEN  SUM(ROUND(NVL(B.INETAMOUNT,0),2)) ELSE 0.00 END) DEBIT ,";
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN CDRCR = 'C' THEN  SUM(ROUND(NVL(B.INETAMOUNT,0),2)) ELSE  0.00 END) CREDIT ,";
                lcSQLQuery = lcSQLQuery + "  '' cchequenumber,";
                lcSQLQuery = lcSQLQuery + "  '' BANK,'' ctype, '' dchequedate,dtranstrandate dvoucherdate,0. ibalance,'' ctranstrancode,0.idays  ";
                lcSQLQuery = lcSQLQuery + "  FROM MULTICLIENTLEDGER A,MULTIEXCHTRAN B ";
                lcSQLQuery = lcSQLQuery + "  WHERE ( DTRANSTRANDATE  BETWEEN  '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = B.CFIRMID AND     A.CYEARMONTH  = B.CYEARMONTH  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CMLTCLIENTCODE  = B.cmltclientcode AND A.CEXCHCODE = B.CEXCHCODE AND A.CSEGMENT = B.CSEGMENT AND A.CCLIENTCODE = B.CCLIENTCODE ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CCONTRACTNO  = B.CCONTRACTNO  AND A.CVARIETY = B.CVARIETY   AND A.CVARIETYCODE = B.CVARIETYCODE   AND A.CSCRIPTYPE  = B.CSCRIPTYPE  AND A.CSCRIPCODE  = B.CSCRIPCODE";
                lcSQLQuery = lcSQLQuery + "  AND   A.CPARTYCODE  = B.CPARTYCODE  AND A.DSETTLDATE  = B.DSETTLDATE  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.ISTAX = 0 AND A.CBROKTAXCODE = '0' ";
                // Rows with zero quantity, a zero net amount or a zero combined trade and
                // brokerage rate are dropped, and only credit-side rows (b.cdrcr='C') are kept.
                lcSQLQuery = lcSQLQuery + "  AND   B.IQTY <> 0 AND   NVL(B.INETAMOUNT,0) <> 0 AND B.NTRDRATE + NVL(B.IBROKRATE,0) <> 0    and b.cdrcr='C'  ";
                lcSQLQuery = lcSQLQuery + "  AND   B.CLEDGERSNAP IN ('TACs','BEXP','BAC',";
                // The two literal lists differ, so tnEpn80 changes which ledger snaps reach this
                // branch. Any value other than 1 selects the second list.
                lcSQLQuery = lcSQLQuery + (tnEpn80 == 1 ? "'ACS','EBC','LACS','BDE','EBH','BIR','STC','SEC','ATC','EBH1','EBU','EBU1','LEBU','BSTT','LSTT','LEBS1','LEBS2','LEBS','LEBH1','LSTC','LSERV','KKCESS','SERV','BLFC','BFSC'" : "'ACS','BSI','SI','EBC','LACS','BDE','EBH','BIR','STC','SEC','ATC','SCHARGE','BSERV','LEBU1','BLFC','BFSC'");
                lcSQLQuery = lcSQLQuery + "  ) ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = '" + loLdcommon.gcFirmnumber + "' AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + "  AND A.CLEDGERCODE = :clientcode";
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                // The CASE expression is repeated here verbatim because it is a non-aggregated
                // select expression. Edit it in both places together, or Oracle rejects the GROUP
                // BY.
                lcSQLQuery = lcSQLQuery + "  GROUP BY A.cscripname , B.CINVNO , B.CPARTYNAME , B.DDATE,B.cmltclientcode,A.CSCRIPTYPE  ";
                lcSQLQuery = lcSQLQuery + "  ,CASE WHEN SUBSTR(CVARIETYCODE,1,2) = 'DP' AND CVCHRDESCRIPTION LIKE '%CHARGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN (SUBSTR(CVARIETYCODE,1,2) IN ('ON','OT','MT') OR SUBSTR(CVCHNUMBER,3,2) = 'CU') AND CVCHRDESCRIPTION LIKE '%BROKERAGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN CVCHRDESCRIPTION LIKE '%ADVISORY FEES%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  ELSE SUBSTR(CVCHRDESCRIPTION,";
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN instr(' '||CVCHRDESCRIPTION,'-') = 0  THEN 0 ELSE instr(' '||CVCHRDESCRIPTION,'-')END )+";
                lcSQLQuery = lcSQLQuery + "	 (CASE WHEN INSTR(CVCHRDESCRIPTION,'-') = 0  THEN 1 ELSE INSTR(CVCHRDESCRIPTION,'-')+1 END),(INSTR(CVCHRDESCRIPTION,'@')-(instr(' '||CVCHRDESCRIPTION,'-')))) END";
                lcSQLQuery = lcSQLQuery + "  ,CDRCR,dtranstrandate ";
                lcSQLQuery = lcSQLQuery + " UNION ALL";
                // Fifth branch: the same shape as the fourth, but restricted to the 'BLCK' ledger
                // snap and to the broker-tax code held in the firm's BLOCKLTN_TAX dataset row.
                lcSQLQuery = lcSQLQuery + "  SELECT :clientcode CCLIENTCODE,A.cscripname   CCLIENTNAME,A.CSCRIPTYPE,'09'  CBRANCHCODE,";
                lcSQLQuery = lcSQLQuery + "  '2' CPROCESSTYPE,TO_CHAR(B.DDATE,'DD/MM/YYYY') DTRANSTRANDATE,";
                lcSQLQuery = lcSQLQuery + "  LPAD(B.CINVNO,10,0) CVCHNUMBER,B.CPARTYNAME CVCHRDESCRIPTION ,";
                lcSQLQuery = lcSQLQuery + "  CASE WHEN SUBSTR(CVARIETYCODE,1,2) = 'DP' AND CVCHRDESCRIPTION LIKE '%CHARGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN (SUBSTR(CVARIETYCODE,1,2) IN ('ON','OT','MT') OR SUBSTR(CVCHNUMBER,3,2) = 'CU') AND CVCHRDESCRIPTION LIKE '%BROKERAGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN CVCHRDESCRIPTION LIKE '%ADVISORY FEES%' THEN CSCRIPCODE ";
                // Unlike the fourth branch, the fallback substring here starts just after the
                // first '-' and uses INSTR of '@' plus one as its length.
                lcSQLQuery = lcSQLQuery + "  ELSE SUBSTR(CVCHRDESCRIPTION,INSTR(CVCHRDESCRIPTION,'-')+1,INSTR(CVCHRDESCRIPTION,'@')+1) END";
                lcSQLQuery = lcSQLQuery + "  CVOUCHER_SCRIP ,'0'  corder,";
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN CDRCR = 'D' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) DEBIT,";
                lcSQLQuery = lcSQLQuery + "  (CASE WHEN CDRCR = 'C' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) CREDIT,";
                lcSQLQuery = lcSQLQuery + "  '' cchequenumber,";
                lcSQLQuery = lcSQLQuery + "  '' BANK,'' ctype, '' dchequedate,dtranstrandate dvoucherdate,0. ibalance,'' ctranstrancode,0.idays  ";
                lcSQLQuery = lcSQLQuery + "  FROM MULTICLIENTLEDGER A,MULTIEXCHTRAN B  ";
                lcSQLQuery = lcSQLQuery + "  WHERE (DTRANSTRANDATE   BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = B.CFIRMID AND     A.CYEARMONTH  = B.CYEARMONTH  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CMLTCLIENTCODE  = B.cmltclientcode AND A.CEXCHCODE = B.CEXCHCODE AND A.CSEGMENT = B.CSEGMENT AND A.CCLIENTCODE = B.CCLIENTCODE  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CCONTRACTNO  = B.CCONTRACTNO  AND A.CVARIETY = B.CVARIETY   AND A.CVARIETYCODE = B.CVARIETYCODE   AND A.CSCRIPTYPE  = B.CSCRIPTYPE  AND A.CSCRIPCODE  = B.CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CPARTYCODE  = B.CPARTYCODE  AND A.DSETTLDATE  = B.DSETTLDATE   ";
                lcSQLQuery = lcSQLQuery + "  AND   A.ISTAX = 0 ";
                // Unlike the fourth branch, there is no NVL around IBROKRATE here. A null
                // brokerage rate makes the sum null, and the row fails the <> 0 test.
                lcSQLQuery = lcSQLQuery + "  AND   B.IQTY <> 0 AND B.NTRDRATE + B.IBROKRATE <> 0    and b.cdrcr='C'  ";
                lcSQLQuery = lcSQLQuery + "  AND   B.CLEDGERSNAP IN ('BLCK')  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CBROKTAXCODE = (SELECT CCHARACTER FROM DATASET WHERE CPARAMETER = 'BLOCKLTN_TAX' AND  CFIRMID = '" + loLdcommon.gcFirmnumber + "')   ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = '" + loLdcommon.gcFirmnumber + "' AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + "  AND A.CLEDGERCODE = :clientcode";
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                lcSQLQuery = lcSQLQuery + "  GROUP BY A.cscripname , B.CINVNO , B.CPARTYNAME , B.DDATE,B.cmltclientcode,A.CSCRIPTYPE  ";
                lcSQLQuery = lcSQLQuery + "  ,CASE WHEN SUBSTR(CVARIETYCODE,1,2) = 'DP' AND CVCHRDESCRIPTION LIKE '%CHARGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN (SUBSTR(CVARIETYCODE,1,2) IN ('ON','OT','MT') OR SUBSTR(CVCHNUMBER,3,2) = 'CU') AND CVCHRDESCRIPTION LIKE '%BROKERAGE%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  WHEN CVCHRDESCRIPTION LIKE '%ADVISORY FEES%' THEN CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  ELSE SUBSTR(CVCHRDESCRIPTION,INSTR(CVCHRDESCRIPTION,'-')+1,INSTR(CVCHRDESCRIPTION,'@')+1) END";
                lcSQLQuery = lcSQLQuery + "  ,CDRCR,dtranstrandate ";
                lcSQLQuery = lcSQLQuery + " UNION ";
                // Sixth branch: 'BIND' ledger-snap rows. The client is matched on B.CLEDGERCODE
                // instead of A.CLEDGERCODE, and the invoice number is used as both the voucher
                // number and the voucher scrip.
                lcSQLQuery = lcSQLQuery + " SELECT :clientcode CCLIENTCODE,A.cscripname  CCLIENTNAME,A.CSCRIPTYPE,'09'  CBRANCHCODE, ";
                lcSQLQuery = lcSQLQuery + " '2' CPROCESSTYPE, TO_CHAR(B.DDATE,'DD/MM/YYYY') DTRANSTRANDATE, ";
                lcSQLQuery = lcSQLQuery + " TO_CHAR(B.CINVNO) CVCHNUMBER,B.CPARTYNAME CVCHRDESCRIPTION , ";
                lcSQLQuery = lcSQLQuery + " B.CINVNO CVOUCHER_SCRIP,'0'  corder, ";
                lcSQLQuery = lcSQLQuery + " (CASE WHEN CDRCR = 'D' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) DEBIT, ";
                lcSQLQuery = lcSQLQuery + " (CASE WHEN CDRCR = 'C' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) CREDIT , ";
                lcSQLQuery = lcSQLQuery + " '' cchequenumber, ";
                lcSQLQuery = lcSQLQuery + " '' BANK,'' ctype, '' dchequedate,dtranstrandate dvoucherdate,0. ibalance,'' ctranstrancode,0.idays  ";
                lcSQLQuery = lcSQLQuery + " FROM MULTICLIENTLEDGER A,MULTIEXCHTRAN B  ";
                lcSQLQuery = lcSQLQuery + " WHERE (DTRANSTRANDATE BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "') ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = B.CFIRMID AND     A.CYEARMONTH  = B.CYEARMONTH  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CMLTCLIENTCODE  = B.cmltclientcode AND A.CEXCHCODE = B.CEXCHCODE AND A.CSEGMENT = B.CSEGMENT AND A.CCLIENTCODE = B.CCLIENTCODE  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CCONTRACTNO  = B.CCONTRACTNO  AND A.CVARIETY = B.CVARIETY   AND A.CVARIETYCODE = B.CVARIETYCODE   AND A.CSCRIPTYPE  = B.CSCRIPTYPE  AND A.CSCRIPCODE  = B.CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CPARTYCODE  = B.CPARTYCODE  AND A.DSETTLDATE  = B.DSETTLDATE   ";
                lcSQLQuery = lcSQLQuery + "  AND   A.ISTAX = 0 ";
                lcSQLQuery = lcSQLQuery + "  AND   B.IQTY <> 0 AND B.NTRDRATE + B.IBROKRATE <> 0   and b.cdrcr='C'   ";
                lcSQLQuery = lcSQLQuery + "  AND   B.CLEDGERSNAP IN ('BIND')  ";
                lcSQLQuery = lcSQLQuery + "  AND   A.CFIRMID = '" + loLdcommon.gcFirmnumber + "' AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + "  AND B.CLEDGERCODE = :clientcode";
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                lcSQLQuery = lcSQLQuery + "  GROUP BY A.cscripname , B.CINVNO ,B.CPARTYNAME , B.DDATE,B.cmltclientcode,A.CSCRIPTYPE  ";
                lcSQLQuery = lcSQLQuery + "  ,CDRCR,dtranstrandate  ";
                lcSQLQuery = lcSQLQuery + "  UNION ALL ";
                // Seventh branch: tax rows (A.ISTAX = 1 with a non-'0' broker-tax code). It takes
                // the scrip code as the voucher number and falls back to the invoice number when
                // the scrip code is null.
                lcSQLQuery = lcSQLQuery + "  SELECT :clientcode CCLIENTCODE, A.CSCRIPNAME   CCLIENTNAME ,A.CSCRIPTYPE, '09'      CBRANCHCODE,";
                lcSQLQuery = lcSQLQuery + "  '1' CPROCESSTYPE,TO_CHAR(B.DDATE,'DD/MM/YYYY') DTRANSTRANDATE, NVL(A.CSCRIPCODE,B.CINVNO) CVCHNUMBER,B.CPARTYNAME CVCHRDESCRIPTION , ";
                lcSQLQuery = lcSQLQuery + " NVL(A.CSCRIPCODE,B.CINVNO) CVOUCHER_SCRIP ,'0'  corder,(CASE WHEN CDRCR = 'D' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) DEBIT,      ";
                lcSQLQuery = lcSQLQuery + " (CASE WHEN CDRCR = 'C' THEN ROUND(sum(NVL(B.INETAMOUNT,0.00)),2) ELSE 0 END) CREDIT,'' cchequenumber,'' BANK,'' ctype, '' dchequedate,dtranstrandate dvoucherdate,0. ibalance,'' ctranstrancode,0.idays ";
                lcSQLQuery = lcSQLQuery + " FROM MULTICLIENTLEDGER A,MULTIEXCHTRAN B ";
                lcSQLQuery = lcSQLQuery + " WHERE (DTRANSTRANDATE BETWEEN '" + tdStartDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "' AND '" + tdEndDate.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture) + "')  ";
                lcSQLQuery = lcSQLQuery + " AND   A.CFIRMID = B.CFIRMID AND     A.CYEARMONTH  = B.CYEARMONTH  ";
                lcSQLQuery = lcSQLQuery + " AND   A.CMLTCLIENTCODE  = B.cmltclientcode AND A.CEXCHCODE = B.CEXCHCODE AND A.CSEGMENT = B.CSEGMENT AND A.CCLIENTCODE = B.CCLIENTCODE  ";
                lcSQLQuery = lcSQLQuery + " AND   A.CCONTRACTNO  = B.CCONTRACTNO  AND A.CVARIETY = B.CVARIETY   AND A.CVARIETYCODE = B.CVARIETYCODE   AND A.CSCRIPTYPE  = B.CSCRIPTYPE  AND A.CSCRIPCODE  = B.CSCRIPCODE ";
                lcSQLQuery = lcSQLQuery + " AND   A.CPARTYCODE  = B.CPARTYCODE  AND A.DSETTLDATE  = B.DSETTLDATE  ";
                lcSQLQuery = lcSQLQuery + " AND   A.ISTAX =1  ";
                lcSQLQuery = lcSQLQuery + " AND   B.IQTY <> 0 AND  NVL(B.INETAMOUNT,0) <> 0 AND B.NTRDRATE + B.IBROKRATE <> 0   and b.cdrcr='C'   ";
                lcSQLQuery = lcSQLQuery + " AND   A.CBROKTAXCODE <> '0' ";
                lcSQLQuery = lcSQLQuery + " AND   A.CFIRMID = '" + loLdcommon.gcFirmnumber + "' AND A.CYEARMONTH = '" + loLdcommon.gnFinancialyear.ToString() + "'";
                lcSQLQuery = lcSQLQuery + " AND A.CLEDGERCODE = :clientcode";
                lcSQLQuery = lcSQLQuery + tcProductfilter;
                lcSQLQuery = lcSQLQuery + " GROUP BY A.cscripname , B.CINVNO ,B.CPARTYNAME , B.DDATE ,B.cmltclientcode,A.CSCRIPTYPE , ";
                lcSQLQuery = lcSQLQuery + " A.CSCRIPCODE ,CDRCR,dtranstrandate ";
                // The ORDER BY applies to the combined result of all seven branches, and the
                // semicolon closes the first OPEN statement.
                lcSQLQuery = lcSQLQuery + financialsorting + ";";

                lcSQLQuery = lcSQLQuery + "    OPEN :2 FOR ";
                lcSQLQuery = lcSQLQuery + "     SELECT ctempledgercode, ";
                lcSQLQuery = lcSQLQuery + "     dtransdate, ";
                lcSQLQuery = lcSQLQuery + "     cvchnumber, ";
                lcSQLQuery = lcSQLQuery + "     cdrcr, ";
                lcSQLQuery = lcSQLQuery + "     corder,nvl(iamount,0) iamount, ";
                // The second cursor returns every temp_inspection row plus one fixed extra row
                // from dual whose cdrcr is '2' and whose amounts are 0.
                lcSQLQuery = lcSQLQuery + "     itodaybal from temp_inspection union all select null,null,null,'2','0',0,0 from dual;";
                lcSQLQuery = lcSQLQuery + "  end;";

                // The adapter is stored on loLdcommon, so the finally block can dispose it
                // whichever path the method takes.
                loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSQLQuery, loLdcommon.gcConn);
                // By-name binding lets the single clientcode parameter serve every :clientcode
                // occurrence in the text. Positional binding would instead expect one value per
                // placeholder.
                loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                // clientcode is always bound, and a null code is sent as DBNull, because the later
                // branches reference :clientcode even when a filter list is used.
                loLdcommon.moDataadapter.SelectCommand.Parameters.Add("clientcode", (object)tcClientCode ?? DBNull.Value);
                for (int lnIndex = 0; lnIndex < laClientfilter.Length; lnIndex++)
                    loLdcommon.moDataadapter.SelectCommand.Parameters.Add("clientfilter" + lnIndex, laClientfilter[lnIndex].Trim().Trim('\''));
                loLdcommon.moDataadapter.Fill(loDatatable);
                string lcChequenumber = string.Empty;
                string lcBank = string.Empty;
                string lcType = string.Empty;
                string lcChqdate = string.Empty;

                int i = 0;
                // Walks every row of the filled table and rewrites only the rows whose cdrcr
                // converts to 1. A DBNull cdrcr makes Convert.ToInt32 throw, which sends control
                // to the catch block.
                while (i <= loDatatable.Rows.Count - 1)
                {
                    if (Convert.ToInt32(loDatatable.Rows[i]["cdrcr"]) == 1)
                    {
                        // Each of the four values goes through Encrypt with true and loLdcommon,
                        // and the results are stored as-is. They are not decoded here.
                        lcBank = Encrypt(Convert.ToString(loDatatable.Rows[i]["bank"]), true, loLdcommon);
                        lcChequenumber = Encrypt(Convert.ToString(loDatatable.Rows[i]["cchequenumber"]), true, loLdcommon);
                        lcType = Encrypt(Convert.ToString(loDatatable.Rows[i]["ctype"]), true, loLdcommon);
                        lcChqdate = Encrypt(Convert.ToString(loDatatable.Rows[i]["dchequedate"]), true, loLdcommon);


                        // The bank column becomes the four trimmed results joined by '~'. For
                        // example, X, 12, T and D produce "X~12~T~D". The other three columns get
                        // their trimmed result individually.
                        loDatatable.Rows[i]["bank"] = lcBank.Trim() + "~" + lcChequenumber.Trim() + "~" + lcType.Trim() + "~" + lcChqdate.Trim();
                        loDatatable.Rows[i]["cchequenumber"] = lcChequenumber.Trim();
                        loDatatable.Rows[i]["ctype"] = lcType.Trim();
                        loDatatable.Rows[i]["dchequedate"] = lcChqdate.Trim();

                    }
                    i++;
                }
                // Marks the rewritten rows as unchanged, so later change tracking on this table
                // does not report them as modified.
                loDatatable.AcceptChanges();


                // On success gcErrormessage carries a status text with the row count, not an
                // error.
                loLdcommon.gcErrormessage = "Record Count:" + loDatatable.Rows.Count.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Clearing the text on success means only the error path below still holds the
                // built SQL when it logs lcSQLQuery.
                lcSQLQuery = null;

                return loDatatable;
            }
            catch (System.Exception ex)
            {
                int lnerrorloc = 0;
                // Pulls the first ":line N" number from the stack trace. It stays 0 when the trace
                // has no such text or the match starts at index 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                        lnerrorloc = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                }
                loLdcommon.gcErrormessage = "Error : (LOB) " + ex.Message + Environment.NewLine + "Method Name: " + MethodBase.GetCurrentMethod().Name + ". Error at" + lnerrorloc;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Logs the method name, stack trace, message, firm, user with login IP, and the
                // SQL text built so far. That text is empty if the failure came before the query
                // was built.
                loLdcommon.WriteToErrorLog("ERROR IN Method :" + MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, (loLdcommon.gcUserid + loLdcommon.gcLoginipaddress), lcSQLQuery);
                return null;
            }
            finally
            {
                // Runs after every return, successful or not. It leaves loLdcommon with no adapter
                // and no connection, so the next call needs a newly assigned, open gcConn.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
