/*
 * Builds one Oracle query by appending StringTable text pieces in a fixed order, runs it through
 * an OracleDataAdapter on the open connection held by the shared ldclasslibrary object, and
 * returns the filled DataTable, or null on any failure. First it assembles a branch filter from
 * login fields on loLdcommon, plus a code filter when a staff filter flag is set. The branch
 * filter is spliced into the query three times and the code filter once. The firm number and both
 * dates are embedded as literals. Status and errors come back through loLdcommon.gcErrormessage,
 * and the finally block always disposes the adapter and connection and clears both fields.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Ldcommon;
using BLL;
using Resources;
using Oracle.ManagedDataAccess.Client;
namespace Inspection
{
	public partial class Inspectionofbooksofaccounts : BllDisposable
	{
		/// <summary>
		/// The caller must pass loLdcommon with an already open gcConn. Every call, whether it
		/// succeeds or fails, leaves gcConn disposed and set to null, so each later call needs a
		/// fresh open connection.
		/// </summary>
		public DataTable getcldetailswithdpandbank(DateTime tdStartdate, DateTime tdEnddate, ldclasslibrary loLdcommon)
		{
			DataTable loResult = new DataTable();
			// Declared outside the try so the catch block can log whatever query text was built
			// before the failure.
			string lcSqLquery = string.Empty;
			try
			{
				// Nothing here opens the connection. The finally block still runs on this early
				// return, so the connection is disposed and cleared even here.
				if (loLdcommon.gcConn.State != ConnectionState.Open)
				{
					loLdcommon.gcErrormessage = StringTable.GetString(1);
					return null;
				}
				// Only a 32-bit process on a 64-bit OS is rejected, before any query runs. A
				// 64-bit process, or any process on a 32-bit OS, goes on.
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					loLdcommon.gcErrormessage = StringTable.GetString(205);
					if (loLdcommon.gcConn.State == ConnectionState.Open)
					{
						loLdcommon.gcConn.Close();
					}
					return null;
				}
				// Both filters stay empty, and so add nothing to the query, unless the branch test
				// below passes.
				string lcdatabranch = "";
				string lcfilter = "";
				// The first character of gcBranchid must equal StringTable text 326, and the whole
				// id must differ from text 329. An empty gcBranchid makes Substring throw, which
				// lands in the catch block.
				if (loLdcommon.gcBranchid.Substring(0, 1) == StringTable.GetString(326) && loLdcommon.gcBranchid != StringTable.GetString(329))
				{
					if (loLdcommon.gnSubho == 1)
					{
						int i;
						// Up to 75 sub-branch entries, or any number for an individual login, are
						// written out inline. Longer lists take the else branch, whose fragment
						// does not grow with the list.
						if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
						{
							lcdatabranch = StringTable.GetString(340);
							i = 0;
							// Example: {"A","B",""} gives text 340, then A wrapped in texts 355
							// and 386, then separator 391, then B wrapped the same way. The next
							// entry is blank, so closing text 400 is appended and the loop stops.
							// An empty array leaves only text 340.
							while (i <= loLdcommon.gaSubbranchho.Length - 1)
							{
								lcdatabranch = lcdatabranch + StringTable.GetString(355) + loLdcommon.gaSubbranchho[i] + StringTable.GetString(386);
								// A separator is added only when a next entry exists and is not
								// blank. A blank next entry, or none, appends the closing text
								// instead.
								if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
								{
									if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
									{
										lcdatabranch += StringTable.GetString(391);
									}
									else
									{
										lcdatabranch += StringTable.GetString(400);
										break;
									}
								}
								else
								{
									lcdatabranch += StringTable.GetString(400);
								}
								i++;
							}

							// Entered when any of seven flags is 1. The relationship flag has no
							// branch of its own below and reaches the final else.
							if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
							{
								int j;
								lcfilter += StringTable.GetString(403);
								j = 0;
								// Follows the same separator and early-stop rule as the sub-branch
								// loop. The prefix for each code comes from the first flag set, in
								// this order: family, sub-family, dealer, current dealer, team
								// leader, introducer, otherwise text 672.
								while (j <= loLdcommon.gaSubbranchcode.Length - 1)
								{
									if (loLdcommon.gnFamilyfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(416) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else if (loLdcommon.gnSubFamilyfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(449) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else if (loLdcommon.gnDealerfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(488) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else if (loLdcommon.gnCurDealerfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(529) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else if (loLdcommon.gnTeamleaderfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(578) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else if (loLdcommon.gnIntroducerfilter == 1)
									{
										lcfilter = lcfilter + StringTable.GetString(621) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									else
									{
										lcfilter = lcfilter + StringTable.GetString(672) + loLdcommon.gaSubbranchcode[j] + StringTable.GetString(386);
									}
									if (j + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
									{
										if (loLdcommon.gaSubbranchcode[j + 1].Trim() != string.Empty)
										{
											lcfilter += StringTable.GetString(391);
										}
										else
										{
											lcfilter += StringTable.GetString(400);
											break;
										}
									}
									else
									{
										lcfilter += StringTable.GetString(400);
									}
									j++;
								}
							}
						}
						else
						{
							// Filters by the firm number and user id instead of listing codes.
							lcdatabranch = StringTable.GetString(727);
							lcdatabranch = lcdatabranch + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + StringTable.GetString(386);
							lcdatabranch += StringTable.GetString(1033);
						}
					}
					else
					{
						// Used when gnSubho is not 1: a single branch code wrapped in texts 1118
						// and 1157.
						lcdatabranch = StringTable.GetString(1118) + loLdcommon.gcBranchcode + StringTable.GetString(1157);
					}
				}
				// Each appended piece continues the SQL text of the one before, so moving or
				// dropping a line changes the statement.
				lcSqLquery = StringTable.GetString(22093);
				lcSqLquery += StringTable.GetString(14686);
				lcSqLquery += StringTable.GetString(14731);
				lcSqLquery += StringTable.GetString(1423);
				lcSqLquery = lcSqLquery + StringTable.GetString(14818) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
				lcSqLquery += StringTable.GetString(14889);
				// Both dates use format string 2174 and closing text 2195. The same pair is
				// written again further down, so a range change affects both places.
				lcSqLquery = lcSqLquery + StringTable.GetString(14972) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
				lcSqLquery = lcSqLquery + StringTable.GetString(15057) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
				lcSqLquery += StringTable.GetString(15142);
				lcSqLquery += StringTable.GetString(15229);
				lcSqLquery += StringTable.GetString(15324);
				lcSqLquery += StringTable.GetString(15413);
				lcSqLquery += StringTable.GetString(15490);
				lcSqLquery += StringTable.GetString(15567);
				// First splice: the branch filter exactly as built.
				lcSqLquery = lcSqLquery + StringTable.GetString(15644) + lcdatabranch;
				lcSqLquery += StringTable.GetString(15723);
				lcSqLquery += StringTable.GetString(15800);
				lcSqLquery += StringTable.GetString(15877);
				lcSqLquery += StringTable.GetString(15904);
				lcSqLquery += StringTable.GetString(15949);
				lcSqLquery += StringTable.GetString(16040);
				lcSqLquery = lcSqLquery + StringTable.GetString(16095) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
				lcSqLquery += StringTable.GetString(16172);
				lcSqLquery = lcSqLquery + StringTable.GetString(16259) + tdStartdate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
				lcSqLquery = lcSqLquery + StringTable.GetString(16348) + tdEnddate.ToString(StringTable.GetString(2174)) + StringTable.GetString(2195);
				lcSqLquery += StringTable.GetString(16437);
				lcSqLquery += StringTable.GetString(16528);
				// Second splice: every occurrence of text 5026 in the branch filter is replaced
				// with text 5039. An empty filter passes through unchanged.
				lcSqLquery = lcSqLquery + StringTable.GetString(16627) + lcdatabranch.Replace(StringTable.GetString(5026), StringTable.GetString(5039));
				lcSqLquery += StringTable.GetString(16720);
				lcSqLquery += StringTable.GetString(16795);
				lcSqLquery += StringTable.GetString(16920);
				lcSqLquery += StringTable.GetString(22130);
				lcSqLquery += StringTable.GetString(22167);
				lcSqLquery += StringTable.GetString(22214);
				lcSqLquery += StringTable.GetString(22313);
				lcSqLquery = lcSqLquery + StringTable.GetString(22386) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
				lcSqLquery += StringTable.GetString(22473);
				lcSqLquery += StringTable.GetString(22578);
				lcSqLquery += StringTable.GetString(22599);
				lcSqLquery += StringTable.GetString(22632);
				lcSqLquery += StringTable.GetString(22681);
				lcSqLquery += StringTable.GetString(22770);
				// Unlike the other firm number insertions, this one is closed with text 4234
				// rather than 386.
				lcSqLquery = lcSqLquery + StringTable.GetString(22821) + loLdcommon.gcFirmnumber + StringTable.GetString(4234);
				lcSqLquery += StringTable.GetString(22898);
				lcSqLquery += StringTable.GetString(22993);
				lcSqLquery += StringTable.GetString(23088);
				lcSqLquery += StringTable.GetString(23185);
				lcSqLquery += StringTable.GetString(23208);
				lcSqLquery += StringTable.GetString(23235);
				lcSqLquery += StringTable.GetString(23328);
				lcSqLquery += StringTable.GetString(23421);
				lcSqLquery += StringTable.GetString(23520);
				lcSqLquery += StringTable.GetString(23623);
				lcSqLquery += StringTable.GetString(23738);
				lcSqLquery += StringTable.GetString(23878);
				lcSqLquery += StringTable.GetString(23963);
				lcSqLquery += StringTable.GetString(24097);
				lcSqLquery += StringTable.GetString(24136);
				lcSqLquery += StringTable.GetString(24460);
				lcSqLquery += StringTable.GetString(24519);
				lcSqLquery += StringTable.GetString(24845);
				lcSqLquery += StringTable.GetString(24900);
				lcSqLquery += StringTable.GetString(25228);
				lcSqLquery += StringTable.GetString(25287);
				lcSqLquery += StringTable.GetString(25615);
				lcSqLquery += StringTable.GetString(25672);
				lcSqLquery += StringTable.GetString(25741);
				lcSqLquery += StringTable.GetString(25989);
				lcSqLquery += StringTable.GetString(26046);
				lcSqLquery += StringTable.GetString(26182);
				lcSqLquery += StringTable.GetString(26320);
				lcSqLquery += StringTable.GetString(26466);
				lcSqLquery += StringTable.GetString(26545);
				lcSqLquery += StringTable.GetString(26662);
				lcSqLquery += StringTable.GetString(26771);
				lcSqLquery += StringTable.GetString(26876);
				lcSqLquery += StringTable.GetString(26989);
				lcSqLquery += StringTable.GetString(27110);
				lcSqLquery += StringTable.GetString(27181);
				lcSqLquery += StringTable.GetString(27294);
				lcSqLquery += StringTable.GetString(27426);
				lcSqLquery += StringTable.GetString(27513);
				lcSqLquery += StringTable.GetString(27626);
				lcSqLquery += StringTable.GetString(27747);
				lcSqLquery += StringTable.GetString(27874);
				lcSqLquery += StringTable.GetString(28014);
				lcSqLquery += StringTable.GetString(28158);
				lcSqLquery += StringTable.GetString(28259);
				lcSqLquery += StringTable.GetString(28376);
				lcSqLquery += StringTable.GetString(28469);
				lcSqLquery = lcSqLquery + StringTable.GetString(28582) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
				// Third splice, and the only place the code filter is used. It comes before the
				// branch filter, whose text 5026 is replaced here with text 13531 instead of 5039.
				lcSqLquery = lcSqLquery + StringTable.GetString(28649) + lcfilter + lcdatabranch.Replace(StringTable.GetString(5026), StringTable.GetString(13531));
				lcSqLquery += StringTable.GetString(28716);
				lcSqLquery += StringTable.GetString(28783);
				lcSqLquery += StringTable.GetString(28814);
				lcSqLquery += StringTable.GetString(28861);
				lcSqLquery += StringTable.GetString(28950);
				lcSqLquery += StringTable.GetString(29059);
				lcSqLquery += StringTable.GetString(29199);
				lcSqLquery += StringTable.GetString(29473);
				lcSqLquery += StringTable.GetString(29522);
				lcSqLquery += StringTable.GetString(29609);
				lcSqLquery += StringTable.GetString(29728);
				lcSqLquery = lcSqLquery + StringTable.GetString(29827) + loLdcommon.gcFirmnumber + StringTable.GetString(386);
				lcSqLquery += StringTable.GetString(29886);
				lcSqLquery += StringTable.GetString(29963);
				lcSqLquery += StringTable.GetString(30044);
				lcSqLquery += StringTable.GetString(30153);
				lcSqLquery += StringTable.GetString(30260);
				lcSqLquery += StringTable.GetString(30375);
				lcSqLquery += StringTable.GetString(30478);
				lcSqLquery += StringTable.GetString(30589);
				lcSqLquery += StringTable.GetString(30704);
				lcSqLquery += StringTable.GetString(30803);
				lcSqLquery += StringTable.GetString(30957);
				lcSqLquery += StringTable.GetString(31111);
				lcSqLquery += StringTable.GetString(31247);
				lcSqLquery += StringTable.GetString(31340);
				lcSqLquery += StringTable.GetString(31457);
				lcSqLquery += StringTable.GetString(31554);
				lcSqLquery += StringTable.GetString(31617);
				lcSqLquery += StringTable.GetString(31682);
				lcSqLquery += StringTable.GetString(31803);
				lcSqLquery += StringTable.GetString(31870);
				lcSqLquery += StringTable.GetString(31993);
				lcSqLquery += StringTable.GetString(32219);
				lcSqLquery += StringTable.GetString(32250);
				lcSqLquery += StringTable.GetString(32319);
				// Kept on loLdcommon so the finally block can dispose it. Fill leaves an already
				// open connection open, so it is closed right after.
				loLdcommon.moDataadapter = new OracleDataAdapter(lcSqLquery, loLdcommon.gcConn);
				loLdcommon.moDataadapter.Fill(loResult);
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				// On success this field carries text 13626 followed by the row count, not an
				// error.
				loLdcommon.gcErrormessage = StringTable.GetString(13626) + loResult.Rows.Count.ToString();
				lcSqLquery = null;
				return loResult;
			}
			catch (Exception ex)
			{
				// Stays 0 unless pattern 13633 matches past the start of the stack trace. Then the
				// first run of digits after the first text 13644, skipping six characters, is read
				// as the line number.
				int lnLinenumber = 0;
				if (Regex.IsMatch(ex.StackTrace, StringTable.GetString(13633)))
				{
					if (Regex.Match(ex.StackTrace, StringTable.GetString(13633)).Index > 0)
					{
						lnLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
					}
				}
				// Combines the exception message, the method name and the parsed line number,
				// which is 0 when none was found.
				loLdcommon.gcErrormessage = StringTable.GetString(13657) + ex.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLinenumber.ToString();
				if (loLdcommon.gcConn.State == ConnectionState.Open)
				{
					loLdcommon.gcConn.Close();
				}
				// Logs the query text built so far, which may be partial or empty if the failure
				// came early.
				loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqLquery);
				// Callers detect failure by the null result and read the reason from
				// gcErrormessage.
				return null;
			}
			finally
			{
				// Runs on every path, including the early returns. The adapter and connection are
				// disposed, and both fields are set to null.
				if (loLdcommon.moDataadapter != null)
				{
					loLdcommon.moDataadapter.Dispose();
				}
				loLdcommon.moDataadapter = null;
				loLdcommon.gcConn.Dispose();
				loLdcommon.gcConn = null;
			}
		}
	}
}
