/*
 * Lets the user tick products of one class (and, if Spec is set, one spec) and adds them to
 * ParentWindow.xTable. Products already on the quote are shown grey and stay ticked. Class, Spec
 * and ParentWindow must be set before the form loads, because Select_Load reads them. It queries
 * the product table, builds one list row per product in query order, and the OK handler uses that
 * order to find each row's data.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Interop.Runtime;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 工程项目选择：列出 Product.mdb 中 Class（木做工程还按 Spec）的项目，勾选后“确定”把报价单上还没有的
	/// 项目加到 ParentWindow.xTable（工程量为空），再刷新报价单。“工艺说明”打开 Memo，“图片维护”打开 ImageWH。
	/// </summary>
	public class Select : DialogWindow
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.ListView listViewProduct;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnSpec;
		private System.Windows.Forms.ColumnHeader columnModel;
		private System.Windows.Forms.ColumnHeader columnUnit;
		private System.Windows.Forms.ColumnHeader columnPrice;
		private System.Windows.Forms.LinkLabel linkMemo;
		private System.Windows.Forms.LinkLabel linkImage;
		private SqlConnection Conn = new SqlConnection();
		private DataTable Products;
		public string Class = string.Empty;
		public string Spec = string.Empty;
		public QuotedPrice ParentWindow;

		public Select()
		{
			InitializeComponent();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelNote = new System.Windows.Forms.Label();
			this.listViewProduct = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnSpec = new System.Windows.Forms.ColumnHeader();
			this.columnModel = new System.Windows.Forms.ColumnHeader();
			this.columnUnit = new System.Windows.Forms.ColumnHeader();
			this.columnPrice = new System.Windows.Forms.ColumnHeader();
			this.linkMemo = new System.Windows.Forms.LinkLabel();
			this.linkImage = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelTitle.Location = new System.Drawing.Point(18, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(300, 22);
			this.labelTitle.TabIndex = 21;
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelNote
			// 
			this.labelNote.BackColor = System.Drawing.Color.Transparent;
			this.labelNote.Font = new System.Drawing.Font("宋体", 9F);
			this.labelNote.Location = new System.Drawing.Point(26, 36);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(250, 16);
			this.labelNote.TabIndex = 22;
			this.labelNote.Text = "勾选要加入报价单的项目（灰色为已报价）";
			// 
			// listViewProduct
			// 
			this.listViewProduct.CheckBoxes = true;
			this.listViewProduct.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnName, this.columnSpec, this.columnModel, this.columnUnit, this.columnPrice });
			this.listViewProduct.Font = new System.Drawing.Font("宋体", 9F);
			this.listViewProduct.FullRowSelect = true;
			this.listViewProduct.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewProduct.HideSelection = false;
			this.listViewProduct.Location = new System.Drawing.Point(26, 54);
			this.listViewProduct.MultiSelect = false;
			this.listViewProduct.Name = "listViewProduct";
			this.listViewProduct.Size = new System.Drawing.Size(430, 326);
			this.listViewProduct.TabIndex = 20;
			this.listViewProduct.View = System.Windows.Forms.View.Details;
			this.listViewProduct.DoubleClick += new System.EventHandler(this.linkMemo_Click);
			this.listViewProduct.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewProduct_ItemCheck);
			this.columnName.Text = "名称";
			this.columnName.Width = 160;
			this.columnSpec.Text = "规格";
			this.columnSpec.Width = 80;
			this.columnModel.Text = "型号";
			this.columnModel.Width = 60;
			this.columnUnit.Text = "单位";
			this.columnUnit.Width = 44;
			this.columnPrice.Text = "单价";
			this.columnPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnPrice.Width = 60;
			// 
			// linkMemo
			// 
			this.linkMemo.BackColor = System.Drawing.Color.Transparent;
			this.linkMemo.Location = new System.Drawing.Point(300, 36);
			this.linkMemo.Name = "linkMemo";
			this.linkMemo.Size = new System.Drawing.Size(72, 16);
			this.linkMemo.TabIndex = 23;
			this.linkMemo.Text = "工艺说明";
			this.linkMemo.Click += new System.EventHandler(this.linkMemo_Click);
			// 
			// linkImage
			// 
			this.linkImage.BackColor = System.Drawing.Color.Transparent;
			this.linkImage.Location = new System.Drawing.Point(384, 36);
			this.linkImage.Name = "linkImage";
			this.linkImage.Size = new System.Drawing.Size(72, 16);
			this.linkImage.TabIndex = 24;
			this.linkImage.Text = "图片维护";
			this.linkImage.Click += new System.EventHandler(this.linkImage_Click);
			// 
			// Select
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.linkImage);
			this.Controls.Add(this.linkMemo);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.listViewProduct);
			this.Controls.Add(this.labelTitle);
			this.Name = "Select";
			this.Text = "Select";
			this.Load += new System.EventHandler(this.Select_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void Select_Load(object sender, System.EventArgs e)
		{
			this.labelTitle.BackColor = Color.Transparent;
			this.labelTitle.Text = "选择" + (Spec == string.Empty ? Class : Class + " - " + Spec);
			ButtonClick += new ButtonClickEventHandler(Select_ButtonClick);
			// The conditions are added in the same order as their "?" placeholders appear in the
			// SQL.
			string sql = "select number,name,spec,model,unit,price,price1,memo1 from product where class=?";
			Conn.Product.Parameters.Clear();
			Conn.Product.Parameters.AddWithValue("@class", Class);
			if (Spec != string.Empty)
			{
				sql += " and spec=?";
				Conn.Product.Parameters.AddWithValue("@spec", Spec);
			}
			Products = Conn.Product.ExecuteReDataTableSql(sql + " order by number");
			Conn.Product.Parameters.Clear();
			for (int i = 0; i < Products.Rows.Count; i++)
			{
				DataRow p = Products.Rows[i];
				ListViewItem item = new ListViewItem(new string[] { p["name"].ToString(), p["spec"].ToString(), p["model"].ToString(), p["unit"].ToString(), p["price"].ToString() });
				// The tag holds the product number, which is used both by IsOnQuote and by the
				// memo and image links.
				item.Tag = p["number"].ToString();
				// 已在报价单上的项目灰色显示并固定为勾选，确定时不会再加一次。
				if (IsOnQuote(p["number"].ToString()))
				{
					item.ForeColor = Color.Gray;
					item.Checked = true;
				}
				this.listViewProduct.Items.Add(item);
			}
		}

		private bool IsOnQuote(string number)
		{
			DataTable x = ParentWindow.xTable;
			for (int i = 0; i < x.Rows.Count; i++)
			{
				// Deleted rows are skipped, because reading a field of a Deleted DataRow throws. A
				// product whose row was removed from the quote can therefore be added again.
				if (x.Rows[i].RowState != DataRowState.Deleted && x.Rows[i]["ProductNumber"].ToString() == number) return true;
			}
			return false;
		}

		private void listViewProduct_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Any attempt to untick a grey row is reverted, so rows already on the quote always
			// stay checked.
			if (this.listViewProduct.Items[e.Index].ForeColor == Color.Gray) e.NewValue = CheckState.Checked;
		}

		private void Select_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消":
					this.Close();
					break;
				case "确定":
					// Grey rows count as checked. If the quote already has items, this check
					// passes and OK just closes without adding anything.
					if (this.listViewProduct.CheckedItems.Count == 0)
					{
						this.ShowMessage("请勾选要添加的项目。");
						return;
					}
					DataTable x = ParentWindow.xTable;
					int added = 0;
					for (int i = 0; i < this.listViewProduct.Items.Count; i++)
					{
						ListViewItem item = this.listViewProduct.Items[i];
						if (!item.Checked || IsOnQuote(item.Tag.ToString())) continue;
						// 新行与 QuotedPrice.LoadProduct 的列一致；工程量与金额留空，由 A/B 模式填写。
						DataRow p = Products.Rows[i];
						DataRow row = x.NewRow();
						row["ProductClass"] = Class;
						row["ProductNumber"] = p["number"];
						row["ProductName"] = p["name"];
						row["ProductSpec"] = p["spec"];
						row["ProductModel"] = p["model"];
						row["ProductUnit"] = p["unit"];
						row["ProductPrice"] = p["price"];
						row["ProductPrice1"] = p["price1"];
						row["memo1"] = p["memo1"];
						row["replaceFlag"] = false;
						x.Rows.Add(row);
						added++;
					}
					// 新行没有金额，合计不变；只需标记已改动并显示该类的清单。
					if (added > 0)
					{
						ParentWindow.IsChangeData = true;
						ParentWindow.InitListView(Class);
					}
					this.DialogResult = DialogResult.OK;
					this.Close();
					break;
			}
		}

		/// <summary>
		/// Returns the selected product's number. If no row is selected, it shows a message and
		/// returns null, and the callers stop.
		/// </summary>
		private string CurrentNumber()
		{
			if (this.listViewProduct.SelectedItems.Count == 0)
			{
				this.ShowMessage("请先选中一个项目。");
				return null;
			}
			return this.listViewProduct.SelectedItems[0].Tag.ToString();
		}

		private void linkMemo_Click(object sender, System.EventArgs e)
		{
			string number = CurrentNumber();
			if (number == null) return;
			ZaldeBex.Demo.Memo memo = new ZaldeBex.Demo.Memo(number);
			memo.ShowDialog();
			memo.Dispose();
		}

		private void linkImage_Click(object sender, System.EventArgs e)
		{
			string number = CurrentNumber();
			if (number == null) return;
			GALDALOR.GCBJ.ImageWH image = new GALDALOR.GCBJ.ImageWH();
			image.TypeNumber = number;
			image.ShowDialog();
			image.Dispose();
		}
	}
}
