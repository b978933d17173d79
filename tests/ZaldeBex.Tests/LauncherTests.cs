/*
 * Starts the launcher's MainForm and its dialogs, then checks what they show, what they write to
 * gcs.dll and what they download. The field initialiser copies gcs.dll and Dispose writes the copy
 * back, so tests that change the company ID or key leave nothing behind. Dispose also kills any
 * Python web server the test started and deletes that server's root folder. Tests put message and
 * download files under that root and point MainForm.WebUrl at the server, or at a loopback address
 * that gets no answer. FromLauncher opens MainForm, clicks one of its buttons and hands the form
 * it opens to the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZaldeBex.Tests
{
	/// <summary>
	/// The launcher: registration dialog, tray, and the maker's web service (stubs/webservice/server.py started on a
	/// free loopback port with a root folder of the test's own). gcs.dll is restored after every test.
	/// </summary>
	public class LauncherTests : IDisposable
	{
		static readonly string Ini = Path.Combine(TestEnv.AppDir, "gcs.dll");
		/// <summary>
		/// Read in the field initialiser, so each test instance holds gcs.dll as it was before that
		/// test.
		/// </summary>
		readonly byte[] savedIni = File.ReadAllBytes(Ini);
		Process server;
		string root;

		public void Dispose()
		{
			Ui.Reset();
			// Kill throws if the process has already exited. That is ignored so the rest of the
			// cleanup still runs.
			if (server != null) { try { server.Kill(); } catch { } server.Dispose(); }
			if (root != null) Directory.Delete(root, true);
			File.WriteAllBytes(Ini, savedIni);
		}

		/// <summary>The repository folder (holding stubs/), found by walking up from the test dll's folder.</summary>
		static string RepoDir()
		{
			// Each pass goes one folder up. TrimEnd('/') stops GetDirectoryName from returning the
			// same folder when the path ends in a slash.
			string dir = TestEnv.AppDir;
			while (!File.Exists(Path.Combine(dir, "stubs", "webservice", "server.py"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		/// <summary>Starts the web service stand-in on a free port; returns its address.</summary>
		string StartServer()
		{
			string dir = RepoDir();
			root = Path.Combine(Path.GetTempPath(), "h4web" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "messages"));
			Directory.CreateDirectory(Path.Combine(root, "files"));
			// Binding to port 0 lets the system pick a free loopback port. The listener is stopped
			// so the server can bind that port itself.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// The script gets the port and the root folder as arguments. Standard error is
			// redirected and read in the background, so the script never stalls writing to a full
			// pipe.
			server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "webservice", "server.py") + "\" " + port + " \"" + root + "\"") { UseShellExecute = false, RedirectStandardError = true });
			server.BeginErrorReadLine();
			// Tries up to 100 times, 50 ms apart (about 5 s), until a connection succeeds. The
			// address is returned either way.
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) break; }
				catch (SocketException) { Thread.Sleep(50); }
			}
			return "http://127.0.0.1:" + port;
		}

		static void SetCompany(string id, string key)
		{
			// Writes ID and Key under Company in gcs.dll in the program's base folder, through the
			// program's own IniFile.
			Interop.Runtime.IniFile ini = new Interop.Runtime.IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\gcs.dll");
			ini.IniWriteValue("Company", "ID", id);
			ini.IniWriteValue("Company", "Key", key);
		}

		static bool Wait(Func<bool> done)
		{
			// Up to 50 rounds of 100 ms (about 5 s). The condition is checked once more after the
			// loop, so a timeout returns false rather than throwing.
			for (int i = 0; i < 50 && !done(); i++) Ui.Pump(100);
			return done();
		}

		/// <summary>Opens the launcher as Program does after the licence check, clicks a launcher button and lets
		/// act handle the dialog it opens.</summary>
		static void FromLauncher<T>(string button, Action<T> act) where T : Form
		{
			Ui.Run(() =>
			{
				MainForm main = new MainForm();
				main.Show();
				try
				{
					// The handler is set up before the click, so whatever form the button opens is
					// handed to act and then closed. main is closed in finally even if the click
					// or act fails.
					Ui.WhenShown<T>(f => { act(f); f.Close(); });
					TestEnv.Click(TestEnv.Field<Control>(main, button));
				}
				finally { main.Close(); }
			});
		}

		/// <summary>
		/// Each of the three buttons must open its screen. Then, with stubs/bin first on PATH and
		/// IEXPLORE_LOG naming an empty temp file, clicking label1 must get the maker's site
		/// address written to that file.
		/// </summary>
		[Fact]
		public void LauncherButtons_OpenTheirScreens_AndCopyrightOpensMakersSite()
		{
			MainForm.WebUrl = "http://127.0.0.1:1";
			List<Form> shown = new List<Form>();
			FromLauncher<Base.Production>("ButtonDORSANO", shown.Add);
			// the quote screen's "当前是 A 模式" notice is owned by it
			FromLauncher<Work.QuotedPrice>("ButtonYSGJ", f => { shown.Add(f); foreach (Form o in f.OwnedForms) o.Close(); });
			FromLauncher<Demo.SelectCustomer>("ButtonKHYS", shown.Add);
			Assert.Equal(3, shown.Count);
			string path = Environment.GetEnvironmentVariable("PATH"), log = Path.GetTempFileName();
			// ':' is the Unix PATH separator. The old PATH is put back in finally.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoDir(), "stubs", "bin") + ":" + path);
			Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
			try
			{
				Ui.Run(() =>
				{
					MainForm main = new MainForm();
					main.Show();
					try { TestEnv.Click(TestEnv.Field<Control>(main, "label1")); }
					finally { main.Close(); }
				});
				// Waits up to 5 s for the log to get content, since the command may still be
				// running after the click returns.
				for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++) Thread.Sleep(100);
				Assert.Equal("http://www.decor-service.example\n", File.ReadAllText(log));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Environment.SetEnvironmentVariable("IEXPLORE_LOG", null);
				File.Delete(log);
			}
		}

		/// <summary>
		/// A wrong 32-character key, then an empty ID, each give one message and leave DialogResult
		/// None. Cancel gives DialogResult Cancel, and gcs.dll must stay byte for byte unchanged.
		/// </summary>
		[Fact]
		public void Register_RefusesWrongKeyAndEmptyField_AndWritesNothing()
		{
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				Ui.DismissMessageBoxes(texts);
				Register frm = new Register();
				frm.Show();
				frm.Controls["textName"].Text = "测试装饰公司";
				frm.Controls["textID"].Text = "T100";
				frm.Controls["textKey"].Text = "0123456789ABCDEF0123456789ABCDEF";
				TestEnv.Click(frm.Controls["buttonOK"]);
				Ui.Pump();
				Assert.Equal(DialogResult.None, frm.DialogResult);
				frm.Controls["textID"].Text = "";
				frm.Controls["textKey"].Text = "ABC";
				TestEnv.Click(frm.Controls["buttonOK"]);
				Ui.Pump();
				Assert.Equal(DialogResult.None, frm.DialogResult);
				TestEnv.Click(frm.Controls["buttonCancel"]);
				Assert.Equal(DialogResult.Cancel, frm.DialogResult);
				frm.Close();
			});
			Assert.Equal(2, texts.Count);
			Assert.Contains("注册码不正确", texts[0]);
			Assert.Contains("不能为空", texts[1]);
			Assert.Equal(savedIni, File.ReadAllBytes(Ini));
		}

		/// <summary>
		/// Min hides MainForm and the window added to MainForm.Forms. The tray menu's Open item
		/// shows both again.
		/// </summary>
		[Fact]
		public void Min_HidesTrackedWindows_AndTrayOpenShowsThem()
		{
			MainForm.WebUrl = "http://127.0.0.1:1";
			Ui.Run(() =>
			{
				MainForm main = new MainForm();
				main.Show();
				Form work = new Form();
				work.Name = "WorkWindow";
				work.Show();
				MainForm.Forms.Add(work);
				try
				{
					MainForm.ActiveFormName = "WorkWindow";
					MainForm.Min();
					Assert.False(main.Visible);
					Assert.False(work.Visible);
					TestEnv.Field<ToolStripMenuItem>(main, "toolStripMenuItemOpen").PerformClick();
					Assert.True(main.Visible);
					Assert.True(work.Visible);
				}
				finally { work.Close(); main.Close(); }
			});
		}

		/// <summary>
		/// The server refuses the key NOT-A-KEY, so opening MainForm must clear both ID and Key in
		/// gcs.dll, while MainForm.UserID keeps T200.
		/// </summary>
		[Fact]
		public void CallHttp_RefusedByLicenceServer_ClearsIdAndKey()
		{
			MainForm.WebUrl = StartServer();
			SetCompany("T200", "NOT-A-KEY");
			Interop.Runtime.IniFile ini = new Interop.Runtime.IniFile(Ini);
			Ui.Run(() =>
			{
				MainForm main = new MainForm();
				main.Show();
				// The ID may be cleared only after Show returns, so the test waits up to 5 s for
				// it.
				try { Assert.True(Wait(() => ini.IniReadValue("Company", "ID") == "")); }
				finally { main.Close(); }
			});
			Assert.Equal("", ini.IniReadValue("Company", "Key"));
			Assert.Equal("T200", MainForm.UserID);
		}

		/// <summary>The text NetMessage shows for that company ID, opened from the ZBXX button.</summary>
		static string MessagesShownFor(string id)
		{
			SetCompany(id, "");
			string shown = null;
			FromLauncher<NetMessage>("ButtonZBXX", f =>
			{
				Control text = f.Controls["textMessage"];
				// Text starting with 正在接收 means the answer has not arrived yet. The result is read
				// once the text changes.
				Wait(() => !text.Text.StartsWith("正在接收"));
				shown = text.Text;
			});
			return shown;
		}

		[Fact]
		public void NetMessage_ShowsTheMessagesServedForTheId()
		{
			MainForm.WebUrl = StartServer();
			// Only T300.txt may appear; T301.txt proves another ID's messages stay out. The \n in
			// the file must come back as \r\n in the text box.
			File.WriteAllText(Path.Combine(root, "messages", "T300.txt"), "总部通知：新样品已到\n请及时查看", Encoding.UTF8);
			File.WriteAllText(Path.Combine(root, "messages", "T301.txt"), "别家的消息", Encoding.UTF8);
			string shown = MessagesShownFor("T300");
			Assert.Equal("总部通知：新样品已到\r\n请及时查看", shown);
		}

		[Fact]
		public void NetMessage_WithoutAnswer_SaysSo()
		{
			// No server answers at this address, so the text must begin with the cannot-connect
			// message.
			MainForm.WebUrl = "http://127.0.0.1:1";
			string shown = MessagesShownFor("T300");
			Assert.StartsWith("不能连接总部服务器", shown);
		}

		[Fact]
		public void WebForm_DownloadsTheChosenListedFile()
		{
			MainForm.WebUrl = StartServer();
			// 300000 bytes from seed 4 give the same large file on every run, big enough for the
			// download to report progress.
			byte[] data = new byte[300000];
			new Random(4).NextBytes(data);
			// The name with a space and CJK characters must survive both the listing and the
			// download unchanged.
			File.WriteAllBytes(Path.Combine(root, "files", "价目表 2024.dat"), data);
			File.WriteAllText(Path.Combine(root, "files", "a.txt"), "a");
			string target = Path.Combine(TestEnv.AppDir, "download", "价目表 2024.dat");
			if (File.Exists(target)) File.Delete(target);
			List<string> errors = new List<string>();
			Ui.DismissMessageBoxes(errors);
			int progress = 0;
			FromLauncher<download.WebForm>("ButtonJJSC", f =>
			{
				ListBox list = (ListBox)f.Controls["listFiles"];
				// Two files are served, so the list is full once both items have arrived.
				Wait(() => list.Items.Count == 2);
				list.SelectedItem = "价目表 2024.dat";
				TestEnv.Click(f.Controls["buttonDownload"]);
				Wait(() => f.Controls["labelStatus"].Text.StartsWith("下载完成"));
				progress = ((ProgressBar)f.Controls["progressBar"]).Value;
			});
			Assert.Empty(errors);
			// A finished download leaves the progress bar at 100 and shows no message box.
			Assert.Equal(100, progress);
			Assert.Equal(data, File.ReadAllBytes(target));
			File.Delete(target);
		}

		/// <summary>
		/// The file is removed from the server after it is listed, so the download gets a 404. The
		/// earlier copy must keep its text.
		/// </summary>
		[Fact]
		public void WebForm_FailedDownloadKeepsTheEarlierCopy()
		{
			MainForm.WebUrl = StartServer();
			File.WriteAllText(Path.Combine(root, "files", "a.txt"), "new");
			string target = Path.Combine(TestEnv.AppDir, "download", "a.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.WriteAllText(target, "earlier");
			List<string> errors = new List<string>();
			Ui.DismissMessageBoxes(errors);
			FromLauncher<download.WebForm>("ButtonJJSC", f =>
			{
				ListBox list = (ListBox)f.Controls["listFiles"];
				Wait(() => list.Items.Count == 1);
				// withdrawn by the head office while the list still shows it
				File.Delete(Path.Combine(root, "files", "a.txt"));
				TestEnv.Click(f.Controls["buttonDownload"]);
				Wait(() => errors.Count > 0);
			});
			Assert.Contains("(404) Not Found", errors[0]);
			Assert.Equal("earlier", File.ReadAllText(target));
			// Only the target itself may match a.txt*, so no partial or temporary file with that
			// prefix is left beside it.
			Assert.Equal(new[] { target }, Directory.GetFiles(Path.GetDirectoryName(target), "a.txt*"));
			File.Delete(target);
		}
	}
}
