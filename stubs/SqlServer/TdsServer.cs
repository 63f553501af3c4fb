// Stands in for SQL Server (which cannot run here): the TDS 7.4 front end that System.Data.SqlClient
// connects to (pre-login without encryption, LOGIN7, SQL batches, RPC, transaction manager,
// attention). Every request is handed to a PgSession, which runs it on PostgreSQL.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Accepts TCP clients, gives each one a thread and an spid counting up from 51, and splits each
/// connection in two. A reader thread rebuilds messages from packets using the end-of-message bit.
/// A handler thread then drains those messages one at a time, and the token streams built by
/// TdsResponse are cut into packets of the negotiated size.
/// </summary>
public enum DoneKind : byte { Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF }

public interface ISink
{
    void Result(List<ColInfo> cols, List<object[]> rows);
    void Done(DoneKind kind, bool hasCount, long count, ushort curCmd, bool error);
    void Error(int number, string message, byte cls = 16, int line = 1);
    void Info(int number, string message);
    void EnvChange(byte type, byte[] newVal, byte[] oldVal);
    void ReturnStatus(int status);
    void ReturnValue(int ordinal, string name, ColInfo type, object value);
}

public sealed class TdsServer
{
    readonly Settings settings;
    public TdsServer(Settings s) { settings = s; }

    public async Task RunAsync()
    {
        var listener = new TcpListener(IPAddress.Parse(settings.Host), settings.Port);
        listener.Start();
        Log.Write($"listening on {settings.Host}:{settings.Port}, PostgreSQL: {Settings.Redact(settings.PgConnection)}");
        int spid = 50;
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            client.NoDelay = true;
            int id = Interlocked.Increment(ref spid);
            var t = new Thread(() => new TdsConnection(client, settings, id).Run()) { IsBackground = true };
            t.Start();
        }
    }
}

public sealed class TdsConnection
{
    readonly TcpClient client;
    readonly NetworkStream ns;
    readonly Settings settings;
    readonly int spid;
    int packetSize = 4096;
    PgSession session;
    byte packetId;
    readonly BlockingCollection<(byte Type, byte Status, byte[] Data)> inbox = new();
    volatile bool attention;

    public TdsConnection(TcpClient c, Settings s, int spid)
    {
        client = c; ns = c.GetStream(); settings = s; this.spid = spid;
    }

    public void Run()
    {
        var reader = new Thread(ReadLoop) { IsBackground = true };
        reader.Start();
        try
        {
            foreach (var msg in inbox.GetConsumingEnumerable())
            {
                if (msg.Type == 6)
                {
                    attention = false;
                    var w = new TdsResponse();
                    w.Done(DoneKind.Done, false, 0, 0, false);
                    w.PatchLastDone(0x20);
                    Send(w);
                    continue;
                }
                Handle(msg.Type, msg.Status, msg.Data);
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException)
        {
        }
        catch (Exception ex)
        {
            Log.Write($"spid {spid}: connection failed: {ex}");
        }
        finally
        {
            try { session?.Dispose(); } catch { }
            try { client.Close(); } catch { }
        }
    }

    void ReadLoop()
    {
        try
        {
            var header = new byte[8];
            var buf = new MemoryStream();
            while (true)
            {
                if (!ReadExact(header, 8)) break;
                int len = (header[2] << 8) | header[3];
                var body = new byte[len - 8];
                if (!ReadExact(body, body.Length)) break;
                byte type = header[0], status = header[1];
                if (type == 6)
                {
                    if (settings.Trace) Log.Write($"spid {spid}: attention");
                    attention = true;
                    try { session?.Cancel(); } catch { }
                    inbox.Add((6, status, Array.Empty<byte>()));
                    continue;
                }
                if (buf.Length == 0) firstStatus = status;
                buf.Write(body);
                if ((status & 0x01) != 0)
                {
                    inbox.Add((type, firstStatus, buf.ToArray()));
                    buf = new MemoryStream();
                }
            }
        }
        catch (Exception) { }
        finally
        {
            try { session?.Cancel(); } catch { } // client gone: stop what it was waiting for
            inbox.CompleteAdding();
        }
    }
    byte firstStatus;

    bool ReadExact(byte[] b, int n)
    {
        int off = 0;
        while (off < n)
        {
            int r = ns.Read(b, off, n - off);
            if (r <= 0) return false;
            off += r;
        }
        return true;
    }

    void Send(TdsResponse resp)
    {
        var data = resp.Out.Ms.ToArray();
        int max = packetSize - 8;
        int off = 0;
        var ms = new MemoryStream();
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            int len = n + 8;
            ms.WriteByte(4);
            ms.WriteByte((byte)(last ? 1 : 0));
            ms.WriteByte((byte)(len >> 8)); ms.WriteByte((byte)len);
            ms.WriteByte((byte)(spid >> 8)); ms.WriteByte((byte)spid);
            ms.WriteByte(++packetId); ms.WriteByte(0);
            ms.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        var all = ms.ToArray();
        ns.Write(all, 0, all.Length);
        ns.Flush();
    }

    void Handle(byte type, byte status, byte[] data)
    {
        var resp = new TdsResponse();
        if ((status & 0x18) != 0 && session != null) session.Reset();
        switch (type)
        {
            case 0x12: // PRELOGIN
                SendRaw(PreLogin());
                return;
            case 0x10:
                Login(data, resp);
                break;
            case 0x01:
            {
                if (session == null) throw new IOException("batch before login");
                var r = new TdsBuf(data);
                SkipAllHeaders(r);
                string sql = Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos);
                if (settings.Trace) Log.Write($"spid {spid} batch: {sql}");
                session.ExecuteBatch(sql, resp);
                break;
            }
            case 0x03:
            {
                if (session == null) throw new IOException("rpc before login");
                var r = new TdsBuf(data);
                SkipAllHeaders(r);
                session.ExecuteRpcStream(r, resp);
                break;
            }
            case 0x0E:
            {
                if (session == null) throw new IOException("tm before login");
                var r = new TdsBuf(data);
                SkipAllHeaders(r);
                session.TransactionManager(r, resp);
                break;
            }
            default:
                resp.Error(50000, $"The SQL Server stand-in does not support TDS message type {type}.");
                resp.Done(DoneKind.Done, false, 0, 0, true);
                break;
        }
        Send(resp);
    }

    static void SkipAllHeaders(TdsBuf r)
    {
        if (r.Length < 4) return;
        int total = r.I32();
        r.Pos = total; // ALL_HEADERS length includes itself
    }

    void SendRaw(byte[] payload)
    {
        var resp = new TdsResponse();
        resp.Out.Raw(payload);
        Send(resp);
    }

    static byte[] PreLogin()
    {
        // options: VERSION(0), ENCRYPTION(1), INSTOPT(2), THREADID(3), MARS(4), terminator
        var opts = new List<(byte Token, byte[] Data)>
        {
            (0, new byte[] { 11, 0, 0x1B, 0x59, 0, 0 }), // 11.0.7001
            (1, new byte[] { 2 }),                        // ENCRYPT_NOT_SUP
            (2, new byte[] { 0 }),
            (3, Array.Empty<byte>()),
            (4, new byte[] { 0 }),
        };
        int headerLen = opts.Count * 5 + 1;
        var ms = new MemoryStream();
        int offset = headerLen;
        foreach (var o in opts)
        {
            ms.WriteByte(o.Token);
            ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
            ms.WriteByte((byte)(o.Data.Length >> 8)); ms.WriteByte((byte)o.Data.Length);
            offset += o.Data.Length;
        }
        ms.WriteByte(0xFF);
        foreach (var o in opts) ms.Write(o.Data);
        return ms.ToArray();
    }

    /// <summary>
    /// The user name and password are never checked, unlike SQL Server, which rejects bad
    /// credentials; a login fails here only when the PostgreSQL session cannot open.
    /// </summary>
    void Login(byte[] data, TdsResponse resp)
    {
        var r = new TdsBuf(data);
        r.Pos = 8;
        int reqPacket = r.I32();
        string Str(int ibPos)
        {
            int ib = BitConverter.ToUInt16(data, ibPos), cch = BitConverter.ToUInt16(data, ibPos + 2);
            return cch == 0 ? "" : Encoding.Unicode.GetString(data, ib, cch * 2);
        }
        string user = Str(40), app = Str(48), db = Str(68);
        if (string.IsNullOrEmpty(db)) db = settings.Database;
        if (reqPacket >= 512 && reqPacket <= 32767) packetSize = reqPacket;
        var s = new PgSession(settings, db, spid);
        try
        {
            s.Open();
        }
        catch (Exception ex)
        {
            s.Dispose();
            Log.Write($"spid {spid}: login to '{db}' failed: {ex.Message}");
            resp.Error(4060, $"Cannot open database \"{db}\" requested by the login. The login failed. ({ex.Message})", 11);
            resp.Error(18456, $"Login failed for user '{user}'.", 14);
            resp.Done(DoneKind.Done, false, 0, 0, true);
            return;
        }
        session = s;
        if (settings.Trace) Log.Write($"spid {spid}: login user={user} app={app} db={db}");
        resp.EnvChangeString(1, db, "master");
        resp.Info(5701, $"Changed database context to '{db}'.");
        resp.EnvChange(7, TdsCollation.Bytes, Array.Empty<byte>());
        resp.EnvChangeString(2, "us_english", "");
        resp.Info(5703, "Changed language setting to us_english.");
        // LOGINACK
        var body = new TdsOut();
        body.U8(1);
        // The LOGINACK always announces TDS 7.4 and version 11.0.7001, whatever version the
        // client's LOGIN7 asked for, whereas SQL Server answers with the version it agrees on with
        // the client.
        body.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        body.BVarChar("Microsoft SQL Server");
        body.Raw(new byte[] { 11, 0, 0x1B, 0x59 });
        var b = body.Ms.ToArray();
        resp.Out.U8(0xAD); resp.Out.U16(b.Length); resp.Out.Raw(b);
        resp.EnvChangeString(4, packetSize.ToString(), "4096");
        resp.Done(DoneKind.Done, false, 0, 0, false);
    }
}

/// <summary>Collects the tokens of one response.</summary>
public sealed class TdsResponse : ISink
{
    public readonly TdsOut Out = new();
    long lastDone = -1;

    public void PatchLastDone(int bits)
    {
        if (lastDone < 0) return;
        var buf = Out.Ms.GetBuffer();
        buf[lastDone + 1] |= (byte)bits;
    }

    public void Result(List<ColInfo> cols, List<object[]> rows)
    {
        Out.U8(0x81);
        Out.U16(cols.Count);
        foreach (var c in cols)
        {
            Out.U32(0);
            // Every column is described as nullable and updatable with user type 0, unlike SQL
            // Server, which reports each column's real nullability and updatability.
            Out.U16(0x0001 | 0x0008); // nullable, read/write
            TdsCodec.WriteTypeInfo(Out, c);
            Out.BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
        foreach (var row in rows)
        {
            Out.U8(0xD1);
            for (int k = 0; k < cols.Count; k++) TdsCodec.WriteValue(Out, cols[k], row[k]);
        }
    }

    public void Done(DoneKind kind, bool hasCount, long count, ushort curCmd, bool error)
    {
        PatchLastDone(0x01); // DONE_MORE on the previous one
        lastDone = Out.Position;
        Out.U8((byte)kind);
        int status = (hasCount ? 0x10 : 0) | (error ? 0x02 : 0);
        Out.U16(status);
        Out.U16(curCmd);
        Out.I64(hasCount ? count : 0);
    }

    void Message(byte token, int number, string message, byte cls, int line)
    {
        var b = new TdsOut();
        b.I32(number);
        b.U8(1);
        b.U8(cls);
        if (message.Length > 4000) message = message[..4000];
        b.UsVarChar(message);
        // The server name is always "localhost" and the procedure name is always empty, where SQL
        // Server sends its own instance name and the name of the failing procedure.
        b.BVarChar("localhost");
        b.BVarChar("");
        b.I32(line);
        var bytes = b.Ms.ToArray();
        Out.U8(token); Out.U16(bytes.Length); Out.Raw(bytes);
    }

    public void Error(int number, string message, byte cls = 16, int line = 1) => Message(0xAA, number, message, cls, line);
    public void Info(int number, string message) => Message(0xAB, number, message, 0, 1);

    public void EnvChange(byte type, byte[] newVal, byte[] oldVal)
    {
        var b = new TdsOut();
        b.U8(type); b.BVarByte(newVal); b.BVarByte(oldVal);
        var bytes = b.Ms.ToArray();
        Out.U8(0xE3); Out.U16(bytes.Length); Out.Raw(bytes);
    }

    public void EnvChangeString(byte type, string newVal, string oldVal)
    {
        var b = new TdsOut();
        b.U8(type); b.BVarChar(newVal); b.BVarChar(oldVal);
        var bytes = b.Ms.ToArray();
        Out.U8(0xE3); Out.U16(bytes.Length); Out.Raw(bytes);
    }

    public void ReturnStatus(int status) { Out.U8(0x79); Out.I32(status); }

    public void ReturnValue(int ordinal, string name, ColInfo type, object value)
    {
        Out.U8(0xAC);
        Out.U16(ordinal);
        Out.BVarChar(name);
        Out.U8(0x01);
        Out.U32(0);
        Out.U16(0x0001 | 0x0008);
        TdsCodec.WriteTypeInfo(Out, type);
        TdsCodec.WriteValue(Out, type, value);
    }
}
