// Part of the SQL Server stand-in (see Program.cs): the TDS 7.4 protocol over TCP on 127.0.0.1.
// It answers PRELOGIN without encryption, accepts any LOGIN7, runs sp_executesql RPCs and SQL
// batches against the in-memory Database, and begins, commits and rolls back transactions.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

public sealed class TdsServer(Database database) : IDisposable
{
    private TcpListener _listener;

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    /// <summary>
    /// Listens on 127.0.0.1 (port 0 takes a free one) and serves each connection on its own task.
    /// </summary>
    public void Start(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => new Session(database, client).Run());
            }
        });
    }

    public void Dispose() => _listener?.Stop();
}

internal sealed class Session(Database database, TcpClient client)
{
    private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12, TransactionManager = 0x0E;
    private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    private const int PacketSize = 4096;
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    private static readonly DateTime DateBase = new(1, 1, 1), DateTimeBase = new(1900, 1, 1);

    private Stream _stream;
    private Dictionary<string, List<object[]>> _transactionStart;
    private long _transactionId;

    public void Run()
    {
        using (client)
        {
            _stream = client.GetStream();
            try
            {
                while (ReadMessage(out var type, out var status, out var payload))
                {
                    var reply = new Writer();
                    // A pooled connection asks for a reset when it is used again.
                    if ((status & 0x18) != 0)
                    {
                        // The reset is acknowledged, but no session state is cleared here, while
                        // SQL Server resets the session's settings and state on such a request.
                        reply.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
                    }
                    Handle(type, payload, reply);
                    WriteMessage(reply.ToArray());
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                // A connection that goes away inside a transaction rolls it back.
                lock (database.Sync)
                {
                    if (_transactionStart != null)
                    {
                        database.Restore(_transactionStart);
                    }
                }
            }
        }
    }

    private void Handle(byte type, byte[] payload, Writer reply)
    {
        switch (type)
        {
            case PreLogin:
                WritePreLogin(reply);
                return;
            // Any LOGIN7 is accepted without checking user or password, and the reply always names
            // master as the database and 4096 as the packet size, whatever the client asked for;
            // SQL Server checks the login and switches to the requested database.
            case Login7:
                reply.EnvChange(1, Writer.BVarChar("master"), Writer.BVarChar("master"));
                reply.EnvChange(7, Collation, Array.Empty<byte>());
                reply.EnvChange(2, Writer.BVarChar("us_english"), Writer.BVarChar(""));
                var ack = new Writer();
                ack.Byte(1);
                ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                ack.Bytes(Writer.BVarChar("Microsoft SQL Server"));
                ack.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
                reply.Byte(0xAD);
                reply.UShort((ushort)ack.Length);
                reply.Bytes(ack.ToArray());
                reply.EnvChange(4, Writer.BVarChar(PacketSize.ToString()), Writer.BVarChar(PacketSize.ToString()));
                reply.Done(0xFD, 0, 0, 0);
                return;
            case Attention:
                // An attention is acknowledged at once and cancels nothing, since each request
                // here has already run to the end before the next message is read; SQL Server
                // stops the running batch.
                reply.Done(0xFD, DoneAttention, 0, 0);
                return;
        }
        var doneToken = type == Rpc ? (byte)0xFE : (byte)0xFD;
        // Every request of every connection runs under the one database lock, so no two requests
        // overlap, unlike SQL Server, which runs sessions side by side under row and table locks.
        lock (database.Sync)
        {
            try
            {
                var reader = new Reader(payload);
                reader.Skip((int)reader.UInt() - 4);
                switch (type)
                {
                    case Rpc:
                        ExecuteRpc(reader, reply);
                        return;
                    case SqlBatch:
                        var (result, count) = database.Execute(Encoding.Unicode.GetString(reader.Rest()), new Dictionary<string, object>());
                        WriteResult(reply, result);
                        reply.Done(0xFD, DoneCount, 0, count);
                        return;
                    case TransactionManager:
                        ExecuteTransactionRequest(reader.UShort(), reply);
                        return;
                    default:
                        throw new SqlError(40000, $"TDS packet type {type} is not supported by the SQL Server stand-in.");
                }
            }
            catch (SqlError e)
            {
                WriteError(reply, e.Number, e.Message, doneToken);
            }
            catch (Exception e) when (e is not IOException)
            {
                WriteError(reply, 50000, e.Message, doneToken);
            }
        }
    }

    private void ExecuteRpc(Reader reader, Writer reply)
    {
        var nameLength = reader.UShort();
        var procedure = nameLength == 0xFFFF ? reader.UShort().ToString() : reader.Chars(nameLength);
        reader.UShort();
        var values = new List<(string Name, object Value)>();
        while (!reader.End && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
        {
            var name = reader.BVarChar();
            reader.Byte();
            values.Add((name, ReadValue(reader, ReadTypeInfo(reader))));
        }
        // Procedure id 10 is sp_executesql: the statement, the parameter declarations, then the
        // parameters.
        if (procedure != "10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            throw new SqlError(2812, $"Could not find stored procedure '{procedure}'.");
        }
        var parameters = values.Skip(2).ToDictionary(v => v.Name.TrimStart('@'), v => v.Value, StringComparer.OrdinalIgnoreCase);
        var (result, count) = database.Execute((string)values[0].Value, parameters);
        WriteResult(reply, result);
        reply.Done(0xFF, DoneMore | DoneCount, 0, count);
        // The return status is always 0.
        reply.Byte(0x79);
        reply.Int(0);
        reply.Done(0xFE, 0, 0, 0);
    }

    private void ExecuteTransactionRequest(ushort request, Writer reply)
    {
        var descriptor = BitConverter.GetBytes(_transactionId);
        switch (request)
        {
            case 5:
                // Begin copies the whole database, and a second begin replaces the copy instead of
                // nesting; rollback puts the whole copy back, which also drops changes other
                // connections made in the meantime, while SQL Server counts nested transactions
                // and undoes only this transaction's own work.
                _transactionStart = database.Snapshot();
                descriptor = BitConverter.GetBytes(++_transactionId);
                reply.EnvChange(8, descriptor, Array.Empty<byte>());
                break;
            case 7:
                _transactionStart = null;
                reply.EnvChange(9, Array.Empty<byte>(), descriptor);
                break;
            case 8:
                if (_transactionStart != null)
                {
                    database.Restore(_transactionStart);
                }
                _transactionStart = null;
                reply.EnvChange(10, Array.Empty<byte>(), descriptor);
                break;
            default:
                throw new SqlError(40000, $"Transaction manager request {request} is not supported by the SQL Server stand-in.");
        }
        reply.Done(0xFD, 0, 0, 0);
    }

    private static void WritePreLogin(Writer reply)
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS.
        var options = new (byte Token, byte[] Data)[]
        {
            (0, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }),
        };
        var offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            reply.Byte(token);
            reply.Bytes(new[] { (byte)(offset >> 8), (byte)offset, (byte)(data.Length >> 8), (byte)data.Length });
            offset += data.Length;
        }
        reply.Byte(0xFF);
        foreach (var option in options)
        {
            reply.Bytes(option.Data);
        }
    }

    private static void WriteError(Writer reply, int number, string message, byte doneToken)
    {
        var error = new Writer();
        error.Int(number);
        error.Byte(1);
        error.Byte(16);
        error.UShort((ushort)message.Length);
        error.Bytes(Encoding.Unicode.GetBytes(message));
        error.Bytes(Writer.BVarChar("SqlServerStandIn"));
        error.Bytes(Writer.BVarChar(""));
        // The reported line number is always 1 and the server name is fixed, where SQL Server
        // reports the real server and the line in the batch that failed.
        error.Int(1);
        reply.Byte(0xAA);
        reply.UShort((ushort)error.Length);
        reply.Bytes(error.ToArray());
        reply.Done(doneToken, DoneError, 0, 0);
    }

    /// <summary>
    /// COLMETADATA and one ROW a row.
    /// </summary>
    private static void WriteResult(Writer reply, ResultSet result)
    {
        if (result == null)
        {
            return;
        }
        reply.Byte(0x81);
        reply.UShort((ushort)result.Columns.Count);
        foreach (var column in result.Columns)
        {
            // Every column is flagged nullable, since SqlClient reads a value of a column that is
            // not as a fixed-length type, without the length prefix that these types carry.
            reply.Int(0);
            reply.UShort(1);
            switch (column.Type)
            {
                case "bigint": reply.Bytes(new byte[] { 0x26, 8 }); break;
                case "int": reply.Bytes(new byte[] { 0x26, 4 }); break;
                case "bit": reply.Bytes(new byte[] { 0x68, 1 }); break;
                case "date": reply.Byte(0x28); break;
                case "datetime": reply.Bytes(new byte[] { 0x6F, 8 }); break;
                default:
                    reply.Byte(0xE7);
                    reply.UShort((ushort)(column.Length < 0 ? 8000 : column.Length * 2));
                    reply.Bytes(Collation);
                    break;
            }
            reply.Bytes(Writer.BVarChar(column.Name));
        }
        foreach (var row in result.Rows)
        {
            reply.Byte(0xD1);
            for (var i = 0; i < row.Length; i++)
            {
                WriteValue(reply, result.Columns[i].Type, row[i]);
            }
        }
    }

    private static void WriteValue(Writer reply, string type, object value)
    {
        if (value == null)
        {
            if (type is "bigint" or "int" or "bit" or "date" or "datetime")
            {
                reply.Byte(0);
            }
            else
            {
                reply.UShort(0xFFFF);
            }
            return;
        }
        switch (value)
        {
            case long l when type == "bigint": reply.Byte(8); reply.Bytes(BitConverter.GetBytes(l)); break;
            case int n: reply.Byte(4); reply.Int(n); break;
            case bool b: reply.Byte(1); reply.Byte(b ? (byte)1 : (byte)0); break;
            case DateTime d when type == "date":
                var days = (int)(d - DateBase).TotalDays;
                reply.Bytes(new byte[] { 3, (byte)days, (byte)(days >> 8), (byte)(days >> 16) });
                break;
            case DateTime d:
                reply.Byte(8);
                reply.Int((d.Date - DateTimeBase).Days);
                reply.Int((int)(d.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                break;
            default:
                var bytes = Encoding.Unicode.GetBytes(value.ToString());
                reply.UShort((ushort)bytes.Length);
                reply.Bytes(bytes);
                break;
        }
    }

    private record TypeInfo(byte Type, int Length, byte Scale);

    private static TypeInfo ReadTypeInfo(Reader reader)
    {
        var type = reader.Byte();
        switch (type)
        {
            case 0x32: return new TypeInfo(type, 1, 0);
            case 0x38: return new TypeInfo(type, 4, 0);
            case 0x7F: return new TypeInfo(type, 8, 0);
            case 0x26 or 0x68 or 0x6F: return new TypeInfo(type, reader.Byte(), 0);
            case 0x28: return new TypeInfo(type, 3, 0);
            case 0x2A: return new TypeInfo(type, 0, reader.Byte());
            case 0xE7:
                var length = reader.UShort();
                reader.Skip(Collation.Length);
                return new TypeInfo(type, length == 0xFFFF ? -1 : length, 0);
            case 0x63:
                reader.UInt();
                reader.Skip(Collation.Length);
                return new TypeInfo(type, -1, 0);
            case 0xF3: return new TypeInfo(type, 0, 0);
            default: throw new SqlError(40000, $"TDS data type 0x{type:X2} is not supported by the SQL Server stand-in.");
        }
    }

    private static object ReadValue(Reader reader, TypeInfo info)
    {
        switch (info.Type)
        {
            case 0x32: return reader.Byte() != 0;
            case 0x38: return (long)(int)reader.UInt();
            case 0x7F: return (long)reader.ULong();
            case 0xE7 when info.Length < 0: return reader.Plp();
            case 0xE7:
                var length = reader.UShort();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.Bytes(length));
            case 0x63:
                var textLength = (int)reader.UInt();
                return textLength < 0 ? null : Encoding.Unicode.GetString(reader.Bytes(textLength));
            case 0xF3: return ReadTableValue(reader);
        }
        var size = reader.Byte();
        if (size == 0)
        {
            return null;
        }
        var bytes = reader.Bytes(size);
        switch (info.Type)
        {
            case 0x26:
                return size switch { 1 => bytes[0], 2 => BitConverter.ToInt16(bytes), 4 => BitConverter.ToInt32(bytes), _ => BitConverter.ToInt64(bytes) };
            case 0x68:
                return bytes[0] != 0;
            case 0x28:
                return DateBase.AddDays(bytes[0] | bytes[1] << 8 | bytes[2] << 16);
            case 0x2A:
                var time = 0L;
                for (var i = size - 4; i >= 0; i--)
                {
                    time = time << 8 | bytes[i];
                }
                var date = DateBase.AddDays(bytes[size - 3] | bytes[size - 2] << 8 | bytes[size - 1] << 16);
                return date.AddTicks(time * (long)Math.Pow(10, 7 - info.Scale));
            default:
                return size == 4
                    ? DateTimeBase.AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2))
                    : DateTimeBase.AddDays(BitConverter.ToInt32(bytes, 0)).AddTicks(BitConverter.ToUInt32(bytes, 4) * TimeSpan.TicksPerSecond / 300);
        }
    }

    /// <summary>
    /// A table-valued parameter: type name, column metadata, optional ordering tokens, then rows.
    /// </summary>
    private static TableValue ReadTableValue(Reader reader)
    {
        reader.BVarChar();
        var schema = reader.BVarChar();
        var name = reader.BVarChar();
        var count = reader.UShort();
        var columns = new List<(TypeInfo Info, bool Default)>();
        for (var i = 0; count != 0xFFFF && i < count; i++)
        {
            reader.UInt();
            var flags = reader.UShort();
            columns.Add((ReadTypeInfo(reader), (flags & 0x200) != 0));
            reader.BVarChar();
        }
        for (var token = reader.Byte(); token != 0; token = reader.Byte())
        {
            reader.Skip(reader.UShort() * (token == 0x10 ? 3 : 2));
        }
        var rows = new List<object[]>();
        while (reader.Byte() == 0x01)
        {
            rows.Add(columns.Select(c => c.Default ? null : ReadValue(reader, c.Info)).ToArray());
        }
        return new TableValue($"{schema}.{name}", rows);
    }

    private bool ReadMessage(out byte type, out byte status, out byte[] payload)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = status = 0;
        do
        {
            if (!ReadExactly(header))
            {
                payload = null;
                return false;
            }
            if (message.Length == 0)
            {
                type = header[0];
                status = header[1];
            }
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(body))
            {
                payload = null;
                return false;
            }
            message.Write(body);
        }
        while ((header[1] & 0x01) == 0);
        payload = message.ToArray();
        return true;
    }

    private bool ReadExactly(byte[] buffer)
    {
        try
        {
            _stream.ReadExactly(buffer);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }

    private void WriteMessage(byte[] payload)
    {
        byte packetId = 1;
        for (var offset = 0; offset == 0 || offset < payload.Length; offset += PacketSize - 8)
        {
            var size = Math.Min(PacketSize - 8, payload.Length - offset);
            var last = offset + size >= payload.Length;
            var length = size + 8;
            _stream.Write(new byte[] { Reply, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0x33, packetId++, 0 });
            _stream.Write(payload, offset, size);
        }
        _stream.Flush();
    }
}

internal sealed class Writer
{
    private readonly MemoryStream _buffer = new();

    public int Length => (int)_buffer.Length;

    public static byte[] BVarChar(string text) => new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

    public void Byte(byte value) => _buffer.WriteByte(value);

    public void Bytes(byte[] value) => _buffer.Write(value);

    public void UShort(ushort value) => Bytes(BitConverter.GetBytes(value));

    public void Int(int value) => Bytes(BitConverter.GetBytes(value));

    public void Done(byte token, ushort status, ushort command, long count)
    {
        Byte(token);
        UShort(status);
        UShort(command);
        Bytes(BitConverter.GetBytes(count));
    }

    /// <summary>
    /// An ENVCHANGE token; values are written with a one-byte length as given.
    /// </summary>
    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        var isText = type is 1 or 2 or 4;
        var body = new[] { type }
            .Concat(isText ? newValue : new[] { (byte)newValue.Length }.Concat(newValue))
            .Concat(isText ? oldValue : new[] { (byte)oldValue.Length }.Concat(oldValue)).ToArray();
        Byte(0xE3);
        UShort((ushort)body.Length);
        Bytes(body);
    }

    public byte[] ToArray() => _buffer.ToArray();
}

internal sealed class Reader(byte[] data)
{
    private int _position;

    public bool End => _position >= data.Length;

    public byte Peek() => data[_position];

    public byte Byte() => data[_position++];

    public byte[] Bytes(int count)
    {
        var bytes = data.AsSpan(_position, count).ToArray();
        _position += count;
        return bytes;
    }

    public byte[] Rest() => Bytes(data.Length - _position);

    public void Skip(int count) => _position += count;

    public ushort UShort() => BitConverter.ToUInt16(Bytes(2));

    public uint UInt() => BitConverter.ToUInt32(Bytes(4));

    public ulong ULong() => BitConverter.ToUInt64(Bytes(8));

    public string Chars(int count) => Encoding.Unicode.GetString(Bytes(count * 2));

    public string BVarChar() => Chars(Byte());

    /// <summary>
    /// A partially length-prefixed value: total length, then chunks up to a zero length.
    /// </summary>
    public string Plp()
    {
        if (ULong() == ulong.MaxValue)
        {
            return null;
        }
        var text = new MemoryStream();
        for (var size = UInt(); size != 0; size = UInt())
        {
            text.Write(Bytes((int)size));
        }
        return Encoding.Unicode.GetString(text.ToArray());
    }
}
