/*
 * Runs the filter dialog through its static muestraDialogo, with Ui.Responde scripting the modal
 * form before it opens. Accepting writes a "T.c ..." piece into frmConfigura.filtro and returns
 * true; opening with a piece parses it back into condition and value rows, and Escape closes the
 * dialog, returning false.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Vistas;
using Xunit;

public class FrmFiltrosTests
{
	static object[][] filas(frmFiltros f)
	{
		// Leaves out the grid's empty new-row placeholder.
		return Ui.Control<DataGridView>(f, "dgvFiltros").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
				 .Select(r => new[] { r.Cells[0].Value, r.Cells[1].Value }).ToArray();
	}

	/// <summary>
	/// Quotes in text are doubled, dates become yyyyMMdd, like conditions get a trailing %, and
	/// even an int value is quoted.
	/// </summary>
	[Theory]
	[InlineData("BIT", "no es igual a", true, "T.c <> 'true'")]
	[InlineData("DATETIME", "es menor que", "2024-02-03", "T.c < '20240203'")]
	[InlineData("TEXT", "no comienza con", "O'B", "T.c not like 'O''B%'")]
	[InlineData("TEXT", "comienza con", "SANDRA AND O'B", "T.c like 'SANDRA AND O''B%'")]
	[InlineData("int", "es mayor que", "5", "T.c > '5'")]
	public void aceptar_escribeLaPiezaYAlAbrirLaVuelveALeer(string tipo, string condicion, object valor, string pieza)
	{
		// Attribute data can't hold a DateTime, so the date arrives as text and is parsed here.
		if (tipo == "DATETIME") valor = DateTime.Parse((string)valor);
		Ui.Run(() =>
		{
			Ui.Responde<frmFiltros>(f =>
			{
				Ui.Control<DataGridView>(f, "dgvFiltros").Rows.Add(condicion, valor);
				Ui.Click(f, "btnAceptar_Click");
			});
			Assert.True(frmFiltros.muestraDialogo("c", "T", "", tipo));
			Assert.Equal(pieza, frmConfigura.filtro);

			object[][] leidas = null;
			Ui.Responde<frmFiltros>(f =>
			{
				leidas = filas(f);
				// Escape (char 27) closes without accepting, so the second call returns false.
				Ui.Llama(f, "dgvFiltros_KeyPress", f, new KeyPressEventArgs((char)27));
			});
			Assert.False(frmFiltros.muestraDialogo("c", "T", pieza, tipo));
			// Parsing the piece must give back exactly what was entered, the unescaped O'B and the
			// DateTime included.
			Assert.Equal(new[] { new[] { condicion, valor } }, leidas);
		});
	}

	[Fact]
	public void bitSinMarcar_esFalso()
	{
		Ui.Run(() =>
		{
			Ui.Responde<frmFiltros>(f =>
			{
				// The value cell stays empty; for BIT that counts as false.
				Ui.Control<DataGridView>(f, "dgvFiltros").Rows.Add("es igual a");
				Ui.Click(f, "btnAceptar_Click");
			});
			Assert.True(frmFiltros.muestraDialogo("c", "T", "", "BIT"));
			Assert.Equal("T.c = 'false'", frmConfigura.filtro);
		});
	}

	[Fact]
	public void fecha_seEditaConCalendario()
	{
		Ui.Run(() =>
		{
			Type tipo = null;
			Ui.Responde<frmFiltros>(f =>
			{
				DataGridView dgv = Ui.Control<DataGridView>(f, "dgvFiltros");
				// The piece given below fills row 0, so its value cell is edited to see which
				// control the date column uses.
				dgv.CurrentCell = dgv.Rows[0].Cells[1];
				dgv.BeginEdit(true);
				tipo = dgv.EditingControl == null ? null : dgv.EditingControl.GetType();
				Ui.Click(f, "btnCancelar_Click");
			});
			frmFiltros.muestraDialogo("c", "T", "T.c = '20240203'", "DATETIME");
			Assert.True(typeof(DateTimePicker).IsAssignableFrom(tipo));
		});
	}

	[Fact]
	public void quitarFiltroYLimpiarTodo()
	{
		Ui.Run(() =>
		{
			Ui.Responde<frmFiltros>(f =>
			{
				DataGridView dgv = Ui.Control<DataGridView>(f, "dgvFiltros");
				dgv.ClearSelection();
				// Only a cell of the first of two rows is selected, so removing it leaves the
				// second piece.
				dgv.Rows[0].Cells[1].Selected = true;
				Ui.Click(f, "quitarFiltroToolStripMenuItem_Click");
				Ui.Click(f, "btnAceptar_Click");
			});
			Assert.True(frmFiltros.muestraDialogo("c", "T", "T.c = '1' AND T.c = '2'", "int"));
			Assert.Equal("T.c = '2'", frmConfigura.filtro);

			Ui.Responde<frmFiltros>(f =>
			{
				Ui.Click(f, "limpiarTodoToolStripMenuItem_Click");
				Ui.Click(f, "btnAceptar_Click");
			});
			Assert.True(frmFiltros.muestraDialogo("c", "T", "T.c = '1'", "int"));
			Assert.Equal("", frmConfigura.filtro);
		});
	}

	[Fact]
	public void nombreVista_obligatorioYEnterAcepta()
	{
		Ui.Run(() =>
		{
			Ui.Responde<frmNombreVista>(f =>
			{
				TextBox txt = Ui.Control<TextBox>(f, "txtNombreVista");
				// A blank name is refused with a message; Enter in the box then accepts, and the
				// typed name replaces "anterior".
				txt.Text = "   ";
				Ui.Click(f, "btnAceptar_Click");
				txt.Text = "Mi vista";
				Ui.Llama(f, "txtNombreVista_KeyPress", txt, new KeyPressEventArgs('\r'));
			});
			Assert.Equal("Mi vista", frmNombreVista.muestraDialogo("anterior"));
			Assert.Contains("El nombre de la vista es obligatorio", Ui.mensajes);
		});
	}
}
