/*
 * A user control that keeps image categories from the ResourceType table in a tree on the left and
 * shows the images of the selected category as thumbnails on the right. Selecting a node that has
 * a Tag calls InitListView, which reads that category's resource rows through Conn.Production into
 * dt and rebuilds the ImageList and items. The add, delete and move handlers write to the database
 * or the image folder, then call InitListView again so the list always reflects the stored order.
 * MaxImageSort, set by each load, is the counter SaveImage uses to number new imports. Each image
 * under FilePath has a "small_" thumbnail beside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;

namespace GALDALOR.DORSANO
{
	public class MainForm : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label ImageCount;
		private System.Windows.Forms.LinkLabel linkDown;
		private System.Windows.Forms.LinkLabel linkUp;
		private System.Windows.Forms.LinkLabel linkDelete;
		private System.Windows.Forms.LinkLabel linkNew;
		private System.Windows.Forms.ListView listViewService;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ImageList imageListService;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.ImageList imageListTree;
		private System.Windows.Forms.Button buttonUpdate;
		private System.ComponentModel.IContainer components;
		private System.Data.DataTable dt;
		/// <summary>
		/// Every query in this control, for both the tree and the image list, goes through
		/// Conn.Production.
		/// </summary>
		SqlConnection Conn=new SqlConnection();
		/// <summary>
		/// Holds the highest ImageSort of the loaded category. SaveImage increments it before each
		/// insert, so importing three files after a highest value of 7 stores 8, 9 and 10.
		/// </summary>
		private int MaxImageSort=0;
		private string FilePath=string.Empty;
		public MainForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			// The path ends with a backslash so file names can be appended directly.
			FilePath=AppDomain.CurrentDomain.BaseDirectory+"\\"+"Data"+"\\"+"Production\\";
			this.listViewService.SelectedIndexChanged += new System.EventHandler(this.listViewService_SelectedIndexChanged);
			this.listViewService.DoubleClick += new System.EventHandler(this.listViewService_DoubleClick);
			this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
			this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			LoadType();
		}

		/// <summary>
		/// Valid only after InitListView has run, because dt stays null until then.
		/// </summary>
		public int Count
		{
			get{return dt.Rows.Count;}
		}

		#region 加载数据
		/// <summary>
		/// Only the tree is built here. The image list stays empty until a category node is
		/// selected.
		/// </summary>
		private void LoadType()
		{
			InitTree();

		}
		#endregion

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal, for example O'Neil
		/// becomes O''Neil. Null passes through unchanged.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value==null)return value;
			return value.Replace("'","''");
		}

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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.panelLeft = new System.Windows.Forms.Panel();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.panelMain = new System.Windows.Forms.Panel();
			this.listViewService = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.ImageCount = new System.Windows.Forms.Label();
			this.linkDown = new System.Windows.Forms.LinkLabel();
			this.linkUp = new System.Windows.Forms.LinkLabel();
			this.linkDelete = new System.Windows.Forms.LinkLabel();
			this.linkNew = new System.Windows.Forms.LinkLabel();
			this.imageListService = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.panelLeft.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.treeView1,
																					this.panel2});
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(216, 536);
			this.panelLeft.TabIndex = 0;
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.FullRowSelect = true;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = -1;
			this.treeView1.ItemHeight = 18;
			this.treeView1.LabelEdit = true;
			this.treeView1.Location = new System.Drawing.Point(0, 32);
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(216, 504);
			this.treeView1.TabIndex = 1;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.Control;
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.buttonUpdate,
																				 this.buttonDelete,
																				 this.buttonAdd});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(216, 32);
			this.panel2.TabIndex = 0;
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.Enabled = false;
			this.buttonUpdate.Location = new System.Drawing.Point(72, 10);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.TabIndex = 3;
			this.buttonUpdate.Text = "修改类别";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Enabled = false;
			this.buttonDelete.Location = new System.Drawing.Point(144, 10);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(72, 23);
			this.buttonDelete.TabIndex = 2;
			this.buttonDelete.Text = "删除类别";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(0, 10);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(72, 23);
			this.buttonAdd.TabIndex = 0;
			this.buttonAdd.Text = "添加类别";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// panelMain
			// 
			this.panelMain.BackColor = System.Drawing.SystemColors.HighlightText;
			this.panelMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listViewService,
																					this.panel1});
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(216, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(424, 536);
			this.panelMain.TabIndex = 2;
			// 
			// listViewService
			// 
			this.listViewService.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewService.FullRowSelect = true;
			this.listViewService.GridLines = true;
			this.listViewService.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewService.HideSelection = false;
			this.listViewService.LargeImageList = this.imageList;
			this.listViewService.Location = new System.Drawing.Point(120, 0);
			this.listViewService.Name = "listViewService";
			this.listViewService.Size = new System.Drawing.Size(304, 536);
			this.listViewService.TabIndex = 4;
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(92, 92);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label1,
																				 this.ImageCount,
																				 this.linkDown,
																				 this.linkUp,
																				 this.linkDelete,
																				 this.linkNew});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(120, 536);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.ForeColor = System.Drawing.SystemColors.Highlight;
			this.label1.Location = new System.Drawing.Point(16, 208);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 56);
			this.label1.TabIndex = 5;
			this.label1.Text = "按住CTRL键可进行多选";
			// 
			// ImageCount
			// 
			this.ImageCount.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.ImageCount.ForeColor = System.Drawing.SystemColors.Highlight;
			this.ImageCount.Location = new System.Drawing.Point(16, 168);
			this.ImageCount.Name = "ImageCount";
			this.ImageCount.Size = new System.Drawing.Size(88, 24);
			this.ImageCount.TabIndex = 4;
			this.ImageCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// linkDown
			// 
			this.linkDown.Enabled = false;
			this.linkDown.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkDown.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkDown.Location = new System.Drawing.Point(16, 112);
			this.linkDown.Name = "linkDown";
			this.linkDown.Size = new System.Drawing.Size(96, 24);
			this.linkDown.TabIndex = 3;
			this.linkDown.TabStop = true;
			this.linkDown.Text = "下移图像";
			this.linkDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkDown.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDown_LinkClicked);
			// 
			// linkUp
			// 
			this.linkUp.Enabled = false;
			this.linkUp.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkUp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkUp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkUp.Location = new System.Drawing.Point(16, 80);
			this.linkUp.Name = "linkUp";
			this.linkUp.Size = new System.Drawing.Size(96, 24);
			this.linkUp.TabIndex = 2;
			this.linkUp.TabStop = true;
			this.linkUp.Text = "上移图像";
			this.linkUp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUp_LinkClicked);
			// 
			// linkDelete
			// 
			this.linkDelete.Enabled = false;
			this.linkDelete.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkDelete.Location = new System.Drawing.Point(16, 48);
			this.linkDelete.Name = "linkDelete";
			this.linkDelete.Size = new System.Drawing.Size(96, 24);
			this.linkDelete.TabIndex = 1;
			this.linkDelete.TabStop = true;
			this.linkDelete.Text = "删除图像";
			this.linkDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDelete_LinkClicked);
			// 
			// linkNew
			// 
			this.linkNew.Enabled = false;
			this.linkNew.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkNew.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkNew.Location = new System.Drawing.Point(16, 24);
			this.linkNew.Name = "linkNew";
			this.linkNew.Size = new System.Drawing.Size(96, 24);
			this.linkNew.TabIndex = 0;
			this.linkNew.TabStop = true;
			this.linkNew.Text = "新添图像";
			this.linkNew.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNew_LinkClicked);
			// 
			// imageListService
			// 
			this.imageListService.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListService.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListService.ImageStream")));
			this.imageListService.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "JPG图像|*.jpg|Jpeg图像|*.jpeg|GIF图像|*.Gif";
			this.openFileDialog1.Multiselect = true;
			// 
			// imageListTree
			// 
			this.imageListTree.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
			this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MainForm
			// 
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelLeft);
			this.Name = "MainForm";
			this.Size = new System.Drawing.Size(640, 536);
			this.panelLeft.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region 指定到某个类型下的图像
		/// <summary>
		/// Each item keeps the row ID in SubItems[1], ImageSort in SubItems[2] and the file name in
		/// Tag. The move, delete and double-click handlers read those positions. A row whose file
		/// is missing gets no item, so list indices and dt row indices can differ.
		/// </summary>
		private void InitListView(string number)
		{
			// A category is now chosen, so importing is allowed.
			linkNew.Enabled=true;
			dt=null;

			// The rebuild clears the selection, so the selection-based links are turned off until
			// SelectedIndexChanged turns them on again.
			SetLink(false);
			imageList.Images.Clear();
			listViewService.Items.Clear();
			// ID breaks ties between equal ImageSort values, so the order stays the same on each
			// reload. Up/down moves rely on index positions that match this order.
			string sql="select ImageName,ID,ImageSort,[Name] from resource where typenumber='"+SqlText(number)+"'order by imageSort,ID";
			dt=Conn.Production.ExecuteReDataTableSql(sql);

			for(int i=0;i<dt.Rows.Count;i++)
			{
				Image image=this.GetImage(dt.Rows[i]["ImageName"].ToString());
				if(image!=null)
				{
					imageList.Images.Add(image);
					// The image index is the slot just added, which keeps each item paired with
					// its own thumbnail even after earlier rows were skipped.
					ListViewItem item=new ListViewItem(dt.Rows[i]["ImageSort"].ToString(),imageList.Images.Count-1);
					item.SubItems.Add(dt.Rows[i]["ID"].ToString());
					item.SubItems.Add(dt.Rows[i]["ImageSort"].ToString());
					item.Tag=dt.Rows[i]["ImageName"].ToString();
					listViewService.Items.Add(item);
				}
			}
			// Because of the order by, the last row holds the highest sort value. The cast expects
			// the column to come back as a 32-bit integer.
			if(dt.Rows.Count>0)
				MaxImageSort=(int)dt.Rows[dt.Rows.Count-1]["ImageSort"];
			// This counts database rows, including those whose file is missing, so it can exceed
			// the number of thumbnails.
			ImageCount.Text="图像数："+dt.Rows.Count.ToString();

		}
				
		#endregion

		#region 获取图像
		/// <summary>
		/// A null result makes InitListView skip the row, so records whose original file is gone do
		/// not show.
		/// </summary>
		private Image GetImage(string filename)
		{
			if(System.IO.File.Exists(FilePath+filename))
			{
				// Thumbnails are kept next to the originals under a "small_" prefix. When none
				// exists yet, the original is read and that path is passed to Public.GetThumImage.
				if(!System.IO.File.Exists(this.FilePath+"small_"+filename))
				{
					System.IO.FileStream fs=new System.IO.FileStream(this.FilePath+filename,System.IO.FileMode.Open,System.IO.FileAccess.Read);
					System.IO.Stream stream=Images.GetConvertStream(fs);	
					return Public.GetThumImage(stream,FilePath+"small_"+filename);
				}
				else
				{
					// A copy is returned, so that the stream and the thumbnail file are released.
					using(System.IO.FileStream fs=new System.IO.FileStream(FilePath+"small_"+filename,System.IO.FileMode.Open,System.IO.FileAccess.Read))
					using(Bitmap bmp=new Bitmap(fs))
						return new Bitmap(bmp);
				}
			}
			else
				return null;
		}
		#endregion

		#region 点击事件
		private void listViewService_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(listViewService.SelectedIndices.Count>0)
			{
				linkDelete.Enabled=true;
				// With several items selected, only delete stays available, because moving works
				// on one item.
				if(listViewService.SelectedIndices.Count>1)
				{
					linkUp.Enabled=false;
					linkDown.Enabled=false;
				}
				else
				{
					// The up button needs a row above and the down button needs a row below.
					if(listViewService.SelectedItems[0].Index>0)					
						linkUp.Enabled=true;
					if(listViewService.SelectedItems[0].Index<listViewService.Items.Count-1)
						linkDown.Enabled=true;
				}
			}
			else
			{
				SetLink(false);
			}
		}

		private void linkNew_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The links stay off during the import. Selecting the newest item afterwards raises
			// SelectedIndexChanged, which turns them on again.
			SetLink(false);

			DialogResult dr=this.openFileDialog1.ShowDialog();
			if(dr==DialogResult.OK)
			{
				// Multiselect is on, so the files are copied in the order the dialog returns them,
				// and each gets the next sort value.
				string[] filenames=openFileDialog1.FileNames;
				for(int i=0;i<filenames.Length;i++)
				{
					SaveImage(filenames[i]);
				}
				// This link sits in panel1, which is enabled only while a tagged node is selected,
				// so SelectedNode.Tag is set here.
				InitListView(treeView1.SelectedNode.Tag.ToString());
				if(listViewService.Items.Count>0)
				{
					// New imports carry the highest sort values, so the last item is the most
					// recent one.
					listViewService.Items[listViewService.Items.Count-1].Selected=true;
					listViewService.EnsureVisible(listViewService.Items.Count-1);
				}
				
			}
		}
		/// <summary>
		/// Copies one picked file into the image folder under a name from Public.GetFileName, after
		/// passing its bytes through Images.Convert, then inserts a resource row that points at it.
		/// FileMode.CreateNew throws if a file with the generated name already exists, so an
		/// existing image is never overwritten.
		/// </summary>
		private void SaveImage(string filename)
		{
			System.IO.FileStream fs=new System.IO.FileStream(filename,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			byte [] bimg=new byte[(int)fs.Length];
			fs.Read(bimg,0,bimg.Length);
			fs.Close();
			bimg=Images.Convert(bimg);


			//生成文件名称
			string fname=Public.GetFileName();

			fs=new System.IO.FileStream(FilePath+fname,System.IO.FileMode.CreateNew,System.IO.FileAccess.Write);
			fs.Write(bimg,0,bimg.Length);
			fs.Close();
			
			this.MaxImageSort++;
			// Keeps the text after the last backslash. For example, C:\pics\a.jpg gives a.jpg.
			// With no backslash, LastIndexOf returns -1 and the whole string is kept.
			string name=filename.Substring(filename.LastIndexOf("\\")+1);
			// "0" is used when no node is selected.
			string node="0";
			if(treeView1.SelectedNode!=null)
			{
				node=treeView1.SelectedNode.Tag.ToString();
			}

			// The category number is joined in directly, while the stored file name, sort value
			// and display name fill the format slots. ImageSort is left unquoted because it is
			// numeric.
			string sql="insert into resource (TypeNumber,imageName,ImageSort,name) values ('"+SqlText(node)+"','{0}',{1},'{2}')";
			sql=string.Format(sql,SqlText(fname),MaxImageSort.ToString(),SqlText(name));

			Conn.Production.ExecuteSql(sql);
		}
		private void SetLink(bool flag)
		{
			linkDelete.Enabled=flag;
			linkDown.Enabled=flag;
			linkUp.Enabled=flag;
		}

		private void listViewService_DoubleClick(object sender, System.EventArgs e)
		{
			if(listViewService.SelectedIndices.Count>0)
			{	
				ShowImage img=new ShowImage();
				// Opens the full-size original rather than the small_ thumbnail.
				img.FileName=FilePath+listViewService.SelectedItems[0].Tag.ToString();
				img.ShowDialog();
			}
		}

		private void linkUp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if(listViewService.SelectedIndices.Count>0)
			{
				ListViewItem curitem=listViewService.SelectedItems[0];
				string cursort=curitem.SubItems[2].Text;
				string curID=curitem.SubItems[1].Text;
				// Moving swaps the ImageSort values of two neighbours. For example, an item at
				// index 3 with sort 5 and the one above it with sort 4 end up as 4 and 5. The
				// buttons are enabled only when a neighbour exists, so targetindex stays in range.
				int targetindex=curitem.Index-1;
				
				ListViewItem tarItem=listViewService.Items[targetindex];
				string tarsort=tarItem.SubItems[2].Text;
				string tarID=tarItem.SubItems[1].Text;

				// Both updates must run. Between them the two rows share one sort value, and only
				// the ID tiebreak orders them.
				string sql="update resource set imagesort = "+tarsort+" where ID="+curID;
				Conn.Production.ExecuteSql(sql);
				sql="update resource set imagesort = "+cursort+" where ID="+tarID;
				Conn.Production.ExecuteSql(sql);
				InitListView(treeView1.SelectedNode.Tag.ToString());
				// The list has been rebuilt, so the selection is set again by position so that it
				// follows the moved item.
				listViewService.Items[targetindex].Selected=true;
			}
		}

		private void linkDown_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if(listViewService.SelectedIndices.Count>0)
			{
				ListViewItem curitem=listViewService.SelectedItems[0];
				string cursort=curitem.SubItems[2].Text;
				string curID=curitem.SubItems[1].Text;
				// Mirror of linkUp_LinkClicked, swapping with the row below instead.
				int targetindex=curitem.Index+1;
				
				ListViewItem tarItem=listViewService.Items[targetindex];
				string tarsort=tarItem.SubItems[2].Text;
				string tarID=tarItem.SubItems[1].Text;

				string sql="update resource set imagesort = "+tarsort+" where ID="+curID;
				Conn.Production.ExecuteSql(sql);
				sql="update resource set imagesort = "+cursort+" where ID="+tarID;
				Conn.Production.ExecuteSql(sql);
				InitListView(treeView1.SelectedNode.Tag.ToString());
				listViewService.Items[targetindex].Selected=true;
			}
		}

		private void linkDelete_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if(listViewService.SelectedIndices.Count>0)
			{
				if(MessageBox.Show("你确认要删除所选择的图像吗?","删除",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
				{
					// SelectedItems does not change during the loop, because the list is rebuilt
					// only after every selected item has been handled. Each item's files are
					// removed before its row.
					for(int i=0;i<listViewService.SelectedItems.Count;i++)
					{
						DeleteFile(listViewService.SelectedItems[i].Tag.ToString());
						// The ID comes from the item's text and is used unquoted as a number.
						Conn.Production.ExecuteSql("delete * from resource where [id]="+listViewService.SelectedItems[i].SubItems[1].Text);
					}
					InitListView(treeView1.SelectedNode.Tag.ToString());
				}
			}
		}
		/// <summary>
		/// Delete errors, such as a file still in use, are swallowed, so the caller goes on to
		/// remove the database row in any case.
		/// </summary>
		public void DeleteFile(string filename)
		{
			if(System.IO.File.Exists(FilePath+filename))
			{
				try
				{
					System.IO.File.Delete(FilePath+filename);
				}
				catch{}
			}
			// Removes the "small_" thumbnail as well as the original, matching the names GetImage
			// uses.
			if(System.IO.File.Exists(FilePath+"small_"+filename))
			{
				try
				{
					System.IO.File.Delete(FilePath+"small_"+filename);
				}
				catch{}
			}
		}
		#endregion
		#region 树形菜单
		/// <summary>
		/// Resets to the state with no category selected: the category buttons and image links are
		/// disabled and the list is emptied before the tree is reloaded.
		/// </summary>
		public void InitTree()
		{
			listViewService.Items.Clear();
			buttonDelete.Enabled=false;
			buttonUpdate.Enabled=false;
			panel1.Enabled=false;
			treeView1.Nodes.Clear();
			// The root node has no Tag. A null Tag is what AfterSelect, BeforeLabelEdit and
			// buttonDelete_Click check to refuse the root.
			treeView1.Nodes.Add("展示类别");
		
			string sql="select * from ResourceType order by typename";
			// This local table is separate from the field dt, which keeps holding the image rows
			// of the current category.
			DataTable dt=Conn.Production.ExecuteReDataTableSql(sql);
			TreeNode tn;
			for(int j=0;j<dt.Rows.Count;j++)
			{
				tn=new TreeNode();
				tn.Text=dt.Rows[j]["TypeName"].ToString();
				// The Tag holds TypeNumber, the key matched against resource.typenumber.
				tn.Tag=dt.Rows[j]["TypeNumber"].ToString();
				treeView1.Nodes[0].Nodes.Add(tn);

			}
			// Expands the root so that every category is visible at once.
			treeView1.ExpandAll();

		}
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(e.Node.Tag!=null)
			{
				// panel1 holds the image links, so enabling it lets the user act on this category.
				panel1.Enabled=true;
				buttonDelete.Enabled=true;
				buttonUpdate.Enabled=true;
				InitListView(e.Node.Tag.ToString());
			}
			else
			{
				listViewService.Items.Clear();
				buttonDelete.Enabled=false;
				buttonUpdate.Enabled=false;
				panel1.Enabled=false;
			}
		}
		/// <summary>
		/// The new node is appended under the root without a reload, so it sits last rather than in
		/// name order until InitTree runs again. Its Tag, taken from AddType.TypeID, is the value
		/// that later renames and deletes match against TypeNumber.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			AddType add=new AddType();
			DialogResult result=add.ShowDialog();
			if(result==DialogResult.OK)
			{	TreeNode tn=new TreeNode(add.TypeName);
				tn.Tag=add.TypeID;
				treeView1.Nodes[0].Nodes.Add(tn);
				treeView1.Nodes[0].Expand();
			}
		}
		#region 类别编辑
		private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// The check reads SelectedNode rather than e.Node, so it refuses edits while the root
			// is the selected node.
			if(treeView1.SelectedNode.Tag==null)
				e.CancelEdit=true;
			else
				e.CancelEdit=false;
			
		}

		private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Label is null when the edit ends without a change, so nothing is written.
			if(e.Label==null)return;
			// A blank name cancels the edit, and the node keeps its old text.
			if(e.Label.Trim()==string.Empty)
				e.CancelEdit=true;
			else
			{
				// The database gets the trimmed name, while the node keeps the label as typed.
				// Leading or trailing spaces therefore show until the tree is reloaded.
				string sql="update resourceType set typeName='"+SqlText(e.Label.Trim())+"' where TypeNumber='"+SqlText(e.Node.Tag.ToString())+"'";
				Conn.Production.ExecuteSql(sql);
			}
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			if(treeView1.SelectedNode.Tag==null)return;
			DialogResult result= MessageBox.Show("您确认要删除所选择的类别吗？","",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
			if(result==DialogResult.Yes)
			{	
				// Only the category row is removed. Resource rows and image files that carry this
				// TypeNumber are left in place.
				string sql="delete * from ResourceType where [Typenumber]  = '"+SqlText(treeView1.SelectedNode.Tag.ToString())+"'";
				Conn.Production.ExecuteSql(sql);
				// Rebuilds the whole tree and clears the list, which drops the current selection.
				InitTree();
			}
		}


		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			// Starts in-place editing, which runs BeforeLabelEdit and then AfterLabelEdit. This
			// button is enabled only while a tagged node is selected.
			treeView1.SelectedNode.BeginEdit();
		}
		#endregion
		#endregion
		

	}
}
