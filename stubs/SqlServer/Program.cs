// Stand-in for SQL Server, which can't be had here: it speaks the part of TDS 7.4 that the site's
// SqlClient (Mono) and Entity Framework 6 send, on 127.0.0.1, and hands the SQL on to SQLite.
// Usage: SqlServer <port> <database file> <schema file run when the database file is new>
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// Serves TDS on the loopback port with one background thread and one SQLite connection per client,
// after creating the database from the schema file when the database file does not exist yet. Each
// Session reads whole messages and answers by packet type. It rewrites the SQL of batches and
// sp_executesql calls for SQLite with Sql.Translate, then encodes results and errors as TDS tokens
// through Tokens. Unlike SQL Server, it offers no encryption and checks no login.
int port = int.Parse(args[0]);
string connectionString = new SqliteConnectionStringBuilder { DataSource = args[1], DefaultTimeout = 30 }.ToString();
if (!File.Exists(args[1]))
{
    using var connection = new SqliteConnection(connectionString);
    connection.Open();
    using var command = new SqliteCommand(Sql.Translate(File.ReadAllText(args[2])), connection);
    command.ExecuteNonQuery();
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, connectionString).Run()) { IsBackground = true }.Start();
}

/// <summary>The rewrites that turn the T-SQL the site sends into SQLite's dialect.</summary>
static class Sql
{
    public static string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\.", "", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"@@IDENTITY|\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bCREATE\s+TABLE\s+(\w+)[^;]*", table => Columns(table.Groups[1].Value, table.Value), RegexOptions.IgnoreCase);
        Match top = Regex.Match(sql, @"\bTOP\s*(\(\s*(\d+)\s*\)|(\d+))", RegexOptions.IgnoreCase);
        if (top.Success)
        {
            string count = top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value;
            sql = sql.Remove(top.Index, top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + count;
        }
        return sql;
    }

    /// <summary>
    /// Types a table's columns as SQL Server does: text compares and sorts without regard to case, and text longer
    /// than its column is refused; a value that does not convert to a numeric or datetime column is refused, and a
    /// blank one stores 0 in a numeric column.
    /// </summary>
    static string Columns(string table, string create)
    {
        var triggers = new StringBuilder();
        string columns = Regex.Replace(create, @"(?<=[(,]\s*)(\w+)\s+(\w+)(\s*\(\s*(\d+)\s*\))?", column =>
        {
            string name = column.Groups[1].Value, type = column.Groups[2].Value.ToLowerInvariant();
            if (type.EndsWith("char"))
                return column.Value + " COLLATE NOCASE" + (column.Groups[4].Success ? $" CONSTRAINT [truncated] CHECK (length({name}) <= {column.Groups[4].Value})" : "");
            if (type == "datetime") return $"{column.Value} CONSTRAINT [{type}] CHECK ({name} IS NULL OR julianday({name}) IS NOT NULL)";
            if (type is not ("int" or "bigint" or "float" or "real" or "bit")) return column.Value;
            foreach (string change in new[] { "INSERT", "UPDATE OF " + name })
                triggers.Append($";\nCREATE TRIGGER [{table}_{name}_{triggers.Length}] AFTER {change} ON {table} WHEN trim(NEW.{name}) = '' BEGIN UPDATE {table} SET {name} = 0 WHERE rowid = NEW.rowid; END");
            return $"{column.Value} CONSTRAINT [{type}] CHECK (typeof({name}) IN ('integer', 'real', 'null') OR trim({name}) = '')";
        }, RegexOptions.IgnoreCase);
        return columns + triggers;
    }

    /// <summary>The first @variable outside string literals that is neither a parameter nor declared.</summary>
    public static string? UndeclaredVariable(string sql, IEnumerable<string> parameters)
    {
        string code = Regex.Replace(sql, "'([^']|'')*'", "''");
        var declared = new HashSet<string>(parameters, StringComparer.OrdinalIgnoreCase);
        foreach (Match m in Regex.Matches(code, @"\bDECLARE\s+(@\w+)", RegexOptions.IgnoreCase))
            declared.Add(m.Groups[1].Value);
        return Regex.Matches(code, @"(?<![@\w])@\w+").Select(m => m.Value).FirstOrDefault(v => !declared.Contains(v));
    }
}

/// <summary>A SQL Server error, sent back as an ERROR token.</summary>
class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

/// <summary>One TDS connection, served on its own SQLite connection.</summary>
class Session(TcpClient client, string connectionString)
{
    const byte Reply = 0x04;
    readonly NetworkStream stream = client.GetStream();
    readonly SqliteConnection db = new(connectionString);
    SqliteTransaction? transaction;
    long transactionId;
    int packetSize = 4096;

    public void Run()
    {
        try
        {
            db.Open();
            while (true)
            {
                (byte type, byte[] data) = ReadMessage();
                switch (type)
                {
                    case 0x12: Send(PreLoginReply()); break;
                    case 0x10: Send(LoginReply(data)); break;
                    case 0x01: Send(Batch(data)); break;
                    case 0x03: Send(Rpc(data)); break;
                    case 0x0E: Send(TransactionRequest(data)); break;
                    // An attention is only acknowledged: requests are handled one at a time, so
                    // the previous one has already been answered, whereas SQL Server cancels a
                    // request that is still running.
                    case 0x06: Send(Done(0xFD, 0x20, 0)); break;
                    default: throw new InvalidDataException("unsupported TDS packet type " + type);
                }
            }
        }
        catch (IOException)
        {
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("connection closed: " + e.Message);
        }
        finally
        {
            transaction?.Dispose();
            db.Dispose();
            client.Dispose();
        }
    }

    (byte, byte[]) ReadMessage()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type;
        do
        {
            stream.ReadExactly(header);
            type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            stream.ReadExactly(body);
            data.Write(body);
        }
        while ((header[1] & 0x01) == 0);
        return (type, data.ToArray());
    }

    void Send(byte[] message)
    {
        int chunk = packetSize - 8;
        byte packetId = 1;
        for (int offset = 0; offset == 0 || offset < message.Length; offset += chunk)
        {
            int length = Math.Min(chunk, message.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = Reply;
            packet[1] = (byte)(offset + length >= message.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            Array.Copy(message, offset, packet, 8, length);
            stream.Write(packet);
        }
    }

    /// <summary>
    /// The ENCRYPTION byte says encryption is not supported, so the connection stays unencrypted,
    /// where SQL Server can negotiate TLS.
    /// </summary>
    static byte[] PreLoginReply()
    {
        // VERSION at offset 11 (6 bytes), ENCRYPTION at offset 17 (1 byte: not supported), terminator.
        return [0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 50, 0x06, 0x40, 0, 0, 0x02];
    }

    /// <summary>
    /// Only the packet size and database name are read from the login. Unlike SQL Server, no user
    /// name or password is checked, and the named database is reported as current without being
    /// looked up, since every session uses the one SQLite file.
    /// </summary>
    byte[] LoginReply(byte[] login)
    {
        packetSize = BinaryPrimitives.ReadInt32LittleEndian(login.AsSpan(8));
        int databaseOffset = BinaryPrimitives.ReadUInt16LittleEndian(login.AsSpan(68));
        int databaseLength = BinaryPrimitives.ReadUInt16LittleEndian(login.AsSpan(70));
        string database = Encoding.Unicode.GetString(login, databaseOffset, databaseLength * 2);
        var w = new Tokens();
        w.EnvChange(1, BVarChar(database), BVarChar("master"));
        w.EnvChange(7, [5, 0x09, 0x04, 0xD0, 0x00, 0x34], [0]);
        w.EnvChange(4, BVarChar(packetSize.ToString()), BVarChar("4096"));
        var ack = new Tokens();
        ack.Byte(1);
        ack.Bytes([0x74, 0x00, 0x00, 0x04]);
        ack.Bytes(BVarChar("Microsoft SQL Server"));
        ack.Bytes([10, 50, 0x06, 0x40]);
        w.Byte(0xAD);
        w.UInt16((ushort)ack.Length);
        w.Bytes(ack.ToArray());
        w.Bytes(Done(0xFD, 0, 0));
        return w.ToArray();
    }

    static byte[] BVarChar(string value)
    {
        return [(byte)value.Length, .. Encoding.Unicode.GetBytes(value)];
    }

    static byte[] Done(byte token, ushort status, long count)
    {
        var w = new Tokens();
        w.Byte(token);
        w.UInt16(status);
        w.UInt16(0);
        w.Int64(count);
        return w.ToArray();
    }

    static int SkipAllHeaders(byte[] data)
    {
        return BinaryPrimitives.ReadInt32LittleEndian(data);
    }

    byte[] Batch(byte[] data)
    {
        int start = SkipAllHeaders(data);
        string sql = Encoding.Unicode.GetString(data, start, data.Length - start);
        return Execute(sql, new Dictionary<string, object?>(), false);
    }

    /// <summary>sp_executesql: @stmt, @params, then the typed parameter values.</summary>
    byte[] Rpc(byte[] data)
    {
        var r = new Reader(data, SkipAllHeaders(data));
        ushort nameLength = r.UInt16();
        string procedure = nameLength == 0xFFFF ? (r.UInt16() == 10 ? "sp_executesql" : "?") : r.String(nameLength);
        r.UInt16();
        // Procedures other than sp_executesql are refused with error 2812 instead of being run as
        // SQL Server would run them.
        if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            return Error(new SqlError(2812, "Could not find stored procedure '" + procedure + "'."), true);
        var values = new List<(string Name, object? Value)>();
        while (r.Position < data.Length)
        {
            string name = r.String(r.Byte());
            r.Byte();
            values.Add((name, r.Value()));
        }
        string sql = (string)values[0].Value!;
        var parameters = values.Skip(2).ToDictionary(p => p.Name, p => p.Value);
        return Execute(sql, parameters, true);
    }

    byte[] TransactionRequest(byte[] data)
    {
        ushort request = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(SkipAllHeaders(data)));
        var w = new Tokens();
        byte[] descriptor = [8, .. BitConverter.GetBytes(transactionId)];
        switch (request)
        {
            case 5:
                transaction = db.BeginTransaction();
                descriptor = [8, .. BitConverter.GetBytes(++transactionId)];
                w.EnvChange(8, descriptor, [0]);
                break;
            case 7:
            case 8:
                if (request == 7) transaction?.Commit(); else transaction?.Rollback();
                transaction?.Dispose();
                transaction = null;
                w.EnvChange((byte)(request == 7 ? 9 : 10), [0], descriptor);
                break;
            // Save points and other transaction manager requests are refused here, though SQL
            // Server serves them.
            default:
                return Error(new SqlError(3903, "Unsupported transaction manager request " + request + "."), false);
        }
        w.Bytes(Done(0xFD, 0, 0));
        return w.ToArray();
    }

    byte[] Execute(string sql, Dictionary<string, object?> parameters, bool rpc)
    {
        byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
        var w = new Tokens();
        try
        {
            string? undeclared = Sql.UndeclaredVariable(sql, parameters.Keys);
            if (undeclared != null)
                throw new SqlError(137, "Must declare the scalar variable \"" + undeclared + "\".");
            using var command = new SqliteCommand(Sql.Translate(sql), db, transaction);
            // Decimal parameters become doubles because SQLite has no exact decimal type, so
            // unlike SQL Server they can lose digits beyond a double's precision.
            foreach (var p in parameters)
                command.Parameters.AddWithValue(p.Key, p.Value switch
                {
                    null => DBNull.Value,
                    bool b => b ? 1 : 0,
                    decimal d => (double)d,
                    DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                    var v => v,
                });
            using SqliteDataReader reader = command.ExecuteReader();
            bool sentResult = false;
            do
            {
                if (reader.FieldCount > 0)
                {
                    long rows = WriteResult(w, reader);
                    w.Bytes(Done(doneToken, 0x11, rows));
                    sentResult = true;
                }
            }
            while (reader.NextResult());
            if (!sentResult || reader.RecordsAffected > 0)
                w.Bytes(Done(doneToken, (ushort)(reader.RecordsAffected >= 0 ? 0x11 : 0x01), Math.Max(reader.RecordsAffected, 0)));
        }
        catch (SqliteException e) when (e.SqliteExtendedErrorCode == 275) // SQLITE_CONSTRAINT_CHECK, from Columns
        {
            string constraint = Regex.Match(e.Message, @"failed: (\w+)").Groups[1].Value;
            return Error(constraint == "truncated"
                ? new SqlError(8152, "String or binary data would be truncated.")
                : new SqlError(8114, "Error converting data type nvarchar to " + constraint + "."), rpc);
        }
        catch (Exception e) when (e is not IOException)
        {
            return Error(e, rpc);
        }
        if (rpc)
        {
            w.Byte(0x79);
            w.Int32(0);
            w.Bytes(Done(0xFE, 0, 0));
        }
        else
        {
            w.Bytes(Done(0xFD, 0, 0));
        }
        return w.ToArray();
    }

    static byte[] Error(Exception e, bool rpc)
    {
        var body = new Tokens();
        // Any exception that is not a SqlError gets number 50000, and every error goes out with
        // state 1 and class 16, where SQL Server sends each error's own values.
        body.Int32(e is SqlError s ? s.Number : 50000);
        body.Byte(1);
        body.Byte(16);
        body.UInt16((ushort)e.Message.Length);
        body.Bytes(Encoding.Unicode.GetBytes(e.Message));
        body.Bytes(BVarChar("SqlServer"));
        body.Byte(0);
        body.Int32(1);
        var w = new Tokens();
        w.Byte(0xAA);
        w.UInt16((ushort)body.Length);
        w.Bytes(body.ToArray());
        w.Bytes(Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0));
        return w.ToArray();
    }

    /// <summary>COLMETADATA and the ROWs of one result; returns the number of rows.</summary>
    static long WriteResult(Tokens w, SqliteDataReader reader)
    {
        int count = reader.FieldCount;
        var declared = new string[count];
        var rows = new List<object[]>();
        while (reader.Read())
        {
            if (rows.Count == 0)
                for (int i = 0; i < count; i++) declared[i] = reader.GetDataTypeName(i);
            var row = new object[count];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new ColumnType[count];
        w.Byte(0x81);
        w.UInt16((ushort)count);
        for (int i = 0; i < count; i++)
        {
            types[i] = TypeOf(declared[i], rows.Select(row => row[i]));
            w.Int32(0);
            w.UInt16(0x0009);
            switch (types[i])
            {
                case ColumnType.Int: w.Bytes([0x26, 4]); break;
                case ColumnType.BigInt: w.Bytes([0x26, 8]); break;
                case ColumnType.Bit: w.Bytes([0x68, 1]); break;
                case ColumnType.Real: w.Bytes([0x6D, 4]); break;
                case ColumnType.Float: w.Bytes([0x6D, 8]); break;
                case ColumnType.DateTime: w.Bytes([0x6F, 8]); break;
                // All other columns, text included, are described as nvarchar(max) with one fixed
                // collation, not with the length and type SQL Server would declare.
                default: w.Bytes([0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34]); break;
            }
            w.Bytes(BVarChar(reader.GetName(i)));
        }
        foreach (object[] row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < count; i++)
                w.Value(types[i], row[i]);
        }
        return rows.Count;
    }

    /// <summary>The column's type from its declared type, else from its values (COUNT, AVG, …).</summary>
    static ColumnType TypeOf(string? declared, IEnumerable<object> values)
    {
        string d = (declared ?? "").ToLowerInvariant();
        if (declared is null or "" or "INTEGER" or "REAL" or "TEXT" or "BLOB")
        {
            object? value = values.FirstOrDefault(v => v is not DBNull);
            return value switch
            {
                long => values.OfType<long>().All(v => v is >= int.MinValue and <= int.MaxValue) ? ColumnType.Int : ColumnType.BigInt,
                double => ColumnType.Float,
                _ => ColumnType.NVarChar,
            };
        }
        if (d.Contains("bigint")) return ColumnType.BigInt;
        if (d.Contains("int")) return ColumnType.Int;
        if (d.Contains("bit")) return ColumnType.Bit;
        if (d.Contains("real")) return ColumnType.Real;
        if (d.Contains("float") || d.Contains("double")) return ColumnType.Float;
        if (d.Contains("date")) return ColumnType.DateTime;
        return ColumnType.NVarChar;
    }
}

enum ColumnType { Int, BigInt, Bit, Real, Float, DateTime, NVarChar }

/// <summary>Writes little-endian TDS tokens.</summary>
class Tokens
{
    readonly MemoryStream buffer = new();

    public int Length => (int)buffer.Length;

    public byte[] ToArray() => buffer.ToArray();

    public void Byte(byte value) => buffer.WriteByte(value);

    public void Bytes(byte[] value) => buffer.Write(value);

    public void UInt16(ushort value) => Bytes(BitConverter.GetBytes(value));

    public void Int32(int value) => Bytes(BitConverter.GetBytes(value));

    public void Int64(long value) => Bytes(BitConverter.GetBytes(value));

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UInt16((ushort)(1 + newValue.Length + oldValue.Length));
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void Value(ColumnType type, object value)
    {
        if (value is DBNull)
        {
            if (type == ColumnType.NVarChar) Int64(-1); else Byte(0);
            return;
        }
        var invariant = CultureInfo.InvariantCulture;
        switch (type)
        {
            case ColumnType.Int: Byte(4); Int32(Convert.ToInt32(value, invariant)); break;
            case ColumnType.BigInt: Byte(8); Int64(Convert.ToInt64(value, invariant)); break;
            case ColumnType.Bit: Byte(1); Byte(Convert.ToBoolean(Convert.ToInt64(value, invariant)) ? (byte)1 : (byte)0); break;
            case ColumnType.Real: Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(value, invariant))); break;
            case ColumnType.Float: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value, invariant))); break;
            case ColumnType.DateTime:
                DateTime t = value is string s ? DateTime.Parse(s, invariant) : Convert.ToDateTime(value, invariant);
                TimeSpan sinceBase = t - new DateTime(1900, 1, 1);
                Byte(8);
                Int32(sinceBase.Days);
                Int32((int)Math.Round((sinceBase - TimeSpan.FromDays(sinceBase.Days)).TotalMilliseconds * 0.3));
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, invariant)!);
                Int64(text.Length);
                if (text.Length > 0)
                {
                    Int32(text.Length);
                    Bytes(text);
                }
                Int32(0);
                break;
        }
    }
}

/// <summary>Reads the little-endian fields and typed values of a TDS request.</summary>
class Reader(byte[] data, int position)
{
    public int Position => position;

    public byte Byte() => data[position++];

    public byte[] Bytes(int count)
    {
        byte[] value = data[position..(position + count)];
        position += count;
        return value;
    }

    public ushort UInt16() => BinaryPrimitives.ReadUInt16LittleEndian(Bytes(2));

    public string String(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

    /// <summary>A parameter's TYPE_INFO and value.</summary>
    public object? Value()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: // INTN
            {
                Byte();
                byte length = Byte();
                byte[] v = Bytes(length);
                return length switch { 0 => null, 1 => (long)v[0], 2 => (long)BitConverter.ToInt16(v), 4 => (long)BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) };
            }
            case 0x68: // BITN
            {
                Byte();
                byte length = Byte();
                return length == 0 ? null : Bytes(length)[0] != 0;
            }
            case 0x6D: // FLTN
            {
                Byte();
                byte length = Byte();
                byte[] v = Bytes(length);
                return length switch { 0 => null, 4 => (double)BitConverter.ToSingle(v), _ => BitConverter.ToDouble(v) };
            }
            case 0x6F: // DATETIMN
            {
                Byte();
                byte length = Byte();
                if (length == 0) return null;
                byte[] v = Bytes(length);
                var baseDate = new DateTime(1900, 1, 1);
                return length == 4
                    ? baseDate.AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v, 2))
                    : baseDate.AddDays(BitConverter.ToInt32(v)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
            }
            case 0x2A: // DATETIME2N
            {
                byte scale = Byte();
                byte length = Byte();
                if (length == 0) return null;
                byte[] v = Bytes(length);
                long time = 0;
                for (int i = length - 4; i >= 0; i--) time = (time << 8) | v[i];
                int days = v[length - 3] | (v[length - 2] << 8) | (v[length - 1] << 16);
                return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
            }
            case 0x6A: // DECIMALN
            case 0x6C: // NUMERICN
            {
                Byte();
                Byte();
                byte scale = Byte();
                byte length = Byte();
                if (length == 0) return null;
                byte[] v = Bytes(length);
                var magnitude = new System.Numerics.BigInteger(v.AsSpan(1), isUnsigned: true);
                decimal value = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                return v[0] == 1 ? value : -value;
            }
            case 0xE7: // NVARCHAR
            case 0xA7: // VARCHAR
            case 0xEF: // NCHAR
            case 0xAF: // CHAR
            {
                ushort maxLength = UInt16();
                Bytes(5);
                byte[]? v = maxLength == 0xFFFF ? Plp() : Sized();
                if (v == null) return null;
                return type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
            }
            default:
                throw new InvalidDataException("unsupported parameter type 0x" + type.ToString("X2"));
        }
    }

    byte[]? Sized()
    {
        ushort length = UInt16();
        return length == 0xFFFF ? null : Bytes(length);
    }

    byte[]? Plp()
    {
        ulong total = BitConverter.ToUInt64(Bytes(8));
        if (total == ulong.MaxValue) return null;
        var value = new MemoryStream();
        for (int chunk; (chunk = BitConverter.ToInt32(Bytes(4))) > 0;)
            value.Write(Bytes(chunk));
        return value.ToArray();
    }
}
