/*
 * A drop-down picker: a label over a flat toolbar whose one drop-down button opens a menu. Add
 * fills the menu and, when given a value, a parallel list. Picking an item shows its text in the
 * label, keeps the full text in the label's Tag, copies the matching value into Value and raises
 * MenuClick. Before the menu opens, the item whose text equals the stored text is checked, and
 * Clear resets text, value, list and menu together.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


namespace ZaldeBex
{
	/// <summary>
	/// 下拉菜单 的摘要说明。
	/// </summary>
	public class ContextMenu : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton toolBarButton;
		private System.Windows.Forms.ContextMenu Menu;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		public delegate void MenuClickEventHandler(object sender, string MenuText);

		private string m_Value=string.Empty;//选择的名称


		private MenuClickEventHandler menuClick;//菜单点击时触发事件
		/// <summary>
		/// Values are looked up by menu item position, so positions match only when every item was
		/// added with a non-null value.
		/// </summary>
		private System.Collections.ArrayList array;
		public ContextMenu()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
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

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButton = new System.Windows.Forms.ToolBarButton();
			this.Menu = new System.Windows.Forms.ContextMenu();
			this.labelName = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.toolBarButton});
			this.toolBar.ButtonSize = new System.Drawing.Size(106, 22);
			this.toolBar.ContextMenu = this.Menu;
			this.toolBar.Divider = false;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolBar.DropDownArrows = true;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(119, 26);
			this.toolBar.TabIndex = 0;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			// 
			// toolBarButton
			// 
			this.toolBarButton.DropDownMenu = this.Menu;
			this.toolBarButton.Name = "toolBarButton";
			this.toolBarButton.Pushed = true;
			this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButton.Text = "国国国国国国";
			// 
			// labelName
			// 
			this.labelName.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.labelName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
			this.labelName.ForeColor = System.Drawing.SystemColors.Highlight;
			this.labelName.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelName.Location = new System.Drawing.Point(2, 4);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(95, 16);
			this.labelName.TabIndex = 1;
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ContextMenu
			// 
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.toolBar);
			this.Name = "ContextMenu";
			this.Size = new System.Drawing.Size(119, 25);
			this.Load += new System.EventHandler(this.ContextMenu_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills the button text with that many spaces to set its width, e.g. 4 gives four spaces;
		/// zero or a negative number leaves it empty.
		/// </summary>
		public int characterNumeric
		{
			set
			{ 
				toolBarButton.Text=string.Empty;
				for(int i=0;i<value;i++)
				{
					toolBarButton.Text+=" ";
				}
			}
		}

		/// <summary>
		///选择的菜单
		///</summary>
		public event MenuClickEventHandler MenuClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{ 
				menuClick = (MenuClickEventHandler) Delegate.Combine(menuClick, value);
			} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				menuClick = (MenuClickEventHandler) Delegate.Remove(menuClick, value);
			}
		}
		protected void OnMenuClick(string MenuText) 
		{
			if (menuClick != null) menuClick(this, MenuText);
		}
		public void SetCenterAlign()
		{
			labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		}
		public void Clear()
		{
			this.Text=string.Empty;
			this.Value=string.Empty;
			// array is only created by Add, so it may still be null here.
			if(array!=null) array.Clear();
			Menu.MenuItems.Clear();
		}
		public string Text
		{
			get
			{
				return labelName.Tag==null?string.Empty:labelName.Tag.ToString();
			}
			// The label shows at most five characters plus "..", e.g. "ABCDEFGH" shows "ABCDE..",
			// while Tag and the tooltip get the full text and the getter reads Tag. An empty
			// string still leaves Tag non-null, so Popup runs and unchecks every item.
			set
			{
				if(value.Length>5)
					this.labelName.Text=value.Substring(0,5)+"..";
				else
					this.labelName.Text=value;
				labelName.Tag=value;
				this.toolTip.SetToolTip(this.labelName,value);
			}
		}
		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value=value;
			}
		}
		public void Add(string Text)
		{
			Add(Text,null);
		}
		public void Add(string Text,string Value)
		{
			MenuItem item=new MenuItem(Text);
			if(Value!=null)
			{
				if(array==null)
					array=new ArrayList();
				array.Add(Value);
			}
			item.Click+=new EventHandler(menuItem_Click);
			Menu.MenuItems.Add(item);
		}
		/// <summary>
		/// Repeats the Text setter's truncation for the chosen item, and sets Value only when a
		/// value list exists, before notifying listeners.
		/// </summary>
		private void menuItem_Click(object sender, System.EventArgs e)
		{
			MenuItem item=(MenuItem)sender;
			
			if(item.Text.Length>5)
				this.labelName.Text=item.Text.Substring(0,5)+"..";
			else
				this.labelName.Text=item.Text;
			labelName.Tag=item.Text;
			this.toolTip.SetToolTip(this.labelName,item.Text);
			if(array!=null)
			{
				Value=array[item.Index].ToString();
			}
			OnMenuClick(item.Text);
		}

		private void ContextMenu_Load(object sender, System.EventArgs e)
		{
			this.BackColor=System.Drawing.Color.Transparent;
			Menu.Popup+=new EventHandler(Menu_Popup);	
			// Leaves 26 pixels on the right uncovered, e.g. a width of 119 gives a 93-pixel label.
			this.labelName.Width=this.Width-26;
		}

		private void Menu_Popup(object sender, EventArgs e)
		{
			// Nothing is checked until a text has been set, and items with equal text are all
			// checked.
			if(this.labelName.Tag!=null)
			{
				for(int i=0;i<Menu.MenuItems.Count;i++)
				{
					Menu.MenuItems[i].Checked=(Menu.MenuItems[i].Text==this.labelName.Tag.ToString());
				}
			}
		}

	}
}
