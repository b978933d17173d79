/*
 * Checks main-material choice in FrmCustomerMaterial and furnishing choice in
 * HouseCustomerMaterial against the Resource, HouseMaterial and Customer databases. Each test
 * arranges its own rows with ArrangeResource or ArrangeHouse, which empty those databases first,
 * and opens the form for customer 张三 and user u1. It then opens the first card in the card grid
 * and clicks the 选定, 取消, 分项 and paging buttons, found by their text. Money is checked as price
 * times quantity, both in the stored rows and in the labels, and each form is disposed in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ZaldeBex.Tests
{
	/// <summary>Choosing main materials (FrmCustomerMaterial) and furnishings (HouseCustomerMaterial) from the picture lists.</summary>
	public class MaterialChoiceTests
	{
		static byte[] CardImage()
		{
			// A 90x45 orange PNG stored as the card's image blob. ToArray copies the stream's
			// bytes out.
			MemoryStream ms = new MemoryStream();
			using (Bitmap bmp = new Bitmap(90, 45)) { using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Orange); bmp.Save(ms, ImageFormat.Png); }
			return ms.ToArray();
		}

		static List<System.Windows.Forms.Button> Buttons(Control parent, string text)
		{
			// Returns every button with that text under parent, in the order found. Tests index
			// into the list, so [0] belongs to the first item shown.
			return Ui.All(parent).OfType<System.Windows.Forms.Button>().Where(b => b.Text == text).ToList();
		}

		/// <summary>Double-clicks the first card of the card list, as the user opens a card's products.</summary>
		static void OpenFirstCard(Form form)
		{
			// The card grid is the visible ListView whose parent is panelImage.
			ListView cards = Ui.Find<ListView>(form, l => l.Visible && l.Parent != null && l.Parent.Name == "panelImage");
			cards.Items[0].Selected = true;
			// OnDoubleClick is protected on Control, so it is invoked by reflection after the
			// first item is selected, running the same handler a user's double-click would.
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cards, new object[] { EventArgs.Empty });
			Ui.Pump(100);
		}

		/// <summary>One 主材 type "01" (地砖) with card 品牌A holding the given number of products priced 35.5, 36.5, ...</summary>
		static void ArrangeResource(int products, double amount)
		{
			// Both databases are emptied first, because this class has no per-test cleanup.
			Db.Clear("Resource");
			Db.Clear("Customer");
			Db.Exec("Resource", "insert into ResourceType (TypeNumber,TypeName,unit,type) values ('01','地砖','平方米','主材')");
			Db.Exec("Resource", "insert into cards (cardsName,cardsType,typeNumber,cardsimage) values ('品牌A','主材','01',?)", CardImage());
			for (int i = 0; i < products; i++)
			{
				TestEnv.WritePicture("Resource", "p" + i + ".jpg", 40, 30, Color.Teal);
				// Product i is named 砖i, priced 35.5 + i, with picture pi.jpg: 砖0 costs 35.5 and
				// 砖12 costs 47.5.
				Db.Exec("Resource", "insert into resource (typeNumber,classCards,Name,price,spec,ImageName) values ('01','品牌A',?,?,'600x600',?)", "砖" + i, 35.5 + i, "p" + i + ".jpg");
			}
			// The customer's single 主材 row for type 01, with the given quantity, no usage, and
			// ResourceImageID 0, which the tests treat as nothing chosen.
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount,ResourceImageID) values ('张三','u1','主材','01','',?,0)", amount);
		}

		static Material.FrmCustomerMaterial OpenMaterial()
		{
			Material.FrmCustomerMaterial form = new Material.FrmCustomerMaterial();
			form.CustomerName = "张三";
			form.UserName = "u1";
			form.Show();
			Ui.Pump(100);
			// The first card is opened here, so the product list is ready when the form is
			// returned.
			OpenFirstCard(form);
			return form;
		}

		/// <summary>
		/// Choosing 砖0 at 35.5 with quantity 12 stores its ID and 35.5 × 12 = 426 as resourceJE.
		/// Both the type list's money column and LabelZJE then show 426.
		/// </summary>
		[Fact]
		public void ChoosingProductWritesResourceInfoAndTypeMoneyFollows()
		{
			ArrangeResource(2, 12);
			Ui.Run(() =>
			{
				Material.FrmCustomerMaterial form = OpenMaterial();
				try
				{
					BELRIZO.MaterialItemList list = Ui.Find<BELRIZO.MaterialItemList>(form);
					TestEnv.Click(Buttons(list, "选定")[0]);
					Ui.Pump(100);
					DataTable row = Db.Query("Customer", "select ResourceImageID,resourcePrice,resourceJE,resourceName,ResourceClassCards from resourceInfo");
					long id = (long)Db.Query("Resource", "select ID from resource where Name='砖0'").Rows[0][0];
					Assert.Equal(id, Convert.ToInt64(row.Rows[0]["ResourceImageID"]));
					Assert.Equal(426.0, (double)row.Rows[0]["resourceJE"]);
					Assert.Equal("砖0", row.Rows[0]["resourceName"]);
					Assert.Equal("品牌A", row.Rows[0]["ResourceClassCards"]);
					ListView types = Ui.Find<ListView>(form, l => l.Name == "listViewType");
					// SubItems[4] is the fifth column of the type row, the one that holds its
					// money.
					Assert.Equal("426", types.Items[0].SubItems[4].Text);
					Assert.Equal("426", Ui.Find<Label>(form, l => l.Name == "LabelZJE").Text);
					Assert.True(list.SelectedItem.Selected);

					// 取消 clears the choice and the money again
					TestEnv.Click(Buttons(list, "取消")[0]);
					Ui.Pump(100);
					row = Db.Query("Customer", "select ResourceImageID,resourceJE from resourceInfo");
					// 取消 resets ResourceImageID to 0 and the type's money to 0.
					Assert.Equal(0L, Convert.ToInt64(row.Rows[0]["ResourceImageID"]));
					Assert.Equal("0", types.Items[0].SubItems[4].Text);
				}
				finally { form.Dispose(); }
			});
		}

		/// <summary>
		/// With quantity 0, 选定 is refused: the item stays unselected, 取消 stays disabled, and
		/// ResourceImageID stays 0.
		/// </summary>
		[Fact]
		public void ChoosingWithZeroAmountIsRefusedAndLeavesNoChoice()
		{
			ArrangeResource(1, 0);
			List<string> texts = new List<string>();
			Ui.DismissMessageBoxes(texts);
			try
			{
				Ui.Run(() =>
				{
					Material.FrmCustomerMaterial form = OpenMaterial();
					try
					{
						BELRIZO.MaterialItemList list = Ui.Find<BELRIZO.MaterialItemList>(form);
						TestEnv.Click(Buttons(list, "选定")[0]);
						Ui.Pump(300);
						Assert.False(list.SelectedItem.Selected);
						Assert.False(Buttons(list, "取消")[0].Enabled);
						Assert.Equal(0L, Convert.ToInt64(Db.Query("Customer", "select ResourceImageID from resourceInfo").Rows[0][0]));
					}
					finally { form.Dispose(); }
				});
			}
			finally { Ui.Reset(); }
		}

		/// <summary>
		/// 13 products at 12 a page make two pages, and page 2 holds only 砖12. PageNo counts from 1
		/// here. 上一页 is disabled on page 1 and 下一页 on the last page.
		/// </summary>
		[Fact]
		public void ToolbarNextPageShowsSecondPageOfItems()
		{
			ArrangeResource(13, 5);
			Ui.Run(() =>
			{
				Material.FrmCustomerMaterial form = OpenMaterial();
				try
				{
					BELRIZO.MaterialItemList list = Ui.Find<BELRIZO.MaterialItemList>(form);
					BELRIZO.PageChangeToolBar bar = Ui.Find<BELRIZO.PageChangeToolBar>(form);
					Assert.Equal(12, Buttons(list, "选定").Count);
					Assert.False(Buttons(bar, "上一页")[0].Enabled);
					TestEnv.Click(Buttons(bar, "下一页")[0]);
					Ui.Pump(100);
					Assert.Equal(2, list.PageNo);
					Assert.Equal(2, bar.PageNo);
					Assert.Single(Buttons(list, "选定"));
					Assert.NotNull(Ui.Find<Label>(list, l => l.Text == "砖12"));
					Assert.False(Buttons(bar, "下一页")[0].Enabled);
				}
				finally { form.Dispose(); }
			});
		}

		/// <summary>One 家居 category J1 (橱柜, part 厨房) with card 品牌B holding 整体橱柜, whose component 台面 comes in 石英石 or 大理石.</summary>
		static void ArrangeHouse()
		{
			Db.Clear("HouseMaterial");
			Db.Clear("Customer");
			Db.Exec("HouseMaterial", "insert into resourceType (typeNumber,typeName,type) values ('J1','橱柜','家居')");
			Db.Exec("HouseMaterial", "insert into resourceUsage (typeNumber,typeUsage) values ('J1','厨房')");
			Db.Exec("HouseMaterial", "insert into cards (cardsName,cardsType,typeNumber,cardsimage) values ('品牌B','家居','J1',?)", CardImage());
			TestEnv.WritePicture("HouseMaterial", "g1.jpg", 40, 30, Color.Brown);
			Db.Exec("HouseMaterial", "insert into resource (typeNumber,classCards,Name,price,spec,ImageName) values ('J1','品牌B','整体橱柜',3000,'3米','g1.jpg')");
			// Component 台面 of 整体橱柜 comes in 石英石 at 800 or 大理石 at 500 per 米.
			Db.Exec("HouseMaterial", "insert into resourceName (resourceNumber,resourceName) values ('J1','台面')");
			Db.Exec("HouseMaterial", "insert into resourceFx (typeNumber,classCards,houseName,name,materialName,price,spec,unit) values ('J1','品牌B','整体橱柜','台面','石英石',800,'20mm','米')");
			Db.Exec("HouseMaterial", "insert into resourceFx (typeNumber,classCards,houseName,name,materialName,price,spec,unit) values ('J1','品牌B','整体橱柜','台面','大理石',500,'20mm','米')");
		}

		static houseMeterial.HouseCustomerMaterial OpenHouse()
		{
			houseMeterial.HouseCustomerMaterial form = new houseMeterial.HouseCustomerMaterial();
			form.CustomerName = "张三";
			form.UserName = "u1";
			form.Show();
			Ui.Pump(100);
			return form;
		}

		/// <summary>
		/// Choosing 整体橱柜 writes its main row under part 厨房. Choosing 台面 in 石英石 at quantity 2 gives
		/// 800 × 2 = 1600, and changing the quantity to 3 gives 2400. Switching to 大理石 at quantity
		/// 2 gives 500 × 2 = 1000, still in one row.
		/// </summary>
		[Fact]
		public void ChoosingFurnishingAndComponentMaterialWritesRowsAndTotal()
		{
			ArrangeHouse();
			Ui.Run(() =>
			{
				houseMeterial.HouseCustomerMaterial form = OpenHouse();
				try
				{
					OpenFirstCard(form);
					BELRIZO.MaterialItemList list = Ui.Find<BELRIZO.MaterialItemList>(form);
					TestEnv.Click(Buttons(list, "选定")[0]);
					DataTable main = Db.Query("Customer", "select resourceName,resourceCard,resourcePart,resourceTypeID from resourceJJMain where customerName='张三'");
					Assert.Equal("整体橱柜", main.Rows[0]["resourceName"]);
					Assert.Equal("厨房", main.Rows[0]["resourcePart"]);

					TestEnv.Click(Buttons(list, "分项")[0]);
					Ui.Pump(100);
					BELRIZO.SubMessage sub = Ui.Find<BELRIZO.SubMessage>(form);
					// The quantity is typed before 选定, so the row's money is computed from it.
					Ui.Find<TextBox>(sub).Text = "2";
					TestEnv.Click(Buttons(sub.SubList, "选定")[0]);
					Ui.Pump(100);
					DataTable jj = Db.Query("Customer", "select resourceName,resourceBName,resourceAmount,resourceJE from resourceJJ where customerName='张三'");
					Assert.Equal("台面", jj.Rows[0]["resourceName"]);
					Assert.Equal("石英石", jj.Rows[0]["resourceBName"]);
					Assert.Equal(1600.0, (double)jj.Rows[0]["resourceJE"]);
					Label total = Ui.Find<Label>(form, l => l.Name == "labelZJE");
					Assert.Equal("1600", total.Text);

					// a changed quantity is saved with the chosen material and the total follows
					Ui.Find<TextBox>(sub).Text = "3";
					// 修改工程量 saves the new quantity against the material already chosen, so the
					// stored money and the total change together.
					TestEnv.Click(Buttons(sub, "修改工程量")[0]);
					Ui.Pump(100);
					Assert.Equal(2400.0, (double)Db.Query("Customer", "select resourceJE from resourceJJ").Rows[0][0]);
					Assert.Equal("2400", total.Text);

					// cancelling the material and choosing another keeps the row under its part
					TestEnv.Click(Buttons(sub.SubList, "取消")[0]);
					Ui.Find<TextBox>(sub).Text = "2";
					TestEnv.Click(Buttons(sub.SubList, "选定")[1]);
					Ui.Pump(100);
					jj = Db.Query("Customer", "select resourcePart,resourceBName,resourceJE from resourceJJ");
					Assert.Equal(1, jj.Rows.Count);
					Assert.Equal("厨房", jj.Rows[0]["resourcePart"]);
					Assert.Equal("大理石", jj.Rows[0]["resourceBName"]);
					Assert.Equal("1000", total.Text);
				}
				finally { form.Dispose(); }
			});
		}

		/// <summary>
		/// The customer has two usage rows: 客厅 with quantity 12 and 厨房 with quantity 20. With the
		/// type list's selection cleared, choosing the usage at index 1 must still show that
		/// usage's quantity, 20.
		/// </summary>
		[Fact]
		public void UsageChosenAfterTypeListLostItsSelectionShowsThatUsage()
		{
			ArrangeResource(1, 12);
			Db.Exec("Customer", "update resourceInfo set resourceUsage='客厅'");
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount,resourcePrice,ResourceImageID) values ('张三','u1','主材','01','厨房',20,0,0)");
			Ui.Run(() =>
			{
				Material.FrmCustomerMaterial form = OpenMaterial();
				try
				{
					// a click on the blank part of the type list clears its selection; the type stays highlighted
					Ui.Find<ListView>(form, l => l.Name == "listViewType").SelectedItems.Clear();
					// The usage list is the ListBox whose parent is a ListBoxMenu.
					Ui.Find<ListBox>(form, l => l.Parent is ListBoxMenu).SelectedIndex = 1;
					Assert.Equal("20", Ui.Find<Label>(form, l => l.Name == "labelAmount").Text);
				}
				finally { form.Dispose(); }
			});
		}

		/// <summary>
		/// With the category list's selection cleared, opening a card, hiding and reshowing the
		/// form, and 返回 must all still work. The card menu keeps one entry with 品牌B chosen, and 返回
		/// shows 品牌B in the card grid again.
		/// </summary>
		[Fact]
		public void CategoryListWithoutSelectionStillGoesBackAndRestores()
		{
			ArrangeHouse();
			Ui.Run(() =>
			{
				houseMeterial.HouseCustomerMaterial form = OpenHouse();
				try
				{
					ZaldeBex.ContextMenu cards = TestEnv.Field<ZaldeBex.ContextMenu>(form, "CardsMenu");
					System.Windows.Forms.ContextMenu menu = TestEnv.Field<System.Windows.Forms.ContextMenu>(cards, "Menu");
					// There is one card, so one menu entry. The same count must still hold after
					// the form is hidden and shown again.
					Assert.Single(menu.MenuItems);
					Ui.Find<ListView>(form, l => l.Name == "listBoxMaterialType").SelectedItems.Clear();
					OpenFirstCard(form);

					// minimised and restored from the tray: the card menu keeps one entry per card and its chosen card
					form.Visible = false;
					form.Visible = true;
					Ui.Pump(100);
					Assert.Single(menu.MenuItems);
					Assert.Equal("品牌B", cards.Text);

					// 返回 goes back to the highlighted category's cards
					TestEnv.Click(TestEnv.Field<Control>(form, "pictureBack"));
					Ui.Pump(100);
					ListView grid = Ui.Find<ListView>(form, l => l.Parent != null && l.Parent.Name == "panelImage");
					Assert.Equal("品牌B", grid.Items[0].Text);
				}
				finally { form.Dispose(); }
			});
		}

		/// <summary>
		/// Adds 简约橱柜, whose 台面 comes in 人造石 at 300. After 台面 has been chosen for 整体橱柜, choosing
		/// 简约橱柜 keeps a single 台面 row with its material cleared and its resourceTypeName changed.
		/// Choosing 人造石 at quantity 2 then gives 300 × 2 = 600 in that same row.
		/// </summary>
		[Fact]
		public void ChoosingAnotherFurnishingKeepsComponentRowForItsNextMaterial()
		{
			ArrangeHouse();
			TestEnv.WritePicture("HouseMaterial", "g2.jpg", 40, 30, Color.Gray);
			Db.Exec("HouseMaterial", "insert into resource (typeNumber,classCards,Name,price,spec,ImageName) values ('J1','品牌B','简约橱柜',2000,'3米','g2.jpg')");
			Db.Exec("HouseMaterial", "insert into resourceFx (typeNumber,classCards,houseName,name,materialName,price,spec,unit) values ('J1','品牌B','简约橱柜','台面','人造石',300,'20mm','米')");
			Ui.Run(() =>
			{
				houseMeterial.HouseCustomerMaterial form = OpenHouse();
				try
				{
					OpenFirstCard(form);
					TestEnv.Click(Buttons(Ui.Find<BELRIZO.MaterialItemList>(form), "选定")[0]);
					TestEnv.Click(Buttons(Ui.Find<BELRIZO.MaterialItemList>(form), "分项")[0]);
					Ui.Pump(100);
					BELRIZO.SubMessage sub = Ui.Find<BELRIZO.SubMessage>(form);
					Ui.Find<TextBox>(sub).Text = "2";
					TestEnv.Click(Buttons(sub.SubList, "选定")[0]);
					// pictureBack returns to the card's product list, where the second item's
					// buttons are looked up again.
					TestEnv.Click(TestEnv.Field<Control>(form, "pictureBack"));
					Ui.Pump(100);

					// another item of the same card: its component row stays under 台面 with the material cleared
					TestEnv.Click(Buttons(Ui.Find<BELRIZO.MaterialItemList>(form), "选定")[1]);
					DataTable jj = Db.Query("Customer", "select resourceName,resourceBName,resourceTypeName from resourceJJ");
					Assert.Equal("台面", jj.Rows[0]["resourceName"]);
					Assert.Equal("", jj.Rows[0]["resourceBName"]);
					Assert.Equal("简约橱柜", jj.Rows[0]["resourceTypeName"]);

					TestEnv.Click(Buttons(Ui.Find<BELRIZO.MaterialItemList>(form), "分项")[1]);
					Ui.Pump(100);
					// The SubMessage found for the first item is used again here for the second
					// item's components.
					Ui.Find<TextBox>(sub).Text = "2";
					TestEnv.Click(Buttons(sub.SubList, "选定")[0]);
					jj = Db.Query("Customer", "select resourceName,resourceBName,resourceJE from resourceJJ");
					Assert.Single(jj.Rows);
					Assert.Equal("人造石", jj.Rows[0]["resourceBName"]);
					Assert.Equal(600.0, (double)jj.Rows[0]["resourceJE"]);
				}
				finally { form.Dispose(); }
			});
		}
	}
}
