-- Tables of the back office, as the pages' given SQL and the procedures name them.

-- Users, their groups' page access, the company's segments, branches and clients
create table tbl_master_user (user_id serial primary key, user_name varchar(50), user_loginid varchar(50) unique,
    user_password varchar(50), user_group varchar(20), user_compid varchar(10), user_finyear varchar(9),
    user_branchhierarchy varchar(200));
create table tbl_trans_pageaccess (pa_usergroup varchar(20), pa_page varchar(100));
create table tbl_master_segment (seg_id int primary key, seg_name varchar(20));
create table tbl_master_companyexchange (exch_internalid varchar(10) primary key, exch_compid varchar(10),
    exch_membershiptype varchar(20));
create table tbl_master_branch (branch_id int primary key, branch_description varchar(50));
create table tbl_master_contact (cnt_internalid varchar(20) primary key, cnt_firstname varchar(50),
    cnt_middlename varchar(50), cnt_lastname varchar(50), cnt_branchid int);
create table tbl_master_globalsettings (gs_segment varchar(10), gs_name varchar(50), gs_value int);
create table tbl_trans_logdatacontainer (ldc_id serial, ldc_page varchar(200), ldc_user varchar(20), ldc_data text,
    ldc_datetime timestamp);

-- Client groups
create table tbl_master_groupmaster (gpm_id serial primary key, gpm_type varchar(50), gpm_description varchar(100));
create table tbl_trans_group (grp_id serial primary key, grp_groupmaster int, grp_contactid varchar(30),
    grp_grouptype varchar(50), createdate timestamp, createuser int);

-- Products, settlements, trades, bills
create table master_products (products_id serial primary key, products_exchangesegment int, products_symbol varchar(20),
    products_series varchar(5), products_isin varchar(12), products_name varchar(100), products_modifyuser varchar(20),
    products_modifydatetime timestamp);
create table tbl_trans_scripimport (si_segment int, si_filedate date, si_user varchar(20), si_datetime timestamp);
create table master_settlements (settlements_number varchar(10), settlements_type varchar(5), settlements_productid int,
    settlements_tradedate date, settlements_payindate date, settlements_payoutdate date, settlements_modifyuser varchar(20),
    primary key (settlements_number, settlements_type, settlements_productid));
create table trans_comexchangetrades (comexchangetrades_id serial primary key, comexchangetrades_companyid varchar(10),
    comexchangetrades_segment varchar(10), comexchangetrades_tradedate date, comexchangetrades_terminalid varchar(20),
    comexchangetrades_customerucc varchar(20), comexchangetrades_customerid varchar(20), comexchangetrades_branchid int,
    comexchangetrades_settlementnumber varchar(10), comexchangetrades_settlementtype varchar(5));
create table trans_bills (bills_companyid varchar(10), bills_segment varchar(10), bills_finyear varchar(9),
    bills_settlementnumber varchar(10), bills_settlementtype varchar(5), bills_isproper char(1));
create table tbl_trans_currentactivity (ca_companyid varchar(10), ca_segment varchar(20), ca_routine int,
    ca_routinename varchar(50), ca_user varchar(20), ca_starttime timestamp);

-- Delivery: the company's DP accounts, clients' DP accounts, stock held, transfers
create table master_dpaccounts (dpaccounts_id serial primary key, dpaccounts_companyid varchar(10),
    dpaccounts_accounttype varchar(10), dpaccounts_exchangesegmentid int, dpaccounts_isclosed char(1),
    dpaccounts_shortname varchar(50), dpaccounts_dpid varchar(10), dpaccounts_clientid varchar(20));
create table tbl_master_contactdpdetails (dpd_id serial primary key, dpd_cntid varchar(20), dpd_accountname varchar(50),
    dpd_dpid varchar(10), dpd_clientid varchar(20));
create table trans_dematstocks (dematstocks_id serial primary key, dematstocks_companyid varchar(10),
    dematstocks_ownaccountid int, dematstocks_customerid varchar(20), dematstocks_productid int,
    dematstocks_isin varchar(12), dematstocks_date date, dematstocks_quantity numeric(18,0));
create table trans_deliverytransfers (dt_id serial primary key, dt_companyid varchar(10), dt_finyear varchar(9),
    dt_segmentid int, dt_date date, dt_type char(1), dt_customerid varchar(20), dt_productid int, dt_isin varchar(12),
    dt_quantity numeric(18,0), dt_sourceaccountid int, dt_targetaccountid int, dt_createuser varchar(20));

-- CDSL business partners, product indices
create table master_cdslbusinesspartner (cdslbp_id varchar(10) primary key, cdslbp_type int, cdslbp_name varchar(100),
    cdslbp_city varchar(50));
create table master_productindices (productindices_id serial primary key, productindices_name varchar(50),
    productindices_exchange varchar(10), productindices_description varchar(200));

-- Depository clients, their transactions and holdings
create table master_nsdlclients (nsdlclients_benaccountid varchar(20) primary key, nsdlclients_dpid varchar(10),
    nsdlclients_name varchar(100), nsdlclients_branchid int);
create table trans_nsdltransaction (nsdltransaction_benaccountid varchar(20), nsdltransaction_date date);
create table trans_nsdlholding (nsdlholding_benaccountid varchar(20), nsdlholding_holdingdatetime date,
    nsdlholding_value numeric(18,2));
create table master_cdslclients (cdslclients_boid varchar(20) primary key, cdslclients_name varchar(100),
    cdslclients_branchid int);
create table trans_cdsltransaction (cdsltransaction_boid varchar(20), cdsltransaction_date date);
create table trans_cdslholding (cdslholding_boid varchar(20), cdslholding_holdingdatetime date,
    cdslholding_value numeric(18,2));
