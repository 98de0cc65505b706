/*
 * Opens the views module on databases with known contents and checks the tabs, the bound DataSet,
 * the row-count label and the messages collected in Ui.mensajes. Further tests cover a failed
 * connection, refusing a second run while one is going, capping a failing view by the count in
 * Vistas.txt, marking a deleted view inactive, and the F1 and Escape keys, after which the
 * connection pool map must be empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Vistas;
using Xunit;

public class FrmVistasTests
{
	static string[] pestañas(frmVistas frm)
	{
		return Ui.Control<TabControl>(frm, "tabVistas").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
	}

	static string registros(frmVistas frm) { return Ui.Control<Label>(frm, "lblNumRegistros").Text; }

	[Fact]
	public void moduloVistas_unaPestañaPorVistaActivaYLaPrimeraEnElGrid()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("empresa"), Ui.sesion("relaciones"));

			Assert.Equal("Módulo de Vistas", frm.Text);
			// One tab per active view; the first view's 5 rows load at once and reach the grid
			// through a BindingSource.
			Assert.Equal(new[] { "Empleados", "Activos por departamento" }, pestañas(frm));
			Assert.Equal(5, frm.dSet.Tables[0].Rows.Count);
			Assert.Same(frm.dSet.Tables[0], ((BindingSource)Ui.Control<DataGridView>(frm, "dgvVista").DataSource).DataSource);
			Assert.Equal("5 registros", registros(frm));
			Assert.Empty(Ui.mensajes.Where(m => m.Contains("No se puede")));
		});
	}

	[Fact]
	public void moduloVistas_sinVistasOSinConexion()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("vacia"), Ui.sesion("relaciones"));
			// A database with no views gets one unsaved new-view tab.
			Assert.Equal(new[] { "<Nueva Vista 1>" }, pestañas(frm));

			Sesion sinAcceso = new Sesion();
			// The wrong password makes the module fail to start, and the message comes later, so
			// Ui.Espera polls for it.
			sinAcceso.setSesionUsuario("empresa", Ui.servidor, Ui.usuario, "incorrecta");
			((IMain)new Main()).moduloVistas(sinAcceso, Ui.sesion("relaciones"));
			Ui.Espera(() => Ui.mensajes.Any(m => m.StartsWith("Hubo un error al iniciar el módulo de vistas 'empresa'")), "el mensaje de conexión");
		});
	}

	[Fact]
	public void test_abreConElServidorDeDesarrolloYTerminaEnElMensajeDeConexion()
	{
		Ui.Run(() =>
		{
			((IMain)new Main()).test();
			Ui.Espera(() => Ui.mensajes.Any(m => m.StartsWith("Hubo un error al iniciar el módulo de vistas 'ctEmpresa Volumen' en servidor 'dbhost.example\\sqlexpress'")), "el mensaje de conexión");
		});
	}

	[Fact]
	public void pestañaYRefrescar_correnLaVistaYRechazanUnaSegundaCorrida()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("empresa"), Ui.sesion("relaciones"));
			// Selecting a tab runs its view, and esperaVista waits for that run to end.
			Ui.Control<TabControl>(frm, "tabVistas").SelectedIndex = 1;
			Ui.esperaVista(frm);
			Assert.Equal("4 registros", registros(frm));

			Ui.mensajes.Clear();
			Ui.Click(frm, "btnRefrescar_Click");
			// The second click arrives while the first run is going, so it is refused and the
			// first run's 4 rows stay.
			Ui.Click(frm, "btnRefrescar_Click");
			Ui.esperaVista(frm);
			Assert.Contains("No se puede continuar hasta que finalice la vista actual.", Ui.mensajes);
			Assert.Equal(4, frm.dSet.Tables[0].Rows.Count);
		});
	}

	[Fact]
	public void vistaQueFallaAlLeer_seReejecutaConTopDeVistasTxt()
	{
		Sesion s = Ui.sesion("pruebas");
		s.executeNonQuery("CREATE TABLE capado (id INT, dato TEXT)");
		// The third row is not valid JSON, so json() fails once the reader reaches it, after two
		// rows have been read.
		s.executeNonQuery("INSERT INTO capado (id, dato) VALUES (1, '[1]'), (2, '[2]'), (3, 'no es json')");
		Vista v = new Vista("Capada", "SELECT capado.id, json(capado.dato) FROM capado");
		v.insert(s, "nom10036");
		// The TOP goes only to the outer SELECT, after its DISTINCT.
		Vista distinta = new Vista("Capada distinta", "SELECT DISTINCT capado.id, json(capado.dato) FROM capado WHERE capado.id IN (SELECT capado.id FROM capado)");
		distinta.insert(s, "nom10036");
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(dir);
		// The cap of 2 stops the rerun before the bad third row, so each view shows 2 rows and a
		// notice.
		File.WriteAllText(Path.Combine(dir, "Vistas.txt"), "2\n");
		// The module finds the folder of Vistas.txt through this LocalMachine registry value;
		// creating the key needs rights to write there.
		RegistryKey llave = Registry.LocalMachine.CreateSubKey(@"Software\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
		llave.SetValue("DirectorioBaseSQL", dir);
		try
		{
			Ui.Run(() =>
			{
				frmVistas frm = Ui.abreModulo(Ui.sesion("pruebas"), Ui.sesion("relaciones"));
				foreach (string nombre in new[] { "Capada", "Capada distinta" })
				{
					Ui.mensajes.Clear();
					Ui.Control<TabControl>(frm, "tabVistas").SelectedIndex = Array.IndexOf(pestañas(frm), nombre);
					Ui.esperaVista(frm);

					Assert.Equal(2, frm.dSet.Tables[0].Rows.Count);
					Assert.Equal("2 registros", registros(frm));
					Assert.Contains(Ui.mensajes, m => m.StartsWith("Se muestran sólo los primeros 2 registros de la vista."));
				}
			});
		}
		finally
		{
			// Removes the value and both views so later tests on pruebas see neither.
			llave.DeleteValue("DirectorioBaseSQL");
			v.delete(s, "nom10036");
			distinta.delete(s, "nom10036");
		}
	}

	[Fact]
	public void eliminarVista_marcaInactivaYDejaLaPestañaNueva()
	{
		Sesion s = Ui.sesion("vacia");
		Vista v = new Vista("Temporal", "SELECT empleados.id FROM empleados");
		v.insert(s, "nom10036");
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(s, Ui.sesion("relaciones"));
			Assert.Equal(new[] { "Temporal" }, pestañas(frm));

			// Answers the delete confirmation with Yes.
			Ui.respuesta = DialogResult.Yes;
			Ui.Click(frm, "btnEliminar_Click");
			Ui.esperaVista(frm);

			Assert.Equal(new[] { "<Nueva Vista 1>" }, pestañas(frm));
			Assert.Empty(frm.vistas);
		});
		// Deleting keeps the row in nom10036 and sets activa to false.
		System.Data.SqlClient.SqlDataReader r = s.ejecutaQuery("SELECT activa FROM nom10036 WHERE id = " + v.id);
		Assert.True(r.Read());
		Assert.False(r.GetBoolean(0));
		r.Close();
	}

	[Fact]
	public void ayudaYCerrar_muestranLaAyudaYCierranLosPools()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("empresa"), Ui.sesion("relaciones"));
			Ui.Llama(frm, "frmVistas_KeyUp", frm, new KeyEventArgs(Keys.F1));
			Assert.Contains(Ui.mensajes, m => m.StartsWith("Regístrate en nuestro portal"));

			Ui.Llama(frm, "frmVistas_KeyPress", frm, new KeyPressEventArgs((char)27));
			Assert.True(frm.IsDisposed || !frm.Visible);
			// The pool map is private and static, so it is read by reflection; closing the module
			// must have emptied it.
			System.Collections.IDictionary pools = (System.Collections.IDictionary)typeof(PoolConexiones)
				.GetField("pools", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Assert.Equal(0, pools.Count);
		});
	}
}
