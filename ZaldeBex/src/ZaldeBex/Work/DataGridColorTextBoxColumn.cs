/*
 * Grid text columns that paint each cell in their TextBox's colours. The base column hands
 * selected rows back to the grid's own brushes. The derived column overrides IsSelected to return
 * false, so its cells never show selection colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeBex.Work
{
	/// <summary>
	/// 可编辑的文本列（工程量），单元格用其 TextBox 的背景色和前景色绘制；选中的行仍用表格的选中颜色。
	/// </summary>
	public class DataGridColorTextBoxColumn : DataGridTextBoxColumn
	{
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			if (!IsSelected(rowNum))
			{
				// Brushes are made on each paint and disposed by using, so every repaint picks up
				// the TextBox's current colours.
				using (Brush back = new SolidBrush(TextBox.BackColor))
				using (Brush fore = new SolidBrush(TextBox.ForeColor))
					base.Paint(g, bounds, source, rowNum, back, fore, alignToRight);
				return;
			}
			base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
		}

		protected virtual bool IsSelected(int rowNum)
		{
			return DataGridTableStyle.DataGrid.IsSelected(rowNum);
		}
	}

	/// <summary>
	/// 只读的彩色文本列：不论是否选中，单元格总是用其 TextBox 的颜色绘制。
	/// </summary>
	public class DataGridFixedColorTextBoxColumn : DataGridColorTextBoxColumn
	{
		protected override bool IsSelected(int rowNum)
		{
			return false;
		}
	}
}
