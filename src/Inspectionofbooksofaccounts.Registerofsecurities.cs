/*
 * Builds one long Oracle SQL text for a securities register, runs it through the adapter and
 * connection held on the shared ldclasslibrary object, and returns the rows. The filters cover
 * firm, financial year, an invoice-date window, optional product codes and optional clients. These
 * clauses are appended in many successive runs, and the caller's client filter is rewritten
 * differently in different runs. Status flows back through loLdcommon.gcErrormessage: a row-count
 * message on success, an error text when null is returned. The finally block disposes and clears
 * the adapter and connection on every path, so each call needs a new open connection.
 */
using BLL;
using Ldcommon;
using System;
using System.Data;
using System.Globalization;

namespace Inspection
{
	public partial class Inspectionofbooksofaccounts : BllDisposable
	{
		/// <summary>
		/// tcClientfilter, when given, takes precedence over the client-code range
		/// tcStartclientcode to tcEndclientcode. tnEntireProduct 0 restricts results to the
		/// comma-separated codes in tcProductfilter; any other value adds no product clause.
		/// </summary>
		public DataTable getregisterofsecurities(ldclasslibrary loLdcommon, DateTime tdStartDate, DateTime tdEndDate, string tcStartclientcode, string tcEndclientcode, string tcClientfilter, int tnEntireProduct, string tcProductfilter)
		{
			// Declared outside the try so the catch can log whatever SQL was built before the
			// failure.
			string text = string.Empty;
			// Holds the prepared client filter. Whether it is empty decides, in every run below,
			// whether the client-code range is added.
			string lcClientfilter = string.Empty;
			DataTable loDatatable = new DataTable();
			try
			{
				// This early return still passes through finally, which disposes and nulls gcConn.
				if (loLdcommon.gcConn.State != ConnectionState.Open)
				{
					loLdcommon.gcErrormessage = "Database connection failed";
					return null;
				}
				// A 64-bit process, or any process on a 32-bit OS, continues past this check.
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					loLdcommon.gcErrormessage = "Can't Run in 32 Bit mode on a 64 Bit Operating System....";
					// The message lines are joined with CR LF, and each continuation line is
					// indented by four spaces.
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "PELSARA Can't Run in 32 bit mode because it is a 64 bit application, please contact";
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "your support representitive and tell them to change the project properties and set platform";
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "setting to x64 or do it yourself if you have access";
					// Closed here and disposed again in finally.
					if (loLdcommon.gcConn.State == ConnectionState.Open)
					{
						loLdcommon.gcConn.Close();
					}
					return null;
				}
				// A null or empty tcClientfilter leaves lcClientfilter unset.
				if (!string.IsNullOrEmpty(tcClientfilter))
				{
					// Only opening braces are stripped, and a leading " and " is added so the
					// filter can follow earlier conditions. For {SYSFIRMCLIENTMAS.city='X' the
					// result is " and SYSFIRMCLIENTMAS.city='X' ".
					lcClientfilter = " and " + tcClientfilter.Replace("{", "") + " ";
				}
				text = string.Empty;
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// First run of shared conditions: financial year, firm, date window, cages,
				// product list, transaction kind and client conditions. Later runs repeat subsets
				// of these.
				text = text + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				// Dates are formatted with the invariant culture as a four-digit year, two-digit
				// month and two-digit day separated by slashes, matching the 'YYYY/MM/DD' mask
				// given to to_date, so the thread culture cannot change the text. trunc on
				// invoicedate drops the time, so both bounds cover whole days inclusively.
				text = text + " and trunc(trnrecvsrqacmas.invoicedate) >= to_date('" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + " and trunc(trnrecvsrqacmas.invoicedate) <= to_date('" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += " and trnrecvsrqacmas.cages = 0 ";
				// Only the value 0 adds the product restriction. tcProductfilter must then be
				// non-null, or Replace throws and the catch returns null.
				if (tnEntireProduct == 0)
				{
					// Each "{" in the product list becomes two single quotes before the list is
					// passed to DBMS_UTILITY.comma_to_table, whose COLUMN_VALUE rows form the IN
					// set.
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				// Restricts this run to debitcredit '3' and excludes the reasons IIN and IOUT.
				text += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				text += "and trnrecvsrqacmas.cages = 0 ";
				// Clients whose customgroupcode is 1000 are excluded, and only in this first run.
				text += "and sysfirmclientmas.customgroupcode <> 1000 ";
				// Replace is case-sensitive, so only the exact uppercase table names in the
				// caller's filter are lowercased; other casings pass through as written.
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "sysfirmclientmas").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				// The range applies only when no client filter was given and both bounds are
				// non-empty. A missing bound drops the range entirely rather than leaving it open
				// on one side.
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					// Single quotes inside a code are doubled so the value stays one SQL literal:
					// a code A'1 becomes A''1.
					text = text + " and trnrecvsrqacmas.clientcode >= '" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + " and trnrecvsrqacmas.clientcode <= '" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The second run repeats the financial year, firm, date window, cages and
				// transaction-kind conditions, but without the customgroupcode exclusion.
				text = text + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				text = text + " and trunc(trnrecvsrqacmas.invoicedate) >= to_date('" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + " and trunc(trnrecvsrqacmas.invoicedate) <= to_date('" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += " and trnrecvsrqacmas.cages = 0 ";
				text += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				text += "";
				text += "";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				// Same lowercase rewrite of the client filter as in the first run.
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "sysfirmclientmas").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + " and trnrecvsrqacmas.clientcode >= '" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + " and trnrecvsrqacmas.clientcode <= '" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The third run carries the financial year, the firm number and both dates,
				// followed by the product and client conditions.
				text = text + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += "";
				text += "";
				text += "";
				text += "";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += "";
				text += "";
				// From this run on, the uppercase SYSFIRMCLIENTMAS name is removed from the client
				// filter instead of lowercased, while SYSFIRMCUSTOMERMAS is still lowercased.
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				// Every run guards the client-code range with the same three conditions, so either
				// all runs carry the range or none does.
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The fourth run carries the financial year and firm, both dates, then the cages
				// and transaction-kind conditions.
				text = text + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += "";
				text += "";
				text += " and trnrecvsrqacmas.cages = 0 ";
				text += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += "";
				text += "";
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// Runs from here on have no financial-year condition, though the firm number and
				// date values still appear.
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += "";
				text += "";
				// Cages is the only fixed condition kept in this run; the transaction-kind
				// condition is not added.
				text += " and trnrecvsrqacmas.cages = 0 ";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += "";
				text += "";
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The fifth run has the firm number and both dates plus the product and client
				// conditions, with neither the cages nor the transaction-kind condition.
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += "";
				text += "";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += "";
				text += "";
				text += "";
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				// The start date is inserted alone here, in the same invariant slash-separated
				// form.
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// This run carries the firm number, two date values, then the product and client
				// conditions.
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += "";
				text += "";
				text += "";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += "";
				text += "";
				text += "";
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// This run has the firm number and the start date only before its product and
				// client conditions.
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The end date is inserted alone here, in the same invariant form as the lone
				// start date earlier.
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// This run pairs the firm number with the end date only.
				text = text + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				if (tnEntireProduct == 0)
				{
					text = text + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// The last dated run has the firm number, both dates and the client conditions,
				// but no product clause, so tnEntireProduct does not affect it.
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text = text + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text = text + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				text += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				// From here the firm number is inserted on its own six times before the final
				// client conditions.
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text += "";
				text = text + "" + loLdcommon.gcFirmnumber + "'";
				text += "";
				text += "";
				text += "";
				// The last run appends the prepared client filter exactly as built, with neither
				// table name rewritten.
				text += lcClientfilter;
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					text = text + "" + tcStartclientcode.Replace("'", "''") + "'";
					text = text + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				// The ordering puts firm and product first, then client, invoice date,
				// debit/credit and invoice, then the detail table's product group, product and
				// price.
				text += "order by trnrecvsrqacmas.firmnumber, trnrecvsrqacmas.productcode0";
				text += ",null,0 ";
				text += ", trnrecvsrqacmas.productcode,trnrecvsrqacmas.clientcode,trnrecvsrqacmas.invoicedate";
				text += ",trnrecvsrqacmas.debitcredit,trnrecvsrqacmas.invoice";
				text += ",trnrecvsrqacdetsec.productgroupcode,trnrecvsrqacdetsec.productcode,trnrecvsrqacdetsec.price";
				text += "";
				text += "";
				// The adapter is held on loLdcommon so the finally block can dispose it; Fill runs
				// the statement on the already open connection.
				loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(text, loLdcommon.gcConn);
				loLdcommon.moDataadapter.Fill(loDatatable);
				// Set on success as well. A query with no matches returns an empty table, with the
				// message showing 0, not null.
				loLdcommon.gcErrormessage = "Register Of Securities Section : " + loDatatable.Rows.Count;
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				// Cleared only on success; on failure text still holds the built SQL for the error
				// log.
				text = null;
				return loDatatable;
			}
			catch (Exception ex)
			{
				int lnLinenumber = 0;
				// The first frame in the trace that carries ":line N" supplies the number; Index >
				// 0 rules out a match at position 0, and without any line information the value
				// stays 0.
				if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line [0-9]+"))
				{
					if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line [0-9]+").Index > 0)
					{
						lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line ([0-9]+)").Groups[1].Value);
					}
				}
				// In this message, "Line No:" is followed by the method name and then the parsed
				// number.
				loLdcommon.gcErrormessage = "Error encountered : " + ex.Message + Environment.NewLine + "Line No: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " : -  " + lnLinenumber;
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				// Logged under the method name prefixed with "Error in:", with user id and login
				// IP joined into one argument and the SQL text built so far.
				loLdcommon.WriteToErrorLog("Error in:" + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, text);
				return null;
			}
			finally
			{
				// Runs on every path, including the early null returns, leaving loLdcommon with
				// neither an adapter nor a connection.
				loLdcommon.moDataadapter?.Dispose();
				loLdcommon.moDataadapter = null;
				loLdcommon.gcConn.Dispose();
				loLdcommon.gcConn = null;
			}
		}
	}
}
