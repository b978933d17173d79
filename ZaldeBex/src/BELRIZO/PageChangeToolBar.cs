using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELRIZO
{
	/// <summary>
	/// 翻页工具条：首页、上一页、第 n/m 页、下一页、末页。按钮先改变自身的 PageNo，再触发 PageChanged。
	/// </summary>
	public class PageChangeToolBar : System.Windows.Forms.UserControl
	{
		public delegate void PageChangedEventHandler(object sender, int PageNo);
		/// <summary>用户翻到了另一页</summary>
		public event PageChangedEventHandler PageChanged;

		private System.Windows.Forms.Button buttonFirst;
		private System.Windows.Forms.Button buttonPrev;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonLast;
		private Label labelPage;
		private int m_PageCount = 1;
		private int m_PageNo = 1;

		public PageChangeToolBar()
		{
			this.Size = new Size(351, 24);
			this.Font = new Font("宋体", 9F);
			buttonFirst = AddButton("首页", 0);
			buttonPrev = AddButton("上一页", 56);
			labelPage = new Label();
			labelPage.Location = new Point(120, 2);
			labelPage.Size = new Size(104, 20);
			labelPage.TextAlign = ContentAlignment.MiddleCenter;
			labelPage.BackColor = Color.Transparent;
			Controls.Add(labelPage);
			buttonNext = AddButton("下一页", 228);
			buttonLast = AddButton("末页", 292);
			UpdateBar();
		}

		private System.Windows.Forms.Button AddButton(string text, int x)
		{
			System.Windows.Forms.Button button = new System.Windows.Forms.Button();
			button.Text = text;
			button.Location = new Point(x, 0);
			button.Size = new Size(text.Length > 2 ? 60 : 52, 24);
			button.FlatStyle = FlatStyle.Flat;
			button.BackColor = Color.FromArgb(188, 206, 218);
			button.Click += new EventHandler(button_Click);
			Controls.Add(button);
			return button;
		}

		/// <summary>总页数</summary>
		public int PageCount
		{
			get { return m_PageCount; }
			set
			{
				m_PageCount = value;
				UpdateBar();
			}
		}

		/// <summary>当前页，从 1 开始</summary>
		public int PageNo
		{
			get { return m_PageNo; }
			set
			{
				m_PageNo = value;
				UpdateBar();
			}
		}

		private void UpdateBar()
		{
			labelPage.Text = "第 " + m_PageNo + "/" + m_PageCount + " 页";
			buttonFirst.Enabled = buttonPrev.Enabled = m_PageNo > 1;
			buttonNext.Enabled = buttonLast.Enabled = m_PageNo < m_PageCount;
		}

		private void button_Click(object sender, EventArgs e)
		{
			if (sender == buttonFirst) PageNo = 1;
			else if (sender == buttonPrev) PageNo = m_PageNo - 1;
			else if (sender == buttonNext) PageNo = m_PageNo + 1;
			else PageNo = m_PageCount;
			if (PageChanged != null) PageChanged(this, m_PageNo);
		}
	}
}
