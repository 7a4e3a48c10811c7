using BLL;
using Ldcommon;
using System;
using System.Data;
using System.Globalization;

namespace Inspection
{
	public partial class Inspectionofbooksofaccounts : BllDisposable
	{
		public DataTable getregisterofsecurities(ldclasslibrary loLdcommon, DateTime tdStartDate, DateTime tdEndDate, string tcStartclientcode, string tcEndclientcode, string tcClientfilter, int tnEntireProduct, string tcProductfilter)
		{
			string lcSqlquery = string.Empty;
			string lcClientfilter = string.Empty;
			DataTable loDatatable = new DataTable();
			try
			{
				if (loLdcommon.gcConn.State != ConnectionState.Open)
				{
					loLdcommon.gcErrormessage = "Database connection failed";
					return null;
				}
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					loLdcommon.gcErrormessage = "Can't Run in 32 Bit mode on a 64 Bit Operating System....";
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "PELSARA Can't Run in 32 bit mode because it is a 64 bit application, please contact";
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "your support representitive and tell them to change the project properties and set platform";
					loLdcommon.gcErrormessage += Microsoft.VisualBasic.Constants.vbCrLf;
					loLdcommon.gcErrormessage += "    ";
					loLdcommon.gcErrormessage += "setting to x64 or do it yourself if you have access";
					if (loLdcommon.gcConn.State == ConnectionState.Open)
					{
						loLdcommon.gcConn.Close();
					}
					return null;
				}
				if (!string.IsNullOrEmpty(tcClientfilter))
				{
					lcClientfilter = " and " + tcClientfilter.Replace("{", "") + " ";
				}
				lcSqlquery = string.Empty;
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + " and trunc(trnrecvsrqacmas.invoicedate) >= to_date('" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + " and trunc(trnrecvsrqacmas.invoicedate) <= to_date('" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += " and trnrecvsrqacmas.cages = 0 ";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				lcSqlquery += "and trnrecvsrqacmas.cages = 0 ";
				lcSqlquery += "and sysfirmclientmas.customgroupcode <> 1000 ";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "sysfirmclientmas").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.clientcode >= '" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.clientcode <= '" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + " and trunc(trnrecvsrqacmas.invoicedate) >= to_date('" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + " and trunc(trnrecvsrqacmas.invoicedate) <= to_date('" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += " and trnrecvsrqacmas.cages = 0 ";
				lcSqlquery += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				lcSqlquery += "";
				lcSqlquery += "";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "sysfirmclientmas").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.clientcode >= '" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.clientcode <= '" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and msysstmtcontrolcd.showflag IN (" + loLdcommon.gcFinancialyear + "'";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += " and trnrecvsrqacmas.cages = 0 ";
				lcSqlquery += "and trnrecvsrqacmas.debitcredit = '3' and trnrecvsrqacmas.reason not in ('IIN','IOUT') ";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += " and trnrecvsrqacmas.cages = 0 ";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += "";
				lcSqlquery += "";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.firmnumber='" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				if (tnEntireProduct == 0)
				{
					lcSqlquery = lcSqlquery + " and trnrecvsrqacmas.productcode in ( SELECT COLUMN_VALUE FROM TABLE (DBMS_UTILITY.comma_to_table ('" + tcProductfilter.Replace("{", "''") + " ";
				}
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery = lcSqlquery + "" + tdStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery = lcSqlquery + "" + tdEndDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "', 'YYYY/MM/DD') ";
				lcSqlquery += lcClientfilter.Replace("SYSFIRMCLIENTMAS", "").Replace("SYSFIRMCUSTOMERMAS", "sysfirmcustomermas");
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery = lcSqlquery + "" + loLdcommon.gcFirmnumber + "'";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += "";
				lcSqlquery += lcClientfilter;
				if (string.IsNullOrEmpty(lcClientfilter) && !string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
				{
					lcSqlquery = lcSqlquery + "" + tcStartclientcode.Replace("'", "''") + "'";
					lcSqlquery = lcSqlquery + "" + tcEndclientcode.Replace("'", "''") + "'";
				}
				lcSqlquery += "order by trnrecvsrqacmas.firmnumber, trnrecvsrqacmas.productcode0";
				lcSqlquery += ",null,0 ";
				lcSqlquery += ", trnrecvsrqacmas.productcode,trnrecvsrqacmas.clientcode,trnrecvsrqacmas.invoicedate";
				lcSqlquery += ",trnrecvsrqacmas.debitcredit,trnrecvsrqacmas.invoice";
				lcSqlquery += ",trnrecvsrqacdetsec.productgroupcode,trnrecvsrqacdetsec.productcode,trnrecvsrqacdetsec.price";
				lcSqlquery += "";
				lcSqlquery += "";
				loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSqlquery, loLdcommon.gcConn);
				loLdcommon.moDataadapter.Fill(loDatatable);
				loLdcommon.gcErrormessage = "Register Of Securities Section : " + loDatatable.Rows.Count;
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				lcSqlquery = null;
				return loDatatable;
			}
			catch (Exception ex)
			{
				int lnLinenumber = 0;
				if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line [0-9]+"))
				{
					if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line [0-9]+").Index > 0)
					{
						lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line ([0-9]+)").Groups[1].Value);
					}
				}
				loLdcommon.gcErrormessage = "Error encountered : " + ex.Message + Environment.NewLine + "Line No: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " : -  " + lnLinenumber;
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				loLdcommon.WriteToErrorLog("Error in:" + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlquery);
				return null;
			}
			finally
			{
				loLdcommon.moDataadapter?.Dispose();
				loLdcommon.moDataadapter = null;
				loLdcommon.gcConn.Dispose();
				loLdcommon.gcConn = null;
			}
		}
	}
}
