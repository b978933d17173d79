/*
 * Provides the mode-A amount input. Typing a number raises AmountChanged, and the Up and Down keys
 * raise KeyUpDown. SetFocus loads an item's amount into the box without raising AmountChanged, and
 * switches the box on or off. The box starts disabled, so the owner must call SetFocus(true, ...)
 * before anything can be typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex.Work
{
	/// <summary>
	/// A 模式的工程量输入：输入数字即引发 AmountChanged，上下方向键引发 KeyUpDown 以选上一项、下一项。
	/// </summary>
	public class ModeA : UserControl
	{
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.TextBox textBoxAmount;
		private System.Windows.Forms.Label labelNote;
		// SetFocus 写入数量时为 true，这时的 TextChanged 不算用户输入。
		private bool Loading = false;

		/// <summary>
		/// This nested Keys hides System.Windows.Forms.Keys inside the class, which is why the key
		/// handler spells the WinForms enum out in full.
		/// </summary>
		public enum Keys { Up, Down }
		public delegate void AmountChangedEventHandler(object sender, double amount);
		public event AmountChangedEventHandler AmountChanged;
		public delegate void KeyUpDownEventHandler(object sender, ModeA.Keys key);
		public event KeyUpDownEventHandler KeyUpDown;

		public ModeA()
		{
			InitializeComponent();
		}

		#region 组件设计器生成的代码
		private void InitializeComponent()
		{
			this.labelAmount = new System.Windows.Forms.Label();
			this.textBoxAmount = new System.Windows.Forms.TextBox();
			this.labelNote = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelAmount
			// 
			this.labelAmount.BackColor = System.Drawing.Color.Transparent;
			this.labelAmount.Font = new System.Drawing.Font("宋体", 10F);
			this.labelAmount.Location = new System.Drawing.Point(0, 6);
			this.labelAmount.Name = "labelAmount";
			this.labelAmount.Size = new System.Drawing.Size(64, 20);
			this.labelAmount.Text = "工程量：";
			this.labelAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxAmount
			// 
			this.textBoxAmount.Enabled = false;
			this.textBoxAmount.Font = new System.Drawing.Font("宋体", 10.5F);
			this.textBoxAmount.Location = new System.Drawing.Point(66, 4);
			this.textBoxAmount.Name = "textBoxAmount";
			this.textBoxAmount.Size = new System.Drawing.Size(120, 23);
			this.textBoxAmount.TabIndex = 0;
			this.textBoxAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxAmount.TextChanged += new System.EventHandler(this.textBoxAmount_TextChanged);
			this.textBoxAmount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAmount_KeyDown);
			this.textBoxAmount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxAmount_KeyPress);
			// 
			// labelNote
			// 
			this.labelNote.BackColor = System.Drawing.Color.Transparent;
			this.labelNote.Font = new System.Drawing.Font("宋体", 9F);
			this.labelNote.ForeColor = System.Drawing.Color.DimGray;
			this.labelNote.Location = new System.Drawing.Point(0, 40);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(220, 36);
			this.labelNote.Text = "输入工程量后自动计算金额；按 ↑ ↓ 键选择上一项或下一项。";
			// 
			// ModeA
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.textBoxAmount);
			this.Controls.Add(this.labelAmount);
			this.Name = "ModeA";
			this.Size = new System.Drawing.Size(230, 80);
			this.ResumeLayout(false);
		}
		#endregion

		public void SetFocus(bool focus)
		{
			SetFocus(focus, string.Empty);
		}

		/// <summary>
		/// true：显示该项的工程量并把光标放进输入框；false：清空并停用输入框。
		/// </summary>
		public void SetFocus(bool focus, string amount)
		{
			// The flag stays true only while Text is assigned, so the TextChanged raised by that
			// assignment is ignored.
			Loading = true;
			this.textBoxAmount.Text = amount;
			Loading = false;
			this.textBoxAmount.Enabled = focus;
			if (focus)
			{
				this.textBoxAmount.Focus();
				this.textBoxAmount.SelectAll();
			}
		}

		private void textBoxAmount_TextChanged(object sender, System.EventArgs e)
		{
			if (Loading) return;
			// 清空输入即工程量为 0；不是数字（如只输入了“.”）时不通知。
			double amount = 0;
			string text = this.textBoxAmount.Text.Trim();
			// If the text is empty, amount stays 0 and is reported. If it is non-empty and does
			// not parse (for example "."), nothing is raised.
			if (text != string.Empty && !double.TryParse(text, out amount)) return;
			if (AmountChanged != null) AmountChanged(this, amount);
		}

		private void textBoxAmount_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Digits, '.' and control characters such as Backspace get through; any other typed
			// character is swallowed.
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.' && !char.IsControl(e.KeyChar)) e.Handled = true;
		}

		private void textBoxAmount_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
			{
				e.Handled = true;
				if (KeyUpDown != null) KeyUpDown(this, e.KeyCode == System.Windows.Forms.Keys.Up ? Keys.Up : Keys.Down);
			}
		}
	}
}
