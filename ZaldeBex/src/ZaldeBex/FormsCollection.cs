using System;
using System.Collections;
using System.Windows.Forms;

namespace ZaldeBex
{
	/// <summary>
	/// 打开的工作窗口：窗体在 Load 时加入、关闭时移除，MainForm.Min 把它们隐藏到托盘，托盘再显示它们。
	/// A disposed form leaves the list by itself, since Min sets Visible without an IsDisposed check.
	/// </summary>
	public class FormsCollection
	{
		private ArrayList list=new ArrayList();

		public void Add(Form form)
		{
			if(list.Contains(form))return;
			list.Add(form);
			form.Disposed+=new EventHandler(form_Disposed);
		}

		/// <summary>
		/// A form that is not in the list is ignored (some windows remove themselves on more than one path).
		/// </summary>
		public void Remove(Form form)
		{
			list.Remove(form);
		}

		public int Count
		{
			get{return list.Count;}
		}

		public Form GetForm(int index)
		{
			return (Form)list[index];
		}

		private void form_Disposed(object sender, EventArgs e)
		{
			list.Remove(sender);
		}
	}
}
