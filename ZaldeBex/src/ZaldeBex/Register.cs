/*
 * Collects the company name, user ID and key, and keeps them in the INI-style file gcs.dll next to
 * the executable, also setting MainForm's static UserName and UserID. Load fills the name and ID
 * boxes from that file. The name is stored as Base64 of its UTF-8 bytes, so any characters survive
 * the round trip. A name that cannot be decoded leaves its box empty.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Interop.Runtime;

namespace ZaldeBex
{
	/// <summary>
	/// 注册：公司名称、用户ID和注册码。确定 accepts only Key == Public.MD5(ID) (the check Program makes at
	/// start) and then writes [Company] Name (Base64 of the UTF-8 bytes), ID and Key into gcs.dll and returns OK.
	/// An empty field or a wrong key shows a message and writes nothing; 取消 returns Cancel.
	/// </summary>
	public class Register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelID;
		private System.Windows.Forms.Label labelKey;
		private System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.TextBox textID;
		private System.Windows.Forms.TextBox textKey;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// The path is built from the application base directory, so the same gcs.dll is read and
		/// written whatever the current directory is.
		/// </summary>
		IniFile iniFile=new IniFile(AppDomain.CurrentDomain.BaseDirectory+"\\gcs.dll");

		public Register()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.labelID = new System.Windows.Forms.Label();
			this.labelKey = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.textID = new System.Windows.Forms.TextBox();
			this.textKey = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(20, 14);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(330, 20);
			this.labelTitle.Text = "请输入总部提供的用户ID和注册码";
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(20, 50);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(70, 20);
			this.labelName.Text = "公司名称：";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelID
			// 
			this.labelID.Location = new System.Drawing.Point(20, 82);
			this.labelID.Name = "labelID";
			this.labelID.Size = new System.Drawing.Size(70, 20);
			this.labelID.Text = "用户ID：";
			this.labelID.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelKey
			// 
			this.labelKey.Location = new System.Drawing.Point(20, 114);
			this.labelKey.Name = "labelKey";
			this.labelKey.Size = new System.Drawing.Size(70, 20);
			this.labelKey.Text = "注册码：";
			this.labelKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(96, 50);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(250, 21);
			this.textName.TabIndex = 0;
			// 
			// textID
			// 
			this.textID.Location = new System.Drawing.Point(96, 82);
			this.textID.Name = "textID";
			this.textID.Size = new System.Drawing.Size(250, 21);
			this.textID.TabIndex = 1;
			// 
			// textKey
			// 
			this.textKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textKey.Location = new System.Drawing.Point(96, 114);
			this.textKey.Name = "textKey";
			this.textKey.Size = new System.Drawing.Size(250, 21);
			this.textKey.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(180, 154);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "确定";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(271, 154);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "取消";
			// 
			// Register
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(370, 196);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.labelKey);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textID);
			this.Controls.Add(this.textKey);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Font = new System.Drawing.Font("宋体", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Register";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "软件注册";
			this.Load += new System.EventHandler(this.Register_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//注册或修改：显示已登记的公司名称和用户ID
		private void Register_Load(object sender, EventArgs e)
		{
			// FromBase64String throws on text that is not valid Base64; the empty catch then
			// leaves the name box blank and Load still fills the ID below.
			try{
				textName.Text=Encoding.UTF8.GetString(System.Convert.FromBase64String(iniFile.IniReadValue("Company","Name")));
			}
			catch{}
			textID.Text=iniFile.IniReadValue("Company","ID");
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string name=textName.Text.Trim();
			string id=textID.Text.Trim();
			// textKey forces upper case, so letters typed in lower case reach this comparison
			// already upper-cased.
			string key=textKey.Text.Trim();
			if(name=="" || id=="" || key=="")
			{
				MessageBox.Show("公司名称、用户ID和注册码都不能为空。","示例",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return;
			}
			if(key!=Public.MD5(id))
			{
				MessageBox.Show("注册码不正确，请与总部联系。","示例",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				textKey.Focus();
				return;
			}
			// Stored as Base64 of UTF-8 so that Register_Load's decode gives back the same name.
			iniFile.IniWriteValue("Company","Name",System.Convert.ToBase64String(Encoding.UTF8.GetBytes(name)));
			iniFile.IniWriteValue("Company","ID",id);
			iniFile.IniWriteValue("Company","Key",key);
			MainForm.UserName=name;
			MainForm.UserID=id;
			// buttonOK has no DialogResult of its own, so only this line closes the modal dialog;
			// every early return above leaves it open for another try.
			this.DialogResult=DialogResult.OK;
		}
	}
}
