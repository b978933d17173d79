/*
 * Exercises the quote and material screens against the Customer and Resource stores, both opened
 * directly and reached from MainForm as a user would. The constructor gives every test one
 * customer, 张三 of designer u7, and Line seeds that customer's saved quote lines with ProductJe
 * precomputed as amount × price. Tests show forms on a UI thread and answer their dialogs and
 * message boxes through Ui handlers registered before each triggering click. They press toolbar
 * buttons, menu items and skinned buttons. Each test then checks both the forms' tables and labels
 * and what reached the database. Dispose disposes any quote or material form a test left behind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZaldeBex.Work;
using WorkMaterial = ZaldeBex.Work.Material;

namespace ZaldeBex.Tests
{
	/// <summary>
	/// The quote screens as the launcher opens them: saving a mode-A quote, removing a work part in mode B,
	/// a non-standard line saved in mode B, the undo menu and mode B's parts across mode and customer changes,
	/// the customer dialogs, and Material's main-material quantities.
	/// </summary>
	public class QuoteTests : IDisposable
	{
		/// <summary>
		/// Stored as subCode and userName on every seeded row.
		/// </summary>
		const string User = "u7";

		public QuoteTests()
		{
			// xUnit builds a new instance per test, so the customer table is reset and reseeded
			// before each one.
			Db.Clear("Customer");
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('张三',?,'三室','120','2024-01-01 10:00:00')", User);
		}

		public void Dispose()
		{
			Ui.Reset();
			Ui.Run(() =>
			{
				List<Form> open = new List<Form>();
				// Forms are copied into a list first, because disposing them while enumerating
				// Application.OpenForms would change that collection.
				foreach (Form f in Application.OpenForms) open.Add(f);
				foreach (Form f in open)
					if (f is QuotedPrice || f is WorkMaterial) f.Dispose();
			});
		}

		static void Line(string mode, string cls, string number, string name, double amount, double price)
		{
			// ProductPrice1 is always 0, and ProductJe is amount × price, for example 5 × 10 = 50.
			Db.Exec("Customer", "insert into info (customerName,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductSpec,ProductUnit,ProductAmount,ProductPrice,ProductPrice1,ProductJe,memo1,replaceFlag) values ('张三',?,?,?,?,?,'','平方米',?,?,0,?,'',0)",
				User, mode, cls, number, name, amount, price, amount * price);
		}

		static void ClickDialog(Form f, string caption)
		{
			TestEnv.Click(Ui.Find<BELRIZO.Button.SmallButton>(f, b => b.ButtonText == caption));
		}

		static void ToolbarClick(Form f, string tip)
		{
			ToolBar bar = TestEnv.Field<ToolBar>(f, "toolBar");
			// A null tip matches every button, so each button is clicked in toolbar order; the
			// material tests pass null. OnButtonClick is protected and is invoked by reflection.
			foreach (ToolBarButton b in bar.Buttons)
				if (b.ToolTipText == tip || tip == null)
					typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(b) });
		}

		static QuotedPrice Open()
		{
			QuotedPrice q = new QuotedPrice { UserName = User };
			q.Show();
			Ui.Pump(2300);
			return q;
		}

		static DataRow Row(QuotedPrice q, string number)
		{
			// Returns the first line with this ProductNumber, or null when no line has it.
			foreach (DataRow r in q.xTable.Rows)
				if (r["ProductNumber"].ToString() == number) return r;
			return null;
		}

		[Fact]
		public void ModeAQuoteSavedWithAmountsReadsBack()
		{
			// Both lines start at amount 0. The amounts typed below give 4 × 12.5 = 50 and 2 × 30
			// = 60, so GCJE reads 110.
			Line("A", "基础工程", "P1", "地面找平", 0, 12.5);
			Line("A", "墙漆工程", "P2", "乳胶漆", 0, 30);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				ListView list = TestEnv.Field<ListView>(q, "ListViewBJD");
				// The first TextBox found under mode A's control is taken as the amount box.
				TextBox amount = Ui.Find<TextBox>(TestEnv.Field<Control>(q, "ControlModeA"), t => true);
				list.Items[0].Selected = true;
				Ui.Pump(100);
				amount.Text = "4";
				// P1 is deselected before P2 is selected, so the amount box then follows P2 alone.
				list.Items[0].Selected = false;
				list.Items[1].Selected = true;
				Ui.Pump(100);
				amount.Text = "2";
				Assert.Equal("110", (TestEnv.Field<Label>(q, "GCJE")).Text);
				Ui.DismissMessageBoxes(texts);
				ToolbarClick(q, "保存");
				// The quote is disposed and reopened so the following asserts read what was saved,
				// not the edited table.
				q.Dispose();
				q = Open();
				Assert.Equal("张三", q.CustomerName);
				Assert.Equal(2, q.xTable.Rows.Count);
				Assert.Equal(4.0, Row(q, "P1")["ProductAmount"]);
				Assert.Equal(50.0, Row(q, "P1")["ProductJE"]);
				Assert.Equal(60.0, Row(q, "P2")["ProductJE"]);
				Assert.Equal("110", (TestEnv.Field<Label>(q, "GCJE")).Text);
			});
			Assert.Contains("数据保存成功", texts);
			DataTable saved = Db.Query("Customer", "select ProductJe from info where ProductNumber='P1' and workMode='A'");
			// The database row itself carries the computed 50.
			Assert.Equal(50.0, saved.Rows[0][0]);
		}

		[Fact]
		public void ModeAQuoteWithALineThatCannotBeWrittenSaysSaveFailed()
		{
			// A line without a second price makes the insert of the saved quote fail.
			Line("A", "基础工程", "P1", "地面找平", 2, 10);
			// Nulls ProductPrice1 on every info row, which is the condition this test ties to the
			// failed save.
			Db.Exec("Customer", "update info set ProductPrice1=null");
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Ui.DismissMessageBoxes(texts);
				ToolbarClick(q, "保存");
			});
			// Only the failure message may appear; a success message as well would fail the test.
			Assert.Contains("数据保存失败", texts);
			Assert.DoesNotContain("数据保存成功", texts);
		}

		[Fact]
		public void RemovingWorkPartDropsItsQuantitiesAndLineAmount()
		{
			Line("B", "基础工程", "P1", "地面找平", 5, 10);
			Line("B", "墙漆工程", "P2", "乳胶漆", 4, 30);
			// P1 is quoted in 客厅 (2) and 餐厅 (3), for a total of 5. P2 is quoted only in 餐厅 (4).
			Db.Exec("Customer", "insert into customerPart (userName,customerName,customerPart,partSort) values (?,'张三','客厅',1),(?,'张三','餐厅',2)", User, User);
			Db.Exec("Customer", "insert into partInfo (productNumber,workPart,productAmount,subCode,customerName) values ('P1','客厅',2,?,'张三'),('P1','餐厅',3,?,'张三'),('P2','餐厅',4,?,'张三')", User, User, User);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Assert.Equal(QuotedPrice.WorkModes.B, q.WorkMode);
				// P1 is shown (its part table cached), P2 is not.
				(TestEnv.Field<ListView>(q, "ListViewBJD")).Items[0].Selected = true;
				Ui.Pump(100);
				// Any form whose type name contains MessageBox is answered Yes, which confirms the
				// removal.
				Ui.WhenShown(f => f.GetType().Name.Contains("MessageBox"), f => { f.DialogResult = DialogResult.Yes; f.Close(); });
				Ui.WhenShown<WorkPart>(w =>
				{
					ListBox right = Ui.Find<ListBox>(w, l => l.Name == "listBoxRight");
					// Selecting 餐厅 in listBoxRight and pressing buttonRight takes it out of the
					// chosen parts.
					right.SelectedIndex = right.Items.IndexOf("餐厅");
					TestEnv.Click(Ui.Find<System.Windows.Forms.Button>(w, b => b.Name == "buttonRight"));
					ClickDialog(w, "确定");
				});
				TestEnv.Click(Ui.Find<BELRIZO.Button.LargeButton>(q.ControlModeB, b => b.ButtonText == "选择工程部位"));
				Ui.Pump(300);
				// P1 keeps only 客厅, so its amount is 2 and 2 × 10 = 20. P2 had only 餐厅, so its
				// total drops to 0, and GCJE totals 20.
				Assert.Equal(2.0, Row(q, "P1")["ProductAmount"]);
				Assert.Equal(20.0, Row(q, "P1")["ProductJe"]);
				Assert.Equal(0.0, Row(q, "P2")["ProductJe"]);
				Assert.Equal("20", (TestEnv.Field<Label>(q, "GCJE")).Text);
				Ui.DismissMessageBoxes(texts);
				ToolbarClick(q, "保存");
			});
			Assert.Contains("数据保存成功", texts);
			// The save must delete the 餐厅 customerPart row and every partInfo row for 餐厅.
			Assert.Equal(1, Db.Query("Customer", "select * from customerPart where customerName='张三'").Rows.Count);
			Assert.Equal(0, Db.Query("Customer", "select * from partInfo where workPart='餐厅'").Rows.Count);
			Assert.Equal(20.0, Db.Query("Customer", "select ProductJe from info where ProductNumber='P1'").Rows[0][0]);
		}

		[Fact]
		public void CustomerSavedAsNewNameCarriesItsLines()
		{
			// 张三 has an A line (3 × 10) and a B line (5 × 10), plus one part, 客厅, holding the B
			// line's 5.
			Line("A", "基础工程", "P1", "地面找平", 3, 10);
			Line("B", "基础工程", "P1", "地面找平", 5, 10);
			Db.Exec("Customer", "insert into customerPart (userName,customerName,customerPart,partSort) values (?,'张三','客厅',1)", User);
			Db.Exec("Customer", "insert into partInfo (productNumber,workPart,productAmount,subCode,customerName) values ('P1','客厅',5,?,'张三')", User);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Ui.DismissMessageBoxes(texts);
				Ui.WhenShown<CustomerSaveAs>(d =>
				{
					TextBox name = Ui.Find<TextBox>(d, t => true);
					name.Text = "张三";
					// The first 确定 uses the existing name 张三 and should be refused with a message
					// containing 已经存在. The second, with 李四, should succeed.
					ClickDialog(d, "确定");
					name.Text = "李四";
					ClickDialog(d, "确定");
				});
				(TestEnv.Field<MenuItem>(q, "menuItemSaveAs")).PerformClick();
				// The screen now shows 李四 in mode B with the copied B line, whose ProductJE is 5 ×
				// 10 = 50.
				Assert.Equal("李四", q.CustomerName);
				Assert.Equal(1, q.xTable.Rows.Count);
				Assert.Equal(QuotedPrice.WorkModes.B, q.WorkMode);
				Assert.Equal(50.0, q.xTable.Rows[0]["ProductJE"]);
				// Parts chosen now belong to the new customer.
				Ui.WhenShown<WorkPart>(w =>
				{
					ListBox left = Ui.Find<ListBox>(w, l => l.Name == "listBoxLeft");
					// Adding 书房 gives 李四 a part that 张三 lacks. It is saved below.
					left.SelectedIndex = left.Items.IndexOf("书房");
					TestEnv.Click(Ui.Find<System.Windows.Forms.Button>(w, b => b.Name == "buttonLeft"));
					ClickDialog(w, "确定");
				});
				TestEnv.Click(Ui.Find<BELRIZO.Button.LargeButton>(q.ControlModeB, b => b.ButtonText == "选择工程部位"));
				ToolbarClick(q, "保存");
			});
			Assert.True(texts.Exists(t => t.Contains("已经存在")));
			// 张三 keeps one customer row and one part. 李四 gets the copied home style, both info
			// lines, the 客厅 amount of 5 and two parts.
			Assert.Equal(1, Db.Query("Customer", "select * from customer where customerName='张三'").Rows.Count);
			Assert.Equal("三室", Db.Query("Customer", "select customerHomeStyle from customer where customerName='李四'").Rows[0][0]);
			Assert.Equal(2, Db.Query("Customer", "select * from info where customerName='李四'").Rows.Count);
			Assert.Equal(5.0, Db.Query("Customer", "select productAmount from partInfo p join customerPart c on c.customerName=p.customerName and c.customerPart=p.workPart where p.customerName='李四'").Rows[0][0]);
			Assert.Equal(1, Db.Query("Customer", "select * from customerPart where customerName='张三'").Rows.Count);
			Assert.Equal(2, Db.Query("Customer", "select * from customerPart where customerName='李四'").Rows.Count);
		}

		[Fact]
		public void CustomerManageRefusesEmptyOrExistingNameThenAddsAndEdits()
		{
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Ui.DismissMessageBoxes(texts);
				Ui.WhenShown<CustomerManage>(d =>
				{
					// An empty form is refused first and the existing name 张三 second, and the
					// dialog must stay open after that refusal. These two refusals are the two
					// texts counted at the end.
					ClickDialog(d, "确定");
					TextBox[] boxes = { Ui.Find<TextBox>(d, t => t.Name == "textName"), Ui.Find<TextBox>(d, t => t.Name == "textHX"), Ui.Find<TextBox>(d, t => t.Name == "textArea") };
					boxes[0].Text = "张三";
					ClickDialog(d, "确定");
					Assert.True(d.Visible);
					boxes[0].Text = "王五";
					boxes[1].Text = "两室";
					boxes[2].Text = "90";
					ClickDialog(d, "确定");
				});
				(TestEnv.Field<MenuItem>(q, "menuItemAddCustomer")).PerformClick();
				// After the add, the screen switches to 王五 and shows the entered layout.
				Assert.Equal("王五", q.CustomerName);
				Assert.Equal("两室", (TestEnv.Field<Label>(q, "labelHX")).Text);
				Ui.WhenShown<CustomerManage>(d =>
				{
					Ui.Find<TextBox>(d, t => t.Name == "textArea").Text = "95";
					ClickDialog(d, "确定");
				});
				// The link handler is private and is called by reflection with null sender and
				// args. It reopens CustomerManage for the current customer, where the area changes
				// to 95.
				q.GetType().GetMethod("labelCustomerName_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(q, new object[] { null, null });
				Assert.Equal("95", (TestEnv.Field<Label>(q, "labelArea")).Text);
			});
			Assert.Equal(2, texts.Count);
			DataTable row = Db.Query("Customer", "select customerHomeStyle,customerHomeArea from customer where customerName='王五' and subCode=?", User);
			// Exactly one 王五 row exists for this designer, so the edit updated the row instead of
			// adding one.
			Assert.Equal(1, row.Rows.Count);
			Assert.Equal("95", row.Rows[0][1]);
		}

		/// <summary>Answers the next message box with this button.</summary>
		static void AnswerBox(DialogResult answer)
		{
			// Matches the box by type name and closes it with the given DialogResult.
			Ui.WhenShown(f => f.GetType().Name.Contains("MessageBox"), f => { f.DialogResult = answer; f.Close(); });
		}

		/// <summary>Deletes the first line of the list, answering the question with Yes.</summary>
		static void DeleteFirstLine(QuotedPrice q)
		{
			(TestEnv.Field<ListView>(q, "ListViewBJD")).Items[0].Checked = true;
			// The line is checked before 删除 is pressed, and the Yes answer is registered before
			// the click that asks the question.
			AnswerBox(DialogResult.Yes);
			ToolbarClick(q, "删除");
		}

		/// <summary>Clicks every entry of the undo menu, answering each question with Yes.</summary>
		static void RestoreAll(QuotedPrice q)
		{
			// ToList copies the items so the loop does not enumerate the live menu while the
			// clicks run.
			foreach (MenuItem item in TestEnv.Field<System.Windows.Forms.ContextMenu>(q, "UndoMenu").MenuItems.Cast<MenuItem>().ToList())
			{
				AnswerBox(DialogResult.Yes);
				item.PerformClick();
			}
		}

		[Fact]
		public void DeletedLineIsNotRestoredIntoAnotherModeOrCustomer()
		{
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('李四',?,'两室','90','2023-01-01 10:00:00')", User);
			Line("A", "基础工程", "P1", "地面找平", 3, 10);
			Line("A", "墙漆工程", "P2", "乳胶漆", 4, 30);
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				DeleteFirstLine(q);
				// One deletion leaves one undo entry.
				Assert.Single(TestEnv.Field<System.Windows.Forms.ContextMenu>(q, "UndoMenu").MenuItems);
				// Mode B, its save prompt declined: the line deleted from mode A is no longer offered.
				AnswerBox(DialogResult.No);
				(TestEnv.Field<MenuItem>(q, "menuItemB")).PerformClick();
				RestoreAll(q);
				// In mode B, restoring the entry deleted in mode A must add nothing.
				Assert.Equal(0, q.xTable.Rows.Count);
				(TestEnv.Field<MenuItem>(q, "menuItemA")).PerformClick();
				DeleteFirstLine(q);
				// Another customer, unsaved changes discarded: 张三's line stays out of 李四's quote.
				AnswerBox(DialogResult.No);
				// The customer is switched through the customer context menu item whose text is
				// 李四.
				TestEnv.Field<System.Windows.Forms.ContextMenu>(q, "contextMenuCustomer").MenuItems.Cast<MenuItem>().First(i => i.Text == "李四").PerformClick();
				RestoreAll(q);
				Assert.Equal("李四", q.CustomerName);
				// Restoring after the switch must not put 张三's deleted line into 李四's quote.
				Assert.Equal(0, q.xTable.Rows.Count);
			});
		}

		[Fact]
		public void ModeBAfterCustomerChangedInModeA_ShowsThatCustomersParts()
		{
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('李四',?,'两室','90','2023-01-01 10:00:00')", User);
			Db.Exec("Customer", "insert into info (customerName,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductAmount,ProductPrice,replaceFlag) values ('李四',?,'B','基础工程','P1','地面找平',3,10,0)", User);
			Line("B", "基础工程", "P1", "地面找平", 2, 10);
			Db.Exec("Customer", "insert into customerPart (userName,customerName,customerPart,partSort) values (?,'张三','客厅',1),(?,'李四','餐厅',1)", User, User);
			// 张三's P1 is in 客厅 (2), and 李四's P1 is in 餐厅 (3).
			Db.Exec("Customer", "insert into partInfo (productNumber,workPart,productAmount,subCode,customerName) values ('P1','客厅',2,?,'张三'),('P1','餐厅',3,?,'李四')", User, User);
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				ListView list = TestEnv.Field<ListView>(q, "ListViewBJD");
				// Selecting the line first loads 张三's parts into ControlModeB.
				list.Items[0].Selected = true;
				Ui.Pump(100);
				(TestEnv.Field<MenuItem>(q, "menuItemA")).PerformClick();
				// The customer changes while the screen is in mode A. Back in mode B, selecting
				// the line must load 李四's parts instead of the ones loaded earlier.
				TestEnv.Field<System.Windows.Forms.ContextMenu>(q, "contextMenuCustomer").MenuItems.Cast<MenuItem>().First(i => i.Text == "李四").PerformClick();
				(TestEnv.Field<MenuItem>(q, "menuItemB")).PerformClick();
				list.Items[0].Selected = true;
				Ui.Pump(100);
				DataTable parts = q.ControlModeB.CustomerParts;
				// CustomerParts holds the part name in column 0 and the amount in column 1.
				Assert.Equal(1, parts.Rows.Count);
				Assert.Equal("餐厅", parts.Rows[0][0]);
				Assert.Equal("3", parts.Rows[0][1].ToString());
			});
		}

		[Fact]
		public void NoStandardItemSavedTwiceInModeB_KeepsOnePartRow()
		{
			Line("B", "墙漆工程", "P2", "乳胶漆", 0, 30);
			Db.Exec("Customer", "insert into customerPart (userName,customerName,customerPart,partSort) values (?,'张三','客厅',1)", User);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Ui.DismissMessageBoxes(texts);
				Ui.WhenShown<noStandard>(n =>
				{
					try
					{
						TestEnv.Field<TextBox>(n, "textBoxName").Text = "吊顶修补";
						TestEnv.Field<TextBox>(n, "textBoxPrice").Text = "150";
						ClickDialog(n, "确定");
					}
					finally { n.Close(); }
				});
				TestEnv.Click(TestEnv.Field<Panel>(q, "panelButton6").Controls[0]);
				// The existing P2 line plus the one non-standard item. The handler's finally
				// closes the editor whatever happens.
				Assert.Equal(2, q.xTable.Rows.Count);
				ToolbarClick(q, "保存");
				// Saving twice must report success both times and must still leave exactly one
				// 非标项目 partInfo row.
				ToolbarClick(q, "保存");
			});
			Assert.Equal(2, texts.FindAll(t => t == "数据保存成功").Count);
			Assert.Equal(1, Db.Query("Customer", "select * from partInfo where workPart='非标项目' and customerName='张三'").Rows.Count);
		}

		[Fact]
		public void MaterialQuantitiesSavedReadBackForThatCustomer()
		{
			Db.Clear("Resource");
			Db.Exec("Resource", "insert into ResourceType (TypeNumber,TypeName,unit,type) values ('T1','地砖','平方米','主材'),('T2','墙砖','平方米','主材')");
			// T1 has two usages and T2 has none, so the rows are keyed as number|usage: T1|客厅,
			// T1|厨房 and T2|.
			Db.Exec("Resource", "insert into ResourceUsage (TypeNumber,TypeUsage) values ('T1','客厅'),('T1','厨房')");
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				WorkMaterial m = new WorkMaterial { UserName = User, CustomerName = "张三", WorkMode = "A" };
				m.Show();
				Ui.Pump();
				DataGrid grid = TestEnv.Field<DataGrid>(m, "dataGrid");
				DataTable x = TestEnv.Field<DataTable>(m, "xTable");
				DataGridTextBoxColumn amount = (DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles["TypeAmount"];
				for (int i = 0; i < x.Rows.Count; i++)
				{
					string key = x.Rows[i]["TypeNumber"] + "|" + x.Rows[i]["TypeUsage"];
					if (key != "T1|厨房" && key != "T2|") continue;
					// Making the row's cell in column 4 current directs the TypeAmount column's
					// edit box to that row before the text is set.
					grid.CurrentCell = new DataGridCell(i, 4);
					amount.TextBox.Text = key == "T2|" ? "5" : "12.5";
				}
				Ui.DismissMessageBoxes(texts);
				// Toolbar clicks with a null tip are how these tests save the material screen.
				ToolbarClick(m, null);
				Ui.Pump(300);
				// A fresh WorkMaterial for the same customer and mode reads the saved quantities
				// back.
				m.Dispose();
				m = new WorkMaterial { UserName = User, CustomerName = "张三", WorkMode = "A" };
				m.Show();
				Ui.Pump();
				x = TestEnv.Field<DataTable>(m, "xTable");
				Dictionary<string, string> got = new Dictionary<string, string>();
				foreach (DataRow r in x.Rows) got[r["TypeNumber"] + "|" + r["TypeUsage"]] = r["typeAmount"].ToString();
				// The untouched T1|客厅 row reads empty, not zero.
				Assert.Equal("", got["T1|客厅"]);
				Assert.Equal("12.5", got["T1|厨房"]);
				Assert.Equal("5", got["T2|"]);
			});
			Assert.Contains("保存成功", texts);
		}

		/// <summary>Material for 张三 with one main material, T1, and its usage when one is given.</summary>
		static WorkMaterial OpenMaterial(string usage = null)
		{
			Db.Clear("Resource");
			Db.Exec("Resource", "insert into ResourceType (TypeNumber,TypeName,unit,type) values ('T1','地砖','平方米','主材')");
			// With no usage given, the single T1 row has an empty usage.
			if (usage != null) Db.Exec("Resource", "insert into ResourceUsage (TypeNumber,TypeUsage) values ('T1',?)", usage);
			WorkMaterial m = new WorkMaterial { UserName = User, CustomerName = "张三", WorkMode = "A" };
			m.Show();
			Ui.Pump();
			return m;
		}

		static void TypeAmount(WorkMaterial m, int row, string text)
		{
			DataGrid grid = TestEnv.Field<DataGrid>(m, "dataGrid");
			// Makes row's cell in column 4 current, then writes text into the TypeAmount column's
			// edit box, which edits that row.
			grid.CurrentCell = new DataGridCell(row, 4);
			((DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles["TypeAmount"]).TextBox.Text = text;
		}

		static void ChooseCustomer(WorkMaterial m, string name)
		{
			TestEnv.Field<System.Windows.Forms.ContextMenu>(m, "contextMenuCustomer").MenuItems.Cast<MenuItem>().First(i => i.Text == name).PerformClick();
		}

		[Fact]
		public void MaterialAsksToSaveOnCustomerChangeOnlyAfterUnsavedEdits()
		{
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('李四',?,'两室','90','2024-02-01 10:00:00')", User);
			// 李四 already has a saved 主材 T1 amount of 9.
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount) values ('李四',?,'主材','T1','',9)", User);
			List<string> texts = new List<string>();
			Ui.Run(() =>
			{
				WorkMaterial m = OpenMaterial();
				Ui.DismissMessageBoxes(texts);
				ChooseCustomer(m, "李四");
				TypeAmount(m, 0, "4");
				ToolbarClick(m, null);
				ChooseCustomer(m, "张三");
				// After 李四's edit is saved, switching to 张三 must not ask about changed data.
				Assert.Empty(texts.Where(t => t.Contains("数据已经改变")));
				TypeAmount(m, 0, "5");
				ChooseCustomer(m, "李四");
			});
			// The unsaved edit for 张三 followed by a switch must ask exactly once.
			Assert.Single(texts.Where(t => t.Contains("数据已经改变")));
		}

		[Fact]
		public void MaterialSaveClosedBeforeItRan_ShowsNoSuccess()
		{
			List<string> texts = new List<string>();
			bool closed = false;
			Ui.Run(() =>
			{
				WorkMaterial m = OpenMaterial();
				TypeAmount(m, 0, "4");
				Ui.DismissMessageBoxes(texts);
				// The user closes the save dialog before its save has run.
				Ui.WhenShown<SaveMateral>(d => { TestEnv.Field<System.Windows.Forms.Timer>(d, "timer1").Stop(); d.Close(); closed = true; });
				ToolbarClick(m, null);
			});
			Assert.True(closed);
			Assert.DoesNotContain("保存成功", texts);
		}

		[Fact]
		public void MaterialQuantityIsSavedBesideOtherTypeWithSameNumberAndUsage()
		{
			// A 辅材 row with the same number and usage already holds 5.
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount) values ('张三',?,'辅材','T1','客厅',5)", User);
			Ui.Run(() =>
			{
				WorkMaterial m = OpenMaterial("客厅");
				// The 主材 grid row starts empty and does not show the 辅材 amount.
				Assert.Equal("", TestEnv.Field<DataTable>(m, "xTable").Rows[0]["typeAmount"]);
				TypeAmount(m, 0, "3");
				Ui.DismissMessageBoxes(new List<string>());
				ToolbarClick(m, null);
			});
			DataTable rows = Db.Query("Customer", "select resourceType,resourceAmount from resourceInfo where ResourceNumber='T1' and resourceUsage='客厅' order by resourceType");
			// Both rows must remain: 主材 with the new 3 beside the untouched 辅材 5.
			Assert.Equal(2, rows.Rows.Count);
			Assert.Equal(3.0, rows.Select("resourceType='主材'")[0]["resourceAmount"]);
			Assert.Equal(5.0, rows.Select("resourceType='辅材'")[0]["resourceAmount"]);
		}

		[Fact]
		public void DeletingCustomerWithCommaInName_RemovesOnlyThatCustomer()
		{
			// The customers 王, 五 and 王,五. Deleting 王,五 must leave 王 and 五 in place.
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('王',?,'','','2024-02-01 10:00:00'),('五',?,'','','2024-02-01 10:00:00'),('王,五',?,'','','2024-02-01 10:00:00')", User, User, User);
			Ui.Run(() =>
			{
				QuotedPrice q = Open();
				Ui.DismissMessageBoxes(new List<string>());
				Ui.WhenShown<DeleteCustomer>(d =>
				{
					CheckedListBox list = Ui.Find<CheckedListBox>(d);
					list.SetItemChecked(list.Items.IndexOf("王,五"), true);
					ClickDialog(d, "确定");
				});
				(TestEnv.Field<MenuItem>(q, "menuItemDeleteCustomer")).PerformClick();
			});
			DataTable left = Db.Query("Customer", "select customerName from customer where subCode=?", User);
			// Ordinal sorting fixes the expected order regardless of culture.
			Assert.Equal(new[] { "五", "张三", "王" }, left.Rows.Cast<DataRow>().Select(r => r[0].ToString()).OrderBy(n => n, StringComparer.Ordinal));
		}

		/// <summary>The launcher (gcs.dll naming User as its designer) opens the quote screen as a user does; act
		/// runs in it. Returns whether the launcher works again, with no quote or material screen left, once 报价
		/// has returned.</summary>
		static bool FromLauncherQuote(Action<QuotedPrice> act)
		{
			string ini = Path.Combine(TestEnv.AppDir, "gcs.dll");
			// gcs.dll's bytes are restored in the finally, so the Base64 of User written under
			// Company/Name lasts only for this call.
			byte[] saved = File.ReadAllBytes(ini);
			new Interop.Runtime.IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\gcs.dll").IniWriteValue("Company", "Name", Convert.ToBase64String(Encoding.UTF8.GetBytes(User)));
			MainForm.WebUrl = "http://127.0.0.1:1";
			bool usable = false;
			try
			{
				Ui.Run(() =>
				{
					MainForm main = new MainForm();
					main.Show();
					Ui.Pump();
					// act runs on the quote screen that the ButtonYSGJ click opens.
					Ui.WhenShown<QuotedPrice>(act);
					TestEnv.Click(TestEnv.Field<Control>(main, "ButtonYSGJ"));
					Ui.Pump();
					// usable requires the launcher to be enabled and focusable, with no
					// QuotedPrice or WorkMaterial still visible.
					usable = main.Enabled && main.CanFocus;
					foreach (Form f in Application.OpenForms) usable &= !(f is QuotedPrice || f is WorkMaterial) || !f.Visible;
					main.Close();
				});
			}
			finally { File.WriteAllBytes(ini, saved); }
			return usable;
		}

		static void ClickLargeButton(Form f, string caption)
		{
			TestEnv.Click(Ui.Find<BELRIZO.Button.LargeButton>(f, b => b.ButtonText == caption));
		}

		[Fact]
		public void ClosingMaterialOpenedFromQuote_LeavesTheLauncherWorking()
		{
			List<string> texts = new List<string>();
			// Messages are collected before the launcher runs. Closing the material screen raises
			// the exit question, which is recorded and dismissed.
			Ui.DismissMessageBoxes(texts);
			bool usable = FromLauncherQuote(q =>
			{
				Ui.WhenShown<WorkMaterial>(m => TestEnv.Click(Ui.Find<BELRIZO.Button.WorkWindowClose>(m)));
				ClickLargeButton(q, "进入材料报价");
			});
			Assert.Contains("您确定要退出《工作通道》吗？", texts);
			Assert.True(usable);
		}

		[Fact]
		public void CustomerChosenInMaterial_ShowsItsQuantitiesThenItsQuoteLines()
		{
			Db.Exec("Customer", "insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values ('李四',?,'两室','90','2024-02-01 10:00:00')", User);
			Line("B", "基础工程", "P1", "地面找平", 3, 10);
			Db.Exec("Customer", "insert into info (customerName,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductAmount,ProductPrice,replaceFlag) values ('李四',?,'B','墙漆工程','P2','乳胶漆',4,30,0)", User);
			// 张三 has B line P1 and material amount 7. 李四 has B line P2 and amount 9.
			Db.Exec("Customer", "insert into resourceInfo (customerName,subCode,resourceType,ResourceNumber,resourceUsage,resourceAmount) values ('张三',?,'主材','T1','',7),('李四',?,'主材','T1','',9)", User, User);
			Db.Clear("Resource");
			Db.Exec("Resource", "insert into ResourceType (TypeNumber,TypeName,unit,type) values ('T1','地砖','平方米','主材')");
			List<string> texts = new List<string>();
			Ui.DismissMessageBoxes(texts);
			List<string> seen = new List<string>();
			bool usable = FromLauncherQuote(q =>
			{
				seen.Add(q.CustomerName);
				Ui.WhenShown<WorkMaterial>(m =>
				{
					Ui.WhenShown<QuotedPrice>(q2 =>
					{
						// The quote reopened from the material screen records its customer and,
						// for a single line, that line's number, then closes itself.
						seen.Add(q2.CustomerName + ":" + (q2.xTable.Rows.Count == 1 ? q2.xTable.Rows[0]["ProductNumber"] : q2.xTable.Rows.Count));
						TestEnv.Click(Ui.Find<BELRIZO.Button.WorkWindowClose>(q2));
					});
					try
					{
						// The material screen shows 9 first. After 张三 is chosen it shows 7, and
						// the finally returns to the quote either way.
						seen.Add(TestEnv.Field<DataTable>(m, "xTable").Rows[0]["typeAmount"].ToString());
						TestEnv.Field<System.Windows.Forms.ContextMenu>(m, "contextMenuCustomer").MenuItems.Cast<MenuItem>().First(i => i.Text == "张三").PerformClick();
						seen.Add(TestEnv.Field<DataTable>(m, "xTable").Rows[0]["typeAmount"].ToString());
					}
					finally { ClickLargeButton(m, "进入工程报价"); }
				});
				ClickLargeButton(q, "进入材料报价");
			});
			// The quote opens on 李四, the material screen reads 9 and then 7, and the reopened
			// quote follows the material's customer, 张三, with its one line, P1.
			Assert.Equal(new[] { "李四", "9", "7", "张三:P1" }, seen);
			Assert.True(usable);
		}
	}
}
