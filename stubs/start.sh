#!/usr/bin/env bash
# Starts the stand-ins for the dealer system, which these machines lack:
# - its database: a PostgreSQL server on 127.0.0.1:54329 (as the postgres user, in a scratch
#   folder) with database deop00, schema dbo and the tables of deop00.sql, loaded from the CSV
#   files here; DSN O21 in odbc.ini reaches it (ODBCINI=stubs/odbc.ini);
# - its import web service: Webservice/ on http://127.0.0.1:18080/.
# Each is left running, and started again only where it is not running.
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
daten=${SELDAVIO_STUBS:-/tmp/seldavio-stubs}
export ODBCINI="$stubs/odbc.ini"
pg=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
mkdir -p "$daten"
chown postgres "$daten"

if ! runuser -u postgres -- "$pg/pg_ctl" -D "$daten/pg" status > /dev/null 2>&1; then
    rm -rf "$daten/pg"
    runuser -u postgres -- "$pg/initdb" -D "$daten/pg" -A trust -U postgres > /dev/null
    runuser -u postgres -- "$pg/pg_ctl" -D "$daten/pg" -l "$daten/pg.log" -w \
        -o "-p 54329 -k $daten -c listen_addresses=127.0.0.1" start > /dev/null
    psql=(psql -h 127.0.0.1 -p 54329 -q -v ON_ERROR_STOP=1)
    "${psql[@]}" -U postgres -c "CREATE ROLE sa LOGIN SUPERUSER" -c "CREATE DATABASE deop00 OWNER sa"
    "${psql[@]}" -U sa -d deop00 -f "$stubs/deop00.sql" \
        -c "\\copy dbo.acct_balance FROM '$stubs/acct_balance.csv' CSV HEADER" \
        -c "\\copy dbo.account_info FROM '$stubs/account_info.csv' CSV HEADER"
fi

if ! (exec 3<> /dev/tcp/127.0.0.1/18080) 2> /dev/null; then
    dotnet build "$stubs/Webservice/Webservice.csproj" -nologo -v q -o "$daten/webservice" > "$daten/webservice-build.log"
    nohup mono "$daten/webservice/Webservice.exe" http://127.0.0.1:18080/ > "$daten/webservice.log" 2>&1 &
    for _ in $(seq 50); do
        (exec 3<> /dev/tcp/127.0.0.1/18080) 2> /dev/null && break
        sleep 0.2
    done
fi
