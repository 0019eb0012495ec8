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
