/*
 * Holds the connection settings for one database and runs SQL through them. A set method checks
 * its arguments, records database and server, and stores a connection string under the key
 * stringConexion in a case-insensitive property bag. executeNonQuery and ejecutaQuery read that
 * string back, take a Conexion from PoolConexiones and close it after each query. If no set method
 * has stored a string, getConnectionString returns null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlClient;
using log4net;
using System.Runtime.InteropServices;


namespace Vistas
{

	[Guid("8BE9CF3F-E54D-43f4-87A0-75CDF3CF41F7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISesion
	{
		[DispId(1)]
		void setEmpresa(string aNombreBD);
		[DispId(2)]
		void setEmpresaServidor(string aNombreBD, string aServidor);
		[DispId(7)]
		void setEmpresaServidorUsuario(string aNombreBD, string aNombreUsuario, string aPassword,
										string aServidor);
		[DispId(8)]
		void setSesionUsuario(string aNombreBD, string aServidor, string aUsuario, string aPassword);
	}

	[Guid("D25BFEFB-7468-426e-8B0A-C58686BF76E3"), ClassInterface(ClassInterfaceType.None),
	ProgId("Sesion")]
	public class Sesion : ISesion
	{
		private string gBdd;
		private string gServidor;
		private string gUsuario;
		private string gPass;
		/// <summary>
		/// Property bag keyed by upper-cased identifiers, so put and get treat keys
		/// case-insensitively; it carries the connection string and any other values callers add.
		/// </summary>
		protected Hashtable objetos = new Hashtable();

		public Sesion()
		{
			// The set methods write to frmVistas.log without a null check, so the shared logger
			// must exist before any of them is called.
			if(frmVistas.log == null)
			{
				frmVistas.initLog();
			}
			bdd = "";
			servidor = "";
			usuario = "";
			pass = "";
		}

		public string bdd
		{
			get{ return gBdd;  }
			set{ gBdd = value; }
		}

		public string servidor
		{
			get{ return gServidor;  }
			set{ gServidor = value; }
		}

		public string usuario
		{
			get{ return gUsuario;  }
			set{ gUsuario = value; }
		}

		public string pass
		{
			get{ return gPass;  }
			set{ gPass = value; }
		}

		public void setEmpresa(string aNombreBD)
		{
			// An empty name leaves the session unchanged, keeping any connection string already
			// stored.
			if(aNombreBD == "") return;

			gBdd = aNombreBD;
			gServidor = "localhost";

			string str = "database= " + aNombreBD + ";" + "server = localhost" + ";" + 
						 "Integrated Security= True";

			this.put("stringConexion", str);
		}

		public void setEmpresaServidor(string aNombreBD, string aServidor)
		{
			if(aNombreBD == "") return;
			if(aServidor == "") return;

			if(frmVistas.log.IsDebugEnabled)
				frmVistas.log.Debug("Iniciando sesion en " + aServidor + "\\" + aNombreBD );

			gBdd = aNombreBD;
			gServidor = aServidor;

			string str = "database= " + aNombreBD + ";" + "server = " + aServidor + ";" + 
						 "Integrated Security= True";
			this.put("stringConexion", str);
		}

		// Para Conexion tipo server establecido o por TCIP
		public void setEmpresaServidorUsuario(string aNombreBD, string aNombreUsuario, string aPassword, string aServidor)
		{
			if(aNombreBD == null || aServidor == null) return;
			if(aNombreBD == "" || aServidor == "") return;

			if(frmVistas.log.IsDebugEnabled)
				frmVistas.log.Debug("Iniciando sesion en " + aServidor + "\\" + aNombreBD + " con usuario '" + 
									aNombreUsuario + "'");

			gBdd = aNombreBD;
			gServidor = aServidor;

			string str = "";
			// Without a user name the connection uses Windows integrated security and the stored
			// user and password keep their earlier values; with one, SQL Server login credentials
			// go into the string.
			if(aNombreUsuario == null || aNombreUsuario == "")
			{
				str = "database= " + aNombreBD + ";" + "server = " + aServidor + ";" + 
					  "Integrated Security= True";
			}
			else
			{
				gUsuario = aNombreUsuario;
				gPass = aPassword;
				str = "database= " + aNombreBD + ";" + "server = " + aServidor + ";" + 
					  "Uid = " + aNombreUsuario + " ;" + "Pwd=" + aPassword + ";";
			}
			this.put("stringConexion", str);
		}

		// Para Conexion tipo server establecido o por TCIP
		public void setSesionUsuario(string aNombreBD, string aServidor,
									  string aUsuario, string aPassword)
		{
			// Same result as setEmpresaServidorUsuario, with the server placed before the user
			// name in the argument list.
			if(aNombreBD == null || aServidor == null) return;
			if(aNombreBD == "" || aServidor == "") return;

			if(frmVistas.log.IsDebugEnabled)
				frmVistas.log.Debug("Iniciando sesion en " + aServidor + "\\" + aNombreBD + " con usuario '" + 
									aUsuario + "'");
			gBdd = aNombreBD;
			gServidor = aServidor;

			string str = "";
			if(aUsuario == null || aUsuario == "")
			{
				str = "database= " + aNombreBD + ";" + "server = " + aServidor + ";" + 
					"Integrated Security= True";
			}
			else
			{
				gUsuario = aUsuario;
				gPass = aPassword;
				str = "database= " + aNombreBD + ";" + "server = " + aServidor + ";" + 
					"Uid = " + aUsuario + " ;" + "Pwd=" + aPassword + ";";	
			}
			this.put("stringConexion", str);
		}

		public void put(string aIdentificador, object aValor)
		{
			// Keys are upper-cased on both store and lookup, so put("stringConexion", x) and
			// get("STRINGCONEXION") reach the same entry; a second put with the same key replaces
			// the value.
			if(!objetos.ContainsKey(aIdentificador.ToUpper()))
			{
				objetos.Add(aIdentificador.ToUpper(), aValor);
			}
			else
			{
				objetos[aIdentificador.ToUpper()] = aValor;
			}
		}

		public Object get(string aIdentificador)
		{
			// Returns null for a key never stored.
			return objetos[aIdentificador.ToUpper()];
		}

		public string getConnectionString()
		{
			return (string)this.get("stringConexion");
		}

		public int executeNonQuery(string aQuery)
		{
			// Returns 0 for an empty query without touching the database, -1 when no connection
			// can be obtained or the query throws, and otherwise the count reported by the
			// connection; errors are logged, not rethrown.
			if(aQuery == "") return 0;

			int filasAfectadas = -1;
			Conexion cnn;
			
			try
			{
				cnn = PoolConexiones.getConexion(this.getConnectionString());
			}
			catch(Exception ex)
			{
				if(frmVistas.log.IsErrorEnabled) frmVistas.log.Error("executeNonQuery getConexion", ex);
				return filasAfectadas;
			}
			try
			{
				filasAfectadas = cnn.executeNonQuery(aQuery);
			}
			catch(Exception ex)
			{
				if(frmVistas.log.IsErrorEnabled) frmVistas.log.Error("executeNonQuery", ex);
			}
			finally
			{
				// Runs whether or not the query succeeded, so the connection is released on both
				// paths.
				cnn.cerrar();
			}
			return filasAfectadas;
		}

		public SqlDataReader ejecutaQuery(string aQuery)
		{
			// Returns null for an empty query or when no connection can be obtained; an exception
			// thrown by the query itself is not caught here and reaches the caller after the
			// connection is closed.
			if(aQuery == "") return null;

			Conexion cnn;
			
			try
			{
				cnn = PoolConexiones.getConexion(this.getConnectionString());
			}
			catch(Exception ex)
			{
				if(frmVistas.log.IsErrorEnabled) frmVistas.log.Error("ejecutaQuery", ex);
				return null;
			}
			// The connection goes back to its pool once the query has run; it is not handed out
			// again until the returned reader is closed.
			try
			{
				return cnn.ejecutaQuery(aQuery);
			}
			finally
			{
				cnn.cerrar();
			}
		}

	}
}
