// Part of the SQL Server stand-in: one client connection, speaking the part of TDS 7.4 that
// SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches, sp_executesql RPC calls).
using System.Globalization;
using System.Text;

namespace CourseRegistration.Stubs.SqlServer
{
    public class TdsSession
    {
        const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        const byte TokenDone = 0xFD, TokenDoneProc = 0xFE, TokenDoneInProc = 0xFF;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        private readonly Stream stream;
        private readonly SqlRunner runner;
        private int packetSize = 4096;

        public TdsSession(Stream stream, SqlRunner runner)
        {
            this.stream = stream;
            this.runner = runner;
        }

        public void Run()
        {
            while (true)
            {
                byte type;
                byte[] message = ReadMessage(out type);
                if (type == PreLogin) SendPreLogin();
                else if (type == Login7) SendLoginAck(message);
                else if (type == SqlBatch) Execute(Encoding.Unicode.GetString(message, SkipHeaders(message), message.Length - SkipHeaders(message)), new Dictionary<string, object>(), false);
                else if (type == Rpc) ExecuteRpc(message);
                else if (type == Attention) Send(Done(TokenDone, DoneAttention, 0));
                else throw new IOException("Unsupported TDS packet type " + type);
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                stream.ReadExactly(header, 0, 8);
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                stream.ReadExactly(body, 0, body.Length);
                message.Write(body, 0, body.Length);
                type = header[0];
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(packetSize - 8, payload.Length - offset);
                bool last = offset + length == payload.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Array.Copy(payload, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < payload.Length);
            stream.Flush();
        }

        /// <summary>
        /// Version, encryption not supported, no instance check, no MARS.
        /// </summary>
        private void SendPreLogin()
        {
            // The ENCRYPTION option is answered as not supported (0x02), so a client that demands
            // encryption cannot connect, whereas SQL Server can negotiate TLS.
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[] { 0x00 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            MemoryStream payload = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                payload.Write(new byte[] { tokens[i], (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            payload.WriteByte(0xFF);
            foreach (byte[] option in options) payload.Write(option);
            Send(payload.ToArray());
        }

        /// <summary>
        /// Any login is accepted.
        /// </summary>
        private void SendLoginAck(byte[] login)
        {
            // User name and password are never read, so any login succeeds. The database named at
            // LOGIN7 offsets 68/70 is echoed back without any check that it exists. The packet
            // size at offset 8 is taken as the client asks.
            packetSize = BitConverter.ToInt32(login, 8);
            string database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);

            MemoryStream payload = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(payload);
            WriteEnvChange(writer, 1, BVarChar(database), BVarChar("master"));
            WriteEnvChange(writer, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            WriteEnvChange(writer, 4, BVarChar(packetSize.ToString()), BVarChar("4096"));

            byte[] name = BVarChar("Microsoft SQL Server");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + name.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write(name);
            writer.Write(new byte[] { 16, 0, 0, 0 });
            writer.Write(Done(TokenDone, 0, 0));
            Send(payload.ToArray());
        }

        private static void WriteEnvChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
            writer.Write(type);
            writer.Write(newValue);
            writer.Write(oldValue);
        }

        private static byte[] BVarChar(string value)
        {
            return new byte[] { (byte)value.Length }.Concat(Encoding.Unicode.GetBytes(value)).ToArray();
        }

        private static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        /// <summary>
        /// sp_executesql: the statement, the parameter declarations, then the parameters' values.
        /// </summary>
        private void ExecuteRpc(byte[] message)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(message));
            // The procedure name or ID is skipped unread, so every RPC runs as sp_executesql
            // would. Parameter 0 is the statement text, and the declarations in parameter 1 are
            // never parsed, so declared types do not convert the values.
            reader.BaseStream.Position = SkipHeaders(message);
            ushort nameLength = reader.ReadUInt16();
            if (nameLength == 0xFFFF)
            {
                reader.ReadUInt16();
            }
            else
            {
                reader.ReadBytes(nameLength * 2);
            }
            reader.ReadUInt16();

            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                // The status byte is skipped. Output parameters are never sent back, unlike with
                // SQL Server.
                reader.ReadByte();
                parameters.Add(new KeyValuePair<string, object>(name.ToLowerInvariant(), ReadValue(reader)));
            }

            Dictionary<string, object> variables = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> parameter in parameters.Skip(2))
            {
                variables[parameter.Key] = parameter.Value;
            }
            Execute((string)parameters[0].Value, variables, true);
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                // Only these parameter types are read. Any other type, such as decimal, varbinary
                // or datetime2, throws IOException and ends the connection.
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6F: // DATETIMN
                case 0x6D: // FLTN
                    {
                        reader.ReadByte();
                        int length = reader.ReadByte();
                        if (length == 0) return null;
                        byte[] data = reader.ReadBytes(length);
                        if (type == 0x68) return data[0] != 0;
                        if (type == 0x6D) return length == 8 ? BitConverter.ToDouble(data, 0) : BitConverter.ToSingle(data, 0);
                        if (type == 0x6F) return length == 8
                            ? BaseDate.AddDays(BitConverter.ToInt32(data, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) / 0.3))
                            : BaseDate.AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2));
                        return length == 1 ? data[0] : length == 2 ? BitConverter.ToInt16(data, 0) : length == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0);
                    }
                case 0xE7: // NVARCHAR
                case 0xA7: // BIGVARCHAR
                    {
                        ushort maxLength = reader.ReadUInt16();
                        // The collation is skipped, so a varchar value is always decoded as
                        // Latin-1 instead of by the collation's code page.
                        reader.ReadBytes(5);
                        byte[] data = maxLength == 0xFFFF ? ReadPlp(reader) : ReadUShortBytes(reader);
                        if (data == null) return null;
                        return type == 0xE7 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                case 0x63: // NTEXT
                case 0x23: // TEXT
                    {
                        reader.ReadInt32();
                        reader.ReadBytes(5);
                        int length = reader.ReadInt32();
                        if (length < 0) return null;
                        byte[] data = reader.ReadBytes(length);
                        return type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                default:
                    throw new IOException("Unsupported parameter type " + type);
            }
        }

        private static byte[] ReadUShortBytes(BinaryReader reader)
        {
            ushort length = reader.ReadUInt16();
            return length == 0xFFFF ? null : reader.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader reader)
        {
            ulong total = reader.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            uint chunk;
            while ((chunk = reader.ReadUInt32()) > 0)
            {
                data.Write(reader.ReadBytes((int)chunk));
            }
            return data.ToArray();
        }

        private void Execute(string batch, Dictionary<string, object> variables, bool isRpc)
        {
            MemoryStream payload = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(payload);
            byte done = isRpc ? TokenDoneInProc : TokenDone;
            ushort error = 0;
            try
            {
                // If any statement fails, the results of the earlier statements in the batch are
                // not sent, although their changes stay in the database. Only the error goes back.
                List<StatementResult> results = runner.Execute(batch, variables);
                for (int i = 0; i < results.Count; i++)
                {
                    if (results[i].Results != null)
                    {
                        WriteResultSet(writer, results[i].Results);
                    }
                    ushort status = (ushort)(results[i].RowCount >= 0 ? DoneCount : 0);
                    if (i < results.Count - 1 || isRpc) status |= DoneMore;
                    // Statements that return a result set report command 0xC1. Every other
                    // statement reports command 0.
                    writer.Write(Done(done, status, Math.Max(results[i].RowCount, 0), (ushort)(results[i].Results != null ? 0xC1 : 0)));
                }
                if (results.Count == 0 && !isRpc)
                {
                    writer.Write(Done(TokenDone, 0, 0));
                }
            }
            catch (SqlException ex)
            {
                WriteError(writer, ex.Message);
                error = DoneError;
                if (!isRpc) writer.Write(Done(TokenDone, DoneError, 0));
            }
            if (isRpc)
            {
                writer.Write((byte)0x79);
                writer.Write(error == 0 ? 0 : 1);
                writer.Write(Done(TokenDoneProc, error, 0));
            }
            Send(payload.ToArray());
        }

        private static byte[] Done(byte token, ushort status, long rowCount, ushort command = 0)
        {
            MemoryStream done = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(done);
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
            return done.ToArray();
        }

        private static void WriteError(BinaryWriter writer, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = BVarChar("localhost");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
            writer.Write(50000);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(text);
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        private static void WriteResultSet(BinaryWriter writer, ResultSet resultSet)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)resultSet.Names.Count);
            for (int i = 0; i < resultSet.Names.Count; i++)
            {
                // Every column is described as nullable with user type 0. Text columns are always
                // nvarchar(max) with one fixed collation, whatever length the schema declares.
                writer.Write(0);
                writer.Write((ushort)0x0001);
                switch (resultSet.Types[i])
                {
                    case ColumnType.Int: writer.Write(new byte[] { 0x26, 4 }); break;
                    case ColumnType.BigInt: writer.Write(new byte[] { 0x26, 8 }); break;
                    case ColumnType.Bit: writer.Write(new byte[] { 0x68, 1 }); break;
                    case ColumnType.DateTime: writer.Write(new byte[] { 0x6F, 8 }); break;
                    case ColumnType.Float: writer.Write(new byte[] { 0x6D, 8 }); break;
                    default: writer.Write(new byte[] { 0xE7, 0xFF, 0xFF }); writer.Write(Collation); break;
                }
                writer.Write(BVarChar(resultSet.Names[i]));
            }

            foreach (object[] row in resultSet.Rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    WriteValue(writer, resultSet.Types[i], row[i]);
                }
            }
        }

        private static void WriteValue(BinaryWriter writer, ColumnType type, object value)
        {
            if (type == ColumnType.NVarChar)
            {
                if (value == null)
                {
                    writer.Write(ulong.MaxValue);
                    return;
                }
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                writer.Write((ulong)text.Length);
                if (text.Length > 0)
                {
                    writer.Write(text.Length);
                    writer.Write(text);
                }
                writer.Write(0);
                return;
            }
            if (value == null)
            {
                writer.Write((byte)0);
                return;
            }
            switch (type)
            {
                case ColumnType.Int: writer.Write((byte)4); writer.Write(Convert.ToInt32(value)); break;
                case ColumnType.BigInt: writer.Write((byte)8); writer.Write(Convert.ToInt64(value)); break;
                case ColumnType.Bit: writer.Write((byte)1); writer.Write((byte)(Convert.ToInt64(value) != 0 ? 1 : 0)); break;
                case ColumnType.Float: writer.Write((byte)8); writer.Write(Convert.ToDouble(value)); break;
                case ColumnType.DateTime:
                    DateTime date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    writer.Write((byte)8);
                    writer.Write((date.Date - BaseDate).Days);
                    writer.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }
}
