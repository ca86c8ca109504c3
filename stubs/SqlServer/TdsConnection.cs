// Part of the plain SQL Server stand-in (see Program.cs): one client connection speaking TDS 7.4
// over TCP, without encryption. PRELOGIN, LOGIN7 and SQL batches are answered; the replies carry
// COLMETADATA, ROW, DONE, ERROR, ENVCHANGE and LOGINACK tokens.
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsConnection
{
    const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Attention = 0x06, Reply = 0x04;
    const int PacketSize = 4096;

    readonly TcpClient _client;
    readonly NetworkStream _stream;
    readonly string _dataFolder;
    Session _session;

    public TdsConnection(TcpClient client, string dataFolder)
    {
        _client = client;
        _stream = client.GetStream();
        _dataFolder = dataFolder;
    }

    public void Run()
    {
        try
        {
            while (ReadMessage(out byte type, out byte[] data))
            {
                switch (type)
                {
                    case PreLogin: Send(PreLoginReply()); break;
                    case Login7: if (!LogIn(data)) return; break;
                    case SqlBatch: Send(RunBatch(data)); break;
                    // An attention only gets a DONE with the attention flag; messages are handled
                    // one at a time, so the batch has already finished and nothing is cancelled,
                    // unlike SQL Server.
                    case Attention: Send(Done(0x20, 0)); break;
                    // RPC requests, which SqlClient sends for commands with parameters, get this
                    // error here; SQL Server runs them.
                    default: Send(Error(50000, 16, $"The stand-in does not take TDS message type 0x{type:X2}.")); break;
                }
            }
        }
        catch (IOException) { }
        finally
        {
            _session?.Dispose();
            _client.Close();
        }
    }

    bool ReadMessage(out byte type, out byte[] data)
    {
        var body = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] header = ReadExactly(8);
            if (header == null) { data = null; return false; }
            type = header[0];
            int length = (header[2] << 8) | header[3];
            byte[] part = ReadExactly(length - 8);
            if (part == null) { data = null; return false; }
            body.Write(part);
            if ((header[1] & 0x01) != 0) break;
        }
        data = body.ToArray();
        return true;
    }

    byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = _stream.Read(buffer, read, count - read);
            if (n == 0) return null;
            read += n;
        }
        return buffer;
    }

    void Send(byte[] payload)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int size = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + size == payload.Length;
            var packet = new byte[size + 8];
            packet[0] = Reply;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((size + 8) >> 8);
            packet[3] = (byte)(size + 8);
            packet[6] = packetId++;
            Array.Copy(payload, offset, packet, 8, size);
            _stream.Write(packet);
            offset += size;
        } while (offset < payload.Length);
    }

    static byte[] PreLoginReply()
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS, then the terminator.
        var options = new (byte Token, byte[] Value)[]
        {
            (0, new byte[] { 10, 50, 0, 0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }),
        };
        var head = new MemoryStream();
        var values = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            head.WriteByte(token);
            WriteUInt16BigEndian(head, offset + (int)values.Length);
            WriteUInt16BigEndian(head, value.Length);
            values.Write(value);
        }
        head.WriteByte(0xFF);
        head.Write(values.ToArray());
        return head.ToArray();
    }

    bool LogIn(byte[] data)
    {
        string user = LoginField(data, 40), database = LoginField(data, 68);
        string password = DecodePassword(data, 44);
        try
        {
            _session = Session.Open(_dataFolder, user, password, database);
        }
        catch (SqlError error)
        {
            Send(Concat(Error(error.Number, error.Class, error.Message), Done(0x02, 0)));
            return false;
        }
        var reply = new MemoryStream();
        reply.Write(EnvChange(1, _session.Database, _session.Database));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        WriteBVarChar(ack, "Microsoft SQL Server");
        ack.Write(new byte[] { 10, 50, 0x06, 0x40 });
        reply.Write(Token(0xAD, ack.ToArray()));
        // The packet size is fixed at 4096 whatever the client asked for in LOGIN7; SQL Server
        // takes the requested size.
        reply.Write(EnvChange(4, PacketSize.ToString(), PacketSize.ToString()));
        reply.Write(Done(0, 0));
        Send(reply.ToArray());
        return true;
    }

    static string LoginField(byte[] data, int at)
    {
        int offset = BitConverter.ToUInt16(data, at), length = BitConverter.ToUInt16(data, at + 2);
        return Encoding.Unicode.GetString(data, offset, length * 2);
    }

    static string DecodePassword(byte[] data, int at)
    {
        int offset = BitConverter.ToUInt16(data, at), length = BitConverter.ToUInt16(data, at + 2);
        var bytes = new byte[length * 2];
        for (int i = 0; i < bytes.Length; i++)
        {
            int b = data[offset + i] ^ 0xA5;
            bytes[i] = (byte)(((b << 4) & 0xF0) | (b >> 4));
        }
        return Encoding.Unicode.GetString(bytes);
    }

    byte[] RunBatch(byte[] data)
    {
        int headers = BitConverter.ToInt32(data, 0);
        string sql = Encoding.Unicode.GetString(data, headers, data.Length - headers);
        var reply = new MemoryStream();
        try
        {
            List<ResultSet> results = _session.Execute(sql);
            for (int i = 0; i < results.Count; i++)
            {
                reply.Write(ResultSetTokens(results[i]));
                reply.Write(Done((ushort)(0x10 | (i < results.Count - 1 ? 0x01 : 0)), results[i].Rows.Count));
            }
            if (results.Count == 0) reply.Write(Done(0, 0));
        }
        catch (SqlError error)
        {
            // When a statement fails, result sets from earlier statements in the batch are dropped
            // and only the error is sent; SQL Server sends those results ahead of the error.
            reply.Write(Error(error.Number, error.Class, error.Message));
            reply.Write(Done(0x02, 0));
        }
        return reply.ToArray();
    }

    static byte[] ResultSetTokens(ResultSet result)
    {
        var s = new MemoryStream();
        s.WriteByte(0x81);
        WriteUInt16(s, result.Columns.Count);
        foreach (Column column in result.Columns)
        {
            WriteUInt32(s, 0);
            WriteUInt16(s, 0x0001);
            switch (column.Kind)
            {
                case TdsKind.Int: s.WriteByte(0x26); s.WriteByte((byte)column.Size); break;
                case TdsKind.Bit: s.WriteByte(0x68); s.WriteByte(1); break;
                case TdsKind.Float: s.WriteByte(0x6D); s.WriteByte(8); break;
                case TdsKind.DateTime: s.WriteByte(0x6F); s.WriteByte(8); break;
                case TdsKind.Guid: s.WriteByte(0x24); s.WriteByte(16); break;
                default: s.WriteByte(0xE7); WriteUInt16(s, 8000); s.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            }
            WriteBVarChar(s, column.Name);
        }
        foreach (object[] row in result.Rows)
        {
            s.WriteByte(0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(s, result.Columns[i], row[i]);
        }
        return s.ToArray();
    }

    static void WriteValue(MemoryStream s, Column column, object value)
    {
        if (value == null || value is DBNull)
        {
            if (column.Kind == TdsKind.NVarChar) WriteUInt16(s, 0xFFFF); else s.WriteByte(0);
            return;
        }
        switch (column.Kind)
        {
            case TdsKind.Int:
                long number = Convert.ToInt64(value);
                s.WriteByte((byte)column.Size);
                s.Write(BitConverter.GetBytes(number), 0, column.Size);
                break;
            case TdsKind.Bit:
                s.WriteByte(1);
                s.WriteByte((byte)(Convert.ToInt64(value) != 0 ? 1 : 0));
                break;
            case TdsKind.Float:
                s.WriteByte(8);
                s.Write(BitConverter.GetBytes(Convert.ToDouble(value)));
                break;
            case TdsKind.DateTime:
                DateTime date = DateTime.Parse(Convert.ToString(value), System.Globalization.CultureInfo.InvariantCulture);
                var epoch = new DateTime(1900, 1, 1);
                s.WriteByte(8);
                s.Write(BitConverter.GetBytes((int)(date.Date - epoch).TotalDays));
                s.Write(BitConverter.GetBytes((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3)));
                break;
            case TdsKind.Guid:
                s.WriteByte(16);
                s.Write(Guid.Parse(Convert.ToString(value)).ToByteArray());
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                WriteUInt16(s, text.Length);
                s.Write(text);
                break;
        }
    }

    static byte[] Error(int number, byte errorClass, string message)
    {
        var s = new MemoryStream();
        WriteUInt32(s, (uint)number);
        s.WriteByte(1);
        s.WriteByte(errorClass);
        byte[] text = Encoding.Unicode.GetBytes(message);
        WriteUInt16(s, message.Length);
        s.Write(text);
        WriteBVarChar(s, "standin");
        WriteBVarChar(s, "");
        WriteUInt32(s, 1);
        return Token(0xAA, s.ToArray());
    }

    static byte[] EnvChange(byte type, string newValue, string oldValue)
    {
        var s = new MemoryStream();
        s.WriteByte(type);
        WriteBVarChar(s, newValue);
        WriteBVarChar(s, oldValue);
        return Token(0xE3, s.ToArray());
    }

    static byte[] Done(ushort status, long count)
    {
        var s = new MemoryStream();
        s.WriteByte(0xFD);
        WriteUInt16(s, status);
        WriteUInt16(s, 0);
        s.Write(BitConverter.GetBytes(count));
        return s.ToArray();
    }

    static byte[] Token(byte token, byte[] body)
    {
        var s = new MemoryStream();
        s.WriteByte(token);
        WriteUInt16(s, body.Length);
        s.Write(body);
        return s.ToArray();
    }

    static byte[] Concat(byte[] a, byte[] b) => a.Concat(b).ToArray();
    static void WriteUInt16(Stream s, int v) { s.WriteByte((byte)v); s.WriteByte((byte)(v >> 8)); }
    static void WriteUInt16BigEndian(Stream s, int v) { s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
    static void WriteUInt32(Stream s, uint v) => s.Write(BitConverter.GetBytes(v));
    static void WriteBVarChar(Stream s, string v) { s.WriteByte((byte)v.Length); s.Write(Encoding.Unicode.GetBytes(v)); }
}
