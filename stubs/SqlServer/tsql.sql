-- Stand-in for SQL Server: the T-SQL pieces that the given SQL uses, made for PostgreSQL.
-- Loaded before db/*.sql.
create schema if not exists dbo;
create or replace function isnull(anycompatible, anycompatible) returns anycompatible
    language sql immutable as 'select coalesce($1, $2)';
create or replace function getdate() returns timestamp language sql stable as 'select localtimestamp';
create operator + (leftarg = text, rightarg = text, function = textcat);
