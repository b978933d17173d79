/*
 * A borderless form that paints its own title gradient and a one-pixel frame, and can be dragged
 * by its top strip. The drag state lives across the mouse down, move and up handlers: a left press
 * above AllowMoveHeight starts a drag and any release ends it. ShowMessage and ShowMessage2 create
 * MessageWindow in dialog mode or notice mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Interop.Library
{
	/// <summary>
	/// 无边框的皮肤窗体：顶部画深色标题条和外框，按住顶部 AllowMoveHeight 像素可拖动窗体（0 为关闭）。
	/// ShowMessage 显示模态的提示框，ShowMessage2 显示几秒后自动消失的提示。
	/// </summary>
	public class UserWindowForm : Form
	{
		protected XPMenuItemExtender xpMenuItemExtender = new XPMenuItemExtender();
		/// <summary>
		/// A value of zero or less turns dragging off, since a press inside the client area has a Y
		/// of at least 0.
		/// </summary>
		private int allowMoveHeight = 30;
		private bool dragging = false;
		private Point dragStart;
		internal const int TitleHeight = 30;

		public UserWindowForm()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			FormBorderStyle = FormBorderStyle.None;
			BackColor = Color.FromArgb(230, 237, 240);
		}

		public int AllowMoveHeight
		{
			get { return allowMoveHeight; }
			set { allowMoveHeight = value; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.Y < allowMoveHeight)
			{
				dragging = true;
				dragStart = e.Location;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// 窗体跟着鼠标移动后，按下点仍在窗体内同一位置，所以每次的偏移都以按下点为准。
			if (dragging)
				Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			dragging = false;
			base.OnMouseUp(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Rectangle title = new Rectangle(0, 0, ClientSize.Width, TitleHeight);
			// Painting stops when the form has no width, because a gradient brush cannot be built
			// on an empty rectangle.
			if (title.Width <= 0) return;
			using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, title.Width, title.Height + 1), Color.FromArgb(104, 152, 196), Color.FromArgb(44, 92, 148), LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(brush, title);
			using (Pen pen = new Pen(Color.FromArgb(44, 80, 120)))
				e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		public void ShowMessage(string text)
		{
			using (MessageWindow window = new MessageWindow(text, false))
			{
				window.StartPosition = FormStartPosition.CenterParent;
				// The using block disposes the dialog once ShowDialog returns.
				window.ShowDialog(this);
			}
		}

		public void ShowMessage2(string text)
		{
			// The window is not disposed here; the notice disposes itself from its own timer.
			MessageWindow window = new MessageWindow(text, true);
			window.StartPosition = FormStartPosition.CenterScreen;
			window.Show(this);
		}
	}
}
