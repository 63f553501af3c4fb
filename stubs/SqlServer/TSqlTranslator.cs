// Stands in for SQL Server (which cannot run here): rewrites one T-SQL statement (as tokens from
// TSqlLexer) into PostgreSQL. No canned answers: the result is always run on PostgreSQL.
//
// String '+' heuristic: a '+' becomes '||' when its additive chain (operands joined by + or - at
// one nesting level, between commas, comparisons, keywords and parentheses) holds a textual
// operand: a string literal, a variable/parameter of a character type, or a call that yields text
// (LEFT, RIGHT, SUBSTRING, LTRIM, RTRIM, UPPER, LOWER, REPLACE, REPLICATE, SPACE, CHAR, STR,
// CONCAT, STUFF, CONVERT/CAST to a character type, ISNULL/COALESCE with a string literal).
// Anything else stays '+'; the helper schema defines '+' (text, text) as concatenation, so
// column + column of character types still works on PostgreSQL.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

public interface IBinder
{
    /// <summary>SQL text for a variable or parameter reference (e.g. "$3"), or for @@ globals.</summary>
    string Bind(string name);
    bool IsTextual(string name);
    /// <summary>Remembers how a select-list name was spelled (PostgreSQL folds it to lower case).</summary>
    void NoteName(string original);
}

public sealed class TSqlTranslator
{
    readonly IBinder binder;
    public TSqlTranslator(IBinder b) { binder = b; }

    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOLOCK","READUNCOMMITTED","UPDLOCK","ROWLOCK","HOLDLOCK","READPAST","TABLOCK","TABLOCKX","PAGLOCK","NOWAIT",
        "XLOCK","SERIALIZABLE","REPEATABLEREAD","READCOMMITTED","NOEXPAND","FORCESEEK","INDEX","READCOMMITTEDLOCK"
    };

    // PostgreSQL reserved words that T-SQL code may use as bare identifiers.
    static readonly HashSet<string> PgOnlyReserved = new(StringComparer.OrdinalIgnoreCase)
    {
        "LIMIT","OFFSET_","ANALYSE","ANALYZE","ARRAY","ASYMMETRIC","BOTH","DEFERRABLE","DO","FREEZE","ILIKE","INITIALLY",
        "LATERAL","LEADING","LOCALTIME","NOTNULL","OVERLAPS","PLACING","RETURNING","SIMILAR","SYMMETRIC",
        "TRAILING","VARIADIC","VERBOSE","WINDOW","CONCURRENTLY"
    };

    static readonly HashSet<string> TextFuncs = new(StringComparer.OrdinalIgnoreCase)
    {
        "LEFT","RIGHT","SUBSTRING","LTRIM","RTRIM","UPPER","LOWER","REPLACE","REPLICATE","SPACE","CHAR","NCHAR","STR",
        "CONCAT","STUFF","QUOTENAME","DATENAME","TRIM","REVERSE","FORMAT"
    };

    static readonly HashSet<string> ChainBreakWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "AND","OR","NOT","WHEN","THEN","ELSE","END","AS","FROM","WHERE","SELECT","ON","JOIN","SET","VALUES","IS","IN",
        "LIKE","BETWEEN","ORDER","GROUP","BY","HAVING","UNION","ALL","CASE","INTO","DISTINCT","TOP","ESCAPE","RETURN","EXISTS"
    };

    // ------------------------------------------------------------------ statements

    public List<string> TranslateStatement(List<Tok> toks)
    {
        if (toks.Count == 0) return new List<string>();
        var first = toks[0];
        if (first.Is("CREATE") && toks.Count > 1 && toks[1].Is("TABLE")) return new() { CreateTable(toks) };
        if (first.Is("ALTER") && toks.Count > 1 && toks[1].Is("TABLE")) return AlterTable(toks);
        if (first.Is("INSERT") && toks.Count > 1 && !toks[1].Is("INTO"))
        {
            toks = new List<Tok>(toks);
            toks.Insert(1, new Tok(TokKind.Word, "INTO", toks[1].Pos));
        }
        if (first.Is("DELETE") && toks.Count > 1 && !toks[1].Is("FROM") && !toks[1].IsOp("(") && FindTopLevelFrom(toks, 2) < 0)
        {
            // DELETE t FROM t JOIN ... is not supported; DELETE t WHERE is DELETE FROM t WHERE
            bool hasFrom = toks.Skip(2).Any(x => x.Is("FROM"));
            if (!hasFrom) { toks = new List<Tok>(toks); toks.Insert(1, new Tok(TokKind.Word, "FROM", toks[1].Pos)); }
        }
        if (first.Is("UPDATE")) toks = RewriteUpdateFrom(toks);
        if (first.Is("DELETE") && toks.Count > 2 && !toks[1].Is("FROM") && FindTopLevelFrom(toks, 2) > 0) toks = RewriteDeleteFrom(toks);
        if (first.Is("TRUNCATE"))
        {
            var s = Range(toks, 0, toks.Count);
            return new() { s + " RESTART IDENTITY" };
        }
        if (first.Is("CREATE") && toks.Count > 2 && (toks[1].Is("NONCLUSTERED") || toks[1].Is("CLUSTERED") || toks[2].Is("NONCLUSTERED") || toks[2].Is("CLUSTERED")))
        {
            toks = toks.Where(x => !x.Is("NONCLUSTERED") && !x.Is("CLUSTERED")).ToList();
        }
        return new() { Range(toks, 0, toks.Count) };
    }

    static int FindTopLevelFrom(List<Tok> toks, int start, string word = "FROM")
    {
        int d = 0;
        for (int k = start; k < toks.Count; k++)
        {
            if (toks[k].IsOp("(")) d++;
            else if (toks[k].IsOp(")")) d--;
            else if (d == 0 && toks[k].Is(word)) return k;
        }
        return -1;
    }

    static Tok W(string w) => new(TokKind.Word, w, 0);

    /// <summary>
    /// T-SQL UPDATE target SET ... FROM a JOIN b ON c WHERE w  ->  UPDATE a SET ... FROM b WHERE c AND (w);
    /// and SET alias.col = ... -> SET col = ...
    /// </summary>
    static List<Tok> RewriteUpdateFrom(List<Tok> toks)
    {
        int set = FindTopLevelFrom(toks, 1, "SET");
        if (set < 0) return toks;
        var target = toks.GetRange(1, set - 1).Where(t => !(t.Is("WITH"))).ToList();
        if (target.Count > 0 && target[^1].IsOp(")")) { int o = target.FindLastIndex(t => t.IsOp("(")); if (o >= 0) target = target.GetRange(0, o); } // WITH (ROWLOCK)
        int from = FindTopLevelFrom(toks, set + 1);
        int where = FindTopLevelFrom(toks, set + 1, "WHERE");
        int setEnd = from > 0 ? from : where > 0 ? where : toks.Count;
        var items = TSqlParser.SplitTopLevel(toks.GetRange(set + 1, setEnd - set - 1), ",");
        var newSet = new List<Tok>();
        foreach (var it in items)
        {
            var item = it;
            if (item.Count > 3 && item[1].IsOp(".") && item[3].IsOp("=")) item = item.GetRange(2, item.Count - 2);
            if (newSet.Count > 0) newSet.Add(new Tok(TokKind.Op, ",", 0));
            newSet.AddRange(item);
        }
        var res = new List<Tok> { toks[0] };
        if (from < 0)
        {
            res.AddRange(target); res.Add(toks[set]); res.AddRange(newSet);
            res.AddRange(toks.GetRange(setEnd, toks.Count - setEnd));
            return res;
        }
        int fromEnd = where > 0 ? where : toks.Count;
        var fromToks = toks.GetRange(from + 1, fromEnd - from - 1);
        string tname = target.Count > 0 ? target[^1].Text : "";
        // the FROM list's first table source: name [AS] [alias]
        int k = 0;
        var firstSrc = new List<Tok>();
        while (k < fromToks.Count && !(fromToks[k].IsOp(",") || fromToks[k].Is("JOIN") || fromToks[k].Is("INNER") || fromToks[k].Is("LEFT") || fromToks[k].Is("CROSS"))) firstSrc.Add(fromToks[k++]);
        var srcNoHints = firstSrc.Where(t => !t.Is("AS")).ToList();
        bool firstIsTarget = srcNoHints.Any(t => t.Text.Equals(tname, StringComparison.OrdinalIgnoreCase));
        var cond = new List<Tok>();
        var restFrom = new List<Tok>();
        if (firstIsTarget)
        {
            res.AddRange(firstSrc); // UPDATE table alias
            if (k < fromToks.Count && fromToks[k].IsOp(",")) restFrom = fromToks.GetRange(k + 1, fromToks.Count - k - 1);
            else if (k < fromToks.Count)
            {
                // [INNER] JOIN src ON cond [more joins]
                int j = k;
                if (fromToks[j].Is("INNER")) j++;
                j++; // JOIN
                int on = j;
                while (on < fromToks.Count && !fromToks[on].Is("ON")) on++;
                restFrom = fromToks.GetRange(j, on - j);
                int e = on + 1, d = 0;
                for (; e < fromToks.Count; e++)
                {
                    if (fromToks[e].IsOp("(")) d++;
                    else if (fromToks[e].IsOp(")")) d--;
                    else if (d == 0 && (fromToks[e].Is("JOIN") || fromToks[e].Is("INNER") || fromToks[e].Is("LEFT") || fromToks[e].Is("RIGHT") || fromToks[e].Is("CROSS") || fromToks[e].IsOp(","))) break;
                }
                cond = fromToks.GetRange(on + 1, e - on - 1);
                restFrom.AddRange(fromToks.GetRange(e, fromToks.Count - e));
            }
        }
        else
        {
            res.AddRange(target);
            restFrom = fromToks;
        }
        res.Add(toks[set]); res.AddRange(newSet);
        if (restFrom.Count > 0) { res.Add(W("FROM")); res.AddRange(restFrom); }
        var whereToks = where > 0 ? toks.GetRange(where + 1, toks.Count - where - 1) : new List<Tok>();
        if (cond.Count > 0 || whereToks.Count > 0)
        {
            res.Add(W("WHERE"));
            if (cond.Count > 0) { res.Add(new Tok(TokKind.Op, "(", 0)); res.AddRange(cond); res.Add(new Tok(TokKind.Op, ")", 0)); }
            if (cond.Count > 0 && whereToks.Count > 0) res.Add(W("AND"));
            if (whereToks.Count > 0) { res.Add(new Tok(TokKind.Op, "(", 0)); res.AddRange(whereToks); res.Add(new Tok(TokKind.Op, ")", 0)); }
        }
        return res;
    }

    /// <summary>DELETE alias FROM t alias JOIN u ON c WHERE w  ->  UPDATE-like rewrite to DELETE FROM t alias USING u WHERE c AND (w).</summary>
    static List<Tok> RewriteDeleteFrom(List<Tok> toks)
    {
        int from = FindTopLevelFrom(toks, 2);
        // reuse the UPDATE rewrite on "UPDATE target SET x FROM ...", then turn it back
        var fake = new List<Tok> { W("UPDATE") };
        fake.AddRange(toks.GetRange(1, from - 1));
        fake.Add(W("SET")); fake.Add(W("__x")); fake.Add(new Tok(TokKind.Op, "=", 0)); fake.Add(W("__x"));
        fake.AddRange(toks.GetRange(from, toks.Count - from));
        var u = RewriteUpdateFrom(fake);
        int set = u.FindIndex(t => t.Is("SET"));
        var res = new List<Tok> { W("DELETE"), W("FROM") };
        res.AddRange(u.GetRange(1, set - 1));
        int k = set + 4;
        if (k < u.Count && u[k].Is("FROM")) { res.Add(W("USING")); k++; }
        res.AddRange(u.GetRange(k, u.Count - k));
        return res;
    }

    string CreateTable(List<Tok> toks)
    {
        int k = 2;
        var nameToks = new List<Tok>();
        while (k < toks.Count && !toks[k].IsOp("(")) nameToks.Add(toks[k++]);
        bool temp = nameToks.Count > 0 && nameToks[^1].Text.StartsWith("#");
        int close = TSqlParser.MatchParenIn(toks, k);
        var sb = new StringBuilder(temp ? "CREATE TEMP TABLE " : "CREATE TABLE ");
        sb.Append(Range(nameToks, 0, nameToks.Count)).Append(" (");
        var elems = TSqlParser.SplitTopLevel(toks.GetRange(k + 1, close - k - 1), ",");
        sb.Append(string.Join(", ", elems.Where(e => e.Count > 0).Select(ColumnOrConstraint)));
        sb.Append(')');
        return sb.ToString();
    }

    static bool IsConstraintStart(Tok t) => t.Is("CONSTRAINT") || t.Is("PRIMARY") || t.Is("UNIQUE") || t.Is("FOREIGN") || t.Is("CHECK") || t.Is("INDEX");

    string ColumnOrConstraint(List<Tok> e)
    {
        e = DdlClean(e);
        if (IsConstraintStart(e[0])) return Range(e, 0, e.Count);
        int k = 1;
        // SQL Server supports computed columns (name AS expression), but this stub rejects any
        // column whose name is followed by AS.
        if (k < e.Count && e[k].Is("AS")) throw new TSqlException("The SQL Server stand-in does not support computed columns.");
        string type = MapType(e, ref k, castContext: false);
        var rest = e.GetRange(k, e.Count - k);
        if (rest.Any(x => x.Is("IDENTITY")) && (type.StartsWith("numeric") || type.StartsWith("tsql.")))
            type = type.StartsWith("tsql.tinyint") ? "smallint" : "bigint";
        return Name(e[0]) + " " + type + (rest.Count > 0 ? " " + Range(rest, 0, rest.Count) : "");
    }

    static List<Tok> DdlClean(List<Tok> e)
    {
        var r = new List<Tok>();
        for (int k = 0; k < e.Count; k++)
        {
            var x = e[k];
            if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL") || x.Is("ASC") || x.Is("DESC")) continue;
            // A COLLATE clause and its collation name are dropped, so the column takes the
            // database's default collation, unlike SQL Server, which applies the named collation
            // to comparisons and sorting.
            if (x.Is("COLLATE")) { k++; continue; }
            if (x.Is("ON") && k + 1 < e.Count && (e[k + 1].Kind == TokKind.QuotedIdent || e[k + 1].Is("PRIMARY")) && !(k + 2 < e.Count && e[k + 2].Is("KEY"))) { k++; continue; }
            if (x.Is("TEXTIMAGE_ON")) { k++; continue; }
            if (x.Is("WITH") && k + 1 < e.Count && e[k + 1].IsOp("(")) { k = TSqlParser.MatchParenIn(e, k + 1); continue; }
            if ((x.Is("NOT") && k + 2 < e.Count && e[k + 1].Is("FOR") && e[k + 2].Is("REPLICATION"))) { k += 2; continue; }
            r.Add(x);
        }
        return r;
    }

    List<string> AlterTable(List<Tok> toks)
    {
        int k = 2;
        var name = new List<Tok>();
        while (k < toks.Count && !(toks[k].Kind == TokKind.Word && (toks[k].Is("ADD") || toks[k].Is("ALTER") || toks[k].Is("DROP") || toks[k].Is("WITH") || toks[k].Is("CHECK") || toks[k].Is("NOCHECK")))) name.Add(toks[k++]);
        string tn = Range(name, 0, name.Count);
        // WITH NOCHECK before ADD is skipped. SQL Server then leaves existing rows unvalidated,
        // while the emitted PostgreSQL ALTER TABLE still checks them when it adds a check or
        // foreign-key constraint.
        if (k < toks.Count && toks[k].Is("WITH")) k += 2; // WITH CHECK / WITH NOCHECK
        if (k >= toks.Count) return new();
        var verb = toks[k];
        // ALTER TABLE ... CHECK/NOCHECK CONSTRAINT yields no statement here, so constraints stay
        // enforced as they were, unlike SQL Server, where NOCHECK stops enforcement of the named
        // constraints.
        if (verb.Is("CHECK") || verb.Is("NOCHECK")) return new(); // enabling constraints: nothing to do
        if (verb.Is("ADD"))
        {
            var elems = TSqlParser.SplitTopLevel(toks.GetRange(k + 1, toks.Count - k - 1), ",");
            var parts = new List<string>();
            foreach (var raw in elems)
            {
                var e = DdlClean(raw);
                if (e.Count == 0) continue;
                int forIdx = e.FindIndex(x => x.Is("FOR"));
                if (e[0].Is("CONSTRAINT") && e.Count > 2 && e[2].Is("DEFAULT") && forIdx > 0)
                {
                    var def = e.GetRange(3, forIdx - 3);
                    parts.Add("ALTER COLUMN " + Name(e[forIdx + 1]) + " SET DEFAULT " + Range(def, 0, def.Count));
                }
                else if (IsConstraintStart(e[0])) parts.Add("ADD " + Range(e, 0, e.Count));
                else parts.Add("ADD " + ColumnOrConstraint(e));
            }
            return new() { "ALTER TABLE " + tn + " " + string.Join(", ", parts) };
        }
        if (verb.Is("ALTER") && k + 1 < toks.Count && toks[k + 1].Is("COLUMN"))
        {
            var e = DdlClean(toks.GetRange(k + 2, toks.Count - k - 2));
            int j = 1;
            string type = MapType(e, ref j, castContext: false);
            var res = "ALTER TABLE " + tn + " ALTER COLUMN " + Name(e[0]) + " TYPE " + type;
            var rest = e.Skip(j).Select(x => x.Up).ToList();
            if (rest.Count >= 2 && rest[0] == "NOT" && rest[1] == "NULL") res += ", ALTER COLUMN " + Name(e[0]) + " SET NOT NULL";
            else if (rest.Count >= 1 && rest[0] == "NULL") res += ", ALTER COLUMN " + Name(e[0]) + " DROP NOT NULL";
            return new() { res };
        }
        if (verb.Is("DROP"))
        {
            var elems = TSqlParser.SplitTopLevel(toks.GetRange(k + 1, toks.Count - k - 1), ",");
            var parts = new List<string>();
            string kind = "";
            foreach (var e in elems)
            {
                var list = e;
                if (list.Count > 0 && (list[0].Is("COLUMN") || list[0].Is("CONSTRAINT"))) { kind = list[0].Up + " "; list = list.GetRange(1, list.Count - 1); }
                parts.Add("DROP " + kind + Range(list, 0, list.Count));
            }
            return new() { "ALTER TABLE " + tn + " " + string.Join(", ", parts) };
        }
        return new() { Range(toks, 0, toks.Count) };
    }

    // ------------------------------------------------------------------ types

    public static string MapTypeTokens(List<Tok> type, bool castContext)
    {
        int k = 0;
        return MapType(type, ref k, castContext);
    }

    public static string MapType(List<Tok> e, ref int k, bool castContext)
    {
        var nameTok = e[k++];
        string name = nameTok.Text.ToLowerInvariant();
        if (name == "dbo" && k < e.Count && e[k].IsOp(".")) { k++; nameTok = e[k++]; name = nameTok.Text.ToLowerInvariant(); }
        string args = null, a1 = null, a2 = null;
        if (k < e.Count && e[k].IsOp("("))
        {
            int close = TSqlParser.MatchParenIn(e, k);
            var inner = e.GetRange(k + 1, close - k - 1);
            var parts = TSqlParser.SplitTopLevel(inner, ",");
            a1 = parts.Count > 0 ? string.Concat(parts[0].Select(x => x.Text)) : null;
            a2 = parts.Count > 1 ? string.Concat(parts[1].Select(x => x.Text)) : null;
            args = a1 + (a2 != null ? "," + a2 : "");
            k = close + 1;
        }
        if (name == "double" && k < e.Count && e[k].Is("PRECISION")) { k++; return "double precision"; }
        bool max = a1 != null && a1.Equals("max", StringComparison.OrdinalIgnoreCase);
        switch (name)
        {
            case "int": case "integer": return "integer";
            case "bigint": return "bigint";
            case "smallint": return "smallint";
            case "tinyint": return castContext ? "smallint" : "tsql.tinyint";
            case "bit": return castContext ? "boolean" : "tsql.bit";
            case "decimal": case "numeric": case "dec":
                if (a1 == null) return castContext ? "numeric(18,0)" : "numeric(18,0)";
                return "numeric(" + a1 + "," + (a2 ?? "0") + ")";
            case "money": return castContext ? "numeric(19,4)" : "tsql.money";
            case "smallmoney": return "numeric(10,4)";
            case "float":
                if (a1 != null && int.TryParse(a1, out var fp) && fp <= 24) return "real";
                return "double precision";
            case "real": return "real";
            case "datetime": return castContext ? "timestamp(3)" : "tsql.datetime";
            case "smalldatetime": return "timestamp(0)";
            case "datetime2":
                // SQL Server's datetime2 allows up to 7 fractional digits and defaults to 7. Here
                // the precision is capped at 6, and a bare datetime2 maps to timestamp, so values
                // keep microseconds at most: datetime2(7) gives timestamp(6).
                if (a1 != null && int.TryParse(a1, out var dp)) return "timestamp(" + Math.Min(dp, 6) + ")";
                return "timestamp";
            case "date": return "date";
            case "time":
                if (a1 != null && int.TryParse(a1, out var tp)) return "time(" + Math.Min(tp, 6) + ")";
                return "time";
            case "datetimeoffset": return "timestamptz";
            case "char": case "nchar": case "character":
                if (castContext && a1 == null) return "varchar(30)";
                return "char(" + (a1 ?? "1") + ")";
            case "varchar": case "nvarchar":
                if (max || a1 == null) return castContext && a1 == null ? "varchar(30)" : (max ? "text" : "varchar(1)");
                return "varchar(" + a1 + ")";
            case "text": case "ntext": case "sql_variant": return "text";
            case "sysname": return "varchar(128)";
            // SQL Server fills a rowversion (or timestamp) column automatically on every insert
            // and update. Here it becomes a plain bytea column that nothing fills.
            case "binary": case "varbinary": case "image": case "rowversion": return "bytea";
            case "timestamp": return castContext ? "timestamp" : "bytea";
            case "uniqueidentifier": return "uuid";
            case "xml": return "xml";
            default:
                return Name(nameTok) + (args != null ? "(" + args + ")" : "");
        }
    }

    public static bool IsCharType(List<Tok> type) =>
        type.Count > 0 && type[0].Kind is TokKind.Word or TokKind.QuotedIdent &&
        type[0].Text.ToLowerInvariant() is "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "sysname";

    // ------------------------------------------------------------------ names

    public static string Name(Tok t)
    {
        if (t.Kind == TokKind.QuotedIdent) return "\"" + t.Text.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        if (t.Kind == TokKind.Word && t.Text.StartsWith("#")) return "\"" + t.Text.ToLowerInvariant() + "\"";
        if (t.Kind == TokKind.Word && PgOnlyReserved.Contains(t.Text)) return "\"" + t.Text.ToLowerInvariant() + "\"";
        return t.Text;
    }

    static string Quote(string s) => "'" + s.Replace("'", "''") + "'";

    // ------------------------------------------------------------------ expressions

    sealed class Scope
    {
        public string Limit;
        public bool SelectList;
    }

    /// <summary>Translates toks[s..e) as one scope (a statement, or the inside of parentheses).</summary>
    public string Range(List<Tok> toks, int s, int e)
    {
        var sc = new Scope();
        var outp = new List<string>();
        AliasAssignments(toks, s, e);
        var concat = ConcatPlusSet(toks, s, e);
        for (int k = s; k < e; k++)
        {
            var x = toks[k];
            Tok next = k + 1 < e ? toks[k + 1] : null;
            switch (x.Kind)
            {
                case TokKind.String:
                    outp.Add(Quote(x.Text));
                    break;
                case TokKind.Number:
                    outp.Add(x.Text);
                    break;
                case TokKind.Dollar:
                    outp.Add(x.Text);
                    break;
                case TokKind.Hex:
                    outp.Add("'\\x" + x.Text + "'::bytea");
                    break;
                case TokKind.Variable:
                    outp.Add(binder.Bind(x.Text));
                    break;
                case TokKind.QuotedIdent:
                    if (x.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && next != null && next.IsOp(".")) { k++; break; }
                    if (next != null && next.IsOp("(") && k + 2 < e && !IsKeywordBeforeParen(x))
                    {
                        int close = TSqlParser.MatchParenIn(toks, k + 1);
                        outp.Add(Function(x, toks, k + 1, close, out int end));
                        k = end;
                        break;
                    }
                    if (sc.SelectList) binder.NoteName(x.Text);
                    outp.Add(Name(x));
                    break;
                case TokKind.Op:
                    if (x.Text == "(")
                    {
                        int close = TSqlParser.MatchParenIn(toks, k);
                        var inner = toks.GetRange(k + 1, close - k - 1);
                        if (inner.Count > 0 && inner.All(t => (t.Kind == TokKind.Word && Hints.Contains(t.Text)) || t.IsOp(",")) && k > s && (toks[k - 1].Kind is TokKind.Word or TokKind.QuotedIdent))
                        { k = close; break; } // (NOLOCK)
                        outp.Add("(" + Range(toks, k + 1, close) + ")");
                        k = close;
                        break;
                    }
                    if (x.Text == "+" && concat.Contains(k)) { outp.Add("||"); break; }
                    if (x.Text == "!<") { outp.Add(">="); break; }
                    if (x.Text == "!>") { outp.Add("<="); break; }
                    if (x.Text == "^") { outp.Add("#"); break; }
                    if (x.Text == "," && sc.SelectList) { outp.Add(","); break; }
                    outp.Add(x.Text);
                    break;
                case TokKind.Word:
                    k = Word(toks, k, e, sc, outp);
                    break;
            }
        }
        var sb = new StringBuilder();
        foreach (var piece in outp)
        {
            if (piece.Length == 0) continue;
            if (sb.Length > 0 && !(piece is "," or ")" or "." or "::") && !(sb[^1] is '(' or '.' ) && !sb.ToString().EndsWith("::")) sb.Append(' ');
            sb.Append(piece);
        }
        if (sc.Limit != null) sb.Append(" LIMIT ").Append(sc.Limit);
        return sb.ToString();
    }

    /// <summary>
    /// The select-list form "name = expr" becomes "expr AS name" (in place, same token count), for the
    /// SELECTs of this scope (subqueries are scopes of their own).
    /// </summary>
    static void AliasAssignments(List<Tok> toks, int s, int e)
    {
        for (int k = s, depth = 0; k < e; k++)
        {
            if (toks[k].IsOp("(")) depth++;
            else if (toks[k].IsOp(")")) depth--;
            if (depth != 0 || !toks[k].Is("SELECT")) continue;
            int j = k + 1;
            if (j < e && (toks[j].Is("DISTINCT") || toks[j].Is("ALL"))) j++;
            if (j < e && toks[j].Is("TOP")) j = j + 1 < e && toks[j + 1].IsOp("(") ? TSqlParser.MatchParenIn(toks, j + 1) + 1 : j + 2;
            for (int item = j, d = 0; j <= e; j++)
            {
                if (j < e && toks[j].IsOp("(")) { d++; continue; }
                if (j < e && toks[j].IsOp(")") && d > 0) { d--; continue; }
                bool end = j == e || (d == 0 && (toks[j].IsOp(",") || toks[j].IsOp(")") || toks[j].Kind == TokKind.Word && toks[j].Up is "FROM" or "INTO" or "WHERE"
                    or "UNION" or "EXCEPT" or "INTERSECT" or "ORDER" or "GROUP" or "HAVING" or "OPTION" or "FOR"));
                if (!end) continue;
                if (j - item > 2 && toks[item].Kind is TokKind.Word or TokKind.QuotedIdent && toks[item + 1].IsOp("="))
                {
                    var name = toks[item];
                    toks.RemoveRange(item, 2);
                    toks.InsertRange(j - 2, new[] { new Tok(TokKind.Word, "AS", name.Pos), name });
                }
                if (j == e || !toks[j].IsOp(",")) break;
                item = j + 1;
            }
            k = j - 1;
        }
    }

    static bool IsHintList(List<Tok> toks, int open)
    {
        int close = TSqlParser.MatchParenIn(toks, open);
        if (close == open + 1) return false;
        for (int j = open + 1; j < close; j++)
            if (!((toks[j].Kind == TokKind.Word && Hints.Contains(toks[j].Text)) || toks[j].IsOp(","))) return false;
        return true;
    }

    static bool IsKeywordBeforeParen(Tok t) => t.Kind == TokKind.Word && t.Up is "IN" or "EXISTS" or "VALUES" or "AS" or "AND" or "OR" or "NOT" or "ON" or "OVER" or "INTO" or "FROM" or "WHERE" or "SELECT" or "JOIN" or "WHEN" or "THEN" or "ELSE" or "IS" or "BY" or "KEY" or "UNIQUE" or "CHECK" or "REFERENCES" or "TABLE" or "ALL" or "ANY" or "SOME" or "UNION" or "USING" or "DEFAULT" or "INCLUDE" or "WITH" or "RETURN" or "IF" or "CASE" or "LIKE" or "BETWEEN" or "DISTINCT" or "SET" or "UPDATE" or "TOP" or "EXCEPT" or "INTERSECT" or "HAVING" or "OUTPUT";

    int Word(List<Tok> toks, int k, int e, Scope sc, List<string> outp)
    {
        var x = toks[k];
        Tok next = k + 1 < e ? toks[k + 1] : null;
        string up = x.Up;

        // dbo. prefix, db.dbo. prefix, db..name
        if (next != null && next.IsOp("."))
        {
            if (up == "DBO") return k + 1;
            if (k + 2 < e && (toks[k + 2].Is("dbo") || (toks[k + 2].Kind == TokKind.QuotedIdent && toks[k + 2].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase))) && k + 3 < e && toks[k + 3].IsOp("."))
                return k + 3;
            if (k + 2 < e && toks[k + 2].IsOp(".")) return k + 2;
        }
        if (next != null && next.IsOp("(") && up != "WITH" && IsHintList(toks, k + 1))
        {
            outp.Add(Name(x)); // table (NOLOCK)
            return TSqlParser.MatchParenIn(toks, k + 1);
        }
        if (next != null && next.IsOp("(") && !IsKeywordBeforeParen(x) && up != "IDENTITY")
        {
            int close = TSqlParser.MatchParenIn(toks, k + 1);
            outp.Add(Function(x, toks, k + 1, close, out int end));
            return end;
        }
        switch (up)
        {
            case "SELECT":
                sc.SelectList = true;
                outp.Add("SELECT");
                int j = k + 1;
                if (j < e && (toks[j].Is("DISTINCT") || toks[j].Is("ALL"))) { outp.Add(toks[j].Up); j++; }
                if (j < e && toks[j].Is("TOP"))
                {
                    j++;
                    string lim;
                    if (toks[j].IsOp("("))
                    {
                        int close = TSqlParser.MatchParenIn(toks, j);
                        lim = "(" + Range(toks, j + 1, close) + ")";
                        j = close + 1;
                    }
                    else { lim = toks[j].Kind == TokKind.Variable ? binder.Bind(toks[j].Text) : toks[j].Text; j++; }
                    bool percent = false;
                    if (j < e && toks[j].Is("PERCENT")) { percent = true; j++; }
                    // WITH TIES is skipped, so only n rows come back. SQL Server also returns any
                    // further rows that tie with the last one on the ORDER BY values.
                    if (j + 1 < e && toks[j].Is("WITH") && toks[j + 1].Is("TIES")) j += 2;
                    if (!percent) sc.Limit = lim;
                    else if (lim.Trim('(', ')') != "100") throw new TSqlException("The SQL Server stand-in supports TOP n PERCENT only for 100 PERCENT.");
                }
                return j - 1;
            case "FROM": case "WHERE": case "GROUP": case "ORDER": case "HAVING": case "ON": case "JOIN": case "SET":
            case "VALUES": case "UNION": case "EXCEPT": case "INTERSECT":
                sc.SelectList = false;
                outp.Add(up);
                return k;
            case "INTO":
                sc.SelectList = false;
                outp.Add("INTO");
                if (next != null && next.Kind == TokKind.Word && next.Text.StartsWith("#") && k > 0 && !toks[k - 1].Is("INSERT"))
                    outp.Add("TEMP");
                return k;
            case "TOP":
                // Reached for any TOP not consumed right after SELECT. SQL Server also accepts TOP
                // in INSERT, UPDATE and DELETE, but this stub throws.
                throw new TSqlException("The SQL Server stand-in supports TOP only in SELECT.");
            case "WITH":
                if (next != null && next.IsOp("("))
                {
                    int close = TSqlParser.MatchParenIn(toks, k + 1);
                    var inner = toks.GetRange(k + 2, close - k - 2);
                    if (inner.Count > 0 && ((inner[0].Kind == TokKind.Word && Hints.Contains(inner[0].Text)) || (inner.Count > 1 && inner[1].IsOp("="))))
                        return close;
                }
                outp.Add("WITH");
                return k;
            case "LIKE":
                // ILIKE always compares without regard to case. In SQL Server, LIKE follows the
                // collation of its operands, so under a case-sensitive collation 'A' LIKE 'a' is
                // false there but true here.
                outp.Add("ILIKE");
                return k;
            case "CURRENT_TIMESTAMP":
                outp.Add("LOCALTIMESTAMP");
                return k;
            case "AS":
                outp.Add("AS");
                if (sc.SelectList && next != null && (next.Kind == TokKind.QuotedIdent || next.Kind == TokKind.String || (next.Kind == TokKind.Word && !next.Is("SELECT") && !next.Is("WITH"))))
                {
                    binder.NoteName(next.Text);
                    outp.Add("\"" + next.Text.ToLowerInvariant().Replace("\"", "\"\"") + "\"");
                    return k + 1;
                }
                return k;
            case "IDENTITY":
            {
                string seed = "1", inc = "1";
                int end = k;
                if (next != null && next.IsOp("("))
                {
                    int close = TSqlParser.MatchParenIn(toks, k + 1);
                    var parts = TSqlParser.SplitTopLevel(toks.GetRange(k + 2, close - k - 2), ",");
                    if (parts.Count >= 1) seed = string.Concat(parts[0].Select(t => t.Text));
                    if (parts.Count >= 2) inc = string.Concat(parts[1].Select(t => t.Text));
                    end = close;
                }
                outp.Add("GENERATED BY DEFAULT AS IDENTITY (START WITH " + seed + " INCREMENT BY " + inc + ")");
                return end;
            }
            case "CLUSTERED": case "NONCLUSTERED":
                return k;
            case "COLLATE":
                return k + 1;
        }
        if (x.Text.StartsWith("#")) { outp.Add(Name(x)); return k; }
        if (sc.SelectList) binder.NoteName(x.Text);
        outp.Add(Name(x));
        return k;
    }

    // ------------------------------------------------------------------ functions

    static string DatePart(List<Tok> arg)
    {
        string p = string.Concat(arg.Select(t => t.Text)).Trim('\'').ToLowerInvariant();
        return p switch
        {
            "year" or "yy" or "yyyy" => "year",
            "quarter" or "qq" or "q" => "quarter",
            "month" or "mm" or "m" => "month",
            "dayofyear" or "dy" or "y" => "dayofyear",
            "day" or "dd" or "d" => "day",
            "week" or "wk" or "ww" => "week",
            "weekday" or "dw" or "w" => "weekday",
            "hour" or "hh" => "hour",
            "minute" or "mi" or "n" => "minute",
            "second" or "ss" or "s" => "second",
            "millisecond" or "ms" => "millisecond",
            _ => throw new TSqlException("'" + p + "' is not a recognized datepart option.", 155)
        };
    }

    string Function(Tok nameTok, List<Tok> toks, int open, int close, out int end)
    {
        end = close;
        var argToks = TSqlParser.SplitTopLevel(toks.GetRange(open + 1, close - open - 1), ",");
        if (argToks.Count == 1 && argToks[0].Count == 0) argToks.Clear();
        List<string> A() => argToks.Select(a => Range(a, 0, a.Count)).ToList();
        string name = nameTok.Kind == TokKind.Word ? nameTok.Up : "";
        switch (name)
        {
            case "ISNULL": return "COALESCE(" + string.Join(", ", A()) + ")";
            case "GETDATE": case "SYSDATETIME": return "LOCALTIMESTAMP";
            case "GETUTCDATE": case "SYSUTCDATETIME": return "(now() AT TIME ZONE 'utc')";
            case "DATEADD": return "tsql.dateadd('" + DatePart(argToks[0]) + "', " + Arg(argToks[1]) + ", " + Arg(argToks[2]) + ")";
            case "DATEDIFF": return "tsql.datediff('" + DatePart(argToks[0]) + "', " + Arg(argToks[1]) + ", " + Arg(argToks[2]) + ")";
            case "DATEPART": return "tsql.datepart('" + DatePart(argToks[0]) + "', " + Arg(argToks[1]) + ")";
            case "DATENAME": return "tsql.datename('" + DatePart(argToks[0]) + "', " + Arg(argToks[1]) + ")";
            case "YEAR": return "tsql.datepart('year', " + Arg(argToks[0]) + ")";
            case "MONTH": return "tsql.datepart('month', " + Arg(argToks[0]) + ")";
            case "DAY": return "tsql.datepart('day', " + Arg(argToks[0]) + ")";
            // TRY_CAST becomes a plain CAST. A failed conversion therefore raises an error on
            // PostgreSQL, unlike SQL Server, where TRY_CAST returns NULL.
            case "CAST": case "TRY_CAST":
            {
                var inner = toks.GetRange(open + 1, close - open - 1);
                int asIdx = FindTopLevel(inner, "AS");
                if (asIdx < 0) throw new TSqlException("Incorrect syntax near 'CAST'.", 102);
                var type = inner.GetRange(asIdx + 1, inner.Count - asIdx - 1);
                return "CAST(" + Range(inner, 0, asIdx) + " AS " + MapTypeTokens(type, castContext: true) + ")";
            }
            // TRY_CONVERT becomes a plain CAST or a convert_style call. A failed conversion
            // therefore raises an error instead of returning NULL as it does in SQL Server.
            case "CONVERT": case "TRY_CONVERT":
            {
                var type = argToks[0];
                string val = Arg(argToks[1]);
                string pgType = MapTypeTokens(type, castContext: true);
                if (argToks.Count >= 3 && IsCharType(type))
                {
                    int len = 30;
                    int tk = 1;
                    if (type.Count > 2 && type[1].IsOp("(") && int.TryParse(type[2].Text, out var l)) len = l;
                    _ = tk;
                    return "left(tsql.convert_style(" + val + ", " + Arg(argToks[2]) + "), " + len + ")";
                }
                return "CAST(" + val + " AS " + pgType + ")";
            }
            case "LEN": return "length(rtrim(CAST(" + Arg(argToks[0]) + " AS text)))";
            case "DATALENGTH": return "octet_length(" + Arg(argToks[0]) + ")";
            case "CHARINDEX":
                if (argToks.Count >= 3) return "tsql.charindex(" + Arg(argToks[0]) + ", " + Arg(argToks[1]) + ", " + Arg(argToks[2]) + ")";
                return "strpos(CAST(" + Arg(argToks[1]) + " AS text), " + Arg(argToks[0]) + ")";
            case "LEFT": return "left(CAST(" + Arg(argToks[0]) + " AS text), " + Arg(argToks[1]) + ")";
            case "RIGHT": return "right(CAST(" + Arg(argToks[0]) + " AS text), " + Arg(argToks[1]) + ")";
            case "SUBSTRING": return "substring(CAST(" + Arg(argToks[0]) + " AS text), " + Arg(argToks[1]) + ", " + Arg(argToks[2]) + ")";
            case "REPLICATE": return "repeat(" + Arg(argToks[0]) + ", " + Arg(argToks[1]) + ")";
            case "SPACE": return "repeat(' ', " + Arg(argToks[0]) + ")";
            case "CHAR": case "NCHAR": return "chr(" + Arg(argToks[0]) + ")";
            case "NEWID": return "gen_random_uuid()";
            // The argument is dropped, so IDENT_CURRENT('t') gives the same value as
            // SCOPE_IDENTITY(). SQL Server returns the last identity generated for the named table
            // in any session and scope.
            case "SCOPE_IDENTITY": case "IDENT_CURRENT": return "tsql.scope_identity()";
            case "ISNUMERIC": return "tsql.isnumeric(CAST(" + Arg(argToks[0]) + " AS text))";
            case "IIF": return "CASE WHEN " + Arg(argToks[0]) + " THEN " + Arg(argToks[1]) + " ELSE " + Arg(argToks[2]) + " END";
            case "OBJECT_ID": return "tsql.object_id(" + Arg(argToks[0]) + ")";
            case "SERVERPROPERTY": return "tsql.serverproperty(" + Arg(argToks[0]) + ")";
            // Any argument is ignored and the current database name is returned. SQL Server's
            // DB_NAME(id) names the database with that id.
            case "DB_NAME": return "current_database()";
            case "USER_NAME": case "SUSER_SNAME": case "SUSER_NAME": return "current_user";
            // Always the fixed text 'localhost', unlike SQL Server, which returns the client
            // workstation name.
            case "HOST_NAME": return "'localhost'";
            case "SQUARE": return "power(" + Arg(argToks[0]) + ", 2)";
            case "ATN2": return "atan2(" + string.Join(", ", A()) + ")";
            case "LOG": return argToks.Count == 1 ? "ln(" + Arg(argToks[0]) + ")" : "log(" + Arg(argToks[1]) + ", " + Arg(argToks[0]) + ")";
            case "LOG10": return "log(" + Arg(argToks[0]) + ")";
            case "STUFF": return "overlay(CAST(" + Arg(argToks[0]) + " AS text) placing " + Arg(argToks[3]) + " from " + Arg(argToks[1]) + " for " + Arg(argToks[2]) + ")";
            case "ROUND":
                if (argToks.Count >= 3) return "tsql.round_trunc(" + string.Join(", ", A()) + ")";
                break;
            case "ERROR_MESSAGE": return binder.Bind("@@ERROR_MESSAGE");
            case "ERROR_NUMBER": return binder.Bind("@@ERROR_NUMBER");
            // ERROR_SEVERITY, ERROR_STATE, ERROR_LINE and ERROR_PROCEDURE give the fixed values
            // 16, 1, 1 and NULL here, whatever error was caught. SQL Server reports the caught
            // error's own severity, state, line and procedure.
            case "ERROR_SEVERITY": return "16";
            case "ERROR_STATE": return "1";
            case "ERROR_LINE": return "1";
            case "ERROR_PROCEDURE": return "NULL";
            case "STR": return "tsql.str(" + string.Join(", ", A()) + ")";
            case "COUNT_BIG": name = "COUNT"; goto case "COUNT";
            case "COUNT":
            {
                string call = "count(" + Range(toks, open + 1, close) + ")";
                bool big = nameTok.Up == "COUNT_BIG";
                if (close + 2 < toks.Count && toks[close + 1].Is("OVER") && toks[close + 2].IsOp("("))
                {
                    int oc = TSqlParser.MatchParenIn(toks, close + 2);
                    call += " OVER (" + Range(toks, close + 3, oc) + ")";
                    end = oc;
                }
                return big ? call : "CAST(" + call + " AS integer)";
            }
        }
        return (nameTok.Kind == TokKind.QuotedIdent ? Name(nameTok) : nameTok.Text.ToLowerInvariant()) + "(" + string.Join(", ", A()) + ")";
    }

    string Arg(List<Tok> a) => Range(a, 0, a.Count);

    static int FindTopLevel(List<Tok> toks, string word)
    {
        int d = 0;
        for (int k = 0; k < toks.Count; k++)
        {
            if (toks[k].IsOp("(")) d++;
            else if (toks[k].IsOp(")")) d--;
            else if (d == 0 && toks[k].Is(word)) return k;
        }
        return -1;
    }

    // ------------------------------------------------------------------ '+' heuristic

    HashSet<int> ConcatPlusSet(List<Tok> toks, int s, int e)
    {
        var res = new HashSet<int>();
        var chainPlus = new List<int>();
        bool textual = false;
        void Flush()
        {
            if (textual) foreach (var p in chainPlus) res.Add(p);
            chainPlus.Clear();
            textual = false;
        }
        for (int k = s; k < e; k++)
        {
            var x = toks[k];
            if (x.IsOp("("))
            {
                int close = TSqlParser.MatchParenIn(toks, k);
                // a call: name(...) is one operand
                if (k > s && (toks[k - 1].Kind is TokKind.Word or TokKind.QuotedIdent))
                {
                    var fn = toks[k - 1];
                    if (IsTextualCall(fn, toks, k, close)) textual = true;
                }
                else if (ParenTextual(toks, k + 1, close)) textual = true;
                k = close;
                continue;
            }
            if (x.Kind == TokKind.Op)
            {
                if (x.Text == "+") { chainPlus.Add(k); continue; }
                if (x.Text is "-" or "*" or "/" or "%" or ".") continue;
                Flush();
                continue;
            }
            if (x.Kind == TokKind.String) { textual = true; continue; }
            if (x.Kind == TokKind.Variable) { if (binder.IsTextual(x.Text)) textual = true; continue; }
            if (x.Kind == TokKind.Word && ChainBreakWords.Contains(x.Text)) { Flush(); continue; }
        }
        Flush();
        return res;
    }

    bool ParenTextual(List<Tok> toks, int s, int e)
    {
        // a parenthesised operand is textual when its own top-level chain is
        if (e - s == 1 && toks[s].Kind == TokKind.String) return true;
        var inner = ConcatPlusSet(toks, s, e);
        if (inner.Count > 0) return true;
        for (int k = s; k < e; k++)
        {
            if (toks[k].IsOp("(")) { int c = TSqlParser.MatchParenIn(toks, k); if (k > s && IsTextualCall(toks[k - 1], toks, k, c)) return e - s == c - k + 2; k = c; }
        }
        return false;
    }

    bool IsTextualCall(Tok fn, List<Tok> toks, int open, int close)
    {
        if (fn.Kind != TokKind.Word) return false;
        string n = fn.Up;
        if (TextFuncs.Contains(n)) return true;
        var inner = toks.GetRange(open + 1, close - open - 1);
        if (n is "CAST" or "TRY_CAST")
        {
            int asIdx = FindTopLevel(inner, "AS");
            return asIdx >= 0 && IsCharType(inner.GetRange(asIdx + 1, inner.Count - asIdx - 1));
        }
        if (n is "CONVERT" or "TRY_CONVERT")
        {
            var args = TSqlParser.SplitTopLevel(inner, ",");
            return args.Count > 0 && IsCharType(args[0]);
        }
        if (n is "ISNULL" or "COALESCE")
        {
            var args = TSqlParser.SplitTopLevel(inner, ",");
            return args.Any(a => a.Count == 1 && (a[0].Kind == TokKind.String || (a[0].Kind == TokKind.Variable && binder.IsTextual(a[0].Text))));
        }
        return false;
    }
}
