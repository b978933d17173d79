using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Interop.Runtime;

namespace GALDALOR.DORSANO
{
	/// <summary>
	/// 添加类别：输入类别名称（不能为空），确定后在 ResourceType 中插入一行，编号取一个未用过的新编号。
	/// </summary>
	public class AddType : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private SqlConnection Conn=new SqlConnection();
		private string m_TypeName=string.Empty;
		private string m_TypeID=string.Empty;

		public AddType()
		{
			InitializeComponent();
		}

		public string TypeName
		{
			get{return m_TypeName;}
		}

		/// <summary>
		/// 新类别的 TypeNumber。
		/// </summary>
		public string TypeID
		{
			get{return m_TypeID;}
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 21);
			this.label1.Text = "类别名称：";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(88, 22);
			this.textBoxName.MaxLength = 50;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(176, 21);
			this.textBoxName.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(104, 64);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "确定";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(192, 64);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "取消";
			// 
			// AddType
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(288, 104);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddType";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "添加类别";
			this.ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string name=textBoxName.Text.Trim();
			if(name==string.Empty)
			{
				MessageBox.Show("请输入类别名称。","添加类别",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				textBoxName.Focus();
				return;
			}
			// 新编号 = 已用数字编号的最大值 + 1。图像表也算在内：删除类别时其图像行仍在，
			// 旧编号再用就会把那些图像归到新类别下。
			Conn.Production.Parameters.Clear();
			DataTable dt=Conn.Production.ExecuteReDataTableSql("select TypeNumber from ResourceType union select TypeNumber from resource");
			int max=0,n;
			foreach(DataRow row in dt.Rows)
			{
				if(int.TryParse(row[0].ToString(),out n) && n>max)max=n;
			}
			m_TypeName=name;
			m_TypeID=(max+1).ToString();
			Conn.Production.Parameters.AddWithValue("@TypeNumber",m_TypeID);
			Conn.Production.Parameters.AddWithValue("@TypeName",m_TypeName);
			Conn.Production.ExecuteSql("insert into ResourceType (TypeNumber,TypeName) values (?,?)");
			Conn.Production.Parameters.Clear();
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
	}
}
