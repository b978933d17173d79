/*
 * Draws a round button face with a mark chosen by the style given at construction, and can also
 * write the button text under it. The base Button is built with the text and a 36 by 36 size, and
 * it calls PaintFace with the face rectangle. PaintFace places a gradient plate, picks colours
 * from Enabled and the base State value, and draws the style's mark centred on the plate. It then
 * passes the area below the plate to the base PaintText.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Interop.Library
{
	/// <summary>
	/// 图形按钮：圆形底板上画出样式对应的图形（播放、关闭、上一页、下一页），IsDisplayText 时在图形下方写出 Text。
	/// Text 就是构造时给的文字，调用方按它区分按钮。
	/// </summary>
	public class ImageButton : Button
	{
		public new enum ButtonStyles { play, Close, back, forward }

		private ButtonStyles style;
		private bool displayText = true;

		public ImageButton(ButtonStyles style, string text) : base(text, 36, 36)
		{
			this.style = style;
		}

		public bool IsDisplayText
		{
			get { return displayText; }
			// Invalidate is needed because the plate's size and position depend on this flag;
			// without it the old layout stays until something else repaints.
			set { displayText = value; Invalidate(); }
		}

		protected override void PaintFace(Graphics g, Rectangle r)
		{
			// With text, the plate is 22 pixels wide and sits at the top, leaving room for the
			// text below. Without text, it is 30 pixels and centred vertically: in a 36 by 36
			// rectangle it starts (36-30)/2 = 3 pixels in on each axis.
			int size = displayText ? 22 : 30;
			Rectangle plate = new Rectangle(r.Left + (r.Width - size) / 2, r.Top + (displayText ? 0 : (r.Height - size) / 2), size, size);
			Color top = Color.FromArgb(250, 252, 254), bottom = Color.FromArgb(120, 160, 200), line = Color.FromArgb(60, 100, 150);
			if (!Enabled) { top = Color.FromArgb(238, 238, 238); bottom = Color.FromArgb(190, 190, 190); line = Color.FromArgb(160, 160, 160); }
			else if (State == 1) { bottom = Color.FromArgb(90, 150, 215); }
			else if (State == 2) { top = Color.FromArgb(90, 140, 190); bottom = Color.FromArgb(220, 232, 244); }
			// The brush rectangle is one pixel larger than the plate, so the gradient does not
			// repeat along the ellipse's bottom edge.
			using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(plate.X, plate.Y, plate.Width + 1, plate.Height + 1), top, bottom, LinearGradientMode.Vertical))
			using (Pen pen = new Pen(line))
			{
				g.FillEllipse(brush, plate);
				g.DrawEllipse(pen, plate);
			}
			Color mark = Enabled ? (style == ButtonStyles.Close ? Color.FromArgb(170, 30, 30) : Color.FromArgb(30, 60, 110)) : Color.Gray;
			// a is a quarter of the plate, so each mark spans about half of it. For size 22, a = 5
			// and the mark fills a 10-pixel square around the centre. In State 2 that centre moves
			// one pixel down and right.
			int cx = plate.Left + size / 2, cy = plate.Top + size / 2, a = size / 4;
			if (State == 2) { cx++; cy++; }
			using (Brush b = new SolidBrush(mark))
			using (Pen p = new Pen(mark, 2.5F))
			{
				switch (style)
				{
					case ButtonStyles.play:
						g.FillPolygon(b, new Point[] { new Point(cx - a + 2, cy - a), new Point(cx + a + 1, cy), new Point(cx - a + 2, cy + a) });
						break;
					case ButtonStyles.Close:
						g.DrawLine(p, cx - a, cy - a, cx + a, cy + a);
						g.DrawLine(p, cx - a, cy + a, cx + a, cy - a);
						break;
					case ButtonStyles.back:
						g.FillPolygon(b, new Point[] { new Point(cx + a - 1, cy - a), new Point(cx - a - 1, cy), new Point(cx + a - 1, cy + a) });
						break;
					case ButtonStyles.forward:
						g.FillPolygon(b, new Point[] { new Point(cx - a + 1, cy - a), new Point(cx + a + 1, cy), new Point(cx - a + 1, cy + a) });
						break;
				}
			}
			// The text rectangle starts at the plate's bottom and reaches 4 pixels past each side
			// of the button, giving labels wider than the button more room.
			if (displayText)
				PaintText(g, Text, Font, new Rectangle(r.Left - 4, plate.Bottom, r.Width + 8, r.Bottom - plate.Bottom + 1), Enabled, false);
		}
	}
}
