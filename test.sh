#!/usr/bin/env bash
# Starts the site with tests/data.sql loaded (start.sh), runs the tests, then stops what it started.
set -uo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=/var/tmp/backoffice-run
rm -f "$RUN/started"
stop() {
  while read -r what; do
    case $what in
      postgresql) pg_ctlcluster 15 main stop ;;
      nginx) nginx -c "$RUN/nginx.conf" -s stop ;;
      *) kill -- "$what" 2>/dev/null ;;
    esac
  done < <(tac "$RUN/started" 2>/dev/null)
  rm -f "$RUN/started"
}
trap stop EXIT
EXTRA_SQL=tests/data.sql "$ROOT/start.sh" || exit 1
dotnet test "$ROOT/tests" --logger "console;verbosity=normal" | tee "$RUN/test.log"
rc=${PIPESTATUS[0]}
echo "$(grep -oP '^\s+Passed:\s+\K\d+' "$RUN/test.log" | tail -1 || echo 0) passed, $(grep -oP '^\s+Failed:\s+\K\d+' "$RUN/test.log" | tail -1 || echo 0) failed"
exit $rc
