/*
 * Reads ledger rows from an XML file and writes them as five comma-separated text files, returning
 * a table that lists the files created. ExportBank first checks that the shared connection is open
 * and that the process is 64-bit on a 64-bit OS. It then loads setup values for the file-name
 * prefix and queries exchangecode for the rows that seed the result table. Files B, C, D, E and F
 * are written in that order with one StreamWriter reused for each. The adapter and connection held
 * in loLdcommon are disposed on every exit, so the caller must supply a new open connection before
 * its next database call.
 */
using System;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        /// <summary> 
        /// 금융감독원[예금,대출금,유가증권] 제출 파일 생성 
        /// </summary> 
        public System.Data.DataTable ExportBank(Ldcommon.ldclasslibrary loLdcommon, string tcFilepath, string tcXmlfilename, DateTime tdEnddate)
        {
            // Holds the rows read from tcXmlfilename; each of the five loops below walks all of
            // them, so the XML must supply the columns SCCD, ACCNTND, DSCD, NDTAKE, NDGIVE, AMT,
            // KRWDRAMT, KRWCRAMT and KRWBLAMT.
            System.Data.DataTable dtBank = new System.Data.DataTable();
            // One writer is reused: each file is closed before the next assignment opens a new
            // one, so only one output file is open at a time.
            System.IO.StreamWriter writer = null;
            string sBankfilePath = "";
            string sFilename = "";

            try
            {
                sBankfilePath = "";

                // The connection must already be open on entry; this method never opens it, and
                // the finally block disposes it whether or not the export succeeds.
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Connection string Error";
                    return null;
                }

                // 운영체제확인 
                if (Environment.Is64BitOperatingSystem == true)
                {
                    // Only a 32-bit process on a 64-bit OS is rejected; on a 32-bit OS the check
                    // passes.
                    if (Environment.Is64BitProcess == false)
                    {
                        // 실행프로세서와 App.Config 웹서버 프로세서 확인 
                        loLdcommon.gcErrormessage = "The executing Process  and Machine.config web process do not match";
                        if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) loLdcommon.gcConn.Close();
                        return null;
                    }
                }

                // Returning here happens before any output file is created; the message names the
                // trimmed path so the caller can show it.
                if (System.IO.File.Exists(tcXmlfilename) == false)
                {
                    loLdcommon.gcErrormessage = "Can not find import xml file(\'" + tcXmlfilename.Trim() + "\')";
                    if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) loLdcommon.gcConn.Close();
                    return null;
                }

                // ReadXml infers the schema from the XML, so column names must match the indexers
                // used in the loops below; a missing column throws and ends in the catch.
                dtBank.ReadXml(tcXmlfilename);

                // 파일경로 입력했는지 확인 
                if (tcFilepath.Trim() == "") sBankfilePath = System.IO.Path.GetTempPath();
                else sBankfilePath = tcFilepath.Trim();

                // 금융감독원 인터페이스를 위한 정보 가져 오기 
                System.Data.DataTable dtBankinfo = loLdcommon.getsetupparameters(1, 5);

                // getsetupparameters reports success through the first two characters of
                // gcErrormessage being "00"; any other prefix leaves its message in place for the
                // caller and stops before any file is written. The setup table must hold at least
                // one row, because every file name reads BNKCDS04 from Rows[0].
                if (loLdcommon.gcErrormessage.Substring(0, 2) != "00")
                {
                    if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) loLdcommon.gcConn.Close();
                    return null;
                }

                // 파일생성을 위한 테이블 
                System.Data.DataTable dtExchange = new System.Data.DataTable();
                // The rows this query returns become the head of the returned table. FILEPATH,
                // added after Fill, stays empty for them, while the five rows appended later carry
                // only FILEPATH and leave the query columns null.
                string sExchange = "select exchange_federal, exchange_employeecls from pisysbd.exchangecode where code_type = '9' and code_value = '15' ";
                loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(sExchange, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(dtExchange);
                dtExchange.Columns.Add("FILEPATH");


                // 파일생성에 필요한 일자 
                DateTime dtSaturday = tdEnddate.AddDays(-5);
                // The six dates in the B, C, E and F headers run from five days before tdEnddate
                // up to tdEnddate itself: for an end day D the header lists D-5, D-4, D-3, D-2,
                // D-1 and D, each as yyyyMMdd. The variable names are not checked against the
                // actual weekday.
                DateTime dtSunday = tdEnddate.AddDays(-4);
                DateTime dtMonday = tdEnddate.AddDays(-3);
                DateTime dtTuesday = tdEnddate.AddDays(-2);
                DateTime dtWednesday = tdEnddate.AddDays(-1);
                DateTime dtThursday = tdEnddate;


                // ① 장부 
                sFilename = System.IO.Path.Combine(sBankfilePath, System.Convert.ToString(dtBankinfo.Rows[0]["BNKCDS04"]).Trim() + "_" + tdEnddate.ToString("yyyyMMdd") + "_00000000_BookOfAccounts_01600_B.txt");
                // Each output path is added to the result table before its file is opened, so the
                // table ends with exactly one row per file when all five succeed.
                System.Data.DataRow dr = dtExchange.NewRow();
                dr["FILEPATH"] = sFilename;
                dtExchange.Rows.Add(dr);

                // StreamWriter(path) creates or overwrites the file and writes UTF-8, which
                // carries the Korean literal at the start of each ledger row. The name joins
                // BNKCDS04, the end date as yyyyMMdd and a fixed suffix ending in _B; the other
                // files differ only in that final letter.
                writer = new System.IO.StreamWriter(sFilename);
                // The header is the fixed code immediately followed by the first date with no
                // comma, then the remaining five dates separated by commas.
                writer.WriteLine("TX6111400" + dtSaturday.ToString("yyyyMMdd").Trim()
                                                + "," + dtSunday.ToString("yyyyMMdd").Trim()
                                                + "," + dtMonday.ToString("yyyyMMdd").Trim()
                                                + "," + dtTuesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtWednesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtThursday.ToString("yyyyMMdd").Trim()
                                                );

                // 장부조회 
                int nRow = 0;
                // sSC_CD holds the code written in the third field. Each loop maps the trimmed
                // SCCD value with its own table, and any value other than 70, 71 or 72, including
                // an empty or null cell, falls to the last case.
                string sSC_CD;
                // dr1 is not read; nRow counts in step with the foreach and indexes the same row,
                // so it must be reset to 0 before each later loop.
                foreach (System.Data.DataRow dr1 in dtBank.Rows)
                {

                    sSC_CD = "";
                    // Example: SCCD " 71 " trims to "71" and is written as 001, while SCCD 75 is
                    // written as 004. Convert.ToString turns DBNull into an empty string, so a
                    // null SCCD also becomes 004.
                    if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "70") { sSC_CD = "002"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "71") { sSC_CD = "001"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "72") { sSC_CD = "003"; }
                    else { sSC_CD = "004"; }

                    writer.WriteLine("장부," + System.Convert.ToString(dtBank.Rows[nRow]["ACCNTND"]).Trim() // 회계과목
                                                  + "," + System.Convert.ToString(dtBank.Rows[nRow]["DSCD"]).Trim() // 계좌번호 
                                                  + "," + sSC_CD // 약정서류코드 
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDTAKE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDGIVE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["AMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWDRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWCRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWBLAMT"])).ToString().Trim()
                                                  );


                    nRow = nRow + 1;
                }

                // Closing flushes the buffered text; a file is complete only after this call.
                if (writer != null) writer.Close();

                // ② 예금 
                sFilename = System.IO.Path.Combine(sBankfilePath, System.Convert.ToString(dtBankinfo.Rows[0]["BNKCDS04"]).Trim() + "_" + tdEnddate.ToString("yyyyMMdd") + "_00000000_BookOfAccounts_01600_C.txt");
                dr = dtExchange.NewRow();
                dr["FILEPATH"] = sFilename;
                dtExchange.Rows.Add(dr);

                // File C repeats the B rows without the leading literal field, under a header with
                // a different code and the same six dates.
                writer = new System.IO.StreamWriter(sFilename);
                writer.WriteLine("TX6111600" + dtSaturday.ToString("yyyyMMdd").Trim()
                                                + "," + dtSunday.ToString("yyyyMMdd").Trim()
                                                + "," + dtMonday.ToString("yyyyMMdd").Trim()
                                                + "," + dtTuesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtWednesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtThursday.ToString("yyyyMMdd").Trim()
                                                );

                // nRow must be reset here, or the indexer would start past the last row and throw.
                nRow = 0;
                foreach (System.Data.DataRow dr1 in dtBank.Rows)
                {

                    sSC_CD = "";
                    if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "70") { sSC_CD = "002"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "71") { sSC_CD = "001"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "72") { sSC_CD = "003"; }
                    else { sSC_CD = "004"; }

                    writer.WriteLine(System.Convert.ToString(dtBank.Rows[nRow]["ACCNTND"]).Trim() // 회계과목
                                                  + "," + System.Convert.ToString(dtBank.Rows[nRow]["DSCD"]).Trim() // 계좌번호 
                                                  + "," + sSC_CD // 약정서류코드 
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDTAKE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDGIVE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["AMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWDRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWCRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWBLAMT"])).ToString().Trim()
                                                  );

                    nRow = nRow + 1;
                }

                if (writer != null) writer.Close();

                // 잔액 
                sFilename = System.IO.Path.Combine(sBankfilePath, System.Convert.ToString(dtBankinfo.Rows[0]["BNKCDS04"]).Trim() + "_" + tdEnddate.ToString("yyyyMMdd") + "_00000000_BookOfAccounts_01600_D.txt");
                dr = dtExchange.NewRow();
                dr["FILEPATH"] = sFilename;
                dtExchange.Rows.Add(dr);

                writer = new System.IO.StreamWriter(sFilename);
                // File D carries a single date, tdEnddate, in its header instead of the six-date
                // list.
                writer.WriteLine("TX6111600" + dtThursday.ToString("yyyyMMdd").Trim());

                nRow = 0;
                foreach (System.Data.DataRow dr1 in dtBank.Rows)
                {

                    sSC_CD = "";
                    if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "70") { sSC_CD = "002"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "71") { sSC_CD = "001"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "72") { sSC_CD = "003"; }
                    else { sSC_CD = "004"; }

                    // File D rows hold only four fields: account, number, the mapped code and the
                    // KRWBLAMT balance.
                    writer.WriteLine(System.Convert.ToString(dtBank.Rows[nRow]["ACCNTND"]).Trim() // 회계과목
                                                  + "," + System.Convert.ToString(dtBank.Rows[nRow]["DSCD"]).Trim() // 계좌번호 
                                                  + "," + sSC_CD // 약정서류코드 
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWBLAMT"])).ToString().Trim()
                                                  );

                    nRow = nRow + 1;
                }

                if (writer != null) writer.Close();

                // ③ 유가증권 
                sFilename = System.IO.Path.Combine(sBankfilePath, System.Convert.ToString(dtBankinfo.Rows[0]["BNKCDS04"]).Trim() + "_" + tdEnddate.ToString("yyyyMMdd") + "_00000000_BookOfAccounts_01600_E.txt");
                dr = dtExchange.NewRow();
                dr["FILEPATH"] = sFilename;
                dtExchange.Rows.Add(dr);

                // File E has its own header code and the same six dates as B and C.
                writer = new System.IO.StreamWriter(sFilename);
                writer.WriteLine("TX6111700" + dtSaturday.ToString("yyyyMMdd").Trim()
                                                + "," + dtSunday.ToString("yyyyMMdd").Trim()
                                                + "," + dtMonday.ToString("yyyyMMdd").Trim()
                                                + "," + dtTuesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtWednesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtThursday.ToString("yyyyMMdd").Trim()
                                                );

                nRow = 0;
                foreach (System.Data.DataRow dr1 in dtBank.Rows)
                {

                    sSC_CD = "";
                    // File E uses a different code table: 70 and 71 pass through unchanged, 72
                    // becomes 73, and anything else becomes 79.
                    if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "70") { sSC_CD = "70"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "71") { sSC_CD = "71"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "72") { sSC_CD = "73"; }
                    else { sSC_CD = "79"; }

                    writer.WriteLine(System.Convert.ToString(dtBank.Rows[nRow]["ACCNTND"]).Trim() // 회계과목
                                                  + "," + System.Convert.ToString(dtBank.Rows[nRow]["DSCD"]).Trim() // 계좌번호 
                                                  + "," + sSC_CD // 약정서류코드 
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDTAKE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDGIVE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["AMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWDRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWCRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWBLAMT"])).ToString().Trim()
                                                  );

                    nRow = nRow + 1;
                }

                if (writer != null) writer.Close();

                sFilename = System.IO.Path.Combine(sBankfilePath, System.Convert.ToString(dtBankinfo.Rows[0]["BNKCDS04"]).Trim() + "_" + tdEnddate.ToString("yyyyMMdd") + "_00000000_BookOfAccounts_01600_F.txt");
                // For file F the writer is opened before the path row is added, unlike the earlier
                // files; either order leaves one row per file in dtExchange.
                writer = new System.IO.StreamWriter(sFilename);
                dr = dtExchange.NewRow();
                dr["FILEPATH"] = sFilename;
                dtExchange.Rows.Add(dr);

                writer.WriteLine("TX6111800" + dtSaturday.ToString("yyyyMMdd").Trim()
                                                + "," + dtSunday.ToString("yyyyMMdd").Trim()
                                                + "," + dtMonday.ToString("yyyyMMdd").Trim()
                                                + "," + dtTuesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtWednesday.ToString("yyyyMMdd").Trim()
                                                + "," + dtThursday.ToString("yyyyMMdd").Trim()
                                                );

                nRow = 0;
                foreach (System.Data.DataRow dr1 in dtBank.Rows)
                {

                    sSC_CD = "";
                    // File F maps 70, 71 and 72 to 1, 2 and 3 and every other value to 4, written
                    // without zero padding.
                    if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "70") { sSC_CD = "1"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "71") { sSC_CD = "2"; }
                    else if (System.Convert.ToString(dtBank.Rows[nRow]["SCCD"]).Trim() == "72") { sSC_CD = "3"; }
                    else { sSC_CD = "4"; }

                    writer.WriteLine(System.Convert.ToString(dtBank.Rows[nRow]["ACCNTND"]).Trim() // 회계과목
                                                  + "," + System.Convert.ToString(dtBank.Rows[nRow]["DSCD"]).Trim() // 계좌번호 
                                                  + "," + sSC_CD // 약정서류코드 
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDTAKE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["NDGIVE"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["AMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWDRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWCRAMT"])).ToString().Trim()
                                                  + "," + Convert.ToDouble((dtBank.Rows[nRow]["KRWBLAMT"])).ToString().Trim()
                                                  );

                    nRow = nRow + 1;
                }

                if (writer != null) writer.Close();

                if (writer != null) writer.Dispose();
                writer = null;
                // dtBank and dtBankinfo are released here, while dtExchange is returned and from
                // then on belongs to the caller.
                if (dtBank != null) dtBank.Dispose();
                dtBank = null;
                if (dtBankinfo != null) dtBankinfo.Dispose();
                dtBankinfo = null;

                // 생성된 파일 경로 목록 
                return dtExchange;

            }
            catch (Exception ex)
            {
                // nLine stays 0 when the stack trace carries no file and line information, as when
                // no debug symbols are deployed.
                int nLine = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ".cs:line"))
                {
                    var mc = System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ".cs:line");
                    if (mc.Index > 0)
                    {
                        // RightToLeft takes the last ".cs:line N" in the trace. Frames are listed
                        // from the throw point outward, so the last one is this method's own
                        // frame, and N is where the failing call was made here.
                        nLine = System.Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"\.cs:line (\d+)", System.Text.RegularExpressions.RegexOptions.RightToLeft).Groups[1].Value);
                    }
                }

                // The message starts with "96 " rather than the "00" that the setup check above
                // treats as success, so callers testing the first two characters see a failure; it
                // adds the method name and the extracted line.
                loLdcommon.gcErrormessage = "96 " + ex.Message + Environment.NewLine + "ErrorFunction: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Code Line: " + nLine.ToString();

                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid, "");

                // The connection is closed here, and the finally block still disposes it
                // afterwards.
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open) loLdcommon.gcConn.Close();
                return null;

            }
            finally
            {
                // The finally block runs after every return above, including the early ones, so
                // the adapter and connection in loLdcommon are disposed and set to null whenever
                // this method returns.
                if (loLdcommon.moDataadapter != null) loLdcommon.moDataadapter.Dispose();
                loLdcommon.moDataadapter = null;
                if (loLdcommon.gcConn != null) loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }

    }
}
