using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELRIZO.Button
{
	/// <summary>
	/// 启动界面上的 79×102 图片按钮（与 JJSC 相同）：资源图含左右两帧，左边为正常、右边为鼠标悬停，悬停时播放提示音。
	/// </summary>
	public class LauncherButton : PictureBox
	{
		private Bitmap bmp;
		private bool IsOver = false;

		protected LauncherButton(string key)
		{
			Width = 79;
			Height = 102;
			var imageManager = new System.Resources.ResourceManager("ZaldeBex.Images.ResourceButton", GetType().Assembly);
			bmp = new Bitmap((Image)imageManager.GetObject(key));
			MouseEnter += new EventHandler(Launcher_MouseEnter);
			MouseLeave += new EventHandler(Launcher_MouseLeave);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(bmp, 0, 0, new RectangleF(IsOver ? 79 : 0, 0, 79, 102), GraphicsUnit.Pixel);
		}

		private void Launcher_MouseEnter(object sender, EventArgs e)
		{
			IsOver = true;
			Invalidate();
			Interop.Runtime.WavePlayer.PlaySound(AppDomain.CurrentDomain.BaseDirectory + "\\wav\\ir_end.wav");
		}

		private void Launcher_MouseLeave(object sender, EventArgs e)
		{
			IsOver = false;
			Invalidate();
		}
	}
}
