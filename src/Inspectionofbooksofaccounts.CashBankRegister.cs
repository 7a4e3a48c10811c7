/*
 * Reads cash and bank register rows for one firm, financial year and date range from Oracle, using
 * the connection and settings held in the ldclasslibrary argument. It then rewrites the contact
 * name of flagged rows with fnCorrectname. getCashBankRegister builds the query, fills a new
 * table, adjusts the names, puts "Row Count = " and the count in gcErrormessage, and returns the
 * table. fnCorrectname maps each character after the first through two fixed character strings,
 * keyed on the first character, and converts the result to proper case. Every exit of
 * getCashBankRegister disposes the adapter and connection and sets both fields to null, so each
 * call needs a newly opened connection.
 */
using System;
using Microsoft.VisualBasic;
using System.Data;
using System.Globalization;
using BLL;
using Oracle.ManagedDataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;

namespace Inspection
{
  public partial class Inspectionofbooksofaccounts : BllDisposable
  {
    /// <summary>
    /// Returns null when the connection is not open, for a 32-bit process on a 64-bit OS, or after
    /// an exception, and gcErrormessage then holds the reason. The finally block also runs on these
    /// early returns.
    /// </summary>
    public DataTable getCashBankRegister(
      DateTime tdStartDate,
      DateTime tdEndDate,
      Ldcommon.ldclasslibrary loLdcommon)
    {
      // Declared outside the try so the catch block can log whatever query text had been built
      // before the failure.
      string csqlstmt = string.Empty;
      DataTable loDatatable;
      string correctname;

      try
      {
        if (loLdcommon.gcConn.State != ConnectionState.Open)
        {
          loLdcommon.gcErrormessage = "Database Connection is closed !";
          return null;
        }
        if (Environment.Is64BitOperatingSystem)
        {
          if (!Environment.Is64BitProcess)
          {
            loLdcommon.gcErrormessage = "Pls open the application on 64 BIT Mode / login ID !";
            if (loLdcommon.gcConn.State == ConnectionState.Open)
              loLdcommon.gcConn.Close();
            return null;
          }
        }
        loDatatable = new DataTable();
        // Keeps payment modes B and C with nonzero status and excludes types L, B and V. Both
        // ACCOUNTDATE and ACKDATE must fall inside the range, with both bounds included.
        csqlstmt += "Select row_id,CONTACTS.TITLE,CONTACTS.FIRSTNAME,CONTACTS.LASTNAME,CASHSHEET.INSTRUMENTNUMBER, CASHSHEET.PAYMENTMODECOD,";
        csqlstmt += " CASHSHEET.VOUCHERTYPE,CASHSHEET.CORPORATEBRANCH,CASHSHEET.AGREEMENTID,CASHSHEET.SELLERLEDGERCODE,CASHSHEET.TYPE,round(CASHSHEET.AMOUNT,2) AMOUNT,";
        csqlstmt += "             CASHSHEET.SESSIONSHIFT,CASHSHEET.RECORDNAME,CASHSHEET.APPLICATIONOTHERTYPE,CASHSHEET.PAYMENTDATE, CASHSHEET.VOUCHERNUMBER,CASHSHEET.ACCOUNTDATE";
        csqlstmt += "             ,CASHSHEET.PARTYPIC,CASHSHEET.UPDATETABLE,CASHSHEET.ACKNO,CASHSHEET.AGREEMENTDATE,CASHSHEET.FIRMNUMBER,CASHSHEET.FINANCIALYEAR,CASHSHEET.STATUS, CASHSHEET.USERCODE,";
        csqlstmt += "             CASHSHEET.ENTRYDATE,CASHSHEET.ROWID,CASHSHEET.PAYMENTCALLEDBY,CASHSHEET.EXTFIELD01,CASHSHEET.EXTFIELD02,CASHSHEET.EXTFIELD03,CASHSHEET.EXTFIELD04,CASHSHEET.EXTFIELD05,CASHSHEET.ELECTRONICPAYMENT,CASHSHEET.MANAUALINVOICECODE,";
        csqlstmt += "             CONTACTS.CIN, CASHSHEET.CHEQUEDATE,DATA.FIELDNAME VOUCHERTYPENAME,NVL(CASHSHEET.VOUCHERNARRATION,' ') VOUCHERNARRATION,NVL(CASHSHEET.ACHAMOUNT,0)ACHAMOUNT, ";
        csqlstmt += "             NVL(CASHSHEET.TDSAMOUNT,0) TDSAMOUNT,NVL(CASHSHEET.NETAMOUNT,0) NETAMOUNT,CASHSHEET.invoicecode,CASHSHEET.invoicedesc,CASHSHEET.CONTACTCODE,CASHSHEET.ACKDATE,CASHSHEET.SAPDOCUMENTNO,NVL(CASHSHEET.REFTRANID,NVL(CASHSHEET.APPLICATIONNO,0))REFTRANSID   ";
        csqlstmt += "             from CASHSHEET,DATA,CONTACTS";
        csqlstmt += " Where CASHSHEET.PAYMENTMODECOD in ('B','C') And CASHSHEET.STATUS <> 0";
        csqlstmt += " And CASHSHEET.FIRMNUMBER = :firmnumber ";
        csqlstmt = csqlstmt + " And CASHSHEET.FINANCIALYEAR = " + loLdcommon.gnFinancialyear.ToString() + " ";
        csqlstmt += " And CASHSHEET.TYPE <> 'L'";
        // Dates are written with the invariant culture, so the month abbreviation does not depend
        // on the thread's current culture.
        csqlstmt = csqlstmt + " And CASHSHEET.ACCOUNTDATE >= to_date('" + tdStartDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') and CASHSHEET.ACCOUNTDATE <= to_date('" + tdEndDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') ";
        csqlstmt = csqlstmt + "            And CASHSHEET.ACKDATE  >= to_date('" + tdStartDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') and CASHSHEET.ACKDATE  <= to_date('" + tdEndDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') ";
        // The (+) makes DATA an outer join, so rows with no matching code are kept with a null
        // VOUCHERTYPENAME. The CONTACTS join below is an inner join and drops rows without a
        // contact.
        csqlstmt += "             And CASHSHEET.RECORDNAME = DATA.CODE(+) ";
        csqlstmt += " and cashsheet.type not in ('B','V') ";
        // Drops any row whose rowid is named in ADJUSTEDWITH by another nonzero-status row of the
        // same firm and year acknowledged within the range.
        csqlstmt += "             and cashsheet.rowid not in ";
        csqlstmt += "                                        (select adjustedwith from cashsheet ";
        csqlstmt += "                                            where cashsheet.firmnumber = :firmnumber ";
        csqlstmt = csqlstmt + "                                            and cashsheet.financialyear =  " + loLdcommon.gnFinancialyear.ToString() + " ";
        csqlstmt = csqlstmt + "                                            And cashsheet.ACKDATE  >= to_date('" + tdStartDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') and cashsheet.ACKDATE  <= to_date('" + tdEndDate.ToString("dd.MMM.yyyy", CultureInfo.InvariantCulture) + "','dd.MON.yyyy') ";
        csqlstmt += "                                            and cashsheet.adjustedwith is not null and cashsheet.status <> 0 ";
        csqlstmt = csqlstmt + "                                         )" + " And CASHSHEET.CONTACTCODE = CONTACTS.CODE";
        // Sorts by column position: 2 is TITLE, 21 ACKNO, 12 AMOUNT, 7 VOUCHERTYPE and 16
        // PAYMENTDATE. Inserting a column earlier in the select list shifts these positions.
        csqlstmt += " ORDER BY 2,21,12,7,16";

        loLdcommon.moDataadapter = new OracleDataAdapter(csqlstmt, loLdcommon.gcConn);
        // Binding by name lets the single firmnumber parameter fill both :firmnumber placeholders,
        // the one in the outer query and the one in the subquery.
        loLdcommon.moDataadapter.SelectCommand.BindByName = true;
        loLdcommon.moDataadapter.SelectCommand.Parameters.Add("firmnumber", loLdcommon.gcFirmnumber);
        loLdcommon.moDataadapter.Fill(loDatatable);
        correctname = string.Empty;
        for (int i = 0; i <= loDatatable.Rows.Count - 1; ++i)
        {
          // Only rows whose "CASHSHEET/2/1" value converts to 1 have "CONTACTS/2/1" replaced. A
          // DBNull value there makes Convert throw, which ends in the catch block.
          if (Convert.ToInt16(loDatatable.Rows[i]["CASHSHEET/2/1"]) == 1)
          {
            correctname = fnCorrectname(Convert.ToString(loDatatable.Rows[i]["CONTACTS/2/1"]), 1, loLdcommon);
            loDatatable.Rows[i]["CONTACTS/2/1"] = correctname;
          }
        }
        // Accepts the name edits so the returned rows carry no pending changes.
        loDatatable.AcceptChanges();
        loLdcommon.gcErrormessage = "Row Count = " + loDatatable.Rows.Count.ToString();
        if (loLdcommon.gcConn.State == ConnectionState.Open)
          loLdcommon.gcConn.Close();
        csqlstmt = null;
        return loDatatable;
      }
      catch (Exception ex)
      {
        int lnLinenumber = 0;
        // The line number stays 0 unless the trace has "line" followed by digits at a position
        // after its start. In that case the first such number is used.
        if (Regex.IsMatch(ex.StackTrace, "line ([0-9]+)"))
        {
          Match match = Regex.Match(ex.StackTrace, "line ([0-9]+)");
          if (match.Index > 0)
            lnLinenumber = Convert.ToInt32(match.Groups[1].Value);
        }
        loLdcommon.gcErrormessage = "Error -" + ex.Message + Environment.NewLine + "Error Location -" + MethodBase.GetCurrentMethod().Name + " Error Line No-" + lnLinenumber.ToString();
        if (loLdcommon.gcConn.State == ConnectionState.Open)
          loLdcommon.gcConn.Close();
        // The user id and login IP address are joined into one argument.
        loLdcommon.WriteToErrorLog("Methodname : " + MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, csqlstmt);
        return null;
      }
      finally
      {
        if (loLdcommon.moDataadapter != null)
          loLdcommon.moDataadapter.Dispose();
        loLdcommon.moDataadapter = null;
        if (loLdcommon.gcConn != null)
          loLdcommon.gcConn.Dispose();
        loLdcommon.gcConn = null;
      }
    }

    /// <summary>
    /// Returns null for a null, empty or whitespace-only input, and also returns null after an
    /// exception.
    /// </summary>
    private string fnCorrectname(
      string lcstring,
      int lnConvertToPropercase,
      Ldcommon.ldclasslibrary loLdcommon)
    {
      try
      {
        string lcResult = null;
        int lnIndex;
        if (!string.IsNullOrWhiteSpace(lcstring))
        {
          string lcAlphabet = "ABCØDEFGHIJKLMNOPQRSTUVWXYZÀÄÅÆÇ ÈÉËÌÍÎÏÑÒÓÔØÖÚÙÜŸÑÃÕİŠÜÇÀßäáâãæÍçèéêëẽìíîðïñłœöòøóôóùúûýỹýÿŶĆËĞÎÏİÓÖÑŐØÖŠŚÜÜŰØŶŽZzÀÄÅÆÇÈÉÊßÄÅÆÇÈÉÊÄÅÆÇÈÉÊÄÅÆÇÈÉÊÄÅÆÇÈÉÊÄÅÆÇÈÉÊËÌÍÎÏÑÒÓÔËÌÍÎÏÑÒÓÔËÌÍÎÏÑÒÓÔËÌÍÎÏÑÒÓÔËÌÍÎÏÑÒÓÔÕÖÚÙÛØËÌÍÎÏÑÒÓÔÕÿŤÙÚÛ”';Đ’ǾǼĎďßäáâãæÍçèéêëẽìíîðïñłœöòøóôóùúûýỹýÿŶŹŻÄÅÆÇÈÉÊËẼÌÍÎÏÑÒÓÔØÕÖŹÙÚÛLl";
          string lcLookup = "ABCDEFGHIJKLMNOPQRSTUVWXYZQYèéêQRTSAAAaaEIIOEUUŸYåägogê OIâaäáâãæÍçèéêëẽìíîðïñłœöòøóôóùúûýỹýÿZzSsşhLQÏÖIç ÏÖIÇ A a IÖI LüáYçèéêëẽìíîðïñłœöòøóôóùúûýỹýÿŶŹŻÄÅÆÇÈÉÊËẼÌÍÎÏÑÒÓÔØÕÖŹÙÚÛSs”' ĐS’ǾǼĎďSS Ll";
          // InStr is 1-based and returns 0 when the first character is not in lcAlphabet.
          int lnKeyPosition = Strings.InStr(lcAlphabet, lcstring.Substring(0, 1), CompareMethod.Binary);
          // Doubling the alphabet lets the 59-character window that starts at the key position run
          // past the original end and wrap round to its start. When the key is not found, the
          // whole doubled string stays in use.
          lcAlphabet += lcAlphabet;
          if (lnKeyPosition > 0)
            lcAlphabet = lcAlphabet.Substring(lnKeyPosition - 1, 59);
          lcResult = "";
          int lnLength = Strings.Len(lcstring) - 1;
          // The index starts at 1, so the first character acts only as the key and is not copied
          // into the result.
          for (lnIndex = 1; lnIndex <= lnLength; ++lnIndex)
          {
            string lcChar = Strings.UCase(lcstring.Substring(lnIndex, 1));
            // A character found at position p in lcLookup is replaced by the character at position
            // p of the window. Characters not in lcLookup pass through uppercased.
            int lnPosition = Strings.InStr(lcLookup, lcChar, CompareMethod.Binary);
            string lcMapped;
            if (lnPosition != 0)
              lcMapped = lcAlphabet.Substring(lnPosition - 1, 1);
            else
              lcMapped = lcChar;
            lcResult += lcMapped;
          }
          // Proper case capitalises the first letter of each word and lowercases the rest.
          lcResult = Strings.StrConv(lcResult, VbStrConv.ProperCase, 0);
        }
        return lcResult;
      }
      catch (Exception ex)
      {
        int lnLinenumber = 0;
        if (Regex.IsMatch(ex.StackTrace, "line ([0-9]+)"))
        {
          Match match = Regex.Match(ex.StackTrace, "line ([0-9]+)");
          if (match.Index > 0)
            lnLinenumber = Convert.ToInt32(match.Groups[1].Value);
        }
        loLdcommon.gcErrormessage = "Error -" + ex.Message + Environment.NewLine + "Error Location -" + MethodBase.GetCurrentMethod().Name + " Error Line No-" + lnLinenumber.ToString();
        // Closes the shared connection and logs with blank firm, user and query arguments. The
        // null result is what the caller then writes into the row.
        if (loLdcommon.gcConn.State == ConnectionState.Open)
          loLdcommon.gcConn.Close();
        loLdcommon.WriteToErrorLog("Methodname : fnCorrectname", ex.StackTrace, loLdcommon.gcErrormessage, "", "", "");
        return null;
      }
    }
  }
}
