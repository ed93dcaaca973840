// Stand-in for SQL Server used by tests and local runs; not the real server. This part speaks TDS 7.4
// (without encryption) to System.Data.SqlClient and hands what it is sent to SqlEngine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Listens on 127.0.0.1:port; each connection is a session with its own SqlEngine on the
    /// database file (its temp tables live as long as the connection, or until a pooled connection
    /// is reset).
    /// </summary>
    public sealed class TdsServer
    {
        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public void Start(int port, string dbFile)
        {
            // Only the loopback address is listened on, so unlike a SQL Server instance set up for
            // TCP/IP, no other machine can connect.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Listen(dbFile)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
                foreach (TcpClient client in clients)
                    client.Close();
        }

        private void Listen(string dbFile)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; } // Stop ends the wait
                lock (clients)
                    clients.Add(client);
                new Thread(() =>
                {
                    try { new TdsSession(client.GetStream(), dbFile).Run(); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                    finally
                    {
                        lock (clients)
                            clients.Remove(client);
                        client.Close();
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers each.</summary>
    internal sealed class TdsSession
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E;
        private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const ushort SelectCommand = 0xC1;
        private const ushort SpExecuteSql = 10;

        private readonly Stream stream;
        private readonly string dbFile;
        private SqlEngine engine;
        private int packetSize = 4096;
        private byte packetId;
        private long transactionId;

        public TdsSession(Stream stream, string dbFile)
        {
            this.stream = stream;
            this.dbFile = dbFile;
        }

        public void Run()
        {
            try
            {
                byte type, status;
                byte[] message;
                while ((message = ReadMessage(out type, out status)) != null)
                {
                    // A pooled connection taken again carries the reset flag: a fresh session.
                    if ((status & 0x18) != 0 && engine != null)
                    {
                        engine.Dispose();
                        engine = new SqlEngine(dbFile);
                    }
                    MemoryStream answer = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(answer, Encoding.Unicode);
                    BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                    switch (type)
                    {
                        case PreLogin: AnswerPreLogin(w); break;
                        case Login7: AnswerLogin(r, w); break;
                        case SqlBatch: AnswerBatch(r, w); break;
                        case Rpc: AnswerRpc(r, w); break;
                        case TransactionManager: AnswerTransaction(r, w); break;
                        // Each request is fully answered before the next message is read, so an
                        // attention only gets its acknowledging DONE and never cancels work in
                        // progress, unlike SQL Server.
                        case Attention: WriteDone(w, Done, DoneAttention, 0, 0); break;
                        default: throw new IOException("TDS message type " + type + " is not served");
                    }
                    Send(answer.ToArray());
                }
            }
            finally
            {
                engine?.Dispose();
            }
        }

        private byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream message = new MemoryStream();
            type = status = 0;
            for (bool first = true; ; first = false)
            {
                byte[] header = ReadExactly(8);
                if (header == null)
                    return null;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                }
                byte[] data = ReadExactly((header[2] << 8 | header[3]) - 8);
                if (data == null)
                    return null;
                message.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) <= 0)
                    return null;
            return buffer;
        }

        /// <summary>Sends a tabular result message in packets of the agreed size.</summary>
        private void Send(byte[] message)
        {
            int chunk = packetSize - 8;
            for (int offset = 0; offset == 0 || offset < message.Length; offset += chunk)
            {
                int length = Math.Min(chunk, message.Length - offset);
                bool last = offset + length >= message.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[5] = 0x33;
                packet[6] = ++packetId;
                Array.Copy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
            }
            stream.Flush();
        }

        /// <summary>Options VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, THREADID, MARS (off).</summary>
        private void AnswerPreLogin(BinaryWriter w)
        {
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                w.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length });
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options)
                w.Write(option);
        }

        /// <summary>Any login is taken: database, collation and packet size, LOGINACK for TDS 7.4, DONE.</summary>
        private void AnswerLogin(BinaryReader r, BinaryWriter w)
        {
            byte[] login = ((MemoryStream)r.BaseStream).ToArray();
            int requested = BitConverter.ToInt32(login, 8);
            // The user name and password fields of LOGIN7 are never read, so wrong credentials
            // still log in; SQL Server would refuse them with error 18456.
            int dbOffset = BitConverter.ToUInt16(login, 68), dbLength = BitConverter.ToUInt16(login, 70);
            string database = dbLength > 0 ? Encoding.Unicode.GetString(login, dbOffset, dbLength * 2) : "master";
            engine = new SqlEngine(dbFile);

            WriteEnvChange(w, 1, Varchar(database), Varchar("master"));
            WriteEnvChange(w, 7, new[] { (byte)TdsType.Collation.Length }.Concat(TdsType.Collation).ToArray(), new byte[] { 0 });
            int size = requested >= 512 && requested <= 32767 ? requested : 4096;
            WriteEnvChange(w, 4, Varchar(size.ToString()), Varchar(packetSize.ToString()));

            byte[] progName = Varchar("SqlServerStub");
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + progName.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4, big-endian
            w.Write(progName);
            // A fixed version is reported whatever the client asks, so client code that branches
            // on ServerVersion always takes the 13.0 path.
            w.Write(new byte[] { 13, 0, 0x07, 0xD0 }); // server version 13.0.2000
            WriteDone(w, Done, 0, 0, 0);
            packetSize = size;
        }

        private void AnswerBatch(BinaryReader r, BinaryWriter w)
        {
            SkipAllHeaders(r);
            string batch = Encoding.Unicode.GetString(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position)));
            long start = w.BaseStream.Position;
            try
            {
                List<SqlResult> results = engine.Execute(batch, new List<SqlParam>());
                for (int i = 0; i < results.Count; i++)
                    WriteResult(w, results[i], Done, i < results.Count - 1);
                if (results.Count == 0)
                    WriteDone(w, Done, 0, 0, 0);
            }
            catch (Exception ex)
            {
                w.BaseStream.SetLength(start); // no half-written result before the error
                WriteError(w, ex);
                WriteDone(w, Done, DoneError, 0, 0);
            }
        }

        /// <summary>
        /// One or more RPCs (an adapter's batch sends many): sp_executesql by its id 10 with the
        /// statement, the declarations and the caller's parameters; a procedure by name runs as EXEC.
        /// </summary>
        private void AnswerRpc(BinaryReader r, BinaryWriter w)
        {
            SkipAllHeaders(r);
            Stream s = r.BaseStream;
            while (s.Position < s.Length)
            {
                ushort nameLength = r.ReadUInt16();
                string procName = nameLength == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
                ushort procId = nameLength == 0xFFFF ? r.ReadUInt16() : (ushort)0;
                r.ReadUInt16(); // option flags
                List<SqlParam> parameters = new List<SqlParam>();
                List<TdsType> types = new List<TdsType>();
                Exception failure = null;
                for (int b; s.Position < s.Length && (b = PeekByte(s)) != 0xFF && b != 0xFE && b != 0x80;)
                {
                    SqlParam p = new SqlParam { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)) };
                    p.IsOutput = (r.ReadByte() & 0x01) != 0;
                    try
                    {
                        TdsType type = TdsType.Read(r);
                        types.Add(type);
                        p.Value = type.ReadValue(r);
                    }
                    catch (SqlEngineException ex)
                    {
                        // an unknown type can't be skipped: the rest of the message is left
                        failure = ex;
                        s.Position = s.Length;
                        break;
                    }
                    parameters.Add(p);
                }
                if (s.Position < s.Length)
                    s.Position++; // the separator before the next RPC
                bool more = s.Position < s.Length;

                // Any procedure id other than sp_executesql fails with an error, whereas SQL
                // Server also serves the other system procedure ids, such as the prepare and
                // execute family.
                int first = procId == SpExecuteSql ? 2 : 0;
                long start = w.BaseStream.Position;
                try
                {
                    if (failure != null)
                        throw failure;
                    List<SqlParam> named = parameters.Skip(first).ToList();
                    string statement = procId == SpExecuteSql ? (string)parameters[0].Value
                        : procName != null ? "EXEC " + procName + " " + string.Join(", ", named.Select(p => p.Name + " = " + p.Name + (p.IsOutput ? " OUTPUT" : "")))
                        : throw new SqlEngineException("The stand-in runs no RPC with procedure id " + procId);
                    foreach (SqlResult result in engine.Execute(statement, named))
                        WriteResult(w, result, DoneInProc, true);
                    // The return status is always 0, so a procedure's RETURN value never reaches
                    // the client, unlike SQL Server.
                    w.Write((byte)0x79); // RETURNSTATUS
                    w.Write(0);
                    for (int i = first; i < parameters.Count; i++)
                        if (parameters[i].IsOutput)
                            WriteReturnValue(w, i, parameters[i], types[i]);
                    WriteDone(w, DoneProc, (ushort)(more ? DoneMore : 0), 0, 0);
                }
                catch (Exception ex)
                {
                    w.BaseStream.SetLength(start);
                    WriteError(w, ex);
                    WriteDone(w, DoneProc, (ushort)(DoneError | (more ? DoneMore : 0)), 0, 0);
                }
            }
        }

        private static int PeekByte(Stream s)
        {
            int b = s.ReadByte();
            s.Position--;
            return b;
        }

        /// <summary>Begin, commit and rollback are answered with their ENVCHANGE; the engine runs no transaction.</summary>
        private void AnswerTransaction(BinaryReader r, BinaryWriter w)
        {
            SkipAllHeaders(r);
            ushort request = r.ReadUInt16();
            // No transaction state reaches the engine: begin only raises the counter, and commit
            // and rollback only echo the current id, so a rollback leaves earlier changes in
            // place, unlike SQL Server.
            byte[] id = new[] { (byte)8 }.Concat(BitConverter.GetBytes(request == 5 ? ++transactionId : transactionId)).ToArray();
            if (request == 5)
                WriteEnvChange(w, 8, id, new byte[] { 0 });
            else if (request == 7 || request == 8)
                WriteEnvChange(w, (byte)(request == 7 ? 9 : 10), new byte[] { 0 }, id);
            WriteDone(w, Done, 0, 0, 0);
        }

        private static void SkipAllHeaders(BinaryReader r)
        {
            r.BaseStream.Position = r.ReadUInt32();
        }

        /// <summary>A result set (COLMETADATA, ROW per row, DONE with the count) or a row count.</summary>
        private static void WriteResult(BinaryWriter w, SqlResult result, byte doneToken, bool more)
        {
            ushort status = (ushort)(more ? DoneMore : 0);
            if (!result.IsQuery)
            {
                WriteDone(w, doneToken, (ushort)(status | (result.RowsAffected >= 0 ? DoneCount : 0)), 0, Math.Max(result.RowsAffected, 0));
                return;
            }
            List<TdsType> types = result.Types.Select((t, i) => TdsType.For(t, result.Rows.Select(row => row[i]))).ToList();
            w.Write((byte)0x81);
            w.Write((ushort)types.Count);
            for (int i = 0; i < types.Count; i++)
            {
                w.Write(0); // user type
                // Every column is flagged nullable whatever the data, so client schema information
                // reports each column as allowing nulls, where SQL Server reports what the table
                // declares.
                w.Write((ushort)0x0009); // nullable, updatable unknown
                types[i].Write(w);
                w.Write(Varchar(result.Columns[i]));
            }
            foreach (object[] row in result.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < types.Count; i++)
                    types[i].WriteValue(w, row[i]);
            }
            WriteDone(w, doneToken, (ushort)(status | DoneCount), SelectCommand, result.Rows.Count);
        }

        /// <summary>An output parameter's value, typed as the client declared it.</summary>
        private static void WriteReturnValue(BinaryWriter w, int ordinal, SqlParam p, TdsType type)
        {
            w.Write((byte)0xAC);
            w.Write((ushort)ordinal);
            w.Write(Varchar(p.Name));
            w.Write((byte)0x01); // output parameter
            w.Write(0); // user type
            w.Write((ushort)0x0001); // nullable
            type.Write(w);
            type.WriteValue(w, p.Value);
        }

        private static void WriteError(BinaryWriter w, Exception ex)
        {
            string message = ex.Message;
            byte[] server = Varchar("SqlServerStub");
            w.Write((byte)0xAA);
            // State, class and line are fixed at 1, 16 and 1, and non-engine exceptions get number
            // 50000, where SQL Server reports the real values for each error.
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
            w.Write(ex is SqlEngineException e ? e.Number : 50000);
            w.Write((byte)1); // state
            w.Write((byte)16); // class: the statement fails, the connection stays
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            w.Write(server);
            w.Write((byte)0); // procedure
            w.Write(1); // line
        }

        private static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        private static void WriteEnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        /// <summary>B_VARCHAR: length in characters (one byte), UTF-16 text.</summary>
        private static byte[] Varchar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }
    }
}
