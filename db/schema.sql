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

-- bankbalancesummary
CREATE TABLE financial_dtl (
    firmnumber   varchar(10) NOT NULL,
    year         numeric,
    account_code varchar(20),
    filetype     varchar(10),
    day          date,
    opening      numeric,
    c            numeric,
    d            numeric,
    closing      numeric,
    totalamount  varchar(30)
);

-- getSebiTurnTab
CREATE TABLE sebi_turn (
    firm_no varchar(10) NOT NULL, exchange varchar(10), segment varchar(20), scrip_cd varchar(20),
    series varchar(10), contractno varchar(20), trade_no varchar(30), order_no varchar(30),
    subbroker varchar(20), scrip_code varchar(20), trade_date date, trade_time varchar(10),
    confirmed varchar(1), sett_no varchar(20), sett_type varchar(10), party_code varchar(20),
    party_name varchar(100), gross_amount numeric, marketrate numeric, actualrate numeric,
    actualqty numeric, marketqty numeric, scrip_name varchar(100), expirydate date,
    broker_currency varchar(10), other_curr_rate numeric, exchange_currency varchar(10),
    trade_amount numeric, brokapplied varchar(10), brokerage1 numeric, brokerage2 numeric,
    notional_price numeric, notional_loss numeric, traded_sett_no varchar(20), trader_code varchar(20),
    client_type varchar(10), client_type_desc varchar(100), acct_cd_type varchar(10),
    settlementtype varchar(10), settlement_desc varchar(100), ossettlementtype varchar(10),
    systemorder varchar(30), quote_rate numeric, settlementvalue numeric, category varchar(10),
    categorydesc varchar(100), participant_code varchar(20), participant_name varchar(100),
    product varchar(10), product_desc varchar(100), buy_sell varchar(1), instrument_type varchar(10),
    option_type varchar(2), strike_price numeric, allocg_order_no varchar(30), branch_code varchar(20),
    dealer_code varchar(20), enteredby varchar(30), trader varchar(30), party_group varchar(20),
    party_group_desc varchar(100), beneficiaryid varchar(30), beneficiaryname varchar(100),
    client_attribute varchar(10), client_attr_desc varchar(100), cm_trade_no varchar(30),
    ctcl_id varchar(20), allocgtrade_no varchar(30), com_value numeric, cm_procl_fees numeric,
    cm_other_charge numeric, cm_sebi_tax numeric, cm_stt numeric, cm_stax numeric,
    ex_service_rate numeric, cm_edu_cess numeric, cm_higher_edcess numeric,
    cm_in_clearing_chrg numeric, common_process_user varchar(30), cm_brok_nbrok numeric,
    cm_tradetime date, user_id varchar(30), arbitarage_trade_flag varchar(10), tmark_new varchar(10),
    flag varchar(10), creation_date date, last_mod_date date, cm_enterdate date, org_type varchar(20)
);
CREATE TABLE sebi_turn_hst (LIKE sebi_turn);
CREATE TABLE sebi_turn_combine_hst (LIKE sebi_turn);
CREATE TABLE arbit_flag (exchange varchar(10), arbit_flag varchar(10), descrip varchar(100));
CREATE TABLE uam_subbroker_rights (firm_no varchar(10), user_id varchar(30), subbroker varchar(20));
CREATE TABLE client1 (cl_code varchar(20), cl_type varchar(10));
CREATE TABLE client2 (party_code varchar(20));
CREATE TABLE client3 (party_code varchar(20), cl_code varchar(20));
CREATE TABLE client4 (party_code varchar(20), regulatory_authority varchar(10));
CREATE TABLE client4b (party_code varchar(20));
CREATE TABLE client17 (
    exchange varchar(10), segment varchar(20), party_code varchar(20), version_no numeric,
    regulatory_authority varchar(10)
);
CREATE TABLE exchorseg (
    exch varchar(10), segment varchar(20), type varchar(10), allowedsegments varchar(10),
    party_name varchar(100)
);
CREATE TABLE sub_broker (sub_broker varchar(20), sub_broker_name varchar(100));
CREATE TABLE appcode (
    record_type varchar(10), prgm_head_code varchar(30), descrip varchar(100),
    settlement_desc varchar(100)
);
CREATE TABLE branch (branch_code varchar(20), branch_desc varchar(100));
CREATE TABLE entreq_log (client_code varchar(20));
CREATE TABLE client_attributes (client_attr varchar(10), client_attr_desc varchar(100));
CREATE SCHEMA rms;
CREATE TABLE rms.tratp (firm_no varchar(10), tradeno varchar(30));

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

-- Brokerageplusdpc
CREATE TABLE trn_fed (
    branchcd    varchar(20),
    billno      varchar(20),
    billdate    date,
    booktype    varchar(1),
    venue       varchar(10),
    itemc       varchar(20),
    segmentc    varchar(10),
    particulars varchar(100),
    tran_cat    varchar(10)
);

CREATE TABLE trn_fed1 (
    branchcd    varchar(20),
    name        varchar(100),
    parentcode  varchar(20),
    acname      varchar(100),
    tran_cat    varchar(10),
    rate        numeric,
    vamt        numeric,
    brokamt     numeric,
    billamt     numeric,
    billno      varchar(20),
    billdate    date,
    scheme      varchar(20),
    tradeqty    numeric,
    purrate     numeric,
    billqty     numeric,
    booktype    varchar(1),
    venue       varchar(10),
    itemc       varchar(20),
    segmentc    varchar(10),
    particulars varchar(100),
    errorfield  varchar(20),
    type        varchar(20)
);

CREATE TABLE trn_ctmhed (
    branchcode varchar(20),
    name       varchar(100),
    acname     varchar(100),
    vamt       numeric,
    amount     numeric,
    billdate   date,
    billno     varchar(20),
    scheme     varchar(20),
    status     varchar(1),
    type       varchar(20)
);

CREATE TABLE trn_fed1_vw (
    branchcd     varchar(20),
    name         varchar(100),
    masterpblowe varchar(20),
    vamt         numeric,
    amount       numeric,
    billdate     date,
    billno       varchar(20),
    scheme       varchar(20),
    booktype     varchar(1),
    errorfield   varchar(20),
    itemc        varchar(20),
    segmentc     varchar(10),
    particulars  varchar(100),
    type         varchar(20)
);

CREATE TABLE rbrmst1 (
    branchcode varchar(20) NOT NULL,
    branchname varchar(100),
    parentcode varchar(30)
);
