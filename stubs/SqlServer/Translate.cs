// Stand-in for Microsoft SQL Server (stubs/SqlServer): translation of T-SQL expressions, queries and DDL to SQLite, and the T-SQL functions.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

sealed partial class Interp
{
    static string Quote(string s) => "'" + s.Replace("'", "''") + "'";
    static string QId(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    static string Text(List<Tok> t, int a, int b) => string.Join(" ", t.GetRange(a, b - a).Select(x => x.T));
    static readonly HashSet<string> Hints = new() { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "NOWAIT", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "READCOMMITTED", "SERIALIZABLE" };

    string Translate(List<Tok> t, Scope sc, HashSet<string> used, bool dflt = false)
    {
        var sb = new StringBuilder(); Tr(t, 0, t.Count, sc, used, sb, dflt); return sb.ToString();
    }

    string Sub(List<Tok> t, int a, int b, Scope sc, HashSet<string> used, bool dflt)
    {
        var sb = new StringBuilder(); Tr(t, a, b, sc, used, sb, dflt); return sb.ToString();
    }

    bool IsStr(Tok k, Scope sc) => k != null && (k.K == TK.Str || (k.K == TK.Var && sc.V.TryGetValue(k.T, out var v) && v.Type.IsString));

    void Tr(List<Tok> t, int a, int b, Scope sc, HashSet<string> used, StringBuilder sb, bool dflt)
    {
        var limits = new Dictionary<int, string>(); int depth = 0;
        void E(string s) { if (sb.Length > 0 && sb[^1] != ' ') sb.Append(' '); sb.Append(s); }
        for (int i = a; i < b; i++)
        {
            var k = t[i]; var u = k.U; var nx = i + 1 < b ? t[i + 1] : null;
            switch (k.K)
            {
                case TK.Str: E(Quote(k.V)); continue;
                case TK.Quoted: E(QId(k.V)); continue;
                case TK.Num: E(k.T.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? $"X'{k.T[2..]}'" : k.T); continue;
                case TK.Var: E(VarSql(k.T, sc, used)); continue;
                case TK.Op:
                    if (u == "(") depth++;
                    else if (u == ")") { if (limits.Remove(depth, out var lim)) E("LIMIT " + lim); depth--; }
                    else if (u == "+" && (IsStr(i > a ? t[i - 1] : null, sc) || IsStr(nx, sc))) { E("||"); continue; }
                    E(k.T); continue;
            }
            bool call = nx?.T == "(";
            if (u is "EXISTS" or "IN" && call && i + 2 < b && t[i + 2].T == "(" && Parser.Match(t, i + 2) + 1 == Parser.Match(t, i + 1))
            {   // EXISTS((SELECT ...)): SQLite wants a single pair of parentheses around a subquery
                int c = Parser.Match(t, i + 1); E(k.T); E("(" + Sub(t, i + 3, c - 1, sc, used, dflt) + ")"); i = c; continue;
            }
            if (u == "DBO" && nx?.T == ".") { i++; continue; }
            if (u == "INFORMATION_SCHEMA" && nx?.T == "." && i + 2 < b) { E(u + "_" + (t[i + 2].V ?? t[i + 2].T)); i += 2; continue; }
            if (u == "TOP" && i > a && t[i - 1].U is "SELECT" or "DISTINCT" or "ALL")
            {
                string lim;
                if (call) { int c = Parser.Match(t, i + 1); lim = "(" + Sub(t, i + 2, c, sc, used, dflt) + ")"; i = c; }
                else { lim = Sub(t, i + 1, i + 2, sc, used, dflt); i++; }
                if (i + 1 < b && t[i + 1].U is "PERCENT" or "WITH") throw new SqlError(50000, "Unsupported: TOP ... PERCENT / WITH TIES");
                limits[depth] = lim; continue;
            }
            if (call)
            {
                switch (u)
                {
                    case "ISNULL": E("ifnull"); continue;
                    case "SCOPE_IDENTITY": E("last_insert_rowid"); continue;
                    case "LEN": E("len"); continue;
                    case "GETDATE": case "SYSDATETIME": case "NEWID":
                        if (dflt) { E(u == "NEWID" ? NewIdSql : NowSql); i = Parser.Match(t, i + 1); } else E(u == "NEWID" ? "newid" : "getdate");
                        continue;
                    case "LEFT": case "RIGHT": E("__" + u.ToLowerInvariant()); continue;
                    case "DATEDIFF": case "DATEADD": case "DATEPART": case "DATENAME":
                        if (i + 3 < b && t[i + 2].K is TK.Word or TK.Str && t[i + 3].T == ",")
                        {
                            E(u.ToLowerInvariant() + "("); E(Quote((t[i + 2].V ?? t[i + 2].T).ToLowerInvariant())); depth++; i += 2; continue;
                        }
                        break;
                    case "CAST":
                        {
                            int c = Parser.Match(t, i + 1), asI = -1;
                            for (int j = i + 2, d = 0; j < c; j++) { if (t[j].T == "(") d++; else if (t[j].T == ")") d--; else if (d == 0 && t[j].U == "AS") asI = j; }
                            if (asI < 0) throw Parser.Syntax(t, c);
                            E($"__cast({Sub(t, i + 2, asI, sc, used, dflt)}, {Quote(Text(t, asI + 1, c))})"); i = c; continue;
                        }
                    case "CONVERT":
                        {
                            int c = Parser.Match(t, i + 1); var parts = Parser.Split(t, i + 2, c);
                            if (parts.Count < 2) throw Parser.Syntax(t, c);
                            // The style argument of CONVERT, a third item in parts, is ignored in
                            // this stub. SQL Server uses it to pick date and number formats, so
                            // CONVERT(varchar, d, 103) gives the same text here as
                            // CONVERT(varchar, d).
                            E($"__cast({Translate(parts[1], sc, used, dflt)}, {Quote(string.Join(" ", parts[0].Select(x => x.T)))})"); i = c; continue;
                        }
                    case "OBJECT_ID":
                        {
                            int c = Parser.Match(t, i + 1); var parts = Parser.Split(t, i + 2, c);
                            // Only the name argument is read. A second argument giving the object
                            // type is ignored, whereas SQL Server returns NULL when the object is
                            // of another type.
                            E($"(SELECT id FROM sysobjects WHERE name = __objname({Translate(parts[0], sc, used, dflt)}))"); i = c; continue;
                        }
                }
            }
            else
            {
                if (u == "CURRENT_TIMESTAMP") { E(dflt ? NowSql : "getdate()"); continue; }
                // Table hints such as WITH (NOLOCK) are dropped entirely, so none of their locking
                // or isolation effects happen here.
                if (u == "WITH" && nx?.T == "(" && i + 2 < b && Hints.Contains(t[i + 2].U)) { i = Parser.Match(t, i + 1); continue; }
                // Any collation is reduced to BINARY or NOCASE. Accent, kana and width
                // sensitivity, which SQL Server collations carry, are lost.
                if (u == "COLLATE" && nx != null) { E("COLLATE " + (nx.U.Contains("_CS") || nx.U.Contains("BIN") ? "BINARY" : "NOCASE")); i++; continue; }
            }
            E(k.T);
        }
        if (limits.Remove(0, out var l0)) E("LIMIT " + l0);
    }

    string VarSql(string n, Scope sc, HashSet<string> used)
    {
        if (n.StartsWith("@@"))
            switch (n.ToUpperInvariant())
            {
                case "@@IDENTITY": return "last_insert_rowid()";
                case "@@ROWCOUNT": used.Add("@__rowcount"); return "@__rowcount";
                // @@ERROR is always 0 in this stub. SQL Server gives the error number of the
                // previous statement.
                case "@@ERROR": return "0";
                case "@@TRANCOUNT": return tranCount.ToString();
                case "@@VERSION": return "'Microsoft SQL Server (stand-in on SQLite)'";
                case "@@SERVERNAME": return "'localhost'";
                // The session id is a fixed 51 here. SQL Server gives the real id of each session.
                case "@@SPID": return "51";
                default: throw new SqlError(50000, $"Unsupported global variable {n}");
            }
        Lookup(n, sc); used.Add(n);
        return n;
    }

    // ---------------------------------------------------------------- DDL

    /// <summary>CREATE TABLE with the declared T-SQL types kept as SQLite declared types (identity → INTEGER PRIMARY KEY AUTOINCREMENT).</summary>
    string CreateTable(List<Tok> t, Scope sc)
    {
        int i = 2; var name = Parser.Name(t, ref i);
        if (i >= t.Count || t[i].T != "(") throw Parser.Syntax(t, i);
        int close = Parser.Match(t, i);
        var defs = new List<string>(); var cons = new List<string>(); string identity = null; List<string> pk = null;
        foreach (var it0 in Parser.Split(t, i + 1, close))
        {
            var it = it0.Where(x => x.U is not ("CLUSTERED" or "NONCLUSTERED")).ToList();
            if (it.Count == 0) continue;
            if (it[0].U == "CONSTRAINT") it = it.Skip(2).ToList();
            if (it[0].U == "PRIMARY" && it.Count > 2 && it[1].U == "KEY" && it[2].T == "(")
            {
                pk = Parser.Split(it, 3, Parser.Match(it, 2)).Select(c => c[0].V ?? c[0].T).ToList(); continue;
            }
            if (it[0].U is "UNIQUE" or "FOREIGN" or "CHECK") { cons.Add(Translate(StripWith(it), sc, new())); continue; }
            defs.Add(ColumnDef(it, sc, ref identity));
        }
        if (pk != null)
        {
            var cols = string.Join(", ", pk.Select(QId));
            if (identity == null) cons.Add($"PRIMARY KEY ({cols})");
            else if (!(pk.Count == 1 && pk[0].Equals(identity, StringComparison.OrdinalIgnoreCase))) cons.Add($"UNIQUE ({cols})");
        }
        return $"CREATE {(name.StartsWith('#') ? "TEMP " : "")}TABLE {QId(name)} ({string.Join(", ", defs.Concat(cons))})";
    }

    static List<Tok> StripWith(List<Tok> it)
    {
        int j = it.FindIndex(x => x.U == "WITH");
        return j > 0 && j + 1 < it.Count && it[j + 1].T == "(" ? it.Take(j).ToList() : it;
    }

    string ColumnDef(List<Tok> it, Scope sc, ref string identity)
    {
        var name = it[0].V ?? it[0].T;
        int j = 1; if (j >= it.Count) throw Parser.Syntax(it, j);
        var tn = Parser.Name(it, ref j); var args = "";
        if (j < it.Count && it[j].T == "(") { int c = Parser.Match(it, j); args = string.Concat(it.GetRange(j, c - j + 1).Select(x => x.T)); j = c + 1; }
        var type = tn.ToUpperInvariant() switch
        {
            "TEXT" => "VARCHAR", "NTEXT" => "NVARCHAR", "IMAGE" => "VARBINARY", "REAL" => "FLOAT", "INTEGER" => "INT",
            var x => args.Equals("(max)", StringComparison.OrdinalIgnoreCase) ? x : x + args,   // SQLite type names take numbers only
        };
        var st = SqlType.Parse(type) ?? throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {tn}.");
        bool ident = false, pk = false, notNull = false, unique = false; var extra = new List<string>(); string dflt = null;
        while (j < it.Count)
        {
            var u = it[j].U;
            // Seed and increment in IDENTITY(seed, increment) are skipped, and the column becomes
            // a plain AUTOINCREMENT. IDENTITY(100, 5) therefore still numbers rows 1, 2, 3 here,
            // unlike SQL Server.
            if (u == "IDENTITY") { ident = true; j++; if (j < it.Count && it[j].T == "(") j = Parser.Match(it, j) + 1; }
            else if (u == "PRIMARY") { pk = true; j += 2; while (j < it.Count && it[j].U is "ASC" or "DESC") j++; }
            else if (u == "NOT" && j + 1 < it.Count && it[j + 1].U == "NULL") { notNull = true; j += 2; }
            else if (u == "NULL") j++;
            else if (u == "UNIQUE") { unique = true; j++; }
            else if (u == "CONSTRAINT") j += 2;
            else if (u is "ROWGUIDCOL" or "SPARSE") j++;
            else if (u == "COLLATE") j += 2;
            else if (u == "DEFAULT")
            {
                int s0 = ++j;
                if (j < it.Count && it[j].T is "-" or "+") j++;
                if (j < it.Count && it[j].T == "(") j = Parser.Match(it, j) + 1;
                else if (j + 1 < it.Count && it[j + 1].T == "(") j = Parser.Match(it, j + 1) + 1;
                else j++;
                dflt = Sub(it, s0, j, sc, new(), true);
            }
            else if (u == "CHECK" && j + 1 < it.Count && it[j + 1].T == "(") { int c = Parser.Match(it, j + 1); extra.Add(Sub(it, j, c + 1, sc, new(), false)); j = c + 1; }
            else if (u == "REFERENCES") { extra.Add(Sub(it, j, it.Count, sc, new(), false)); j = it.Count; }
            else throw new SqlError(50000, $"Unsupported column option '{it[j].T}' in: {string.Join(" ", it.Select(x => x.T))}");
        }
        if (ident) { identity = name; return $"{QId(name)} INTEGER PRIMARY KEY AUTOINCREMENT"; }
        var sb = new StringBuilder(QId(name) + " " + type);
        if (pk) sb.Append(" PRIMARY KEY");
        if (notNull) sb.Append(" NOT NULL");
        if (unique) sb.Append(" UNIQUE");
        if (dflt != null) sb.Append(" DEFAULT (" + dflt + ")");
        // Every string column gets NOCASE, because a column-level COLLATE was skipped in the loop
        // above. A column declared with a case-sensitive collation still compares without case
        // here, unlike SQL Server.
        if (st.IsString) sb.Append(" COLLATE NOCASE");
        foreach (var e in extra) sb.Append(' ').Append(e);
        return sb.ToString();
    }

    string CreateIndex(List<Tok> t, Scope sc)
    {
        bool unique = t.Take(4).Any(x => x.U == "UNIQUE");
        int i = t.FindIndex(x => x.U == "INDEX") + 1; var name = Parser.Name(t, ref i);
        if (i >= t.Count || t[i].U != "ON") throw Parser.Syntax(t, i);
        i++; var table = Parser.Name(t, ref i);
        if (i >= t.Count || t[i].T != "(") throw Parser.Syntax(t, i);
        int c = Parser.Match(t, i);
        return $"CREATE {(unique ? "UNIQUE " : "")}INDEX {QId(name)} ON {QId(table)} {Sub(t, i, c + 1, sc, new(), false)}";
    }
}

/// <summary>T-SQL functions registered on each SQLite connection.</summary>
static class Functions
{
    static object N(object v) => v is DBNull ? null : v;
    static DateTime? D(object v) => (DateTime?)Conv.To(N(v), new SqlType(K.DateTime));
    static string S(object v) => (string)Conv.To(N(v), new SqlType(K.NVarChar, -1));

    public static void Register(SqliteConnection db)
    {
        void F(string name, Func<object[], object> f) => db.CreateFunction<object>(name, args => f(args.Select(N).ToArray()) ?? DBNull.Value, false);
        F("getdate", _ => Conv.Fmt(DateTime.Now));
        F("getutcdate", _ => Conv.Fmt(DateTime.UtcNow));
        F("newid", _ => Conv.Fmt(Guid.NewGuid()));
        F("len", a => a[0] == null ? null : (long)S(a[0]).TrimEnd(' ').Length);
        // Strings are measured in UTF-8 bytes and every other non-binary value counts as 8. SQL
        // Server counts storage bytes: 6 for N'abc' against 3 here, and 4 for an int.
        F("datalength", a => a[0] switch { null => null, byte[] b => b.LongLength, string s => (long)Encoding.UTF8.GetByteCount(s), _ => 8L });
        F("charindex", a =>
        {
            if (a[0] == null || a[1] == null) return null;
            int start = a.Length > 2 && a[2] != null ? Math.Max(0, Convert.ToInt32(a[2]) - 1) : 0; var s = S(a[1]);
            // The search always ignores case. SQL Server follows the collation, so under a
            // case-sensitive one CHARINDEX('A', 'abc') gives 0 there and 1 here.
            return start > s.Length ? 0L : (long)(s.IndexOf(S(a[0]), start, StringComparison.OrdinalIgnoreCase) + 1);
        });
        // A negative length is clamped to 0 here, giving an empty string. SQL Server raises an
        // invalid length parameter error for LEFT and RIGHT.
        F("__left", a => a[0] == null || a[1] == null ? null : S(a[0])[..Math.Clamp(Convert.ToInt32(a[1]), 0, S(a[0]).Length)]);
        F("__right", a => { if (a[0] == null || a[1] == null) return null; var s = S(a[0]); return s[(s.Length - Math.Clamp(Convert.ToInt32(a[1]), 0, s.Length))..]; });
        // A negative count gives an empty string here. SQL Server's REPLICATE returns NULL.
        F("replicate", a => a[0] == null || a[1] == null ? null : string.Concat(Enumerable.Repeat(S(a[0]), Math.Max(0, Convert.ToInt32(a[1])))));
        // A negative count gives an empty string here. SQL Server's SPACE returns NULL.
        F("space", a => a[0] == null ? null : new string(' ', Math.Max(0, Convert.ToInt32(a[0]))));
        // Only text that .NET parses as a float counts as numeric here. SQL Server also accepts
        // currency symbols, so ISNUMERIC('$') is 1 there and 0 here.
        F("isnumeric", a => a[0] is long or double ? 1L : double.TryParse(S(a[0]), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 1L : 0L);
        F("__objname", a => a[0] == null ? null : S(a[0]).Split('.')[^1].Trim('[', ']', '"'));
        F("__cast", a => Conv.ToSqlite(Conv.To(a[0], SqlType.Parse(S(a[1]), 30) ?? throw new SqlError(2715, $"Cannot find data type {a[1]}."))) is var r && r is DBNull ? null : r);
        F("year", a => (long?)D(a[0])?.Year);
        F("month", a => (long?)D(a[0])?.Month);
        F("day", a => (long?)D(a[0])?.Day);
        F("datediff", a => a[1] == null || a[2] == null ? null : DateDiff(S(a[0]), D(a[1]).Value, D(a[2]).Value));
        F("dateadd", a => a[1] == null || a[2] == null ? null : Conv.Fmt(DateAdd(S(a[0]), Convert.ToInt64(a[1]), D(a[2]).Value)));
        F("datepart", a => a[1] == null ? null : DatePart(S(a[0]), D(a[1]).Value));
        F("datename", a => a[1] == null ? null : Part(S(a[0])) switch
        {
            "month" => D(a[1]).Value.ToString("MMMM", CultureInfo.InvariantCulture),
            "weekday" => D(a[1]).Value.DayOfWeek.ToString(),
            var p => DatePart(p, D(a[1]).Value).ToString(),
        });
    }

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond",
        var x => throw new SqlError(155, $"'{x}' is not a recognized datediff option."),
    };

    static long DateDiff(string part, DateTime a, DateTime b)
    {
        long Tr(DateTime d, long unit) => d.Ticks / unit;
        return Part(part) switch
        {
            "year" => b.Year - a.Year,
            "quarter" => (b.Year * 4 + (b.Month - 1) / 3) - (a.Year * 4 + (a.Month - 1) / 3),
            "month" => (b.Year * 12 + b.Month) - (a.Year * 12 + a.Month),
            "week" => (b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7,
            "hour" => Tr(b, TimeSpan.TicksPerHour) - Tr(a, TimeSpan.TicksPerHour),
            "minute" => Tr(b, TimeSpan.TicksPerMinute) - Tr(a, TimeSpan.TicksPerMinute),
            "second" => Tr(b, TimeSpan.TicksPerSecond) - Tr(a, TimeSpan.TicksPerSecond),
            "millisecond" => Tr(b, TimeSpan.TicksPerMillisecond) - Tr(a, TimeSpan.TicksPerMillisecond),
            _ => (b.Date - a.Date).Days,
        };
    }

    static DateTime DateAdd(string part, long n, DateTime d) => Part(part) switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths((int)n * 3), "month" => d.AddMonths((int)n),
        "week" => d.AddDays(7 * n), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n),
        "millisecond" => d.AddMilliseconds(n), _ => d.AddDays(n),
    };

    static long DatePart(string part, DateTime d) => Part(part) switch
    {
        "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
        "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
        "weekday" => (int)d.DayOfWeek + 1, "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, _ => d.Millisecond,
    };
}
