#!/usr/bin/env bash
# Builds everything and runs all tests: starts the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1, runs the xunit
# tests under Mono with a virtual display (Xvfb) and a CUPS PDF printer, then stops the stand-in.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${ELMETIA_SQL_PORT:-14330}
work=$(mktemp -d)
export ELMETIA_CONNECTION_STRING="Data Source=127.0.0.1,$port;Initial Catalog=elmeTia;User ID=sa;Password=elmeTia"
export MONO_EVENTLOG_TYPE="local:$work/eventlog"

# the grid's print preview needs a printer: CUPS with its PDF printer
# (lpstat -r exits 0 whether or not the scheduler runs: wait for its words; a cupsd that is still stopping, as when
# the machine's earlier processes are ended, is waited out and cupsd started again; lpadmin is tried again while it starts)
for _ in $(seq 1 50); do
  lpstat -r 2>/dev/null | grep -qx "scheduler is running" && break
  pgrep -x cupsd >/dev/null || cupsd
  sleep 0.2
done
for _ in $(seq 1 10); do
  lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd && break
  sleep 1
done
lpstat -p PDF >/dev/null

dotnet build stubs/SqlServer -v q -nologo
dotnet build elmeTia.slnx -v q -nologo
dotnet run --no-build --project stubs/SqlServer -- "$port" "$work/data" > "$work/sqlserver.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true; rm -rf "$work"' EXIT
for _ in $(seq 1 100); do
  (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
  kill -0 $server 2>/dev/null || { cat "$work/sqlserver.log"; exit 1; }
  sleep 0.2
done

xvfb-run -a dotnet test elmeTia.slnx --no-build -nologo "$@"
