/*
 * Shows a borderless window with one product's details, picked by Number, under a row of tabs. On
 * load it reads the product's distinct info classes and builds one tab per class, with a fixed
 * text tab first, then shows that text tab. Choosing a tab calls LoadImage. For the text class,
 * LoadImage shows a memo from GYMemo or from the product table. For any other class, it fills
 * Images with file names and pages through them via PageNo. Setting PageNo updates the page links
 * and loads the file, which the Paint handler fits over black. A left press in the top 30 pixels
 * drags the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Interop.Runtime;
using Interop.Library;

namespace ZaldeBex.Demo
{
	/// <summary>
	/// Memo 的摘要说明。
	/// </summary>
	public class Memo : UserWindowForm
	{
		private System.Windows.Forms.Panel panelTab;
		private System.Windows.Forms.PictureBox pictureBoxImage;
		private System.Windows.Forms.TextBox textBoxGY;
		private System.Windows.Forms.Panel panelPage;
		private System.Windows.Forms.Label labelPageCount;
		private System.Windows.Forms.Label labelPage;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.LinkLabel linkNextPage;
		private System.Windows.Forms.LinkLabel linkLastPage;
		private System.Windows.Forms.Panel panelClose;
		/// <summary>
		/// File names for the class now shown, in the first column. LoadImage replaces it on each
		/// non-text tab, and PageNo indexes into it.
		/// </summary>
		private System.Data.DataTable Images;

        [DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("User32.DLL")]
        public static extern bool ReleaseCapture();

        public const uint WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;


		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		/// 
		private Container components = null;
		/// <summary>
		/// Product key used in every query; it is set before InitializeComponent, so it is ready by
		/// Memo_Load.
		/// </summary>
		public string Number = string.Empty;
		private SqlConnection Conn = new SqlConnection();
		/// <summary>
		/// Set to the text class in Memo_Load and passed to the first LoadImage call; tab changes
		/// do not update it.
		/// </summary>
		private string CurrName = string.Empty;

		public Memo(string number)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			this.Number = number;
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Memo));
			this.panelTab = new System.Windows.Forms.Panel();
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.textBoxGY = new System.Windows.Forms.TextBox();
			this.panelPage = new System.Windows.Forms.Panel();
			this.labelPageCount = new System.Windows.Forms.Label();
			this.labelPage = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.linkNextPage = new System.Windows.Forms.LinkLabel();
			this.linkLastPage = new System.Windows.Forms.LinkLabel();
			this.panelClose = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
			this.panelPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelTab
			// 
			this.panelTab.Location = new System.Drawing.Point(11, 46);
			this.panelTab.Name = "panelTab";
			this.panelTab.Size = new System.Drawing.Size(457, 25);
			this.panelTab.TabIndex = 0;
			// 
			// pictureBoxImage
			// 
			this.pictureBoxImage.BackColor = System.Drawing.SystemColors.ControlText;
			this.pictureBoxImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxImage.Location = new System.Drawing.Point(12, 72);
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.Size = new System.Drawing.Size(456, 304);
			this.pictureBoxImage.TabIndex = 1;
			this.pictureBoxImage.TabStop = false;
			this.pictureBoxImage.Click += new System.EventHandler(this.pictureBoxImage_Click);
			// 
			// textBoxGY
			// 
			this.textBoxGY.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.textBoxGY.Location = new System.Drawing.Point(10, 70);
			this.textBoxGY.Multiline = true;
			this.textBoxGY.Name = "textBoxGY";
			this.textBoxGY.Size = new System.Drawing.Size(457, 306);
			this.textBoxGY.TabIndex = 8;
			this.textBoxGY.Text = "";
			// 
			// panelPage
			// 
			this.panelPage.BackColor = System.Drawing.Color.Transparent;
			this.panelPage.Controls.Add(this.labelPageCount);
			this.panelPage.Controls.Add(this.labelPage);
			this.panelPage.Controls.Add(this.pictureBox2);
			this.panelPage.Controls.Add(this.pictureBox1);
			this.panelPage.Controls.Add(this.linkNextPage);
			this.panelPage.Controls.Add(this.linkLastPage);
			this.panelPage.Location = new System.Drawing.Point(16, 380);
			this.panelPage.Name = "panelPage";
			this.panelPage.Size = new System.Drawing.Size(452, 24);
			this.panelPage.TabIndex = 9;
			// 
			// labelPageCount
			// 
			this.labelPageCount.BackColor = System.Drawing.Color.Transparent;
			this.labelPageCount.Location = new System.Drawing.Point(144, 4);
			this.labelPageCount.Name = "labelPageCount";
			this.labelPageCount.Size = new System.Drawing.Size(120, 16);
			this.labelPageCount.TabIndex = 13;
			// 
			// labelPage
			// 
			this.labelPage.BackColor = System.Drawing.Color.Transparent;
			this.labelPage.Location = new System.Drawing.Point(16, 4);
			this.labelPage.Name = "labelPage";
			this.labelPage.Size = new System.Drawing.Size(120, 16);
			this.labelPage.TabIndex = 12;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(375, 3);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(24, 16);
			this.pictureBox2.TabIndex = 11;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(305, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(24, 16);
			this.pictureBox1.TabIndex = 10;
			this.pictureBox1.TabStop = false;
			// 
			// linkNextPage
			// 
			this.linkNextPage.BackColor = System.Drawing.Color.Transparent;
			this.linkNextPage.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkNextPage.Location = new System.Drawing.Point(395, 5);
			this.linkNextPage.Name = "linkNextPage";
			this.linkNextPage.Size = new System.Drawing.Size(56, 16);
			this.linkNextPage.TabIndex = 9;
			this.linkNextPage.TabStop = true;
			this.linkNextPage.Text = "下一页";
			this.linkNextPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNextPage_LinkClicked);
			// 
			// linkLastPage
			// 
			this.linkLastPage.BackColor = System.Drawing.Color.Transparent;
			this.linkLastPage.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLastPage.Location = new System.Drawing.Point(328, 4);
			this.linkLastPage.Name = "linkLastPage";
			this.linkLastPage.Size = new System.Drawing.Size(56, 16);
			this.linkLastPage.TabIndex = 8;
			this.linkLastPage.TabStop = true;
			this.linkLastPage.Text = "上一页";
			this.linkLastPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLastPage_LinkClicked);
			// 
			// panelClose
			// 
			this.panelClose.Location = new System.Drawing.Point(450, 1);
			this.panelClose.Name = "panelClose";
			this.panelClose.Size = new System.Drawing.Size(26, 19);
			this.panelClose.TabIndex = 11;
			// 
			// Memo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.panelClose);
			this.Controls.Add(this.panelPage);
			this.Controls.Add(this.textBoxGY);
			this.Controls.Add(this.pictureBoxImage);
			this.Controls.Add(this.panelTab);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Memo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Memo";
			this.Load += new System.EventHandler(this.Memo_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
			this.panelPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		string strMemo = string.Empty;
		/// <summary>
		/// When non-empty, this text is shown on the text tab instead of memo1 read from the
		/// product table.
		/// </summary>
		public string GYMemo
		{
			get
			{
				return this.strMemo;
			}
			set
			{
				this.strMemo = value;
			}
		}
		private void close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Memo_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Presses below y = 30 are ignored, so only the top strip acts as a title bar.
                if (e.Y > 30) return;
                ReleaseCapture();
                // The wParam is SC_MOVE + HTCAPTION = 0xF012, which starts a system move as if the
                // caption were dragged; ReleaseCapture comes first so the mouse is free for it.
                SendMessage(Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
            }
        }

		private static string EscapeSql(string value)
		{
			// Doubling quotes lets the value sit inside a '...' literal, e.g. a'b becomes a''b;
			// null becomes an empty string.
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		private void Memo_Load(object sender, System.EventArgs e)
		{
			this.AllowMoveHeight = 0;
			BELRIZO.Button.Close clo = new BELRIZO.Button.Close();
			clo.Click += new EventHandler(this.close_Click);
			panelClose.Controls.Add(clo);
			this.MouseDown += new MouseEventHandler(Memo_MouseDown);

			this.pictureBoxImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxImage_Paint);
			this.textBoxGY.GotFocus += new System.EventHandler(this.textBoxGY_GotFocus);

			// Groups the classes for this number and sorts them: 工艺说明 first (1), 实景效果 third (3),
			// 对比 last (4), and every other class 2.
			string strSql = "select * from  (  SELECT class,iif(class=\"工艺说明\",1,iif(class=\"实景效果\",3,iif(class=\"对比\",4,2))) as sort from productinfo where number='" + EscapeSql(Number) + "' group by class) b order by sort ";
			System.Data.DataTable Classes = Conn.Product.ExecuteReDataTableSql(strSql);
			Interop.Library.TabControl tab = new Interop.Library.TabControl();
			string strText = "工艺";
			CurrName = "工艺说明";
			// The second argument is true only for the tab added last: true here when there are no
			// class rows; with 3 rows the calls pass false, false, false, true.
			tab.Add(strText, Classes.Rows.Count > 0 ? false : true);
			for (int i = 0; i < Classes.Rows.Count; i++)
			{
				strText = Classes.Rows[i][0].ToString();
				// Two classes get short labels that LoadImage maps back; a 工艺说明 row keeps its full
				// name and still opens the text memo.
				switch (strText)
				{
					case "选用材料":
						strText = "材料";
						break;
					case "实景效果":
						strText = "效果";
						break;
				}
				tab.Add(strText, i < Classes.Rows.Count - 1 ? false : true);
			}
			Classes.Dispose();
			tab.Dock = DockStyle.Fill;
			tab.SelectedIndexChanged += new Interop.Library.TabControl.SelectedIndexChangedEventHandler(this.tab_SelectedIndexChanged);
			panelTab.Controls.Add(tab);

			this.LoadImage(this.CurrName);
		}
		int m_PageNo = 0;
		public int PageNo
		{
			get
			{
				return m_PageNo;
			}
			set
			{
				// The label is 1-based. With 3 rows and page 2, it reads 3, next is disabled and
				// previous is enabled. Images must hold a row at this index.
				m_PageNo = value;
				this.labelPage.Text = "当前页：" + Convert.ToString(m_PageNo + 1);
				this.linkNextPage.Enabled = false;
				this.linkLastPage.Enabled = false;
				if (m_PageNo < this.Images.Rows.Count - 1)
				{
					this.linkNextPage.Enabled = true;
				}
				if (m_PageNo > 0)
				{
					this.linkLastPage.Enabled = true;
				}
				this.ShowImage(this.Images.Rows[m_PageNo][0].ToString());
			}
		}
		private void LoadImage(string name)
		{
			switch (name)
			{
				case "工艺":
					name = "工艺说明";
					break;
				case "材料":
					name = "选用材料";
					break;
				case "效果":
					name = "实景效果";
					break;
			}

			// Every name except the text class, including an unknown one, is looked up as a
			// picture class.
			if (name != "工艺说明")
			{
				this.textBoxGY.Visible = false;
				this.panelPage.Visible = true;
				string strSql = "select fileName from productinfo where number='" + EscapeSql(Number) + "' and class='" + EscapeSql(name) + "'";
				this.Images = Conn.Product.ExecuteReDataTableSql(strSql);
				if (this.Images.Rows.Count > 0)
				{
					this.labelPageCount.Text = "总页数：" + this.Images.Rows.Count.ToString();
					this.PageNo = 0;
				}
				else
				{
					// With no pictures the previous image is cleared and both page links are
					// disabled, but the page labels keep their old text.
					if (this.pictureBoxImage.Image != null) this.pictureBoxImage.Image.Dispose();
					this.pictureBoxImage.Image = null;
					this.linkNextPage.Enabled = false;
					this.linkLastPage.Enabled = false;
				}
			}
			else
			{
				// If no product row is found, the text box keeps whatever text it had.
				if (this.GYMemo == string.Empty)
				{
					string strSql = "select memo1 from product where number='" + EscapeSql(Number) + "'";
					System.Data.DataTable dt = Conn.Product.ExecuteReDataTableSql(strSql);
					if (dt.Rows.Count > 0)
					{
						this.textBoxGY.Text = dt.Rows[0][0].ToString();
					}
					dt.Dispose();
				}
				else
				{
					this.textBoxGY.Text = this.GYMemo;
				}

				this.textBoxGY.Visible = true;
				this.panelPage.Visible = false;
			}
		}
		private void ShowImage(string ImageName)
		{
			string strImageFile = MainForm.AppPath + "\\\\Data\\\\Product\\\\" + ImageName;
			// A missing file leaves the current picture in place.
			if (File.Exists(strImageFile))
			{
				FileStream fileStream = new FileStream(strImageFile, FileMode.Open, FileAccess.Read);
				// The file stream goes through GetConvertStream before decoding, and the old image
				// is disposed before being replaced.
				Stream stream = Interop.Runtime.Images.GetConvertStream(fileStream);
				if (this.pictureBoxImage.Image != null) this.pictureBoxImage.Image.Dispose();
				this.pictureBoxImage.Image = System.Drawing.Image.FromStream(stream);
			}
		}
		private void pictureBoxImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this.pictureBoxImage.Image != null)
			{
				float pictureWidth = this.pictureBoxImage.Image.Width; //图片的宽度

				float pictureHeight = this.pictureBoxImage.Image.Height; //图片的高度

				float boxWidth = this.pictureBoxImage.Width; //图片框的宽度
				float boxHeight = this.pictureBoxImage.Height;//图片框的高度

				e.Graphics.Clear(System.Drawing.Color.Black);
				// Wider than the box means fit to width: an 800×400 image in 456×304 is drawn
				// 456×228 at y = (304−228)/2 = 38.
				if (pictureWidth / pictureHeight >= boxWidth / boxHeight)//宽>=框的宽高比      按框的宽画，按宽度比例计算高度
				{
					e.Graphics.DrawImage(this.pictureBoxImage.Image, 0, (boxHeight - pictureHeight * boxWidth / pictureWidth) / 2, boxWidth, pictureHeight * boxWidth / pictureWidth);
				}
				else//宽<框的宽高比      按框的高画
				{
					// Taller than the box means fit to height: a 300×600 image is drawn 152×304 at
					// x = (456−152)/2 = 152.
					e.Graphics.DrawImage(this.pictureBoxImage.Image, (boxWidth - boxHeight * pictureWidth / pictureHeight) / 2, 0, boxHeight * pictureWidth / pictureHeight, boxHeight);
				}
			}
		}
		private void tab_SelectedIndexChanged(object sender, string text)
		{
			// The tab text may be a short label; LoadImage maps it back to the class name.
			this.LoadImage(text);
		}


		private void pictureBoxImage_Click(object sender, System.EventArgs e)
		{
		}

		private void linkLastPage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The page stays in range only because the previous link is disabled on page 0.
			this.PageNo--;
		}

		private void linkNextPage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The next link is disabled on the last page, which keeps this increment inside
			// Images.
			this.PageNo++;
		}

		private void textBoxGY_GotFocus(object sender, System.EventArgs e)
		{
			// Focus goes straight back to the form, so the memo text box never keeps keyboard
			// focus.
			this.Focus();
		}
	}
}
