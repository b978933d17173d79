/*
 * A borderless full-screen window where a customer's main-material rows (resource type '主材') are
 * matched to catalogue products. Types are read from resourceType into listViewType. The
 * customer's rows from resourceInfo are grouped into a nested model: MaterialTypeCollection holds
 * MaterialType, which holds UsageImemCollection, which holds UsageItem. Catalogue cards for the
 * chosen type show as images, and a card opens its products in a MaterialItemList. Choosing or
 * clearing a product sends an update and then reloads the totals. State is shared through
 * TypeCollection, listViewType.Tag (the highlighted row index), listImageCards.Tag (the type
 * number being shown) and IsFinish. CustomerName and UserName must be set before Load, because
 * every query filters on them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace ZaldeBex.Material
{
	/// <summary>
	/// A WinForms window built on Interop.Library.UserWindowForm. Its handlers communicate mostly
	/// through the nested model classes declared inside it and through the Tag properties of its
	/// two ListViews.
	/// </summary>
	public class FrmCustomerMaterial:Interop.Library.UserWindowForm
	{
		/// <summary>
		/// Designer container owning imageListType and toolTip; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelContextMenu;
		/// <summary>
		/// Page toolbar created in materialImageList_Completed on the first finished bind, so every
		/// other use checks it for null.
		/// </summary>
		private PageChangeToolBar Toolbar;
		private System.Windows.Forms.Label LabelZJE;
		private System.Windows.Forms.LinkLabel linkLabelMaterialName;
		private System.Windows.Forms.Label labelPrice;
		/// <summary>
		/// Filters the customerName column in every resourceInfo query and update; its setter also
		/// shows it in labelCustomer.
		/// </summary>
		private string m_CustomerName="";
		/// <summary>
		/// Filters the subcode column alongside the customer name, so rows are scoped to both
		/// values.
		/// </summary>
		private string m_UserName="";
		private System.Windows.Forms.ColumnHeader ID;
		private System.Windows.Forms.ColumnHeader Number;
		private System.Windows.Forms.ColumnHeader PName;
		private System.Windows.Forms.ColumnHeader PJE;
		private System.Windows.Forms.ColumnHeader PUnit;
		private System.Windows.Forms.ColumnHeader columnID;
		private System.Windows.Forms.ColumnHeader columnNumber;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnZJE;
		private System.Windows.Forms.ColumnHeader columnUnit;
		private System.Windows.Forms.ListView listViewType;
		private System.Windows.Forms.Label labelJE;
		/// <summary>
		/// False until Load has finished, which keeps the card and type handlers from reacting to
		/// events raised during setup.
		/// </summary>
		private bool IsFinish=false;
		/// <summary>
		/// Set by LoadCustomerMaterial when a customer row's resource number matches none of the
		/// listed types.
		/// </summary>
		private bool IsError=false;
		/// <summary>
		/// Menu of the current type's card names, filled by LoadCards. Its Text holds the card in
		/// use, and the product handlers and the save query read it back.
		/// </summary>
		private ContextMenu CardsMenu;
		private System.Windows.Forms.Panel panelUsage;
		private System.Windows.Forms.Label labelCardsName;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.Label labelUnit;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label labelCustomer;
		private System.Windows.Forms.ImageList imageListType;
		private System.Windows.Forms.ListBox listBoxUsage;
		private System.Windows.Forms.Panel panelClose;
		private System.Windows.Forms.Label labelClose;
		private System.Windows.Forms.Label labelMin;
		private System.Windows.Forms.Panel panelMin;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Usage picker built on the first LoadCustomerMaterialMessage and docked in panelUsage.
		/// Its Text is the usage whose details are shown, and saves filter on it.
		/// </summary>
		private ListBoxMenu UsageMenu;
		private System.Windows.Forms.Panel panelImage;
		private System.Windows.Forms.Panel panelToolBar;
		private System.Windows.Forms.ListView listImageCards;

		
		/// <summary>
		/// Holds one MaterialType per listed type, keyed by Name, which this form fills with the
		/// type number; lookups are linear scans.
		/// </summary>
		public class MaterialTypeCollection:System.Collections.CollectionBase
		{
			/// <summary>
			/// Only a scratch accumulator for the Money getter.
			/// </summary>
			private double mZje=0;
			public MaterialTypeCollection()
			{
				
			}
			public double Money
			{
				get
				{
						// The total is recomputed from the children on every read, so it always
						// reflects the current type totals.
						mZje=0;
					for(int i=0;i<List.Count;i++)
					{
						mZje+=this.Item(i).Money;
					}
					return mZje;
				}
			}
			public void Add(string TypeName)
			{
				// Duplicate type names are ignored here. The object overload below adds without
				// checking.
				if(this.Item(TypeName)==null)
				List.Add(new MaterialType(TypeName));
			}
			/// <summary>
			/// Adds with no duplicate check; LoadCustomerMaterial calls Clear first, so each reload
			/// holds one entry per listed type.
			/// </summary>
			public void Add(MaterialType obj)
			{
				List.Add(obj);
			}
	        /// <summary>
	        /// Index lookup; an out-of-range index throws from the underlying list.
	        /// </summary>
	        public MaterialType Item(int Index)
			{
				return (MaterialType)List[Index];
			}
			/// <summary>
			/// Returns the first entry whose Name equals TypeName, or null when none does.
			/// </summary>
			public MaterialType Item(string TypeName)
			{
				for(int i=0;i<List.Count;i++)
				{
					if(Item(i).Name==TypeName)
					{
						return Item(i);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Created once by the TypeCollection getter and reused for the form's lifetime; its
		/// contents are replaced on every LoadCustomerMaterial.
		/// </summary>
		private MaterialTypeCollection m_TypeCollection=null;
		public MaterialTypeCollection TypeCollection
		{
			get
			{
				if(m_TypeCollection==null)m_TypeCollection=new MaterialTypeCollection();
				return m_TypeCollection;
			}
		}

		/// <summary>
		/// One type number with its unit, its accumulated money and its usages. A row whose usage
		/// is blank is held in EmptyUsage rather than in the list.
		/// </summary>
		public class MaterialType
		{
			/// <summary>
			/// Backing field for EmptyUsage; the getter fills it with a blank UsageItem on first
			/// read, so reads never see null.
			/// </summary>
			private Material.FrmCustomerMaterial.UsageItem m_EmptyUsage;
			public Material.FrmCustomerMaterial.UsageItem EmptyUsage
			{
				get
				{
					if(m_EmptyUsage==null)m_EmptyUsage=new UsageItem();
					return m_EmptyUsage;
				}
				set{m_EmptyUsage=value;}
			}
			public MaterialType(string mType)
			{
				m_Type=mType;
			}
			/// <summary>
			/// Created on first read and given this type as its parent, so blank-usage rows can be
			/// redirected to EmptyUsage.
			/// </summary>
			private UsageImemCollection mUsage=null;
			public UsageImemCollection UsageCollection
			{
				get
				{
					if(mUsage==null)
						mUsage=new UsageImemCollection(this);
					return mUsage;
				}
			}
			private string m_Type=string.Empty;
			private double mje=0;
			private string m_Unit=string.Empty;
			public string Name
			{
				get{return m_Type;}
				set{m_Type=value;}
			}
			/// <summary>
			/// Adds to the running total; the total is never reset, and a reload builds fresh
			/// MaterialType objects instead.
			/// </summary>
			public void AddMoney(double je)
			{
				mje+=je;
			}
			public double Money
			{
				get{return mje;}
			}
			public string Unit
			{
				get{return m_Unit;}
				set{m_Unit=value;}
			}
		}

		/// <summary>
		/// The named usages of one type, keyed by usage text; the parent reference lets blank names
		/// fall back to the type's EmptyUsage.
		/// </summary>
		public class UsageImemCollection:System.Collections.CollectionBase
		{
			private MaterialType m_Parent=null;
			public Material.FrmCustomerMaterial.MaterialType Parent
			{
				get{return m_Parent;}
			}
			public UsageImemCollection(MaterialType obj)
			{
				m_Parent=obj;
			}
			public void Add(string UsageText,string ImageID)
			{
				if(this.Item(UsageText)==null)
					List.Add(new UsageItem(UsageText,ImageID));
			}
			public void Add(UsageItem obj)
			{
				// A row with a blank usage is not listed. It becomes the parent's EmptyUsage, and
				// a later blank row replaces an earlier one.
				if(obj.Name==string.Empty)
					Parent.EmptyUsage=obj;
				else
				List.Add(obj);
			}
			/// <summary>
			/// Index lookup; throws when Index is outside the named usages.
			/// </summary>
			public UsageItem Item(int Index)
			{
				return (UsageItem)List[Index];
			}
			public UsageItem Item(string Usage)
			{
				for(int i=0;i<List.Count;i++)
				{
					if(Item(i).Name==Usage)
					{
						return Item(i);
					}
				}
				// An unknown usage name returns the parent's EmptyUsage rather than null. Callers
				// can then chain properties without a null check.
				return Parent.EmptyUsage;
			}
		}

		/// <summary>
		/// One customer row's details: usage text, chosen product image ID, price, catalogue card,
		/// spec, amount and product name. The strings start empty and the numbers start at 0.
		/// </summary>
		public class UsageItem
		{
			private string m_ImageID=string.Empty;
			private string m_Usage=string.Empty;
			private double m_Price=0;
			private string m_Cards=string.Empty;
			private string m_Spec=string.Empty;
			private double m_Amount=0;
			/// <summary>
			/// Sets only usage and image ID; the other values keep their empty or zero defaults.
			/// </summary>
			public UsageItem(string Usage,string ImageID)
			{
				m_Usage=Usage;
				m_ImageID=ImageID;
			}
			/// <summary>
			/// Used for the blank EmptyUsage default and by LoadCustomerMaterial, which fills the
			/// properties one by one.
			/// </summary>
			public UsageItem(){}
			public string Name
			{
				get{return m_Usage;}
				set{m_Usage=value;}
			}
			public string ImageID
			{
				get{return m_ImageID;}
				set{m_ImageID=value;}
			}
			public double Price
			{
				get{return m_Price;}
				set{m_Price=value;}
			}
			public string CardsName
			{
				get{return m_Cards;}
				set{m_Cards=value;}
			}
			public string Spec
			{
				get{return m_Spec;}
				set{m_Spec=value;}
			}
			public double Amount
			{
				get{return m_Amount;}
				set{m_Amount=value;}
			}

			private string m_ResourceName=string.Empty;
			public string ResourceName
			{
				get{return m_ResourceName;}
				set{m_ResourceName=value;} 
			}
		}

		/// <summary>
		/// VisibleChanged is attached after InitializeComponent, so the minimize button is rebuilt
		/// each time the window is shown.
		/// </summary>
		public FrmCustomerMaterial()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			this.VisibleChanged+=new EventHandler(FrmCustomerMaterial_VisibleChanged);
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container; the base class then disposes
			// the form itself.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// Designer layout for a 1024×768 background image. The listViewType columns are ordered
		/// ID, Number, Unit, Name, ZJE, which matches SubItems indices 0 to 4 as read by the code.
		/// Number and Unit have width 0, so the type number and unit are stored but not shown.
		/// listBoxUsage sits in the same rectangle as panelUsage.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCustomerMaterial));
			this.listImageCards = new System.Windows.Forms.ListView();
			this.panelImage = new System.Windows.Forms.Panel();
			this.panelToolBar = new System.Windows.Forms.Panel();
			this.panelContextMenu = new System.Windows.Forms.Panel();
			this.LabelZJE = new System.Windows.Forms.Label();
			this.linkLabelMaterialName = new System.Windows.Forms.LinkLabel();
			this.labelPrice = new System.Windows.Forms.Label();
			this.ID = new System.Windows.Forms.ColumnHeader();
			this.Number = new System.Windows.Forms.ColumnHeader();
			this.PName = new System.Windows.Forms.ColumnHeader();
			this.PJE = new System.Windows.Forms.ColumnHeader();
			this.PUnit = new System.Windows.Forms.ColumnHeader();
			this.listViewType = new System.Windows.Forms.ListView();
			this.columnID = new System.Windows.Forms.ColumnHeader();
			this.columnNumber = new System.Windows.Forms.ColumnHeader();
			this.columnUnit = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnZJE = new System.Windows.Forms.ColumnHeader();
			this.imageListType = new System.Windows.Forms.ImageList(this.components);
			this.labelJE = new System.Windows.Forms.Label();
			this.panelUsage = new System.Windows.Forms.Panel();
			this.labelCardsName = new System.Windows.Forms.Label();
			this.labelAmount = new System.Windows.Forms.Label();
			this.labelUnit = new System.Windows.Forms.Label();
			this.labelType = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panel4 = new System.Windows.Forms.Panel();
			this.labelCustomer = new System.Windows.Forms.Label();
			this.listBoxUsage = new System.Windows.Forms.ListBox();
			this.panelClose = new System.Windows.Forms.Panel();
			this.labelClose = new System.Windows.Forms.Label();
			this.labelMin = new System.Windows.Forms.Label();
			this.panelMin = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// listImageCards
			// 
			this.listImageCards.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listImageCards.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listImageCards.Location = new System.Drawing.Point(0, 0);
			this.listImageCards.Name = "listImageCards";
			this.listImageCards.Size = new System.Drawing.Size(752, 616);
			this.listImageCards.TabIndex = 3;
			this.listImageCards.UseCompatibleStateImageBehavior = false;
			// 
			// panelImage
			// 
			this.panelImage.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panelImage.Location = new System.Drawing.Point(280, 96);
			this.panelImage.Name = "panelImage";
			this.panelImage.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
			this.panelImage.Size = new System.Drawing.Size(726, 624);
			this.panelImage.TabIndex = 3;
			// 
			// panelToolBar
			// 
			this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
			this.panelToolBar.Location = new System.Drawing.Point(563, 61);
			this.panelToolBar.Name = "panelToolBar";
			this.panelToolBar.Size = new System.Drawing.Size(351, 24);
			this.panelToolBar.TabIndex = 7;
			// 
			// panelContextMenu
			// 
			this.panelContextMenu.BackColor = System.Drawing.Color.Transparent;
			this.panelContextMenu.Location = new System.Drawing.Point(428, 62);
			this.panelContextMenu.Name = "panelContextMenu";
			this.panelContextMenu.Size = new System.Drawing.Size(128, 24);
			this.panelContextMenu.TabIndex = 10;
			this.panelContextMenu.Visible = false;
			// 
			// LabelZJE
			// 
			this.LabelZJE.BackColor = System.Drawing.Color.Transparent;
			this.LabelZJE.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.LabelZJE.ForeColor = System.Drawing.Color.MidnightBlue;
			this.LabelZJE.Location = new System.Drawing.Point(136, 383);
			this.LabelZJE.Name = "LabelZJE";
			this.LabelZJE.Size = new System.Drawing.Size(96, 16);
			this.LabelZJE.TabIndex = 16;
			this.LabelZJE.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// linkLabelMaterialName
			// 
			this.linkLabelMaterialName.BackColor = System.Drawing.Color.Transparent;
			this.linkLabelMaterialName.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabelMaterialName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.linkLabelMaterialName.Location = new System.Drawing.Point(96, 586);
			this.linkLabelMaterialName.Name = "linkLabelMaterialName";
			this.linkLabelMaterialName.Size = new System.Drawing.Size(137, 16);
			this.linkLabelMaterialName.TabIndex = 17;
			this.linkLabelMaterialName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabelMaterialName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMaterialName_LinkClicked);
			// 
			// labelPrice
			// 
			this.labelPrice.BackColor = System.Drawing.Color.Transparent;
			this.labelPrice.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelPrice.Location = new System.Drawing.Point(191, 614);
			this.labelPrice.Name = "labelPrice";
			this.labelPrice.Size = new System.Drawing.Size(48, 16);
			this.labelPrice.TabIndex = 19;
			this.labelPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listViewType
			// 
			this.listViewType.BackColor = System.Drawing.Color.White;
			this.listViewType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnID,
            this.columnNumber,
            this.columnUnit,
            this.columnName,
            this.columnZJE});
			this.listViewType.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.listViewType.FullRowSelect = true;
			this.listViewType.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewType.Location = new System.Drawing.Point(50, 104);
			this.listViewType.Name = "listViewType";
			this.listViewType.Size = new System.Drawing.Size(192, 264);
			this.listViewType.SmallImageList = this.imageListType;
			this.listViewType.TabIndex = 21;
			this.listViewType.UseCompatibleStateImageBehavior = false;
			this.listViewType.View = System.Windows.Forms.View.Details;
			// 
			// columnID
			// 
			this.columnID.Width = 16;
			// 
			// columnNumber
			// 
			this.columnNumber.Width = 0;
			// 
			// columnUnit
			// 
			this.columnUnit.Width = 0;
			// 
			// columnName
			// 
			this.columnName.Width = 100;
			// 
			// columnZJE
			// 
			this.columnZJE.Width = 56;
			// 
			// imageListType
			// 
			this.imageListType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListType.ImageStream")));
			this.imageListType.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListType.Images.SetKeyName(0, "");
			this.imageListType.Images.SetKeyName(1, "");
			// 
			// labelJE
			// 
			this.labelJE.BackColor = System.Drawing.Color.Transparent;
			this.labelJE.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelJE.ForeColor = System.Drawing.Color.MediumBlue;
			this.labelJE.Location = new System.Drawing.Point(136, 686);
			this.labelJE.Name = "labelJE";
			this.labelJE.Size = new System.Drawing.Size(96, 16);
			this.labelJE.TabIndex = 22;
			this.labelJE.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelUsage
			// 
			this.panelUsage.BackColor = System.Drawing.Color.Transparent;
			this.panelUsage.Location = new System.Drawing.Point(80, 415);
			this.panelUsage.Name = "panelUsage";
			this.panelUsage.Size = new System.Drawing.Size(160, 108);
			this.panelUsage.TabIndex = 23;
			// 
			// labelCardsName
			// 
			this.labelCardsName.BackColor = System.Drawing.Color.Transparent;
			this.labelCardsName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelCardsName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelCardsName.Location = new System.Drawing.Point(96, 562);
			this.labelCardsName.Name = "labelCardsName";
			this.labelCardsName.Size = new System.Drawing.Size(134, 16);
			this.labelCardsName.TabIndex = 24;
			this.labelCardsName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelAmount
			// 
			this.labelAmount.BackColor = System.Drawing.Color.Transparent;
			this.labelAmount.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelAmount.Location = new System.Drawing.Point(137, 652);
			this.labelAmount.Name = "labelAmount";
			this.labelAmount.Size = new System.Drawing.Size(96, 16);
			this.labelAmount.TabIndex = 26;
			this.labelAmount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelUnit
			// 
			this.labelUnit.BackColor = System.Drawing.Color.Transparent;
			this.labelUnit.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelUnit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelUnit.Location = new System.Drawing.Point(88, 614);
			this.labelUnit.Name = "labelUnit";
			this.labelUnit.Size = new System.Drawing.Size(48, 16);
			this.labelUnit.TabIndex = 27;
			this.labelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelType
			// 
			this.labelType.BackColor = System.Drawing.Color.Transparent;
			this.labelType.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelType.Location = new System.Drawing.Point(136, 530);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(96, 16);
			this.labelType.TabIndex = 28;
			this.labelType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.Transparent;
			this.panel4.Controls.Add(this.labelCustomer);
			this.panel4.Location = new System.Drawing.Point(280, 62);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(136, 24);
			this.panel4.TabIndex = 28;
			// 
			// labelCustomer
			// 
			this.labelCustomer.BackColor = System.Drawing.Color.White;
			this.labelCustomer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelCustomer.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
			this.labelCustomer.Location = new System.Drawing.Point(47, 2);
			this.labelCustomer.Name = "labelCustomer";
			this.labelCustomer.Size = new System.Drawing.Size(80, 20);
			this.labelCustomer.TabIndex = 14;
			this.labelCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listBoxUsage
			// 
			this.listBoxUsage.Font = new System.Drawing.Font("宋体", 10F);
			this.listBoxUsage.Location = new System.Drawing.Point(80, 415);
			this.listBoxUsage.Name = "listBoxUsage";
			this.listBoxUsage.Size = new System.Drawing.Size(160, 108);
			this.listBoxUsage.TabIndex = 0;
			// 
			// panelClose
			// 
			this.panelClose.BackColor = System.Drawing.Color.Transparent;
			this.panelClose.Location = new System.Drawing.Point(903, 16);
			this.panelClose.Name = "panelClose";
			this.panelClose.Size = new System.Drawing.Size(24, 24);
			this.panelClose.TabIndex = 32;
			// 
			// labelClose
			// 
			this.labelClose.BackColor = System.Drawing.Color.Transparent;
			this.labelClose.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelClose.Location = new System.Drawing.Point(932, 18);
			this.labelClose.Name = "labelClose";
			this.labelClose.Size = new System.Drawing.Size(32, 16);
			this.labelClose.TabIndex = 29;
			this.labelClose.Text = "关闭";
			this.labelClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelMin
			// 
			this.labelMin.BackColor = System.Drawing.Color.Transparent;
			this.labelMin.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelMin.Location = new System.Drawing.Point(836, 18);
			this.labelMin.Name = "labelMin";
			this.labelMin.Size = new System.Drawing.Size(48, 16);
			this.labelMin.TabIndex = 30;
			this.labelMin.Text = "最小化";
			this.labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelMin
			// 
			this.panelMin.BackColor = System.Drawing.Color.Transparent;
			this.panelMin.Location = new System.Drawing.Point(810, 15);
			this.panelMin.Name = "panelMin";
			this.panelMin.Size = new System.Drawing.Size(24, 24);
			this.panelMin.TabIndex = 31;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label1.ForeColor = System.Drawing.SystemColors.Desktop;
			this.label1.Location = new System.Drawing.Point(114, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(63, 14);
			this.label1.TabIndex = 33;
			this.label1.Text = "材料类别";
			// 
			// FrmCustomerMaterial
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(1024, 768);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelClose);
			this.Controls.Add(this.labelClose);
			this.Controls.Add(this.labelMin);
			this.Controls.Add(this.panelMin);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.labelUnit);
			this.Controls.Add(this.labelAmount);
			this.Controls.Add(this.labelCardsName);
			this.Controls.Add(this.panelUsage);
			this.Controls.Add(this.labelJE);
			this.Controls.Add(this.listViewType);
			this.Controls.Add(this.labelPrice);
			this.Controls.Add(this.linkLabelMaterialName);
			this.Controls.Add(this.panelContextMenu);
			this.Controls.Add(this.panelImage);
			this.Controls.Add(this.panelToolBar);
			this.Controls.Add(this.LabelZJE);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.listBoxUsage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmCustomerMaterial";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FrmCustomerMaterial";
			this.Load += new System.EventHandler(this.FrmCustomerMaterial_Load);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion	
		/// <summary>
		/// The setter copies the value into labelCustomer, so assigning before the form shows also
		/// sets the displayed name.
		/// </summary>
		public string CustomerName
		{
			get{return m_CustomerName;}
			set
			{
				m_CustomerName=value;
				labelCustomer.Text=CustomerName;
			}
		}
		/// <summary>
		/// Stored only for the subcode filter in the queries.
		/// </summary>
		public string UserName
		{
			get{return m_UserName;}
			set
			{
				m_UserName=value;
			}
		}
		#region 定义
		/// <summary>
		/// One connection object with two sides. Resource serves catalogue data (types, cards,
		/// products), and Customer serves resourceInfo rows and updates.
		/// </summary>
		private Interop.Runtime.SqlConnection Conn=new Interop.Runtime.SqlConnection();

		/// <summary>
		/// For example, it's becomes it''s, which keeps the quote inside the surrounding '...'
		/// literal.
		/// </summary>
		private static string SqlText(string value)
		{
			// This doubles single quotes so values can sit inside quoted SQL literals. A null
			// becomes an empty string.
			return value==null?string.Empty:value.Replace("'","''");
		}
		#endregion
		/// <summary>
		/// Registers the window in MainForm.Forms, builds the back button, loads the customer rows,
		/// wires the menus and close button, and fills the type list.
		/// </summary>
		private void FrmCustomerMaterial_Load(object sender, System.EventArgs e)
		{
			MainForm.Forms.Add(this);
			this.AllowMoveHeight=0;
			// The back button is created here only once. It starts hidden at (930,64) and is
			// placed on the form by LoadMaterialImage.
			if(pictureBack==null)
			{
				pictureBack=new Interop.Library.Button(Interop.Library.Button.ButtonStyles.TransparentImageButton9);
				pictureBack.Text="返回";
				pictureBack.BackColor=Color.Transparent;
				pictureBack.Click+=new EventHandler(pictureBack_Click);
				pictureBack.Visible=false;
				pictureBack.Location=new Point(930,64);
			}

			// The customer rows must be fetched before LoadMaterialType, because IsHasWorkNum
			// reads CustomerTable while the type icons are built.
			InitCustomerTable();

			listImageCards.Dock=DockStyle.Fill;
			// Double-click on a card opens its products; the handler is named for selection
			// changes but is attached to DoubleClick.
			listImageCards.DoubleClick+=new EventHandler(listImageCards_SelectedIndexChanged);
			CardsMenu=new ContextMenu();
			CardsMenu.MenuClick+=new ContextMenu.MenuClickEventHandler(CardsMenu_MenuClick);
			panelContextMenu.Controls.Add(CardsMenu);


		// Restores the manual blue highlight when focus leaves the type list.
		listViewType.Leave+=new EventHandler(listViewType_Leave);

			// The close control sits inside panelClose and routes clicks to closeButton_Click.
			BELRIZO.Button.WorkWindowClose close1=new BELRIZO.Button.WorkWindowClose();
			close1.Click+=new EventHandler(closeButton_Click);
			this.panelClose.Controls.Add(close1);

			labelClose.BackColor=Color.Transparent;
			labelMin.BackColor=Color.Transparent;
			LoadMaterialType();
			
			// Handlers check IsFinish, so selection events raised during loading do nothing.
			IsFinish=true;
		}

		/// <summary>
		/// Removes the window from MainForm.Forms before closing, pairing with the Add in Load.
		/// </summary>
		private void closeButton_Click(object sender, System.EventArgs e) 
		{
			MainForm.Forms.Remove(this);
			this.Close();
		}

		/// <summary>
		/// Fills listViewType with one row per '主材' type. Each row has an empty main text, then
		/// SubItems 1 to 4 holding the type number, unit, type name and a total filled in by
		/// LoadCustomerMaterial.
		/// </summary>
		private void LoadMaterialType()
		{
			// Types are listed by name, so index 0 is the alphabetically first type.
			string sSQLS="select typeNumber,typeName,[unit] from resourceType where [type]='主材' order by typename";
			DataTable odt = Conn.Resource.ExecuteReDataTableSql(sSQLS);
			for (int i=0; i < odt.Rows.Count; i++)
			{
				ListViewItem lvi=new ListViewItem();
				// Image 0 marks types the customer already has quantities for, and image 1 marks
				// the rest. CustomerTable must be loaded before this runs.
				lvi.ImageIndex=IsHasWorkNum(odt.Rows[i]["typeNumber"].ToString())?0:1;
				lvi.SubItems.Add(odt.Rows[i]["typeNumber"].ToString());
				lvi.SubItems.Add(odt.Rows[i]["unit"].ToString());
				lvi.SubItems.Add(odt.Rows[i]["typeName"].ToString());
				lvi.SubItems.Add(string.Empty);
				listViewType.Items.Add(lvi);
			}
			odt.Dispose();

			// When there are no types, nothing is selected, Tag stays null, and the selection
			// handler is never attached.
			if(listViewType.Items.Count>0)
			{
				listViewType.Items[0].Selected=true;
				// Tag holds the index of the highlighted type. Leave and selection handlers use it
				// to restore the blue highlight when the ListView loses its selection.
				listViewType.Tag=0;
				// The selected row is coloured by hand so it still reads as chosen after the list
				// loses focus.
				listViewType.Items[0].BackColor = Color.Blue;
				listViewType.Items[0].ForeColor = Color.White;
				// Order matters. LoadCards sets listImageCards.Tag, LoadCustomerMaterial rebuilds
				// TypeCollection, and only then can LoadCustomerMaterialMessage look up the type's
				// usages.
				LoadCards(listViewType.Items[0].SubItems[1].Text);
				LoadCustomerMaterial(listViewType.Items[0].SubItems[1].Text);
				LoadCustomerMaterialMessage(listViewType.SelectedItems[0].SubItems[1].Text);
				labelType.Text=listViewType.SelectedItems[0].SubItems[3].Text;
				// The selection handler is attached only after the first item has been loaded by
				// hand, so that initial selection does not load it a second time.
				listViewType.SelectedIndexChanged+=new EventHandler(listViewType_SelectedIndexChanged);
			}
		}

		/// <summary>
		/// Snapshot of the customer's rows, loaded only once in Load. The used and unused icons
		/// therefore reflect the data as it stood when the window opened.
		/// </summary>
		private DataTable CustomerTable;
		private void InitCustomerTable()
		{
			string mCustomerInfosql="select ResourceNumber,ResourceImageID,resourcePrice,resourceAmount,resourceJE,resourceUsage,resourceName,resourceSpec,ResourceClassCards from resourceInfo where customerName='"+SqlText(CustomerName)+"' and subcode='"+SqlText(UserName)+"' and resourceType='主材' ";
			CustomerTable=Conn.Customer.ExecuteReDataTableSql(mCustomerInfosql);
		}

		/// <summary>
		/// Linear scan per call; LoadMaterialType calls it once per type, so the cost grows with
		/// types times customer rows.
		/// </summary>
		private bool IsHasWorkNum(string number)
		{
			for (int i=0; i < CustomerTable.Rows.Count; i++)
			{
				// A type is marked as used only if at least one row has an amount whose text is
				// not "0". The check compares text, so the result depends on how the amount
				// formats as a string.
				if(CustomerTable.Rows[i]["ResourceNumber"].ToString()==number && CustomerTable.Rows[i]["resourceAmount"].ToString()!="0")
				{
					return true;
				}
			}
			return false;

		}

		/// <summary>
		/// Rebuilds TypeCollection with one empty MaterialType per listed type. It then reads the
		/// customer's rows, adds each row's floored total to its type and files its details as a
		/// usage, and finally writes the totals to LabelZJE and column 4.
		/// </summary>
		private void LoadCustomerMaterial(string number)
		{
			// The collection is rebuilt from every listed type on each load, so totals never
			// accumulate across reloads. The number argument is not used for filtering.
			TypeCollection.Clear();
			for (int i=0; i < listViewType.Items.Count; i++)
			{
				// The key is the hidden type number in SubItems[1], the same key that
				// resourceInfo.ResourceNumber is matched against.
				MaterialType type=new MaterialType(listViewType.Items[i].SubItems[1].Text);
				type.Unit=listViewType.Items[i].SubItems[2].Text;
				TypeCollection.Add(type);
			}
			string mCustomerInfosql="select ResourceNumber,ResourceImageID,resourcePrice,resourceAmount,resourceJE,resourceUsage,resourceName,resourceSpec,ResourceClassCards from resourceInfo where customerName='"+SqlText(CustomerName)+"' and subcode='"+SqlText(UserName)+"' and resourceType='主材' ";
			DataTable odt =Conn.Customer.ExecuteReDataTableSql(mCustomerInfosql);
			string ReNumber=string.Empty;
			double tJe=0;
			for (int i=0; i < odt.Rows.Count; i++)
			{
				ReNumber=odt.Rows[i]["ResourceNumber"].ToString();

				if(TypeCollection.Item(ReNumber)!=null)
				{
					if(odt.Rows[i]["ResourceJE"]!=DBNull.Value)tJe=(double)odt.Rows[i]["ResourceJE"]; else tJe=0;
					// Each row's total is floored to a whole unit before it is added, so type
					// totals and the grand total carry no fractions. For example, 99.8 adds 99. A
					// DB null counts as 0.
					TypeCollection.Item(ReNumber).AddMoney(Math.Floor(tJe));
					UsageItem UseItem=new UsageItem();
					UseItem.Name=odt.Rows[i]["ResourceUsage"].ToString();
					UseItem.ImageID=odt.Rows[i]["ResourceImageID"].ToString();
					// Price and amount are cast straight to double, so these columns must hold
					// non-null floating values for a row to load.
					UseItem.Price=(double)odt.Rows[i]["resourcePrice"];
					UseItem.Spec=odt.Rows[i]["resourceSpec"].ToString();
					UseItem.Amount=(double)odt.Rows[i]["resourceAmount"];
					UseItem.ResourceName=odt.Rows[i]["resourceName"].ToString();
					UseItem.CardsName=odt.Rows[i]["ResourceClassCards"].ToString();

					// A blank ResourceUsage makes this row the type's EmptyUsage instead of a
					// listed usage; see UsageImemCollection.Add.
					TypeCollection.Item(ReNumber).UsageCollection.Add(UseItem);
				}
				else
				{
					// Rows whose number matches no listed type are skipped. They only raise
					// IsError and never reach any total.
					IsError=true;
				}
			}
			odt.Dispose();

			// The grand total sums the floored type totals. For example, rows of 99.8 and 10.5 in
			// one type give 99 + 10 = 109.
			LabelZJE.Text=TypeCollection.Money.ToString();
			for (int i=0; i < listViewType.Items.Count; i++)
			{
				// Every listed type was added above, so this lookup is never null even for types
				// with no rows.
				listViewType.Items[i].SubItems[4].Text=TypeCollection.Item(listViewType.Items[i].SubItems[1].Text).Money.ToString();
			}
		}

		/// <summary>
		/// Shows the usages of type number in UsageMenu and fills the detail labels from the first
		/// usage. When the type has no named usages, it hides the picker and fills the labels from
		/// EmptyUsage.
		/// </summary>
		private void LoadCustomerMaterialMessage(string number)
		{
			linkLabelMaterialName.Links.Clear();
			// Built once and docked to fill panelUsage; later calls only clear its entries.
			if(UsageMenu==null)
			{
				UsageMenu=new ListBoxMenu();
				UsageMenu.SetCenterAlign();
				UsageMenu.MenuClick+=new ListBoxMenu.MenuClickEventHandler(UsageMenu_MenuClick);
				UsageMenu.Location=new Point(0,0);
				UsageMenu.Dock=DockStyle.Fill;
				panelUsage.Controls.Add(UsageMenu);
			}
			else UsageMenu.Clear();			

			// The number always comes from a listed type, so after LoadCustomerMaterial this
			// lookup finds an entry.
			if(TypeCollection.Item(number).UsageCollection.Count>0)
			{
				panelUsage.Visible=true;
				for (int i=0; i < TypeCollection.Item(number).UsageCollection.Count; i++)
				{
					UsageMenu.Add(TypeCollection.Item(number).UsageCollection.Item(i).Name);
				}
				// This check comes after the loop has already dereferenced the item, so it cannot
				// guard that loop.
				if(TypeCollection.Item(number)!=null)
				{
					// The first usage in row order becomes the default shown in the picker and
					// labels.
					UsageMenu.Text=TypeCollection.Item(number).UsageCollection.Item(0).Name;
					linkLabelMaterialName.Text=TypeCollection.Item(number).UsageCollection.Item(0).ResourceName;
					linkLabelMaterialName.Links.Clear();
					// The link data is "number|card|imageID", which the link click handler splits
					// back into three parts. Card names must not contain '|'.
					linkLabelMaterialName.Links.Add(0,linkLabelMaterialName.Text.Length,number+"|"+TypeCollection.Item(number).UsageCollection.Item(0).CardsName+"|"+TypeCollection.Item(number).UsageCollection.Item(0).ImageID);
					labelPrice.Text=TypeCollection.Item(number).UsageCollection.Item(0).Price.ToString();
					labelCardsName.Text=TypeCollection.Item(number).UsageCollection.Item(0).CardsName;
					labelAmount.Text=TypeCollection.Item(number).UsageCollection.Item(0).Amount.ToString();
					// This total is amount times price and is not floored, unlike the list totals.
					// For example, 12 × 35.5 shows 426.
					labelJE.Text=Convert.ToString((TypeCollection.Item(number).UsageCollection.Item(0).Amount)*(TypeCollection.Item(number).UsageCollection.Item(0).Price));
					labelUnit.Text=TypeCollection.Item(number).Unit;
				}
			}
			else
			{
				// Other handlers read panelUsage.Visible to decide whether to look usages up by
				// UsageMenu.Text or by the blank name.
				panelUsage.Visible=false;
				// With no named usages, the lookup for an empty name falls back to the type's
				// EmptyUsage. That is either the row stored with a blank usage or a blank default,
				// so these labels never read from a null item.
				UsageMenu.Text=TypeCollection.Item(number).UsageCollection.Item(string.Empty).Name;
				linkLabelMaterialName.Text=TypeCollection.Item(number).UsageCollection.Item(string.Empty).ResourceName;
				linkLabelMaterialName.Links.Add(0,linkLabelMaterialName.Text.Length,number+"|"+TypeCollection.Item(number).UsageCollection.Item(string.Empty).CardsName+"|"+TypeCollection.Item(number).UsageCollection.Item(string.Empty).ImageID);
				labelPrice.Text=TypeCollection.Item(number).UsageCollection.Item(string.Empty).Price.ToString();
				labelCardsName.Text=TypeCollection.Item(number).UsageCollection.Item(string.Empty).CardsName;
				labelAmount.Text=TypeCollection.Item(number).UsageCollection.Item(string.Empty).Amount.ToString();
				labelJE.Text=Convert.ToString((TypeCollection.Item(number).UsageCollection.Item(string.Empty).Amount)*(TypeCollection.Item(number).UsageCollection.Item(string.Empty).Price));
				labelUnit.Text=TypeCollection.Item(number).Unit;
			}
		}

		/// <summary>
		/// Resets the image area to the card list of type MaterialType. It clears the link and card
		/// menu, then loads one image and name per distinct catalogue card used by that type.
		/// </summary>
		private void LoadCards(string MaterialType)
		{
			linkLabelMaterialName.Text=string.Empty;
			linkLabelMaterialName.Links.Clear();
			CardsMenu.Clear();
			// Clearing panelImage removes any product list shown before, so the card list becomes
			// the only view.
			panelImage.Controls.Clear();
			panelImage.Controls.Add (listImageCards);			
			listImageCards.Items.Clear();
			// Tag remembers the type whose cards are shown. Card and usage handlers read it back
			// to look up that type.
			listImageCards.Tag=MaterialType;

			string sSQLS="select classCards,cardsimage from (";
			// The query lists distinct catalogue cards used by resources of this type, joined to
			// their card images. The type number fills both placeholders.
			sSQLS+="select classCards from resource  where typenumber='{0}' group by classcards";
			sSQLS+=") a inner join cards on a.classCards = cards.cardsName  where cards.cardsType='主材' and cards.typenumber='{1}'";
			sSQLS=string.Format(sSQLS,SqlText(MaterialType),SqlText(MaterialType));
			DataTable odt=Conn.Resource.ExecuteReDataTableSql(sSQLS);
			// Each call builds a new 180×90 image list and disposes the previous one before
			// replacing it.
			ImageList ls=new ImageList();
			ls.ImageSize=new Size(180,90);
			if(listImageCards.LargeImageList!=null) listImageCards.LargeImageList.Dispose();
			listImageCards.LargeImageList=ls;
			for(int i=0;i<odt.Rows.Count;i++)
			{
				ListViewItem li=new ListViewItem();

				// cardsimage is cast straight to bytes, so a NULL image would throw here. The
				// image index follows the row index because exactly one image is added per row.
				byte[] bytes=(byte[])odt.Rows[i]["cardsimage"];

				MemoryStream stream = new MemoryStream(bytes,0,bytes.Length);

				Bitmap img = new Bitmap(stream);

				ls.Images.Add(img);
				li.SubItems.Add(odt.Rows[i]["classCards"].ToString());
				CardsMenu.Add(odt.Rows[i]["classCards"].ToString());
				// ImageIndex i matches the image just added, because each row adds exactly one
				// image in order.
				li.ImageIndex=i;
				li.Text=li.SubItems[1].Text;
				li.BackColor=Color.White;
				listImageCards.Items.Add(li);
				stream.Close();
				stream=null;
			}
			// The card list is not paged, so an existing toolbar is reset to one page.
			if(Toolbar!=null)
			{
				Toolbar.PageCount=1;
				Toolbar.PageNo=1;
			}
			odt.Dispose();
		}

		#region 物料第二种显示
		/// <summary>
		/// Created on the first LoadMaterialImage and reused afterwards, so its four event handlers
		/// are attached only once.
		/// </summary>
		private MaterialItemList materialImageList;
		/// <summary>
		/// Convenience overload that binds with an empty image ID.
		/// </summary>
		private void LoadMaterialImage(string number,string CardsName)
		{
			LoadMaterialImage(number,CardsName,string.Empty);
		}

		private string m_SelectImageID;

		public string CustomerSelectImageID
		{
			get
			{
				return m_SelectImageID;
			}
			set
			{
				m_SelectImageID=value;
			}
		}

		/// <summary>
		/// Shows the products of type number on catalogue card CardsName. It binds them to
		/// materialImageList, passes ImageID to DataBind, and swaps the card list for the product
		/// list with the back button and card menu visible.
		/// </summary>
		private void LoadMaterialImage(string number,string CardsName,string ImageID)
		{
			CardsMenu.Text=CardsName;

			if(Toolbar!=null)Toolbar.Visible=true;
			pictureBack.Visible=true;

			string sSQLS="";

			// The join to ResourceType supplies each product's unit for the MemberUnit mapping.
			sSQLS="select ID,Name,price,spec,ImageName,[unit] from resource inner join ResourceType on resource.typeNumber = resourceType.typeNumber where resource.typenumber='";
			sSQLS+= SqlText(number)+"' and ClassCards='"+SqlText(CardsName)+"'";
			DataTable odt=Conn.Resource.ExecuteReDataTableSql(sSQLS);
			if(materialImageList==null)
			{
				materialImageList=new Material.MaterialItemList();
				materialImageList.AllowSelected=true;
				materialImageList.Completed+=new MaterialItemList.CompletedEventHandler(materialImageList_Completed);
				materialImageList.ImageClick+=new MaterialItemList.ImageClickEventHandler(materialImageList_ImageClick);
				materialImageList.SelectedIndexChanged+=new MaterialItemList.SelectedIndexEventHandler(materialImageList_SelectedIndexChanged);	
				materialImageList.Selected+=new MaterialItemList.SelectedEventHandler(materialImageList_Selected);
			}
			if(Toolbar!=null)Toolbar.PageNo=1;

			materialImageList.Dock=DockStyle.Fill;
			// Product image files are read from the Data\Resource folder under the application's
			// base directory.
			materialImageList.FilePath=AppDomain.CurrentDomain.BaseDirectory+"\\Data\\Resource\\";
			// These mappings name the columns of the query above, so the query's column list and
			// these strings must change together.
			materialImageList.DataSourceAttributes.MemberID="ID";
			materialImageList.DataSourceAttributes.MemberName="Name";
			materialImageList.DataSourceAttributes.MemberPrice="price";
			materialImageList.DataSourceAttributes.MemberSpec="spec";
			materialImageList.DataSourceAttributes.MemberImage="ImageName";
			materialImageList.DataSourceAttributes.MemberUnit="unit";
			materialImageList.DataSource=odt;
			// Binding raises Completed, whose handler creates or syncs the page toolbar.
			materialImageList.DataBind(ImageID);

			panelImage.Controls.Clear();
			// The back button is created once in Load and added to the form here. It returns from
			// the product view to the card list.
			this.Controls.Add(pictureBack);
			panelImage.Controls.Add(materialImageList);
			// The card menu is shown here so the user can switch cards while viewing products.
			panelContextMenu.Visible=true;
			odt.Dispose();
		}
		#endregion
		private Interop.Library.Button pictureBack;
		/// <summary>
		/// Opens the products of the double-clicked card and preselects the image ID stored for the
		/// current usage.
		/// </summary>
		private void listImageCards_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(IsFinish)
			{
				if(Toolbar!=null)
				{
					Toolbar.PageNo=1;
				}
				if(listImageCards.SelectedIndices.Count>0)
				{
					string ImageID=string.Empty;
					// A visible usage panel means the type has named usages, so the picked usage's
					// image ID is used; otherwise the blank-usage row's ID is used.
					if(panelUsage.Visible)
					{
						ImageID=TypeCollection.Item(listImageCards.Tag.ToString()).UsageCollection.Item(UsageMenu.Text).ImageID;
					}
					else
					{
						ImageID=TypeCollection.Item(listImageCards.Tag.ToString()).UsageCollection.Item(string.Empty).ImageID;
					}

					// SubItems[1] holds the card name set by LoadCards, which is the same text as
					// the item label.
					LoadMaterialImage(listImageCards.Tag.ToString(),listImageCards.SelectedItems[0].SubItems[1].Text,ImageID);
				}
			}
		}

		/// <summary>
		/// Handles materialImageList's Completed event after a bind.
		/// </summary>
		private void materialImageList_Completed(object sender, System.EventArgs e)
		{
			// The page toolbar is created lazily on the first completed bind and then synced to
			// the list's page count and number.
			if(Toolbar==null)
			{
				Toolbar=new Material.PageChangeToolBar();
				Toolbar.PageChanged+=new PageChangeToolBar.PageChangedEventHandler(Toolbar_PageChanged);
				Toolbar.BackColor=Color.Transparent;
				this.panelToolBar.Controls.Add(Toolbar);
			}
			Toolbar.PageCount=materialImageList.PageCount;
			Toolbar.PageNo=materialImageList.PageNo;
			panelToolBar.Visible=true;
			
		}

		private ShowImage imageViewer;

		/// <summary>
		/// Opens the highlighted product's image file in a modal viewer.
		/// </summary>
		private void materialImageList_ImageClick(object sender, System.EventArgs e)
		{
			// Only one image viewer is kept. The previous one is disposed before a new modal one
			// opens.
			if(imageViewer!=null && !imageViewer.IsDisposed)
			{
				imageViewer.Dispose();
			}
			imageViewer=new Material.ShowImage();
			imageViewer.FileName=materialImageList.SelectedItem.ImagePath;
			imageViewer.ShowDialog();
		}

		/// <summary>
		/// Forwards toolbar paging to the product list. The toolbar exists only after
		/// materialImageList has completed a bind, so the list is already built.
		/// </summary>
		private void Toolbar_PageChanged(object sender,int PageNo)
		{
			materialImageList.PageNo=Toolbar.PageNo;
		}

		/// <summary>
		/// Loads the products of the clicked menu item's card for the current type without
		/// preselecting one.
		/// </summary>
		private void contextMenu_Click(object sender, System.EventArgs e)
		{
			MenuItem mi=(MenuItem)sender;
			LoadMaterialImage(listImageCards.Tag.ToString(),mi.Text);
		}

		/// <summary>
		/// A card picked from CardsMenu reloads products for that card. UsageMenu.Visible follows
		/// panelUsage, because a control reads as not visible when its parent is hidden.
		/// </summary>
		private void CardsMenu_MenuClick(object sender,string MenuText)
		{
			string ImageID=string.Empty;
			if(UsageMenu.Visible)
			{
				ImageID=TypeCollection.Item(listImageCards.Tag.ToString()).UsageCollection.Item(UsageMenu.Text).ImageID;
			}
			else
			{
				ImageID=TypeCollection.Item(listImageCards.Tag.ToString()).UsageCollection.Item(string.Empty).ImageID;
			}
			LoadMaterialImage(listImageCards.Tag.ToString(),MenuText,ImageID);
		}

		/// <summary>
		/// Type selection resets the toolbar and back button, recolours the rows, stores the new
		/// index in Tag, and reloads cards, totals and usage details in the same order as
		/// LoadMaterialType.
		/// </summary>
		private void listViewType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// pictureBack was created in Load before this handler was attached, so it is never
			// null here.
			pictureBack.Visible=false;
			if(IsFinish)
			{
				if(Toolbar!=null)
				{
					Toolbar.Visible=false;
					Toolbar.PageNo=1;
				}
				if(listViewType.SelectedIndices.Count>0)
				{
					// Only the rows that are not selected are turned white; the selected row is
					// drawn by the ListView's own selection.
					for (int i=0; i < listViewType.Items.Count; i++)
					{
						if(i!=listViewType.SelectedItems[0].Index)
						{
							listViewType.Items[i].BackColor = Color.White;
							listViewType.Items[i].ForeColor =Color.Black;
						}
					}
					labelType.Text=listViewType.SelectedItems[0].SubItems[3].Text;
					listViewType.Tag=listViewType.SelectedItems[0].Index;
					panelContextMenu.Visible=false;
					LoadCards(listViewType.SelectedItems[0].SubItems[1].Text);
					LoadCustomerMaterial(listViewType.SelectedItems[0].SubItems[1].Text);
					LoadCustomerMaterialMessage(listViewType.SelectedItems[0].SubItems[1].Text);
				}
				else
				{
					// Clicking empty space raises this event with nothing selected, so the last
					// type stored in Tag is repainted blue.
					if(listViewType.Tag!=null)
					{
						listViewType.Items[int.Parse(listViewType.Tag.ToString())].BackColor = Color.Blue;
						listViewType.Items[int.Parse(listViewType.Tag.ToString())].ForeColor =Color.White;
					}
				}
			}
		}

		/// <summary>
		/// Opens the product view for the type, card and image ID carried in the clicked link.
		/// </summary>
		private void linkLabelMaterialName_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The link data is expected as "number|card|imageID", the same form built wherever
			// links are added.
			string[] strs=e.Link.LinkData.ToString().Split('|');
			LoadMaterialImage(strs[0],strs[1],strs[2]);
		}

		/// <summary>
		/// Switching usage refreshes the detail labels and link from that usage. It then shows
		/// either the card list or the chosen product.
		/// </summary>
		private void UsageMenu_MenuClick(object sender,string MenuText)
		{
			// Tag was set to the selected row index during loading or type selection, so it names
			// the current type.
			string number=listViewType.Items[(int)listViewType.Tag].SubItems[1].Text;
			linkLabelMaterialName.Links.Clear();
			if(TypeCollection.Item(number)!=null)
			{
				linkLabelMaterialName.Text=TypeCollection.Item(number).UsageCollection.Item(MenuText).ResourceName;
				linkLabelMaterialName.Links.Add(0,linkLabelMaterialName.Text.Length,number+"|"+TypeCollection.Item(number).UsageCollection.Item(MenuText).CardsName+"|"+TypeCollection.Item(number).UsageCollection.Item(MenuText).ImageID);
				labelPrice.Text=TypeCollection.Item(number).UsageCollection.Item(MenuText).Price.ToString();
				labelCardsName.Text=TypeCollection.Item(number).UsageCollection.Item(MenuText).CardsName;
				labelAmount.Text=TypeCollection.Item(number).UsageCollection.Item(MenuText).Amount.ToString();
				labelJE.Text=Convert.ToString((TypeCollection.Item(number).UsageCollection.Item(MenuText).Amount)*(TypeCollection.Item(number).UsageCollection.Item(MenuText).Price));
				labelUnit.Text=TypeCollection.Item(number).Unit;
				// An image ID of "0" means no product is chosen, so the card list is shown.
				// Otherwise the view opens on the chosen product's card with that product
				// preselected.
				if(TypeCollection.Item(number).UsageCollection.Item(MenuText).ImageID=="0")
					LoadCards(number);
				else
					LoadMaterialImage(number,labelCardsName.Text,TypeCollection.Item(number).UsageCollection.Item(MenuText).ImageID);
			}
		}

		/// <summary>
		/// Reapplies the blue and white colours to the row stored in Tag.
		/// </summary>
		private void listViewType_Leave(object sender, System.EventArgs e)
		{
			if(listViewType.Tag!=null)
			{
				listViewType.Items[int.Parse(listViewType.Tag.ToString())].BackColor = Color.Blue;
				listViewType.Items[int.Parse(listViewType.Tag.ToString())].ForeColor =Color.White;
			}
		}

		private void labelSpec_TextChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Updates the name, card and price labels when a product is highlighted. For example,
		/// price "35.5" with amount "12" shows 426.
		/// </summary>
		private void materialImageList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Tag holds a boxed int set from an item index. The unboxing cast would fail if Tag
			// were ever a string.
			int index=(int)listViewType.Tag;
			string ResourceNumber=listViewType.Items[index].SubItems[1].Text;
			linkLabelMaterialName.Links.Clear();
			linkLabelMaterialName.Text=materialImageList.SelectedItem.Name;
			labelCardsName.Text=CardsMenu.Text;
			labelPrice.Text=materialImageList.SelectedItem.Price.ToString();
			// The total is only recomputed when an amount is shown. Price and amount are parsed
			// with the current culture.
			if(labelAmount.Text!=string.Empty)
				labelJE.Text=Convert.ToString(double.Parse(materialImageList.SelectedItem.Price)*double.Parse(labelAmount.Text));
			else
				labelJE.Text=string.Empty;

			// A link is only offered once the product is selected. An unselected highlight shows
			// the name without a link.
			if(materialImageList.SelectedItem.Selected)
				linkLabelMaterialName.Links.Add(0,linkLabelMaterialName.Text.Length,ResourceNumber+"|"+CardsMenu.Text+"|"+materialImageList.SelectedItem.ID);
		}

		/// <summary>
		/// Saves the product choice for the current type, and the current usage if one is showing.
		/// It then reloads totals from the database.
		/// </summary>
		private void materialImageList_Selected(object sender,string ButtonText)
		{
			int index=(int)listViewType.Tag;
			string ResourceNumber=listViewType.Items[index].SubItems[1].Text;

			string updatesql="";
			// The WHERE clause is built first and the SET part is put in front of it in each
			// branch.
			updatesql+="where CustomerName='"+SqlText(CustomerName);
			updatesql+="' and ResourceType='主材' and subCode='"+SqlText(UserName);
			updatesql+="' and resourceNumber='"+SqlText(ResourceNumber)+"'";

			// The usage filter is only added when the usage list is showing. A type without named
			// usages therefore updates every row of that type for this customer and user.
			if(this.panelUsage.Visible) updatesql+=" and ResourceUsage='"+SqlText(this.UsageMenu.Text)+"'";
			switch(ButtonText)
			{
				case "选定":
					// A row with no amount cannot be selected. An amount that is empty or exactly
					// "0" unticks the item and reassigns SelectedIndex to refresh the list, then
					// returns before any update is sent.
					if(this.labelAmount.Text==string.Empty||this.labelAmount.Text=="0")
					{
						materialImageList.SelectedItem.Selected=false;
						materialImageList.SelectedIndex=materialImageList.SelectedIndex;
						this.ShowMessage("工程量为零，不能选定");
						return;
					}
					linkLabelMaterialName.Links.Clear();
					linkLabelMaterialName.Links.Add(0,linkLabelMaterialName.Text.Length,ResourceNumber+"|"+CardsMenu.Text+"|"+materialImageList.SelectedItem.ID);

					// Selecting writes the chosen product's image ID, price, catalogue card, spec
					// and name, and sets the total to price times the amount shown in labelAmount.
					// For example, price 35.5 and amount 12 store 426. Numbers are formatted with
					// the invariant culture so the decimal point stays a dot in the SQL text
					// whatever the machine locale is.
					updatesql="update ResourceInfo set ResourceImageID={0},ResourcePrice={1},ResourceJE={2},ResourceClassCards='{3}',ResourceSpec='{4}',ResourceName='{5}' "+updatesql;
					// The product ID is converted with Convert.ToInt64, so it must be integer
					// text; for example, "0042" is written as 42.
					updatesql=string.Format(updatesql,Convert.ToInt64(materialImageList.SelectedItem.ID).ToString(System.Globalization.CultureInfo.InvariantCulture),
						double.Parse(materialImageList.SelectedItem.Price).ToString(System.Globalization.CultureInfo.InvariantCulture),
						((double.Parse(materialImageList.SelectedItem.Price))*(double.Parse(this.labelAmount.Text))).ToString(System.Globalization.CultureInfo.InvariantCulture),
						SqlText(CardsMenu.Text),SqlText(materialImageList.SelectedItem.Spec),SqlText(materialImageList.SelectedItem.Name));
					break;
				default:
					linkLabelMaterialName.Links.Clear();
					// Any button text other than "选定" clears the choice. It resets name, image,
					// price, total, card and spec but leaves the amount untouched.
					updatesql="update ResourceInfo set ResourceName='',ResourceImageID=0,ResourcePrice=0,ResourceJE=0,ResourceClassCards='',ResourceSpec='' "+updatesql;
					break;
			}
			// Runs the update for both selecting and clearing; the early return above is the only
			// path that skips it.
			Conn.Customer.ExecuteSql(updatesql);

			// The reload rebuilds every type total from the database, so the list column and the
			// grand total show the saved figures.
			LoadCustomerMaterial(ResourceNumber);
		}

		/// <summary>
		/// Returns from the product list to the card list and hides the toolbar, back button and
		/// card menu; the model and detail labels are left as they are.
		/// </summary>
		private void pictureBack_Click(object sender,EventArgs e)
		{
			this.panelImage.Controls.Clear();
			panelImage.Controls.Add(this.listImageCards);
			this.panelToolBar.Visible=false;
			pictureBack.Visible=false;
			panelContextMenu.Visible=false;
			if(Toolbar!=null)Toolbar.PageNo=1;
		}

		/// <summary>
		/// Handles VisibleChanged and acts only when the window becomes visible.
		/// </summary>
		private void FrmCustomerMaterial_VisibleChanged(object sender, EventArgs e)
		{
			if(this.Visible)
			{
				// The minimize button is recreated each time the form becomes visible, and the old
				// one is disposed first.
				if(MinButton!=null && !MinButton.IsDisposed)MinButton.Dispose();
				MinButton=new BELRIZO.Button.WorkWindowMin();
				MinButton.Click+=new EventHandler(MinButton_Click);
				panelMin.Controls.Add(MinButton);
			}
		}
		private BELRIZO.Button.WorkWindowMin MinButton;

		/// <summary>
		/// Records this form's Name as the active one before asking MainForm to minimize.
		/// </summary>
		private void MinButton_Click(object sender,EventArgs e)
		{
			MainForm.ActiveFormName=Name;
			MainForm.Min();
		}

		/// <summary>
		/// Sets the tooltip to the hovered type's name from SubItems[3], or clears it when the
		/// pointer is over no row.
		/// </summary>
		private void listViewType_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListViewItem lviSelected=listViewType.GetItemAt(e.X,e.Y);
			if (lviSelected!=null) 
			{
				toolTip.SetToolTip(listViewType,lviSelected.SubItems[3].Text);
			}
			else
			{
				toolTip.SetToolTip(listViewType,string.Empty);
			}
		}
	}
}
