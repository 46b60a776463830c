#!/usr/bin/env bash
# Runs a command against a throwaway PostgreSQL cluster: initdb into a temporary folder (as the postgres
# user when run as root), start it on a free loopback port, load db/connecting.sql into its database
# 'connecting', export CONNECTING_TEST_PG (that database), run, stop.
# Usage: ./withdb.sh dotnet test tests/Connecting.Core.Tests   or   ./withdb.sh dotnet run --project example
set -euo pipefail
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
dir=$(mktemp -d)
as=()
if [ "$(id -u)" = 0 ]; then chown postgres "$dir"; as=(runuser -u postgres --); fi
port=$((20000 + RANDOM % 20000))
while (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do port=$((port + 1)); done
"${as[@]}" "$bin/initdb" -D "$dir/data" -A trust -U postgres >/dev/null
"${as[@]}" "$bin/pg_ctl" -D "$dir/data" -l "$dir/log" -w \
  -o "-p $port -k $dir -c listen_addresses=127.0.0.1 -c fsync=off" start >/dev/null
trap '"${as[@]}" "$bin/pg_ctl" -D "$dir/data" -m fast stop >/dev/null; rm -rf "$dir"' EXIT
"$bin/createdb" -h 127.0.0.1 -p "$port" -U postgres connecting
"$bin/psql" -q -h 127.0.0.1 -p "$port" -U postgres -d connecting -v ON_ERROR_STOP=1 -f "$(dirname "$0")/db/connecting.sql" >/dev/null
export CONNECTING_TEST_PG="Host=127.0.0.1;Port=$port;Username=postgres;Database=connecting"
"$@"
