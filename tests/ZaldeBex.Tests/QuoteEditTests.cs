/*
 * Drives the QuotedPrice screen and the dialogs it opens on a UI thread, and checks how lines
 * reach its data table, its list and its total labels. Each test seeds the Customer and Product
 * stores through Arrange, opens the quote through Open, and registers a dialog's answer with
 * Answer before the click that shows that dialog. Private controls are reached by field name
 * through TestEnv.Field, and protected event raisers are reached through reflection. Every test
 * that opens a quote clears IsChangeData before disposing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZaldeBex.Work;

namespace ZaldeBex.Tests
{
	/// <summary>Editing a quote in QuotedPrice: the category picker (Select), mode A's amount box, the non-standard item editor.</summary>
	public class QuoteEditTests : IDisposable
	{
		public void Dispose()
		{
			// xUnit disposes the class instance after each test, so Ui.Reset runs once per test.
			Ui.Reset();
		}

		/// <summary>Runs act on the dialog when it shows (posted, outside the timer's handler, when post is true, so the
		/// timer can still answer messages the dialog opens); the dialog is closed afterwards if act left it open.</summary>
		static void Answer<T>(Action<T> act, bool post = false) where T : Form
		{
			Ui.WhenShown<T>(f =>
			{
				// The finally closes the dialog when act throws or returns without closing it, so
				// a failed assertion still ends the dialog.
				MethodInvoker run = delegate { try { act(f); } finally { if (f.Visible) f.Close(); } };
				// With post, BeginInvoke queues run on the dialog's message loop, so act runs
				// after the shown handler has returned. Otherwise act runs at once.
				if (post) f.BeginInvoke(run); else run();
			});
		}

		/// <summary>Clicks the base dialog's skinned button with this caption (确定 / 取消).</summary>
		static void Press(Form dialog, string caption)
		{
			// Takes the first SmallButton anywhere under the dialog whose ButtonText matches.
			// First throws when none matches, which fails the test.
			TestEnv.Click(Ui.All(dialog).OfType<BELRIZO.Button.SmallButton>().First(b => b.ButtonText == caption));
		}

		/// <summary>Customer 李四 of designer u1 and three products; optionally one saved mode-A line (P2, amount 2).</summary>
		static void Arrange(bool savedLine)
		{
			Db.Clear("Customer");
			Db.Clear("Product");
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('李四','u1','三室','120','2024-01-01 10:00:00')");
			// P1 and P2 share 基础工程 and P3 is in 墙漆工程, so the picker behind category button 1
			// should list exactly the two 基础工程 products.
			Db.Exec("Product", "insert into product (number,class,name,spec,model,unit,price,price1,memo1) values ('P1','基础工程','地面找平','','','平方米',20,12,'先清理基层')");
			Db.Exec("Product", "insert into product (number,class,name,spec,model,unit,price,price1,memo1) values ('P2','基础工程','墙面拆除','','','平方米',15,8,'')");
			Db.Exec("Product", "insert into product (number,class,name,spec,model,unit,price,price1,memo1) values ('P3','墙漆工程','乳胶漆','','','平方米',30,20,'')");
			// The saved line is P2 with amount 2 at price 15. It gives the total of 30 and, after
			// the amount is retyped, the 187.5 asserted later.
			if (savedLine)
				Db.Exec("Customer", "insert into info (customerName,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductSpec,ProductUnit,ProductAmount,ProductPrice,ProductPrice1,memo1,replaceFlag) values ('李四','u1','A','基础工程','P2','墙面拆除','','平方米',2,15,8,'',0)");
		}

		static QuotedPrice Open()
		{
			QuotedPrice quote = new QuotedPrice();
			quote.UserName = "u1";
			quote.Show();
			Ui.Pump(100);
			// The "当前是 A 模式" notice is not part of these jobs.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				if (f is Interop.Library.MessageWindow) f.Close();
			return quote;
		}

		static void ClickCategory(QuotedPrice quote, int button)
		{
			// Clicks the first child of panelButton<n>. In these tests, button 1 opens the Select
			// picker for 基础工程 and button 6 opens the noStandard editor.
			TestEnv.Click(TestEnv.Field<Panel>(quote, "panelButton" + button).Controls[0]);
			Ui.Pump(100);
		}

		[Fact]
		public void Select_AddsTickedProductsToTheQuote_OnlyOnce()
		{
			Arrange(true);
			Ui.Run(() =>
			{
				QuotedPrice quote = Open();
				try
				{
					List<string> listed = new List<string>();
					Answer<Select>(s =>
					{
						ListView list = TestEnv.Field<ListView>(s, "listViewProduct");
						// Records each offered product, appending * when its row is drawn gray,
						// and then ticks every row, the gray one included.
						foreach (ListViewItem item in list.Items) { listed.Add(item.Text + (item.ForeColor == Color.Gray ? "*" : "")); item.Checked = true; }
						Press(s, "确定");
					});
					ClickCategory(quote, 1);
					// Only 基础工程 products are offered; 墙面拆除 is already on the quote.
					Assert.Equal(new[] { "地面找平", "墙面拆除*" }, listed);
					Assert.True(quote.IsChangeData);
					// Sorted by ProductNumber, rows[0] is the new P1 and rows[1] is the saved P2.
					// Two rows means the ticked P2 was not added a second time.
					DataRow[] rows = quote.xTable.Select("ProductClass='基础工程'", "ProductNumber");
					Assert.Equal(2, rows.Length);
					Assert.Equal("P1", rows[0]["ProductNumber"]);
					Assert.Equal(20.0, rows[0]["ProductPrice"]);
					Assert.Equal(12.0, rows[0]["ProductPrice1"]);
					Assert.Equal("先清理基层", rows[0]["memo1"]);
					// The new line copies both prices and memo1 from the product but has no amount
					// yet.
					Assert.Equal(DBNull.Value, rows[0]["ProductAmount"]);
					Assert.Equal(2, TestEnv.Field<ListView>(quote, "ListViewBJD").Items.Count);
					// GCJE is 30: the saved P2 line gives 2 × 15, and P1 adds nothing while its
					// amount is empty.
					Assert.Equal("30", TestEnv.Field<System.Windows.Forms.Label>(quote, "GCJE").Text);

					// Picking the same products again adds nothing.
					Answer<Select>(s =>
					{
						foreach (ListViewItem item in TestEnv.Field<ListView>(s, "listViewProduct").Items) item.Checked = true;
						Press(s, "确定");
					});
					ClickCategory(quote, 1);
					// The row count staying at 2 shows that products already on the quote are
					// skipped when ticked again.
					Assert.Equal(2, quote.xTable.Rows.Count);
				}
				finally { quote.IsChangeData = false; quote.Dispose(); }
			});
		}

		[Fact]
		public void ModeA_TypedAmount_SetsLineAmountAndTotals_SelectingALineIsNoChange()
		{
			Arrange(true);
			Ui.Run(() =>
			{
				QuotedPrice quote = Open();
				try
				{
					ListView list = TestEnv.Field<ListView>(quote, "ListViewBJD");
					// Selecting a line should enable mode A's amount box and fill it with that
					// line's amount. The pump lets the selection event run.
					list.Items[0].Selected = true;
					Ui.Pump(50);
					TextBox box = TestEnv.Field<TextBox>(TestEnv.Field<ModeA>(quote, "ControlModeA"), "textBoxAmount");
					Assert.True(box.Enabled);
					Assert.Equal("2", box.Text);
					// Filling the box from the selection must not count as an edit.
					Assert.False(quote.IsChangeData);

					// Setting Text takes effect at once: the line becomes 12.5 × 15 = 187.5, shown
					// in column 3 of the list and in both total labels.
					box.Text = "12.5";
					Assert.True(quote.IsChangeData);
					Assert.Equal(187.5, Convert.ToDouble(quote.xTable.Rows[0]["ProductJe"]));
					Assert.Equal("187.5", list.Items[0].SubItems[3].Text);
					Assert.Equal("187.5", TestEnv.Field<System.Windows.Forms.Label>(quote, "GCJE").Text);
					Assert.Equal("187.5", TestEnv.Field<System.Windows.Forms.Label>(quote, "GCJE1").Text);

					// Text that is not yet a number leaves the amount alone.
					box.Text = ".";
					// A lone '.' does not parse as a number, so the stored amount stays 12.5.
					Assert.Equal(12.5, Convert.ToDouble(quote.xTable.Rows[0]["ProductAmount"]));

					list.Items[0].Selected = false;
					Ui.Pump(50);
					// Deselecting the line disables the box again.
					Assert.False(box.Enabled);
				}
				finally { quote.IsChangeData = false; quote.Dispose(); }
			});
		}

		[Fact]
		public void NoStandard_RefusesEmptyNameAndBadPrice_AddsThenEditsOneItem()
		{
			Arrange(false);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice quote = Open();
				try
				{
					// Message texts are collected in order, so the two refusals below land at
					// texts[0] and texts[1].
					Ui.DismissMessageBoxes(texts);
					Answer<noStandard>(n =>
					{
						TestEnv.Field<TextBox>(n, "textBoxPrice").Text = "150";
						// A price with an empty name is refused with the message that names 名称.
						Press(n, "确定");
						TestEnv.Field<TextBox>(n, "textBoxName").Text = "吊顶修补";
						TestEnv.Field<TextBox>(n, "textBoxPrice").Text = "1百";
						// '1百' is not a number, so this press is refused with the 数字 message. The
						// next line checks that nothing has reached xTable yet.
						Press(n, "确定");
						Assert.Equal(0, quote.xTable.Rows.Count);
						TestEnv.Field<TextBox>(n, "textBoxPrice").Text = "150";
						TestEnv.Field<TextBox>(n, "textBoxUnit").Text = "项";
						// With a name, a numeric price and a unit, the item is added.
						Press(n, "确定");
						// Added; the editor stays open and empty for the next item.
						Assert.Equal("", TestEnv.Field<TextBox>(n, "textBoxName").Text);
						Press(n, "取消");
					});
					ClickCategory(quote, 6);
					Assert.Equal(2, texts.Count);
					Assert.Contains("名称", texts[0]);
					Assert.Contains("数字", texts[1]);
					Assert.Equal(1, quote.xTable.Rows.Count);
					// GCJE6 shows the single non-standard item's 150.
					Assert.Equal("150", TestEnv.Field<System.Windows.Forms.Label>(quote, "GCJE6").Text);

					ListView list = TestEnv.Field<ListView>(quote, "ListViewBJD");
					list.Items[0].Selected = true;
					Ui.Pump(50);
					Answer<noStandard>(n =>
					{
						// For the selected line, the editor opens prefilled with that line's name
						// and unit.
						Assert.Equal("吊顶修补", TestEnv.Field<TextBox>(n, "textBoxName").Text);
						Assert.Equal("项", TestEnv.Field<TextBox>(n, "textBoxUnit").Text);
						TestEnv.Field<TextBox>(n, "textBoxPrice").Text = "180";
						Press(n, "确定");
					});
					// OnDoubleClick is protected, so reflection raises the list's DoubleClick,
					// which opens the editor registered just above.
					typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
					Ui.Pump(100);
					// Editing changes the existing row instead of adding one: there is still one
					// row, and both its price and GCJE6 are now 180.
					Assert.Equal(1, quote.xTable.Rows.Count);
					Assert.Equal(180.0, quote.xTable.Rows[0]["ProductPrice"]);
					Assert.Equal("180", TestEnv.Field<System.Windows.Forms.Label>(quote, "GCJE6").Text);
				}
				finally { quote.IsChangeData = false; quote.Dispose(); }
			});
		}

		[Fact]
		public void ImageWH_PictureAddedToAProduct_IsStoredAndShownByItsMemo()
		{
			Arrange(false);
			// A unique temp file holds a 400 × 300 solid red JPEG as the picture to import.
			string jpg = Path.Combine(Path.GetTempPath(), "h10_" + Guid.NewGuid().ToString("N") + ".jpg");
			using (Bitmap b = new Bitmap(400, 300))
			{
				using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Red);
				b.Save(jpg, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
			// raise calls a non-public On<Event> method whose single parameter is exactly e's
			// type. This fires LinkClicked and MouseDown without input.
			Action<Control, string, EventArgs> raise = (c, m, e) => c.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
			Color shown = Color.Empty;
			Ui.Run(() =>
			{
				QuotedPrice quote = Open();
				try
				{
					// From the 基础工程 picker: 图片维护 for 地面找平 imports the picture, then 工艺说明 shows it on the 材料 tab.
					Answer<Select>(s =>
					{
						// Selecting the first listed product, 地面找平 (P1), makes it the target of
						// the two links clicked below. The ImageWH and Memo handlers are
						// registered before their link clicks.
						TestEnv.Field<ListView>(s, "listViewProduct").Items[0].Selected = true;
						Answer<GALDALOR.GCBJ.ImageWH>(w =>
						{
							Ui.WhenShown(f => f.Text == "Open", d =>
							{
								// The dialog captioned Open is answered by typing the temp path
								// into its second ComboBox of exact type ComboBox and pressing
								// Open. The exact-type check skips subclasses.
								Ui.All(d).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = jpg;
								Ui.All(d).OfType<Button>().Single(b => b.Text == "Open").PerformClick();
							});
							LinkLabel add = TestEnv.Field<LinkLabel>(w, "linkNew");
							// linkNew is raised with its first link to start the import, after
							// which the service list should hold the one imported picture.
							raise(add, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(add.Links[0]));
							Assert.Single(TestEnv.Field<ListView>(w, "listViewService").Items);
						});
						TestEnv.Click(TestEnv.Field<LinkLabel>(s, "linkImage"));
						Answer<ZaldeBex.Demo.Memo>(m =>
						{
							raise(Ui.All(m).OfType<Interop.Library.TabControl>().Single(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 80, 12, 0));
							Bitmap img = (Bitmap)TestEnv.Field<PictureBox>(m, "pictureBoxImage").Image;
							// The centre pixel is read only when the picture box has an image.
							// Otherwise shown stays Color.Empty and the final check fails.
							if (img != null) shown = img.GetPixel(img.Width / 2, img.Height / 2);
						});
						TestEnv.Click(TestEnv.Field<LinkLabel>(s, "linkMemo"));
					});
					ClickCategory(quote, 1);
				}
				finally { quote.IsChangeData = false; quote.Dispose(); File.Delete(jpg); }
			});
			// After the run, P1 should have one productinfo row in class 选用材料 that holds the
			// stored file name.
			DataTable rows = Db.Query("Product", "select fileName from productinfo where number='P1' and class='选用材料'");
			Assert.Equal(1, rows.Rows.Count);
			// The pattern *<fileName> matches the stored file and any file ending in that name,
			// such as a small_ thumbnail. Two matches are expected, and both are deleted.
			string[] kept = Directory.GetFiles(Path.Combine(TestEnv.AppDir, "Data", "Product"), "*" + rows.Rows[0][0]);
			Assert.Equal(2, kept.Length);
			kept.ToList().ForEach(File.Delete);
			// JPEG is lossy, so the red check uses thresholds instead of an exact colour.
			Assert.True(shown.R > 180 && shown.G < 80, shown.ToString());
		}

		[Fact]
		public void ImageWH_APictureWithoutItsFile_LeavesTheOthersTheirThumbnailsAndFree()
		{
			Arrange(false);
			// A picture record is seeded whose file, gone.jpg, does not exist on disk.
			Db.Exec("Product", "insert into productInfo ([number],[FileName],[class]) values ('P1','gone.jpg','选用材料')");
			List<string> files = new List<string>();
			foreach (Color c in new[] { Color.Red, Color.Lime })
			{
				string name = Guid.NewGuid().ToString("N") + ".jpg";
				files.Add(TestEnv.WritePicture("Product", name, 400, 300, c));
				// The small_ thumbnail path is recorded beside each picture so cleanup deletes
				// both. files[0] supplies the folder for each pair.
				files.Add(Path.Combine(Path.GetDirectoryName(files[0]), "small_" + name));
				Db.Exec("Product", "insert into productInfo ([number],[FileName],[class]) values ('P1',?,'选用材料')", name);
			}
			Ui.Run(() =>
			{
				// As 图片维护 in the picker opens it for the ticked product.
				GALDALOR.GCBJ.ImageWH w = new GALDALOR.GCBJ.ImageWH();
				w.TypeNumber = "P1";
				w.Show();
				try
				{
					ListView list = TestEnv.Field<ListView>(w, "listViewService");
					Func<int, Color> thumb = i => ((Bitmap)list.LargeImageList.Images[list.Items[i].ImageIndex]).GetPixel(46, 46);
					// Only the two pictures whose files exist are listed; the missing one does not
					// stop them. thumb samples one pixel per thumbnail: red first, lime second.
					Assert.Equal(2, list.Items.Count);
					Assert.True(thumb(0).R > 180 && thumb(0).G < 80, thumb(0).ToString());
					Assert.True(thumb(1).G > 180 && thumb(1).R < 80, thumb(1).ToString());
					// Switching groups back lists the product again from the thumbnails the first listing made.
					TestEnv.Field<RadioButton>(w, "radioButton2").Checked = true;
					TestEnv.Field<RadioButton>(w, "radioButton1").Checked = true;
					Assert.Equal(2, list.Items.Count);
					foreach (string small in files.Where(f => Path.GetFileName(f).StartsWith("small_")))
						File.Open(small, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
				}
				finally { w.Dispose(); }
			});
			// Pictures and thumbnails are deleted only after the UI run, once the form is
			// disposed.
			files.ForEach(File.Delete);
		}
	}
}
