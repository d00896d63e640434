// Stand-in for the SQL Server that holds the usage-tracking database of QuareTix.Tracking.StatisticsTracker
// (QuareTix.Tracking). It listens on 127.0.0.1 and speaks the part of SQL Server's TDS protocol (MS-TDS) that
// System.Data.SqlClient sends to open a connection and run a parameterised INSERT: PRELOGIN (answered without
// encryption), LOGIN7 (any user is let in), RPC sp_executesql and SQL batches. Each row that an INSERT sends is
// stored with its database, table, column names and values: in memory (Rows) and as one line of rows.txt in the
// server's folder. Every other statement is answered with an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TrackingDatabase
{
    /// <summary>
    /// One stored row: the database and table it was inserted into, its column names and values.
    /// </summary>
    public class StoredRow
    {
        public string Database { get; set; }
        public string Table { get; set; }
        public string[] Columns { get; set; }
        public object[] Values { get; set; }

        public object this[string column] => Values[Array.FindIndex(Columns, c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase))];

        /// <summary>
        /// The row as it stands in rows.txt: "database.table", then "column=value" for each column, tab-separated.
        /// </summary>
        public override string ToString()
        {
            return Database + "." + Table + "\t" + string.Join("\t", Columns.Select((c, i) => c + "=" + Format(Values[i])));
        }

        private static string Format(object value)
        {
            var text = value == null ? "NULL"
                : value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
                : value is byte[] bytes ? "0x" + BitConverter.ToString(bytes).Replace("-", "")
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }

    /// <summary>
    /// The tracking database server on 127.0.0.1 (port 0: a free one). Dispose stops it.
    /// </summary>
    public class TrackingDatabaseServer : IDisposable
    {
        private const int PacketSize = 4096;
        private readonly TcpListener listener;
        private readonly List<StoredRow> rows = new List<StoredRow>();
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public TrackingDatabaseServer(string folder, int port = 0)
        {
            Directory.CreateDirectory(folder);
            RowsFile = Path.Combine(folder, "rows.txt");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "TrackingDatabase" }.Start();
        }

        public int Port { get; }

        /// <summary>
        /// The file that gets one line per stored row.
        /// </summary>
        public string RowsFile { get; }

        /// <summary>
        /// A connection string for StatisticsTracker.ConnectionString: this server, the tracking catalog, no encryption.
        /// </summary>
        public string ConnectionString => "Server=tcp:127.0.0.1," + Port + ";Initial Catalog=TORRIZATracking;User ID=tracking;Password=tracking;Encrypt=False;Connection Timeout=10;";

        /// <summary>
        /// Raised on the connection's thread for each row once it is stored.
        /// </summary>
        public event Action<StoredRow> RowStored;

        public StoredRow[] Rows
        {
            get { lock (rows) return rows.ToArray(); }
        }

        /// <summary>
        /// Waits until at least count rows are stored; false when the time runs out first.
        /// </summary>
        public bool WaitForRows(int count, int millisecondsTimeout)
        {
            var end = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            lock (rows)
            {
                while (rows.Count < count)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(rows, left)) return rows.Count >= count;
                }
                return true;
            }
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }

        internal void Store(StoredRow row)
        {
            lock (rows)
            {
                File.AppendAllText(RowsFile, row + "\n", new UTF8Encoding(false));
                rows.Add(row);
                Monitor.PulseAll(rows);
            }
            RowStored?.Invoke(row);
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "TrackingDatabase connection" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var database = "master";
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    while (ReadMessage(stream, out var type, out var payload))
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        switch (type)
                        {
                            case 0x12: // PRELOGIN
                                WritePreLoginResponse(reply);
                                break;
                            case 0x10: // LOGIN7
                                database = Login(payload, database);
                                WriteLoginResponse(reply, database);
                                break;
                            case 0x03: // RPC
                            case 0x01: // SQL batch
                                new TdsRequest(this, database, reply).Run(type, payload);
                                break;
                            case 0x06: // attention: nothing runs long enough to be cancelled
                                WriteDone(reply, 0xFD, 0x0020, 0, 0);
                                break;
                            default:
                                WriteError(reply, 50000, "TrackingDatabase: TDS message type 0x" + type.ToString("X2") + " is not served.");
                                WriteDone(reply, 0xFD, 0x0002, 0, 0);
                                break;
                        }
                        reply.Flush();
                        WriteMessage(stream, ((MemoryStream)reply.BaseStream).ToArray());
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            catch (ObjectDisposedException)
            {
                // the server was stopped
            }
            finally
            {
                lock (clients) clients.Remove(client);
            }
        }

        // A TDS message is one or more packets; each has an 8-byte header (type, status, big-endian length
        // including the header, SPID, packet id, window), the last one has status bit 0x01 (end of message).
        private static bool ReadMessage(Stream stream, out byte type, out byte[] payload)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            payload = null;
            while (true)
            {
                if (!ReadFully(stream, header, 8)) return false;
                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, data, data.Length)) return false;
                message.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            payload = message.ToArray();
            return true;
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        // Answers go out as tabular-result packets (type 0x04).
        private static void WriteMessage(Stream stream, byte[] payload)
        {
            byte packetId = 1;
            var offset = 0;
            do
            {
                var size = Math.Min(PacketSize - 8, payload.Length - offset);
                var last = offset + size == payload.Length;
                var length = size + 8;
                var packet = new byte[length];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(length >> 8);
                packet[3] = (byte)length;
                packet[5] = 51; // SPID
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, length);
                offset += size;
            } while (offset < payload.Length);
            stream.Flush();
        }

        // PRELOGIN answer: option list (id, big-endian offset and length), then the data. VERSION, ENCRYPTION =
        // ENCRYPT_NOT_SUP (so the login and all after it go in clear), INSTOPT = 0 (instance matches), THREADID, MARS off.
        private static void WritePreLoginResponse(BinaryWriter w)
        {
            var options = new[]
            {
                new byte[] { 13, 0, 0, 1, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[0],
                new byte[] { 0 }
            };
            var offset = options.Length * 5 + 1;
            for (var i = 0; i < options.Length; i++)
            {
                w.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length });
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (var option in options) w.Write(option);
        }

        // LOGIN7: the fixed part holds offset/length pairs (in characters) of its UTF-16 strings; the database
        // ("Initial Catalog") is at 68/70. Any user name and password is let in.
        private static string Login(byte[] login, string database)
        {
            int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
            return length == 0 ? database : Encoding.Unicode.GetString(login, offset, length * 2);
        }

        private static void WriteLoginResponse(BinaryWriter w, string database)
        {
            WriteEnvChange(w, 1, database, "master");
            Token(w, 0xE3, b => // collation Latin1_General_CI_AS: LCID 0x0409, flags, sort id 52
            {
                b.Write((byte)7);
                b.Write((byte)5);
                b.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                b.Write((byte)0);
            });
            Token(w, 0xAD, b => // LOGINACK: SQL interface, TDS 7.4 (big-endian), program name and version
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                WriteBVarChar(b, "TrackingDatabase");
                b.Write(new byte[] { 13, 0, 0, 1 });
            });
            WriteEnvChange(w, 4, PacketSize.ToString(CultureInfo.InvariantCulture), PacketSize.ToString(CultureInfo.InvariantCulture));
            WriteDone(w, 0xFD, 0, 0, 0);
        }

        private static void WriteEnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
        {
            Token(w, 0xE3, b =>
            {
                b.Write(type);
                WriteBVarChar(b, newValue);
                WriteBVarChar(b, oldValue);
            });
        }

        /// <summary>
        /// DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF): status (0x01 more, 0x02 error, 0x10 count valid,
        /// 0x20 attention), the statement's command code and its row count.
        /// </summary>
        internal static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        /// <summary>
        /// ERROR token, severity 16, which the client raises as SqlException.
        /// </summary>
        internal static void WriteError(BinaryWriter w, int number, string message)
        {
            Token(w, 0xAA, b =>
            {
                b.Write(number);
                b.Write((byte)1);
                b.Write((byte)16);
                b.Write((ushort)message.Length);
                b.Write(Encoding.Unicode.GetBytes(message));
                WriteBVarChar(b, "TrackingDatabase");
                WriteBVarChar(b, "");
                b.Write(1);
            });
        }

        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var data = new MemoryStream();
            var b = new BinaryWriter(data, Encoding.Unicode);
            body(b);
            b.Flush();
            w.Write(token);
            w.Write((ushort)data.Length);
            w.Write(data.ToArray());
        }

        private static void WriteBVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
