using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex
{
	/// <summary>
	/// 关于：程序名称和版权。
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.Button buttonOK;

		public About()
		{
			InitializeComponent();
		}

		/// <summary>
		/// AcceptButton and CancelButton are both OK, so Enter and Escape both close the box.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
			this.labelName.Location = new System.Drawing.Point(10, 24);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(340, 24);
			this.labelName.Text = "中国家装企业专用售前服务系统";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCopyright
			// 
			this.labelCopyright.Location = new System.Drawing.Point(10, 64);
			this.labelCopyright.Name = "labelCopyright";
			this.labelCopyright.Size = new System.Drawing.Size(340, 20);
			this.labelCopyright.Text = "北京示例（装饰）管理顾问有限公司  版权所有";
			this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(142, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "确定";
			// 
			// About
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(360, 146);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.buttonOK);
			this.Font = new System.Drawing.Font("宋体", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "关于";
			this.ResumeLayout(false);
		}
	}
}
