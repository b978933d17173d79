using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BELRIZO
{
	/// <summary>
	/// 产品图片列表：按页显示数据源中各产品的图片、名称、价格与规格，每项可带“选定”“取消”“分项”按钮。
	/// 已选定的产品以绿底显示，当前项以蓝框显示。
	/// </summary>
	public class MaterialItemList : System.Windows.Forms.UserControl
	{
		public delegate void CompletedEventHandler(object sender, EventArgs e);
		public delegate void ImageClickEventHandler(object sender, EventArgs e);
		public delegate void SelectedIndexEventHandler(object sender, EventArgs e);
		public delegate void SelectedEventHandler(object sender, string ButtonText);
		public delegate bool BeforeSelectedEventHandler(object sender, string ButtonText);

		/// <summary>绑定完成</summary>
		public event CompletedEventHandler Completed;
		/// <summary>点击了产品图片</summary>
		public event ImageClickEventHandler ImageClick;
		/// <summary>当前项改变</summary>
		public event SelectedIndexEventHandler SelectedIndexChanged;
		/// <summary>按下了产品的按钮，参数为按钮文字</summary>
		public event SelectedEventHandler Selected;
		/// <summary>按钮动作之前，返回 false 则取消动作</summary>
		public event BeforeSelectedEventHandler BeforeSelected;

		/// <summary>数据源中各项内容所在的字段名</summary>
		public class Attributes
		{
			public string MemberID { get; set; } = "ID";
			public string MemberName { get; set; } = "Name";
			public string MemberPrice { get; set; } = "price";
			public string MemberSpec { get; set; } = "spec";
			public string MemberImage { get; set; } = "ImageName";
			public string MemberUnit { get; set; } = "unit";
		}

		/// <summary>列表中的一个产品</summary>
		public class Item
		{
			private Image m_Image;
			private bool m_Loaded = false;
			internal Item(MaterialItemList owner, DataRow row)
			{
				Attributes a = owner.DataSourceAttributes;
				ID = Field(row, a.MemberID);
				Name = Field(row, a.MemberName);
				Price = Field(row, a.MemberPrice);
				Spec = Field(row, a.MemberSpec);
				Unit = Field(row, a.MemberUnit);
				ImagePath = owner.FilePath + Field(row, a.MemberImage);
			}
			private static string Field(DataRow row, string name)
			{
				// 调用者没有的字段（如家居列表没有单位）按空文字处理
				return name != null && row.Table.Columns.Contains(name) ? row[name].ToString() : string.Empty;
			}
			public string ID { get; private set; }
			public string Name { get; private set; }
			public string Price { get; private set; }
			public string Spec { get; private set; }
			public string Unit { get; private set; }
			/// <summary>图片文件的完整路径</summary>
			public string ImagePath { get; private set; }
			/// <summary>是否为已选定的产品</summary>
			public bool Selected { get; set; }
			/// <summary>产品图片（文件前 32 字节是反转存放的），没有图片时为 null</summary>
			public Image PictureImage
			{
				get
				{
					if (!m_Loaded)
					{
						m_Loaded = true;
						if (File.Exists(ImagePath))
						{
							FileStream fs = new FileStream(ImagePath, FileMode.Open, FileAccess.Read);
							m_Image = Image.FromStream(Interop.Runtime.Images.GetConvertStream(fs));
						}
					}
					return m_Image;
				}
			}
		}

		private Attributes m_Attributes = new Attributes();
		private ArrayList m_Items = new ArrayList();
		private int m_PageNo = 1;
		private int m_SelectedIndex = -1;
		internal int ColumnCount = 4;
		internal int RowCount = 3;

		public MaterialItemList()
		{
			this.BackColor = Color.White;
			this.Font = new Font("宋体", 9F);
			this.Size = new Size(726, 604);
		}

		/// <summary>图片所在的文件夹</summary>
		public string FilePath { get; set; } = string.Empty;
		/// <summary>价格前的说明文字</summary>
		public string PriceText { get; set; } = "单价：";
		/// <summary>显示“选定”“取消”按钮</summary>
		public bool AllowSelected { get; set; }
		/// <summary>再显示“分项”按钮</summary>
		public bool AllowSubItem { get; set; }
		public DataTable DataSource { get; set; }
		public Attributes DataSourceAttributes
		{
			get { return m_Attributes; }
		}

		private int PageSize
		{
			get { return ColumnCount * RowCount; }
		}

		public int PageCount
		{
			get { return Math.Max(1, (m_Items.Count + PageSize - 1) / PageSize); }
		}

		/// <summary>当前页（从 1 开始），设置后显示该页</summary>
		public int PageNo
		{
			get { return m_PageNo; }
			set
			{
				m_PageNo = value;
				ShowPage();
			}
		}

		/// <summary>当前项在全部产品中的序号，没有时为 -1；设置后重画各项</summary>
		public int SelectedIndex
		{
			get { return m_SelectedIndex; }
			set
			{
				bool changed = value != m_SelectedIndex;
				m_SelectedIndex = value;
				foreach (ItemBox box in Controls) box.UpdateLook();
				if (changed && SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		public Item SelectedItem
		{
			get { return m_SelectedIndex >= 0 && m_SelectedIndex < m_Items.Count ? (Item)m_Items[m_SelectedIndex] : null; }
		}

		/// <summary>
		/// 按数据源生成产品并显示第一页（有已选定的产品时显示它所在的页）；ID 等于 selectedId 的产品为已选定的当前项（"" 或 "0" 表示没有）。
		/// </summary>
		public void DataBind(string selectedId)
		{
			m_Items.Clear();
			m_SelectedIndex = -1;
			bool hasId = selectedId != null && selectedId != string.Empty && selectedId != "0";
			if (DataSource != null)
			{
				foreach (DataRow row in DataSource.Rows)
				{
					Item item = new Item(this, row);
					if (hasId && item.ID == selectedId && m_SelectedIndex < 0)
					{
						item.Selected = true;
						m_SelectedIndex = m_Items.Count;
					}
					m_Items.Add(item);
				}
			}
			// 显示已选定产品所在的页
			PageNo = m_SelectedIndex < 0 ? 1 : m_SelectedIndex / PageSize + 1;
			if (Completed != null) Completed(this, EventArgs.Empty);
		}

		private void ShowPage()
		{
			SuspendLayout();
			while (Controls.Count > 0)
			{
				Control old = Controls[0];
				Controls.RemoveAt(0);
				old.Dispose();
			}
			int first = (m_PageNo - 1) * PageSize;
			for (int i = first; i < first + PageSize && i < m_Items.Count; i++)
			{
				ItemBox box = new ItemBox(this, i);
				box.Location = new Point(4 + ((i - first) % ColumnCount) * 180, 4 + ((i - first) / ColumnCount) * 200);
				Controls.Add(box);
			}
			ResumeLayout();
		}

		private void Press(int index, string text)
		{
			SelectedIndex = index;
			if (BeforeSelected != null && !BeforeSelected(this, text)) return;
			Item item = (Item)m_Items[index];
			if (text == "选定") item.Selected = true;
			if (text == "取消") item.Selected = false;
			if (Selected != null) Selected(this, text);
			// 只有一个已选定的产品；事件处理中被拒绝（又设为未选定）时保留原来的选定
			if (text == "选定" && item.Selected)
			{
				foreach (Item other in m_Items) if (other != item) other.Selected = false;
			}
			SelectedIndex = m_SelectedIndex;
		}

		/// <summary>一个产品的显示框</summary>
		private class ItemBox : Panel
		{
			private MaterialItemList m_List;
			private int m_Index;
			private Item m_Item;
			private System.Windows.Forms.Button buttonCancel;
			private Label labelChosen;

			public ItemBox(MaterialItemList list, int index)
			{
				m_List = list;
				m_Index = index;
				m_Item = (Item)list.m_Items[index];
				Size = new Size(172, 194);

				PictureBox picture = new PictureBox();
				picture.Location = new Point(6, 6);
				picture.Size = new Size(160, 104);
				picture.SizeMode = PictureBoxSizeMode.Zoom;
				picture.BackColor = Color.White;
				picture.BorderStyle = BorderStyle.FixedSingle;
				picture.Cursor = Cursors.Hand;
				picture.Image = m_Item.PictureImage;
				picture.Click += new EventHandler(picture_Click);
				Controls.Add(picture);
				labelChosen = new Label();
				labelChosen.Text = "已选定";
				labelChosen.AutoSize = true;
				labelChosen.BackColor = Color.ForestGreen;
				labelChosen.ForeColor = Color.White;
				picture.Controls.Add(labelChosen);

				string price = list.PriceText + m_Item.Price + (m_Item.Unit != string.Empty ? "元/" + m_Item.Unit : "元");
				AddLabel(m_Item.Name, 113, new Font("宋体", 9F, FontStyle.Bold), Color.MidnightBlue);
				AddLabel(price, 131, Font, Color.MediumBlue);
				AddLabel(m_Item.Spec, 149, Font, Color.DimGray);

				int x = 6;
				if (list.AllowSelected)
				{
					AddButton("选定", ref x);
					buttonCancel = AddButton("取消", ref x);
				}
				if (list.AllowSubItem) AddButton("分项", ref x);
				Click += new EventHandler(item_Click);
				UpdateLook();
			}

			private void AddLabel(string text, int y, Font font, Color color)
			{
				Label label = new Label();
				label.Location = new Point(4, y);
				label.Size = new Size(164, 16);
				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Font = font;
				label.ForeColor = color;
				label.BackColor = Color.Transparent;
				label.Text = text;
				label.Click += new EventHandler(item_Click);
				Controls.Add(label);
			}

			private System.Windows.Forms.Button AddButton(string text, ref int x)
			{
				System.Windows.Forms.Button button = new System.Windows.Forms.Button();
				button.Text = text;
				button.Location = new Point(x, 166);
				button.Size = new Size(50, 24);
				button.FlatStyle = FlatStyle.Flat;
				button.BackColor = Color.FromArgb(188, 206, 218);
				button.Click += new EventHandler(button_Click);
				Controls.Add(button);
				x += 54;
				return button;
			}

			/// <summary>按已选定与当前项重新设置外观</summary>
			public void UpdateLook()
			{
				BackColor = m_Item.Selected ? Color.FromArgb(214, 240, 214) : Color.White;
				labelChosen.Visible = m_Item.Selected;
				if (buttonCancel != null) buttonCancel.Enabled = m_Item.Selected;
				Invalidate();
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				Color color = m_List.SelectedIndex == m_Index ? Color.Blue : Color.LightGray;
				using (Pen pen = new Pen(color, m_List.SelectedIndex == m_Index ? 2 : 1))
					e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
			}

			private void item_Click(object sender, EventArgs e)
			{
				m_List.SelectedIndex = m_Index;
			}

			private void picture_Click(object sender, EventArgs e)
			{
				m_List.SelectedIndex = m_Index;
				if (m_List.ImageClick != null) m_List.ImageClick(m_List, EventArgs.Empty);
			}

			private void button_Click(object sender, EventArgs e)
			{
				m_List.Press(m_Index, ((System.Windows.Forms.Button)sender).Text);
			}
		}
	}
}
