/*
 * Loads a DataTable from Oracle for a firm and date range, using the connection, branch, filter
 * and user settings on the passed ldclasslibrary, and reports the outcome in its gcErrormessage.
 * getTop25Commodity checks for an open connection and rejects a 32-bit process on a 64-bit OS. It
 * builds Gsbrsleadertype and filter text from the sub-branch arrays, passing each value through
 * EscapeSqlLiteral, then concatenates that with string table pieces, the firm number and both
 * dates into one query. Every exit closes the connection, and the finally block disposes and
 * clears the adapter and connection, so each call needs a newly opened connection.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using Resources;


namespace Inspection
{
	public partial class Inspectionofbooksofaccounts: BLL.BllDisposable
	{
		#region Public Methods
		/// <summary>
		/// Returns the filled table, or null with gcErrormessage set when the connection is not
		/// open, a 32-bit process runs on a 64-bit OS, or an exception is thrown.
		/// </summary>
		public DataTable getTop25Commodity(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon)
		{
			DataTable ldtTmp = new DataTable();
			// Starts empty so a failure before the SQL is built logs empty query text.
			string lcSqlstatement = string.Empty;
			
				try
				{
					// DB Connection is not open
					if (loLdcommon.gcConn.State != ConnectionState.Open)
					{
						loLdcommon.gcErrormessage = "Connection is not open";
						return null;
					}
					// Program Compiled to 64BitArchitecture, However Program is running on 32Bit Process
					if (Environment.Is64BitOperatingSystem==true && Environment.Is64BitProcess==false)
					{
						loLdcommon.gcErrormessage = "3FF_Program Has Been Compiled To 64DIKZ_However";
						if (loLdcommon.gcConn.State==ConnectionState.Open)
						{
							loLdcommon.gcConn.Close();
						}
						return null;
					}
					
					// Genrate Sql Where Condition
					string lcGhbrsleadertype=""; string lcGhfilter="";
					// Restrictions apply only to branch ids starting with "Z" other than "Z01001";
					// other ids leave both clauses empty, and an empty gcBranchid throws from
					// Substring into the catch block.
					if (loLdcommon.gcBranchid.Substring(0, 1)=="Z" && loLdcommon.gcBranchid!="Z01001") 
					{
						if (loLdcommon.gnSubho==1)
						{
							// Up to 75 gaSubbranchho entries, or any number for an individual
							// login, become a literal IN list; otherwise the else branch matches a
							// single firm-and-user value.
							if (loLdcommon.gaSubbranchho.Length <=75 || loLdcommon.gnIndividuallogin==1)
							{
							lcGhbrsleadertype=" and u.Gsbrsleadertype in (";
							// Each entry is added after a string table piece and closed with a
							// quote; a blank next entry closes the list and stops the loop, and a
							// list without a blank entry is closed after its last element.
							for (int ji = 0; ji <= loLdcommon.gaSubbranchho.Length-1; ji++)
							{
								lcGhbrsleadertype=lcGhbrsleadertype+StringTable.GetString(355)+EscapeSqlLiteral(loLdcommon.gaSubbranchho[ji])+"'";
								if (ji + 1 <= loLdcommon.gaSubbranchho.Length - 1)
								{
									if (loLdcommon.gaSubbranchho[ji + 1].Trim() != string.Empty)
									{
										lcGhbrsleadertype = lcGhbrsleadertype + ",";
									}
									else
									{
										lcGhbrsleadertype = lcGhbrsleadertype + ")";
										break;
									}
								}
								else
								{
									lcGhbrsleadertype = lcGhbrsleadertype + ")";
								}
							}
							// Any of the seven flags adds an OR group over gaSubbranchcode, opened
							// with "((" and closed with "))" by the same blank-terminated walk.
							if (loLdcommon.gnFamilyfilter==1 || loLdcommon.gnSubFamilyfilter==1 || loLdcommon.gnDealerfilter==1 || loLdcommon.gnTeamleaderfilter==1 || loLdcommon.gnIntroducerfilter==1 || loLdcommon.gnRelationshipfilter==1 || loLdcommon.gnCurDealerfilter==1)
							{
								lcGhfilter=" and ((";
								for (int ji = 0; ji <= loLdcommon.gaSubbranchcode.Length-1; ji++)
								{
									// The first set flag picks the column, in the order family,
									// sub-family, dealer, current dealer, team leader, introducer;
									// current dealer compares alias v rather than u, and a
									// relationship flag alone falls through to u.IDCARDGROUP.
									if (loLdcommon.gnFamilyfilter==1)
									{
										lcGhfilter=lcGhfilter+"u.IDFAMILY='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else if (loLdcommon.gnSubFamilyfilter==1)
									{
										lcGhfilter=lcGhfilter+"u.IDSUBFAMILY='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else if ( loLdcommon.gnDealerfilter==1 )
									{
										lcGhfilter=lcGhfilter+"u.RF_DEALER_ID_1='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else if (loLdcommon.gnCurDealerfilter==1)
									{
										lcGhfilter=lcGhfilter+"v.UF_DEALER_ID_1='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else if (loLdcommon.gnTeamleaderfilter==1 )
									{
										lcGhfilter=lcGhfilter+"u.TEAM_LEADER_ID='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else if (loLdcommon.gnIntroducerfilter==1)
									{
										lcGhfilter=lcGhfilter+"u.RF_INTRODUCER_ID_1='"+ EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji]) +"'";
									}
									else
									{
										lcGhfilter=lcGhfilter+"u.IDCARDGROUP='"+EscapeSqlLiteral(loLdcommon.gaSubbranchcode[ji])+"'";
									}
									
									if (ji + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
									{
										if (loLdcommon.gaSubbranchcode[ji + 1].Trim() != string.Empty)
										{
											lcGhfilter = lcGhfilter + " or ";
										}
										else
										{
											lcGhfilter = lcGhfilter + "))";
											break;
										}
									}
									else
									{
										lcGhfilter = lcGhfilter + "))";
									}
								}
								}
							}
							else
							{
								lcGhbrsleadertype=" and u.gsbrsleadertype in (";
								// The single value is the firm number and user id joined by "_",
								// placed between string table pieces that complete the IN list.
								lcGhbrsleadertype=lcGhbrsleadertype+StringTable.GetString(899)+EscapeSqlLiteral(loLdcommon.gcFirmnumber)+"_"+EscapeSqlLiteral(loLdcommon.gcUserid)+"'";
								lcGhbrsleadertype=lcGhbrsleadertype+StringTable.GetString(1033);
							}
						}
						else
						{
							// With gnSubho not 1, the list holds only gcBranchcode, closed by a
							// string table piece.
							lcGhbrsleadertype=" and u.gsbrsleadertype in ('" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + StringTable.GetString(1157);
						}
					}

						// Build Sql Select Command String
						lcSqlstatement = StringTable.GetString(64607);
					// The pieces must stay in this order, since the firm number, both dates and
					// the restriction text are spliced in at fixed points.
					lcSqlstatement += StringTable.GetString(64648);
					lcSqlstatement += StringTable.GetString(64749);
					lcSqlstatement += StringTable.GetString(3361);
					lcSqlstatement += StringTable.GetString(3567);
					lcSqlstatement += StringTable.GetString(3745);
					lcSqlstatement += StringTable.GetString(3840);
					lcSqlstatement += StringTable.GetString(64838);
					lcSqlstatement += StringTable.GetString(64959);
					lcSqlstatement += StringTable.GetString(3361);
					lcSqlstatement += StringTable.GetString(3567);
					lcSqlstatement += StringTable.GetString(3745);
					lcSqlstatement += StringTable.GetString(3840);
					lcSqlstatement += StringTable.GetString(65107);
					lcSqlstatement += StringTable.GetString(65237);
					lcSqlstatement += StringTable.GetString(65288);
					lcSqlstatement += StringTable.GetString(65365);
					lcSqlstatement += StringTable.GetString(65474);
					lcSqlstatement += StringTable.GetString(65567);
					lcSqlstatement += StringTable.GetString(65648);
					lcSqlstatement += StringTable.GetString(65751);
					lcSqlstatement = lcSqlstatement + StringTable.GetString(65846) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + StringTable.GetString(4234);
					lcSqlstatement += StringTable.GetString(65907);
					// Dates are written as yyyy/MM/dd text and read back by to_date with the
					// matching yyyy/mm/dd mask.
					lcSqlstatement = lcSqlstatement + StringTable.GetString(65980) + tdStartdate.ToString("yyyy/MM/dd") + "', 'yyyy/mm/dd')";
					lcSqlstatement = lcSqlstatement + StringTable.GetString(66053) + tdEnddate.ToString("yyyy/MM/dd") + "', 'yyyy/mm/dd')";
					lcSqlstatement += StringTable.GetString(66126);
					lcSqlstatement += StringTable.GetString(66197);
					lcSqlstatement += StringTable.GetString(66276);
					lcSqlstatement += StringTable.GetString(66349);
					lcSqlstatement += StringTable.GetString(66691);
					// The Gsbrsleadertype text goes through a Replace of one string table piece by
					// another before insertion, while lcGhfilter is added unchanged.
					lcSqlstatement = lcSqlstatement + StringTable.GetString(66752) + lcGhbrsleadertype.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + lcGhfilter;
					lcSqlstatement += StringTable.GetString(19935);
					lcSqlstatement += StringTable.GetString(66861);
					lcSqlstatement += StringTable.GetString(20057);
					lcSqlstatement += StringTable.GetString(66928);
					lcSqlstatement += StringTable.GetString(67019);
					lcSqlstatement += StringTable.GetString(67100);
					lcSqlstatement += StringTable.GetString(67173);
					lcSqlstatement += StringTable.GetString(65567);
					lcSqlstatement = lcSqlstatement + StringTable.GetString(67234) + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "'";
					lcSqlstatement += StringTable.GetString(67301);
					lcSqlstatement += StringTable.GetString(67406);
					lcSqlstatement += StringTable.GetString(67463);
						
						// Fill Data Table
						loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, loLdcommon.gcConn);
						
				// The adapter is kept on the shared ldclasslibrary, so the finally block disposes
				// it there.
				loLdcommon.moDataadapter.Fill(ldtTmp);

						// After Operation Close Connection
						if (loLdcommon.gcConn.State == ConnectionState.Open)
						{
							loLdcommon.gcConn.Close();
						}
						
						// For 12 rows this reads "Total rows are 12".
						loLdcommon.gcErrormessage = "Total rows are " + ldtTmp.Rows.Count.ToString();
						lcSqlstatement = null;
						return ldtTmp;
				}
				
				catch (Exception ex)
				{
					// Stays 0 unless a ":line N" marker appears after the first character of the
					// stack trace; the first digit run six characters past a string table lookup
					// text's position is then used.
					int lnLineno=0;
					if (Regex.IsMatch(ex.StackTrace,":line [0-9]+"))
					{ 
						if (Regex.Match(ex.StackTrace,":line [0-9]+").Index>0)
						{ 
							lnLineno=Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
						}
					}
					// The caller reads this after the null return; the line number is appended
					// after "_" with no label.
					loLdcommon.gcErrormessage = "13J_Error While Loading Inspection. - " + ex.Message + System.Environment.NewLine + "Inspectionofbooksofaccounts-" + MethodBase.GetCurrentMethod().Name + "_" + lnLineno;
					// After Operation Close Connection
					if (loLdcommon.gcConn.State == ConnectionState.Open)
					{
						loLdcommon.gcConn.Close();
					}
					// Logs the user id and login IP concatenated, together with the query text
					// built so far.
					loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlstatement);
					return null;
				}
				
				finally
				{
					// Runs after every return, including the early ones, leaving the
					// ldclasslibrary with no adapter and no connection.
					if (loLdcommon.moDataadapter != null)
					{
						loLdcommon.moDataadapter.Dispose();
					}
					loLdcommon.moDataadapter = null;
					loLdcommon.gcConn?.Dispose();
					loLdcommon.gcConn = null;
				}
		}
		#endregion

	}
	
}
