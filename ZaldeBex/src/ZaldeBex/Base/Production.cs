/*
 * A fixed dialog that hosts an image library control filling the form. A bottom panel holds a
 * Close button, which ends a modal showing with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex.Base
{
	/// <summary>
	/// 设计范例维护：承载图像库维护控件 GALDALOR.DORSANO.MainForm（类别与图像保存在 Production.mdb 和 Data\Production）。
	/// </summary>
	public class Production : System.Windows.Forms.Form
	{
		private GALDALOR.DORSANO.MainForm library;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button buttonClose;

		public Production()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.library = new GALDALOR.DORSANO.MainForm();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// panelBottom（关闭按钮：窗口可能没有标题栏）
			// 
			this.panelBottom.Controls.Add(this.buttonClose);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(640, 36);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(560, 6);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(72, 24);
			this.buttonClose.Text = "关闭";
			// 
			// library
			// 
			this.library.Dock = System.Windows.Forms.DockStyle.Fill;
			this.library.Name = "library";
			// 
			// Production
			// 
			this.ClientSize = new System.Drawing.Size(640, 572);
			this.Controls.Add(this.library);
			this.Controls.Add(this.panelBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Production";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "设计范例维护";
			this.ResumeLayout(false);
		}
	}
}
