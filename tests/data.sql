-- Rows the tests use, each test its own. Dates are relative to today so the tests keep working.
-- Dormant accounts: 3 dormant NSDL clients (one with an old transaction), one active; 1 CDSL.
insert into master_nsdlclients values ('IN30000001', 'IN300000', 'Dormant One', 1), ('IN30000002', 'IN300000', 'Active Two', 1),
    ('IN30000003', 'IN300000', 'Dormant Three', 2), ('IN30000004', 'IN300000', 'Dormant Four', 1);
insert into trans_nsdltransaction values ('IN30000002', current_date - 10), ('IN30000003', current_date - 400);
insert into trans_nsdlholding values ('IN30000001', current_date - 1, 1500.50), ('IN30000001', current_date - 30, 99);
insert into master_cdslclients values ('1201060000000001', 'Cdsl Dormant', 1);
insert into trans_cdslholding values ('1201060000000001', current_date - 2, 700), ('1201060000000001', current_date - 40, 5);
-- Imported trades (NSE-CM, exch_internalid 1): 2026-11-20 review and paging, 2026-11-21 removal,
-- 2026-11-22 change of client.
insert into tbl_master_contact values ('C0010', 'Trade', null, 'Client', 1), ('C0011', 'New', null, 'Owner', 2);
insert into trans_comexchangetrades (comexchangetrades_companyid, comexchangetrades_segment, comexchangetrades_tradedate,
    comexchangetrades_terminalid, comexchangetrades_customerucc, comexchangetrades_customerid, comexchangetrades_branchid)
select 'COM001', '1', date '2026-11-20', 'T' || (n % 3), 'UCC' || n, 'C0010', 1 from generate_series(1, 12) n
union all values ('COM001', '1', date '2026-11-21', 'T5', 'UCCA', 'C0010', 1), ('COM001', '1', date '2026-11-21', 'T5', 'UCCB', 'C0010', 1),
    ('COM001', '1', date '2026-11-21', 'T6', 'UCCC', 'C0010', 1), ('COM001', '1', date '2026-11-22', 'T7', 'UCCX', 'C0010', null);
-- A clerk whose group may open the product indices page only; client C0002 in the Family group
-- Shah Family on NSDL; debugging on for NSE-FO.
insert into tbl_master_user (user_name, user_loginid, user_password, user_group, user_compid, user_finyear, user_branchhierarchy)
    values ('Clerk', 'clerk', 'clerk', 'CLERK', 'COM001', '2026-2027', '1');
insert into tbl_trans_pageaccess values ('CLERK', 'frmProductIndicesNew.aspx');
insert into tbl_trans_group (grp_groupmaster, grp_contactid, grp_grouptype, createdate, createuser) values (2, '4C0002', 'Family', current_date, 1);
insert into tbl_master_globalsettings values ('3', 'GS_DEBUGSTATE', 1);
-- Delivery processing: margin and hold-back accounts of NSE-CM, stock of two clients; segments
-- BSE-CM (a live routine) and NSE-FO (a settlement without bill) block Show.
insert into tbl_master_segment values (2, 'BSE-CM'), (3, 'NSE-FO');
insert into tbl_master_companyexchange values ('2', 'COM001', 'BSE-CM'), ('3', 'COM001', 'NSE-FO');
insert into master_products (products_id, products_exchangesegment, products_symbol, products_series, products_isin, products_name)
    values (901, 1, 'INFRA', 'EQ', 'INE901A01011', 'Infra Ltd'), (902, 1, 'PHARMA', 'EQ', 'INE902A01012', 'Pharma Ltd');
insert into master_dpaccounts values (801, 'COM001', '[MRGIN]', 1, 'O', 'Margin NSE', 'IN300100', '10000001'),
    (802, 'COM001', '[HOLDBK]', 1, null, 'Hold Back NSE', 'IN300100', '10000002'),
    (803, 'COM001', '[MRGIN]', 1, 'C', 'Closed Margin', 'IN300100', '10000003'),
    (804, 'COM001', '[MRGIN]', 2, 'O', 'Margin BSE', 'IN300100', '10000004'), (805, 'COM001', '[MRGIN]', 3, 'O', 'Margin FO', 'IN300100', '10000005');
insert into tbl_master_contactdpdetails values (701, 'C0001', 'Asha Rao DP', 'IN300200', '20000001'),
    (702, 'C0002', 'Vikram Shah DP', 'IN300200', '20000002'), (703, 'C0002', 'Vikram Shah Second DP', 'IN300200', '20000003');
insert into trans_dematstocks (dematstocks_companyid, dematstocks_ownaccountid, dematstocks_customerid, dematstocks_productid,
    dematstocks_isin, dematstocks_date, dematstocks_quantity) values ('COM001', 801, 'C0001', 901, 'INE901A01011', current_date - 5, 100),
    ('COM001', 801, 'C0002', 902, 'INE902A01012', current_date - 5, 50), ('COM001', 802, 'C0002', 901, 'INE901A01011', current_date - 5, 30);
-- Client C0003 with two DP accounts, released to the one chosen by name through the lookup.
insert into tbl_master_contact values ('C0003', 'Meera', null, 'Iyer', 1);
insert into tbl_master_contactdpdetails values (704, 'C0003', 'Meera Iyer DP', 'IN300200', '20000004'),
    (705, 'C0003', 'Meera Iyer Second DP', 'IN300200', '20000005');
insert into trans_dematstocks (dematstocks_companyid, dematstocks_ownaccountid, dematstocks_customerid, dematstocks_productid,
    dematstocks_isin, dematstocks_date, dematstocks_quantity) values ('COM001', 801, 'C0003', 902, 'INE902A01012', current_date - 5, 20);
insert into tbl_trans_currentactivity values ('COM001', '2~CM', 3, 'Obligation Processing', '1', current_date);
insert into trans_comexchangetrades (comexchangetrades_companyid, comexchangetrades_segment, comexchangetrades_tradedate,
    comexchangetrades_customerucc, comexchangetrades_customerid, comexchangetrades_settlementnumber, comexchangetrades_settlementtype)
    values ('COM001', '3', current_date - 3, 'UCCFO', 'C0001', '2026999', 'N');
