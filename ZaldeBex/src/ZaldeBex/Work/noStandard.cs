/*
 * Lets the user enter a non-standard item: name, unit, price, a second price and a memo. A caller
 * that is editing sets the properties (including ProductNumber), then calls DataBind to fill the
 * boxes. On OK, the input is checked and stored back into the properties before OkClick fires, so
 * the handler can read them from the properties. Without a ProductNumber the window stays open
 * after OkClick; with one it closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 非标工程项目的录入与修改（名称、单位、单价、单价二、说明）。“确定”引发 OkClick：新增时 IsChange 为
	/// false，窗口留着以便继续录入；修改已有项目（设了 ProductNumber）时为 true，随后关闭。
	/// </summary>
	public class noStandard : DialogWindow
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelUnit;
		private System.Windows.Forms.Label labelPrice;
		private System.Windows.Forms.Label labelPrice1;
		private System.Windows.Forms.Label labelMemo;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.TextBox textBoxUnit;
		private System.Windows.Forms.TextBox textBoxPrice;
		private System.Windows.Forms.TextBox textBoxPrice1;
		private System.Windows.Forms.TextBox textBoxMemo;
		private string username = string.Empty;
		private string productnumber = string.Empty;
		private string productcname = string.Empty;
		private string productunit = string.Empty;
		private string productmemo = string.Empty;
		private double productprice = 0;
		private double productprice1 = 0;

		public delegate void OkClickHandler(object sender, bool IsChange);
		public event OkClickHandler OkClick;

		public noStandard()
		{
			InitializeComponent();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.labelUnit = new System.Windows.Forms.Label();
			this.labelPrice = new System.Windows.Forms.Label();
			this.labelPrice1 = new System.Windows.Forms.Label();
			this.labelMemo = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxUnit = new System.Windows.Forms.TextBox();
			this.textBoxPrice = new System.Windows.Forms.TextBox();
			this.textBoxPrice1 = new System.Windows.Forms.TextBox();
			this.textBoxMemo = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelTitle.Location = new System.Drawing.Point(18, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(200, 22);
			this.labelTitle.Text = "添加非标工程项目";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.SetLabel(this.labelName, "项目名称：", 64);
			this.SetLabel(this.labelUnit, "单　　位：", 100);
			this.SetLabel(this.labelPrice, "单　　价：", 136);
			this.SetLabel(this.labelPrice1, "单 价 二：", 172);
			this.SetLabel(this.labelMemo, "说　　明：", 208);
			this.SetBox(this.textBoxName, 60, 300, 0);
			this.SetBox(this.textBoxUnit, 96, 100, 1);
			this.SetBox(this.textBoxPrice, 132, 100, 2);
			this.SetBox(this.textBoxPrice1, 168, 100, 3);
			this.SetBox(this.textBoxMemo, 204, 300, 4);
			this.textBoxMemo.Multiline = true;
			this.textBoxMemo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMemo.Size = new System.Drawing.Size(300, 160);
			// 
			// noStandard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.AddRange(new Control[] { this.labelTitle, this.labelName, this.labelUnit, this.labelPrice, this.labelPrice1, this.labelMemo, this.textBoxName, this.textBoxUnit, this.textBoxPrice, this.textBoxPrice1, this.textBoxMemo });
			this.Name = "noStandard";
			this.Text = "noStandard";
			this.Load += new System.EventHandler(this.noStandard_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Puts a caption at x = 40. Each caption's y is 4 px below that of its box (for example 64
		/// against 60), which lines the text up with the box.
		/// </summary>
		private void SetLabel(System.Windows.Forms.Label label, string text, int y)
		{
			label.BackColor = System.Drawing.Color.Transparent;
			label.Font = new System.Drawing.Font("宋体", 9F);
			label.Location = new System.Drawing.Point(40, y);
			label.Size = new System.Drawing.Size(76, 16);
			label.Text = text;
		}

		/// <summary>
		/// Puts a box at x = 120, just right of the captions, and sets its tab order.
		/// </summary>
		private void SetBox(System.Windows.Forms.TextBox box, int y, int width, int tab)
		{
			box.Font = new System.Drawing.Font("宋体", 9F);
			box.Location = new System.Drawing.Point(120, y);
			box.Size = new System.Drawing.Size(width, 21);
			box.TabIndex = tab;
		}

		/// <summary>
		/// ButtonClick is attached here. The handler compares the button text with "取消" and "确定"
		/// exactly.
		/// </summary>
		private void noStandard_Load(object sender, System.EventArgs e)
		{
			this.labelTitle.BackColor = Color.Transparent;
			ButtonClick += new ButtonClickEventHandler(noStandard_ButtonClick);
		}

		public string UserName
		{
			set { username = value; }
		}

		public string ProductNumber
		{
			set { productnumber = value; }
		}

		public string ProductCName
		{
			get { return productcname; }
			set { productcname = value; }
		}

		public string ProductUnit
		{
			get { return productunit; }
			set { productunit = value; }
		}

		public string ProductMemo
		{
			get { return productmemo; }
			set { productmemo = value; }
		}

		public double ProductPrice
		{
			get { return productprice; }
			set { productprice = value; }
		}

		public double ProductPrice1
		{
			get { return productprice1; }
			set { productprice1 = value; }
		}

		/// <summary>
		/// 修改已有项目时用属性填写各输入框。
		/// </summary>
		public void DataBind()
		{
			this.labelTitle.Text = "修改非标工程项目";
			this.textBoxName.Text = productcname;
			this.textBoxUnit.Text = productunit;
			// The prices are shown with the default double formatting, for example 12.5 becomes
			// "12.5".
			this.textBoxPrice.Text = productprice.ToString();
			this.textBoxPrice1.Text = productprice1.ToString();
			this.textBoxMemo.Text = productmemo;
		}

		/// <summary>
		/// 新增一项后清空输入框，以便继续录入下一项。
		/// </summary>
		public void ClearContent()
		{
			this.textBoxName.Text = string.Empty;
			this.textBoxUnit.Text = string.Empty;
			this.textBoxPrice.Text = string.Empty;
			this.textBoxPrice1.Text = string.Empty;
			this.textBoxMemo.Text = string.Empty;
			this.textBoxName.Focus();
		}

		private void noStandard_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消":
					this.Close();
					break;
				case "确定":
					// price1 starts at 0 so that an empty second-price box is stored as 0. price
					// gets its value from TryParse.
					double price, price1 = 0;
					if (this.textBoxName.Text.Trim() == string.Empty)
					{
						this.ShowMessage("请输入项目名称。");
						return;
					}
					// The unit may be empty, but the price may not: an empty price box fails here.
					if (!double.TryParse(this.textBoxPrice.Text.Trim(), out price))
					{
						this.ShowMessage("单价必须是数字。");
						return;
					}
					// 单价二可以不填（按 0 计），填了就必须是数字。
					if (this.textBoxPrice1.Text.Trim() != string.Empty && !double.TryParse(this.textBoxPrice1.Text.Trim(), out price1))
					{
						this.ShowMessage("单价二必须是数字。");
						return;
					}
					// The properties change only after every check has passed, so a rejected OK
					// leaves the earlier values unchanged.
					productcname = this.textBoxName.Text.Trim();
					productunit = this.textBoxUnit.Text.Trim();
					productprice = price;
					productprice1 = price1;
					productmemo = this.textBoxMemo.Text;
					// Whether this is an edit depends only on ProductNumber being set. DataBind
					// plays no part in it.
					bool isChange = productnumber != string.Empty;
					if (OkClick != null) OkClick(this, isChange);
					if (isChange)
					{
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					break;
			}
		}
	}
}
