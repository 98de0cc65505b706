using System;
using System.Collections.Generic;


namespace Vistas
{
	/// <summary>
	/// Keeps one pool of Conexion per connection string.
	/// </summary>
	public class PoolConexiones
	{
		private static Dictionary<string, List<Conexion>> pools = new Dictionary<string, List<Conexion>>();

		/// <summary>
		/// Hands a free Conexion of the pool for aConnString, or opens a new one. Throws when the
		/// connection can't be opened.
		/// </summary>
		public static Conexion getConexion(string aConnString)
		{
			string llave = aConnString ?? "";
			List<Conexion> pool;
			lock (pools)
			{
				if (!pools.TryGetValue(llave, out pool))
				{
					pool = new List<Conexion>();
					pools.Add(llave, pool);
				}
				foreach (Conexion c in pool)
				{
					if (c.disponible)
					{
						c.libre = false;
						return c;
					}
				}
			}
			Conexion nueva = new Conexion(aConnString);
			lock (pools)
			{
				pool.Add(nueva);
			}
			return nueva;
		}

		public static void cerrarPools()
		{
			lock (pools)
			{
				foreach (List<Conexion> pool in pools.Values)
				{
					foreach (Conexion c in pool)
					{
						c.destruir();
					}
				}
				pools.Clear();
			}
		}
	}
}
