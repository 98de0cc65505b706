/*
 * Checks how Sesion builds its connection string from its set methods, then runs executeNonQuery
 * and ejecutaQuery against a live database, including what they return when no connection can be
 * opened.
 */
using System;
using System.Data.SqlClient;
using Vistas;
using Xunit;

public class SesionTests
{
	[Fact]
	public void cadenaDeConexion_reglasDeLosSet()
	{
		Sesion s = new Sesion();
		s.setEmpresaServidorUsuario("", "u", "p", "srv");
		s.setSesionUsuario("bd", "", "u", "p");
		// An empty database in one call and an empty server in the other leave no connection
		// string at all.
		Assert.Null(s.getConnectionString());

		s.setEmpresaServidorUsuario("bd", "", "", "srv");
		// An empty user switches to integrated security.
		Assert.Equal("database= bd;server = srv;Integrated Security= True", s.getConnectionString());

		s.setSesionUsuario("bd2", "srv2", "u", "p");
		Assert.Equal("database= bd2;server = srv2;Uid = u ;Pwd=p;", s.getConnectionString());
		s.setEmpresaServidor("", "srv3");
		s.setEmpresaServidorUsuario("bd3", "u", "p", "");
		// Calls with an empty database or server change nothing, so the string still names bd2 and
		// srv2.
		Assert.Equal("database= bd2;server = srv2;Uid = u ;Pwd=p;", s.getConnectionString());
		Assert.Equal("u", s.usuario);

		// Null credentials go back to integrated security, and setEmpresa alone falls back to
		// localhost.
		s.setSesionUsuario("bd4", "srv4", null, null);
		Assert.Equal("database= bd4;server = srv4;Integrated Security= True", s.getConnectionString());
		s.setEmpresa("bd5");
		Assert.Equal("database= bd5;server = localhost;Integrated Security= True", s.getConnectionString());
		Assert.Equal("localhost", s.servidor);
	}

	[Fact]
	public void executeNonQueryYEjecutaQuery_contraElServidor()
	{
		Sesion s = Ui.sesion("pruebas");
		s.executeNonQuery("CREATE TABLE sesionprueba (id INT, nombre VARCHAR(20))");
		Assert.Equal(2, s.executeNonQuery("INSERT INTO sesionprueba (id, nombre) VALUES (1, 'uno'), (2, 'dos')"));
		// An empty command gives 0 and an empty query gives null, without an exception.
		Assert.Equal(0, s.executeNonQuery(""));

		SqlDataReader r = s.ejecutaQuery("SELECT id, nombre FROM sesionprueba WHERE id = 2");
		Assert.True(r.Read());
		Assert.Equal(2, r.GetInt32(0));
		Assert.Equal("dos", r.GetString(1));
		Assert.False(r.Read());
		r.Close();
		Assert.Null(s.ejecutaQuery(""));
	}

	[Theory]
	[InlineData("pruebas", "incorrecta")]
	[InlineData("noexiste", null)]
	public void sinConexion_getConexionLanzaYSesionDevuelveMenosUno(string bd, string password)
	{
		Sesion s = new Sesion();
		s.setSesionUsuario(bd, Ui.servidor, Ui.usuario, password ?? Ui.password);

		// getConexion throws on a wrong password or a missing database, while the Sesion methods
		// return -1 and null.
		Assert.Throws<SqlException>(() => PoolConexiones.getConexion(s.getConnectionString()));
		Assert.Equal(-1, s.executeNonQuery("DELETE FROM nom10036"));
		Assert.Null(s.ejecutaQuery("SELECT * FROM nom10036"));
	}
}
