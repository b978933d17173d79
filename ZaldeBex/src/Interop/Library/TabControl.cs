/*
 * Paints a strip of tabs from two parallel lists: the tab texts, and a flag per tab for drawing
 * its right edge. Tab positions are never stored. TabRect recomputes them from the text widths on
 * every paint and every mouse press, so drawing and hit-testing agree. A left click on a different
 * tab changes the selection, repaints and raises SelectedIndexChanged with that tab's text; a
 * click on the current tab does nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Interop.Library
{
	/// <summary>
	/// 标签条：Add 依次加入标签，第一个标签开始时选中；用户点中另一个标签时引发 SelectedIndexChanged（参数为标签文字）。
	/// </summary>
	public class TabControl : Control
	{
		public delegate void SelectedIndexChangedEventHandler(object sender, string text);
		public event SelectedIndexChangedEventHandler SelectedIndexChanged;

		/// <summary>
		/// tabs and lasts share one index. Add is the only place that grows them, so they always
		/// have the same length.
		/// </summary>
		private ArrayList tabs = new ArrayList();
		private ArrayList lasts = new ArrayList();
		private int selected = 0;

		public TabControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			Font = new Font("宋体", 9F);
			Size = new Size(400, 25);
		}

		/// <summary>isLast 为 true 的标签画出标签条的右端。</summary>
		public void Add(string text, bool isLast)
		{
			tabs.Add(text);
			lasts.Add(isLast);
			Invalidate();
		}

		private Rectangle TabRect(Graphics g, int index)
		{
			int x = 2;
			for (int i = 0; i <= index; i++)
			{
				// Each tab is its text width plus 20, at least 56. Neighbours overlap by one pixel
				// so they share a border line: widths 56 and 70 put the second tab at x = 2 + 55 =
				// 57.
				int w = Math.Max(56, (int)g.MeasureString((string)tabs[i], Font).Width + 20);
				if (i == index) return new Rectangle(x, 2, w, Height - 3);
				x += w - 1;
			}
			// Reached only for a negative index.
			return Rectangle.Empty;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left) return;
			using (Graphics g = CreateGraphics())
				for (int i = 0; i < tabs.Count; i++)
				{
					if (!TabRect(g, i).Contains(e.Location)) continue;
					if (i != selected)
					{
						selected = i;
						Invalidate();
						if (SelectedIndexChanged != null) SelectedIndexChanged(this, (string)tabs[i]);
					}
					// Returning after the first hit makes the shared border pixel between two tabs
					// select the left one, because Contains includes a rectangle's left edge but
					// not its right.
					return;
				}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (Pen line = new Pen(Color.FromArgb(116, 164, 189)))
			{
				g.DrawLine(line, 0, Height - 1, Width, Height - 1);
				for (int i = 0; i < tabs.Count; i++)
				{
					Rectangle r = TabRect(g, i);
					// The selected tab is drawn two pixels taller, reaching up into the top
					// margin.
					if (i == selected) r = new Rectangle(r.X, r.Y - 2, r.Width, r.Height + 2);
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddLine(r.Left, r.Bottom, r.Left, r.Top + 4);
						path.AddArc(r.Left, r.Top, 8, 8, 180, 90);
						path.AddArc(r.Right - 8, r.Top, 8, 8, 270, 90);
						path.AddLine(r.Right, r.Top + 4, r.Right, r.Bottom);
						Color top = i == selected ? Color.White : Color.FromArgb(236, 242, 247);
						Color bottom = i == selected ? Color.FromArgb(240, 244, 247) : Color.FromArgb(188, 206, 218);
						using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1), top, bottom, LinearGradientMode.Vertical))
							g.FillPath(brush, path);
						g.DrawLine(line, r.Left, r.Bottom, r.Left, r.Top + 4);
						g.DrawArc(line, r.Left, r.Top, 8, 8, 180, 90);
						g.DrawLine(line, r.Left + 4, r.Top, r.Right - 4, r.Top);
						g.DrawArc(line, r.Right - 8, r.Top, 8, 8, 270, 90);
						if ((bool)lasts[i] || i == selected)
							g.DrawLine(line, r.Right, r.Top + 4, r.Right, r.Bottom);
					}
					// The baseline under the selected tab is overpainted in the tab's bottom
					// colour, so that tab looks joined to the area below it.
					if (i == selected)
						using (Pen clear = new Pen(Color.FromArgb(240, 244, 247)))
							g.DrawLine(clear, r.Left + 1, Height - 1, r.Right - 1, Height - 1);
					Button.PaintText(g, (string)tabs[i], Font, r, true, false);
				}
			}
			base.OnPaint(e);
		}
	}
}
