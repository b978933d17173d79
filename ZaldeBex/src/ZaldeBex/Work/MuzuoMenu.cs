/*
 * Shows a borderless pop-up menu with one row per distinct spec of the "木做工程" products. The rows
 * are loaded once, when the menu is built. SelectedText puts a "√" on the specs that already
 * appear on the quote. Clicking a row hides the menu and raises Selected with that spec. Location
 * is taken relative to the QuotedPrice window's panel2 and converted to screen coordinates.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Interop.Runtime;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 木做工程的浮动菜单：每项是木做项目的一种规格（类型）。报价单上已有的打“√”；单击一项即隐藏菜单并
	/// 引发 Selected(sender, 类型)。
	/// </summary>
	public class MuzuoMenu : Form
	{
		private const int ItemHeight = 22;
		private SqlConnection Conn = new SqlConnection();
		private DataTable Products;
		private ArrayList Items = new ArrayList();

		public delegate void SelectedEventHandler(object sender, string type);
		public event SelectedEventHandler Selected;

		public MuzuoMenu()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.ShowInTaskbar = false;
			this.BackColor = Color.FromArgb(230, 237, 240);
			this.Font = new Font("宋体", 9F);
			this.Name = "MuzuoMenu";
			// The parameters are cleared before and after the query, so it runs with only @class
			// and leaves none behind.
			Conn.Product.Parameters.Clear();
			Conn.Product.Parameters.AddWithValue("@class", "木做工程");
			Products = Conn.Product.ExecuteReDataTableSql("select spec,name from product where class=? order by spec,number");
			Conn.Product.Parameters.Clear();
			for (int i = 0; i < Products.Rows.Count; i++)
			{
				string type = Products.Rows[i]["spec"].ToString();
				// Rows are ordered by spec, so equal specs sit next to each other. Comparing a row
				// with the one before it is enough to keep one row per spec. Rows with an empty
				// spec are skipped.
				if (type == string.Empty || (i > 0 && Products.Rows[i - 1]["spec"].ToString() == type)) continue;
				System.Windows.Forms.Label item = new System.Windows.Forms.Label();
				// The rows are stacked 22 px apart below a 1 px border. For example, the third row
				// starts at y = 1 + 2 × 22 = 45.
				item.Bounds = new Rectangle(1, 1 + Items.Count * ItemHeight, 118, ItemHeight);
				item.TextAlign = ContentAlignment.MiddleLeft;
				item.Tag = type;
				item.Text = "    " + type;
				item.Click += new EventHandler(item_Click);
				item.MouseEnter += new EventHandler(item_MouseEnter);
				item.MouseLeave += new EventHandler(item_MouseLeave);
				this.Controls.Add(item);
				Items.Add(item);
			}
			if (Items.Count == 0)
			{
				System.Windows.Forms.Label none = new System.Windows.Forms.Label();
				none.Bounds = new Rectangle(1, 1, 118, ItemHeight);
				none.TextAlign = ContentAlignment.MiddleCenter;
				none.ForeColor = Color.Gray;
				none.Text = "没有木做项目";
				this.Controls.Add(none);
			}
			// The height covers at least one row, so the "没有木做项目" label still fits. With 3 rows
			// the height is 2 + 3 × 22 = 68.
			this.ClientSize = new Size(120, 2 + Math.Max(Items.Count, 1) * ItemHeight);
		}

		/// <summary>
		/// QuotedPrice 给的坐标是相对左侧按钮面板 panel2 的，这里换算成屏幕坐标。
		/// </summary>
		public new Point Location
		{
			get { return base.Location; }
			set
			{
				// The first open QuotedPrice that contains a panel2 is used. If none is found, the
				// value is used as screen coordinates unchanged.
				foreach (Form form in Application.OpenForms)
				{
					Control[] panel = form is QuotedPrice ? form.Controls.Find("panel2", true) : new Control[0];
					if (panel.Length > 0)
					{
						base.Location = panel[0].PointToScreen(value);
						return;
					}
				}
				base.Location = value;
			}
		}

		/// <summary>
		/// 报价单上已有木做项目的名称，每个后面跟一个逗号（"a,b,"）。一种类型本身或它的某个项目被列出时打“√”。
		/// </summary>
		public string SelectedText
		{
			set
			{
				// A leading comma is added so that every name, including the first, is enclosed in
				// commas. This makes the match exact: a type "A" matches ",A," but not ",BA,".
				string names = "," + value;
				foreach (System.Windows.Forms.Label item in Items)
				{
					string type = item.Tag.ToString();
					bool marked = names.IndexOf("," + type + ",") >= 0;
					// If the spec itself is not listed, the loop checks each product name under
					// that spec and stops at the first one found.
					for (int i = 0; i < Products.Rows.Count && !marked; i++)
					{
						if (Products.Rows[i]["spec"].ToString() == type && names.IndexOf("," + Products.Rows[i]["name"].ToString() + ",") >= 0) marked = true;
					}
					item.Text = (marked ? "  √ " : "    ") + type;
					item.ForeColor = marked ? Color.FromArgb(10, 36, 106) : Color.Black;
				}
			}
		}

		private void item_Click(object sender, EventArgs e)
		{
			this.Visible = false;
			if (Selected != null) Selected(this, ((System.Windows.Forms.Label)sender).Tag.ToString());
		}

		private void item_MouseEnter(object sender, EventArgs e)
		{
			((System.Windows.Forms.Label)sender).BackColor = Color.FromArgb(208, 215, 231);
		}

		private void item_MouseLeave(object sender, EventArgs e)
		{
			((System.Windows.Forms.Label)sender).BackColor = this.BackColor;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Pen pen = new Pen(Color.FromArgb(44, 80, 120)))
				e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}
	}
}
