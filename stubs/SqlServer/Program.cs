// Stand-in for Microsoft SQL Server (stubs/SqlServer): listener and per-connection TDS session; the data lives in SQLite.
// Usage: dotnet run --project stubs/SqlServer -- <port> <data folder>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

static class Program
{
    static void Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string dir = Path.GetFullPath(args.Length > 1 ? args[1] : "data");
        Directory.CreateDirectory(dir);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        Console.Out.Flush();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, dir).Run()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One client connection: PRELOGIN, LOGIN7, then SQL batches, RPCs, attentions and transaction requests.</summary>
sealed class Session
{
    readonly TcpClient client; readonly string dir; Stream net;
    readonly TdsWriter w = new();
    SqliteConnection db; Interp interp;

    public Session(TcpClient c, string d) { client = c; dir = d; }

    public void Run()
    {
        try
        {
            using (client)
            {
                net = client.GetStream();
                while (ReadMessage(out byte type, out byte status, out byte[] payload))
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(payload); break;
                        case 0x01:
                            if ((status & 0x18) != 0) interp.Reset();   // pooled connection reset
                            var r = new TdsReader(payload); r.SkipAllHeaders();
                            interp.Batch(r.Str((payload.Length - r.P) / 2));
                            w.Send(net); break;
                        case 0x03:
                            if ((status & 0x18) != 0) interp.Reset();   // pooled connection reset
                            Rpc(payload); w.Send(net); break;
                        case 0x06: w.Done(0xFD, TdsWriter.Attn, 0, 0); w.Send(net); break;
                        case 0x0E:
                            if ((status & 0x18) != 0) interp.Reset();   // pooled connection reset
                            TransactionRequest(payload); w.Send(net); break;
                        default: throw new InvalidDataException($"unsupported packet type {type}");
                    }
                }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine($"connection closed: {e}"); }
        finally { db?.Dispose(); }
    }

    bool ReadMessage(out byte type, out byte status, out byte[] payload)
    {
        var ms = new MemoryStream(); var hdr = new byte[8]; type = status = 0; payload = null;
        bool first = true;
        while (true)
        {
            if (!ReadFull(hdr, 8)) return false;
            int len = hdr[2] << 8 | hdr[3];
            var body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return false;
            if (first) { type = hdr[0]; status = hdr[1]; first = false; }
            ms.Write(body);
            if ((hdr[1] & 1) != 0) break;
        }
        payload = ms.ToArray();
        return true;
    }

    bool ReadFull(byte[] b, int n)
    {
        for (int off = 0; off < n;) { int k = net.Read(b, off, n - off); if (k <= 0) return false; off += k; }
        return true;
    }

    /// <summary>
    /// The reply marks encryption as not supported, so a client that requires encryption cannot
    /// connect. SQL Server can negotiate TLS.
    /// </summary>
    void PreLogin()
    {
        // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
        var opts = new (byte tok, byte[] data)[] { (0, new byte[] { 15, 0, 0x10, 0x39, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts) { w.U8(tok); w.U8((byte)(off >> 8)); w.U8((byte)off); w.U8((byte)(data.Length >> 8)); w.U8((byte)data.Length); off += data.Length; }
        w.U8(0xFF);
        foreach (var (_, data) in opts) w.Bytes(data);
        w.Send(net);
    }

    /// <summary>
    /// The user name and password in LOGIN7 are never read, so any credentials are accepted. A
    /// database name that has no file gets a new empty SQLite file, while SQL Server would refuse
    /// the login.
    /// </summary>
    void Login(byte[] p)
    {
        int packetSize = BitConverter.ToInt32(p, 8);
        int dbOff = BitConverter.ToUInt16(p, 68), dbLen = BitConverter.ToUInt16(p, 70);
        string dbName = dbLen > 0 ? Encoding.Unicode.GetString(p, dbOff, dbLen * 2) : "master";
        var file = Path.Combine(dir, string.Concat(dbName.Select(c => char.IsLetterOrDigit(c) || c is '_' or '-' or '.' ? c : '_')) + ".db");
        db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, DefaultTimeout = 60, Pooling = false }.ToString());
        db.Open();
        interp = new Interp(db, w, dbName);
        w.PacketSize = Math.Clamp(packetSize, 512, 32767);
        w.LoginEnv(dbName, w.PacketSize);
        w.LoginAck();
        w.Done(0xFD, 0, 0, 0);
        w.Send(net);
    }

    void Rpc(byte[] payload)
    {
        var r = new TdsReader(payload); r.SkipAllHeaders();
        while (r.More)
        {
            int nameLen = r.U16();
            string name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Str(nameLen);
            r.U16(); // option flags
            var args = new List<Arg>();
            while (r.More && r.B[r.P] != 0x80 && r.B[r.P] != 0xFF)
            {
                string pn = r.Str(r.U8());
                byte flags = r.U8();
                args.Add(new Arg { Name = pn, Output = (flags & 1) != 0, IsDefault = (flags & 2) != 0, Value = r.TypedValue() });
            }
            interp.Rpc(name, args);
            if (r.More) r.P++;
        }
    }

    void TransactionRequest(byte[] payload)
    {
        var r = new TdsReader(payload); r.SkipAllHeaders();
        int req = r.U16();
        var desc = BitConverter.GetBytes(1L);
        try
        {
            switch (req)
            {
                case 5: interp.Tran("BEGIN"); w.EnvChange(8, desc, Array.Empty<byte>()); break;
                case 7: interp.Tran("COMMIT"); w.EnvChange(9, Array.Empty<byte>(), desc); break;
                case 8: interp.Tran("ROLLBACK"); w.EnvChange(10, Array.Empty<byte>(), desc); break;
                // Only begin, commit and rollback requests are handled. Others, such as a
                // savepoint request, get error 50000 here, though SQL Server accepts them.
                default: throw new SqlError(50000, $"Unsupported transaction manager request {req}");
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e)
        {
            w.Err(e as SqlError ?? new SqlError(50000, e.Message));
            w.Done(0xFD, TdsWriter.Error, 0, 0);
        }
    }
}
