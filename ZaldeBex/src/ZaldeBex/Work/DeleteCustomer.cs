/*
 * Lists the current user's customers in a checked list when the form loads. On OK with
 * confirmation, it joins the checked names into one quoted list and deletes every row under those
 * names for this user from nine tables, then closes with DialogResult.OK. UserName must be set
 * before the form loads, because the load query reads it. The caller reads IsIncludeCustomer only
 * after an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZaldeBex;
using Interop.Runtime;
using System.Data;
using System.Data.OleDb;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Deletes the checked customers and all their records for the current user. IsIncludeCustomer
	/// tells the caller whether CustomerName was among them.
	/// </summary>
	public class DeleteCustomer : DialogWindow
	{
		private System.Windows.Forms.CheckedListBox checkedListBox;
		private System.Windows.Forms.Label labelTitle;

		/// <summary>
		/// Backs UserName. It filters the list query and every delete statement.
		/// </summary>
		private string username = string.Empty;
		SqlConnection Conn = new SqlConnection();
		public string CustomerName = string.Empty;
		/// <summary>
		/// Only ever set to true in this class and never reset. On cancel it stays at its initial
		/// false.
		/// </summary>
		public bool IsIncludeCustomer = false;
		
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DeleteCustomer()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所必需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.checkedListBox = new System.Windows.Forms.CheckedListBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// checkedListBox
			// 
			this.checkedListBox.CheckOnClick = true;
			this.checkedListBox.Font = new System.Drawing.Font("宋体", 10F);
			this.checkedListBox.Location = new System.Drawing.Point(26, 54);
			this.checkedListBox.Name = "checkedListBox";
			this.checkedListBox.Size = new System.Drawing.Size(430, 310);
			this.checkedListBox.TabIndex = 20;
			// 
			// labelTitle
			// 
			this.labelTitle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(237)), ((System.Byte)(240)));
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelTitle.Location = new System.Drawing.Point(18, 6);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(72, 18);
			this.labelTitle.TabIndex = 21;
			this.labelTitle.Text = "删除客户";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DeleteCustomer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.checkedListBox);
			this.Name = "DeleteCustomer";
			this.Text = "CustomerManage";
			this.Load += new System.EventHandler(this.DeleteCustomer_Load);
			this.Controls.SetChildIndex(this.checkedListBox, 0);
			this.Controls.SetChildIndex(this.labelTitle, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// For example, O'Neil becomes O''Neil, so the quote cannot end the SQL literal early.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		private void DeleteCustomer_Load(object sender, System.EventArgs e)
		{
			this.labelTitle.BackColor = Color.Transparent;
			// Subscribed here rather than in the constructor, so button clicks reach this form's
			// handler only after Load has run.
			ButtonClick+=new ButtonClickEventHandler(DeleteCustomer_ButtonClick);
			// The fixed demo customer "演示客户" is never offered for deletion.
			string sql="SELECT customerName from customer where subCode='" + SqlText(UserName) + "' and customerName<>'演示客户'";
			DataTable dt = Conn.Customer.ExecuteReDataTableSql(sql);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				// Each name starts unchecked. The item text is later compared with CustomerName
				// and quoted into the delete list.
				this.checkedListBox.Items.Add(dt.Rows[i][0].ToString(),false);	
			}
			dt.Dispose();
		}

		public string UserName
		{
			get {return username;}
			set {username = value;}
		}


		private void DeleteCustomer_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消" :
					// Closing here deletes nothing and leaves DialogResult unset by this handler.
					this.Close();
					break;
				case "确定" :
					// The return keeps the dialog open, with no confirmation shown, until at least
					// one customer is checked.
					if (checkedListBox.CheckedItems.Count==0)
					{
						this.ShowMessage("请选择要删除的客户。");
						return;
					}
					// Choosing Cancel on this prompt leaves the dialog open and keeps the checks
					// as they were.
					if (MessageBox.Show("你确定要删除所选择的客户吗？","确定",MessageBoxButtons.OKCancel,MessageBoxIcon.Question)==DialogResult.OK)
					{
						string customerNames = string.Empty;
						for (int i = 0; i < checkedListBox.CheckedItems.Count; i++)
						{
							// CustomerName is the customer the caller has open. Deleting it sets
							// the flag so the caller can react.
							if (checkedListBox.CheckedItems[i].ToString() == this.CustomerName)
							{
								IsIncludeCustomer = true;
							}
							customerNames += "'" + SqlText(checkedListBox.CheckedItems[i].ToString()) + "',";
						}
						// At least one item is checked here, so there is always a trailing comma
						// to drop. For example, "'A','B'," becomes "'A','B'".
						customerNames = customerNames.Substring(0,customerNames.Length-1);
						DelCustomer(customerNames);
						// Set only after DelCustomer has sent every statement, so an OK result
						// means the deletes were issued.
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					break;
			}
		}

		/// <summary>
		/// Sends each statement through its own ExecuteSql call, in the order written.
		/// </summary>
		private void DelCustomer(string customerNames)
		{
			// customerNames is already a list of quoted names, each with its quotes doubled, so a
			// comma inside a name stays part of it. For example, 'A','B,C' becomes ('A','B,C').
			string sql = "delete * from resourceJJ where customerName in  (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);
			
			sql = "delete * from info where customerName in (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);
			
			sql = "delete * from resourceInfo where customerName  in  (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);

			sql = "delete * from resourceInfoTC where customerName  in  (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);

			sql = "delete * from resourceJJMain where customerName  in  (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);

			sql = "delete * from partinfo where customerName  in  (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);
			
			//删除用户信息
			sql = "delete * from customerpart where customerName  in  (" + customerNames + ") and username='" + SqlText(username) + "'";
			// These two tables match the user on the username column rather than subcode, but the
			// same escaped value is used.
			Conn.Customer.ExecuteSql(sql);
			
			sql = "delete * from customerinfo where customerName  in  (" + customerNames + ") and username='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);

			// The customer row is removed last, after every table that refers to the customer by
			// name.
			sql = "delete * from customer where customerName in (" + customerNames + ") and subcode='" + SqlText(username) + "'";
			Conn.Customer.ExecuteSql(sql);
		}
	}
}
