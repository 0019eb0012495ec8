#!/usr/bin/env bash
# Starts the site with tests/data.sql loaded (start.sh), runs the tests, then stops what it started.
set -uo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
LOG=$(mktemp)
trap '"$ROOT/start.sh" stop; rm -f "$LOG"' EXIT
EXTRA_SQL=tests/data.sql "$ROOT/start.sh" || exit 1
dotnet test "$ROOT/tests" --logger "console;verbosity=normal" | tee "$LOG"
rc=${PIPESTATUS[0]}
echo "$(grep -oP '^\s+Passed:\s+\K\d+' "$LOG" | tail -1 || echo 0) passed, $(grep -oP '^\s+Failed:\s+\K\d+' "$LOG" | tail -1 || echo 0) failed"
exit $rc
