/*
 * A user control that lists a customer's project parts with an editable amount column.
 * LoadCustomerPart must run first: it fills CustomerParts from the customerpart table and binds
 * the grid disabled. Setting DataSource later copies matching amounts into that table and enables
 * editing. Each numeric edit that changes a value sums all amounts and raises DataGridChanged. The
 * button added on load opens a WorkPart dialog; its change event replaces CustomerParts and raises
 * ClearData. SaveWorkPart rewrites the stored rows in the table's current order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace ZaldeBex.Work
{
	public class ModeB : UserControl
	{
		private Panel panel1;
		private DataGrid DataGrid;
		private System.ComponentModel.Container components = null;
		public string UserName = string.Empty;
		public string CustomerName = string.Empty;
		Interop.Runtime.SqlConnection Conn = new Interop.Runtime.SqlConnection();
		/// <summary>
		/// Column 0 holds customerPart and column 1 holds partAmount as text, where empty means
		/// zero; the DataSource setter and the amount loop read these columns by position.
		/// </summary>
		private DataTable parts;
		private DataTable DataSourceDataTable;
		public ModeB()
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZaldeBex.Work.ModeB));
		    this.panel1 = new System.Windows.Forms.Panel();
		    this.DataGrid = new System.Windows.Forms.DataGrid();
		    this.panel1.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).BeginInit();
		    this.SuspendLayout();
		    // 
		    // panel1
		    // 
		    this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
		    this.panel1.Controls.Add(this.DataGrid);
		    this.panel1.Location = new System.Drawing.Point(0, 56);
		    this.panel1.Name = "panel1";
		    this.panel1.Size = new System.Drawing.Size(216, 336);
		    this.panel1.TabIndex = 0;
		    // 
		    // DataGrid
		    // 
		    this.DataGrid.BackColor = System.Drawing.Color.White;
		    this.DataGrid.BackgroundColor = System.Drawing.Color.White;
		    this.DataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
		    this.DataGrid.CaptionBackColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(215)), ((System.Byte)(231)));
		    this.DataGrid.CaptionForeColor = System.Drawing.Color.FromArgb(((System.Byte)(129)), ((System.Byte)(133)), ((System.Byte)(144)));
		    this.DataGrid.CaptionVisible = false;
		    this.DataGrid.ColumnHeadersVisible = false;
		    this.DataGrid.DataMember = "";
		    this.DataGrid.Font = new System.Drawing.Font("宋体", 10.5F);
		    this.DataGrid.GridLineColor = System.Drawing.Color.FromArgb(((System.Byte)(28)), ((System.Byte)(28)), ((System.Byte)(28)));
		    this.DataGrid.HeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(215)), ((System.Byte)(231)));
		    this.DataGrid.HeaderForeColor = System.Drawing.Color.Black;
		    this.DataGrid.Location = new System.Drawing.Point(18, 60);
		    this.DataGrid.Name = "DataGrid";
		    this.DataGrid.RightToLeft = System.Windows.Forms.RightToLeft.No;
		    this.DataGrid.RowHeadersVisible = false;
		    this.DataGrid.SelectionBackColor = System.Drawing.SystemColors.ActiveCaptionText;
		    this.DataGrid.Size = new System.Drawing.Size(176, 254);
		    this.DataGrid.TabIndex = 16;
		    // 
		    // ModeB
		    // 
		    this.BackColor = System.Drawing.Color.Transparent;
		    this.Controls.Add(this.panel1);
		    this.Name = "ModeB";
		    this.Size = new System.Drawing.Size(216, 400);
		    this.Load += new System.EventHandler(this.ModeB_Load);
		    this.panel1.ResumeLayout(false);
		    ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).EndInit();
		    this.ResumeLayout(false);
		}
		#endregion

		public System.Data.DataTable CustomerParts
		{
			set{parts=value;}
			get{return parts;}
		}
		private void ModeB_Load(object sender, System.EventArgs e)
		{
			BELRIZO.Button.LargeButton partButton=new BELRIZO.Button.LargeButton("选择工程部位");
			partButton.Location = new System.Drawing.Point(56,8);

			partButton.Click +=new EventHandler(button_Click);
			this.Controls.Add(partButton );
		}
		private DataGridTextBoxColumn Style2;
		public delegate void DataGridChangedEventHandler(object sender,DataTable dt,double Amount);
		
		private DataGridChangedEventHandler DataGridChangedEvent;
		public event DataGridChangedEventHandler DataGridChanged 
		{
			add {
				DataGridChangedEvent =(DataGridChangedEventHandler) Delegate.Combine(DataGridChangedEvent, value); 
			} 
			remove {
				DataGridChangedEvent = (DataGridChangedEventHandler) Delegate.Remove(DataGridChangedEvent, value); 
			}
		}
		/// <summary>
		/// Passes the whole table and the summed amount, and does nothing when no handler is
		/// attached.
		/// </summary>
		public void OnDataGridChanged(DataTable dt,double Amount) 
		{
			if (DataGridChangedEvent != null) DataGridChangedEvent(this, dt,Amount); 
		}
		public delegate void ClearDataEventHandler(object sender,string workPart);
		private ClearDataEventHandler ClearDataEvent;
		public event ClearDataEventHandler ClearData 
		{
			add {
				ClearDataEvent =(ClearDataEventHandler) Delegate.Combine(ClearDataEvent, value); 
			} 
			remove {
				ClearDataEvent = (ClearDataEventHandler) Delegate.Remove(ClearDataEvent, value); 
			}
		}
		public void OnClearData(string workPart) 
		{
			if (ClearDataEvent != null) ClearDataEvent(this, workPart); 
		}
		/// <summary>
		/// Doubles single quotes so values can sit inside the quoted literals of the SQL strings;
		/// null becomes empty.
		/// </summary>
		private static string Quote(string value)
		{
			return value==null?string.Empty:value.Replace("'","''");
		}
		public void LoadCustomerPart(string UserName,string CustomerName)
		{
			this.UserName=UserName;this.CustomerName=CustomerName;
			string partOrder=ZaldeBex.Work.Data.PartToString();
			// The list becomes the literal ',A,B,', so instr finds whole names: ',A,' gives 1 and
			// ',B,' gives 3. A part not in the list gives 0 and sorts first, and partsort breaks
			// ties.
			partOrder="'"+","+partOrder+",'";
			string sql="select customerPart,'' as partAmount from customerpart where userName='"+Quote(UserName)+"' and customerName='"+Quote(CustomerName)+"' "+
				"order by  instr("+partOrder+",','+customerPart+','),partsort";
			CustomerParts=Conn.Customer.ExecuteReDataTableSql(sql);
			// Stops the grid from offering a blank new row.
			CustomerParts.DefaultView.AllowNew = false;
			this.DataGrid.DataSource = CustomerParts;
			DataGridTableStyle ts=new DataGridTableStyle();
			ts.RowHeadersVisible =false;
			DataGridFixedColorTextBoxColumn pc=new DataGridFixedColorTextBoxColumn();
			pc.MappingName ="customerPart";
			pc.ReadOnly =true;
			pc.HeaderText ="工程部位";
			pc.Alignment = HorizontalAlignment.Center;
			pc.Width = 96;
			pc.TextBox.BackColor =Color.FromArgb(240, 244, 247);
			
			Style2=new DataGridTextBoxColumn();
			Style2.MappingName ="partAmount"; 
			Style2.HeaderText="工程量";
			Style2.Alignment = HorizontalAlignment.Center;
			Style2.Width =80;
			Style2.TextBox.KeyPress +=new KeyPressEventHandler(TextBox_KeyPress);
			Style2.TextBox.TextChanged +=new EventHandler(TextBox_TextChanged);
			ts.GridColumnStyles.AddRange(new DataGridColumnStyle[]{pc,Style2});
			DataGrid.TableStyles.Clear();
			DataGrid.TableStyles.Add(ts); 
			// The grid stays disabled until a non-null DataSource is assigned.
			DataGrid.Enabled =false;
		}
		public void SaveWorkPart()
		{
			// Every stored row for this user and customer is removed, then each table row is
			// inserted with partSort i+1, so the grid's row order becomes the saved order.
			string sql="delete * from customerPart where customerName='"+Quote(CustomerName)+"' and username='"+Quote(UserName)+"'";
			Conn.Customer.ExecuteSql(sql);
			for(int i=0;i<CustomerParts.Rows.Count;i++)
				{
					sql="insert into customerPart (userName,customerName,customerPart,partSort) "+
						"values ('"+Quote(UserName)+"','"+Quote(CustomerName)+"','"+Quote(CustomerParts.Rows[i]["customerpart"].ToString())+"',"+Convert.ToString(i+1)+")";
					Conn.Customer.ExecuteSql(sql);
				}
		}

		public DataTable DataSource
		{
			get{return DataSourceDataTable;}
			set
			{
				DataSourceDataTable=value;
				// Every amount is cleared first, so parts missing from the new source show blank.
				for(int i=0;i<CustomerParts.Rows.Count;i++)
					{
					CustomerParts.Rows[i][1]="";}
				if(DataSourceDataTable==null)
				{
					DataGrid.DataSource=CustomerParts;
					DataGrid.Enabled=false;
				}
				else
				{
					for(int j=0;j<DataSourceDataTable.Rows.Count;j++)
					{
						for(int i=0;i<CustomerParts.Rows.Count;i++)
						{
							// Parts are matched by name and the search stops at the first match; a
							// source amount of "0" is skipped so the cell stays blank.
							if(CustomerParts.Rows[i][0].ToString()==DataSourceDataTable.Rows[j][0].ToString())
							{
								if(DataSourceDataTable.Rows[j][1].ToString()!="0")
									CustomerParts.Rows[i][1]=DataSourceDataTable.Rows[j][1];
								break;
							}
						}
					}
					DataGrid.DataSource=CustomerParts;
					DataGrid.Enabled=true;
				}
			}
		}

		
		private void TextBox_TextChanged(object sender, System.EventArgs e)
		{
			TextBox tb=(TextBox)sender;
			string text=tb.Text;
			string oldText=this.CustomerParts.Rows[this.DataGrid.CurrentCell.RowNumber]["partAmount"].ToString();
			if(text==string.Empty)text="0";
			if(oldText==string.Empty)oldText="0";
			// Empty is treated as "0" on both sides, so clearing a blank cell or typing 0 into it
			// raises nothing.
			if(text==oldText)return;
			if(Interop.Runtime.String.IsNumeric(text))
			{
				// Zero is stored as an empty string, matching the rule that blank means zero.
				if(text=="0")text="";
				this.CustomerParts.Rows[this.DataGrid.CurrentCell.RowNumber]["partAmount"]=text;
				double num=0.0;
				string amountText="";
				for(int i=0;i<this.CustomerParts.Rows.Count;i++)
				{
					amountText=this.CustomerParts.Rows[i][1].ToString();
					if(amountText==string.Empty)amountText="0";
					// Blank amounts count as 0; double.Parse uses the current culture.
					num+=double.Parse(amountText);
				}
				OnDataGridChanged(this.CustomerParts,num);
			}
		}
		private void TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			TextBox tb=(TextBox)sender;
			// Only digits, control keys and '.' get through, and a second '.' is rejected when the
			// text already has one.
			if ((!Char.IsDigit(e.KeyChar)) && (!Char.IsControl(e.KeyChar))&&e.KeyChar!='.')
			{
				e.Handled = true;
			}
			else
			{
				if(tb.Text.IndexOf(".")>-1&&e.KeyChar=='.')e.Handled=true;
			}
		}
		private void button_Click(object sender, System.EventArgs e)
		{
			WorkPart wp=new WorkPart();
			wp.UserName =this.UserName;
			wp.CustomerName =this.CustomerName;
			wp.CustomerParts=this.CustomerParts;
			wp.WorkPartChange +=new WorkPart.WorkPartChangeEventHandler(wp_WorkPartChange);
			wp.ShowDialog();

		}

		private void wp_WorkPartChange(object sender, DataTable dt,string RemovePart)
		{
			this.CustomerParts=dt;
			CustomerParts.DefaultView.AllowNew = false;
			// An enabled grid keeps its current binding here; the DataSource setter rebinds it to
			// CustomerParts.
			if(!DataGrid.Enabled)
			{
				DataGrid.DataSource=this.CustomerParts;
			}
			// The removed part's name goes to ClearData listeners so they can drop its data.
			OnClearData(RemovePart);
		}

	}
}
