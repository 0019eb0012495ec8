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
