using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELRIZO.Button
{
	/// <summary>
	/// 窗口标题条上的最小化/关闭按钮：浅色圆角底板上画“_”或“×”，关闭按钮悬停时为红色。
	/// </summary>
	public class TitleButton : Interop.Library.Button
	{
		private bool close;

		protected TitleButton(bool close, int width, int height) : base("", width, height)
		{
			this.close = close;
		}

		protected override void PaintFace(Graphics g, Rectangle r)
		{
			bool red = close && State > 0;
			if (red)
				using (Brush b = new SolidBrush(Color.FromArgb(State == 2 ? 160 : 210, 50, 40)))
				using (System.Drawing.Drawing2D.GraphicsPath path = RoundRect(r, 3))
					g.FillPath(b, path);
			else
				PaintPlate(g, r, State, Enabled);
			using (Pen pen = new Pen(red ? Color.White : Color.FromArgb(30, 60, 110), 2F))
			{
				int cx = r.Left + r.Width / 2, cy = r.Top + r.Height / 2, a = Math.Min(r.Width, r.Height) / 4;
				if (close)
				{
					g.DrawLine(pen, cx - a, cy - a, cx + a, cy + a);
					g.DrawLine(pen, cx - a, cy + a, cx + a, cy - a);
				}
				else
					g.DrawLine(pen, cx - a - 1, cy + a, cx + a + 1, cy + a);
			}
		}
	}
}
