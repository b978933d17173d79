/*
 * Lets a designer pick furniture for one customer's quote and keeps each category's running total.
 * Categories come from resourceType and fill the left list; selecting one opens either its card
 * gallery or, when a card is already saved for the current part, that card's items. Choosing an
 * item writes resourceJJMain, and its sub-items, chosen through SubPage2 and the SubMessage view,
 * are written to resourceJJ. After every write, CaleHouse recomputes the totals. State shared
 * across handlers: listBoxMaterialType.Tag holds the highlighted category index, CardsMenu.Text
 * the open card, and IsInSubMessage which view paging and Back act on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using BELRIZO;
using System.IO;

namespace ZaldeBex.houseMeterial
{
	/// <summary>
	/// Summary description for HouseCustomerMaterial.
	/// </summary>
	public class HouseCustomerMaterial : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Panel panelItem;
        /// <summary>
        /// Item grid for the open card; LoadMaterialImage disposes and rebuilds it on every call,
        /// so handlers must read it only after that call.
        /// </summary>
        private MaterialItemList materialImageList;
        /// <summary>
        /// Sub-item view, created on the first part picked in SubPage2 and reused after that; its
        /// Amount, CardName and HouseName feed the resourceJJ writes.
        /// </summary>
        private SubMessage materialImageListSubMessage;
        private System.Windows.Forms.ListView listImageCards;
        private System.Windows.Forms.Panel panelImage;
        /// <summary>
        /// Back button, created once in Load; it is hidden until an item list or the sub-item view
        /// is shown.
        /// </summary>
        private Interop.Library.Button pictureBack;
        private System.Windows.Forms.Label labelInfo;
        /// <summary>
        /// Page bar, created by the first materialImageList_Completed; Toolbar_PageChanged sends
        /// its page to whichever list IsInSubMessage selects.
        /// </summary>
        private PageChangeToolBar Toolbar;
        private System.Windows.Forms.Panel panelContextMenu;
        /// <summary>
        /// Card menu; its Text is the card that the item list, the saves and SubPageForm2 all use.
        /// </summary>
        private ContextMenu CardsMenu;
        private System.Windows.Forms.Panel panelToolBar;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label labelCustomer;
        private System.Windows.Forms.ImageList imageListItem;
        private System.Windows.Forms.ListView listBoxMaterialType;
        /// <summary>
        /// Category rows keep the type number in sub-item 1, the name in 2 and the total in 3; the
        /// ID and number columns have width 0, so only name and total are visible.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnID;
        private System.Windows.Forms.ColumnHeader columnNumber;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnZJE;
        private System.Windows.Forms.Label labelZJE;
        private ZaldeBex.houseMeterial.SubPage1 SubPageForm1;
        private ZaldeBex.houseMeterial.SubPage2 SubPageForm2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelClose;
        private System.Windows.Forms.Label labelClose;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Panel panelMin;
        private BELRIZO.Button.WorkWindowMin MinButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Backing field for CustomerName; every quote query filters on it as customerName.
        /// </summary>
        private string m_CustomerName = string.Empty;
        private string m_UserName = string.Empty;
        /// <summary>
        /// Two sources are used: HouseMaterial for the catalog tables (resourceType, resource,
        /// cards) and Customer for the quote tables (resourceJJMain, resourceJJ).
        /// </summary>
        Interop.Runtime.SqlConnection oConn = new Interop.Runtime.SqlConnection();
        /// <summary>
        /// Stays false until Load has created SubPageForm1, so list and visibility events raised
        /// during setup do nothing.
        /// </summary>
        bool IsFinish = false;
        /// <summary>
        /// Card last opened by LoadMaterialImage; Back from the sub-item view reopens it.
        /// </summary>
        private string SelectCardName = string.Empty;
        private string TypeName = string.Empty;
        /// <summary>
        /// True while the sub-item view is shown; it decides how paging, Back, minimizing and
        /// LoadSubForm1 behave.
        /// </summary>
        private bool IsInSubMessage = false;
        private System.Data.DataTable CustomerMaterialTable = new DataTable();
        /// <summary>
        /// Part that SubPageForm1 showed when the sub-item view was opened; Back restores it.
        /// </summary>
        private string CurrPartName = string.Empty;

        public HouseCustomerMaterial()
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
            // The handler does nothing until IsFinish is set, so it acts only on showings after
            // Load's setup.
            this.VisibleChanged += new EventHandler(HouseCustomerMaterial_VisibleChanged);
        }

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HouseCustomerMaterial));
            this.imageListItem = new System.Windows.Forms.ImageList(this.components);
            this.panelItem = new System.Windows.Forms.Panel();
            this.panelImage = new System.Windows.Forms.Panel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.listImageCards = new System.Windows.Forms.ListView();
            this.panelContextMenu = new System.Windows.Forms.Panel();
            this.panelToolBar = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.labelCustomer = new System.Windows.Forms.Label();
            this.listBoxMaterialType = new System.Windows.Forms.ListView();
            this.columnID = new System.Windows.Forms.ColumnHeader();
            this.columnNumber = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnZJE = new System.Windows.Forms.ColumnHeader();
            this.labelZJE = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelClose = new System.Windows.Forms.Panel();
            this.labelClose = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.panelMin = new System.Windows.Forms.Panel();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListItem
            // 
            this.imageListItem.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListItem.ImageStream")));
            this.imageListItem.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListItem.Images.SetKeyName(0, "");
            // 
            // panelItem
            // 
            this.panelItem.BackColor = System.Drawing.Color.Transparent;
            this.panelItem.Location = new System.Drawing.Point(44, 380);
            this.panelItem.Name = "panelItem";
            this.panelItem.Size = new System.Drawing.Size(204, 332);
            this.panelItem.TabIndex = 36;
            // 
            // panelImage
            // 
            this.panelImage.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelImage.Location = new System.Drawing.Point(280, 96);
            this.panelImage.Name = "panelImage";
            this.panelImage.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.panelImage.Size = new System.Drawing.Size(728, 624);
            this.panelImage.TabIndex = 37;
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(0, 0);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(100, 23);
            this.labelInfo.TabIndex = 0;
            // 
            // listImageCards
            // 
            this.listImageCards.Location = new System.Drawing.Point(0, 0);
            this.listImageCards.Name = "listImageCards";
            this.listImageCards.Size = new System.Drawing.Size(121, 97);
            this.listImageCards.TabIndex = 0;
            this.listImageCards.UseCompatibleStateImageBehavior = false;
            // 
            // panelContextMenu
            // 
            this.panelContextMenu.BackColor = System.Drawing.Color.Transparent;
            this.panelContextMenu.Location = new System.Drawing.Point(400, 64);
            this.panelContextMenu.Name = "panelContextMenu";
            this.panelContextMenu.Size = new System.Drawing.Size(136, 24);
            this.panelContextMenu.TabIndex = 39;
            this.panelContextMenu.Visible = false;
            // 
            // panelToolBar
            // 
            this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
            this.panelToolBar.Location = new System.Drawing.Point(544, 62);
            this.panelToolBar.Name = "panelToolBar";
            this.panelToolBar.Size = new System.Drawing.Size(352, 28);
            this.panelToolBar.TabIndex = 40;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Controls.Add(this.labelCustomer);
            this.panel4.Location = new System.Drawing.Point(264, 64);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(136, 24);
            this.panel4.TabIndex = 43;
            // 
            // labelCustomer
            // 
            this.labelCustomer.BackColor = System.Drawing.Color.White;
            this.labelCustomer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelCustomer.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.labelCustomer.Location = new System.Drawing.Point(51, 2);
            this.labelCustomer.Name = "labelCustomer";
            this.labelCustomer.Size = new System.Drawing.Size(77, 20);
            this.labelCustomer.TabIndex = 14;
            this.labelCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // listBoxMaterialType
            // 
            this.listBoxMaterialType.BackColor = System.Drawing.Color.White;
            this.listBoxMaterialType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnID,
            this.columnNumber,
            this.columnName,
            this.columnZJE});
            this.listBoxMaterialType.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listBoxMaterialType.FullRowSelect = true;
            this.listBoxMaterialType.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listBoxMaterialType.Location = new System.Drawing.Point(48, 104);
            this.listBoxMaterialType.Name = "listBoxMaterialType";
            this.listBoxMaterialType.Size = new System.Drawing.Size(192, 224);
            this.listBoxMaterialType.TabIndex = 44;
            this.listBoxMaterialType.UseCompatibleStateImageBehavior = false;
            this.listBoxMaterialType.View = System.Windows.Forms.View.Details;
            // 
            // columnID
            // 
            this.columnID.Width = 0;
            // 
            // columnNumber
            // 
            this.columnNumber.Width = 0;
            // 
            // columnName
            // 
            this.columnName.Width = 106;
            // 
            // columnZJE
            // 
            this.columnZJE.Width = 50;
            // 
            // labelZJE
            // 
            this.labelZJE.BackColor = System.Drawing.Color.Transparent;
            this.labelZJE.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelZJE.Location = new System.Drawing.Point(137, 342);
            this.labelZJE.Name = "labelZJE";
            this.labelZJE.Size = new System.Drawing.Size(96, 16);
            this.labelZJE.TabIndex = 45;
            this.labelZJE.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.SystemColors.Desktop;
            this.label1.Location = new System.Drawing.Point(115, 77);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 14);
            this.label1.TabIndex = 55;
            this.label1.Text = "家居类别";
            // 
            // panelClose
            // 
            this.panelClose.BackColor = System.Drawing.Color.Transparent;
            this.panelClose.Location = new System.Drawing.Point(908, 17);
            this.panelClose.Name = "panelClose";
            this.panelClose.Size = new System.Drawing.Size(24, 24);
            this.panelClose.TabIndex = 59;
            // 
            // labelClose
            // 
            this.labelClose.BackColor = System.Drawing.Color.Transparent;
            this.labelClose.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelClose.Location = new System.Drawing.Point(937, 19);
            this.labelClose.Name = "labelClose";
            this.labelClose.Size = new System.Drawing.Size(32, 16);
            this.labelClose.TabIndex = 56;
            this.labelClose.Text = "关闭";
            this.labelClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMin
            // 
            this.labelMin.BackColor = System.Drawing.Color.Transparent;
            this.labelMin.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelMin.Location = new System.Drawing.Point(841, 19);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(48, 16);
            this.labelMin.TabIndex = 57;
            this.labelMin.Text = "最小化";
            this.labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelMin
            // 
            this.panelMin.BackColor = System.Drawing.Color.Transparent;
            this.panelMin.Location = new System.Drawing.Point(815, 16);
            this.panelMin.Name = "panelMin";
            this.panelMin.Size = new System.Drawing.Size(24, 24);
            this.panelMin.TabIndex = 58;
            // 
            // HouseCustomerMaterial
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.panelClose);
            this.Controls.Add(this.labelClose);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.panelMin);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelZJE);
            this.Controls.Add(this.listBoxMaterialType);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panelToolBar);
            this.Controls.Add(this.panelContextMenu);
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.panelItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HouseCustomerMaterial";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.HouseCustomerMaterial_Load);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// 家居报价时的客户名称
        /// </summary>
        public string CustomerName
        {
            // Setting the name also updates the header label. Set it and UserName before the form
            // loads, since Load's first CaleHouse filters on both.
            set
            {
                m_CustomerName = value;
                this.labelCustomer.Text = CustomerName;
            }
            get
            {
                return m_CustomerName;
            }

        }
        /// <summary>
        /// 家居报价时的设计师名称
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            // Stored in the quote tables as subCode, alongside customerName.
            set
            {
                m_UserName = value;
            }
        }

        private void HouseCustomerMaterial_Load(object sender, System.EventArgs e)
        {
            // Registers the form with MainForm.Forms; the close button removes it again.
            MainForm.Forms.Add(this);
            // The Back button is created once; LoadMaterialImage adds it to the form and shows it.
            if (pictureBack == null)
            {
                pictureBack = new Interop.Library.Button(Interop.Library.Button.ButtonStyles.Back);
                pictureBack.Text = "返回";
                pictureBack.BackColor = System.Drawing.Color.FromArgb(188, 206, 218);
                pictureBack.Click += new EventHandler(pictureBack_Click);
                pictureBack.Visible = false;
                pictureBack.Location = new Point(930, 64);
            }


            CardsMenu = new ContextMenu();
            CardsMenu.MenuClick += new ContextMenu.MenuClickEventHandler(CardsMenu_MenuClick);
            this.panelContextMenu.Controls.Add(CardsMenu);
            // Closing disposes the form, so a closed form cannot be shown again.
            Closed += new EventHandler(HouseCustomerMaterial_Closed);
            listBoxMaterialType.SelectedIndexChanged += new System.EventHandler(listBoxMaterialType_SelectedIndexChanged);
            // Double-click, not selection, opens a card's items; the handler's name says
            // otherwise.
            listImageCards.DoubleClick += new EventHandler(listImageCards_SelectedIndexChanged);
            listImageCards.Dock = DockStyle.Fill;
            listImageCards.BorderStyle = BorderStyle.None;

            // Categories must be listed before item 0 is selected below.
            LoadMaterialType();
            SubPageForm1 = new ZaldeBex.houseMeterial.SubPage1();
            SubPageForm1.WorkPartSelectedIndexChange += new SubPage1.WorkPartSelectedIndexChangeEventHandler(SubPageForm1_WorkPartSelectedIndexChange);

            // Set only after SubPageForm1 exists, because the list handlers guarded by IsFinish
            // call into it; selecting item 0 below can then load the first category.
            IsFinish = true;
            if (listBoxMaterialType.Items.Count > 0)
            {
                listBoxMaterialType.Items[0].Selected = true;
                // Tag records the highlighted index. The blue/white colors are set by hand and
                // repainted on Leave and when the selection clears, so the category stays marked
                // after focus leaves the list.
                listBoxMaterialType.Tag = 0;

                listBoxMaterialType.Items[0].BackColor = Color.Blue;
                listBoxMaterialType.Items[0].ForeColor = Color.White;
                listBoxMaterialType.Leave +=new EventHandler(listBoxMaterialType_Leave);
            }

            // SubPageForm1 goes into the left panel; SubPageForm2 is later added to the same
            // panel, and the two take turns being visible.
            panelItem.Controls.Add(SubPageForm1);

            BELRIZO.Button.WorkWindowClose CloseButton = new BELRIZO.Button.WorkWindowClose();
            CloseButton.Click += new EventHandler(closeButton_Click);
            panelClose.Controls.Add(CloseButton);

            labelClose.BackColor = Color.Transparent;
            labelMin.BackColor = Color.Transparent;


            // Fills each category's total and the grand total for this customer and designer.
            CaleHouse();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            MainForm.Forms.Remove(this);
            // Close raises Closed, whose handler disposes the form.
            this.Close();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so a value stays inside its SQL literal, e.g. it's becomes
            // it''s; null gives an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Sums resourceJE per type number for this customer and designer and writes each sum into
        /// the matching category's total column. Example: rows (A,120) and (B,30.5) with categories
        /// A, B and C give A 120, B 30.5, C blank, and 150.5 in labelZJE.
        /// </summary>
        private void CaleHouse()
        {
            double ALLJE = 0;
            string sqlstr = "select sum(resourceJE) as resourceJE1,resourcenumber from resourceJJ where customerName='" + SqlText(CustomerName) + "' and subcode='" + SqlText(UserName) + "' group by resourcenumber";
            DataTable TempTable = this.oConn.Customer.ExecuteReDataTableSql(sqlstr);
            for (int i = 0; i < listBoxMaterialType.Items.Count; i++)
            {
                // Clears every total first, so a category with no rows left shows blank instead of
                // a stale sum.
                listBoxMaterialType.Items[i].SubItems[3].Text = string.Empty;
            }
            for (int i = 0; i < listBoxMaterialType.Items.Count; i++)
            {
                for (int k = 0; k < TempTable.Rows.Count; k++)
                {
                    if (TempTable.Rows[k]["resourcenumber"].ToString() == listBoxMaterialType.Items[i].SubItems[1].Text)
                    {
                        listBoxMaterialType.Items[i].SubItems[3].Text = TempTable.Rows[k]["resourceJE1"].ToString();
                        // A sum rejected by Interop.Runtime.String.IsNumeric is displayed but left
                        // out of the grand total.
                        if (Interop.Runtime.String.IsNumeric(TempTable.Rows[k]["resourceJE1"].ToString()))
                        {
                            ALLJE += double.Parse(TempTable.Rows[k]["resourceJE1"].ToString());
                        }
                        // Type numbers are grouped, so the first match is the only one.
                        break;
                    }
                }
            }
            this.labelZJE.Text = ALLJE.ToString();
        }

        private void LoadMaterialType()
        {
            // Categories are sorted by name; the row order becomes the item index that Tag stores.
            string sqlstr = "select typeNumber,typeName from resourceType where [type]='家居' order by typename";
            DataTable TempTable = oConn.HouseMaterial.ExecuteReDataTableSql(sqlstr);
            for (int i = 0; i < TempTable.Rows.Count; i++)
            {
                // Item text stays empty for the hidden ID column; sub-items 1–3 hold number, name
                // and a blank total that CaleHouse fills.
                ListViewItem item = new ListViewItem();
                item.SubItems.Add(TempTable.Rows[i]["typeNumber"].ToString());
                item.SubItems.Add(TempTable.Rows[i]["typeName"].ToString());
                item.SubItems.Add(string.Empty);
                listBoxMaterialType.Items.Add(item);
            }
            TempTable.Dispose();
        }

        /// <summary>
        /// Switches the right panel back to the card gallery for a category. It lists each card
        /// that has resources of this type and matches a '家居' card row, with that card's stored
        /// image, and fills CardsMenu with the same card names.
        /// </summary>
        private void LoadCards(string MaterialType)
        {
            labelInfo.Text = string.Empty;
            panelImage.Controls.Clear();
            panelImage.Controls.Add(listImageCards);
            CardsMenu.Clear();
            // The menu is hidden in gallery mode; LoadMaterialImage shows it again once a card is
            // opened.
            CardsMenu.Visible = false;
            listImageCards.Items.Clear();
            // The gallery's Tag keeps the type number for double-click and menu-click handlers.
            listImageCards.Tag = MaterialType;
            if (Toolbar != null)
                Toolbar.Visible = false;
            string sqlstr = "select classCards,cardsimage from (";
            sqlstr += "select classCards from resource  where typenumber='{0}' group by classcards";
            sqlstr += ") a inner join cards on a.classCards = cards.cardsName  where cards.cardsType='家居' and typenumber='{1}'";
            sqlstr = string.Format(sqlstr, SqlText(MaterialType), SqlText(MaterialType));
            ImageList LargeImages = new ImageList();
            LargeImages.ImageSize = new Size(180, 90);
            // The previous image list is disposed before the new one replaces it.
            if (listImageCards.LargeImageList != null)
                listImageCards.LargeImageList.Dispose();
            listImageCards.LargeImageList = LargeImages;

            DataTable TempTable = oConn.HouseMaterial.ExecuteReDataTableSql(sqlstr);
            for (int i = 0; i < TempTable.Rows.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.SubItems.Add(TempTable.Rows[i]["classCards"].ToString());
                // Menu entries and gallery items are added in the same row order.
                CardsMenu.Add(TempTable.Rows[i]["classCards"].ToString());

                byte[] byteimage = (byte[])TempTable.Rows[i]["cardsimage"];
                MemoryStream stream = new MemoryStream(byteimage, 0, byteimage.Length);     //将byte[]数组输出为流
                System.Drawing.Bitmap CardImage = new Bitmap(stream);
                LargeImages.Images.Add(CardImage);
                ListViewItem newItem = (ListViewItem)item.Clone();
                // Image index i is the bitmap added for row i, because images are added in row
                // order.
                newItem.ImageIndex = i;
                newItem.Text = newItem.SubItems[1].Text;
                newItem.BackColor = Color.White;

                listImageCards.Items.Add(newItem);

            }
            TempTable = null;

        }

        /// <summary>
        /// Shows one card's items for a category and marks the one already saved for this customer,
        /// designer and current part. It resets IsInSubMessage and records the card for Back.
        /// </summary>
        private void LoadMaterialImage(string number, string CardsName)
        {
            IsInSubMessage = false;
            this.SelectCardName = CardsName;
            panelImage.BackColor = Color.White;
            CardsMenu.Text = CardsName;
            CardsMenu.Visible = true;
            CardsMenu.Enabled = true;

            pictureBack.Visible = true;
            string sqlstr = "select ID,Name,price,spec,ImageName from resource where typenumber='" + SqlText(number) + "'" +
                " and ClassCards='" + SqlText(CardsName) + "'";

            DataTable TempTable = oConn.HouseMaterial.ExecuteReDataTableSql(sqlstr);

            // The saved item ID, or an empty string when none exists, is passed to DataBind so the
            // grid can mark the current choice.
            string SelectedValue = GetImageSelected(number, CardsName, SubPageForm1.PartName);

            if (materialImageList != null)
                materialImageList.Dispose();
            materialImageList = new MaterialItemList();
            materialImageList.Dock = DockStyle.Fill;
            // Item images are looked up under Data\HouseMaterial beside the application.
            materialImageList.FilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Data\\HouseMaterial\\";
            materialImageList.DataSourceAttributes.MemberID = "ID";
            materialImageList.DataSourceAttributes.MemberName = "Name";
            materialImageList.DataSourceAttributes.MemberPrice = "price";
            materialImageList.DataSourceAttributes.MemberSpec = "spec";
            materialImageList.DataSourceAttributes.MemberImage = "ImageName";
            materialImageList.PriceText = "参考价：";
            materialImageList.AllowSelected = true;
            materialImageList.AllowSubItem = true;
            materialImageList.Selected += new MaterialItemList.SelectedEventHandler(materialImageList_Selected);
            materialImageList.BeforeSelected += new MaterialItemList.BeforeSelectedEventHandler(materialImageList_BeforeSelected);
            materialImageList.DataSource = TempTable;

            // Completed is wired before DataBind, so the page bar gets the page count from this
            // bind.
            materialImageList.Completed += new MaterialItemList.CompletedEventHandler(materialImageList_Completed);

            materialImageList.SelectedIndexChanged += new MaterialItemList.SelectedIndexEventHandler(materialImageList_SelectedIndexChanged);
            materialImageList.ImageClick += new MaterialItemList.ImageClickEventHandler(materialImageList_ImageClick);
            materialImageList.DataBind(SelectedValue);
            // The grid replaces whatever the right panel showed, whether the gallery or the
            // sub-item view.
            panelImage.Controls.Clear();
            this.Controls.Add(pictureBack);
            panelImage.Controls.Add(materialImageList);
            panelContextMenu.Visible = true;
            if (Toolbar != null)
                Toolbar.Visible = true;


        }


        /// <summary>
        /// Returns resourceTypeID from the first resourceJJMain row matching customer, designer,
        /// type, card and part, or an empty string if there is none.
        /// </summary>
        private string GetImageSelected(string number, string CardName, string workpart)
        {
            string sqlstring = "select resourceTypeID  from resourceJJMain" +
                " where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "'" +
                " and resourceNumber='" + SqlText(number) + "' and resourceCard='" + SqlText(CardName) + "'" +
                " and resourcePart='" + SqlText(workpart) + "'";
            DataTable TempTable = this.oConn.Customer.ExecuteReDataTableSql(sqlstring);
            if (TempTable.Rows.Count > 0)
            {
                return TempTable.Rows[0][0].ToString();
            }
            else
            {
                TempTable.Dispose();
                return string.Empty;
            }
        }
        private void listImageCards_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            if (IsFinish)
            {
                // Does nothing when the double-click selected no card.
                if (listImageCards.SelectedIndices.Count > 0)
                {
                    LoadMaterialImage(listImageCards.Tag.ToString(), listImageCards.SelectedItems[0].SubItems[1].Text);
                }
            }
        }

        /// <summary>
        /// A ListView raises this event for deselection as well as selection. With nothing
        /// selected, the else branch repaints the remembered item, so the highlight does not
        /// disappear between the two events.
        /// </summary>
        private void listBoxMaterialType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (IsFinish)
            {
                pictureBack.Visible = false;
                IsInSubMessage = false;
                if (listBoxMaterialType.SelectedIndices.Count > 0)
                {
                    for (int i = 0; i < listBoxMaterialType.Items.Count; i++)
                    {
                        // Only the other rows are reset to plain colors here.
                        if (i != listBoxMaterialType.SelectedItems[0].Index)
                        {
                            listBoxMaterialType.Items[i].BackColor = Color.White;
                            listBoxMaterialType.Items[i].ForeColor = Color.Black;
                        }
                    }

                    // Rebinds SubPageForm1 to this category with no part chosen, before the saved
                    // card is looked up with its PartName.
                    LoadSubForm1();

                    listBoxMaterialType.Tag = listBoxMaterialType.SelectedItems[0].Index;
                    string cardname = string.Empty;
                    string HouseName = string.Empty;
                    GetTypeSelectedCard(listBoxMaterialType.SelectedItems[0].SubItems[1].Text, ref cardname, ref HouseName);
                    SubPageForm1.CardName = cardname;
                    SubPageForm1.HouseName = HouseName;
                    // With no saved card for this category and part, the gallery is shown;
                    // otherwise the saved card's items open directly.
                    if (cardname == string.Empty)
                    {
                        LoadCards(listBoxMaterialType.SelectedItems[0].SubItems[1].Text);
                    }
                    else
                        LoadMaterialImage(listBoxMaterialType.SelectedItems[0].SubItems[1].Text, cardname);
                }
                else
                {
                    if (listBoxMaterialType.Tag != null)
                    {
                        listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].BackColor = Color.Blue;
                        listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].ForeColor = Color.White;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves both ref values unchanged when no resourceJJMain row matches, so callers pass
        /// empty strings to get empty results. When several rows match, the first one wins.
        /// </summary>
        private void GetTypeSelectedCard(string typenumber, ref string CardName, ref string HouseName)
        {
            string sqlstr = "select resourceCard,ResourceName from resourceJJMain where customerName='" + SqlText(CustomerName) +
                "' and subcode='" + SqlText(UserName) + "' and resourcenumber='" + SqlText(typenumber) + "' and resourcePart='" + SqlText(SubPageForm1.PartName) + "'";
            DataTable TempTable = this.oConn.Customer.ExecuteReDataTableSql(sqlstr);
            if (TempTable.Rows.Count > 0)
            {
                CardName = TempTable.Rows[0]["resourceCard"].ToString();
                HouseName = TempTable.Rows[0]["ResourceName"].ToString();
            }
            TempTable.Dispose();
        }


        private void LoadSubForm1()
        {
            // An empty work part lets SubPage1.DataBind choose its own default part.
            LoadSubForm1(string.Empty);
        }
        /// <summary>
        /// Binds SubPageForm1 to the current customer, designer and category and clears its card
        /// and furniture names. Callers that know the saved choice set those names again
        /// afterwards.
        /// </summary>
        private void LoadSubForm1(string WorkPart)
        {

            SubPageForm1.CustomerName = CustomerName;
            SubPageForm1.UserName = UserName;
            // The selected category; with the selection cleared, the highlighted one kept in Tag.
            ListViewItem TypeItem = listBoxMaterialType.SelectedIndices.Count > 0 ? listBoxMaterialType.SelectedItems[0] : listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())];
            SubPageForm1.TypeNumber = TypeItem.SubItems[1].Text;
            SubPageForm1.TypeName = TypeItem.SubItems[2].Text;
            SubPageForm1.CardName = string.Empty;
            SubPageForm1.HouseName = string.Empty;
            SubPageForm1.DataBind(WorkPart);
            // In the sub-item view, SubPageForm2 stays visible and SubPageForm1 is only rebound.
            if (IsInSubMessage == false)
            {
                if (SubPageForm2 != null)
                    SubPageForm2.Visible = false;
                SubPageForm1.Visible = true;
            }
        }
        /// <summary>
        /// Creates the page bar on the first completed bind, then copies the grid's page count and
        /// current page into it.
        /// </summary>
        private void materialImageList_Completed(object sender, EventArgs e)
        {
            if (Toolbar == null)
            {
                Toolbar = new BELRIZO.PageChangeToolBar();
                Toolbar.PageChanged += new PageChangeToolBar.PageChangedEventHandler(Toolbar_PageChanged);
                Toolbar.BackColor = Color.Transparent;
                panelToolBar.Controls.Add(Toolbar);
            }
            Toolbar.PageCount = materialImageList.PageCount;
            Toolbar.PageNo = materialImageList.PageNo;
        }

        private void Toolbar_PageChanged(object sender, int PageNo)
        {
            // Applies the bar's page to the list that is visible now.
            if (IsInSubMessage)
            {
                materialImageListSubMessage.PageNo = Toolbar.PageNo;
            }
            else
            {
                materialImageList.PageNo = Toolbar.PageNo;
            }
        }

        private void materialImageList_ImageClick(object sender, EventArgs e)
        {
            // Opens the selected item's image file in a modal viewer.
            ShowImage imageViewer = new ShowImage();
            imageViewer.FileName = materialImageList.SelectedItem.ImagePath;
            imageViewer.ShowDialog();
        }

        /// <summary>
        /// Switches to another card of the current category, then resets SubPageForm1, which clears
        /// its card and furniture names.
        /// </summary>
        private void CardsMenu_MenuClick(object sender, string MenuText)
        {
            LoadMaterialImage(listImageCards.Tag.ToString(), MenuText);
            LoadSubForm1();
        }

        private void HouseCustomerMaterial_Closed(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// 返回到家居类别选择时，需要返回到以前选择的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBack_Click(object sender, System.EventArgs e)
        {
            // Back goes up one level. From the sub-item view it returns to the card's item list
            // with the remembered part; from an item list it returns to the gallery.
            panelImage.Controls.Clear();
            if (IsInSubMessage)
            {
                // LoadMaterialImage clears IsInSubMessage before LoadSubForm1 runs, so
                // SubPageForm1 is shown again.
                LoadMaterialImage(listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text, this.SelectCardName);
                LoadSubForm1(this.CurrPartName);
            }
            else
            {
                LoadCards(listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text);
                Toolbar.Visible = false;
                pictureBack.Visible = false;
                panelContextMenu.Visible = false;
                LoadSubForm1();
            }
            IsInSubMessage = false;

        }

        /// <summary>
        /// Repaints the remembered category as highlighted when focus leaves the list.
        /// </summary>
        private void listBoxMaterialType_Leave(object sender, EventArgs e)
        {
            if (listBoxMaterialType.Tag != null)
            {
                listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].BackColor = Color.Blue;
                listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].ForeColor = Color.White;
            }
        }

        private void materialImageList_SelectedIndexChanged(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Handles the grid's buttons. "选定" stores the chosen item. "取消" deletes it and its
        /// sub-items after BeforeSelected has asked for confirmation. "分项" opens the sub-item view
        /// if the furniture has any.
        /// </summary>
        private void materialImageList_Selected(object sender, string ButtonText)
        {
            switch (ButtonText)
            {
                case "选定":
                    Speak();
                    UpdateHouse();
                    // SubPageForm1 takes its card from the menu and its name from the grid item
                    // just saved, then recalculates.
                    this.SubPageForm1.CardName = this.CardsMenu.Text;
                    this.SubPageForm1.HouseName = this.materialImageList.SelectedItem.Name;

                    SubPageForm1.ReCale();

                    break;
                case "取消":
                    Speak();
                    DeleteHouse();
                    this.SubPageForm1.CardName = string.Empty;
                    this.SubPageForm1.HouseName = string.Empty;
                    // Re-enables the card menu, which opening a sub-item disables.
                    this.CardsMenu.Enabled = true;

                    break;
                case "分项":
                    if (SubPageForm1.SubMessageCount == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("此家居没有包含分项。");
                        break;
                    }
                    else
                    {
                        // Remembers the part so Back from the sub-item view can restore it.
                        CurrPartName = SubPageForm1.PartName;
                        SubMessage();
                    }
                    break;
            }
        }

        /// <summary>
        /// Upserts the main row keyed by customer, designer, type number and part.
        /// </summary>
        private void UpdateHouse()
        {
            if (listBoxMaterialType.Tag != null)
            {
                string NumberStr = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
                string sqlstr = "select * from  resourceJJMain where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' and resourceNumber='" + SqlText(NumberStr) + "' and resourcePart='" + SqlText(SubPageForm1.PartName) + "'";
                DataTable TempTable = oConn.Customer.ExecuteReDataTableSql(sqlstr);
                if (TempTable.Rows.Count > 0)
                {
                    // Updating an existing choice also blanks all of that part's resourceJJ
                    // sub-item rows, with price and amount 0, and then refreshes the totals.
                    sqlstr = "update resourceJJMain set resourceName='{0}',resourceCard='{1}',resourceTypeID='{2}'  where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' and resourceNumber='" + SqlText(NumberStr) + "' and resourcePart='" + SqlText(SubPageForm1.PartName) + "'";
                    sqlstr = string.Format(sqlstr, SqlText(materialImageList.SelectedItem.Name), SqlText(this.CardsMenu.Text), SqlText(materialImageList.SelectedItem.ID));
                    oConn.Customer.ExecuteSql(sqlstr);
                    sqlstr = "update resourceJJ set resourceSubID='',resourceTypeName='{0}',resourceCard='{1}',resourceBName='',resourceUnit='',resourcePrice=0,resourceJe=0,resourceInfo=''  where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' and resourceNumber='" + SqlText(NumberStr) + "' and resourcePart='" + SqlText(SubPageForm1.PartName) + "'";
                    sqlstr = string.Format(sqlstr, SqlText(materialImageList.SelectedItem.Name), SqlText(this.CardsMenu.Text));
                    oConn.Customer.ExecuteSql(sqlstr);
                    CaleHouse();
                }
                else
                {
                    // Price is written unquoted, as the number text the grid item supplies.
                    sqlstr = "insert into resourceJJMain (resourceName,resourceCard,customerName,subCode,resourceNumber,resourcePrice,resourcePart,resourceTypeID) values ('{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}')";
                    sqlstr = string.Format(sqlstr, SqlText(materialImageList.SelectedItem.Name), SqlText(this.CardsMenu.Text), SqlText(CustomerName), SqlText(UserName), SqlText(NumberStr), materialImageList.SelectedItem.Price, SqlText(SubPageForm1.PartName), SqlText(materialImageList.SelectedItem.ID));
                    oConn.Customer.ExecuteSql(sqlstr);
                }
                TempTable.Dispose();
            }
        }

        /// <summary>
        /// Deletes the choice and its sub-item rows for this type. If SubPageForm1.PartName is
        /// empty, the part filter is dropped, so rows for every part of the type are deleted.
        /// </summary>
        private void DeleteHouse()
        {
            if (listBoxMaterialType.Tag != null)
            {
                string NumberStr = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
                string sqlstr = "delete * from  resourceJJMain where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "'" +
                    " and resourceNumber='" + SqlText(NumberStr) + "' "+(SubPageForm1.PartName!=""?"and resourcePart='" + SqlText(SubPageForm1.PartName) + "'":"");
                oConn.Customer.ExecuteSql(sqlstr);
                sqlstr = "delete * from  resourceJJ  where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' and resourceNumber='" + SqlText(NumberStr) + "' "+ (SubPageForm1.PartName != "" ? "and resourcePart='" + SqlText(SubPageForm1.PartName) + "'" : "");
                oConn.Customer.ExecuteSql(sqlstr);
                CaleHouse();
                this.SubPageForm1.ReCale();
            }
            else
            {
                LoadSubForm1();
            }
        }

        /// <summary>
        /// Switches the left panel to SubPageForm2 and binds it to the current category, part, card
        /// and chosen furniture. Price, unit, amount and sub-item name start blank.
        /// </summary>
        private void SubMessage()
        {
            this.IsInSubMessage = true;
            // SubPageForm2 is created and wired once; the visibility handler drops it, so the next
            // call builds a new one.
            if (SubPageForm2 == null)
            {
                SubPageForm2 = new SubPage2();
                panelItem.Controls.Add(SubPageForm2);
                SubPageForm1.Visible = false;

                SubPageForm2.PartSelectedIndex += new SubPage2.PartSelectedIndexEventHandler(SubPageForm2_PartSelectedIndex);
            }
            else
            {
                SubPageForm1.Visible = false;
                SubPageForm2.Visible = true;
            }

            SubPageForm2.TypeNumber = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
            SubPageForm2.TypeName = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[2].Text;
            SubPageForm2.PartName = SubPageForm1.PartName;
            SubPageForm2.UserName = UserName;
            SubPageForm2.CardName = this.CardsMenu.Text;
            SubPageForm2.HouseName = materialImageList.SelectedItem.Name;
            SubPageForm2.Price = string.Empty;
            SubPageForm2.Unit = string.Empty;
            SubPageForm2.Amount = string.Empty;
            SubPageForm2.SubBName = string.Empty;
            SubPageForm2.CustomerName = CustomerName;

            SubPageForm2.DataBind();
        }

        private void Speak()
        { }
        /// <summary>
        /// For "取消", returns false when the user declines the confirmation box; every other button
        /// returns true.
        /// </summary>
        private bool materialImageList_BeforeSelected(object sender, string ButtonText)
        {
            if (ButtonText == "取消")
            {
                if (MessageBox.Show("取消此家居，则删除此前设置的分项信息，确认吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Handles the sub-item view's buttons. Each case writes resourceJJ first and then copies
        /// the result into SubPageForm2 and recalculates it.
        /// </summary>
        private void materialImageListSubMessage_Selected(object sender, string ButtonText)
        {
            switch (ButtonText)
            {
                case "选定":


                    Speak();
                    this.SaveSubName();

                    SubPageForm2.Price = materialImageListSubMessage.SubList.SelectedItem.Price;
                    SubPageForm2.Amount = materialImageListSubMessage.Amount;
                    SubPageForm2.SubID = materialImageListSubMessage.SubList.SelectedItem.ID;
                    SubPageForm2.Unit = materialImageListSubMessage.SubList.SelectedItem.Unit;
                    SubPageForm2.SubBName = materialImageListSubMessage.SubList.SelectedItem.Name;
                    SubPageForm2.Cale();

                    break;
                case "取消":
                    Speak();
                    DeleteSubName();
                    // After deletion, amount and price are reset to "0" in both views.
                    SubPageForm2.Amount = "0";
                    materialImageListSubMessage.Amount = "0";
                    SubPageForm2.SubID = "";
                    SubPageForm2.Unit = string.Empty;
                    SubPageForm2.SubBName = string.Empty;
                    SubPageForm2.Price = "0";
                    SubPageForm2.Cale();
                    break;
                // "修改工程量" re-saves with the new amount and updates price, amount and ID only; unit
                // and name stay as they were.
                case "修改工程量":
                    SaveSubName();

                    SubPageForm2.Price = materialImageListSubMessage.SubList.SelectedItem.Price;
                    SubPageForm2.Amount = materialImageListSubMessage.Amount;
                    SubPageForm2.SubID = materialImageListSubMessage.SubList.SelectedItem.ID;
                    SubPageForm2.Cale();
                    break;
            }
        }

        /// <summary>
        /// Upserts one resourceJJ row keyed by customer, designer, sub-item name, type number, part
        /// and card. The amount is taken from the sub-item view, and price, unit, spec and ID from
        /// its selected entry.
        /// </summary>
        private void SaveSubName()
        {
            string NumberStr = string.Empty;
            if (listBoxMaterialType.Tag != null)
            {
                NumberStr = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
            }
            string Amount = "0";
            string SubPart = SubPageForm2.PartName;
            string MaterialName = string.Empty;
            string SubName = SubPageForm2.SubName;
            string price = "0";
            string Unit = string.Empty;
            string memo = string.Empty;
            string resourceSubID = string.Empty;
            string HouseName = materialImageListSubMessage.HouseName;

            string CardName = materialImageListSubMessage.CardName;
            double Je = 0;
            Amount = materialImageListSubMessage.Amount;

            // With no entry selected, the row is written with an empty material, price 0 and
            // amount 0, but the view's amount is still stored.
            if (materialImageListSubMessage.SubList.SelectedItem != null)
            {
                MaterialName = materialImageListSubMessage.SubList.SelectedItem.Name;
                price = materialImageListSubMessage.SubList.SelectedItem.Price;
                memo = materialImageListSubMessage.SubList.SelectedItem.Spec;
                Unit = materialImageListSubMessage.SubList.SelectedItem.Unit;
                resourceSubID = materialImageListSubMessage.SubList.SelectedItem.ID;
                // Line amount is price × amount, e.g. 25.5 × 4 = 102; both strings must parse as
                // numbers.
                Je = double.Parse(price) * double.Parse(Amount);

                this.SubPageForm2.Amount = materialImageListSubMessage.Amount;
                this.SubPageForm2.Price = price;
                this.SubPageForm2.Cale();
            }


            string sqlstring = "select * from resourceJJ where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' ";
            sqlstring = sqlstring + " and ResourceName='" + SqlText(SubName) + "' and resourceNumber='" + SqlText(NumberStr) + "'";

            sqlstring = sqlstring + " and resourcePart='" + SqlText(SubPart) + "' and resourceCard='" + SqlText(CardName) + "'";
            DataTable TempTable = oConn.Customer.ExecuteReDataTableSql(sqlstring);
            if (TempTable.Rows.Count > 0)
            {
                sqlstring = "update resourcejj set resourceBName='" + SqlText(MaterialName) + "',";
                sqlstring = sqlstring + " resourceTypeName='" + SqlText(HouseName) + "',";
                sqlstring = sqlstring + " resourceUnit='" + SqlText(Unit) + "',";
                // Price and amount are concatenated unquoted, so they must be numeric text.
                sqlstring = sqlstring + " resourcePrice=" + price + ",";
                sqlstring = sqlstring + " resourceAmount=" + Amount + ",";
                sqlstring = sqlstring + " resourceSubID ='" + SqlText(resourceSubID) + "',";
                sqlstring = sqlstring + " resourceJe=" + Je.ToString() + ",";
                sqlstring = sqlstring + " resourceInfo='" + SqlText(memo) + "'" + " where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' ";
                sqlstring = sqlstring + " and ResourceName='" + SqlText(SubName) + "' and resourceNumber='" + SqlText(NumberStr) + "'";
                sqlstring = sqlstring + " and resourcePart='" + SqlText(SubPart) + "' and  resourceCard='" + SqlText(CardName) + "'";
                oConn.Customer.ExecuteSql(sqlstring);
            }
            else
            {
                sqlstring = " insert into resourceJJ (resourceSubID,resourcePart,resourceNumber,resourceTypeName,resourceCard,resourceName,resourceBName,resourceUnit,resourcePrice,resourceAmount,resourceJE,ResourceInfo,customerName,subCode) values ('" + SqlText(resourceSubID) + "','" + SqlText(SubPart) + "','" + SqlText(NumberStr) + "','" + SqlText(HouseName) + "','" + SqlText(CardName) + "','" + SqlText(SubName) + "','" + SqlText(MaterialName) + "','" + SqlText(Unit) + "'," + price + "," + Amount + "," + Je.ToString() + ",'" + SqlText(memo) + "','" + SqlText(CustomerName) + "','" + SqlText(UserName) + "')";
                oConn.Customer.ExecuteSql(sqlstring);
            }

            TempTable.Dispose();
            // Totals are refreshed after either path.
            CaleHouse();
        }

        /// <summary>
        /// Deletes the sub-item row. Unlike SaveSubName's lookup, it also requires resourceTypeName
        /// to equal the furniture name the view holds, then refreshes the totals.
        /// </summary>
        private void DeleteSubName()
        {
            string NumberStr = string.Empty;
            if (listBoxMaterialType.Tag != null)
            {
                NumberStr = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
            }
            string Amount = SubPageForm2.Amount;
            string SubPart = SubPageForm2.PartName;
            string SubName = SubPageForm2.SubName;

            string CardName = materialImageListSubMessage.CardName;
            string HouseName = materialImageListSubMessage.HouseName;

            string sqlstring = "delete * from resourcejj  where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "' ";
            sqlstring = sqlstring + " and ResourceName='" + SqlText(SubName) + "' and resourceNumber='" + SqlText(NumberStr) + "' and resourceTypeName='" + SqlText(HouseName) + "'";
            sqlstring = sqlstring + " and resourcePart='" + SqlText(SubPart) + "' and  resourceCard='" + SqlText(CardName) + "'";
            oConn.Customer.ExecuteSql(sqlstring);
            CaleHouse();
        }

        private void materialImageListSubMessage_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the sub-item view for the part picked in SubPageForm2. It creates and wires the
        /// view on first use, passes it the category, card, furniture and current amount, and binds
        /// it to SelectID.
        /// </summary>
        private void SubPageForm2_PartSelectedIndex(object sender, string subName, string SelectID)
        {

            if (materialImageListSubMessage == null)
            {
                materialImageListSubMessage = new SubMessage();
                materialImageListSubMessage.SelectedIndexChanged += new SubMessage.SelectedIndexEventHandler(materialImageListSubMessage_SelectedIndexChanged);
                materialImageListSubMessage.Selected += new SubMessage.SelectedEventHandler(materialImageListSubMessage_Selected);
                materialImageListSubMessage.Closed += new SubMessage.ClosedEventHandler(materialImageListSubMessage_Closed);
                materialImageListSubMessage.BindCompleted += new SubMessage.BindCompletedEventHandler(materialImageListSubMessage_BindCompleted);
            }

            // The card menu is disabled while sub-items are edited; "取消" on the item grid enables
            // it again.
            this.CardsMenu.Enabled = false;
            string NumberStr = string.Empty;
            if (listBoxMaterialType.Tag != null)
            {
                NumberStr = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
            }
            materialImageListSubMessage.TypeNumber = NumberStr;
            materialImageListSubMessage.SubName = subName;
            materialImageListSubMessage.CardName = CardsMenu.Text;

            materialImageListSubMessage.Amount = SubPageForm2.Amount;

            // Clears SubPageForm2's price, name and unit; BindCompleted fills them from the bound
            // selection.
            SubPageForm2.SubBName = string.Empty;
            SubPageForm2.Price = string.Empty;
            SubPageForm2.Unit = string.Empty;
            materialImageListSubMessage.HousePictureImage = materialImageList.SelectedItem.PictureImage;
            materialImageListSubMessage.HouseName = materialImageList.SelectedItem.Name;
            materialImageListSubMessage.HouseInfo = materialImageList.SelectedItem.Spec;
            materialImageListSubMessage.DataBind(SelectID);
            panelImage.Controls.Clear();
            panelImage.Controls.Add(materialImageListSubMessage);

        }

        /// <summary>
        /// Closing the sub-item view returns to the card's item list. IsInSubMessage is cleared
        /// first so LoadSubForm1 shows SubPageForm1 again; the part is reset, unlike Back.
        /// </summary>
        private void materialImageListSubMessage_Closed(object sender, EventArgs e)
        {

            if (listBoxMaterialType.Tag != null)
            {
                IsInSubMessage = false;
                LoadSubForm1();
                LoadMaterialImage(listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text, CardsMenu.Text);
                SubPageForm1.CardName = CardsMenu.Text;
                // Reads the new grid's selection right after LoadMaterialImage rebuilt it.
                SubPageForm1.HouseName = materialImageList.SelectedItem.Name;

            }
        }

        /// <summary>
        /// Points the page bar at the sub-item list's pages, starting at page 1, and copies the
        /// current amount and any selected entry into SubPageForm2.
        /// </summary>
        private void materialImageListSubMessage_BindCompleted(object sender, int PageCount)
        {
            Toolbar.PageCount = PageCount;
            Toolbar.PageNo = 1;
            SubPageForm2.Amount = this.materialImageListSubMessage.Amount;
            if (materialImageListSubMessage.SubList.SelectedItem != null)
            {
                this.SubPageForm2.Price = materialImageListSubMessage.SubList.SelectedItem.Price;
                this.SubPageForm2.SubBName = materialImageListSubMessage.SubList.SelectedItem.Name;
                this.SubPageForm2.Unit = materialImageListSubMessage.SubList.SelectedItem.Unit;
            }
        }

        /// <summary>
        /// When SubPageForm1 changes the work part, reloads the right panel for that part. An open
        /// item list is reloaded so the part's saved choice is marked; otherwise the gallery is
        /// reloaded.
        /// </summary>
        private void SubPageForm1_WorkPartSelectedIndexChange(object sender, string workPart)
        {
            string NumberStr = string.Empty;
            try
            {
                // With no selected category the indexer throws; the exception is swallowed and the
                // empty number makes the method return.
                NumberStr = listBoxMaterialType.SelectedItems[0].SubItems[1].Text;
            }
            catch { }
            if (NumberStr == string.Empty)
                return;
            if (CardsMenu.Visible)
            {
                LoadMaterialImage(NumberStr,CardsMenu.Text);
                SubPageForm1.CardName = CardsMenu.Text;
                if (materialImageList.SelectedItem != null)
                {
                    SubPageForm1.HouseName = materialImageList.SelectedItem.Name;
                }
            }
            else
                LoadCards(NumberStr);
        }

        private void MinButton_Click(object sender, EventArgs e)
        {
            // Minimizing is refused while the sub-item view is open.
            if (IsInSubMessage)
            {
                System.Windows.Forms.MessageBox.Show("如需最小化，请返回到上一级。");
            }
            else
            {
                // Tells MainForm which form it is minimizing.
                MainForm.ActiveFormName = this.Name;
                MainForm.Min();
            }
        }

        /// <summary>
        /// Runs every time the form is shown again after Load has finished. It rebuilds the
        /// minimize button and replaces the card list view and the card menu's entries with ones
        /// filled for the highlighted category. It then disposes and drops SubPageForm2, so the next
        /// component view creates and wires a new SubPage2.
        /// </summary>
        private void HouseCustomerMaterial_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (IsFinish)
                {
                    // Disposes the previous minimize button so repeated showings do not stack
                    // buttons in panelMin.
                    if (MinButton != null && MinButton.IsDisposed == false)
                        MinButton.Dispose();
                    MinButton = new BELRIZO.Button.WorkWindowMin();
                    MinButton.Click += new EventHandler(MinButton_Click);
                    panelMin.Controls.Add(MinButton);

                    listImageCards.DoubleClick += new EventHandler(listImageCards_SelectedIndexChanged);
                    listImageCards.Dock = DockStyle.Fill;
                    listImageCards.BorderStyle = BorderStyle.None;
                    // The old gallery view is disposed and a new one is wired the same way; the
                    // panel re-adds it below.
                    listImageCards.Dispose();
                    listImageCards = new ListView();
                    listImageCards.DoubleClick += new EventHandler(listImageCards_SelectedIndexChanged);
                    listImageCards.Dock = DockStyle.Fill;
                    listImageCards.BorderStyle = BorderStyle.None;
                    // With no categories, the method returns before the gallery is refilled and
                    // before SubPageForm2 is dropped.
                    if (listBoxMaterialType.Items.Count == 0)
                        return;


                    string sqlstr = "select classCards,cardsimage from (";
                    sqlstr += "select classCards from resource  where typenumber='{0}' group by classcards";
                    sqlstr += ") a inner join cards on a.classCards = cards.cardsName  where cards.cardsType='家居' and typenumber='{1}'";
                    sqlstr = string.Format(sqlstr, SqlText(listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text),
                        SqlText(listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text));
                    ImageList LargeImages = new ImageList();
                    LargeImages.ImageSize = new Size(180, 90);
                    listImageCards.LargeImageList = LargeImages;
                    // The menu is refilled below; the card chosen in it stays.
                    string CardText = CardsMenu.Text;
                    CardsMenu.Clear();
                    // CardsMenu.Clear is followed by restoring its Text, so the open card survives
                    // the refill.
                    CardsMenu.Text = CardText;

                    DataTable TempTable = oConn.HouseMaterial.ExecuteReDataTableSql(sqlstr);
                    for (int i = 0; i < TempTable.Rows.Count; i++)
                    {
                        ListViewItem item = new ListViewItem();
                        item.SubItems.Add(TempTable.Rows[i]["classCards"].ToString());
                        CardsMenu.Add(TempTable.Rows[i]["classCards"].ToString());

                        // Same row-to-image pairing as LoadCards: image index i belongs to row i.
                        byte[] byteimage = (byte[])TempTable.Rows[i]["cardsimage"];
                        MemoryStream stream = new MemoryStream(byteimage, 0, byteimage.Length);     //将byte[]数组输出为流
                        System.Drawing.Bitmap CardImage = new Bitmap(stream);
                        LargeImages.Images.Add(CardImage);
                        ListViewItem newItem = (ListViewItem)item.Clone();
                        newItem.ImageIndex = i;
                        newItem.Text = newItem.SubItems[1].Text;
                        newItem.BackColor = Color.White;

                        listImageCards.Items.Add(newItem);

                    }
                    TempTable = null;
                    // The new gallery is added only if the panel is empty; otherwise the panel
                    // keeps its current view.
                    if (panelImage.Controls.Count == 0)
                        panelImage.Controls.Add(listImageCards);

                    // The Tag carries the highlighted category's type number for the double-click
                    // handler.
                    listImageCards.Tag = listBoxMaterialType.Items[int.Parse(listBoxMaterialType.Tag.ToString())].SubItems[1].Text;
                    if (SubPageForm2 != null)
                        SubPageForm2.Dispose();
                    SubPageForm2 = null;
                }
            }
        }

    }
}
