/*
 * Owner-draws menu items with a gradient gutter on the left. SetNewStyleActive hooks or unhooks an
 * item's MeasureItem and DrawItem handlers and records the item in a table. Measuring and drawing
 * both treat an item whose text is "-" as a separator. Both use the same font and string format,
 * so the measured width fits the drawn text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Interop.Library
{
	/// <summary>
	/// XP 风格的自绘菜单：SetNewStyleActive(item, true) 接管菜单项的 MeasureItem/DrawItem，
	/// 画出左侧的浅色竖条、勾选标记、文字和“-”分隔线（菜单项须同时设 OwnerDraw = true）。
	/// </summary>
	public class XPMenuItemExtender : Component
	{
		private Hashtable items = new Hashtable();
		private Font font = new Font("宋体", 9F);
		private const int Gutter = 24;

		public void SetNewStyleActive(MenuItem item, bool value)
		{
			// The table makes repeated calls harmless: a handler is never added twice, and never
			// removed when it was not added.
			if (value == items.ContainsKey(item)) return;
			if (value)
			{
				items[item] = true;
				item.MeasureItem += new MeasureItemEventHandler(item_MeasureItem);
				item.DrawItem += new DrawItemEventHandler(item_DrawItem);
			}
			else
			{
				items.Remove(item);
				item.MeasureItem -= new MeasureItemEventHandler(item_MeasureItem);
				item.DrawItem -= new DrawItemEventHandler(item_DrawItem);
			}
		}

		private static StringFormat Format()
		{
			StringFormat sf = new StringFormat();
			sf.LineAlignment = StringAlignment.Center;
			// With Show, an ampersand underlines the following letter instead of being printed.
			sf.HotkeyPrefix = HotkeyPrefix.Show;
			return sf;
		}

		private void item_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			if (item.Text == "-")
			{
				e.ItemHeight = 5;
				e.ItemWidth = Gutter + 8;
				return;
			}
			using (StringFormat sf = Format())
			{
				SizeF size = e.Graphics.MeasureString(item.Text, font, PointF.Empty, sf);
				// The width adds the gutter, an 8-pixel gap, the text width and a 16-pixel right
				// margin; the height is the text height plus 8, at least 22. For text 50.2 pixels
				// wide, the width is 24 + 8 + 51 + 16 = 99.
				e.ItemWidth = Gutter + 8 + (int)Math.Ceiling(size.Width) + 16;
				e.ItemHeight = Math.Max(22, (int)Math.Ceiling(size.Height) + 8);
			}
		}

		private void item_DrawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			// Separators and disabled items never get the highlight.
			bool selected = (e.State & DrawItemState.Selected) != 0 && item.Enabled && item.Text != "-";
			g.FillRectangle(Brushes.White, r);
			Rectangle gutter = new Rectangle(r.Left, r.Top, Gutter, r.Height);
			using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(gutter.X, gutter.Y, gutter.Width + 1, gutter.Height), Color.FromArgb(246, 248, 252), Color.FromArgb(200, 216, 232), LinearGradientMode.Horizontal))
				g.FillRectangle(brush, gutter);
			if (item.Text == "-")
			{
				using (Pen pen = new Pen(Color.FromArgb(166, 190, 214)))
					g.DrawLine(pen, r.Left + Gutter + 6, r.Top + r.Height / 2, r.Right - 2, r.Top + r.Height / 2);
				return;
			}
			if (selected)
			{
				// DrawRectangle draws one pixel wider and taller than its rectangle, so the
				// highlight is shrunk by 3 to keep its outline inside the item bounds.
				Rectangle hot = new Rectangle(r.Left + 1, r.Top + 1, r.Width - 3, r.Height - 3);
				using (Brush b = new SolidBrush(Color.FromArgb(193, 214, 236)))
				using (Pen pen = new Pen(Color.FromArgb(49, 106, 197)))
				{
					g.FillRectangle(b, hot);
					g.DrawRectangle(pen, hot);
				}
			}
			if (item.Checked)
			{
				Rectangle box = new Rectangle(r.Left + 3, r.Top + (r.Height - 16) / 2, 17, 16);
				using (Brush b = new SolidBrush(Color.FromArgb(225, 236, 248)))
				using (Pen frame = new Pen(Color.FromArgb(49, 106, 197)))
				using (Pen mark = new Pen(Color.FromArgb(20, 40, 70), 2F))
				{
					g.FillRectangle(b, box);
					g.DrawRectangle(frame, box);
					// The previous smoothing mode is restored, so later drawing on this Graphics
					// is not affected.
					SmoothingMode old = g.SmoothingMode;
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.DrawLines(mark, new Point[] { new Point(box.Left + 4, box.Top + 8), new Point(box.Left + 7, box.Top + 11), new Point(box.Left + 13, box.Top + 4) });
					g.SmoothingMode = old;
				}
			}
			using (StringFormat sf = Format())
			using (Brush b = new SolidBrush(item.Enabled ? Color.Black : Color.Gray))
				g.DrawString(item.Text, font, b, new RectangleF(r.Left + Gutter + 8, r.Top, r.Width - Gutter - 8, r.Height), sf);
		}
	}
}
