// Stand-in for Microsoft SQL Server (stubs/SqlServer): T-SQL interpreter that runs control flow itself and hands queries to SQLite.
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

sealed class Var { public SqlType Type; public object Value; }
sealed class Scope { public readonly Dictionary<string, Var> V = new(StringComparer.OrdinalIgnoreCase); }
sealed class Arg { public string Name; public object Value; public bool Output, IsDefault; public Var Target; public Item Param; }
sealed class ReturnEx : Exception { public int Status; }

sealed partial class Interp
{
    const string NowSql = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
    const string NewIdSql = "upper(hex(randomblob(4))||'-'||hex(randomblob(2))||'-4'||substr(hex(randomblob(2)),2)||'-'||substr('89AB',1+abs(random())%4,1)||substr(hex(randomblob(2)),2)||'-'||hex(randomblob(6)))";
    static readonly ConcurrentDictionary<string, ProcDef> ProcCache = new();
    static readonly HashSet<string> ListEnd = new() { "FROM", "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT", "INTO", "FOR", "OPTION" };

    readonly SqliteConnection db; readonly TdsWriter w;
    bool noCount; int depth, tranCount; long rowCount; string lastSql;

    public Interp(SqliteConnection db, TdsWriter w, string dbName)
    {
        this.db = db; this.w = w;
        NonQuery("PRAGMA busy_timeout=30000");
        NonQuery("PRAGMA journal_mode=WAL");
        NonQuery("PRAGMA foreign_keys=ON");
        NonQuery("CREATE TABLE IF NOT EXISTS __procedures(name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT NOT NULL)");
        const string tables = "FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> '__procedures'";
        // This view holds only user tables as type U and stored procedures as type P, every row
        // with uid 1 and an id made from a SQLite row id. SQL Server's sysobjects also lists
        // views, constraints, functions and system objects.
        NonQuery($@"CREATE TEMP VIEW sysobjects AS
            SELECT name COLLATE NOCASE AS name, rowid AS id, 'U' COLLATE NOCASE AS type, 'U' COLLATE NOCASE AS xtype, 1 AS uid {tables}
            UNION ALL SELECT name, 1000000 + rowid, 'P', 'P', 1 FROM main.__procedures");
        NonQuery($@"CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT '{dbName.Replace("'", "''")}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA,
            name COLLATE NOCASE AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE {tables}");
        Functions.Register(db);
    }

    void NonQuery(string sql) { using var c = db.CreateCommand(); c.CommandText = lastSql = sql; c.ExecuteNonQuery(); }

    /// <summary>
    /// A pooled-connection reset here only turns NOCOUNT off and rolls back an open transaction.
    /// SQL Server's reset also drops temporary tables and restores other session settings.
    /// </summary>
    public void Reset() { noCount = false; if (tranCount > 0) Tran("ROLLBACK"); }

    public void Tran(string what)
    {
        if (what == "BEGIN") { if (tranCount++ == 0) NonQuery("BEGIN"); }
        else if (what == "COMMIT") { if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."); if (--tranCount == 0) NonQuery("COMMIT"); }
        else { if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); tranCount = 0; NonQuery("ROLLBACK"); }
    }

    // ---------------------------------------------------------------- entry points

    public void Batch(string sql)
    {
        // Any error here, a constraint violation included, ends the rest of the batch. SQL Server
        // keeps running a batch after many statement-level errors, such as a duplicate key, unless
        // XACT_ABORT is on.
        try { Run(new Parser(sql).ParseAll(), new Scope()); }
        catch (ReturnEx) { }
        catch (Exception e) { Fail(e); w.Done(0xFD, TdsWriter.Error, 0, 0); return; }
        finally { depth = 0; }
        w.Done(0xFD, 0, 0, 0);
    }

    public void Rpc(string name, List<Arg> args)
    {
        try
        {
            ProcDef def; IList<Arg> pass = args;
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".sp_executesql", StringComparison.OrdinalIgnoreCase))
            { def = ExecSqlDef(args); pass = args.Skip(2).ToList(); }
            else def = LoadProc(name);
            var (status, sc) = Invoke(def, pass);
            w.ReturnStatus(status);
            for (int i = 0; i < args.Count; i++)
            {
                var a = args[i];
                if (!a.Output || a.Param == null) continue;
                w.ReturnValue(i, a.Name.StartsWith('@') ? a.Name : "@" + a.Name, a.Param.Type, Conv.To(sc.V[a.Param.Name].Value, a.Param.Type));
            }
            w.Done(0xFE, 0, 0, 0);
        }
        catch (Exception e) { Fail(e); w.Done(0xFE, TdsWriter.Error, 0, 0); }
        finally { depth = 0; }
    }

    void Fail(Exception e)
    {
        var err = e switch
        {
            SqlError s => s,
            SqliteException s => MapSqlite(s),
            ReturnEx => new SqlError(50000, "RETURN outside of its block."),
            _ => new SqlError(50000, e.Message),
        };
        if (e is not SqlError and not SqliteException) Console.Error.WriteLine(e);
        w.Err(err);
    }

    /// <summary>
    /// Only these SQLite messages map to SQL Server error numbers; every other SQLite error comes
    /// back as 50000 with SQLite's text and the last SQL sent. The duplicate-key and foreign-key
    /// messages also lack the constraint name and key value that SQL Server reports.
    /// </summary>
    SqlError MapSqlite(SqliteException e)
    {
        var m = Regex.Match(e.Message, @"'(.*)'\.?$", RegexOptions.Singleline);
        var msg = m.Success ? m.Groups[1].Value : e.Message;
        Match g(string rx) => Regex.Match(msg, rx);
        Match x;
        if ((x = g(@"^no such table: (?:\w+\.)?(.+)$")).Success) return new(208, $"Invalid object name '{x.Groups[1].Value}'.");
        if ((x = g(@"^no such column: (.+)$")).Success) return new(207, $"Invalid column name '{x.Groups[1].Value}'.");
        if ((x = g(@"^(?:table|view) (\S+) already exists")).Success) return new(2714, $"There is already an object named '{x.Groups[1].Value.Trim('"')}' in the database.");
        if ((x = g(@"^UNIQUE constraint failed: (.+)$")).Success) return new(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key ({x.Groups[1].Value}).");
        if ((x = g(@"^NOT NULL constraint failed: (\w+)\.(.+)$")).Success)
            return new(515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
        if (msg.StartsWith("FOREIGN KEY constraint failed")) return new(547, "The statement conflicted with a FOREIGN KEY constraint.");
        return new(50000, $"{msg} (SQLite, in: {lastSql})");
    }

    // ---------------------------------------------------------------- statements

    void Run(List<St> body, Scope sc) { foreach (var s in body) Exec(s, sc); }

    void Exec(St s, Scope sc)
    {
        switch (s.Kind)
        {
            case "BLOCK": Run(s.Body, sc); break;
            case "IF":
                if (Cond(s.T, sc)) Exec(s.Then, sc); else if (s.Else != null) Exec(s.Else, sc);
                break;
            case "DECLARE":
                foreach (var it in s.Items)
                {
                    if (sc.V.ContainsKey(it.Name)) throw new SqlError(134, $"The variable name '{it.Name}' has already been declared. Variable names must be unique within a query batch or stored procedure.");
                    sc.V[it.Name] = new Var { Type = it.Type, Value = it.Expr == null ? null : Conv.To(Eval(it.Expr, sc), it.Type) };
                }
                break;
            case "SET": { var v = Lookup(s.Name, sc); v.Value = Conv.To(Eval(s.T, sc), v.Type); break; }
            case "OPTION": if (s.Name == "NOCOUNT") noCount = s.T.Count > 0 && s.T[^1].U == "ON"; break;
            case "SQL": RunSql(s, sc); break;
            case "EXECSTR":
                {
                    var text = Eval(s.T, sc) as string ?? throw new SqlError(50000, "EXEC(...) needs a string.");
                    depth++;
                    try { Run(new Parser(text).ParseAll(), new Scope()); } finally { depth--; }
                    break;
                }
            case "EXECPROC": ExecProc(s, sc); break;
            case "RETURN":
                throw new ReturnEx { Status = s.T.Count == 0 ? 0 : (int)((long?)Conv.To(Eval(s.T, sc), new SqlType(K.Int)) ?? 0) };
            case "CREATEPROC": CreateProc(s); break;
            case "CREATETABLE": Ddl(CreateTable(s.T, sc)); break;
            case "CREATEINDEX": Ddl(CreateIndex(s.T, sc)); break;
            default: throw new SqlError(50000, $"Unsupported statement: {s.Text}");
        }
    }

    Var Lookup(string name, Scope sc) =>
        sc.V.TryGetValue(name, out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

    void Ddl(string sql) { NonQuery(sql); WriteDone(0, 0); }

    void WriteDone(ushort cmd, long count, bool counted = false) =>
        w.Done(depth > 0 ? (byte)0xFF : (byte)0xFD, (ushort)(TdsWriter.More | (counted && !noCount ? TdsWriter.Count : 0)), cmd, count);

    /// <summary>Evaluates an expression: literals and variables directly, anything else as SELECT in SQLite.</summary>
    object Eval(List<Tok> e, Scope sc)
    {
        if (e.Count == 1)
        {
            var k = e[0];
            if (k.K == TK.Str) return k.V;
            if (k.K == TK.Var && !k.T.StartsWith("@@")) return Lookup(k.T, sc).Value;
            if (k.K == TK.Word && k.U == "NULL") return null;
            if (k.K == TK.Num && long.TryParse(k.T, out var l)) return l;
        }
        var used = new HashSet<string>();
        using var cmd = Cmd("SELECT " + Translate(e, sc, used), used, sc);
        using var r = cmd.ExecuteReader();
        return r.Read() && !r.IsDBNull(0) ? r.GetValue(0) : null;
    }

    bool Cond(List<Tok> e, Scope sc)
    {
        var used = new HashSet<string>();
        using var cmd = Cmd($"SELECT CASE WHEN {Translate(e, sc, used)} THEN 1 ELSE 0 END", used, sc);
        return Convert.ToInt64(cmd.ExecuteScalar()) == 1;
    }

    SqliteCommand Cmd(string sql, HashSet<string> used, Scope sc)
    {
        var c = db.CreateCommand(); c.CommandText = lastSql = sql;
        foreach (var n in used) c.Parameters.AddWithValue(n, n == "@__rowcount" ? rowCount : Conv.ToSqlite(Lookup(n, sc).Value));
        return c;
    }

    void RunSql(St s, Scope sc)
    {
        var toks = s.T; Dictionary<string, SqlType> hints = null; List<string> assign = null;
        if (s.Name == "SELECT") (toks, assign, hints) = SelectList(toks, sc);
        else if (s.Name == "INSERT" && toks.Count > 1 && toks[1].U != "INTO") toks = toks.Take(1).Append(Tok.Word("INTO")).Concat(toks.Skip(1)).ToList();
        else if (s.Name == "DELETE" && toks.Count > 1 && toks[1].U != "FROM") toks = toks.Take(1).Append(Tok.Word("FROM")).Concat(toks.Skip(1)).ToList();
        var used = new HashSet<string>();
        using var cmd = Cmd(Translate(toks, sc, used), used, sc);
        using var r = cmd.ExecuteReader();
        if (assign != null)
        {
            object[] last = null; long n = 0;
            while (r.Read()) { last = new object[r.FieldCount]; for (int i = 0; i < last.Length; i++) last[i] = r.IsDBNull(i) ? null : r.GetValue(i); n++; }
            if (last != null) for (int i = 0; i < assign.Count; i++) { var v = Lookup(assign[i], sc); v.Value = Conv.To(last[i], v.Type); }
            rowCount = n;
            return;
        }
        if (r.FieldCount > 0) { rowCount = SendRows(r, hints); WriteDone(TdsWriter.CmdSelect, rowCount, true); return; }
        rowCount = Math.Max(0, r.RecordsAffected);
        WriteDone(s.Name switch { "INSERT" => TdsWriter.CmdInsert, "UPDATE" => TdsWriter.CmdUpdate, _ => TdsWriter.CmdDelete }, rowCount, true);
    }

    /// <summary>Sends a SQLite result as COLMETADATA + ROWs; column types from the declared table column, a variable, or the values.</summary>
    long SendRows(SqliteDataReader r, Dictionary<string, SqlType> hints)
    {
        int n = r.FieldCount;
        var decl = new string[n];
        for (int i = 0; i < n; i++) try { decl[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            rows.Add(row);
        }
        var cols = new List<Col>();
        for (int i = 0; i < n; i++)
        {
            var name = r.GetName(i); var vals = rows.Select(x => x[i]);
            bool generic = decl[i] == null || decl[i].ToUpperInvariant() is "INTEGER" or "REAL" or "TEXT" or "BLOB";
            SqlType t = hints != null && hints.TryGetValue(name, out var h) ? h : null;
            bool scaleFromValues = false;
            // A column declared as decimal goes out as decimal(38,s), where s is the largest scale
            // among the converted values. SQL Server would report the declared precision and scale
            // instead.
            if (t == null && !generic && (t = SqlType.Parse(decl[i], -1)) != null && t.Kind == K.Decimal) { t = new SqlType(K.Decimal, 0, 38, 28); scaleFromValues = true; }
            // A column has no usable declared type when that type is missing or is SQLite's
            // generic INTEGER, REAL, TEXT or BLOB. If no hint applies either, the type comes from
            // this result's values, so two runs of one query can report different types. SQL
            // Server's column types do not depend on the data.
            t ??= Conv.Infer(vals);
            foreach (var row in rows) row[i] = Conv.To(row[i], t);
            // An int, smallint or tinyint column whose values leave that type's range is widened
            // to bigint, so the reported type follows the data. For example, a tinyint column
            // holding 300 goes out as bigint.
            if (t.Kind is K.Int or K.TinyInt or K.SmallInt && rows.Any(x => x[i] is long l && (l < int.MinValue || l > int.MaxValue || (t.Kind != K.Int && (l < short.MinValue || l > short.MaxValue || (t.Kind == K.TinyInt && (l < 0 || l > 255)))))))
                t = new SqlType(K.BigInt);
            if (scaleFromValues) t = new SqlType(K.Decimal, 0, 38, (byte)rows.Select(x => x[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max());
            cols.Add(new Col { Name = name.StartsWith("__c") ? "" : name, Type = TdsWriter.Wire(t, vals) });
        }
        w.ResultSet(cols, rows);
        return rows.Count;
    }

    /// <summary>Rewrites a SELECT list: "alias = expr" items to "expr AS alias", finds "@v = expr" assignments and the types of selected variables.</summary>
    (List<Tok>, List<string>, Dictionary<string, SqlType>) SelectList(List<Tok> t, Scope sc)
    {
        int i = 1;
        if (i < t.Count && t[i].U is "ALL" or "DISTINCT") i++;
        if (i < t.Count && t[i].U == "TOP") { i++; i = i < t.Count && t[i].T == "(" ? Parser.Match(t, i) + 1 : i + 1; if (i < t.Count && t[i].U == "PERCENT") i++; }
        int start = i, d = 0;
        for (; i < t.Count; i++)
        {
            if (t[i].T == "(") d++; else if (t[i].T == ")") d--;
            else if (d == 0 && t[i].K == TK.Word && ListEnd.Contains(t[i].U)) break;
        }
        var items = Parser.Split(t, start, i);
        var hints = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        List<string> assign = null;
        var outList = t.Take(start).ToList();
        for (int j = 0; j < items.Count; j++)
        {
            var it = items[j];
            if (it.Count >= 3 && it[1].T == "=")
            {
                if (it[0].K == TK.Var) { (assign ??= new()).Add(it[0].T); it = it.Skip(2).ToList(); }
                else if (it[0].K is TK.Word or TK.Quoted or TK.Str) it = it.Skip(2).Append(Tok.Word("AS")).Append(it[0]).ToList();
            }
            string alias = it.Count >= 3 && it[^2].U == "AS" ? (it[^1].V ?? it[^1].T) : null;
            var expr = alias != null ? it.Take(it.Count - 2).ToList() : it;
            if (alias == null && it.Count == 2 && it[1].K is TK.Word or TK.Quoted && it[0].K == TK.Var) { alias = it[1].V ?? it[1].T; expr = it.Take(1).ToList(); }
            bool isCast = expr.Count > 3 && expr[0].U is "CAST" or "CONVERT" && expr[1].T == "(" && Parser.Match(expr, 1) == expr.Count - 1;
            if (alias == null && assign == null && (isCast || (expr.Count == 1 && expr[0].K == TK.Var)))
            {   // unnamed column, as on SQL Server; the alias carries the type hint
                alias = "__c" + j; it = it.Append(Tok.Word("AS")).Append(Tok.Word(alias)).ToList();
            }
            if (expr.Count == 1 && expr[0].K == TK.Var && sc.V.TryGetValue(expr[0].T, out var v)) hints[alias ?? expr[0].T] = v.Type;
            else if (alias != null && isCast)
            {
                int a = 2, b = expr.Count - 1;
                if (expr[0].U == "CAST") a = expr.FindLastIndex(x => x.U == "AS") + 1; else b = expr.FindIndex(x => x.T == ",");
                if (a > 0 && b > a) { var ty = SqlType.Parse(string.Concat(expr.GetRange(a, b - a).Select(x => x.T)), 30); if (ty != null) hints[alias] = ty; }
            }
            if (j > 0) outList.Add(Tok.Op(","));
            outList.AddRange(it);
        }
        outList.AddRange(t.Skip(i));
        if (assign != null && assign.Count != items.Count)
            throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
        return (outList, assign, hints);
    }

    // ---------------------------------------------------------------- procedures

    ProcDef LoadProc(string name)
    {
        // Database and schema prefixes are dropped and only the last name part is looked up, so
        // dbo.P and other.P find the same procedure. SQL Server resolves the full name.
        name = name.Split('.')[^1].Trim('[', ']');
        using var c = db.CreateCommand();
        c.CommandText = lastSql = "SELECT body FROM __procedures WHERE name = @n";
        c.Parameters.AddWithValue("@n", name);
        var body = c.ExecuteScalar() as string ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        return ProcCache.GetOrAdd(body, b => new Parser(b).Procedure());
    }

    ProcDef ExecSqlDef(IList<Arg> args)
    {
        var stmt = args.Count > 0 ? args[0].Value as string : null;
        if (stmt == null) throw new SqlError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
        var decl = args.Count > 1 ? args[1].Value as string ?? "" : "";
        return new ProcDef { Name = "sp_executesql", Params = new Parser(decl).Params(), Body = new Parser(stmt).ParseAll() };
    }

    (int, Scope) Invoke(ProcDef def, IList<Arg> args)
    {
        var sc = new Scope(); var given = new Dictionary<Item, Arg>(); int pos = 0; bool named = false;
        foreach (var a in args)
        {
            Item prm;
            if (!string.IsNullOrEmpty(a.Name))
            {
                named = true; var nm = a.Name.TrimStart('@');
                prm = def.Params.Find(x => x.Name.TrimStart('@').Equals(nm, StringComparison.OrdinalIgnoreCase))
                    ?? throw new SqlError(8145, $"{(a.Name.StartsWith('@') ? a.Name : "@" + a.Name)} is not a parameter for procedure {def.Name}.");
            }
            else
            {
                if (named) throw new SqlError(119, "Must pass parameter number 2 and subsequent parameters as '@name = value'.");
                if (pos >= def.Params.Count) throw new SqlError(8144, $"Procedure or function {def.Name} has too many arguments specified.");
                prm = def.Params[pos++];
            }
            if (a.Output && !prm.Output)
                throw new SqlError(8162, $"The formal parameter \"{prm.Name}\" was not declared as an OUTPUT parameter, but the actual parameter passed in requested output.");
            given[prm] = a; a.Param = prm;
        }
        foreach (var prm in def.Params)
        {
            object v;
            if (given.TryGetValue(prm, out var a) && !a.IsDefault) v = a.Value;
            else if (prm.Expr != null) v = Eval(prm.Expr, sc);
            else throw new SqlError(201, $"Procedure or function '{def.Name}' expects parameter '{prm.Name}', which was not supplied.");
            sc.V[prm.Name] = new Var { Type = prm.Type, Value = Conv.To(v, prm.Type) };
        }
        bool saved = noCount; int status = 0; depth++;
        try { Run(def.Body, sc); }
        catch (ReturnEx r) { status = r.Status; }
        catch (SqlError e) when (e.Proc == "") { e.Proc = def.Name; throw; }
        catch (SqliteException e) { var m = MapSqlite(e); m.Proc = def.Name; throw m; }
        finally { depth--; noCount = saved; }
        return (status, sc);
    }

    void ExecProc(St s, Scope sc)
    {
        var args = new List<Arg>();
        foreach (var it in s.Items)
        {
            var a = new Arg { Name = it.Name, Output = it.Output, IsDefault = it.IsDefault };
            if (!a.IsDefault)
            {
                if (it.Expr.Count == 1 && it.Expr[0].K == TK.Var && !it.Expr[0].T.StartsWith("@@")) { a.Target = Lookup(it.Expr[0].T, sc); a.Value = a.Target.Value; }
                else a.Value = Eval(it.Expr, sc);
            }
            args.Add(a);
        }
        bool execSql = s.Name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
        var def = execSql ? ExecSqlDef(args) : LoadProc(s.Name);
        var (status, psc) = Invoke(def, execSql ? args.Skip(2).ToList() : args);
        foreach (var a in args)
            if (a.Output && a.Target != null) a.Target.Value = Conv.To(psc.V[a.Param.Name].Value, a.Target.Type);
        if (s.Ret != null) Lookup(s.Ret, sc).Value = (long)status;
    }

    void CreateProc(St s)
    {
        var def = new Parser(s.Text).Procedure();   // syntax check now, like SQL Server
        ProcCache.TryAdd(s.Text, def);
        using var c = db.CreateCommand();
        c.Parameters.AddWithValue("@n", s.Name); c.Parameters.AddWithValue("@b", s.Text);
        c.CommandText = "SELECT count(*) FROM __procedures WHERE name = @n";
        bool exists = Convert.ToInt64(c.ExecuteScalar()) > 0;
        if (exists) throw new SqlError(2714, $"There is already an object named '{s.Name}' in the database.");
        c.CommandText = lastSql = "INSERT INTO __procedures(name, body) VALUES (@n, @b)";
        c.ExecuteNonQuery();
        WriteDone(0, 0);
    }
}
