-- Tables the reports read, as PostgreSQL DDL for the stand-in database (PostgreSQL 15 with
-- orafce, its "oracle" schema ahead of pg_catalog, so "date" is orafce's Oracle-style date).

-- getRegdofficedet
CREATE TABLE refsubbrho (
    firmnumber   varchar(10) NOT NULL,
    on_subbrhono varchar(20) NOT NULL,
    rlbr_desc    varchar(100),
    refuser_fk   varchar(30)
);

CREATE TABLE onroledtr (
    firmnumber      varchar(10) NOT NULL,
    on_dealerbrhono varchar(20),
    on_brh_desc     varchar(100),
    ents_date       date
);

CREATE TABLE dematonroledtr (
    firmnumber                      varchar(10) NOT NULL,
    on_demtsubbrhono                varchar(20),
    on_demt_brh_desc                varchar(100),
    trans_date                      date,
    non_tra_dea_vou                 numeric,
    non_bal_sheet_tr_lo_vou         numeric,
    non_bal_sheet_tr_lo_vou_amt     numeric,
    no_of_five_lak_cash_ent         numeric,
    no_of_five_lak_cash_ent_amt     numeric,
    no_of_two_lak_loans_disb        numeric,
    no_of_two_lak_loans_disb_amt    numeric,
    one_same_pers_dif_comp          numeric,
    dep_anometry_trans              numeric,
    dep_anometry_trans_amt          numeric,
    lar_num_dep_in_a_day            numeric,
    lar_amt_dep_in_a_day            numeric,
    non_sent_ack_bank               numeric,
    dep_anometry_trans_other_rel    numeric,
    samedebcredamt                  numeric,
    tot_num_of_stock                numeric,
    tot_amt_of_stock                numeric,
    tot_num_co_entr_made_in_his_bal numeric,
    tot_num_loi_noc                 numeric,
    mem_bank_facility_vou           numeric,
    rece_from_outside_d_l_e         numeric,
    sales_outside_d_l               numeric,
    rel_vou_paid_from_open_secu     numeric,
    rece_amt_from_agri_y_n          numeric,
    unk_inc                         numeric,
    prop_no                         numeric,
    pan_no                          numeric,
    dif_add                         numeric,
    add_not_avail                   numeric,
    dif_mobno                       numeric,
    mobno_not_avail                 numeric,
    pen_no                          numeric,
    paied_up_cap_of_com             numeric,
    remarks                         numeric
);

-- benzerofileexport
CREATE TABLE pmswireparameter (
    financialyear    varchar(10) NOT NULL,
    pmtransferorcode varchar(20)
);

CREATE TABLE xpmstransferaddresss (
    firmnumber varchar(10) NOT NULL,
    address    varchar(200)
);

CREATE TABLE xpmsframwork (
    _id           numeric,
    exchangecode  varchar(10),
    financialyear varchar(10)
);

-- ExportBank
CREATE SCHEMA pisysbd;

CREATE TABLE pisysbd.exchangecode (
    code_type            varchar(10) NOT NULL,
    code_value           varchar(10) NOT NULL,
    exchange_federal     varchar(100),
    exchange_employeecls varchar(100)
);

CREATE TABLE setupparameters (
    firmnumber varchar(10) NOT NULL,
    paramgroup numeric NOT NULL,
    paramitem  numeric NOT NULL,
    bnkcds04   varchar(20)
);
