/*
 * Drives the view-configuration dialog through its private handlers inside Ui.Run. Helpers pick a
 * table and select its fields, queue answers for the filter and name dialogs before the click that
 * opens them, and read the view grid back as text. The tests open and cancel a new view, build a
 * join with two filters and then reopen it for editing, and check that Accept is refused with no
 * fields, with an unrelated table or with no name.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Vistas;
using Xunit;

public class FrmConfiguraTests
{
	/// <summary>
	/// Selects the table, then marks exactly the dgvCampos rows whose first cell is in campos and
	/// clears the rest before the add handler runs; a name missing from the grid adds nothing.
	/// </summary>
	static void agrega(frmConfigura cfg, string tabla, params string[] campos)
	{
		Ui.Control<ListBox>(cfg, "lstTablas").SelectedValue = tabla;
		DataGridView dgv = Ui.Control<DataGridView>(cfg, "dgvCampos");
		foreach (DataGridViewRow fila in dgv.Rows) fila.Selected = campos.Contains(fila.Cells[0].Value.ToString());
		Ui.Click(cfg, "btnAgregar_Click");
	}

	/// <summary>
	/// Making row fila current tells btnFiltro_Click which field to filter; the answer is queued
	/// first because the filter dialog opens modally inside that click.
	/// </summary>
	static void filtra(frmConfigura cfg, int fila, string condicion, object valor)
	{
		DataGridView vista = Ui.Control<DataGridView>(cfg, "dgvVista");
		vista.CurrentCell = vista.Rows[fila].Cells[0];
		Ui.Responde<frmFiltros>(f =>
		{
			Ui.Control<DataGridView>(f, "dgvFiltros").Rows.Add(condicion, valor);
			Ui.Click(f, "btnAceptar_Click");
		});
		Ui.Click(cfg, "btnFiltro_Click");
	}

	/// <summary>
	/// null keeps whatever the name box already holds and accepts, which is how an edited view
	/// keeps its name; "" cancels instead, so the save is abandoned.
	/// </summary>
	static void nombra(string nombre)
	{
		Ui.Responde<frmNombreVista>(f =>
		{
			if (nombre != null) Ui.Control<TextBox>(f, "txtNombreVista").Text = nombre;
			Ui.Click(f, nombre == "" ? "btnCancelar_Click" : "btnAceptar_Click");
		});
	}

	static string[][] camposDeLaVista(frmConfigura cfg)
	{
		// Every cell is turned to text, so a row with a null cell would throw here; each row reads
		// table, field, type, filter.
		return Ui.Control<DataGridView>(cfg, "dgvVista").Rows.Cast<DataGridViewRow>()
				 .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value.ToString()).ToArray()).ToArray();
	}

	[Fact]
	public void nuevaVista_unaPestañaNuevaQueCancelarQuita()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("empresa"), Ui.sesion("relaciones"));
			TabControl tabs = Ui.Control<TabControl>(frm, "tabVistas");
			Ui.Click(frm, "btnNueva_Click");
			Ui.esperaVista(frm);
			Ui.Click(frm, "nuevaVistaToolStripMenuItem_Click");
			Ui.esperaVista(frm);

			// The empresa database opens with two view tabs, and both new-view clicks together add
			// a single tab and a single frmConfigura (Single throws on two).
			Assert.Equal(3, tabs.TabCount);
			Assert.Equal("<Nueva Vista 1>", tabs.SelectedTab.Text);
			frmConfigura cfg = Application.OpenForms.OfType<frmConfigura>().Single();
			Assert.True(cfg.Visible);
			Assert.Empty(camposDeLaVista(cfg));

			// Cancelling hides the form and drops the unsaved tab, back to the two saved views.
			Ui.Click(cfg, "btnCancelar_Click");
			Assert.False(cfg.Visible);
			Assert.Equal(2, tabs.TabCount);
		});
	}

	[Fact]
	public void construirYEditar_guardaElJoinYLosFiltrosYLosVuelveAMostrar()
	{
		// The join condition comes from the relaciones session, the date filter is written as
		// yyyyMMdd text and the bit filter as the literal 'true'.
		const string esperado = "SELECT empleados.nombre, empleados.fechaIngreso, departamentos.activo FROM empleados " +
			"INNER JOIN departamentos ON empleados.departamento = departamentos.id " +
			"WHERE empleados.fechaIngreso >= '20200101' AND departamentos.activo = 'true'";
		Sesion empresa = Ui.sesion("pruebas");
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(empresa, Ui.sesion("relaciones"));
			Ui.Click(frm, "btnNueva_Click");
			Ui.esperaVista(frm);
			frmConfigura cfg = Application.OpenForms.OfType<frmConfigura>().Single();
			agrega(cfg, "empleados", "nombre", "fechaIngreso");
			agrega(cfg, "departamentos", "activo");
			// Rows 1 and 2 of dgvVista are fechaIngreso and activo, in the order the two agrega
			// calls added them.
			filtra(cfg, 1, "es mayor o igual que", new DateTime(2020, 1, 1));
			filtra(cfg, 2, "es igual a", true);
			nombra("Ingresos");
			Ui.Click(cfg, "btnAceptar_Click");
			Ui.esperaVista(frm);

			Assert.False(cfg.Visible);
			Assert.Equal("Ingresos", Ui.Control<TabControl>(frm, "tabVistas").SelectedTab.Text);
			Vista guardada = (Vista)frm.vistas[frm.vistas.Count - 1];
			Assert.Equal(esperado, guardada.sentenciaSQL);
			// Names are sorted because the query gives no row order.
			Assert.Equal(new[] { "Luis Pérez", "María Ruiz", "Sofía Mena" },
						 frm.dSet.Tables[0].Rows.Cast<System.Data.DataRow>().Select(fila => (string)fila[0]).OrderBy(n => n));

			// Reopening rebuilds the grid from the saved SQL, each filter piece back in its
			// field's row.
			Ui.Click(frm, "btnConfigurar_Click");
			Assert.Equal(new[]
			{
				new[] { "empleados", "nombre", "nvarchar", "" },
				new[] { "empleados", "fechaIngreso", "datetime", "empleados.fechaIngreso >= '20200101'" },
				new[] { "departamentos", "activo", "bit", "departamentos.activo = 'true'" },
			}, camposDeLaVista(cfg));
			nombra(null);
			Ui.Click(cfg, "btnAceptar_Click");
			Ui.esperaVista(frm);

			// Reads the stored statement back by id, so the second save must have written the same
			// SQL.
			SqlDataReader r = empresa.ejecutaQuery("SELECT sentenciaSQL FROM nom10036 WHERE id = " + guardada.id);
			Assert.True(r.Read());
			Assert.Equal(esperado, r.GetString(0));
			r.Close();
		});
	}

	[Fact]
	public void aceptar_rechazaSinCamposSinRelacionYSinNombre()
	{
		Ui.Run(() =>
		{
			frmVistas frm = Ui.abreModulo(Ui.sesion("empresa"), Ui.sesion("relaciones"));
			Ui.Click(frm, "btnNueva_Click");
			Ui.esperaVista(frm);
			frmConfigura cfg = Application.OpenForms.OfType<frmConfigura>().Single();

			Ui.Click(cfg, "btnAceptar_Click");
			Assert.Contains("Agregue al menos un campo a la vista.", Ui.mensajes);

			agrega(cfg, "empleados", "nombre");
			// festivos is added straight to the grid; no relation joins it to empleados.
			Ui.Control<DataGridView>(cfg, "dgvVista").Rows.Add("festivos", "fecha", "datetime", "");
			Ui.Click(cfg, "btnAceptar_Click");
			Assert.Contains(Ui.mensajes, m => m.StartsWith("No existe una relación que una la tabla festivos"));

			// With that row gone the view is valid, but cancelling the name leaves cfg open and
			// only the module's two views.
			Ui.Control<DataGridView>(cfg, "dgvVista").Rows.RemoveAt(1);
			nombra("");
			Ui.Click(cfg, "btnAceptar_Click");
			Assert.True(cfg.Visible);
			Assert.Equal(2, frm.vistas.Count);
		});
	}
}
