/*
 * Lets the user choose which project parts apply to a customer. All parts from Data.GetPart are
 * split into two lists: the right list holds the parts already stored in CustomerParts, and the
 * left list holds the rest. Double-clicks or the arrow buttons move items between the lists. On
 * confirm, the right list is compared with CustomerParts to find removed parts, and the user must
 * accept any removal. A new table and the removed names then go out through WorkPartChange before
 * the dialog closes. CustomerParts must be set before the form loads.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Collections;

namespace ZaldeBex.Work
{
	public class WorkPart : DialogWindow
	{
		private System.Windows.Forms.ListBox listBoxLeft;
		private System.Windows.Forms.ListBox listBoxRight;
		private System.Windows.Forms.Label labelClass;
		private System.Windows.Forms.Button buttonLeft;
		private System.Windows.Forms.Button buttonRight;
		public System.Data.DataTable CustomerParts;
		private System.ComponentModel.Container components = null;
		public string UserName = string.Empty;
		public string CustomerName = string.Empty;
		private ArrayList PartList = new ArrayList();

		/// <summary>
		/// dt holds one row per chosen part. RemovePart is the comma-joined names of stored parts
		/// the user dropped, or empty when none were dropped.
		/// </summary>
		public delegate void WorkPartChangeEventHandler(object sender,System.Data.DataTable dt,string RemovePart);
		
		public WorkPart()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.listBoxLeft = new System.Windows.Forms.ListBox();
			this.listBoxRight = new System.Windows.Forms.ListBox();
			this.labelClass = new System.Windows.Forms.Label();
			this.buttonLeft = new System.Windows.Forms.Button();
			this.buttonRight = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxLeft
			// 
			this.listBoxLeft.Font = new System.Drawing.Font("宋体", 10F);
			this.listBoxLeft.Location = new System.Drawing.Point(32, 62);
			this.listBoxLeft.Name = "listBoxLeft";
			this.listBoxLeft.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxLeft.Size = new System.Drawing.Size(190, 290);
			this.listBoxLeft.TabIndex = 2;
			// 
			// listBoxRight
			// 
			this.listBoxRight.Font = new System.Drawing.Font("宋体", 10F);
			this.listBoxRight.Location = new System.Drawing.Point(269, 62);
			this.listBoxRight.Name = "listBoxRight";
			this.listBoxRight.Size = new System.Drawing.Size(187, 290);
			this.listBoxRight.TabIndex = 3;
			// 
			// labelClass
			// 
			this.labelClass.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
			this.labelClass.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.labelClass.Location = new System.Drawing.Point(10, 3);
			this.labelClass.Name = "labelClass";
			this.labelClass.Size = new System.Drawing.Size(184, 24);
			this.labelClass.TabIndex = 7;
			this.labelClass.Text = "选择工程部位";
			this.labelClass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonLeft
			// 
			this.buttonLeft.BackColor = System.Drawing.Color.Gainsboro;
			this.buttonLeft.Location = new System.Drawing.Point(228, 136);
			this.buttonLeft.Name = "buttonLeft";
			this.buttonLeft.Size = new System.Drawing.Size(32, 24);
			this.buttonLeft.TabIndex = 8;
			this.buttonLeft.Text = "->";
			this.buttonLeft.UseVisualStyleBackColor = false;
			this.buttonLeft.Click += new System.EventHandler(this.buttonLeft_Click);
			// 
			// buttonRight
			// 
			this.buttonRight.BackColor = System.Drawing.Color.Gainsboro;
			this.buttonRight.Location = new System.Drawing.Point(229, 184);
			this.buttonRight.Name = "buttonRight";
			this.buttonRight.Size = new System.Drawing.Size(32, 24);
			this.buttonRight.TabIndex = 9;
			this.buttonRight.Text = "<-";
			this.buttonRight.UseVisualStyleBackColor = false;
			this.buttonRight.Click += new System.EventHandler(this.buttonRight_Click);
			// 
			// WorkPart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize = new System.Drawing.Size(480, 436);
			this.Controls.Add(this.buttonRight);
			this.Controls.Add(this.buttonLeft);
			this.Controls.Add(this.listBoxRight);
			this.Controls.Add(this.listBoxLeft);
			this.Controls.Add(this.labelClass);
			this.Name = "WorkPart";
			this.Text = "WorkPart";
			this.Load += new System.EventHandler(this.WorkPart_Load);
			this.Controls.SetChildIndex(this.labelClass, 0);
			this.Controls.SetChildIndex(this.listBoxLeft, 0);
			this.Controls.SetChildIndex(this.listBoxRight, 0);
			this.Controls.SetChildIndex(this.buttonLeft, 0);
			this.Controls.SetChildIndex(this.buttonRight, 0);
			this.ResumeLayout(false);

		}
		#endregion
		// 加载
		private void WorkPart_Load(object sender, System.EventArgs e)
		{
			labelClass.BackColor = Color.Transparent;
			// The base dialog reports the caption text of the clicked button, which
			// WorkPart_ButtonClick switches on.
			ButtonClick+=new DialogWindow.ButtonClickEventHandler(WorkPart_ButtonClick);
			PartList.Clear();

			listBoxLeft.DoubleClick += new EventHandler(listBoxLeft_DoubleClick);
			listBoxRight.DoubleClick += new EventHandler(listBoxRight_DoubleClick);

			listBoxLeft.Items.Clear();
			listBoxRight.Items.Clear();
			
			ArrayList parts = Data.GetPart();
			for(int i=0;i<parts.Count;i++)
			{
				// Parts already stored for the customer start on the right, and every other part
				// starts on the left.
				if(IsHasSelected(parts[i].ToString())==true)
				{
					listBoxRight.Items.Add(parts[i].ToString());
					PartList.Add(parts[i].ToString());
				}
				else
				{
					listBoxLeft.Items.Add(parts[i].ToString());
				}
			}

		}

		// 是不是已经有此部位，有则右显示
		private bool IsHasSelected(string part)
		{
			// Matches on the customerPart column, and throws if CustomerParts is still null when
			// the form loads.
			for(int i=0;i<CustomerParts.Rows.Count;i++)
			{
				if(part==CustomerParts.Rows[i]["customerPart"].ToString())
					return true;
			}
			return false;
		}

		// 是否包含项
		private bool ExistsItem(string partName)
		{
			for(int i=0;i<listBoxRight.Items.Count;i++)
			{
				if(listBoxRight.Items[i].ToString()==partName)
					return true;
			}
			return false;
		}

		public event WorkPartChangeEventHandler WorkPartChange;
		public void OnWorkPartChange(DataTable dt,string RemovePart)
		{
			if(WorkPartChange!=null)
				WorkPartChange(this,dt,RemovePart);
		}

		// 窗体按扭事件
		private void WorkPart_ButtonClick(object sender,string buttonText)
		{
			switch(buttonText)
			{
				case "取消":
				this.Close();
				break;

				case "确定":
					// 取得删除的项
					string rem = string.Empty;
					// An empty choice is refused and the dialog stays open.
					if(listBoxRight.Items.Count==0)
					{
						ShowMessage("请选择工程单位。");
						return;
					}					
					// 与数据库现有的进行比较，得知删除的项
					{
						// Each stored part whose first column has no match in the right list is
						// appended with a trailing comma. For stored A, B and C with only B
						// chosen, rem becomes "A,C," and then "A,C" after the trim.
						for(int i=0;i<CustomerParts.Rows.Count;i++)
						{
							bool isHas = false;
							for(int j=0;j<listBoxRight.Items.Count;j++)
							{
								if(CustomerParts.Rows[i][0].ToString()==listBoxRight.Items[j].ToString())
								{
									isHas = true;
									break;
								}									
							}
							if(!isHas)
								rem += CustomerParts.Rows[i][0].ToString() + ",";
						}
						if(rem!=string.Empty)
						{
							rem = rem.Substring(0,rem.Length-1);
							// Answering No leaves the dialog open and raises nothing.
							if(MessageBox.Show("您移出了\""+rem+"\"，系统将自动删除与此相关的数据，确认吗？","提示",
								MessageBoxButtons.YesNo)!=DialogResult.Yes)
								return;
						}

					}
					// 生成新的DataTable表					
					System.Data.DataTable dt = new DataTable();
					DataColumn dc = new DataColumn("customerPart");
					dt.Columns.Add(dc);
					dc = new DataColumn("partAmount");
					dt.Columns.Add(dc);

					for(int i=0;i<listBoxRight.Items.Count;i++)
					{
						DataRow dr = dt.NewRow();
						dr[0] = listBoxRight.Items[i].ToString();
						// partAmount starts empty for every row, including parts that were already
						// stored.
						dr[1] = "";
						dt.Rows.Add(dr);
					}

					OnWorkPartChange(dt,rem);
				
					this.Close();
				break;
			}
		}

		// 双击一项
		private void listBoxLeft_DoubleClick(object sender, System.EventArgs e)
		{
			if(listBoxLeft.SelectedIndices.Count>0)
			{
				// Each pass moves the first selected item. Removing it drops it from the
				// selection, so i-- keeps the loop on the same position until the selection is
				// empty. Items already on the right are not added again.
				for(int i=0;i<listBoxLeft.SelectedIndices.Count;i++)
				{
					string partName = listBoxLeft.SelectedItems[i].ToString();
					if(ExistsItem(partName)==false)
					{
						// 在右侧显示
						listBoxRight.Items.Add(partName);
						listBoxLeft.Items.RemoveAt(listBoxLeft.SelectedIndex);
						i--;
					}
				}
			}
		}

		// 双击一项
		private void listBoxRight_DoubleClick(object sender, System.EventArgs e)
		{
			// The right list allows only one selection, so one item moves per double-click.
			if(listBoxRight.SelectedIndex>-1)
			{
				// 在左侧显示
				listBoxLeft.Items.Add(listBoxRight.Items[listBoxRight.SelectedIndex].ToString());
				listBoxRight.Items.RemoveAt(listBoxRight.SelectedIndex);
			}
		}

		private void buttonLeft_Click(object sender, System.EventArgs e)
		{
			// The arrow buttons reuse the double-click handlers, so both paths move items the same
			// way.
			listBoxLeft_DoubleClick(sender,e);
		}

		private void buttonRight_Click(object sender, System.EventArgs e)
		{
			listBoxRight_DoubleClick(sender,e);
		}
	}
}
