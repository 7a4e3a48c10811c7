using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Resources;
namespace Inspection;
public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
{
    public DataTable getBusinessvolume(int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, string tcProductfilter, Ldcommon.ldclasslibrary loLdcommon)
    {
        DataTable loDatatable = new DataTable();
        string lcQuery = "";
        try
        {
            if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
            {
                // no connection open goodbye
                loLdcommon.gcErrormessage = "Due to connection problems the records could not be retrieved, whether access rights details or order of procedure, please contact tech support.";
                return null;
            }
            if(Environment.Is64BitOperatingSystem)
            { 
                if(!Environment.Is64BitProcess)
                {
                  // we are running as x32 process on x64 OS and it should run at least on an x64 process.

                  loLdcommon.gcErrormessage = "We can't generate the form of x32 version, please contact the system administrator to confirm that the system version is the specified version.";
                  if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                  {
                      loLdcommon.gcConn.Close();
                  }
                  return null;
                }
            }
            string branchcode = "";
            string subbranchcode = "";
            if (loLdcommon.gcBranchid.Substring(0, 1) == "C")
            {
                //custom branch
                if (loLdcommon.gcBranchid != "C_1_140")
                {
                    // all custom branches
                    if (loLdcommon.gnSubho == 1)
                    {
                        int i = 0;
                        if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                        {
                            //we limit IN function to 1 000
                            branchcode = "    and co_branch in(";
                            for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                            {
                                // NB it canot exceed 1000, For Oracle limit the number of items in IN list to 1,000
                                branchcode = branchcode + " '" + loLdcommon.gaSubbranchho[i] + "' ";
                                if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    // if there is a next value in array then add ','
                                    if (loLdcommon.gaSubbranchho[i + 1].Trim() != "")
                                    {
                                        branchcode += ",";
                                    }
                                    else
                                    {
                                        // if there is ne value it mean the rest of the items are empty, so leaw it and add close bracket ')'
                                        branchcode += " )";
                                        break;
                                    }
                                }
                                else
                                {
                                    // last item, add close bracket ')'
                                    branchcode += " )";
                                }
                            }
                            //if there are family branches for sub branch
                            if (loLdcommon.gnFamilyfilter == 1 | loLdcommon.gnSubFamilyfilter == 1 | loLdcommon.gnDealerfilter == 1 | loLdcommon.gnTeamleaderfilter == 1 | loLdcommon.gnIntroducerfilter == 1 | loLdcommon.gnRelationshipfilter == 1 | loLdcommon.gnCurDealerfilter == 1)
                            {
                                //if there are family branches for sub branch, use echo subbranchcode
                                i = 0;
                                subbranchcode += "    and ( ";
                                for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_family_branch)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_subfamily_branch)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_dealer_code)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(a.fi_dealer_code)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_dealer_mentor)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_introducing_dlr)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }
                                    else
                                    {
                                        //this forces it to behandle any sub branch even though no family branches was defined or defined according to the above..
                                        subbranchcode = subbranchcode + " trim(to_char(b.fi_accountexec)) = '" + loLdcommon.gaSubbranchcode[i] + "' ";
                                    }

                                    if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        // if there is a next value in array then add 'or'
                                        if (loLdcommon.gaSubbranchcode[i + 1].Trim() != "")
                                        {
                                            subbranchcode += " or ";
                                        }
                                        else
                                        {
                                            subbranchcode += " )";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        subbranchcode += " )";
                                    }
                                }
                            }
                        }
                        else
                        {
                            //we limit IN function to 1 000
                            branchcode = StringTable.GetString(727);
                            branchcode = branchcode + StringTable.GetString(899) + loLdcommon.gcFirmnumber + StringTable.GetString(972) + loLdcommon.gcUserid + "' ";
                            branchcode += StringTable.GetString(1033);
                        }
                    }
                    else
                    {
                        //CHECKS ONLY SUB BRANCHES THAT BELONGS TO LOGGED IN USER
                        branchcode = " and co_branch ='" + loLdcommon.gcBranchcode + "'";
                    }
                }
            }

            lcQuery = StringTable.GetString(153722);
            lcQuery += StringTable.GetString(153795);
            lcQuery += StringTable.GetString(153818);
            lcQuery += StringTable.GetString(153919);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(154007);
            lcQuery += StringTable.GetString(154080);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(154170);
            lcQuery += StringTable.GetString(154261);
            lcQuery += StringTable.GetString(154366);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(154535);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(154602);
            lcQuery += StringTable.GetString(154764);
            lcQuery += StringTable.GetString(154837);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(154938);
            lcQuery += StringTable.GetString(155011);
            lcQuery += StringTable.GetString(155046);
            lcQuery += StringTable.GetString(155093);
            lcQuery += StringTable.GetString(155200);
            lcQuery += StringTable.GetString(155321);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(155473);
            lcQuery += StringTable.GetString(155532);
            lcQuery += StringTable.GetString(155595);
            lcQuery += StringTable.GetString(155640);
            lcQuery += StringTable.GetString(155816);
            lcQuery += StringTable.GetString(155903);
            lcQuery += StringTable.GetString(156020);
            lcQuery += StringTable.GetString(147535);
            lcQuery += StringTable.GetString(156071);
            lcQuery += StringTable.GetString(155595);
            lcQuery += StringTable.GetString(155093);
            lcQuery += StringTable.GetString(155200);
            lcQuery += StringTable.GetString(155321);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(155473);
            lcQuery += StringTable.GetString(156120);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(156177);
            lcQuery += StringTable.GetString(156208);
            lcQuery += StringTable.GetString(156269);
            lcQuery += StringTable.GetString(156310);
            lcQuery += StringTable.GetString(156562);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(156685);
            lcQuery += StringTable.GetString(156269);
            lcQuery += StringTable.GetString(156746);
            lcQuery += StringTable.GetString(156996);
            lcQuery += StringTable.GetString(156562);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(157117);
            lcQuery += StringTable.GetString(157184);
            lcQuery += StringTable.GetString(155046);
            lcQuery += StringTable.GetString(157221);
            lcQuery += StringTable.GetString(157489);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(155532);
            lcQuery += StringTable.GetString(157629);
            lcQuery += StringTable.GetString(157676);
            lcQuery += StringTable.GetString(157942);
            lcQuery += StringTable.GetString(157489);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(158067);
            lcQuery += StringTable.GetString(157629);
            lcQuery += StringTable.GetString(157221);
            lcQuery += StringTable.GetString(157489);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(158118);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(158177);
            lcQuery += StringTable.GetString(158210);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(158269);
            lcQuery += StringTable.GetString(156562);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(158463);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(158269);
            lcQuery += StringTable.GetString(156562);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(158526);
            lcQuery += StringTable.GetString(158595);
            lcQuery += StringTable.GetString(158656);
            lcQuery += StringTable.GetString(158812);
            lcQuery += StringTable.GetString(158923);
            lcQuery += StringTable.GetString(159024);
            lcQuery += StringTable.GetString(159109);
            lcQuery += StringTable.GetString(159210);
            lcQuery = lcQuery + StringTable.GetString(103513) + loLdcommon.gcFirmnumber + "' ";
            lcQuery += StringTable.GetString(159303);
            lcQuery += StringTable.GetString(159374);
            lcQuery = lcQuery + StringTable.GetString(159495) + branchcode + subbranchcode;
            lcQuery += StringTable.GetString(104282);
            lcQuery += StringTable.GetString(159715);
            if (tnEntiredates == 0)
            {
                lcQuery = lcQuery + StringTable.GetString(159836) + tdStartdate.ToString("yyyyMMdd") + StringTable.GetString(159907);
                lcQuery = lcQuery + StringTable.GetString(159942) + tdEnddate.ToString("yyyyMMdd") + StringTable.GetString(159907);
            }
            if (!string.IsNullOrEmpty(tcExchangefilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcExchangecondition = "";
                lcExchangecondition = StringTable.GetString(160013) + tcExchangefilter.Replace("'", StringTable.GetString(160065)) + StringTable.GetString(138991);
                lcQuery = lcQuery + lcExchangecondition;
            }
            if (!string.IsNullOrWhiteSpace(tcProductfilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcProductcondition = "";
                lcProductcondition = StringTable.GetString(160108) + tcProductfilter.Replace("'", StringTable.GetString(160165)) + StringTable.GetString(138991);
                lcQuery = lcQuery + lcProductcondition;
            }
            lcQuery += StringTable.GetString(150252);
            lcQuery += StringTable.GetString(160216);
            lcQuery += StringTable.GetString(160261);
            lcQuery += StringTable.GetString(160330);
            lcQuery += StringTable.GetString(153722);
            lcQuery += StringTable.GetString(153795);
            lcQuery += StringTable.GetString(153818);
            lcQuery += StringTable.GetString(153919);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(154007);
            lcQuery += StringTable.GetString(154080);
            lcQuery += StringTable.GetString(156269);
            lcQuery += StringTable.GetString(154170);
            lcQuery += StringTable.GetString(160351);
            lcQuery += StringTable.GetString(154366);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(154535);
            lcQuery += StringTable.GetString(156269);
            lcQuery += StringTable.GetString(160464);
            lcQuery += StringTable.GetString(160630);
            lcQuery += StringTable.GetString(160707);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(154938);
            lcQuery += StringTable.GetString(155011);
            lcQuery += StringTable.GetString(155046);
            lcQuery += StringTable.GetString(155093);
            lcQuery += StringTable.GetString(160812);
            lcQuery += StringTable.GetString(155321);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(155473);
            lcQuery += StringTable.GetString(155532);
            lcQuery += StringTable.GetString(155595);
            lcQuery += StringTable.GetString(160942);
            lcQuery += StringTable.GetString(161122);
            lcQuery += StringTable.GetString(161213);
            lcQuery += StringTable.GetString(156020);
            lcQuery += StringTable.GetString(147535);
            lcQuery += StringTable.GetString(156071);
            lcQuery += StringTable.GetString(155595);
            lcQuery += StringTable.GetString(155093);
            lcQuery += StringTable.GetString(160812);
            lcQuery += StringTable.GetString(155321);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(155473);
            lcQuery += StringTable.GetString(156120);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(156177);
            lcQuery += StringTable.GetString(156208);
            lcQuery += StringTable.GetString(161334);
            lcQuery += StringTable.GetString(156310);
            lcQuery += StringTable.GetString(161373);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(156685);
            lcQuery += StringTable.GetString(161334);
            lcQuery += StringTable.GetString(156746);
            lcQuery += StringTable.GetString(161505);
            lcQuery += StringTable.GetString(161373);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(157117);
            lcQuery += StringTable.GetString(155011);
            lcQuery += StringTable.GetString(155046);
            lcQuery += StringTable.GetString(157221);
            lcQuery += StringTable.GetString(161630);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(155532);
            lcQuery += StringTable.GetString(157629);
            lcQuery += StringTable.GetString(157676);
            lcQuery += StringTable.GetString(161778);
            lcQuery += StringTable.GetString(161630);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(158067);
            lcQuery += StringTable.GetString(157629);
            lcQuery += StringTable.GetString(157221);
            lcQuery += StringTable.GetString(161630);
            lcQuery += StringTable.GetString(155420);
            lcQuery += StringTable.GetString(82871);
            lcQuery += StringTable.GetString(158118);
            lcQuery += StringTable.GetString(153978);
            lcQuery += StringTable.GetString(158177);
            lcQuery += StringTable.GetString(158210);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(158269);
            lcQuery += StringTable.GetString(161373);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(158463);
            lcQuery += StringTable.GetString(154127);
            lcQuery += StringTable.GetString(158269);
            lcQuery += StringTable.GetString(161373);
            lcQuery += StringTable.GetString(154457);
            lcQuery += StringTable.GetString(154494);
            lcQuery += StringTable.GetString(158526);
            lcQuery += StringTable.GetString(158595);
            lcQuery += StringTable.GetString(161908);
            lcQuery += StringTable.GetString(162072);
            lcQuery += StringTable.GetString(162191);
            lcQuery += StringTable.GetString(162296);
            lcQuery += StringTable.GetString(162385);
            lcQuery += StringTable.GetString(162490);
            lcQuery = lcQuery + StringTable.GetString(162587) + loLdcommon.gcFirmnumber + "' ";
            lcQuery += StringTable.GetString(162654);
            lcQuery += StringTable.GetString(162729);
            lcQuery = lcQuery + StringTable.GetString(162854) + branchcode.Replace(StringTable.GetString(5026), StringTable.GetString(5039)) + subbranchcode;
            lcQuery += StringTable.GetString(162937);
            lcQuery += StringTable.GetString(163004);
            if (tnEntiredates == 0)
            {
                lcQuery = lcQuery + StringTable.GetString(163129) + tdStartdate.ToString("yyyyMMdd") + StringTable.GetString(159907);
                lcQuery = lcQuery + StringTable.GetString(163204) + tdEnddate.ToString("yyyyMMdd") + StringTable.GetString(159907);
            }
            if (!string.IsNullOrEmpty(tcExchangefilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcExchangecondition = "";
                lcExchangecondition = StringTable.GetString(163279) + tcExchangefilter.Replace("'", StringTable.GetString(163332)) + StringTable.GetString(138991);
                lcQuery = lcQuery + lcExchangecondition;
            }
            if (!string.IsNullOrWhiteSpace(tcProductfilter))
            {
                //if debtor code filter is registered in debtor filter syntax 
                string lcProductcondition = "";
                lcProductcondition = StringTable.GetString(163379) + tcProductfilter.Replace("'", StringTable.GetString(163440)) + StringTable.GetString(138991);
                lcQuery = lcQuery + lcProductcondition;
            }
            lcQuery += StringTable.GetString(150252);
            lcQuery += StringTable.GetString(160216);
            lcQuery += StringTable.GetString(160261);
            lcQuery += StringTable.GetString(163495);
            lcQuery += StringTable.GetString(163516);
            lcQuery += StringTable.GetString(163537);
            loLdcommon.moDataadapter = new OracleDataAdapter(lcQuery, loLdcommon.gcConn);
            loLdcommon.moDataadapter.Fill(loDatatable);
            loLdcommon.gcErrormessage = "Number of rows retrieved: " + loDatatable.Rows.Count.ToString();
            if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
            {
                loLdcommon.gcConn.Close();
            }
            return loDatatable;
        }
        catch (Exception ex)
        {
            int lnLinenumber = 0;
            if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line [0-9]+"))
            {
                if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line [0-9]+").Index > 0)
                {
                    lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.GetString(13644), 0) + 6), "[0-9]+").Value);
                }
            }
            loLdcommon.gcErrormessage = "BLL; Error Number: " + ex.Message + Environment.NewLine + "Procedure: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line: " + lnLinenumber.ToString();
            if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
            {
                loLdcommon.gcConn.Close();
            }
            loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcQuery);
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
