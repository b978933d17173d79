/*
 * A full-screen slideshow of design sample images with a paging bar at the bottom. On load it
 * reads every image row joined to its type and keeps only names whose files exist. From these it
 * builds the page list and the bar's play menu, where each type's entry records the page its first
 * image lands on. Every page change goes through ShowPage, which loads the file into a new bitmap
 * and frees the old one. The menu also opens the quote, main-material and furnishing forms
 * modally, using the customer and user set before showing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Data;
using System.Windows.Forms;
using ZaldeBex.Base;

namespace ZaldeBex.Demo
{
	/// <summary>
	/// 客户演示：全屏逐页显示设计范例图像（Production.mdb，Data\Production），下方为翻页条 Bar。
	/// Bar 的播放菜单列出各类别（跳到该类别第一张图像），并打开所选客户的工程报价、主材选择和家居选择。
	/// </summary>
	public class CustomerLook : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxImage;
		private ZaldeBex.Base.Bar bar;
		private System.Windows.Forms.ContextMenu playMenu;
		private Interop.Runtime.SqlConnection Conn=new Interop.Runtime.SqlConnection();
		/// <summary>
		/// Image names from the database are appended directly to this path, which ends with a
		/// separator.
		/// </summary>
		private string FilePath=AppDomain.CurrentDomain.BaseDirectory+"\\"+"Data"+"\\"+"Production\\";
		// 每页一张图像的文件名，顺序同维护界面：类别名称，类别内按 ImageSort、ID。
		private System.Collections.ArrayList pages=new System.Collections.ArrayList();

		private string m_UserName=string.Empty;
		public string UserName
		{
			get{return m_UserName;}
			set{m_UserName=value;}
		}
		private string m_CustomerName=string.Empty;
		public string CustomerName
		{
			get{return m_CustomerName;}
			set{m_CustomerName=value;}
		}
		private bool m_IsManager=false;
		public bool IsManager
		{
			get{return m_IsManager;}
			set{m_IsManager=value;}
		}
		private string m_WorkMode="A";
		/// <summary>
		/// "A" 或 "B"（SelectCustomer 给出）。
		/// </summary>
		public string WorkMode
		{
			get{return m_WorkMode;}
			set{m_WorkMode=value;}
		}

		public CustomerLook()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// The form owns the bitmap created by ShowPage, so it frees it here.
			if(disposing && pictureBoxImage.Image!=null)
			{
				pictureBoxImage.Image.Dispose();
				pictureBoxImage.Image=null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.bar = new ZaldeBex.Base.Bar();
			this.playMenu = new System.Windows.Forms.ContextMenu();
			this.SuspendLayout();
			// 
			// pictureBoxImage
			// 
			this.pictureBoxImage.BackColor = System.Drawing.Color.Black;
			this.pictureBoxImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxImage.TabStop = false;
			// 
			// bar
			// 
			this.bar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bar.Name = "bar";
			this.bar.Size = new System.Drawing.Size(1024, 59);
			this.bar.PlayContextMenu = this.playMenu;
			this.bar.PageChanged += new ZaldeBex.Base.Bar.PageChangedEventHandler(this.bar_PageChanged);
			this.bar.Closed += new ZaldeBex.Base.Bar.ClosedEventHandler(this.bar_Closed);
			// 
			// CustomerLook
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.pictureBoxImage);
			this.Controls.Add(this.bar);
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CustomerLook";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "设计范例";
			this.Load += new System.EventHandler(this.CustomerLook_Load);
			this.ResumeLayout(false);
		}

		private void CustomerLook_Load(object sender, System.EventArgs e)
		{
			string sql="select ResourceType.TypeNumber,ResourceType.TypeName,resource.ImageName from ResourceType inner join resource on ResourceType.TypeNumber=resource.TypeNumber order by ResourceType.TypeName,ResourceType.TypeNumber,resource.ImageSort,resource.ID";
			DataTable dt=Conn.Production.ExecuteReDataTableSql(sql);
			string type=null;
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string name=dt.Rows[i]["ImageName"].ToString();
				// 文件不存在的图像不占页，与维护界面只列出有文件的图像一致。
				if(!File.Exists(FilePath+name))continue;
				// Rows arrive grouped by type, so a change of TypeNumber marks the first existing
				// file of a new type. Its menu item records pages.Count, the index that file is
				// about to take: if type A has three files, type B's item points to page 3.
				if(dt.Rows[i]["TypeNumber"].ToString()!=type)
				{
					type=dt.Rows[i]["TypeNumber"].ToString();
					BarMenuItem typeItem=new BarMenuItem(pages.Count,dt.Rows[i]["TypeName"].ToString());
					typeItem.Click+=new EventHandler(typeItem_Click);
					playMenu.MenuItems.Add(typeItem);
				}
				pages.Add(name);
			}
			// The separator is added only when at least one type entry sits above the three fixed
			// entries.
			if(playMenu.MenuItems.Count>0)playMenu.MenuItems.Add("-");
			playMenu.MenuItems.Add("工程报价",new EventHandler(quote_Click));
			playMenu.MenuItems.Add("主材选择",new EventHandler(material_Click));
			playMenu.MenuItems.Add("家居选择",new EventHandler(house_Click));

			bar.PageCount=pages.Count;
			// With no pages, this still sets the bar to page 0 and leaves the picture empty.
			ShowPage(0);
		}

		private void ShowPage(int pageNo)
		{
			bar.PageNo=pageNo;
			// The old bitmap is disposed before the next one is loaded, so only one page image is
			// held at a time.
			if(pictureBoxImage.Image!=null)pictureBoxImage.Image.Dispose();
			pictureBoxImage.Image=null;
			if(pageNo<pages.Count)
			{
				FileStream fs=new FileStream(FilePath+pages[pageNo].ToString(),FileMode.Open,FileAccess.Read);
				// 复制成 32 位位图再显示：Mono 的 PictureBox 画不出 24 位 JPEG 图像。
				using(Image image=Image.FromStream(Interop.Runtime.Images.GetConvertStream(fs)))
					pictureBoxImage.Image=new Bitmap(image);
			}
		}

		private void bar_PageChanged(object sender,int pageNo)
		{
			ShowPage(pageNo);
		}

		private void bar_Closed(object sender)
		{
			this.Close();
		}

		private void typeItem_Click(object sender, System.EventArgs e)
		{
			ShowPage(((BarMenuItem)sender).PageNo);
		}

		private void quote_Click(object sender, System.EventArgs e)
		{
			ZaldeBex.Work.QuotedPrice form=new ZaldeBex.Work.QuotedPrice();
			form.UserName=UserName;
			form.CustomerName=CustomerName;
			form.WorkMode=(WorkMode=="A"?ZaldeBex.Work.QuotedPrice.WorkModes.A:ZaldeBex.Work.QuotedPrice.WorkModes.B);
			// 非管理员不能换客户：QuotedPrice_Load 不再查找最近的客户，使用这里给出的客户。
			form.IsChangeCustomer=IsManager;
			form.ShowDialog();
		}

		private void material_Click(object sender, System.EventArgs e)
		{
			ZaldeBex.Material.FrmCustomerMaterial form=new ZaldeBex.Material.FrmCustomerMaterial();
			form.CustomerName=CustomerName;
			form.UserName=UserName;
			form.ShowDialog();
		}

		private void house_Click(object sender, System.EventArgs e)
		{
			ZaldeBex.houseMeterial.HouseCustomerMaterial form=new ZaldeBex.houseMeterial.HouseCustomerMaterial();
			form.CustomerName=CustomerName;
			form.UserName=UserName;
			form.ShowDialog();
		}
	}
}
