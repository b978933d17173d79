/*
 * Shows a small progress dialog that writes each row of a caller-supplied table into Resourceinfo
 * as 主材 records for one customer and user. Load starts a 10 ms timer, and its first tick does all
 * the work on the UI thread. For each row, a select checks for a matching record. A match is
 * deleted when the amount is blank or "0" and updated otherwise, and a row with no match is
 * inserted. Values reach the SQL text through SqlText and SqlNumber, and the form closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Data;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Summary description for SaveMateral.
	/// </summary>
	public class SaveMateral : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// CustomerName and UserName go into every query as customerName and subCode; the tick
		/// reads these, xTable and Conn without a null check, so they must be set before the form
		/// loads.
		/// </summary>
		public string CustomerName=string.Empty;
		public string UserName=string.Empty;
		public DataTable xTable;
		public Interop.Runtime.SqlConnection Conn;
 
		public SaveMateral()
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
			// SaveMateral
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(394, 79);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SaveMateral";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "正在保存数据，请稍候......";
			this.Load += new System.EventHandler(this.SaveMateral_Load);
			this.ResumeLayout(false);

		}
	 
		private void SaveMateral_Load(object sender, System.EventArgs e)
		{
			// The timer lets Load return first; the save then runs from the tick.
			this.timer1.Start();
		}

		private static string SqlText(string value)
		{
			// Doubles each single quote so the value stays one SQL string literal, e.g. O'Neil
			// becomes O''Neil; null gives an empty string.
			return value == null ? string.Empty : value.Replace("'", "''");
		}

		private static string SqlNumber(string value)
		{
			decimal number;
			// Parses in the current culture and writes the result in invariant form, so a decimal
			// comma becomes a point; text that does not parse, including empty text, becomes 0.
			if(decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
				return number.ToString(CultureInfo.InvariantCulture);
			return "0";
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			int i;
			// Stopped before the work so the tick cannot fire again during the loop.
			this.timer1.Stop();

			// Value i+1 reaches Maximum on the last row; an empty table skips the loop and still
			// closes with OK.
			this.progressBar1.Maximum=xTable.Rows.Count;

		
			string sql=string.Empty;
			string amount;
			DataTable TempTable;
			for(i=0; i<xTable.Rows.Count; i++)
			{
				this.progressBar1.Value=i+1;

				if(xTable.Rows[i]["TypeUsage"].ToString() != string.Empty)
				{
					sql="select * from Resourceinfo where customerName='" + SqlText(this.CustomerName) + "' and "
						+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) + "' and "
						+ "resourceUsage='" + SqlText(xTable.Rows[i]["TypeUsage"].ToString()) + "' and "
						+ "resourceType='主材' and subCode='" + SqlText(this.UserName) +"'";
				}
				else
				{
					// An empty usage leaves usage out of the match, so every usage of this number
					// of type 主材 for the customer and user is hit.
					sql="select * from Resourceinfo where customerName='" + SqlText(this.CustomerName) + "' and "
						+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) + "' and resourceType='主材' and subCode='" 
						+ SqlText(this.UserName) +"'";
				}

				TempTable=Conn.Customer.ExecuteReDataTableSql(sql); 
		
				amount=xTable.Rows[i]["typeAmount"].ToString();
				if(amount==string.Empty) amount="0";
	
				// The lookup, like the update and delete below, only matches rows of type 主材.
				if(TempTable.Rows.Count>0)
				{					
					if(xTable.Rows[i]["TypeUsage"].ToString() != string.Empty)
					{
						// Only the exact text "0" or a blank amount deletes; "0.00" takes the
						// update path and stores zero.
						if(amount=="0" || amount=="")
						{
							sql="delete * from ResourceInfo where customerName='" + SqlText(this.CustomerName) + "' and "
								+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) + "' and "
								+ "resourceUsage='" + SqlText(xTable.Rows[i]["TypeUsage"].ToString()) + "' and "
								+ "resourceType='主材' and subCode='" + SqlText(this.UserName) +"'";
						}
						else
						{
							// The database computes resourceJE as the new amount times that
							// record's own resourcePrice.
							sql="update ResourceInfo set resourceAmount=" + SqlNumber(xTable.Rows[i]["typeAmount"].ToString()) + ","
								+ "resourceJE=" + SqlNumber(xTable.Rows[i]["typeAmount"].ToString()) + "*resourcePrice where "
								+ "customerName='" + SqlText(this.CustomerName) + "' and "
								+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) + "' and "
								+ "resourceUsage='" + SqlText(xTable.Rows[i]["TypeUsage"].ToString()) + "'"
								+ " and resourceType='主材' and subCode='" + SqlText(this.UserName) +"'";
						}
					}
					else
					{
						if(amount=="0" || amount=="")
						{
							sql="delete * from ResourceInfo where customerName='" + SqlText(this.CustomerName) + "' and "
								+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) 
								+ "' and resourceType='主材' and subCode='" + SqlText(this.UserName) +"'";
						}
						else
						{
							sql="update ResourceInfo set resourceAmount=" + SqlNumber(xTable.Rows[i]["typeAmount"].ToString()) + ","
								+ "resourceJE=" + SqlNumber(xTable.Rows[i]["typeAmount"].ToString()) + "*resourcePrice where "
								+ "customerName='" + SqlText(this.CustomerName) + "' and "
								+ "resourceNumber='" + SqlText(xTable.Rows[i]["TypeNumber"].ToString()) 
								+ "' and resourceType='主材' and subCode='" + SqlText(this.UserName) +"'";
						}
					}
				}
				else
				{
					// With no match, the row is inserted even when its amount is 0, and
					// resourcePrice and resourceJE are not given.
					sql="insert into "
						+ " Resourceinfo (customerName,resourceType,resourceNumber,resourceUsage,resourceAmount,subCode ) "
						+ "values('"+ SqlText(this.CustomerName) + "','主材','"
						+ SqlText(xTable.Rows[i]["TypeNumber"].ToString()) + "','" 
						+ SqlText(xTable.Rows[i]["TypeUsage"].ToString())  + "'," + SqlNumber(amount) + ",'" + SqlText(this.UserName) + "')";
				}
				// Only the match count was needed, so the lookup table is released before the
				// statement runs.
				TempTable.Dispose();
				Conn.Customer.ExecuteSql(sql);	

			}
			
			// OK tells the caller that every row was saved.
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
	}
}
