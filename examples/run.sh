#!/usr/bin/env bash
# Builds and runs the example add-on (examples/AddOnExample) under Mono against the SQL Server stand-in
# (stubs/SqlServer), started on 127.0.0.1 with a fresh temporary data folder and stopped (by its id) afterwards.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${ELMETIA_SQL_PORT:-14331}
work=$(mktemp -d)
server=
trap 'rc=$?; if [ -n "$server" ]; then kill $server 2>/dev/null || true; wait $server 2>/dev/null || true; fi; rm -rf "$work"; exit $rc' EXIT
export ELMETIA_CONNECTION_STRING="Data Source=127.0.0.1,$port;Initial Catalog=elmeTia;User ID=sa;Password=elmeTia"

for project in stubs/SqlServer examples/AddOnExample; do
  dotnet build "$project" -v q -nologo -clp:ErrorsOnly > "$work/build.log" 2>&1 || { cat "$work/build.log"; exit 1; }
done
dotnet run --no-build --project stubs/SqlServer -- "$port" "$work/data" > "$work/sqlserver.log" 2>&1 &
server=$!
for _ in $(seq 1 100); do
  grep -q "listening on" "$work/sqlserver.log" && break
  kill -0 $server 2>/dev/null || { cat "$work/sqlserver.log"; exit 1; }
  sleep 0.2
done
grep -q "listening on" "$work/sqlserver.log" || { echo "the SQL Server stand-in did not start:" >&2; cat "$work/sqlserver.log" >&2; exit 1; }

mono examples/AddOnExample/bin/Debug/net48/AddOnExample.exe stubs/InsERT/ErpTables.sql
