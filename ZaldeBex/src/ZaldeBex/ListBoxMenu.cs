/*
 * Shows a menu as an always-visible owner-drawn list, with an interface like ContextMenu. Picking
 * an item raises MenuClick with its text. Clear and the Text setter set m_Setting around their
 * changes, so listBox_SelectedIndexChanged skips the event for them. All items share one
 * StringFormat, which SetCenterAlign switches to centred text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex
{
	/// <summary>
	/// 列表菜单：用法与 ContextMenu 相同（Add、Clear、Text、MenuClick），各菜单项以列表全部列出。
	/// </summary>
	public class ListBoxMenu : System.Windows.Forms.UserControl
	{
		public delegate void MenuClickEventHandler(object sender, string MenuText);
		/// <summary>用户选择了菜单项</summary>
		public event MenuClickEventHandler MenuClick;

		private ListBox listBox;
		private StringFormat format = new StringFormat();
		private bool m_Setting = false;

		public ListBoxMenu()
		{
			listBox = new ListBox();
			listBox.Dock = DockStyle.Fill;
			listBox.BorderStyle = BorderStyle.FixedSingle;
			listBox.BackColor = Color.White;
			listBox.Font = new Font("宋体", 10F);
			listBox.DrawMode = DrawMode.OwnerDrawFixed;
			listBox.ItemHeight = 20;
			// Turning IntegralHeight off lets the list fill the docked area exactly, instead of
			// shrinking to whole rows.
			listBox.IntegralHeight = false;
			listBox.DrawItem += new DrawItemEventHandler(listBox_DrawItem);
			listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);
			format.LineAlignment = StringAlignment.Center;
			Controls.Add(listBox);
			this.Size = new Size(160, 108);
		}

		/// <summary>菜单项文字居中</summary>
		public void SetCenterAlign()
		{
			format.Alignment = StringAlignment.Center;
			listBox.Invalidate();
		}

		/// <summary>清除全部菜单项和当前选择</summary>
		public void Clear()
		{
			m_Setting = true;
			listBox.Items.Clear();
			m_Setting = false;
		}

		public void Add(string Text)
		{
			listBox.Items.Add(Text);
		}

		/// <summary>当前选择的菜单项；设置时选中该项，不触发 MenuClick</summary>
		public new string Text
		{
			get { return listBox.SelectedIndex < 0 ? string.Empty : listBox.SelectedItem.ToString(); }
			set
			{
				m_Setting = true;
				// Text that is not in the list gives IndexOf -1, which clears the selection.
				listBox.SelectedIndex = listBox.Items.IndexOf(value);
				m_Setting = false;
			}
		}

		private void listBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Index is -1 when the list paints with no items.
			if (e.Index < 0) return;
			bool selected = (e.State & DrawItemState.Selected) != 0;
			using (Brush back = new SolidBrush(selected ? Color.Blue : Color.White))
				e.Graphics.FillRectangle(back, e.Bounds);
			e.Graphics.DrawString(listBox.Items[e.Index].ToString(), listBox.Font, selected ? Brushes.White : Brushes.Black, e.Bounds, format);
		}

		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A change to no selection (index -1) raises nothing either.
			if (!m_Setting && listBox.SelectedIndex >= 0 && MenuClick != null)
				MenuClick(this, listBox.SelectedItem.ToString());
		}
	}
}
