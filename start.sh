#!/usr/bin/env bash
# Builds the site, loads a fresh database and starts what is not running: PostgreSQL 15, the SQL
# Server stand-in, Mono's FastCGI ASP.NET server and nginx. Leaves them serving.
# EXTRA_SQL names more SQL files to load after db/*.sql (test.sh passes tests/data.sql).
# `./start.sh stop` stops what the last start started.
set -euo pipefail
SITE=127.0.0.1:8080            # nginx
FASTCGI=127.0.0.1:9000         # fastcgi-mono-server4
TDS=127.0.0.1:1433             # stubs/SqlServer; web.config's DBConnectionDefault
DB=backoffice                  # web.config's Initial Catalog; also the role and its password
SQL_FILES=/var/tmp/backoffice-sql   # web.config's SaveCSVsql, read by the database server
RUN=/var/tmp/backoffice-run    # logs, pid files, nginx configuration
ROOT=$(cd "$(dirname "$0")" && pwd)
STARTED=$RUN/started           # what this script started, for test.sh to stop

up() { (exec 3<>"/dev/tcp/${1%:*}/${1#*:}") 2>/dev/null; }
wait_up() { for _ in $(seq 120); do up "$1" && return 0; sleep 0.5; done; echo "$1 did not start" >&2; return 1; }

if [ "${1:-}" = stop ]; then
  tac "$STARTED" 2>/dev/null | while read -r what; do
    case $what in
      postgresql) pg_ctlcluster 15 main stop ;;
      nginx) nginx -c "$RUN/nginx.conf" -s stop ;;
      *) kill -- "$what" 2>/dev/null ;;
    esac
  done
  rm -f "$STARTED"
  exit 0
fi

mkdir -p "$RUN" "$ROOT/src/Bin" "$ROOT/src/ExportFiles/Upload" "$ROOT/src/ExportFiles/ServerDebugging" "$SQL_FILES"
chmod 1777 "$SQL_FILES"
: >"$STARTED"
mcs -target:library -r:System.Web.dll -r:System.Data.dll -out:"$ROOT/src/Bin/DevExpress.Web.dll" "$ROOT"/stubs/DevExpress/*.cs
dotnet build -c Release -o "$RUN/sqlserver" "$ROOT/stubs/SqlServer" >"$RUN/sqlserver-build.log" || { cat "$RUN/sqlserver-build.log"; exit 1; }

if ! pg_lsclusters -h | grep -q "^15 *main .*online"; then pg_ctlcluster 15 main start; echo postgresql >>"$STARTED"; fi
su postgres -c "psql -q -o /dev/null" <<SQL
do \$\$ begin if not exists (select from pg_roles where rolname = '$DB') then create role $DB login superuser password '$DB'; end if; end \$\$;
select pg_terminate_backend(pid) from pg_stat_activity where datname = '$DB';
drop database if exists $DB;
create database $DB owner $DB;
alter database $DB set datestyle = 'ISO, MDY';
SQL
for f in stubs/SqlServer/tsql.sql db/schema.sql db/procedures.sql db/data.sql ${EXTRA_SQL:-}; do
  PGPASSWORD=$DB psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U $DB -d $DB -f "$ROOT/$f" >/dev/null
done

if ! up $TDS; then
  TDS_LISTEN=$TDS PG_CONNECTION="Host=127.0.0.1;Username=$DB;Password=$DB" nohup "$RUN/sqlserver/SqlServer" >"$RUN/sqlserver.log" 2>&1 &
  echo $! >>"$STARTED"; wait_up $TDS
fi
if ! up $FASTCGI; then
  LANG=C.UTF-8 nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:${FASTCGI%:*}:${FASTCGI#*:} >"$RUN/fastcgi.log" 2>&1 &
  echo $! >>"$STARTED"; wait_up $FASTCGI
fi
if ! up $SITE; then
  cat >"$RUN/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/nginx-body;
  fastcgi_temp_path $RUN/nginx-fastcgi;
  proxy_temp_path $RUN/nginx-proxy;
  uwsgi_temp_path $RUN/nginx-uwsgi;
  scgi_temp_path $RUN/nginx-scgi;
  server {
    listen $SITE;
    root $ROOT/src;
    index Login.aspx;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_index Login.aspx;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass $FASTCGI;
    }
  }
}
CONF
  nginx -c "$RUN/nginx.conf"; echo nginx >>"$STARTED"; wait_up $SITE
fi
echo "Serving http://$SITE/ (sign in as admin, password admin)"
