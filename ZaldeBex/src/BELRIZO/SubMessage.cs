using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BELRIZO
{
	/// <summary>
	/// 家居分项：上部显示家居图片、名称、规格、套餐、分项名与工程量，下部列出此分项可选用的材料
	/// （HouseMaterial.mdb 的 resourceFx，按类别、套餐、家居名与分项名）。
	/// </summary>
	public class SubMessage : System.Windows.Forms.UserControl
	{
		public delegate void SelectedIndexEventHandler(object sender, EventArgs e);
		public delegate void SelectedEventHandler(object sender, string ButtonText);
		public delegate void ClosedEventHandler(object sender, EventArgs e);
		public delegate void BindCompletedEventHandler(object sender, int PageCount);

		/// <summary>材料列表的当前项改变</summary>
		public event SelectedIndexEventHandler SelectedIndexChanged;
		/// <summary>“选定”“取消”某材料，或“修改工程量”</summary>
		public event SelectedEventHandler Selected;
		/// <summary>返回上一级</summary>
		public event ClosedEventHandler Closed;
		/// <summary>材料列表绑定完成，参数为页数</summary>
		public event BindCompletedEventHandler BindCompleted;

		private MaterialItemList m_SubList;
		private PictureBox pictureHouse;
		private Label labelHouseName;
		private Label labelHouseInfo;
		private Label labelCardName;
		private Label labelSubName;
		private TextBox textBoxAmount;
		private string m_TypeNumber = string.Empty;
		private string m_SubName = string.Empty;
		private string m_CardName = string.Empty;
		private string m_HouseName = string.Empty;

		public SubMessage()
		{
			this.Dock = DockStyle.Fill;
			this.BackColor = Color.White;
			this.Font = new Font("宋体", 9F);

			m_SubList = new MaterialItemList();
			m_SubList.Dock = DockStyle.Fill;
			m_SubList.RowCount = 2;
			m_SubList.AllowSelected = true;
			m_SubList.FilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Data\\HouseMaterial\\";
			m_SubList.BeforeSelected += new MaterialItemList.BeforeSelectedEventHandler(SubList_BeforeSelected);
			m_SubList.Selected += new MaterialItemList.SelectedEventHandler(SubList_Selected);
			m_SubList.SelectedIndexChanged += new MaterialItemList.SelectedIndexEventHandler(SubList_SelectedIndexChanged);
			Controls.Add(m_SubList);

			Panel panelHead = new Panel();
			panelHead.Dock = DockStyle.Top;
			panelHead.Height = 180;
			pictureHouse = new PictureBox();
			pictureHouse.Location = new Point(12, 8);
			pictureHouse.Size = new Size(220, 160);
			pictureHouse.SizeMode = PictureBoxSizeMode.Zoom;
			pictureHouse.BorderStyle = BorderStyle.FixedSingle;
			panelHead.Controls.Add(pictureHouse);
			labelHouseName = AddLabel(panelHead, 10, new Font("宋体", 10.5F, FontStyle.Bold), Color.MidnightBlue);
			labelHouseInfo = AddLabel(panelHead, 34, Font, Color.DimGray);
			labelCardName = AddLabel(panelHead, 56, Font, Color.Black);
			labelSubName = AddLabel(panelHead, 78, new Font("宋体", 9F, FontStyle.Bold), Color.MediumBlue);

			Label labelAmount = AddLabel(panelHead, 108, Font, Color.Black);
			labelAmount.Text = "工程量：";
			labelAmount.Width = 56;
			textBoxAmount = new TextBox();
			textBoxAmount.Location = new Point(306, 105);
			textBoxAmount.Size = new Size(80, 21);
			panelHead.Controls.Add(textBoxAmount);
			AddButton(panelHead, "修改工程量", 396, new EventHandler(buttonAmount_Click));
			AddButton(panelHead, "返回", 490, new EventHandler(buttonClose_Click));
			Label labelHint = AddLabel(panelHead, 140, Font, Color.Gray);
			labelHint.Text = "请在下面为此分项选定材料；修改工程量后按“修改工程量”保存。";
			labelHint.Width = 460;
			Controls.Add(panelHead);
		}

		private Label AddLabel(Panel panel, int y, Font font, Color color)
		{
			Label label = new Label();
			label.Location = new Point(248, y);
			label.Size = new Size(460, 20);
			label.Font = font;
			label.ForeColor = color;
			label.TextAlign = ContentAlignment.MiddleLeft;
			panel.Controls.Add(label);
			return label;
		}

		private void AddButton(Panel panel, string text, int x, EventHandler click)
		{
			System.Windows.Forms.Button button = new System.Windows.Forms.Button();
			button.Text = text;
			button.Location = new Point(x, 103);
			button.Size = new Size(text.Length * 14 + 18, 24);
			button.FlatStyle = FlatStyle.Flat;
			button.BackColor = Color.FromArgb(188, 206, 218);
			button.Click += click;
			panel.Controls.Add(button);
		}

		/// <summary>家居类别编号</summary>
		public string TypeNumber
		{
			set { m_TypeNumber = value; }
		}

		/// <summary>分项名称</summary>
		public string SubName
		{
			set
			{
				m_SubName = value;
				labelSubName.Text = "分项：" + value;
			}
		}

		/// <summary>套餐名称</summary>
		public string CardName
		{
			get { return m_CardName; }
			set
			{
				m_CardName = value;
				labelCardName.Text = "套餐：" + value;
			}
		}

		/// <summary>家居名称</summary>
		public string HouseName
		{
			get { return m_HouseName; }
			set
			{
				m_HouseName = value;
				labelHouseName.Text = value;
			}
		}

		/// <summary>家居规格</summary>
		public string HouseInfo
		{
			set { labelHouseInfo.Text = "规格：" + value; }
		}

		public Image HousePictureImage
		{
			set { pictureHouse.Image = value; }
		}

		/// <summary>分项的工程量（空白按 0）</summary>
		public string Amount
		{
			get { return textBoxAmount.Text.Trim() == string.Empty ? "0" : textBoxAmount.Text.Trim(); }
			set { textBoxAmount.Text = value; }
		}

		/// <summary>材料列表显示的页</summary>
		public int PageNo
		{
			set { m_SubList.PageNo = value; }
		}

		/// <summary>此分项可选用的材料</summary>
		public MaterialItemList SubList
		{
			get { return m_SubList; }
		}

		/// <summary>装入可选材料，ID 为 selectId 的材料为已选定</summary>
		public void DataBind(string selectId)
		{
			Interop.Runtime.DataBaseAttributes db = new Interop.Runtime.SqlConnection().HouseMaterial;
			db.Parameters.Clear();
			db.Parameters.AddWithValue("@typeNumber", m_TypeNumber);
			db.Parameters.AddWithValue("@classCards", m_CardName);
			db.Parameters.AddWithValue("@houseName", m_HouseName);
			db.Parameters.AddWithValue("@name", m_SubName);
			DataTable table = db.ExecuteReDataTableSql("select ID,materialName as Name,price,spec,unit,ImageName from resourceFx where typeNumber=? and classCards=? and houseName=? and name=? order by ID");
			m_SubList.DataSource = table;
			m_SubList.DataBind(selectId);
			// 分项从第一页开始显示，与翻页工具条一致
			m_SubList.PageNo = 1;
			if (BindCompleted != null) BindCompleted(this, m_SubList.PageCount);
		}

		/// <summary>工程量须为数字</summary>
		private bool CheckAmount()
		{
			double value;
			if (double.TryParse(Amount, out value)) return true;
			MessageBox.Show("工程量必须是数字。", "提示");
			return false;
		}

		private bool SubList_BeforeSelected(object sender, string ButtonText)
		{
			return ButtonText != "选定" || CheckAmount();
		}

		private void SubList_Selected(object sender, string ButtonText)
		{
			if (Selected != null) Selected(this, ButtonText);
		}

		private void SubList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null) SelectedIndexChanged(this, e);
		}

		private void buttonAmount_Click(object sender, EventArgs e)
		{
			// 工程量随已选定的材料一起保存
			if (m_SubList.SelectedItem == null || !m_SubList.SelectedItem.Selected)
			{
				MessageBox.Show("请先选定此分项的材料。", "提示");
				return;
			}
			if (CheckAmount() && Selected != null) Selected(this, "修改工程量");
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			if (Closed != null) Closed(this, EventArgs.Empty);
		}
	}
}
