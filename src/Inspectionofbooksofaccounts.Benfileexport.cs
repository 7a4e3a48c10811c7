/*
 * Turns rows read from an XML file into up to three text export files, named from a firm code, the
 * transaction date and StringTable pieces. A first SQL lookup yields the firm code,
 * loLdAddon.getExchangeparameter yields exchange values, and a second lookup yields a firm value
 * used only by the third file. Files are written in order: the main file, then one limited to rows
 * with a given marker, then the third; each out path is set as its file closes. Success returns a
 * StringTable string, failure returns null with gcErrormessage set. The finally block disposes the
 * context's connection and adapter.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using BLL;
using Oracle.ManagedDataAccess.Client;
using Resources;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts: BllDisposable 
    {
        /// <summary>
        /// tcOperation picks one of three line layouts, a tnOldformat of 1 picks the older file
        /// layout, and tcExchangecode narrows the exchange-parameter lookup. The three out
        /// parameters receive the written file paths.
        /// </summary>
        public string benfileexport(Ldcommon.ldclasslibrary loLdcommon, string tcFilepath, string tcXmlfilename, DateTime tdTransactiondate, out string tcExportfile, string tcOperation, string tcExchangecode, LdAddon.ldclasslibrary loLdAddon, int tnOldformat,out string tcCmExportFile,out string tcClearExportfile)
        {
            // All three out paths start null so every early return leaves them defined. A failure
            // after a file is closed still leaves that file's path set: an empty second firm
            // lookup returns null with tcExportfile and tcCmExportFile already filled.
            tcExportfile = null;
            tcCmExportFile = null;
            tcClearExportfile = null;

            // loData receives the XML rows and is the source for every file written below.
            DataTable loData=new DataTable();
            StreamWriter loStreamwriter = null;
            try
            {
                string lcFilepath = string.Empty;
                // An unopened connection ends the call at once; the finally block still disposes
                // it and clears gcConn.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(1);
                    return null;
                }

                // Only a 32-bit process on a 64-bit system is turned away; a 32-bit system passes.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(205);
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    return null;
                }

                // A missing XML file is reported with its trimmed name inside the message, and no
                // file is written.
                if (!File.Exists(tcXmlfilename))
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(390685) + tcXmlfilename.Trim() + StringTable.GetString(390730);
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();
                    if (loData != null)
                    {
                        loData.Dispose();
                        loData = null;
                    }
                    return null;
                }

                // A DataTable with no columns of its own needs the XML to carry its schema;
                // otherwise ReadXml throws and the catch returns null.
                loData.ReadXml(tcXmlfilename);


                // A blank folder falls back to the system temp folder. The folder is joined to the
                // file names by plain concatenation, not Path.Combine, so any separator must come
                // from the folder text or the name piece that follows it.
                if (tcFilepath.Trim() == "")
                    lcFilepath = Path.GetTempPath();
                else
                    lcFilepath = tcFilepath.Trim();

                DataTable loDatafirm = new DataTable();
                String lcSql = string.Empty;

                // The firm lookup SQL is assembled from StringTable fragments, with gcFirmnumber
                // and gcFinancialyear placed between them as text.
                lcSql = StringTable.GetString(390763);
                lcSql = lcSql + StringTable.GetString(390854);
                lcSql = lcSql + StringTable.GetString(390941) + loLdcommon.gcFirmnumber + StringTable.GetString(391028);
                lcSql = lcSql + StringTable.GetString(391041) + loLdcommon.gcFinancialyear + StringTable.GetString(386);

                loLdcommon.moDataadapter = new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatafirm);

                // No firm row means no code for the file names, so the call stops here with
                // nothing written.
                if (loDatafirm.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = StringTable.GetString(391108); 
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

                // The first row's value becomes the code used in every file name and in every
                // main-file line.
                String lcCustvendcode = Convert.ToString(loDatafirm.Rows[0][StringTable.GetString(391191)]);

                // The exchange lookup filter is built the same way, from tcExchangecode and
                // gcFinancialyear between StringTable fragments.
                String lcWhere = StringTable.GetString(391206) + tcExchangecode + StringTable.GetString(391291) + loLdcommon.gcFinancialyear + StringTable.GetString(386);

                short lnWithcompanycode = 1;
                String lcNoofzero = string.Empty;
                DataTable loExchangeparameter = new DataTable();
                // The first row of this result feeds the third file; whether the lookup worked is
                // read from gcErrormessage right after, not from the return value.
                loExchangeparameter = loLdAddon.getExchangeparameter(lnWithcompanycode, 1, lcWhere, lcNoofzero, StringTable.GetString(391366), StringTable.GetString(391379), tcExchangecode, "", loLdcommon);

                // Success is judged by the first two characters of gcErrormessage equalling a
                // StringTable string; a message shorter than two characters makes Substring throw,
                // which the catch handles.
                if (loLdcommon.gcErrormessage.Substring(0, 2)!= StringTable.GetString(391392))
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();

                    if (loData != null)
                    {
                        loData.Rows.Clear();
                        loData.Dispose();
                        loData = null;
                    }

                    if (loExchangeparameter != null)
                    {
                        loExchangeparameter.Rows.Clear();
                        loExchangeparameter.Dispose();
                        loExchangeparameter = null;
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
                // Exactly 1 selects the older layout; 0 or any other number takes the else branch.
                if (tnOldformat == 1)
                {
                    // Here the operation decides the file-name ending. The rest of the name is
                    // folder, fixed piece, firm code, fixed piece and the transaction date
                    // formatted by a StringTable pattern.
                    if (tcOperation.Trim() == StringTable.GetString(332300))
                        lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(391400) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(391426);
                    else
                        lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(391400) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(391435);
                    
                    // StreamWriter creates the file or overwrites an existing one of the same
                    // name, so a rerun for the same firm and date replaces earlier output.
                    loStreamwriter = new StreamWriter(lcExportfile);
                    // Two operations share one header line; any other operation gets a second
                    // header.
                    if (tcOperation.Trim() == StringTable.GetString(332300) || tcOperation.Trim() == StringTable.GetString(391450))
                        loStreamwriter.WriteLine(StringTable.GetString(391453));
                    else
                        loStreamwriter.WriteLine(StringTable.GetString(391849));
                    
                    for (int lnCnt = 0; lnCnt <= loData.Rows.Count - 1; lnCnt++)
                    {
                        // The third layout, used for any other operation, puts the wrapping string
                        // before the firm code and surrounds the second field with two other
                        // StringTable strings. It also adds one extra column and has no trailing
                        // string.
                        if (tcOperation.Trim() == StringTable.GetString(391450))
                            loStreamwriter.WriteLine(lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(160062) + (Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != StringTable.GetString(392281) ? StringTable.GetString(392286) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392286) :  Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim()) + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim() + StringTable.GetString(392498));
                        else  if (tcOperation.Trim() == StringTable.GetString(332300) )
                            loStreamwriter.WriteLine(lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(160062) + (Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != StringTable.GetString(392281) ? StringTable.GetString(392286) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392286) : Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim()) + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim() + StringTable.GetString(392498));
                        else
                            loStreamwriter.WriteLine(StringTable.GetString(392286) + lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(392503) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392508) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392513)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim());
                    }
                    

                }
                else
                {
                    // The newer file's name is built from the same parts as the older one's:
                    // folder, firm code and formatted transaction date.
                    if (tcOperation.Trim() == StringTable.GetString(332300))
                        lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(391400) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(391435);
                    else
                        lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(391400) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(391435);

                    loStreamwriter = new StreamWriter(lcExportfile);
                    if (tcOperation.Trim() == StringTable.GetString(332300) || tcOperation.Trim() == StringTable.GetString(391450))
                        loStreamwriter.WriteLine(StringTable.GetString(392532));
                    else
                        loStreamwriter.WriteLine(StringTable.GetString(392532));
                    
                    for (int lnCnt = 0; lnCnt <= loData.Rows.Count - 1; lnCnt++)
                    {
                        // Rows whose marker column equals one particular code are left out of the
                        // newer main file; the third file picks those rows up later, together with
                        // a second code.
                        if (Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() != StringTable.GetString(392998))
                        {
                            // The newer layouts differ from the older ones in the separator
                            // written before the numeric fields and in having no trailing string
                            // on each line.
                            if (tcOperation.Trim() == StringTable.GetString(391450))
                                loStreamwriter.WriteLine(lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(160062) + (Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != StringTable.GetString(392281) ? StringTable.GetString(392286) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392286) : Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim()) + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(393017) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim());
                            else if (tcOperation.Trim() == StringTable.GetString(332300))
                                loStreamwriter.WriteLine(lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(160062) +  (Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != StringTable.GetString(392281) ? StringTable.GetString(392286) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392286) : Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim()) + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(393017) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim());
                            else
                                loStreamwriter.WriteLine(lcCustvendcode.Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392231)]).Trim() + StringTable.GetString(392503) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392508) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392289)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392513)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lnCnt][StringTable.GetString(392404)]).Trim() + StringTable.GetString(393032) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lnCnt][StringTable.GetString(392479)]).ToString().Trim());
                        }
                    }
                    
                }

                // The main file is closed before its path is published, so a caller receives the
                // path only after the file is complete.
                if (loStreamwriter != null)
                    loStreamwriter.Close();

                tcExportfile = lcExportfile;
                  //CM file 
                lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(393041) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(393064);
                // The same writer variable is reused for the second file, the first writer having
                // been closed just above.
                loStreamwriter = new StreamWriter(lcExportfile);

                // This file has its own header and takes only rows whose marker column equals a
                // third code.
                loStreamwriter.WriteLine(StringTable.GetString(393071));
                for (int lncntr = 0; lncntr <= loData.Rows.Count -1; lncntr++)
                {
                    // Each line begins with the possibly wrapped second field, leaves out the firm
                    // code and the first field, and ends with the three numeric columns and the
                    // trailing string.
                    if (Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392289)]).Trim() == StringTable.GetString(393431))
                        loStreamwriter.WriteLine((Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392264)]).Trim().PadRight(2, ' ').Substring(0, 2) != StringTable.GetString(392281) ?StringTable.GetString(392286) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392264)]).Trim() + StringTable.GetString(392286) :Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392264)]).Trim()) + StringTable.GetString(393446) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392341)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392404)]).Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lncntr][StringTable.GetString(392431)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lncntr][StringTable.GetString(392462)]).ToString().Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lncntr][StringTable.GetString(392479)]).ToString().Trim() + StringTable.GetString(392498));
                }

                if (loStreamwriter != null)
                    loStreamwriter.Close();

                // Set only after the second file is closed, as with the main file.
                tcCmExportFile = lcExportfile;
                

                //clear file
                
                DataTable loDatafirmclear= new DataTable();
                // The second lookup filters by firm number only and must return a row before the
                // third file is begun.
                lcSql = string.Empty;
               
                lcSql = lcSql + StringTable.GetString(393465);
                lcSql = lcSql + StringTable.GetString(393641);
                lcSql = lcSql + StringTable.GetString(393730) +  loLdcommon.gcFirmnumber + StringTable.GetString(386);

                loLdcommon.moDataadapter= new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatafirmclear);

                // An empty result stops the call with the first two files already on disk and
                // their paths in the out parameters, while the method itself returns null.
                if (loDatafirmclear.Rows.Count == 0)
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                        loLdcommon.gcConn.Close();

                    loLdcommon.gcErrormessage = StringTable.GetString(393813);
                    if (loStreamwriter != null)
                       loStreamwriter.Dispose();
                    if (loData != null)
                    {
                        loData.Rows.Clear();
                        loData.Dispose();
                        loData = null;
                    }


                    if (loExchangeparameter != null)
                    {
                        loExchangeparameter.Rows.Clear();
                        loExchangeparameter.Dispose();
                        loExchangeparameter = null;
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


                // The third file shares the second file's name ending and differs in the piece
                // after the firm code.
                lcExportfile = lcFilepath + StringTable.GetString(391397) + lcCustvendcode.Trim() + StringTable.GetString(393957) + tdTransactiondate.ToString(StringTable.GetString(391409)) + StringTable.GetString(393064);
                loStreamwriter = new StreamWriter(lcExportfile);

                loStreamwriter.WriteLine(StringTable.GetString(394000));
                // Rows qualify when their marker column holds either of two codes, one being the
                // code the newer main file skipped.
                for (int lncntr = 0; lncntr <= loData.Rows.Count -1; lncntr++)
                {
                    // Fields come from the first row of the exchange table and of the second
                    // lookup as well as from each XML row. An empty exchange table makes Rows[0]
                    // throw, which the catch turns into a null result. Only one numeric column is
                    // written here.
                    if (Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392289)]).Trim() == StringTable.GetString(394486) || Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392289)]).Trim() == StringTable.GetString(392998))
                        loStreamwriter.WriteLine(Convert.ToString(loExchangeparameter.Rows[0][StringTable.GetString(394495)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loExchangeparameter.Rows[0][StringTable.GetString(394516)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392231)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loExchangeparameter.Rows[0][StringTable.GetString(394533)]).Trim() + StringTable.GetString(394560) + Convert.ToString(loDatafirmclear.Rows[0][StringTable.GetString(394573)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loExchangeparameter.Rows[0][StringTable.GetString(394592)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392314)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392364)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392385)]).Trim() + StringTable.GetString(160062) + Convert.ToString(loData.Rows[lncntr][StringTable.GetString(392404)]).Trim() + StringTable.GetString(160062) + Convert.ToDouble(loData.Rows[lncntr][StringTable.GetString(392479)]).ToString().Trim() + StringTable.GetString(392498));
                }
                if (loStreamwriter != null)
                    loStreamwriter.Close();
                // Set only after close, like the other two paths.
                tcClearExportfile = lcExportfile;

                // The remaining tables are emptied and disposed one by one; the connection and
                // adapter are left to the finally block.
                if (loStreamwriter != null)
                    loStreamwriter.Dispose();

                if (loData != null)
                {
                    loData.Rows.Clear();
                    loData.Dispose();
                    loData = null;
                }

                if (loExchangeparameter != null)
                {
                    loExchangeparameter.Rows.Clear();
                    loExchangeparameter.Dispose();
                    loExchangeparameter = null;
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

                // Success returns a fixed StringTable string rather than null.
                return StringTable.GetString(13626);
            }
            catch (Exception lo_Err)
            {
                // Starts at 0, so the message still ends with a number when no line number is
                // found.
                int lnLinenumber = 0;


                // Both tests use the same StringTable pattern; the number is read only when that
                // pattern matches past the first character of the trace.
                if (Regex.IsMatch(lo_Err.StackTrace, StringTable.GetString(13633)))
                {
                    // Skips six characters beyond the first occurrence of another StringTable
                    // string and parses the first run of digits after it.
                    if (Regex.Match(lo_Err.StackTrace, StringTable.GetString(13633)).Index > 0)
                        lnLinenumber = Convert.ToInt32(Regex.Match(lo_Err.StackTrace.Substring((lo_Err.StackTrace.IndexOf(StringTable.GetString(13644), 0)) + 6), "[0-9]+").Value);
                }
                // The message joins StringTable text, the exception message, the method name and
                // the parsed line number.
                loLdcommon.gcErrormessage = StringTable.GetString(13657) + lo_Err.Message + Environment.NewLine + StringTable.GetString(13704) + MethodBase.GetCurrentMethod().Name + StringTable.GetString(13723) + lnLinenumber.ToString();
                // The log entry carries the firm number and user id and no SQL text.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, lo_Err.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, "");
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();
                // null is the failure signal; gcErrormessage holds the reason.
                return null;
            }
            finally
            {
                // If an exception struck mid-write, the writer is still open here; disposing it
                // flushes what was written, so a partial file can remain on disk.
                if (loStreamwriter != null)
                    loStreamwriter.Dispose();

                if (loLdcommon.moDataadapter != null)
                    loLdcommon.moDataadapter.Dispose();
                loLdcommon.moDataadapter = null;

                // The connection is disposed and cleared on every exit, so the context needs a new
                // open connection before its next use.
                if (loLdcommon.gcConn != null)
                    loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }



    }
}
