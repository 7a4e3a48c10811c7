/*
 * Produces one row per office and sub-branch by summing inspection counters over a date range,
 * read from Oracle through the caller's shared context object. The single public method first
 * checks the connection and process bitness. It then builds a sub-branch filter from the user's
 * login settings, splices the filter and the dates into a two-part UNION ALL query, and fills a
 * DataTable. The context object carries everything in and out: the connection, firm number, user,
 * branch settings, the data adapter, and gcErrormessage, which ends up holding either a success
 * note or the error text. Every call ends by disposing the connection and setting it to null, so
 * the caller must set up a new open connection before calling again.
 */
using System;
using System.Data;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;

namespace Inspection
{
 /// <summary>
 /// Derives from BLL.BllDisposable and keeps no state of its own; all inputs and outputs pass
 /// through the Ldcommon.ldclasslibrary argument.
 /// </summary>
 public partial class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
  /// <summary>
  /// Returns the summary table, or null on any failure; in that case the reason is in
  /// loLdcommon.gcErrormessage. Both dates are compared as whole days, because only their day,
  /// month and year reach the SQL.
  /// </summary>
  public DataTable getRegdofficedet(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon)
     {
      DataTable loTbl = new DataTable();
      String lcSQL = string.Empty;
      try
      {
       // The early return still runs the finally block, so even this path leaves gcConn disposed
       // and set to null.
       if (loLdcommon.gcConn.State != ConnectionState.Open)
            {
             loLdcommon.gcErrormessage = "Connection State is Not Open";
             return null;
          }
            // Only a 32-bit process on a 64-bit OS is rejected; a 32-bit OS passes this check.
            if (Environment.Is64BitOperatingSystem)
            {
             if (!Environment.Is64BitProcess)
             {
              loLdcommon.gcErrormessage = "You must turn off Prefer 32 BIT to install setup in Microsoft Visual Studio-> Project Menu ->Properties -> Build Tab,Then Install Setup!" + "\n" + "Click Microsoft Visual Studio-> Project Menu ->Properties -> Build Tab" + "\n" + "Untick Prefer 32 BIT Checkbox and clean solution resolve and install setup again";

              if (loLdcommon.gcConn.State == ConnectionState.Open)
              {
               loLdcommon.gcConn.Close();
              }
              return null;
             }
            }
            // Both filter strings start empty, so the query covers every sub-branch of the firm
            // unless the branch checks below fill them in.
            String lcSubbranchhosql = "";
            String lcSubbranchcodsql = "";
            // Sub-branch filtering applies only when gcBranchid starts with "0" and is not
            // "00000106"; for any other branch id the filter stays empty.
            if (loLdcommon.gcBranchid.Substring(0, 1) == "0")
            {
             if (loLdcommon.gcBranchid!="00000106")
            {  
            // With gnSubho set to 1 the user is limited to a set of sub-branches. Otherwise the
            // user is limited to the single branch bound as :branchcode.
            if (loLdcommon.gnSubho == 1)
                {
                 int lnCount = 0;
                 // Small lists of at most 75 entries, and individual logins, get the codes written
                 // inline as an IN list. Larger lists are handed to a correlated subquery on
                 // refsubbrho for the user instead.
                 if (loLdcommon.gaSubbranchho.Length <= 75 
                  || loLdcommon.gnIndividuallogin == 1)
                 {
                     lcSubbranchhosql = "and dealermaster.on_subbrhono in (";

                     // A blank entry ends the list and closes the parenthesis. For example,
                     // ["A","B",""] gives "in ('A','B')": after 'A' the next entry "B" is
                     // non-blank, so a comma is added; after 'B' the next entry is blank, so ")"
                     // is added and the loop breaks. A list without a blank entry is closed after
                     // its last entry.
                     for (lnCount = 0; lnCount <= loLdcommon.gaSubbranchho.Length - 1; lnCount++)
                     {
                      // Each code is quote-escaped before it is placed between single quotes.
                      lcSubbranchhosql = lcSubbranchhosql + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchho[lnCount]) + "'";
                      if (lnCount + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                      {
                       if (loLdcommon.gaSubbranchho[lnCount + 1].Trim() != string.Empty)
                       {
                        lcSubbranchhosql += ",";
                       }
                       else
                       {
                        lcSubbranchhosql += ")";
                        break;
                       }
                      }
                      else
                      {
                       lcSubbranchhosql += ")";
                      }
                     }

                     if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1
                      || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1
                      || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1
                      || loLdcommon.gnCurDealerfilter == 1   )
                     {
                      lnCount = 0;
                      lcSubbranchcodsql += "and (";

                      for (lnCount = 0; lnCount <= loLdcommon.gaSubbranchcode.Length - 1; lnCount++)
                      {
                       if (loLdcommon.gnFamilyfilter == 1)
                       {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(fb.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                       }
                       else if (loLdcommon.gnSubFamilyfilter == 1)
                       {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(sfb.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                       }
                        else if (loLdcommon.gnDealerfilter == 1)
                        {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(db.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                        }
                        else if (loLdcommon.gnCurDealerfilter == 1)
                        {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(cdb.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                        }
                        else if (loLdcommon.gnTeamleaderfilter == 1)
                       {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(tlb.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                       }
                       else if (loLdcommon.gnIntroducerfilter == 1)
                       {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(ib.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                       }
                       else
                       {
                          lcSubbranchcodsql = lcSubbranchcodsql + "nvl(b.onr_code," + "'" + EscapeSqlLiteral(loLdcommon.gaSubbranchcode[lnCount]) + "'";
                       }
                       if (lnCount + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                       {
                        if (loLdcommon.gaSubbranchcode[lnCount + 1].Trim() != string.Empty)
                        {
                         lcSubbranchcodsql += ",";
                        }
                        else
                        {
                         lcSubbranchcodsql += ")";
                         break;
                        }
                       }
                      }
                     }
                 }
                 else
                 {
                  lcSubbranchhosql = "";
                  // The subquery reuses the :firmnumber bind that the main query already needs, so
                  // no extra parameter is added. The user id is escaped and written inline.
                  lcSubbranchhosql = lcSubbranchhosql + "and dealermaster.on_subbrhono =any (select on_subbrhono  from refsubbrho where on_subbrhono=dealermaster.on_subbrhono and firmnumber=:firmnumber AND  refuser_fk  = '" + EscapeSqlLiteral(loLdcommon.gcUserid) + "' )";
                  lcSubbranchhosql += "";
                 }
                }
                else
                {
                 // This branch places :branchcode in the SQL, and that placeholder is what later
                 // triggers binding of gcBranchcode.
                 lcSubbranchhosql = "and b.on_subbrhono=:branchcode";
                }
            }
            }
        
 // The outer query adds up the union rows per office description and sub-branch code. The branch
 // description is looked up from refsubbrho using the smallest sub-branch code in each group.
 lcSQL = " select (select rlbr_desc from refsubbrho where firmnumber=:firmnumber  "; 
 lcSQL = lcSQL + " and on_subbrhono=min(t.on_subbrhono)) br_desc,t.regd_offc_desc r_o_name,t.on_subbrhono,   ";
 lcSQL = lcSQL + " sum(t.non_tra_dea_vou) non_tra_dea_vou,  sum(t.non_bal_sheet_tr_lo_vou) non_bal_sheet_tr_lo_vou,sum(t.non_bal_sheet_tr_lo_vou_amt) non_bal_sheet_tr_lo_vou_amt,  ";
 lcSQL = lcSQL + " sum(t.no_of_five_lak_cash_ent) no_of_five_lak_cash_ent,    sum(t.no_of_five_lak_cash_ent_amt) no_of_five_lak_cash_ent_amt,   ";
 lcSQL = lcSQL + " sum(t.no_of_two_lak_loans_disb) no_of_two_lak_loans_disb,   sum(t.no_of_two_lak_loans_disb_amt) no_of_two_lak_loans_disb_amt,   ";
 lcSQL = lcSQL + " sum(t.one_same_pers_dif_comp) one_same_pers_dif_comp,   ";
 lcSQL = lcSQL + " sum(t.dep_anometry_trans) dep_anometry_trans,   sum(t.dep_anometry_trans_amt) dep_anometry_trans_amt,   ";
 lcSQL = lcSQL + " sum(t.lar_num_dep_in_a_day) lar_num_dep_in_a_day,   sum(t.lar_amt_dep_in_a_day) lar_amt_dep_in_a_day,   ";
 lcSQL = lcSQL + " sum(t.non_sent_ack_bank) non_sent_ack_bank,  sum(t.dep_anometry_trans_other_rel) dep_anometry_trans_other_rel,   sum(t.samedebcredamt) samedebcredamt,  ";
 lcSQL = lcSQL + " sum(t.tot_num_of_stock) tot_num_of_stock,   ";
 lcSQL = lcSQL + " sum(t.tot_amt_of_stock) tot_amt_of_stock,   ";
 lcSQL = lcSQL + " sum(t.tot_num_co_entr_made_in_his_bal) tot_num_co_entr_made_in_his_bal,  ";
 lcSQL = lcSQL + " sum(t.tot_num_Loi_noc) tot_num_Loi_noc,   ";
 lcSQL = lcSQL + " sum(t.mem_bank_facility_vou) mem_bank_facility_vou,   ";
 lcSQL = lcSQL + " sum(t.rece_from_outside_d_l_e) rece_from_outside_d_l_e,  ";
 lcSQL = lcSQL + " sum(t.sales_outside_d_l) sales_outside_d_l,   ";
 lcSQL = lcSQL + " sum(t.rel_vou_paid_from_open_secu) rel_vou_paid_from_open_secu,   ";
 lcSQL = lcSQL + " sum(t.rece_amt_from_agri_y_n) rece_amt_from_agri_y_n,   ";
 lcSQL = lcSQL + " sum(t.unk_inc) unk_inc,   ";
 lcSQL = lcSQL + " sum(t.prop_no) prop_no,sum(t.pan_no) pan_no,   ";
 lcSQL = lcSQL + " sum(t.dif_add) dif_add,   ";
 lcSQL = lcSQL + " sum(t.add_not_avail) add_not_avail,   ";
 lcSQL = lcSQL + " sum(t.dif_mobno) dif_mobno,   ";
 lcSQL = lcSQL + " sum(t.mobno_not_avail) mobno_not_avail,   ";
 lcSQL = lcSQL + " sum(t.pen_no) pen_no,   ";
 lcSQL = lcSQL + " sum(t.paied_up_cap_of_com) paied_up_cap_of_com,   ";
 lcSQL = lcSQL + " sum(t.remarks) remarks  ";
 lcSQL = lcSQL + " from (";
 // The first part yields one all-zero row for each ONROLEDTR entry in the range. This lets an
 // office with ledger entries but no demat counters still appear in the result, with zero totals.
 lcSQL = lcSQL + "  select b.rlbr_desc br_desc ,on_brh_desc regd_offc_desc, on_dealerbrhono  on_subbrhono,  onroledtr.firmnumber , 0 non_tra_dea_vou,0 non_bal_sheet_tr_lo_vou,  "; 
 lcSQL = lcSQL + " 0 non_bal_sheet_tr_lo_vou_amt ,0 no_of_five_lak_cash_ent,0 no_of_five_lak_cash_ent_amt,  0 no_of_two_lak_loans_disb, "; 
 lcSQL = lcSQL + " 0 no_of_two_lak_loans_disb_amt,0 one_same_pers_dif_comp,0 dep_anometry_trans,  0 dep_anometry_trans_amt,  "; 
 lcSQL = lcSQL + " 0 lar_num_dep_in_a_day,0 lar_amt_dep_in_a_day,  0 non_sent_ack_bank,  0 dep_anometry_trans_other_rel ,  0 samedebcredamt ,  "; 
 lcSQL = lcSQL + " 0 tot_num_of_stock, 0  tot_amt_of_stock ,0 tot_num_co_entr_made_in_his_bal, 0 tot_num_Loi_noc ,  0 mem_bank_facility_vou ,  "; 
 lcSQL = lcSQL + " 0 rece_from_outside_d_l_e,0 sales_outside_d_l ,  0 rel_vou_paid_from_open_secu ,0 rece_amt_from_agri_y_n, 0 unk_inc,  0 prop_no,0 pan_no,0 dif_add,  "; 
 lcSQL = lcSQL + " 0 add_not_avail,0 dif_mobno,0 mobno_not_avail,  0 pen_no,0 paied_up_cap_of_com, 0 remarks from ONROLEDTR left join refsubbrho b on b.on_subbrhono=onroledtr.on_dealerbrhono "; 
 lcSQL = lcSQL + " and onroledtr.firmnumber=b.firmnumber where onroledtr.firmnumber=:firmnumber  and ents_Date  "; 
 // The dates are formatted as dd-MMM-yyyy with English month abbreviations whatever the current
 // culture, and To_date parses them with DD-MON-YYYY. BETWEEN includes both end days.
 lcSQL = lcSQL + " between To_date('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') And  To_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY')  "; 
 lcSQL = lcSQL + lcSubbranchhosql.Replace("dealermaster.on_subbrhono", "onroledtr.on_dealerbrhono") + "";
 lcSQL = lcSQL + " union all ";
 // The second part supplies the actual counters, summed per branch from dematonroledtr over its
 // trans_date range.
 lcSQL = lcSQL + " select b.rlbr_desc br_desc,on_demt_brh_desc regd_offc_desc, on_demtsubbrhono  on_subbrhono, dematonroledtr.firmnumber ,sum(non_tra_dea_vou) non_tra_dea_vou,  ";
 lcSQL = lcSQL + " sum(non_bal_sheet_tr_lo_vou) non_bal_sheet_tr_lo_vou,   ";
 lcSQL = lcSQL + " sum(non_bal_sheet_tr_lo_vou_amt) non_bal_sheet_tr_lo_vou_amt,  ";
 lcSQL = lcSQL + " sum(no_of_five_lak_cash_ent) no_of_five_lak_cash_ent,  ";
 lcSQL = lcSQL + " sum(no_of_five_lak_cash_ent_amt) no_of_five_lak_cash_ent_amt,  ";
 lcSQL = lcSQL + " sum(no_of_two_lak_loans_disb) no_of_two_lak_loans_disb,  ";
 lcSQL = lcSQL + " sum(no_of_two_lak_loans_disb_amt) no_of_two_lak_loans_disb_amt,   ";
 lcSQL = lcSQL + " sum(one_same_pers_dif_comp) one_same_pers_dif_comp,  ";
 lcSQL = lcSQL + " sum(dep_anometry_trans) dep_anometry_trans,  ";
 lcSQL = lcSQL + " sum(dep_anometry_trans_amt) dep_anometry_trans_amt,  ";
 lcSQL = lcSQL + " sum(lar_num_dep_in_a_day) lar_num_dep_in_a_day,  ";
 lcSQL = lcSQL + " sum(lar_amt_dep_in_a_day) lar_amt_dep_in_a_day,   ";
 lcSQL = lcSQL + " sum(non_sent_ack_bank) non_sent_ack_bank,  ";
 lcSQL = lcSQL + " sum(dep_anometry_trans_other_rel) dep_anometry_trans_other_rel ,sum(samedebcredamt) samedebcredamt,  ";
 lcSQL = lcSQL + " sum(tot_num_of_stock) tot_num_of_stock,   ";
 lcSQL = lcSQL + " sum(tot_amt_of_stock) tot_amt_of_stock,  ";
 lcSQL = lcSQL + " sum(tot_num_co_entr_made_in_his_bal) tot_num_co_entr_made_in_his_bal,  ";
 lcSQL = lcSQL + " sum(tot_num_Loi_noc) tot_num_Loi_noc,   ";
 lcSQL = lcSQL + " sum(mem_bank_facility_vou) mem_bank_facility_vou,  ";
 lcSQL = lcSQL + " sum(rece_from_outside_d_l_e) rece_from_outside_d_l_e,   ";
 lcSQL = lcSQL + " sum(sales_outside_d_l) sales_outside_d_l,   ";
 lcSQL = lcSQL + " sum(rel_vou_paid_from_open_secu) rel_vou_paid_from_open_secu,  ";
 lcSQL = lcSQL + " sum(rece_amt_from_agri_y_n) rece_amt_from_agri_y_n,  ";
 lcSQL = lcSQL + " sum(unk_inc) unk_inc, ";
 lcSQL = lcSQL + " sum(prop_no) prop_no,sum(pan_no) pan_no,  ";
 lcSQL = lcSQL + " sum(dif_add) dif_add, ";
 lcSQL = lcSQL + " sum(add_not_avail) add_not_avail,  ";
 lcSQL = lcSQL + " sum(dif_mobno) dif_mobno,  ";
 lcSQL = lcSQL + " sum(mobno_not_avail) mobno_not_avail, ";
 lcSQL = lcSQL + " sum(pen_no) pen_no,  ";
 lcSQL = lcSQL + " sum(paied_up_cap_of_com) paied_up_cap_of_com,  ";
 lcSQL = lcSQL + " sum(remarks) remarks  ";
 lcSQL = lcSQL + " from dematonroledtr left join refsubbrho b  ";
 lcSQL = lcSQL + " on dematonroledtr.on_demtsubbrhono=b.on_subbrhono and  ";
 lcSQL = lcSQL + " dematonroledtr.firmnumber=b.firmnumber where dematonroledtr.firmnumber=:firmnumber  and  trans_date  ";
 lcSQL = lcSQL + " between To_date('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY') And  To_date('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD-MON-YYYY')  ";
 // The same sub-branch filter is reused here with the column name rewritten to the demat table's
 // sub-branch column.
 lcSQL = lcSQL + lcSubbranchhosql.Replace("dealermaster.on_subbrhono", "dematonroledtr.on_demtsubbrhono") + " group by b.rlbr_desc ,on_demt_brh_desc, on_demtsubbrhono , dematonroledtr.firmnumber ";
 lcSQL = lcSQL + " )t";
 lcSQL = lcSQL + "  group by t.regd_offc_desc,t.on_subbrhono ";
      
   // The adapter is stored on the shared context object, and the finally block disposes it and
   // clears it.
   loLdcommon.moDataadapter = new OracleDataAdapter(lcSQL, loLdcommon.gcConn);
       // Binding by name lets the single firmnumber parameter serve every :firmnumber placeholder
       // in the query, including the ones in both union parts and in the subqueries.
       loLdcommon.moDataadapter.SelectCommand.BindByName = true;
       loLdcommon.moDataadapter.SelectCommand.Parameters.Add("firmnumber", loLdcommon.gcFirmnumber);
       // The branchcode parameter is added only when its placeholder was written into the SQL.
       if (lcSQL.Contains(":branchcode"))
       {
        loLdcommon.moDataadapter.SelectCommand.Parameters.Add("branchcode", loLdcommon.gcBranchcode);
       }
       loLdcommon.moDataadapter.Fill(loTbl);
       if (loLdcommon.gcConn.State == ConnectionState.Open)
       {
        loLdcommon.gcConn.Close();
       }

       // On success, gcErrormessage carries an informational note with the row count rather than
       // an error.
       loLdcommon.gcErrormessage = "Cash Ledger Schedule Successfully Fetched. Count:" + loTbl.Rows.Count.ToString();

       lcSQL = null;

       return loTbl;
      }
      catch (Exception ex)
      {
       int lnErrLine = 0;
       // lnErrLine stays 0 unless the stack trace ends in ":line" followed by digits. In that case
       // the digits of the first ":line N" in the trace are converted to a number.
       if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line [0-9]+$"))
       {
        if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line [0-9]+$").Index > 0)
        {
         lnErrLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line ([0-9]+)").Groups[1].Value);
        }
       }
       loLdcommon.gcErrormessage = "Error: " + ex.Message + Environment.NewLine + "Stack Trace: " + MethodBase.GetCurrentMethod().Name + " :Line:" + lnErrLine.ToString();
       if (loLdcommon.gcConn.State == ConnectionState.Open)
       {
        loLdcommon.gcConn.Close();
       }
       // The log entry joins the user id and login IP address into a single field and also records
       // the SQL text built so far.
       loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSQL);
       return null;
      }      finally
      {
       // This block runs on every path, including the early returns. Afterwards the caller's
       // adapter and connection are both null, so any reuse needs a new connection.
       loLdcommon.moDataadapter?.Dispose();
       loLdcommon.moDataadapter = null;
       loLdcommon.gcConn?.Dispose();
       loLdcommon.gcConn = null;
      }
     }

  private static string EscapeSqlLiteral(string tcValue)
     {
      // Doubling each single quote keeps a value inside its SQL literal; for example O'Neil
      // becomes O''Neil. A null value comes back as null, which string concatenation turns into an
      // empty literal ''.
      return tcValue == null ? null : tcValue.Replace("'", "''");
     }
    }
}
