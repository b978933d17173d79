/*
 * Exercises the skinned controls by driving real screens on the shared UI thread of Ui: each test
 * builds a form inside Ui.Run, finds controls by type, caption or private field name, and raises
 * their protected handlers (OnClick, OnMouseDown, OnMeasureItem, OnDrawItem) by reflection instead
 * of sending window messages. Modal dialogs are answered by actions registered with Ui.WhenShown
 * before ShowDialog, and message boxes are captured by Ui.DismissMessageBoxes. Dispose clears
 * those registrations after each test. Some tests first empty and fill the SQLite files through
 * Db.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZaldeBex.Base;
using ZaldeBex.Demo;
using ZaldeBex.Work;

namespace ZaldeBex.Tests
{
	/// <summary>The skin library (skinned windows, buttons, tab strip, owner-drawn menus) through the screens that use it.</summary>
	public class SkinTests : IDisposable
	{
		public void Dispose()
		{
			// xUnit disposes the test instance after each test, so handlers registered by one
			// test, including the message box handler that is never removed on its own, cannot act
			// on the next test's windows.
			Ui.Reset();
		}

		static void Call(object o, string method, object arg)
		{
			Type t = o.GetType();
			MethodInfo m = null;
			// Walks up from the runtime type to the first class that declares the method itself;
			// if no class declares it, t becomes null once the walk passes object and the next
			// GetMethod throws.
			while (m == null) { m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); t = t.BaseType; }
			m.Invoke(o, new object[] { arg });
		}

		static BELRIZO.Button.SmallButton DialogButton(Form f, string caption)
		{
			// Matches on ButtonText, the caption the skinned button carries; Find throws when no
			// button has that caption.
			return Ui.Find<BELRIZO.Button.SmallButton>(f, b => b.ButtonText == caption);
		}

		static MouseEventArgs Mouse(int x, int y)
		{
			// Left button, one click, no wheel delta; x and y are client coordinates of the
			// control that receives the event.
			return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		}

		/// <summary>Presses the mouse along the strip from the left, as a user would aim, until the tab is picked.</summary>
		static void PickTab(Interop.Library.TabControl tab, string caption, List<string> picked)
		{
			// Steps 6 pixels at a time along the vertical middle, so any tab wider than 6 pixels
			// gets hit; a press that selects some other tab would add its caption to picked as
			// well.
			for (int x = 1; x < tab.Width; x += 6)
			{
				Call(tab, "OnMouseDown", Mouse(x, tab.Height / 2));
				// Only the last entry is checked, so the wanted tab must be the latest selection.
				if (picked.Count > 0 && picked[picked.Count - 1] == caption) return;
			}
			throw new InvalidOperationException("tab not found: " + caption);
		}

		[Fact]
		public void BarCloseRaisesClosedAndNextAsksForNextPage()
		{
			Ui.Run(() =>
			{
				using (Form host = new Form())
				{
					Bar bar = new Bar();
					host.Controls.Add(bar);
					host.Show();
					// On page 0 of 3 the previous-page button is expected disabled and the
					// next-page button enabled.
					bar.PageCount = 3;
					bar.PageNo = 0;
					int closed = 0;
					List<int> asked = new List<int>();
					bar.Closed += s => closed++;
					bar.PageChanged += (s, n) => asked.Add(n);
					Interop.Library.ImageButton next = Ui.Find<Interop.Library.ImageButton>(bar, b => b.Text == "下一页");
					Assert.False(Ui.Find<Interop.Library.ImageButton>(bar, b => b.Text == "上一页").Enabled);
					Assert.True(next.Enabled);

					// Next asks for page 1 through PageChanged and must not close the bar.
					TestEnv.Click(next);
					Assert.Equal(new[] { 1 }, asked.ToArray());
					Assert.Equal(0, closed);
					// Close raises Closed once and asks for no page.
					TestEnv.Click(Ui.Find<Interop.Library.ImageButton>(bar, b => b.Text == "Close"));
					Assert.Equal(1, closed);
					Assert.Equal(1, asked.Count);
				}
			});
		}

		static DataTable Parts(params string[] names)
		{
			// One column named customerPart, the column the WorkPart result rows are read by;
			// Parts() with no names gives an empty table.
			DataTable t = new DataTable();
			t.Columns.Add("customerPart");
			foreach (string n in names) t.Rows.Add(n);
			return t;
		}

		[Fact]
		public void WorkPartOkWithNothingChosenShowsMessageAndRaisesNoChange()
		{
			List<string> texts = new List<string>();
			bool changed = false, stayedOpen = false;
			Ui.Run(() =>
			{
				// Registered before the form shows and kept until Dispose, so every message window
				// of this test has its text added to texts and is closed with OK.
				Ui.DismissMessageBoxes(texts);
				using (WorkPart form = new WorkPart())
				{
					form.CustomerParts = Parts();
					form.WorkPartChange += (s, dt, rem) => changed = true;
					// Posted, so the message window's own loop runs outside the (non re-entrant) timer of Ui.
					Ui.WhenShown<WorkPart>(f => f.BeginInvoke((MethodInvoker)delegate
					{
						TestEnv.Click(DialogButton(f, "确定"));
						// Read after the OK click returns, by which time its message box has been
						// answered, to check that OK did not close the form.
						stayedOpen = f.Visible && !f.IsDisposed;
						// Cancel ends ShowDialog, since OK left the form open.
						TestEnv.Click(DialogButton(f, "取消"));
					}));
					form.ShowDialog();
				}
			});
			Assert.Equal(new[] { "请选择工程单位。" }, texts.ToArray());
			Assert.True(stayedOpen);
			Assert.False(changed);
		}

		[Fact]
		public void WorkPartOkWithAPartChosenRaisesChangeAndCloses()
		{
			DataTable result = null;
			string removed = null;
			Ui.Run(() =>
			{
				using (WorkPart form = new WorkPart())
				{
					// CustomerParts is empty, so the left list holds the parts from Data.GetPart
					// and moving its first entry gives a one-row result.
					form.CustomerParts = Parts();
					form.WorkPartChange += (s, dt, rem) => { result = dt; removed = rem; };
					Ui.WhenShown<WorkPart>(f =>
					{
						ListBox left = TestEnv.Field<ListBox>(f, "listBoxLeft");
						left.SelectedIndex = 0;
						TestEnv.Click(TestEnv.Field<Control>(f, "buttonLeft"));
						TestEnv.Click(DialogButton(f, "确定"));
						// If OK raised nothing, closing here lets ShowDialog return so the
						// assertions report the failure instead of the test hanging.
						if (result == null) f.Close();
					});
					form.ShowDialog();
				}
			});
			Assert.NotNull(result);
			Assert.Equal(1, result.Rows.Count);
			Assert.Equal(ZaldeBex.Work.Data.GetPart()[0].ToString(), result.Rows[0]["customerPart"]);
			// Nothing was chosen before, so nothing is reported removed; that is expected as an
			// empty string, not null.
			Assert.Equal(string.Empty, removed);
		}

		[Fact]
		public void QuotedPriceMenuItemIsMeasuredAndDrawnWithItsText()
		{
			Ui.Run(() =>
			{
				using (QuotedPrice q = new QuotedPrice())
				using (Bitmap bmp = new Bitmap(300, 40))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					MenuItem add = TestEnv.Field<MenuItem>(q, "menuItemAddCustomer");
					MenuItem saveAs = TestEnv.Field<MenuItem>(q, "menuItemSaveAs");
					MenuItem separator = TestEnv.Field<MenuItem>(q, "menuItem2");
					// Each index is the item's position in its parent menu; measuring uses the
					// Graphics of the bitmap.
					MeasureItemEventArgs m = new MeasureItemEventArgs(g, add.Index);
					MeasureItemEventArgs mLong = new MeasureItemEventArgs(g, saveAs.Index);
					MeasureItemEventArgs mSep = new MeasureItemEventArgs(g, separator.Index);
					Call(add, "OnMeasureItem", m);
					Call(saveAs, "OnMeasureItem", mLong);
					Call(separator, "OnMeasureItem", mSep);
					// Only bounds are asserted: a text item wider than 40 and at least 16 high,
					// the Save As caption wider than the shorter one, and the separator thinner
					// than a text item.
					Assert.True(m.ItemWidth > 40 && m.ItemHeight >= 16, m.ItemWidth + "x" + m.ItemHeight);
					Assert.True(mLong.ItemWidth > m.ItemWidth);
					Assert.True(mSep.ItemHeight > 0 && mSep.ItemHeight < m.ItemHeight);

					g.Clear(Color.White);
					Call(add, "OnDrawItem", new DrawItemEventArgs(g, SystemFonts.MenuFont, new Rectangle(0, 0, m.ItemWidth, m.ItemHeight), add.Index, DrawItemState.None));
					// Counts pixels with brightness below 0.3 right of x=24 on the white bitmap;
					// more than 30 means the caption was painted.
					int dark = 0;
					for (int x = 24; x < m.ItemWidth; x++)
						for (int y = 0; y < m.ItemHeight; y++)
							if (bmp.GetPixel(x, y).GetBrightness() < 0.3f) dark++;
					Assert.True(dark > 30, "text pixels: " + dark);
				}
			});
		}

		[Fact]
		public void MemoTabsSwitchBetweenTextAndPictures()
		{
			// Empties every table of the Product file, then adds one product with memo text and
			// one picture row pointing at m1.jpg, written in the program's stored picture format.
			Db.Clear("Product");
			Db.Exec("Product", "insert into product (number, memo1) values (?, ?)", "M1", "工艺说明文字");
			Db.Exec("Product", "insert into productInfo (number, class, fileName) values (?, ?, ?)", "M1", "实景效果", "m1.jpg");
			TestEnv.WritePicture("Product", "m1.jpg", 60, 40, Color.Red);
			Ui.Run(() =>
			{
				using (Memo memo = new Memo("M1"))
				{
					memo.Show();
					// Lets the form finish loading and layout so the tab strip has its size before
					// it is pressed.
					Ui.Pump();
					TextBox text = TestEnv.Field<TextBox>(memo, "textBoxGY");
					PictureBox picture = TestEnv.Field<PictureBox>(memo, "pictureBoxImage");
					Interop.Library.TabControl tab = Ui.Find<Interop.Library.TabControl>(memo, t => true);
					List<string> picked = new List<string>();
					// The handler receives the caption of the newly selected tab, so picked
					// records each switch in order.
					tab.SelectedIndexChanged += (s, t) => picked.Add(t);
					Assert.True(text.Visible);
					Assert.Equal("工艺说明文字", text.Text);

					PickTab(tab, "效果", picked);
					Assert.Equal(new[] { "效果" }, picked.ToArray());
					Assert.False(text.Visible);
					Assert.NotNull(picture.Image);

					PickTab(tab, "工艺", picked);
					Assert.True(text.Visible);
					// x=3 lands on the tab already selected; picked staying at two entries shows
					// that pressing the current tab raises no change.
					Call(tab, "OnMouseDown", Mouse(3, tab.Height / 2));
					Assert.Equal(2, picked.Count);
				}
			});
		}

		[Fact]
		public void SkinnedWindowIsDraggedOnlyByItsTopStrip()
		{
			Db.Clear("Customer");
			Ui.Run(() =>
			{
				using (SelectCustomer form = new SelectCustomer())
				{
					form.StartPosition = FormStartPosition.Manual;
					form.Location = new Point(100, 100);
					form.Show();
					Ui.Pump();
					// A press at y=10 lies inside the top strip; moving by (50, 20) carries the
					// window from (100,100) to (150,120).
					Call(form, "OnMouseDown", Mouse(200, 10));
					Call(form, "OnMouseMove", Mouse(250, 30));
					Call(form, "OnMouseUp", Mouse(250, 30));
					Assert.Equal(new Point(150, 120), form.Location);
					// After the button is released, movement no longer drags.
					Call(form, "OnMouseMove", Mouse(300, 60));
					Assert.Equal(new Point(150, 120), form.Location);

					// A press at y=40 lies below the strip, so the move that follows leaves the
					// window in place.
					Call(form, "OnMouseDown", Mouse(200, 40));
					Call(form, "OnMouseMove", Mouse(260, 80));
					Call(form, "OnMouseUp", Mouse(260, 80));
					Assert.Equal(new Point(150, 120), form.Location);
				}
			});
		}
	}
}
