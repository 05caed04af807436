#!/usr/bin/env bash
# Starts the database stand-in: PostgreSQL on 127.0.0.1 standing in for SQL Server and Oracle
# (standin.sql). The port and the database name are read from the connection string in
# CysadexWinUI/App.config, the one place they are set. As root it runs the server as the
# postgres user. Running it twice is harmless.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
config="$here/../../CysadexWinUI/App.config"
port=$(grep -o 'Port=[0-9]\+' "$config" | head -n 1 | cut -d= -f2)
db=$(grep -o 'Database=[A-Za-z0-9_]\+' "$config" | head -n 1 | cut -d= -f2)
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
data=${CYSADEX_PGDATA:-/tmp/cysadex-pg-$port}

as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if [ ! -f "$data/PG_VERSION" ]; then
  mkdir -p "$data"
  if [ "$(id -u)" = 0 ]; then chown postgres "$data"; fi
  as_owner "$bin/initdb" -D "$data" -A trust -U postgres -E UTF8 >/dev/null
fi
if ! as_owner "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
  as_owner "$bin/pg_ctl" -D "$data" -w -l "$data/server.log" \
    -o "-p $port -k $data -c listen_addresses=127.0.0.1" start >/dev/null
fi

psql=(psql -h 127.0.0.1 -p "$port" -U postgres -v ON_ERROR_STOP=1 -q)
if [ -z "$("${psql[@]}" -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = '$db'")" ]; then
  "${psql[@]}" -d postgres -c "CREATE DATABASE $db"
  "${psql[@]}" -d "$db" -1 -f "$here/standin.sql" || { "${psql[@]}" -d postgres -c "DROP DATABASE $db"; exit 1; }
fi
echo "database stand-in: 127.0.0.1:$port/$db"
