// SQL Server stand-in (not SQL Server): a small TDS 7.4 server on 127.0.0.1 that takes the requests
// of the portal's unchanged System.Data.SqlClient code and hands each one to MariaDB:
// an RPC with a procedure name calls that MariaDB procedure with its parameters bound by name,
// sp_executesql runs its statement with its parameters, a SQL batch runs as it is.
// Results go back as COLMETADATA/ROW/DONE tokens, MariaDB errors as ERROR tokens.
// Usage: SqlServerStandIn <port> "<MySqlConnector connection string>"
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new TdsSession(client, args[1]).Run()) { IsBackground = true }.Start();
}

class TdsSession
{
    const byte SELECT = 0xC1, INSERT = 0xC3;
    const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string mariaDb;
    MySqlConnection db;
    int packetSize = 4096;

    public TdsSession(TcpClient client, string mariaDb)
    {
        this.client = client;
        stream = client.GetStream();
        this.mariaDb = mariaDb;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, message) = ReadMessage();
                if (message == null) break;
                var reply = new TokenWriter();
                switch (type)
                {
                    case 0x12: PreLogin(reply); break;
                    case 0x10: Login(message, reply); break;
                    case 0x01: Execute(new MySqlCommand(Ucs2(message, SkipHeaders(message), message.Length)), false, reply); break;
                    case 0x03: Rpc(message, reply); break;
                    case 0x06: reply.Done(0xFD, DONE_ATTN, 0, 0); break;
                    default: reply.Done(0xFD, 0, 0, 0); break;
                }
                Send(reply.ToArray());
            }
        }
        catch (Exception e)
        {
            if (e is not IOException) Console.WriteLine(e); // a request it can't take ends this connection only
        }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    (byte, byte[]) ReadMessage()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(body)) return (0, null);
            message.Write(body);
            if ((header[1] & 0x01) != 0) return (header[0], message.ToArray());
        }
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    void Send(byte[] data)
    {
        byte packetId = 1;
        int chunk = packetSize - 8, offset = 0;
        do
        {
            int length = Math.Min(chunk, data.Length - offset);
            bool last = offset + length == data.Length;
            var packet = new byte[length + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((length + 8) >> 8);
            packet[3] = (byte)(length + 8);
            packet[6] = packetId++;
            Array.Copy(data, offset, packet, 8, length);
            stream.Write(packet);
            offset += length;
        } while (offset < data.Length);
    }

    static void PreLogin(TokenWriter reply)
    {
        // options VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then their data
        byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int offset = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            reply.Byte((byte)i);
            reply.UInt16BigEndian(offset);
            reply.UInt16BigEndian(data[i].Length);
            offset += data[i].Length;
        }
        reply.Byte(0xFF);
        foreach (var d in data) reply.Bytes(d);
    }

    /// <summary>
    /// Unlike SQL Server, this stub never checks the login's user name or password: every login
    /// opens the MariaDB connection given on the command line.
    /// </summary>
    void Login(byte[] login, TokenWriter reply)
    {
        packetSize = Math.Clamp(BitConverter.ToInt32(login, 8), 512, 32767);
        db = new MySqlConnection(mariaDb);
        db.Open();
        reply.EnvChange(1, db.Database, "master");
        reply.Byte(0xE3); reply.UInt16(8); reply.Byte(7); reply.Byte(5);
        reply.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); reply.Byte(0);
        reply.EnvChange(4, packetSize.ToString(), packetSize.ToString());
        var program = Encoding.Unicode.GetBytes("SQL Server stand-in");
        reply.Byte(0xAD); reply.UInt16(1 + 4 + 1 + program.Length + 4);
        reply.Byte(1); reply.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        reply.Byte((byte)(program.Length / 2)); reply.Bytes(program);
        reply.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        // When the client sets the feature-extension bit, it gets an acknowledgement that lists no
        // features, so none is turned on, whereas SQL Server acknowledges the features it
        // supports.
        if ((login[27] & 0x10) != 0) { reply.Byte(0xAE); reply.Byte(0xFF); }
        reply.Done(0xFD, 0, 0, 0);
    }

    static int SkipHeaders(byte[] message) => BitConverter.ToInt32(message, 0);

    static string Ucs2(byte[] m, int from, int to) => Encoding.Unicode.GetString(m, from, to - from);

    void Rpc(byte[] message, TokenWriter reply)
    {
        int pos = SkipHeaders(message);
        int nameLength = BitConverter.ToUInt16(message, pos); pos += 2;
        string name;
        if (nameLength == 0xFFFF)
        {
            int procId = BitConverter.ToUInt16(message, pos); pos += 2;
            // Only the well-known id of sp_executesql is recognised; SQL Server also runs others,
            // such as sp_prepare and sp_execute, which here become the name "proc N" and are sent
            // to MariaDB as a stored procedure.
            name = procId == 10 ? "sp_executesql" : "proc " + procId;
        }
        else
        {
            name = Ucs2(message, pos, pos + nameLength * 2); pos += nameLength * 2;
        }
        pos += 2; // option flags
        var parameters = new List<MySqlParameter>();
        while (pos < message.Length)
        {
            int length = message[pos++];
            string parameterName = Ucs2(message, pos, pos + length * 2); pos += length * 2;
            // Output parameters are read like input ones and no value is ever sent back for them,
            // unlike SQL Server.
            pos++; // status flags
            parameters.Add(new MySqlParameter(parameterName, ReadValue(message, ref pos)));
        }
        MySqlCommand command;
        if (name == "sp_executesql")
        {
            // The statement goes to MariaDB untranslated, so it must also be valid MariaDB SQL;
            // the second parameter, which holds SQL Server's parameter declarations, is dropped.
            command = new MySqlCommand((string)parameters[0].Value);
            command.Parameters.AddRange(parameters.Skip(2).ToArray());
        }
        else
        {
            command = new MySqlCommand(name.Replace("dbo.", "").Trim('[', ']')) { CommandType = System.Data.CommandType.StoredProcedure };
            command.Parameters.AddRange(parameters.ToArray());
        }
        Execute(command, true, reply);
    }

    static object ReadValue(byte[] m, ref int pos)
    {
        byte type = m[pos++];
        switch (type)
        {
            case 0x26: // INTN
                {
                    pos++; // max length
                    int length = m[pos++];
                    object value = length switch
                    {
                        0 => DBNull.Value,
                        1 => m[pos],
                        2 => BitConverter.ToInt16(m, pos),
                        4 => BitConverter.ToInt32(m, pos),
                        _ => BitConverter.ToInt64(m, pos)
                    };
                    pos += length;
                    return value;
                }
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
                {
                    int maxLength = BitConverter.ToUInt16(m, pos); pos += 2 + 5;
                    if (maxLength != 0xFFFF)
                    {
                        int length = BitConverter.ToUInt16(m, pos); pos += 2;
                        if (length == 0xFFFF) return DBNull.Value;
                        pos += length;
                        return Encoding.Unicode.GetString(m, pos - length, length);
                    }
                    ulong total = BitConverter.ToUInt64(m, pos); pos += 8;
                    if (total == ulong.MaxValue) return DBNull.Value;
                    var text = new MemoryStream();
                    for (int chunk; (chunk = BitConverter.ToInt32(m, pos)) != 0; pos += chunk)
                    {
                        pos += 4;
                        text.Write(m, pos, chunk);
                    }
                    pos += 4;
                    return Encoding.Unicode.GetString(text.ToArray());
                }
            default:
                // Only integer and Unicode string parameters are taken here, where SQL Server
                // accepts every parameter type.
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    void Execute(MySqlCommand command, bool rpc, TokenWriter reply)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        ushort status = 0;
        try
        {
            command.Connection = db;
            using var reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount == 0) continue;
                var columns = reply.ColumnMetadata(reader);
                long rows = 0;
                while (reader.Read())
                {
                    reply.Row(reader, columns);
                    rows++;
                }
                reply.Done(done, DONE_MORE | DONE_COUNT, SELECT, rows);
            } while (reader.NextResult());
            reader.Close();
            if (reader.RecordsAffected > 0) reply.Done(done, DONE_MORE | DONE_COUNT, INSERT, reader.RecordsAffected);
        }
        catch (Exception e)
        {
            reply.Error(e is MySqlException my ? my.Number : 50000, e.Message, rpc ? command.CommandText : "");
            status = DONE_ERROR;
        }
        if (rpc)
        {
            // The return status is always 0, where SQL Server sends the procedure's RETURN value.
            reply.Byte(0x79); reply.Int32(0); // RETURNSTATUS
            reply.Done(0xFE, status, 0, 0);
        }
        else reply.Done(0xFD, status, 0, 0);
    }
}

class TokenWriter
{
    public enum Kind { Int, Long, Bit, DateTime, Float, Text }

    readonly MemoryStream buffer = new MemoryStream();

    public byte[] ToArray() => buffer.ToArray();
    public void Byte(byte b) => buffer.WriteByte(b);
    public void Bytes(byte[] b) => buffer.Write(b);
    public void UInt16(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void UInt16BigEndian(int v) { Byte((byte)(v >> 8)); Byte((byte)v); }
    public void Int32(int v) => Bytes(BitConverter.GetBytes(v));
    public void Int64(long v) => Bytes(BitConverter.GetBytes(v));

    void BVarChar(string s)
    {
        Byte((byte)s.Length);
        Bytes(Encoding.Unicode.GetBytes(s));
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Byte(0xE3);
        UInt16(3 + 2 * (newValue.Length + oldValue.Length));
        Byte(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    public void Done(byte token, ushort status, ushort command, long count)
    {
        Byte(token);
        UInt16(status);
        UInt16(command);
        Int64(count);
    }

    public void Error(int number, string message, string procedure)
    {
        var text = Encoding.Unicode.GetBytes(message);
        Byte(0xAA);
        UInt16(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 2 * procedure.Length + 4);
        Int32(number);
        Byte(1);
        // Every error goes out with state 1 and severity 16, whatever MariaDB reported, unlike SQL
        // Server, which sends the error's own state and class.
        Byte(16);
        UInt16(message.Length);
        Bytes(text);
        Byte(0);
        BVarChar(procedure);
        Int32(0);
    }

    public Kind[] ColumnMetadata(MySqlDataReader reader)
    {
        var kinds = new Kind[reader.FieldCount];
        Byte(0x81);
        UInt16(kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            var type = reader.GetFieldType(i);
            kinds[i] = type == typeof(long) || type == typeof(uint) || type == typeof(ulong) ? Kind.Long
                : type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(sbyte) || type == typeof(byte) ? Kind.Int
                : type == typeof(bool) ? Kind.Bit
                : type == typeof(DateTime) ? Kind.DateTime
                : type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? Kind.Float
                : Kind.Text;
            Int32(0); // user type
            UInt16(0x0001); // nullable
            switch (kinds[i])
            {
                case Kind.Int: Byte(0x26); Byte(4); break;
                case Kind.Long: Byte(0x26); Byte(8); break;
                case Kind.Bit: Byte(0x68); Byte(1); break;
                case Kind.DateTime: Byte(0x6F); Byte(8); break;
                // Decimal columns go out as float, so the client reads a double where SQL Server
                // would send a decimal.
                case Kind.Float: Byte(0x6D); Byte(8); break;
                default: Byte(0xE7); UInt16(0xFFFF); Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            }
            BVarChar(reader.GetName(i));
        }
        return kinds;
    }

    public void Row(MySqlDataReader reader, Kind[] kinds)
    {
        Byte(0xD1);
        for (int i = 0; i < kinds.Length; i++)
        {
            bool isNull = reader.IsDBNull(i);
            object value = isNull ? null : reader.GetValue(i);
            switch (kinds[i])
            {
                case Kind.Text:
                    if (isNull) { Int64(-1); break; }
                    var text = Encoding.Unicode.GetBytes(value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value));
                    Int64(text.Length);
                    if (text.Length > 0) { Int32(text.Length); Bytes(text); }
                    Int32(0);
                    break;
                case Kind.Int:
                    if (isNull) Byte(0); else { Byte(4); Int32(Convert.ToInt32(value)); }
                    break;
                case Kind.Long:
                    if (isNull) Byte(0); else { Byte(8); Int64(Convert.ToInt64(value)); }
                    break;
                case Kind.Bit:
                    if (isNull) Byte(0); else { Byte(1); Byte((byte)((bool)value ? 1 : 0)); }
                    break;
                case Kind.Float:
                    if (isNull) Byte(0); else { Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); }
                    break;
                case Kind.DateTime:
                    if (isNull) { Byte(0); break; }
                    var date = (DateTime)value;
                    Byte(8);
                    Int32((date.Date - new DateTime(1900, 1, 1)).Days);
                    Int32((int)(date.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                    break;
            }
        }
    }
}
