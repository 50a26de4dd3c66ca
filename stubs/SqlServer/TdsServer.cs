// Stand-in for Microsoft SQL Server: a small TDS 7.4 listener on 127.0.0.1 that SqlClient talks to
// unchanged. It runs each statement on SQLite (Mono.Data.Sqlite) in one database file, rewriting only
// the T-SQL forms that the project's own SQL uses. Start: mono SqlServer.exe PORT DATABASE-FILE
// (PORT 0 = any free port; the port is printed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        private readonly TcpListener listener;
        private readonly SqliteConnection db;
        // The file holds the one database, named as the project's SQL names it.
        private const string Database = "DreamTB";

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public TdsServer(int port, string dbFile)
        {
            db = new SqliteConnection("Data Source=" + dbFile);
            db.Open();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => { while (true) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(int.Parse(args[0]), args[1]);
            Console.WriteLine("listening on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    byte type;
                    byte[] msg;
                    while ((msg = ReadMessage(stream, out type)) != null)
                    {
                        BinaryWriter w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        if (type == 0x12) PreLogin(w);
                        else if (type == 0x10) Login(w);
                        else if (type == 0x01 || type == 0x03)
                        {
                            try
                            {
                                lock (db) Run(w, msg, type == 0x03);
                            }
                            catch (Exception e)
                            {
                                w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                                Error(w, e.Message);
                            }
                        }
                        else Done(w, 0x20, 0);
                        Send(stream, ((MemoryStream)w.BaseStream).ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        private static byte[] ReadMessage(Stream s, out byte type)
        {
            MemoryStream msg = new MemoryStream();
            byte[] head = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFull(s, head, 8)) return null;
                type = head[0];
                byte[] body = new byte[(head[2] << 8 | head[3]) - 8];
                if (!ReadFull(s, body, body.Length)) return null;
                msg.Write(body, 0, body.Length);
                if ((head[1] & 1) != 0) return msg.ToArray();
            }
        }

        private static bool ReadFull(Stream s, byte[] buf, int count)
        {
            for (int got = 0, n; got < count; got += n)
                if ((n = s.Read(buf, got, count - got)) <= 0) return false;
            return true;
        }

        private static void Send(Stream s, byte[] data)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int len = Math.Min(4088, data.Length - offset);
                bool last = offset + len == data.Length;
                byte[] head = { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, id++, 0 };
                s.Write(head, 0, 8);
                s.Write(data, offset, len);
                offset += len;
            } while (offset < data.Length);
            s.Flush();
        }

        private static void PreLogin(BinaryWriter w)
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, then their data.
            w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 4, 4, 0, 38, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0, 0, 0, 0, 0 });
        }

        private static void Login(BinaryWriter w)
        {
            Token(w, 0xE3, t => { t.Write((byte)1); BVarChar(t, Database); BVarChar(t, "master"); });
            Token(w, 0xE3, t => { t.Write(new byte[] { 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 }); });
            Token(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(t, "SqlServerStandIn"); t.Write(new byte[] { 15, 0, 0, 0 }); });
            Done(w, 0, 0);
        }

        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            body(new BinaryWriter(ms, Encoding.Unicode));
            w.Write(token);
            w.Write((ushort)ms.Length);
            w.Write(ms.ToArray());
        }

        private static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void Done(BinaryWriter w, ushort status, long count)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((ushort)0xC1);
            w.Write(count);
        }

        private static void Error(BinaryWriter w, string message)
        {
            Token(w, 0xAA, t =>
            {
                t.Write(50000);
                t.Write((byte)1);
                t.Write((byte)16);
                t.Write((ushort)message.Length);
                t.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(t, "SqlServerStandIn");
                BVarChar(t, "");
                t.Write(1);
            });
            Done(w, 0x02, 0);
        }

        // A SQL batch is its text; an RPC is sp_executesql with @stmt, @params and the typed values.
        private void Run(BinaryWriter w, byte[] msg, bool rpc)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
            r.ReadBytes(r.ReadInt32() - 4);
            SqliteCommand cmd = new SqliteCommand(db);
            string sql;
            if (!rpc)
                sql = Encoding.Unicode.GetString(r.ReadBytes(msg.Length - (int)r.BaseStream.Position));
            else
            {
                ushort nameLen = r.ReadUInt16();
                if (nameLen == 0xFFFF) r.ReadUInt16(); else r.ReadBytes(nameLen * 2);
                r.ReadUInt16();
                sql = (string)ReadParam(r, out _);
                ReadParam(r, out _);
                while (r.BaseStream.Position < msg.Length)
                {
                    object value = ReadParam(r, out string name);
                    cmd.Parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
                }
            }
            cmd.CommandText = Rewrite(sql);
            if (cmd.CommandText.Trim().Length == 0) { Done(w, 0, 0); return; }
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount > 0) Result(w, reader);
                } while (reader.NextResult());
                Done(w, (ushort)(reader.RecordsAffected >= 0 ? 0x10 : 0), Math.Max(reader.RecordsAffected, 0));
            }
        }

        private static object ReadParam(BinaryReader r, out string name)
        {
            name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
                    r.ReadByte();
                    byte len = r.ReadByte();
                    if (len == 0) return null;
                    byte[] b = r.ReadBytes(len);
                    switch (type)
                    {
                        case 0x26: return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b, 0) : len == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                        case 0x68: return b[0] != 0;
                        case 0x6D: return len == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                        case 0x24: return new Guid(b);
                        default:
                            return len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    ushort max = r.ReadUInt16();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) r.ReadBytes(5);
                    byte[] data = max == 0xFFFF ? ReadPlp(r) : ReadShortLen(r);
                    if (data == null || !text) return data;
                    return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.UTF8).GetString(data);
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        private static byte[] ReadShortLen(BinaryReader r)
        {
            ushort len = r.ReadUInt16();
            return len == 0xFFFF ? null : r.ReadBytes(len);
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            MemoryStream ms = new MemoryStream();
            for (uint chunk; (chunk = r.ReadUInt32()) != 0; ) ms.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return ms.ToArray();
        }

        // The T-SQL forms of the project's SQL that SQLite does not take, rewritten to SQLite's.
        private string Rewrite(string sql)
        {
            const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // A name in any other database fails as on the server.
            Match other = Regex.Match(sql, @"\[([^\]]*)\]\.\.");
            if (other.Success && !other.Groups[1].Value.Equals(Database, StringComparison.OrdinalIgnoreCase))
                throw new Exception("Database '" + other.Groups[1].Value + "' does not exist.");
            const string exists = @"exists\s*\(\s*select\s+\*\s+from\s+[^()]*?sysobjects\s+where\s+id\s*=\s*object_id\(N?'\[?(\w+)\]?'\)\s+and\s+OBJECTPROPERTY\(id,\s*N?'IsUserTable'\)\s*=\s*1\s*\)\s*";
            sql = Regex.Replace(sql, @"if\s+not\s+" + exists + @"create\s+table", "create table if not exists", I);
            sql = Regex.Replace(sql, @"if\s+" + exists + @"begin\s+truncate\s+table\s+\[?(\w+)\]?\s*end", m =>
                new SqliteCommand("select count(*) from sqlite_master where type = 'table' and name = '" + m.Groups[1].Value + "'", db).ExecuteScalar().ToString() == "0"
                    ? "" : "delete from [" + m.Groups[2].Value + "]", I);
            sql = Regex.Replace(sql, @"\[(bit|bigint|int|smallint|real|float|varchar|nvarchar|char|nchar|text|ntext|image|varbinary|uniqueidentifier|datetime)\]", "$1", I);
            sql = Regex.Replace(sql, @"\binsert\s+(?!into\b)", "insert into ", I);
            sql = Regex.Replace(sql, @"\bN'", "'");
            sql = Regex.Replace(sql, @"getdate\(\)", "datetime('now','localtime')", I);
            Match top = Regex.Match(sql, @"select\s+top\s+(\d+)\s", I);
            if (top.Success)
                sql = sql.Remove(top.Index + 7, top.Length - 7).TrimEnd(' ', '\t', '\r', '\n', ';') + " limit " + top.Groups[1].Value;
            return sql;
        }

        private enum Wire { Bit, Int2, Int4, Int8, Real, Float, Guid, DateTime, Binary, Text }

        // Column types follow the declared types; a computed column takes the type of its values.
        private static Wire WireType(string decl, List<object[]> rows, int col)
        {
            decl = decl.ToLowerInvariant();
            if (decl.Contains("bit") || decl.Contains("bool")) return Wire.Bit;
            if (decl.Contains("bigint") || decl.Contains("integer")) return Wire.Int8;
            if (decl.Contains("smallint")) return Wire.Int2;
            if (decl.Contains("int")) return Wire.Int4;
            if (decl.Contains("real")) return Wire.Real;
            if (decl.Contains("float") || decl.Contains("double")) return Wire.Float;
            if (decl.Contains("uniqueidentifier") || decl.Contains("guid")) return Wire.Guid;
            if (decl.Contains("date")) return Wire.DateTime;
            if (decl.Contains("image") || decl.Contains("binary") || decl.Contains("blob")) return Wire.Binary;
            if (decl.Length > 0) return Wire.Text;
            foreach (object[] row in rows)
            {
                object v = row[col];
                if (v is long || v is int || v is short) return Wire.Int8;
                if (v is double || v is float || v is decimal) return Wire.Float;
                if (v is byte[]) return Wire.Binary;
                if (v is Guid) return Wire.Guid;
                if (v is DateTime) return Wire.DateTime;
                if (v is bool) return Wire.Bit;
                if (v != null) return Wire.Text;
            }
            return Wire.Text;
        }

        private static readonly byte[] TypeInfo = { 0x68, 0x26, 0x26, 0x26, 0x6D, 0x6D, 0x24, 0x6F, 0xA5, 0xE7 };
        private static readonly byte[] Sizes = { 1, 2, 4, 8, 4, 8, 16, 8 };

        private static void Result(BinaryWriter w, SqliteDataReader reader)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    // A bit stored from the text 'True' or 'False' is read as text, or SQLite's provider gives false.
                    bool bit = (reader.GetDataTypeName(i) ?? "").ToLowerInvariant().Contains("bit");
                    try { row[i] = bit ? reader.GetString(i) : reader.GetValue(i); }
                    catch (Exception) { row[i] = bit ? reader.GetValue(i) : reader.GetString(i); }
                    if (row[i] == DBNull.Value) row[i] = null;
                }
                rows.Add(row);
            }
            Wire[] types = new Wire[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = WireType(reader.GetDataTypeName(i) ?? "", rows, i);
                w.Write(0);
                w.Write((ushort)1);
                w.Write(TypeInfo[(int)types[i]]);
                if (types[i] >= Wire.Binary) w.Write((ushort)0xFFFF); else w.Write(Sizes[(int)types[i]]);
                if (types[i] == Wire.Text) w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                BVarChar(w, reader.GetName(i));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++) Value(w, types[i], row[i]);
            }
            Done(w, 0x11, rows.Count);
        }

        private static void Value(BinaryWriter w, Wire type, object v)
        {
            if (type >= Wire.Binary)
            {
                byte[] data = v == null ? null : type == Wire.Text ? Encoding.Unicode.GetBytes(Convert.ToString(v)) : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString());
                if (data == null) { w.Write(ulong.MaxValue); return; }
                w.Write((ulong)data.Length);
                if (data.Length > 0) { w.Write((uint)data.Length); w.Write(data); }
                w.Write(0u);
                return;
            }
            if (v == null) { w.Write((byte)0); return; }
            w.Write(Sizes[(int)type]);
            switch (type)
            {
                case Wire.Bit:
                    string s = v as string;
                    w.Write(s != null ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v) != 0);
                    break;
                case Wire.Int2: w.Write(Convert.ToInt16(v)); break;
                case Wire.Int4: w.Write(Convert.ToInt32(v)); break;
                case Wire.Int8: w.Write(Convert.ToInt64(v)); break;
                case Wire.Real: w.Write(Convert.ToSingle(v)); break;
                case Wire.Float: w.Write(Convert.ToDouble(v)); break;
                case Wire.Guid: w.Write((v is byte[] b ? new Guid(b) : v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); break;
                default:
                    DateTime d = Convert.ToDateTime(v);
                    w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }
}
