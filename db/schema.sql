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

-- getTop25spanmargin
CREATE TABLE client_master (
    firmnumber            varchar(10) NOT NULL,
    clidisplayorder       numeric,
    clicocode             varchar(20),
    clicode               varchar(20),
    cliname               varchar(100),
    clistatus             numeric,
    branch                varchar(20),
    subbranch             varchar(20),
    address1              varchar(100),
    address2              varchar(100),
    address3              varchar(100),
    address4              varchar(100),
    panno                 varchar(20),
    cl_email_id           varchar(100),
    dob                   date,
    dealer_code           varchar(20),
    curdealer             varchar(20),
    team_leader           varchar(20),
    introducer            varchar(20),
    relationship          varchar(50),
    qualification         varchar(50),
    sebiregno             varchar(30),
    mobile                varchar(20),
    businessdetails       varchar(100),
    residence_status      varchar(20),
    sourceofmoney         varchar(50),
    occupation            varchar(50),
    firmnameforgroup      varchar(100),
    eicode                varchar(20),
    clicodefamilyungroup  varchar(20),
    netliquidity          numeric,
    amountofequity        numeric,
    residence_country     varchar(50),
    nationality           varchar(50),
    gender                varchar(10),
    cltwo                 varchar(20),
    cloneone              varchar(20),
    client_catg           varchar(20),
    subfamily             varchar(50),
    subfamily_code        varchar(20),
    eductionqualification varchar(50)
);

CREATE TABLE dmat_contact_detail (
    firmnumber     varchar(10) NOT NULL,
    cocode         varchar(20),
    ccno           varchar(10),
    cacountrycode  varchar(10),
    cacity         varchar(50),
    capostalcode   varchar(10),
    castatecode    varchar(10),
    caaddress      varchar(200)
);

CREATE TABLE ledger_settlement (
    firmnumber                   varchar(10) NOT NULL,
    branch_code                  varchar(20),
    subbranch_code               varchar(20),
    client_code                  varchar(20),
    client_name                  varchar(100),
    instrument_code              varchar(20),
    trf_code                     varchar(20),
    vdt_code                     varchar(20),
    cbr_code                     varchar(20),
    vdt_display                  date,
    vdt_no                       varchar(20),
    ledgercode                   numeric,
    document_type                varchar(20),
    exctrmcode                   varchar(10),
    debit                        numeric,
    credit                       numeric,
    debit_transactioncost        numeric,
    credit_transactioncost       numeric,
    debit_gstcost                numeric,
    credit_gstcost               numeric,
    debit_dpcharge               numeric,
    credit_dpcharge              numeric,
    debit_qty                    numeric,
    credit_qty                   numeric,
    debit_exchange_turnover_tax  numeric,
    credit_exchange_turnover_tax numeric,
    brokerage                    numeric,
    transaction_charges          numeric,
    fund                         numeric,
    bank_name                    varchar(100),
    ltime_stamp                  date,
    vdt_header_narration         varchar(200),
    vdt_line_narration           varchar(200)
);

CREATE TABLE account_master (
    firmnumber   varchar(10) NOT NULL,
    account_code varchar(20),
    account_type numeric
);

CREATE TABLE account_type_master (
    firmnumber      varchar(10) NOT NULL,
    acctype_code    numeric,
    acctype_display varchar(50),
    actype_lang     varchar(50)
);

CREATE TABLE instrument_master (
    firmnumber   varchar(10) NOT NULL,
    instrument   varchar(20),
    isin_number  varchar(20),
    insref       varchar(20),
    in_name_code varchar(50)
);

CREATE TABLE voucher_definition_master (
    firmnumber varchar(10) NOT NULL,
    vdt_code   varchar(20),
    cat_code   varchar(20),
    vdt_prefix varchar(10)
);

CREATE TABLE voucher_type_master (
    firmnumber       varchar(10) NOT NULL,
    vouchertype_code varchar(20),
    vouchertype_lang varchar(50)
);

CREATE TABLE client_brok_detail (
    firmnumber  varchar(10) NOT NULL,
    cbr_code    varchar(20),
    cbr_display varchar(50)
);
