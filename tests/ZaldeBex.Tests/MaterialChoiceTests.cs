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
			MemoryStream ms = new MemoryStream();
			using (Bitmap bmp = new Bitmap(90, 45)) { using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Orange); bmp.Save(ms, ImageFormat.Png); }
			return ms.ToArray();
		}

		static List<System.Windows.Forms.Button> Buttons(Control parent, string text)
		{
			return Ui.All(parent).OfType<System.Windows.Forms.Button>().Where(b => b.Text == text).ToList();
		}

		/// <summary>Double-clicks the first card of the card list, as the user opens a card's products.</summary>
		static void OpenFirstCard(Form form)
		{
			ListView cards = Ui.Find<ListView>(form, l => l.Visible && l.Parent != null && l.Parent.Name == "panelImage");
			cards.Items[0].Selected = true;
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cards, new object[] { EventArgs.Empty });
			Ui.Pump(100);
		}

		/// <summary>One 主材 type "01" (地砖) with card 品牌A holding the given number of products priced 35.5, 36.5, ...</summary>
		static void ArrangeResource(int products, double amount)
		{
			Db.Clear("Resource");
			Db.Clear("Customer");
			Db.Exec("Resource", "insert into ResourceType (TypeNumber,TypeName,unit,type) values ('01','地砖','平方米','主材')");
			Db.Exec("Resource", "insert into cards (cardsName,cardsType,typeNumber,cardsimage) values ('品牌A','主材','01',?)", CardImage());
			for (int i = 0; i < products; i++)
			{
				TestEnv.WritePicture("Resource", "p" + i + ".jpg", 40, 30, Color.Teal);
				Db.Exec("Resource", "insert into resource (typeNumber,classCards,Name,price,spec,ImageName) values ('01','品牌A',?,?,'600x600',?)", "砖" + i, 35.5 + i, "p" + i + ".jpg");
			}
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount,ResourceImageID) values ('张三','u1','主材','01','',?,0)", amount);
		}

		static Material.FrmCustomerMaterial OpenMaterial()
		{
			Material.FrmCustomerMaterial form = new Material.FrmCustomerMaterial();
			form.CustomerName = "张三";
			form.UserName = "u1";
			form.Show();
			Ui.Pump(100);
			OpenFirstCard(form);
			return form;
		}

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
					Assert.Equal("426", types.Items[0].SubItems[4].Text);
					Assert.Equal("426", Ui.Find<Label>(form, l => l.Name == "LabelZJE").Text);
					Assert.True(list.SelectedItem.Selected);

					// 取消 clears the choice and the money again
					TestEnv.Click(Buttons(list, "取消")[0]);
					Ui.Pump(100);
					row = Db.Query("Customer", "select ResourceImageID,resourceJE from resourceInfo");
					Assert.Equal(0L, Convert.ToInt64(row.Rows[0]["ResourceImageID"]));
					Assert.Equal("0", types.Items[0].SubItems[4].Text);
				}
				finally { form.Dispose(); }
			});
		}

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

		[Fact]
		public void ChoosingFurnishingAndComponentMaterialWritesRowsAndTotal()
		{
			Db.Clear("HouseMaterial");
			Db.Clear("Customer");
			Db.Exec("HouseMaterial", "insert into resourceType (typeNumber,typeName,type) values ('J1','橱柜','家居')");
			Db.Exec("HouseMaterial", "insert into resourceUsage (typeNumber,typeUsage) values ('J1','厨房')");
			Db.Exec("HouseMaterial", "insert into cards (cardsName,cardsType,typeNumber,cardsimage) values ('品牌B','家居','J1',?)", CardImage());
			TestEnv.WritePicture("HouseMaterial", "g1.jpg", 40, 30, Color.Brown);
			Db.Exec("HouseMaterial", "insert into resource (typeNumber,classCards,Name,price,spec,ImageName) values ('J1','品牌B','整体橱柜',3000,'3米','g1.jpg')");
			Db.Exec("HouseMaterial", "insert into resourceName (resourceNumber,resourceName) values ('J1','台面')");
			Db.Exec("HouseMaterial", "insert into resourceFx (typeNumber,classCards,houseName,name,materialName,price,spec,unit) values ('J1','品牌B','整体橱柜','台面','石英石',800,'20mm','米')");
			Db.Exec("HouseMaterial", "insert into resourceFx (typeNumber,classCards,houseName,name,materialName,price,spec,unit) values ('J1','品牌B','整体橱柜','台面','大理石',500,'20mm','米')");
			Ui.Run(() =>
			{
				houseMeterial.HouseCustomerMaterial form = new houseMeterial.HouseCustomerMaterial();
				form.CustomerName = "张三";
				form.UserName = "u1";
				form.Show();
				Ui.Pump(100);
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
	}
}
