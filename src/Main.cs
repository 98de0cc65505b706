/*
 * Exposes a COM-visible entry point that opens the views window. The caller passes two sessions,
 * one for the company database and one for the table-relation database, and moduloVistas builds a
 * frmVistas over them with fixed names and brings it to the front. test does the same with
 * sessions it builds itself.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using log4net;


namespace Vistas
{
	[Guid("63F037CA-1BBB-4b30-A5D4-E80F99345E1A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMain
	{
		void test();
		[DispId(2)]
        void moduloVistas(Sesion aSesionEmpresa,  Sesion aSesionRelacionTablas);
	}

	[Guid("03B62A2E-AB9D-4418-BECA-444FAD031937"), ClassInterface(ClassInterfaceType.None),
	ProgId("Main")]
	public class Main : IMain
	{
		/// <summary>
		/// Holds the last window opened; each call replaces it.
		/// </summary>
		private frmVistas frm;

		public Main()
		{
		}

		void IMain.test()
		{
			// The null arguments are overwritten by moduloVistasTest with its own sessions.
			moduloVistasTest(null, null);
		}

		void IMain.moduloVistas(Sesion aSesionEmpresa, Sesion aSesionRelacionTablas)
		{
			frm = new frmVistas(aSesionEmpresa, aSesionRelacionTablas, "nom10036", "vistatabla", "vistarelacion");
			frm.Show();
			frm.BringToFront();
		}

		private void moduloVistasTest(Sesion aSesionEmpresa, Sesion aSesionRelacionTablas)
		{
			aSesionEmpresa = new Sesion();
			aSesionEmpresa.setEmpresaServidorUsuario("ctEmpresa Volumen", "", "", "dbhost.example\\sqlexpress");

			aSesionRelacionTablas = new Sesion();
			aSesionRelacionTablas.setEmpresaServidorUsuario("nomGenerales", "", "", "dbhost.example\\sqlexpress");

			frm = new frmVistas(aSesionEmpresa, aSesionRelacionTablas, "nom10036", "vistatabla", "vistarelacion");
			frm.Show();
		}
	}
}
