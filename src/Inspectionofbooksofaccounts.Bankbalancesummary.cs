/*
 * Reads daily figures for account 50212 from FINANCIAL_DTL and returns them as a DataTable of
 * OPEN_BALANCE, WITHDRAWAL, DEPOSITE and CLOSING_BALANCE rows. The rows draw on the six day
 * numbers ending at a given date. The SQL is one string: eight single-row branches of scalar
 * subqueries, each keyed on a day text computed in C#, are joined by UNION ALL and merged by GROUP
 * BY. One extra closing row follows them. The caller supplies an open connection, firm number and
 * financial year through the shared context object. The finally block disposes that connection and
 * the adapter, and failure is reported by returning null with gcErrormessage set.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using BLL;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BllDisposable
    {
        /// <summary>
        /// Needs loLdcommon.gcConn already open and gcFirmnumber and gnFinancialyear set. tdEnddate
        /// contributes only day numbers, because every subquery matches rows by to_char(day,'DD')
        /// alone. Rows from any month of the firm's financial year whose day number matches
        /// therefore qualify.
        /// </summary>
        public DataTable bankbalancesummary(Ldcommon.ldclasslibrary loLdcommon,DateTime tdEnddate)
        {
            string lcSql = string.Empty;
            DataTable loDatatable = new DataTable();

            try
            {
                // A closed connection is refused before any SQL is built; the finally block still
                // disposes it and clears gcConn.
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Unable to connect Database";
                    return null;
                }

                // Only a 32-bit process on a 64-bit system is refused; on a 32-bit system this
                // check is skipped and the report runs.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Your computer running on 32 bit.It Not supported for running on your computer";
                        // Ensure DB connection is closed before returning
                        if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                #region Date settings--

                //--Day-wise
                DateTime ldSubstractDate = tdEnddate.AddDays(-5);
                // Six two-digit day strings are taken at offsets -5 to 0 from tdEnddate; "dd" pads
                // to two digits so the text matches Oracle's 'DD' output. For tdEnddate 2024-03-03
                // they come out as 27, 28, 29, 01, 02 and 03, because AddDays crosses back into
                // February, which has 29 days in 2024.
                string lcSubstractDate = ldSubstractDate.ToString("dd");

                DateTime ldSubstractDate4 = tdEnddate.AddDays(-4);
                string lcSubstractDate4 = ldSubstractDate4.ToString("dd");

                DateTime ldSubstractDate3 = tdEnddate.AddDays(-3);
                string lcSubstractDate3 = ldSubstractDate3.ToString("dd");

                DateTime ldSubstractDate2 = tdEnddate.AddDays(-2);
                string lcSubstractDate2 = ldSubstractDate2.ToString("dd");

                DateTime ldSubstractDate1 = tdEnddate.AddDays(-1);
                string lcSubstractDate1 = ldSubstractDate1.ToString("dd");

                // Offset 0 is the end date itself; its day string also selects the closing figure
                // further down.
                DateTime ldSubstractDate0 = tdEnddate;
                string lcSubstractDate0 = ldSubstractDate0.ToString("dd");

                #endregion Date settings

                lcSql = string.Empty;
                // The outer SELECT * wraps two UNION ALL parts: the grouped balance rows built up
                // to the GROUP BY, and the single closing-balance row. The bracket opened here is
                // closed just before ORDER BY.
                lcSql += " SELECT * FROM ";
                lcSql += " ( ";
                // CLOSING_BALANCE is worked out per row as the file type 11 opening figure plus
                // the file type 71 figure minus the file type 91 figure. For example, 1000 + 250 -
                // 100 gives 1150. If any of the three subqueries found no row, SQL arithmetic with
                // NULL makes the whole result NULL.
                lcSql += " SELECT OPEN_BALANCE, WITHDRAWAL, DEPOSITE ,(OPEN_BALANCE +  DEPOSIT_3RD - WITHDRAWAL_3RD)CLOSING_BALANCE FROM ";
                lcSql += " ( ";
                // First branch days, counted from tdEnddate: OPEN_BALANCE -5, WITHDRAWAL -4,
                // DEPOSITE -3, file type 71 figure -3, file type 91 figure -3.
                lcSql += " SELECT ";
                // Each scalar subquery yields OPENING+C-D from the one row that matches account,
                // non-zero totalamount, file type, day number, firm and year. With no match it
                // yields NULL; with more than one match Oracle raises an error, which the catch
                // turns into a null result.
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                // WITHDRAWAL and DEPOSITE use the same file type 11 OPENING+C-D expression as
                // OPEN_BALANCE; only the day number differs.
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate4 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                // FROM DUAL makes each branch exactly one row, and UNION ALL keeps all eight
                // branches even when they are equal, leaving duplicates to the GROUP BY below.
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Second branch days: OPEN_BALANCE -4, WITHDRAWAL -3, DEPOSITE -2, file type 71
                // figure -2, file type 91 figure -3.
                lcSql += @" SELECT 
                                             ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate4 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Third branch days: OPEN_BALANCE -3, WITHDRAWAL -4, DEPOSITE -2, file type 71
                // figure -1, file type 91 figure -2.
                lcSql += @" SELECT 
                                            ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate4 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Fourth branch days: OPEN_BALANCE -2, WITHDRAWAL -3, DEPOSITE -4, file type 71
                // figure -5, file type 91 figure -5.
                lcSql += @" SELECT 
                                            ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate3 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate4 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Fifth branch days: OPEN_BALANCE -5, WITHDRAWAL -1, DEPOSITE -2, file type 71
                // figure -5, file type 91 figure -1.
                lcSql += @" SELECT 
                                               ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Sixth branch days: OPEN_BALANCE 0, WITHDRAWAL -1, DEPOSITE -2, file type 71
                // figure 0, file type 91 figure -2.
                lcSql += @" SELECT 
                                           ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate2 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Seventh branch days: OPEN_BALANCE -1, WITHDRAWAL 0, DEPOSITE -5, file type 71
                // figure 0, file type 91 figure 0.
                lcSql += @" SELECT 
                                              ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                               UNION ALL
                ";
                // Eighth branch days: OPEN_BALANCE 0, WITHDRAWAL -5, DEPOSITE -1, file type 71
                // figure 0, file type 91 figure -5.
                lcSql += @" SELECT 
                                           ";
                lcSql += @"(SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) OPEN_BALANCE,";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='11' AND to_char(day,'DD')='" + lcSubstractDate1 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSITE,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='71' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) DEPOSIT_3RD,
                ";
                lcSql += @" (SELECT (OPENING+C-D) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                             FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR) WITHDRAWAL_3RD 
                ";
                lcSql += @" FROM DUAL
                                           ";
                lcSql += @" ) ";

                // Grouping on all five values merges branches that came out identical. With no
                // matching data at all, every subquery is NULL and the eight rows collapse into
                // one all-NULL row. DEPOSIT_3RD and WITHDRAWAL_3RD are grouped too because the
                // CLOSING_BALANCE expression above uses them.
                lcSql += @" GROUP BY OPEN_BALANCE, WITHDRAWAL, DEPOSITE,DEPOSIT_3RD , WITHDRAWAL_3RD";

                #region Closing Balance
                // The closing row takes its column names from the first part of the union. So NULL
                // AS A lands in OPEN_BALANCE, the two zeros in WITHDRAWAL and DEPOSITE, and the
                // subquery below in CLOSING_BALANCE. With no matching data the table therefore
                // holds two rows: the all-NULL group and this row.
                lcSql += @" UNION ALL SELECT
                ";
                lcSql += @" NULL AS A,
                ";
                lcSql += @" 0 WITHDRAWAL,
                ";
                lcSql += @" 0 DEPOSITE,
                ";
                // Unlike the subqueries above, this one reads the CLOSING column itself, for file
                // type 91 on the end date's day number. It is NULL when no row matches and raises
                // an error when several match.
                lcSql += @"(SELECT (CLOSING) FROM FINANCIAL_DTL WHERE  
                                              ACCOUNT_CODE = '50212' and to_number(totalamount)!=0 and 
                                              FILETYPE='91' AND to_char(day,'DD')='" + lcSubstractDate0 + @"' AND FIRMNUMBER=:FIRMNUMBER AND YEAR=:FINYEAR)               
                ";
                lcSql += @"FROM DUAL";
                lcSql += @" ) ";

                #endregion Closing Balance

                // Ascending sort on DEPOSITE; Oracle puts NULLs last by default, and the closing
                // row sorts by its zero among the other rows.
                lcSql += @" ORDER BY DEPOSITE";
                // The adapter is kept on the shared context's moDataadapter field, and the finally
                // block disposes and clears it whatever the outcome.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                // :FIRMNUMBER and :FINYEAR each appear 41 times, once in each of the eight
                // branches' five subqueries plus the closing one. Binding by name lets two
                // parameters fill every occurrence, where positional binding, the ODP.NET default,
                // would expect one parameter per placeholder.
                loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                loLdcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("FIRMNUMBER", loLdcommon.gcFirmnumber));
                // The numeric gnFinancialyear is bound as text, so 2024 becomes '2024' when
                // compared with YEAR.
                loLdcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("FINYEAR", loLdcommon.gnFinancialyear.ToString()));
                // Fill runs on the already open connection and leaves it open, which is why it is
                // closed explicitly next.
                loLdcommon.moDataadapter.Fill(loDatatable);
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Cleared only after success, so an exception raised before this point carries the
                // SQL text built so far into the error log.
                lcSql = null;
                return loDatatable;
            }
            catch (Exception Ex)
            {
                string lcMessagePart = String.Empty;
                // A line number exists only when the stack trace carries file and line
                // information; otherwise lcMessagePart stays empty and the message ends without a
                // number.
                if (System.Text.RegularExpressions.Regex.IsMatch(Ex.StackTrace, @"\.cs:line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @"\.cs:line").Index > 0)
                    {
                        lcMessagePart = System.Text.RegularExpressions.Regex.Match(Ex.StackTrace, @":line ([0-9]+)").Groups[1].Value;
                    }

                }
                // Callers read this text after a null return; it joins the exception message, the
                // current method name and the captured line number.
                loLdcommon.gcErrormessage = "Failed to execute the Paymentsummaryreport because " + Ex.Message + System.Environment.NewLine + "Description:" + System.Reflection.MethodBase.GetCurrentMethod().Name
                    + ";Files.cs:Line Number" + lcMessagePart;

                // The log entry gets the method name, stack trace, the message just built, firm
                // number, financial year, and whatever SQL text had been assembled when the
                // failure happened.
                loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, Ex.StackTrace, loLdcommon.gcErrormessage,
                    loLdcommon.gcFirmnumber, loLdcommon.gnFinancialyear.ToString(), lcSql);


                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // null is the failure signal; the empty table created at the start is never
                // returned on this path.
                return null;
            }
            finally
            {
                // Runs after every return above, including the early ones, so the adapter and the
                // connection never outlive this call.
                if (loLdcommon.moDataadapter != null)
                {
                    loLdcommon.moDataadapter.Dispose();
                }
                loLdcommon.moDataadapter = null;
                // Disposing and clearing gcConn leaves the context without a connection; a caller
                // must assign and open a new one before another report method can use it.
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
