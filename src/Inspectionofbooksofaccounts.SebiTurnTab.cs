/*
 * Loads turnover trade rows for one firm from a current table and a history table, can add a
 * previous-year table, and returns them as one DataTable joined to lookup descriptions.
 * getSebiTurnTab first checks that the shared connection on the passed ldclasslibrary object is
 * open and that a 64-bit OS is running a 64-bit process. It then builds a row-access filter from
 * that object's branch, sub-broker and filter settings. A count of current rows with a nonzero
 * COM_VALUE decides which history table feeds the previous-year part, and the UNION query is built
 * and filled with the firm number bound as a parameter. Status and errors go back through
 * gcErrormessage, and the adapter and connection held by that object are disposed and cleared on
 * every exit, so each call needs a freshly opened connection.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
namespace Inspection
{
   public partial class Inspectionofbooksofaccounts: BLL.BllDisposable
   {
               /// <summary>
               /// Returns the combined rows, or null when the connection is not open, the process
               /// bitness does not match, or any step throws; gcErrormessage then explains why.
               /// tnEntiredates equal to 0 limits rows to the inclusive tdStartdate to tdEnddate
               /// range, and any other value skips the date filter. tnIncludePreviousyear equal to
               /// 1 adds a third UNION part. tcExchangefilter is placed as raw SQL text after
               /// A.EXCHANGE.
               /// </summary>
               public System.Data.DataTable getSebiTurnTab(Int32 tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, string tcExchangefilter, Ldcommon.ldclasslibrary loLdcommon, Int32 tnIncludePreviousyear)
               {
               // Returned as is on success, so a query that matches nothing gives an empty table
               // rather than null.
               System.Data.DataTable loSelectDt = new DataTable();
               String lcQuery = string.Empty;
               String lcExchangefiltercond=String.Empty;
               String lcExchangefilterdesc=String.Empty;

               try
               {
                  // The finally block still runs after this return, so even a connection that is
                  // not open is disposed and set to null.
                  if (loLdcommon.gcConn.State != ConnectionState.Open)
                  {
                     loLdcommon.gcErrormessage = "Database is not expected state.";
                     return null;
                  }

                  // A 32-bit process on a 64-bit OS is refused before any query runs, and the
                  // connection is closed before the null return.
                  if(System.Environment.Is64BitOperatingSystem == true)
                  {
                     if(System.Environment.Is64BitProcess != true)
                     {
                        loLdcommon.gcErrormessage = "Install post setup 64 bit and try again.";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                          loLdcommon.gcConn.Close();
                        }
                        return null;
                     }
                  }

                  // Both filter strings stay empty unless the branch rule below applies, and then
                  // the WHERE clause holds only the firm, date and exchange conditions.
                  String lcUserInfoCondition = "";
                  String lcUserInfoParaAmcDealerFilter = "";
                  // Substring(0, 1) throws on an empty gcBranchid, which lands in the catch block
                  // and gives null. Only branch ids that start with "Y", other than the one id
                  // excluded here, get a row restriction; every other login sees all rows of the
                  // firm.
                  if (loLdcommon.gcBranchid.Substring(0, 1) == "Y" && loLdcommon.gcBranchid != "Y000000200")
                  {
                    if (loLdcommon.gnSubho == 1)
                    {
                      Int32 i = 0;
                      // A short sub-broker list, or an individual login, is written into the query
                      // as a literal IN list. A longer list is checked through the rights-table
                      // subquery in the else branch instead.
                      if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                      {
                        // The list is opened here and closed with 'PSEUDO') by the loop. For
                        // example, with entries "S1", "S2", "" the result is " AND A.subbroker IN
                        // ('S1','S2','PSEUDO')".
                        lcUserInfoCondition = " AND A.subbroker IN (";
                        for (i = 0; i <= loLdcommon.gaSubbranchho.Length - 1; i++)
                        {
                          lcUserInfoCondition = lcUserInfoCondition + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[i]) + "',";
                          // Looks ahead one entry to find where the list ends. A blank next entry
                          // or the end of the array closes the IN list, so the closing parenthesis
                          // is written exactly once.
                          if ((i + 1) <= loLdcommon.gaSubbranchho.Length - 1)
                          {
                            if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                            {
                              // Appending an empty string leaves the text unchanged, so the loop
                              // simply moves on to the next entry.
                              lcUserInfoCondition += "";
                            }
                            else
                            {
                              // The list stops at the first blank entry, and no entries after it
                              // are added, even if they are non-blank.
                              lcUserInfoCondition += "'PSEUDO')";
                              break;
                            }
                          }
                          else
                          {
                            // The last array entry is reached without a blank one, so the list is
                            // closed here and the loop ends on its own condition.
                            lcUserInfoCondition += "'PSEUDO')";
                          }
                        }
                        // The ORG_TYPE list is built only inside the literal IN-list branch. When
                        // the EXISTS subquery is used, no ORG_TYPE restriction is added even if
                        // these flags are set.
                        if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1)
                        {
                          i = 0;
                          lcUserInfoParaAmcDealerFilter += " AND A.ORG_TYPE IN (";
                          // Each flag branch below appends the same quoted code, so the text does
                          // not depend on which flag is set. The list is closed with 'PSEUDO') by
                          // the same look-ahead rule as the sub-broker list.
                          for (i = 0; i <= loLdcommon.gaSubbranchcode.Length - 1; i++)
                          {
                            if (loLdcommon.gnFamilyfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else if (loLdcommon.gnSubFamilyfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else if (loLdcommon.gnDealerfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else if (loLdcommon.gnCurDealerfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else if (loLdcommon.gnTeamleaderfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else if (loLdcommon.gnIntroducerfilter == 1)
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            else
                            {
                              lcUserInfoParaAmcDealerFilter = lcUserInfoParaAmcDealerFilter + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[i]) + "',";
                            }
                            if ((i + 1) <= loLdcommon.gaSubbranchcode.Length - 1)
                            {
                              if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                              {
                                lcUserInfoParaAmcDealerFilter += "";
                              }
                              else
                              {
                                lcUserInfoParaAmcDealerFilter += "'PSEUDO')";
                                break;
                              }
                            }
                            else
                            {
                              lcUserInfoParaAmcDealerFilter += "'PSEUDO')";
                            }
                          }
                        }
                      }
                      else
                      {
                        // This is a correlated subquery. A row is kept only when the rights table
                        // has an entry for this firm and user whose SUBBROKER equals the row's
                        // SUBBROKER.
                        lcUserInfoCondition = " AND (EXISTS (SELECT X.SUBBROKER FROM UAM_SUBBROKER_RIGHTS X WHERE X.FIRM_NO = '"
                            + EscapeSqlLiteral(loLdcommon.gcFirmnumber) + "' AND  X.USER_ID = '"
                            + EscapeSqlLiteral(loLdcommon.gcUserid) + "' AND A.SUBBROKER = X.SUBBROKER)";
                        // This closes the parenthesis opened before EXISTS. 1 = 2 is always false,
                        // so the OR adds no rows and the condition equals the EXISTS test alone.
                        lcUserInfoCondition = lcUserInfoCondition + " OR (1 = 2)) ";
                      }
                    }
                    else
                    {
                      // With gnSubho other than 1, a "Y" branch login is limited to rows of its
                      // own branch code.
                      lcUserInfoCondition = " AND A.BRANCH_CODE = '" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "'";
                    }
                  }
                  // Each occurrence of the placeholder token in the caller's filter is replaced
                  // with the row's exchange column. The whole text is then placed straight after
                  // "A.EXCHANGE " in every query, so it must complete a predicate on that column.
                  lcExchangefiltercond  = tcExchangefilter.Replace ("<XXXXXXXXXXXXXXXXLDINSERTXXXXXXXXXXXXXXXXXX>", "A.EXCHANGE");
                  lcExchangefilterdesc  = tcExchangefilter.Replace ("<XXXXXXXXXXXXXXXXLDINSERTXXXXXXXXXXXXXXXXXX>", "B100.PARTY_NAME");
                  //Check if the turn record exists or not
                  DataTable loCheckDatatable = new DataTable();
                  // The count ignores firm, user and date conditions. It only checks whether any
                  // current row for the chosen exchanges has a nonzero COM_VALUE.
                  lcQuery =  "SELECT COUNT(A.EXCHANGE) FROM SEBI_TURN A WHERE A.EXCHANGE ";
                  lcQuery += lcExchangefiltercond;
                  lcQuery += " AND A.COM_VALUE <>0";
                  loLdcommon.moDataadapter = new OracleDataAdapter(lcQuery, loLdcommon.gcConn);
                  loLdcommon.moDataadapter.Fill(loCheckDatatable);
                  Boolean llConsolidate = false;
                  // A count of zero sets llConsolidate. That only changes which history table the
                  // previous-year part reads; the first two parts are not affected.
                  llConsolidate =  Convert.ToInt64(loCheckDatatable.Rows[0][0]) == 0 ? true : false;

                  lcQuery = string.Empty;
                  // First UNION part, reading the current table. All parts must list the same
                  // number of columns in the same order, because UNION matches columns by
                  // position.
                  lcQuery += "SELECT A.EXCHANGE, NVL(A.SEGMENT,'') AS SEGMENT, A.SCRIP_CD, NVL(A.SERIES,'') AS SERIES, ";
                  lcQuery += "A.CONTRACTNO, A.TRADE_NO, A.ORDER_NO, A.SUBBROKER, A.SCRIP_CODE, A.TRADE_DATE, A.TRADE_TIME, A.CONFIRMED, ";
                  lcQuery += "A.SETT_NO, A.SETT_TYPE, A.PARTY_CODE, A.PARTY_NAME, A.GROSS_AMOUNT, A.MARKETRATE, A.ACTUALRATE, ";
                  lcQuery += "A.ACTUALQTY, A.MARKETQTY, A.SCRIP_NAME, A.EXPIRYDATE, A.BROKER_CURRENCY, A.OTHER_CURR_RATE, A.EXCHANGE_CURRENCY, ";
                  lcQuery += "A.TRADE_AMOUNT, A.BROKAPPLIED, A.BROKERAGE1, A.BROKERAGE2, A.NOTIONAL_PRICE, A.NOTIONAL_LOSS, A.TRADED_SETT_NO, ";
                  lcQuery += "A.TRADER_CODE, A.CLIENT_TYPE, A.CLIENT_TYPE_DESC, A.ACCT_CD_TYPE, A.SETTLEMENTTYPE, A.SETTLEMENT_DESC, A.OSSETTLEMENTTYPE , A.SYSTEMORDER, ";
                  lcQuery += "A.QUOTE_RATE, A.SETTLEMENTVALUE, A.CATEGORY, A.CATEGORYDESC, A.PARTICIPANT_CODE, A.PARTICIPANT_NAME, A.PRODUCT, A.PRODUCT_DESC, ";
                  lcQuery += "A.BUY_SELL, A.INSTRUMENT_TYPE, A.OPTION_TYPE, A.STRIKE_PRICE, A.ALLOCG_ORDER_NO, A.BRANCH_CODE, A.DEALER_CODE, ";
                  lcQuery += "A.ENTEREDBY, A.TRADER, A.PARTY_GROUP, A.PARTY_GROUP_DESC, A.BENEFICIARYID, A.BENEFICIARYNAME, NVL(A.CLIENT_ATTRIBUTE,'') AS CLIENT_ATTRIBUTE, ";
                  lcQuery += "A.CLIENT_ATTR_DESC, A.CM_TRADE_NO, A.CTCL_ID, A.ALLOCGTRADE_NO, A.COM_VALUE, A.CM_PROCL_FEES, A.CM_OTHER_CHARGE, A.CM_SEBI_TAX, ";
                  lcQuery += "A.CM_STT, A.CM_STAX, A.EX_SERVICE_RATE, A.CM_EDU_CESS, A.CM_HIGHER_EDCESS, A.CM_IN_CLEARING_CHRG, A.COMMON_PROCESS_USER, ";
                  lcQuery += "A.CM_BROK_NBROK, A.CM_TRADETIME, A.USER_ID, A.ARBITARAGE_TRADE_FLAG, A.TMARK_NEW,";
                  lcQuery += "A.SUBBROKER AS SUBBROKER1, A.BRANCH_CODE AS BRANCH_CODE1,A.DEALER_CODE AS DEALER_CODE1,A.USER_ID AS USER_ID1,";
                  lcQuery += "B300.SUB_BROKER_NAME AS fmdesc, C.DESCRIP AS flagname, B200.BRANCH_DESC as bfdesc, D.DESCRIP as ftdesc, E.DESCRIP as ciodesc, ";
                  lcQuery += "A.INSTRUMENT_TYPE AS INSTRUMENT, A.settlement_desc AS sesclientdesc, ";
                  lcQuery += "B.DESCRIP AS ARBIT_FLAG_DESC, B100.PARTY_NAME AS exchangename, B400.CLIENT_ATTR_DESC AS clientattrdesc, '' AS BROAPPLIED, ";
                  lcQuery += "F.SETTLEMENT_DESC AS ossetdesc, G.DESCRIP AS partydesc,H.VERSION_NO, to_char(A.CREATION_DATE,'dd-Mon-yyyy') as CONTRACT_ENTRYDATE, ";
                  lcQuery += "to_char(A.LAST_MOD_DATE,'dd-Mon-yyyy') as LASTMODIFYDATE, ";
                  lcQuery += "to_char(A.CM_ENTERDATE,'dd-Mon-yyyy hh:mi') as CM_ENTERDATE ";
                  lcQuery += " FROM SEBI_TURN A ";
                  // The inner join with ARBIT_FLAG drops rows whose exchange and arbitrage flag
                  // have no entry there. Every other join is a left join, so an unmatched lookup
                  // leaves its description column null instead of dropping the row.
                  lcQuery += " INNER JOIN ARBIT_FLAG B ON A.EXCHANGE = B.EXCHANGE AND A.ARBITARAGE_TRADE_FLAG = B.ARBIT_FLAG LEFT OUTER JOIN CLIENT3 C8 ON (A.PARTY_CODE = C8.PARTY_CODE) ";
                  lcQuery += " LEFT OUTER JOIN CLIENT1 C9 ON (C8.CL_CODE = C9.CL_CODE) LEFT OUTER JOIN CLIENT2 C10 ON (C8.PARTY_CODE = C10.PARTY_CODE) ";
                  // The CASE maps segment CURRENCY to CD and every other segment to CM, so the
                  // exchange name is found only when B100 lists the row under that code.
                  lcQuery += " LEFT JOIN eXCHORSEG B100 on (A.EXCHANGE = B100.EXCH AND A.SEGMENT= B100.SEGMENT AND B100.TYPE='EXCH' AND (CASE WHEN A.SEGMENT='CURRENCY' THEN 'CD' WHEN A.SEGMENT='COMMODITY' THEN 'CM' ELSE 'CM' END )= B100.allowedSegments ) LEFT JOIN SUB_BROKER B300 on (A.SUBBROKER= B300.SUB_BROKER) ";
                  lcQuery += " LEFT JOIN APPCODE C on (A.FLAG= C.PRGM_HEAD_CODE AND C.RECORD_TYPE='0000000002') LEFT JOIN BRANCH B200 on (A.BRANCH_CODE= B200.BRANCH_CODE) ";
                  lcQuery += " LEFT JOIN APPCODE D on (A.USER_ID= D.PRGM_HEAD_CODE AND D.RECORD_TYPE='VNEW000021') LEFT JOIN APPCODE E on (A.COMMON_PROCESS_USER= E.PRGM_HEAD_CODE AND E.RECORD_TYPE='VNEW000024') ";
                  lcQuery += " LEFT JOIN APPCODE F on (A.OSSETTLEMENTTYPE= F.PRGM_HEAD_CODE AND F.RECORD_TYPE='VNEW000027') LEFT JOIN APPCODE G on (A.PARTY_GROUP= G.PRGM_HEAD_CODE AND G.RECORD_TYPE='VNEW000011') ";
                  lcQuery += " LEFT JOIN CLIENT17  H ON (A.EXCHANGE = H.EXCHANGE AND A.SEGMENT = H.SEGMENT AND A.PARTY_CODE = H.PARTY_CODE)";
                  lcQuery += " LEFT JOIN CLIENT4 H401 ON (C8.PARTY_CODE=H401.PARTY_CODE)";
                  // An ENTREQ_LOG row is joined only when the regulatory-authority value chosen by
                  // client type is not '-'. Its presence then switches the client attribute lookup
                  // below to 'CL'.
                  lcQuery += " LEFT JOIN ENTREQ_LOG C9_TEMP ON (C8.PARTY_CODE=C9_TEMP.CLIENT_CODE AND (CASE WHEN C9.CL_TYPE='INS' THEN CAST(H.REGULATORY_AUTHORITY AS CHAR(1)) WHEN C9.cl_type in('PMS','HNI') THEN CAST(H401.REGULATORY_AUTHORITY AS CHAR(1)) ELSE 'N' END) <>'-')";
                  lcQuery += " LEFT JOIN CLIENT4B ON (C8.PARTY_CODE=CLIENT4B.PARTY_CODE)";
                  // When a matching ENTREQ_LOG row exists, the attribute description comes from
                  // the 'CL' entry and the row's own CLIENT_ATTRIBUTE is not used.
                  lcQuery += " LEFT OUTER JOIN CLIENT_ATTRIBUTES B400 ON (CASE WHEN c9_temp.client_code IS NOT NULL THEN 'CL' WHEN A.CLIENT_ATTRIBUTE = '' THEN '00' ELSE A.CLIENT_ATTRIBUTE END) = B400.CLIENT_ATTR ";
                  lcQuery += " LEFT OUTER JOIN RMS.TRATP tp ON A.CM_TRADE_NO !='' and A.CM_TRADE_NO is not null and a.CM_TRADE_NO=tp.TRADENO and a.firm_no=tp.firm_no";
                  // :FIRMNO is a bind variable filled by the parameter added before execution. The
                  // access filters refer to alias A, which every UNION part defines, so the same
                  // strings can be reused in each part.
                  lcQuery += " WHERE A.FIRM_NO = :FIRMNO" + lcUserInfoCondition + lcUserInfoParaAmcDealerFilter;
                  if (tnEntiredates == 0)
                  {
                    // InvariantCulture gives English month abbreviations, which match Oracle's MON
                    // format whatever the machine locale is. Midnight on the start day through
                    // 23:59:59 on the end day makes both boundary days fully included.
                    lcQuery += " AND A.CM_TRADETIME BETWEEN to_date('" + tdStartdate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00','DD MON YYYY HH24:MI:SS') ";
                    lcQuery += " AND to_date('" + tdEnddate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 23:59:59','DD MON YYYY HH24:MI:SS') ";
                  }
                  // The exchange condition is repeated in each part because every part of a UNION
                  // has its own WHERE clause.
                  lcQuery += " AND A.EXCHANGE " ;
                  lcQuery += lcExchangefiltercond;
                  
                  // Second part, reading the history table with the same joins and conditions.
                  // UNION, not UNION ALL, removes rows that are identical across or within the
                  // parts.
                  lcQuery += " UNION SELECT A.EXCHANGE, NVL(A.SEGMENT,'') AS SEGMENT, A.SCRIP_CD, NVL(A.SERIES,'') AS SERIES, ";
                  lcQuery += "A.CONTRACTNO, A.TRADE_NO, A.ORDER_NO, A.SUBBROKER,A.SCRIP_CODE, A.TRADE_DATE, A.TRADE_TIME ";
                  lcQuery += ",A.CONFIRMED, ";
                  lcQuery += " A.SETT_NO, A.SETT_TYPE, A.PARTY_CODE, A.PARTY_NAME, A.GROSS_AMOUNT, A.MARKETRATE, A.ACTUALRATE, ";
                  lcQuery += " A.ACTUALQTY, A.MARKETQTY, A.SCRIP_NAME, A.EXPIRYDATE, A.BROKER_CURRENCY, A.OTHER_CURR_RATE, A.EXCHANGE_CURRENCY, ";
                  lcQuery += " A.TRADE_AMOUNT, A.BROKAPPLIED, A.BROKERAGE1, A.BROKERAGE2, A.NOTIONAL_PRICE, A.NOTIONAL_LOSS, A.TRADED_SETT_NO, ";
                  lcQuery += " A.TRADER_CODE, A.CLIENT_TYPE, A.CLIENT_TYPE_DESC, A.ACCT_CD_TYPE, A.SETTLEMENTTYPE, A.SETTLEMENT_DESC, A.OSSETTLEMENTTYPE , A.SYSTEMORDER, ";
                  lcQuery += " A.QUOTE_RATE, A.SETTLEMENTVALUE, A.CATEGORY, A.CATEGORYDESC, A.PARTICIPANT_CODE, A.PARTICIPANT_NAME, A.PRODUCT, A.PRODUCT_DESC, ";
                  lcQuery += " A.BUY_SELL, A.INSTRUMENT_TYPE, A.OPTION_TYPE, A.STRIKE_PRICE, A.ALLOCG_ORDER_NO, A.BRANCH_CODE, A.DEALER_CODE, ";
                  lcQuery += " A.ENTEREDBY, A.TRADER, A.PARTY_GROUP, A.PARTY_GROUP_DESC, A.BENEFICIARYID, A.BENEFICIARYNAME, A.CLIENT_ATTRIBUTE, ";
                  lcQuery += " A.CLIENT_ATTR_DESC, A.CM_TRADE_NO, A.CTCL_ID, A.ALLOCGTRADE_NO, A.COM_VALUE, A.CM_PROCL_FEES, A.CM_OTHER_CHARGE, A.CM_SEBI_TAX, ";
                  lcQuery += " A.CM_STT, A.CM_STAX, A.EX_SERVICE_RATE, A.CM_EDU_CESS, A.CM_HIGHER_EDCESS, A.CM_IN_CLEARING_CHRG, A.COMMON_PROCESS_USER, ";
                  lcQuery += " A.CM_BROK_NBROK, A.CM_TRADETIME, A.USER_ID, A.ARBITARAGE_TRADE_FLAG, A.TMARK_NEW,";
                  lcQuery += " A.SUBBROKER AS SUBBROKER1, A.BRANCH_CODE AS BRANCH_CODE1,A.DEALER_CODE AS DEALER_CODE1,A.USER_ID AS USER_ID1,";
                  lcQuery += " B300.SUB_BROKER_NAME AS fmdesc, C.DESCRIP AS flagname, B200.BRANCH_DESC as bfdesc, D.DESCRIP as ftdesc, E.DESCRIP as ciodesc,";
                  lcQuery += " A.INSTRUMENT_TYPE AS INSTRUMENT, A.settlement_desc AS sesclientdesc, B.DESCRIP AS ARBIT_FLAG_DESC, B100.PARTY_NAME AS exchangename,";
                  lcQuery += " B400.CLIENT_ATTR_DESC AS clientattrdesc, '' AS BROAPPLIED, F.SETTLEMENT_DESC AS ossetdesc, G.DESCRIP AS partydesc,H.VERSION_NO,";
                  lcQuery += " to_char(A.CREATION_DATE,'dd-Mon-yyyy') as CONTRACT_ENTRYDATE, to_char(A.LAST_MOD_DATE,'dd-Mon-yyyy') as LASTMODIFYDATE, ";
                  lcQuery += " to_char(A.CM_ENTERDATE,'dd-Mon-yyyy hh:mi') as CM_ENTERDATE ";
                  // History rows are read with the same filters as current rows, so a trade found
                  // in both tables with identical column values appears only once.
                  lcQuery += "FROM SEBI_TURN_HST A ";
                lcQuery += "INNER JOIN ARBIT_FLAG B ON A.EXCHANGE = B.EXCHANGE AND A.ARBITARAGE_TRADE_FLAG = B.ARBIT_FLAG LEFT OUTER JOIN CLIENT3 C8 ON (A.PARTY_CODE = C8.PARTY_CODE) ";
                lcQuery += "LEFT OUTER JOIN CLIENT1 C9 ON (C8.CL_CODE = C9.CL_CODE) LEFT OUTER JOIN CLIENT2 C10 ON (C8.PARTY_CODE = C10.PARTY_CODE) ";
                lcQuery += "LEFT JOIN eXCHORSEG B100 on (A.EXCHANGE = B100.EXCH AND A.SEGMENT= B100.SEGMENT AND B100.TYPE='EXCH' AND (CASE WHEN A.SEGMENT='CURRENCY' THEN 'CD' WHEN A.SEGMENT='COMMODITY' THEN 'CM' ELSE 'CM' END )= B100.allowedSegments ) LEFT JOIN SUB_BROKER B300 on (A.SUBBROKER= B300.SUB_BROKER) ";
                lcQuery += "LEFT JOIN APPCODE C on (A.FLAG= C.PRGM_HEAD_CODE AND C.RECORD_TYPE='0000000002') LEFT JOIN BRANCH B200 on (A.BRANCH_CODE= B200.BRANCH_CODE) ";
                lcQuery += "LEFT JOIN APPCODE D on (A.USER_ID= D.PRGM_HEAD_CODE AND D.RECORD_TYPE='VNEW000021') LEFT JOIN APPCODE E on (A.COMMON_PROCESS_USER= E.PRGM_HEAD_CODE AND E.RECORD_TYPE='VNEW000024') ";
                lcQuery += "LEFT JOIN APPCODE F on (A.OSSETTLEMENTTYPE= F.PRGM_HEAD_CODE AND F.RECORD_TYPE='VNEW000027') LEFT JOIN APPCODE G on (A.PARTY_GROUP= G.PRGM_HEAD_CODE AND G.RECORD_TYPE='VNEW000011') ";
                lcQuery += "LEFT JOIN CLIENT17  H ON (A.EXCHANGE = H.EXCHANGE AND A.SEGMENT = H.SEGMENT AND A.PARTY_CODE = H.PARTY_CODE) ";
                lcQuery += "LEFT JOIN CLIENT4 H401 ON (C8.PARTY_CODE=H401.PARTY_CODE)";
                lcQuery += "LEFT JOIN ENTREQ_LOG C9_TEMP ON (C8.PARTY_CODE=C9_TEMP.CLIENT_CODE AND (CASE WHEN C9.CL_TYPE='INS' THEN CAST(H.REGULATORY_AUTHORITY AS CHAR(1)) WHEN C9.cl_type in('PMS','HNI') THEN CAST(H401.REGULATORY_AUTHORITY AS CHAR(1)) ELSE 'N' END) <>'-') ";
                lcQuery += "LEFT JOIN CLIENT4B ON (C8.PARTY_CODE=CLIENT4B.PARTY_CODE) ";
                lcQuery += "LEFT OUTER JOIN CLIENT_ATTRIBUTES B400 ON (CASE WHEN c9_temp.client_code IS NOT NULL THEN 'CL' WHEN A.CLIENT_ATTRIBUTE = '' THEN '00' ELSE A.CLIENT_ATTRIBUTE END) = B400.CLIENT_ATTR ";
                lcQuery += "LEFT OUTER JOIN RMS.TRATP tp ON A.CM_TRADE_NO !='' and A.CM_TRADE_NO is not null and a.CM_TRADE_NO=tp.TRADENO and a.firm_no=tp.firm_no";
                // Same WHERE clause as the first part, including the same :FIRMNO bind variable.
                lcQuery += " WHERE A.FIRM_NO = :FIRMNO" + lcUserInfoCondition + lcUserInfoParaAmcDealerFilter;
                if (tnEntiredates == 0)
                {
                  lcQuery += " AND A.CM_TRADETIME BETWEEN to_date('" + tdStartdate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00','DD MON YYYY HH24:MI:SS') ";
                  lcQuery += " AND to_date('" + tdEnddate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 23:59:59','DD MON YYYY HH24:MI:SS') ";
                }
                // The exchange filter goes on the same line here, with the same result as the
                // two-step append in the first part.
                lcQuery += " AND A.EXCHANGE " + lcExchangefiltercond;

                  // Third part, added only when the caller asks for previous-year rows; it uses
                  // the same filters as the other parts.
                  if (tnIncludePreviousyear == 1)
                  {
                    //list the previous year sebi turn as well
                    lcQuery += " UNION ";
                    lcQuery += "SELECT A.EXCHANGE, NVL(A.SEGMENT,'') AS SEGMENT, A.SCRIP_CD, NVL(A.SERIES,'') AS SERIES, ";
                    lcQuery += "A.CONTRACTNO,A.TRADE_NO, A.ORDER_NO, A.SUBBROKER, A.SCRIP_CODE, A.TRADE_DATE, A.TRADE_TIME ";
                    lcQuery += ",A.CONFIRMED, ";
                    lcQuery += " A.SETT_NO, A.SETT_TYPE, A.PARTY_CODE, A.PARTY_NAME, A.GROSS_AMOUNT, A.MARKETRATE, A.ACTUALRATE, ";
                    lcQuery += " A.ACTUALQTY, A.MARKETQTY, A.SCRIP_NAME, A.EXPIRYDATE, A.BROKER_CURRENCY, A.OTHER_CURR_RATE, A.EXCHANGE_CURRENCY, ";
                    lcQuery += " A.TRADE_AMOUNT, A.BROKAPPLIED, A.BROKERAGE1, A.BROKERAGE2, A.NOTIONAL_PRICE, A.NOTIONAL_LOSS, A.TRADED_SETT_NO, ";
                    lcQuery += " A.TRADER_CODE, A.CLIENT_TYPE, A.CLIENT_TYPE_DESC, A.ACCT_CD_TYPE, A.SETTLEMENTTYPE, A.SETTLEMENT_DESC, A.OSSETTLEMENTTYPE , A.SYSTEMORDER, ";
                    lcQuery += " A.QUOTE_RATE, A.SETTLEMENTVALUE, A.CATEGORY, A.CATEGORYDESC, A.PARTICIPANT_CODE, A.PARTICIPANT_NAME, A.PRODUCT, A.PRODUCT_DESC, ";
                    lcQuery += " A.BUY_SELL, A.INSTRUMENT_TYPE, A.OPTION_TYPE, A.STRIKE_PRICE, A.ALLOCG_ORDER_NO, A.BRANCH_CODE, A.DEALER_CODE, ";
                    lcQuery += " A.ENTEREDBY, A.TRADER, A.PARTY_GROUP, A.PARTY_GROUP_DESC, A.BENEFICIARYID, A.BENEFICIARYNAME, A.CLIENT_ATTRIBUTE, ";
                    lcQuery += " A.CLIENT_ATTR_DESC, A.CM_TRADE_NO, A.CTCL_ID, A.ALLOCGTRADE_NO, A.COM_VALUE, A.CM_PROCL_FEES, A.CM_OTHER_CHARGE, A.CM_SEBI_TAX, ";
                    lcQuery += " A.CM_STT, A.CM_STAX, A.EX_SERVICE_RATE, A.CM_EDU_CESS, A.CM_HIGHER_EDCESS, A.CM_IN_CLEARING_CHRG, A.COMMON_PROCESS_USER, ";
                    lcQuery += " A.CM_BROK_NBROK, A.CM_TRADETIME, A.USER_ID, A.ARBITARAGE_TRADE_FLAG, A.TMARK_NEW,";
                    lcQuery += " A.SUBBROKER AS SUBBROKER1, A.BRANCH_CODE AS BRANCH_CODE1,A.DEALER_CODE AS DEALER_CODE1,A.USER_ID AS USER_ID1,";
                    lcQuery += " B300.SUB_BROKER_NAME AS fmdesc, C.DESCRIP AS flagname, B200.BRANCH_DESC as bfdesc, D.DESCRIP as ftdesc, E.DESCRIP as ciodesc,";
                    lcQuery += " A.INSTRUMENT_TYPE AS INSTRUMENT, A.settlement_desc AS sesclientdesc, B.DESCRIP AS ARBIT_FLAG_DESC, B100.PARTY_NAME AS exchangename,";
                    lcQuery += " B400.CLIENT_ATTR_DESC AS clientattrdesc, '' AS BROAPPLIED, F.SETTLEMENT_DESC AS ossetdesc, G.DESCRIP AS partydesc,H.VERSION_NO,";
                    lcQuery += " to_char(A.CREATION_DATE,'dd-Mon-yyyy') as CONTRACT_ENTRYDATE, to_char(A.LAST_MOD_DATE,'dd-Mon-yyyy') as LASTMODIFYDATE, ";
                    lcQuery += " to_char(A.CM_ENTERDATE,'dd-Mon-yyyy hh:mi') as CM_ENTERDATE ";
                    // When no current row had a nonzero COM_VALUE, this part reads the combined
                    // history table; otherwise it reads the same history table as the second part.
                    if (llConsolidate == true)
                    {
                        lcQuery += "FROM SEBI_TURN_COMBINE_HST A ";
                    }
                    else
                    {
                        lcQuery += "FROM SEBI_TURN_HST A ";
                    }
                    lcQuery += "INNER JOIN ARBIT_FLAG B ON A.EXCHANGE = B.EXCHANGE AND A.ARBITARAGE_TRADE_FLAG = B.ARBIT_FLAG LEFT OUTER JOIN CLIENT3 C8 ON (A.PARTY_CODE = C8.PARTY_CODE) ";
                    lcQuery += "LEFT OUTER JOIN CLIENT1 C9 ON (C8.CL_CODE = C9.CL_CODE) LEFT OUTER JOIN CLIENT2 C10 ON (C8.PARTY_CODE = C10.PARTY_CODE) ";
                    lcQuery += "LEFT JOIN eXCHORSEG B100 on (A.EXCHANGE = B100.EXCH AND A.SEGMENT= B100.SEGMENT AND B100.TYPE='EXCH' AND (CASE WHEN A.SEGMENT='CURRENCY' THEN 'CD' WHEN A.SEGMENT='COMMODITY' THEN 'CM' ELSE 'CM' END )= B100.allowedSegments ) LEFT JOIN SUB_BROKER B300 on (A.SUBBROKER= B300.SUB_BROKER) ";
                    lcQuery += "LEFT JOIN APPCODE C on (A.FLAG= C.PRGM_HEAD_CODE AND C.RECORD_TYPE='0000000002') LEFT JOIN BRANCH B200 on (A.BRANCH_CODE= B200.BRANCH_CODE) ";
                    lcQuery += "LEFT JOIN APPCODE D on (A.USER_ID= D.PRGM_HEAD_CODE AND D.RECORD_TYPE='VNEW000021') LEFT JOIN APPCODE E on (A.COMMON_PROCESS_USER= E.PRGM_HEAD_CODE AND E.RECORD_TYPE='VNEW000024') ";
                    lcQuery += "LEFT JOIN APPCODE F on (A.OSSETTLEMENTTYPE= F.PRGM_HEAD_CODE AND F.RECORD_TYPE='VNEW000027') LEFT JOIN APPCODE G on (A.PARTY_GROUP= G.PRGM_HEAD_CODE AND G.RECORD_TYPE='VNEW000011') ";
                    lcQuery += "LEFT JOIN CLIENT17  H ON (A.EXCHANGE = H.EXCHANGE AND A.SEGMENT = H.SEGMENT AND A.PARTY_CODE = H.PARTY_CODE) ";
                    lcQuery += "LEFT JOIN CLIENT4 H401 ON (C8.PARTY_CODE=H401.PARTY_CODE)";
                    lcQuery += "LEFT JOIN ENTREQ_LOG C9_TEMP ON (C8.PARTY_CODE=C9_TEMP.CLIENT_CODE AND (CASE WHEN C9.CL_TYPE='INS' THEN CAST(H.REGULATORY_AUTHORITY AS CHAR(1)) WHEN C9.cl_type in('PMS','HNI') THEN CAST(H401.REGULATORY_AUTHORITY AS CHAR(1)) ELSE 'N' END) <>'-') ";
                    lcQuery += "LEFT JOIN CLIENT4B ON (C8.PARTY_CODE=CLIENT4B.PARTY_CODE) ";
                    lcQuery += "LEFT OUTER JOIN CLIENT_ATTRIBUTES B400 ON (CASE WHEN c9_temp.client_code IS NOT NULL THEN 'CL' WHEN A.CLIENT_ATTRIBUTE = '' THEN '00' ELSE A.CLIENT_ATTRIBUTE END) = B400.CLIENT_ATTR";
                    lcQuery += " LEFT OUTER JOIN RMS.TRATP tp ON A.CM_TRADE_NO !='' and A.CM_TRADE_NO is not null and a.CM_TRADE_NO=tp.TRADENO and a.firm_no=tp.firm_no";
                    lcQuery += " WHERE A.FIRM_NO = :FIRMNO" + lcUserInfoCondition + lcUserInfoParaAmcDealerFilter;
                    if (tnEntiredates == 0)
                    {
                      lcQuery += " AND A.CM_TRADETIME BETWEEN to_date('" + tdStartdate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00','DD MON YYYY HH24:MI:SS') ";
                      lcQuery += " AND to_date('" + tdEnddate.ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 23:59:59','DD MON YYYY HH24:MI:SS') ";
                    }
                    // The last WHERE clause in the statement, so the ORDER BY that follows comes
                    // right after this exchange filter.
                    lcQuery += " AND A.EXCHANGE " + lcExchangefiltercond;
                  }

                  // A single ORDER BY at the end sorts the whole UNION result, and its column
                  // names are resolved against the first part's column names.
                  lcQuery += " ORDER BY exchange, segment, instrument_type, option_type,SCRIP_CODE, strike_price, cm_tradetime ";
                

                  OracleCommand loSelectCommand = new OracleCommand(lcQuery, loLdcommon.gcConn);
                  // ODP.NET binds by position unless BindByName is set. With it set, this one
                  // FIRMNO parameter fills all two or three :FIRMNO occurrences in the statement.
                  loSelectCommand.BindByName = true;
                  // The firm number is the only bound value; every other value in the statement is
                  // written into the SQL text.
                  loSelectCommand.Parameters.Add(new OracleParameter("FIRMNO", OracleDbType.Char)).Value = loLdcommon.gcFirmnumber;
                  loLdcommon.moDataadapter = new OracleDataAdapter(loSelectCommand);
                  // The adapter is stored on the shared object, which lets the finally block
                  // dispose it whether Fill succeeds or throws.
                  loLdcommon.moDataadapter.Fill(loSelectDt);
                  // On success gcErrormessage carries the row count as a status message, so
                  // callers cannot judge success by that field being non-empty.
                  loLdcommon.gcErrormessage = "After fetching the record the total record count is :" + loSelectDt.Rows.Count.ToString();

                  // The connection is closed here and then disposed and cleared in finally.
                  if (loLdcommon.gcConn.State == ConnectionState.Open)
                  {
                    loLdcommon.gcConn.Close();
                  }
                  lcQuery = null;

                  // The count table is only needed to set llConsolidate, so it is disposed before
                  // returning.
                  loCheckDatatable?.Dispose();
                  loCheckDatatable = null;
                  return loSelectDt;
                }
                catch (Exception loError)
                 {
                    Int32 lnLineNo = 0;
                    if (Regex.IsMatch(loError.StackTrace, ":line [0-9]+"))
                    {
                       // A match at index 0 is skipped, so only ":line N" text that follows frame
                       // text is read.
                       if (Regex.Match(loError.StackTrace, ":line [0-9]+").Index > 0)
                       {
                           lnLineNo = Convert.ToInt32(Regex.Match(loError.StackTrace, ":line ([0-9]+)").Groups[1].Value);
                       }
                    }
                    // The message combines the exception text, this method's name and the line
                    // found above.
                    loLdcommon.gcErrormessage = "Error :" + loError.Message + Environment.NewLine + "Procedure Name :" +
                                 System.Reflection.MethodBase.GetCurrentMethod().Name + ", Line No :" + lnLineNo;
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                      loLdcommon.gcConn.Close();
                    }
                    // lcQuery still holds the SQL built when the failure happened, either the
                    // count query or the main query, so the log records the statement that was
                    // being prepared or run.
                    loLdcommon.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            loError.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcQuery);
                    return null;
                }
               finally
               {
                  // Runs after every return, including the early ones. It disposes the shared
                  // adapter and connection and sets both to null, so the next call needs a new
                  // open connection assigned to gcConn.
                  loLdcommon.moDataadapter?.Dispose();
                  loLdcommon.moDataadapter = null;
                  loLdcommon.gcConn?.Dispose();
                  loLdcommon.gcConn = null;
               }
               }
            }
}
