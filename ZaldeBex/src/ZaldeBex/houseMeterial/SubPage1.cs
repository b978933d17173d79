/*
 * Shows one resource type as a card with a drop-down of work parts for TypeNumber, the type's
 * resource names, each name's amount for the current customer, and the total of those amounts.
 * DataBind fills the part list, loads the customer's amounts for the selected part, then builds
 * the list and the total. ReCale repeats only the last two steps. The part list must be filled
 * first, because the customer query filters on the selected part.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;

namespace ZaldeBex.houseMeterial
{
	public class SubPage1 : System.Windows.Forms.UserControl
	{
		private Interop.Runtime.SqlConnection Conn;
		private System.Windows.Forms.Label labelTypeName;
		private System.Windows.Forms.Label labelCardName;
		private System.Windows.Forms.ListView listSubMessage;
		private System.Windows.Forms.ColumnHeader columnID;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnZJE;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelJE;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ComboBox WorkPart;
		private System.ComponentModel.Container components = null;
		private string _TypeNumber = string.Empty;
		public string CustomerName = string.Empty;
		public string UserName = string.Empty;
		private System.Data.DataTable CustomerTable;
		public delegate void WorkPartSelectedIndexChangeEventHandler(object sender,string workPart);
		/// <summary>
		/// Set to true in Load; the part-change handler does nothing before then.
		/// </summary>
		private bool IsFinish = false;

		public SubPage1()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubPage1));
			this.labelTypeName = new System.Windows.Forms.Label();
			this.labelCardName = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.listSubMessage = new System.Windows.Forms.ListView();
			this.columnID = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnZJE = new System.Windows.Forms.ColumnHeader();
			this.labelJE = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.WorkPart = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTypeName
			// 
			this.labelTypeName.BackColor = System.Drawing.Color.White;
			this.labelTypeName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.labelTypeName.Location = new System.Drawing.Point(91, 8);
			this.labelTypeName.Name = "labelTypeName";
			this.labelTypeName.Size = new System.Drawing.Size(96, 16);
			this.labelTypeName.TabIndex = 0;
			this.labelTypeName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCardName
			// 
			this.labelCardName.BackColor = System.Drawing.Color.White;
			this.labelCardName.Location = new System.Drawing.Point(48, 78);
			this.labelCardName.Name = "labelCardName";
			this.labelCardName.Size = new System.Drawing.Size(136, 16);
			this.labelCardName.TabIndex = 1;
			this.labelCardName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelName
			// 
			this.labelName.BackColor = System.Drawing.Color.White;
			this.labelName.Location = new System.Drawing.Point(48, 104);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(136, 16);
			this.labelName.TabIndex = 2;
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listSubMessage
			// 
			this.listSubMessage.BackColor = System.Drawing.Color.White;
			this.listSubMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listSubMessage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnID,
																							  this.columnName,
																							  this.columnZJE});
			this.listSubMessage.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listSubMessage.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listSubMessage.Location = new System.Drawing.Point(8, 152);
			this.listSubMessage.Name = "listSubMessage";
			this.listSubMessage.Size = new System.Drawing.Size(184, 126);
			this.listSubMessage.TabIndex = 45;
			this.listSubMessage.UseCompatibleStateImageBehavior = false;
			this.listSubMessage.View = System.Windows.Forms.View.Details;
			// 
			// columnID
			// 
			this.columnID.Width = 0;
			// 
			// columnName
			// 
			this.columnName.Width = 110;
			// 
			// columnZJE
			// 
			this.columnZJE.Width = 56;
			// 
			// labelJE
			// 
			this.labelJE.BackColor = System.Drawing.Color.White;
			this.labelJE.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.labelJE.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.labelJE.Location = new System.Drawing.Point(91, 297);
			this.labelJE.Name = "labelJE";
			this.labelJE.Size = new System.Drawing.Size(96, 16);
			this.labelJE.TabIndex = 46;
			this.labelJE.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(200, 332);
			this.pictureBox1.TabIndex = 47;
			this.pictureBox1.TabStop = false;
			// 
			// WorkPart
			// 
			this.WorkPart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.WorkPart.Location = new System.Drawing.Point(88, 41);
			this.WorkPart.Name = "WorkPart";
			this.WorkPart.Size = new System.Drawing.Size(106, 20);
			this.WorkPart.TabIndex = 48;
			// 
			// SubPage1
			// 
			this.Controls.Add(this.WorkPart);
			this.Controls.Add(this.labelJE);
			this.Controls.Add(this.listSubMessage);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelCardName);
			this.Controls.Add(this.labelTypeName);
			this.Controls.Add(this.pictureBox1);
			this.Name = "SubPage1";
			this.Size = new System.Drawing.Size(200, 332);
			this.Load += new System.EventHandler(this.SubPage1_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		//===========
		// 类型号
		//===========
		public string TypeNumber
		{
			get{return this._TypeNumber;}
			set{this._TypeNumber = value;}
		}
		// 数据绑定
		public void DataBind()
		{
			DataBind(string.Empty);
		}
		public void DataBind(string WorkPart)
		{
			// The connection is created on the first bind and then reused. ReCale depends on it,
			// so DataBind must run first.
			if(Conn==null)
				Conn = new Interop.Runtime.SqlConnection();

			LoadPart(WorkPart);

			LoadCustomerData();

			Cale();
		}

		// 重新计算一遍
		public void ReCale()
		{
			LoadCustomerData();
			Cale();
		}

		// 转义SQL字符串中的单引号
		private static string SqlText(string value)
		{
			// Doubles each single quote, so O'Neil goes into the query text as O''Neil; null
			// becomes an empty string.
			if(value==null)
				return string.Empty;
			return value.Replace("'","''");
		}

		// 计算出子项列表
		private void Cale()
		{
			string sqlName = "select resourceName from ResourceName where resourceNumber='"
				+ SqlText(_TypeNumber) + "'";

			System.Data.DataTable MessageTable = Conn.HouseMaterial.ExecuteReDataTableSql(sqlName);
			listSubMessage.Items.Clear();

			double JE = 0;
			for(int i=0;i<MessageTable.Rows.Count;i++)
			{
				// The first column has zero width, so the item's own empty text stays hidden while
				// the name and amount sit in the visible subitems.
				ListViewItem item = new ListViewItem();
				item.SubItems.Add(MessageTable.Rows[i]["resourceName"].ToString());
				
				string zje = string.Empty;
				// 得到子项的相应金额
				GetResourceInfo(MessageTable.Rows[i]["resourceName"].ToString(),
					ref zje);
				
				item.SubItems.Add(zje);
				
				// A name with no customer amount shows a blank cell but counts as 0. For the
				// amounts "12.5", blank and "30", the label shows 42.5. double.Parse follows the
				// current culture and throws on non-numeric text.
				if(zje==string.Empty)
					zje = "0";
				JE += double.Parse(zje);

                listSubMessage.Items.Add(item);
			}
			labelJE.Text = JE.ToString();
		}

		private void GetResourceInfo(string name,ref string JE)
		{
			// Leaves JE unchanged when no customer data is loaded or no row matches; when several
			// rows match, the last one wins.
			if(this.CustomerTable==null)
				return;
			for(int i=0;i<CustomerTable.Rows.Count;i++)
			{
				if(CustomerTable.Rows[i]["resourceName"].ToString()==name)
				{
					JE = CustomerTable.Rows[i]["resourceJE"].ToString();
				}
			}
		}


		public string PartName
		{
			get
			{
				// Returns empty when nothing is selected, and LoadCustomerData then filters on an
				// empty resourcePart.
				if(WorkPart.SelectedIndex<0)
					return string.Empty;
				else
					return WorkPart.Items[WorkPart.SelectedIndex].ToString();
			}
		}

		//==========
		// "类型"
		//==========
		public string TypeName
		{
			set{this.labelTypeName.Text = value;}
		}
		//=========
		// 套餐名称
		//=========
		public string CardName
		{
			get{
				return this.labelCardName.Text;
			}
			set{this.labelCardName.Text = value;}
		}
		//==========
		// "房间名"
		//==========
		public string HouseName
		{
			set{this.labelName.Text = value;}
		}
		// 子类数量
		public int SubMessageCount
		{
			get{return listSubMessage.Items.Count;}
		}
		
		//===========
		// 从数据库中装入客户数据
		//===========
		private void LoadCustomerData()
		{
			// Filters by customer, by UserName as subCode, by type number and by the selected
			// part.
			string SqlString = "select resourceName,ResourceJE from resourcejj " +
				" where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' ";
			SqlString += " and resourceNumber='" + SqlText(this.TypeNumber) + "'";
			SqlString += " and resourcePart='" + SqlText(PartName) + "'";
	
			CustomerTable = Conn.Customer.ExecuteReDataTableSql(SqlString);
		}

		private void SubPage1_Load(object sender, System.EventArgs e)
		{
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
	
			// Attached only here, so selection changes made before Load neither raise events nor
			// recompute.
			WorkPart.SelectedIndexChanged += new EventHandler(WorkPart_SelectedIndexChanged);
			IsFinish = true;
		}

		// 当零件被选择时触发
		public event WorkPartSelectedIndexChangeEventHandler WorkPartSelectedIndexChange;
		protected void OnWorkPartSelectedIndexChange(string workPart)
		{
			if(WorkPartSelectedIndexChange!=null)
				WorkPartSelectedIndexChange(this,workPart);
		}

		// 加载零件
		private void LoadPart(string workPart)
		{
			if(Conn==null)
				Conn = new Interop.Runtime.SqlConnection();

			// 装入零件
			string sqlPart = "select * from resourceUsage where [typeNumber]='"+SqlText(TypeNumber)+"'";
			System.Data.DataTable TypeTable = Conn.HouseMaterial.ExecuteReDataTableSql(sqlPart);
			WorkPart.Items.Clear();
			for(int i=0;i<TypeTable.Rows.Count;i++)
			{
				WorkPart.Items.Add(TypeTable.Rows[i]["typeUsage"].ToString());
			}
			// A requested part is selected only if it is present. With no request, the first part
			// is selected whenever any parts exist.
			if(workPart!=string.Empty)
			{
				for(int i=0;i<WorkPart.Items.Count;i++)
				{
					if(WorkPart.Items[i].ToString()==workPart)
					{
						WorkPart.SelectedIndex = i;
						return;
					}
				}
			}
			else
			{
				if(TypeTable.Rows.Count>0)
				{
													
					WorkPart.SelectedIndex = 0;
				}				
			}
		}

		//=============
		// 工程部位改变时，新加载定额数据
		//=============
		private void WorkPart_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(IsFinish)
			{
				// Tells subscribers first and then recomputes for the new part. With an empty
				// list, subscribers get an empty name and nothing is recomputed.
				if(WorkPart.Items.Count>0)
				{
					OnWorkPartSelectedIndexChange(WorkPart.Items[WorkPart.SelectedIndex].ToString());
					LoadCustomerData();
					Cale();
				}
				else
				{
					OnWorkPartSelectedIndexChange(string.Empty);
				}
			}
		}

	}
}
