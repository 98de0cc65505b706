/*
 * Shows a dialog for building a filter on one column of one table, as grid rows that each pair a
 * condition with a value. muestraDialogo clears the shared result and opens the form. The
 * constructor builds the condition map and grid columns for the data type, then parses any
 * existing filter string back into rows. On Aceptar, each complete row becomes a clause such as
 * "tabla.campo like 'x%'". The clauses are joined with " AND " and written to frmConfigura.filtro
 * and to the static whereClause, which muestraDialogo reads after ShowDialog returns.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Vistas
{
   public class frmFiltros : Form
   {
      #region::Fields::

      /// <summary>
      /// Maps each condition's display text to an operator template with the placeholder valor.
      /// btnAceptar replaces the placeholder with the value, and loadFiltros matches the operator
      /// text before the first quote to recover the key.
      /// </summary>
      Hashtable hshCondiciones = new Hashtable();

      private Label label1;
      private Label lblCampo;
      private Button btnAceptar;
      private Button btnCancelar;
      private DataGridView dgvFiltros;
      private ContextMenuStrip cmsFiltros;
      private ToolStripMenuItem quitarFiltroToolStripMenuItem;
      private ToolStripMenuItem limpiarTodoToolStripMenuItem;
      private ToolStripSeparator toolStripSeparator1;
      /// <summary>
      /// Table name written before the field name in every generated clause.
      /// </summary>
      private string tabla;
      /// <summary>
      /// Compared in upper case to choose the BIT, DATETIME, TEXT or default layout, both when
      /// building columns and when reading and writing values.
      /// </summary>
      private string tipoDato = "";

      /// <summary>
      /// The " AND " that joins two conditions, not one inside a quoted value (an even number of
      /// quotes follows it).
      /// </summary>
      internal const string SEPARADOR = " AND (?=(?:[^']*'[^']*')*[^']*$)";

      private const int COL_CONDICION = 0;
      private const int COL_VALOR = 1;
      private IContainer components = null;
      #endregion::Fields::

      #region::Contructor::
      /// <summary>
      /// Builds only the designer controls; with no init call the grid has no columns and no
      /// conditions are known.
      /// </summary>
      private frmFiltros()
      {
         InitializeComponent();
      }

      /// <summary>
      /// tipoDato must be set before init, whose switch reads it. init must run before loadFiltros,
      /// which needs the filled map and the grid's two columns to add rows.
      /// </summary>
      private frmFiltros(string aCampo, string aTabla, string aFiltro, string aTipoDato)
      {
         InitializeComponent();
         lblCampo.Text = aCampo;
         tabla = aTabla;
         tipoDato = aTipoDato;

         init();
         loadFiltros(aFiltro);
      }
      #endregion::Contructor::

      #region::Methods::

      /// <summary>
      /// Fills hshCondiciones and adds two grid columns: a combo box of conditions, then a value
      /// column whose kind follows the type. Hashtable.Add throws on a duplicate key, so this runs
      /// once per instance.
      /// </summary>
      private void init()
      {

         hshCondiciones.Add("es igual a", " = 'valor'");
         hshCondiciones.Add("no es igual a", " <> 'valor'");
         hshCondiciones.Add("es mayor o igual que", " >= 'valor'");
         hshCondiciones.Add("es menor o igual que", " <= 'valor'");
         hshCondiciones.Add("es mayor que", " > 'valor'");
         hshCondiciones.Add("es menor que", " < 'valor'");
         hshCondiciones.Add("comienza con", " like 'valor%'");
         hshCondiciones.Add("no comienza con", " not like 'valor%'");

         DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
         col.Width = 150;
         col.HeaderText = "Condición";

         dgvFiltros.Columns.Add(col);

         // Case-insensitive, so "bit" and "Bit" both match. Any other type, including an empty
         // one, gets the default column with all eight conditions.
         switch (tipoDato.ToUpper())
         {
            case ("BIT"):
               {
                  col.Items.Add("es igual a");
                  col.Items.Add("no es igual a");

                  DataGridViewCheckBoxColumn check = new DataGridViewCheckBoxColumn();
                  check.HeaderText = "Valor";
                  dgvFiltros.Columns.Add(check);
                  break;
               }
            case ("DATETIME"):
               {
                  col.Items.Add("es igual a");
                  col.Items.Add("no es igual a");
                  col.Items.Add("es mayor o igual que");
                  col.Items.Add("es menor o igual que");
                  col.Items.Add("es mayor que");
                  col.Items.Add("es menor que");

                  CalendarColumn cal = new CalendarColumn();
                  cal.HeaderText = "Valor";
                  dgvFiltros.Columns.Add(cal);
                  break;
               }
            case ("TEXT"):
               {
                  col.Items.Add("comienza con");
                  col.Items.Add("no comienza con");

                  dgvFiltros.Columns.Add("valor", "Valor");
                  break;
               }
            default:
               {
                  col.Items.Add("es igual a");
                  col.Items.Add("no es igual a");
                  col.Items.Add("es mayor o igual que");
                  col.Items.Add("es menor o igual que");
                  col.Items.Add("es mayor que");
                  col.Items.Add("es menor que");
                  col.Items.Add("comienza con");
                  col.Items.Add("no comienza con");

                  dgvFiltros.Columns.Add("valor", "Valor");
                  break;
               }
         }
      }

      private void loadFiltros(string aFiltro)
      {
         // Esta función se encarga de convertir el string Filtros de los
         // diferentes campos en los valores de cada una de las columnas del grid
         // para que los filtros existentes se muestren en la forma correcta.

         if (aFiltro == "")
            return;

         string parte, condicion, valor;

         // btnAceptar joins the pieces with " AND ", so splitting on SEPARADOR gives back one
         // condition per piece. The match is case-sensitive.
         string[] filtros = Regex.Split(aFiltro, SEPARADOR);

         foreach (string filtro in filtros)
         {
            // Example piece "Clientes.Nombre like 'Ju%'": the first space is at 15 and the first
            // quote at 21, so the text between them trims to "like". A piece with no space or no
            // quote makes Substring throw, and the outer catch skips that piece.
            parte = filtro.Trim();
            try
            {
               // Aquí se obtiene le condición
               condicion = parte.Substring(parte.IndexOf(" "), parte.IndexOf("'") - parte.IndexOf(" "));
               condicion = condicion.Trim();

               string texto;
               foreach (string key in this.hshCondiciones.Keys)
               {
                  texto = this.hshCondiciones[key].ToString();

                  // Se filtra todo al texto anterior a las comillas de la condición
                  texto = texto.Substring(0, texto.IndexOf("'")).Trim();

                  // The eight operator texts are all different, and the match is exact, so "like"
                  // and "not like" stay apart and each piece adds at most one row.
                  if (texto == condicion)
                  {
                     try
                     {
                        // Aquí se obtiene el valor de la condición
                        valor = parte.Substring(parte.IndexOf("'") + 1, parte.LastIndexOf("'") - parte.IndexOf("'") - 1);
                        // Undoes the quote doubling done in btnAceptar, so "O''Ha" shows as O'Ha.
                        valor = valor.Replace("''", "'");
                        // Drops the % that the like templates add after the value; "Ju%" becomes
                        // "Ju".
                        if (valor.EndsWith("%"))
                           valor = valor.Substring(0, valor.Length - 1);

                        if (valor.StartsWith("%"))
                           valor = valor.Substring(1);

                        if (tipoDato.ToUpper() == "DATETIME")
                        {
                           try
                           {
                              // Reads the yyyyMMdd text that btnAceptar writes: four digits of
                              // year, two of month, two of day. A short or non-numeric value
                              // throws here and is caught, so no row is added.
                              int year = Convert.ToInt32(valor.Substring(0, 4));
                              int month = Convert.ToInt32(valor.Substring(4, 2));
                              int day = Convert.ToInt32(valor.Substring(6, 2));

                              this.dgvFiltros.Rows.Add(key, new DateTime(year, month, day));
                           }
                           catch (Exception)
                           {
                           }
                        }
                        else if (tipoDato.ToUpper() == "BIT")
                        {
                           // "true" in any case, or "1", checks the box; any other value leaves it
                           // unchecked.
                           if (valor.ToUpper() == "TRUE" || valor == "1")
                              this.dgvFiltros.Rows.Add(key, true);
                           else
                              this.dgvFiltros.Rows.Add(key, false);
                        }
                        else
                        {
                           this.dgvFiltros.Rows.Add(key, valor);
                        }
                     }
                     catch (Exception)
                     {
                     }
                  }
               }
            }
            catch (Exception)
            {
            }
         }
      }

      /// <summary>
      /// Returns true only when Aceptar closed the form. Cancelar and Escape leave whereClause
      /// empty, and frmConfigura.filtro stays empty as well.
      /// </summary>
      public static bool muestraDialogo(string aNombre, string aTabla, string aFiltro, string aTipoDato)
      {
         frmConfigura.filtro = "";
         whereClause = "";
         frmFiltros form = new frmFiltros(aNombre, aTabla, aFiltro, aTipoDato);
         form.ShowDialog();
         return whereClause != "";
      }

      #endregion::Methods::

      private void frmFiltros_Paint(object sender, PaintEventArgs e)
      {
         // Draws a one-pixel-high gray rectangle at y = 30, as wide as the grid, as a rule under
         // the field name.
         e.Graphics.DrawRectangle(Pens.DarkGray, new Rectangle(dgvFiltros.Location.X, 30, dgvFiltros.Width, 1));
      }

      /// <summary>
      /// Static, so it outlives the form and muestraDialogo can read it after ShowDialog. It is
      /// shared by every instance and reset on each call.
      /// </summary>
      private static string whereClause = "";

      private void btnCancelar_Click(object sender, EventArgs e)
      {
         Close();
      }

      /// <summary>
      /// Example: tabla "Clientes", field "Nombre", row ("comienza con", "O'Ha") gives
      /// "Clientes.Nombre like 'O''Ha%'". A second row is appended after " AND ". Any exception in
      /// a row skips only that row.
      /// </summary>
      private void btnAceptar_Click(object sender, EventArgs e)
      {
         string condicion;
         foreach (DataGridViewRow fila in dgvFiltros.Rows)
         {
            // Rows with either cell empty are skipped, including the grid's new-row line. An
            // untouched BIT check box is empty and means false.
            if (fila.Cells[0].Value != null && (fila.Cells[1].Value != null || tipoDato.ToUpper() == "BIT"))
            {
               try
               {
                  condicion = hshCondiciones[fila.Cells[0].Value].ToString();
                  if (tipoDato.ToUpper() == "DATETIME")
                  {
                     DateTime fecha = (DateTime)fila.Cells[1].Value;
                     // Written as yyyyMMdd, the form loadFiltros parses back.
                     condicion = condicion.Replace("valor", fecha.ToString("yyyyMMdd"));
                  }
                  else if (tipoDato.ToUpper() == "BIT")
                  {
                     // Convert.ToBoolean returns false for a null cell, so a box that was never
                     // clicked produces "false".
                     if (Convert.ToBoolean(fila.Cells[1].Value))
                        condicion = condicion.Replace("valor", "true");
                     else
                        condicion = condicion.Replace("valor", "false");
                  }
                  else
                  {
                     // Doubling each quote keeps the value a single quoted literal. SEPARADOR then
                     // treats an " AND " inside the value as text, because an odd number of quotes
                     // follows it.
                     condicion = condicion.Replace("valor", fila.Cells[1].Value.ToString().Replace("'", "''"));
                  }

                  if (whereClause != "")
                     whereClause += " AND ";

                  // The label's text is used as the column name, so it must hold the field name
                  // given to the constructor.
                  whereClause = whereClause + tabla + "." + lblCampo.Text + condicion;
               }
               catch (Exception)
               {
               }
            }
         }

         // Takes the real clause, possibly empty, before the placeholder below is applied.
         frmConfigura.filtro = whereClause;

         // A single space makes muestraDialogo report acceptance even when no row qualified; the
         // caller still sees an empty frmConfigura.filtro.
         if (whereClause == "")
            whereClause = " ";

         Close();
      }

      private void frmFiltros_Shown(object sender, EventArgs e)
      {
         // Puts focus on the grid so typing and Escape reach it at once.
         dgvFiltros.Select();
      }

      private void frmFiltros_KeyPress(object sender, KeyPressEventArgs e)
      {
         if (e.KeyChar == (char)Keys.Escape)
         {
            this.Close();
         }
      }

      /// <summary>
      /// Escape inside the grid closes the dialog like Cancelar, with whereClause left empty.
      /// </summary>
      private void dgvFiltros_KeyPress(object sender, KeyPressEventArgs e)
      {
         if (e.KeyChar == (char)Keys.Escape)
         {
            this.Close();
         }
      }

      /// <summary>
      /// Collects the distinct row indices of the selected cells, then removes the largest
      /// remaining index on each pass so lower indices stay valid. Example: with rows 1 and 3
      /// selected, row 3 goes first, then row 1. Removing the grid's new-row line throws and is
      /// caught.
      /// </summary>
      private void quitarFiltroToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (dgvFiltros.SelectedCells == null)
            return;

         ArrayList indices = new ArrayList();

         // recorre todas las celdas seleccionadas y agrega el indice de su fila al ArrayList
         for (int i = 0; i < dgvFiltros.SelectedCells.Count; i++)
         {
            if (!indices.Contains(dgvFiltros.SelectedCells[i].RowIndex))
               indices.Add(dgvFiltros.SelectedCells[i].RowIndex);
         }

         // borra de abajo hacia arriba para no tener problemas con los indices
         while (indices.Count > 0)
         {
            int maxIndice = (int)indices[0];
            int pos = 0;
            for (int x = 0; x <= indices.Count - 1; x++)
            {
               if ((int)indices[x] > maxIndice)
               {
                  maxIndice = (int)indices[x];
                  pos = x;
               }
            }
            try
            {
               indices.RemoveAt(pos);
            }
            catch (Exception)
            {
            }

            try
            {
               dgvFiltros.Rows.RemoveAt(maxIndice);
                    }
            catch (Exception)
            {
            }
         }
      }
        

      private void limpiarTodoToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            // Removes every filter row; no clause is built until Aceptar is pressed.
            dgvFiltros.Rows.Clear();
        }
        catch (Exception)
        {
        }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Disposes the container that owns the context menu before the base form releases its
        // controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFiltros));
            this.label1 = new System.Windows.Forms.Label();
            this.lblCampo = new System.Windows.Forms.Label();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.dgvFiltros = new System.Windows.Forms.DataGridView();
            this.cmsFiltros = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.quitarFiltroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.limpiarTodoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiltros)).BeginInit();
            this.cmsFiltros.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(147, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Mostrar las filas en las cuales:";
            // 
            // lblCampo
            // 
            this.lblCampo.AutoSize = true;
            this.lblCampo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCampo.Location = new System.Drawing.Point(14, 13);
            this.lblCampo.Name = "lblCampo";
            this.lblCampo.Size = new System.Drawing.Size(116, 13);
            this.lblCampo.TabIndex = 5;
            this.lblCampo.Text = "NombreCampo       ";
            // 
            // btnAceptar
            // 
            this.btnAceptar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAceptar.Location = new System.Drawing.Point(170, 190);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(75, 23);
            this.btnAceptar.TabIndex = 6;
            this.btnAceptar.Text = "Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelar.Location = new System.Drawing.Point(263, 190);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 7;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // dgvFiltros
            // 
            this.dgvFiltros.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFiltros.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFiltros.ContextMenuStrip = this.cmsFiltros;
            this.dgvFiltros.Location = new System.Drawing.Point(17, 67);
            this.dgvFiltros.Name = "dgvFiltros";
            this.dgvFiltros.Size = new System.Drawing.Size(321, 110);
            this.dgvFiltros.TabIndex = 8;
            this.dgvFiltros.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgvFiltros_KeyPress);
            // 
            // cmsFiltros
            // 
            this.cmsFiltros.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.quitarFiltroToolStripMenuItem,
            this.toolStripSeparator1,
            this.limpiarTodoToolStripMenuItem});
            this.cmsFiltros.Name = "cmsFiltros";
            this.cmsFiltros.Size = new System.Drawing.Size(149, 54);
            // 
            // quitarFiltroToolStripMenuItem
            // 
            this.quitarFiltroToolStripMenuItem.Name = "quitarFiltroToolStripMenuItem";
            this.quitarFiltroToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.quitarFiltroToolStripMenuItem.Text = "Quitar filtro(s)";
            this.quitarFiltroToolStripMenuItem.Click += new System.EventHandler(this.quitarFiltroToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(145, 6);
            // 
            // limpiarTodoToolStripMenuItem
            // 
            this.limpiarTodoToolStripMenuItem.Name = "limpiarTodoToolStripMenuItem";
            this.limpiarTodoToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.limpiarTodoToolStripMenuItem.Text = "Limpiar todo";
            this.limpiarTodoToolStripMenuItem.Click += new System.EventHandler(this.limpiarTodoToolStripMenuItem_Click);
            // 
            // frmFiltros
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 221);
            this.Controls.Add(this.dgvFiltros);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.lblCampo);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmFiltros";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Filtros";
            this.Shown += new System.EventHandler(this.frmFiltros_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmFiltros_Paint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmFiltros_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiltros)).EndInit();
            this.cmsFiltros.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

   }
}
