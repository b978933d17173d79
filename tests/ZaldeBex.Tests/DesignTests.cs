/*
 * Drives the Production picture library and the CustomerLook demonstration through their real
 * forms, then checks both the controls and what landed in the Production database and image
 * folder. xUnit builds a new instance for each test, so the constructor empties the Production
 * tables and folder before every test, and Dispose closes any Production or CustomerLook form the
 * test left open. The private helpers reach controls by field name and raise protected On...
 * handlers by reflection. They also make solid-colour JPEGs and judge pictures by their centre
 * pixel, with enough tolerance for JPEG's colour loss.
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

namespace ZaldeBex.Tests
{
	/// <summary>
	/// The design-example library (DORSANO button: Production hosting GALDALOR.DORSANO.MainForm, AddType, ShowImage)
	/// and the customer demonstration (KHYS button: CustomerLook with the paging Bar).
	/// </summary>
	public class DesignTests : IDisposable
	{
		/// <summary>
		/// Image folder of the Production database: stored pictures and their small_ thumbnails are
		/// written here, and the assertions read them back from here.
		/// </summary>
		static readonly string Folder = Path.Combine(TestEnv.AppDir, "Data", "Production");

		public DesignTests()
		{
			Db.Clear("Production");
			// Every test starts with no picture files, so existence checks such as the small_ one
			// see only files that test made.
			foreach (string f in Directory.GetFiles(Folder)) File.Delete(f);
		}

		public void Dispose()
		{
			Ui.Reset();
			// ToList copies OpenForms first, because disposing a form removes it from that
			// collection while it would still be enumerated.
			Ui.Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (f.Name == "Production" || f.Name == "CustomerLook") f.Dispose(); });
		}

		static void Raise(Control c, string method, EventArgs e)
		{
			// Looks up a non-public instance method whose single parameter type is exactly e's
			// runtime type, so callers pass EventArgs.Empty for OnDoubleClick and
			// LinkLabelLinkClickedEventArgs for OnLinkClicked. A name or type that matches nothing
			// makes GetMethod return null, and Invoke then throws.
			c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
		}

		static void Link(LinkLabel l)
		{
			// Raises the click for the label's first link, the one a plain click on a single-link
			// label reaches.
			Raise(l, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(l.Links[0]));
		}

		static bool IsColor(Image img, Color c)
		{
			// Samples only the centre pixel. For a 400x300 picture that is (200, 150), well away
			// from the edges.
			Color p = ((Bitmap)img).GetPixel(img.Width / 2, img.Height / 2);
			// Each channel may be off by up to 39, because JPEG shifts colours. A red picture read
			// back as (250, 6, 3) still counts as Color.Red (255, 0, 0).
			return Math.Abs(p.R - c.R) < 40 && Math.Abs(p.G - c.G) < 40 && Math.Abs(p.B - c.B) < 40;
		}

		static string Jpeg(string name, Color c)
		{
			// The random hex after h5_ keeps files from different calls apart, while the given
			// name stays at the end so the extension remains .jpg, as in h5_ followed by 32 hex
			// digits and then a.jpg in the temp folder.
			string path = Path.Combine(Path.GetTempPath(), "h5_" + Guid.NewGuid().ToString("N") + name);
			using (Bitmap bmp = new Bitmap(400, 300))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(c);
				bmp.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
			return path;
		}

		static void AddPicture(string type, int sort, Color c)
		{
			string name = Guid.NewGuid().ToString("N") + ".jpg";
			// Puts the picture file straight into the Production folder and adds its row, so a
			// test starts with pictures without using the import dialog. Name and ImageName both
			// get the random file name, type is the TypeNumber text, and sort is the ImageSort
			// that orders the list.
			TestEnv.WritePicture("Production", name, 400, 300, c);
			Db.Exec("Production", "insert into resource (TypeNumber,ImageName,ImageSort,Name) values (?,?,?,?)", type, name, sort, name);
		}

		/// <summary>Opens the library window as the DORSANO button does and returns the hosted control.</summary>
		static UserControl OpenLibrary(out ZaldeBex.Base.Production form)
		{
			form = new ZaldeBex.Base.Production();
			form.Show();
			// Single() fails the test unless the Production form hosts exactly one MainForm
			// control.
			return form.Controls.OfType<GALDALOR.DORSANO.MainForm>().Single();
		}

		static void Select(UserControl lib, string typeName)
		{
			TreeView tree = TestEnv.Field<TreeView>(lib, "treeView1");
			// Categories are the children of the tree's first root node. Setting SelectedNode
			// lists that category's pictures, and First throws if no child has that text.
			tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == typeName);
		}

		/// <summary>
		/// Adds a category through AddType, imports a red and a lime JPEG in one pass of the open
		/// dialog, then checks the stored files, the thumbnails, the selection and the large view.
		/// </summary>
		[Fact]
		public void AddCategoryImportPicturesAndViewOneLarge()
		{
			string red = Jpeg("a.jpg", Color.Red), green = Jpeg("b.jpg", Color.Lime);
			Ui.Run(() =>
			{
				ZaldeBex.Base.Production form;
				UserControl lib = OpenLibrary(out form);
				// The AddType handler is set up before buttonAdd is clicked, because that click
				// shows the dialog.
				Ui.WhenShown<GALDALOR.DORSANO.AddType>(d =>
				{
					Ui.All(d).OfType<TextBox>().Single().Text = "客厅";
					Ui.All(d).OfType<Button>().Single(b => b.Text == "确定").PerformClick();
				});
				TestEnv.Click(TestEnv.Field<Button>(lib, "buttonAdd"));
				Select(lib, "客厅");
				Ui.WhenShown(f => f.Text == "Open", d =>
				{
					// Only controls whose type is exactly ComboBox count here. The second of them
					// gets both paths, each quoted and separated by a space, so the two files are
					// chosen together.
					Ui.All(d).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = "\"" + red + "\" \"" + green + "\"";
					Ui.All(d).OfType<Button>().Single(b => b.Text == "Open").PerformClick();
				});
				Link(TestEnv.Field<LinkLabel>(lib, "linkNew"));

				// Rows come back in ImageSort order, so row 0 is the first imported file, the red
				// one.
				DataTable rows = Db.Query("Production", "select r.ImageName,r.Name from resource r join ResourceType t on t.TypeNumber=r.TypeNumber where t.TypeName='客厅' order by r.ImageSort");
				Assert.Equal(2, rows.Rows.Count);
				string stored = Path.Combine(Folder, (string)rows.Rows[0]["ImageName"]);
				byte[] orig = File.ReadAllBytes(red), kept = File.ReadAllBytes(stored);
				// The stored file's first 32 bytes must be the original's first 32 in reverse
				// order, so the library does not keep a plain copy of the imported file.
				Assert.Equal(orig.Take(32).Reverse(), kept.Take(32));
				// Each stored picture also gets a thumbnail in the same folder, named small_
				// followed by its stored name.
				Assert.True(File.Exists(Path.Combine(Folder, "small_" + rows.Rows[0]["ImageName"])), "small");

				ListView list = TestEnv.Field<ListView>(lib, "listViewService");
				Assert.Equal(2, list.Items.Count);
				// There is one large image per item. Images[0] belongs to the first-sorted
				// picture, hence red.
				Assert.Equal(2, list.LargeImageList.Images.Count);
				Assert.True(IsColor(list.LargeImageList.Images[0], Color.Red), "thumb");
				// After the import, the last added item (index 1, lime) is selected, which is why
				// the double-click below must show lime.
				Assert.True(list.Items[1].Selected, "selected");

				bool shown = false;
				Ui.WhenShown<GALDALOR.ShowImage>(v =>
				{
					shown = IsColor(Ui.All(v).OfType<PictureBox>().Single().Image, Color.Lime);
					v.Close();
				});
				// Double-clicking the list opens ShowImage on the selected picture. The handler
				// records its colour and closes the viewer so the test can go on.
				Raise(list, "OnDoubleClick", EventArgs.Empty);
				Assert.True(shown);
			});
			File.Delete(red);
			File.Delete(green);
		}

		/// <summary>
		/// A name of spaces only is refused with exactly one message box. The dialog stays visible
		/// with DialogResult None, and no ResourceType row is written.
		/// </summary>
		[Fact]
		public void EmptyCategoryNameIsRefused()
		{
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				Ui.DismissMessageBoxes(texts);
				GALDALOR.DORSANO.AddType add = new GALDALOR.DORSANO.AddType();
				add.Show();
				Ui.All(add).OfType<TextBox>().Single().Text = "   ";
				Ui.All(add).OfType<Button>().Single(b => b.Text == "确定").PerformClick();
				Assert.True(add.Visible);
				Assert.Equal(DialogResult.None, add.DialogResult);
				add.Dispose();
			});
			Assert.Single(texts);
			Assert.Equal(0, Db.Query("Production", "select * from ResourceType").Rows.Count);
		}

		/// <summary>
		/// Sorts start as 1 red, 2 lime, 3 blue. Up on blue swaps it with lime (red 1, blue 2, lime
		/// 3), then Down on red swaps it with blue (blue 1, red 2, lime 3). Read by ID, in insert
		/// order red, lime, blue, the sorts are 2, 3, 1.
		/// </summary>
		[Fact]
		public void MovingAPictureSwapsTheSortOfTwoNeighbours()
		{
			Db.Exec("Production", "insert into ResourceType (TypeNumber,TypeName) values ('1','卧室')");
			AddPicture("1", 1, Color.Red);
			AddPicture("1", 2, Color.Lime);
			AddPicture("1", 3, Color.Blue);
			Ui.Run(() =>
			{
				ZaldeBex.Base.Production form;
				UserControl lib = OpenLibrary(out form);
				Select(lib, "卧室");
				ListView list = TestEnv.Field<ListView>(lib, "listViewService");
				list.Items[2].Selected = true;
				// The last item cannot move further down, so linkDown is disabled while it is
				// selected.
				Assert.False(TestEnv.Field<LinkLabel>(lib, "linkDown").Enabled);
				Link(TestEnv.Field<LinkLabel>(lib, "linkUp"));
				// The selection follows the moved picture to its new place at index 1.
				Assert.True(list.Items[1].Selected, "selected");
				Assert.True(IsColor(list.LargeImageList.Images[1], Color.Blue));
				list.Items[1].Selected = false;
				list.Items[0].Selected = true;
				Link(TestEnv.Field<LinkLabel>(lib, "linkDown"));
				Assert.True(IsColor(list.LargeImageList.Images[0], Color.Blue));
			});
			DataTable rows = Db.Query("Production", "select ImageSort from resource order by ID");
			Assert.Equal(new[] { 2, 3, 1 }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
		}

		/// <summary>
		/// The row for gone.jpg has no file, so only two items are listed. Because item position
		/// and image index need not match, each colour is looked up through the item's ImageIndex.
		/// </summary>
		[Fact]
		public void APictureWithoutItsFileLeavesTheOthersTheirThumbnailsAndFree()
		{
			Db.Exec("Production", "insert into ResourceType (TypeNumber,TypeName) values ('1','卧室')");
			Db.Exec("Production", "insert into resource (TypeNumber,ImageName,ImageSort,Name) values ('1','gone.jpg',1,'gone.jpg')");
			AddPicture("1", 2, Color.Red);
			AddPicture("1", 3, Color.Lime);
			Ui.Run(() =>
			{
				ZaldeBex.Base.Production form;
				UserControl lib = OpenLibrary(out form);
				Select(lib, "卧室");
				ListView list = TestEnv.Field<ListView>(lib, "listViewService");
				Assert.Equal(2, list.Items.Count);
				Assert.True(IsColor(list.LargeImageList.Images[list.Items[0].ImageIndex], Color.Red), "red");
				Assert.True(IsColor(list.LargeImageList.Images[list.Items[1].ImageIndex], Color.Lime), "lime");
				// A second listing reads the thumbnails made by the first, and must leave them free.
				TreeView tree = TestEnv.Field<TreeView>(lib, "treeView1");
				tree.SelectedNode = tree.Nodes[0];
				Select(lib, "卧室");
				// Opening with read-write access and FileShare.None throws IOException while
				// another handle to the file is open, so each successful open proves that
				// thumbnail was released after the second listing.
				foreach (string small in Directory.GetFiles(Folder, "small_*"))
					File.Open(small, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
			});
		}

		/// <summary>
		/// Deletes category 2, which holds a picture, after a Yes answer. The tree keeps only 厨房
		/// with no selection. A category added afterwards gets number 3 and lists none of the
		/// deleted category's pictures.
		/// </summary>
		[Fact]
		public void DeletedCategoryLeavesTheTreeAndItsNumberIsNotReused()
		{
			Db.Exec("Production", "insert into ResourceType (TypeNumber,TypeName) values ('1','厨房'),('2','书房')");
			AddPicture("2", 1, Color.Red);
			Ui.Run(() =>
			{
				ZaldeBex.Base.Production form;
				UserControl lib = OpenLibrary(out form);
				Select(lib, "书房");
				// The confirmation box is answered Yes; the handler is set up before buttonDelete
				// is clicked, because that click asks the question.
				Ui.WhenShown(f => f.GetType().Name.Contains("MessageBox"), f => { f.DialogResult = DialogResult.Yes; f.Close(); });
				TestEnv.Click(TestEnv.Field<Button>(lib, "buttonDelete"));
				TreeView tree = TestEnv.Field<TreeView>(lib, "treeView1");
				Assert.Equal(new[] { "厨房" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				// The rebuilt tree has no selection, so neither button may be clicked on it.
				Assert.False(TestEnv.Field<Button>(lib, "buttonDelete").Enabled, "delete");
				Assert.False(TestEnv.Field<Button>(lib, "buttonUpdate").Enabled, "update");

				Ui.WhenShown<GALDALOR.DORSANO.AddType>(d =>
				{
					Ui.All(d).OfType<TextBox>().Single().Text = "阳台";
					Ui.All(d).OfType<Button>().Single(b => b.Text == "确定").PerformClick();
				});
				TestEnv.Click(TestEnv.Field<Button>(lib, "buttonAdd"));
				Select(lib, "阳台");
				Assert.Equal(0, TestEnv.Field<ListView>(lib, "listViewService").Items.Count);
			});
			// 3, not the freed 2: a deleted category's number is not given out again.
			Assert.Equal("3", Db.Query("Production", "select TypeNumber from ResourceType where TypeName='阳台'").Rows[0][0]);
		}

		/// <summary>
		/// Pages run through category A 客厅 first, red (sort 1) then lime (sort 2), then B 卧室's
		/// blue, although the rows were inserted blue, lime, red. Bar.PageNo counts from 0, so the
		/// second page is 1 and the third is 2.
		/// </summary>
		[Fact]
		public void CustomerLookPagesThroughCategoriesAndOpensTheCustomerScreens()
		{
			Db.Exec("Production", "insert into ResourceType (TypeNumber,TypeName) values ('1','A 客厅'),('2','B 卧室')");
			AddPicture("2", 1, Color.Blue);
			AddPicture("1", 2, Color.Lime);
			AddPicture("1", 1, Color.Red);
			Ui.Run(() =>
			{
				ZaldeBex.Demo.CustomerLook look = new ZaldeBex.Demo.CustomerLook();
				look.UserName = "设计师";
				look.CustomerName = "张三";
				look.IsManager = false;
				// The WorkMode text B must reach the quote screen as QuotedPrice.WorkModes.B.
				look.WorkMode = "B";
				look.Show();
				ZaldeBex.Base.Bar bar = look.Controls.OfType<ZaldeBex.Base.Bar>().Single();
				PictureBox box = look.Controls.OfType<PictureBox>().Single();
				Assert.Equal(3, bar.PageCount);
				Assert.True(IsColor(box.Image, Color.Red));
				TestEnv.Click(TestEnv.Field<Control>(bar, "NextPage"));
				Assert.Equal(1, bar.PageNo);
				Assert.True(IsColor(box.Image, Color.Lime));

				System.Windows.Forms.ContextMenu menu = TestEnv.Field<System.Windows.Forms.ContextMenu>(bar, "playMenu");
				// The play menu lists each category, a separator and the three customer screens.
				// Item 1 jumps to the first page of B 卧室.
				Assert.Equal(new[] { "A 客厅", "B 卧室", "-", "工程报价", "主材选择", "家居选择" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
				menu.MenuItems[1].PerformClick();
				Assert.Equal(2, bar.PageNo);
				Assert.True(IsColor(box.Image, Color.Blue));
				// Page 2 is the last of 3, so NextPage is disabled.
				Assert.False(TestEnv.Field<Control>(bar, "NextPage").Enabled);

				ZaldeBex.Work.QuotedPrice quote = null;
				Ui.WhenShown<ZaldeBex.Work.QuotedPrice>(q => { quote = q; q.Close(); });
				// Items 3, 4 and 5 open the quote, main-material and furnishing screens. Each gets
				// the customer and user names set on CustomerLook, and the quote screen gets
				// IsChangeCustomer false.
				menu.MenuItems[3].PerformClick();
				Assert.Equal("张三", quote.CustomerName);
				Assert.Equal("设计师", quote.UserName);
				Assert.Equal(ZaldeBex.Work.QuotedPrice.WorkModes.B, quote.WorkMode);
				Assert.False(quote.IsChangeCustomer);

				string material = null, house = null;
				Ui.WhenShown<ZaldeBex.Material.FrmCustomerMaterial>(m => { material = m.CustomerName + "/" + m.UserName; m.Close(); });
				menu.MenuItems[4].PerformClick();
				Ui.WhenShown<ZaldeBex.houseMeterial.HouseCustomerMaterial>(h => { house = h.CustomerName + "/" + h.UserName; h.Close(); });
				menu.MenuItems[5].PerformClick();
				Assert.Equal("张三/设计师", material);
				Assert.Equal("张三/设计师", house);

				// Close on the bar only hides CustomerLook; the form is disposed in Dispose.
				TestEnv.Click(Ui.All(bar).First(c => c.Text == "Close"));
				Assert.False(look.Visible);
			});
		}
	}
}
