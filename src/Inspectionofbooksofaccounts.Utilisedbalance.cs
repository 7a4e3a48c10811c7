/*
 * Builds one large Oracle SQL statement from a transaction date, four day offsets, a balance
 * direction, an amount and several switches. It runs the statement on the connection held by the
 * ldclasslibrary object and returns the rows as a DataTable, or null on any failure. The
 * sub-branch and broker filter fragments are built first from login fields on that object, then
 * the cut-off dates, and then the SQL text is concatenated in a fixed order and given to an
 * OracleDataAdapter. State flows both ways through that object: the method reads gcConn,
 * gcBranchid, gcFirmnumber and the filter flags, and writes gcErrormessage and moDataadapter. On
 * every outcome the finally block disposes the adapter and the connection and clears both, so the
 * caller must supply a new open connection before the next query.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Reflection;

namespace Inspection
{
	public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
	{
		
		
		/// <summary>
		/// Returns the rows produced by the built query, grouped so that their summed Amount is
		/// positive or negative depending on tcDatacriteria. Returns null when the connection is
		/// not open, when a 32-bit process runs on a 64-bit OS, or when any exception is thrown;
		/// gcErrormessage then holds the reason. tcSebiageingdate receives the four computed
		/// cut-off dates.
		/// </summary>
		public DataTable getUtilisedbalance(System.DateTime tdTransactiondate, string tcDatacriteria, int tnTotaldays1, int tnTotaldays2, int tnTotaldays3, int tnTotaldays4, int tnAngleselection, double tnAmount, Ldcommon.ldclasslibrary loLdcommon, int tnIncludepreviousyear, int tnIgnorebounced, int tnonlyReconciledentries, out string tcSebiageingdate, int tnTransfermodeclearance)
		{
			
			// Declared outside the try so the catch block can pass whatever SQL has been built so
			// far to the error log.
			string lcSqlcmd = string.Empty;
			
			
			// An out parameter must be assigned on every path. The early returns below leave it
			// null; only a run that reaches the date step gets the four-date string.
			tcSebiageingdate = null;
			
			try {
				
				// The adapter is given this connection directly, so an unopened connection stops
				// the method here. The finally block still disposes it.
				if (loLdcommon.gcConn.State != ConnectionState.Open)
				{
					loLdcommon.gcErrormessage = "Database Connection Error";
					return null;
				}
				
				// Only a 32-bit process on a 64-bit OS is rejected; a 64-bit process, or any
				// process on a 32-bit OS, continues.
				if (Environment.Is64BitOperatingSystem)
				{
					if (!Environment.Is64BitProcess)
					{
						loLdcommon.gcErrormessage = "32 bit Application is Running on 64 bit machine - Application error";
						if (loLdcommon.gcConn.State == ConnectionState.Open) {
							loLdcommon.gcConn.Close();
						}
						return null;
					}
				}
				
				// selection criteria --------
				string lcSubbranchfilcriteria = string.Empty;
				string lcBroker_filcriteria = string.Empty;
				
				// Both filter fragments stay empty unless the branch id starts with "T" and is not
				// exactly "TEQTY". When they stay empty, no sub-branch or broker restriction
				// reaches the SQL.
				if (loLdcommon.gcBranchid.Substring(0, 1) == "T")
				{
					if (loLdcommon.gcBranchid != "TEQTY")
					{
						
						// With gnSubho set, the sub-branch list comes from gaSubbranchho or from a
						// subquery, and the broker filter may also be built. Otherwise the list
						// holds only gcBranchcode and the broker filter stays empty.
						if (loLdcommon.gnSubho == 1) {
							// Up to 75 sub-branches, or any count for an individual login, are
							// written as a literal IN list. Beyond that, a subquery on mbr_trail
							// for this firm and user is used instead.
							if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1) {
								lcSubbranchfilcriteria = " in ('";
								for (var lnLoop = 0; lnLoop <= loLdcommon.gaSubbranchho.Length - 1; lnLoop++)
								{
									// Every value is followed by ',' and the closing ') is added
									// either when the next entry is blank or after the last entry.
									// Tracing {"A","B"}: after A the text is " in ('A','", after B
									// it is " in ('A','B','", and the last-entry branch makes " in
									// ('A','B','')". A blank entry ends the list early, so any
									// entries after it are ignored.
									lcSubbranchfilcriteria = lcSubbranchfilcriteria + EscapeSqlLiteral(loLdcommon.gaSubbranchho[lnLoop]) + "','";
									if ((lnLoop + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
									{
										if (string.IsNullOrEmpty(loLdcommon.gaSubbranchho[lnLoop + 1].Trim()))
										{
											lcSubbranchfilcriteria += "')";
											break;
										}
									}
									else
									{
										lcSubbranchfilcriteria += "')";
									}
								}
							}
							else {
								// Subquery form: selects sub-branches with subbroker_tag 'Y' and
								// security_id 'High' for the current firm and user. The firm
								// number and user id pass through EscapeSqlLiteral before being
								// quoted.
								lcSubbranchfilcriteria = " in (select mbr_trail.subbranch from mbr_trail where mbr_trail.subbroker_tag = 'Y' ";
								lcSubbranchfilcriteria = lcSubbranchfilcriteria + " and mbr_trail.Firmno = '" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "' and mbr_trail.user_id = '" + EscapeSqlLiteral(loLdcommon.gcUserid) + "'";
								lcSubbranchfilcriteria += " and mbr_trail.security_id = 'High') ";
							}
							// Any of the seven filter flags enables the broker filter. The values
							// in gaSubbranchcode are OR-ed together inside one parenthesised group
							// that starts with " and (".
							if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
							{
								lcBroker_filcriteria = " and (";
								for (var lnLoop = 0; lnLoop <= loLdcommon.gaSubbranchcode.Length - 1; lnLoop++)
								{
									// One column is used for all values, chosen by the first set
									// flag in this order: family, sub-family, dealer, current
									// dealer, team leader, introducer. The final rm_code branch is
									// reached when, of the seven flags, only the relationship flag
									// is set.
									if (loLdcommon.gnFamilyfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbrrefer.mbr_trail.branch_cd,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else if (loLdcommon.gnSubFamilyfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbr_trail.sub_brok,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else if (loLdcommon.gnDealerfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbrrefer.mbr_trail.sub_broker,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else if (loLdcommon.gnCurDealerfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbrrefer.client_master.cur_saubid,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else if (loLdcommon.gnTeamleaderfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbrrefer.client_master.teamleader1,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else if (loLdcommon.gnIntroducerfilter == 1)
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " ltrim(abs(nvl(mbrrefer.client_master.introducer,0))) = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									else
									{
										lcBroker_filcriteria = lcBroker_filcriteria + " mbrrefer.client_master.rm_code = '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnLoop]) + "'";
									}
									// Same stopping rule as the sub-branch list: " or " is added
									// while the next entry is non-blank, and ")" closes the group
									// at a blank entry or after the last one. With the family flag
									// and {"5","7"}, each value becomes its own branch_cd
									// comparison, the two comparisons are joined by " or ", and
									// the group closes with ")".
									if ((lnLoop + 1) <= (loLdcommon.gaSubbranchcode.Length - 1))
									{
										if (!string.IsNullOrEmpty(loLdcommon.gaSubbranchcode[lnLoop + 1].Trim())) {
											lcBroker_filcriteria += " or ";
										}
										else
										{
											lcBroker_filcriteria += ")";
											break;
										}
									}
									else
									{
										lcBroker_filcriteria += ")";
									}
								}
							}
						}
						else {
							// Without gnSubho, the IN list holds only the login's own branch code.
							lcSubbranchfilcriteria = " in ('" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "')";
						}
					}
				}
				//----------------
				
				DataTable loDatatable = new DataTable();
				string lcFromdatecyfr = string.Empty;
				string lcDatecriteria = null;
				string lcDealerfilcriteria = null;
				string lcFirmcriteria = null;
				// Each tnTotaldaysN is subtracted from the transaction date, so positive counts
				// move back in time. With tnTotaldays1 = 30 and tnTotaldays2 = 60, the from date
				// is 30 days and the to date 60 days before tdTransactiondate.
				// ltTransactionplusone is the day after it.
				DateTime ltTransactionplusone = tdTransactiondate.AddDays(1);
				DateTime ltTransactiondatefrom = tdTransactiondate.AddDays(tnTotaldays1 * -1);
				DateTime ltTransactiondateto = tdTransactiondate.AddDays(tnTotaldays2 * -1);
				DateTime ltLedgersdatefrom = tdTransactiondate.AddDays(tnTotaldays3 * -1);
				DateTime ltLedgerdateto = tdTransactiondate.AddDays(tnTotaldays4 * -1);
				// The "next" variants are one day later than their base dates, so 30 days back
				// becomes 29 days back. They go into their own part of the SQL, while the base
				// dates are paired with the having clause further down.
				DateTime ltTransactiondatefromnext = tdTransactiondate.AddDays(tnTotaldays1 * -1).AddDays(1);
				DateTime ltTransactiondatetonext = tdTransactiondate.AddDays(tnTotaldays2 * -1).AddDays(1);
				DateTime ltLedgersdatefromnext = tdTransactiondate.AddDays(tnTotaldays3 * -1).AddDays(1);
				DateTime ltLedgerdatetonext = tdTransactiondate.AddDays(tnTotaldays4 * -1).AddDays(1);
				
				// Reported to the caller in this order: from, to, ledger from, ledger to. Each is
				// formatted as dd/MMM/yyyy and they are separated by "--".
				tcSebiageingdate = ltTransactiondatefrom.ToString("dd/MMM/yyyy") + "--" + ltTransactiondateto.ToString("dd/MMM/yyyy") + "--" + ltLedgersdatefrom.ToString("dd/MMM/yyyy") + "--" + ltLedgerdateto.ToString("dd/MMM/yyyy");
				
				
				// Only "CreditBalance", ignoring surrounding spaces, selects groups with a
				// positive sum; every other value selects a negative sum. A sum of exactly zero
				// matches neither. A null tcDatacriteria throws here and ends in the catch block.
				if (tcDatacriteria.Trim() == "CreditBalance")
				{
					lcDatecriteria = " having sum(nvl(Amount,0)) > 0 ";
				}
				else
				{
					lcDatecriteria = " having sum(nvl(Amount,0)) < 0 ";
				}
				
				lcSqlcmd = string.Empty;
				
				// This firm-number and sub_Tag 'Y' condition is reused in the current-year,
				// previous-year and main parts. lcFirmcriteria is the bare escaped firm number,
				// used in the previous-year block.
				lcDealerfilcriteria = " and mbrrefer.mbr_trail.firmno = '" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "' and mbrrefer.mbr_trail.sub_Tag = 'Y' ";
				lcFirmcriteria = "" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "";
				
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + lcDealerfilcriteria;
				// tnIgnorebounced and the financial year are inserted as plain integer text.
				lcSqlcmd = lcSqlcmd + "" + tnIgnorebounced.ToString() + "";
				lcSqlcmd = lcSqlcmd + "" + loLdcommon.gnFinancialyear.ToString() + "";
				lcSqlcmd = lcSqlcmd + "";
				
				// When tnIncludepreviousyear is 1, a second block with the same dealer filter is
				// added for gnFinancialyear - 1. Any other value keeps the current year only; the
				// same test gates the later previous-year block.
				if (tnIncludepreviousyear == 1)
				{
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + lcDealerfilcriteria;
					lcSqlcmd = lcSqlcmd + "" + tnIgnorebounced.ToString() + "";
					lcSqlcmd = lcSqlcmd + "" + (loLdcommon.gnFinancialyear - 1).ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
				}
				
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				// A tnonlyReconciledentries of 0 adds one segment. Any non-zero value adds a
				// longer segment instead, which also carries the day after the transaction date.
				if (tnonlyReconciledentries == 0)
				{
					lcSqlcmd = lcSqlcmd + "";
				}
				else
				{
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("") + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
				}
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				// tnTransfermodeclearance is inserted as integer text, here and again in the
				// previous-year block.
				lcSqlcmd = lcSqlcmd + "" + tnTransfermodeclearance.ToString() + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + lcDealerfilcriteria;
				lcSqlcmd = lcSqlcmd + "" + loLdcommon.gnFinancialyear.ToString() + "";
				// The sub-branch filter from the top of the method is appended here for the
				// current year and again in the previous-year block.
				if (tnIncludepreviousyear == 1)
				{
					lcSqlcmd = lcSqlcmd + "" + lcFromdatecyfr + "" + lcSubbranchfilcriteria + "";
				}
				else
				{
					lcSqlcmd = lcSqlcmd + "" + lcFromdatecyfr + "" + lcSubbranchfilcriteria + "";
				}
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				
				if (tnIncludepreviousyear == 1)
				{
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					if (tnonlyReconciledentries == 0)
					{
						lcSqlcmd = lcSqlcmd + "";
					}
					else
					{
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("") + "";
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "";
						lcSqlcmd = lcSqlcmd + "";
					}
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnTransfermodeclearance.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					// The previous-year block pairs the day after the transaction date with
					// lcFirmcriteria and gnFinancialyear - 1.
					lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("dd/MMM/yyyy") + "" + lcFirmcriteria;
					lcSqlcmd = lcSqlcmd + "" + (loLdcommon.gnFinancialyear - 1).ToString() + "";
					lcSqlcmd = lcSqlcmd + lcSubbranchfilcriteria + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
				}
				
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				// The four shifted dates are inserted in the order of tnTotaldays1 to
				// tnTotaldays4.
				lcSqlcmd = lcSqlcmd + "" + ltTransactiondatefromnext.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltTransactiondatetonext.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltLedgersdatefromnext.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltLedgerdatetonext.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				// Each of the four base dates is followed immediately by the same having clause,
				// so the sign test chosen above is applied once per cut-off date.
				lcSqlcmd = lcSqlcmd + "" + ltTransactiondatefrom.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "" + lcDatecriteria + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltTransactiondateto.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "" + lcDatecriteria + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltLedgersdatefrom.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "" + lcDatecriteria + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltLedgerdateto.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "" + lcDatecriteria + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + ltTransactionplusone.ToString("dd/MMM/yyyy") + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				// Each direction branch inserts tnAmount eight times, as the text produced by
				// double.ToString().
				if (tcDatacriteria.Trim() == "CreditBalance")
				{
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
				}
				else
				{
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "" + tnAmount.ToString() + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
					lcSqlcmd = lcSqlcmd + "";
				}
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "";
				lcSqlcmd = lcSqlcmd + "";
				// The broker filter is appended only here, among the firm-number conditions. It is
				// empty when the branch checks at the top did not apply.
				lcSqlcmd = lcSqlcmd + "" + lcFromdatecyfr + "" + lcBroker_filcriteria;
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "" + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "";
				lcSqlcmd = lcSqlcmd + "";
				// The closing segment again depends on whether tcDatacriteria is "CreditBalance".
				if (tcDatacriteria.Trim() == "CreditBalance")
				{
					lcSqlcmd = lcSqlcmd + "";
				}
				else
				{
					lcSqlcmd = lcSqlcmd + "";
				}
				lcSqlcmd = lcSqlcmd + "";
				lcSqlcmd = lcSqlcmd + "";
				
				
				// The adapter is stored on loLdcommon so the finally block can dispose it whether
				// Fill succeeds or throws.
				loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcmd, loLdcommon.gcConn);
				loLdcommon.moDataadapter.Fill(loDatatable);
				
				
				// On success, gcErrormessage carries a row count such as "Returning 12" rather
				// than an error.
				loLdcommon.gcErrormessage = "Returning " + loDatatable.Rows.Count.ToString();
				
				if (loLdcommon.gcConn.State == ConnectionState.Open) {
					loLdcommon.gcConn.Close();
				}
				
				lcSqlcmd = null;
				return loDatatable;
			}
			catch (Exception loErr)
			{
				
				
				// The line number for the log is 0 unless the stack trace contains ":line N" after
				// its first character; in that case the first N found is used.
				int lnNoLine = 0;
				if (System.Text.RegularExpressions.Regex.IsMatch(loErr.StackTrace, ":line [0-9]+"))
				{
					if (System.Text.RegularExpressions.Regex.Match(loErr.StackTrace, ":line [0-9]+").Index > 0)
					{
						lnNoLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(loErr.StackTrace, ":line ([0-9]+)").Groups[1].Value);
					}
				}
				loLdcommon.gcErrormessage = "Error : " + loErr.Message + Environment.NewLine + "Method Name : " + MethodBase.GetCurrentMethod().Name + " :: Line Number" + lnNoLine;
				
				// IndexOf returns 0 only when the message starts with "ORA-". Any other message,
				// including one that contains ORA- further in, is replaced by "Database Exception"
				// before logging.
				if ((loErr.Message.IndexOf("ORA-") != 0))
				{
					loLdcommon.gcErrormessage = "Database Exception";
				}
				
				// The log receives the stack trace, the final message, the firm number and the SQL
				// text built up to the point of failure.
				loLdcommon.WriteToErrorLog("Scrutiny", loErr.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, "", lcSqlcmd);
				if (loLdcommon.gcConn.State == ConnectionState.Open) {
					loLdcommon.gcConn.Close();
				}
				return null;
			}
			finally
			{
				
				// This runs on every path, including the early returns. The adapter and the
				// connection on loLdcommon are disposed and set to null, so that object needs a
				// new connection before another call.
				loLdcommon.moDataadapter?.Dispose();
				loLdcommon.moDataadapter = null;
				
				loLdcommon.gcConn?.Dispose();
				loLdcommon.gcConn = null;
			}
		}
		
	}
	
}
