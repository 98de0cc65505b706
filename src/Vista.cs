/*
 * Represents a stored view, a name and an SQL text with a numeric id, and writes it to a
 * caller-named table through a Sesion.
 */
using System;


namespace Vistas
{
    public class Vista
    {
		public int id;
        public string nombre;
        public string sentenciaSQL;

        public Vista() 
		{
			id = 0;
            nombre = sentenciaSQL = "";
        }

        public Vista(string aNombre, string aSentenciaSQL) 
		{
			nombre = aNombre;
            sentenciaSQL = aSentenciaSQL;
        }

		public Vista(int aId, string aNombre, string aSentenciaSQL) 
		{
			id = aId;
			nombre = aNombre;
            sentenciaSQL = aSentenciaSQL;
        }

		public int update(Sesion s, string aTabla)
		{
			// Return codes: -2 no session, -3 empty table name, -4 no positive id; otherwise the
			// affected-row count from executeNonQuery.
			if(s == null) return -2;
			if(aTabla == "") return -3;
			if(id <= 0) return -4;

			// Single quotes are doubled so a name such as it's is sent as 'it''s' inside the
			// literal.
			string query = "UPDATE " + aTabla + " SET nombre = '" + (nombre ?? "").Replace("'", "''") + "', sentenciaSQL = '" + 
							   sentenciaSQL.Replace("'", "''") + "' WHERE id = " + 
									id.ToString();

			return s.executeNonQuery(query);
		}

		public int insert(Sesion s, string aTabla)
		{
			if(s == null) return -2;
			if(aTabla == "") return -3;

			string query = "INSERT INTO " + aTabla + "(nombre, sentenciaSQL) VALUES " +
										"( '" + (nombre ?? "").Replace("'", "''") + "', '" + 
										sentenciaSQL.Replace("'", "''") + "'); " +
										"SELECT CAST(SCOPE_IDENTITY() AS int)";
			int res = -1;
			System.Data.SqlClient.SqlDataReader r;
			try
			{
				r = s.ejecutaQuery(query);
			}
			catch(Exception ex)
			{
				if(frmVistas.log.IsErrorEnabled) frmVistas.log.Error("insert", ex);
				return res;
			}
				
			// The id is read back in the same batch as the insert, so a row that another session
			// inserts meanwhile is never taken for this one. A failed read leaves id unchanged.
			if(r != null)
			{
				try
				{
					if(r.Read())
					{
						try
						{
							id = r.GetInt32(0);
						}
						catch(Exception){}
					}
				}
				finally
				{
					r.Close();
				}
				// RecordsAffected is read after Close, when the reader reports the count for the
				// whole batch; res stays -1 when ejecutaQuery returned null.
				res = r.RecordsAffected;
			}
			return res;
		}

        public int delete(Sesion s, string aTabla)
		{
			if(s == null) return -2;
			if(aTabla == "") return -3;
			if(id <= 0) return -4;

			// Deletion only clears the activa flag; the row stays in the table.
			string query = "UPDATE " + aTabla + " SET activa = 0 WHERE id = " + id.ToString();

			return s.executeNonQuery(query);
		}


    }
}
