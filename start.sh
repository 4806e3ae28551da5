#!/usr/bin/env bash
# Starts DBImportUtility as it runs here: the SQL Server stand-in on 127.0.0.1:1433, a run folder
# holding the config, schema and table-definition files under their Windows names (copied once, so
# settings written there stay), then the program with the access code and login name that the
# program launching it passes. Build first with `dotnet build`.
# Usage: bash start.sh <access code> <login name>
set -eu
top=$(cd "$(dirname "$0")" && pwd)
bin="$top/src/DBImportUtility/bin/Debug/net48"
run="$top/run"
mkdir -p "$run/databases"
for dir in EBSPc ebs3; do
    for file in "$bin/Data/$dir"/*; do
        cp -n "$file" "$run/C:\\PELRORIX\\$dir\\$(basename "$file")"
    done
done
dotnet "$top/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" 1433 "$run/databases" > "$run/server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
    sleep 0.2
done
cd "$run"
mono "$bin/DBImportUtility.exe" "$@"
