using System;
using System.Data.SqlClient;


namespace Vistas
{
	/// <summary>
	/// A pooled SqlConnection. cerrar hands it back to its pool; the connection itself stays open
	/// until PoolConexiones.cerrarPools.
	/// </summary>
	public class Conexion
	{
		private SqlConnection conexion;
		private SqlDataReader reader;
		internal bool libre;

		internal Conexion(string aConnString)
		{
			conexion = new SqlConnection(aConnString);
			conexion.Open();
		}

		/// <summary>
		/// A Conexion handed back with an open reader is not handed out again until the reader is
		/// closed, so cerrar never breaks a reader already handed out.
		/// </summary>
		internal bool disponible
		{
			get { return libre && (reader == null || reader.IsClosed) && conexion.State == System.Data.ConnectionState.Open; }
		}

		public SqlDataReader ejecutaQuery(string aQuery)
		{
			SqlCommand cmd = new SqlCommand(aQuery, conexion);
			reader = cmd.ExecuteReader();
			return reader;
		}

		public int executeNonQuery(string aQuery)
		{
			SqlCommand cmd = new SqlCommand(aQuery, conexion);
			return cmd.ExecuteNonQuery();
		}

		public void cerrar()
		{
			libre = true;
		}

		internal void destruir()
		{
			conexion.Close();
		}
	}
}
