// Part of the SQL Server stand-in (stubs/): an in-memory server for the ImageArchival activities' stored procedures; not a database engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn {
    /// <summary>
    /// One client connection, speaking the part of TDS 7.x ([MS-TDS]) that SqlClient uses here:
    /// PRELOGIN without encryption, LOGIN7 (any user and password), RPC calls of the procedures,
    /// SQL batches (answered with DONE only), attention, and Transaction Manager requests for
    /// local transactions (begin, commit, rollback).
    /// </summary>
    sealed class TdsSession {
        const int PacketSize = 4096;
        static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1";
        readonly SqlServer server;
        readonly TcpClient client;
        readonly Stream stream;
        readonly MemoryStream reply = new MemoryStream();
        readonly BinaryWriter w;
        long tx;   // transaction begun on this connection and not ended yet; rolled back on disconnect

        public TdsSession(SqlServer server, TcpClient client) {
            this.server = server; this.client = client; stream = client.GetStream(); w = new BinaryWriter(reply);
        }

        public void Run() {
            try {
                byte type, status;
                for (byte[] data; (data = Read(out type, out status)) != null; Send()) {
                    if (Trace) Console.Error.WriteLine("tds< type {0:X2} status {1:X2}: {2}", type, status, BitConverter.ToString(data, 0, Math.Min(data.Length, 400)));
                    try {
                        Handle(type, status, data);
                    } catch (Exception e) {
                        reply.SetLength(0);
                        Error(e is SqlError ? ((SqlError)e).Number : 50000, e.Message);
                        Done(0xFD, 0x02, 0);
                    }
                }
            } catch (IOException) { } catch (ObjectDisposedException) { } catch (SocketException) {
            } finally {
                if (tx != 0) server.End(tx, false);
                client.Close();
            }
        }

        void Handle(byte type, byte status, byte[] data) {
            // A reset-connection request here only rolls back the open transaction, while SQL
            // Server also resets the session's state, such as SET options and temporary tables. A
            // reset that keeps the transaction (status 0x10) is ignored altogether.
            if ((status & 0x18) == 0x08 && tx != 0) { server.End(tx, false); tx = 0; }   // reset connection, not keeping the transaction
            switch (type) {
                case 0x12: Prelogin(); break;
                case 0x10: Login(data); break;
                case 0x01: Done(0xFD, 0, 0); break;        // SQL batch (SET options and the like): nothing to do
                case 0x03: Rpc(data); break;
                case 0x0E: TransactionRequest(data); break;
                case 0x06: Done(0xFD, 0x20, 0); break;     // attention
                default: throw new SqlError(50000, "Unsupported TDS packet type " + type + ".");
            }
        }

        void Prelogin() {
            // VERSION, ENCRYPTION = not supported (2), MARS = off; then the option data.
            w.Write(new byte[] { 0, 0, 16, 0, 6, 1, 0, 22, 0, 1, 4, 0, 23, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0 });
        }

        void Login(byte[] data) {
            // The database is always reported as ImageArchival because the database named in
            // LOGIN7 is never read, whereas SQL Server switches to the requested database or fails
            // the login.
            EnvChange(1, Text("ImageArchival"), Text("master"));
            EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });   // SQL_Latin1_General_CP1_CI_AS
            // The packet size is fixed at 4096 whatever size the client asks for in LOGIN7, while
            // SQL Server answers with the size the client requested.
            EnvChange(4, Text(PacketSize.ToString()), Text(PacketSize.ToString()));
            byte[] program = Text("SQL Server stand-in");
            w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + program.Length + 4)); w.Write((byte)1);
            w.Write(new byte[] { data[7], data[6], data[5], data[4] });   // the client's TDS version, in LOGINACK byte order
            w.Write(program); w.Write(new byte[] { 16, 0, 0, 0 });
            Done(0xFD, 0, 0);
        }

        void Rpc(byte[] data) {
            int p;
            long descriptor = Headers(data, out p);
            int length = BitConverter.ToUInt16(data, p); p += 2;
            string procedure = null;
            if (length == 0xFFFF) p += 2;    // a system procedure by number (sp_executesql, ...): nothing to do
            else { procedure = Encoding.Unicode.GetString(data, p, length * 2); p += length * 2; }
            p += 2;                          // option flags
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (p < data.Length && data[p] != 0xFF && data[p] != 0x80) {
                int n = data[p++];
                string name = Encoding.Unicode.GetString(data, p, n * 2).TrimStart('@');
                p += n * 2 + 1;              // name, status flags
                args[name] = Value(data, ref p);
            }
            // A numbered system procedure such as sp_executesql gets an empty success here, with
            // no rows and no errors, where SQL Server would run the statement it carries.
            if (procedure == null) { Done(0xFE, 0, 0); return; }
            procedure = procedure.Substring(procedure.LastIndexOf('.') + 1).Trim('[', ']');
            if (Trace) Console.Error.WriteLine("tds  {0} tx {1}: {2}", procedure, descriptor, string.Join(", ", args));
            long transaction = server.IsOpen(descriptor) ? descriptor : 0;
            int count;
            object result;
            try {
                result = server.Execute(procedure, args, transaction, out count);
            } catch (SqlError e) {
                Error(e.Number, e.Message);
                Done(0xFE, 0x02, 0);
                return;
            }
            if (result != null) {
                // One column of numeric(38,0), as SCOPE_IDENTITY() returns, and one row.
                w.Write((byte)0x81); w.Write((ushort)1); w.Write(0u); w.Write((ushort)1);
                w.Write(new byte[] { 0x6C, 17, 38, 0, 0 });
                w.Write((byte)0xD1); w.Write((byte)17); w.Write((byte)1); w.Write((long)(decimal)result); w.Write(0L);
            }
            Done(0xFF, 0x11, count);         // DONEINPROC: more, count valid
            w.Write((byte)0x79); w.Write(0);  // RETURNSTATUS 0
            Done(0xFE, 0, 0);
        }

        void TransactionRequest(byte[] data) {
            int p;
            long descriptor = Headers(data, out p);
            int request = BitConverter.ToUInt16(data, p); p += 2;
            // The isolation level byte is skipped and the transaction name is not read, so every
            // transaction behaves the same, where SQL Server applies the requested level.
            if (request == 5) { p++; Begin(); }   // TM_BEGIN_XACT: isolation level, name
            else if (request == 7 || request == 8) {   // TM_COMMIT_XACT, TM_ROLLBACK_XACT: name, flags
                long ended = descriptor != 0 ? descriptor : tx;
                server.End(ended, request == 7);
                if (ended == tx) tx = 0;
                EnvChange(request == 7 ? 9 : 10, new byte[] { 0 }, Descriptor(ended));
                p += 1 + data[p] * 2;
                if (p < data.Length && (data[p] & 1) != 0) { p += 2; Begin(); }   // fBeginXact: start the next one
            } else throw new SqlError(8501, "The SQL Server stand-in supports local transactions only (Transaction Manager request " + request + ").");
            Done(0xFD, 0, 0);
        }

        void Begin() {
            if (tx != 0) server.End(tx, false);
            tx = server.Begin();
            EnvChange(8, Descriptor(tx), new byte[] { 0 });
        }

        // ALL_HEADERS: returns the transaction descriptor and sets p past the headers.
        static long Headers(byte[] d, out int p) {
            p = BitConverter.ToInt32(d, 0);
            long descriptor = 0;
            for (int h = 4; h < p; h += BitConverter.ToInt32(d, h))
                if (BitConverter.ToUInt16(d, h + 4) == 2) descriptor = BitConverter.ToInt64(d, h + 6);
            return descriptor;
        }

        // A parameter's TYPE_INFO and value, for the types SqlClient sends for int, long, string, DateTime.
        static object Value(byte[] d, ref int p) {
            byte type = d[p++];
            int n;
            switch (type) {
                case 0x26: case 0x68:        // INTN, BITN
                    n = d[p + 1]; p += 2 + n;
                    return n == 0 ? null : n == 1 ? d[p - 1] : n == 2 ? BitConverter.ToInt16(d, p - 2) : n == 4 ? BitConverter.ToInt32(d, p - 4) : (object)BitConverter.ToInt64(d, p - 8);
                case 0x38: p += 4; return BitConverter.ToInt32(d, p - 4);
                case 0x7F: p += 8; return BitConverter.ToInt64(d, p - 8);
                case 0x6F:                   // DATETIMN: days since 1900 and 1/300 seconds
                    n = d[p + 1]; p += 2 + n;
                    if (n == 0) return null;
                    if (n == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, p - 4)).AddMinutes(BitConverter.ToUInt16(d, p - 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, p - 8)).AddTicks(BitConverter.ToUInt32(d, p - 4) * 100000L / 3);
                case 0x2A: {                 // DATETIME2N: time in 10^-scale seconds, then days since 0001-01-01
                    int scale = d[p]; n = d[p + 1]; p += 2 + n;
                    if (n == 0) return null;
                    long time = 0;
                    for (int i = n - 4; i >= 0; i--) time = time * 256 + d[p - n + i];
                    for (int i = scale; i < 7; i++) time *= 10;
                    return new DateTime(0).AddDays(d[p - 3] | d[p - 2] << 8 | d[p - 1] << 16).AddTicks(time);
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: {   // NVARCHAR, NCHAR, VARCHAR, CHAR
                    int max = BitConverter.ToUInt16(d, p); p += 7;   // max length, collation
                    Encoding encoding = type > 0xB0 ? Encoding.Unicode : Encoding.Default;
                    if (max != 0xFFFF) {
                        n = BitConverter.ToUInt16(d, p); p += 2;
                        if (n == 0xFFFF) return null;
                        p += n; return encoding.GetString(d, p - n, n);
                    }
                    if (BitConverter.ToInt64(d, p) == -1) { p += 8; return null; }   // PLP (max): chunks up to a zero length
                    var text = new MemoryStream();
                    for (p += 8; (n = BitConverter.ToInt32(d, p)) != 0; p += n) { p += 4; text.Write(d, p, n); }
                    p += 4;
                    return encoding.GetString(text.ToArray());
                }
                default: throw new SqlError(50000, "The SQL Server stand-in does not read parameters of TDS type 0x" + type.ToString("X2") + ".");
            }
        }

        static byte[] Text(string s) {
            var b = new byte[1 + s.Length * 2];
            b[0] = (byte)s.Length; Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
            return b;
        }

        static byte[] Descriptor(long tx) {
            var b = new byte[9]; b[0] = 8; BitConverter.GetBytes(tx).CopyTo(b, 1); return b;
        }

        void EnvChange(int type, byte[] newValue, byte[] oldValue) {
            w.Write((byte)0xE3); w.Write((ushort)(1 + newValue.Length + oldValue.Length)); w.Write((byte)type);
            w.Write(newValue); w.Write(oldValue);
        }

        void Error(int number, string message) {
            byte[] serverName = Text("SQLSTANDIN");
            w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + serverName.Length + 1 + 4));
            w.Write(number); w.Write((byte)1); w.Write((byte)16);
            w.Write((ushort)message.Length); w.Write(Encoding.Unicode.GetBytes(message));
            w.Write(serverName); w.Write((byte)0); w.Write(1);
        }

        void Done(byte token, ushort status, long count) {
            w.Write(token); w.Write(status); w.Write((ushort)0); w.Write(count);
        }

        byte[] Read(out byte type, out byte status) {
            var body = new MemoryStream();
            type = status = 0;
            for (bool first = true; ; first = false) {
                byte[] header = ReadExactly(8, first);
                if (header == null) return null;
                if (first) { type = header[0]; status = header[1]; }
                int length = (header[2] << 8 | header[3]) - 8;
                body.Write(ReadExactly(length, false), 0, length);
                if ((header[1] & 1) != 0) return body.ToArray();
            }
        }

        byte[] ReadExactly(int count, bool eofAllowed) {
            var b = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(b, got, count - got)) == 0) {
                    if (eofAllowed && got == 0) return null;
                    throw new IOException("connection closed");
                }
            return b;
        }

        // Sends the reply as tabular-result packets (type 4), the last one marked end of message.
        void Send() {
            byte[] b = reply.ToArray();
            reply.SetLength(0);
            byte id = 1;
            for (int off = 0; off < b.Length || off == 0; id++) {
                int n = Math.Min(PacketSize - 8, b.Length - off);
                bool last = off + n == b.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 51, id, 0 }, 0, 8);
                stream.Write(b, off, n);
                off += n;
                if (last) break;
            }
        }
    }
}
