-- PL/pgSQL functions for the procedures the pages call (stubs/SqlServer/README.md).

-- Dormant accounts: the page (cursor 1) and count (cursor 2) of the depository's clients in the user's
-- branches with no transaction in the NoofMonth months before AsOnDate; holding value on the
-- holding date (NSDL) or end date (CDSL).
create function sp_fetch_dormantaccdata_forgridview(pagenum int, pagesize int, asondate timestamp, noofmonth varchar,
    exchangesegmentid varchar, branchid varchar, mainacid varchar, companyid varchar, finyear varchar,
    where_nsdlholding_holdingdatetime varchar, "user" varchar, enddate varchar, dp varchar)
returns setof refcursor language plpgsql as $$
declare
    page refcursor := 'page'; total refcursor := 'total';
    months int := nullif(trim(noofmonth), '')::int;
    holding date := nullif(case when dp = 'NSDL' then where_nsdlholding_holdingdatetime else enddate end, '')::date;
begin
    create temp table dormant on commit drop as
    select nsdlclients_benaccountid as id, nsdlclients_name as name, nsdlclients_branchid as branch,
        (select max(nsdltransaction_date) from trans_nsdltransaction where nsdltransaction_benaccountid = nsdlclients_benaccountid
            and nsdltransaction_date <= asondate) as last,
        (select sum(nsdlholding_value) from trans_nsdlholding where nsdlholding_benaccountid = nsdlclients_benaccountid
            and nsdlholding_holdingdatetime = holding) as value
    from master_nsdlclients where dp = 'NSDL'
    union all
    select cdslclients_boid, cdslclients_name, cdslclients_branchid,
        (select max(cdsltransaction_date) from trans_cdsltransaction where cdsltransaction_boid = cdslclients_boid
            and cdsltransaction_date <= asondate),
        (select sum(cdslholding_value) from trans_cdslholding where cdslholding_boid = cdslclients_boid
            and cdslholding_holdingdatetime = holding)
    from master_cdslclients where dp = 'CDSL';
    delete from dormant where months is null or branch <> all (string_to_array(branchid, ',')::int[])
        or last >= asondate - make_interval(months => months);
    open page for select d.id as "Client ID", d.name as "Client Name", branch_description as "Branch",
        d.last as "Last Transaction", d.value as "Holding Value"
        from dormant d left join tbl_master_branch on branch_id = d.branch
        order by d.id offset greatest(pagenum - 1, 0) * pagesize limit pagesize;
    return next page;
    open total for select count(*) as "Total" from dormant;
    return next total;
end $$;

-- A global setting's value; the argument is '<segment>~<setting name>'.
create function getglobalsettingsvalue(setting varchar) returns int language sql stable as $$
    select gs_value from tbl_master_globalsettings
    where gs_segment = split_part(setting, '~', 1) and gs_name = split_part(setting, '~', 2) $$;

-- NSE scrip master: a first line with the file's date (DD-Mon-YYYY), then symbol|series|ISIN|name.
-- Inserts new scrips and updates known ones of the segment; a file older than the latest imported
-- one changes nothing and returns ('Old...', who imported the latest, when).
create function import_nsescrip(module varchar, modifyuser varchar, excsegmt int, filepath varchar)
returns table(status varchar, importedby varchar, importedon varchar) language plpgsql as $$
declare
    lines text[] := regexp_split_to_array(btrim(pg_read_file(filepath), E' \r\n'), E'\r?\n');
    filedate date := to_date(btrim(lines[1]), 'DD-Mon-YYYY');
    latest record;
    f text[];
begin
    select si_filedate, user_name, si_datetime into latest from tbl_trans_scripimport
        left join tbl_master_user on user_id::varchar = si_user
        where si_segment = excsegmt order by si_filedate desc, si_datetime desc limit 1;
    if found and filedate < latest.si_filedate then
        return query select 'Old...'::varchar, latest.user_name, to_char(latest.si_datetime, 'DD-Mon-YYYY HH24:MI')::varchar;
        return;
    end if;
    for i in 2 .. coalesce(array_length(lines, 1), 1) loop
        f := string_to_array(lines[i], '|');
        continue when coalesce(array_length(f, 1), 0) < 4;
        update master_products set products_isin = btrim(f[3]), products_name = btrim(f[4]),
            products_modifyuser = modifyuser, products_modifydatetime = localtimestamp
            where products_exchangesegment = excsegmt and products_symbol = btrim(f[1]) and products_series = btrim(f[2]);
        if not found then
            insert into master_products (products_exchangesegment, products_symbol, products_series, products_isin,
                products_name, products_modifyuser, products_modifydatetime)
            values (excsegmt, btrim(f[1]), btrim(f[2]), btrim(f[3]), btrim(f[4]), modifyuser, localtimestamp);
        end if;
    end loop;
    insert into tbl_trans_scripimport values (excsegmt, filedate, modifyuser, localtimestamp);
end $$;

-- NSE Clearing settlements, one a line: number,type,symbol,series,trade date,pay-in date,pay-out date
-- (dates DD-Mon-YYYY). Stores those whose product is known (a stored one is updated); cursor 1 is the
-- message, cursor 2 the lines whose product is missing.
create function import_nsecl_settlements(module varchar, filepath varchar, modifyuser varchar)
returns setof refcursor language plpgsql as $$
declare
    message refcursor := 'message'; missing refcursor := 'missing';
    line text; f text[]; product int; imported int := 0;
begin
    create temp table missing_products ("Settlement No" varchar, "Type" varchar, "Symbol" varchar, "Series" varchar) on commit drop;
    foreach line in array regexp_split_to_array(btrim(pg_read_file(filepath), E' \r\n'), E'\r?\n') loop
        f := string_to_array(line, ',');
        continue when coalesce(array_length(f, 1), 0) < 7;
        select products_id into product from master_products
            where products_symbol = btrim(f[3]) and products_series = btrim(f[4]) order by products_id limit 1;
        if not found then
            insert into missing_products values (btrim(f[1]), btrim(f[2]), btrim(f[3]), btrim(f[4]));
            continue;
        end if;
        insert into master_settlements values (btrim(f[1]), btrim(f[2]), product, to_date(btrim(f[5]), 'DD-Mon-YYYY'),
            to_date(btrim(f[6]), 'DD-Mon-YYYY'), to_date(btrim(f[7]), 'DD-Mon-YYYY'), modifyuser)
        on conflict (settlements_number, settlements_type, settlements_productid) do update set
            settlements_tradedate = excluded.settlements_tradedate, settlements_payindate = excluded.settlements_payindate,
            settlements_payoutdate = excluded.settlements_payoutdate, settlements_modifyuser = excluded.settlements_modifyuser;
        imported := imported + 1;
    end loop;
    open message for select imported || ' settlement(s) imported.' as "Message";
    return next message;
    open missing for select * from missing_products;
    return next missing;
end $$;

-- What a trade import leaves for the review page: 0 to 3 are the import's own summaries (empty
-- here), 4 the trade date, 5 the terminal ids and 6 the client codes of that date's trades.
create function fetch_importdetails(companyid varchar, segmentid varchar, tradedate varchar)
returns setof refcursor language plpgsql as $$
declare c refcursor; i int;
begin
    for i in 0 .. 3 loop
        c := 'summary' || i;
        open c for select null::varchar as "Summary" where false;
        return next c;
    end loop;
    c := 'date';
    open c for select tradedate::date as "TradeDate";
    return next c;
    c := 'terminals';
    open c for select distinct comexchangetrades_terminalid as "ComExchangeTrades_TerminalID" from trans_comexchangetrades
        where comexchangetrades_companyid = companyid and comexchangetrades_segment = segmentid
        and comexchangetrades_tradedate = tradedate::date order by 1;
    return next c;
    c := 'clients';
    open c for select distinct comexchangetrades_customerucc as "ComExchangeTrades_CustomerUcc" from trans_comexchangetrades
        where comexchangetrades_companyid = companyid and comexchangetrades_segment = segmentid
        and comexchangetrades_tradedate = tradedate::date order by 1;
    return next c;
end $$;

-- The company's DP accounts that the page's criteria (a WHERE text, run as written) selects. ID is
-- id~company~dpid~type~clientid~exchange segment.
create function fetch_accountname(criteria varchar) returns table("ShortName" varchar, "ID" varchar) language plpgsql as $$
begin
    return query execute 'select dpaccounts_shortname, concat_ws(''~'', dpaccounts_id, coalesce(dpaccounts_companyid, ''''),
        coalesce(dpaccounts_dpid, ''''), coalesce(dpaccounts_accounttype, ''''), coalesce(dpaccounts_clientid, ''''),
        coalesce(dpaccounts_exchangesegmentid, 0))::varchar from master_dpaccounts ' || criteria || ' order by dpaccounts_shortname';
end $$;

-- Routines live now for the company and segment, among those flagged Y in Param (Y~N~... by routine number).
create function report_checkcurrentactivity(companyid varchar, segment varchar, param varchar, createuser varchar)
returns table("Routine" varchar, "User" varchar, "Started" timestamp) language sql as $$
    select ca_routinename, ca_user, ca_starttime from tbl_trans_currentactivity
    where ca_companyid = companyid and ca_segment = segment and split_part(param, '~', ca_routine) = 'Y' $$;

-- Settlements traded up to ForDate whose bill is not generated (cursor 1) or not proper (cursor 2).
create function report_missingbills(companyid varchar, segment varchar, fordate varchar, finyear varchar)
returns setof refcursor language plpgsql as $$
declare missing refcursor := 'missing'; improper refcursor := 'improper';
begin
    create temp table settled on commit drop as
    select distinct comexchangetrades_settlementnumber as number, comexchangetrades_settlementtype as type
    from trans_comexchangetrades where comexchangetrades_companyid = companyid
        and comexchangetrades_segment = split_part(segment, '~', 1) and comexchangetrades_settlementnumber is not null
        and comexchangetrades_tradedate <= fordate::timestamp;
    open missing for select number as "Settlement No", type as "Type" from settled s where not exists (select 1 from trans_bills
        where bills_companyid = companyid and bills_segment = split_part(segment, '~', 1) and bills_finyear = finyear
        and bills_settlementnumber = s.number and bills_settlementtype = s.type) order by 1, 2;
    return next missing;
    open improper for select number as "Settlement No", type as "Type" from settled s join trans_bills
        on bills_settlementnumber = s.number and bills_settlementtype = s.type where bills_companyid = companyid
        and bills_segment = split_part(segment, '~', 1) and bills_finyear = finyear and bills_isproper = 'N' order by 1, 2;
    return next improper;
end $$;

-- Each client's stock held in the chosen own account on the payout date, filtered by client and scrip
-- ('ALL' or lists), by branch or group, and by the user's branch hierarchy.
create function report_deliveryprocessing(finyear varchar, companyid varchar, segmentid varchar, payoutdate varchar,
    client varchar, scrip varchar, grpid varchar, grptype varchar, branchhiearchy varchar, type varchar, releaseacdetails varchar)
returns table("CustomerID" varchar, "ClientName" text, "ISIN" varchar, "ProductID" int, "Scrip" varchar, "Quantity" numeric,
    "ReleaseQty" numeric, "AccName" varchar, "ClientAccID" int, "OwnAccID" int) language sql as $$
    select s.dematstocks_customerid, concat_ws(' ', cnt_firstname, cnt_middlename, cnt_lastname), s.dematstocks_isin,
        s.dematstocks_productid, products_symbol, sum(s.dematstocks_quantity), sum(s.dematstocks_quantity),
        dp.dpd_accountname, dp.dpd_id, s.dematstocks_ownaccountid
    from trans_dematstocks s join tbl_master_contact on cnt_internalid = s.dematstocks_customerid
        left join master_products on products_id = s.dematstocks_productid
        left join lateral (select dpd_id, dpd_accountname from tbl_master_contactdpdetails
            where dpd_cntid = s.dematstocks_customerid order by dpd_id limit 1) dp on true
    where s.dematstocks_companyid = companyid and s.dematstocks_date <= payoutdate::timestamp
        and s.dematstocks_ownaccountid = split_part(releaseacdetails, '~', 1)::int
        and (client = 'ALL' or s.dematstocks_customerid = any(string_to_array(replace(client, '''', ''), ',')))
        and (scrip = 'ALL' or s.dematstocks_productid::varchar = any(string_to_array(scrip, ',')))
        and case when grptype = 'BRANCH' then grpid = 'ALL' or cnt_branchid::varchar = any(string_to_array(grpid, ','))
            else exists (select 1 from tbl_trans_group where grp_contactid = segmentid || s.dematstocks_customerid
                and grp_grouptype = grptype and (grpid = 'ALL' or grp_groupmaster::varchar = any(string_to_array(grpid, ',')))) end
        and cnt_branchid::varchar = any(string_to_array(branchhiearchy, ','))
    group by 1, 2, 3, 4, 5, 8, 9, 10 having sum(s.dematstocks_quantity) > 0 order by 1, 5 $$;

-- Releases the rows of the page's XML (<NewDataSet><Table>CustomerID, ISIN, ProductID, Stock,
-- DeliverTo, AccName (the client's DP account id), SourceAccID, SettlementNumber, SettlementType):
-- one transfer a row from the own account to the client's, and the stock held lowered by it.
create function deliveryprocessingmarginholdback(clientpayoutdata text, finyear varchar, compid varchar, segmentid varchar,
    transferdate timestamp, createuser varchar) returns table(rows_affected int) language plpgsql as $$
declare written int := 0; r record;
begin
    for r in select (xpath('/Table/CustomerID/text()', x))[1]::text as customer, (xpath('/Table/ISIN/text()', x))[1]::text as isin,
        (xpath('/Table/ProductID/text()', x))[1]::text::int as product, (xpath('/Table/Stock/text()', x))[1]::text::numeric as stock,
        (xpath('/Table/AccName/text()', x))[1]::text::int as target, (xpath('/Table/SourceAccID/text()', x))[1]::text::int as source,
        (xpath('/Table/SettlementType/text()', x))[1]::text as type
        from unnest(xpath('/NewDataSet/Table', clientpayoutdata::xml)) x
    loop
        insert into trans_deliverytransfers (dt_companyid, dt_finyear, dt_segmentid, dt_date, dt_type, dt_customerid,
            dt_productid, dt_isin, dt_quantity, dt_sourceaccountid, dt_targetaccountid, dt_createuser)
        values (compid, finyear, segmentid::int, transferdate, r.type, r.customer, r.product, r.isin, r.stock, r.source,
            r.target, createuser);
        insert into trans_dematstocks (dematstocks_companyid, dematstocks_ownaccountid, dematstocks_customerid,
            dematstocks_productid, dematstocks_isin, dematstocks_date, dematstocks_quantity)
        values (compid, r.source, r.customer, r.product, r.isin, transferdate, -r.stock);
        written := written + 1;
    end loop;
    return query select written;
end $$;
