#!/usr/bin/env bash
# Stands in for SQL Server (which cannot run here): starts PostgreSQL, creates the role/database,
# builds and starts the TDS stand-in on 127.0.0.1:1433, and creates the schema from db/*.sql.
# Idempotent and fast when everything is already up.
#
#   bash stubs/SqlServer/run.sh            # start (or check) everything
#   bash stubs/SqlServer/run.sh --reset    # also drop and re-create the database from db/
#   bash stubs/SqlServer/run.sh --stop     # stop the stand-in
#
# Settings (environment): SQLSTANDIN_PORT (1433), SQLSTANDIN_DB (jalvino), PGPORT (5432),
# SQLSTANDIN_PGUSER / SQLSTANDIN_PGPASSWORD (jalvino / jalvino), SQLSTANDIN_TRACE=1 for a query log.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(cd "$HERE/../.." && pwd)"
DBDIR="${SQLSTANDIN_DBDIR:-$ROOT/db}"
PORT="${SQLSTANDIN_PORT:-1433}"
DB="${SQLSTANDIN_DB:-jalvino}"
PGPORT="${PGPORT:-5432}"
PGUSER_="${SQLSTANDIN_PGUSER:-jalvino}"
PGPASS_="${SQLSTANDIN_PGPASSWORD:-jalvino}"
LOGDIR="$HERE/logs"
LOG="$LOGDIR/standin.log"
PIDFILE="$LOGDIR/standin.pid"
DLL="$HERE/bin/Release/net10.0/SqlServerStandIn.dll"
export SQLSTANDIN_PG="${SQLSTANDIN_PG:-Host=127.0.0.1;Port=$PGPORT;Username=$PGUSER_;Password=$PGPASS_}"
export SQLSTANDIN_PORT="$PORT" SQLSTANDIN_DB="$DB"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1 DOTNET_SKIP_FIRST_TIME_EXPERIENCE=1
mkdir -p "$LOGDIR"

say() { echo "[sqlserver-standin] $*"; }
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -n -u postgres "$@"; fi; }
psql_app() { PGPASSWORD="$PGPASS_" psql -X -q -h 127.0.0.1 -p "$PGPORT" -U "$PGUSER_" -v ON_ERROR_STOP=1 "$@"; }

stop_standin() {
  if [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
    kill "$(cat "$PIDFILE")" 2>/dev/null || true
    for _ in $(seq 1 50); do port_open "$PORT" || break; sleep 0.1; done
  fi
  rm -f "$PIDFILE"
}

if [ "${1:-}" = "--stop" ]; then stop_standin; say "stopped"; exit 0; fi
RESET=0; [ "${1:-}" = "--reset" ] && RESET=1

# 1. PostgreSQL
if ! pg_isready -q -h 127.0.0.1 -p "$PGPORT"; then
  say "starting PostgreSQL"
  if command -v pg_ctlcluster >/dev/null && pg_lsclusters -h 2>/dev/null | grep -q '^15 *main'; then
    pg_ctlcluster 15 main start || service postgresql start
  else
    service postgresql start
  fi
  for _ in $(seq 1 100); do pg_isready -q -h 127.0.0.1 -p "$PGPORT" && break; sleep 0.2; done
  pg_isready -q -h 127.0.0.1 -p "$PGPORT" || { say "PostgreSQL did not start"; exit 1; }
fi

# 2. role and database
if ! PGPASSWORD="$PGPASS_" psql -X -qtA -h 127.0.0.1 -p "$PGPORT" -U "$PGUSER_" -d postgres -c 'select 1' >/dev/null 2>&1; then
  say "creating role $PGUSER_"
  as_postgres psql -X -q -p "$PGPORT" -v ON_ERROR_STOP=1 -c "DO \$\$ BEGIN
      IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$PGUSER_') THEN CREATE ROLE \"$PGUSER_\" LOGIN CREATEDB PASSWORD '$PGPASS_';
      ELSE ALTER ROLE \"$PGUSER_\" LOGIN CREATEDB PASSWORD '$PGPASS_'; END IF; END \$\$;" >/dev/null
fi
db_exists() { [ "$(psql_app -d postgres -tAc "select 1 from pg_database where datname = '$DB'")" = 1 ]; }
if [ "$RESET" = 1 ] && db_exists; then
  say "dropping database $DB"
  psql_app -d postgres -c "DROP DATABASE \"$DB\" WITH (FORCE)"
fi
if ! db_exists; then
  say "creating database $DB"
  psql_app -d postgres -c "CREATE DATABASE \"$DB\" OWNER \"$PGUSER_\" ENCODING 'UTF8' TEMPLATE template0"
fi

# 3. build (only when a source is newer than the binary)
BUILT=0
if [ ! -f "$DLL" ] || [ -n "$(find "$HERE" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$DLL" -print -quit)" ]; then
  say "building"
  (cd "$HERE" && dotnet build -c Release -nologo -v q 2>&1 | tail -n 3) || { say "build failed"; exit 1; }
  [ -f "$DLL" ] || { say "build failed"; exit 1; }
  BUILT=1
fi

# 4. start the stand-in
if [ "$BUILT" = 1 ] && [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
  say "restarting with the new build"
  stop_standin
fi
if ! port_open "$PORT"; then
  say "starting on 127.0.0.1:$PORT (log: $LOG)"
  nohup setsid dotnet "$DLL" >>"$LOG" 2>&1 </dev/null &
  echo $! >"$PIDFILE"
  for _ in $(seq 1 150); do port_open "$PORT" && break; sleep 0.2; done
  port_open "$PORT" || { say "stand-in did not start; last log lines:"; tail -n 20 "$LOG"; exit 1; }
fi

# 5. schema and seed rows from db/ (re-created when db/ changes)
if [ -d "$DBDIR" ]; then
  mapfile -t FILES < <(find "$DBDIR" -maxdepth 1 -type f -name '*.sql' | LC_ALL=C sort)
  if [ "${#FILES[@]}" -gt 0 ]; then
    HASH="$(cat "${FILES[@]}" | sha256sum | cut -c1-16)"
    HAVE="$(psql_app -d "$DB" -tAc "select to_regclass('public.standin_db_marker') is not null" )"
    CUR=""
    [ "$HAVE" = t ] && CUR="$(psql_app -d "$DB" -tAc "select hash from public.standin_db_marker limit 1")"
    if [ "$CUR" != "$HASH" ]; then
      if [ -n "$(psql_app -d "$DB" -tAc "select 1 from pg_tables where schemaname = 'public' limit 1")" ]; then
        say "db/ changed (or an earlier run stopped half-way): re-creating database $DB"
        psql_app -d postgres -c "DROP DATABASE \"$DB\" WITH (FORCE)"
        psql_app -d postgres -c "CREATE DATABASE \"$DB\" OWNER \"$PGUSER_\" ENCODING 'UTF8' TEMPLATE template0"
      fi
      for f in "${FILES[@]}"; do
        say "applying $(basename "$f")"
        case "$f" in
          *.pg.sql) psql_app -d "$DB" -f "$f" >/dev/null ;;
          *) dotnet "$DLL" --db "$DB" --apply "$f" >/dev/null ;;
        esac
      done
      psql_app -d "$DB" -c "CREATE TABLE IF NOT EXISTS public.standin_db_marker(hash text); DELETE FROM public.standin_db_marker; INSERT INTO public.standin_db_marker VALUES ('$HASH')"
    fi
  fi
fi
say "ready: Data Source=127.0.0.1,$PORT;Initial Catalog=$DB;User ID=sa;Password=sa;"
