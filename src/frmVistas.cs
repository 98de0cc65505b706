/*
 * Hosts a tabbed window in which each tab shows the result of one saved SQL view. When the form is
 * first shown, it reads the active rows of the views table through the connection pool, builds a
 * Vista and a tab for each row, and runs the first view. A view runs on bkwEjecutaVista while
 * bkwProgressEjecutaVista animates a progress panel and re-enables the controls once the first
 * worker is done. Tab changes, refresh and saved edits reuse that same worker pair. The vistas
 * list and the tab pages are kept in the same order, with at most one extra trailing tab for an
 * unsaved view, so a tab index doubles as an index into vistas. Results are loaded into the shared
 * dSet and bound to the grid through bSource, with a capped TOP rerun when loading fails; the
 * result can then be exported to Excel or to text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Collections;
using log4net;
using System.Runtime.InteropServices;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using Excel = Microsoft.Office.Interop.Excel;

namespace Vistas
{
    /// <summary>
    /// A tab index below vistas.Count refers to a saved view. The index equal to vistas.Count, when
    /// that tab exists, is the unsaved placeholder tab titled NUEVA_VISTA, which has no Vista
    /// behind it.
    /// </summary>
    public class frmVistas : Form
    {
        /// <summary>
        /// Holds Vista objects in tab order. Entries are added by loadVistas and actualizaQuery and
        /// removed by eliminarVista, each time together with the matching tab.
        /// </summary>
        public ArrayList vistas = new ArrayList();
        /// <summary>
        /// Created on the first call to configurarVista and reused afterwards, so the same
        /// configuration window instance serves every tab.
        /// </summary>
        private frmConfigura frmConfig;

        /// <summary>
        /// Session whose connection string reaches the views table named by tablaVistas and runs
        /// every view query.
        /// </summary>
        public Sesion sesionEmpresa;
        public String tablaVistas;
        /// <summary>
        /// These session and table names are only handed on to frmConfigura; this form runs no
        /// query against them itself.
        /// </summary>
        public Sesion sesionRelacionTablas;
        public String tablaDisponibles;
        public String tablaRelacion;

        /// <summary>
        /// Index of the tab whose view was last started. It starts at -1 and is compared by
        /// tabVistas_SelectedIndexChanged to skip reruns of the same tab and to restore the
        /// selection while a view is still running.
        /// </summary>
        int currentIndex = -1;
        /// <summary>
        /// The connection and reader are shared between ejecutaQuery and topaConsultaVista, which
        /// may swap in a new connection and reader partway through a run; both methods run on the
        /// bkwEjecutaVista thread.
        /// </summary>
        Conexion conexion;
        SqlDataReader dReader;
        public DataSet dSet;
        BindingSource bSource;

        /// <summary>
        /// Title of the placeholder tab for an unsaved view. It matches the designer text of
        /// tabPage1.
        /// </summary>
        const string NUEVA_VISTA = "<Nueva Vista 1>";
        const string MSG_VISTA_EN_EJECUCION = "No se puede continuar hasta que finalice la vista actual.";
        /// <summary>
        /// Shared by all instances. The public constructor calls initLog only while log is still
        /// null, so the logger is configured once per process.
        /// </summary>
        public static ILog log;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem vistasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem herramientasToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.TabControl tabVistas;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ContextMenuStrip cmsGrid;
        private System.Windows.Forms.ToolStripMenuItem configurarVistaToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnNueva;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.DataGridView dgvVista;
        private System.ComponentModel.BackgroundWorker bkwLoadVistas;
        private System.ComponentModel.BackgroundWorker bkwProgress;
        private System.Windows.Forms.Panel pnlObteniendoVista;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.ProgressBar progressObteniendo;
        private System.ComponentModel.BackgroundWorker bkwEjecutaVista;
        private System.ComponentModel.BackgroundWorker bkwProgressEjecutaVista;
        private System.Windows.Forms.Panel pnlCargandoVistas;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.ToolStripButton btnCerrar;
        private System.Windows.Forms.ToolStripButton btnEliminar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.ToolStripMenuItem nuevaVistaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurarVistaToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem eliminarVistaToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem cerrarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportarAExcelToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnConfigurar;
        private System.Windows.Forms.ToolStripButton btnRefrescar;
        private System.Windows.Forms.ToolStripMenuItem exportarATXTToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Panel pnlExportandoExcel;
        private System.Windows.Forms.ProgressBar progressExcel;
        private System.Windows.Forms.Label lblExportandoExcel;
        private System.Windows.Forms.Button btnCancelarExcel;
        private System.Windows.Forms.Label lblNumRegistros;

        /// <summary>
        /// Matches addTab's signature, so addTab can re-post itself onto the UI thread together
        /// with its title argument.
        /// </summary>
        private delegate void Invoker(string parameter);

        /// <summary>
        /// Fills both sessions and the three table names with fixed values. Unlike the public
        /// constructor it does not call initLog, so log must already be set before any error path
        /// dereferences it.
        /// </summary>
        private frmVistas()
        {
            InitializeComponent();
            this.sesionEmpresa = new Sesion();
            this.sesionEmpresa.setEmpresaServidorUsuario("ctEmpresa Volumen", "", "", @"devhost.example\sqlexpress");
            this.tablaVistas = "nom10036";
            this.sesionRelacionTablas = new Sesion();
            this.sesionRelacionTablas.setEmpresaServidorUsuario("nomGenerales", "", "", @"devhost.example\sqlexpress");
            this.tablaDisponibles = "vistatabla";
            this.tablaRelacion = "vistarelacion";
        }

        /// <summary>
        /// Null sessions are replaced with new Sesion objects, so later calls never dereference
        /// null. Table names are stored as given; an empty aTablaVistas makes loadVistas skip
        /// loading entirely.
        /// </summary>
        public frmVistas(Sesion aSesionEmpresa, Sesion aSesionRelacionTablas, String aTablaVistas, String aTablaDisponibles, String aTablaRelacion)
        {
            InitializeComponent();
            if (aSesionEmpresa == null) aSesionEmpresa = new Sesion();
            this.sesionEmpresa = aSesionEmpresa;
            this.tablaVistas = aTablaVistas;
            if (aSesionRelacionTablas == null) aSesionRelacionTablas = new Sesion();
            this.sesionRelacionTablas = aSesionRelacionTablas;
            this.tablaDisponibles = aTablaDisponibles;
            this.tablaRelacion = aTablaRelacion;

            if (log == null)
            {
                initLog();
            }
        }


        /// <summary>
        /// Este método se usa en el main en caso de llamarse el dll desde Sistema
        /// </summary>
        public static void initLog()
        {
            // The logger is named after the type that declares this method, frmVistas.
            log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            string basePath;
            try
            {
                // CreateSubKey opens the key, or creates it when it is absent. A missing
                // DirectorioBaseSQL value makes ToString throw on null, and the catch then falls
                // back to a fixed directory.
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
                basePath = key.GetValue("DirectorioBaseSQL").ToString();
            }
            catch (Exception e)
            {
                basePath = @"C:\Archivos de Programa\Velrilor\Bin\";
            }
            // Guarantees a trailing separator so the file name appends correctly; for example, a
            // base of D:\App becomes D:\App\ and the config path becomes D:\App\Vistas.config.
            if (!basePath.EndsWith("\\")) basePath += "\\";
            // log4net takes its appenders and levels from Vistas.config in that base directory.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(basePath + "Vistas.config"));
        }

        /// <summary>
        /// Aquí se cargan las vistas de la base de datos
        /// </summary>
        private void frmVistas_Shown(object sender, EventArgs e)
        {
            // Clears the designer's placeholder tab so that tabs match one to one the views
            // loadVistas is about to add.
            this.tabVistas.TabPages.Clear();
            // Controls stay disabled until loading ends. They are re-enabled either by loadVistas'
            // empty-table branch or by bkwProgressEjecutaVista after the first view runs.
            this.enableControls(false);
            // Both workers start together: bkwProgress polls bkwLoadVistas.IsBusy to animate the
            // loading panel for as long as loadVistas runs.
            bkwLoadVistas.RunWorkerAsync();
            bkwProgress.RunWorkerAsync();
        }

        /// <summary>
        /// Aquí se cargan las vistas activas y se ejecuta la primera
        /// </summary>
        private void loadVistas()
        {
            // With no table name, nothing is read and no tab is added.
            if (tablaVistas == "") return;
            Conexion conn;
            // The loop below reads columns by position: columns 0, 1 and 2 are cast to int, string
            // and string for the Vista, and column 1 is also used as the tab title.
            String lSQL = "SELECT * FROM " + this.tablaVistas + " WHERE activa = 1";
            String connString = (String)sesionEmpresa.get("stringConexion");
            try
            {
                // If the pool cannot supply a connection, the database and server from the session
                // are shown and loading stops.
                conn = PoolConexiones.getConexion(connString);
            }
            catch (Exception e)
            {
                MessageBox.Show("Hubo un error al iniciar el módulo de vistas '" + this.sesionEmpresa.bdd + "' en servidor '" + this.sesionEmpresa.servidor + "' \nError: " + e.Message, "Error");
                if (log.IsErrorEnabled) log.Error("loadVistas - Iniciar módulo", e);
                return;
            }
            SqlDataReader dReader;
            try
            {
                // If the query fails, the connection is handed back with cerrar before the error
                // is reported.
                dReader = conn.ejecutaQuery(lSQL);
            }
            catch (Exception e)
            {
                conn.cerrar();
                MessageBox.Show("No se pudieron obtener las vistas de la base de datos '" + this.sesionEmpresa.bdd + "' en servidor '" + this.sesionEmpresa.servidor + "' \nError: " + e.Message, "Error");
                if (log.IsErrorEnabled) log.Error("loadVistas", e);
                return;
            }
            // The first view is the one this load runs, so adding the first tab (which selects it)
            // must not start a second run.
            currentIndex = 0;
            while (dReader.Read())
            {
                try
                {
                    // A row whose first three columns cannot be cast, because of a wrong type or
                    // DBNull, stops the loop. Views added before it stay, and the failing row gets
                    // no tab.
                    vistas.Add(new Vista((int)dReader.GetValue(0), (string)dReader.GetValue(1), (string)dReader.GetValue(2)));
                }
                catch (Exception e)
                {
                    MessageBox.Show("La tabla de vistas " + this.tablaVistas + " es inválida. \nError: " + e.Message);
                    if (log.IsErrorEnabled) log.Error("loadVistas", e);
                    break;
                }
                // This runs on the bkwLoadVistas thread, so addTab posts to the UI thread. Tabs
                // still appear in read order, which keeps each tab index equal to its vistas
                // index.
                addTab((String)dReader.GetValue(1));
            }
            dReader.Close();
            conn.cerrar();
            // With no valid rows, only the placeholder tab is added and the controls are
            // re-enabled on the UI thread; no view runs.
            if (vistas.Count == 0)
            {
                addTab(NUEVA_VISTA);
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.enableControls(true);
                }));
            }
            else
            {
                // Otherwise view 0 runs, and the progress worker re-enables the controls when that
                // run ends.
                this.enableControls(false);
                bkwEjecutaVista.RunWorkerAsync(0);
                bkwProgressEjecutaVista.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Obtiene el máximo número de registros que una vista va acumulando.
        /// </summary>
        /// <returns>Número máximo de registros a mostrar.</returns>
        private int getMaximoNumeroRegistros()
        {
            StreamReader streamReader = null;
            // Stays 0 when the registry key, the file or a parsable first line is missing. Callers
            // treat 0 as "use 500000".
            int maximoNumeroRegistros = 0;
            try
            {
                RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
                // When the direct key is absent, the key under WOW6432Node is tried. If both are
                // missing, GetValue throws on null and the empty catch returns 0.
                if (registryKey == null)
                {
                    registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
                }
                object directorioBaseSql = registryKey.GetValue("DirectorioBaseSQL");
                // Only the first line of Vistas.txt in the DirectorioBaseSQL folder is read. For
                // example, "200000" gives a limit of 200000, while "abc" fails TryParse and leaves
                // 0.
                string filePath = directorioBaseSql + "\\Vistas.txt";
                if (File.Exists(filePath))
                {
                    streamReader = new StreamReader(filePath);
                    string maximoStr = streamReader.ReadLine();
                    int.TryParse(maximoStr, out maximoNumeroRegistros);
                }
            }
            catch { }
            finally
            {
                // The file is closed whether parsing succeeded or threw.
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }

            return maximoNumeroRegistros;
        }

        /// <summary>
        /// Añade una tab
        /// </summary>
        /// <param name="title">Título de la tab</param>
        private void addTab(String title)
        {
            // When called from a worker thread, BeginInvoke queues this same call on the UI thread
            // and returns without waiting. Queued calls run in order, so tabs keep their read
            // order.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Invoker(addTab), new object[] { title });
                return;
            }
            tabVistas.TabPages.Add(title);
        }

        /// <summary>
        /// Invoca a la ventana frmConfigura que sirve para la construcción de la consulta.
        /// </summary>
        private void configurarVista()
        {
            // Passing this gives the configuration window a reference to this form's public
            // members, along with the sessions and table names it needs.
            if (frmConfig == null) frmConfig = new frmConfigura(this, sesionEmpresa, sesionRelacionTablas, tablaDisponibles, tablaRelacion);

            String aConsulta = "";
            // The trailing unsaved tab has index vistas.Count and no Vista behind it, so the
            // window opens with an empty query.
            if (tabVistas.SelectedIndex < vistas.Count)
                aConsulta = ((Vista)vistas[tabVistas.SelectedIndex]).sentenciaSQL;

            // The tab title is passed as the view name, so a new view starts out named after the
            // placeholder.
            frmConfig.Mostrar(tabVistas.TabPages[tabVistas.SelectedIndex].Text, aConsulta);


        }

        private void nuevaVista()
        {
            // The placeholder is added only when every tab already has a view, so at most one
            // unsaved tab ever exists.
            if (tabVistas.TabPages.Count == vistas.Count)
            {
                tabVistas.TabPages.Add(NUEVA_VISTA);
                lblNumRegistros.Text = "";
            }
            // Clearing the grid keeps the previous view's rows from showing under the new tab.
            dgvVista.DataSource = null;
            // Selecting the new tab raises tabVistas_SelectedIndexChanged. When no view is
            // running, that starts a run for index vistas.Count, which getVistaActual cannot
            // index, so the grid is simply cleared. When a view is running, the selection is set
            // back to currentIndex and the configuration window opens for that tab.
            tabVistas.SelectedIndex = tabVistas.TabCount - 1; //solo para mover nueva vista al final
            configurarVista();
        }

        /// <summary>
        /// Removes the trailing unsaved tab, if there is one, and brings this form to the front.
        /// Any exception from the removal is ignored.
        /// </summary>
        public void quitarPestañaNuevaVista()
        {
            if (tabVistas.TabPages.Count > vistas.Count)
            {
                try
                {
                    tabVistas.TabPages.RemoveAt(tabVistas.TabCount - 1);
                }
                catch (Exception e) { }
            }
            this.BringToFront();
        }

        private void eliminarVista()
        {
            // Only a saved view can be deleted; on the placeholder tab nothing happens.
            if (tabVistas.SelectedIndex < vistas.Count)
            {
                if (MessageBox.Show("¿Seguro que desea eliminar la vista? ", "Confirmación", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // delete reports failure with a negative result; any other value counts as
                    // success.
                    int resultado = ((Vista)vistas[tabVistas.SelectedIndex]).delete(this.sesionEmpresa, this.tablaVistas);
                    if (resultado < 0)
                    {
                        MessageBox.Show("Hubo un error al eliminar la vista");
                    }
                    else
                    {
                        // The Vista is removed first because removing the tab page changes
                        // SelectedIndex. Dropping the same index from both lists keeps them
                        // aligned.
                        vistas.RemoveAt(tabVistas.SelectedIndex);
                        tabVistas.TabPages.RemoveAt(tabVistas.SelectedIndex);
                        // When the last tab is removed, a placeholder tab keeps the tab strip from
                        // being empty.
                        if (tabVistas.TabPages.Count == 0)
                        {
                            dgvVista.DataSource = null;
                            tabVistas.TabPages.Add(NUEVA_VISTA);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ejecuta la sentencia SQL
        /// </summary>
        /// <param name="vista">Número de la vista</param>
        private void getVistaActual(int vista)
        {
            string sentenciaSQL;
            try
            {
                // An index past the end of the list, such as the unsaved tab's, makes the
                // ArrayList indexer throw. The grid is then cleared on the UI thread and no query
                // runs.
                sentenciaSQL = ((Vista)vistas[vista]).sentenciaSQL;
            }
            catch (Exception e)
            {
                this.dgvVista.BeginInvoke(new MethodInvoker(() =>
                {
                    this.dgvVista.DataSource = null;
                }));
                return;
            }
            if (sentenciaSQL == "") return; //New View, sin nada
            ejecutaQuery(sentenciaSQL);
        }

        private void muestraErrorEjecutaQuery(Exception e, string connString)
        {
            // This runs on the worker thread: the grid is cleared through BeginInvoke, while the
            // message boxes are shown from the worker itself.
            this.dgvVista.BeginInvoke(new MethodInvoker(() =>
            {
                this.dgvVista.DataSource = null;
            }));

            // Errors whose message contains "Memory" get advice to add filters to the view; any
            // other error shows its own message.
            if (e.Message.Contains("Memory"))
            {
                MessageBox.Show("Se detectó un error de consumo de memoria generado por la cantidad de registros de la vista. \n\nSe sugiere agregar filtros a la vista y cerrar la aplicación para que los cambios surtan efecto.");
            }
            else
            {
                MessageBox.Show("No se pudo obtener la vista. \nError: " + e.Message);
            }
            if (log.IsErrorEnabled)
            {
                log.Error("ejecutaQuery", e);
                string connStringSinPassword = "";
                try
                {
                    // The Password key is removed before the connection string is logged. If the
                    // string cannot be parsed, an empty string is logged instead.
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connString);
                    builder.Remove("Password");
                    connStringSinPassword = builder.ConnectionString;
                }
                catch { }
                log.Error("connString - " + connStringSinPassword);	//No guardar contraseña
            }
        }

        /// <summary>
        /// Topa la consulta de la vista
        /// </summary>
        /// <param name="limiteRegistros">Límite de registros</param>
        /// <param name="lSQL">Consulta SlQ</param>
        /// <param name="connString">Cadena de conexión</param>
        /// <returns>true: si se topó exitosamente; false: si falló.</returns>
        private bool topaConsultaVista(int limiteRegistros, string lSQL, string connString)
        {
            try
            {
                // Only the first uppercase word SELECT gets the TOP, after its DISTINCT if it has
                // one, so subqueries stay whole. For example, with a limit of 500000, "SELECT a
                // FROM t" becomes "SELECT TOP (500000)  a FROM t".
                lSQL = new Regex("SELECT(\\s+DISTINCT)?").Replace(lSQL, "$0 TOP (" + limiteRegistros.ToString() + ") ", 1);
                // The reader from the failed load is closed before the capped query runs on the
                // same connection.
                dReader.Close();
                dReader = conexion.ejecutaQuery(lSQL);
            }
            catch
            {
                // If the capped query fails on the current connection, it is retried once on a
                // fresh connection from the pool, and the failed one goes back to the pool. Only a
                // failure of that second attempt reports an error and returns false.
                try
                {
                    Conexion anterior = conexion;
                    conexion = PoolConexiones.getConexion(connString);
                    anterior.cerrar();
                    dReader.Close();
                    dReader = conexion.ejecutaQuery(lSQL);
                }
                catch (Exception e)
                {
                    conexion.cerrar();
                    muestraErrorEjecutaQuery(e, connString);
                    return false;
                }
            }
            conexion.cerrar();
            try
            {
                // Clearing the DataSet drops any rows left by the failed attempt before the capped
                // result is loaded into the "Vista" table.
                dSet.Clear();
                dSet.Load(dReader, LoadOption.OverwriteChanges, "Vista");
            }
            catch (Exception e)
            {
                // If the capped load also fails, the error has already been shown and the grid
                // cleared; false tells the caller to stop.
                muestraErrorEjecutaQuery(e, connString);
                dReader.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ejecuta la consulta SQL y manda las consultas al grid
        /// </summary>
        /// <param name="aQuery">Consulta SQL</param>
        private void ejecutaQuery(String aQuery)
        {
            if (aQuery == "") return; //New View, sin nada
            // Stays 0 unless a capped rerun happens. A nonzero value later enables the "only the
            // first N rows" warning.
            int limiteRegistros = 0;
            String connString = this.sesionEmpresa.getConnectionString();
            // Stored in the field so topaConsultaVista can replace it during a capped rerun.
            conexion = PoolConexiones.getConexion(connString);
            try
            {
                dReader = conexion.ejecutaQuery(aQuery);
            }
            catch (Exception e)
            {
                conexion.cerrar();
                muestraErrorEjecutaQuery(e, connString);
                return;
            }
            // A new DataSet for each run. The grid stays bound to the previous bSource until the
            // UI update below replaces it.
            dSet = new DataSet();
            try
            {
                dSet.Load(dReader, LoadOption.OverwriteChanges, "Vista");
            }
            catch
            {
                // Any failure while loading switches to one capped rerun. The limit comes from
                // Vistas.txt, or is 500000 when that yields 0.
                limiteRegistros = getMaximoNumeroRegistros();
                if (limiteRegistros == 0)
                {
                    limiteRegistros = 500000;
                }
                if (!topaConsultaVista(limiteRegistros, aQuery, connString))
                {
                    return;
                }
            }
            conexion.cerrar();
            dReader.Close();
            bSource = new BindingSource();
            try
            {
                // Indexing Tables[0] throws when the load produced no table. That case also leads
                // to one capped rerun and a second binding attempt.
                bSource.DataSource = dSet.Tables[0];
            }
            catch
            {
                limiteRegistros = getMaximoNumeroRegistros();
                if (limiteRegistros == 0)
                {
                    limiteRegistros = 500000;
                }
                if (!topaConsultaVista(limiteRegistros, aQuery, connString))
                {
                    return;
                }
                try
                {
                    bSource = new BindingSource();
                    bSource.DataSource = dSet.Tables[0];
                }
                catch (Exception e)
                {
                    muestraErrorEjecutaQuery(e, connString);
                    return;
                }
            }
            // The grid is updated on the UI thread because this method runs on bkwEjecutaVista.
            // The lambda reads bSource and dSet when it runs, not when it is posted.
            this.dgvVista.BeginInvoke(new MethodInvoker(() =>
            {
                // DataSource is nulled first because Rows.Clear is not allowed while the grid is
                // data-bound.
                this.dgvVista.DataSource = null;
                this.dgvVista.Rows.Clear();
                this.dgvVista.DataSource = bSource;
                this.dgvVista.ReadOnly = true; //porque hubo un error al dejar escribir al grid
                this.dgvVista.Refresh();

                // Exactly one row gets the singular label. Any other count uses the plural, for
                // example 1234 rows shows "1,234 registros"; N0 follows the current culture's
                // group separator.
                if (dSet.Tables[0].Rows.Count == 1)
                {
                    lblNumRegistros.Text = dSet.Tables[0].Rows.Count.ToString("N0") + " registro";
                }
                else
                {
                    lblNumRegistros.Text = dSet.Tables[0].Rows.Count.ToString("N0") + " registros";
                }

                // The warning appears only when a capped rerun happened and the result filled the
                // cap, for example a limit of 500000 with 500000 rows.
                if (limiteRegistros > 0 & dSet.Tables[0].Rows.Count >= limiteRegistros)
                {
                    MessageBox.Show("Se muestran sólo los primeros " + limiteRegistros.ToString("#,##0") + " registros de la vista. \nAgregue filtros a la vista para mostrar la información completa.");
                }
            }));

        }


        /// <summary>
        /// Evento del cambio de tabulador
        /// </summary>
        private void tabVistas_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips reselecting the running tab, including tab 0 while loadVistas runs, since
            // currentIndex is already 0 then. It also skips the -1 index of an empty tab control.
            if (tabVistas.SelectedIndex >= 0 & tabVistas.SelectedIndex != currentIndex)
            {
                // bkwProgressEjecutaVista stays busy until the view worker finishes, so it serves
                // as the "a view is running" flag.
                if (!this.bkwProgressEjecutaVista.IsBusy)
                {
                    this.enableControls(false);
                    bkwEjecutaVista.RunWorkerAsync(tabVistas.SelectedIndex);
                    bkwProgressEjecutaVista.RunWorkerAsync();
                    currentIndex = tabVistas.SelectedIndex;
                }
                else
                {
                    // Setting the selection back raises this event again, but the index then
                    // equals currentIndex, so nothing more happens.
                    tabVistas.SelectedIndex = currentIndex;
                    MessageBox.Show(MSG_VISTA_EN_EJECUCION);
                }
            }
        }

        /// <summary>
        /// Avanza la barra de progreso
        /// </summary>
        private void avanzaBarra()
        {
            // Wraps to the minimum once the bar is full, so it keeps cycling. With the default
            // range 0 to 100 and step 10, it goes 10, 20 and so on to 100, then resets to 0 and
            // steps to 10.
            if (progressBar1.Value == progressBar1.Maximum)
            {
                progressBar1.Value = progressBar1.Minimum;
            }
            progressBar1.PerformStep();
        }

        private void bkwLoadVistas_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs loadVistas off the UI thread; bkwProgress watches this worker's IsBusy.
            loadVistas();
        }

        private void bkwProgress_DoWork(object sender, DoWorkEventArgs e)
        {
            muestraCargandoVistas();
        }
        private void muestraCargandoVistas()
        {
            this.pnlCargandoVistas.BeginInvoke(new MethodInvoker(() =>
            {
                this.pnlCargandoVistas.Visible = true;
                // Centers the panel horizontally over the grid, halfway down. For example, a grid
                // 1025 wide and a panel 234 wide give x = 512 - 117 = 395.
                this.pnlCargandoVistas.Location = new Point(dgvVista.Size.Width / 2 - pnlCargandoVistas.Width / 2, dgvVista.Size.Height / 2);
            }));
            // Polls every 200 ms while loadVistas runs, posting one bar step to the UI thread per
            // tick.
            while (bkwLoadVistas.IsBusy)
            {
                progressBar1.BeginInvoke(new MethodInvoker(avanzaBarra));
                System.Threading.Thread.Sleep(200);
            }
            // The panel is hidden once loading ends. A view run started by loadVistas has its own
            // panel.
            this.pnlCargandoVistas.BeginInvoke(new MethodInvoker(() =>
            {
                this.pnlCargandoVistas.Visible = false;
            }));
        }

        /// <summary>
        /// Habilita y deshabilita el los controles
        /// </summary>
        /// <param name="aEnable"></param>
        private void enableControls(bool aEnable)
        {
            // Disables the toolbar, menu, grid and tabs together. The form's key handlers still
            // fire through KeyPreview, so Escape and Ctrl+N keep working.
            this.toolStrip1.Enabled = aEnable;
            this.menuStrip1.Enabled = aEnable;
            this.dgvVista.Enabled = aEnable;
            this.tabVistas.Enabled = aEnable;
        }




        /// <summary>
        /// Avanza la barra de progreso
        /// </summary>
        private void avanzaBarraObteniendo()
        {
            // Uses the same wrap-around stepping as avanzaBarra, applied to the bar of the
            // view-running panel.
            if (progressObteniendo.Value == progressObteniendo.Maximum)
            {
                progressObteniendo.Value = progressObteniendo.Minimum;
            }
            progressObteniendo.PerformStep();
        }

        /// <summary>
        /// BackGroundWorker para el background de obtener una vista
        /// </summary>
        private void bkwEjecutaVista_DoWork(object sender, DoWorkEventArgs e)
        {
            int aNumeroVista;
            try
            {
                // The argument is the tab index passed to RunWorkerAsync; a non-int argument ends
                // the work without running anything.
                aNumeroVista = (int)e.Argument;
            }
            catch (Exception ex)
            {
                return;
            }
            // getVistaActual runs the query synchronously on this thread, so IsBusy stays true for
            // the whole run.
            getVistaActual(aNumeroVista);
        }

        /// <summary>
        /// BackGroundWorker para el progress bar del Obteniendo Vista
        /// </summary>
        private void bkwProgressEjecutaVista_DoWork(object sender, DoWorkEventArgs e)
        {
            this.pnlObteniendoVista.BeginInvoke(new MethodInvoker(() =>
            {
                this.pnlObteniendoVista.Visible = true;
                this.pnlObteniendoVista.Location = new Point(dgvVista.Size.Width / 2 - pnlObteniendoVista.Width / 2, dgvVista.Size.Height / 2);
            }));
            // Loops for as long as bkwEjecutaVista is busy, stepping the bar on the UI thread
            // every 200 ms.
            while (bkwEjecutaVista.IsBusy)
            {
                progressObteniendo.BeginInvoke(new MethodInvoker(avanzaBarraObteniendo));
                System.Threading.Thread.Sleep(200);
            }
            this.pnlObteniendoVista.BeginInvoke(new MethodInvoker(() =>
            {
                this.pnlObteniendoVista.Visible = false;
            }));
            // Controls come back only after the view worker has ended. Every view run, whether
            // started by load, tab change, refresh or save, is re-enabled here.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                this.enableControls(true);
            }));
        }

        private void frmVistas_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Pool shutdown errors on close are logged, never shown to the user.
            try
            {
                PoolConexiones.cerrarPools();
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.Error("cerrarPools", ex);
            }
        }

        public void actualizaQuery(string aNombreVista, string aQuery)
        {
            Vista miVista;
            // A selected index equal to vistas.Count means the unsaved trailing tab. The view is
            // inserted, appended to vistas, and the tab renamed, which turns the placeholder into
            // a saved tab.
            if (tabVistas.SelectedIndex == vistas.Count)
            {
                miVista = new Vista(aNombreVista, aQuery);
                // A negative result from insert means failure: the placeholder tab and the list
                // stay as they were, and no view runs.
                if (miVista.insert(this.sesionEmpresa, this.tablaVistas) < 0)
                {
                    MessageBox.Show("Hubo un error al guardar la vista.");
                    return;
                }
                vistas.Add(miVista);
                tabVistas.TabPages[tabVistas.SelectedIndex].Text = miVista.nombre;
            }
            else
            {
                Boolean modificado = false;
                miVista = (Vista)vistas[tabVistas.SelectedIndex];
                // Only changed fields are written. When nothing changed, update is skipped but the
                // view is still rerun below.
                if (miVista.nombre != aNombreVista)
                {
                    miVista.nombre = aNombreVista;
                    tabVistas.TabPages[tabVistas.SelectedIndex].Text = miVista.nombre;
                    modificado = true;
                }
                if (miVista.sentenciaSQL != aQuery)
                {
                    miVista.sentenciaSQL = aQuery;
                    modificado = true;
                }
                if (modificado)
                {
                    if (miVista.update(this.sesionEmpresa, this.tablaVistas) < 0){
                        MessageBox.Show("Hubo un error al guardar la vista.");
                        return;
                    }
                }
            }

            // Brings the form forward and reruns the selected view, so the grid reflects the saved
            // query.
            this.BringToFront();
            this.enableControls(false);
            bkwEjecutaVista.RunWorkerAsync(tabVistas.SelectedIndex);
            bkwProgressEjecutaVista.RunWorkerAsync();
        }

        private void configurarVistaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            configurarVista();
        }

        private void btnEliminar_Click(object sender, EventArgs e)
        {
            eliminarVista();
        }

        private void exportarExcel()
        {
            // Export needs a bound grid and a saved view selected.
            if (dgvVista.DataSource != null)
            {
                if (tabVistas.SelectedIndex < vistas.Count)
                {
                    saveFileDialog1.FileName = tabVistas.TabPages[tabVistas.SelectedIndex].Text;
                    // Angle brackets are removed from the suggested file name; for example,
                    // "<Ventas>" becomes "Ventas".
                    saveFileDialog1.FileName = saveFileDialog1.FileName.Replace("<", "");
                    saveFileDialog1.FileName = saveFileDialog1.FileName.Replace(">", "");
                    saveFileDialog1.Filter = "Archivos de Excel (.xls)|*.xls";
                    saveFileDialog1.DefaultExt = "xls";
                    saveFileDialog1.OverwritePrompt = false;

                    //default en C:\\velrilor\empresas\reportes\nominas
                    String initialDir;
                    try
                    {
                        // DirectorioReportesSQL supplies the starting folder. A missing key or
                        // value makes this throw, and the catch falls back to a fixed folder.
                        RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
                        initialDir = key.GetValue("DirectorioReportesSQL").ToString();
                    }
                    catch (Exception ex)
                    {
                        initialDir = @"C:\velrilor\empresas\reportes\nominas";
                    }
                    saveFileDialog1.InitialDirectory = initialDir;

                    try
                    {
                        // Controls stay disabled while the dialog and the export run on the UI
                        // thread.
                        enableControls(false);
                        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                try
                                {
                                    pnlExportandoExcel.Location = new Point(dgvVista.Size.Width / 2 - pnlExportandoExcel.Width / 2, dgvVista.Size.Height / 2);
                                    pnlExportandoExcel.Visible = true;
                                    lblExportandoExcel.Visible = true;
                                    btnCancelarExcel.Visible = true;
                                    // These explicit refreshes paint the panel right away, because
                                    // the export call below keeps the UI thread busy.
                                    lblExportandoExcel.Refresh();
                                    btnCancelarExcel.Refresh();
                                    // A positive count means success and opens the file, a
                                    // negative count shows an error, and zero shows nothing.
                                    int numExportados = Tools.exportToExcelCom(dSet, saveFileDialog1.FileName, progressExcel);

                                    if (numExportados > 0)
                                    {
                                        MessageBox.Show("Se exportó a Excel con éxito.");
                                        try
                                        {
                                            // Opens the exported file with its associated program;
                                            // a failure to launch is ignored.
                                            Process.Start(saveFileDialog1.FileName);
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    else if (numExportados < 0)
                                    {
                                        MessageBox.Show("Hubo un error al exportar a Excel.");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Hubo un error al exportar a Excel.");
                                    if (log.IsErrorEnabled) log.Error("exportarExcel", ex);
                                }
                            }
                            finally
                            {
                                pnlExportandoExcel.Visible = false;
                                // Clears the cancel flag set by btnCancelarExcel_Click, so the
                                // next export starts uncancelled.
                                Tools.cancelarExportacionExcel = false;
                            }
                        }
                        enableControls(true);
                    }
                    catch (Exception exc)
                    {
                        enableControls(true);
                        // An invalid file name from the dialog is recognized by the English text
                        // of its exception message.
                        if (exc.Message.IndexOf("not a valid file name") >= 0)
                        {
                            MessageBox.Show("El nombre de archivo '" + saveFileDialog1.FileName + "' es inválido. Intente renombrando la vista.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                        if (log.IsErrorEnabled) log.Error("exportarExcel", exc);
                    }
                }
            }
        }

        private void cerrarExcel()
        {
            // Acts only when at least one process named EXCEL is running.
            Process[] pro = Process.GetProcessesByName("EXCEL");
            if (pro.Length > 0)
            {
                // Creates an Excel COM instance to read its version. Versions starting with "9."
                // or "10." also get a warning before the same shutdown.
                Excel.ApplicationClass excel = new Excel.ApplicationClass();
                if (excel.Version.StartsWith("9.") || excel.Version.StartsWith("10."))
                {
                    MessageBox.Show("No fue posible enviar la información a EXCEL. Para poder enviar información desde LORLERELi Nóminas a su versión de EXCEL, es necesario cerrar todos los programas EXCEL que estén abiertos.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Closes the workbooks and quits this instance. ReleaseComObject is called
                    // until the count reaches 0, then two collections around
                    // WaitForPendingFinalizers free the remaining COM references.
                    excel.Workbooks.Close();
                    excel.Quit();
                    while (Marshal.ReleaseComObject(excel) != 0) ;
                    excel = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    return;
                }
                excel.Workbooks.Close();
                excel.Quit();
                while (Marshal.ReleaseComObject(excel) != 0) ;
                excel = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }
        /// <summary>
        /// The toolbar button runs cerrarExcel first; the Herramientas menu item calls
        /// exportarExcel directly.
        /// </summary>
        private void btnExcel_Click(object sender, EventArgs e)
        {
            cerrarExcel();
            exportarExcel();
        }

        private void btnConfigurar_Click(object sender, EventArgs e)
        {
            configurarVista();
        }

        private void eliminarVistaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            eliminarVista();
        }

        private void cerrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void configurarVistaToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            configurarVista();
        }

        private void btnNueva_Click(object sender, EventArgs e)
        {
            nuevaVista();
        }

        private void btnCerrar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void nuevaVistaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            nuevaVista();
        }

        private void btnRefrescar_Click(object sender, EventArgs e)
        {
            // Reruns the selected tab's view unless one is already running. currentIndex is not
            // changed, and on the placeholder tab the run only clears the grid.
            if (!this.bkwProgressEjecutaVista.IsBusy)
            {
                this.enableControls(false);
                bkwEjecutaVista.RunWorkerAsync(tabVistas.SelectedIndex);
                bkwProgressEjecutaVista.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show(MSG_VISTA_EN_EJECUCION);

            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {

            try
            {
                // Acts only while a view is running: it asks both workers to cancel and clears the
                // grid.
                if (bkwEjecutaVista.IsBusy)
                {
                    bkwEjecutaVista.CancelAsync();
                    bkwProgressEjecutaVista.CancelAsync();
                    dgvVista.DataSource = null;
                }
            }
            catch (Exception aE)
            {
                MessageBox.Show(aE.Message);
            }
        }

        private void exportarATXTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Text export needs a saved view selected but not a bound grid. It writes from
            // dgvVista, not from dSet.
            if (tabVistas.SelectedIndex < vistas.Count)
            {
                saveFileDialog1.FileName = tabVistas.TabPages[tabVistas.SelectedIndex].Text;
                saveFileDialog1.FileName = saveFileDialog1.FileName.Replace("<", "");
                saveFileDialog1.FileName = saveFileDialog1.FileName.Replace(">", "");
                saveFileDialog1.Filter = "Archivos de texto (.txt)|*.txt";
                saveFileDialog1.DefaultExt = "txt";
                // The text export asks before overwriting an existing file; the Excel export turns
                // that prompt off.
                saveFileDialog1.OverwritePrompt = true;
                //default en C:\\velrilor\empresas\reportes\nominas
                String initialDir;
                try
                {
                    RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Computación en Acción, SA CV\LORLEREL I NÓMINAS");
                    initialDir = key.GetValue("DirectorioReportesSQL").ToString();
                }
                catch (Exception ex)
                {
                    initialDir = @"C:\velrilor\empresas\reportes\nominas";
                }
                saveFileDialog1.InitialDirectory = initialDir;
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Any exception from exportToTxt shows a generic error; on success, the
                        // file is opened with its associated program.
                        Tools.exportToTxt(dgvVista, saveFileDialog1.FileName);
                        MessageBox.Show("La exportación de la vista se realizó con éxito.", "Información");
                        try
                        {
                            Process.Start(saveFileDialog1.FileName);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Hubo un error al exportar la vista.", "Error");
                    }
                }
            }
        }

        private void exportarAExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            exportarExcel();
        }

        private void btnCancelarExcel_Click(object sender, EventArgs e)
        {
            // Sets the shared Tools.cancelarExportacionExcel flag, which exportarExcel resets in
            // its finally block.
            Tools.cancelarExportacionExcel = true;
        }

        private void dgvVista_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Every user row deletion is cancelled, so the bound table keeps all the rows that
            // were loaded.
            e.Cancel = true;
        }

        private void frmVistas_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape closes the form. This handler is also attached to the menu, toolbar, tabs and
            // grid.
            if (e.KeyChar == (char)Keys.Escape) this.Close();
        }

        private void frmVistas_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+N with neither Alt nor Shift starts a new view; the menu item declares the same
            // shortcut.
            if ((e.Control && !e.Alt && !e.Shift))
            {
                if (e.KeyCode == Keys.N)
                {
                    nuevaVista();
                }
            }
        }
        private void frmVistas_KeyUp(object sender, KeyEventArgs e)
        {
            // F1 shows a help message when the key is released.
            if (e.KeyCode == Keys.F1)
            {
                MessageBox.Show("Regístrate en nuestro portal soporte.example y consulta información del producto en el menú CAPACITACIÓN/MANUALES DE CAPACITACIÓN.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The container holds cmsGrid. The other controls are disposed through the form's
            // Controls collection by the base call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their sizes and texts, and wires each event handler. It also
        /// sets KeyPreview so the form's key handlers see keys first, and hooks Shown to start
        /// loading.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVistas));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.vistasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nuevaVistaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurarVistaToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.eliminarVistaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cerrarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.herramientasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportarAExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportarATXTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNueva = new System.Windows.Forms.ToolStripButton();
            this.btnConfigurar = new System.Windows.Forms.ToolStripButton();
            this.btnRefrescar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnEliminar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnCerrar = new System.Windows.Forms.ToolStripButton();
            this.tabVistas = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cmsGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configurarVistaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dgvVista = new System.Windows.Forms.DataGridView();
            this.bkwLoadVistas = new System.ComponentModel.BackgroundWorker();
            this.bkwProgress = new System.ComponentModel.BackgroundWorker();
            this.pnlObteniendoVista = new System.Windows.Forms.Panel();
            this.progressObteniendo = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.pnlCargandoVistas = new System.Windows.Forms.Panel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.bkwEjecutaVista = new System.ComponentModel.BackgroundWorker();
            this.bkwProgressEjecutaVista = new System.ComponentModel.BackgroundWorker();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.pnlExportandoExcel = new System.Windows.Forms.Panel();
            this.btnCancelarExcel = new System.Windows.Forms.Button();
            this.lblExportandoExcel = new System.Windows.Forms.Label();
            this.progressExcel = new System.Windows.Forms.ProgressBar();
            this.lblNumRegistros = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tabVistas.SuspendLayout();
            this.cmsGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVista)).BeginInit();
            this.pnlObteniendoVista.SuspendLayout();
            this.pnlCargandoVistas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pnlExportandoExcel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vistasToolStripMenuItem,
            this.herramientasToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(1049, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyDown);
            this.menuStrip1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmVistas_KeyPress);
            // 
            // vistasToolStripMenuItem
            // 
            this.vistasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nuevaVistaToolStripMenuItem,
            this.configurarVistaToolStripMenuItem1,
            this.toolStripSeparator3,
            this.eliminarVistaToolStripMenuItem,
            this.toolStripSeparator4,
            this.cerrarToolStripMenuItem});
            this.vistasToolStripMenuItem.Name = "vistasToolStripMenuItem";
            this.vistasToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.vistasToolStripMenuItem.Text = "Vistas";
            // 
            // nuevaVistaToolStripMenuItem
            // 
            this.nuevaVistaToolStripMenuItem.Name = "nuevaVistaToolStripMenuItem";
            this.nuevaVistaToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.nuevaVistaToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.nuevaVistaToolStripMenuItem.Text = "Nueva vista";
            this.nuevaVistaToolStripMenuItem.Click += new System.EventHandler(this.nuevaVistaToolStripMenuItem_Click);
            // 
            // configurarVistaToolStripMenuItem1
            // 
            this.configurarVistaToolStripMenuItem1.Name = "configurarVistaToolStripMenuItem1";
            this.configurarVistaToolStripMenuItem1.Size = new System.Drawing.Size(178, 22);
            this.configurarVistaToolStripMenuItem1.Text = "Configurar vista...";
            this.configurarVistaToolStripMenuItem1.Click += new System.EventHandler(this.configurarVistaToolStripMenuItem1_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(175, 6);
            // 
            // eliminarVistaToolStripMenuItem
            // 
            this.eliminarVistaToolStripMenuItem.Name = "eliminarVistaToolStripMenuItem";
            this.eliminarVistaToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.eliminarVistaToolStripMenuItem.Text = "Eliminar vista";
            this.eliminarVistaToolStripMenuItem.Click += new System.EventHandler(this.eliminarVistaToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(175, 6);
            // 
            // cerrarToolStripMenuItem
            // 
            this.cerrarToolStripMenuItem.Name = "cerrarToolStripMenuItem";
            this.cerrarToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.cerrarToolStripMenuItem.Text = "Cerrar";
            this.cerrarToolStripMenuItem.Click += new System.EventHandler(this.cerrarToolStripMenuItem_Click);
            // 
            // herramientasToolStripMenuItem
            // 
            this.herramientasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportarAExcelToolStripMenuItem,
            this.exportarATXTToolStripMenuItem});
            this.herramientasToolStripMenuItem.Name = "herramientasToolStripMenuItem";
            this.herramientasToolStripMenuItem.Size = new System.Drawing.Size(90, 20);
            this.herramientasToolStripMenuItem.Text = "Herramientas";
            // 
            // exportarAExcelToolStripMenuItem
            // 
            this.exportarAExcelToolStripMenuItem.Name = "exportarAExcelToolStripMenuItem";
            this.exportarAExcelToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.exportarAExcelToolStripMenuItem.Text = "Exportar a Excel";
            this.exportarAExcelToolStripMenuItem.Click += new System.EventHandler(this.exportarAExcelToolStripMenuItem_Click);
            // 
            // exportarATXTToolStripMenuItem
            // 
            this.exportarATXTToolStripMenuItem.Name = "exportarATXTToolStripMenuItem";
            this.exportarATXTToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.exportarATXTToolStripMenuItem.Text = "Exportar a TXT";
            this.exportarATXTToolStripMenuItem.Click += new System.EventHandler(this.exportarATXTToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNueva,
            this.btnConfigurar,
            this.btnRefrescar,
            this.toolStripSeparator2,
            this.btnEliminar,
            this.toolStripSeparator1,
            this.btnExcel,
            this.btnCerrar});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1049, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyDown);
            this.toolStrip1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmVistas_KeyPress);
            // 
            // btnNueva
            // 
            this.btnNueva.Image = ((System.Drawing.Image)(resources.GetObject("btnNueva.Image")));
            this.btnNueva.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnNueva.ImageTransparentColor = System.Drawing.Color.White;
            this.btnNueva.Name = "btnNueva";
            this.btnNueva.Size = new System.Drawing.Size(89, 22);
            this.btnNueva.Text = " Nueva vista";
            this.btnNueva.Click += new System.EventHandler(this.btnNueva_Click);
            // 
            // btnConfigurar
            // 
            this.btnConfigurar.Image = ((System.Drawing.Image)(resources.GetObject("btnConfigurar.Image")));
            this.btnConfigurar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnConfigurar.ImageTransparentColor = System.Drawing.Color.White;
            this.btnConfigurar.Name = "btnConfigurar";
            this.btnConfigurar.Size = new System.Drawing.Size(121, 22);
            this.btnConfigurar.Text = " Configurar vista...";
            this.btnConfigurar.Click += new System.EventHandler(this.btnConfigurar_Click);
            // 
            // btnRefrescar
            // 
            this.btnRefrescar.Image = ((System.Drawing.Image)(resources.GetObject("btnRefrescar.Image")));
            this.btnRefrescar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefrescar.ImageTransparentColor = System.Drawing.Color.White;
            this.btnRefrescar.Name = "btnRefrescar";
            this.btnRefrescar.Size = new System.Drawing.Size(76, 22);
            this.btnRefrescar.Text = " Refrescar";
            this.btnRefrescar.Click += new System.EventHandler(this.btnRefrescar_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btnEliminar
            // 
            this.btnEliminar.Image = ((System.Drawing.Image)(resources.GetObject("btnEliminar.Image")));
            this.btnEliminar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnEliminar.ImageTransparentColor = System.Drawing.Color.White;
            this.btnEliminar.Name = "btnEliminar";
            this.btnEliminar.Size = new System.Drawing.Size(98, 22);
            this.btnEliminar.Text = " Eliminar vista";
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnExcel
            // 
            this.btnExcel.Image = ((System.Drawing.Image)(resources.GetObject("btnExcel.Image")));
            this.btnExcel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnExcel.ImageTransparentColor = System.Drawing.Color.White;
            this.btnExcel.Name = "btnExcel";
            this.btnExcel.Size = new System.Drawing.Size(58, 22);
            this.btnExcel.Text = " Excel ";
            this.btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
            // 
            // btnCerrar
            // 
            this.btnCerrar.Image = ((System.Drawing.Image)(resources.GetObject("btnCerrar.Image")));
            this.btnCerrar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCerrar.ImageTransparentColor = System.Drawing.Color.White;
            this.btnCerrar.Name = "btnCerrar";
            this.btnCerrar.Size = new System.Drawing.Size(63, 22);
            this.btnCerrar.Text = " Cerrar ";
            this.btnCerrar.Click += new System.EventHandler(this.btnCerrar_Click);
            // 
            // tabVistas
            // 
            this.tabVistas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabVistas.Controls.Add(this.tabPage1);
            this.tabVistas.Location = new System.Drawing.Point(12, 106);
            this.tabVistas.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabVistas.Name = "tabVistas";
            this.tabVistas.SelectedIndex = 0;
            this.tabVistas.Size = new System.Drawing.Size(1028, 32);
            this.tabVistas.TabIndex = 2;
            this.tabVistas.SelectedIndexChanged += new System.EventHandler(this.tabVistas_SelectedIndexChanged);
            this.tabVistas.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyDown);
            this.tabVistas.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmVistas_KeyPress);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPage1.Size = new System.Drawing.Size(1020, 3);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "<Nueva Vista 1>";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cmsGrid
            // 
            this.cmsGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurarVistaToolStripMenuItem});
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.ShowImageMargin = false;
            this.cmsGrid.Size = new System.Drawing.Size(143, 26);
            this.cmsGrid.TabStop = true;
            // 
            // configurarVistaToolStripMenuItem
            // 
            this.configurarVistaToolStripMenuItem.Name = "configurarVistaToolStripMenuItem";
            this.configurarVistaToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.configurarVistaToolStripMenuItem.Text = "Configurar vista...";
            this.configurarVistaToolStripMenuItem.Click += new System.EventHandler(this.configurarVistaToolStripMenuItem_Click);
            // 
            // dgvVista
            // 
            this.dgvVista.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgvVista.BackgroundColor = System.Drawing.Color.Gray;
            this.dgvVista.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVista.ContextMenuStrip = this.cmsGrid;
            this.dgvVista.Location = new System.Drawing.Point(13, 137);
            this.dgvVista.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.dgvVista.Name = "dgvVista";
            this.dgvVista.Size = new System.Drawing.Size(1025, 416);
            this.dgvVista.TabIndex = 3;
            this.dgvVista.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgvVista_UserDeletingRow);
            this.dgvVista.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyDown);
            this.dgvVista.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmVistas_KeyPress);
            // 
            // bkwLoadVistas
            // 
            this.bkwLoadVistas.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkwLoadVistas_DoWork);
            // 
            // bkwProgress
            // 
            this.bkwProgress.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkwProgress_DoWork);
            // 
            // pnlObteniendoVista
            // 
            this.pnlObteniendoVista.BackColor = System.Drawing.SystemColors.Control;
            this.pnlObteniendoVista.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlObteniendoVista.Controls.Add(this.progressObteniendo);
            this.pnlObteniendoVista.Controls.Add(this.label1);
            this.pnlObteniendoVista.Controls.Add(this.btnCancelar);
            this.pnlObteniendoVista.Location = new System.Drawing.Point(223, 240);
            this.pnlObteniendoVista.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlObteniendoVista.Name = "pnlObteniendoVista";
            this.pnlObteniendoVista.Size = new System.Drawing.Size(267, 71);
            this.pnlObteniendoVista.TabIndex = 5;
            this.pnlObteniendoVista.Visible = false;
            // 
            // progressObteniendo
            // 
            this.progressObteniendo.Location = new System.Drawing.Point(13, 38);
            this.progressObteniendo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressObteniendo.Name = "progressObteniendo";
            this.progressObteniendo.Size = new System.Drawing.Size(233, 12);
            this.progressObteniendo.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(223, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "Obteniendo vista, por favor espere...";
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new System.Drawing.Point(264, 28);
            this.btnCancelar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(100, 28);
            this.btnCancelar.TabIndex = 5;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Visible = false;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // pnlCargandoVistas
            // 
            this.pnlCargandoVistas.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCargandoVistas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlCargandoVistas.Controls.Add(this.progressBar1);
            this.pnlCargandoVistas.Controls.Add(this.label2);
            this.pnlCargandoVistas.Location = new System.Drawing.Point(300, 319);
            this.pnlCargandoVistas.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlCargandoVistas.Name = "pnlCargandoVistas";
            this.pnlCargandoVistas.Size = new System.Drawing.Size(234, 70);
            this.pnlCargandoVistas.TabIndex = 6;
            this.pnlCargandoVistas.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar1.Location = new System.Drawing.Point(13, 37);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(203, 12);
            this.progressBar1.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 16);
            this.label2.TabIndex = 6;
            this.label2.Text = "Cargando vistas...";
            // 
            // bkwEjecutaVista
            // 
            this.bkwEjecutaVista.WorkerSupportsCancellation = true;
            this.bkwEjecutaVista.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkwEjecutaVista_DoWork);
            // 
            // bkwProgressEjecutaVista
            // 
            this.bkwProgressEjecutaVista.WorkerSupportsCancellation = true;
            this.bkwProgressEjecutaVista.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkwProgressEjecutaVista_DoWork);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox1.ContextMenuStrip = this.cmsGrid;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(7, 65);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1033, 33);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(12, 65);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 33);
            this.pictureBox2.TabIndex = 8;
            this.pictureBox2.TabStop = false;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(55, 74);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(284, 14);
            this.lblInfo.TabIndex = 9;
            this.lblInfo.Text = "Click derecho del mouse para configurar una vista";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(833, 0);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(212, 60);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 10;
            this.pictureBox3.TabStop = false;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "Archivos de texto (.txt)|*.txt";
            // 
            // pnlExportandoExcel
            // 
            this.pnlExportandoExcel.BackColor = System.Drawing.SystemColors.Control;
            this.pnlExportandoExcel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlExportandoExcel.Controls.Add(this.btnCancelarExcel);
            this.pnlExportandoExcel.Controls.Add(this.lblExportandoExcel);
            this.pnlExportandoExcel.Controls.Add(this.progressExcel);
            this.pnlExportandoExcel.Location = new System.Drawing.Point(543, 240);
            this.pnlExportandoExcel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlExportandoExcel.Name = "pnlExportandoExcel";
            this.pnlExportandoExcel.Size = new System.Drawing.Size(385, 71);
            this.pnlExportandoExcel.TabIndex = 11;
            this.pnlExportandoExcel.Visible = false;
            // 
            // btnCancelarExcel
            // 
            this.btnCancelarExcel.Location = new System.Drawing.Point(273, 28);
            this.btnCancelarExcel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCancelarExcel.Name = "btnCancelarExcel";
            this.btnCancelarExcel.Size = new System.Drawing.Size(100, 28);
            this.btnCancelarExcel.TabIndex = 9;
            this.btnCancelarExcel.Text = "Cancelar";
            this.btnCancelarExcel.UseVisualStyleBackColor = true;
            this.btnCancelarExcel.Visible = false;
            this.btnCancelarExcel.Click += new System.EventHandler(this.btnCancelarExcel_Click);
            // 
            // lblExportandoExcel
            // 
            this.lblExportandoExcel.AutoSize = true;
            this.lblExportandoExcel.Location = new System.Drawing.Point(11, 14);
            this.lblExportandoExcel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblExportandoExcel.Name = "lblExportandoExcel";
            this.lblExportandoExcel.Size = new System.Drawing.Size(238, 16);
            this.lblExportandoExcel.TabIndex = 8;
            this.lblExportandoExcel.Text = "Exportando a Excel, por favor espere...";
            // 
            // progressExcel
            // 
            this.progressExcel.Location = new System.Drawing.Point(13, 38);
            this.progressExcel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressExcel.Name = "progressExcel";
            this.progressExcel.Size = new System.Drawing.Size(249, 12);
            this.progressExcel.TabIndex = 7;
            // 
            // lblNumRegistros
            // 
            this.lblNumRegistros.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblNumRegistros.AutoSize = true;
            this.lblNumRegistros.Location = new System.Drawing.Point(16, 564);
            this.lblNumRegistros.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNumRegistros.Name = "lblNumRegistros";
            this.lblNumRegistros.Size = new System.Drawing.Size(41, 16);
            this.lblNumRegistros.TabIndex = 12;
            this.lblNumRegistros.Text = "           ";
            // 
            // frmVistas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1049, 594);
            this.Controls.Add(this.lblNumRegistros);
            this.Controls.Add(this.pnlExportandoExcel);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnlCargandoVistas);
            this.Controls.Add(this.pnlObteniendoVista);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.dgvVista);
            this.Controls.Add(this.tabVistas);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frmVistas";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Módulo de Vistas";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmVistas_FormClosed);
            this.Shown += new System.EventHandler(this.frmVistas_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmVistas_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmVistas_KeyUp);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabVistas.ResumeLayout(false);
            this.cmsGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvVista)).EndInit();
            this.pnlObteniendoVista.ResumeLayout(false);
            this.pnlObteniendoVista.PerformLayout();
            this.pnlCargandoVistas.ResumeLayout(false);
            this.pnlCargandoVistas.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pnlExportandoExcel.ResumeLayout(false);
            this.pnlExportandoExcel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
