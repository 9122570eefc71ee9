/*
 * Stand-in for SQL Server, which these machines lack. A small TDS 7.4 server that speaks as much
 * of the protocol as the program's SqlClient uses: PRELOGIN (no encryption), LOGIN7 with a SQL
 * login, SQL batches answered with COLMETADATA, ROW, DONE and ERROR tokens. The SQL goes to
 * SQLite: each database is an in-memory SQLite database loaded from a <NAME>.sql script in the
 * data folder, its name matched case-insensitively. "sp_databases" lists them, and SET FMTONLY
 * ON/OFF switches a per-connection flag under which a query answers with its columns only.
 *
 * mono SqlServerStandIn.exe [--port 1433] [--data FOLDER] --login USER=PASSWORD [--login ...]
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	enum ColumnType { Int, Float, Decimal, DateTime, NVarChar }

	class Column
	{
		public string Name;
		public ColumnType Type;
		public int Scale;
	}

	class TdsServer
	{
		static readonly Dictionary<string, SqliteConnection> Databases = new Dictionary<string, SqliteConnection>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, string> Logins = new Dictionary<string, string>();

		static void Main(string[] args)
		{
			int port = 1433;
			string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--data") data = args[i + 1];
				else if (args[i] == "--login") Logins[args[i + 1].Split('=')[0]] = args[i + 1].Substring(args[i + 1].IndexOf('=') + 1);
				else throw new ArgumentException("unknown option " + args[i]);
			}
			foreach (string script in Directory.GetFiles(data, "*.sql"))
			{
				SqliteConnection database = new SqliteConnection("Data Source=:memory:");
				database.Open();
				new SqliteCommand(File.ReadAllText(script), database).ExecuteNonQuery();
				Databases[Path.GetFileNameWithoutExtension(script)] = database;
			}
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", databases: " + string.Join(", ", Databases.Keys));
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
			}
		}

		class TdsSession
		{
			const int PacketSize = 4096;
			const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
			static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
			static int nextSpid = 51;

			readonly TcpClient client;
			readonly NetworkStream stream;
			readonly int spid = Interlocked.Increment(ref nextSpid);
			readonly MemoryStream response = new MemoryStream();
			readonly BinaryWriter writer;
			SqliteConnection database;
			bool fmtOnly;

			public TdsSession(TcpClient client)
			{
				this.client = client;
				stream = client.GetStream();
				writer = new BinaryWriter(response, Encoding.Unicode);
			}

			public void Run()
			{
				try
				{
					int type;
					byte[] message;
					bool open = true;
					while (open && (message = ReadMessage(out type)) != null)
					{
						switch (type)
						{
							case 0x12: PreLogin(); break;
							case 0x10: open = Login(message); break;
							case 0x01:
								// the SQL text follows ALL_HEADERS, whose first DWORD is its own length
								int headers = BitConverter.ToInt32(message, 0);
								Batch(Encoding.Unicode.GetString(message, headers, message.Length - headers));
								break;
							case 0x06: Done(DoneAttention, 0, 0); break;
							default:
								// RPC requests (type 0x03) land here and are refused with an
								// error, whereas SQL Server runs them. SqlClient sends these for
								// stored-procedure commands and for commands with parameters.
								Error(50000, 16, "Unsupported TDS message type " + type + ".");
								Done(DoneError, 0, 0);
								break;
						}
						Send();
					}
				}
				catch (IOException)
				{
				}
				finally
				{
					client.Close();
				}
			}

			byte[] ReadMessage(out int type)
			{
				MemoryStream message = new MemoryStream();
				byte[] header = new byte[8];
				type = 0;
				do
				{
					if (!ReadFully(header)) return null;
					type = header[0];
					// a connection taken again from the client's pool asks for its session to be reset
					if ((header[1] & 0x18) != 0) fmtOnly = false;
					byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
					if (!ReadFully(body)) return null;
					message.Write(body, 0, body.Length);
				}
				while ((header[1] & 0x01) == 0);
				return message.ToArray();
			}

			bool ReadFully(byte[] buffer)
			{
				for (int read = 0, n; read < buffer.Length; read += n)
					if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
				return true;
			}

			// Sends what the tokens wrote as one tabular-result message, in packets.
			void Send()
			{
				byte[] data = response.ToArray();
				response.SetLength(0);
				byte packetId = 1;
				int offset = 0;
				do
				{
					int length = Math.Min(PacketSize - 8, data.Length - offset);
					bool last = offset + length >= data.Length;
					byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), (byte)(spid >> 8), (byte)spid, packetId++, 0 };
					stream.Write(header, 0, 8);
					stream.Write(data, offset, length);
					offset += length;
				}
				while (offset < data.Length);
			}

			void PreLogin()
			{
				// options VERSION, ENCRYPTION (not supported), INSTOPT, MARS; then their data
				byte[] options = { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF };
				writer.Write(options);
				writer.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 });
			}

			bool Login(byte[] login)
			{
				string user = LoginString(login, 40);
				string databaseName = LoginString(login, 68);
				// the password's bytes have their nibbles swapped and are XORed with 0xA5
				byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
				for (int i = 0; i < password.Length; i++)
				{
					int b = login[BitConverter.ToUInt16(login, 44) + i] ^ 0xA5;
					password[i] = (byte)((b & 0x0F) << 4 | b >> 4);
				}
				string expected;
				if (!Logins.TryGetValue(user, out expected) || expected != Encoding.Unicode.GetString(password))
				{
					Error(18456, 14, "Login failed for user '" + user + "'.");
					Done(DoneError, 0, 0);
					return false;
				}
				// SQL Server would open the login's default database here. This stub opens none,
				// so every later query except sp_databases fails.
				if (databaseName == "") databaseName = "master";
				else if (!Databases.TryGetValue(databaseName, out database))
				{
					Error(4060, 11, "Cannot open database \"" + databaseName + "\" requested by the login. The login failed.");
					Done(DoneError, 0, 0);
					return false;
				}
				EnvChange(1, databaseName, "master");
				writer.Write((byte)0xE3);
				writer.Write((ushort)8);
				writer.Write(new byte[] { 7, 5 });
				writer.Write(Collation);
				writer.Write((byte)0);
				// The packet size is always reported as 4096, ignoring the size the client asks
				// for in LOGIN7, which SQL Server takes up within its limits.
				EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
				string program = "SQL Server stand-in";
				writer.Write((byte)0xAD);
				writer.Write((ushort)(10 + program.Length * 2));
				writer.Write(new byte[] { 1, 0x74, 0, 0, 4 });
				BVarChar(program);
				writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
				Done(0, 0, 0);
				return true;
			}

			static string LoginString(byte[] login, int at)
			{
				return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
			}

			void Batch(string sql)
			{
				// SET FMTONLY ON/OFF may stand alone or around the query, as CommandBehavior.SchemaOnly sends it
				int from = 0;
				foreach (Match set in Regex.Matches(sql, @"\bset\s+fmtonly\s+(on|off)\b", RegexOptions.IgnoreCase))
				{
					if (!Query(sql.Substring(from, set.Index - from)))
						return;
					fmtOnly = set.Groups[1].Value.ToLowerInvariant() == "on";
					from = set.Index + set.Length;
				}
				if (Query(sql.Substring(from)))
					Done(0, 0, 0);
			}

			// Answers one statement; false after an error, which ends the batch.
			bool Query(string query)
			{
				query = query.Trim().Trim(';').Trim();
				if (query == "")
					return true;
				List<Column> columns = new List<Column>();
				List<object[]> rows = new List<object[]>();
				int affected = 0;
				if (Regex.IsMatch(query, @"^(exec(ute)?\s+)?sp_databases$", RegexOptions.IgnoreCase))
				{
					columns.Add(new Column { Name = "DATABASE_NAME", Type = ColumnType.NVarChar });
					columns.Add(new Column { Name = "DATABASE_SIZE", Type = ColumnType.Int });
					columns.Add(new Column { Name = "REMARKS", Type = ColumnType.NVarChar });
					foreach (string name in Databases.Keys)
						if (!fmtOnly) rows.Add(new object[] { name, 0, null });
				}
				else if (database == null)
				{
					// 208 is SQL Server's number for an invalid object name. SQL Server itself
					// never meets this case, since its sessions always have a current database.
					Error(208, 16, "No database is selected: name one in the connection.");
					Done(DoneError, 0, 0);
					return false;
				}
				else
				{
					try
					{
						lock (database)
						{
							using (SqliteCommand command = new SqliteCommand(query, database))
							using (SqliteDataReader reader = command.ExecuteReader(fmtOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default))
							{
								for (int i = 0; i < reader.FieldCount; i++)
									columns.Add(ColumnOf(reader.GetName(i), reader.GetDataTypeName(i), reader.GetFieldType(i)));
								while (!fmtOnly && reader.Read())
								{
									object[] row = new object[reader.FieldCount];
									for (int i = 0; i < row.Length; i++)
										row[i] = reader.IsDBNull(i) ? null : columns[i].Type == ColumnType.Float ? reader.GetDouble(i) : reader.GetValue(i);
									rows.Add(row);
								}
								affected = reader.RecordsAffected;
							}
						}
					}
					catch (SqliteException ex)
					{
						// Every SQLite failure comes back as error 50000 at severity 16 with
						// SQLite's own message, not with SQL Server's number and text. The error
						// also ends the batch, whereas many statement errors in SQL Server let the
						// batch go on.
						Error(50000, 16, ex.Message);
						Done(DoneError, 0, 0);
						return false;
					}
				}
				if (columns.Count == 0)
				{
					Done(DoneMore | DoneCount, 0, Math.Max(affected, 0));
					return true;
				}
				ColumnMetadata(columns);
				foreach (object[] row in rows)
					Row(columns, row);
				Done(DoneMore | DoneCount, 0xC1, rows.Count);
				return true;
			}

			// SQLite's declared type (or, where it has none, the value's type) names the column's type.
			static Column ColumnOf(string name, string declared, Type type)
			{
				string decl = (declared == "" ? type.Name : declared).ToLowerInvariant();
				Column column = new Column { Name = name, Type = ColumnType.NVarChar };
				Match scale = Regex.Match(decl, @",\s*(\d+)\s*\)");
				if (decl.Contains("int")) column.Type = ColumnType.Int;
				else if (decl.Contains("real") || decl.Contains("floa") || decl.Contains("doub")) column.Type = ColumnType.Float;
				else if (decl.Contains("dec") || decl.Contains("numeric"))
				{
					column.Type = ColumnType.Decimal;
					column.Scale = scale.Success ? int.Parse(scale.Groups[1].Value) : 0;
				}
				else if (decl.Contains("date") || decl.Contains("time")) column.Type = ColumnType.DateTime;
				return column;
			}

			void ColumnMetadata(List<Column> columns)
			{
				writer.Write((byte)0x81);
				writer.Write((ushort)columns.Count);
				foreach (Column column in columns)
				{
					writer.Write(0);                    // user type
					writer.Write((ushort)0x0001);       // nullable
					switch (column.Type)
					{
						case ColumnType.Int: writer.Write(new byte[] { 0x26, 4 }); break;
						case ColumnType.Float: writer.Write(new byte[] { 0x6D, 8 }); break;
						// Every decimal column is described with precision 38, whatever its
						// declared precision; SQL Server sends the column's own precision.
						case ColumnType.Decimal: writer.Write(new byte[] { 0x6A, 17, 38, (byte)column.Scale }); break;
						case ColumnType.DateTime: writer.Write(new byte[] { 0x6F, 8 }); break;
						default:
							writer.Write((byte)0xE7);
							writer.Write((ushort)8000);
							writer.Write(Collation);
							break;
					}
					BVarChar(column.Name);
				}
			}

			void Row(List<Column> columns, object[] row)
			{
				writer.Write((byte)0xD1);
				for (int i = 0; i < columns.Count; i++)
				{
					object value = row[i];
					if (value == null)
					{
						if (columns[i].Type == ColumnType.NVarChar) writer.Write((ushort)0xFFFF);
						else writer.Write((byte)0);
						continue;
					}
					switch (columns[i].Type)
					{
						case ColumnType.Int:
							writer.Write((byte)4);
							writer.Write(Convert.ToInt32(value));
							break;
						case ColumnType.Float:
							writer.Write((byte)8);
							writer.Write(Convert.ToDouble(value));
							break;
						case ColumnType.Decimal:
							// sign, then the value times 10^scale as a 128-bit integer
							decimal number = Convert.ToDecimal(value);
							decimal magnitude = decimal.Truncate(Math.Abs(decimal.Round(number, columns[i].Scale)) * (decimal)Math.Pow(10, columns[i].Scale));
							int[] bits = decimal.GetBits(magnitude);
							writer.Write((byte)17);
							writer.Write((byte)(number < 0 ? 0 : 1));
							writer.Write(bits[0]);
							writer.Write(bits[1]);
							writer.Write(bits[2]);
							writer.Write(0);
							break;
						case ColumnType.DateTime:
							// days since 1900-01-01, then three-hundredths of a second since midnight
							DateTime date = Convert.ToDateTime(value);
							writer.Write((byte)8);
							writer.Write((date.Date - new DateTime(1900, 1, 1)).Days);
							writer.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
							break;
						default:
							string text = Convert.ToString(value);
							writer.Write((ushort)(text.Length * 2));
							writer.Write(Encoding.Unicode.GetBytes(text));
							break;
					}
				}
			}

			void EnvChange(byte type, string newValue, string oldValue)
			{
				writer.Write((byte)0xE3);
				writer.Write((ushort)(3 + (newValue.Length + oldValue.Length) * 2));
				writer.Write(type);
				BVarChar(newValue);
				BVarChar(oldValue);
			}

			void Error(int number, byte severity, string message)
			{
				string server = "(LOCAL)";
				writer.Write((byte)0xAA);
				writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
				writer.Write(number);
				writer.Write((byte)1);
				writer.Write(severity);
				writer.Write((ushort)message.Length);
				writer.Write(Encoding.Unicode.GetBytes(message));
				BVarChar(server);
				BVarChar("");
				writer.Write(1);
			}

			void Done(ushort status, ushort command, long rows)
			{
				writer.Write((byte)0xFD);
				writer.Write(status);
				writer.Write(command);
				writer.Write(rows);
			}

			void BVarChar(string text)
			{
				writer.Write((byte)text.Length);
				writer.Write(Encoding.Unicode.GetBytes(text));
			}
		}
	}
}
