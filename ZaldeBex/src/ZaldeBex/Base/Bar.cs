/*
 * Provides a 1024-pixel-wide paging bar with page labels and play, close, previous-page and
 * next-page image buttons. Host code sets PageCount and then PageNo. The PageNo setter updates the
 * label and enables only the arrow buttons that stay in range. The arrow buttons do not change
 * PageNo themselves; they raise PageChanged with the requested zero-based page, and the host is
 * expected to set PageNo back. BarMenuItem lets a menu item carry a page number.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Interop.Library;

namespace ZaldeBex.Base
{
	public class Bar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Label labelPageNo;
		private System.Windows.Forms.Label labelPageCount;
		private Interop.Library.ImageButton LastPage;
		private Interop.Library.ImageButton NextPage;
		private System.Windows.Forms.ContextMenu playMenu;

		/// <summary>
		/// pageNo is zero-based, the same value the PageNo property stores.
		/// </summary>
		public delegate void PageChangedEventHandler(object sender,int pageNo);
		public delegate void ClosedEventHandler(object sender);


		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Bar()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			// Must follow InitializeComponent, because the buttons are added to panelLeft, which
			// is created there; LastPage and NextPage exist only after this call, and the PageNo
			// setter needs them.
			InitButton();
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

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Bar));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.labelPageNo = new System.Windows.Forms.Label();
			this.labelPageCount = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(56, 59);
			this.panel1.TabIndex = 1;
			// 
			// panelLeft
			// 
			this.panelLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelLeft.BackgroundImage")));
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelLeft.Location = new System.Drawing.Point(680, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(344, 59);
			this.panelLeft.TabIndex = 2;
			// 
			// labelPageNo
			// 
			this.labelPageNo.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.labelPageNo.Location = new System.Drawing.Point(112, 24);
			this.labelPageNo.Name = "labelPageNo";
			this.labelPageNo.Size = new System.Drawing.Size(128, 24);
			this.labelPageNo.TabIndex = 3;
			this.labelPageNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPageCount
			// 
			this.labelPageCount.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.labelPageCount.Location = new System.Drawing.Point(256, 24);
			this.labelPageCount.Name = "labelPageCount";
			this.labelPageCount.Size = new System.Drawing.Size(112, 24);
			this.labelPageCount.TabIndex = 4;
			this.labelPageCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Bar
			// 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.labelPageCount);
			this.Controls.Add(this.labelPageNo);
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.panel1);
			this.Name = "Bar";
			this.Size = new System.Drawing.Size(1024, 59);
			this.Load += new System.EventHandler(this.Bar_Load);
			this.ResumeLayout(false);

		}
		#endregion
	
		private int m_PageCount = 0;
		public int PageCount
		{
			get {return m_PageCount;}
			set 
			{
				m_PageCount = value;
				// Setting PageCount does not refresh the arrow buttons, so set PageNo afterwards
				// to re-evaluate them.
				this.labelPageCount.Text = "总页数：" + m_PageCount.ToString();
			}
		}

		private int m_PageNo = 0;
		public int PageNo
		{
			get {return m_PageNo;}
			set 
			{
				m_PageNo = value; 
				// The label shows the page number plus one. For example, PageCount 3 and PageNo 2
				// show page 3, disable NextPage because 2 < 2 is false, and enable LastPage. With
				// PageCount 0, both buttons stay disabled.
				if (PageCount>0)
				this.labelPageNo.Text = "当前页：" + Convert.ToString(m_PageNo+1);
				else
				this.labelPageNo.Text = "当前页：0";
				this.LastPage.Enabled = false;
				this.NextPage.Enabled = false;
				if (m_PageNo<PageCount-1)
				{
					this.NextPage.Enabled = true;
				}
				if (m_PageNo>0)
				{
					this.LastPage.Enabled = true;
				}
			}
		
		}
		private void InitButton()
		{
			ImageButton playBut = new ImageButton(ImageButton.ButtonStyles.play,"play");
			playBut.IsDisplayText = false;
			playBut.Click+=new EventHandler(button_Click);
			playBut.Location = new Point(20,16);
			this.panelLeft.Controls.Add(playBut);
			
			ImageButton close = new ImageButton(ImageButton.ButtonStyles.Close,"Close");
			close.IsDisplayText = false;
			close.Click+=new EventHandler(button_Click);
			close.Location =new Point(280,20);
			this.panelLeft.Controls.Add(close);

			LastPage = new ImageButton(ImageButton.ButtonStyles.back,"上一页");
			this.LastPage.Location = new Point(100,20);
			LastPage.Click+=new EventHandler(LastPage_Click);
			this.panelLeft.Controls.Add(LastPage);

			NextPage = new ImageButton(ImageButton.ButtonStyles.forward,"下一页");
			this.NextPage.Location = new Point(140,20);
			NextPage.Click+=new EventHandler(NextPage_Click);
			this.panelLeft.Controls.Add(NextPage);

		}

		/// <summary>
		/// Write-only; this menu must be set before the play button is clicked, since button_Click
		/// shows it.
		/// </summary>
		public System.Windows.Forms.ContextMenu PlayContextMenu
		{
			set { playMenu = value;}
		}

		private void Bar_Load(object sender, System.EventArgs e)
		{
			// Transparent labels let the control's background image show through.
			this.labelPageNo.BackColor = Color.Transparent;
			this.labelPageCount.BackColor = Color.Transparent;
		}

		private void button_Click(object sender,EventArgs e)
		{
			ImageButton ib = (ImageButton)sender;
			// Buttons are told apart by the text given to their ImageButton constructor, so
			// "Close" raises Closed and any other text, here only "play", pops up playMenu at the
			// button's top-left corner.
			switch (ib.Text)
			{
				case "Close" :
					OnClosed();
					break;
				default :
				playMenu.Show(ib,new Point(0,0));
					break;
			}
			
		}

		
		public event PageChangedEventHandler PageChanged;
		public void OnPageChanged(int PageNo)
		{
			if (PageChanged!=null) PageChanged(this,PageNo);
		}

		public event ClosedEventHandler Closed;
		public void OnClosed()
		{
			if (Closed!=null) Closed(this);
		}

		private void LastPage_Click(object sender, System.EventArgs e)
		{
			// Only requests the change; the enabled state of the buttons keeps this from going
			// below 0 or past PageCount - 1.
			this.OnPageChanged(this.PageNo-1);
		}

		private void NextPage_Click(object sender, System.EventArgs e)
		{
			this.OnPageChanged(this.PageNo+1);
		}


	}

	/// <summary>
	/// Carries a page number alongside the menu text, so a click handler can read which page the
	/// item stands for.
	/// </summary>
	public class BarMenuItem : MenuItem
	{
		private int pageNo = 0;
		public int PageNo
		{
			get {return pageNo;}
			set {pageNo = value;}
		}
		public BarMenuItem(int pageNo,string text) : base(text)
		{
			this.PageNo = pageNo;
		}
	}
	
}
