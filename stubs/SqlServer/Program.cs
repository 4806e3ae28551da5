// Stand-in for SQL Server (none on these machines): a small server speaking the TDS 7.2 that
// System.Data.SqlClient uses, on 127.0.0.1. Database NAME is kept in NAME.db (SQLite) in a folder;
// master is the server itself. It translates only the T-SQL forms the project sends.
// Usage: SqlServer [port, 1433] [folder, the current one]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// Each accepted connection gets its own background thread running a Session. The Session reads TDS
// messages and handles USE, a leading IF NOT EXISTS and CREATE DATABASE itself. It rewrites
// everything else with regular expressions and passes it to its SQLite connection. SQL Server
// sends each column's real type, such as int, datetime or bit, but here every result column goes
// out as bigint, float or nvarchar(max).
int iPort = args.Length > 0 ? int.Parse(args[0]) : 1433;
string sFolder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
Directory.CreateDirectory(sFolder);
TcpListener listener = new TcpListener(IPAddress.Loopback, iPort);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + iPort + ", databases in " + sFolder);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, sFolder).Run()) { IsBackground = true }.Start();
}

/// <summary>One client connection: reads its requests and answers them with TDS tokens.</summary>
class Session
{
    const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly TcpClient _client;
    readonly NetworkStream _stream;
    readonly string _sFolder;
    int _iPacketSize = 4096;
    string _sLoginDatabase = "master";
    string _sDatabase;
    SqliteConnection _db;

    public Session(TcpClient client, string sFolder)
    {
        _client = client;
        _stream = client.GetStream();
        _sFolder = sFolder;
    }

    public void Run()
    {
        try
        {
            byte type, status;
            byte[] request;
            while ((request = ReadMessage(out type, out status)) != null)
            {
                if ((status & 0x08) != 0) Use(_sLoginDatabase, null);
                switch (type)
                {
                    case 0x12: Prelogin(); break;
                    case 0x10: if (!Login(request)) return; break;
                    case 0x01: Batch(request); break;
                    case 0x03: Rpc(request); break;
                    case 0x06: Send(Done(DONE, 0x20, 0)); break;
                    default: Send(Error("Unsupported request type " + type, DONE).Concat(Done(DONE, 0, 0)).ToArray()); break;
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("  connection ended: " + e.Message);
        }
        finally
        {
            _db?.Dispose();
            _client.Close();
        }
    }

    /// <summary>Joins the packets of one request; null when the client has gone.</summary>
    byte[] ReadMessage(out byte type, out byte status)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        do
        {
            if (!ReadExactly(header)) { type = status = 0; return null; }
            byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExactly(body)) { type = status = 0; return null; }
            message.Write(body);
            type = header[0];
            status = header[1];
        } while ((header[1] & 0x01) == 0);
        return message.ToArray();
    }

    bool ReadExactly(byte[] buffer)
    {
        int iRead = 0, n;
        while (iRead < buffer.Length && (n = _stream.Read(buffer, iRead, buffer.Length - iRead)) > 0) iRead += n;
        return iRead == buffer.Length;
    }

    /// <summary>Sends a tabular response, split at the packet size.</summary>
    void Send(byte[] data, byte type = 0x04)
    {
        int iMax = _iPacketSize - 8, iOffset = 0;
        byte iPacket = 1;
        do
        {
            int n = Math.Min(iMax, data.Length - iOffset);
            bool bLast = iOffset + n >= data.Length;
            byte[] packet = new byte[n + 8];
            packet[0] = type;
            packet[1] = (byte)(bLast ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = iPacket++;
            Array.Copy(data, iOffset, packet, 8, n);
            _stream.Write(packet);
            iOffset += n;
        } while (iOffset < data.Length);
    }

    /// <summary>Answers with encryption not supported.</summary>
    void Prelogin()
    {
        byte[] options = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 4, 0x04, 0, 38, 0, 1, 0xFF };
        byte[] values = { 9, 0, 0x07, 0xD0, 0, 0, 0x02, 0, 0, 0, 0, 0, 0 };
        Send(options.Concat(values).ToArray());
    }

    /// <summary>Any user and password; the database named in LOGIN7, else master.</summary>
    bool Login(byte[] login)
    {
        _iPacketSize = BitConverter.ToInt32(login, 8);
        string sDatabase = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
        _sLoginDatabase = sDatabase.Length > 0 ? sDatabase : "master";
        TokenWriter w = new TokenWriter();
        if (!Use(_sLoginDatabase, w))
        {
            w.Write(Done(DONE, 0x02, 0));
            Send(w.ToArray());
            return false;
        }
        w.Token(0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
        w.Token(0xE3, t => { t.Write((byte)4); t.BVarchar(_iPacketSize.ToString()); t.BVarchar("4096"); });
        w.Token(0xAD, t =>
        {
            t.Write((byte)1);
            t.Write(new byte[] { 0x72, 0x09, 0x00, 0x02 });
            t.BVarchar("Microsoft SQL Server");
            t.Write(new byte[] { 9, 0, 0x07, 0xD0 });
        });
        w.Write(Done(DONE, 0, 0));
        Send(w.ToArray());
        return true;
    }

    /// <summary>Switches to a database, announcing it when w is given; false when it does not exist.</summary>
    bool Use(string sDatabase, TokenWriter w)
    {
        if (!Databases().Contains(sDatabase, StringComparer.OrdinalIgnoreCase))
        {
            w?.Write(Error("Cannot open database \"" + sDatabase + "\" requested by the login. The login failed.", DONE, 4060));
            return false;
        }
        w?.Token(0xE3, t => { t.Write((byte)1); t.BVarchar(sDatabase); t.BVarchar(_sDatabase ?? "master"); });
        _sDatabase = sDatabase;
        _db?.Dispose();
        _db = Open(sDatabase);
        return true;
    }

    SqliteConnection Open(string sDatabase)
    {
        SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(_sFolder, sDatabase + ".db"));
        db.Open();
        return db;
    }

    IEnumerable<string> Databases()
    {
        return Directory.GetFiles(_sFolder, "*.db").Select(Path.GetFileNameWithoutExtension).Append("master");
    }

    void Batch(byte[] request)
    {
        int iStart = BitConverter.ToInt32(request, 0);
        Send(Execute(Encoding.Unicode.GetString(request, iStart, request.Length - iStart), new Dictionary<string, object>(), DONE).Concat(Done(DONE, 0, 0)).ToArray());
    }

    /// <summary>sp_executesql: the statement, its declarations, then the named values.</summary>
    void Rpc(byte[] request)
    {
        Reader r = new Reader(request) { Position = BitConverter.ToInt32(request, 0) };
        int iNameLength = r.UInt16();
        string sProcedure = iNameLength == 0xFFFF ? "#" + r.UInt16() : r.Unicode(iNameLength);
        r.UInt16();
        List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        while (r.Position < request.Length)
        {
            string sName = r.Unicode(r.Byte());
            r.Byte();
            parameters.Add(new KeyValuePair<string, object>(sName, r.Value()));
        }
        TokenWriter w = new TokenWriter();
        // Only sp_executesql is run, whether called by name or by its procedure ID 10. SQL Server
        // runs any stored procedure, but here every other one gives error 2812.
        if (sProcedure != "#10" && !sProcedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            w.Write(Error("Could not find stored procedure '" + sProcedure + "'.", DONEINPROC, 2812));
        }
        else
        {
            w.Write(Execute((string)parameters[0].Value, parameters.Skip(2).ToDictionary(p => p.Key, p => p.Value), DONEINPROC));
        }
        w.Write((byte)0x79);
        w.Write(0);
        w.Write(Done(DONEPROC, 0, 0));
        Send(w.ToArray());
    }

    /// <summary>
    /// Runs a batch: USE, IF NOT EXISTS (...) and CREATE DATABASE here, the rest in SQLite. Each DONE it
    /// gives says more follows; the caller ends the response.
    /// </summary>
    byte[] Execute(string sSql, Dictionary<string, object> parameters, byte doneToken)
    {
        Console.WriteLine("[" + _sDatabase + "] " + sSql);
        TokenWriter w = new TokenWriter();
        try
        {
            sSql = sSql.Trim();
            Match use = Regex.Match(sSql, @"^USE\s+\[?(\w+)\]?\s*;?", RegexOptions.IgnoreCase);
            if (use.Success)
            {
                if (!Use(use.Groups[1].Value, w)) return w.ToArray();
                sSql = sSql.Substring(use.Length).Trim();
            }
            Match ifNotExists = Regex.Match(sSql, @"^IF\s+NOT\s+EXISTS\s*\(", RegexOptions.IgnoreCase);
            if (ifNotExists.Success)
            {
                // Only one parenthesised condition at the very start is understood. Whatever
                // follows it goes to SQLite as written, so an ELSE or a BEGIN...END block is not
                // treated as SQL Server would treat it.
                int iDepth = 1, i = ifNotExists.Length;
                for (; iDepth > 0; i++) iDepth += sSql[i] == '(' ? 1 : sSql[i] == ')' ? -1 : 0;
                using (SqliteCommand test = Command("SELECT EXISTS(" + sSql.Substring(ifNotExists.Length, i - 1 - ifNotExists.Length) + ")", parameters))
                {
                    if ((long)test.ExecuteScalar() != 0) return Done(doneToken, 0x01, 0);
                }
                sSql = sSql.Substring(i).Trim();
            }
            Match createDatabase = Regex.Match(sSql, @"^CREATE\s+DATABASE\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
            if (createDatabase.Success)
            {
                // CREATE DATABASE only makes an empty SQLite file, and any options after the name
                // are dropped. SQLite's default open mode creates the file when it is missing.
                Open(createDatabase.Groups[1].Value).Dispose();
                return Done(doneToken, 0x01, 0);
            }
            if (sSql.Length == 0) return Done(doneToken, 0x01, 0);
            using (SqliteCommand cmd = Command(sSql, parameters))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                bool bResults = false;
                do
                {
                    if (reader.FieldCount == 0) continue;
                    ResultSet(reader, w, doneToken);
                    bResults = true;
                } while (reader.NextResult());
                if (!bResults) w.Write(Done(doneToken, 0x11, Math.Max(reader.RecordsAffected, 0)));
            }
        }
        catch (SqliteException e)
        {
            Console.WriteLine("  error: " + e.Message);
            // Every SQLite error goes out as number 50000 at severity 16 with SQLite's own text.
            // SQL Server sends its own numbers and messages, such as 208 for an unknown object.
            w.Write(Error(e.Message, doneToken));
        }
        return w.ToArray();
    }

    SqliteCommand Command(string sSql, Dictionary<string, object> parameters)
    {
        SqliteCommand cmd = _db.CreateCommand();
        cmd.CommandText = Translate(sSql);
        foreach (KeyValuePair<string, object> p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
        return cmd;
    }

    /// <summary>The T-SQL forms the project sends, in SQLite's words.</summary>
    string Translate(string sSql)
    {
        RegexOptions ic = RegexOptions.IgnoreCase;
        sSql = Regex.Replace(sSql, @"\bN'", "'");
        sSql = Regex.Replace(sSql, @"\[dbo\]\.|\bdbo\.", "", ic);
        sSql = Regex.Replace(sSql, @"\[int\]\s*IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER PRIMARY KEY AUTOINCREMENT", ic);
        sSql = Regex.Replace(sSql, @"\bON\s+\[PRIMARY\]", "", ic);
        // These become a table with a single name column, while SQL Server's views have many more
        // columns.
        sSql = Regex.Replace(sSql, @"\bmaster\.\.sysdatabases\b|\bsys\.databases\b", m => "(" + string.Join(" UNION ALL ", Databases().Select(s => "SELECT '" + s + "' AS name")) + ")", ic);
        sSql = Regex.Replace(sSql, @"\bsysobjects\b", "(SELECT rowid AS id, name FROM sqlite_master WHERE type = 'table')", ic);
        sSql = Regex.Replace(sSql, @"\bobject_id\s*\(\s*'\[?(\w+)\]?'\s*\)", "(SELECT rowid FROM sqlite_master WHERE name = '$1')", ic);
        // Gives 1 whatever property is asked, while SQL Server looks the property up.
        sSql = Regex.Replace(sSql, @"\bOBJECTPROPERTY\s*\([^)]*\)", "1", ic);
        // Length, precision and character-set columns are always NULL, and DATA_TYPE is the type
        // text as declared. SQL Server fills these in, for example 50 as CHARACTER_MAXIMUM_LENGTH
        // for an nvarchar(50) column.
        sSql = Regex.Replace(sSql, @"\bINFORMATION_SCHEMA\.COLUMNS\b",
            "(SELECT '" + _sDatabase + "' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, c.name AS COLUMN_NAME, c.cid + 1 AS ORDINAL_POSITION, " +
            "c.dflt_value AS COLUMN_DEFAULT, CASE c.\"notnull\" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE, c.type AS DATA_TYPE, NULL AS CHARACTER_MAXIMUM_LENGTH, " +
            "NULL AS CHARACTER_OCTET_LENGTH, NULL AS NUMERIC_PRECISION, NULL AS NUMERIC_PRECISION_RADIX, NULL AS NUMERIC_SCALE, NULL AS DATETIME_PRECISION, " +
            "NULL AS CHARACTER_SET_CATALOG, NULL AS CHARACTER_SET_SCHEMA, NULL AS CHARACTER_SET_NAME, NULL AS COLLATION_CATALOG " +
            "FROM sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type = 'table')", ic);
        return sSql;
    }

    /// <summary>
    /// COLMETADATA, ROWs and a DONE with the row count. A column is an integer, a float or text by its
    /// declared type, or by its values where it has none; NULL stays NULL.
    /// </summary>
    static void ResultSet(SqliteDataReader reader, TokenWriter w, byte doneToken)
    {
        List<object[]> rows = new List<object[]>();
        string[] declared = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
        {
            try { declared[i] = reader.GetDataTypeName(i).ToUpperInvariant(); }
            catch (InvalidOperationException) { declared[i] = string.Empty; }
        }
        while (reader.Read())
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);
            rows.Add(values);
        }
        char[] kinds = new char[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            string t = declared[i];
            char kind = Regex.IsMatch(t, "INT|BIT") ? 'i' : Regex.IsMatch(t, "REAL|FLOA|DOUB|MONEY|DEC|NUM") ? 'f' : Regex.IsMatch(t, "^$|BLOB") ? '?' : 't';
            foreach (object[] values in rows)
            {
                object value = values[i];
                if (value is string || value is byte[]) kind = 't';
                else if (value is double && kind != 't') kind = 'f';
                else if (value is long && kind == '?') kind = 'i';
            }
            kinds[i] = kind == '?' ? 't' : kind;
            w.Write(0u);
            w.Write((ushort)0x0001);
            if (kinds[i] == 'i') w.Write(new byte[] { 0x26, 8 });
            else if (kinds[i] == 'f') w.Write(new byte[] { 0x6D, 8 });
            else { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); }
            w.BVarchar(reader.GetName(i));
        }
        foreach (object[] values in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                if (kinds[i] == 't')
                {
                    if (value is DBNull) { w.Write(ulong.MaxValue); continue; }
                    byte[] text = Encoding.Unicode.GetBytes(value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    w.Write((ulong)text.Length);
                    if (text.Length > 0) { w.Write((uint)text.Length); w.Write(text); }
                    w.Write(0u);
                }
                else if (value is DBNull) w.Write((byte)0);
                else if (kinds[i] == 'i') { w.Write((byte)8); w.Write(Convert.ToInt64(value)); }
                else { w.Write((byte)8); w.Write(Convert.ToDouble(value)); }
            }
        }
        w.Write(Done(doneToken, 0x11, rows.Count));
    }

    static byte[] Done(byte token, ushort status, long lRows)
    {
        TokenWriter w = new TokenWriter();
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0xC1);
        w.Write(lRows);
        return w.ToArray();
    }

    /// <summary>An ERROR token and a DONE with the error and more bits, so that SqlClient throws a SqlException.</summary>
    static byte[] Error(string sMessage, byte doneToken, int iNumber = 50000)
    {
        TokenWriter w = new TokenWriter();
        w.Token(0xAA, t =>
        {
            t.Write(iNumber);
            t.Write((byte)1);
            t.Write((byte)16);
            t.Write((ushort)sMessage.Length);
            t.Write(Encoding.Unicode.GetBytes(sMessage));
            t.BVarchar("SqlServer");
            t.BVarchar("");
            t.Write(1);
        });
        w.Write(Done(doneToken, 0x03, 0));
        return w.ToArray();
    }
}

class TokenWriter : BinaryWriter
{
    public TokenWriter() : base(new MemoryStream()) { }

    public void BVarchar(string s)
    {
        Write((byte)s.Length);
        Write(Encoding.Unicode.GetBytes(s));
    }

    /// <summary>A token whose body is preceded by its length in two bytes.</summary>
    public void Token(byte token, Action<TokenWriter> body)
    {
        TokenWriter t = new TokenWriter();
        body(t);
        byte[] data = t.ToArray();
        Write(token);
        Write((ushort)data.Length);
        Write(data);
    }

    public byte[] ToArray()
    {
        Flush();
        return ((MemoryStream)BaseStream).ToArray();
    }
}

/// <summary>Reads the values of RPC parameters as SqlClient sends them.</summary>
class Reader
{
    readonly byte[] _data;
    public int Position;

    public Reader(byte[] data)
    {
        _data = data;
    }

    public byte Byte() => _data[Position++];

    public ushort UInt16() { Position += 2; return BitConverter.ToUInt16(_data, Position - 2); }

    public int Int32() { Position += 4; return BitConverter.ToInt32(_data, Position - 4); }

    public string Unicode(int iChars) { Position += iChars * 2; return Encoding.Unicode.GetString(_data, Position - iChars * 2, iChars * 2); }

    /// <summary>A TYPE_INFO and its value: NVARCHAR (also as PLP for MAX), NTEXT, INTN, BITN and FLTN.</summary>
    public object Value()
    {
        byte type = Byte();
        switch (type)
        {
            case 0xE7:
                int iMax = UInt16();
                Position += 5;
                if (iMax != 0xFFFF)
                {
                    int iLength = UInt16();
                    return iLength == 0xFFFF ? null : Unicode(iLength / 2);
                }
                ulong lTotal = BitConverter.ToUInt64(_data, Position);
                Position += 8;
                if (lTotal == ulong.MaxValue) return null;
                StringBuilder sb = new StringBuilder();
                for (int iChunk = Int32(); iChunk > 0; iChunk = Int32()) sb.Append(Unicode(iChunk / 2));
                return sb.ToString();
            case 0x63:
                Position += 4 + 5;
                int iBytes = Int32();
                return iBytes == -1 ? null : Unicode(iBytes / 2);
            case 0x26:
            case 0x68:
            case 0x6D:
                Byte();
                int iSize = Byte();
                Position += iSize;
                if (iSize == 0) return null;
                if (type == 0x6D) return iSize == 4 ? BitConverter.ToSingle(_data, Position - 4) : BitConverter.ToDouble(_data, Position - 8);
                return iSize == 1 ? _data[Position - 1] : iSize == 2 ? BitConverter.ToInt16(_data, Position - 2) : iSize == 4 ? BitConverter.ToInt32(_data, Position - 4) : BitConverter.ToInt64(_data, Position - 8);
            default:
                // Other types, such as datetime or varbinary, throw here, and the catch in Run
                // then ends the connection. SQL Server accepts them.
                throw new IOException("Unsupported parameter type " + type);
        }
    }
}
