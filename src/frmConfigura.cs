/*
 * Lets the user build a SELECT statement for a view and hands it to frmVistas. Mostrar fills the
 * table list once from the relations database, then clears the view grid and rebuilds it from the
 * earlier statement with cargaConsulta. Picking a table lists its fields, which are read from the
 * company database once per table and cached in camposPorTabla. On Aceptar, construyeConsulta
 * joins the chosen tables through the relation table, frmNombreVista asks for the name, and
 * frmVistas.actualizaQuery receives both. Cancelling, by button or by closing the window, hides
 * the form and has frmVistas remove its new-view tab.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace Vistas
{
	/// <summary>
	/// Query builder of a view: the user picks fields of the tables offered, gives them filters
	/// through frmFiltros and names the view through frmNombreVista. frmVistas creates it once and
	/// reuses it, so closing it only hides it.
	/// </summary>
	public class frmConfigura : System.Windows.Forms.Form
	{
		/// <summary>
		/// The filter that frmFiltros accepted last, e.g. "T.c > '5' AND T.c < '9'".
		/// </summary>
		public static string filtro = "";

		private frmVistas vistas;
		private Sesion sesionEmpresa;
		private Sesion sesionRelacionTablas;
		/// <summary>
		/// Table in the relations database that lists the tables offered, read as columns tabla and
		/// descripcion.
		/// </summary>
		private string tablaDisponibles;
		/// <summary>
		/// Table of relations, read by construyeConsulta as tabla1, campo1, tabla2, campo2.
		/// </summary>
		private string tablaRelacion;
		/// <summary>
		/// Offered to frmNombreVista as the name to start from.
		/// </summary>
		private string nombreVista = "";
		// Fields of each table already read: table name -> DataTable (Campo, Tipo).
		private Hashtable camposPorTabla = new Hashtable();

		/// <summary>
		/// Cell indexes in dgvVista, in the order InitializeComponent adds the columns and
		/// cargaConsulta and btnAgregar add row values.
		/// </summary>
		private const int COL_TABLA = 0;
		private const int COL_CAMPO = 1;
		private const int COL_TIPO = 2;
		private const int COL_FILTRO = 3;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListBox lstTablas;
		private System.Windows.Forms.DataGridView dgvCampos;
		private System.Windows.Forms.DataGridView dgvVista;
		private System.Windows.Forms.Button btnAgregar;
		private System.Windows.Forms.Button btnQuitar;
		private System.Windows.Forms.Button btnFiltro;
		private System.Windows.Forms.Button btnAceptar;
		private System.Windows.Forms.Button btnCancelar;
		private System.ComponentModel.IContainer components = null;

		public frmConfigura(frmVistas aVistas, Sesion aSesionEmpresa, Sesion aSesionRelacionTablas,
							string aTablaDisponibles, string aTablaRelacion)
		{
			InitializeComponent();
			vistas = aVistas;
			sesionEmpresa = aSesionEmpresa;
			sesionRelacionTablas = aSesionRelacionTablas;
			tablaDisponibles = aTablaDisponibles;
			tablaRelacion = aTablaRelacion;
		}

		/// <summary>
		/// Shows the builder for the view aNombre. A statement built here gives back its fields and
		/// their filters; an empty one starts with no field.
		/// </summary>
		public void Mostrar(string aNombre, string aConsulta)
		{
			nombreVista = aNombre;
			// The list is read only while it has no source, and even an empty result counts as a
			// source.
			if (lstTablas.DataSource == null)
			{
				lstTablas.DisplayMember = "descripcion";
				lstTablas.ValueMember = "tabla";
				lstTablas.DataSource = leeTabla(sesionRelacionTablas, "SELECT tabla, descripcion FROM " + tablaDisponibles);
			}
			// Clearing first keeps the fields of the view shown earlier out of this one.
			dgvVista.Rows.Clear();
			cargaConsulta(aConsulta ?? "");
			this.Show();
			this.BringToFront();
		}

		/// <summary>
		/// Reads "SELECT t.a, u.b FROM ... WHERE t.a = '1' AND u.b like 'x%'" back into the fields
		/// of the view, each with the WHERE pieces that start with its name.
		/// </summary>
		private void cargaConsulta(string aConsulta)
		{
			// A statement without "SELECT " at the start and " FROM " inside leaves the grid
			// empty.
			int posFrom = aConsulta.IndexOf(" FROM ");
			if (!aConsulta.StartsWith("SELECT ") || posFrom < 0) return;

			int posWhere = aConsulta.IndexOf(" WHERE ");
			string[] piezas = new string[0];
			if (posWhere >= 0)
				piezas = Regex.Split(aConsulta.Substring(posWhere + 7), frmFiltros.SEPARADOR);

			// 7 is the length of "SELECT ", so for "SELECT t.a, u.b FROM t" the loop sees "t.a"
			// and "u.b".
			foreach (string elemento in aConsulta.Substring(7, posFrom - 7).Split(','))
			{
				string campo = elemento.Trim();
				int punto = campo.IndexOf('.');
				// An element with no table prefix is dropped.
				if (punto < 0) continue;

				string filtroCampo = "";
				foreach (string pieza in piezas)
				{
					// The name plus a space must start the piece. For t.a, "t.a > '5'" matches but
					// "t.ab = '1'" does not, and two matching pieces are joined again with AND.
					if (pieza.Trim().StartsWith(campo + " "))
						filtroCampo += (filtroCampo == "" ? "" : " AND ") + pieza.Trim();
				}
				string tabla = campo.Substring(0, punto);
				string nombre = campo.Substring(punto + 1);
				// The type comes from camposDe, which may query the table here.
				dgvVista.Rows.Add(tabla, nombre, tipoCampo(tabla, nombre), filtroCampo);
			}
		}

		/// <summary>
		/// Builds "SELECT t.a, u.b FROM t INNER JOIN u ON t.x = u.y WHERE ...", or returns null after
		/// telling the user that a table of the view is joined by no relation.
		/// </summary>
		private string construyeConsulta()
		{
			ArrayList campos = new ArrayList();
			ArrayList tablas = new ArrayList();
			ArrayList filtros = new ArrayList();
			foreach (DataGridViewRow fila in dgvVista.Rows)
			{
				string tabla = fila.Cells[COL_TABLA].Value.ToString();
				campos.Add(tabla + "." + fila.Cells[COL_CAMPO].Value);
				if (!tablas.Contains(tabla)) tablas.Add(tabla);
				string filtroCampo = Convert.ToString(fila.Cells[COL_FILTRO].Value);
				if (filtroCampo != "") filtros.Add(filtroCampo);
			}

			// btnAceptar refuses an empty grid, so there is a first table, and it becomes the base
			// of the FROM clause.
			string from = (string)tablas[0];
			ArrayList unidas = new ArrayList();
			unidas.Add(tablas[0]);
			tablas.RemoveAt(0);
			// A view over one table never reads the relations.
			DataTable relaciones = tablas.Count == 0 ? new DataTable() :
				leeTabla(sesionRelacionTablas, "SELECT tabla1, campo1, tabla2, campo2 FROM " + tablaRelacion);

			// Each pass joins every table that a relation ties to one already joined.
			bool unio = true;
			// The loop ends when a pass joins nothing. Example: view tables t, u, v with relations
			// t-u and u-v. In the first pass u joins through t, and v then joins through u in the
			// same pass.
			while (tablas.Count > 0 && unio)
			{
				unio = false;
				// The copy is needed because tablas.Remove below changes the list while it is
				// being walked.
				foreach (string tabla in tablas.ToArray())
				{
					foreach (DataRow r in relaciones.Rows)
					{
						string tabla1 = r[0].ToString().Trim(), tabla2 = r[2].ToString().Trim();
						// A relation matches in either direction, and the ON clause keeps the
						// relation's own order of sides.
						if ((tabla1 == tabla && unidas.Contains(tabla2)) || (tabla2 == tabla && unidas.Contains(tabla1)))
						{
							from += " INNER JOIN " + tabla + " ON " + tabla1 + "." + r[1].ToString().Trim() +
									" = " + tabla2 + "." + r[3].ToString().Trim();
							unidas.Add(tabla);
							tablas.Remove(tabla);
							unio = true;
							// Only the first relation that fits joins the table, so each table is
							// joined once.
							break;
						}
					}
				}
			}
			// tablas[0] is the first table that no relation reached.
			if (tablas.Count > 0)
			{
				MessageBox.Show("No existe una relación que una la tabla " + tablas[0] + " con las demás tablas de la vista.", "Información");
				return null;
			}

			string sql = "SELECT " + String.Join(", ", (string[])campos.ToArray(typeof(string))) + " FROM " + from;
			if (filtros.Count > 0)
				sql += " WHERE " + String.Join(" AND ", (string[])filtros.ToArray(typeof(string)));
			return sql;
		}

		/// <summary>
		/// Reads every row of aQuery through aSesion. A failure is told to the user and gives an empty
		/// table.
		/// </summary>
		private DataTable leeTabla(Sesion aSesion, string aQuery)
		{
			DataTable tabla = new DataTable();
			try
			{
				SqlDataReader r = aSesion.ejecutaQuery(aQuery);
				// A null reader gives an empty table with no message.
				if (r == null) return tabla;
				try
				{
					tabla.Load(r);
				}
				finally
				{
					// The reader is closed even when Load throws.
					r.Close();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("No se pudo leer la configuración de vistas.\nError: " + e.Message, "Error");
				if (frmVistas.log != null && frmVistas.log.IsErrorEnabled) frmVistas.log.Error("leeTabla", e);
			}
			return tabla;
		}

		/// <summary>
		/// The fields of aTabla with their SQL type names, read from the metadata of an empty result.
		/// </summary>
		private DataTable camposDe(string aTabla)
		{
			// Hits are served from the cache without a query.
			if (camposPorTabla.ContainsKey(aTabla)) return (DataTable)camposPorTabla[aTabla];

			DataTable campos = new DataTable();
			campos.Columns.Add("Campo");
			campos.Columns.Add("Tipo");
			try
			{
				// "1 = 0" returns no rows, but the reader still gives the name and SQL type of
				// every column.
				SqlDataReader r = sesionEmpresa.ejecutaQuery("SELECT * FROM " + aTabla + " WHERE 1 = 0");
				if (r == null) return campos;
				try
				{
					for (int i = 0; i < r.FieldCount; i++)
						campos.Rows.Add(r.GetName(i), r.GetDataTypeName(i));
				}
				finally
				{
					r.Close();
				}
				// Only a successful read is cached, so a failing table is queried again, and shown
				// as an error again, the next time.
				camposPorTabla[aTabla] = campos;
			}
			catch (Exception e)
			{
				MessageBox.Show("No se pudieron leer los campos de la tabla " + aTabla + ".\nError: " + e.Message, "Error");
				if (frmVistas.log != null && frmVistas.log.IsErrorEnabled) frmVistas.log.Error("camposDe", e);
			}
			return campos;
		}

		private string tipoCampo(string aTabla, string aCampo)
		{
			foreach (DataRow r in camposDe(aTabla).Rows)
			{
				if (r[0].ToString() == aCampo) return r[1].ToString();
			}
			// An empty type means the field was not found, for example when the table could not be
			// read.
			return "";
		}

		private void lstTablas_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstTablas.SelectedValue == null) return;
			// The trimmed name is the key of camposPorTabla and the table name that btnAgregar
			// puts in the view grid.
			dgvCampos.DataSource = camposDe(lstTablas.SelectedValue.ToString().Trim());
		}

		private void btnAgregar_Click(object sender, EventArgs e)
		{
			if (lstTablas.SelectedValue == null) return;
			string tabla = lstTablas.SelectedValue.ToString().Trim();
			// Double-clicking a field also runs this, and it adds every selected row.
			foreach (DataGridViewRow campo in dgvCampos.Rows)
			{
				if (!campo.Selected) continue;
				// A field already in the view, matched by table and name, is not added twice.
				bool existe = false;
				foreach (DataGridViewRow fila in dgvVista.Rows)
				{
					if (fila.Cells[COL_TABLA].Value.ToString() == tabla && fila.Cells[COL_CAMPO].Value.Equals(campo.Cells[0].Value))
						existe = true;
				}
				if (!existe) dgvVista.Rows.Add(tabla, campo.Cells[0].Value, campo.Cells[1].Value, "");
			}
		}

		private void btnQuitar_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow fila in dgvVista.SelectedRows)
			{
				dgvVista.Rows.Remove(fila);
			}
		}

		private void btnFiltro_Click(object sender, EventArgs e)
		{
			DataGridViewRow fila = dgvVista.CurrentRow;
			if (fila == null) return;
			// On acceptance the dialog leaves its result in the static filtro, which is copied
			// into the row.
			if (frmFiltros.muestraDialogo(fila.Cells[COL_CAMPO].Value.ToString(), fila.Cells[COL_TABLA].Value.ToString(),
										  Convert.ToString(fila.Cells[COL_FILTRO].Value), fila.Cells[COL_TIPO].Value.ToString()))
			{
				fila.Cells[COL_FILTRO].Value = filtro;
			}
		}

		private void btnAceptar_Click(object sender, EventArgs e)
		{
			if (dgvVista.Rows.Count == 0)
			{
				MessageBox.Show("Agregue al menos un campo a la vista.", "Información");
				return;
			}
			string sql = construyeConsulta();
			if (sql == null) return;

			// An empty name means the user cancelled the name dialog, and the builder stays open.
			string nombre = frmNombreVista.muestraDialogo(nombreVista);
			if (nombre == "") return;

			// The form is hidden before frmVistas gets the name and statement.
			this.Hide();
			vistas.actualizaQuery(nombre, sql);
		}

		private void cancelar()
		{
			this.Hide();
			vistas.quitarPestañaNuevaVista();
		}

		private void btnCancelar_Click(object sender, EventArgs e)
		{
			cancelar();
		}

		private void frmConfigura_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only a close by the user is cancelled and turned into a hide, while other reasons,
			// such as application exit, close the form.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				cancelar();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lstTablas = new System.Windows.Forms.ListBox();
			this.dgvCampos = new System.Windows.Forms.DataGridView();
			this.dgvVista = new System.Windows.Forms.DataGridView();
			this.btnAgregar = new System.Windows.Forms.Button();
			this.btnQuitar = new System.Windows.Forms.Button();
			this.btnFiltro = new System.Windows.Forms.Button();
			this.btnAceptar = new System.Windows.Forms.Button();
			this.btnCancelar = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgvCampos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvVista)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Text = "Tablas:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(210, 9);
			this.label2.Name = "label2";
			this.label2.Text = "Campos de la tabla:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(484, 9);
			this.label3.Name = "label3";
			this.label3.Text = "Campos de la vista (doble clic para filtrar):";
			// 
			// lstTablas
			// 
			this.lstTablas.Location = new System.Drawing.Point(12, 25);
			this.lstTablas.Name = "lstTablas";
			this.lstTablas.Size = new System.Drawing.Size(186, 303);
			this.lstTablas.TabIndex = 0;
			this.lstTablas.SelectedIndexChanged += new System.EventHandler(this.lstTablas_SelectedIndexChanged);
			// 
			// dgvCampos
			// 
			this.dgvCampos.AllowUserToAddRows = false;
			this.dgvCampos.AllowUserToDeleteRows = false;
			this.dgvCampos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvCampos.Location = new System.Drawing.Point(210, 25);
			this.dgvCampos.Name = "dgvCampos";
			this.dgvCampos.ReadOnly = true;
			this.dgvCampos.RowHeadersVisible = false;
			this.dgvCampos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvCampos.Size = new System.Drawing.Size(220, 303);
			this.dgvCampos.TabIndex = 1;
			this.dgvCampos.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.btnAgregar_Click);
			// 
			// btnAgregar
			// 
			this.btnAgregar.Location = new System.Drawing.Point(440, 130);
			this.btnAgregar.Name = "btnAgregar";
			this.btnAgregar.Size = new System.Drawing.Size(34, 23);
			this.btnAgregar.TabIndex = 2;
			this.btnAgregar.Text = ">";
			this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
			// 
			// btnQuitar
			// 
			this.btnQuitar.Location = new System.Drawing.Point(440, 162);
			this.btnQuitar.Name = "btnQuitar";
			this.btnQuitar.Size = new System.Drawing.Size(34, 23);
			this.btnQuitar.TabIndex = 3;
			this.btnQuitar.Text = "<";
			this.btnQuitar.Click += new System.EventHandler(this.btnQuitar_Click);
			// 
			// dgvVista
			// 
			this.dgvVista.AllowUserToAddRows = false;
			this.dgvVista.AllowUserToDeleteRows = false;
			this.dgvVista.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvVista.Columns.Add("Tabla", "Tabla");
			this.dgvVista.Columns.Add("Campo", "Campo");
			this.dgvVista.Columns.Add("Tipo", "Tipo");
			this.dgvVista.Columns.Add("Filtro", "Filtro");
			this.dgvVista.Columns["Filtro"].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dgvVista.Location = new System.Drawing.Point(484, 25);
			this.dgvVista.Name = "dgvVista";
			this.dgvVista.ReadOnly = true;
			this.dgvVista.RowHeadersVisible = false;
			this.dgvVista.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvVista.Size = new System.Drawing.Size(440, 303);
			this.dgvVista.TabIndex = 4;
			this.dgvVista.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.btnFiltro_Click);
			// 
			// btnFiltro
			// 
			this.btnFiltro.Location = new System.Drawing.Point(484, 338);
			this.btnFiltro.Name = "btnFiltro";
			this.btnFiltro.Size = new System.Drawing.Size(75, 23);
			this.btnFiltro.TabIndex = 5;
			this.btnFiltro.Text = "Filtro...";
			this.btnFiltro.Click += new System.EventHandler(this.btnFiltro_Click);
			// 
			// btnAceptar
			// 
			this.btnAceptar.Location = new System.Drawing.Point(768, 338);
			this.btnAceptar.Name = "btnAceptar";
			this.btnAceptar.Size = new System.Drawing.Size(75, 23);
			this.btnAceptar.TabIndex = 6;
			this.btnAceptar.Text = "Aceptar";
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			// 
			// btnCancelar
			// 
			this.btnCancelar.Location = new System.Drawing.Point(849, 338);
			this.btnCancelar.Name = "btnCancelar";
			this.btnCancelar.Size = new System.Drawing.Size(75, 23);
			this.btnCancelar.TabIndex = 7;
			this.btnCancelar.Text = "Cancelar";
			this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
			// 
			// frmConfigura
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancelar;
			this.ClientSize = new System.Drawing.Size(936, 373);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lstTablas);
			this.Controls.Add(this.dgvCampos);
			this.Controls.Add(this.btnAgregar);
			this.Controls.Add(this.btnQuitar);
			this.Controls.Add(this.dgvVista);
			this.Controls.Add(this.btnFiltro);
			this.Controls.Add(this.btnAceptar);
			this.Controls.Add(this.btnCancelar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "frmConfigura";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configurar vista";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmConfigura_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.dgvCampos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvVista)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
