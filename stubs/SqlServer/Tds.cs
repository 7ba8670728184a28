// Stand-in for Microsoft SQL Server (stubs/SqlServer): TDS 7.4 packets, tokens, SQL types and value conversions.
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Imitates the server side of a SQL Server connection over TDS 7.4, with values stored in SQLite.
/// SqlType.Parse turns a T-SQL type name into a Kind with length, precision and scale. Conv moves
/// values between client CLR values, that type and the text or number forms bound to SQLite, and
/// guesses column types from SQLite results. TdsReader decodes RPC parameter TYPE_INFO and values
/// from a request payload. TdsWriter gathers tokens (errors, environment changes, login
/// acknowledgement, result sets, return values, DONE) in one buffer, which Send splits into packets
/// and then clears. Values handed to TdsWriter.Value are expected to have gone through Conv.To for
/// the column's type first.
/// </summary>
enum K { Int, TinyInt, SmallInt, BigInt, Bit, DateTime, Guid, VarChar, NVarChar, Decimal, Float, Binary }

/// <summary>A T-SQL data type. Len is in characters (strings) or bytes (binary); -1 means (max).</summary>
sealed class SqlType
{
    public K Kind; public int Len; public byte Prec = 38, Scale;
    public SqlType(K kind, int len = 0, byte prec = 38, byte scale = 0) { Kind = kind; Len = len; Prec = prec; Scale = scale; }
    public bool IsString => Kind is K.VarChar or K.NVarChar;

    /// <summary>Parses "varchar(100)", "decimal(18,2)", "INT" ...; null when unknown. defLen: length of a string type without one.</summary>
    public static SqlType Parse(string name, int defLen = 1)
    {
        name = name.Trim();
        int p = name.IndexOf('(');
        string b = (p < 0 ? name : name[..p]).Trim().Trim('[', ']').ToUpperInvariant();
        if (b.StartsWith("DBO.")) b = b[4..];
        var a = p < 0 ? Array.Empty<string>() : name[(p + 1)..].TrimEnd(')', ' ').Split(',').Select(x => x.Trim().ToUpperInvariant()).ToArray();
        int len = a.Length == 0 ? defLen : a[0] == "MAX" ? -1 : int.TryParse(a[0], out var l) ? l : defLen;
        byte A(int i, byte d) => a.Length > i && byte.TryParse(a[i], out var v) ? v : d;
        // SQL Server keeps DATE, SMALLDATETIME, DATETIME2 and DATETIMEOFFSET as distinct types,
        // but here they all become datetime. TIME becomes nvarchar(16), REAL becomes the same
        // 8-byte float as FLOAT, and TEXT, NTEXT and XML become (max) strings.
        return b switch
        {
            "INT" or "INTEGER" => new(K.Int),
            "TINYINT" => new(K.TinyInt),
            "SMALLINT" => new(K.SmallInt),
            "BIGINT" => new(K.BigInt),
            "BIT" or "BOOLEAN" => new(K.Bit),
            "DATETIME" or "SMALLDATETIME" or "DATETIME2" or "DATE" or "DATETIMEOFFSET" => new(K.DateTime),
            "UNIQUEIDENTIFIER" => new(K.Guid),
            "VARCHAR" or "CHAR" or "CHARACTER" => new(K.VarChar, len),
            "TEXT" => new(K.VarChar, -1),
            "NVARCHAR" or "NCHAR" => new(K.NVarChar, len),
            "NTEXT" or "XML" => new(K.NVarChar, -1),
            "SYSNAME" => new(K.NVarChar, 128),
            "TIME" => new(K.NVarChar, 16),
            "DECIMAL" or "NUMERIC" or "DEC" => new(K.Decimal, 0, A(0, 18), A(1, 0)),
            "MONEY" => new(K.Decimal, 0, 19, 4),
            "SMALLMONEY" => new(K.Decimal, 0, 10, 4),
            "FLOAT" or "REAL" or "DOUBLE" => new(K.Float),
            "VARBINARY" or "BINARY" => new(K.Binary, len),
            "IMAGE" => new(K.Binary, -1),
            "ROWVERSION" or "TIMESTAMP" => new(K.Binary, 8),
            _ => null,
        };
    }
}

/// <summary>Conversions between client values, T-SQL types and the SQLite storage conventions.</summary>
static class Conv
{
    public static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);
    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd",
        "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff", "yyyy-MM-dd HH:mm" };
    static readonly Regex DateRx = new(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d{1,7})?$"), GuidRx = new(@"^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$");
    static CultureInfo Inv => CultureInfo.InvariantCulture;

    public static string Fmt(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
    public static string Fmt(Guid g) => g.ToString("D").ToUpperInvariant();

    public static DateTime ParseDate(string s)
    {
        s = s.Trim();
        if (DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
        if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
        throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
    }

    /// <summary>Value as bound to / stored in SQLite.</summary>
    public static object ToSqlite(object v) => v switch
    {
        null or DBNull => DBNull.Value,
        DateTime d => Fmt(d),
        DateTimeOffset o => Fmt(o.LocalDateTime),
        Guid g => Fmt(g),
        bool b => b ? 1L : 0L,
        decimal m => (double)m,
        float f => (double)f,
        int or short or byte or sbyte or uint or ushort => Convert.ToInt64(v),
        char c => c.ToString(),
        TimeSpan t => t.ToString(),
        _ => v,
    };

    static Exception Fail(object v, SqlType t) =>
        new SqlError(245, $"Conversion failed when converting the value '{v}' to data type {t.Kind.ToString().ToLowerInvariant()}.");

    /// <summary>Converts any value to the CLR value of a T-SQL type (long for integers, bool, DateTime, Guid, string, decimal, double, byte[]).</summary>
    public static object To(object v, SqlType t)
    {
        if (v is null or DBNull) return null;
        if (t == null) return v is int or short or byte ? Convert.ToInt64(v) : v;
        try
        {
            switch (t.Kind)
            {
                // No range check is made for tinyint, smallint or int, so an out-of-range value
                // passes on as a long, where SQL Server raises an arithmetic overflow error.
                case K.Int: case K.TinyInt: case K.SmallInt: case K.BigInt:
                    return v switch
                    {
                        bool b => b ? 1L : 0L,
                        string s => s.Trim().Length == 0 ? 0L : long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out var l) ? l : throw Fail(v, t),
                        double d => (long)Math.Truncate(d),
                        float f => (long)Math.Truncate(f),
                        decimal m => (long)decimal.Truncate(m),
                        _ => Convert.ToInt64(v, Inv),
                    };
                case K.Bit:
                    return v switch
                    {
                        bool b => b,
                        string s => s.Trim().ToUpperInvariant() switch { "TRUE" => true, "FALSE" => false, var x => double.Parse(x, Inv) != 0 },
                        _ => Convert.ToDouble(v, Inv) != 0,
                    };
                case K.DateTime:
                    return v switch
                    {
                        DateTime d => d,
                        DateTimeOffset o => o.LocalDateTime,
                        string s => ParseDate(s),
                        _ => new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, Inv)),
                    };
                case K.Guid:
                    return v switch { Guid g => g, byte[] b => new Guid(b), _ => Guid.Parse(v.ToString()!.Trim()) };
                case K.VarChar: case K.NVarChar:
                    string str = v switch
                    {
                        string s => s,
                        DateTime d => Fmt(d),
                        Guid g => Fmt(g),
                        bool b => b ? "1" : "0",
                        double d => d.ToString("R", Inv),
                        byte[] b => (t.Kind == K.VarChar ? Cp1250 : Encoding.Unicode).GetString(b),
                        _ => Convert.ToString(v, Inv),
                    };
                    return t.Len > 0 && str.Length > t.Len ? str[..t.Len] : str;
                case K.Decimal:
                    var dec = v switch { string s => decimal.Parse(s.Trim(), NumberStyles.Float, Inv), bool b => b ? 1m : 0m, _ => Convert.ToDecimal(v, Inv) };
                    return Math.Round(dec, Math.Min((int)t.Scale, 28), MidpointRounding.AwayFromZero);
                case K.Float:
                    return v switch { string s => double.Parse(s.Trim(), Inv), bool b => b ? 1.0 : 0.0, _ => Convert.ToDouble(v, Inv) };
                case K.Binary:
                    return v switch { byte[] b => b, Guid g => g.ToByteArray(), string s => Encoding.Unicode.GetBytes(s), _ => BitConverter.GetBytes(Convert.ToInt64(v, Inv)) };
            }
        }
        catch (SqlError) { throw; }
        catch (Exception) { throw Fail(v, t); }
        return v;
    }

    /// <summary>Chooses the type of a computed result column from the values SQLite produced.</summary>
    public static SqlType Infer(IEnumerable<object> values)
    {
        bool any = false, allInt = true, allNum = true, allDate = true, allGuid = true, allBlob = true; bool big = false;
        foreach (var v in values)
        {
            if (v == null) continue;
            any = true;
            if (v is long l) { if (l < int.MinValue || l > int.MaxValue) big = true; } else allInt = false;
            if (v is not (long or double)) allNum = false;
            if (v is not byte[]) allBlob = false;
            var s = v as string;
            if (s == null || !DateRx.IsMatch(s)) allDate = false;
            if (s == null || !GuidRx.IsMatch(s)) allGuid = false;
        }
        if (!any) return new(K.Int);
        if (allInt) return new(big ? K.BigInt : K.Int);
        if (allNum) return new(K.Float);
        if (allBlob) return new(K.Binary, -1);
        if (allDate) return new(K.DateTime);
        if (allGuid) return new(K.Guid);
        return new(K.NVarChar, -1);
    }
}

sealed class SqlError : Exception
{
    public int Number; public string Proc = "";
    public SqlError(int number, string msg) : base(msg) { Number = number; }
}

/// <summary>Reads one TDS message payload.</summary>
sealed class TdsReader
{
    public byte[] B; public int P;
    public TdsReader(byte[] b) { B = b; }
    public bool More => P < B.Length;
    public byte U8() => B[P++];
    public ushort U16() { var v = BitConverter.ToUInt16(B, P); P += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(B, P); P += 4; return v; }
    public uint U32() { var v = BitConverter.ToUInt32(B, P); P += 4; return v; }
    public ulong U64() { var v = BitConverter.ToUInt64(B, P); P += 8; return v; }
    public byte[] Bytes(int n) { var r = B.AsSpan(P, n).ToArray(); P += n; return r; }
    public string Str(int chars) { var s = Encoding.Unicode.GetString(B, P, chars * 2); P += chars * 2; return s; }
    public void SkipAllHeaders() { int n = BitConverter.ToInt32(B, P); P += n; }

    /// <summary>Reads TYPE_INFO and then the value of an RPC parameter; returns the CLR value (null for NULL).</summary>
    public object TypedValue()
    {
        byte ty = U8();
        int maxLen = 0; byte prec = 0, scale = 0;
        switch (ty)
        {
            case 0x30: return (long)U8();                       // INT1
            case 0x32: return U8() != 0;                        // BIT
            case 0x34: return (long)(short)U16();               // INT2
            case 0x38: return (long)I32();                      // INT4
            case 0x7F: return (long)U64();                      // INT8
            case 0x3B: return (double)BitConverter.ToSingle(Bytes(4));
            case 0x3E: return BitConverter.ToDouble(Bytes(8));
            case 0x3D: return DateTimeValue(8);
            case 0x3A: return DateTimeValue(4);
            case 0x3C: return MoneyValue(8);
            case 0x7A: return MoneyValue(4);
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E: maxLen = U8(); break;
            case 0x6A: case 0x6C: maxLen = U8(); prec = U8(); scale = U8(); break;
            case 0x28: break;
            case 0x29: case 0x2A: case 0x2B: scale = U8(); break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: maxLen = U16(); P += 5; break;
            case 0xA5: case 0xAD: maxLen = U16(); break;
            case 0x23: case 0x63: maxLen = I32(); P += 5; break;
            case 0x22: maxLen = I32(); break;
            default: throw new SqlError(50000, $"Unsupported parameter type 0x{ty:X2}");
        }
        if ((ty is 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD) && maxLen == 0xFFFF)
        {
            var plp = Plp();
            return plp == null ? null : ty == 0xE7 || ty == 0xEF ? Encoding.Unicode.GetString(plp) : ty is 0xA5 or 0xAD ? plp : Conv.Cp1250.GetString(plp);
        }
        if (ty is 0x23 or 0x63 or 0x22)
        {
            int n = I32();
            if (n == -1) return null;
            var bytes = Bytes(n);
            return ty == 0x63 ? Encoding.Unicode.GetString(bytes) : ty == 0x22 ? bytes : Conv.Cp1250.GetString(bytes);
        }
        if (ty is 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD)
        {
            int n = U16();
            if (n == 0xFFFF) return null;
            var bytes = Bytes(n);
            return ty is 0xE7 or 0xEF ? Encoding.Unicode.GetString(bytes) : ty is 0xA5 or 0xAD ? bytes : Conv.Cp1250.GetString(bytes);
        }
        int len = U8();
        if (len == 0) return null;
        switch (ty)
        {
            case 0x26: return len switch { 1 => (long)U8(), 2 => (long)(short)U16(), 4 => (long)I32(), _ => (long)U64() };
            case 0x68: return U8() != 0;
            case 0x6D: return len == 4 ? (double)BitConverter.ToSingle(Bytes(4)) : BitConverter.ToDouble(Bytes(8));
            case 0x6F: return DateTimeValue(len);
            case 0x6E: return MoneyValue(len);
            case 0x24: return new Guid(Bytes(16));
            case 0x6A: case 0x6C:
                {
                    bool pos = U8() == 1;
                    var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                    if (mag.GetBitLength() <= 96 && scale <= 28)
                    {
                        var raw = mag.ToByteArray(isUnsigned: true); Array.Resize(ref raw, 12);
                        return new decimal(BitConverter.ToInt32(raw, 0), BitConverter.ToInt32(raw, 4), BitConverter.ToInt32(raw, 8), !pos, scale);
                    }
                    return (double)mag / Math.Pow(10, scale) * (pos ? 1 : -1);
                }
            case 0x28: return Date3();
            case 0x29: return new DateTime(1900, 1, 1) + Time(len, scale);
            case 0x2A: { var t = Time(len - 3, scale); return Date3() + t; }
            case 0x2B: { var t = Time(len - 5, scale); var d = Date3() + t; int off = (short)U16(); return new DateTimeOffset(d, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(off)).LocalDateTime; }
        }
        throw new SqlError(50000, $"Unsupported parameter type 0x{ty:X2}");
    }

    DateTime Date3() { int d = B[P] | B[P + 1] << 8 | B[P + 2] << 16; P += 3; return new DateTime(1, 1, 1).AddDays(d); }
    TimeSpan Time(int n, byte scale) { ulong v = 0; for (int i = 0; i < n; i++) v |= (ulong)B[P + i] << (8 * i); P += n; return TimeSpan.FromTicks((long)(v * Math.Pow(10, 7 - scale))); }
    object MoneyValue(int len) => len == 4 ? I32() / 10000m : (((long)I32() << 32) | U32()) / 10000m;
    object DateTimeValue(int len)
    {
        if (len == 4) { int days = U16(), mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
        int d = I32(); uint t = U32();
        return new DateTime(1900, 1, 1).AddDays(d).AddMilliseconds(Math.Round(t * 10 / 3.0));
    }
    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = U32()) != 0;) { ms.Write(B, P, (int)n); P += (int)n; }
        return ms.ToArray();
    }
}

sealed class Col { public string Name; public SqlType Type; }

/// <summary>Builds a response (token stream) and sends it split into packets.</summary>
sealed class TdsWriter
{
    public const ushort More = 0x01, Error = 0x02, Count = 0x10, Attn = 0x20;
    public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5, CmdExec = 0xE0;
    static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };   // Polish_CI_AS, LCID 0x0415, code page 1250
    readonly MemoryStream ms = new();
    public int PacketSize = 4096;

    public void U8(byte b) => ms.WriteByte(b);
    public void U16(int v) { U8((byte)v); U8((byte)(v >> 8)); }
    public void I32(int v) => ms.Write(BitConverter.GetBytes(v));
    public void U64(ulong v) => ms.Write(BitConverter.GetBytes(v));
    public void Bytes(byte[] b) => ms.Write(b);
    public void BStr(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsStr(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void Send(Stream s, byte type = 4)
    {
        var data = ms.ToArray(); ms.SetLength(0);
        int chunk = PacketSize - 8, off = 0; byte id = 1;
        do
        {
            int n = Math.Min(chunk, data.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type; pkt[1] = (byte)(off + n >= data.Length ? 1 : 0);
            // The SPID field always holds the same fixed value, whereas SQL Server puts the
            // session's own SPID there.
            pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8); pkt[5] = 0x33; pkt[6] = id++;
            Buffer.BlockCopy(data, off, pkt, 8, n);
            s.Write(pkt);
            off += n;
        } while (off < data.Length);
        s.Flush();
    }

    public void Done(byte token, ushort status, ushort cmd, long count) { U8(token); U16(status); U16(cmd); U64((ulong)count); }

    public void Err(SqlError e, int cls = 16)
    {
        var msg = e.Message.Length > 4000 ? e.Message[..4000] : e.Message;
        var body = new TdsWriter();
        // The server name is always "localhost" and the state and line number are always 1, where
        // SQL Server sends its own name and the real state and line.
        body.I32(e.Number); body.U8(1); body.U8((byte)cls); body.UsStr(msg); body.BStr("localhost"); body.BStr(e.Proc ?? ""); body.I32(1);
        var b = body.ms.ToArray();
        U8(0xAA); U16(b.Length); Bytes(b);
    }

    public void EnvChange(byte type, byte[] newVal, byte[] oldVal)
    {
        U8(0xE3); U16(3 + newVal.Length + oldVal.Length); U8(type);
        U8((byte)newVal.Length); Bytes(newVal); U8((byte)oldVal.Length); Bytes(oldVal);
    }
    public void EnvChange(byte type, string newVal, string oldVal)
    {
        U8(0xE3); U16(3 + 2 * (newVal.Length + oldVal.Length)); U8(type); BStr(newVal); BStr(oldVal);
    }

    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        U8(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4);
        // The TDS version and server program version sent here are fixed bytes, whereas SQL Server
        // reports its own.
        U8(1); Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BStr(prog); Bytes(new byte[] { 15, 0, 0x10, 0x39 });
    }
    public void LoginEnv(string db, int packetSize)
    {
        EnvChange(1, db, "master");
        // The collation sent is always this fixed one, not the collation of the database that was
        // chosen.
        EnvChange(7, Collation, Array.Empty<byte>());
        EnvChange(4, packetSize.ToString(), "4096");
    }

    public void TypeInfo(SqlType t)
    {
        switch (t.Kind)
        {
            case K.Int: U8(0x26); U8(4); break;
            case K.TinyInt: U8(0x26); U8(1); break;
            case K.SmallInt: U8(0x26); U8(2); break;
            case K.BigInt: U8(0x26); U8(8); break;
            case K.Bit: U8(0x68); U8(1); break;
            case K.DateTime: U8(0x6F); U8(8); break;
            case K.Guid: U8(0x24); U8(16); break;
            case K.Float: U8(0x6D); U8(8); break;
            case K.Decimal: U8(0x6A); U8(17); U8(t.Prec); U8(t.Scale); break;
            // String and binary columns are declared with 8000 bytes or (max), never the declared
            // length that SQL Server sends, and every string column carries the same fixed
            // collation.
            case K.VarChar: U8(0xA7); U16(t.Len == -1 ? 0xFFFF : 8000); Bytes(Collation); break;
            case K.NVarChar: U8(0xE7); U16(t.Len == -1 ? 0xFFFF : 8000); Bytes(Collation); break;
            case K.Binary: U8(0xA5); U16(t.Len == -1 ? 0xFFFF : 8000); break;
        }
    }

    /// <summary>Writes a value already converted with Conv.To for type t.</summary>
    public void Value(SqlType t, object v)
    {
        bool plp = t.Len == -1 && (t.IsString || t.Kind == K.Binary);
        if (v == null)
        {
            if (plp) U64(ulong.MaxValue);
            else if (t.IsString || t.Kind == K.Binary) U16(0xFFFF);
            else U8(0);
            return;
        }
        switch (t.Kind)
        {
            case K.Int: U8(4); I32((int)(long)v); break;
            case K.TinyInt: U8(1); U8((byte)(long)v); break;
            case K.SmallInt: U8(2); U16((short)(long)v); break;
            case K.BigInt: U8(8); U64((ulong)(long)v); break;
            case K.Bit: U8(1); U8((bool)v ? (byte)1 : (byte)0); break;
            case K.Float: U8(8); Bytes(BitConverter.GetBytes((double)v)); break;
            case K.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
            case K.DateTime:
                {
                    var d = (DateTime)v;
                    int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                    long t300 = (d.TimeOfDay.Ticks * 3 + 50000) / 100000;
                    if (t300 >= 300L * 86400) { days++; t300 = 0; }
                    U8(8); I32(days); I32((int)t300); break;
                }
            case K.Decimal:
                {
                    var m = (decimal)v; int[] bits = decimal.GetBits(m);
                    var mant = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                    int sc = (bits[3] >> 16) & 0xFF;
                    mant = sc <= t.Scale ? mant * BigInteger.Pow(10, t.Scale - sc) : mant / BigInteger.Pow(10, sc - t.Scale);
                    var raw = mant.ToByteArray(isUnsigned: true); Array.Resize(ref raw, 16);
                    U8(17); U8(bits[3] < 0 ? (byte)0 : (byte)1); Bytes(raw); break;
                }
            default:
                {
                    var b = v as byte[] ?? (t.Kind == K.VarChar ? Conv.Cp1250 : Encoding.Unicode).GetBytes((string)v);
                    if (plp) { U64((ulong)b.Length); if (b.Length > 0) { I32(b.Length); Bytes(b); } I32(0); }
                    else { U16(b.Length); Bytes(b); }
                    break;
                }
        }
    }

    /// <summary>Wire type of a string/binary column or parameter: (max) when a value does not fit in 8000 bytes.</summary>
    public static SqlType Wire(SqlType t, IEnumerable<object> values)
    {
        if (!t.IsString && t.Kind != K.Binary) return t;
        int max = 0;
        foreach (var v in values)
            if (v != null) max = Math.Max(max, v is byte[] b ? b.Length : t.Kind == K.VarChar ? Conv.Cp1250.GetByteCount((string)v) : ((string)v).Length * 2);
        return new SqlType(t.Kind, max > 8000 ? -1 : 8000);
    }

    public void ResultSet(List<Col> cols, List<object[]> rows)
    {
        U8(0x81); U16(cols.Count);
        // Every column goes out with user type 0 and only the nullable flag set, whatever its real
        // nullability, unlike SQL Server, which reports each column's own flags.
        foreach (var c in cols) { I32(0); U16(0x0001); TypeInfo(c.Type); BStr(c.Name ?? ""); }
        foreach (var r in rows) { U8(0xD1); for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, r[i]); }
    }

    public void ReturnValue(int ordinal, string name, SqlType t, object v)
    {
        t = Wire(t, new[] { v });
        U8(0xAC); U16(ordinal); BStr(name); U8(1); I32(0); U16(0x0001); TypeInfo(t); Value(t, v);
    }
    public void ReturnStatus(int s) { U8(0x79); I32(s); }
}
