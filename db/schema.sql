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

-- Financedigitalclifilter
CREATE TABLE bos_master (
    firm_number               varchar(10) NOT NULL,
    m_instrument_id           varchar(20),
    s_credit_id               varchar(20),
    dli_account_number        varchar(30),
    onlineitgcownchargedform  varchar(20),
    dli_min_debit_amount      numeric,
    digital_status            varchar(20),
    respstatus                numeric,
    instrument_mode           varchar(5),
    transaction_date          date,
    rebanked_failures         numeric
);

CREATE TABLE financetransactions (
    remarks1   varchar(200),
    txn_status varchar(20)
);

CREATE TABLE bosnachimportmaster (
    firm_number        varchar(10) NOT NULL,
    microfilename      varchar(30),
    dli_user           varchar(30),
    dli_account_number varchar(30),
    dli_ifsc_code      varchar(20),
    dli_branch_code    varchar(20),
    dli_amount_paise   numeric,
    amount             numeric,
    bos_date           date,
    processeddate      date,
    realisationdate    date,
    respstatus         numeric,
    cancel_reasoncode  varchar(10),
    instrument_mode    varchar(5)
);

CREATE TABLE dlitransactions (
    firm_number              varchar(10) NOT NULL,
    financial_year           numeric,
    tran_id                  numeric,
    microfilename            varchar(30),
    dli_user                 varchar(30),
    dli_account_number       varchar(30),
    dli_ifsc_code            varchar(20),
    dli_branch_code          varchar(20),
    subho_branchcode         varchar(20),
    branch_code              varchar(20),
    moh_folio_no             varchar(20),
    bsr_code                 varchar(20),
    gcchk_ifsc_code          varchar(30),
    dli_amount_paise         numeric,
    reg_amt                  numeric,
    bos_date                 date,
    processeddate            date,
    realisationdate          date,
    respstatus               numeric,
    cancel_reasoncode        varchar(10),
    instrument_mode          varchar(5),
    approved                 varchar(1),
    dli_processing_date      date,
    dli_processing_date_time date
);

CREATE TABLE scheme (
    firm_number         varchar(10) NOT NULL,
    su_login_id         varchar(30),
    su_pan_no           varchar(10),
    su_email1           varchar(100),
    su_group_leader     varchar(30),
    su_group_code       varchar(30),
    su_subho_branchcode varchar(20),
    su_branchcode       varchar(20),
    su_institution      varchar(1),
    su_econfirm         varchar(1)
);

CREATE TABLE bankcodes (
    bsi_ifsc_number varchar(20),
    bsb_bank_code   varchar(20),
    bsb_bank_name   varchar(100),
    bsi_micr_number varchar(20)
);

CREATE TABLE firmmaster (
    firm_number varchar(10) NOT NULL,
    firm_name   varchar(100)
);

CREATE TABLE imported_filename (
    filename varchar(100)
);

CREATE TABLE tds (
    firm_number           varchar(10) NOT NULL,
    login_id              varchar(30),
    leader_subbranch_code varchar(20),
    subho_branchcode      varchar(20),
    branch_code           varchar(20),
    respective_reports    varchar(1)
);

CREATE TABLE ldccfsc (
    firmrefno           varchar(30),
    firmusername        varchar(100),
    respstatus          date,
    fileno              varchar(30),
    userid              varchar(30),
    noof_records        numeric,
    firmrefno2          varchar(100),
    firmusername2       varchar(100),
    firmrefno3          varchar(100),
    firmusername3       varchar(100),
    firmrefno4          varchar(100),
    firmusername4       varchar(100),
    respstatus2         varchar(30),
    respstatus3         numeric,
    respstatus4         varchar(30),
    features            varchar(500),
    nach_rejected       numeric,
    nach_rejectedamt    varchar(30),
    processingdate      date,
    processed_from      varchar(10),
    processed_to        varchar(10),
    processed_credits   numeric,
    unprocessed_credits numeric,
    firmid              varchar(10),
    cron_process        varchar(10),
    cron_name           varchar(100),
    current_date1       date,
    now                 date
);
