/*
 * Shows a small message window on the skinned form, in one of two modes chosen at construction. In
 * dialog mode it has an OK button that sets DialogResult, and Enter or Escape do the same through
 * the key preview. In notice mode it has no button, opens without taking focus, and a two-second
 * timer disposes it. The title text is painted by hand onto the dark title strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Interop.Library
{
	/// <summary>
	/// UserWindowForm 的提示框：标题“提示”、一行文字和“确定”按钮；作为通知时没有按钮，约两秒后自己关闭。
	/// </summary>
	public class MessageWindow : UserWindowForm
	{
		private Label labelText = new Label();
		private Timer timer;

		public MessageWindow(string text, bool notice)
		{
			ClientSize = notice ? new Size(260, 76) : new Size(300, 150);
			ShowInTaskbar = false;
			Text = "提示";
			labelText.BackColor = Color.Transparent;
			labelText.Font = new Font("宋体", 9F);
			labelText.TextAlign = ContentAlignment.MiddleCenter;
			labelText.Text = text;
			// The label starts just below the title strip drawn by the base form and keeps a
			// 12-pixel margin on each side.
			labelText.Bounds = new Rectangle(12, TitleHeight + 6, ClientSize.Width - 24, notice ? 34 : 66);
			Controls.Add(labelText);
			if (notice)
			{
				timer = new Timer();
				timer.Interval = 2000;
				timer.Tick += new EventHandler(timer_Tick);
				timer.Start();
				// The early return means a notice gets no OK button and KeyPreview stays off.
				return;
			}
			Button ok = new Button("确定", 75, 25);
			ok.Location = new Point((ClientSize.Width - ok.Width) / 2, ClientSize.Height - ok.Height - 12);
			ok.Click += new EventHandler(ok_Click);
			Controls.Add(ok);
			KeyPreview = true;
		}

		protected override bool ShowWithoutActivation
		{
			// The timer exists only in notice mode, so only notices open without activating.
			get { return timer != null; }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) ok_Click(this, e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Font font = new Font("宋体", 9F, FontStyle.Bold))
				e.Graphics.DrawString(Text, font, Brushes.White, 10, (TitleHeight - font.Height) / 2);
		}

		private void ok_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			timer.Dispose();
			// Dispose, not Close: under Mono a window disabled by another's modal loop ignores Close.
			Dispose();
		}
	}
}
