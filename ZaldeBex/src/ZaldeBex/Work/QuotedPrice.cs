/*
 * Keeps one quote per customer and work mode in a DataTable (xTable), shows it in a list filtered
 * by category, and writes it back to the database on save. Loading follows a fixed order, used by
 * Load and by every customer or mode change: LoadCustomer settles the customer, LoadProduct reads
 * that customer's rows for the current mode, InitListView fills the list, InitDeleteTable empties
 * the restore list, and Cale recomputes the totals. Selecting a list item finds its row through
 * the hidden product number and passes it to the right-hand mode control. ModeA edits one
 * quantity, while ModeB edits quantities per work part, cached by product number in
 * PartCollection. Edits, deletions and restores set IsChangeData, and SaveA or SaveB replaces
 * every stored row for the customer and mode.
 */
namespace ZaldeBex.Work {
    using Interop.Library;
    using Interop.Runtime;
    using BELRIZO.Button;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class QuotedPrice : UserWindowForm {
        private Panel panelTop;
        private Panel panelMain;
        private Panel panel2;
        private Panel panel3;
        private ToolBar toolBar;
        private ToolBarButton SaveButton;
        private ToolBarButton DeleteButton;
        private ToolBarButton UndoButton;
        private ImageList ToolbarImage;
        private PictureBox pictureBoxLeft;
        private Panel panelTop1;
        private ContextMenu contextMenuCustomer;
        private System.Windows.Forms.Label labelHX;
        private System.Windows.Forms.Label labelArea;
        private ContextMenu UndoMenu;
        private ComboBox SelectType;
        private ToolBar toolBarMode;
        private ToolBarButton toolBarButtonMode;
        private ContextMenu contextMenuMode;
        private MenuItem menuItemA;
        private MenuItem menuItemB;
        private System.Windows.Forms.Label labelClose;
        private System.Windows.Forms.Label labelMin;
        private Panel panelMode;
        private System.Windows.Forms.LinkLabel labelCustomerName;
        private MuzuoMenu SelectMenu;
        private System.Windows.Forms.Label GCJE2;
        private System.Windows.Forms.Label GCJE3;
        private System.Windows.Forms.Label GCJE4;
        private System.Windows.Forms.Label GCJE5;
        private System.Windows.Forms.Label GCJE6;
        private System.Windows.Forms.Label GCJE;
        private System.Windows.Forms.Label GCJE1;
        private ContextMenu contextMenuCustomerManage;
        private MenuItem menuItemAddCustomer;
        private MenuItem menuItemDeleteCustomer;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label labelJE;
        private System.Windows.Forms.Label labelUnit;
        private System.Windows.Forms.Label labelPrice;
        private ToolTip toolTip1;
        private MenuItem menuItemSaveAs;
        private MenuItem menuItem2;
        private ListView ListViewBJD;
        private ColumnHeader ID;
        private ColumnHeader ProductNumber;
        private ColumnHeader ColumnProductName;
        private ColumnHeader ProductJE;
        private Panel panelMin;
        private Panel panelClose;
        private Panel panelButton1;
        private Panel panelButton6;
        private Panel panelButton5;
        private Panel panelButton4;
        private Panel panelButton3;
        private Panel panelButton2;
        private Panel panelCustomer;
        private Panel panelCustomerManage;
        private Panel panelGoToMaterial;
        private Select SelectForm;
        /// <summary>
        /// Set by ControlModeB_ClearData and read only by SaveB, which then asks ControlModeB to
        /// write its work parts and clears the flag. No other path in this window writes work-part
        /// changes.
        /// </summary>
        private bool IsChangeWorkPart = false;
        /// <summary>
        /// When false, Load skips InitCustomer, and the customer, customer-manage, material and
        /// mode buttons are disabled. InitButton and Load both read it, so it has to be set before
        /// the window loads; changing it afterwards does not change the buttons.
        /// </summary>
        public bool IsChangeCustomer = true;
        /// <summary>
        /// The unsaved-changes flag. Quantity edits, deletions, restores, part removals and the
        /// non-standard dialog set it. A SaveA or SaveB that finishes clears it, and so does a mode
        /// switch. Closing, leaving for material quoting, switching customer and switching mode
        /// prompt to save only while it is true.
        /// </summary>
        public bool IsChangeData = false;
        private IContainer components;
        private CustomerManage CustomerForm;
        /// <summary>
        /// Each SQL statement built in this window runs through Conn.Customer.
        /// </summary>
        private SqlConnection Conn = new SqlConnection();
        /// <summary>
        /// Empty until a customer is chosen. Load and LoadCustomer treat the empty string as "no
        /// customer yet", and the toolbar save is refused while it is empty.
        /// </summary>
        private string customername = string.Empty;
        private ModeA ControlModeA;
        public ModeB ControlModeB;
        private noStandard NoStandardForm;
        /// <summary>
        /// Defaults to A, and InitCustomer may change it before the first load. LoadProduct filters
        /// on its text, "A" or "B", and SaveA and SaveB write that text with each row.
        /// </summary>
        private WorkModes Mode = WorkModes.A;
        /// <summary>
        /// Created only by InitModeB, so it stays null until mode B has been shown once. It maps a
        /// product number to that product's part table, and LoadCustomer and InitModeB empty it
        /// when the customer's parts are reloaded.
        /// </summary>
        public PartInfo PartCollection;
        /// <summary>
        /// The index in ListViewBJD, not in xTable, of the item this window has painted as
        /// selected, or -1 for none. Highlighting is painted by hand, so this value is how the
        /// handlers know which item to repaint. InitListView resets it to -1 whenever the list is
        /// rebuilt.
        /// </summary>
        private int selectedindex = -1;
        /// <summary>
        /// Holds every quote row for the current customer and mode, whatever the list filter shows.
        /// LoadProduct replaces it, the list shows a filtered view of it, Cale totals all of it,
        /// and SaveA or SaveB writes all of it back.
        /// </summary>
        public DataTable xTable = new DataTable();
        /// <summary>
        /// Holds rows removed from the list so that the Undo drop-down can bring them back. It
        /// stays null until the first InitDeleteTable, which copies xTable's columns in the same
        /// order. Restoring copies values by ordinal and depends on that order.
        /// </summary>
        public DataTable xTableDelete = null;
        private string username = string.Empty;
        /// <summary>
        /// The number of default work parts seeded for a customer that has none yet. A value of 0
        /// seeds nothing.
        /// </summary>
        private int WorkPartNumeric = 0;
        private DeleteCustomer DeleteCustomerForm;
        /// <summary>
        /// Replaced each time the window becomes visible.
        /// </summary>
        private WorkWindowMin MinButton;

        /// <summary>
        /// Raised through OnChangeOption just before the window closes to go on to material
        /// quoting.
        /// </summary>
        public event ChangeOptionEventHandler ChangeOption;

        public QuotedPrice() {
            this.InitializeComponent();
            // This is the only handler attached in the constructor, and it runs each time the
            // window is shown, so the minimise button is rebuilt on every showing. The other
            // handlers are attached in QuotedPrice_Load once the data is in place.
            base.VisibleChanged += new EventHandler(this.QuotedPrice_VisibleChanged);
        }

        /// <summary>
        /// The floating and dialog forms are disposed whether or not disposing is true. Any
        /// exception from the base Dispose is ignored.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // None of these four forms is added to this window's Controls, so they are disposed
            // here by hand. The IsDisposed checks let Dispose run even when one of them was
            // already disposed elsewhere, for example SelectMenu in QuotedPrice_Closing.
            if ((this.SelectMenu != null) && !this.SelectMenu.IsDisposed) {
                this.SelectMenu.Dispose();
            }
            if ((this.CustomerForm != null) && !this.CustomerForm.IsDisposed) {
                this.CustomerForm.Dispose();
            }
            if ((this.SelectForm != null) && !this.SelectForm.IsDisposed) {
                this.SelectForm.Dispose();
            }
            if ((this.DeleteCustomerForm != null) && !this.DeleteCustomerForm.IsDisposed) {
                this.DeleteCustomerForm.Dispose();
            }
            // components owns the ImageList and ToolTip that InitializeComponent created with it.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            try {
                base.Dispose(disposing);
            } catch {
            }
        }

        /// <summary>
        /// Lays out three docked areas: a header image, a strip holding the toolbar, category
        /// filter, close and minimise placeholders and the two large-button panels, and a main area
        /// that fills the rest. The heights add up to the 768-pixel client height. 0x42 (66) plus
        /// 0x47 (71) is 137, which is the main panel's Y of 0x89, and 137 plus its 0x277 (631) is
        /// 768. The filter items follow the order that InitListView maps to indices 0 to 6. The
        /// number column has width 0, which hides it. Only the menu and link handlers are attached
        /// here.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(QuotedPrice));
            this.panelTop = new Panel();
            this.panelTop1 = new Panel();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelClose = new System.Windows.Forms.Label();
            this.SelectType = new ComboBox();
            this.toolBar = new ToolBar();
            this.SaveButton = new ToolBarButton();
            this.DeleteButton = new ToolBarButton();
            this.UndoButton = new ToolBarButton();
            this.UndoMenu = new ContextMenu();
            this.ToolbarImage = new ImageList(this.components);
            this.panelMain = new Panel();
            this.ListViewBJD = new ListView();
            this.ID = new ColumnHeader();
            this.ProductNumber = new ColumnHeader();
            this.ColumnProductName = new ColumnHeader();
            this.ProductJE = new ColumnHeader();
            this.panel3 = new Panel();
            this.labelPrice = new System.Windows.Forms.Label();
            this.labelUnit = new System.Windows.Forms.Label();
            this.labelJE = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.panelMode = new Panel();
            this.toolBarMode = new ToolBar();
            this.toolBarButtonMode = new ToolBarButton();
            this.contextMenuMode = new ContextMenu();
            this.menuItemA = new MenuItem();
            this.menuItemB = new MenuItem();
            this.panel2 = new Panel();
            this.GCJE = new System.Windows.Forms.Label();
            this.GCJE6 = new System.Windows.Forms.Label();
            this.GCJE5 = new System.Windows.Forms.Label();
            this.GCJE4 = new System.Windows.Forms.Label();
            this.GCJE3 = new System.Windows.Forms.Label();
            this.GCJE2 = new System.Windows.Forms.Label();
            this.GCJE1 = new System.Windows.Forms.Label();
            this.labelCustomerName = new System.Windows.Forms.LinkLabel();
            this.labelHX = new System.Windows.Forms.Label();
            this.labelArea = new System.Windows.Forms.Label();
            this.pictureBoxLeft = new PictureBox();
            this.contextMenuCustomer = new ContextMenu();
            this.contextMenuCustomerManage = new ContextMenu();
            this.menuItemAddCustomer = new MenuItem();
            this.menuItemDeleteCustomer = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.menuItemSaveAs = new MenuItem();
            this.toolTip1 = new ToolTip(this.components);
            this.panelMin = new Panel();
            this.panelClose = new Panel();
            this.panelButton1 = new Panel();
            this.panelButton2 = new Panel();
            this.panelButton3 = new Panel();
            this.panelButton4 = new Panel();
            this.panelButton5 = new Panel();
            this.panelButton6 = new Panel();
            this.panelCustomer = new Panel();
            this.panelCustomerManage = new Panel();
            this.panelGoToMaterial = new Panel();
            this.panelTop1.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize) this.pictureBoxLeft).BeginInit();
            base.SuspendLayout();
            this.panelTop.BackgroundImage = (Image) manager.GetObject("panelTop.BackgroundImage");
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(1024, 0x42);
            this.panelTop.TabIndex = 0;
            this.panelTop1.BackgroundImage = (Image) manager.GetObject("panelTop1.BackgroundImage");
            this.panelTop1.Controls.Add(this.panelGoToMaterial);
            this.panelTop1.Controls.Add(this.panelCustomerManage);
            this.panelTop1.Controls.Add(this.panelClose);
            this.panelTop1.Controls.Add(this.panelMin);
            this.panelTop1.Controls.Add(this.labelMin);
            this.panelTop1.Controls.Add(this.labelClose);
            this.panelTop1.Controls.Add(this.SelectType);
            this.panelTop1.Controls.Add(this.toolBar);
            this.panelTop1.Dock = DockStyle.Top;
            this.panelTop1.Location = new Point(0, 0x42);
            this.panelTop1.Name = "panelTop1";
            this.panelTop1.Size = new Size(0x400, 0x47);
            this.panelTop1.TabIndex = 1;
            this.labelMin.BackColor = Color.Transparent;
            this.labelMin.ForeColor = SystemColors.ActiveCaptionText;
            this.labelMin.Location = new Point(0x340, 0x10);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new Size(0x30, 0x10);
            this.labelMin.TabIndex = 12;
            this.labelMin.Text = "最小化";
            this.labelMin.TextAlign = ContentAlignment.MiddleLeft;
            this.labelClose.BackColor = Color.Transparent;
            this.labelClose.ForeColor = SystemColors.ActiveCaptionText;
            this.labelClose.Location = new Point(0x3a0, 0x10);
            this.labelClose.Name = "labelClose";
            this.labelClose.Size = new Size(0x20, 0x10);
            this.labelClose.TabIndex = 11;
            this.labelClose.Text = "关闭";
            this.labelClose.TextAlign = ContentAlignment.MiddleLeft;
            this.SelectType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectType.Items.AddRange(new object[] { "所有", "基础工程", "墙漆工程", "木做工程", "安装工程", "水电工程", "非标工程" });
            this.SelectType.Location = new Point(0x240, 0x30);
            this.SelectType.Name = "SelectType";
            this.SelectType.Size = new Size(0x79, 20);
            this.SelectType.TabIndex = 10;
            this.toolBar.Appearance = ToolBarAppearance.Flat;
            this.toolBar.Buttons.AddRange(new ToolBarButton[] { this.SaveButton, this.DeleteButton, this.UndoButton });
            this.toolBar.Divider = false;
            this.toolBar.Dock = DockStyle.None;
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.ToolbarImage;
            this.toolBar.Location = new Point(0xd8, 0x30);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new Size(0x189, 0x1a);
            this.toolBar.TabIndex = 9;
            this.toolBar.TextAlign = ToolBarTextAlign.Right;
            this.SaveButton.ImageIndex = 0;
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Text = " 保存";
            this.SaveButton.ToolTipText = "保存";
            this.DeleteButton.ImageIndex = 1;
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Text = " 删除";
            this.DeleteButton.ToolTipText = "删除";
            this.UndoButton.DropDownMenu = this.UndoMenu;
            this.UndoButton.ImageIndex = 2;
            this.UndoButton.Name = "UndoButton";
            this.UndoButton.Style = ToolBarButtonStyle.DropDownButton;
            this.UndoButton.Text = "恢复";
            this.UndoButton.ToolTipText = "恢复删除";
            this.ToolbarImage.ImageStream = (ImageListStreamer) manager.GetObject("ToolbarImage.ImageStream");
            this.ToolbarImage.TransparentColor = Color.Transparent;
            this.ToolbarImage.Images.SetKeyName(0, "");
            this.ToolbarImage.Images.SetKeyName(1, "");
            this.ToolbarImage.Images.SetKeyName(2, "");
            this.panelMain.BackgroundImage = (Image) manager.GetObject("panelMain.BackgroundImage");
            this.panelMain.Controls.Add(this.ListViewBJD);
            this.panelMain.Controls.Add(this.panel3);
            this.panelMain.Controls.Add(this.panel2);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0x89);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(0x400, 0x277);
            this.panelMain.TabIndex = 2;
            this.ListViewBJD.BackColor = Color.White;
            this.ListViewBJD.BorderStyle = BorderStyle.None;
            this.ListViewBJD.CheckBoxes = true;
            this.ListViewBJD.Columns.AddRange(new ColumnHeader[] { this.ID, this.ProductNumber, this.ColumnProductName, this.ProductJE });
            this.ListViewBJD.Font = new Font("宋体", 10f);
            this.ListViewBJD.FullRowSelect = true;
            this.ListViewBJD.HeaderStyle = ColumnHeaderStyle.None;
            this.ListViewBJD.Location = new Point(0xde, 6);
            this.ListViewBJD.Name = "ListViewBJD";
            this.ListViewBJD.Size = new Size(470, 0x25a);
            this.ListViewBJD.TabIndex = 4;
            this.ListViewBJD.UseCompatibleStateImageBehavior = false;
            this.ListViewBJD.View = View.Details;
            this.ID.Text = "";
            this.ID.Width = 20;
            this.ProductNumber.Text = "编号";
            this.ProductNumber.Width = 0;
            this.ColumnProductName.Text = "名称";
            this.ColumnProductName.Width = 320;
            this.ProductJE.Text = "金额";
            this.ProductJE.TextAlign = HorizontalAlignment.Right;
            this.ProductJE.Width = 80;
            this.panel3.BackColor = Color.Transparent;
            this.panel3.Controls.Add(this.labelPrice);
            this.panel3.Controls.Add(this.labelUnit);
            this.panel3.Controls.Add(this.labelJE);
            this.panel3.Controls.Add(this.labelType);
            this.panel3.Controls.Add(this.labelName);
            this.panel3.Controls.Add(this.panelMode);
            this.panel3.Controls.Add(this.toolBarMode);
            this.panel3.Dock = DockStyle.Right;
            this.panel3.Location = new Point(0x2b8, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(0x148, 0x277);
            this.panel3.TabIndex = 1;
            this.labelPrice.BackColor = Color.White;
            this.labelPrice.Location = new Point(200, 0x54);
            this.labelPrice.Name = "labelPrice";
            this.labelPrice.Size = new Size(0x30, 0x10);
            this.labelPrice.TabIndex = 7;
            this.labelPrice.TextAlign = ContentAlignment.MiddleCenter;
            this.labelUnit.BackColor = Color.White;
            this.labelUnit.Location = new Point(0x66, 0x54);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new Size(0x2a, 0x10);
            this.labelUnit.TabIndex = 6;
            this.labelUnit.TextAlign = ContentAlignment.MiddleCenter;
            this.labelJE.BackColor = Color.White;
            this.labelJE.Location = new Point(0x68, 110);
            this.labelJE.Name = "labelJE";
            this.labelJE.Size = new Size(80, 0x10);
            this.labelJE.TabIndex = 5;
            this.labelJE.TextAlign = ContentAlignment.MiddleCenter;
            this.labelType.BackColor = Color.White;
            this.labelType.Location = new Point(0x68, 0x3a);
            this.labelType.Name = "labelType";
            this.labelType.Size = new Size(160, 0x10);
            this.labelType.TabIndex = 4;
            this.labelType.TextAlign = ContentAlignment.MiddleCenter;
            this.labelName.BackColor = Color.White;
            this.labelName.Location = new Point(0x68, 0x21);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(160, 0x10);
            this.labelName.TabIndex = 3;
            this.labelName.TextAlign = ContentAlignment.MiddleCenter;
            this.panelMode.BackColor = Color.Transparent;
            this.panelMode.Location = new Point(0x10, 0xd5);
            this.panelMode.Name = "panelMode";
            this.panelMode.Size = new Size(0x120, 0x183);
            this.panelMode.TabIndex = 1;
            this.toolBarMode.Appearance = ToolBarAppearance.Flat;
            this.toolBarMode.Buttons.AddRange(new ToolBarButton[] { this.toolBarButtonMode });
            this.toolBarMode.ButtonSize = new Size(80, 0x16);
            this.toolBarMode.Divider = false;
            this.toolBarMode.Dock = DockStyle.None;
            this.toolBarMode.DropDownArrows = true;
            this.toolBarMode.Font = new Font("宋体", 10f);
            this.toolBarMode.Location = new Point(0x9e, 0xa7);
            this.toolBarMode.Name = "toolBarMode";
            this.toolBarMode.ShowToolTips = true;
            this.toolBarMode.Size = new Size(0x58, 0x1a);
            this.toolBarMode.TabIndex = 0;
            this.toolBarMode.TextAlign = ToolBarTextAlign.Right;
            this.toolBarButtonMode.DropDownMenu = this.contextMenuMode;
            this.toolBarButtonMode.Name = "toolBarButtonMode";
            this.toolBarButtonMode.Pushed = true;
            this.toolBarButtonMode.Style = ToolBarButtonStyle.DropDownButton;
            this.toolBarButtonMode.Text = "A 模式 ";
            this.contextMenuMode.MenuItems.AddRange(new MenuItem[] { this.menuItemA, this.menuItemB });
            this.menuItemA.Index = 0;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemA, true);
            this.menuItemA.OwnerDraw = true;
            this.menuItemA.Text = "A模式 ";
            this.menuItemA.Click += new EventHandler(this.menuItemA_Click);
            this.menuItemB.Index = 1;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemB, true);
            this.menuItemB.OwnerDraw = true;
            this.menuItemB.Text = "B模式 ";
            this.menuItemB.Click += new EventHandler(this.menuItemB_Click);
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.panelCustomer);
            this.panel2.Controls.Add(this.panelButton6);
            this.panel2.Controls.Add(this.panelButton5);
            this.panel2.Controls.Add(this.panelButton4);
            this.panel2.Controls.Add(this.panelButton3);
            this.panel2.Controls.Add(this.panelButton2);
            this.panel2.Controls.Add(this.panelButton1);
            this.panel2.Controls.Add(this.GCJE);
            this.panel2.Controls.Add(this.GCJE6);
            this.panel2.Controls.Add(this.GCJE5);
            this.panel2.Controls.Add(this.GCJE4);
            this.panel2.Controls.Add(this.GCJE3);
            this.panel2.Controls.Add(this.GCJE2);
            this.panel2.Controls.Add(this.GCJE1);
            this.panel2.Controls.Add(this.labelCustomerName);
            this.panel2.Controls.Add(this.labelHX);
            this.panel2.Controls.Add(this.labelArea);
            this.panel2.Controls.Add(this.pictureBoxLeft);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0xd8, 0x277);
            this.panel2.TabIndex = 0;
            this.GCJE.BackColor = Color.White;
            this.GCJE.Font = new Font("宋体", 10f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.GCJE.Location = new Point(0x60, 0x22c);
            this.GCJE.Name = "GCJE";
            this.GCJE.Size = new Size(0x60, 0x10);
            this.GCJE.TabIndex = 11;
            this.GCJE.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE6.BackColor = Color.White;
            this.GCJE6.Font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.GCJE6.Location = new Point(0x70, 0x1da);
            this.GCJE6.Name = "GCJE6";
            this.GCJE6.Size = new Size(0x48, 0x10);
            this.GCJE6.TabIndex = 10;
            this.GCJE6.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE5.BackColor = Color.White;
            this.GCJE5.Font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.GCJE5.Location = new Point(0x70, 0x1b2);
            this.GCJE5.Name = "GCJE5";
            this.GCJE5.Size = new Size(0x48, 0x10);
            this.GCJE5.TabIndex = 9;
            this.GCJE5.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE4.BackColor = Color.White;
            this.GCJE4.Font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.GCJE4.Location = new Point(0x70, 0x18a);
            this.GCJE4.Name = "GCJE4";
            this.GCJE4.Size = new Size(0x48, 0x10);
            this.GCJE4.TabIndex = 8;
            this.GCJE4.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE3.BackColor = Color.White;
            this.GCJE3.Font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.GCJE3.Location = new Point(0x70, 0x162);
            this.GCJE3.Name = "GCJE3";
            this.GCJE3.Size = new Size(0x48, 0x10);
            this.GCJE3.TabIndex = 7;
            this.GCJE3.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE2.BackColor = Color.White;
            this.GCJE2.Font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.GCJE2.Location = new Point(0x70, 0x13a);
            this.GCJE2.Name = "GCJE2";
            this.GCJE2.Size = new Size(0x48, 0x10);
            this.GCJE2.TabIndex = 6;
            this.GCJE2.TextAlign = ContentAlignment.MiddleCenter;
            this.GCJE1.BackColor = Color.White;
            this.GCJE1.Location = new Point(0x70, 0x112);
            this.GCJE1.Name = "GCJE1";
            this.GCJE1.Size = new Size(0x48, 0x10);
            this.GCJE1.TabIndex = 5;
            this.GCJE1.TextAlign = ContentAlignment.MiddleCenter;
            this.labelCustomerName.BackColor = Color.White;
            this.labelCustomerName.LinkBehavior = LinkBehavior.HoverUnderline;
            this.labelCustomerName.Location = new Point(80, 0x58);
            this.labelCustomerName.Name = "labelCustomerName";
            this.labelCustomerName.Size = new Size(0x60, 0x10);
            this.labelCustomerName.TabIndex = 4;
            this.labelCustomerName.TextAlign = ContentAlignment.MiddleCenter;
            this.labelCustomerName.LinkClicked += new LinkLabelLinkClickedEventHandler(this.labelCustomerName_LinkClicked);
            this.labelHX.BackColor = Color.White;
            this.labelHX.Location = new Point(80, 0x76);
            this.labelHX.Name = "labelHX";
            this.labelHX.Size = new Size(0x60, 0x10);
            this.labelHX.TabIndex = 2;
            this.labelHX.TextAlign = ContentAlignment.MiddleCenter;
            this.labelArea.BackColor = Color.White;
            this.labelArea.Location = new Point(80, 150);
            this.labelArea.Name = "labelArea";
            this.labelArea.Size = new Size(0x60, 0x10);
            this.labelArea.TabIndex = 3;
            this.labelArea.TextAlign = ContentAlignment.MiddleCenter;
            this.pictureBoxLeft.BackColor = Color.Transparent;
            this.pictureBoxLeft.Dock = DockStyle.Left;
            this.pictureBoxLeft.Location = new Point(0, 0);
            this.pictureBoxLeft.Name = "pictureBoxLeft";
            this.pictureBoxLeft.Size = new Size(0xd0, 0x277);
            this.pictureBoxLeft.TabIndex = 0;
            this.pictureBoxLeft.TabStop = false;
            this.contextMenuCustomerManage.MenuItems.AddRange(new MenuItem[] { this.menuItemAddCustomer, this.menuItemDeleteCustomer, this.menuItem2, this.menuItemSaveAs });
            this.menuItemAddCustomer.Index = 0;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemAddCustomer, true);
            this.menuItemAddCustomer.OwnerDraw = true;
            this.menuItemAddCustomer.Text = "添加客户";
            this.menuItemAddCustomer.Click += new EventHandler(this.menuItemAddCustomer_Click);
            this.menuItemDeleteCustomer.Index = 1;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemDeleteCustomer, true);
            this.menuItemDeleteCustomer.OwnerDraw = true;
            this.menuItemDeleteCustomer.Text = "删除客户";
            this.menuItemDeleteCustomer.Click += new EventHandler(this.menuItemDeleteCustomer_Click);
            this.menuItem2.Index = 2;
            xpMenuItemExtender.SetNewStyleActive(this.menuItem2, true);
            this.menuItem2.OwnerDraw = true;
            this.menuItem2.Text = "-";
            this.menuItemSaveAs.Index = 3;
            xpMenuItemExtender.SetNewStyleActive(this.menuItemSaveAs, true);
            this.menuItemSaveAs.OwnerDraw = true;
            this.menuItemSaveAs.Text = "客户另存为...";
            this.menuItemSaveAs.Click += new EventHandler(this.menuItemSaveAs_Click);
            this.panelMin.BackColor = Color.Transparent;
            this.panelMin.Location = new Point(0x326, 13);
            this.panelMin.Name = "panelMin";
            this.panelMin.Size = new Size(0x18, 0x18);
            this.panelMin.TabIndex = 13;
            this.panelClose.BackColor = Color.Transparent;
            this.panelClose.Location = new Point(0x383, 14);
            this.panelClose.Name = "panelClose";
            this.panelClose.Size = new Size(0x18, 0x18);
            this.panelClose.TabIndex = 14;
            this.panelButton1.Location = new Point(0x1d, 270);
            this.panelButton1.Name = "panelButton1";
            this.panelButton1.Size = new Size(0x49, 0x18);
            this.panelButton1.TabIndex = 12;
            this.panelButton2.Location = new Point(0x1d, 0x137);
            this.panelButton2.Name = "panelButton2";
            this.panelButton2.Size = new Size(0x49, 0x18);
            this.panelButton2.TabIndex = 13;
            this.panelButton3.Location = new Point(0x1d, 350);
            this.panelButton3.Name = "panelButton3";
            this.panelButton3.Size = new Size(0x49, 0x18);
            this.panelButton3.TabIndex = 14;
            this.panelButton4.Location = new Point(0x1d, 0x187);
            this.panelButton4.Name = "panelButton4";
            this.panelButton4.Size = new Size(0x49, 0x18);
            this.panelButton4.TabIndex = 15;
            this.panelButton5.Location = new Point(0x1d, 0x1af);
            this.panelButton5.Name = "panelButton5";
            this.panelButton5.Size = new Size(0x49, 0x18);
            this.panelButton5.TabIndex = 0x10;
            this.panelButton6.Location = new Point(0x1d, 0x1d7);
            this.panelButton6.Name = "panelButton6";
            this.panelButton6.Size = new Size(0x49, 0x18);
            this.panelButton6.TabIndex = 0x11;
            this.panelCustomer.Location = new Point(80, 0x2b);
            this.panelCustomer.Name = "panelCustomer";
            this.panelCustomer.Size = new Size(0x5d, 0x1a);
            this.panelCustomer.TabIndex = 0x12;
            this.panelCustomerManage.BackColor = Color.Transparent;
            this.panelCustomerManage.Location = new Point(0x3b, 8);
            this.panelCustomerManage.Name = "panelCustomerManage";
            this.panelCustomerManage.Size = new Size(0x67, 0x1f);
            this.panelCustomerManage.TabIndex = 0x13;
            this.panelGoToMaterial.BackColor = Color.Transparent;
            this.panelGoToMaterial.Location = new Point(0xc6, 8);
            this.panelGoToMaterial.Name = "panelGoToMaterial";
            this.panelGoToMaterial.Size = new Size(0x67, 0x1f);
            this.panelGoToMaterial.TabIndex = 20;
            base.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor = Color.FromArgb(0xbb, 0xce, 220);
            base.ClientSize = new Size(0x400, 0x300);
            base.Controls.Add(this.panelMain);
            base.Controls.Add(this.panelTop1);
            base.Controls.Add(this.panelTop);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "QuotedPrice";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "QuotedPrice";
            base.Load += new EventHandler(this.QuotedPrice_Load);
            this.panelTop1.ResumeLayout(false);
            this.panelTop1.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize) this.pictureBoxLeft).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Raised only when there are subscribers.
        /// </summary>
        public void OnChangeOption() {
            if (this.ChangeOption != null) {
                this.ChangeOption(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal. For example,
        /// O'Brien becomes O''Brien. A null value becomes an empty literal. Numeric values are
        /// concatenated elsewhere without passing through here.
        /// </summary>
        private static string SqlText(string value) {
            return (value == null) ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs from LoadCustomer once CustomerName is settled, so each customer that is loaded
        /// gets the default parts the first time. When WorkPartNumeric is 0, no query is run at
        /// all.
        /// </summary>
        private void InitWorkPart() {
            if (this.WorkPartNumeric > 0) {
                // partAmount is an empty placeholder column; only the part names and their order
                // matter here. Parts are seeded only when the customer has none yet.
                string strSql = "select customerPart,'' as partAmount from customerpart where userName='" + SqlText(this.UserName) + "' and customerName='" + SqlText(this.CustomerName) + "' order by partsort";
                // Only the row count of this result is used.
                DataTable table = this.Conn.Customer.ExecuteReDataTableSql(strSql);
                if (table.Rows.Count == 0) {
                    // Data.GetPart supplies the default part names in the order they are inserted.
                    ArrayList part = Data.GetPart();
                    for (int i = 0; i < part.Count; i++) {
                        // Only the first WorkPartNumeric entries of the default part list are
                        // inserted, with a 1-based partSort. For example, WorkPartNumeric 3 and
                        // five default parts give three rows sorted 1, 2, 3.
                        if (i < this.WorkPartNumeric) {
                            strSql = "insert into customerPart (userName,customerName,customerPart,partSort) values ('" + SqlText(this.UserName) + "','" + SqlText(this.CustomerName) + "','" + SqlText(part[i].ToString()) + "'," + Convert.ToString(i + 1) + ")";
                            this.Conn.Customer.ExecuteSql(strSql);
                        }
                    }
                }
                table.Dispose();
            }
        }

        /// <summary>
        /// Fills the placeholder panels with the custom buttons. When IsChangeCustomer is false,
        /// the customer, customer-manage and material buttons are disabled and get no handler. The
        /// six category buttons always share button1_Click.
        /// </summary>
        private void InitButton() {
            // The button texts double as dispatch keys in button1_Click and button3_Click, so a
            // change here must be made there as well.
            MediumButton button = new MediumButton("选择客户");
            if (!this.IsChangeCustomer) {
                button.Enabled = false;
            } else {
                button.Click += new EventHandler(this.button2_Click);
            }
            this.panelCustomer.Controls.Add(button);
            // The close button is wired whatever IsChangeCustomer is set to.
            WorkWindowClose close = new WorkWindowClose();
            close.Click += new EventHandler(this.closeButton_Click);
            this.panelClose.Controls.Add(close);
            this.labelClose.BackColor = Color.Transparent;
            this.labelMin.BackColor = Color.Transparent;
            LargeButton item = new LargeButton("客 户 管 理");
            if (!this.IsChangeCustomer) {
                item.Enabled = false;
            } else {
                item.Click += new EventHandler(this.button3_Click);
            }
            this.panelCustomerManage.Controls.Add(item);
            // Shares button3_Click with the customer-manage button, and button3_Click tells the
            // two apart by their text.
            item = new LargeButton("进入材料报价");
            if (!this.IsChangeCustomer) {
                item.Enabled = false;
            } else {
                item.Click += new EventHandler(this.button3_Click);
            }
            this.panelGoToMaterial.Controls.Add(item);
            SmallButton button1 = new SmallButton("基础工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton1.Controls.Add(button1);
            button1 = new SmallButton("墙漆工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton2.Controls.Add(button1);
            button1 = new SmallButton("木做工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton3.Controls.Add(button1);
            button1 = new SmallButton("安装工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton4.Controls.Add(button1);
            button1 = new SmallButton("水电工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton5.Controls.Add(button1);
            button1 = new SmallButton("非标工程");
            button1.Click += new EventHandler(this.button1_Click);
            this.panelButton6.Controls.Add(button1);
        }

        /// <summary>
        /// Registers the window, reads settings, builds buttons and loads data before any change
        /// handler is attached. This way, setting the combo box index to 0 does not trigger an
        /// early list rebuild.
        /// </summary>
        private void QuotedPrice_Load(object sender, EventArgs e) {
            // Registers the window in the main form's shared list. The close and go-to-material
            // paths remove it again before closing.
            MainForm.Forms.Add(this);
            // WorkPartNumeric comes from the Work section of an INI-format file. If the file is
            // missing, the key is empty, or the text fails to parse, the value stays 0 and
            // InitWorkPart seeds nothing.
            string path = AppDomain.CurrentDomain.BaseDirectory + @"\gcs.dll";
            if (File.Exists(path)) {
                try {
                    IniFile file = new IniFile(path);
                    string text = file.IniReadValue("Work", "WorkPartNumeric");
                    if (text != "") {
                        this.WorkPartNumeric = int.Parse(text);
                    }
                } catch {
                }
            }
            this.InitButton();
            // When the caller has already set CustomerName (and WorkMode), as the main-material
            // screen and the customer demonstration do, the most recent customer is not looked up.
            // When IsChangeCustomer is false, the customer buttons and the mode switch are disabled.
            if (this.IsChangeCustomer && this.CustomerName == string.Empty) {
                this.InitCustomer();
            }
            this.SelectType.SelectedIndex = 0;
            this.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // The order matters here. LoadCustomer may set CustomerName to the first customer if
            // it is still empty. LoadProduct then reads that customer's rows into xTable, and
            // InitListView fills the list from xTable. InitDeleteTable copies xTable's columns, so
            // it must follow LoadProduct.
            this.LoadCustomer();
            this.LoadProduct();
            this.InitListView();
            this.InitDeleteTable();
            this.ListViewBJD.SelectedIndexChanged += new EventHandler(this.ListViewBJD_SelectedIndexChanged);
            this.SelectType.SelectedIndexChanged += new EventHandler(this.SelectType_SelectedIndexChanged);
            this.ListViewBJD.DoubleClick += new EventHandler(this.ListViewBJD_DoubleClick);
            base.Closing += new CancelEventHandler(this.QuotedPrice_Closing);
            base.Activated += new EventHandler(this.QuotedPrice_Activated);
            if (!this.IsChangeCustomer) {
                this.toolBarButtonMode.Enabled = false;
            }
            // Totals are computed before the mode panel is built. In mode B, the panel must exist
            // before SetModeDataB uses ControlModeB.
            this.Cale(string.Empty);
            if (this.WorkMode == WorkModes.A) {
                this.toolBarButtonMode.Text = "A 模式 ";
                this.SetModeDataA();
            } else {
                this.toolBarButtonMode.Text = "B 模式 ";
                this.InitModeB();
                // InitListView has just reset SelectedIndex to -1, so this call does nothing until
                // an item is selected. InitModeB has already created the PartCollection it needs.
                this.SetModeDataB();
            }
            if (this.IsChangeCustomer) {
                // The message names the mode chosen above, which comes from the last saved quote
                // or from the caller.
                base.ShowMessage2("当前是 " + this.WorkMode.ToString() + " 模式");
            }
        }

        private void closeButton_Click(object sender, EventArgs e) {
            if (!this.IsChangeData) {
                // With no unsaved changes, closing asks for confirmation. With unsaved changes,
                // the window closes whichever answer is given; only OK saves first.
                if (DialogResult.OK == MessageBox.Show("您确定要退出《工作通道》吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                    // OK is handed back as the window's dialog result on both closing paths.
                    base.DialogResult = DialogResult.OK;
                    MainForm.Forms.Remove(this);
                    base.Close();
                }
            } else {
                // Only OK leads to a save. Its return value is not used, and the close below
                // follows in every case.
                switch (MessageBox.Show("数据已经改变，你确认要保存吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) {
                    case DialogResult.OK:
                        // Saves with the method for the mode currently shown, because xTable holds
                        // that mode's rows.
                        if (this.WorkMode != WorkModes.A) {
                            this.SaveB();
                        } else {
                            this.SaveA();
                        }
                        break;
                }
                base.DialogResult = DialogResult.OK;
                MainForm.Forms.Remove(this);
                base.Close();
            }
        }

        /// <summary>
        /// The Undo button's own tooltip matches neither branch, so clicking its main part does
        /// nothing. Restoring goes through its drop-down menu, which InitUndoMenu builds.
        /// </summary>
        private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
            DialogResult result;
            string toolTipText = e.Button.ToolTipText;
            // Toolbar buttons are told apart by their tooltip text, so those strings must match
            // the ones set in InitializeComponent.
            if (toolTipText == "删除") {
                // Deletion works on the checked boxes, not on the highlighted selection.
                if (this.ListViewBJD.CheckedItems.Count == 0) {
                    base.ShowMessage("请选择要删除的材料。");
                    return;
                }
                result = MessageBox.Show("你确认要删除所选择的记录吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes) {
                    this.IsChangeData = true;
                    // Removing items shifts list indices, so the painted selection is dropped
                    // first. It is taken again afterwards from whichever item is still selected.
                    this.SelectedIndex = -1;
                    for (int i = 0; i < this.ListViewBJD.CheckedItems.Count; i++) {
                        // MoveToDeleteTable reads the product number from hidden sub-item 1 before the
                        // list item is removed. Once the item is gone, its row can no longer be
                        // found.
                        this.MoveToDeleteTable(this.ListViewBJD.CheckedItems[i].SubItems[1].Text);
                        this.ListViewBJD.CheckedItems[i].Remove();
                        // Removing an item shrinks CheckedItems, so the next checked item moves
                        // into slot i. Stepping i back keeps it from being skipped.
                        i--;
                    }
                    if (this.ListViewBJD.SelectedItems.Count > 0) {
                        this.SelectedIndex = this.ListViewBJD.SelectedItems[0].Index;
                    }
                    // Rebuilt so that the rows just deleted appear as restore entries, each at its
                    // xTableDelete row index.
                    this.InitUndoMenu();
                    // The totals drop by the removed amounts, because those rows are no longer in
                    // xTable.
                    this.Cale(string.Empty);
                }
            } else if (toolTipText == "保存") {
                // An empty CustomerName means no customer is loaded, and there is nothing to save
                // against.
                if (this.CustomerName == string.Empty) {
                    base.ShowMessage("没有客户，不能保存。");
                    return;
                }
                result = MessageBox.Show("你确认要保存当前报价单吗？", "保存", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == DialogResult.OK) {
                    if (this.WorkMode != WorkModes.A) {
                        if (this.SaveB()) {
                            base.ShowMessage("数据保存成功");
                        } else {
                            base.ShowMessage("数据保存失败");
                        }
                    } else if (this.SaveA()) {
                        base.ShowMessage("数据保存成功");
                    } else {
                        base.ShowMessage("数据保存失败");
                    }
                }
            }
        }

        private void button2_Click(object sender, EventArgs e) {
            MediumButton button = (MediumButton) sender;
            // Shows the customer list that LoadCustomer built, directly under the button.
            this.contextMenuCustomer.Show(button, new Point(0, button.Height));
        }

        private void button3_Click(object sender, EventArgs e) {
            LargeButton button = (LargeButton) sender;
            // Both large buttons use this handler and their text picks the action. A null text, or
            // any other text, does nothing.
            string buttonText = button.ButtonText;
            if (buttonText != null) {
                if (!(buttonText == "客 户 管 理")) {
                    if (buttonText == "进入材料报价") {
                        DialogResult result;
                        // With no unsaved changes there is no prompt. With changes, Cancel skips
                        // the save, but the window still closes and the edits are lost.
                        if (this.IsChangeData) {
                            result = MessageBox.Show("数据已经改变，你确认要保存吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (result == DialogResult.OK) {
                                if (this.WorkMode == WorkModes.A) {
                                    this.SaveA();
                                } else {
                                    this.SaveB();
                                }
                            }
                        }
                        // Removed from the shared form list and ChangeOption is raised before
                        // closing, so the listener can open the next screen.
                        MainForm.Forms.Remove(this);
                        this.OnChangeOption();
                        base.Close();
                    }
                } else {
                    // Shows the add, delete and save-as menu directly under the button.
                    this.contextMenuCustomerManage.Show(button, new Point(0, button.Height));
                }
            }
        }

        /// <summary>
        /// Category button handler. Carpentry opens the floating type menu, non-standard opens the
        /// non-standard dialog, and the other four categories open the Select dialog for that
        /// category. In mode B, each path first needs the customer to have at least one work part.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            SmallButton button = (SmallButton) sender;
            string buttonText = button.ButtonText;
            if (buttonText == "木做工程") {
                // In mode B, an item can only be added once the customer has at least one work
                // part.
                if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                    if (this.ControlModeB.CustomerParts == null) {
                        base.ShowMessage("请先选择工程部位。");
                        return;
                    }
                    if (this.ControlModeB.CustomerParts.Rows.Count == 0) {
                        base.ShowMessage("请先选择工程部位。");
                        return;
                    }
                }
                // The floating menu is created once and then reused, so Selected is subscribed
                // only once.
                if (this.SelectMenu == null) {
                    this.SelectMenu = new MuzuoMenu();
                    this.SelectMenu.Selected += new MuzuoMenu.SelectedEventHandler(this.SelectMenu_Selected);
                }
                if (this.ControlModeA != null) {
                    this.ControlModeA.SetFocus(false);
                }
                // Places the carpentry menu just right of its button. Its top is the button's top,
                // minus half the menu height, plus the button height. For example, button Y 350
                // with height 24 and a menu 200 high gives Y 274.
                this.SelectMenu.Location = new Point((this.panelButton3.Location.X + this.panelButton3.Width) + 1, (this.panelButton3.Location.Y - (this.SelectMenu.Height / 2)) + this.panelButton3.Height);
                this.ShowMenu();
                return;
            }
            if (buttonText == "非标工程") {
                if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                    if (this.ControlModeB.CustomerParts == null) {
                        base.ShowMessage("请先选择工程单位。");
                        return;
                    }
                    if (this.ControlModeB.CustomerParts.Rows.Count == 0) {
                        base.ShowMessage("请先选择工程单位。");
                        return;
                    }
                }
                // Any previous dialog is disposed and a fresh one is created, so no earlier input
                // carries over.
                if ((this.NoStandardForm != null) && !this.NoStandardForm.IsDisposed) {
                    this.NoStandardForm.Dispose();
                }
                this.NoStandardForm = new noStandard {
                    UserName = this.UserName
                };
                // Ns_OkClick adds a new row when the dialog reports IsChange as false.
                this.NoStandardForm.OkClick += new noStandard.OkClickHandler(this.Ns_OkClick);
                this.NoStandardForm.ShowDialog();
                return;
            }
            if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                if (this.ControlModeB.CustomerParts == null) {
                    base.ShowMessage("请先选择工程单位。");
                    return;
                }
                if (this.ControlModeB.CustomerParts.Rows.Count == 0) {
                    base.ShowMessage("请先选择工程单位。");
                    return;
                }
            }
            if ((this.SelectForm != null) && !this.SelectForm.IsDisposed) {
                this.SelectForm.Dispose();
            }
            // The dialog gets the category from the button text and this window as ParentWindow.
            // It is modal, so this handler returns only after the dialog closes.
            this.SelectForm = new Select {
                Class = button.ButtonText,
                ParentWindow = this
            };
            this.SelectForm.ShowDialog();
        }

        /// <summary>
        /// The schema is cloned from xTable only the first time. Later calls empty the restore list
        /// and rebuild its menu, which means deleted items cannot be restored after a mode change or
        /// after a change of customer.
        /// </summary>
        private void InitDeleteTable() {
            if (this.xTableDelete == null) {
                this.xTableDelete = new DataTable();
                // Only the column names and types are copied, with no rows, keys or constraints.
                for (int i = 0; i < this.xTable.Columns.Count; i++) {
                    DataColumn column = new DataColumn {
                        ColumnName = this.xTable.Columns[i].ColumnName,
                        DataType = this.xTable.Columns[i].DataType
                    };
                    this.xTableDelete.Columns.Add(column);
                }
            } else {
                // Rows already in the restore list came from the previous customer or mode, so
                // they are dropped.
                this.xTableDelete.Rows.Clear();
                this.InitUndoMenu();
            }
        }

        /// <summary>
        /// Moves the first xTable row with this product number into xTableDelete. Columns are
        /// copied by name and values by ordinal. AcceptChanges then drops the deleted row for good,
        /// so every later xTable row index moves down by one.
        /// </summary>
        private void MoveToDeleteTable(string ProductNumber) {
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                if (this.xTable.Rows[i]["ProductNumber"].ToString() == ProductNumber) {
                    DataRow row = this.xTableDelete.NewRow();
                    for (int j = 0; j < this.xTable.Columns.Count; j++) {
                        row[this.xTable.Columns[j].ColumnName] = this.xTable.Rows[i][j];
                    }
                    this.xTableDelete.Rows.Add(row);
                    this.xTable.Rows[i].Delete();
                    this.IsChangeData = true;
                    break;
                }
            }
            // Runs whether or not a row matched. It also commits every other pending change in
            // xTable, so no row is left in the Deleted state afterwards.
            this.xTable.AcceptChanges();
        }

        public void InitUndoMenu() {
            // Old entries are removed first, and the loop then adds one entry for each
            // xTableDelete row.
            this.UndoMenu.MenuItems.Clear();
            for (int i = 0; i < this.xTableDelete.Rows.Count; i++) {
                // An entry shows only ProductName, so two deleted items with the same name can be
                // told apart only by their position.
                MenuItem item = new MenuItem(this.xTableDelete.Rows[i]["ProductName"].ToString());
                // Each item is added at the position equal to its row index. UndoMenuItem_Click
                // uses item.Index directly as the xTableDelete row index, so the two must stay in
                // step.
                this.UndoMenu.MenuItems.Add(this.UndoMenu.MenuItems.Count, item);
                this.UndoMenu.MenuItems[this.UndoMenu.MenuItems.Count - 1].Click += new EventHandler(this.UndoMenuItem_Click);
            }
        }

        /// <summary>
        /// Returns the xTable index of the first row that is not deleted and has this product
        /// number, or -1 when there is none. The hidden list column (sub-item 1) is the only key
        /// linking list items to rows.
        /// </summary>
        private int GetDataTableIndex(string number) {
            int num = -1;
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                if ((this.xTable.Rows[i].RowState != DataRowState.Deleted) && (this.xTable.Rows[i]["ProductNumber"].ToString() == number)) {
                    num = i;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// Highlighting is painted by hand. The previous item goes back to black on white, and the
        /// new one gets light text on dark blue. The new item's row is then copied into the
        /// right-hand labels and passed to the control for the current mode.
        /// </summary>
        private void ListViewBJD_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.ListViewBJD.SelectedItems.Count > 0) {
                // Applies only when the selection has moved to a different item. The try guards
                // against an old index that no longer exists after the list has changed.
                if ((this.SelectedIndex > -1) && (this.ListViewBJD.SelectedItems[0].Index != this.SelectedIndex)) {
                    try {
                        this.ListViewBJD.Items[this.SelectedIndex].BackColor = Color.White;
                        this.ListViewBJD.Items[this.SelectedIndex].ForeColor = Color.Black;
                        this.ListViewBJD.Items[this.SelectedIndex].Selected = false;
                    } catch {
                    }
                }
            // A failure while filling the labels is swallowed, and whatever was already set stays
            // shown.
            try {
                this.ListViewBJD.SelectedItems[0].BackColor = Color.FromArgb(10, 0x24, 0x6a);
                this.ListViewBJD.SelectedItems[0].ForeColor = Color.FromArgb(0xe4, 0xeb, 0xf1);
                this.SelectedIndex = this.ListViewBJD.SelectedItems[0].Index;
                // Sub-item 1 is the hidden product number, which is the only link back to the
                // xTable row.
                int index = this.GetDataTableIndex(this.ListViewBJD.SelectedItems[0].SubItems[1].Text);
                this.labelName.Text = this.xTable.Rows[index]["ProductName"].ToString();
                // A spec is shown in brackets after the name, just as InitListView shows it in the
                // list.
                if (this.xTable.Rows[index]["ProductSpec"].ToString() != string.Empty) {
                    this.labelName.Text = this.labelName.Text + "(" + this.xTable.Rows[index]["ProductSpec"].ToString() + ")";
                }
                this.labelPrice.Text = this.xTable.Rows[index]["ProductPrice"].ToString();
                this.labelUnit.Text = this.xTable.Rows[index]["ProductUnit"].ToString();
                this.labelType.Text = this.xTable.Rows[index]["ProductClass"].ToString();
                this.labelJE.Text = this.xTable.Rows[index]["ProductJe"].ToString();
                this.toolTip1.SetToolTip(this.labelName, this.labelName.Text);
                // Mode A receives the row's stored quantity. Mode B loads or reuses the row's part
                // table through SetModeDataB.
                if (this.WorkMode == WorkModes.A) {
                    this.SetModeDataA();
                    this.ControlModeA.SetFocus(true, this.xTable.Rows[index]["ProductAmount"].ToString());
                } else {
                    this.SetModeDataB();
                }
            } catch {
            }
                // Non-standard items have no quantity to edit here, so mode A's input loses focus
                // and mode B's grid is emptied. labelType holds the new item's class at this
                // point, because the labels were just filled.
                if (this.labelType.Text == "非标工程") {
                    if (this.WorkMode == WorkModes.A) {
                        this.ControlModeA.SetFocus(false);
                    } else {
                        this.ControlModeB.DataSource = null;
                    }
                }
            } else {
                // Nothing is selected now. The old item is repainted, but SelectedIndex keeps its
                // value, so the next selection still knows which item to repaint.
                if (this.SelectedIndex > -1) {
                    try {
                        this.ListViewBJD.Items[this.SelectedIndex].BackColor = Color.White;
                        this.ListViewBJD.Items[this.SelectedIndex].ForeColor = Color.Black;
                    } catch {
                    }
                }
                // With no item selected, the mode control is cleared.
                if (this.WorkMode == WorkModes.B) {
                    this.ControlModeB.DataSource = null;
                } else {
                    this.ControlModeA.SetFocus(false);
                }
            }
        }

        /// <summary>
        /// Recomputes the grand total and the six category subtotals from every xTable row,
        /// whatever filter the list is showing. A blank or whitespace-only ProductJE counts as 0. A
        /// row whose class matches none of the six names still adds to the grand total.
        /// </summary>
        private void Cale(string Class) {
            double amount = 0.0;
            double total = 0.0;
            double basicTotal = 0.0;
            double wallPaintTotal = 0.0;
            double woodworkTotal = 0.0;
            double installationTotal = 0.0;
            double plumbingTotal = 0.0;
            double nonStandardTotal = 0.0;
            // Matches an empty string or a string made only of whitespace.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\s*$");
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                string input = this.xTable.Rows[i]["ProductJE"].ToString();
                if (regex.IsMatch(input)) {
                    input = "0";
                }
                // Any other text must parse as a double. If it does not, the exception leaves Cale
                // before any label is changed.
                amount = double.Parse(input);
                total += amount;
                // A class that is not one of these six adds only to the grand total.
                switch (this.xTable.Rows[i]["ProductClass"].ToString()) {
                    case "基础工程":
                        basicTotal += amount;
                        break;

                    case "墙漆工程":
                        wallPaintTotal += amount;
                        break;

                    case "木做工程":
                        woodworkTotal += amount;
                        break;

                    case "安装工程":
                        installationTotal += amount;
                        break;

                    case "水电工程":
                        plumbingTotal += amount;
                        break;

                    case "非标工程":
                        nonStandardTotal += amount;
                        break;
                }
            }
            // Example: rows of 120 基础工程, 80 墙漆工程 and a blank amount give GCJE "200", GCJE1 "120",
            // GCJE2 "80", and the other four labels empty.
            this.GCJE.Text = total.ToString();
            // A zero subtotal is shown as an empty label rather than "0". The grand total always
            // shows its number.
            this.GCJE1.Text = (basicTotal.ToString() == "0") ? "" : basicTotal.ToString();
            this.GCJE2.Text = (wallPaintTotal.ToString() == "0") ? "" : wallPaintTotal.ToString();
            this.GCJE3.Text = (woodworkTotal.ToString() == "0") ? "" : woodworkTotal.ToString();
            this.GCJE4.Text = (installationTotal.ToString() == "0") ? "" : installationTotal.ToString();
            this.GCJE5.Text = (plumbingTotal.ToString() == "0") ? "" : plumbingTotal.ToString();
            this.GCJE6.Text = (nonStandardTotal.ToString() == "0") ? "" : nonStandardTotal.ToString();
            // Refreshes the amount label of the selected item, since the row's ProductJe may have
            // just changed.
            if (this.ListViewBJD.SelectedIndices.Count > 0) {
                int index = this.GetDataTableIndex(this.ListViewBJD.SelectedItems[0].SubItems[1].Text);
                this.labelJE.Text = this.xTable.Rows[index]["ProductJe"].ToString();
            }
        }

        private void UndoMenuItem_Click(object sender, EventArgs e) {
            // The menu item's Index is its row index in xTableDelete; InitUndoMenu keeps the two
            // in step.
            MenuItem item = (MenuItem) sender;
            DialogResult result = MessageBox.Show("你确认要恢复此条记录吗？", "恢复删除", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes) {
                this.IsChangeData = true;
                // The restored row is appended to xTable, so it stays after every loaded row until
                // the next LoadProduct sorts them again.
                DataRow row = this.xTable.NewRow();
                for (int i = 0; i < this.xTableDelete.Columns.Count; i++) {
                    // Copies by ordinal. This works because InitDeleteTable built xTableDelete
                    // with xTable's columns in the same order. A later schema change to the
                    // LoadProduct query would need the delete table rebuilt to match.
                    row[i] = this.xTableDelete.Rows[item.Index][i];
                }
                this.xTable.Rows.Add(row);
                this.Cale(this.xTableDelete.Rows[item.Index]["ProductClass"].ToString());
                // Sub-item 0 is empty, 1 holds the hidden product number, 2 the name and 3 the
                // amount. Every lookup from the list depends on this layout.
                ListViewItem item2 = new ListViewItem();
                item2.SubItems.Add(this.xTableDelete.Rows[item.Index]["ProductNumber"].ToString());
                item2.SubItems.Add(this.xTableDelete.Rows[item.Index]["ProductName"].ToString());
                item2.SubItems.Add(this.xTableDelete.Rows[item.Index]["ProductJE"].ToString());
                // The item is appended at the end of the list, which is why the last item is
                // scrolled into view and selected below.
                this.ListViewBJD.Items.Add(item2);
                // Delete followed by AcceptChanges removes the row physically. InitUndoMenu then
                // rebuilds the menu, so each menu item's Index still equals its row index in
                // xTableDelete.
                this.xTableDelete.Rows[item.Index].Delete();
                this.xTableDelete.AcceptChanges();
                this.InitUndoMenu();
                this.ListViewBJD.EnsureVisible(this.ListViewBJD.Items.Count - 1);
                // The restored row was appended, so it lands at the end of the list. The old
                // highlight is cleared by hand before the new last item is selected, because the
                // colours are painted manually.
                if (this.SelectedIndex >= 0) {
                    this.ListViewBJD.Items[this.SelectedIndex].BackColor = Color.White;
                    this.ListViewBJD.Items[this.SelectedIndex].ForeColor = Color.Black;
                    this.ListViewBJD.Items[this.SelectedIndex].Selected = false;
                }
                this.ListViewBJD.Items[this.ListViewBJD.Items.Count - 1].Selected = true;
            }
        }

        public int SelectedIndex {
            get {
                return this.selectedindex;
            }
            set {
                this.selectedindex = value;
            }
        }

        /// <summary>
        /// Used as the subCode or userName value in each query here, so it has to be set before the
        /// window loads.
        /// </summary>
        public string UserName {
            get {
                return this.username;
            }
            set {
                this.username = value;
            }
        }

        /// <summary>
        /// The member name, "A" or "B", is the text stored in the WorkMode column and compared
        /// against it.
        /// </summary>
        public WorkModes WorkMode {
            get {
                return this.Mode;
            }
            set {
                this.Mode = value;
            }
        }

        /// <summary>
        /// Runs when the user picks a filter. It also runs when InitListView changes the index
        /// itself; in that case this call rebuilds the list with the same filter, and then the
        /// outer call rebuilds it again.
        /// </summary>
        private void SelectType_SelectedIndexChanged(object sender, EventArgs e) {
            this.InitListView(this.SelectType.Items[this.SelectType.SelectedIndex].ToString());
        }

        public void InitListView() {
            // Falls back to the unfiltered list when the combo box has no items.
            if ((this.SelectType != null) && (this.SelectType.Items.Count > 0)) {
                this.InitListView(this.SelectType.Items[this.SelectType.SelectedIndex].ToString());
            } else {
                this.InitListView(string.Empty);
            }
        }

        public void InitListView(string Type) {
            this.SelectedIndex = -1;
            // "所有" (all) is turned into the empty filter, which lists every row.
            if (Type == "所有") {
                Type = string.Empty;
            }
            // Keeps the combo box in step when the method is called directly. Setting
            // SelectedIndex to its current value does not raise SelectedIndexChanged, so the call
            // from that handler does not loop.
            switch (Type) {
                case "基础工程":
                    this.SelectType.SelectedIndex = 1;
                    break;

                case "墙漆工程":
                    this.SelectType.SelectedIndex = 2;
                    break;

                case "木做工程":
                    this.SelectType.SelectedIndex = 3;
                    break;

                case "安装工程":
                    this.SelectType.SelectedIndex = 4;
                    break;

                case "水电工程":
                    this.SelectType.SelectedIndex = 5;
                    break;

                case "非标工程":
                    this.SelectType.SelectedIndex = 6;
                    break;

                default:
                    this.SelectType.SelectedIndex = 0;
                    break;
            }
            // Rebuilding the list clears the selection. That is why SelectedIndex is reset to -1
            // and the detail labels are emptied below.
            this.ListViewBJD.Items.Clear();
            // Rows are listed in xTable order, which is LoadProduct's sort followed by any rows
            // appended since.
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                // An empty Type lets every row through. Any other value shows only the rows of
                // that class.
                if ((Type == string.Empty) || (Type == this.xTable.Rows[i]["ProductClass"].ToString())) {
                    ListViewItem item = new ListViewItem();
                    // Sub-item 1 holds the product number in a zero-width column. Every lookup
                    // from a list item back to its xTable row reads it, so its position must not
                    // change.
                    item.SubItems.Add(this.xTable.Rows[i]["ProductNumber"].ToString());
                    if (this.xTable.Rows[i]["ProductSpec"].ToString() == string.Empty) {
                        item.SubItems.Add(this.xTable.Rows[i]["ProductName"].ToString());
                    } else {
                        item.SubItems.Add(this.xTable.Rows[i]["ProductName"].ToString() + "(" + this.xTable.Rows[i]["ProductSpec"].ToString() + ")");
                    }
                    item.SubItems.Add(this.xTable.Rows[i]["ProductJE"].ToString());
                    this.ListViewBJD.Items.Add(item);
                }
            }
            this.labelName.Text = string.Empty;
            this.labelPrice.Text = string.Empty;
            this.labelUnit.Text = string.Empty;
            this.labelType.Text = string.Empty;
            this.labelJE.Text = string.Empty;
        }

        /// <summary>
        /// Setting it reloads nothing. Each caller that changes it follows with LoadCustomer and
        /// LoadProduct.
        /// </summary>
        public string CustomerName {
            get {
                return this.customername;
            }
            set {
                this.customername = value;
            }
        }

        private void CustomerMenuItem_Click(object sender, EventArgs e) {
            MenuItem item = (MenuItem) sender;
            // Picking the customer already shown does nothing, and there is no save prompt.
            if (item.Text != this.CustomerName) {
                if (this.IsChangeData) {
                    // Cancel keeps the current customer. Yes saves and No discards, and in both
                    // cases the switch goes ahead.
                    switch (MessageBox.Show("数据已经改变，你确认要保存吗？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {
                        case DialogResult.Yes:
                            if (this.WorkMode == WorkModes.A) {
                                this.SaveA();
                            } else {
                                this.SaveB();
                            }
                            break;

                        case DialogResult.Cancel:
                            return;
                    }
                }
                // The reload follows the same order as in Load: the customer, then its rows, the
                // list, the restore list and the totals.
                this.CustomerName = item.Text;
                this.LoadCustomer();
                this.LoadProduct();
                this.InitListView();
                this.InitDeleteTable();
                this.Cale(string.Empty);
                // Mode A's input is cleared, because no item is selected after the list is
                // rebuilt.
                if ((this.WorkMode == WorkModes.A) && (this.ControlModeA != null)) {
                    this.ControlModeA.SetFocus(false);
                }
                if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                    // Mode B reloads the new customer's parts. LoadCustomer has already emptied
                    // PartCollection.
                    this.ControlModeB.LoadCustomerPart(this.UserName, this.CustomerName);
                }
            }
        }

        private void InitCustomer() {
            // Takes the newest quote row for this user, skipping the customer named 演示客户, and uses
            // it to pick the starting customer and mode. Any stored mode other than "A"
            // (case-insensitive) means B. With no rows, both keep their defaults.
            string strSql = "select top 1 * from info where subcode='" + SqlText(this.UserName) + "' and customerName<>'演示客户' order by id desc";
            DataTable table = this.Conn.Customer.ExecuteReDataTableSql(strSql);
            if (table.Rows.Count > 0) {
                this.CustomerName = table.Rows[0]["customerName"].ToString();
                // An empty workmode value compares unequal to "A" and so gives B.
                string mode = table.Rows[0]["workmode"].ToString().ToUpper();
                if (mode != null) {
                    if (!(mode == "A")) {
                        this.WorkMode = WorkModes.B;
                    } else {
                        this.WorkMode = WorkModes.A;
                    }
                }
            }
            table.Dispose();
        }

        private void LoadCustomer() {
            // The labels and the menu are emptied first. If CustomerName matches none of the
            // customers, they stay empty and CustomerName keeps its value.
            this.labelCustomerName.Text = string.Empty;
            this.labelHX.Text = string.Empty;
            this.labelArea.Text = string.Empty;
            this.contextMenuCustomer.MenuItems.Clear();
            // The newest subTime comes first. SaveA and SaveB update subTime, so the last customer
            // saved heads the menu.
            string strSql = "select customerName,customerHomeStyle,customerHomeArea  from customer where subCode='" + SqlText(this.UserName) + "' order by subTime desc ";
            DataTable table = this.Conn.Customer.ExecuteReDataTableSql(strSql);
            for (int i = 0; i < table.Rows.Count; i++) {
                MenuItem item = new MenuItem(table.Rows[i]["customerName"].ToString());
                xpMenuItemExtender.SetNewStyleActive(item, true);
                item.OwnerDraw = true;
                item.Click += new EventHandler(this.CustomerMenuItem_Click);
                // Checks the customer already named. When no name is set yet, the first (most
                // recently saved) customer becomes current.
                if (((i == 0) && (this.CustomerName == string.Empty)) || (this.CustomerName == table.Rows[i]["customerName"].ToString())) {
                    item.Checked = true;
                    // CustomerName is rewritten from the menu text. When it was empty, it now
                    // names the first customer.
                    this.CustomerName = item.Text;
                    this.labelCustomerName.Text = item.Text;
                    this.labelHX.Text = table.Rows[i]["customerHomeStyle"].ToString();
                    this.labelArea.Text = table.Rows[i]["customerHomeArea"].ToString();
                } else {
                    item.Checked = false;
                }
                this.contextMenuCustomer.MenuItems.Add(item);
            }
            // Runs after the loop, once CustomerName may have been set to the first customer.
            this.InitWorkPart();
            // Cached part tables belong to the previous customer, so they are dropped.
            if ((this.WorkMode == WorkModes.B) && (this.PartCollection != null)) {
                this.PartCollection.Clear();
            }
            table.Dispose();
        }

        private void LoadProduct() {
            // The grid may still be showing the previous customer's or mode's parts, so it is
            // cleared.
            if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                this.ControlModeB.DataSource = null;
            }
            // Replaces xTable with the rows for this user, customer and current work mode only.
            // ProductJE is worked out in the query as amount × price, so it never comes from a
            // stored column on load. The iif sort key puts every 非标工程 row after the other
            // categories, then sorts by name.
            string cmdText = "select ID,ProductClass,ProductNumber,ProductName,ProductAmount,ProductPrice,ProductAmount*ProductPrice as ProductJE,ProductSpec,ProductModel,ProductUnit,ProductPrice1,memo1,replaceFlag from info where customerName='" + SqlText(this.CustomerName) + "' and subCode='" + SqlText(this.UserName) + "' and WorkMode='" + this.WorkMode.ToString() + "' order by iif(ProductClass<>'非标工程',ProductClass,'重重重重'),ProductName";
            // At this point xTableDelete still holds rows from the old data, so callers run
            // InitDeleteTable afterwards to empty it.
            this.xTable = this.Conn.Customer.ExecuteReDataTableSql(cmdText);
        }

        private void ShowMenu() {
            string text = string.Empty;
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                if (this.xTable.Rows[i]["ProductClass"].ToString() == "木做工程") {
                    // Passes the names of carpentry items already on the quote as one
                    // comma-separated string, with a trailing comma after each name.
                    text = text + this.xTable.Rows[i]["Productname"].ToString() + ",";
                }
            }
            this.SelectMenu.Visible = true;
            this.SelectMenu.SelectedText = text;
            this.SelectMenu.Show();
            // Activate gives the menu the focus. When this window is activated again,
            // QuotedPrice_Activated hides the menu.
            this.SelectMenu.Activate();
        }

        private void QuotedPrice_Closing(object sender, CancelEventArgs e) {
            // Dispose checks IsDisposed before disposing SelectMenu again, so this earlier
            // disposal does not clash with it.
            if (this.SelectMenu != null) {
                this.SelectMenu.Dispose();
            }
        }

        private void SelectMenu_Selected(object sender, string type) {
            if ((this.SelectForm != null) && !this.SelectForm.IsDisposed) {
                this.SelectForm.Dispose();
            }
            // The carpentry type picked in the menu becomes the dialog's Spec, and the Class is
            // fixed to carpentry.
            this.SelectForm = new Select {
                Class = "木做工程",
                Spec = type,
                ParentWindow = this
            };
            this.SelectForm.ShowDialog();
            // Shows the menu again after the selection dialog closes, so another carpentry type
            // can be picked straight away with the list brought up to date.
            this.ShowMenu();
        }

        private void ListViewBJD_DoubleClick(object sender, EventArgs e) {
            // Only non-standard items can be edited this way. labelType holds the class of the
            // selected item.
            if ((this.labelType.Text == "非标工程") && (this.SelectedIndex >= 0)) {
                if ((this.NoStandardForm != null) && !this.NoStandardForm.IsDisposed) {
                    this.NoStandardForm.Dispose();
                }
                this.NoStandardForm = new noStandard();
                // The dialog is filled from the xTable row found through the hidden product
                // number.
                int dataTableIndex = this.GetDataTableIndex(this.ListViewBJD.Items[this.SelectedIndex].SubItems[1].Text);
                this.NoStandardForm.ProductCName = this.xTable.Rows[dataTableIndex]["ProductName"].ToString();
                this.NoStandardForm.ProductNumber = this.xTable.Rows[dataTableIndex]["ProductNumber"].ToString();
                this.NoStandardForm.ProductMemo = this.xTable.Rows[dataTableIndex]["memo1"].ToString();
                this.NoStandardForm.ProductPrice = (double) this.xTable.Rows[dataTableIndex]["ProductPrice"];
                this.NoStandardForm.ProductPrice1 = (double) this.xTable.Rows[dataTableIndex]["ProductPrice1"];
                this.NoStandardForm.ProductUnit = this.xTable.Rows[dataTableIndex]["ProductUnit"].ToString();
                this.NoStandardForm.UserName = this.UserName;
                this.NoStandardForm.DataBind();
                // Ns_OkClick handles the result. When IsChange is true, it updates the selected
                // row instead of adding one.
                this.NoStandardForm.OkClick += new noStandard.OkClickHandler(this.Ns_OkClick);
                this.NoStandardForm.ShowDialog();
            }
        }

        private void ControlModeA_AmountChanged(object sender, double amount) {
            if (this.SelectedIndex >= 0) {
                try {
                    // Reads the selected item, not Items[SelectedIndex]. The two are the same item
                    // whenever the selection handler ran last.
                    string text = this.ListViewBJD.SelectedItems[0].SubItems[1].Text;
                    int dataTableIndex = this.GetDataTableIndex(text);
                    this.xTable.Rows[dataTableIndex]["ProductAmount"] = amount;
                    // Line amount = quantity × unit price. For example, 12.5 × 40 gives 500. The
                    // list cell, the totals and the changed flag are updated together.
                    this.xTable.Rows[dataTableIndex]["ProductJe"] = amount * double.Parse(this.xTable.Rows[dataTableIndex]["ProductPrice"].ToString());
                    // Sub-item 3 is the amount column of the list.
                    this.ListViewBJD.Items[this.SelectedIndex].SubItems[3].Text = this.xTable.Rows[dataTableIndex]["ProductJe"].ToString();
                    this.IsChangeData = true;
                    this.Cale(string.Empty);
                } catch {
                }
            }
        }

        private void ControlModeA_KeyUpDown(object sender, ModeA.Keys key) {
            switch (key) {
                case ModeA.Keys.Up:
                    // Up needs an item above and Down needs one below. Selecting the neighbour
                    // raises SelectedIndexChanged, which repaints it and moves SelectedIndex.
                    if (this.SelectedIndex > 0) {
                        this.ListViewBJD.Items[this.SelectedIndex].BackColor = Color.White;
                        this.ListViewBJD.Items[this.SelectedIndex].ForeColor = Color.Black;
                        this.ListViewBJD.Items[this.SelectedIndex].Selected = false;
                        this.ListViewBJD.Items[this.SelectedIndex - 1].Selected = true;
                        // By now the neighbour's selection handler has moved SelectedIndex, so
                        // this scrolls to the newly selected item.
                        this.ListViewBJD.EnsureVisible(this.SelectedIndex);
                    }
                    break;

                case ModeA.Keys.Down:
                    if ((this.SelectedIndex > -1) && (this.SelectedIndex < (this.ListViewBJD.Items.Count - 1))) {
                        this.ListViewBJD.Items[this.SelectedIndex].BackColor = Color.White;
                        this.ListViewBJD.Items[this.SelectedIndex].ForeColor = Color.Black;
                        this.ListViewBJD.Items[this.SelectedIndex].Selected = false;
                        this.ListViewBJD.Items[this.SelectedIndex + 1].Selected = true;
                        this.ListViewBJD.EnsureVisible(this.SelectedIndex);
                    }
                    break;

                default:
                    break;
            }
        }

        private void menuItemA_Click(object sender, EventArgs e) {
            if (this.WorkMode != WorkModes.A) {
                // Switching mode always clears the changed flag. Unsaved edits that are not saved
                // at this prompt are lost when the other mode's rows are loaded.
                if (this.IsChangeData && (this.CustomerName != string.Empty) && (MessageBox.Show("数据已经改变，你确认要保存数据吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)) {
                    // Uses SaveB because xTable still holds mode B's rows; WorkMode changes only
                    // below.
                    this.SaveB();
                }
                this.IsChangeData = false;
                this.WorkMode = WorkModes.A;
                this.toolBarButtonMode.Text = "A 模式 ";
                if (this.ControlModeA == null) {
                    // The mode A control is created the first time it is needed, and after that it
                    // is only shown again.
                    this.SetModeDataA();
                } else {
                    this.ControlModeA.Visible = true;
                }
                if (this.ControlModeB != null) {
                    this.ControlModeB.Visible = false;
                }
                // Runs after WorkMode has been set, so the query reads the mode A rows.
                this.LoadProduct();
                this.InitListView();
                this.InitDeleteTable();
                this.Cale(string.Empty);
            }
        }

        private void menuItemB_Click(object sender, EventArgs e) {
            if (this.WorkMode != WorkModes.B) {
                if (this.IsChangeData && (this.CustomerName != string.Empty) && (MessageBox.Show("数据已经改变，你确认要保存数据吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)) {
                    // Uses SaveA because xTable still holds mode A's rows at this point.
                    this.SaveA();
                }
                this.IsChangeData = false;
                this.WorkMode = WorkModes.B;
                this.toolBarButtonMode.Text = "B 模式 ";
                // Done before LoadProduct, whose first step clears the grid of the control created
                // or reloaded here.
                this.InitModeB();
                this.LoadProduct();
                this.InitListView();
                this.InitDeleteTable();
                this.Cale(string.Empty);
            }
        }

        /// <summary>
        /// ModeB and its part cache are created only once. Later calls load the current customer's
        /// parts into it again and empty the cache, as the customer or the stored quote may have
        /// changed while mode A was shown. Mode A's control is hidden while B is shown.
        /// </summary>
        private void InitModeB() {
            if (this.ControlModeB == null) {
                if (this.PartCollection == null) {
                    this.PartCollection = new PartInfo();
                    this.PartCollection.DataTableChange += new PartInfo.DataTableChangeEventHandler(this.PartCollection_DataTableChange);
                }
                // The new control starts with this window's user and customer and reads the
                // customer's parts straight away.
                this.ControlModeB = new ModeB {
                    UserName = this.UserName,
                    CustomerName = this.CustomerName,
                    Location = new Point(50, 0)
                };
                this.ControlModeB.LoadCustomerPart(this.UserName, this.CustomerName);
                this.ControlModeB.DataGridChanged += new ModeB.DataGridChangedEventHandler(this.ControlModeB_DataGridChanged);
                this.ControlModeB.ClearData += new ModeB.ClearDataEventHandler(this.ControlModeB_ClearData);
                this.panelMode.Controls.Add(this.ControlModeB);
            } else {
                this.PartCollection.Clear();
                this.ControlModeB.LoadCustomerPart(this.UserName, this.CustomerName);
            }
            this.ControlModeB.Visible = true;
            if (this.ControlModeA != null) {
                this.ControlModeA.Visible = false;
            }
        }

        /// <summary>
        /// Creates mode A's control the first time, wires its quantity edits and up/down keys back
        /// to this window, and hides mode B's control. It loads no data itself; the selection
        /// handler passes the quantity afterwards.
        /// </summary>
        private void SetModeDataA() {
            if (this.ControlModeA == null) {
                this.ControlModeA = new ModeA();
                this.ControlModeA.Location = new Point(30, 30);
                this.ControlModeA.AmountChanged += new ModeA.AmountChangedEventHandler(this.ControlModeA_AmountChanged);
                this.ControlModeA.KeyUpDown += new ModeA.KeyUpDownEventHandler(this.ControlModeA_KeyUpDown);
                this.panelMode.Controls.Add(this.ControlModeA);
            }
            this.ControlModeA.Visible = true;
            if (this.ControlModeB != null) {
                this.ControlModeB.Visible = false;
            }
        }

        private void SetModeDataB() {
            // With no item selected, the grid is left as it is.
            if (this.SelectedIndex != -1) {
                string text = this.ListViewBJD.Items[this.SelectedIndex].SubItems[1].Text;
                // Part quantities are cached per product number in PartCollection. The database is
                // read only the first time an item is selected.
                if (this.PartCollection.Items(text) == null) {
                    DataTable customerPartInfo = Data.GetCustomerPartInfo(this.UserName, this.CustomerName, text);
                    // When the item has no amount in the list, every part quantity (column 1) is
                    // set to 0 before the table is cached and shown.
                    if (this.ListViewBJD.Items[this.SelectedIndex].SubItems[3].Text == string.Empty) {
                        for (int i = 0; i < customerPartInfo.Rows.Count; i++) {
                            customerPartInfo.Rows[i][1] = 0;
                        }
                    }
                    // Cached before being shown. Later selections of the same item show the cached
                    // table, which ControlModeB_DataGridChanged replaces after each grid edit.
                    this.PartCollection.Add(text, customerPartInfo);
                    this.ControlModeB.DataSource = customerPartInfo;
                } else {
                    this.ControlModeB.DataSource = this.PartCollection.Items(text).PartDataTable;
                }
            }
        }

        private void ControlModeB_DataGridChanged(object sender, DataTable dt, double Amount) {
            // Grid edits are applied only while a list item is selected.
            if (this.SelectedIndex > -1) {
                string productnumber = this.ListViewBJD.Items[this.SelectedIndex].SubItems[1].Text;
                Part part = this.PartCollection.Items(productnumber);
                // When there is no cached part table, only the totals are recomputed.
                if (part != null) {
                    // The copy has two columns, part name and then quantity, which SaveB reads by
                    // ordinal.
                    DataTable table = new DataTable();
                    DataColumn column = new DataColumn("customerPart");
                    table.Columns.Add(column);
                    column = new DataColumn("partAmount");
                    table.Columns.Add(column);
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        DataRow row = table.NewRow();
                        for (int j = 0; j < dt.Columns.Count; j++) {
                            // Values are copied by ordinal into those two columns.
                            row[j] = dt.Rows[i][j];
                        }
                        table.Rows.Add(row);
                    }
                    // Stores a fresh two-column copy (part name, quantity) of the grid's data for
                    // this product. The grid's own table is not kept.
                    part.PartDataTable = table;
                    table.Dispose();
                    int dataTableIndex = this.GetDataTableIndex(productnumber);
                    // Amount comes from the grid as the combined quantity. ProductJe = Amount ×
                    // ProductPrice, as in mode A.
                    this.xTable.Rows[dataTableIndex]["ProductAmount"] = Amount;
                    this.xTable.Rows[dataTableIndex]["ProductJe"] = Amount * double.Parse(this.xTable.Rows[dataTableIndex]["ProductPrice"].ToString());
                    this.ListViewBJD.Items[this.SelectedIndex].SubItems[3].Text = this.xTable.Rows[dataTableIndex]["ProductJe"].ToString();
                    this.IsChangeData = true;
                }
                // Runs whether or not a part table was found.
                this.Cale(string.Empty);
            }
        }

        private void labelCustomerName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if ((this.CustomerForm != null) && !this.CustomerForm.IsDisposed) {
                this.CustomerForm.Dispose();
            }
            this.CustomerForm = new CustomerManage {
                UserName = this.UserName,
                CustomerName = this.CustomerName
            };
            DialogResult result = this.CustomerForm.ShowDialog();
            // On OK, only the layout and area labels are refreshed. The customer name and the
            // quote stay as they are.
            if (result == DialogResult.OK) {
                this.labelArea.Text = this.CustomerForm.HomeArea;
                this.labelHX.Text = this.CustomerForm.HomeHX;
            }
        }

        /// <summary>
        /// Public, unlike SaveB. Writes mode A's quote in three steps: it updates the customer's
        /// subTime, deletes the stored A rows, and then inserts each xTable row. It returns false
        /// at the first failed insert and true otherwise.
        /// </summary>
        public bool SaveA() {
            // Touching subTime puts this customer first in LoadCustomer's list, which is ordered
            // by subTime descending.
            string strSql = "update customer set subTime=now() where customerName='" + SqlText(this.CustomerName) + "' and subCode='" + SqlText(this.UserName) + "'";
            this.Conn.Customer.ExecuteSql(strSql);
            // Saving replaces every stored mode-A row for the customer. The existing rows are
            // deleted first, and then each xTable row is inserted again.
            strSql = "delete * from  info where customerName='" + SqlText(this.CustomerName) + "' and subCode='" + SqlText(this.UserName) + "' and WorkMode='A' ";
            this.Conn.Customer.ExecuteSql(strSql);
            string productJe = string.Empty;
            string productAmount = string.Empty;
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                productJe = this.xTable.Rows[i]["productJe"].ToString();
                productAmount = this.xTable.Rows[i]["ProductAmount"].ToString();
                // An empty amount or quantity is written as 0, because the values go into the SQL
                // unquoted.
                if (productJe == string.Empty) {
                    productJe = "0";
                }
                if (productAmount == string.Empty) {
                    productAmount = "0";
                }
                strSql = "insert into info (customerName,subCode,productName,productClass,productNumber,productSpec,productUnit,productAmount,productPrice,productJe,productPrice1,memo1,workMode,replaceFlag) ";
                strSql = strSql + " values ('" + SqlText(this.CustomerName) + "','" + SqlText(this.UserName) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductName"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductClass"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductNumber"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductSpec"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["productUnit"].ToString()) + "',";
                strSql = strSql + productAmount + ",";
                strSql = strSql + this.xTable.Rows[i]["ProductPrice"].ToString() + ",";
                strSql = strSql + productJe + ",";
                strSql = strSql + this.xTable.Rows[i]["ProductPrice1"].ToString() + ",'";
                // The mode text is WorkMode's name, which is "A" when saving from mode A.
                strSql = strSql + SqlText(this.xTable.Rows[i]["Memo1"].ToString()) + "','" + this.WorkMode.ToString() + "',";
                strSql = strSql + this.xTable.Rows[i]["replaceFlag"].ToString() + ")";
                // The first failed insert returns false. By then the old rows are already deleted
                // and the earlier rows already inserted.
                try {
                    this.Conn.Customer.ExecuteSql(strSql);
                } catch {
                    return false;
                }
            }
            // Reached only when every insert has succeeded.
            this.IsChangeData = false;
            return true;
        }

        /// <summary>
        /// Writes mode B's quote. It updates subTime, deletes the stored B rows and the part rows
        /// of rnd-numbered items, and writes the work parts if they changed. Each row is then
        /// inserted together with its part rows. It returns false at the first failed row insert.
        /// </summary>
        private bool SaveB() {
            string strSql = "update customer set subTime=now()  where customerName='" + SqlText(this.CustomerName) + "' and subCode='" + SqlText(this.UserName) + "'";
            this.Conn.Customer.ExecuteSql(strSql);
            strSql = "delete * from  info where customerName='" + SqlText(this.CustomerName) + "' and subCode='" + SqlText(this.UserName) + "' and WorkMode='B'";
            this.Conn.Customer.ExecuteSql(strSql);
            // Removes part rows whose product number starts with "rnd" before the parts are
            // written again below.
            strSql = "delete * from partinfo where subcode='" + SqlText(this.UserName) + "' and customerName='" + SqlText(this.CustomerName) + "' and productNumber like 'rnd%'";
            this.Conn.Customer.ExecuteSql(strSql);
            // Work part changes made through ControlModeB_ClearData are written only once per
            // save, then the flag is cleared.
            if (this.IsChangeWorkPart) {
                this.ControlModeB.SaveWorkPart();
                this.IsChangeWorkPart = false;
            }
            string productJe = string.Empty;
            string productAmount = string.Empty;
            string productNumber = string.Empty;
            // Part rows are rewritten only for non-standard items and for products held in
            // PartCollection.
            for (int i = 0; i < this.xTable.Rows.Count; i++) {
                productJe = this.xTable.Rows[i]["productJe"].ToString();
                productAmount = this.xTable.Rows[i]["ProductAmount"].ToString();
                productNumber = this.xTable.Rows[i]["ProductNumber"].ToString();
                if (productJe == string.Empty) {
                    productJe = "0";
                }
                if (productAmount == string.Empty) {
                    productAmount = "0";
                }
                strSql = "insert into info  (customerName,subCode,productName,productClass,productNumber,productSpec,productUnit,productAmount,productPrice,productJe,workMode,productPrice1,replaceFlag,memo1) ";
                strSql = strSql + " values ('" + SqlText(this.CustomerName) + "','" + SqlText(this.UserName) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductName"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductClass"].ToString()) + "','";
                strSql = strSql + SqlText(productNumber) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["ProductSpec"].ToString()) + "','";
                strSql = strSql + SqlText(this.xTable.Rows[i]["productUnit"].ToString()) + "',";
                strSql = strSql + productAmount + ",";
                strSql = strSql + this.xTable.Rows[i]["ProductPrice"].ToString() + ",";
                strSql = strSql + productJe + ",'" + this.WorkMode.ToString() + "',";
                strSql = strSql + this.xTable.Rows[i]["ProductPrice1"].ToString() + ",";
                strSql = strSql + this.xTable.Rows[i]["replaceFlag"].ToString() + ",'";
                strSql = strSql + SqlText(this.xTable.Rows[i]["Memo1"].ToString()) + "')";
                // As in SaveA, the first failed insert returns false.
                try {
                    this.Conn.Customer.ExecuteSql(strSql);
                } catch {
                    return false;
                }
                // Each non-standard item gets a single part row with the fixed part name 非标项目 and
                // quantity 1.
                if (this.xTable.Rows[i]["ProductClass"].ToString() == "非标工程") {
                    string format = "insert into partinfo (productnumber,workpart,productAmount,subCode,customerName) ";
                    format += " values ('{0}','{1}',{2},'{3}','{4}')";
                    // The columns are product number, work part, quantity 1, user and customer, in
                    // the order of the column list above.
                    strSql = string.Format(format, new object[] { SqlText(this.xTable.Rows[i]["productnumber"].ToString()), "非标项目", 1, SqlText(this.UserName), SqlText(this.CustomerName) });
                    this.Conn.Customer.ExecuteSql(strSql);
                }
                // Part rows are replaced only for products found in PartCollection. Products whose
                // parts were never loaded keep their stored part rows.
                if ((this.PartCollection != null) && (this.xTable.Rows[i]["ProductClass"].ToString() != "非标工程")) {
                    Part part = this.PartCollection.Items(productNumber);
                    if (part != null) {
                        // The product's stored parts are removed first, so after the loop below
                        // exactly the cached rows remain.
                        strSql = "delete * from partinfo where subcode='{0}' and customerName='{1}' and productNumber='{2}'";
                        strSql = string.Format(strSql, SqlText(this.UserName), SqlText(this.CustomerName), SqlText(productNumber));
                        this.Conn.Customer.ExecuteSql(strSql);
                        DataTable partDataTable = part.PartDataTable;
                        if (partDataTable != null) {
                            for (int j = 0; j < partDataTable.Rows.Count; j++) {
                                // A part with no quantity gets no row.
                                if (partDataTable.Rows[j][1].ToString() == string.Empty) {
                                    continue;
                                }
                                strSql = "insert into partinfo (productnumber,workpart,productAmount,subCode,customerName) ";
                                strSql += " values ('{0}','{1}',{2},'{3}','{4}')";
                                // Column 0 is the part name and column 1 its quantity, which is
                                // written without quotes.
                                strSql = string.Format(strSql, new object[] { SqlText(productNumber), SqlText(partDataTable.Rows[j][0].ToString()), partDataTable.Rows[j][1].ToString(), SqlText(this.UserName), SqlText(this.CustomerName) });
                                this.Conn.Customer.ExecuteSql(strSql);
                            }
                            partDataTable.Dispose();
                        }
                    }
                }
            }
            // A failing partinfo statement is not caught here and leaves the method as an
            // exception, without reaching this line.
            this.IsChangeData = false;
            return true;
        }

        private void Ns_OkClick(object sender, bool IsChange) {
            // The dialog that raised the event supplies all the values.
            noStandard standard = (noStandard) sender;
            // When IsChange is false a new item is added; when it is true, the selected item is
            // updated.
            if (!IsChange) {
                DataRow row = this.xTable.NewRow();
                // A new non-standard item gets "rnd" and a GUID as its product number, so it never
                // matches an existing entry and SaveB replaces its part row. Its quantity is fixed
                // at 1, so its line amount equals its price.
                row["ProductNumber"] = "rnd" + Guid.NewGuid().ToString();
                row["ProductName"] = standard.ProductCName;
                row["ProductClass"] = "非标工程";
                row["ProductSpec"] = string.Empty;
                row["ProductUnit"] = standard.ProductUnit;
                row["ProductPrice"] = standard.ProductPrice;
                row["ProductPrice1"] = standard.ProductPrice1;
                row["ProductJe"] = standard.ProductPrice;
                row["ProductAmount"] = 1;
                row["Memo1"] = standard.ProductMemo;
                row["replaceFlag"] = false;
                this.xTable.Rows.Add(row);
                // Switches the list to non-standard items. The new row was appended to xTable, so
                // it is the last one listed, which is why the last item is scrolled into view.
                this.InitListView("非标工程");
                this.Cale(string.Empty);
                this.ListViewBJD.EnsureVisible(this.ListViewBJD.Items.Count - 1);
                standard.ClearContent();
                // InitListView has already set this index, so no change event follows.
                this.SelectType.SelectedIndex = 6;
            } else if (this.ListViewBJD.SelectedIndices.Count > 0) {
                int dataTableIndex = this.GetDataTableIndex(this.ListViewBJD.SelectedItems[0].SubItems[1].Text);
                if ((this.SelectedIndex >= 0) && (dataTableIndex >= 0)) {
                    this.xTable.Rows[dataTableIndex]["ProductName"] = standard.ProductCName;
                    this.xTable.Rows[dataTableIndex]["memo1"] = standard.ProductMemo;
                    this.xTable.Rows[dataTableIndex]["ProductPrice"] = standard.ProductPrice;
                    this.xTable.Rows[dataTableIndex]["ProductPrice1"] = standard.ProductPrice1;
                    this.xTable.Rows[dataTableIndex]["ProductUnit"] = standard.ProductUnit;
                    // Non-standard items always have a quantity of 1, so the amount is the price.
                    this.xTable.Rows[dataTableIndex]["ProductJE"] = standard.ProductPrice * 1;
                    // The index is saved before InitListView resets SelectedIndex to -1.
                    int selectedIndex = this.SelectedIndex;
                    // Rebuilds the list with the current filter so that the new name and amount
                    // show. The order does not change, so the saved index still points at the same
                    // item.
                    this.InitListView();
                    this.Cale(string.Empty);
                    this.ListViewBJD.EnsureVisible(selectedIndex);
                    this.ListViewBJD.Items[selectedIndex].Selected = true;
                    this.SelectType.SelectedIndex = 6;
                }
            }
            // Set on both branches, even when the edit branch found no selected item.
            this.IsChangeData = true;
        }

        /// <summary>
        /// Updates only the row's amount and ProductJe. The list cell and the totals are not
        /// refreshed here.
        /// </summary>
        private void PartCollection_DataTableChange(object sender, string number, double Amount) {
            int dataTableIndex = this.GetDataTableIndex(number);
            this.xTable.Rows[dataTableIndex]["ProductAmount"] = Amount;
            this.xTable.Rows[dataTableIndex]["ProductJe"] = Amount * double.Parse(this.xTable.Rows[dataTableIndex]["ProductPrice"].ToString());
            this.IsChangeData = true;
        }

        /// <summary>
        /// Marks the work parts as changed even when workPart is empty. The removal dialog runs
        /// only for a named part, and afterwards the totals are recomputed and the grid is cleared.
        /// </summary>
        private void ControlModeB_ClearData(object sender, string workPart) {
            this.IsChangeWorkPart = true;
            if (workPart != string.Empty) {
                this.IsChangeData = true;
                // The removal dialog gets this window as TopForm and the name of the part to
                // remove.
                ClearData data = new ClearData {
                    TopForm = this,
                    RemovePart = workPart
                };
                data.ShowDialog();
                data.Dispose();
                this.Cale(string.Empty);
                // Brings this window forward again after the dialog closes.
                base.Activate();
                this.ControlModeB.DataSource = null;
            }
        }

        private void menuItemAddCustomer_Click(object sender, EventArgs e) {
            if ((this.CustomerForm != null) && !this.CustomerForm.IsDisposed) {
                this.CustomerForm.Dispose();
            }
            // Opened without a customer name, unlike labelCustomerName_LinkClicked.
            this.CustomerForm = new CustomerManage {
                UserName = this.UserName
            };
            DialogResult result = this.CustomerForm.ShowDialog();
            if (result == DialogResult.OK) {
                // A different name means a new customer was added, so its data is loaded. The same
                // name means only the customer list is refreshed.
                if (this.CustomerName != this.CustomerForm.CustomerName) {
                    // The reload follows the same order as a customer switch from the menu.
                    this.CustomerName = this.CustomerForm.CustomerName;
                    this.LoadCustomer();
                    this.LoadProduct();
                    this.InitListView();
                    this.InitDeleteTable();
                    this.Cale(string.Empty);
                    if ((this.WorkMode == WorkModes.A) && (this.ControlModeA != null)) {
                        this.ControlModeA.SetFocus(false);
                    }
                    if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                        this.ControlModeB.LoadCustomerPart(this.UserName, this.CustomerName);
                    }
                } else {
                    this.LoadCustomer();
                }
            }
        }

        private void menuItemDeleteCustomer_Click(object sender, EventArgs e) {
            if ((this.DeleteCustomerForm != null) && !this.DeleteCustomerForm.IsDisposed) {
                this.DeleteCustomerForm.Dispose();
            }
            this.DeleteCustomerForm = new DeleteCustomer();
            this.DeleteCustomerForm.UserName = this.UserName;
            // The dialog gets the current customer and reports through IsIncludeCustomer whether
            // that customer was among those removed.
            this.DeleteCustomerForm.CustomerName = this.CustomerName;
            DialogResult result = this.DeleteCustomerForm.ShowDialog();
            if (result == DialogResult.OK) {
                // The current customer was removed. Clearing the name lets LoadCustomer pick the
                // first remaining customer.
                if (this.DeleteCustomerForm.IsIncludeCustomer) {
                    this.CustomerName = string.Empty;
                    this.LoadCustomer();
                    this.LoadProduct();
                    this.InitListView();
                    this.InitDeleteTable();
                    this.Cale(string.Empty);
                    if (this.WorkMode == WorkModes.A) {
                        this.toolBarButtonMode.Text = "A 模式";
                        // The mode control is prepared again for the new customer. In mode B,
                        // InitModeB reloads its parts, and SetModeDataB finds no selection after
                        // InitListView, so it leaves the grid alone.
                        this.SetModeDataA();
                    } else {
                        this.toolBarButtonMode.Text = "B 模式";
                        this.InitModeB();
                        this.SetModeDataB();
                    }
                } else {
                    // The current customer stays, and only the customer menu is rebuilt.
                    this.LoadCustomer();
                }
            }
        }

        /// <summary>
        /// Hides the floating carpentry menu whenever this window regains focus.
        /// </summary>
        private void QuotedPrice_Activated(object sender, EventArgs e) {
            if (this.SelectMenu != null) {
                this.SelectMenu.Visible = false;
            }
        }

        /// <summary>
        /// A new minimise button is created each time the window becomes visible, and the previous
        /// one is disposed.
        /// </summary>
        private void QuotedPrice_VisibleChanged(object sender, EventArgs e) {
            if (base.Visible) {
                if ((this.MinButton != null) && !this.MinButton.IsDisposed) {
                    this.MinButton.Dispose();
                }
                this.MinButton = new WorkWindowMin();
                this.MinButton.Click += new EventHandler(this.MinButton_Click);
                // Added to the panelMin placeholder set up in InitializeComponent.
                this.panelMin.Controls.Add(this.MinButton);
            }
        }

        private void MinButton_Click(object sender, EventArgs e) {
            // The form's name tells the main form which window to restore later.
            MainForm.ActiveFormName = base.Name;
            MainForm.Min();
        }

        private void menuItemSaveAs_Click(object sender, EventArgs e) {
            // The dialog gets the current customer. On OK, the new name it reports becomes the
            // current customer.
            CustomerSaveAs saveAs = new CustomerSaveAs {
                UserName = this.UserName,
                CustomerName = this.CustomerName
            };
            DialogResult result = saveAs.ShowDialog();
            if (result == DialogResult.OK) {
                this.CustomerName = saveAs.NewCustomerName;
                // The reload follows the same order as a customer switch, with the new customer's
                // rows read from the database.
                this.LoadCustomer();
                this.LoadProduct();
                this.InitListView();
                this.InitDeleteTable();
                this.Cale(string.Empty);
                if ((this.WorkMode == WorkModes.A) && (this.ControlModeA != null)) {
                    this.ControlModeA.SetFocus(false);
                }
                if ((this.WorkMode == WorkModes.B) && (this.ControlModeB != null)) {
                    this.ControlModeB.LoadCustomerPart(this.UserName, this.CustomerName);
                }
            }
            // Disposed whatever the dialog returned, because it is a local form not kept in a
            // field.
            saveAs.Dispose();
        }

        /// <summary>
        /// Handler type for ChangeOption.
        /// </summary>
        public delegate void ChangeOptionEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The member names are written as text into the WorkMode column and compared against it,
        /// so renaming a member would stop stored rows from matching.
        /// </summary>
        public enum WorkModes {
            A,
            B
        }
    }
}
