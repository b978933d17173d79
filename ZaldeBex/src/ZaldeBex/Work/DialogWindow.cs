/*
 * Base dialog that adds 确定 and 取消 SmallButtons along the bottom and raises ButtonClick with the
 * clicked button's text. Derived dialogs subscribe to it and switch on that text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 480×436 的无边框皮肤对话框，底部自带“确定”“取消”两个按钮，点击时以按钮文字引发 ButtonClick。
	/// </summary>
	public class DialogWindow : Interop.Library.UserWindowForm
	{
		public delegate void ButtonClickEventHandler(object sender, string buttonText);
		public event ButtonClickEventHandler ButtonClick;

		public DialogWindow()
		{
			ClientSize = new Size(480, 436);
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			AddButton("确定", 286);
			AddButton("取消", 381);
		}

		private void AddButton(string text, int x)
		{
			BELRIZO.Button.SmallButton button = new BELRIZO.Button.SmallButton(text);
			button.Bounds = new Rectangle(x, 392, 75, 25);
			button.Click += new EventHandler(button_Click);
			Controls.Add(button);
		}

		private void button_Click(object sender, EventArgs e)
		{
			// With no subscriber the click does nothing; the argument is the button's ButtonText,
			// which handlers compare with "确定" or "取消".
			if (ButtonClick != null) ButtonClick(this, ((BELRIZO.Button.SmallButton)sender).ButtonText);
		}
	}
}
