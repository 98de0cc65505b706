// The host program's part: builds the two sessions and opens the module through IMain, as the
// payroll program does through COM.
using System;
using System.Windows.Forms;
using Vistas;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		if (args.Length < 5)
		{
			Console.Error.WriteLine("uso: Example.exe servidor bdEmpresa bdRelaciones usuario password");
			return;
		}
		Sesion sesionEmpresa = new Sesion();
		sesionEmpresa.setSesionUsuario(args[1], args[0], args[3], args[4]);
		Sesion sesionRelacionTablas = new Sesion();
		sesionRelacionTablas.setSesionUsuario(args[2], args[0], args[3], args[4]);

		IMain modulo = new Main();
		modulo.moduloVistas(sesionEmpresa, sesionRelacionTablas);
		Application.Run(Application.OpenForms["frmVistas"]);
	}
}
