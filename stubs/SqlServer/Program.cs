// Stand-in for Microsoft SQL Server: speaks the part of TDS 7.4 that Mono's SqlClient uses and hands
// every batch and procedure call on to PostgreSQL (README.md beside this file).
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using NpgsqlTypes;

var listen = Environment.GetEnvironmentVariable("TDS_LISTEN") ?? "127.0.0.1:1433";
var pg = Environment.GetEnvironmentVariable("PG_CONNECTION") ?? "Host=127.0.0.1;Username=backoffice;Password=backoffice";
var server = new TcpListener(IPEndPoint.Parse(listen));
server.Start();
Console.WriteLine("SQL Server stand-in listening on " + listen);
while (true)
{
    var client = await server.AcceptTcpClientAsync();
    _ = Task.Run(() => new Session(client, pg).Run());
}

class Session
{
    const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string pgBase;
    NpgsqlConnection db;
    string dbConnection;
    int packetSize = 4096;

    public Session(TcpClient client, string pgBase)
    {
        this.client = client;
        net = client.GetStream();
        this.pgBase = pgBase;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, data) = ReadMessage();
                if (data == null) break;
                // An attention message only gets a DONE that marks it. Each message is handled to
                // the end before the next one is read, so nothing is running to stop, whereas SQL
                // Server cancels the request in progress.
                if (type == 0x12) PreLogin();
                else if (type == 0x10) Login(data);
                else if (type == 0x01) Batch(data);
                else if (type == 0x03) Rpc(data);
                else if (type == 0x06) { var o = new Tokens(); o.Done(0xFD, DoneAttn, 0, 0); Send(o); }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { db?.Dispose(); client.Dispose(); }
    }

    (byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            type = header[0];
            var part = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExactly(part)) return (0, null);
            body.Write(part);
            if ((header[1] & 0x01) != 0) return (type, body.ToArray());
        }
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = net.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    void Send(Tokens tokens, byte type = 0x04)
    {
        var data = tokens.ToArray();
        int max = packetSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + n == data.Length ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, n);
            net.Write(packet);
            offset += n;
        } while (offset < data.Length);
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then their data.
        byte[][] values = { new byte[] { 14, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var o = new Tokens();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            o.Byte((byte)i); o.Byte((byte)(offset >> 8)); o.Byte((byte)offset);
            o.Byte(0); o.Byte((byte)values[i].Length);
            offset += values[i].Length;
        }
        o.Byte(0xFF);
        foreach (var v in values) o.Bytes(v);
        Send(o);
    }

    void Login(byte[] data)
    {
        // Only the packet size and the database name are read from the login; the user name and
        // password are not checked, unlike SQL Server, which rejects a wrong login.
        int size = BitConverter.ToInt32(data, 8);
        string database = Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, 68), BitConverter.ToUInt16(data, 70) * 2);
        var o = new Tokens();
        try
        {
            dbConnection = new NpgsqlConnectionStringBuilder(pgBase) { Database = database }.ConnectionString;
            db = new NpgsqlConnection(dbConnection);
            db.Open();
        }
        catch (Exception e)
        {
            o.Error(e.Message, 18456, 14);
            o.Done(0xFD, DoneError, 0, 0);
            Send(o);
            return;
        }
        o.EnvChange(1, database, "master");
        var collation = new Tokens();
        collation.Byte(7); collation.Byte(5); collation.Bytes(Collation); collation.Byte(0);
        o.Byte(0xE3); o.Short(collation.Length); o.Bytes(collation.ToArray());
        o.EnvChange(4, size.ToString(), packetSize.ToString());
        var ack = new Tokens();
        ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("SQL Server stand-in"); ack.Bytes(new byte[] { 14, 0, 0, 0 });
        o.Byte(0xAD); o.Short(ack.Length); o.Bytes(ack.ToArray());
        o.Done(0xFD, 0, 0, 0);
        Send(o);
        packetSize = size;
    }

    void Batch(byte[] data)
    {
        int start = BitConverter.ToInt32(data, 0);
        Execute(Translate(Encoding.Unicode.GetString(data, start, data.Length - start)), new List<(string, object)>(), false);
    }

    void Rpc(byte[] data)
    {
        int pos = BitConverter.ToInt32(data, 0);
        ushort nameLength = BitConverter.ToUInt16(data, pos); pos += 2;
        string name;
        if (nameLength == 0xFFFF)
        {
            ushort procId = BitConverter.ToUInt16(data, pos); pos += 2;
            name = procId == 10 ? "sp_executesql" : "procid" + procId;
        }
        else
        {
            name = Encoding.Unicode.GetString(data, pos, nameLength * 2); pos += nameLength * 2;
        }
        pos += 2; // option flags
        var args = new List<(string, object)>();
        while (pos < data.Length)
        {
            int n = data[pos++];
            string argName = Encoding.Unicode.GetString(data, pos, n * 2); pos += n * 2;
            pos++; // status flags
            args.Add((argName.TrimStart('@'), ReadValue(data, ref pos)));
        }
        name = name.Replace("[", "").Replace("]", "");
        if (name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            Execute(Translate((string)args[0].Item2), args.Skip(2).ToList(), true);
            return;
        }
        // A stored-procedure call becomes a select from a PostgreSQL function of that name, with
        // each argument passed under its lowercased name. Output parameters are not sent back,
        // unlike in SQL Server.
        var call = new StringBuilder("select * from " + name + "(");
        var named = new List<(string, object)>();
        for (int i = 0; i < args.Count; i++)
        {
            call.Append(i > 0 ? ", " : "").Append('"').Append(args[i].Item1.ToLowerInvariant()).Append("\" => @p").Append(i);
            named.Add(("p" + i, args[i].Item2));
        }
        Execute(call.Append(')').ToString(), named, true, true);
    }

    static object ReadValue(byte[] d, ref int pos)
    {
        byte type = d[pos++];
        int len;
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                pos++;
                len = d[pos++];
                if (len == 0) return null;
                pos += len;
                int p = pos - len;
                if (type == 0x26) return len == 1 ? d[p] : len == 2 ? BitConverter.ToInt16(d, p) : len == 4 ? BitConverter.ToInt32(d, p) : BitConverter.ToInt64(d, p);
                if (type == 0x68) return d[p] != 0;
                if (type == 0x6D) return len == 4 ? BitConverter.ToSingle(d, p) : BitConverter.ToDouble(d, p);
                if (type == 0x6E) return (len == 4 ? BitConverter.ToInt32(d, p) : ((long)BitConverter.ToInt32(d, p) << 32) | BitConverter.ToUInt32(d, p + 4)) / 10000m;
                if (type == 0x24) return new Guid(d.AsSpan(p, 16));
                if (len == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, p)).AddMinutes(BitConverter.ToUInt16(d, p + 2));
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, p)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, p + 4) * 100000 / 3.0));
            case 0x6A: case 0x6C:
                pos += 2;
                byte scale = d[pos++];
                len = d[pos++];
                if (len == 0) return null;
                var mantissa = new BigInteger(d.AsSpan(pos + 1, len - 1), isUnsigned: true);
                var value = (decimal)mantissa / (decimal)BigInteger.Pow(10, scale);
                value = d[pos] == 0 ? -value : value;
                pos += len;
                return value;
            case 0x28:
                len = d[pos++];
                if (len == 0) return null;
                pos += 3;
                return new DateTime(1, 1, 1).AddDays(d[pos - 3] | d[pos - 2] << 8 | d[pos - 1] << 16);
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
            {
                ushort max = BitConverter.ToUInt16(d, pos); pos += 2;
                bool text = type != 0xA5 && type != 0xAD;
                if (text) pos += 5;
                byte[] bytes;
                if (max == 0xFFFF) bytes = ReadPlp(d, ref pos);
                else
                {
                    ushort n = BitConverter.ToUInt16(d, pos); pos += 2;
                    if (n == 0xFFFF) return null;
                    bytes = d.AsSpan(pos, n).ToArray(); pos += n;
                }
                if (bytes == null || !text) return bytes;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            case 0x63: case 0x23:
            {
                pos += 4 + 5;
                int n = BitConverter.ToInt32(d, pos); pos += 4;
                if (n < 0) return null;
                pos += n;
                return type == 0x63 ? Encoding.Unicode.GetString(d, pos - n, n) : Encoding.Latin1.GetString(d, pos - n, n);
            }
        }
        // This exception is thrown in Rpc, outside Execute's catch, so Run logs it and closes the
        // connection, whereas SQL Server accepts these parameter types.
        throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2") + " is not handled by the stand-in");
    }

    static byte[] ReadPlp(byte[] d, ref int pos)
    {
        ulong total = BitConverter.ToUInt64(d, pos); pos += 8;
        if (total == ulong.MaxValue) return null;
        var o = new MemoryStream();
        for (int n; (n = BitConverter.ToInt32(d, pos)) != 0; pos += n)
        {
            pos += 4;
            o.Write(d, pos, n);
        }
        pos += 4;
        return o.ToArray();
    }

    /// <summary>Drops the [brackets] T-SQL puts around names, outside string literals.</summary>
    static string Translate(string sql)
    {
        // Removing the brackets leaves a bracketed name that holds a space or a keyword unquoted
        // for PostgreSQL, where SQL Server accepts it as one name.
        var o = new StringBuilder(sql.Length);
        bool quoted = false;
        foreach (char c in sql)
        {
            if (c == '\'') quoted = !quoted;
            if (quoted || (c != '[' && c != ']')) o.Append(c);
        }
        return o.ToString();
    }

    static string AsText(object v) => v switch
    {
        null => null,
        string s => s,
        DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss.fff"),
        bool b => b ? "true" : "false",
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };

    void Execute(string sql, List<(string, object)> args, bool rpc, bool procedure = false)
    {
        var o = new Tokens();
        int doneToken = rpc ? 0xFF : 0xFD;
        try { new NpgsqlCommand("select 1", db).ExecuteNonQuery(); } catch (NpgsqlException) { }
        if (db.State != System.Data.ConnectionState.Open)
        {
            // The database was dropped and made again under the open session (start.sh): reconnect.
            db.Dispose();
            db = new NpgsqlConnection(dbConnection);
            db.Open();
        }
        // Each batch or call runs in a single transaction that is rolled back as a whole on an
        // error, whereas SQL Server in autocommit mode keeps the statements that finished before
        // the one that failed.
        using var tx = db.BeginTransaction();
        bool committed = false;
        try
        {
            using var cmd = new NpgsqlCommand(sql, db, tx);
            foreach (var (name, value) in args)
                cmd.Parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = (object)AsText(value) ?? DBNull.Value });
            var cursors = new List<string>();
            long affected = -1;
            bool results = false;
            using (var r = cmd.ExecuteReader())
            {
                do
                {
                    if (r.FieldCount == 0) continue;
                    if (r.FieldCount == 1 && r.GetDataTypeName(0) == "refcursor")
                        while (r.Read()) cursors.Add(r.GetString(0));
                    else if (r.FieldCount == 1 && r.GetName(0) == "rows_affected")
                        while (r.Read()) affected = Math.Max(affected, 0) + Convert.ToInt64(r.GetValue(0));
                    else if (r.FieldCount == 1 && r.GetDataTypeName(0) == "void")
                        while (r.Read()) { }
                    else { WriteResult(o, r, doneToken); results = true; }
                } while (r.NextResult());
                if (!procedure && !results && r.RecordsAffected >= 0) affected = r.RecordsAffected;
            }
            foreach (var cursor in cursors)
            {
                using var fetch = new NpgsqlCommand("fetch all from \"" + cursor.Replace("\"", "\"\"") + "\"", db, tx);
                using var r = fetch.ExecuteReader();
                WriteResult(o, r, doneToken);
            }
            tx.Commit();
            committed = true;
            if (affected >= 0) o.Done(doneToken, DoneCount | (rpc ? DoneMore : 0), 0xC3, affected);
            if (rpc) { o.Byte(0x79); o.Int(0); o.Done(0xFE, 0, 0xE0, 0); }
            else if (affected < 0) o.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e) when (e is NpgsqlException || e is InvalidOperationException || e is InvalidCastException || e is FormatException || e is OverflowException)
        {
            if (!committed && db.FullState == System.Data.ConnectionState.Open) tx.Rollback();
            o = new Tokens();
            // Every failure goes out as error 50000 at severity 16 with PostgreSQL's message, not
            // with the error number SQL Server would give.
            o.Error(e is PostgresException pe ? pe.MessageText : e.Message, 50000, 16);
            o.Done(rpc ? 0xFE : 0xFD, DoneError, 0, 0);
        }
        Send(o);
    }

    static void WriteResult(Tokens o, NpgsqlDataReader r, int doneToken)
    {
        int count = r.FieldCount;
        var types = new Type[count];
        for (int i = 0; i < count; i++) types[i] = r.GetFieldType(i);
        var rows = new List<object[]>();
        var scales = new int[count];
        while (r.Read())
        {
            var row = new object[count];
            for (int i = 0; i < count; i++)
            {
                object v = r.IsDBNull(i) ? null : r.GetValue(i);
                if (v is decimal m) scales[i] = Math.Max(scales[i], (decimal.GetBits(m)[3] >> 16) & 0xFF);
                row[i] = v;
            }
            rows.Add(row);
        }
        o.Byte(0x81); o.Short(count);
        for (int i = 0; i < count; i++)
        {
            o.Int(0); o.Short(1);
            var t = types[i];
            // Column types not listed in this chain, GUIDs among them, go out as nvarchar(max)
            // text, where SQL Server would send their own types.
            if (t == typeof(int) || t == typeof(short) || t == typeof(long)) { o.Byte(0x26); o.Byte((byte)(t == typeof(int) ? 4 : t == typeof(short) ? 2 : 8)); }
            else if (t == typeof(bool)) { o.Byte(0x68); o.Byte(1); }
            else if (t == typeof(double) || t == typeof(float)) { o.Byte(0x6D); o.Byte(8); }
            else if (t == typeof(decimal)) { o.Byte(0x6A); o.Byte(17); o.Byte(38); o.Byte((byte)scales[i]); }
            else if (t == typeof(DateTime)) { o.Byte(0x6F); o.Byte(8); }
            else { o.Byte(0xE7); o.Short(0xFFFF); o.Bytes(Collation); types[i] = typeof(string); }
            o.BVarChar(r.GetName(i));
        }
        foreach (var row in rows)
        {
            o.Byte(0xD1);
            for (int i = 0; i < count; i++)
            {
                object v = row[i];
                var t = types[i];
                if (t == typeof(string))
                {
                    if (v == null) { o.Long(-1); continue; }
                    var bytes = Encoding.Unicode.GetBytes(v is DateTime dt ? dt.ToString("yyyy-MM-dd HH:mm:ss") : AsText(v));
                    o.Long(bytes.Length);
                    if (bytes.Length > 0) { o.Int(bytes.Length); o.Bytes(bytes); }
                    o.Int(0);
                }
                else if (v == null) o.Byte(0);
                else if (t == typeof(int)) { o.Byte(4); o.Int((int)v); }
                else if (t == typeof(short)) { o.Byte(2); o.Short((short)v); }
                else if (t == typeof(long)) { o.Byte(8); o.Long((long)v); }
                else if (t == typeof(bool)) { o.Byte(1); o.Byte((bool)v ? (byte)1 : (byte)0); }
                else if (t == typeof(double) || t == typeof(float)) { o.Byte(8); o.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                else if (t == typeof(decimal))
                {
                    var m = (decimal)v;
                    var bits = decimal.GetBits(m);
                    var mantissa = (BigInteger)(uint)bits[0] | (BigInteger)(uint)bits[1] << 32 | (BigInteger)(uint)bits[2] << 64;
                    mantissa *= BigInteger.Pow(10, scales[i] - ((bits[3] >> 16) & 0xFF));
                    var digits = new byte[16];
                    mantissa.TryWriteBytes(digits, out _, isUnsigned: true);
                    o.Byte(17); o.Byte(m < 0 ? (byte)0 : (byte)1); o.Bytes(digits);
                }
                else
                {
                    var d = (DateTime)v;
                    // The time of day is sent in 1/300-second units and capped at the last tick of
                    // the day, so a time that rounds up to midnight stays on the same date instead
                    // of rolling over as in SQL Server.
                    uint ticks = (uint)Math.Min(25919999, Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    o.Byte(8); o.Int((d.Date - new DateTime(1900, 1, 1)).Days); o.Int((int)ticks);
                }
            }
        }
        o.Done(doneToken, DoneMore | DoneCount, 0xC1, rows.Count);
    }
}

class Tokens
{
    readonly MemoryStream s = new MemoryStream();
    public int Length => (int)s.Length;
    public byte[] ToArray() => s.ToArray();
    public void Byte(byte b) => s.WriteByte(b);
    public void Bytes(byte[] b) => s.Write(b);
    public void Short(int v) => s.Write(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => s.Write(BitConverter.GetBytes(v));
    public void Long(long v) => s.Write(BitConverter.GetBytes(v));
    public void BVarChar(string v) { Byte((byte)v.Length); Bytes(Encoding.Unicode.GetBytes(v)); }

    public void EnvChange(byte type, string value, string old)
    {
        var body = new Tokens();
        body.Byte(type); body.BVarChar(value); body.BVarChar(old);
        Byte(0xE3); Short(body.Length); Bytes(body.ToArray());
    }

    public void Error(string message, int number, byte severity)
    {
        var body = new Tokens();
        body.Int(number); body.Byte(1); body.Byte(severity);
        body.Short(message.Length); body.Bytes(Encoding.Unicode.GetBytes(message));
        body.BVarChar("stand-in"); body.BVarChar(""); body.Int(1);
        Byte(0xAA); Short(body.Length); Bytes(body.ToArray());
    }

    public void Done(int token, int status, int command, long rows)
    {
        Byte((byte)token); Short(status); Short(command); Long(rows);
    }
}
