using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Progress window that takes the removed work parts (RemovePart, comma-separated) off every
	/// mode-B line of TopForm: the part tables in its PartCollection, the line amounts and ProductJe.
	/// </summary>
	public class ClearData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;
		public QuotedPrice TopForm;
		public string RemovePart = string.Empty;

		public ClearData()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// progressBar1
			this.progressBar1.Location = new System.Drawing.Point(8, 40);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(376, 23);
			this.progressBar1.TabIndex = 0;
			// timer1
			this.timer1.Interval = 10;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// label1
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "总进度";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// ClearData
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(394, 79);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ClearData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "正在删除数据，请稍候......";
			this.Load += new System.EventHandler(this.ClearData_Load);
			this.ResumeLayout(false);
		}

		private void ClearData_Load(object sender, System.EventArgs e)
		{
			this.timer1.Start();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Runs once, on the first tick after Load.
			this.timer1.Stop();
			string removed = "," + RemovePart + ",";
			DataTable xTable = TopForm.xTable;
			this.progressBar1.Maximum = xTable.Rows.Count;
			for (int i = 0; i < xTable.Rows.Count; i++)
			{
				this.progressBar1.Value = i + 1;
				if (xTable.Rows[i]["ProductClass"].ToString() == "非标工程") continue;
				string number = xTable.Rows[i]["ProductNumber"].ToString();
				Part part = TopForm.PartCollection.Items(number);
				// A line not shown yet is read from the database first, as SetModeDataB does; a
				// line without an amount has no quantities.
				if (part == null)
				{
					DataTable stored = Data.GetCustomerPartInfo(TopForm.UserName, TopForm.CustomerName, number);
					if (xTable.Rows[i]["ProductAmount"].ToString() == string.Empty)
					{
						for (int j = 0; j < stored.Rows.Count; j++) stored.Rows[j][1] = 0;
					}
					TopForm.PartCollection.Add(number, stored);
					part = TopForm.PartCollection.Items(number);
				}
				DataTable table = new DataTable();
				table.Columns.Add(new DataColumn("customerPart"));
				table.Columns.Add(new DataColumn("partAmount"));
				for (int j = 0; j < part.PartDataTable.Rows.Count; j++)
				{
					if (removed.IndexOf("," + part.PartDataTable.Rows[j][0].ToString() + ",") > -1) continue;
					table.Rows.Add(new object[] { part.PartDataTable.Rows[j][0], part.PartDataTable.Rows[j][1] });
				}
				// A changed sum raises PartCollection's DataTableChange, which sets the line's
				// ProductAmount and ProductJe.
				part.PartDataTable = table;
			}
			// The list shows ProductJE of every line, so it is built again.
			TopForm.InitListView();
			this.Close();
		}
	}
}
