/*
 * Adds a row to the customer table, or edits one, keyed by customerName and subCode (the UserName
 * passed in). Load picks the mode: a non-empty CustomerName fills in 户型 and 面积 and locks the name
 * box. Load also hooks the base dialog's ButtonClick event, whose handler switches on the button
 * text. On 确定, adding first checks for a duplicate name, and both paths then expose the saved
 * values through CustomerName, HomeHX and HomeArea. Every query shares the parameter list of
 * Conn.Customer, so it is cleared around each use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Adds a customer (name, 户型, 面积), or edits the one named by CustomerName, in the customer
	/// table of Customer.mdb. OK closes with DialogResult.OK once the row is written.
	/// </summary>
	public class CustomerManage : DialogWindow
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelHX;
		private System.Windows.Forms.Label labelArea;
		private System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.TextBox textHX;
		private System.Windows.Forms.TextBox textArea;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Conn.Customer's Parameters collection is shared by every query in this form, so each
		/// query clears it before adding its own values.
		/// </summary>
		SqlConnection Conn = new SqlConnection();
		private string username = string.Empty;
		private string customername = string.Empty;
		private string homearea = string.Empty;
		private string homehx = string.Empty;

		public CustomerManage()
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
			this.labelName = new System.Windows.Forms.Label();
			this.labelHX = new System.Windows.Forms.Label();
			this.labelArea = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.textHX = new System.Windows.Forms.TextBox();
			this.textArea = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// labelTitle
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelTitle.Location = new System.Drawing.Point(18, 6);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(120, 18);
			this.labelTitle.TabIndex = 21;
			this.labelTitle.Text = "添加客户";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// labelName
			this.labelName.Font = new System.Drawing.Font("宋体", 10F);
			this.labelName.Location = new System.Drawing.Point(60, 114);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(80, 20);
			this.labelName.Text = "客户名称";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// labelHX
			this.labelHX.Font = new System.Drawing.Font("宋体", 10F);
			this.labelHX.Location = new System.Drawing.Point(60, 164);
			this.labelHX.Name = "labelHX";
			this.labelHX.Size = new System.Drawing.Size(80, 20);
			this.labelHX.Text = "户    型";
			this.labelHX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// labelArea
			this.labelArea.Font = new System.Drawing.Font("宋体", 10F);
			this.labelArea.Location = new System.Drawing.Point(60, 214);
			this.labelArea.Name = "labelArea";
			this.labelArea.Size = new System.Drawing.Size(80, 20);
			this.labelArea.Text = "面    积";
			this.labelArea.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// textName
			this.textName.Font = new System.Drawing.Font("宋体", 10F);
			this.textName.Location = new System.Drawing.Point(150, 112);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(260, 23);
			this.textName.TabIndex = 0;
			// textHX
			this.textHX.Font = new System.Drawing.Font("宋体", 10F);
			this.textHX.Location = new System.Drawing.Point(150, 162);
			this.textHX.Name = "textHX";
			this.textHX.Size = new System.Drawing.Size(260, 23);
			this.textHX.TabIndex = 1;
			// textArea
			this.textArea.Font = new System.Drawing.Font("宋体", 10F);
			this.textArea.Location = new System.Drawing.Point(150, 212);
			this.textArea.Name = "textArea";
			this.textArea.Size = new System.Drawing.Size(260, 23);
			this.textArea.TabIndex = 2;
			// CustomerManage
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelHX);
			this.Controls.Add(this.labelArea);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textHX);
			this.Controls.Add(this.textArea);
			this.Name = "CustomerManage";
			this.Text = "CustomerManage";
			this.Load += new System.EventHandler(this.CustomerManage_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public string UserName
		{
			get {return username;}
			set {username = value;}
		}

		/// <summary>
		/// Set before showing to edit that customer; after OK the name of the customer saved.
		/// </summary>
		public string CustomerName
		{
			get {return customername;}
			set {customername = value;}
		}

		public string HomeArea
		{
			get {return homearea;}
		}

		public string HomeHX
		{
			get {return homehx;}
		}

		private void CustomerManage_Load(object sender, System.EventArgs e)
		{
			this.labelTitle.BackColor = Color.Transparent;
			ButtonClick += new ButtonClickEventHandler(CustomerManage_ButtonClick);
			if (CustomerName != string.Empty)
			{
				// Editing: the name is the key of the customer's quote, so it stays as it is.
				this.labelTitle.Text = "修改客户资料";
				Conn.Customer.Parameters.Clear();
				// The SQL uses positional ? markers; the @names are not referenced, so values bind
				// in the order they are added: name, then code.
				Conn.Customer.Parameters.AddWithValue("@name", CustomerName);
				Conn.Customer.Parameters.AddWithValue("@code", UserName);
				DataTable dt = Conn.Customer.ExecuteReDataTableSql("select customerHomeStyle,customerHomeArea from customer where customerName=? and subCode=?");
				Conn.Customer.Parameters.Clear();
				textName.Text = CustomerName;
				textName.ReadOnly = true;
				// When no row matches, the boxes stay empty; a later save runs the update, which
				// then changes no row.
				if (dt.Rows.Count > 0)
				{
					textHX.Text = dt.Rows[0]["customerHomeStyle"].ToString();
					textArea.Text = dt.Rows[0]["customerHomeArea"].ToString();
				}
				dt.Dispose();
			}
		}

		private void CustomerManage_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消":
					this.Close();
					break;
				case "确定":
					string name = textName.Text.Trim();
					if (name == string.Empty)
					{
						ShowMessage("请输入客户名称。");
						return;
					}
					DataBaseAttributes db = Conn.Customer;
					db.Parameters.Clear();
					if (CustomerName == string.Empty)
					{
						db.Parameters.AddWithValue("@name", name);
						db.Parameters.AddWithValue("@code", UserName);
						// An add must not reuse a name this user already has, so the name is
						// looked up first.
						DataTable dt = db.ExecuteReDataTableSql("select customerName from customer where customerName=? and subCode=?");
						int count = dt.Rows.Count;
						dt.Dispose();
						if (count > 0)
						{
							// Cleared on this early return so the next query does not start with
							// stale values.
							db.Parameters.Clear();
							ShowMessage("客户“" + name + "”已经存在。");
							return;
						}
						// @name and @code are still in the list, so @style and @area fill the
						// third and fourth ? and match the insert's column order; subTime comes
						// from now().
						db.Parameters.AddWithValue("@style", textHX.Text.Trim());
						db.Parameters.AddWithValue("@area", textArea.Text.Trim());
						db.ExecuteSql("insert into customer (customerName,subCode,customerHomeStyle,customerHomeArea,subTime) values (?,?,?,?,now())");
					}
					else
					{
						// The update's markers run style, area, name, code, so the values are
						// added in that order and not in the insert's order.
						db.Parameters.AddWithValue("@style", textHX.Text.Trim());
						db.Parameters.AddWithValue("@area", textArea.Text.Trim());
						db.Parameters.AddWithValue("@name", name);
						db.Parameters.AddWithValue("@code", UserName);
						db.ExecuteSql("update customer set customerHomeStyle=?,customerHomeArea=?,subTime=now() where customerName=? and subCode=?");
					}
					db.Parameters.Clear();
					// Set on both paths, so after OK the caller reads the saved customer's name
					// from CustomerName, including a newly added one.
					customername = name;
					homehx = textHX.Text.Trim();
					homearea = textArea.Text.Trim();
					this.DialogResult = DialogResult.OK;
					this.Close();
					break;
			}
		}
	}
}
