// Stands in for SQL Server (which cannot run here): tokenizer and statement parser for the T-SQL
// that the program sends, so that the translator never rewrites text inside strings or comments.
using System.Text;

namespace SqlServerStandIn;

public enum TokKind { Word, QuotedIdent, Variable, String, Number, Hex, Op, Dollar }

public sealed class Tok
{
    public TokKind Kind;
    public string Text;        // for String: the unescaped value; QuotedIdent: the name; others: raw text
    public bool NPrefix;       // N'...'
    public int Pos;            // offset in the source text
    public string Up => Text.ToUpperInvariant();
    public Tok(TokKind k, string t, int pos) { Kind = k; Text = t; Pos = pos; }
    public bool Is(string word) => Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => Kind == TokKind.Op && Text == op;
    public override string ToString() => Kind + ":" + Text;
}

public static class TSqlLexer
{
    public static List<Tok> Lex(string s)
    {
        var list = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                while (i < n)
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                    else i++;
                }
                continue;
            }
            int start = i;
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')
            {
                i++;
                var t = new Tok(TokKind.String, ReadQuoted(s, ref i, '\'', '\''), start) { NPrefix = true };
                list.Add(t); continue;
            }
            if (c == '\'') { list.Add(new Tok(TokKind.String, ReadQuoted(s, ref i, '\'', '\''), start)); continue; }
            // SQL Server has no dollar-quoted strings, and it reads a $ before digits as a money
            // constant. Here $tag$...$tag$ is kept as one Dollar token, while $12.50 lexes as a $
            // operator followed by the number 12.50.
            if (c == '$')
            {
                // PostgreSQL dollar quoting ($$ ... $$, $tag$ ... $tag$), passed through untouched
                int j = i + 1;
                while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
                if (j < n && s[j] == '$')
                {
                    string tag = s.Substring(i, j - i + 1);
                    int endTag = s.IndexOf(tag, j + 1, StringComparison.Ordinal);
                    if (endTag < 0) throw new TSqlException("Unterminated dollar-quoted string.");
                    list.Add(new Tok(TokKind.Dollar, s.Substring(i, endTag + tag.Length - i), start));
                    i = endTag + tag.Length;
                    continue;
                }
            }
            if (c == '[') { list.Add(new Tok(TokKind.QuotedIdent, ReadQuoted(s, ref i, '[', ']'), start)); continue; }
            if (c == '"') { list.Add(new Tok(TokKind.QuotedIdent, ReadQuoted(s, ref i, '"', '"'), start)); continue; }
            if (c == '@')
            {
                i++;
                if (i < n && s[i] == '@') i++;
                while (i < n && IsWordChar(s[i])) i++;
                list.Add(new Tok(TokKind.Variable, s.Substring(start, i - start), start)); continue;
            }
            if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2;
                while (i < n && Uri.IsHexDigit(s[i])) i++;
                list.Add(new Tok(TokKind.Hex, s.Substring(start + 2, i - start - 2), start)); continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                {
                    i += 2;
                    while (i < n && char.IsDigit(s[i])) i++;
                }
                list.Add(new Tok(TokKind.Number, s.Substring(start, i - start), start)); continue;
            }
            if (IsWordStart(c) || c == '#')
            {
                i++;
                while (i < n && (IsWordChar(s[i]) || s[i] == '#')) i++;
                list.Add(new Tok(TokKind.Word, s.Substring(start, i - start), start)); continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : null;
            if (two is "<>" or "!=" or ">=" or "<=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "||" or "::")
            {
                list.Add(new Tok(TokKind.Op, two, start)); i += 2; continue;
            }
            list.Add(new Tok(TokKind.Op, c.ToString(), start)); i++;
        }
        return list;
    }

    static bool IsWordStart(char c) => char.IsLetter(c) || c == '_';
    static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$';

    static string ReadQuoted(string s, ref int i, char open, char close)
    {
        var sb = new StringBuilder();
        i++; // opening
        while (i < s.Length)
        {
            if (s[i] == close)
            {
                if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                i++;
                return sb.ToString();
            }
            sb.Append(s[i]); i++;
        }
        // The error number stays at the default 50000 here, unlike SQL Server, which reports an
        // unclosed quotation mark as error 105.
        throw new TSqlException("Unclosed quotation mark after the character string '" + sb + "'.");
    }

    /// <summary>Splits a script on lines holding only GO (as sqlcmd/SSMS do).</summary>
    public static List<string> SplitGo(string script)
    {
        var batches = new List<string>();
        var sb = new StringBuilder();
        foreach (var rawLine in script.Replace("\r\n", "\n").Split('\n'))
        {
            // Only a line holding just GO or GO; ends a batch. sqlcmd also accepts GO followed by
            // a count and runs the batch that many times, but here such a line stays inside the
            // batch text.
            if (rawLine.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase) || rawLine.Trim().Equals("GO;", StringComparison.OrdinalIgnoreCase))
            {
                if (sb.ToString().Trim().Length > 0) batches.Add(sb.ToString());
                sb.Clear();
            }
            else sb.Append(rawLine).Append('\n');
        }
        if (sb.ToString().Trim().Length > 0) batches.Add(sb.ToString());
        return batches;
    }
}

public sealed class TSqlException : Exception
{
    public int Number;
    public TSqlException(string msg, int number = 50000) : base(msg) { Number = number; }
}

// ---- statement tree ----
public abstract class Stmt { public int Line; }
public sealed class SqlStmt : Stmt { public List<Tok> Toks; }
public sealed class IfStmt : Stmt { public List<Tok> Cond; public Stmt Then; public Stmt Else; }
public sealed class BlockStmt : Stmt { public List<Stmt> Body = new(); }
public sealed class TryStmt : Stmt { public BlockStmt Try; public BlockStmt Catch; }
public sealed class TranStmt : Stmt { public string Kind; public string Name; } // BEGIN, COMMIT, ROLLBACK, SAVE
public sealed class DeclareStmt : Stmt { public List<(string Name, List<Tok> Type, List<Tok> Init)> Vars = new(); }
public sealed class SetVarStmt : Stmt { public string Name; public string Op; public List<Tok> Expr; }
public sealed class SetOptionStmt : Stmt { public List<Tok> Toks; }
public sealed class ExecStmt : Stmt { public string ReturnVar; public List<Tok> Name; public List<(string Param, List<Tok> Expr, bool Output)> Args = new(); public List<Tok> DynamicSql; }
public sealed class ReturnStmt : Stmt { public List<Tok> Expr; }
public sealed class PrintStmt : Stmt { public List<Tok> Expr; }
public sealed class RaiseStmt : Stmt { public List<List<Tok>> Args; public bool Throw; }
public sealed class UseStmt : Stmt { public string Db; }

public sealed class TSqlParser
{
    readonly List<Tok> t;
    int i;
    public TSqlParser(List<Tok> toks) { t = toks; }

    static readonly HashSet<string> StartWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT","INSERT","UPDATE","DELETE","DECLARE","SET","IF","BEGIN","COMMIT","ROLLBACK","CREATE","ALTER","DROP",
        "TRUNCATE","EXEC","EXECUTE","PRINT","RETURN","WHILE","USE","RAISERROR","THROW","MERGE","GRANT","SAVE","END","ELSE"
    };

    Tok Peek(int k = 0) => i + k < t.Count ? t[i + k] : null;

    public List<Stmt> ParseAll()
    {
        var list = new List<Stmt>();
        while (i < t.Count)
        {
            if (t[i].IsOp(";")) { i++; continue; }
            var s = ParseStatement();
            if (s != null) list.Add(s);
        }
        return list;
    }

    Stmt ParseStatement()
    {
        while (Peek() != null && Peek().IsOp(";")) i++;
        var a = Peek();
        if (a == null) return null;
        int pos = a.Pos;
        Stmt st = ParseStatementInner();
        if (st != null) st.Line = pos;
        return st;
    }

    Stmt ParseStatementInner()
    {
        var a = Peek();
        if (a.Kind == TokKind.Word)
        {
            switch (a.Up)
            {
                case "IF":
                {
                    i++;
                    var cond = ReadUntilStatement(condition: true);
                    var then = ParseStatement();
                    Stmt els = null;
                    while (Peek() != null && Peek().IsOp(";")) i++;
                    if (Peek() != null && Peek().Is("ELSE")) { i++; els = ParseStatement(); }
                    return new IfStmt { Cond = cond, Then = then, Else = els };
                }
                case "BEGIN":
                {
                    var b = Peek(1);
                    if (b != null && (b.Is("TRAN") || b.Is("TRANSACTION") || b.Is("DISTRIBUTED")))
                    {
                        i += 2;
                        if (b.Is("DISTRIBUTED")) i++;
                        string name = null;
                        if (Peek() != null && (Peek().Kind == TokKind.Word || Peek().Kind == TokKind.Variable) && !StartWords.Contains(Peek().Text) && !Peek().Is("WITH")) { name = Peek().Text; i++; }
                        return new TranStmt { Kind = "BEGIN", Name = name };
                    }
                    if (b != null && b.Is("TRY"))
                    {
                        i += 2;
                        var tb = ParseBlockUntilEnd("TRY");
                        BlockStmt cb = new BlockStmt();
                        while (Peek() != null && Peek().IsOp(";")) i++;
                        if (Peek() != null && Peek().Is("BEGIN") && Peek(1) != null && Peek(1).Is("CATCH")) { i += 2; cb = ParseBlockUntilEnd("CATCH"); }
                        return new TryStmt { Try = tb, Catch = cb };
                    }
                    i++;
                    return ParseBlockUntilEnd(null);
                }
                case "COMMIT":
                case "ROLLBACK":
                case "SAVE":
                {
                    i++;
                    if (Peek() != null && (Peek().Is("TRAN") || Peek().Is("TRANSACTION") || Peek().Is("WORK"))) i++;
                    string name = null;
                    if (Peek() != null && (Peek().Kind == TokKind.Word || Peek().Kind == TokKind.Variable) && !StartWords.Contains(Peek().Text)) { name = Peek().Text; i++; }
                    return new TranStmt { Kind = a.Up, Name = name };
                }
                case "DECLARE":
                {
                    i++;
                    var d = new DeclareStmt();
                    while (true)
                    {
                        var v = Peek();
                        if (v == null || v.Kind != TokKind.Variable) throw new TSqlException("Incorrect syntax near 'DECLARE'.", 102);
                        i++;
                        if (Peek() != null && Peek().Is("AS")) i++;
                        var type = new List<Tok>();
                        // SQL Server accepts DECLARE of table variables and cursors, but this stub
                        // rejects both with error 50000.
                        if (Peek() != null && (Peek().Is("TABLE") || Peek().Is("CURSOR"))) throw new TSqlException("The SQL Server stand-in does not support table variables or cursors.", 50000);
                        type.Add(t[i++]);
                        if (Peek() != null && Peek().IsOp("(")) { int e = MatchParen(i); type.AddRange(t.GetRange(i, e - i + 1)); i = e + 1; }
                        List<Tok> init = null;
                        if (Peek() != null && Peek().IsOp("="))
                        {
                            i++;
                            init = ReadExpr(stopAtComma: true);
                        }
                        d.Vars.Add((v.Text, type, init));
                        if (Peek() != null && Peek().IsOp(",")) { i++; continue; }
                        break;
                    }
                    return d;
                }
                case "SET":
                {
                    var v = Peek(1);
                    if (v != null && v.Kind == TokKind.Variable)
                    {
                        i += 2;
                        var op = Peek();
                        i++;
                        var expr = ReadExpr();
                        return new SetVarStmt { Name = v.Text, Op = op.Text, Expr = expr };
                    }
                    return new SetOptionStmt { Toks = ReadUntilStatement(false) };
                }
                case "EXEC":
                case "EXECUTE":
                    return ParseExec();
                case "RETURN":
                {
                    i++;
                    var e = ReadUntilStatement(false);
                    return new ReturnStmt { Expr = e.Count > 0 ? e : null };
                }
                case "PRINT":
                    i++;
                    return new PrintStmt { Expr = ReadUntilStatement(false) };
                case "RAISERROR":
                case "THROW":
                {
                    i++;
                    var rt = ReadUntilStatement(false);
                    if (rt.Count > 0 && rt[0].IsOp("(")) rt = rt.GetRange(1, MatchParenIn(rt, 0) - 1);
                    var args = SplitTopLevel(rt, ",");
                    return new RaiseStmt { Args = args, Throw = a.Up == "THROW" };
                }
                case "USE":
                {
                    i++;
                    var db = t[i++].Text;
                    return new UseStmt { Db = db };
                }
                case "WHILE":
                    // SQL Server runs WHILE loops, but this stub rejects every WHILE statement
                    // with error 50000.
                    throw new TSqlException("The SQL Server stand-in does not support WHILE loops.", 50000);
                case "GO":
                    i++;
                    return null;
            }
        }
        var toks = ReadUntilStatement(false);
        if (toks.Count == 0) throw new TSqlException("Incorrect syntax near '" + a.Text + "'.", 156);
        return new SqlStmt { Toks = toks };
    }

    BlockStmt ParseBlockUntilEnd(string tail)
    {
        var b = new BlockStmt();
        while (true)
        {
            while (Peek() != null && Peek().IsOp(";")) i++;
            var p = Peek();
            if (p == null) throw new TSqlException("Incorrect syntax: missing END.", 102);
            if (p.Is("END"))
            {
                i++;
                if (tail != null && Peek() != null && Peek().Is(tail)) i++;
                return b;
            }
            var s = ParseStatement();
            if (s != null) b.Body.Add(s);
        }
    }

    Stmt ParseExec()
    {
        i++;
        var ex = new ExecStmt();
        if (Peek() != null && Peek().IsOp("("))
        {
            int e = MatchParen(i);
            ex.DynamicSql = t.GetRange(i + 1, e - i - 1);
            i = e + 1;
            return ex;
        }
        if (Peek() != null && Peek().Kind == TokKind.Variable && Peek(1) != null && Peek(1).IsOp("="))
        {
            ex.ReturnVar = Peek().Text; i += 2;
        }
        var name = new List<Tok>();
        while (Peek() != null && (Peek().Kind is TokKind.Word or TokKind.QuotedIdent || Peek().IsOp(".")))
        {
            if (name.Count > 0 && !Peek().IsOp(".") && !name[^1].IsOp(".")) break;
            name.Add(t[i++]);
        }
        ex.Name = name;
        var rest = ReadUntilStatement(false);
        foreach (var arg in SplitTopLevel(rest, ","))
        {
            if (arg.Count == 0) continue;
            string pname = null;
            var expr = arg;
            if (arg.Count >= 2 && arg[0].Kind == TokKind.Variable && arg[1].IsOp("=")) { pname = arg[0].Text; expr = arg.GetRange(2, arg.Count - 2); }
            bool output = false;
            if (expr.Count > 0 && (expr[^1].Is("OUTPUT") || expr[^1].Is("OUT"))) { output = true; expr = expr.GetRange(0, expr.Count - 1); }
            ex.Args.Add((pname, expr, output));
        }
        return ex;
    }

    /// <summary>Reads an expression (for SET/DECLARE): up to a statement start at depth 0.</summary>
    List<Tok> ReadExpr(bool stopAtComma = false) => ReadUntilStatement(true, exprMode: true, stopAtComma: stopAtComma);

    int MatchParen(int open) => MatchParenIn(t, open);

    public static int MatchParenIn(List<Tok> toks, int open)
    {
        int d = 0;
        for (int k = open; k < toks.Count; k++)
        {
            if (toks[k].IsOp("(")) d++;
            else if (toks[k].IsOp(")")) { d--; if (d == 0) return k; }
        }
        throw new TSqlException("Incorrect syntax: unbalanced parentheses.", 102);
    }

    public static List<List<Tok>> SplitTopLevel(List<Tok> toks, string sep)
    {
        var res = new List<List<Tok>>();
        var cur = new List<Tok>();
        int d = 0, caseDepth = 0;
        foreach (var x in toks)
        {
            if (x.IsOp("(")) d++;
            else if (x.IsOp(")")) d--;
            else if (x.Is("CASE")) caseDepth++;
            else if (x.Is("END") && caseDepth > 0) caseDepth--;
            if (d == 0 && caseDepth == 0 && x.Kind == TokKind.Op && x.Text == sep) { res.Add(cur); cur = new List<Tok>(); continue; }
            cur.Add(x);
        }
        if (cur.Count > 0 || res.Count > 0) res.Add(cur);
        return res;
    }

    /// <summary>Collects tokens of one statement (or an IF condition / expression) up to the start of the next one.</summary>
    List<Tok> ReadUntilStatement(bool condition, bool exprMode = false, bool stopAtComma = false)
    {
        var res = new List<Tok>();
        int depth = 0, caseDepth = 0;
        string first = null;
        bool seenSelectOrValues = false, seenSet = false;
        while (i < t.Count)
        {
            var x = t[i];
            if (depth == 0 && x.IsOp(";")) { i++; break; }
            if (depth == 0 && caseDepth == 0 && stopAtComma && x.IsOp(",")) break;
            if (x.IsOp("(")) depth++;
            else if (x.IsOp(")")) depth--;
            if (depth == 0 && x.Kind == TokKind.Word)
            {
                string up = x.Up;
                if (up == "CASE") caseDepth++;
                else if (up == "END" && caseDepth > 0) { caseDepth--; res.Add(x); i++; continue; }
                else if (caseDepth == 0 && res.Count > 0 && StartWords.Contains(up) && IsNewStatement(up, first, res[^1], seenSelectOrValues, seenSet, condition || exprMode))
                    break;
                else if (caseDepth == 0 && res.Count == 0 && (up == "END" || up == "ELSE") && !condition) break;
                if (res.Count == 0) first = up;
                if (up == "SELECT" || up == "VALUES") seenSelectOrValues = true;
                if (up == "SET") seenSet = true;
            }
            else if (res.Count == 0 && first == null) first = x.Kind == TokKind.Word ? x.Up : "";
            res.Add(x);
            i++;
        }
        return res;
    }

    static bool IsNewStatement(string kw, string first, Tok prev, bool seenSelectOrValues, bool seenSet, bool exprMode)
    {
        string p = prev.Kind == TokKind.Word ? prev.Up : prev.Kind == TokKind.Op ? prev.Text : "";
        if (first == "SET" && !exprMode) return true; // SET option ON|OFF  <next statement>
        if (p is "," or "." or "ON" or "FOR" or "AFTER" or "OF" or "INSTEAD" or "TABLE" or "VIEW" or "INDEX" or "PROCEDURE" or "PROC" or "FUNCTION" or "TRIGGER" or "SCHEMA" or "DATABASE" or "TYPE" or "=" or "(")
            return false;
        if (exprMode) return kw != "SELECT" || !(p is "UNION" or "ALL" or "EXCEPT" or "INTERSECT");
        switch (kw)
        {
            case "SELECT":
                if (p is "UNION" or "ALL" or "EXCEPT" or "INTERSECT") return false;
                if (first == "INSERT" && !seenSelectOrValues) return false;
                if (first == "WITH" && !seenSelectOrValues) return false;
                if ((first == "CREATE" || first == "ALTER") && p == "AS") return false;
                return true;
            case "INSERT":
            case "UPDATE":
            case "DELETE":
                if (first == "WITH" && !seenSelectOrValues) return false;
                if (first == "MERGE") return false;
                if (p is "DELETE" or "UPDATE") return false;
                return true;
            case "SET":
                if (first == "UPDATE" && !seenSet) return false;
                if (first == "ALTER" || first == "MERGE") return false;
                if (p is "DELETE" or "UPDATE") return false;
                return true;
            case "DROP":
                if (first == "ALTER") return false;
                return true;
            case "EXEC":
            case "EXECUTE":
                if (first == "INSERT" && !seenSelectOrValues) return false;
                return true;
            case "END":
            case "ELSE":
                return true;
            default:
                return true;
        }
    }
}
