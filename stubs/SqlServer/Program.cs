// Stands in for SQL Server (which cannot run here): entry point. Serves TDS on 127.0.0.1:1433 and
// hands everything on to PostgreSQL; with --apply FILE.sql it runs a T-SQL script (batches split
// on lines holding only GO) through the same translation and exits.
using System.Text;

namespace SqlServerStandIn;

public sealed class Settings
{
    public string Host = Env("SQLSTANDIN_HOST", "127.0.0.1");
    public int Port = int.Parse(Env("SQLSTANDIN_PORT", "1433"));
    public string PgConnection = Env("SQLSTANDIN_PG", "Host=127.0.0.1;Port=5432;Username=jalvino;Password=jalvino");
    public string Database = Env("SQLSTANDIN_DB", "jalvino");
    public bool Trace = Env("SQLSTANDIN_TRACE", "0") == "1";
    public List<string> Apply = new();
    public string Translate;

    static string Env(string name, string def) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : def;

    public static string Redact(string cs) => System.Text.RegularExpressions.Regex.Replace(cs, "(?i)(password=)[^;]*", "$1***");

    public static Settings Parse(string[] args)
    {
        var s = new Settings();
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + a);
            switch (a)
            {
                case "--host": s.Host = Next(); break;
                case "--port": s.Port = int.Parse(Next()); break;
                case "--pg": s.PgConnection = Next(); break;
                case "--db": s.Database = Next(); break;
                case "--trace": s.Trace = true; break;
                case "--apply": s.Apply.Add(Next()); break;
                case "--translate": s.Translate = Next(); break;
                case "-h": case "--help":
                    Console.WriteLine("SqlServerStandIn [--host 127.0.0.1] [--port 1433] [--pg \"Host=...;Username=...;Password=...\"] [--db jalvino] [--trace] [--apply file.sql ...]\n" +
                                      "Environment: SQLSTANDIN_HOST, SQLSTANDIN_PORT, SQLSTANDIN_PG, SQLSTANDIN_DB, SQLSTANDIN_TRACE=1, SQLSTANDIN_LCID");
                    Environment.Exit(0); break;
                default: throw new ArgumentException("unknown argument " + a);
            }
        }
        return s;
    }
}

public static class Log
{
    static readonly object gate = new();
    public static void Write(string msg)
    {
        lock (gate) Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {msg}");
    }
}

/// <summary>Prints what a script produced (--apply mode).</summary>
sealed class ConsoleSink : ISink
{
    public int Errors;
    public void Result(List<ColInfo> cols, List<object[]> rows)
    {
        Console.WriteLine(string.Join(" | ", cols.Select(c => c.Name)));
        foreach (var r in rows.Take(50)) Console.WriteLine(string.Join(" | ", r.Select(v => v == null ? "NULL" : TdsCodec.ToText(v))));
    }
    /// <summary>
    /// No "rows affected" counts are printed, unlike sqlcmd, because Done ignores its count.
    /// </summary>
    public void Done(DoneKind kind, bool hasCount, long count, ushort curCmd, bool error) { }
    /// <summary>
    /// sqlcmd prints State, Server and Line in this header as well; this sink shows only number and
    /// level.
    /// </summary>
    public void Error(int number, string message, byte cls = 16, int line = 1) { Errors++; Console.Error.WriteLine($"Msg {number}, Level {cls}: {message}"); }
    public void Info(int number, string message) => Console.WriteLine(message);
    public void EnvChange(byte type, byte[] newVal, byte[] oldVal) { }
    public void ReturnStatus(int status) { }
    public void ReturnValue(int ordinal, string name, ColInfo type, object value) { }
}

public static class Program
{
    public static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Settings s;
        try { s = Settings.Parse(args); }
        catch (Exception ex) { Console.Error.WriteLine(ex.Message); return 2; }
        if (Environment.GetEnvironmentVariable("SQLSTANDIN_LCID") is { Length: > 0 } lcid)
            TdsCollation.Lcid = Convert.ToInt32(lcid, lcid.StartsWith("0x") ? 16 : 10);
        if (s.Apply.Count > 0) return ApplyScripts(s);
        if (s.Translate != null) return TranslateOnly(s.Translate == "-" ? Console.In.ReadToEnd() : File.ReadAllText(s.Translate));
        new TdsServer(s).RunAsync().GetAwaiter().GetResult();
        return 0;
    }

    /// <summary>--translate: prints the PostgreSQL text of each plain statement (no database needed).</summary>
    static int TranslateOnly(string text)
    {
        foreach (var batch in TSqlLexer.SplitGo(text))
        {
            foreach (var st in new TSqlParser(TSqlLexer.Lex(batch)).ParseAll())
                Print(st, "");
        }
        return 0;
    }

    sealed class EchoBinder : IBinder
    {
        readonly List<string> names = new();
        public string Bind(string name)
        {
            if (name.StartsWith("@@")) return name;
            int i = names.FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return "$" + (i + 1);
        }
        public bool IsTextual(string name) => false;
        public void NoteName(string original) { }
    }

    static void Print(Stmt st, string indent)
    {
        switch (st)
        {
            case SqlStmt q:
                foreach (var pg in new TSqlTranslator(new EchoBinder()).TranslateStatement(q.Toks)) Console.WriteLine(indent + pg + ";");
                break;
            case IfStmt i:
                Console.WriteLine(indent + "-- IF " + new TSqlTranslator(new EchoBinder()).Range(i.Cond, 0, i.Cond.Count));
                if (i.Then != null) Print(i.Then, indent + "  ");
                if (i.Else != null) { Console.WriteLine(indent + "-- ELSE"); Print(i.Else, indent + "  "); }
                break;
            case BlockStmt b: foreach (var x in b.Body) Print(x, indent); break;
            default: Console.WriteLine(indent + "-- " + st.GetType().Name); break;
        }
    }

    static int ApplyScripts(Settings s)
    {
        using var session = new PgSession(s, s.Database, 1);
        session.Open();
        int failed = 0;
        foreach (var file in s.Apply)
        {
            var batches = TSqlLexer.SplitGo(File.ReadAllText(file));
            int n = 0;
            foreach (var b in batches)
            {
                n++;
                var sink = new ConsoleSink();
                session.ExecuteBatch(b, sink);
                if (sink.Errors > 0) { failed++; Console.Error.WriteLine($"{file}: batch {n} failed"); }
            }
            Console.WriteLine($"{file}: {batches.Count} batch(es) applied{(failed > 0 ? ", with errors" : "")}");
        }
        return failed > 0 ? 1 : 0;
    }
}
