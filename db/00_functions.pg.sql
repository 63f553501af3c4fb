-- Database functions that the program's T-SQL calls as dbo.<name>, in PostgreSQL's own language.

-- dbo.fn_get_time(date, flag): the day of date at its first second (flag 0) or its last second (flag 1).
CREATE OR REPLACE FUNCTION fn_get_time(d timestamp, flag integer) RETURNS timestamp AS $$
    SELECT CASE WHEN flag = 0 THEN date_trunc('day', d)
                ELSE date_trunc('day', d) + interval '1 day' - interval '1 second' END
$$ LANGUAGE sql IMMUTABLE;

-- dbo.split(list, separator): one row (column col) for each non-empty part of the list.
CREATE OR REPLACE FUNCTION split(list text, separator text) RETURNS TABLE(col text) AS $$
    SELECT part FROM unnest(string_to_array(list, separator)) AS part WHERE part <> ''
$$ LANGUAGE sql IMMUTABLE;
