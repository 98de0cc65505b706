/*
 * Tests Vista's insert, update and delete against table nom10036 of the "pruebas" database,
 * reading rows back through fila to compare the stored columns. It also checks that concurrent
 * inserts from separate sessions each get their own row's id, and that a missing session, an empty
 * table name, a missing id or an unknown table each give their own return code.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Vistas;
using Xunit;

public class VistaTests
{
	/// <summary>
	/// Returns name, SQL and active flag of row id, failing the test if no row exists, and closes
	/// the reader in every case.
	/// </summary>
	static object[] fila(Sesion s, int id)
	{
		SqlDataReader r = s.ejecutaQuery("SELECT nombre, sentenciaSQL, activa FROM nom10036 WHERE id = " + id);
		try
		{
			Assert.True(r.Read());
			return new object[] { r.GetValue(0), r.GetValue(1), r.GetValue(2) };
		}
		finally { r.Close(); }
	}

	[Fact]
	public void insertUpdateDelete_guardanLaVista()
	{
		Sesion s = Ui.sesion("pruebas");
		Vista v = new Vista("Con 'comillas'", "SELECT empleados.id FROM empleados");

		Assert.Equal(1, v.insert(s, "nom10036"));
		Assert.True(v.id > 0);
		Assert.Equal(new object[] { "Con 'comillas'", "SELECT empleados.id FROM empleados", true }, fila(s, v.id));

		v.nombre = "Otra";
		v.sentenciaSQL = "SELECT empleados.nombre FROM empleados WHERE empleados.nombre like 'A%'";
		Assert.Equal(1, v.update(s, "nom10036"));
		Assert.Equal(new object[] { "Otra", v.sentenciaSQL, true }, fila(s, v.id));

		Assert.Equal(1, v.delete(s, "nom10036"));
		// Delete keeps the row and only clears activa.
		Assert.Equal(false, fila(s, v.id)[2]);
	}

	[Fact]
	public void insert_aLaVezQueOtrasSesiones_tomaElIdDeSuFila()
	{
		// Four threads split 100 views by stride, so thread h inserts h, h+4, h+8 and so on.
		Vista[] vistas = Enumerable.Range(0, 100).Select(i => new Vista("Paralela " + i, "SELECT " + i)).ToArray();
		int[] resultados = new int[vistas.Length];
		Barrier juntos = new Barrier(4);
		Thread[] hilos = Enumerable.Range(0, 4).Select(h => new Thread(() =>
		{
			for (int i = h; i < vistas.Length; i += 4)
			{
				resultados[i] = vistas[i].insert(Ui.sesion("pruebas"), "nom10036");
				// Every thread has its own connection open before the inserts race.
				if (i == h) juntos.SignalAndWait();
			}
		})).ToArray();
		foreach (Thread h in hilos) h.Start();
		foreach (Thread h in hilos) h.Join();
		Assert.All(resultados, r => Assert.Equal(1, r));

		Sesion s = Ui.sesion("pruebas");
		foreach (Vista v in vistas)
		{
			// A matching name shows that each view's id points to its own row.
			Assert.Equal(v.nombre, fila(s, v.id)[0]);
			v.delete(s, "nom10036");
		}
	}

	[Fact]
	public void sinSesionTablaOId_devuelvenCodigos()
	{
		Sesion s = Ui.sesion("pruebas");
		Vista v = new Vista("x", "SELECT 1");
		Assert.Equal(-2, v.insert(null, "nom10036"));
		Assert.Equal(-3, v.insert(s, ""));
		Assert.Equal(-2, v.update(null, "nom10036"));
		Assert.Equal(-3, v.update(s, ""));
		// This Vista was never inserted, so update and delete give -4.
		Assert.Equal(-4, v.update(s, "nom10036"));
		Assert.Equal(-2, v.delete(null, "nom10036"));
		Assert.Equal(-3, v.delete(s, ""));
		Assert.Equal(-4, v.delete(s, "nom10036"));
		Assert.Equal(-1, v.insert(s, "tablaquenoexiste"));
	}
}
