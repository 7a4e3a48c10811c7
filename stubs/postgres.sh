#!/usr/bin/env bash
# Stand-in database for the tests and the example: PostgreSQL 15 with orafce in place of the
# Oracle server the reports ran on. Installs the two Debian packages when they are missing,
# starts a cluster in a temporary folder on 127.0.0.1 (as the postgres user when run as root),
# creates the database "inspection" afresh with orafce, its "oracle" schema ahead of pg_catalog,
# and db/schema.sql loaded. Prints the Npgsql connection string on its last line.
# The port is INSPECTION_PGPORT, 54315 when unset.
set -euo pipefail
port=${INSPECTION_PGPORT:-54315}
bin=/usr/lib/postgresql/15/bin
root=$(cd "$(dirname "$0")/.." && pwd)
if [ ! -x "$bin/postgres" ] || [ ! -f /usr/share/postgresql/15/extension/orafce.control ]; then
  apt-get update -qq >&2
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 postgresql-15-orafce >&2
fi
data=${TMPDIR:-/tmp}/inspection-pg-$port
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
if ! "$bin/pg_isready" -q -h 127.0.0.1 -p "$port"; then
  if [ ! -f "$data/PG_VERSION" ]; then
    mkdir -p "$data"
    [ "$(id -u)" = 0 ] && chown postgres "$data"
    as_owner "$bin/initdb" -D "$data" -U postgres -A trust >/dev/null
  fi
  as_owner "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
    -o "-p $port -k $data -c listen_addresses=127.0.0.1" start >/dev/null
fi
sql() { PGOPTIONS="-c client_min_messages=warning" "$bin/psql" -h 127.0.0.1 -p "$port" -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
sql -d postgres -c "DROP DATABASE IF EXISTS inspection WITH (FORCE)" -c "CREATE DATABASE inspection"
# Oracle's two-argument REGEXP_REPLACE removes every match; orafce has only the longer forms.
sql -d inspection -c "CREATE EXTENSION orafce" \
  -c "CREATE FUNCTION oracle.regexp_replace(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS \$\$SELECT oracle.regexp_replace(\$1, \$2, '')\$\$" \
  -c "ALTER DATABASE inspection SET search_path = public, oracle, pg_catalog"
sql -d inspection -f "$root/db/schema.sql"
echo "Host=127.0.0.1;Port=$port;Username=postgres;Database=inspection"
