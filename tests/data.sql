-- Rows the tests use, each test its own. Dates are relative to today so the tests keep working.
-- Dormant accounts: 3 dormant NSDL clients (one with an old transaction), one active; 1 CDSL.
insert into master_nsdlclients values ('IN30000001', 'IN300000', 'Dormant One', 1), ('IN30000002', 'IN300000', 'Active Two', 1),
    ('IN30000003', 'IN300000', 'Dormant Three', 2), ('IN30000004', 'IN300000', 'Dormant Four', 1);
insert into trans_nsdltransaction values ('IN30000002', current_date - 10), ('IN30000003', current_date - 400);
insert into trans_nsdlholding values ('IN30000001', current_date - 1, 1500.50), ('IN30000001', current_date - 30, 99);
insert into master_cdslclients values ('1201060000000001', 'Cdsl Dormant', 1);
insert into trans_cdslholding values ('1201060000000001', current_date - 2, 700), ('1201060000000001', current_date - 40, 5);
-- Imported trades of 2026-11-20 (NSE-CM, exch_internalid 1): review, remove, change client, paging.
insert into tbl_master_contact values ('C0010', 'Trade', null, 'Client', 1), ('C0011', 'New', null, 'Owner', 2);
insert into trans_comexchangetrades (comexchangetrades_companyid, comexchangetrades_segment, comexchangetrades_tradedate,
    comexchangetrades_terminalid, comexchangetrades_customerucc, comexchangetrades_customerid, comexchangetrades_branchid)
select 'COM001', '1', date '2026-11-20', 'T' || (n % 3), 'UCC' || n, 'C0010', case when n = 4 then null else 1 end
from generate_series(1, 12) n;
