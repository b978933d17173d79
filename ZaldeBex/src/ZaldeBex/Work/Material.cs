/*
 * A borderless window for entering quantities of main materials ('主材') for one customer at a time.
 * On load it fills the customer menu for UserName, then builds xTable from the resource type and
 * usage tables and fills in that customer's saved amounts from ResourceInfo. The grid edits xTable
 * directly through its one editable quantity column. AcceptChanges after loading and after a
 * successful save lets GetChanges detect unsaved edits when the user switches customers. Saving
 * goes through a SaveMateral dialog that is given the table and the connection, and UserName must
 * be set before Load because every query filters on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;
using Microsoft.Win32;
using ZaldeBex.Work;
using Interop.Library;
using BELRIZO;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Material 的摘要说明。
	/// </summary>
	public class Material : UserWindowForm
	{
        /// <summary>
        /// Used as the subCode filter in the customer and ResourceInfo queries and passed on to the
        /// save and customer dialogs.
        /// </summary>
        public string UserName = string.Empty;//用户名
        /// <summary>
        /// When empty, LoadCustomer selects the first customer returned; it also keys the
        /// saved-quantity query, and SaveData refuses to run while it is empty.
        /// </summary>
        public string CustomerName = string.Empty;
        public string WorkMode = string.Empty;//编辑方式

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelTop1;
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.ToolBarButton SaveButton;
        private System.Windows.Forms.ImageList ToolbarImage;
        private System.Windows.Forms.ContextMenu contextMenuCustomer;
        private System.Windows.Forms.ContextMenu contextMenuCustomerManage;
        private System.Windows.Forms.MenuItem menuItemAddCustomer;
        private System.Windows.Forms.MenuItem menuItemDeleteCustomer;
        private System.Windows.Forms.LinkLabel labelCustomerName;
        private System.Windows.Forms.Label labelHX;
        private System.Windows.Forms.Label labelArea;
        private Panel panelMain1;
        private DataGrid dataGrid;
        private Panel panelMain;
        private Panel panelGoToMaterial;
        private Panel panelCustomerManage;
        private Panel panelClose;
        private Panel panelMin;
        private Label labelMin;
        private Label labelClose;
        private Panel panelCustomer;

        /// <summary>
        /// One connection object serves both the Customer and the Resource data sources and is
        /// handed to SaveMateral for saving.
        /// </summary>
        Interop.Runtime.SqlConnection Conn = new Interop.Runtime.SqlConnection();
        /// <summary>
        /// p1 and p2 draw the frame in panelMain1_Paint; all three pens are released in Dispose.
        /// </summary>
        System.Drawing.Pen p1 = new Pen(System.Drawing.Color.FromArgb(85, 142, 169), 2);
        System.Drawing.Pen p2 = new Pen(System.Drawing.Color.FromArgb(147, 182, 201), 2);
        System.Drawing.Pen p3 = new Pen(System.Drawing.Color.FromArgb(171, 200, 214), 2);
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Maps TypeNumber with width 0, so the number is bound to the grid but not visible.
		/// </summary>
		private DataGridFixedColorTextBoxColumn capStyle;
		/// <summary>
		/// The read-only row-number column; the other read-only columns send focus into its text
		/// box.
		/// </summary>
		private DataGridFixedColorTextBoxColumn capStyle00;
        /// <summary>
        /// The grid's data source, rebuilt by each InitData call; rows are identified by TypeNumber
        /// plus TypeUsage.
        /// </summary>
        private DataTable xTable = null;
	
		public Material()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
            // Runs on every show, so the minimize button is rebuilt each time the window becomes
            // visible.
            this.VisibleChanged += new EventHandler(Material_VisibleChanged);		}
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
				// The pens come from field initializers rather than the components container, so
				// they must be disposed here explicitly.
				p1.Dispose();
				p2.Dispose();
				p3.Dispose();
			}
			base.Dispose( disposing );
		}

        #region Windows 窗体设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Material));
            panelTop = new System.Windows.Forms.Panel();
            panelTop1 = new System.Windows.Forms.Panel();
            toolBar = new System.Windows.Forms.ToolBar();
            SaveButton = new System.Windows.Forms.ToolBarButton();
            ToolbarImage = new System.Windows.Forms.ImageList(components);
            labelCustomerName = new System.Windows.Forms.LinkLabel();
            labelHX = new System.Windows.Forms.Label();
            labelArea = new System.Windows.Forms.Label();
            panelMain1 = new Panel();
            dataGrid = new DataGrid();
            contextMenuCustomer = new System.Windows.Forms.ContextMenu();
            contextMenuCustomerManage = new System.Windows.Forms.ContextMenu();
            menuItemAddCustomer = new System.Windows.Forms.MenuItem();
            menuItemDeleteCustomer = new System.Windows.Forms.MenuItem();
            panelMain = new Panel();
            panelGoToMaterial = new Panel();
            panelCustomerManage = new Panel();
            panelClose = new Panel();
            panelMin = new Panel();
            labelMin = new Label();
            labelClose = new Label();
            panelCustomer = new Panel();
            panelTop1.SuspendLayout();
            panelMain1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGrid)).BeginInit();
            panelMain.SuspendLayout();
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.BackColor = System.Drawing.Color.Transparent;
            panelTop.BackgroundImage = (Image)resources.GetObject("panelTop.BackgroundImage");
            panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            panelTop.Location = new System.Drawing.Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new System.Drawing.Size(1024, 66);
            panelTop.TabIndex = 3;
            // 
            // panelTop1
            // 
            panelTop1.BackColor = System.Drawing.Color.Transparent;
            panelTop1.BackgroundImage = (Image)resources.GetObject("panelTop1.BackgroundImage");
            panelTop1.Controls.Add(panelClose);
            panelTop1.Controls.Add(panelMin);
            panelTop1.Controls.Add(labelMin);
            panelTop1.Controls.Add(labelClose);
            panelTop1.Controls.Add(panelGoToMaterial);
            panelTop1.Controls.Add(panelCustomerManage);
            panelTop1.Controls.Add(toolBar);
            panelTop1.Dock = System.Windows.Forms.DockStyle.Top;
            panelTop1.Location = new System.Drawing.Point(0, 66);
            panelTop1.Name = "panelTop1";
            panelTop1.Size = new System.Drawing.Size(1024, 71);
            panelTop1.TabIndex = 4;
            // 
            // toolBar
            // 
            toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            SaveButton});
            toolBar.ButtonSize = new System.Drawing.Size(60, 22);
            toolBar.Divider = false;
            toolBar.Dock = System.Windows.Forms.DockStyle.None;
            toolBar.DropDownArrows = true;
            toolBar.ImageList = ToolbarImage;
            toolBar.Location = new System.Drawing.Point(288, 46);
            toolBar.Name = "toolBar";
            toolBar.ShowToolTips = true;
            toolBar.Size = new System.Drawing.Size(393, 26);
            toolBar.TabIndex = 9;
            toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            // 
            // SaveButton
            // 
            SaveButton.ImageIndex = 0;
            SaveButton.Name = "SaveButton";
            SaveButton.Text = " 保存";
            SaveButton.ToolTipText = "保存";
            // 
            // ToolbarImage
            // 
            ToolbarImage.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ToolbarImage.ImageStream");
            ToolbarImage.TransparentColor = System.Drawing.Color.Transparent;
            ToolbarImage.Images.SetKeyName(0, "");
            // 
            // labelCustomerName
            // 
            labelCustomerName.BackColor = System.Drawing.Color.White;
            labelCustomerName.Location = new System.Drawing.Point(79, 90);
            labelCustomerName.Name = "labelCustomerName";
            labelCustomerName.Size = new System.Drawing.Size(96, 16);
            labelCustomerName.TabIndex = 7;
            labelCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            labelCustomerName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelCustomerName_LinkClicked);
            // 
            // labelHX
            // 
            labelHX.BackColor = System.Drawing.Color.White;
            labelHX.Location = new System.Drawing.Point(79, 119);
            labelHX.Name = "labelHX";
            labelHX.Size = new System.Drawing.Size(96, 16);
            labelHX.TabIndex = 5;
            labelHX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelArea
            // 
            labelArea.BackColor = System.Drawing.Color.White;
            labelArea.Location = new System.Drawing.Point(79, 151);
            labelArea.Name = "labelArea";
            labelArea.Size = new System.Drawing.Size(96, 16);
            labelArea.TabIndex = 6;
            labelArea.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelMain1
            // 
            panelMain1.BackColor = System.Drawing.Color.White;
            panelMain1.Controls.Add(dataGrid);
            panelMain1.Location = new System.Drawing.Point(221, 5);
            panelMain1.Name = "panelMain1";
            panelMain1.Padding = new Padding(5);
            panelMain1.Size = new System.Drawing.Size(564, 605);
            panelMain1.TabIndex = 6;
            // 
            // dataGrid
            // 
            dataGrid.BackColor = System.Drawing.Color.White;
            dataGrid.BackgroundColor = System.Drawing.Color.White;
            dataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGrid.CaptionBackColor = System.Drawing.Color.FromArgb(208, 215, 231);
            dataGrid.CaptionForeColor = System.Drawing.Color.FromArgb(129, 133, 144);
            dataGrid.CaptionVisible = false;
            dataGrid.DataMember = "";
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.Font = new System.Drawing.Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGrid.GridLineColor = System.Drawing.Color.FromArgb(114, 164, 189);
            dataGrid.HeaderBackColor = System.Drawing.Color.FromArgb(208, 215, 231);
            dataGrid.HeaderFont = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGrid.HeaderForeColor = System.Drawing.Color.Black;
            dataGrid.Location = new System.Drawing.Point(5, 5);
            dataGrid.Name = "dataGrid";
            dataGrid.RowHeadersVisible = false;
            dataGrid.SelectionBackColor = System.Drawing.SystemColors.ActiveCaptionText;
            dataGrid.Size = new System.Drawing.Size(554, 595);
            dataGrid.TabIndex = 1;
            // 
            // contextMenuCustomerManage
            // 
            contextMenuCustomerManage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            menuItemAddCustomer,
            menuItemDeleteCustomer});
            // 
            // menuItemAddCustomer
            // 
            menuItemAddCustomer.Index = 0;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemAddCustomer, true);
            menuItemAddCustomer.OwnerDraw = true;
            menuItemAddCustomer.Text = "添加客户";
            // 
            // menuItemDeleteCustomer
            // 
            menuItemDeleteCustomer.Index = 1;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemDeleteCustomer, true);
            menuItemDeleteCustomer.OwnerDraw = true;
            menuItemDeleteCustomer.Text = "删除客户";
            // 
            // panelMain
            // 
            panelMain.BackgroundImage = (Image)resources.GetObject("panelMain.BackgroundImage");
            panelMain.Controls.Add(panelCustomer);
            panelMain.Controls.Add(panelMain1);
            panelMain.Controls.Add(labelArea);
            panelMain.Controls.Add(labelHX);
            panelMain.Controls.Add(labelCustomerName);
            panelMain.Dock = DockStyle.Fill;
            panelMain.Location = new System.Drawing.Point(0, 137);
            panelMain.Name = "panelMain";
            panelMain.Size = new System.Drawing.Size(1024, 631);
            panelMain.TabIndex = 7;
            // 
            // panelGoToMaterial
            // 
            panelGoToMaterial.BackColor = System.Drawing.Color.Transparent;
            panelGoToMaterial.Location = new System.Drawing.Point(187, 6);
            panelGoToMaterial.Name = "panelGoToMaterial";
            panelGoToMaterial.Size = new System.Drawing.Size(103, 31);
            panelGoToMaterial.TabIndex = 22;
            // 
            // panelCustomerManage
            // 
            panelCustomerManage.BackColor = System.Drawing.Color.Transparent;
            panelCustomerManage.Location = new System.Drawing.Point(48, 6);
            panelCustomerManage.Name = "panelCustomerManage";
            panelCustomerManage.Size = new System.Drawing.Size(103, 31);
            panelCustomerManage.TabIndex = 21;
            // 
            // panelClose
            // 
            panelClose.BackColor = System.Drawing.Color.Transparent;
            panelClose.Location = new System.Drawing.Point(908, 14);
            panelClose.Name = "panelClose";
            panelClose.Size = new System.Drawing.Size(24, 24);
            panelClose.TabIndex = 26;
            // 
            // panelMin
            // 
            panelMin.BackColor = System.Drawing.Color.Transparent;
            panelMin.Location = new System.Drawing.Point(815, 13);
            panelMin.Name = "panelMin";
            panelMin.Size = new System.Drawing.Size(24, 24);
            panelMin.TabIndex = 25;
            // 
            // labelMin
            // 
            labelMin.BackColor = System.Drawing.Color.Transparent;
            labelMin.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            labelMin.Location = new System.Drawing.Point(841, 16);
            labelMin.Name = "labelMin";
            labelMin.Size = new System.Drawing.Size(48, 16);
            labelMin.TabIndex = 24;
            labelMin.Text = "最小化";
            labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelClose
            // 
            labelClose.BackColor = System.Drawing.Color.Transparent;
            labelClose.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            labelClose.Location = new System.Drawing.Point(937, 16);
            labelClose.Name = "labelClose";
            labelClose.Size = new System.Drawing.Size(32, 16);
            labelClose.TabIndex = 23;
            labelClose.Text = "关闭";
            labelClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelCustomer
            // 
            panelCustomer.BackColor = System.Drawing.Color.Transparent;
            panelCustomer.Location = new System.Drawing.Point(82, 43);
            panelCustomer.Name = "panelCustomer";
            panelCustomer.Size = new System.Drawing.Size(93, 26);
            panelCustomer.TabIndex = 19;
            // 
            // Material
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.FromArgb(198, 215, 223);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(panelMain);
            this.Controls.Add(panelTop1);
            this.Controls.Add(panelTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Material";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Material";
            this.Load += new System.EventHandler(this.Material_Load);
            panelTop1.ResumeLayout(false);
            panelTop1.PerformLayout();
            panelMain1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataGrid)).EndInit();
            panelMain.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion
        #region 初始化
        /// <summary>
        /// LoadCustomer must run before InitData because it fills CustomerName when it is empty,
        /// and InitData's saved-quantity query filters on that name.
        /// </summary>
        private void Material_Load(object sender, System.EventArgs e)
        {
            // Both closing paths, the close button and entering the quotation, remove the form
            // from this list again.
            MainForm.Forms.Add(this);
            panelMain1.Paint+=new PaintEventHandler(panelMain1_Paint);
            InitButton();
            LoadCustomer();//加载客户
            InitData();//读取主材表
            toolBar.ButtonClick+=new ToolBarButtonClickEventHandler(toolBar_ButtonClick);
		}
        /// <summary>
        /// The buttons are built at run time and placed into the placeholder panels laid out by the
        /// designer.
        /// </summary>
        private void InitButton()
        {
            BELRIZO.Button.MediumButton button2 = new BELRIZO.Button.MediumButton("选择客户");
            button2.Click += new EventHandler(button2_Click);
            panelCustomer.Controls.Add(button2);

            BELRIZO.Button.WorkWindowClose closeButton = new BELRIZO.Button.WorkWindowClose();
            closeButton.Click += new EventHandler(closeButton_Click);
            panelClose.Controls.Add(closeButton);

            labelClose.BackColor = Color.Transparent;
            labelMin.BackColor = Color.Transparent;

            BELRIZO.Button.LargeButton button3 = new BELRIZO.Button.LargeButton("客 户 管 理");
            button3.Click += new EventHandler(button3_Click);
            panelCustomerManage.Controls.Add(button3);

            // The variable is reused for a second button; both large buttons share button3_Click.
            button3 = new BELRIZO.Button.LargeButton("进入工程报价");
            button3.Click += new EventHandler(button3_Click);
            panelGoToMaterial.Controls.Add(button3);
        }
        private void button3_Click(object sender, EventArgs e)
        {
            BELRIZO.Button.LargeButton button3 = (BELRIZO.Button.LargeButton)sender;
            // Both LargeButton instances use this handler, and the button's text decides the action,
            // so changing either caption would break the matching case.
            switch (button3.ButtonText)
            {
                case "客 户 管 理":
                    contextMenuCustomerManage.Show(button3, new Point(0, button3.Height));
                    break;
                case "进入工程报价":
                    // The form is removed from the list and ChangeOption is raised before Close,
                    // so subscribers are notified while the form still exists.
                    MainForm.Forms.Remove(this);
                    OnChangeOption();
                    Close();
                    break;
            }
            
        }
      
        private void button2_Click(object sender, EventArgs e)
        {
            BELRIZO.Button.MediumButton button2 = (BELRIZO.Button.MediumButton)sender;
            // Drops the customer list down just below the button.
            contextMenuCustomer.Show(button2, new Point(0, button2.Height));
        }
        private void closeButton_Click(object sender, EventArgs e)
        {
            // The form is closed only after the user confirms with OK; Cancel leaves it open.
            if (DialogResult.OK == MessageBox.Show("您确定要退出《工作通道》吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                MainForm.Forms.Remove(this);
                Close();
            }
        }
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        private void LoadCustomer()//加载客户
        {
            // Clearing first keeps items from being duplicated when a customer switch reloads the
            // list.
            contextMenuCustomer.MenuItems.Clear();
            // Newest submission comes first, so row 0 is the customer chosen when none is set yet.
            string sql = "select customerName,customerHomeStyle,customerHomeArea  from customer where subCode='" + SqlText(UserName) + "' order by subTime desc ";
            DataTable xTable = Conn.Customer.ExecuteReDataTableSql(sql);
            for (int i = 0; i < xTable.Rows.Count; i++)
            {
                MenuItem menuItem = new MenuItem(xTable.Rows[i]["customerName"].ToString());
                xpMenuItemExtender.SetNewStyleActive(menuItem, true);
                menuItem.OwnerDraw = true;
                menuItem.Click += new EventHandler(CustomerMenuItem_Click);
                // With rows A and B and an empty CustomerName, A is checked and becomes
                // CustomerName, and B is then compared with A and left unchecked. If CustomerName
                // matches no row, nothing is checked and the labels keep their earlier text.
                if ((i == 0 && CustomerName == string.Empty) || (CustomerName == xTable.Rows[i]["customerName"].ToString()))
                {
                    menuItem.Checked = true;
                    CustomerName = menuItem.Text;
                    labelCustomerName.Text = menuItem.Text;
                    labelHX.Text = xTable.Rows[i]["customerHomeStyle"].ToString();
                    labelArea.Text = xTable.Rows[i]["customerHomeArea"].ToString();
                }
                else
                {
                    menuItem.Checked = false;
                }
                contextMenuCustomer.MenuItems.Add(menuItem);
            }
            xTable.Dispose();
        }
        private void panelMain1_Paint(object sender, PaintEventArgs e)
        {
            // The three nested frames are drawn 0, 3 and 5 pixels in from the panel's client
            // area, so a partial repaint redraws the part of the whole panel's frame it covers.
            e.Graphics.DrawRectangle(p1, panelMain1.ClientRectangle);
            e.Graphics.DrawRectangle(p2, panelMain1.ClientRectangle.Left + 3, panelMain1.ClientRectangle.Top + 3, panelMain1.ClientRectangle.Width - 6, panelMain1.ClientRectangle.Height - 6);
            e.Graphics.DrawRectangle(p1, panelMain1.ClientRectangle.Left + 5, panelMain1.ClientRectangle.Top + 5, panelMain1.ClientRectangle.Width - 10, panelMain1.ClientRectangle.Height - 10);
        }
        /// <summary>
        /// Every main-material type is listed; the left join gives one row per usage of a type, or
        /// one row with an empty usage when a type has none. Amount and sort start as empty
        /// strings.
        /// </summary>
        private void InitData()
        {
            //初始化表
            string sql = "SELECT ResourceType.TypeNumber, ResourceType.TypeName,iif(ResourceUsage.TypeUsage is null,'',ResourceUsage.TypeUsage) as TypeUsage,'' as typeAmount,iif(ResourceType.unit is null,'',ResourceType.unit) as unit,'' as sort" +
               " FROM ResourceType left JOIN ResourceUsage ON ResourceType.TypeNumber = ResourceUsage.TypeNumber where  type='主材'";            
            xTable = Conn.Resource.ExecuteReDataTableSql(sql);
            for (int i = 0; i < xTable.Rows.Count; i++)
            {
                // Numbers rows in query order, starting at 1.
                xTable.Rows[i]["sort"] = i + 1;
            }

            //读取工程主材表
            sql = "select ResourceNumber,resourceUsage,ResourceAmount from  ResourceInfo where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' and resourceType='主材'";
            DataTable xTemp = Conn.Customer.ExecuteReDataTableSql(sql);
            for (int i = 0; i < xTemp.Rows.Count; i++)
            {
                // The key "ResourceNumber|resourceUsage" is built in the same form as the one
                // SetDataTableValue builds from TypeNumber and TypeUsage. The cast expects
                // ResourceAmount to hold a double.
                SetDataTableValue(xTemp.Rows[i][0].ToString()+"|"+xTemp.Rows[i][1].ToString(), (double)xTemp.Rows[i][2]);
            }
            xTemp.Dispose();
            // The loaded quantities are the saved state, so only later edits count as changes.
            xTable.AcceptChanges();

            // The grid cannot append rows, so the table keeps the same rows that were loaded.
            xTable.DefaultView.AllowNew = false;

            // Binding to the unsorted DefaultView keeps grid row numbers equal to xTable row
            // indexes, which TextBox_TextChanged relies on.
            dataGrid.DataSource = xTable.DefaultView;
            //DataGrid属性设置
            DataGridTableStyle dataGridTableStyle = new DataGridTableStyle();
            dataGridTableStyle.RowHeadersVisible=false;
            dataGridTableStyle.GridLineColor = System.Drawing.Color.FromArgb(116, 164, 189);
            dataGridTableStyle.HeaderBackColor = System.Drawing.Color.FromArgb(238, 236, 239);
            //表头0
            capStyle00 = new DataGridFixedColorTextBoxColumn();
            capStyle00.MappingName = "sort";
            capStyle00.ReadOnly = true;
            capStyle00.Width = 40;
            capStyle00.HeaderText = "序号";
            capStyle00.TextBox.ForeColor = Color.Black;
            capStyle00.TextBox.BackColor = System.Drawing.Color.FromArgb(240, 244, 247);
            //表头1
            capStyle = new DataGridFixedColorTextBoxColumn();
            capStyle.MappingName = "TypeNumber";
            // The read-only columns hand focus to the row-number column, so the caret never rests
            // in them.
            capStyle.TextBox.GotFocus += new EventHandler(TextBox_GotFocus);
            capStyle.ReadOnly = true;
            capStyle.Width = 0;
            capStyle.HeaderText = "编号";
            capStyle.TextBox.BackColor = System.Drawing.Color.FromArgb(240, 244, 247);
            //表头2
            DataGridFixedColorTextBoxColumn capStyle2 = new DataGridFixedColorTextBoxColumn();
            capStyle2.MappingName = "TypeName";
            capStyle2.TextBox.GotFocus += new EventHandler(TextBox_GotFocus);
            capStyle2.ReadOnly = true;
            capStyle2.HeaderText = "名称";
            capStyle2.Width = 200;
            capStyle2.TextBox.BackColor = System.Drawing.Color.FromArgb(240, 244, 247);
            //表头3
            DataGridFixedColorTextBoxColumn capStyle3 = new DataGridFixedColorTextBoxColumn();
            capStyle3.MappingName = "TypeUsage";
            capStyle3.ReadOnly = true;
            capStyle3.HeaderText = "用途";
            capStyle3.Width = 80;
            capStyle3.TextBox.GotFocus+=new EventHandler(TextBox_GotFocus);
            capStyle3.TextBox.BackColor = System.Drawing.Color.FromArgb(240, 244, 247);
            //表头4
            DataGridColorTextBoxColumn capStyle4 = new DataGridColorTextBoxColumn();
            capStyle4.MappingName = "TypeAmount";
            capStyle4.HeaderText = "工程量";
            capStyle4.Width = 80;
            capStyle4.TextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
            capStyle4.TextBox.TextChanged +=new EventHandler(TextBox_TextChanged);
            //表头5
            DataGridFixedColorTextBoxColumn capStyle5 = new DataGridFixedColorTextBoxColumn();
            capStyle5.MappingName = "unit";
            capStyle5.HeaderText = "单位";
            capStyle5.Width = 60;
            capStyle5.TextBox.GotFocus += new EventHandler(TextBox_GotFocus);
            capStyle5.ReadOnly = true;
            capStyle5.TextBox.BackColor = System.Drawing.Color.FromArgb(240, 244, 247);

            dataGridTableStyle.AllowSorting = false;
            // Display order is row number, name, usage, unit, then quantity, with the hidden
            // number column last.
            dataGridTableStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] {capStyle00, 
          capStyle2, 
	    capStyle3, 
	    capStyle5,
	    capStyle4,
        capStyle });

            // Clearing first means each InitData call replaces the table style rather than adding
            // a second one.
            dataGrid.TableStyles.Clear();
            dataGrid.TableStyles.Add(dataGridTableStyle);
        }
        /// <summary>
        /// Writes the amount into the first row whose "TypeNumber|TypeUsage" equals number, and
        /// ignores keys that match no row. For example, 2.5 is stored as "2.5" and 0 as an empty
        /// cell.
        /// </summary>
        private void SetDataTableValue(string number, double amount)
        {
            for (int i = 0; i < xTable.Rows.Count; i++)
            {
                if (number == xTable.Rows[i]["TypeNumber"].ToString()+"|"+xTable.Rows[i]["TypeUsage"].ToString())
                {
                    xTable.Rows[i]["typeAmount"] = amount == 0 ? "" : amount.ToString();
                    break;
                }
            }
        }
        
        /// <summary>
        /// Moves focus to the row-number text box, so read-only cells do not keep the editing
        /// caret.
        /// </summary>
        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            capStyle00.TextBox.Focus();
        }
        /// <summary>
        /// Typed input may only be digits, control keys such as Backspace, and at most one decimal
        /// point; with "3.5" in the box, a further '.' is rejected.
        /// </summary>
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) && e.KeyChar != '.')//先判断是不是数字号,在判断是不是统Back的控制键
            {
                e.Handled = true;
            }
            else
            {
                if (textBox.Text.IndexOf(".") > -1 && e.KeyChar == '.')
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Every keystroke updates the current row's typeAmount immediately. "0" is stored as an
        /// empty string, the same way SetDataTableValue shows a zero amount, while "05" is kept as
        /// it is.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            string s=textBox.Text;
            if(s=="0")s="";
            xTable.Rows[dataGrid.CurrentCell.RowNumber]["typeAmount"] = s;
        }

        private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // The toolbar has just the save button, so any click saves.
            if(SaveData())
                ShowMessage("保存成功");
        }
        public event ChangeOptionEventHandler ChangeOption;
        public void OnChangeOption()
        {
            // Does nothing when there are no subscribers.
            if (ChangeOption != null) ChangeOption(this, EventArgs.Empty); 
        }
        public delegate void ChangeOptionEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Returns false without saving when no customer is selected or when the dialog does not
        /// return OK.
        /// </summary>
        public bool SaveData()
        {
            if (CustomerName == string.Empty)
            {
                ShowMessage("没有用户，不能保存。");
                return false;
            }
            // A dialog left over from an earlier save is disposed before a new one is made.
            if (SaveForm != null && !SaveForm.IsDisposed) SaveForm.Dispose();
            SaveForm = new SaveMateral();
            SaveForm.CustomerName = CustomerName;
            SaveForm.UserName = UserName;
            SaveForm.xTable = xTable;
            SaveForm.Conn = Conn;
            // True is returned only when the dialog has saved every row; the table then holds the
            // saved state.
            if (SaveForm.ShowDialog() != DialogResult.OK) return false;
            xTable.AcceptChanges();
            return true;
        }
        private SaveMateral SaveForm;
      
        /// <summary>
        /// 客户更改
        /// </summary>
        private CustomerManage CustomerForm;
        /// <summary>
        /// The edit dialog opens for the current customer; on OK only the style and area labels are
        /// refreshed, and the name label and customer menu stay unchanged.
        /// </summary>
        private void labelCustomerName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (CustomerForm != null && !CustomerForm.IsDisposed) CustomerForm.Dispose();
            CustomerForm = new CustomerManage();
            CustomerForm.UserName = UserName;
            CustomerForm.CustomerName = CustomerName;
            DialogResult dialog=CustomerForm.ShowDialog();
            if (dialog == DialogResult.OK)
            {
                labelArea.Text = CustomerForm.HomeArea;
                labelHX.Text = CustomerForm.HomeHX;
            }
        }
        private void CustomerMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem menuItem=(MenuItem)sender;
            // Picking the customer who is already shown does nothing.
            if (menuItem.Text == CustomerName)
            {
                return;
            }
            // Quantities that have been changed but not saved prompt the user: Yes saves first (a
            // save that does not finish keeps the current client), No drops the edits, and Cancel
            // keeps the current client.
            if (xTable.GetChanges() != null)
            {
                DialogResult dialogResult = MessageBox.Show("数据已经改变，你确认要保存吗？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        if (!SaveData()) return;
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
            // Reached after Yes with a finished save, after No, or when there were no edits;
            // InitData then rebuilds xTable, so any unsaved edits are discarded.
            CustomerName = menuItem.Text;
            LoadCustomer();
            InitData();
        }
        private BELRIZO.Button.WorkWindowMin MinButton;
        /// <summary>
        /// The previous minimize button is disposed before a new one is added, so panelMin keeps
        /// one working button across repeated hide and show.
        /// </summary>
        private void Material_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                if (MinButton != null && !MinButton.IsDisposed) MinButton.Dispose();
                MinButton = new BELRIZO.Button.WorkWindowMin();
                MinButton.Click+=new EventHandler(MinButton_Click);
                panelMin.Controls.Add(MinButton);
            }
        }
        private void MinButton_Click(object sender, EventArgs e)
        {
            // Passes this form's Name to MainForm before asking it to minimize.
            MainForm.ActiveFormName = Name;
            MainForm.Min();
        }
        #endregion
	}
}
