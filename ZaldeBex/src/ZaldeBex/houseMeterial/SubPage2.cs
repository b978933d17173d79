/*
 * A Windows Forms user control that lists the material rows for one type number and shows, for
 * each row, its money amount, quantity and sub ID from the customer's saved data, plus a running
 * total. The caller sets CustomerName, UserName, TypeNumber, CardName, HouseName and PartName,
 * then calls DataBind, which loads the customer rows and the names present in ResourceFx, queries
 * ResourceName and fills the list. Selecting a row stores its index in listSubMessage.Tag and
 * raises PartSelectedIndex. The Amount and SubID setters then write into that row, and Cale
 * recomputes its money and the total.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Security.AccessControl;
using System.Security.Principal;
using Interop.Runtime;
using Interop.Library;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ZaldeBex.houseMeterial
{
    /// <summary>
    /// SubPage2 的摘要说明。
    /// </summary>
    public class SubPage2 : System.Windows.Forms.UserControl
    {
        #region 成员注释
        private System.Windows.Forms.Label labelTypeName;
        /// <summary>
        /// Column layout: index 0 is the item text (left empty, only the icon shows), 1 the
        /// resource name, 2 the money amount, 3 the quantity and 4 the sub ID; columns 3 and 4 have
        /// width 0 so they are hidden but still read and written.
        /// </summary>
        private System.Windows.Forms.ListView listSubMessage;
        private System.Windows.Forms.ColumnHeader columnID;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnZJE;
        private System.Windows.Forms.Label labelPartName;
        private System.Windows.Forms.Label labelSubName;
        private System.Windows.Forms.Label labelUnit;
        private System.Windows.Forms.Label labelPrice;
        private System.Windows.Forms.ColumnHeader columnAmount;
        private System.Windows.Forms.ColumnHeader columnSubID;
        private System.Windows.Forms.Label labelHJ;
        private System.Windows.Forms.Label labelSub;
        private System.Windows.Forms.Label labelAmount;
        private System.Windows.Forms.ImageList imageList;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created lazily by DataBind; queries go through its Customer and HouseMaterial members.
        /// </summary>
        private Interop.Runtime.SqlConnection Conn;
        /// <summary>
        /// CustomerName and UserName filter the resourcejj query, matched against customerName and
        /// subCode respectively.
        /// </summary>
        public string CustomerName = string.Empty;
        public string UserName = string.Empty;
        private string _TypeNumber = string.Empty;
        /// <summary>
        /// Filled by LoadCustomerData; GetResourceInfo searches it by resourceName for each list
        /// row.
        /// </summary>
        private System.Data.DataTable CustomerTable;            //客户商品数据
        /// <summary>
        /// One row per distinct name from ResourceFx; IsHasData uses it to choose each row's icon.
        /// </summary>
        private System.Data.DataTable Message;
        private string _SubID = string.Empty;
        private string _CardName = string.Empty;
        private string _HouseName = string.Empty;
        #endregion

        #region 构造函数、析构函数         
        /// <summary>
        /// The selection handler is attached here, while the Leave handler is attached in
        /// SubPage2_Load.
        /// </summary>
        public SubPage2()
        {
            // 该调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();

            //初始化 选择框
            listSubMessage.SelectedIndexChanged += new EventHandler(this.listSubMessage_SelectedIndexChanged);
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
        #endregion

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubPage2));
            this.labelTypeName = new System.Windows.Forms.Label();
            this.listSubMessage = new System.Windows.Forms.ListView();
            this.columnID = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnZJE = new System.Windows.Forms.ColumnHeader();
            this.columnAmount = new System.Windows.Forms.ColumnHeader();
            this.columnSubID = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.labelPartName = new System.Windows.Forms.Label();
            this.labelSubName = new System.Windows.Forms.Label();
            this.labelUnit = new System.Windows.Forms.Label();
            this.labelPrice = new System.Windows.Forms.Label();
            this.labelHJ = new System.Windows.Forms.Label();
            this.labelSub = new System.Windows.Forms.Label();
            this.labelAmount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTypeName
            // 
            this.labelTypeName.BackColor = System.Drawing.Color.White;
            this.labelTypeName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.labelTypeName.Location = new System.Drawing.Point(91, 8);
            this.labelTypeName.Name = "labelTypeName";
            this.labelTypeName.Size = new System.Drawing.Size(96, 16);
            this.labelTypeName.TabIndex = 1;
            this.labelTypeName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // listSubMessage
            // 
            this.listSubMessage.BackColor = System.Drawing.Color.White;
            this.listSubMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listSubMessage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnID,
            this.columnName,
            this.columnZJE,
            this.columnAmount,
            this.columnSubID});
            this.listSubMessage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.listSubMessage.FullRowSelect = true;
            this.listSubMessage.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listSubMessage.Location = new System.Drawing.Point(8, 101);
            this.listSubMessage.Name = "listSubMessage";
            this.listSubMessage.Size = new System.Drawing.Size(186, 80);
            this.listSubMessage.SmallImageList = this.imageList;
            this.listSubMessage.TabIndex = 46;
            this.listSubMessage.UseCompatibleStateImageBehavior = false;
            this.listSubMessage.View = System.Windows.Forms.View.Details;
            // 
            // columnID
            // 
            this.columnID.Width = 16;
            // 
            // columnName
            // 
            this.columnName.Width = 90;
            // 
            // columnZJE
            // 
            this.columnZJE.Width = 56;
            // 
            // columnAmount
            // 
            this.columnAmount.Text = "";
            this.columnAmount.Width = 0;
            // 
            // columnSubID
            // 
            this.columnSubID.Text = "";
            this.columnSubID.Width = 0;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            // 
            // labelPartName
            // 
            this.labelPartName.BackColor = System.Drawing.Color.White;
            this.labelPartName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.labelPartName.Location = new System.Drawing.Point(91, 43);
            this.labelPartName.Name = "labelPartName";
            this.labelPartName.Size = new System.Drawing.Size(96, 16);
            this.labelPartName.TabIndex = 47;
            this.labelPartName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelSubName
            // 
            this.labelSubName.BackColor = System.Drawing.Color.White;
            this.labelSubName.Location = new System.Drawing.Point(95, 194);
            this.labelSubName.Name = "labelSubName";
            this.labelSubName.Size = new System.Drawing.Size(78, 14);
            this.labelSubName.TabIndex = 49;
            this.labelSubName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelUnit
            // 
            this.labelUnit.BackColor = System.Drawing.Color.White;
            this.labelUnit.Location = new System.Drawing.Point(95, 218);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new System.Drawing.Size(80, 16);
            this.labelUnit.TabIndex = 50;
            this.labelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelPrice
            // 
            this.labelPrice.BackColor = System.Drawing.Color.White;
            this.labelPrice.Location = new System.Drawing.Point(96, 241);
            this.labelPrice.Name = "labelPrice";
            this.labelPrice.Size = new System.Drawing.Size(78, 16);
            this.labelPrice.TabIndex = 51;
            this.labelPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelHJ
            // 
            this.labelHJ.BackColor = System.Drawing.Color.White;
            this.labelHJ.Location = new System.Drawing.Point(131, 295);
            this.labelHJ.Name = "labelHJ";
            this.labelHJ.Size = new System.Drawing.Size(56, 16);
            this.labelHJ.TabIndex = 52;
            this.labelHJ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelSub
            // 
            this.labelSub.BackColor = System.Drawing.Color.White;
            this.labelSub.Location = new System.Drawing.Point(17, 295);
            this.labelSub.Name = "labelSub";
            this.labelSub.Size = new System.Drawing.Size(56, 16);
            this.labelSub.TabIndex = 53;
            this.labelSub.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelAmount
            // 
            this.labelAmount.BackColor = System.Drawing.Color.White;
            this.labelAmount.Location = new System.Drawing.Point(95, 267);
            this.labelAmount.Name = "labelAmount";
            this.labelAmount.Size = new System.Drawing.Size(78, 16);
            this.labelAmount.TabIndex = 54;
            this.labelAmount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SubPage2
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.labelAmount);
            this.Controls.Add(this.labelSub);
            this.Controls.Add(this.labelHJ);
            this.Controls.Add(this.labelPrice);
            this.Controls.Add(this.labelUnit);
            this.Controls.Add(this.labelSubName);
            this.Controls.Add(this.labelPartName);
            this.Controls.Add(this.listSubMessage);
            this.Controls.Add(this.labelTypeName);
            this.Name = "SubPage2";
            this.Size = new System.Drawing.Size(200, 332);
            this.Load += new System.EventHandler(this.SubPage2_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region 属性
        /// <summary>
        /// 类型编号
        /// </summary>
        public string TypeNumber
        {
            get { return _TypeNumber; }
            set { _TypeNumber = value; }
        }
        /// <summary>
        /// 物料编号
        /// </summary>
        public string SubID
        {
            // Write-only: the value is stored and, when a row is selected, mirrored into its
            // hidden column 4.
            set 
            {
                _SubID = value;

                //如果已经选定, 则同步显示
                if (listSubMessage.Tag != null)
                {
                    // Tag holds the selected index as a boxed int; ToString followed by int.Parse
                    // recovers it.
                    listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].SubItems[4].Text = value;
                }
            }
        }

        /// <summary>
        /// 材料名称
        /// </summary>
        public string SubBName
        {
            get { return labelSubName.Text; }
            set { labelSubName.Text = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return labelUnit.Text; }
            set { labelUnit.Text = value; }
        }
        /// <summary>
        /// 类别
        /// </summary>
        public string TypeName
        {
            // Write-only; the same text appears in both the header label and the label beside the
            // total.
            set 
            {
                labelTypeName.Text = value;
                labelSub.Text = value;
            }
        }

        /// <summary>
        /// 橱柜名
        /// </summary>
        public string CardName
        {
            get { return _CardName; }
            set { _CardName = value; }
        }

        /// <summary>
        /// 房间型号名
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 区域
        /// </summary>
        public string PartName
        {
            get { return labelPartName.Text; }
            set { labelPartName.Text = value; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public string Price
        {
            get { return labelPrice.Text; }
            set { labelPrice.Text = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public string Amount
        {
            get 
            {
                // Reads the quantity from the selected row's hidden column 3, not from
                // labelAmount; returns "0" when nothing has been selected since the last DataBind.
                if (listSubMessage.Tag != null)
                {
                    return listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].SubItems[3].Text;
                }
                else
                {
                    return "0";
                }
            }
            set 
            {
                // labelAmount is updated even when no row is selected, but the row cell only when
                // one is.
                labelAmount.Text = value;

                //如果已经选定, 则同步显示
                if (listSubMessage.Tag != null)
                {
                    listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].SubItems[3].Text = value;
                }
            }
        }
        /// <summary>
        /// 子流程名称
        /// </summary>
        public string SubName
        {
            get 
            {
                // Returns the selected row's name from column 1, or an empty string when no row is
                // selected.
                if (listSubMessage.Tag != null)
                {
                    return listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].SubItems[1].Text;
                }
                else
                {
                    return "";
                }
            }

        }
        #endregion

        #region 公共方法

        //计算
        public void Cale()
        {
            //改变选定记录的值
            if (listSubMessage.Tag != null)
            {
                // Writes Price times the selected row's quantity into column 2, e.g. Price "12.5"
                // and quantity "4" give "50". double.Parse throws when either text is empty or not
                // a number.
                listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].SubItems[2].Text = Convert.ToString((double.Parse(Price) * double.Parse(Amount)));
            }
            
            //计算合计
            CaleData();
        }

        /// <summary>
        /// 计算统计数据
        /// </summary>
        private void CaleData()
        {
            // Totals column 2 of every row; cells that IsNumeric rejects add nothing, so rows
            // without saved data do not break the sum.
            double total = 0;

            for (int i = 0; i < listSubMessage.Items.Count; i++)
            {
                string cellText = listSubMessage.Items[i].SubItems[2].Text;
                if (Interop.Runtime.String.IsNumeric(cellText))
                {
                    total = total + double.Parse(cellText);
                }
            }

            labelHJ.Text = total.ToString();
        }

        /// <summary>
        /// SQL 文本转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside the quoted SQL literals below,
            // e.g. a'b becomes a''b; null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 装载客户商品数据
        /// </summary>
        private void LoadCustomerData()
        {
            string SqlStr;

            //取物品属性信息，看物品是否有
            SqlStr = "select ResourceSubID,resourceName,ResourceAmount,ResourceJE from resourcejj " +
                    " where customerName='" + SqlText(CustomerName) + "' and subCode='" + SqlText(UserName) + "'";

            // TypeNumber and PartName narrow the query further; PartName is the label's text, so
            // it must be set before DataBind for the query to use it.
            SqlStr = SqlStr + " and resourceNumber='" + SqlText(TypeNumber) + "'";
            SqlStr = SqlStr + " and resourcePart='" + SqlText(PartName) + "'";  //区域

            CustomerTable = Conn.Customer.ExecuteReDataTableSql(SqlStr);
        }

        /// <summary>
        /// 从已经查询的客户信息表里面获取详细数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="JE"></param>
        /// <param name="Amount"></param>
        /// <param name="subID"></param>
        private void  GetResourceInfo(string name,ref string JE,ref string Amount,ref string subID)
        {
            if (CustomerTable == null) return;
            // There is no break, so when several rows share a name the last one wins; with no
            // match the ref values stay as passed in (empty from DataBind).
            for (int i = 0; i < CustomerTable.Rows.Count; i++)
            {
                if (CustomerTable.Rows[i]["resourceName"].ToString() == name)
                {
                    JE = CustomerTable.Rows[i]["resourceJE"].ToString();
                    Amount = CustomerTable.Rows[i]["resourceAmount"].ToString();
                    subID = CustomerTable.Rows[i]["resourceSubID"].ToString();
                }
            }
        }

        /// <summary>
        /// 装载左侧菜单数据
        /// </summary>
        private void InitMessage()
        {
            // Group by name gives one row per name for this type number, card and house, which
            // IsHasData then scans.
            string SqlStr;

            //只加载对应的数据
            SqlStr = "select name from ResourceFx where typeNumber='"+SqlText(_TypeNumber)+ "' and classcards='"+SqlText(CardName)+"' and houseName='"+SqlText(HouseName) +"' " +
                     " group by name";

            Message = Conn.HouseMaterial.ExecuteReDataTableSql(SqlStr);
        }
        /// <summary>
        /// 根据第二级菜单名称进行判断是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsHasData(string name)
        {
            // With no loaded table every name counts as absent, so every row gets icon 1.
            if (Message != null)
            {
                for (int i = 0; i < Message.Rows.Count; i++)
                {
                    if (Message.Rows[i][0].ToString() == name) return true;
                }
            }

            return false;
        }

        public void DataBind()
        {
            // Both tables must be loaded before the loop, since GetResourceInfo and IsHasData read
            // CustomerTable and Message.
            if (Conn == null) Conn = new Interop.Runtime.SqlConnection();

            InitMessage();
            LoadCustomerData();

            string SqlStr;
            SqlStr = "select * from ResourceName where resourceNumber='" + SqlText(_TypeNumber) + "'";

            //绑定相应区域的菜单数据
            System.Data.DataTable TempDt = Conn.HouseMaterial.ExecuteReDataTableSql(SqlStr);

            // Tag is reset before the items are cleared so no stale index can point past the new
            // rows.
            listSubMessage.Tag = null;
            listSubMessage.Items.Clear();

            double TempMoney = 0;

            for (int i = 0; i < TempDt.Rows.Count; i++)
            {
                ListViewItem TempIVI = new ListViewItem();

                //绑定客户商品数据
                string JE = string.Empty;
                string Amount = string.Empty;
                string subID = string.Empty;

                GetResourceInfo(TempDt.Rows[i]["resourceName"].ToString(),ref JE,ref Amount,ref subID);   //查看已经进入调出的数据

                // Icon 0 when the name appears in ResourceFx for this card and house, otherwise
                // icon 1.
                TempIVI.ImageIndex = IsHasData(TempDt.Rows[i]["resourceName"].ToString())?0:1;
                // Subitem 0 already exists as the item text, so these four adds land at indices 1
                // to 4.
                TempIVI.SubItems.Add(TempDt.Rows[i]["resourceName"].ToString());
                TempIVI.SubItems.Add(JE);
                TempIVI.SubItems.Add(Amount);
                TempIVI.SubItems.Add(subID);

                // An empty money amount counts as 0 for the total, while the cell itself keeps its
                // empty text.
                if (JE == string.Empty) JE = "0";

                // Unlike CaleData, this parse is not guarded, so a stored amount that is not a
                // number throws here.
                TempMoney = TempMoney + double.Parse(JE);

                listSubMessage.Items.Add(TempIVI);
            }

            labelHJ.Text = TempMoney.ToString();

            if (listSubMessage.Items.Count > 0)
            {
                // Selecting the first row lets the selection handler set Tag and raise
                // PartSelectedIndex; an empty list raises it with empty strings instead, so
                // listeners still hear of the rebind.
                listSubMessage.Items[0].Selected = true;
            }
            else
            {
                OnPartSelectedIndex(string.Empty, string.Empty);
            }
        }

        #endregion

        #region 事件处理程序
        private void SubPage2_Load(object sender, System.EventArgs e)
        {
            //设置listview
            listSubMessage.Leave += new EventHandler(this.listSubMessage_Leave);
        }

        //选择 type

        public delegate void PartSelectedIndexEventHandler(object sender, string subName, string SelectID);
        /// <summary>
        /// Carries the row name from column 1 and the sub ID from column 4.
        /// </summary>
        public event PartSelectedIndexEventHandler PartSelectedIndex;

        protected void OnPartSelectedIndex(string subName, string SelectID)
        {
            // Raised only when something has subscribed.
            if (PartSelectedIndex != null) this.PartSelectedIndex(this, subName, SelectID);
        }

        private void listSubMessage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With a selection, other rows get default colours, Tag takes the new index, and
            // listeners are told. When the selection becomes empty, the row at Tag is painted blue
            // so it stays marked.
            if (listSubMessage.SelectedIndices.Count > 0)
            {
                //清除其它选定
                for (int i = 0; i < listSubMessage.Items.Count; i++)
                {
                    // Only rows other than the selected one are reset; the selected row's colours
                    // are left to the list.
                    if (i != listSubMessage.SelectedItems[0].Index)
                    {
                        listSubMessage.Items[i].BackColor = System.Drawing.Color.White;
                        listSubMessage.Items[i].ForeColor = System.Drawing.Color.Black;

                    }
                }

                // Tag holds the index of the selected row. The SubID, Amount, SubName, Cale and
                // highlighting code read it back with int.Parse, and it stays null until a row has
                // been selected since the last DataBind.
                listSubMessage.Tag = listSubMessage.SelectedItems[0].Index;

                // Shows the chosen row's quantity in the label, which the Amount setter later
                // keeps in step.
                labelAmount.Text = listSubMessage.SelectedItems[0].SubItems[3].Text;

                OnPartSelectedIndex(listSubMessage.SelectedItems[0].SubItems[1].Text, listSubMessage.SelectedItems[0].SubItems[4].Text);
            }
            else
            {
                // Tag is not cleared here, so the properties and Cale keep acting on the last
                // chosen row.
                if (listSubMessage.Tag != null)
                {
                    listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].BackColor = System.Drawing.Color.Blue;
                    listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].ForeColor = System.Drawing.Color.White;
                }
            }


           
        }

        //手动激活一个消息
        public void OnPartSelectedIndex()
        {
            // Re-raises the event for row 0 whatever is currently selected, or with empty strings
            // when the list is empty.
            if (listSubMessage.Items.Count > 0)
            {
                OnPartSelectedIndex(listSubMessage.Items[0].SubItems[1].Text, listSubMessage.Items[0].SubItems[4].Text);
            }
            else
            {
                OnPartSelectedIndex(string.Empty,string.Empty);
            }
        }

        private void listSubMessage_Leave(object sender, System.EventArgs e)
        {
            // On leaving the list the remembered row is painted blue with white text so the choice
            // stays visible without focus.
            if (listSubMessage.Tag != null)
            {
                listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].BackColor = System.Drawing.Color.Blue;
                listSubMessage.Items[int.Parse(listSubMessage.Tag.ToString())].ForeColor = System.Drawing.Color.White;
            }
        }
        #endregion    
    }
}
