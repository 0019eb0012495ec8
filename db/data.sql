-- Master rows: one company, its segments, branches, the user to sign in with and the page access of
-- that user's group, settings, group masters, partners and indices.
insert into tbl_master_segment values (1, 'NSE-CM'), (9, 'NSDL'), (10, 'CDSL');
insert into tbl_master_companyexchange values ('1', 'COM001', 'NSE-CM'), ('4', 'COM001', 'NSDL'), ('5', 'COM001', 'CDSL');
insert into tbl_master_branch values (1, 'Head Office'), (2, 'City Branch');
insert into tbl_master_user (user_name, user_loginid, user_password, user_group, user_compid, user_finyear, user_branchhierarchy)
    values ('Administrator', 'admin', 'admin', 'ADMIN', 'COM001', '2026-2027', '1,2');
insert into tbl_trans_pageaccess select 'ADMIN', page from unnest(array['DeliveryProcessing_New.aspx',
    'Import_NSECLSettlementsMap.aspx', 'Product_Details.aspx', 'cdslBpListShow.aspx', 'frmNsdlClients_Groups.aspx',
    'frmNsdlQBR_ClientDormants.aspx', 'frmProductIndicesNew.aspx', 'frmScriptIsinNSE.aspx']) page;
insert into tbl_master_globalsettings values ('1', 'GS_DEBUGSTATE', 0), ('4', 'GS_DEBUGSTATE', 0), ('5', 'GS_DEBUGSTATE', 0);
insert into master_productindices (productindices_name, productindices_exchange, productindices_description) values
    ('NIFTY 50', 'NSE', 'The 50 largest companies listed on NSE'), ('NIFTY BANK', 'NSE', 'Banking stocks'),
    ('SENSEX', 'BSE', 'The 30 largest companies listed on BSE');
insert into master_cdslbusinesspartner values ('12010600', 2, 'Sample Depository Participant', 'Mumbai'),
    ('12010700', 3, 'Second Participant', 'Kolkata'), ('CH000001', 1, 'Clearing House One', 'Mumbai'),
    ('CM000005', 5, 'Clearing Member Five', 'Delhi'), ('RTA00006', 6, 'Registrar Six', 'Chennai');
insert into tbl_master_contact values ('C0001', 'Asha', null, 'Rao', 1), ('C0002', 'Vikram', null, 'Shah', 2);
insert into tbl_master_groupmaster (gpm_type, gpm_description) values ('Family', 'Rao Family'), ('Family', 'Shah Family'),
    ('Relationship Manager', 'RM North'), ('Relationship Manager', 'RM South');
