/*
 * Manages the pictures of one product in a fixed-size window, showing them as 92x92 thumbnails
 * filtered by the checked radio button. Users can add picked files, delete selected ones and open
 * a viewer on double-click. Load sets the data folder and fills the list, and every add, delete or
 * group change rebuilds it through InitListView from a productInfo query. Each row's fileName
 * names a file in that folder, next to which a small_ thumbnail is kept. TypeNumber should be set
 * before the form is shown, or the empty default is queried.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data;
using Interop.Runtime;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace GALDALOR.GCBJ
{
	/// <summary>
	/// ImageWH 的摘要说明。
	/// </summary>
	public class ImageWH : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewService;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label ImageCount;
		private System.Windows.Forms.LinkLabel linkDelete;
		private System.Windows.Forms.LinkLabel linkNew;
		private Interop.Runtime.SqlConnection Conn;
		private System.Data.DataTable dt;
		/// <summary>
		/// Product number that filters the query and is written into every inserted row.
		/// </summary>
		private string _typenumber = string.Empty;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// Ends with a backslash, so file names are appended directly, as in
		/// FilePath+"small_"+filename.
		/// </summary>
		private string FilePath = string.Empty;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ImageList imageListService;
		private System.ComponentModel.IContainer components;

		public ImageWH()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageWH));
			this.listViewService = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelLeft = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.ImageCount = new System.Windows.Forms.Label();
			this.linkDelete = new System.Windows.Forms.LinkLabel();
			this.imageListService = new System.Windows.Forms.ImageList(this.components);
			this.linkNew = new System.Windows.Forms.LinkLabel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.panelLeft.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewService
			// 
			this.listViewService.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewService.FullRowSelect = true;
			this.listViewService.GridLines = true;
			this.listViewService.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewService.HideSelection = false;
			this.listViewService.LargeImageList = this.imageList;
			this.listViewService.Location = new System.Drawing.Point(144, 0);
			this.listViewService.Name = "listViewService";
			this.listViewService.Size = new System.Drawing.Size(674, 487);
			this.listViewService.TabIndex = 3;
			this.listViewService.SelectedIndexChanged += new System.EventHandler(this.listViewService_SelectedIndexChanged);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(92, 92);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.Add(this.groupBox1);
			this.panelLeft.Controls.Add(this.label1);
			this.panelLeft.Controls.Add(this.ImageCount);
			this.panelLeft.Controls.Add(this.linkDelete);
			this.panelLeft.Controls.Add(this.linkNew);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(144, 487);
			this.panelLeft.TabIndex = 4;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButton3);
			this.groupBox1.Controls.Add(this.radioButton2);
			this.groupBox1.Controls.Add(this.radioButton1);
			this.groupBox1.Location = new System.Drawing.Point(8, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(120, 96);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			// 
			// radioButton3
			// 
			this.radioButton3.Location = new System.Drawing.Point(16, 64);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(72, 24);
			this.radioButton3.TabIndex = 2;
			this.radioButton3.Text = "对比";
			this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(16, 40);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(80, 24);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Text = "实景效果";
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(16, 16);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(88, 24);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "选用材料";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.ForeColor = System.Drawing.SystemColors.Highlight;
			this.label1.Location = new System.Drawing.Point(16, 272);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 56);
			this.label1.TabIndex = 5;
			this.label1.Text = "按住CTRL键可进行多选";
			// 
			// ImageCount
			// 
			this.ImageCount.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.ImageCount.ForeColor = System.Drawing.SystemColors.Highlight;
			this.ImageCount.Location = new System.Drawing.Point(16, 216);
			this.ImageCount.Name = "ImageCount";
			this.ImageCount.Size = new System.Drawing.Size(88, 24);
			this.ImageCount.TabIndex = 4;
			this.ImageCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// linkDelete
			// 
			this.linkDelete.Enabled = false;
			this.linkDelete.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkDelete.ImageIndex = 1;
			this.linkDelete.ImageList = this.imageListService;
			this.linkDelete.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkDelete.Location = new System.Drawing.Point(16, 160);
			this.linkDelete.Name = "linkDelete";
			this.linkDelete.Size = new System.Drawing.Size(96, 24);
			this.linkDelete.TabIndex = 1;
			this.linkDelete.TabStop = true;
			this.linkDelete.Text = "删除图像";
			this.linkDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDelete_LinkClicked);
			// 
			// imageListService
			// 
			this.imageListService.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListService.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListService.ImageStream")));
			this.imageListService.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// linkNew
			// 
			this.linkNew.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkNew.ImageIndex = 0;
			this.linkNew.ImageList = this.imageListService;
			this.linkNew.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkNew.Location = new System.Drawing.Point(16, 136);
			this.linkNew.Name = "linkNew";
			this.linkNew.Size = new System.Drawing.Size(96, 16);
			this.linkNew.TabIndex = 0;
			this.linkNew.TabStop = true;
			this.linkNew.Text = "新添图像";
			this.linkNew.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNew_LinkClicked);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "JPG图像|*.jpg|Jpeg图像|*.jpeg|GIF图像|*.Gif";
			this.openFileDialog1.Multiselect = true;
			// 
			// ImageWH
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(818, 487);
			this.Controls.Add(this.listViewService);
			this.Controls.Add(this.panelLeft);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ImageWH";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "图片维护";
			this.Load += new System.EventHandler(this.ImageWH_Load);
			this.panelLeft.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public string ImageType
		{
			get
			{
				// Returns the caption of the checked radio button, and that caption is the class
				// value stored in productInfo. Renaming a button changes which rows are read and
				// written.
				if(this.radioButton1.Checked==true)return this.radioButton1.Text;
				if(this.radioButton2.Checked==true)return this.radioButton2.Text;
				return this.radioButton3.Text;
			}
		}
		/// <summary>
		/// Setting this only stores the value, so the list keeps showing the old rows until the
		/// next InitListView.
		/// </summary>
		public string TypeNumber
		{
			get{return _typenumber;}
			set{_typenumber=value;}
		}

		/// <summary>
		/// Doubles single quotes so values can go inside quoted SQL literals. Null stays null.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value==null)return null;
			return value.Replace("'","''");
		}

		private void ImageWH_Load(object sender, System.EventArgs e)
		{
			// GetImage, SaveImage and DeleteFile all build paths from this, so they depend on Load
			// having run.
			FilePath = System.AppDomain.CurrentDomain.BaseDirectory+@"\Data\Product\";
			this.listViewService.DoubleClick+=new EventHandler(listViewService_DoubleClick);
			InitListView();
		}

		private void linkNew_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The delete link stays off while the dialog is open, and after a reload it stays off
			// until a selection turns it back on.
			SetLink(false);
			DialogResult dia = this.openFileDialog1.ShowDialog();
			if(dia==DialogResult.OK)
			{
				string[] filenames = this.openFileDialog1.FileNames;
				// Files are saved in the order picked; if one throws, the loop stops, and files
				// saved before it stay saved without the list being refreshed.
				for(int i=0;i<filenames.Length;i++)
				{
					SaveImage(filenames[i]);
				}
				InitListView();
				if(this.listViewService.Items.Count>0)
				{
					// Selecting the item raises SelectedIndexChanged, which turns the delete link
					// back on.
					this.listViewService.Items[this.listViewService.Items.Count-1].Selected=true;
					listViewService.EnsureVisible(this.listViewService.Items.Count-1);
				}
			}
		}
	
		private void InitListView()
		{
			// The items are rebuilt from scratch, so no selection survives and the delete link
			// must start off.
			dt=null;
			SetLink(false);
			imageList.Images.Clear();
			listViewService.Items.Clear();
			string sql;
			// Created on first load and reused by the save and delete handlers.
			if(Conn==null)
				Conn = new Interop.Runtime.SqlConnection();
			// Rows are filtered by product number and the selected group, sorted by ID. After
			// adding, the last row is the one that gets selected.
			sql="select fileName as ImageName,ID,0 as ImageSort,fileName as [Name] from productInfo where Number='"+SqlText(TypeNumber)
				+"' and class='"+SqlText(ImageType)+"' order by ID";
			dt=Conn.Product.ExecuteReDataTableSql(sql);
			
			for(int i=0;i<dt.Rows.Count;i++)
			{
				Image image=GetImage(dt.Rows[i]["ImageName"].ToString());
				// Rows without a file are skipped, so list positions can differ from dt rows; each
				// item keeps its own ID and name for that reason.
				if(image != null)
				{	
					imageList.Images.Add(image);
			
					// The image was just appended, so its index is Count-1; for example, the third
					// added image gets index 2.
					ListViewItem item = new ListViewItem(dt.Rows[i]["Name"].ToString(),imageList.Images.Count-1);
					item.SubItems.Add(dt.Rows[i]["ID"].ToString());
					
					item.Tag=dt.Rows[i]["ImageName"].ToString();
					this.listViewService.Items.Add(item);
					
				}
			}
			// Counts every row, including those whose file is missing and so got no thumbnail.
			this.ImageCount.Text="图像数："+dt.Rows.Count.ToString();
		}

		private Image GetImage(string filename)
		{
			FileStream fs=null;
			// Returns null when the original is gone, even if its thumbnail still exists.
			if(File.Exists(FilePath+filename))
			{
				// Thumbnails sit beside the original with a "small_" prefix. One is made on first
				// display and reused after that, and DeleteFile removes both files.
				if(!File.Exists(FilePath+"small_"+filename))//没有小图
				{
					fs=new FileStream(FilePath+filename,FileMode.Open,FileAccess.Read);
					Stream stream=Interop.Runtime.Images.GetConvertStream(fs);
					// Public.GetThumImage gets the converted stream and the small_ path, and the
					// image it returns becomes the list thumbnail.
					return Public.GetThumImage(stream,FilePath+"small_"+filename);
				}
				else
				{
					// A copy is returned, so that the stream and the thumbnail file are released.
					using(fs=new FileStream(FilePath+"small_"+filename,FileMode.Open,FileAccess.Read))
					using(Bitmap bit = new Bitmap(fs))
						return new Bitmap(bit);
				}
			}
			return null;
		}

		private void linkDelete_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if(this.listViewService.SelectedIndices.Count>0)
			{
				// Declining the prompt leaves files and rows untouched.
				if(MessageBox.Show("你确认要删除所选择的图像吗?","删除",MessageBoxButtons.YesNo,
					MessageBoxIcon.Question)!=DialogResult.Yes)return;
				// Tag holds the file name and SubItems[1] the row ID, as set in InitListView.
				for(int i=0;i<listViewService.SelectedItems.Count;i++)
				{
					DeleteFile(listViewService.SelectedItems[i].Tag.ToString());
					// The row delete runs whether or not the file deletes succeeded.
					Conn.Product.ExecuteSql("delete * from productInfo where [id]="+listViewService.SelectedItems[i].SubItems[1].Text);
				}
				// Reloaded once after the loop, because rebuilding the items inside it would empty
				// SelectedItems.
				InitListView();
			}
		}
		public void DeleteFile(string filename)
		{
			if(File.Exists(FilePath+filename))
			{
				// Failures are ignored so the thumbnail and row deletes still run.
				try
				{
					File.Delete(FilePath+filename); 
				}
				catch
				{
				}
			}
			if(File.Exists(FilePath+"small_"+filename))
			{
				try
				{
					File.Delete(FilePath+"small_"+filename); 
				}
				catch
				{
				}
			}
		}

		private void SaveImage(string filename)
		{
			FileStream fs = new FileStream(filename,FileMode.Open,FileAccess.Read);
			byte[] bimg = new byte[(int)fs.Length];
			fs.Read(bimg,0,bimg.Length);
			fs.Close();
			// The converted bytes, not the picked file's bytes, are what get written to disk.
			bimg = Images.Convert(bimg);

			// The copy is stored under a name from Public.GetFileName, not the picked file's name.
			// CreateNew throws rather than overwrite an existing file.
			string name = Public.GetFileName();
			fs = new FileStream(FilePath + name,FileMode.CreateNew,FileAccess.Write);
			fs.Write(bimg, 0, bimg.Length);
			fs.Close();


			// The row takes the group checked at the moment of adding, so the new image appears
			// under that radio button.
			string sql ="insert into productInfo ([number],[FileName],[class]) values ('"+SqlText(TypeNumber)+
				"','"+SqlText(name)+"','"+SqlText(ImageType)+"')";
			Conn.Product.ExecuteSql(sql);
		}

		private void SetLink(bool flag)
		{
			// Only the delete link is toggled, and the add link always stays enabled.
			this.linkDelete.Enabled=flag;
		}

		private void listViewService_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.listViewService.SelectedIndices.Count>0)
			{
				ShowImage sw = new ShowImage();
				// Only the first selected item is shown, and the viewer gets the original file's
				// full path, not the thumbnail's.
				sw.FileName=FilePath+this.listViewService.SelectedItems[0].Tag.ToString();
				sw.ShowDialog();
			}
		}

		private void listViewService_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.listViewService.SelectedIndices.Count>0)
			{
				// Any selection, single or multiple, enables deleting.
				this.linkDelete.Enabled=true;
			}
			else
			{
				SetLink(false);
			}
		}
		/// <summary>
		/// CheckedChanged fires on both the button losing the check and the one gaining it, so
		/// switching groups reloads the list twice.
		/// </summary>
		private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			InitListView();
		}

		private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			InitListView();
		}

		private void radioButton3_CheckedChanged(object sender, System.EventArgs e)
		{
			InitListView();
		}
	}
}
