// Part of the SQL Server stand-in (stubs/): an in-memory server for the ImageArchival activities' stored procedures; not a database engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn {
    public sealed class ImageMetadataRow {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public string StoragePath { get; set; }
        public DateTime FileDate { get; set; }
        public long FileSize { get; set; }
        internal long Tx;   // transaction that inserted the row and has not committed yet, 0 when committed
        internal ImageMetadataRow Copy() { return (ImageMetadataRow)MemberwiseClone(); }
    }

    public sealed class ImageDetailsRow {
        public int ImageDetailsId { get; set; }
        public int FileId { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Username { get; set; }
        internal long Tx;
        internal ImageDetailsRow Copy() { return (ImageDetailsRow)MemberwiseClone(); }
    }

    /// <summary>
    /// Listens on 127.0.0.1 and answers the TDS requests of System.Data.SqlClient for the procedures
    /// in ImageArchival/ImageArchivalActivities/ImageArchival.sql. Changes made inside a transaction
    /// are undone on rollback; identities are not reused, as on a real server.
    /// </summary>
    public sealed class SqlServer : IDisposable {
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        internal readonly object Gate = new object();
        readonly List<ImageMetadataRow> metadata = new List<ImageMetadataRow>();
        readonly List<ImageDetailsRow> details = new List<ImageDetailsRow>();
        readonly Dictionary<long, List<Action>> undo = new Dictionary<long, List<Action>>();   // open transactions
        int nextFileId = 1, nextDetailsId = 1;
        long nextTx = 1;

        public SqlServer(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

        public IList<ImageMetadataRow> ImageMetadata {
            get { lock (Gate) return metadata.Where(r => r.Tx == 0).Select(r => r.Copy()).ToList(); }
        }

        public IList<ImageDetailsRow> ImageDetails {
            get { lock (Gate) return details.Where(r => r.Tx == 0).Select(r => r.Copy()).ToList(); }
        }

        public void Start() {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "SqlServerStandIn" }.Start();
        }

        public void Dispose() {
            listener.Stop();
            lock (Gate) foreach (TcpClient c in clients) c.Close();
        }

        void Accept() {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (Gate) clients.Add(client);
                    new Thread(() => { new TdsSession(this, client).Run(); lock (Gate) clients.Remove(client); }) { IsBackground = true }.Start();
                }
            } catch (SocketException) { } catch (ObjectDisposedException) { }
        }

        // Transactions: each is a list of undo actions, run backwards on rollback.
        internal long Begin() { lock (Gate) { undo[nextTx] = new List<Action>(); return nextTx++; } }

        internal void End(long tx, bool commit) {
            lock (Gate) {
                List<Action> actions;
                if (!undo.TryGetValue(tx, out actions)) return;
                undo.Remove(tx);
                if (commit) {
                    foreach (ImageMetadataRow r in metadata) if (r.Tx == tx) r.Tx = 0;
                    foreach (ImageDetailsRow r in details) if (r.Tx == tx) r.Tx = 0;
                } else {
                    for (int i = actions.Count - 1; i >= 0; i--) actions[i]();
                }
            }
        }

        internal bool IsOpen(long tx) { lock (Gate) return undo.ContainsKey(tx); }

        void Log(long tx, Action undoAction) { if (tx != 0) undo[tx].Add(undoAction); }

        void Remove<T>(List<T> list, T row, long tx) {
            int index = list.IndexOf(row);
            list.RemoveAt(index);
            Log(tx, () => list.Insert(index, row));
        }

        /// <summary>Runs a procedure; returns the value it selects (or null), or throws SqlError.</summary>
        internal object Execute(string procedure, IDictionary<string, object> args, long tx, out int rowCount) {
            Func<string, object> arg = name => { object v; return args.TryGetValue(name, out v) ? v : null; };
            // Every procedure runs under this one lock and keeps no row locks, so a call never
            // waits on another connection's open transaction as it would on SQL Server. Here
            // removeimage deletes rows another transaction has inserted but not committed, and
            // insertdetails fails at once with 547 when its parent row is such an uncommitted row.
            lock (Gate) {
                rowCount = 1;
                switch (procedure.ToLowerInvariant()) {
                    case "insertmetadata": {
                        var row = new ImageMetadataRow {
                            FileId = nextFileId++, FileName = (string)arg("FileName"), StoragePath = (string)arg("StoragePath"),
                            FileDate = (DateTime)arg("FileDate"), FileSize = Convert.ToInt64(arg("FileSize")), Tx = tx };
                        metadata.Add(row);
                        Log(tx, () => metadata.Remove(row));
                        return (decimal)row.FileId;
                    }
                    case "insertdetails": {
                        int fileId = Convert.ToInt32(arg("FileId"));
                        if (!metadata.Any(r => r.FileId == fileId && (r.Tx == 0 || r.Tx == tx)))
                            throw new SqlError(547, "The INSERT statement conflicted with the FOREIGN KEY constraint \"FK_ImageDetails_ImageMetadata\". " +
                                "The conflict occurred in database \"ImageArchival\", table \"dbo.ImageMetadata\", column 'FileId'.");
                        var row = new ImageDetailsRow {
                            ImageDetailsId = nextDetailsId++, FileId = fileId, Caption = (string)arg("Caption"),
                            Description = (string)arg("Description"), Username = (string)arg("Username"), Tx = tx };
                        details.Add(row);
                        Log(tx, () => details.Remove(row));
                        return (decimal)row.ImageDetailsId;
                    }
                    case "removeimage": {
                        int fileId = Convert.ToInt32(arg("FileId"));
                        rowCount = 0;
                        foreach (ImageDetailsRow r in details.Where(r => r.FileId == fileId).ToList()) { Remove(details, r, tx); rowCount++; }
                        foreach (ImageMetadataRow r in metadata.Where(r => r.FileId == fileId).ToList()) { Remove(metadata, r, tx); rowCount++; }
                        return null;
                    }
                    default:
                        throw new SqlError(2812, "Could not find stored procedure '" + procedure + "'.");
                }
            }
        }
    }

    sealed class SqlError : Exception {
        public readonly int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }
}
