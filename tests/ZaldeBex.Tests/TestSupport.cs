/*
 * Supplies the harness the UI tests run on: Ui starts one background STA thread with a hidden host
 * form and a 50 ms WinForms timer, runs each test body there through Invoke, and on each tick
 * hands newly visible forms to registered handlers so modal dialogs can be answered while
 * ShowDialog blocks. Exceptions from test bodies, posted handler actions or the thread's unhandled
 * exception event are carried back to the calling thread by Run. Db opens the SQLite files under
 * Data/ beside the test assembly, and TestEnv offers reflection access to fields and OnClick and
 * writes pictures in the program's storage format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace ZaldeBex.Tests
{
	/// <summary>One STA thread owns every form of the tests; modal dialogs are answered from a timer.</summary>
	public static class Ui
	{
		/// <summary>
		/// Created by Start on the first Run and kept for the whole process; being a background
		/// thread, it does not keep the process alive.
		/// </summary>
		static Thread thread;
		static Form host;
		static System.Windows.Forms.Timer timer;
		/// <summary>
		/// The last exception from a posted action or Application.ThreadException; Run reports it
		/// once and clears it.
		/// </summary>
		static Exception pending;
		/// <summary>
		/// Shared between registration calls and the timer, so every access takes the lock.
		/// </summary>
		static readonly List<Handler> handlers = new List<Handler>();

		/// <summary>
		/// Seen holds the forms already handled or already open at registration, so a handler acts
		/// on a form at most once; a Once handler is removed after its first match.
		/// </summary>
		class Handler { public Func<Form, bool> Match; public Action<Form> Act; public bool Once; public HashSet<Form> Seen = new HashSet<Form>(); }

		static void Start()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			thread = new Thread(delegate ()
			{
				// CatchException sends exceptions from event handlers on this thread to
				// ThreadException instead of ending the process.
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { pending = e.Exception; };
				host = new Form();
				// Reading Handle creates the window, which Invoke and BeginInvoke on host need
				// although the form is never shown.
				IntPtr handle = host.Handle;
				timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += Tick;
				timer.Start();
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
		}

		public static void Run(Action action)
		{
			if (thread == null) Start();
			Exception error = null;
			// Blocks until the action has finished on the UI thread, including any ShowDialog
			// inside it.
			host.Invoke((MethodInvoker)delegate
			{
				try { action(); }
				catch (Exception e) { error = e; }
			});
			Exception late = pending;
			pending = null;
			// An error of the action itself wins; otherwise a failure stored by a posted action
			// fails the test, and Capture keeps its original stack trace.
			if (error == null) error = late;
			if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
		}

		public static void Pump(int ms = 200)
		{
			// Processes messages for about ms milliseconds in 10 ms sleeps; it has to run on the
			// UI thread, inside a Run action.
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static void WhenShown<T>(Action<T> act) where T : Form
		{
			WhenShown(f => f is T, f => act((T)f));
		}

		public static void WhenShown(Func<Form, bool> match, Action<Form> act)
		{
			// Only a form that appears from now on: windows left open by earlier tests do not count.
			Handler h = new Handler { Match = match, Act = act, Once = true };
			foreach (Form f in Application.OpenForms) h.Seen.Add(f);
			lock (handlers) handlers.Add(h);
		}

		/// <summary>Closes every message box (and skinned message window) from now on, keeping its text.</summary>
		public static void DismissMessageBoxes(List<string> texts)
		{
			// Once is false, so this handler stays until Reset and catches any form whose type
			// name contains MessageBox or ends in MessageWindow.
			lock (handlers) handlers.Add(new Handler
			{
				Match = f => f.GetType().Name.Contains("MessageBox") || f.GetType().Name.EndsWith("MessageWindow"),
				Act = f => { texts.Add(TextOf(f)); f.DialogResult = DialogResult.OK; f.Close(); },
				Once = false
			});
		}

		public static void Reset()
		{
			lock (handlers) handlers.Clear();
		}

		static string TextOf(Form f)
		{
			// Takes the text from a private msgbox_text field when the form's class declares one;
			// otherwise joins the text of every Label under the form in tree order.
			FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null) return (string)field.GetValue(f);
			string text = string.Empty;
			foreach (Control c in All(f))
				if (c is Label) text += c.Text;
			return text;
		}

		public static IEnumerable<Control> All(Control parent)
		{
			// Depth-first, each parent before its children, in Controls order; Find returns the
			// first match in this order.
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c)) yield return d;
			}
		}

		/// <summary>The first control of type T under parent that match accepts (any, without match).</summary>
		public static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
		{
			foreach (Control c in All(parent))
				if (c is T && (match == null || match((T)c))) return (T)c;
			// No match throws rather than returning null, so a test fails at the lookup.
			throw new InvalidOperationException("no " + typeof(T).Name);
		}

		static void Tick(object sender, EventArgs e)
		{
			Handler[] list;
			// Copied under the lock so registrations and removals during the loop do not disturb
			// it.
			lock (handlers) list = handlers.ToArray();
			List<Form> forms = new List<Form>();
			foreach (Form f in Application.OpenForms) forms.Add(f);
			foreach (Handler h in list)
				foreach (Form f in forms)
				{
					// Skips the hidden host, closed or hidden forms, forms already seen and forms
					// the handler does not match.
					if (f == host || f.IsDisposed || !f.Visible || h.Seen.Contains(f) || !h.Match(f)) continue;
					h.Seen.Add(f);
					if (h.Once) lock (handlers) handlers.Remove(h);
					// Posted, so that a modal window opened by the action does not stall this timer.
					Handler run = h;
					Form form = f;
					// An exception from the action is stored in pending for Run to report instead
					// of escaping into the message loop.
					host.BeginInvoke((MethodInvoker)delegate
					{
						try { run.Act(form); }
						catch (Exception ex) { pending = ex; }
					});
					// Each handler acts on at most one form per tick; further matches wait for the
					// next tick.
					break;
				}
		}
	}

	/// <summary>Direct access to the SQLite files in Data/ beside the test assembly.</summary>
	public static class Db
	{
		static SqliteConnection Open(string name)
		{
			// FailIfMissing makes a wrong file name an error instead of creating an empty
			// database; the files keep the .mdb extension but are opened as SQLite.
			SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(TestEnv.AppDir, "Data", name + ".mdb") + ";FailIfMissing=True");
			conn.Open();
			return conn;
		}

		static SqliteCommand Command(SqliteConnection conn, string sql, object[] args)
		{
			SqliteCommand cmd = new SqliteCommand(sql, conn);
			// Unnamed parameters are added in order, matching the positional ? placeholders of the
			// SQL.
			foreach (object a in args) cmd.Parameters.Add(new SqliteParameter { Value = a });
			return cmd;
		}

		public static void Clear(string name)
		{
			// Lists the user tables, skipping SQLite's internal ones, and deletes every row of
			// each while the schema stays.
			DataTable tables = Query(name, "select name from sqlite_master where type='table' and name not like 'sqlite_%'");
			foreach (DataRow row in tables.Rows) Exec(name, "delete from [" + row[0] + "]");
		}

		public static int Exec(string name, string sql, params object[] args)
		{
			// Each call opens and closes its own connection.
			using (SqliteConnection conn = Open(name))
			using (SqliteCommand cmd = Command(conn, sql, args))
				return cmd.ExecuteNonQuery();
		}

		public static DataTable Query(string name, string sql, params object[] args)
		{
			DataTable table = new DataTable();
			using (SqliteConnection conn = Open(name))
			using (SqliteCommand cmd = Command(conn, sql, args))
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
				adapter.Fill(table);
			return table;
		}
	}

	public static class TestEnv
	{
		public static string AppDir { get { return AppDomain.CurrentDomain.BaseDirectory; } }

		/// <summary>Writes a JPEG the way the program stores pictures (first 32 bytes reversed).</summary>
		public static string WritePicture(string folder, string name, int w, int h, Color c)
		{
			// Fills a w by h bitmap with one colour and encodes it as JPEG in memory.
			MemoryStream ms = new MemoryStream();
			using (Bitmap bmp = new Bitmap(w, h))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(c);
				bmp.Save(ms, ImageFormat.Jpeg);
			}
			string path = Path.Combine(Path.Combine(AppDir, "Data", folder), name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The bytes written come from Interop.Runtime.Images.Convert, not the raw JPEG; the
			// Data/folder directory is created first if needed.
			File.WriteAllBytes(path, Interop.Runtime.Images.Convert(ms.ToArray()));
			return path;
		}

		/// <summary>The value of a field of o, declared by its class or a base class, public or not.</summary>
		public static T Field<T>(object o, string name)
		{
			// Searches each class from the runtime type upward with DeclaredOnly, so private
			// fields of base classes are found too; the cast throws if the value is not a T.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Raises the control's Click as a user's click does.</summary>
		public static void Click(Control c)
		{
			// Invoking through reflection dispatches virtually, so an OnClick override in the
			// control's class runs before the Click handlers.
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
		}
	}
}
