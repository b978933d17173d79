using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Interop.Runtime;

namespace GALDALOR
{
	/// <summary>
	/// 图像查看：打开保存的图像文件（前 32 字节反转存放，经 Images.GetConvertStream 还原），按窗口大小等比缩放显示。
	/// </summary>
	public class ShowImage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxImage;

		public ShowImage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 图像文件的完整路径。文件不存在时不显示图像。
		/// </summary>
		public string FileName
		{
			set
			{
				if(pictureBoxImage.Image!=null)pictureBoxImage.Image.Dispose();
				pictureBoxImage.Image=null;
				if(File.Exists(value))
				{
					FileStream fs=new FileStream(value,FileMode.Open,FileAccess.Read);
					// 复制成 32 位位图再显示：Mono 的 PictureBox 画不出 24 位 JPEG 图像。
					using(Image image=Image.FromStream(Images.GetConvertStream(fs)))
						pictureBoxImage.Image=new Bitmap(image);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && pictureBoxImage.Image!=null)
			{
				pictureBoxImage.Image.Dispose();
				pictureBoxImage.Image=null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBoxImage
			// 
			this.pictureBoxImage.BackColor = System.Drawing.Color.Black;
			this.pictureBoxImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxImage.TabStop = false;
			this.pictureBoxImage.Click += new System.EventHandler(this.pictureBoxImage_Click);
			// 
			// ShowImage
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.pictureBoxImage);
			this.KeyPreview = true;
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.MinimizeBox = false;
			this.Name = "ShowImage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "查看图像";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowImage_KeyDown);
			this.ResumeLayout(false);
		}

		// 单击图像或按 Esc 关闭（窗口可能没有标题栏）。
		private void pictureBoxImage_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ShowImage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Escape)this.Close();
		}
	}
}
