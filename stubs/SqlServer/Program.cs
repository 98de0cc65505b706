// Stand-in for SQL Server (none runs on these machines). It listens on 127.0.0.1 at the port it is
// given and speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses: PRELOGIN (no
// encryption), LOGIN7 (one SQL login), SQLBatch and ATTENTION. Each database is a SQLite file in
// the data folder, and each batch runs on SQLite with the few T-SQL accommodations the module's SQL
// needs.
//
// Usage: SqlServer PORT DATA_FOLDER USER PASSWORD [DATABASE=FILE.sql ...]
// The DATABASE=FILE.sql pairs load T-SQL files (statements split on GO lines) at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

static class Program
{
	internal static string carpeta, usuario, password;
	// One batch runs at a time: a waiting batch starts as soon as the one before ends, where SQLite
	// would make a second writer sleep and retry.
	internal static readonly object turno = new object();

	static void Main(string[] args)
	{
		int puerto = int.Parse(args[0]);
		carpeta = args[1];
		usuario = args[2];
		password = args[3];
		Directory.CreateDirectory(carpeta);
		for (int i = 4; i < args.Length; i++)
		{
			int igual = args[i].IndexOf('=');
			using (SqliteConnection cnn = abre(args[i].Substring(0, igual), true))
			{
				foreach (string lote in Regex.Split(File.ReadAllText(args[i].Substring(igual + 1)), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
				{
					if (lote.Trim() == "") continue;
					SqliteCommand cmd = cnn.CreateCommand();
					cmd.CommandText = traduce(lote, cnn);
					cmd.ExecuteNonQuery();
				}
			}
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, puerto);
		listener.Start();
		Console.WriteLine("SqlServer stand-in listening on 127.0.0.1," + puerto);
		while (true)
		{
			TcpClient cliente = listener.AcceptTcpClient();
			new Thread(() => new Sesion(cliente.GetStream()).atiende()) { IsBackground = true }.Start();
		}
	}

	internal static SqliteConnection abre(string bd, bool crear)
	{
		string archivo = Path.Combine(carpeta, bd + ".db");
		if (!crear && !File.Exists(archivo)) return null;
		SqliteConnection cnn = new SqliteConnection("Data Source=" + archivo);
		cnn.Open();
		return cnn;
	}

	/// <summary>
	/// T-SQL to SQLite: "SELECT [DISTINCT] TOP (n) ..." gets "LIMIT n" (a TOP before DISTINCT is
	/// left, and fails, as in SQL Server), IDENTITY(1,1) goes (an INTEGER PRIMARY KEY numbers
	/// itself), SCOPE_IDENTITY() is last_insert_rowid(), and 'true'/'false' compared with a BIT
	/// column become 1/0.
	/// </summary>
	internal static string traduce(string sql, SqliteConnection cnn)
	{
		const string TOP = @"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(\s*(\d+)\s*\)(?!\s*DISTINCT\b)";
		Match top = Regex.Match(sql, TOP, RegexOptions.IgnoreCase);
		if (top.Success)
			sql = Regex.Replace(sql, TOP, "SELECT$1", RegexOptions.IgnoreCase).TrimEnd(' ', ';', '\r', '\n') + " LIMIT " + top.Groups[2].Value;
		sql = Regex.Replace(sql, @"\bIDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "", RegexOptions.IgnoreCase);
		sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
		return Regex.Replace(sql, @"([\w\.]+)(\s*(?:=|<>)\s*)'(true|false)'", m =>
		{
			string[] partes = m.Groups[1].Value.Split('.');
			if (!esBit(cnn, partes.Length > 1 ? partes[0] : null, partes[partes.Length - 1])) return m.Value;
			return m.Groups[1].Value + m.Groups[2].Value + (m.Groups[3].Value.ToLower() == "true" ? "1" : "0");
		}, RegexOptions.IgnoreCase);
	}

	static bool esBit(SqliteConnection cnn, string tabla, string campo)
	{
		SqliteCommand cmd = cnn.CreateCommand();
		cmd.CommandText = "SELECT count(*) FROM sqlite_master m, pragma_table_info(m.name) c WHERE m.type = 'table' AND upper(c.type) = 'BIT' AND c.name = $campo AND ($tabla IS NULL OR m.name = $tabla COLLATE NOCASE)";
		cmd.Parameters.AddWithValue("$campo", campo);
		cmd.Parameters.AddWithValue("$tabla", (object)tabla ?? DBNull.Value);
		return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
	}
}

/// <summary>
/// One client connection: reads TDS messages and answers each with one tabular response.
/// </summary>
class Sesion
{
	const int TAMANO_PAQUETE = 4096;
	readonly Stream red;
	SqliteConnection cnn;

	public Sesion(Stream aRed) { red = aRed; }

	public void atiende()
	{
		try
		{
			while (true)
			{
				byte tipo;
				byte[] mensaje = leeMensaje(out tipo);
				if (mensaje == null) break;
				MemoryStream r = new MemoryStream();
				if (tipo == 0x12) preLogin(r);
				else if (tipo == 0x10) { if (!login(mensaje, r)) { envia(r); break; } }
				else if (tipo == 0x01) lock (Program.turno) lote(mensaje, r);
				else if (tipo == 0x06) done(r, 0x20, 0, 0);
				else { error(r, 50000, 16, "Tipo de mensaje TDS no soportado: " + tipo); done(r, 0x02, 0, 0); }
				envia(r);
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		finally
		{
			if (cnn != null) cnn.Dispose();
			red.Dispose();
		}
	}

	byte[] leeMensaje(out byte tipo)
	{
		MemoryStream datos = new MemoryStream();
		byte[] cabecera = new byte[8];
		tipo = 0;
		while (true)
		{
			if (!lee(cabecera, 8)) return null;
			tipo = cabecera[0];
			byte[] cuerpo = new byte[((cabecera[2] << 8) | cabecera[3]) - 8];
			if (!lee(cuerpo, cuerpo.Length)) return null;
			datos.Write(cuerpo, 0, cuerpo.Length);
			if ((cabecera[1] & 0x01) != 0) return datos.ToArray();
		}
	}

	bool lee(byte[] b, int n)
	{
		int leidos = 0;
		while (leidos < n)
		{
			int k = red.Read(b, leidos, n - leidos);
			if (k <= 0) return false;
			leidos += k;
		}
		return true;
	}

	void envia(MemoryStream r)
	{
		byte[] datos = r.ToArray();
		int pos = 0, id = 1;
		do
		{
			int n = Math.Min(TAMANO_PAQUETE - 8, datos.Length - pos);
			byte[] paquete = new byte[n + 8];
			paquete[0] = 0x04;
			paquete[1] = (byte)(pos + n >= datos.Length ? 0x01 : 0x00);
			paquete[2] = (byte)((n + 8) >> 8);
			paquete[3] = (byte)(n + 8);
			paquete[6] = (byte)id++;
			Array.Copy(datos, pos, paquete, 8, n);
			red.Write(paquete, 0, paquete.Length);
			pos += n;
		} while (pos < datos.Length);
		red.Flush();
	}

	static void preLogin(MemoryStream r)
	{
		// VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS, terminator.
		byte[][] opciones = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
		int pos = opciones.Length * 5 + 1;
		for (int i = 0; i < opciones.Length; i++)
		{
			r.WriteByte((byte)i);
			escribeBE(r, pos);
			escribeBE(r, opciones[i].Length);
			pos += opciones[i].Length;
		}
		r.WriteByte(0xFF);
		foreach (byte[] o in opciones) r.Write(o, 0, o.Length);
	}

	bool login(byte[] m, MemoryStream r)
	{
		string user = cadena(m, 40, false), pass = cadena(m, 44, true), bd = cadena(m, 68, false);
		if (user != Program.usuario || pass != Program.password)
		{
			error(r, 18456, 14, "Login failed for user '" + user + "'.");
			done(r, 0x02, 0, 0);
			return false;
		}
		cnn = Program.abre(bd, false);
		if (cnn == null)
		{
			error(r, 4060, 11, "Cannot open database \"" + bd + "\" requested by the login. The login failed.");
			done(r, 0x02, 0, 0);
			return false;
		}
		envChange(r, 1, texto(bd), texto("master"));
		envChange(r, 4, texto(TAMANO_PAQUETE.ToString()), texto("4096"));
		envChange(r, 7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
		MemoryStream ack = new MemoryStream();
		ack.WriteByte(1);
		ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }, 0, 4);
		byte[] nombre = texto("Microsoft SQL Server");
		ack.Write(nombre, 0, nombre.Length);
		ack.Write(new byte[] { 16, 0, 0, 0 }, 0, 4);
		token(r, 0xAD, ack.ToArray());
		done(r, 0, 0, 0);
		return true;
	}

	/// <summary>
	/// A LOGIN7 string at the offset/length pair at position p; the password is unscrambled.
	/// </summary>
	static string cadena(byte[] m, int p, bool esPassword)
	{
		int inicio = BitConverter.ToUInt16(m, p), largo = BitConverter.ToUInt16(m, p + 2) * 2;
		byte[] b = new byte[largo];
		Array.Copy(m, inicio, b, 0, largo);
		if (esPassword)
		{
			for (int i = 0; i < b.Length; i++)
			{
				int x = b[i] ^ 0xA5;
				b[i] = (byte)(((x << 4) | (x >> 4)) & 0xFF);
			}
		}
		return Encoding.Unicode.GetString(b);
	}

	void lote(byte[] m, MemoryStream r)
	{
		int cabeceras = BitConverter.ToInt32(m, 0);
		string sql = Encoding.Unicode.GetString(m, cabeceras, m.Length - cabeceras);
		SqliteDataReader dr = null;
		bool enviandoFilas = false;
		try
		{
			SqliteCommand cmd = cnn.CreateCommand();
			cmd.CommandText = Program.traduce(sql, cnn);
			dr = cmd.ExecuteReader();
			if (dr.FieldCount == 0)
			{
				dr.Dispose();
				// As SQL Server does, only INSERT, UPDATE and DELETE give a row count.
				bool dml = Regex.IsMatch(sql, @"^\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);
				done(r, dml ? 0x10 : 0, 0, dml ? dr.RecordsAffected : 0);
				return;
			}
			// INSERT, UPDATE or DELETE statements before the result set give their row count first.
			if (dr.RecordsAffected > 0) done(r, 0x11, 0, dr.RecordsAffected);
			bool hay = dr.Read();
			string[] tipos = new string[dr.FieldCount];
			MemoryStream meta = new MemoryStream();
			escribeLE(meta, dr.FieldCount, 2);
			for (int i = 0; i < dr.FieldCount; i++)
			{
				tipos[i] = tipoSql(dr.GetDataTypeName(i), hay ? dr.GetValue(i) : null);
				columna(meta, tipos[i], dr.GetName(i));
			}
			r.WriteByte(0x81);
			byte[] bm = meta.ToArray();
			r.Write(bm, 0, bm.Length);
			enviandoFilas = true;
			long filas = 0;
			while (hay)
			{
				MemoryStream fila = new MemoryStream();
				for (int i = 0; i < tipos.Length; i++) valor(fila, tipos[i], dr.GetValue(i));
				r.WriteByte(0xD1);
				fila.WriteTo(r);
				filas++;
				hay = dr.Read();
			}
			done(r, 0x10, 0xC1, filas);
		}
		catch (Exception e)
		{
			// The rows already written stay: the client reads them, then the error.
			error(r, 50000, 16, e.Message);
			done(r, 0x02, 0, 0);
		}
		finally
		{
			if (dr != null) dr.Dispose();
		}
	}

	/// <summary>
	/// The SQL Server type sent for a column, from its SQLite declared type, or for an expression
	/// from its first value.
	/// </summary>
	static string tipoSql(string declarado, object primero)
	{
		string t = (declarado ?? "").ToUpperInvariant();
		int p = t.IndexOf('(');
		if (p >= 0) t = t.Substring(0, p).Trim();
		if (t == "INTEGER" && primero is long && ((long)primero > int.MaxValue || (long)primero < int.MinValue)) return "bigint";
		switch (t)
		{
			case "INT": case "INTEGER": case "SMALLINT": case "TINYINT": return "int";
			case "BIGINT": return "bigint";
			case "BIT": return "bit";
			case "DATETIME": case "DATE": case "SMALLDATETIME": return "datetime";
			case "TEXT": return primero is string || primero == null || primero is DBNull ? "text" : tipoSql(null, primero);
			case "FLOAT": case "REAL": case "DECIMAL": case "NUMERIC": case "MONEY": return "float";
		}
		if (primero is long) return "int";
		if (primero is double) return "float";
		return "nvarchar";
	}

	static readonly byte[] COLACION = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

	static void columna(MemoryStream m, string tipo, string nombre)
	{
		escribeLE(m, 0, 4);
		escribeLE(m, 0x0009, 2);
		switch (tipo)
		{
			case "int": m.WriteByte(0x26); m.WriteByte(4); break;
			case "bigint": m.WriteByte(0x26); m.WriteByte(8); break;
			case "bit": m.WriteByte(0x68); m.WriteByte(1); break;
			case "datetime": m.WriteByte(0x6F); m.WriteByte(8); break;
			case "float": m.WriteByte(0x6D); m.WriteByte(8); break;
			case "text":
				m.WriteByte(0x23);
				escribeLE(m, int.MaxValue, 4);
				m.Write(COLACION, 0, 5);
				m.WriteByte(0);
				break;
			default:
				m.WriteByte(0xE7);
				escribeLE(m, 8000, 2);
				m.Write(COLACION, 0, 5);
				break;
		}
		byte[] n = texto(nombre);
		m.Write(n, 0, n.Length);
	}

	static void valor(MemoryStream m, string tipo, object v)
	{
		bool nulo = v == null || v is DBNull;
		switch (tipo)
		{
			case "int":
			case "bigint":
				int largo = tipo == "int" ? 4 : 8;
				m.WriteByte((byte)(nulo ? 0 : largo));
				if (!nulo) escribeLE(m, Convert.ToInt64(v, CultureInfo.InvariantCulture), largo);
				break;
			case "bit":
				m.WriteByte((byte)(nulo ? 0 : 1));
				if (!nulo) m.WriteByte((byte)(Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0));
				break;
			case "float":
				m.WriteByte((byte)(nulo ? 0 : 8));
				if (!nulo) m.Write(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture)), 0, 8);
				break;
			case "datetime":
				m.WriteByte((byte)(nulo ? 0 : 8));
				if (nulo) break;
				// Kept as text yyyyMMdd or yyyyMMdd HH:mm:ss, the format frmFiltros compares with.
				DateTime f = DateTime.ParseExact(Convert.ToString(v, CultureInfo.InvariantCulture),
					new[] { "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
				escribeLE(m, (f.Date - new DateTime(1900, 1, 1)).Days, 4);
				escribeLE(m, (long)(f.TimeOfDay.TotalMilliseconds * 300 / 1000), 4);
				break;
			case "text":
				if (nulo) { m.WriteByte(0); break; }
				m.WriteByte(16);
				m.Write(new byte[24], 0, 24);
				byte[] t = Encoding.Latin1.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
				escribeLE(m, t.Length, 4);
				m.Write(t, 0, t.Length);
				break;
			default:
				if (nulo) { escribeLE(m, 0xFFFF, 2); break; }
				byte[] s = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
				escribeLE(m, s.Length, 2);
				m.Write(s, 0, s.Length);
				break;
		}
	}

	static void envChange(MemoryStream r, byte tipo, byte[] nuevo, byte[] viejo)
	{
		byte[] d = new byte[1 + nuevo.Length + viejo.Length];
		d[0] = tipo;
		nuevo.CopyTo(d, 1);
		viejo.CopyTo(d, 1 + nuevo.Length);
		token(r, 0xE3, d);
	}

	static void error(MemoryStream r, int numero, byte clase, string mensaje)
	{
		MemoryStream e = new MemoryStream();
		escribeLE(e, numero, 4);
		e.WriteByte(1);
		e.WriteByte(clase);
		byte[] msg = Encoding.Unicode.GetBytes(mensaje);
		escribeLE(e, mensaje.Length, 2);
		e.Write(msg, 0, msg.Length);
		byte[] servidor = texto("localhost");
		e.Write(servidor, 0, servidor.Length);
		e.WriteByte(0);
		escribeLE(e, 1, 4);
		token(r, 0xAA, e.ToArray());
	}

	static void done(MemoryStream r, int estado, int comando, long filas)
	{
		r.WriteByte(0xFD);
		escribeLE(r, estado, 2);
		escribeLE(r, comando, 2);
		escribeLE(r, filas, 8);
	}

	static void token(MemoryStream r, byte tipo, byte[] d)
	{
		r.WriteByte(tipo);
		escribeLE(r, d.Length, 2);
		r.Write(d, 0, d.Length);
	}

	/// <summary>
	/// B_VARCHAR: a length in characters, then UCS-2.
	/// </summary>
	static byte[] texto(string s)
	{
		byte[] b = new byte[1 + s.Length * 2];
		b[0] = (byte)s.Length;
		Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
		return b;
	}

	static void escribeLE(Stream s, long v, int bytes)
	{
		for (int i = 0; i < bytes; i++) s.WriteByte((byte)(v >> (8 * i)));
	}

	static void escribeBE(Stream s, int v)
	{
		s.WriteByte((byte)(v >> 8));
		s.WriteByte((byte)v);
	}
}
