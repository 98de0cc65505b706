using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Vistas;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs test code on one UI thread (Mono posts every WindowsFormsSynchronizationContext callback to
/// the thread that first used Windows Forms, so all of it stays on this one), answers message boxes and the module's dialogs as a user would,
/// and reaches the forms' private members.
/// </summary>
static class Ui
{
	static readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
	static readonly List<KeyValuePair<Type, Action<Form>>> respuestas = new List<KeyValuePair<Type, Action<Form>>>();
	public static readonly List<string> mensajes = new List<string>();
	public static DialogResult respuesta = DialogResult.OK;
	static Exception errorRespuesta;

	public static readonly string servidor = Environment.GetEnvironmentVariable("VISTAS_SQL_SERVER");
	public static readonly string usuario = Environment.GetEnvironmentVariable("VISTAS_SQL_USER");
	public static readonly string password = Environment.GetEnvironmentVariable("VISTAS_SQL_PASSWORD");

	static Ui()
	{
		Thread t = new Thread(() => { foreach (Action a in cola.GetConsumingEnumerable()) a(); });
		t.IsBackground = true;
		t.SetApartmentState(ApartmentState.STA);
		t.Start();
	}

	public static Sesion sesion(string bd)
	{
		Sesion s = new Sesion();
		s.setSesionUsuario(bd, servidor, usuario, password);
		return s;
	}

	public static void Run(Action accion)
	{
		ExceptionDispatchInfo error = null;
		ManualResetEvent listo = new ManualResetEvent(false);
		cola.Add(() =>
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) => responde();
			timer.Start();
			try { accion(); }
			catch (Exception e) { error = ExceptionDispatchInfo.Capture(e is TargetInvocationException ? e.InnerException : e); }
			finally
			{
				if (error == null && errorRespuesta != null) error = ExceptionDispatchInfo.Capture(errorRespuesta);
				errorRespuesta = null;
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
				timer.Dispose();
				respuestas.Clear();
				respuesta = DialogResult.OK;
				listo.Set();
			}
		});
		listo.WaitOne();
		if (error != null) error.Throw();
	}

	/// <summary>
	/// The next form of type T that shows gets accion, posted to its own message loop.
	/// </summary>
	public static void Responde<T>(Action<T> accion) where T : Form
	{
		respuestas.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => accion((T)f)));
	}

	static void responde()
	{
		foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
		{
			if (!f.Visible) continue;
			if (f.GetType().Name == "MessageBoxForm")
			{
				mensajes.Add((string)Campo(f, "msgbox_text"));
				f.DialogResult = respuesta;
				continue;
			}
			int i = respuestas.FindIndex(r => r.Key == f.GetType());
			if (i < 0) continue;
			Action<Form> accion = respuestas[i].Value;
			respuestas.RemoveAt(i);
			f.BeginInvoke(new MethodInvoker(() =>
			{
				// A failing answer closes its form, so the dialog that waits for it ends too.
				try { accion(f); }
				catch (Exception e) { errorRespuesta = e; f.Close(); }
			}));
		}
	}

	public static void Espera(Func<bool> condicion, string que)
	{
		DateTime limite = DateTime.Now.AddSeconds(30);
		while (!condicion())
		{
			if (DateTime.Now > limite) throw new TimeoutException("Esperando: " + que + "; mensajes: " + string.Join(" | ", mensajes));
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	public static object Campo(object o, string nombre)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return f.GetValue(o);
		}
		throw new MissingFieldException(nombre);
	}

	public static object Llama(object o, string metodo, params object[] args)
	{
		Type t = o as Type ?? o.GetType();
		return t.GetMethod(metodo, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
				.Invoke(o is Type ? null : o, args);
	}

	public static void Click(object o, string metodo)
	{
		Llama(o, metodo, o, EventArgs.Empty);
	}

	/// <summary>
	/// Opens the module as the host does and waits until its first run ends.
	/// </summary>
	public static frmVistas abreModulo(Sesion empresa, Sesion relaciones)
	{
		IMain modulo = new Main();
		modulo.moduloVistas(empresa, relaciones);
		frmVistas frm = Application.OpenForms.OfType<frmVistas>().Last();
		esperaVista(frm);
		return frm;
	}

	public static void esperaVista(frmVistas frm)
	{
		Espera(() => !((System.ComponentModel.BackgroundWorker)Campo(frm, "bkwLoadVistas")).IsBusy
				&& !((System.ComponentModel.BackgroundWorker)Campo(frm, "bkwProgressEjecutaVista")).IsBusy
				&& ((Control)Campo(frm, "toolStrip1")).Enabled, "la vista");
		Thread.Sleep(100);
		Application.DoEvents();
	}

	public static T Control<T>(object frm, string nombre) { return (T)Campo(frm, nombre); }
}
