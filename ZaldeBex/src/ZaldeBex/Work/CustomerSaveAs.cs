/*
 * Copies one customer of a user under a new name: its customer row, its info lines, its
 * customerPart list and its partInfo quantities. Load shows the source name and hooks ButtonClick.
 * On 确定, an empty or already used name is rejected before anything is written. Four insert…select
 * statements then run against one shared parameter set, and NewCustomerName holds the copy's name
 * afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 客户另存为: copies the customer, its quote lines of both modes, its work parts and their
	/// quantities under a new name. OK closes with DialogResult.OK and NewCustomerName set.
	/// </summary>
	public class CustomerSaveAs : DialogWindow
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelOld;
		private System.Windows.Forms.Label labelNew;
		private System.Windows.Forms.TextBox textNew;
		private System.ComponentModel.Container components = null;
		SqlConnection Conn = new SqlConnection();
		private string username = string.Empty;
		private string customername = string.Empty;
		private string newcustomername = string.Empty;

		public CustomerSaveAs()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelOld = new System.Windows.Forms.Label();
			this.labelNew = new System.Windows.Forms.Label();
			this.textNew = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// labelTitle
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelTitle.Location = new System.Drawing.Point(18, 6);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(120, 18);
			this.labelTitle.TabIndex = 21;
			this.labelTitle.Text = "客户另存为";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// labelOld
			this.labelOld.Font = new System.Drawing.Font("宋体", 10F);
			this.labelOld.Location = new System.Drawing.Point(60, 130);
			this.labelOld.Name = "labelOld";
			this.labelOld.Size = new System.Drawing.Size(350, 20);
			this.labelOld.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// labelNew
			this.labelNew.Font = new System.Drawing.Font("宋体", 10F);
			this.labelNew.Location = new System.Drawing.Point(60, 182);
			this.labelNew.Name = "labelNew";
			this.labelNew.Size = new System.Drawing.Size(100, 20);
			this.labelNew.Text = "新客户名称";
			this.labelNew.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// textNew
			this.textNew.Font = new System.Drawing.Font("宋体", 10F);
			this.textNew.Location = new System.Drawing.Point(170, 180);
			this.textNew.Name = "textNew";
			this.textNew.Size = new System.Drawing.Size(240, 23);
			this.textNew.TabIndex = 0;
			// CustomerSaveAs
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelOld);
			this.Controls.Add(this.labelNew);
			this.Controls.Add(this.textNew);
			this.Name = "CustomerSaveAs";
			this.Text = "CustomerSaveAs";
			this.Load += new System.EventHandler(this.CustomerSaveAs_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public string UserName
		{
			get {return username;}
			set {username = value;}
		}

		public string CustomerName
		{
			get {return customername;}
			set {customername = value;}
		}

		public string NewCustomerName
		{
			get {return newcustomername;}
		}

		private void CustomerSaveAs_Load(object sender, System.EventArgs e)
		{
			this.labelTitle.BackColor = Color.Transparent;
			this.labelOld.Text = "将客户“" + CustomerName + "”另存为：";
			ButtonClick += new ButtonClickEventHandler(CustomerSaveAs_ButtonClick);
		}

		private void CustomerSaveAs_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消":
					this.Close();
					break;
				case "确定":
					string name = textNew.Text.Trim();
					if (name == string.Empty)
					{
						ShowMessage("请输入新客户名称。");
						return;
					}
					DataBaseAttributes db = Conn.Customer;
					db.Parameters.Clear();
					db.Parameters.AddWithValue("@name", name);
					db.Parameters.AddWithValue("@code", UserName);
					// A name this user already has would merge the copy into an existing
					// customer's rows, so it is rejected here.
					DataTable dt = db.ExecuteReDataTableSql("select customerName from customer where customerName=? and subCode=?");
					int count = dt.Rows.Count;
					dt.Dispose();
					if (count > 0)
					{
						db.Parameters.Clear();
						ShowMessage("客户“" + name + "”已经存在。");
						return;
					}
					// Every copy takes the new name, then the source customer and user.
					db.Parameters.Clear();
					// The list is not cleared between the four statements below, so each must keep
					// exactly three ? markers in this order.
					db.Parameters.AddWithValue("@new", name);
					db.Parameters.AddWithValue("@old", CustomerName);
					db.Parameters.AddWithValue("@code", UserName);
					// The customer row is copied first; subTime is set to now() and not taken from
					// the source.
					db.ExecuteSql("insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) "
						+ "select ?,subCode,customerHomeStyle,customerHomeArea,now() from customer where customerName=? and subCode=?");
					// order by ID makes the insert follow the source lines' ID order.
					db.ExecuteSql("insert into info (customerName,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductSpec,ProductModel,ProductUnit,"
						+ "ProductAmount,ProductPrice,ProductPrice1,ProductJe,memo1,replaceFlag) "
						+ "select ?,subCode,workMode,ProductClass,ProductNumber,ProductName,ProductSpec,ProductModel,ProductUnit,"
						+ "ProductAmount,ProductPrice,ProductPrice1,ProductJe,memo1,replaceFlag from info where customerName=? and subCode=? order by ID");
					// customerPart keys the user by userName rather than subCode; the same @code
					// value fills that marker.
					db.ExecuteSql("insert into customerPart (userName,customerName,customerPart,partSort) "
						+ "select userName,?,customerPart,partSort from customerPart where customerName=? and userName=?");
					// customerName is the last column here, but its ? is still the first marker in
					// the statement, so @new lines up.
					db.ExecuteSql("insert into partInfo (productNumber,workPart,productAmount,subCode,customerName) "
						+ "select productNumber,workPart,productAmount,subCode,? from partInfo where customerName=? and subCode=?");
					db.Parameters.Clear();
					newcustomername = name;
					this.DialogResult = DialogResult.OK;
					this.Close();
					break;
			}
		}
	}
}
