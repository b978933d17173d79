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

		public Production()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.library = new GALDALOR.DORSANO.MainForm();
			this.SuspendLayout();
			// 
			// library
			// 
			this.library.Dock = System.Windows.Forms.DockStyle.Fill;
			this.library.Name = "library";
			// 
			// Production
			// 
			this.ClientSize = new System.Drawing.Size(640, 536);
			this.Controls.Add(this.library);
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
