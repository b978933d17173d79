/*
 * Shows a borderless dialog that lists the customers whose info rows match UserName, and lets the
 * user pick one. Load adds the close button, runs the grouped query, fills the list and wires the
 * mouse and key handlers. Double-click or Enter leads to Ok, which stores CustomerName and a
 * one-letter WorkMode and closes with DialogResult.OK. Callers set UserName before showing the
 * form, then read CustomerName and WorkMode afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Interop.Runtime;
using System.Runtime.InteropServices;
using System.Data;
using Interop.Library;
using ZaldeBex.Base;

namespace ZaldeBex.Demo
{
	public class SelectCustomer : UserWindowForm
	{
		public const uint WM_SYSCOMMAND = 0x112;
		public const int SC_MOVE = 0xF010;
		public const int HTCAPTION = 0x0002;
		/// <summary>
		/// ReleaseCapture and SendMessage let the form be dragged by its top strip although it has
		/// no title bar.
		/// </summary>
		[DllImport("User32.DLL")]
		public static extern bool ReleaseCapture();
		[DllImport("User32.DLL")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam); 
	
		private System.Windows.Forms.ListView listViewCustomer;
		private System.Windows.Forms.ColumnHeader ID;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ColumnHeader columnCustomerName;
		private System.Windows.Forms.ColumnHeader columnWorkMode;
		private System.Windows.Forms.Label labelClass;
		private System.Windows.Forms.Panel panelClose;




		private string m_UserName = string.Empty;
		public string UserName
		{
			get {return m_UserName;}
			set {m_UserName = value;}
		}

		/// <summary>
		/// Stored only; nothing in this form reads it.
		/// </summary>
		private bool m_IsManager = false;
		public bool IsManager
		{
			get {return m_IsManager;}
			set {m_IsManager = value;}
		}
			

		private string m_CustomerName = string.Empty;
		public string CustomerName
		{
			get {return m_CustomerName;}
		}
		
		private string m_WorkMode = string.Empty;
		public string WorkMode
		{
			get {return m_WorkMode;}
		}
	


		public SelectCustomer()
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
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 设计器支持所必需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCustomer));
			this.listViewCustomer = new System.Windows.Forms.ListView();
			this.ID = new System.Windows.Forms.ColumnHeader();
			this.columnCustomerName = new System.Windows.Forms.ColumnHeader();
			this.columnWorkMode = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.labelClass = new System.Windows.Forms.Label();
			this.panelClose = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// listViewCustomer
			// 
			this.listViewCustomer.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(228)), ((System.Byte)(240)));
			this.listViewCustomer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewCustomer.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																																											this.ID,
																																											this.columnCustomerName,
																																											this.columnWorkMode});
			this.listViewCustomer.FullRowSelect = true;
			this.listViewCustomer.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewCustomer.Location = new System.Drawing.Point(24, 72);
			this.listViewCustomer.Name = "listViewCustomer";
			this.listViewCustomer.Size = new System.Drawing.Size(431, 291);
			this.listViewCustomer.SmallImageList = this.imageList;
			this.listViewCustomer.TabIndex = 3;
			this.listViewCustomer.UseCompatibleStateImageBehavior = false;
			this.listViewCustomer.View = System.Windows.Forms.View.Details;
			// 
			// ID
			// 
			this.ID.Width = 20;
			// 
			// columnCustomerName
			// 
			this.columnCustomerName.Width = 260;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			// 
			// labelClass
			// 
			this.labelClass.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
			this.labelClass.Location = new System.Drawing.Point(24, 44);
			this.labelClass.Name = "labelClass";
			this.labelClass.Size = new System.Drawing.Size(132, 24);
			this.labelClass.TabIndex = 7;
			this.labelClass.Text = "选择客户";
			this.labelClass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelClose
			// 
			this.panelClose.Location = new System.Drawing.Point(452, 1);
			this.panelClose.Name = "panelClose";
			this.panelClose.Size = new System.Drawing.Size(26, 19);
			this.panelClose.TabIndex = 8;
			// 
			// SelectCustomer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.panelClose);
			this.Controls.Add(this.labelClass);
			this.Controls.Add(this.listViewCustomer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SelectCustomer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SelectCustomer";
			this.Load += new System.EventHandler(this.SelectCustomer_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal, for example
		/// "O'Neil" becomes "O''Neil". null becomes an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		private void SelectCustomer_Load(object sender, System.EventArgs e)
		{
			BELRIZO.Button.Close close = new BELRIZO.Button.Close();
			close.Click += new EventHandler(close_Click);
			this.panelClose.Controls.Add(close);

			string sqlCustomer = "select customerName,workmode from info where subcode='" + SqlText(UserName) + "' group by customerName,workmode";

			this.labelClass.BackColor = Color.Transparent;
			SqlConnection tmpConn = new SqlConnection();
			
			DataTable dt = tmpConn.Customer.ExecuteReDataTableSql(sqlCustomer);
		
			// Each row adds an item with empty text and image 0, so the narrow first column shows
			// only the icon; subitem 1 is the customer name and subitem 2 is the work mode
			// followed by "模式", which Ok depends on.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				ListViewItem item = new ListViewItem();
				item.ImageIndex = 0;
				item.SubItems.Add(dt.Rows[i]["customerName"].ToString());
				// "workMode" still finds the query's "workmode" column because
				// DataColumnCollection falls back to a case-insensitive name match.
				item.SubItems.Add(dt.Rows[i]["workMode"].ToString() + "模式");
				this.listViewCustomer.Items.Add(item);
			}
			this.MouseDown += new MouseEventHandler(SelectCustomer_MouseDown);
			this.listViewCustomer.DoubleClick +=new EventHandler(listViewCustomer_DoubleClick);
			this.listViewCustomer.KeyDown +=new KeyEventHandler(listViewCustomer_KeyDown);
			// The form's own KeyDown uses the same handler, so Enter acts the same whether or not
			// the list has focus.
			this.KeyDown +=new KeyEventHandler(listViewCustomer_KeyDown);
		}

		private void close_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		private void SelectCustomer_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left)
			{
				// Only presses in the top 30 pixels start a drag.
				if (e.Y>30) return;
				ReleaseCapture();
				// SC_MOVE + HTCAPTION is 0xF012, which Windows treats as a move begun on the
				// caption, so the window follows the mouse until release.
				SendMessage(this.Handle,WM_SYSCOMMAND,
					SC_MOVE+HTCAPTION,0);
			}
		}

		private void SelectCustomer_ButtonClick(object sender, string buttonText)
		{
			switch (buttonText)
			{
				case "取消" :
					// Cancel disposes the form without setting DialogResult.OK, so callers see no
					// selection.
					this.Dispose();
					break;
				case "确定" :
					Ok();
					break;
			}
		}
		private void Ok()
		{
			if (this.listViewCustomer.SelectedIndices.Count==0)
			{
				this.ShowMessage("请您选择客户。");
				return;
			}		
			m_CustomerName = this.listViewCustomer.SelectedItems[0].SubItems[1].Text;

			// Takes the first character of subitem 2. For example "B模式" gives "B", while an empty
			// mode shows as "模式", gives "模", and is then replaced by "A".
			m_WorkMode = this.listViewCustomer.SelectedItems[0].SubItems[2].Text.Substring(0,1);
			
			if (m_WorkMode!="A" && m_WorkMode !="B" ) m_WorkMode = "A";
			
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void listViewCustomer_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.listViewCustomer.SelectedIndices.Count>0)
			{
				Ok();			
			}
			else
			{
				this.ShowMessage("请选择客户。");
				return;
			}	
		}

		private void listViewCustomer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Enter) 
			{
				// Enter goes through the double-click path, so an empty selection shows the same
				// prompt.
				this.listViewCustomer_DoubleClick(sender,EventArgs.Empty);
			}
		}
	}
}
