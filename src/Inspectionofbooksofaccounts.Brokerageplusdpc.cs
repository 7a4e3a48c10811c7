/*
 * Builds one Oracle query from four SELECTs joined by UNION ALL, runs it on the connection held by
 * the shared ldclasslibrary object and returns the rows as a DataTable. The SELECTs cover plain
 * brokerage rows, summed FUELF and ServiceChrgs amounts, TRN_CTMHED amounts and DPCHRGS rows. Each
 * SELECT gets a date filter and a branch filter built from the login fields of that object: branch
 * id, sub-HO flag, sub-branch arrays and filter flags. The branch filter is rebuilt for each
 * SELECT because the column it tests differs. Status text goes back through gcErrormessage: a
 * record count on success, or an error text when null is returned. On every return the connection
 * and adapter stored on the shared object are disposed and set to null, so the caller must supply
 * a fresh open connection before calling again.
 */
using System;
using System.Data;
using System.Reflection;

namespace Inspection
{
    public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
    	/// <summary>
    	/// Returns the combined rows for bill dates from tdStartdate to tdEnddate. It returns null
    	/// when the connection is not open, when a 32-bit process runs on a 64-bit OS, or when
    	/// building or filling fails. loLdcommon supplies the connection, firm number, user id and
    	/// branch scope, and receives the status message.
    	/// </summary>
    	public  DataTable Brokerageplusdpc(DateTime tdStartdate, DateTime tdEnddate, 
    		Ldcommon.ldclasslibrary	 loLdcommon)
        {
            // Declared outside the try so the catch block can pass the SQL text built so far to
            // the error log.
            var lcStrsql = string.Empty;
            try
            {
                
                // The query runs on the connection the caller already opened. A closed or broken
                // one ends the call at once with a message and null, and the finally block still
                // disposes it.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Statement Generator Facility is not available.\n";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is turned away before any SQL is built. The
                // connection is closed here and then disposed again in finally.
                if(Environment.Is64BitOperatingSystem)
                {
                    if(!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Please open Backoffice as administrator."; 
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
	                        loLdcommon.gcConn.Close();
	                    return null;
                    }
                }
                
                // Stays empty throughout this method, so each place it is appended adds no text to
                // the SQL.
                var lcStrsql1 = string.Empty;
                string lcWhere = string.Empty;
                string lcBranchcode = string.Empty;
                DataTable loDatatable = new DataTable();
                // These markers are SQL block comments, so they add text but no condition to the
                // query as it runs here.
                string lcStartdatemarker = "/* #fromdate#* */";
                string lcEnddatemarker = "/* #todate#* */";
                lcWhere = "";
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {

                        // Equal dates give an equality test and different dates a BETWEEN, both
                        // written as invariant yyyy/MM/dd text. The format drops the time part, so
                        // two values on the same day with different times take the BETWEEN form
                        // with that day at both ends. A start later than the end makes the BETWEEN
                        // match nothing.
                        if (tdStartdate == tdEnddate)
                        {
                            lcWhere = "and trnhed_vw.BILLDATE = '" + tdStartdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";

                        }
                        else
                        {
                            lcWhere = "and trnhed_vw.BILLDATE between  '" + tdStartdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)
                                + "' and '" + tdEnddate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";

                        }

                    }
                }

                // This is the base branch scope for the first SELECT: only branches present in the
                // firm table, whose name is rbrmst followed by gcFirmnumber.
                lcBranchcode = "AND trmhed_vw.branchcd  IN (SELECT branchCode FROM rbrmst" + loLdcommon.gcFirmnumber + " /* #branchcodeinc#* */)";

                string lcBranchlimit = "";
                string lcBranchlimit1 = "";
                string lcBranchlimit2 = string.Empty;
                // Only a login whose branch id starts with H and is not HO000 gets extra branch
                // limits. HO000 and ids not starting with H keep just the firm-table scope above.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H" && loLdcommon.gcBranchid != "HO000")
                {
                    if (loLdcommon.gnSubho == 1)
                    {

                        int inttot = 1;
                        // Up to 75 sub-branches, or any count for an individual login, go into a
                        // literal IN list. A longer list for other logins is replaced by a
                        // subquery on parentcode.
                        if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                        {
                            lcBranchlimit = " and trmhed_vw.branchcd  in (";
                            inttot = 0;
                            // Worked example: gaSubbranchho {"B01","B02",""} gives " and
                            // trmhed_vw.branchcd  in ('B01','B02',null) ". At index 0, 'B01' is
                            // added and the next entry is not blank. At index 1, 'B02' is added
                            // and the blank next entry closes the list and stops the loop.
                            for (inttot = 0; inttot <= loLdcommon.gaSubbranchho.Length - 1; inttot++)
                            {
                                lcBranchlimit = lcBranchlimit + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[inttot]) + "',";
                                // Looks one entry ahead. A blank next entry ends the list early,
                                // and the last entry closes it. The closing null follows the comma
                                // added after every code, keeping the list valid, and it matches
                                // no row.
                                if (inttot + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchho[inttot + 1].Trim() == string.Empty)
                                    {
                                        lcBranchlimit = lcBranchlimit + "null) ";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcBranchlimit = lcBranchlimit + "null) ";
                                }
                            }
                        }
                        else
                        {

                            // In the subquery form, the scope is every branch in the firm table
                            // whose parentcode equals the login's user id.
                            lcBranchlimit = " and trmhed_vw.branchcd  in (SELECT branchcode ";
                            lcBranchlimit = lcBranchlimit + "FROM rbrmst" + loLdcommon.gcFirmnumber + " WHERE parentcode ='" + EscapeSqlLiteral(loLdcommon.gcUserid) + "' ";
                            lcBranchlimit = lcBranchlimit + ") /* #GetBranch#* */";
                        }

                        // Any of the eight filter flags adds a second IN list built from
                        // gaSubbranchcode. It is ANDed with the first list, so a row's branch must
                        // be in both.
                        if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || 
                        	loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || 
                        	loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 ||
                        	loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1
                        	)
                        {
                            inttot = 0;
                            lcBranchlimit1 += " and trmhed_vw.branchcd  in (";
                            // The first set flag in this chain picks the branch taken. Every
                            // branch adds the code once except the cross-dealer one, which adds it
                            // twice, and gnRelationshipfilter alone falls to the final else. The
                            // look-ahead close works as in the sub-HO list, and the list ends with
                            // a #Limit# comment.
                            for (inttot = 0; inttot <= loLdcommon.gaSubbranchcode.Length - 1; inttot++)
                            {
                                if (loLdcommon.gnFamilyfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnSubFamilyfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnDealerfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnCurDealerfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnCrossdealerfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "', " +
                                    		"'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnTeamleaderfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else if (loLdcommon.gnIntroducerfilter == 1)
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                else
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                }
                                if (inttot + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchcode[inttot + 1].Trim() == string.Empty)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the login is not a sub-HO, the scope is just its own branch code.
                        lcBranchlimit = " and trmhed_vw.branchcd  in ('" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "') ";

                    }
                }

                // Types listed in trn_ctmhed are left out of the first SELECT's rows.
                string lcTablename = "trn_ctmhed";

                // All four SELECTs return the same twelve columns in the same order with the same
                // cover_ aliases, as UNION ALL requires. Adding or moving a column in one means
                // changing all four. The first column is the same constant literal in each.
                lcStrsql += "SELECT 'Helllllooo...' as cover_comment, ";
                lcStrsql += "  trmhed_vw.branchcd AS cover_branchcode, ";
                lcStrsql += "  trmhed_vw.NAME AS cover_branchname,";
                lcStrsql += "  trmhed_vw.parentcode AS cover_parentcode ,";
                lcStrsql += "  trmhed_vw.tran_cat AS cover_tran_cat, ";
                lcStrsql += "  trmhed_vw.rate AS cover_rate, ";
                lcStrsql += "  trmhed_vw.brokamt AS cover_brokamt, ";
                lcStrsql += "  trnhed_vw.BILLDATE AS cover_BILLDATE, ";
                lcStrsql += "  trmhed_vw.billamt AS cover_billamt, ";
                lcStrsql += "  trmhed_vw.billno AS cover_billno, ";
                lcStrsql += "  trmhed_vw.scheme AS cover_scheme, ";
                lcStrsql += "  trmhed_vw.tradeqty AS cover_tradeqty ";
                // This is a comma join: the equalities below pair trn_fed rows (alias trnhed_vw)
                // with trn_fed1 rows (alias trmhed_vw) on bill number, branch, venue, bill date,
                // item, segment, particulars and category.
                lcStrsql += " FROM ";
                lcStrsql += " trn_fed trnhed_vw ,";
                lcStrsql += " trn_fed1 trmhed_vw ";
                lcStrsql += " WHERE trnhed_vw.BOOKTYPE ='N' ";
                lcStrsql += " AND trmhed_vw.BOOKTYPE ='N' ";
                lcStrsql += " AND trnhed_vw.BILLNO = trmhed_vw.BILLNO ";
                lcStrsql += " AND trnhed_vw.BRANCHCD = trmhed_vw.BRANCHCD ";
                lcStrsql += " AND trnhed_vw.venue = trmhed_vw.venue ";
                lcStrsql += " AND TRMHED_VW.BILLDATE = TRNHED_VW.BILLDATE ";
                lcStrsql += " AND trnhed_vw.itemc = trmhed_vw.itemc ";
                lcStrsql += " AND trnhed_vw.SEGMENTC = trmhed_vw.SEGMENTC ";
                lcStrsql += " and trmhed_vw.PARTICULARS = trnhed_vw.PARTICULARS ";
                lcStrsql += " AND trmhed_vw.tran_cat = trnhed_vw.tran_cat ";
                lcStrsql += " /* #segmocntclient#* */";
                // Keeps plain trade rows only: ErrorField empty and a brokerage that is neither
                // null nor zero.
                lcStrsql += " AND trmhed_vw.ErrorField IS NULL ";
                lcStrsql += " AND trmhed_vw.brokamt IS NOT NULL ";
                lcStrsql += " /* #brokerage#* */ ";
                // The date clause, the firm-branch subquery and the optional branch lists are
                // ANDed in this order. An empty piece adds nothing, leaving only the firm-table
                // scope.
                lcStrsql = lcStrsql + " " + lcWhere + lcBranchcode + lcBranchlimit + lcBranchlimit1;
                lcStrsql += " ";
                lcStrsql = lcStrsql + " " + lcStartdatemarker + " ";
                lcStrsql += " ";
                lcStrsql = lcStrsql + " " + lcEnddatemarker + " ";
                lcStrsql = lcStrsql + " AND trmhed_vw.type NOT IN (SELECT type FROM " + lcTablename + ") " + lcStrsql1;
                lcStrsql += " AND trmhed_vw.brokamt <> 0 ";
                lcStrsql += " AND trmhed_vw.billno IS NOT NULL ";
                lcStrsql += " ";
                lcStrsql += " ";
                // The text ends with UNION ALL, so the next SELECT must follow directly. Rows
                // matching in more than one SELECT are all kept.
                lcStrsql += "UNION ALL ";

                // Recomputed with the same values as before. This copy is also read later by the
                // fourth SELECT's date subquery.
                lcWhere = "";
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {

                        if (tdStartdate == tdEnddate)
                        {
                            lcWhere = "and trnhed_vw.BILLDATE = '" + tdStartdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";

                        }
                        else
                        {
                            lcWhere = "and trnhed_vw.BILLDATE between  '" + tdStartdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)
                                + "' and '" + tdEnddate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";

                        }

                    }
                }

                // From here on, the branch filters use the unqualified name branchcode instead of
                // trmhed_vw.branchcd.
                lcBranchcode = "AND branchcode  IN (SELECT branchCode FROM rbrmst" + loLdcommon.gcFirmnumber + " /* #branchcodeinc#*/)";

                // The second SELECT excludes types present in trn_fed1_vw rather than trn_ctmhed.
                lcTablename = "trn_fed1_vw";
                lcBranchlimit = "";
                lcBranchlimit1 = "";

                // Applies the same branch-scope rules as for the first SELECT, with the H and
                // not-HO000 test split into nested ifs and the column written as branchcode.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HO000")
                    {
                        if (loLdcommon.gnSubho == 1)
                        {
                            int inttot = 1;

                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcBranchlimit = " and branchcode  in (";
                                inttot = 0;
                                for (inttot = 0; inttot <= loLdcommon.gaSubbranchho.Length - 1; inttot++)
                                {
                                    lcBranchlimit = lcBranchlimit + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[inttot]) + "',";
                                    if (inttot + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[inttot + 1].Trim() == string.Empty)
                                        {
                                            lcBranchlimit = lcBranchlimit + "null) ";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchlimit = lcBranchlimit + "null) ";
                                    }
                                }
                            }
                            else
                            {
                                lcBranchlimit = " and branchcode  in (SELECT branchcode ";
                                lcBranchlimit = lcBranchlimit + "FROM rbrmst" + loLdcommon.gcFirmnumber + " WHERE parentcode ='" + EscapeSqlLiteral(loLdcommon.gcUserid) + "' ";
                                lcBranchlimit = lcBranchlimit + ") /* #GetBranch#* */";
                            }


                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || 
                            	loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 
                            	|| loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 ||
                        	loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1
                            	)
                            {
                                inttot = 0;
                                lcBranchlimit1 += " and branchcode  in (";
                                for (inttot = 0; inttot <= loLdcommon.gaSubbranchcode.Length - 1; inttot++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "', " +
                                        		"'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    if (inttot + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[inttot + 1].Trim() == string.Empty)
                                        {
                                            lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The single-branch case here also carries a #Limit# comment, which
                            // does not change the SQL that runs.
                            lcBranchlimit = " and branchcode  in ('" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "') /*#Limit#* */";

                        }
                    }
                }

                // The second SELECT yields one row per group, with cover_branchcode holding type,
                // cover_rate holding VAMT and cover_tradeqty holding PURRATE times BILLQTY. Each
                // CASE adds brokamt only when ErrorField matches. For example, rows of 10 (FUELF)
                // and 5 (ServiceChrgs) in one group give a cover_brokamt of 15.
                lcStrsql += "SELECT ";
                lcStrsql += "'Helllllooo...' as cover_comment, ";
                lcStrsql += "  trmhed_vw.type AS cover_branchcode, ";
                lcStrsql += "  trmhed_vw.NAME AS cover_branchname,";
                lcStrsql += "  trmhed_vw.acname AS cover_parentcode ,";
                lcStrsql += "  trmhed_vw.tran_cat AS cover_tran_cat, ";
                lcStrsql += "  trmhed_vw.VAMT AS cover_rate, ";
                lcStrsql += "  SUM(CASE WHEN trmhed_vw.ErrorField = 'FUELF' ";
                lcStrsql += " THEN trmhed_vw.brokamt ";
                lcStrsql += " ELSE 0 ";
                lcStrsql += " END) +";
                lcStrsql += " ";
                lcStrsql += "  SUM(CASE WHEN trmhed_vw.ErrorField = 'ServiceChrgs' ";
                lcStrsql += " THEN trmhed_vw.brokamt ";
                lcStrsql += " ELSE 0 ";
                lcStrsql += " END) AS cover_brokamt,";
                lcStrsql += " ";
                lcStrsql += "  trnhed_vw.BILLDATE AS cover_BILLDATE, ";
                lcStrsql += "  trmhed_vw.billamt AS cover_billamt, ";
                lcStrsql += "  trmhed_vw.billno AS cover_billno, ";
                lcStrsql += "  trmhed_vw.scheme AS cover_scheme, ";
                lcStrsql += "  (trmhed_vw.PURRATE*trmhed_vw.BILLQTY) AS cover_tradeqty ";
                // Only bills with a TRN_CTMHED record on the same branch and bill number and a
                // STATUS other than B qualify. Each matching record joins separately, so a
                // trn_fed1 row is counted in the sums once per match.
                lcStrsql += " FROM trn_fed trnhed_vw ";
                lcStrsql += " INNER JOIN ";
                lcStrsql += " trn_fed1 trmhed_vw ";
                lcStrsql += " ON trnhed_vw.BRANCHCD = trmhed_vw.BRANCHCD ";
                lcStrsql += " AND trnhed_vw.itemc = trmhed_vw.itemc ";
                lcStrsql += " AND trnhed_vw.BILLNO = trmhed_vw.BILLNO ";
                lcStrsql += " INNER JOIN ";
                lcStrsql += " TRN_CTMHED ctm_vw ";
                lcStrsql += " ON ctm_vw.BRANCHCODE = trmhed_vw.BRANCHCD ";
                lcStrsql += " AND ctm_vw.BILLNO = trmhed_vw.BILLNO ";
                lcStrsql += " AND ctm_vw.STATUS <> 'B' ";
                lcStrsql += " WHERE trnhed_vw.BOOKTYPE ='N' ";
                lcStrsql += " AND trmhed_vw.BOOKTYPE ='N' ";
                // Restricts the rows to the two ErrorField values the SUMs read, so no group is
                // formed from other rows.
                lcStrsql += " AND trmhed_vw.ErrorField IN ('FUELF', 'ServiceChrgs') ";
                lcStrsql += " AND trnhed_vw.SEGMENTC = trmhed_vw.SEGMENTC ";
                // lcBranchlimit2 is empty throughout, so this adds the same kinds of filter as in
                // the first SELECT, only on branchcode.
                lcStrsql = lcStrsql + " " + lcWhere + lcBranchcode + lcBranchlimit + lcBranchlimit1 + lcBranchlimit2;
                lcStrsql = lcStrsql + " " + lcStartdatemarker + " ";
                lcStrsql = lcStrsql + " " + lcEnddatemarker + " ";
                lcStrsql = lcStrsql + " AND trmhed_vw.type NOT IN (SELECT type FROM " + lcTablename + ") ";
                lcStrsql += " AND trmhed_vw.PARTICULARS = trnhed_vw.PARTICULARS ";
                // With lcStrsql1 empty, the subquery reads WHERE 1 = 1, which admits any itemc
                // present in trn_fed1_vw.
                lcStrsql = lcStrsql + " AND trmhed_vw.itemc IN (SELECT itemc FROM trn_fed1_vw WHERE 1 = 1 " + lcStrsql1 + ") ";
                // Every non-aggregated selected column appears here, including PURRATE and BILLQTY
                // because their product is selected. Any new plain column must be added to this
                // list.
                lcStrsql += " GROUP BY trmhed_vw.type, trmhed_vw.NAME, trmhed_vw.acname, ";
                lcStrsql += " trmhed_vw.tran_cat, trmhed_vw.VAMT, ";
                lcStrsql += " trnhed_vw.BILLDATE, trmhed_vw.billamt, trmhed_vw.billno, ";
                lcStrsql += " trmhed_vw.scheme, trmhed_vw.PURRATE, trmhed_vw.BILLQTY ";
                lcStrsql += "UNION ALL ";

                // The third and fourth SELECTs get freshly built branch filters with the same
                // rules, while lcWhere keeps its value from the second SELECT.
                lcBranchcode = "AND branchcode  IN (SELECT branchCode FROM rbrmst" + loLdcommon.gcFirmnumber + " /* #branchcodeinc#* */)";
                lcBranchlimit = string.Empty;
                lcBranchlimit1 = string.Empty;

                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HO000")
                    {
                        if (loLdcommon.gnSubho == 1)
                        {
                            int inttot = 1;

                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcBranchlimit = " and branchcode  in (";
                                inttot = 0;
                                for (inttot = 0; inttot <= loLdcommon.gaSubbranchho.Length - 1; inttot++)
                                {
                                    lcBranchlimit = lcBranchlimit + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[inttot]) + "',";
                                    if (inttot + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[inttot + 1].Trim() == string.Empty)
                                        {
                                            lcBranchlimit = lcBranchlimit + "null) ";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchlimit = lcBranchlimit + "null) ";
                                    }
                                }
                            }
                            else
                            {
                                lcBranchlimit = " and branchcode  in (SELECT branchcode ";
                                lcBranchlimit = lcBranchlimit + "FROM rbrmst" + loLdcommon.gcFirmnumber + " WHERE parentcode ='" + EscapeSqlLiteral(loLdcommon.gcUserid) + "' ";
                                lcBranchlimit = lcBranchlimit + ") /* #GetBranch#* */";
                            }

                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 ||
                                loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1
                                || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 ||
                                loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1
                                )
                            {
                                inttot = 0;
                                lcBranchlimit1 += " and branchcode  in (";
                                for (inttot = 0; inttot <= loLdcommon.gaSubbranchcode.Length - 1; inttot++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "', " +
                                                "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + " '" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    else
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[inttot]) + "',";
                                    }
                                    if (inttot + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[inttot + 1].Trim() == string.Empty)
                                        {
                                            lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcBranchlimit1 = lcBranchlimit1 + "null) /* #Limit#* */";
                                    }
                                }
                            }
                        }
                        else
                        {
                            lcBranchlimit = " and branchcode  in ('" + EscapeSqlLiteral(loLdcommon.gcBranchcode) + "') ";
                        }
                    }
                }

                // The third SELECT gives one row per branch code, name, acname, VAMT and scheme
                // from TRN_CTMHED records whose STATUS is not B, with the category fixed as CT.
                lcStrsql += "SELECT 'Helllllooo...' as cover_comment, ";
                lcStrsql += "  trmhed_vw.BRANCHCODE AS cover_branchcode, ";
                lcStrsql += "  trmhed_vw.NAME AS cover_branchname,";
                lcStrsql += "  trmhed_vw.acname AS cover_parentcode ,";
                lcStrsql += "  'CT' AS cover_tran_cat, ";
                lcStrsql += "  trmhed_vw.VAMT AS cover_rate, ";
                // The date range is applied inside the SUM, not in WHERE. Records outside it still
                // form a group, with a cover_brokamt of 0, and the bill date and bill number shown
                // are the group's largest values.
                lcStrsql = lcStrsql + "  SUM(CASE WHEN trmhed_vw.BILLDATE BETWEEN '" + tdStartdate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";
                lcStrsql = lcStrsql + " AND '" + tdEnddate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + "' /* #header#* */";
                lcStrsql += " THEN trmhed_vw.AMOUNT ELSE 0 END) AS cover_brokamt, ";
                lcStrsql += "  MAX(trmhed_vw.BILLDATE) AS cover_BILLDATE, ";
                lcStrsql += "  0 AS cover_billamt, ";
                lcStrsql += "  MAX(trmhed_vw.billno) AS cover_billno, ";
                lcStrsql += "  trmhed_vw.SCHEME AS cover_scheme, ";
                lcStrsql += "  0 AS cover_tradeqty FROM TRN_CTMHED trmhed_vw WHERE trmhed_vw.STATUS <> 'B' ";
                // Here the branch filters follow the STATUS test directly. lcBranchlimit1 comes
                // after the AMOUNT test, which gives the same result as placing it earlier.
                lcStrsql += lcBranchcode;
                lcStrsql = lcStrsql + lcBranchlimit + lcStrsql1;
                // Records with a zero AMOUNT are left out before grouping, so a group made only of
                // them does not appear.
                lcStrsql += " AND trmhed_vw.AMOUNT <> 0 ";
                lcStrsql = lcStrsql + " " + lcBranchlimit1;
                lcStrsql += " GROUP BY trmhed_vw.BRANCHCODE, ";
                lcStrsql += " trmhed_vw.NAME, ";
                lcStrsql += " trmhed_vw.acname, ";
                lcStrsql += " trmhed_vw.VAMT, ";
                lcStrsql += " trmhed_vw.SCHEME ";
                lcStrsql += "UNION ALL ";
                // The fourth SELECT returns DPCHRGS rows from trn_fed1_vw one by one, with the
                // category fixed as DN and MASTERpblowe in the parent-code column.
                lcStrsql += "SELECT 'Helllllooo...' as cover_comment, ";
                lcStrsql += "  trmhed_vw.BRANCHCD AS cover_branchcode, ";
                lcStrsql += "  trmhed_vw.NAME AS cover_branchname,";
                lcStrsql += "  trmhed_vw.MASTERpblowe AS cover_parentcode ,";
                lcStrsql += "  'DN' AS cover_tran_cat, ";
                lcStrsql += "  trmhed_vw.VAMT AS cover_rate, ";
                lcStrsql += "  trmhed_vw.AMOUNT AS cover_brokamt, ";
                lcStrsql += "  trmhed_vw.BILLDATE AS cover_BILLDATE, ";
                lcStrsql += "  0 AS cover_billamt, ";
                lcStrsql += "  trmhed_vw.billno AS cover_billno, ";
                lcStrsql += "  trmhed_vw.SCHEME AS cover_scheme, ";
                lcStrsql += "  0 AS cover_tradeqty ";
                lcStrsql += " FROM trn_fed1_vw trmhed_vw ";
                lcStrsql += " WHERE trmhed_vw.BOOKTYPE ='N' ";
                lcStrsql += " AND trmhed_vw.ErrorField = 'DPCHRGS' ";
                // Date filtering here is indirect. A row is kept when its BILLDATE matches a
                // trn_fed1 row with the same branch, item, segment and particulars inside the
                // lcWhere range. lcWhere names trnhed_vw, which inside this subquery is trn_fed1.
                lcStrsql += " AND trmhed_vw.BILLDATE IN (SELECT BILLDATE ";
                lcStrsql += " FROM trn_fed1 trnhed_vw ";
                lcStrsql += " WHERE trnhed_vw.BRANCHCD = trmhed_vw.BRANCHCD ";
                lcStrsql += " AND trnhed_vw.itemc = trmhed_vw.itemc ";
                lcStrsql += " AND trnhed_vw.SEGMENTC = trmhed_vw.SEGMENTC ";
                lcStrsql += " AND trnhed_vw.PARTICULARS = trmhed_vw.PARTICULARS ";
                lcStrsql = lcStrsql + " AND trnhed_vw.BOOKTYPE ='N' " + lcWhere + ") ";
                // Branch scope is applied through an IN subquery on the firm table. Because the
                // branch lists say branchcode, they test rbrmst's own column here, and WHERE 1 = 1
                // lets them be appended with their leading and.
                lcStrsql = lcStrsql + " AND trmhed_vw.BRANCHCD IN (SELECT branchcode FROM rbrmst" + loLdcommon.gcFirmnumber + " WHERE 1 = 1 " + lcBranchlimit + lcBranchlimit1 + ") ";
                // Sorts the whole UNION ALL result by position: column 2 is cover_branchcode and
                // column 8 is cover_BILLDATE.
                lcStrsql += " ORDER BY 2, 8 ";

                // The adapter is stored on loLdcommon so the finally block can dispose it. Fill
                // runs the query on the open connection and loads every returned row into
                // loDatatable.
                loLdcommon.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcStrsql, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // On success, gcErrormessage carries the row count rather than an error.
                loLdcommon.gcErrormessage = "Total No of Records = " + loDatatable.Rows.Count.ToString();

                // Cleared only after a successful fill, so a failure anywhere above logs the SQL
                // text as it stood at that point.
                lcStrsql = null;

                return loDatatable;

            }
            catch (Exception exc)
            {
                int intStackTrlnno = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, @":line [0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, @":line [0-9]+").Index > 0)
                        intStackTrlnno = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(exc.StackTrace, @":line ([0-9]+)").Groups[1].Value);
                }
                // The message names the exception text, this method's name and the extracted line
                // number.
                loLdcommon.gcErrormessage = "Error: " + exc.Message + Environment.NewLine +
                    "Error occurred in Method = " + MethodInfo.GetCurrentMethod().Name + ",Line # =" + intStackTrlnno.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                    loLdcommon.gcConn.Close();
                // Logs the stack trace, the message, the firm number, the user id joined with the
                // login IP address, and the SQL text built so far.
                loLdcommon.WriteToErrorLog("Inspectionofbooksofaccounts.cs", exc.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcStrsql);
                return null;

            }
            finally
            {
                // Runs on every return, including the early null ones. The adapter and connection
                // on the shared object are disposed and set to null, so loLdcommon holds no
                // connection after this method.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn?.Dispose();
                loLdcommon.gcConn = null;

            }
        }
    }
}
