// Stands in for SQL Server (which cannot run here): one client session. It runs T-SQL batches,
// RPC calls (sp_executesql, sp_prepexec, stored procedures) and transactions on one PostgreSQL
// connection, translating each statement with TSqlTranslator and returning PostgreSQL's own
// results and errors to the sink (TDS tokens, or the console in --apply mode).
using System.Collections.Concurrent;
using System.Data;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

/// <summary>
/// Each batch or RPC gets a fresh table of Var entries, then the statements parsed from its text
/// run in order through Run. SQL statements, IF conditions and variable expressions are translated
/// and sent to PostgreSQL through RunPg. Along the way a Binder turns each use of a variable into
/// its own numbered parameter. ReturnSignal unwinds a RETURN, and PgFailure carries a PostgreSQL
/// error with a SQL Server error number back to RunText, which reports it. Transaction count,
/// NOCOUNT, FMTONLY, IDENTITY_INSERT tables and savepoint names stay on the session between
/// batches, and Open must run first because it creates the connection.
/// </summary>
public sealed class Var
{
    public string Name;
    public ColInfo Type;
    public object Value;
    public bool Output;
    public int Ordinal = -1;   // RPC parameter ordinal for RETURNVALUE
}

sealed class ReturnSignal : Exception { public int Status; public ReturnSignal(int s) { Status = s; } }

sealed class PgFailure : Exception
{
    public int Number; public string Sql;
    public PgFailure(string msg, int number, string sql) : base(msg) { Number = number; Sql = sql; }
}

public sealed partial class PgSession : IDisposable
{
    readonly Settings settings;
    readonly string database;
    readonly int spid;
    NpgsqlConnection conn;
    volatile NpgsqlCommand current;

    // session state
    int tranCount;
    long txId;
    bool nocount, fmtOnly;
    long lastRowCount;
    int lastError;
    string lastErrorMessage = "";
    readonly HashSet<string> identityInsert = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<int, string> prepared = new();
    int nextHandle = 1;
    readonly HashSet<string> savepoints = new(StringComparer.OrdinalIgnoreCase);

    // variables of the current batch / RPC
    Dictionary<string, Var> vars = new(StringComparer.OrdinalIgnoreCase);

    public PgSession(Settings s, string db, int spid) { settings = s; database = db; this.spid = spid; }

    public string Database => database;


    public void Open()
    {
        var b = new NpgsqlConnectionStringBuilder(settings.PgConnection)
        {
            Database = database.ToLowerInvariant(),
            SearchPath = "public,tsql,sys,pg_catalog",
            ApplicationName = "sqlserver-standin",
            Enlist = false,
            IncludeErrorDetail = true,
        };
        conn = new NpgsqlConnection(b.ConnectionString);
        conn.Open();
        InstallHelpers(); // one cheap version check when helpers are current
    }

    void InstallHelpers()
    {
        int have = 0;
        try
        {
            using var c = new NpgsqlCommand("SELECT tsql.version()", conn);
            have = Convert.ToInt32(c.ExecuteScalar());
        }
        catch (PostgresException) { }
        if (have == PgHelpers.Version) return;
        using var tx = conn.BeginTransaction();
        using (var l = new NpgsqlCommand("SELECT pg_advisory_xact_lock(1433001)", conn, tx)) l.ExecuteNonQuery();
        using (var c = new NpgsqlCommand(PgHelpers.Script, conn, tx)) c.ExecuteNonQuery();
        tx.Commit();
        Log.Write($"installed helper schema tsql v{PgHelpers.Version} in database {database}");
        DomainCache.Invalidate(database);
    }

    public void Dispose()
    {
        try { if (tranCount > 0) Exec("ROLLBACK"); } catch { }
        conn?.Dispose();
    }

    public void Cancel()
    {
        try { current?.Cancel(); } catch { }
    }

    public void Reset()
    {
        if (settings.Trace) Log.Write($"spid {spid}: reset connection (open transaction: {tranCount > 0})");
        try { if (tranCount > 0) Exec("ROLLBACK"); } catch { }
        tranCount = 0;
        nocount = false; fmtOnly = false;
        identityInsert.Clear(); prepared.Clear(); savepoints.Clear();
        try { Exec("DISCARD TEMP"); } catch { }
    }

    void Exec(string sql)
    {
        using var c = new NpgsqlCommand(sql, conn);
        c.ExecuteNonQuery();
    }

    byte[] TxDescriptor => BitConverter.GetBytes(txId);

    // ================================================================== batches

    sealed class Ctx
    {
        public ISink Sink;
        public bool InProc;
        public bool AnyDone;
        public int ReturnStatus;
    }

    public void ExecuteBatch(string text, ISink sink)
    {
        vars = new(StringComparer.OrdinalIgnoreCase);
        var ctx = new Ctx { Sink = sink, InProc = false };
        bool failed = RunText(text, ctx);
        FinishIdentityInsert();
        if (!ctx.AnyDone || failed) sink.Done(DoneKind.Done, false, 0, 0, failed);
    }

    /// <summary>Runs the statements of a text; returns true when it stopped on an error (already sent).</summary>
    bool RunText(string text, Ctx ctx)
    {
        try
        {
            var stmts = new TSqlParser(TSqlLexer.Lex(text)).ParseAll();
            foreach (var s in stmts) Run(s, ctx);
            return false;
        }
        catch (ReturnSignal r) { ctx.ReturnStatus = r.Status; return false; }
        catch (Exception ex) when (ex is TSqlException or PgFailure or PostgresException or NpgsqlException or InvalidCastException or FormatException or OverflowException or ArgumentException)
        {
            // Any reported error ends the rest of the text here. SQL Server keeps running the
            // following statements of a batch after many statement-level errors, such as a
            // duplicate key (2627) or a constraint conflict (547).
            ReportError(ex, ctx);
            return true;
        }
    }

    void ReportError(Exception ex, Ctx ctx)
    {
        int number = ex switch { TSqlException t => t.Number, PgFailure p => p.Number, _ => 50000 };
        string msg = ex.Message;
        if (ex is NpgsqlException ne && ne is not PostgresException && ne.InnerException != null) msg = ne.Message + " " + ne.InnerException.Message;
        lastError = number; lastErrorMessage = msg;
        if (settings.Trace || ex is not PgFailure) Log.Write($"spid {spid}: error {number}: {msg}" + (ex is PgFailure pf ? "\n   sql: " + pf.Sql : ""));
        ctx.Sink.Error(number, msg);
        if (ex is PgFailure && tranCount == 0 && !ConnUsable()) { }
    }

    bool ConnUsable() => conn.FullState == ConnectionState.Open;

    void Run(Stmt s, Ctx ctx)
    {
        switch (s)
        {
            case SqlStmt q: ExecSql(q.Toks, ctx); break;
            case BlockStmt b: foreach (var x in b.Body) Run(x, ctx); break;
            case IfStmt i:
                if (EvalCondition(i.Cond)) { if (i.Then != null) Run(i.Then, ctx); }
                else if (i.Else != null) Run(i.Else, ctx);
                break;
            case TryStmt t:
                try { Run(t.Try, ctx); }
                catch (Exception ex) when (ex is TSqlException or PgFailure or PostgresException)
                {
                    lastError = ex is PgFailure pf ? pf.Number : ex is TSqlException te ? te.Number : 50000;
                    lastErrorMessage = ex.Message;
                    Run(t.Catch, ctx);
                }
                break;
            case TranStmt t: Tran(t, ctx); break;
            case DeclareStmt d:
                foreach (var (name, type, init) in d.Vars)
                {
                    var v = new Var { Name = name, Type = TypeOfDeclared(type) };
                    vars[name] = v;
                    if (init != null) v.Value = EvalScalar(init, v.Type);
                }
                break;
            case SetVarStmt sv:
            {
                var v = GetVar(sv.Name);
                var expr = sv.Expr;
                if (sv.Op != "=")
                {
                    // @x += e  ->  @x + (e)
                    var l = new List<Tok> { new(TokKind.Variable, sv.Name, 0), new(TokKind.Op, sv.Op[..1], 0), new(TokKind.Op, "(", 0) };
                    l.AddRange(expr); l.Add(new Tok(TokKind.Op, ")", 0));
                    expr = l;
                }
                v.Value = EvalScalar(expr, v.Type);
                break;
            }
            case SetOptionStmt so: SetOption(so.Toks, ctx); break;
            case ExecStmt e: ExecProcStmt(e, ctx); break;
            case ReturnStmt r:
                throw new ReturnSignal(r.Expr == null ? 0 : Convert.ToInt32(EvalScalar(r.Expr, new ColInfo { Kind = ColKind.Int })));
            case PrintStmt p:
                ctx.Sink.Info(0, TdsCodec.ToText(EvalScalar(p.Expr, new ColInfo { Kind = ColKind.NVarChar }) ?? ""));
                break;
            case RaiseStmt r: Raise(r, ctx); break;
            case UseStmt u:
                // SQL Server would switch the session to the named database, but this stub only
                // accepts USE of the database it was opened on and raises 911 for any other.
                if (!u.Db.Equals(database, StringComparison.OrdinalIgnoreCase))
                    throw new TSqlException($"The SQL Server stand-in cannot switch database to '{u.Db}' inside a session.", 911);
                break;
        }
    }

    Var GetVar(string name)
    {
        if (!vars.TryGetValue(name, out var v)) throw new TSqlException($"Must declare the scalar variable \"{name}\".", 137);
        return v;
    }

    static ColInfo TypeOfDeclared(List<Tok> type)
    {
        string n = type[0].Text.ToLowerInvariant();
        var c = new ColInfo();
        int a1 = -1, a2 = 0;
        if (type.Count > 2 && type[1].IsOp("("))
        {
            if (type[2].Is("MAX")) a1 = -1; else int.TryParse(type[2].Text, out a1);
            if (type.Count > 4 && type[3].IsOp(",")) int.TryParse(type[4].Text, out a2);
        }
        switch (n)
        {
            case "int": case "integer": c.Kind = ColKind.Int; break;
            case "bigint": c.Kind = ColKind.BigInt; break;
            case "smallint": c.Kind = ColKind.SmallInt; break;
            case "tinyint": c.Kind = ColKind.TinyInt; break;
            case "bit": c.Kind = ColKind.Bit; break;
            case "decimal": case "numeric": c.Kind = ColKind.Decimal; c.Precision = (byte)(a1 > 0 ? a1 : 18); c.Scale = (byte)a2; break;
            case "money": case "smallmoney": c.Kind = ColKind.Money; break;
            case "float": c.Kind = ColKind.Float; break;
            case "real": c.Kind = ColKind.Real; break;
            // Both names give the same timestamp type here, so a smalldatetime value keeps its
            // seconds and a datetime value keeps microseconds. SQL Server rounds smalldatetime to
            // the minute and datetime to steps of about three milliseconds.
            case "datetime": case "smalldatetime": c.Kind = ColKind.DateTime; break;
            case "datetime2": c.Kind = ColKind.DateTime2; break;
            case "date": c.Kind = ColKind.Date; break;
            case "time": c.Kind = ColKind.Time; break;
            case "datetimeoffset": c.Kind = ColKind.DateTimeOffset; break;
            case "uniqueidentifier": c.Kind = ColKind.Guid; break;
            case "varbinary": case "binary": case "image": c.Kind = ColKind.VarBinary; c.MaxLen = a1; break;
            default: c.Kind = ColKind.NVarChar; c.MaxLen = n is "char" or "nchar" or "varchar" or "nvarchar" ? (type.Count > 1 ? a1 : (n.Contains("var") ? 1 : 1)) : -1; break;
        }
        return c;
    }

    static string PgTypeOf(ColInfo c) => c.Kind switch
    {
        ColKind.Bit => "boolean",
        ColKind.TinyInt or ColKind.SmallInt => "smallint",
        ColKind.Int => "integer",
        ColKind.BigInt => "bigint",
        ColKind.Decimal => $"numeric({c.Precision},{c.Scale})",
        ColKind.Money => "numeric(19,4)",
        ColKind.Float => "double precision",
        ColKind.Real => "real",
        ColKind.DateTime or ColKind.DateTime2 => "timestamp",
        ColKind.Date => "date",
        ColKind.Time => "time",
        ColKind.DateTimeOffset => "timestamptz",
        ColKind.Guid => "uuid",
        ColKind.VarBinary => "bytea",
        _ => c.MaxLen > 0 ? $"varchar({c.MaxLen})" : "text",
    };

    static object Coerce(object v, ColInfo c)
    {
        if (v == null || v is DBNull) return null;
        try
        {
            return c.Kind switch
            {
                ColKind.Bit => TdsCodec.ToBool(v),
                ColKind.TinyInt => Convert.ToByte(v),
                ColKind.SmallInt => Convert.ToInt16(v),
                ColKind.Int => Convert.ToInt32(v),
                ColKind.BigInt => Convert.ToInt64(v),
                ColKind.Decimal or ColKind.Money => Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture),
                ColKind.Float => Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture),
                ColKind.Real => Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture),
                ColKind.DateTime or ColKind.DateTime2 or ColKind.Date => TdsCodec.ToDateTime(v),
                ColKind.Guid => v is Guid ? v : Guid.Parse(v.ToString()),
                ColKind.NVarChar => TdsCodec.ToText(v),
                _ => v
            };
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
        {
            throw new TSqlException($"Conversion failed when converting the value '{v}' to data type {c.Kind.ToString().ToLowerInvariant()}.", 245);
        }
    }

    // ================================================================== binding

    sealed class Binder : IBinder
    {
        readonly PgSession s;
        public readonly List<Var> Used = new();
        public Binder(PgSession s) { this.s = s; }

        public string Bind(string name)
        {
            if (name.StartsWith("@@"))
            {
                switch (name.ToUpperInvariant())
                {
                    case "@@ROWCOUNT": return s.lastRowCount.ToString();
                    // Here @@ERROR keeps the last error number until a later statement succeeds in
                    // RunPg or another error replaces it. SQL Server resets @@ERROR after every
                    // statement, including SET, DECLARE and IF.
                    case "@@ERROR": return s.lastError.ToString();
                    case "@@TRANCOUNT": return s.tranCount.ToString();
                    case "@@IDENTITY": return "tsql.scope_identity()";
                    case "@@SPID": return s.spid.ToString();
                    // The version and server name are fixed strings in this stub, while SQL Server
                    // reports its real build and configured instance name.
                    case "@@VERSION": return "'Microsoft SQL Server 2012 (SP4) - 11.0.7001.0 (stand-in over PostgreSQL)'";
                    case "@@SERVERNAME": return "'localhost'";
                    // @@FETCH_STATUS is always -1 here, where SQL Server gives the result of the
                    // last cursor fetch. @@DATEFIRST stays 7 because SET DATEFIRST is ignored,
                    // although SQL Server reflects it.
                    case "@@FETCH_STATUS": return "-1";
                    case "@@DATEFIRST": return "7";
                    case "@@LANGID": return "0";
                    case "@@LANGUAGE": return "'us_english'";
                    case "@@MAX_PRECISION": return "38";
                    case "@@ERROR_MESSAGE": return "'" + s.lastErrorMessage.Replace("'", "''") + "'";
                    case "@@ERROR_NUMBER": return s.lastError.ToString();
                    default: throw new TSqlException($"The SQL Server stand-in does not know {name}.", 137);
                }
            }
            // Each use gets its own $n, so that PostgreSQL deduces a type per use (as SQL Server converts per use)
            Used.Add(s.GetVar(name));
            return "$" + Used.Count;
        }

        public readonly Dictionary<string, string> Names = new(StringComparer.Ordinal);
        public void NoteName(string original)
        {
            var low = original.ToLowerInvariant();
            if (low != original && !Names.ContainsKey(low)) Names[low] = original;
        }

        public bool IsTextual(string name) => !name.StartsWith("@@") && s.vars.TryGetValue(name, out var v) && v.Type.Kind == ColKind.NVarChar;

        public NpgsqlParameter[] Build(bool unknown)
        {
            return Used.Select(v => MakeParam(v, unknown)).ToArray();
        }
    }

    static NpgsqlParameter MakeParam(Var v, bool unknown)
    {
        var val = v.Value;
        var p = new NpgsqlParameter();
        if (unknown)
        {
            // the retry leaves every type, a NULL's too, for PostgreSQL to infer from the statement
            p.NpgsqlDbType = NpgsqlDbType.Unknown;
            p.Value = val switch
            {
                null => DBNull.Value,
                bool b => b ? "1" : "0",
                DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture),
                DateTimeOffset o => o.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", System.Globalization.CultureInfo.InvariantCulture),
                byte[] bytes => "\\x" + Convert.ToHexString(bytes),
                _ => TdsCodec.ToText(val)
            };
            return p;
        }
        switch (v.Type.Kind)
        {
            case ColKind.Bit: p.NpgsqlDbType = NpgsqlDbType.Smallint; p.Value = val == null ? DBNull.Value : (short)(TdsCodec.ToBool(val) ? 1 : 0); break;
            case ColKind.TinyInt: case ColKind.SmallInt: p.NpgsqlDbType = NpgsqlDbType.Smallint; p.Value = val == null ? DBNull.Value : Convert.ToInt16(val); break;
            case ColKind.Int: p.NpgsqlDbType = NpgsqlDbType.Integer; p.Value = val == null ? DBNull.Value : Convert.ToInt32(val); break;
            case ColKind.BigInt: p.NpgsqlDbType = NpgsqlDbType.Bigint; p.Value = val == null ? DBNull.Value : Convert.ToInt64(val); break;
            case ColKind.Decimal: case ColKind.Money: p.NpgsqlDbType = NpgsqlDbType.Numeric; p.Value = val == null ? DBNull.Value : Convert.ToDecimal(val); break;
            case ColKind.Float: p.NpgsqlDbType = NpgsqlDbType.Double; p.Value = val == null ? DBNull.Value : Convert.ToDouble(val); break;
            case ColKind.Real: p.NpgsqlDbType = NpgsqlDbType.Real; p.Value = val == null ? DBNull.Value : Convert.ToSingle(val); break;
            case ColKind.DateTime: case ColKind.DateTime2:
                p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                p.Value = val == null ? DBNull.Value : DateTime.SpecifyKind(TdsCodec.ToDateTime(val), DateTimeKind.Unspecified);
                break;
            case ColKind.Date: p.NpgsqlDbType = NpgsqlDbType.Date; p.Value = val == null ? DBNull.Value : DateOnly.FromDateTime(TdsCodec.ToDateTime(val)); break;
            case ColKind.Time: p.NpgsqlDbType = NpgsqlDbType.Time; p.Value = val ?? DBNull.Value; break;
            case ColKind.DateTimeOffset:
                p.NpgsqlDbType = NpgsqlDbType.TimestampTz;
                p.Value = val == null ? DBNull.Value : val is DateTimeOffset o ? o.ToUniversalTime() : new DateTimeOffset(TdsCodec.ToDateTime(val)).ToUniversalTime();
                break;
            case ColKind.Guid: p.NpgsqlDbType = NpgsqlDbType.Uuid; p.Value = val ?? DBNull.Value; break;
            case ColKind.VarBinary: p.NpgsqlDbType = NpgsqlDbType.Bytea; p.Value = val ?? DBNull.Value; break;
            default: p.NpgsqlDbType = NpgsqlDbType.Text; p.Value = val == null ? DBNull.Value : TdsCodec.ToText(val); break;
        }
        return p;
    }

    // ================================================================== statements

    static ushort CurCmdOf(List<Tok> toks)
    {
        if (toks.Count == 0) return 0;
        return toks[0].Up switch
        {
            "SELECT" => 0xC1,
            "WITH" => toks.Any(t => t.Is("INSERT")) ? (ushort)0xC3 : toks.Any(t => t.Is("UPDATE")) ? (ushort)0xC5 : toks.Any(t => t.Is("DELETE")) ? (ushort)0xC4 : (ushort)0xC1,
            "INSERT" => 0xC3,
            "DELETE" => 0xC4,
            "UPDATE" => 0xC5,
            _ => 0
        };
    }

    void ExecSql(List<Tok> toks, Ctx ctx)
    {
        if (toks.Count > 1 && toks[0].Is("SELECT") && TrySelectAssign(toks)) return;
        if (toks[0].Is("CREATE") || toks[0].Is("ALTER") || toks[0].Is("DROP")) DomainCache.Invalidate(database);
        var binder = new Binder(this);
        var pgs = new TSqlTranslator(binder).TranslateStatement(toks);
        ushort cmd = CurCmdOf(toks);
        if (pgs.Count == 0) { Done(ctx, false, 0, 0); return; }
        foreach (var pg in pgs) RunPg(pg, binder, cmd, ctx, null);
    }

    void Done(Ctx ctx, bool hasCount, long count, ushort cmd)
    {
        ctx.Sink.Done(ctx.InProc ? DoneKind.DoneInProc : DoneKind.Done, hasCount && !nocount, count, cmd, false);
        ctx.AnyDone = true;
    }

    /// <summary>SELECT @a = expr, @b = expr FROM ...: runs the SELECT and assigns the last row.</summary>
    bool TrySelectAssign(List<Tok> toks)
    {
        int k = 1;
        var head = new List<Tok> { toks[0] };
        if (toks[k].Is("TOP"))
        {
            head.Add(toks[k++]);
            if (toks[k].IsOp("(")) { int c = TSqlParser.MatchParenIn(toks, k); head.AddRange(toks.GetRange(k, c - k + 1)); k = c + 1; }
            else head.Add(toks[k++]);
        }
        if (!(k + 1 < toks.Count && toks[k].Kind == TokKind.Variable && (toks[k + 1].IsOp("=") || toks[k + 1].Text is "+=" or "-="))) return false;
        // find end of select list
        int depth = 0, end = toks.Count;
        for (int j = k; j < toks.Count; j++)
        {
            if (toks[j].IsOp("(")) depth++;
            else if (toks[j].IsOp(")")) depth--;
            else if (depth == 0 && toks[j].Kind == TokKind.Word && toks[j].Up is "FROM" or "WHERE" or "GROUP" or "ORDER" or "HAVING" or "UNION") { end = j; break; }
        }
        var items = TSqlParser.SplitTopLevel(toks.GetRange(k, end - k), ",");
        var targets = new List<(Var V, string Op)>();
        var q = new List<Tok>(head);
        foreach (var it in items)
        {
            if (it.Count < 3 || it[0].Kind != TokKind.Variable) throw new TSqlException("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
            var v = GetVar(it[0].Text);
            targets.Add((v, it[1].Text));
            if (q.Count > head.Count) q.Add(new Tok(TokKind.Op, ",", 0));
            q.AddRange(it.GetRange(2, it.Count - 2));
        }
        q.AddRange(toks.GetRange(end, toks.Count - end));
        var binder = new Binder(this);
        var pg = new TSqlTranslator(binder).TranslateStatement(q)[0];
        var rows = Query(pg, binder, out _);
        lastRowCount = rows.Count;
        if (rows.Count > 0)
        {
            var last = rows[^1];
            for (int j = 0; j < targets.Count; j++)
            {
                var (v, op) = targets[j];
                var val = last[j] is DBNull ? null : last[j];
                if (op == "+=") val = v.Type.Kind == ColKind.NVarChar ? (TdsCodec.ToText(v.Value) + TdsCodec.ToText(val)) : (object)(Convert.ToDecimal(v.Value) + Convert.ToDecimal(val));
                v.Value = Coerce(val, v.Type);
            }
        }
        return true;
    }

    object EvalScalar(List<Tok> expr, ColInfo type)
    {
        var q = new List<Tok> { new(TokKind.Word, "SELECT", 0) };
        q.AddRange(expr);
        var binder = new Binder(this);
        var pg = new TSqlTranslator(binder).TranslateStatement(q)[0];
        var rows = Query(pg, binder, out _);
        if (rows.Count == 0 || rows[0].Length == 0) return null;
        var v = rows[0][0];
        return Coerce(v is DBNull ? null : v, type);
    }

    bool EvalCondition(List<Tok> cond)
    {
        var q = new List<Tok> { new(TokKind.Word, "SELECT", 0), new(TokKind.Word, "CASE", 0), new(TokKind.Word, "WHEN", 0) };
        q.AddRange(cond);
        q.AddRange(new[] { new Tok(TokKind.Word, "THEN", 0), new Tok(TokKind.Number, "1", 0), new Tok(TokKind.Word, "ELSE", 0), new Tok(TokKind.Number, "0", 0), new Tok(TokKind.Word, "END", 0) });
        var binder = new Binder(this);
        var pg = new TSqlTranslator(binder).TranslateStatement(q)[0];
        var rows = Query(pg, binder, out _);
        return rows.Count > 0 && Convert.ToInt32(rows[0][0]) == 1;
    }

    /// <summary>Runs a query for the stand-in's own use (conditions, variable assignment).</summary>
    List<object[]> Query(string pg, Binder binder, out List<ColInfo> cols)
    {
        List<object[]> result = null;
        List<ColInfo> c2 = null;
        RunPg(pg, binder, 0xC1, null, (c, rows) => { result ??= rows; c2 ??= c; return true; });
        cols = c2;
        return result ?? new List<object[]>();
    }

    static readonly HashSet<string> RetryStates = new() { "42883", "42804", "42P18", "42725" };

    /// <summary>
    /// Runs one PostgreSQL statement. Result sets go to onResult (if it takes them) or to the sink;
    /// inside a transaction a savepoint keeps a failing statement from dooming it, as in SQL Server.
    /// </summary>
    void RunPg(string pg, Binder binder, ushort curCmd, Ctx ctx, Func<List<ColInfo>, List<object[]>, bool> onResult)
    {
        if (settings.Trace) Log.Write($"spid {spid} pg: {pg}");
        for (int attempt = 0; ; attempt++)
        {
            bool sp = tranCount > 0;
            if (sp) Exec("SAVEPOINT tsql_stmt");
            try
            {
                var results = new List<(IReadOnlyList<Npgsql.Schema.NpgsqlDbColumn> Schema, List<object[]> Rows)>();
                long affected;
                using (var cmd = new NpgsqlCommand(pg, conn))
                {
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddRange(binder.Build(unknown: attempt > 0));
                    current = cmd;
                    var behavior = fmtOnly && onResult == null ? CommandBehavior.SchemaOnly : CommandBehavior.Default;
                    using var reader = cmd.ExecuteReader(behavior);
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            var schema = reader.GetColumnSchema();
                            var rows = new List<object[]>();
                            while (reader.Read())
                            {
                                var row = new object[reader.FieldCount];
                                for (int k = 0; k < row.Length; k++)
                                {
                                    try { row[k] = reader.IsDBNull(k) ? null : reader.GetValue(k); }
                                    catch (Exception) { try { row[k] = reader.GetFieldValue<string>(k); } catch { row[k] = null; } }
                                }
                                rows.Add(row);
                            }
                            results.Add((schema, rows));
                        }
                    } while (reader.NextResult());
                    reader.Close();
                    affected = reader.RecordsAffected;
                    current = null;
                }
                if (sp) Exec("RELEASE SAVEPOINT tsql_stmt");
                if (results.Count == 0)
                {
                    lastRowCount = Math.Max(affected, 0);
                    if (ctx != null) Done(ctx, affected >= 0 && curCmd is 0xC3 or 0xC4 or 0xC5, Math.Max(affected, 0), curCmd);
                }
                foreach (var (schema, rows) in results)
                {
                    var cols = Describe(schema, rows);
                    foreach (var c in cols) if (binder.Names.TryGetValue(c.Name, out var orig)) c.Name = orig;
                    lastRowCount = rows.Count;
                    if (onResult != null && onResult(cols, rows)) continue;
                    if (ctx == null) continue;
                    ctx.Sink.Result(cols, rows);
                    Done(ctx, true, rows.Count, curCmd == 0 ? (ushort)0xC1 : curCmd);
                }
                lastError = 0;
                return;
            }
            catch (PostgresException pe)
            {
                current = null;
                if (sp) { try { Exec("ROLLBACK TO SAVEPOINT tsql_stmt"); Exec("RELEASE SAVEPOINT tsql_stmt"); } catch { } }
                if (attempt == 0 && binder.Used.Count > 0 && RetryStates.Contains(pe.SqlState)) continue;
                if (settings.Trace) Log.Write($"spid {spid} pg error {pe.SqlState}: {pe.MessageText}");
                throw new PgFailure(pe.MessageText, MapError(pe.SqlState), pg);
            }
            catch (Exception ne) when (ne is OperationCanceledException || (ne is NpgsqlException && ne.InnerException is OperationCanceledException or TimeoutException))
            {
                if (sp) { try { Exec("ROLLBACK TO SAVEPOINT tsql_stmt"); Exec("RELEASE SAVEPOINT tsql_stmt"); } catch { } }
                current = null;
                throw new PgFailure("Operation cancelled by user.", 0, pg);
            }
        }
    }

    /// <summary>
    /// PostgreSQL states not listed here become 50000, the number SQL Server uses for user
    /// RAISERROR messages. Clients therefore cannot tell those errors apart by number as they could
    /// on SQL Server.
    /// </summary>
    static int MapError(string state) => state switch
    {
        "23505" => 2627,
        "23503" => 547,
        "23502" => 515,
        "23514" => 547,
        "42P01" => 208,
        "42703" => 207,
        "42883" => 195,
        "42601" => 102,
        "22012" => 8134,
        "22001" => 8152,
        "22P02" => 245,
        "22003" => 8115,
        "22007" or "22008" => 241,
        "40P01" => 1205,
        "57014" => 0,
        "42P07" => 2714,
        "42701" => 2705,
        "25P02" => 3930,
        _ => 50000
    };

    // ================================================================== result metadata

    List<ColInfo> Describe(IReadOnlyList<Npgsql.Schema.NpgsqlDbColumn> schema, List<object[]> rows)
    {
        var cols = new List<ColInfo>();
        var domains = DomainCache.Get(database, conn, schema.Where(c => c.TableOID != 0).Select(c => c.TableOID).Distinct());
        for (int k = 0; k < schema.Count; k++)
        {
            var s = schema[k];
            var c = new ColInfo { Name = s.ColumnName ?? "" };
            if (c.Name == "?column?") c.Name = "";
            string dom = null;
            if (s.TableOID != 0 && s.ColumnAttributeNumber is short att) domains.TryGetValue((s.TableOID, att), out dom);
            switch (dom)
            {
                case "bit": c.Kind = ColKind.Bit; cols.Add(c); continue;
                case "tinyint": c.Kind = ColKind.TinyInt; cols.Add(c); continue;
                case "money": c.Kind = ColKind.Money; cols.Add(c); continue;
                case "datetime": c.Kind = ColKind.DateTime; cols.Add(c); continue;
            }
            switch (s.TypeOID)
            {
                case 16: c.Kind = ColKind.Bit; break;
                case 21: c.Kind = ColKind.SmallInt; break;
                case 23: c.Kind = ColKind.Int; break;
                case 20: case 26: c.Kind = ColKind.BigInt; break;
                case 700: c.Kind = ColKind.Real; break;
                case 701: c.Kind = ColKind.Float; break;
                case 790: c.Kind = ColKind.Money; break;
                case 1700:
                {
                    c.Kind = ColKind.Decimal;
                    int p = s.NumericPrecision ?? 0, sc = s.NumericScale ?? 0;
                    if (p <= 0 || p > 38)
                    {
                        sc = 0;
                        foreach (var r in rows) if (r[k] is decimal d) sc = Math.Max(sc, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                        p = 38;
                    }
                    c.Precision = (byte)p; c.Scale = (byte)Math.Min(sc, p);
                    break;
                }
                case 1082: c.Kind = ColKind.Date; break;
                case 1083: c.Kind = ColKind.Time; break;
                case 1114: case 1184: c.Kind = ColKind.DateTime2; break;
                case 2950: c.Kind = ColKind.Guid; break;
                case 17: c.Kind = ColKind.VarBinary; c.MaxLen = -1; break;
                case 1043: case 1042:
                    c.Kind = ColKind.NVarChar;
                    c.MaxLen = s.ColumnSize is int size && size > 0 && size <= 4000 ? size : -1;
                    break;
                default: c.Kind = ColKind.NVarChar; c.MaxLen = -1; break;
            }
            cols.Add(c);
        }
        return cols;
    }

    // ================================================================== SET options

    void SetOption(List<Tok> toks, Ctx ctx)
    {
        if (toks.Count < 2) return;
        string opt = toks[1].Up;
        string last = toks[^1].Up;
        switch (opt)
        {
            case "NOCOUNT": nocount = last == "ON"; break;
            case "FMTONLY": fmtOnly = last == "ON"; break;
            case "IDENTITY_INSERT":
            {
                var name = new TSqlTranslator(new Binder(this)).Range(toks, 2, toks.Count - 1);
                // SQL Server lets only one table per session have IDENTITY_INSERT ON and raises
                // error 8107 for a second one. This set accepts several tables at once.
                if (last == "ON") identityInsert.Add(name);
                else { identityInsert.Remove(name); Reseed(name); }
                break;
            }
            case "TRANSACTION":
            {
                // SET TRANSACTION ISOLATION LEVEL ...
                string level = string.Join(" ", toks.Skip(4).Select(t => t.Up));
                string pgLevel = level switch
                {
                    "READ UNCOMMITTED" or "READ COMMITTED" => "READ COMMITTED",
                    "REPEATABLE READ" or "SNAPSHOT" => "REPEATABLE READ",
                    "SERIALIZABLE" => "SERIALIZABLE",
                    _ => "READ COMMITTED"
                };
                Exec("SET SESSION CHARACTERISTICS AS TRANSACTION ISOLATION LEVEL " + pgLevel);
                break;
            }
            // XACT_ABORT ON is ignored as well, so after an error only the failing statement is
            // undone through the savepoint in RunPg. SQL Server would instead roll back the whole
            // transaction. SET DATEFORMAT does not change how date strings are read either.
            default: break; // ANSI_NULLS, QUOTED_IDENTIFIER, ARITHABORT, XACT_ABORT, DATEFORMAT, LOCK_TIMEOUT, ... : nothing to do
        }
    }

    void Reseed(string table)
    {
        using var c = new NpgsqlCommand("SELECT tsql.reseed($1)", conn);
        c.Parameters.Add(new NpgsqlParameter { Value = table.Trim('"'), NpgsqlDbType = NpgsqlDbType.Text });
        c.ExecuteNonQuery();
    }

    void FinishIdentityInsert()
    {
        foreach (var t in identityInsert.ToList()) { try { Reseed(t); } catch { } }
    }

    // ================================================================== transactions

    void BeginTx(ISink sink, int isolation)
    {
        Exec("BEGIN");
        string lvl = isolation switch { 3 => "REPEATABLE READ", 4 => "SERIALIZABLE", 5 => "REPEATABLE READ", _ => null };
        if (lvl != null) Exec("SET TRANSACTION ISOLATION LEVEL " + lvl);
        tranCount = 1;
        txId++;
        sink.EnvChange(8, TxDescriptor, Array.Empty<byte>());
    }

    void EndTx(ISink sink, bool commit)
    {
        Exec(commit ? "COMMIT" : "ROLLBACK");
        tranCount = 0;
        savepoints.Clear();
        sink.EnvChange((byte)(commit ? 9 : 10), Array.Empty<byte>(), TxDescriptor);
    }

    void Tran(TranStmt t, Ctx ctx)
    {
        switch (t.Kind)
        {
            case "BEGIN":
                if (tranCount == 0) BeginTx(ctx.Sink, 0); else tranCount++;
                break;
            case "COMMIT":
                if (tranCount == 0) throw new TSqlException("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3902);
                if (tranCount == 1) EndTx(ctx.Sink, true); else tranCount--;
                break;
            case "ROLLBACK":
                if (tranCount == 0) throw new TSqlException("The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3903);
                if (t.Name != null && savepoints.Contains(t.Name)) Exec("ROLLBACK TO SAVEPOINT \"" + t.Name.ToLowerInvariant() + "\"");
                else EndTx(ctx.Sink, false);
                break;
            case "SAVE":
                if (tranCount == 0) throw new TSqlException("The SAVE TRANSACTION request has no corresponding BEGIN TRANSACTION.", 628);
                Exec("SAVEPOINT \"" + (t.Name ?? "sp").ToLowerInvariant() + "\"");
                savepoints.Add(t.Name ?? "sp");
                break;
        }
        Done(ctx, false, 0, 0);
    }

    public void TransactionManager(TdsBuf r, ISink sink)
    {
        int type = r.U16();
        if (settings.Trace) Log.Write($"spid {spid}: transaction manager request {type}");
        try
        {
            switch (type)
            {
                case 5: // BEGIN
                {
                    int iso = r.U8();
                    if (tranCount > 0) throw new TSqlException("The stand-in does not support nested transactions through SqlTransaction.", 50000);
                    BeginTx(sink, iso);
                    break;
                }
                case 7: // COMMIT
                case 8: // ROLLBACK
                {
                    string name = r.Eof ? "" : r.BVarChar();
                    int flags = r.Eof ? 0 : r.U8();
                    if (type == 8 && name.Length > 0 && savepoints.Contains(name))
                    {
                        Exec("ROLLBACK TO SAVEPOINT \"" + name.ToLowerInvariant() + "\"");
                        break;
                    }
                    if (tranCount == 0)
                        throw new TSqlException(type == 7 ? "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION." : "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.", type == 7 ? 3902 : 3903);
                    EndTx(sink, type == 7);
                    if ((flags & 1) != 0)
                    {
                        int iso = r.U8();
                        BeginTx(sink, iso);
                    }
                    break;
                }
                case 9: // SAVE
                {
                    string name = r.BVarChar();
                    Exec("SAVEPOINT \"" + name.ToLowerInvariant() + "\"");
                    savepoints.Add(name);
                    break;
                }
                default:
                    throw new TSqlException($"The SQL Server stand-in does not support transaction manager request {type} (distributed transactions).", 50000);
            }
            sink.Done(DoneKind.Done, false, 0, 0, false);
        }
        catch (Exception ex) when (ex is TSqlException or PostgresException)
        {
            sink.Error(ex is TSqlException te ? te.Number : 50000, ex.Message);
            sink.Done(DoneKind.Done, false, 0, 0, true);
        }
    }
}

/// <summary>Which table columns have the helper domains (bit, tinyint, money, datetime).</summary>
static class DomainCache
{
    sealed class Entry { public Dictionary<(uint, short), string> Map = new(); public HashSet<uint> Tables = new(); public bool Valid; }
    static readonly ConcurrentDictionary<string, Entry> cache = new(StringComparer.OrdinalIgnoreCase);

    public static void Invalidate(string db) { if (cache.TryGetValue(db, out var e)) e.Valid = false; }

    public static Dictionary<(uint, short), string> Get(string db, NpgsqlConnection conn, IEnumerable<uint> tables)
    {
        var e = cache.GetOrAdd(db, _ => new Entry());
        var list = tables.ToList();
        if (list.Count == 0) return e.Map;
        if (e.Valid && list.All(e.Tables.Contains)) return e.Map;
        var n = new Entry();
        using (var c = new NpgsqlCommand(@"SELECT c.oid, a.attnum, t.typname, n.nspname
            FROM pg_class c JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0
            JOIN pg_type t ON t.oid = a.atttypid JOIN pg_namespace n ON n.oid = t.typnamespace
            WHERE c.relkind IN ('r','v','m','p','f') AND c.relnamespace NOT IN (SELECT oid FROM pg_namespace WHERE nspname IN ('pg_catalog','information_schema'))", conn))
        using (var r = c.ExecuteReader())
        {
            while (r.Read())
            {
                uint oid = r.GetFieldValue<uint>(0);
                n.Tables.Add(oid);
                if (r.GetString(3) == "tsql") n.Map[(oid, r.GetInt16(1))] = r.GetString(2);
            }
        }
        foreach (var t in list) n.Tables.Add(t); // temp tables etc.: do not reload for them again
        n.Valid = true;
        cache[db] = n;
        return n.Map;
    }
}
