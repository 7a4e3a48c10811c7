using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Ldcommon;
using LdAddon;
using BLL;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace Inspection
{
    public class Inspectionofbooksofaccounts: BllDisposable 
    {
        public string benfileexport(Ldcommon.ldclasslibrary loLdcommon, string tcFilepath, string tcXmlfilename, DateTime tdTransactiondate, out string tcExportfile, string tcOperation, string tcExchangecode, LdAddon.ldclasslibrary loLdAddon, int tnOldformat,out string tcCmExportFile,out string tcClearExportfile)
        {
            tcExportfile = null;
            tcCmExportFile = null;
            tcClearExportfile = null;

            DataTable loData=new DataTable();
            try
            {
                string lcFilepath = string.Empty;
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = oMsg.GetMsg(1);
                    return null;
                }

                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loLdcommon.gcErrormessage = oMsg.GetMsg(205);
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    return null;
                }

                if (!File.Exists(tcXmlfilename))
                {
                    loLdcommon.gcErrormessage = oMsg.GetMsg(390685) + tcXmlfilename.Trim() + oMsg.GetMsg(390730);
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    if (loData != null)
                    {
                        loData.Dispose();
                        loData = null;
                    }
                    return null;
                }

                loData.ReadXml(tcXmlfilename);


                if (tcFilepath.Trim() == "")
                    lcFilepath = Path.GetTempPath();
                else
                    lcFilepath = tcFilepath.Trim();

                DataTable loDatafirm = new DataTable();
                String lcSql = string.Empty;

                lcSql = oMsg.GetMsg(390763);
                lcSql = lcSql + oMsg.GetMsg(390854);
                lcSql = lcSql + oMsg.GetMsg(390941) + loLdcommon.gcFirmnumber + oMsg.GetMsg(391028);
                lcSql = lcSql + oMsg.GetMsg(391041) + loLdcommon.gcFinancialyear + oMsg.GetMsg(386);

                loLdcommon.moDataadapter = new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatafirm);

                if (loDatafirm.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = oMsg.GetMsg(391108); 
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    
                    if(loData!=null)
                    {
                        loData.Rows.Clear();
                        loData.Dispose();
                        loData = null;
                    }

                    if (loDatafirm != null)
                    {
                        loDatafirm.Rows.Clear();
                        loDatafirm.Dispose();
                        loDatafirm = null;
                    }
                    return null;
                }

                String lcCustvendcode = Convert.ToString(loDatafirm.Rows[0][oMsg.GetMsg(391191)]);

                String lcWhere = oMsg.GetMsg(391206) + tcExchangecode + oMsg.GetMsg(391291) + loLdcommon.gcFinancialyear + oMsg.GetMsg(386);

                short lnWithcompanycode = 1;
                String lcNoofzero = string.Empty;
                DataTable loDt = new DataTable();
                loDt = loLdAddon.getExchangeparameter(lnWithcompanycode, 1, lcWhere, lcNoofzero, oMsg.GetMsg(391366), oMsg.GetMsg(391379), tcExchangecode, "", loLdcommon);

                if (loLdcommon.gcErrormessage.Substring(0, 2)!= oMsg.GetMsg(391392))
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();

                    if (loData != null)
                    {
                        loData.Rows.Clear();
                        loData.Dispose();
                        loData = null;
                    }

                    if (loDt != null)
                    {
                        loDt.Rows.Clear();
                        loDt.Dispose();
                        loDt = null;
                    }

                    if (loDatafirm != null)
                    {
                        loDatafirm.Rows.Clear();
                        loDatafirm.Dispose();
                        loDatafirm = null;
                    }
                    return null;
                }
                
                string lcExportfile = string.Empty;
                StreamWriter Sw = null;
                if (tnOldformat == 1)
                {
                    if (tcOperation.Trim() == oMsg.GetMsg(332300))
                        lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(391400) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(391426);
                    else
                        lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(391400) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(391435);
                    
                    Sw = new StreamWriter(lcExportfile);
                    if (tcOperation.Trim() == oMsg.GetMsg(332300) || tcOperation.Trim() == oMsg.GetMsg(391450))
                        Sw.WriteLine(oMsg.GetMsg(391453));
                    else
                        Sw.WriteLine(oMsg.GetMsg(391849));
                    
                    for (int lnCnt = 0; lnCnt <= loData.Rows.Count - 1; lnCnt++)
                    {
                        if (tcOperation.Trim() == oMsg.GetMsg(391450))
                            Sw.WriteLine(lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(160062) + (Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != oMsg.GetMsg(392281) ? oMsg.GetMsg(392286) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392286) :  Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim()) + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim() + oMsg.GetMsg(392498));
                        else  if (tcOperation.Trim() == oMsg.GetMsg(332300) )
                            Sw.WriteLine(lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(160062) + (Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != oMsg.GetMsg(392281) ? oMsg.GetMsg(392286) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392286) : Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim()) + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim() + oMsg.GetMsg(392498));
                        else
                            Sw.WriteLine(oMsg.GetMsg(392286) + lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(392503) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392508) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392513)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim());
                    }
                    

                }
                else
                {
                    if (tcOperation.Trim() == oMsg.GetMsg(332300))
                        lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(391400) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(391435);
                    else
                        lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(391400) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(391435);

                    Sw = new StreamWriter(lcExportfile);
                    if (tcOperation.Trim() == oMsg.GetMsg(332300) || tcOperation.Trim() == oMsg.GetMsg(391450))
                        Sw.WriteLine(oMsg.GetMsg(392532));
                    else
                        Sw.WriteLine(oMsg.GetMsg(392532));
                    
                    for (int lnCnt = 0; lnCnt <= loData.Rows.Count - 1; lnCnt++)
                    {
                        if (Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() != oMsg.GetMsg(392998))
                        {
                            if (tcOperation.Trim() == oMsg.GetMsg(391450))
                                Sw.WriteLine(lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(160062) + (Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != oMsg.GetMsg(392281) ? oMsg.GetMsg(392286) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392286) : Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim()) + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(393017) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim());
                            else if (tcOperation.Trim() == oMsg.GetMsg(332300))
                                Sw.WriteLine(lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(160062) +  (Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != oMsg.GetMsg(392281) ? oMsg.GetMsg(392286) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392286) : Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim()) + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(393017) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim());
                            else
                                Sw.WriteLine(lcCustvendcode.Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(392503) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392508) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392289)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392513)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lnCnt][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(393032) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lnCnt][oMsg.GetMsg(392479)]).ToString().Trim());
                        }
                    }
                    
                }

                if (Sw != null)
                    Sw.Close();

                tcExportfile = lcExportfile;
                  //CM file 
                lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(393041) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(393064);
                Sw = new StreamWriter(lcExportfile);

                Sw.WriteLine(oMsg.GetMsg(393071));
                for (int lncntr = 0; lncntr <= loData.Rows.Count -1; lncntr++)
                {
                    if (Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392289)]).Trim() == oMsg.GetMsg(393431))
                        Sw.WriteLine((Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != oMsg.GetMsg(392281) ?oMsg.GetMsg(392286) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392264)]).Trim() + oMsg.GetMsg(392286) :Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392264)]).Trim()) + oMsg.GetMsg(393446) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392341)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lncntr][oMsg.GetMsg(392431)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lncntr][oMsg.GetMsg(392462)]).ToString().Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lncntr][oMsg.GetMsg(392479)]).ToString().Trim() + oMsg.GetMsg(392498));
                }

                if (Sw != null)
                    Sw.Close();

                tcCmExportFile = lcExportfile;
                

                //clear file
                
                DataTable loDatafirmclear= new DataTable();
                lcSql = string.Empty;
               
                lcSql = lcSql + oMsg.GetMsg(393465);
                lcSql = lcSql + oMsg.GetMsg(393641);
                lcSql = lcSql + oMsg.GetMsg(393730) +  loLdcommon.gcFirmnumber + oMsg.GetMsg(386);

                loLdcommon.moDataadapter= new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatafirmclear);

                if (loDatafirmclear.Rows.Count == 0)
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();

                    loLdcommon.gcErrormessage = oMsg.GetMsg(393813);
                    if (Sw != null)
                       Sw.Dispose();
                    if (loData != null)
                    {
                        loData.Rows.Clear();
                        loData.Dispose();
                        loData = null;
                    }


                    if (loDt != null)
                    {
                        loDt.Rows.Clear();
                        loDt.Dispose();
                        loDt = null;
                    }

                    if (loDatafirmclear != null)
                    {
                        loDatafirmclear.Rows.Clear();
                        loDatafirmclear.Dispose();
                        loDatafirmclear = null;
                    }

                    if (loDatafirm != null)
                    {
                        loDatafirm.Rows.Clear();
                        loDatafirm.Dispose();
                        loDatafirm = null;
                    }
                    return null;
                }


                lcExportfile = lcFilepath + oMsg.GetMsg(391397) + lcCustvendcode.Trim() + oMsg.GetMsg(393957) + tdTransactiondate.ToString(oMsg.GetMsg(391409)) + oMsg.GetMsg(393064);
                Sw = new StreamWriter(lcExportfile);

                Sw.WriteLine(oMsg.GetMsg(394000));
                for (int lncntr = 0; lncntr <= loData.Rows.Count -1; lncntr++)
                {
                    if (Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392289)]).Trim() == oMsg.GetMsg(394486) || Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392289)]).Trim() == oMsg.GetMsg(392998))
                        Sw.WriteLine(Convert.ToString(loDt.Rows[0][oMsg.GetMsg(394495)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loDt.Rows[0][oMsg.GetMsg(394516)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392231)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loDt.Rows[0][oMsg.GetMsg(394533)]).Trim() + oMsg.GetMsg(394560) + Convert.ToString(loDatafirmclear.Rows[0][oMsg.GetMsg(394573)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loDt.Rows[0][oMsg.GetMsg(394592)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392314)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392364)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392385)]).Trim() + oMsg.GetMsg(160062) + Convert.ToString(loData.Rows[lncntr][oMsg.GetMsg(392404)]).Trim() + oMsg.GetMsg(160062) + Convert.ToDouble(loData.Rows[lncntr][oMsg.GetMsg(392479)]).ToString().Trim() + oMsg.GetMsg(392498));
                }
                if (Sw != null)
                    Sw.Close();
                tcClearExportfile = lcExportfile;

                if (Sw != null)
                    Sw.Dispose();

                if (loData != null)
                {
                    loData.Rows.Clear();
                    loData.Dispose();
                    loData = null;
                }

                if (loDt != null)
                {
                    loDt.Rows.Clear();
                    loDt.Dispose();
                    loDt = null;
                }

                if (loDatafirmclear != null)
                {
                    loDatafirmclear.Rows.Clear();
                    loDatafirmclear.Dispose();
                    loDatafirmclear = null;
                }

                if (loDatafirm != null)
                {
                    loDatafirm.Rows.Clear();
                    loDatafirm.Dispose();
                    loDatafirm = null;
                }

                return oMsg.GetMsg(13626);
            }
            catch (Exception lo_Err)
            {
                int lnRetVal = 0;


                if (Regex.IsMatch(lo_Err.StackTrace, oMsg.GetMsg(13633)))
                {
                    if (Regex.Match(lo_Err.StackTrace, oMsg.GetMsg(13633)).Index > 0)
                        lnRetVal = Convert.ToInt32(lo_Err.StackTrace.Substring((lo_Err.StackTrace.IndexOf(oMsg.GetMsg(13644), 0)) + 6));
                }
                loLdcommon.gcErrormessage = oMsg.GetMsg(13657) + lo_Err.Message + Environment.NewLine + oMsg.GetMsg(13704) + MethodBase.GetCurrentMethod().Name + oMsg.GetMsg(13723) + lnRetVal.ToString();
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, lo_Err.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, "");
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();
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



    }
}
