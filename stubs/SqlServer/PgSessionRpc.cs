// Stands in for SQL Server (which cannot run here): RPC requests (sp_executesql, sp_prepexec,
// sp_execute, stored procedure calls by name) and EXEC in batch text, mapped to PostgreSQL
// functions and procedures; output parameters come back as RETURNVALUE tokens.
using Npgsql;

namespace SqlServerStandIn;

public sealed partial class PgSession
{
    public void ExecuteRpcStream(TdsBuf r, ISink sink)
    {
        while (!r.Eof)
        {
            string name = null;
            int procId = 0;
            int nameLen = r.U16();
            if (nameLen == 0xFFFF) procId = r.U16();
            else name = r.Unicode(nameLen);
            r.U16(); // option flags
            var ps = new List<TdsParam>();
            string err = null;
            try
            {
                while (!r.Eof && r.U8At() is not (0xFF or 0xFE or 0x80)) ps.Add(TdsCodec.ReadParam(r));
            }
            catch (TSqlException ex) { err = ex.Message; r.Pos = r.Length; }
            if (!r.Eof) r.U8(); // batch separator
            if (err != null)
            {
                sink.Error(50000, err);
                sink.Done(DoneKind.DoneProc, false, 0, 0, true);
                continue;
            }
            ExecuteRpc(name, procId, ps, sink);
        }
    }

    void ExecuteRpc(string name, int procId, List<TdsParam> ps, ISink sink)
    {
        vars = new(StringComparer.OrdinalIgnoreCase);
        var ctx = new Ctx { Sink = sink, InProc = true };
        string lname = name == null ? null : LastPart(name).ToLowerInvariant();
        if (settings.Trace) Log.Write($"spid {spid} rpc {(name ?? "#" + procId)}: " + string.Join(", ", ps.Select(p => p.Name + "=" + (p.Value is string s && s.Length > 2000 ? s[..2000] : p.Value))));
        bool failed;
        var outputs = new List<Var>();
        Var AddVar(TdsParam p, int ordinal)
        {
            var v = new Var { Name = p.Name, Type = p.Type, Value = p.Value, Output = p.Output, Ordinal = ordinal };
            if (!string.IsNullOrEmpty(p.Name)) vars[p.Name] = v;
            if (p.Output) outputs.Add(v);
            return v;
        }
        if (procId == 10 || lname == "sp_executesql")
        {
            string stmt = ps.Count > 0 ? ps[0].Value as string : null;
            // The parameter definition string in ps[1] is never read, so values keep the types
            // they arrived with. SQL Server instead checks each value against the @params
            // declarations.
            for (int k = 2; k < ps.Count; k++) AddVar(ps[k], k);
            failed = stmt != null && RunText(stmt, ctx);
        }
        else if (procId == 13 || lname == "sp_prepexec")
        {
            // @handle OUTPUT, @params, @stmt, values...
            int handle = nextHandle++;
            string stmt = ps[2].Value as string;
            prepared[handle] = stmt;
            var hv = AddVar(ps[0], 0); hv.Value = handle;
            for (int k = 3; k < ps.Count; k++) AddVar(ps[k], k);
            failed = RunText(stmt, ctx);
        }
        else if (procId == 11 || lname == "sp_prepare")
        {
            int handle = nextHandle++;
            prepared[handle] = ps[2].Value as string;
            var hv = AddVar(ps[0], 0); hv.Value = handle;
            failed = false;
        }
        else if (procId == 12 || lname == "sp_execute")
        {
            int handle = Convert.ToInt32(ps[0].Value);
            for (int k = 1; k < ps.Count; k++) AddVar(ps[k], k);
            if (!prepared.TryGetValue(handle, out var stmt)) { sink.Error(8179, $"Could not find prepared statement with handle {handle}."); failed = true; }
            else failed = RunText(stmt, ctx);
        }
        else if (procId == 15 || lname == "sp_unprepare")
        {
            prepared.Remove(Convert.ToInt32(ps[0].Value));
            failed = false;
        }
        else if (procId != 0)
        {
            sink.Error(50000, $"The SQL Server stand-in does not support system procedure id {procId}.");
            failed = true;
        }
        else
        {
            var args = new List<ProcArg>();
            for (int k = 0; k < ps.Count; k++)
            {
                var v = AddVar(ps[k], k);
                args.Add(new ProcArg { Name = ps[k].Name, Var = v, Output = ps[k].Output });
            }
            try
            {
                var binder = new Binder(this);
                foreach (var a in args) a.Sql = binder.Bind(a.Var.Name is { Length: > 0 } ? a.Var.Name : RegisterAnon(a.Var));
                ctx.ReturnStatus = CallProcedure(name, args, binder, ctx);
                failed = false;
            }
            catch (Exception ex) when (ex is TSqlException or PgFailure or PostgresException)
            {
                ReportError(ex, ctx);
                failed = true;
            }
        }
        FinishIdentityInsert();
        sink.ReturnStatus(ctx.ReturnStatus);
        foreach (var v in outputs)
        {
            var t = v.Type.Clone();
            // An output string longer than its declared nvarchar length is sent back with a max
            // length instead of being cut. SQL Server would return it cut to the declared length.
            if (t.Kind == ColKind.NVarChar && t.MaxLen > 0 && v.Value is string s && s.Length > t.MaxLen) t.MaxLen = -1;
            sink.ReturnValue(v.Ordinal, v.Name ?? "", t, v.Value);
        }
        sink.Done(DoneKind.DoneProc, false, 0, 0, failed);
    }

    int anon;
    string RegisterAnon(Var v)
    {
        v.Name = "@__p" + (++anon);
        vars[v.Name] = v;
        return v.Name;
    }

    static string LastPart(string name)
    {
        var toks = TSqlLexer.Lex(name);
        var parts = toks.Where(t => !t.IsOp(".")).ToList();
        return parts.Count == 0 ? name : parts[^1].Text;
    }

    sealed class ProcArg
    {
        public string Name;     // @name, or null for positional
        public string Sql;      // SQL text of the value ($n or an expression)
        public Var Var;         // the variable that receives an output value
        public bool Output;
    }

    sealed class ProcInfo
    {
        public string Name; public char Kind; public bool RetSet; public string RetType;
        public string[] ArgNames; public char[] Modes; public int NArgs;
    }

    List<ProcInfo> LookupProc(string name)
    {
        var list = new List<ProcInfo>();
        using var c = new NpgsqlCommand(@"SELECT p.proname, p.prokind, p.proretset, t.typname, p.proargnames, p.proargmodes::text[], p.pronargs
            FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace JOIN pg_type t ON t.oid = p.prorettype
            WHERE lower(p.proname) = $1 AND n.nspname NOT IN ('pg_catalog','information_schema','tsql')", conn);
        c.Parameters.Add(new NpgsqlParameter { Value = name.ToLowerInvariant() });
        using var r = c.ExecuteReader();
        while (r.Read())
        {
            list.Add(new ProcInfo
            {
                Name = r.GetString(0),
                Kind = r.GetChar(1),
                RetSet = r.GetBoolean(2),
                RetType = r.GetString(3),
                ArgNames = r.IsDBNull(4) ? Array.Empty<string>() : r.GetFieldValue<string[]>(4),
                Modes = r.IsDBNull(5) ? null : r.GetFieldValue<string[]>(5).Select(m => m[0]).ToArray(),
                NArgs = r.GetInt16(6)
            });
        }
        return list;
    }

    static string Norm(string n) => n == null ? null : n.TrimStart('@').ToLowerInvariant();

    /// <summary>Calls a PostgreSQL function or procedure for a T-SQL stored procedure call; returns the return status.</summary>
    int CallProcedure(string rawName, List<ProcArg> args, Binder binder, Ctx ctx)
    {
        string name = LastPart(rawName);
        var cands = LookupProc(name);
        if (cands.Count == 0) throw new TSqlException($"Could not find stored procedure '{rawName}'.", 2812);
        // pick the overload whose input arity fits
        ProcInfo pi = null;
        foreach (var c in cands.OrderBy(c => c.NArgs))
        {
            int inputs = c.Modes == null ? c.ArgNames.Length > 0 ? c.ArgNames.Length : c.NArgs : c.Modes.Count(m => m is 'i' or 'b' or 'v');
            if (c.Modes == null) inputs = c.NArgs;
            int sendable = args.Count(a => !a.Output || c.Kind == 'p' || ArgModeOf(c, a.Name) is 'i' or 'b');
            if (inputs >= sendable) { pi = c; break; }
        }
        pi ??= cands[0];
        var names = pi.ArgNames.Select(n => n.ToLowerInvariant()).ToArray();
        bool byName = args.All(a => a.Name == null || names.Contains(Norm(a.Name)) || names.Contains("p_" + Norm(a.Name)));
        var parts = new List<string>();
        var outArgs = new List<ProcArg>();
        foreach (var a in args)
        {
            char mode = ArgModeOf(pi, a.Name);
            if (a.Output) outArgs.Add(a);
            bool send = pi.Kind == 'p' ? true : mode is 'i' or 'b' || (pi.Modes == null);
            if (a.Output && pi.Kind != 'p' && mode == 'o') send = false;
            if (!send) continue;
            if (byName && a.Name != null)
            {
                string pn = names.Contains(Norm(a.Name)) ? Norm(a.Name) : "p_" + Norm(a.Name);
                parts.Add($"\"{pn}\" => {a.Sql}");
            }
            else parts.Add(a.Sql);
        }
        string call = $"\"{pi.Name}\"(" + string.Join(", ", parts) + ")";
        int status = 0;
        if (pi.Kind == 'p')
        {
            RunPg("CALL " + call, binder, 0, ctx, (cols, rows) =>
            {
                AssignOutputs(outArgs, cols, rows);
                return true;
            });
            if (!ctx.AnyDone) Done(ctx, false, 0, 0);
            return 0;
        }
        if (pi.RetType == "void")
        {
            RunPg("SELECT " + call, binder, 0, ctx, (cols, rows) => true);
            Done(ctx, false, 0, 0);
            return 0;
        }
        bool composite = pi.RetSet || pi.RetType == "record" || (pi.Modes != null && pi.Modes.Any(m => m is 'o' or 'b' or 't'));
        if (composite)
        {
            RunPg("SELECT * FROM " + call, binder, 0xC1, ctx, (cols, rows) =>
            {
                if (outArgs.Count > 0 && cols.All(c => outArgs.Any(o => Norm(o.Name) == c.Name.ToLowerInvariant() || "p_" + Norm(o.Name) == c.Name.ToLowerInvariant())))
                {
                    AssignOutputs(outArgs, cols, rows);
                    return true;
                }
                return false;
            });
            return 0;
        }
        // scalar function: its value is a one-row result and, when it is an integer, the return status
        RunPg($"SELECT {call} AS \"{pi.Name}\"", binder, 0xC1, ctx, (cols, rows) =>
        {
            if (rows.Count > 0 && rows[0][0] is int or short or long) status = Convert.ToInt32(rows[0][0]);
            if (outArgs.Count == 1 && rows.Count > 0) { outArgs[0].Var.Value = Coerce(rows[0][0], outArgs[0].Var.Type); return true; }
            return false;
        });
        return status;
    }

    static char ArgModeOf(ProcInfo p, string name)
    {
        if (p.Modes == null) return 'i';
        if (name == null) return 'i';
        string n = Norm(name);
        for (int k = 0; k < p.ArgNames.Length && k < p.Modes.Length; k++)
            if (p.ArgNames[k].Equals(n, StringComparison.OrdinalIgnoreCase) || p.ArgNames[k].Equals("p_" + n, StringComparison.OrdinalIgnoreCase)) return p.Modes[k];
        return 'i';
    }

    static void AssignOutputs(List<ProcArg> outArgs, List<ColInfo> cols, List<object[]> rows)
    {
        if (rows.Count == 0) return;
        var row = rows[0];
        for (int k = 0; k < cols.Count; k++)
        {
            var cn = cols[k].Name.ToLowerInvariant();
            var a = outArgs.FirstOrDefault(o => Norm(o.Name) == cn || "p_" + Norm(o.Name) == cn);
            if (a == null && cols.Count == outArgs.Count) a = outArgs[k];
            if (a != null) a.Var.Value = Coerce(row[k], a.Var.Type);
        }
    }

    /// <summary>EXEC in batch text.</summary>
    void ExecProcStmt(ExecStmt e, Ctx ctx)
    {
        if (e.DynamicSql != null)
        {
            var sql = EvalScalar(e.DynamicSql, new ColInfo { Kind = ColKind.NVarChar }) as string;
            var stmts = new TSqlParser(TSqlLexer.Lex(sql ?? "")).ParseAll();
            foreach (var s in stmts) Run(s, ctx);
            return;
        }
        string name = string.Concat(e.Name.Select(t => t.Kind == TokKind.QuotedIdent ? "[" + t.Text + "]" : t.Text));
        if (LastPart(name).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new TSqlException("The SQL Server stand-in does not support EXEC sp_executesql inside a batch.");
        var binder = new Binder(this);
        var tr = new TSqlTranslator(binder);
        var args = new List<ProcArg>();
        foreach (var (pname, expr, output) in e.Args)
        {
            var a = new ProcArg { Name = pname, Output = output };
            if (output)
            {
                if (expr.Count != 1 || expr[0].Kind != TokKind.Variable) throw new TSqlException("OUTPUT arguments must be variables.", 179);
                a.Var = GetVar(expr[0].Text);
            }
            a.Sql = tr.Range(expr, 0, expr.Count);
            args.Add(a);
        }
        int status = CallProcedure(name, args, binder, ctx);
        if (e.ReturnVar != null) GetVar(e.ReturnVar).Value = status;
    }

    void Raise(RaiseStmt r, Ctx ctx)
    {
        var vals = r.Args.Select(a => EvalScalar(a, new ColInfo { Kind = ColKind.NVarChar })).ToList();
        if (r.Throw)
        {
            if (vals.Count < 2) throw new TSqlException(lastErrorMessage, lastError == 0 ? 50000 : lastError);
            throw new TSqlException(TdsCodec.ToText(vals[1]), Convert.ToInt32(vals[0]));
        }
        string fmt = TdsCodec.ToText(vals[0] ?? "");
        int sev = vals.Count > 1 ? Convert.ToInt32(vals[1]) : 16;
        int ai = 3;
        var sb = new System.Text.StringBuilder();
        for (int k = 0; k < fmt.Length; k++)
        {
            if (fmt[k] == '%' && k + 1 < fmt.Length)
            {
                int j = k + 1;
                while (j < fmt.Length && !char.IsLetter(fmt[j]) && fmt[j] != '%') j++;
                if (j < fmt.Length && fmt[j] == '%') { sb.Append('%'); k = j; continue; }
                if (j < fmt.Length) { sb.Append(ai < vals.Count ? TdsCodec.ToText(vals[ai++] ?? "(null)") : ""); k = j; continue; }
            }
            sb.Append(fmt[k]);
        }
        if (sev <= 10) ctx.Sink.Info(50000, sb.ToString());
        else throw new TSqlException(sb.ToString(), 50000);
    }
}
