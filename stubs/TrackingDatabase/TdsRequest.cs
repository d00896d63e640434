// Part of the tracking-database stand-in (stands in for SQL Server, see TrackingDatabaseServer.cs): runs one RPC
// (sp_executesql with its typed parameters) or SQL batch. The statement must be an
// INSERT [INTO] table (columns) VALUES (values), each value a parameter, a literal or NULL; the row goes to the
// server's store and the answer carries the row count.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TrackingDatabase
{
    internal class TdsRequest
    {
        private readonly TrackingDatabaseServer server;
        private readonly string database;
        private readonly BinaryWriter reply;
        private byte[] data;
        private int position;

        public TdsRequest(TrackingDatabaseServer server, string database, BinaryWriter reply)
        {
            this.server = server;
            this.database = database;
            this.reply = reply;
        }

        public void Run(byte type, byte[] payload)
        {
            data = payload;
            position = BitConverter.ToInt32(payload, 0); // ALL_HEADERS: its total length comes first
            var rpc = type == 0x03;
            try
            {
                if (rpc)
                {
                    RunProcedure();
                }
                else
                {
                    Insert(Encoding.Unicode.GetString(data, position, data.Length - position), new Dictionary<string, object>());
                    TrackingDatabaseServer.WriteDone(reply, 0xFD, 0x0010, 0xC3, 1);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException)
            {
                TrackingDatabaseServer.WriteError(reply, 50000, "TrackingDatabase: " + ex.Message);
                TrackingDatabaseServer.WriteDone(reply, rpc ? (byte)0xFE : (byte)0xFD, 0x0002, 0, 0);
            }
        }

        // RPC: procedure name or well-known id (0xFFFF, then 10 = sp_executesql), option flags, then the
        // parameters: name, status flags, TYPE_INFO and value. sp_executesql's first one is the statement, its
        // second the parameter declarations, the rest the named values.
        private void RunProcedure()
        {
            int nameLength = UShort();
            var procedure = nameLength == 0xFFFF ? (UShort() == 10 ? "sp_executesql" : "#") : Encoding.Unicode.GetString(Bytes(nameLength * 2));
            UShort();
            if (!string.Equals(procedure, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("only sp_executesql is served, not " + procedure);
            var values = new List<KeyValuePair<string, object>>();
            while (position < data.Length && data[position] != 0xFF && data[position] != 0x80)
            {
                var name = Encoding.Unicode.GetString(Bytes(Byte() * 2));
                Byte();
                values.Add(new KeyValuePair<string, object>(name, Value()));
            }
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (var i = 2; i < values.Count; i++) parameters[values[i].Key] = values[i].Value;
            Insert(values.Count > 0 ? values[0].Value as string : null, parameters);
            TrackingDatabaseServer.WriteDone(reply, 0xFF, 0x0011, 0xC3, 1);
            reply.Write((byte)0x79); // RETURNSTATUS 0
            reply.Write(0);
            TrackingDatabaseServer.WriteDone(reply, 0xFE, 0x0000, 0xE0, 0);
        }

        // A parameter value by its TYPE_INFO. Fixed-length types are read as their nullable kin.
        private object Value()
        {
            var type = Byte();
            switch (type)
            {
                case 0x30: return Decode(0x26, Bytes(1), 0); // tinyint
                case 0x34: return Decode(0x26, Bytes(2), 0); // smallint
                case 0x38: return Decode(0x26, Bytes(4), 0); // int
                case 0x7F: return Decode(0x26, Bytes(8), 0); // bigint
                case 0x32: return Decode(0x68, Bytes(1), 0); // bit
                case 0x3B: return Decode(0x6D, Bytes(4), 0); // real
                case 0x3E: return Decode(0x6D, Bytes(8), 0); // float
                case 0x3A: return Decode(0x6F, Bytes(4), 0); // smalldatetime
                case 0x3D: return Decode(0x6F, Bytes(8), 0); // datetime
                case 0x7A: return Decode(0x6E, Bytes(4), 0); // smallmoney
                case 0x3C: return Decode(0x6E, Bytes(8), 0); // money
                case 0x24: // uniqueidentifier
                case 0x26: // intn
                case 0x68: // bitn
                case 0x6D: // floatn
                case 0x6E: // moneyn
                case 0x6F: // datetimen
                    Byte();
                    return Decode(type, Bytes(Byte()), 0);
                case 0x6A: // decimal
                case 0x6C: // numeric
                    Byte();
                    Byte();
                    var scale = Byte();
                    return Decode(type, Bytes(Byte()), scale);
                case 0x28: // date
                    return Decode(type, Bytes(Byte()), 0);
                case 0x29: // time
                case 0x2A: // datetime2
                case 0x2B: // datetimeoffset
                    scale = Byte();
                    return Decode(type, Bytes(Byte()), scale);
                case 0xA5: // varbinary
                case 0xAD: // binary
                case 0xA7: // varchar
                case 0xAF: // char
                case 0xE7: // nvarchar
                case 0xEF: // nchar
                    var maxLength = UShort();
                    Encoding encoding = null;
                    if (type != 0xA5 && type != 0xAD)
                    {
                        var lcid = BitConverter.ToInt32(Bytes(5), 0) & 0xFFFFF; // collation: LCID, flags, sort id
                        encoding = type >= 0xE7 ? Encoding.Unicode : Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage);
                    }
                    var bytes = maxLength == 0xFFFF ? PartlyLengthPrefixed() : Sized(UShort());
                    return bytes == null || encoding == null ? bytes : (object)encoding.GetString(bytes);
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not served");
            }
        }

        private static object Decode(byte type, byte[] d, int scale)
        {
            if (d.Length == 0) return null;
            switch (type)
            {
                case 0x26: return d.Length == 1 ? d[0] : d.Length == 2 ? BitConverter.ToInt16(d, 0) : d.Length == 4 ? BitConverter.ToInt32(d, 0) : (object)BitConverter.ToInt64(d, 0);
                case 0x68: return d[0] != 0;
                case 0x6D: return d.Length == 4 ? BitConverter.ToSingle(d, 0) : (object)BitConverter.ToDouble(d, 0);
                case 0x6E: return (d.Length == 4 ? BitConverter.ToInt32(d, 0) : ((long)BitConverter.ToInt32(d, 0) << 32) | BitConverter.ToUInt32(d, 4)) / 10000m;
                case 0x6F: // days since 1900-01-01 and 1/300 s, or (small) days and minutes
                    return d.Length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, 0)).AddTicks(BitConverter.ToUInt32(d, 4) * 100000L / 3);
                case 0x24: return new Guid(d);
                case 0x6A:
                case 0x6C: // sign (1 = positive), then the magnitude, little-endian
                    var magnitude = new int[4];
                    Buffer.BlockCopy(d, 1, magnitude, 0, d.Length - 1);
                    return new decimal(magnitude[0], magnitude[1], magnitude[2], d[0] == 0, (byte)scale);
                case 0x28: return Date(d, 0);
                case 0x29: return Time(d, d.Length, scale);
                case 0x2A: return Date(d, d.Length - 3) + Time(d, d.Length - 3, scale);
                default: // datetimeoffset: UTC time, date, offset in minutes
                    return new DateTimeOffset(Date(d, d.Length - 5) + Time(d, d.Length - 5, scale), TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(BitConverter.ToInt16(d, d.Length - 2)));
            }
        }

        private static DateTime Date(byte[] d, int offset)
        {
            return new DateTime(1, 1, 1).AddDays(d[offset] | (d[offset + 1] << 8) | (d[offset + 2] << 16));
        }

        private static TimeSpan Time(byte[] d, int length, int scale)
        {
            long units = 0;
            for (var i = length - 1; i >= 0; i--) units = (units << 8) | d[i];
            for (var i = scale; i < 7; i++) units *= 10;
            return TimeSpan.FromTicks(units);
        }

        // INSERT [INTO] name (columns) VALUES (values) [;]
        private void Insert(string statement, IDictionary<string, object> parameters)
        {
            var tokens = new SqlTokens(statement ?? "");
            tokens.Expect("INSERT");
            tokens.Accept("INTO");
            var table = tokens.Name();
            while (tokens.Accept(".")) table = tokens.Name();
            var columns = new List<string>();
            tokens.Expect("(");
            do columns.Add(tokens.Name()); while (tokens.Accept(","));
            tokens.Expect(")");
            tokens.Expect("VALUES");
            tokens.Expect("(");
            var values = new List<object>();
            do values.Add(tokens.Value(parameters)); while (tokens.Accept(","));
            tokens.Expect(")");
            tokens.Accept(";");
            tokens.End();
            if (columns.Count != values.Count)
                throw new FormatException("there are " + columns.Count + " columns and " + values.Count + " values in the INSERT statement");
            server.Store(new StoredRow { Database = database, Table = table, Columns = columns.ToArray(), Values = values.ToArray() });
        }

        private byte Byte() => Bytes(1)[0];

        private ushort UShort() => BitConverter.ToUInt16(Bytes(2), 0);

        private byte[] Bytes(int count)
        {
            if (position + count > data.Length) throw new FormatException("the request ends early");
            var bytes = new byte[count];
            Buffer.BlockCopy(data, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        // 0xFFFF marks NULL
        private byte[] Sized(ushort length) => length == 0xFFFF ? null : Bytes(length);

        // (max) types: total length (all ones = NULL), then chunks, each with its length, until a zero length
        private byte[] PartlyLengthPrefixed()
        {
            if (BitConverter.ToUInt64(Bytes(8), 0) == ulong.MaxValue) return null;
            var all = new MemoryStream();
            for (var length = BitConverter.ToInt32(Bytes(4), 0); length > 0; length = BitConverter.ToInt32(Bytes(4), 0))
                all.Write(Bytes(length), 0, length);
            return all.ToArray();
        }
    }

    /// <summary>
    /// The words of one SQL statement: names (plain or [bracketed]), 'strings' (N'' too), numbers, @parameters
    /// and punctuation.
    /// </summary>
    internal class SqlTokens
    {
        private readonly List<string> tokens = new List<string>();
        private int next;

        public SqlTokens(string sql)
        {
            for (var i = 0; i < sql.Length;)
            {
                var c = sql[i];
                var start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '[' || c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    var close = c == '[' ? ']' : '\'';
                    i = sql.IndexOf(c == '[' ? '[' : '\'', i) + 1;
                    while (true)
                    {
                        var end = sql.IndexOf(close, i);
                        if (end < 0) throw new FormatException("unclosed quotation in " + sql);
                        i = end + 1;
                        if (i < sql.Length && sql[i] == close) i++;
                        else break;
                    }
                }
                else if (char.IsLetterOrDigit(c) || c == '@' || c == '_' || c == '#' || c == '-' || c == '+')
                {
                    do i++; while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$' || (sql[i] == '.' && (char.IsDigit(c) || c == '-' || c == '+'))));
                }
                else
                {
                    i++;
                }
                tokens.Add(sql.Substring(start, i - start));
            }
        }

        private string Peek => next < tokens.Count ? tokens[next] : "";

        public bool Accept(string word)
        {
            if (!string.Equals(Peek, word, StringComparison.OrdinalIgnoreCase)) return false;
            next++;
            return true;
        }

        public void Expect(string word)
        {
            if (!Accept(word)) throw new FormatException("expected " + word + " near '" + Peek + "'");
        }

        public void End()
        {
            if (next < tokens.Count) throw new FormatException("incorrect syntax near '" + Peek + "'");
        }

        public string Name()
        {
            var token = Peek;
            if (token.StartsWith("[")) token = token.Substring(1, token.Length - 2).Replace("]]", "]");
            else if (token.Length == 0 || !(char.IsLetter(token[0]) || token[0] == '_' || token[0] == '#')) throw new FormatException("expected a name near '" + token + "'");
            next++;
            return token;
        }

        public object Value(IDictionary<string, object> parameters)
        {
            var token = Peek;
            next++;
            if (token.StartsWith("@"))
            {
                if (!parameters.TryGetValue(token, out var value)) throw new ArgumentException("must declare the scalar variable \"" + token + "\"");
                return value;
            }
            if (token.StartsWith("'")) return token.Substring(1, token.Length - 2).Replace("''", "'");
            if (token.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) return token.Substring(2, token.Length - 3).Replace("''", "'");
            if (string.Equals(token, "NULL", StringComparison.OrdinalIgnoreCase)) return null;
            if (long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var integer)) return integer;
            if (decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)) return number;
            throw new FormatException("incorrect syntax near '" + token + "'");
        }
    }
}
