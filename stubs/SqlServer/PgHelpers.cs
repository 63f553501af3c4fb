// Stands in for SQL Server (which cannot run here): the helper schema "tsql" that the stand-in
// installs in each PostgreSQL database it serves. It holds the T-SQL built-ins that have no direct
// PostgreSQL counterpart (DATEADD, DATEDIFF, CONVERT styles, SCOPE_IDENTITY, ...), domains that let
// the stand-in report bit/tinyint/money/datetime columns with their SQL Server types, and a few
// operators (text + text, datetime +/- number of days) that T-SQL allows.
namespace SqlServerStandIn;

/// <summary>
/// tsql.scope_identity returns lastval(), the session's last sequence value from any table, rather
/// than SQL Server's last identity of the current scope; tsql.isnumeric gives 0 for forms such as
/// '$' or '1,000' that SQL Server's ISNUMERIC counts as 1; tsql.serverproperty answers fixed values
/// instead of the server's own.
/// </summary>
public static class PgHelpers
{
    public const int Version = 8;

    /// <summary>
    /// The date functions match the part name exactly, so abbreviations or other casing such as
    /// 'mm', 'yy' or 'MONTH' fall to the day branch, where SQL Server reads them case-insensitively
    /// with their own meaning; tsql.datepart's weekday is always Sunday = 1, ignoring SET
    /// DATEFIRST; tsql.str cuts a number longer than len to its first len characters, as lpad does,
    /// where SQL Server's STR fills the field with asterisks.
    /// </summary>
    public static readonly string Script = @"
CREATE SCHEMA IF NOT EXISTS tsql;
DO $$ BEGIN CREATE DOMAIN tsql.bit AS smallint; EXCEPTION WHEN duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE DOMAIN tsql.tinyint AS smallint; EXCEPTION WHEN duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE DOMAIN tsql.money AS numeric(19,4); EXCEPTION WHEN duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE DOMAIN tsql.datetime AS timestamp(3); EXCEPTION WHEN duplicate_object THEN NULL; END $$;

CREATE OR REPLACE FUNCTION tsql.scope_identity() RETURNS numeric LANGUAGE plpgsql VOLATILE AS $f$
BEGIN RETURN lastval(); EXCEPTION WHEN object_not_in_prerequisite_state THEN RETURN NULL; END $f$;

CREATE OR REPLACE FUNCTION tsql.dateadd(p text, n double precision, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE p
  WHEN 'year' THEN d + make_interval(years => trunc(n)::int)
  WHEN 'quarter' THEN d + make_interval(months => 3 * trunc(n)::int)
  WHEN 'month' THEN d + make_interval(months => trunc(n)::int)
  WHEN 'week' THEN d + make_interval(weeks => trunc(n)::int)
  WHEN 'hour' THEN d + trunc(n) * interval '1 hour'
  WHEN 'minute' THEN d + trunc(n) * interval '1 minute'
  WHEN 'second' THEN d + trunc(n) * interval '1 second'
  WHEN 'millisecond' THEN d + trunc(n) * interval '1 millisecond'
  ELSE d + make_interval(days => trunc(n)::int) END $f$;

CREATE OR REPLACE FUNCTION tsql.datediff(p text, a timestamp, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT (CASE p
  WHEN 'year' THEN extract(year FROM b) - extract(year FROM a)
  WHEN 'quarter' THEN (extract(year FROM b) * 4 + extract(quarter FROM b)) - (extract(year FROM a) * 4 + extract(quarter FROM a))
  WHEN 'month' THEN (extract(year FROM b) * 12 + extract(month FROM b)) - (extract(year FROM a) * 12 + extract(month FROM a))
  WHEN 'week' THEN ((b::date - extract(dow FROM b)::int) - (a::date - extract(dow FROM a)::int)) / 7
  WHEN 'hour' THEN (extract(epoch FROM date_trunc('hour', b)) - extract(epoch FROM date_trunc('hour', a))) / 3600
  WHEN 'minute' THEN (extract(epoch FROM date_trunc('minute', b)) - extract(epoch FROM date_trunc('minute', a))) / 60
  WHEN 'second' THEN extract(epoch FROM date_trunc('second', b)) - extract(epoch FROM date_trunc('second', a))
  WHEN 'millisecond' THEN round((extract(epoch FROM date_trunc('milliseconds', b)) - extract(epoch FROM date_trunc('milliseconds', a))) * 1000)
  ELSE b::date - a::date END)::integer $f$;

CREATE OR REPLACE FUNCTION tsql.datepart(p text, d timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT (CASE p
  WHEN 'year' THEN extract(year FROM d)
  WHEN 'quarter' THEN extract(quarter FROM d)
  WHEN 'month' THEN extract(month FROM d)
  WHEN 'dayofyear' THEN extract(doy FROM d)
  WHEN 'week' THEN (extract(doy FROM d)::int + extract(dow FROM date_trunc('year', d))::int - 1) / 7 + 1
  WHEN 'weekday' THEN extract(dow FROM d) + 1
  WHEN 'hour' THEN extract(hour FROM d)
  WHEN 'minute' THEN extract(minute FROM d)
  WHEN 'second' THEN trunc(extract(second FROM d))
  WHEN 'millisecond' THEN trunc(extract(milliseconds FROM d)) - trunc(extract(second FROM d)) * 1000
  ELSE extract(day FROM d) END)::integer $f$;

CREATE OR REPLACE FUNCTION tsql.datename(p text, d timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE p WHEN 'month' THEN to_char(d, 'FMMonth') WHEN 'weekday' THEN to_char(d, 'FMDay') ELSE tsql.datepart(p, d)::text END $f$;

CREATE OR REPLACE FUNCTION tsql.convert_style(d timestamp, style integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE style
  WHEN 120 THEN to_char(d, 'YYYY-MM-DD HH24:MI:SS')
  WHEN 20 THEN to_char(d, 'YYYY-MM-DD HH24:MI:SS')
  WHEN 121 THEN to_char(d, 'YYYY-MM-DD HH24:MI:SS.MS')
  WHEN 21 THEN to_char(d, 'YYYY-MM-DD HH24:MI:SS.MS')
  WHEN 126 THEN to_char(d, 'YYYY-MM-DD""T""HH24:MI:SS.MS')
  WHEN 23 THEN to_char(d, 'YYYY-MM-DD')
  WHEN 112 THEN to_char(d, 'YYYYMMDD')
  WHEN 12 THEN to_char(d, 'YYMMDD')
  WHEN 111 THEN to_char(d, 'YYYY/MM/DD')
  WHEN 11 THEN to_char(d, 'YY/MM/DD')
  WHEN 102 THEN to_char(d, 'YYYY.MM.DD')
  WHEN 101 THEN to_char(d, 'MM/DD/YYYY')
  WHEN 103 THEN to_char(d, 'DD/MM/YYYY')
  WHEN 104 THEN to_char(d, 'DD.MM.YYYY')
  WHEN 105 THEN to_char(d, 'DD-MM-YYYY')
  WHEN 108 THEN to_char(d, 'HH24:MI:SS')
  WHEN 8 THEN to_char(d, 'HH24:MI:SS')
  WHEN 114 THEN to_char(d, 'HH24:MI:SS:MS')
  ELSE to_char(d, 'Mon DD YYYY HH12:MIAM') END $f$;
CREATE OR REPLACE FUNCTION tsql.convert_style(d text, style integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT d $f$;
CREATE OR REPLACE FUNCTION tsql.convert_style(d numeric, style integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT d::text $f$;
CREATE OR REPLACE FUNCTION tsql.convert_style(d date, style integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT tsql.convert_style(d::timestamp, style) $f$;

CREATE OR REPLACE FUNCTION tsql.charindex(f text, s text, st integer) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE WHEN st IS NULL OR st <= 1 THEN strpos(s, f)
            WHEN strpos(substr(s, st), f) = 0 THEN 0 ELSE strpos(substr(s, st), f) + st - 1 END $f$;

CREATE OR REPLACE FUNCTION tsql.isnumeric(s text) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE WHEN s ~ '^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$' THEN 1 ELSE 0 END $f$;

CREATE OR REPLACE FUNCTION tsql.object_id(s text) RETURNS integer LANGUAGE sql STABLE AS $f$
SELECT to_regclass(lower(regexp_replace(regexp_replace(s, '[\[\]]', '', 'g'), '^([^.]*\.)?dbo\.', '')))::oid::integer $f$;

CREATE OR REPLACE FUNCTION tsql.serverproperty(s text) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE lower(s) WHEN 'engineedition' THEN '3' WHEN 'productversion' THEN '11.0.7001.0' WHEN 'edition' THEN 'Standard Edition (64-bit)'
  WHEN 'productlevel' THEN 'SP4' WHEN 'servername' THEN 'localhost' WHEN 'machinename' THEN 'localhost' WHEN 'collation' THEN 'Chinese_PRC_CI_AS' ELSE NULL END $f$;

CREATE OR REPLACE FUNCTION tsql.round_trunc(x numeric, n integer, f integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE WHEN f = 0 THEN round(x, n) ELSE trunc(x, n) END $f$;
CREATE OR REPLACE FUNCTION tsql.round(x double precision, n integer) RETURNS double precision LANGUAGE sql IMMUTABLE AS $f$
SELECT round(x::numeric, n)::double precision $f$;
CREATE OR REPLACE FUNCTION tsql.str(x double precision, len integer DEFAULT 10, decs integer DEFAULT 0) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT lpad(round(x::numeric, decs)::text, len) $f$;

CREATE OR REPLACE FUNCTION tsql.ts_add_days(d timestamp, n integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT d + n * interval '1 day' $f$;
CREATE OR REPLACE FUNCTION tsql.ts_sub_days(d timestamp, n integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT d - n * interval '1 day' $f$;
CREATE OR REPLACE FUNCTION tsql.ts_add_days(d timestamp, n numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT d + n * interval '1 day' $f$;
CREATE OR REPLACE FUNCTION tsql.ts_sub_days(d timestamp, n numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT d - n * interval '1 day' $f$;
CREATE OR REPLACE FUNCTION tsql.text_concat(a text, b text) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT a || b $f$;

DO $$ BEGIN CREATE OPERATOR tsql.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql.text_concat); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR tsql.+ (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql.ts_add_days); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR tsql.- (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql.ts_sub_days); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR tsql.+ (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql.ts_add_days); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR tsql.- (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql.ts_sub_days); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

-- SQL Server's SUM/AVG of int columns are int (PostgreSQL: bigint/numeric)
CREATE OR REPLACE FUNCTION tsql.int_avg_final(s bigint[]) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT CASE WHEN s[1] = 0 THEN NULL ELSE (s[2] / s[1])::integer END $f$;
DO $$ BEGIN CREATE AGGREGATE tsql.sum(integer) (SFUNC = int4pl, STYPE = integer); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE tsql.avg(integer) (SFUNC = int4_avg_accum, STYPE = bigint[], FINALFUNC = tsql.int_avg_final, INITCOND = '{0,0}'); EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

CREATE OR REPLACE FUNCTION tsql.reseed(t text) RETURNS void LANGUAGE plpgsql AS $f$
DECLARE c text; s text; m bigint;
BEGIN
  SELECT a.attname INTO c FROM pg_attribute a WHERE a.attrelid = to_regclass(t) AND a.attidentity <> '' LIMIT 1;
  IF c IS NULL THEN RETURN; END IF;
  s := pg_get_serial_sequence(t, c);
  EXECUTE format('SELECT max(%I) FROM %s', c, t) INTO m;
  IF m IS NULL THEN PERFORM setval(s, 1, false); ELSE PERFORM setval(s, m, true); END IF;
END $f$;

-- a small read-only catalog in SQL Server's shape, for IF EXISTS (SELECT ... FROM sys.objects ...) guards
CREATE EXTENSION IF NOT EXISTS citext SCHEMA tsql;
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.objects AS
  SELECT c.oid::integer AS object_id, c.relname::citext AS name, (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::char(2) AS type, 1 AS schema_id
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind IN ('r','v','p')
  UNION ALL
  SELECT p.oid::integer, p.proname::citext, (CASE p.prokind WHEN 'p' THEN 'P' ELSE 'FN' END)::char(2), 1
  FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = 'public';
CREATE OR REPLACE VIEW sys.tables AS SELECT object_id, name, type, schema_id FROM sys.objects WHERE type = 'U';
CREATE OR REPLACE VIEW sys.views AS SELECT object_id, name, type, schema_id FROM sys.objects WHERE type = 'V';
CREATE OR REPLACE VIEW sys.procedures AS SELECT object_id, name, type, schema_id FROM sys.objects WHERE type = 'P';
CREATE OR REPLACE VIEW sys.columns AS
  SELECT a.attrelid::integer AS object_id, a.attname::citext AS name, a.attnum::integer AS column_id
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = 'public' AND a.attnum > 0 AND NOT a.attisdropped;
CREATE OR REPLACE VIEW sys.sysobjects AS SELECT object_id AS id, name, type AS xtype FROM sys.objects;
CREATE OR REPLACE VIEW sys.syscolumns AS SELECT object_id AS id, name FROM sys.columns;

CREATE OR REPLACE FUNCTION tsql.version() RETURNS integer LANGUAGE sql IMMUTABLE AS $f$ SELECT " + Version + @" $f$;
";
}
