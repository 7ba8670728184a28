// Stand-in for Microsoft SQL Server (stubs/SqlServer): T-SQL tokenizer and statement parser (batches without GO).
using System.Text;

enum TK { Word, Var, Str, Num, Quoted, Op }

sealed class Tok
{
    public TK K; public string T, V; public int Pos, End;
    string u;
    /// <summary>Upper-case text for words, the raw text otherwise.</summary>
    public string U => K == TK.Word ? (u ??= T.ToUpperInvariant()) : T;
    public static Tok Op(string s) => new() { K = TK.Op, T = s };
    public static Tok Word(string s) => new() { K = TK.Word, T = s };
}

/// <summary>A statement; the fields used depend on Kind.</summary>
sealed class St
{
    public string Kind, Name, Text, Ret;
    public List<Tok> T = new();
    public List<St> Body;
    public St Then, Else;
    public List<Item> Items;
}

/// <summary>A DECLARE variable, a procedure parameter or an EXEC argument.</summary>
sealed class Item { public string Name; public SqlType Type; public List<Tok> Expr; public bool Output, IsDefault; }

sealed class Parser
{
    static readonly HashSet<string> StmtStart = new() { "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "ELSE", "BEGIN", "END",
        "EXEC", "EXECUTE", "RETURN", "CREATE", "GO" };
    public readonly List<Tok> t; public int p; readonly string src;

    public Parser(string sql) { src = sql; t = Lex(sql); }

    public static List<Tok> Lex(string s)
    {
        var l = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int d = 0;
                do
                {
                    if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { d++; i += 2; }
                    else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { d--; i += 2; }
                    else i++;
                } while (d > 0 && i < n);
                continue;
            }
            int st = i; var tok = new Tok { Pos = st };
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, $"Unclosed quotation mark after the character string '{sb}'.");
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                tok.K = c == '\'' ? TK.Str : TK.Quoted; tok.V = sb.ToString();
            }
            else if (c == '@')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$')) i++;
                tok.K = TK.Var;
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                if (c == '0' && i + 1 < n && (s[i + 1] is 'x' or 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] is 'e' or 'E')) { i++; if (i < n && (s[i] is '+' or '-')) i++; while (i < n && char.IsDigit(s[i])) i++; }
                }
                tok.K = TK.Num;
            }
            else if (char.IsLetter(c) || c is '_' or '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '#' or '$' or '@')) i++;
                tok.K = c == '#' ? TK.Quoted : TK.Word;
                if (c == '#') tok.V = s[st..i];
            }
            else
            {
                tok.K = TK.Op;
                var two = i + 1 < n ? s.Substring(i, 2) : "";
                i += two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" ? 2 : 1;
            }
            tok.T = s[st..i]; tok.End = i;
            l.Add(tok);
        }
        return l;
    }

    public static int Match(List<Tok> t, int open)
    {
        for (int d = 0, i = open; i < t.Count; i++)
        {
            if (t[i].K != TK.Op) continue;
            if (t[i].T == "(") d++;
            else if (t[i].T == ")" && --d == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax: missing ')'.");
    }

    /// <summary>Splits t[a..b) at commas outside parentheses.</summary>
    public static List<List<Tok>> Split(List<Tok> t, int a, int b)
    {
        var r = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0;
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            if (k.K == TK.Op && k.T == "(") d++; else if (k.K == TK.Op && k.T == ")") d--;
            if (d == 0 && k.K == TK.Op && k.T == ",") { r.Add(cur); cur = new(); } else cur.Add(k);
        }
        if (cur.Count > 0 || r.Count > 0) r.Add(cur);
        return r;
    }

    /// <summary>Reads [db.][schema.]name and returns the last part.</summary>
    public static string Name(List<Tok> t, ref int i)
    {
        string name = null;
        while (i < t.Count && t[i].K is TK.Word or TK.Quoted)
        {
            name = t[i].K == TK.Quoted ? t[i].V : t[i].T; i++;
            if (i < t.Count && t[i].T == ".") i++; else break;
            while (i < t.Count && t[i].T == ".") i++;
        }
        return name ?? throw Syntax(t, i);
    }

    public static SqlError Syntax(List<Tok> t, int i) =>
        new(102, i < t.Count ? $"Incorrect syntax near '{t[i].T}'." : "Incorrect syntax near the end of the batch.");

    string Snip(int from) { var s = src[t[from].Pos..].Trim(); return s.Length > 200 ? s[..200] + "..." : s; }

    /// <summary>End of the statement (or expression) starting at i: the next statement keyword outside parentheses and CASE.</summary>
    int ScanEnd(int i, string kind, bool stopAtComma = false)
    {
        int depth = 0, cas = 0; bool allowSelect = kind == "INSERT", allowSet = kind == "UPDATE";
        for (; i < t.Count; i++)
        {
            var k = t[i];
            if (k.K == TK.Op)
            {
                if (k.T == "(") depth++;
                else if (k.T == ")") { if (depth == 0) return i; depth--; }
                else if (depth == 0 && (k.T == ";" || (stopAtComma && k.T == ","))) return i;
                continue;
            }
            if (k.K != TK.Word || depth > 0) continue;
            var u = k.U;
            if (u == "CASE") cas++;
            else if (u == "END" && cas > 0) cas--;
            else if (cas == 0 && StmtStart.Contains(u))
            {
                if (u == "SELECT" && (allowSelect || (i > 0 && t[i - 1].U is "UNION" or "ALL" or "EXCEPT" or "INTERSECT"))) allowSelect = false;
                else if (u == "SET" && allowSet) allowSet = false;
                else return i;
            }
            if (u == "VALUES") allowSelect = false;
        }
        return t.Count;
    }

    List<Tok> Take(int e) { var r = t.GetRange(p, e - p); p = e; return r; }
    bool At(string u, int off = 0) => p + off < t.Count && t[p + off].U == u;

    public List<St> ParseAll()
    {
        var l = new List<St>();
        while (true) { var s = Stmt(); if (s == null) break; l.Add(s); }
        return l;
    }

    St Stmt()
    {
        while (p < t.Count && t[p].T == ";") p++;
        if (p >= t.Count) return null;
        var k = t[p]; int start = p;
        if (k.K != TK.Word) throw Syntax(t, p);
        var s = new St { Kind = k.U };
        switch (k.U)
        {
            case "BEGIN":
                // BEGIN TRY and BEGIN CATCH are rejected here with error 50000. SQL Server runs
                // TRY...CATCH blocks and hands errors from the TRY part to the CATCH part.
                if (At("TRY", 1) || At("CATCH", 1)) throw new SqlError(50000, $"Unsupported statement (TRY/CATCH): {Snip(start)}");
                p++; s.Kind = "BLOCK"; s.Body = new();
                while (true)
                {
                    while (p < t.Count && t[p].T == ";") p++;
                    if (p >= t.Count) throw new SqlError(102, "Incorrect syntax: BEGIN without END.");
                    if (At("END")) { p++; break; }
                    s.Body.Add(Stmt());
                }
                break;
            case "IF":
                p++; s.T = Take(ScanEnd(p, "COND"));
                if (s.T.Count == 0) throw Syntax(t, p);
                s.Then = Stmt() ?? throw Syntax(t, p);
                int save = p;
                while (p < t.Count && t[p].T == ";") p++;
                if (At("ELSE")) { p++; s.Else = Stmt() ?? throw Syntax(t, p); } else p = save;
                break;
            case "DECLARE":
                p++; s.Items = new();
                while (true)
                {
                    if (p >= t.Count || t[p].K != TK.Var) throw Syntax(t, p);
                    var it = new Item { Name = t[p++].T };
                    if (At("AS")) p++;
                    // Table variables and cursor declarations give error 50000 in this stub, while
                    // SQL Server supports DECLARE @x TABLE (...) and DECLARE @x CURSOR.
                    if (At("TABLE") || At("CURSOR")) throw new SqlError(50000, $"Unsupported statement (table variables/cursors): {Snip(start)}");
                    it.Type = Type(1);
                    if (p < t.Count && t[p].T == "=") { p++; it.Expr = Take(ScanEnd(p, "EXPR", true)); }
                    s.Items.Add(it);
                    if (p < t.Count && t[p].T == ",") p++; else break;
                }
                break;
            case "SET":
                if (p + 2 < t.Count && t[p + 1].K == TK.Var)
                {
                    s.Name = t[p + 1].T; var op = t[p + 2].T; p += 3;
                    if (op is not ("=" or "+=" or "-=" or "*=" or "/=")) throw Syntax(t, p - 1);
                    s.T = Take(ScanEnd(p, "EXPR"));
                    if (op != "=") s.T = new List<Tok> { t[start + 1], Tok.Op(op[..1]), Tok.Op("(") }.Concat(s.T).Append(Tok.Op(")")).ToList();
                }
                else { s.Kind = "OPTION"; p++; s.Name = p < t.Count ? t[p].U : ""; s.T = Take(ScanEnd(p, "OPTION")); }
                break;
            case "SELECT": case "INSERT": case "UPDATE": case "DELETE":
                s.Kind = "SQL"; s.Name = k.U; s.T = Take(ScanEnd(p + 1, k.U));
                break;
            case "EXEC": case "EXECUTE": Exec(s); break;
            case "RETURN": p++; s.T = Take(ScanEnd(p, "EXPR")); break;
            case "CREATE": Create(s); break;
            // Statements outside the cases above fail here with error 50000, while SQL Server runs
            // them. Examples are WHILE, PRINT, DROP, TRUNCATE and a WITH common table expression.
            // BEGIN TRANSACTION also ends here, because the BEGIN block branch passes TRANSACTION
            // back to this switch.
            default: throw new SqlError(50000, $"Unsupported statement: {Snip(start)}");
        }
        s.Text = src[t[start].Pos..t[p - 1].End];
        return s;
    }

    /// <summary>Reads a type name with optional (n[,m]) / (max).</summary>
    public SqlType Type(int defLen)
    {
        int i = p; var name = Name(t, ref i); var text = name;
        if (name.Equals("double", StringComparison.OrdinalIgnoreCase) && i < t.Count && t[i].U == "PRECISION") i++;
        if (i < t.Count && t[i].T == "(") { int c = Match(t, i); text += string.Concat(t.GetRange(i, c - i + 1).Select(x => x.T)); i = c + 1; }
        if (i < t.Count && t[i].U == "VARYING") i++;
        p = i;
        return SqlType.Parse(text, defLen) ?? throw new SqlError(2715, $"Cannot find data type {name}.");
    }

    void Exec(St s)
    {
        p++;
        if (p < t.Count && t[p].T == "(")
        {
            int c = Match(t, p); s.Kind = "EXECSTR"; s.T = t.GetRange(p + 1, c - p - 1); p = c + 1;
            return;
        }
        if (p + 1 < t.Count && t[p].K == TK.Var && t[p + 1].T == "=") { s.Ret = t[p].T; p += 2; }
        // EXEC @variable is refused with error 50000. On SQL Server it runs the procedure whose
        // name the variable holds.
        if (p < t.Count && t[p].K == TK.Var) throw new SqlError(50000, "Unsupported statement: EXEC @variable");
        s.Kind = "EXECPROC"; s.Name = Name(t, ref p); s.Items = new();
        int e = ScanEnd(p, "EXPR");
        if (e > p)
            foreach (var a in Split(t, p, e))
            {
                var it = new Item();
                if (a.Count >= 2 && a[0].K == TK.Var && a[1].T == "=") { it.Name = a[0].T; a.RemoveRange(0, 2); }
                if (a.Count > 1 && a[^1].U is "OUTPUT" or "OUT") { it.Output = true; a.RemoveAt(a.Count - 1); }
                if (a.Count == 1 && a[0].U == "DEFAULT") it.IsDefault = true;
                if (a.Count == 0) throw Syntax(t, e);
                it.Expr = a; s.Items.Add(it);
            }
        p = e;
    }

    void Create(St s)
    {
        int q = p + 1;
        var what = q < t.Count ? t[q].U : "";
        if (what is "PROC" or "PROCEDURE")
        {
            q++; s.Kind = "CREATEPROC"; s.Name = Name(t, ref q);
            p = t.Count;   // the procedure is the rest of the batch; Stmt() keeps its text in s.Text
            return;
        }
        if (what is "TABLE" or "INDEX" or "UNIQUE" or "CLUSTERED" or "NONCLUSTERED")
        {
            s.Kind = what == "TABLE" ? "CREATETABLE" : "CREATEINDEX"; s.T = Take(ScanEnd(q, "CREATE")); return;
        }
        // CREATE VIEW, FUNCTION, TRIGGER and other object kinds reach this error 50000, while SQL
        // Server creates them. Only procedures, tables and indexes are taken.
        throw new SqlError(50000, $"Unsupported statement: {Snip(p)}");
    }

    /// <summary>Parses "@p type [= default] [OUTPUT], ..." (procedure headers and sp_executesql declarations).</summary>
    public List<Item> Params()
    {
        var l = new List<Item>();
        bool paren = p < t.Count && t[p].T == "(";
        if (paren) p++;
        while (p < t.Count && t[p].K == TK.Var)
        {
            var it = new Item { Name = t[p++].T };
            if (At("AS")) p++;
            it.Type = Type(1);
            if (p < t.Count && t[p].T == "=")
            {
                int st = ++p;
                if (p < t.Count && t[p].T is "-" or "+") p++;
                p++; it.Expr = t.GetRange(st, p - st);
            }
            while (At("OUT") || At("OUTPUT") || At("READONLY")) { if (!At("READONLY")) it.Output = true; p++; }
            l.Add(it);
            if (p < t.Count && t[p].T == ",") p++; else break;
        }
        if (paren && p < t.Count && t[p].T == ")") p++;
        return l;
    }

    /// <summary>Parses a stored CREATE PROCEDURE text.</summary>
    public ProcDef Procedure()
    {
        while (p < t.Count && t[p].U is "CREATE" or "PROC" or "PROCEDURE") p++;
        var def = new ProcDef { Name = Name(t, ref p) };
        if (p + 1 < t.Count && t[p].T == ";" && t[p + 1].K == TK.Num) p += 2;
        def.Params = Params();
        while (p < t.Count && t[p].U != "AS") p++;   // WITH RECOMPILE / EXECUTE AS ...
        if (p >= t.Count) throw new SqlError(156, "Incorrect syntax: AS expected in CREATE PROCEDURE.");
        p++;
        def.Body = ParseAll();
        return def;
    }
}

sealed class ProcDef { public string Name; public List<Item> Params; public List<St> Body; }
