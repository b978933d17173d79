/*
 * Turns XML print-layout nodes into drawable elements and draws them with GDI+, page by page.
 * Parser.CreateElement maps a node to Text or Table, and the caller calls Draw on each element,
 * repeating the call on a Table while it returns true. Table keeps its place in the body rows in
 * the static count, so all pages of one table must be drawn before another table starts.
 */
using System;
using System.Xml;

namespace Interop.Runtime
{
    /// <summary>
    /// 所有枚举
    /// </summary>
    public enum DateInterval
    {
        /// <summary>
        /// The units used by DateTime.DateDiff.
        /// </summary>
        Second, Minute, Hour, Day, Week, Month, Quarter, Year
    }

    public class PrintElement
    {
        public PrintElement()
        {
        }
        /// <summary>
        /// The return value means "more pages needed". posY gives back the y position reached.
        /// </summary>
        public virtual bool Draw(System.Drawing.Graphics g, ref int posY)
        {
            // The base element draws nothing and needs no more pages.
            return false;
        }
    }

    public class Table : PrintElement
    {
        private XmlNode table;

        public Table(XmlNode Table)
            : base()
        {
            table = Table;
        }
        public override bool Draw(System.Drawing.Graphics g, ref int posY)
        {
            // The table node needs x, y, border and maxlines attributes and a tablebody child.
            // tablehead and tablefoot are optional.
            int x = int.Parse(table.Attributes["x"].InnerText);
            int y = int.Parse(table.Attributes["y"].InnerText);
            int xp = x;
            int yp = y;

            // The top line and the head rows start at the table's y on every page, so each page
            // repeats the header.
            DrawTopLine(g, table);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
            int height = 0;
            if (table["tablehead"] != null)
            {
                foreach (XmlNode tr in table["tablehead"].ChildNodes)
                {
                    height = int.Parse(tr.Attributes["height"].InnerText);
                    DrawTR(xp, yp, tr, pen, g);
                    yp += height;
                }
            }

            int bodyHeight = 0;
            height = 0;
            // Body rows are added while their total height stays within maxlines. The first row
            // of a page is always drawn, so a row taller than maxlines gets a page of its own.
            if (table["tablebody"].ChildNodes.Count > 0)
                while (bodyHeight == 0 || bodyHeight + int.Parse(table["tablebody"].ChildNodes[count].Attributes["height"].InnerText) <= int.Parse(table.Attributes["maxlines"].InnerText))
                {
                    XmlNode tr = table["tablebody"].ChildNodes[count];
                    height = int.Parse(tr.Attributes["height"].InnerText);
                    DrawTR(xp, yp, tr, pen, g);

                    bodyHeight += height;
                    yp += height;
                    // count is static, so the next Draw call starts at the first row not yet
                    // drawn. With maxlines 100 and rows 30 high, rows 0 to 2 fill 90 and a fourth
                    // would make 120, so Draw returns true with count 3.
                    count++;
                    if (count == table["tablebody"].ChildNodes.Count)
                    {
                        break;
                    }
                }

            xp = x;
            // pc goes up by one for each page drawn and is back at 1 after the last page.
            pc = pc + 1;
            bool isMore = false;

            if (count < table["tablebody"].ChildNodes.Count)
                isMore = true;
            else
            {
                // The foot rows are drawn only on the last page, below the last body row.
                if (table["tablefoot"] != null)
                {
                    foreach (XmlNode tr in table["tablefoot"].ChildNodes)
                    {
                        height = int.Parse(tr.Attributes["height"].InnerText);
                        DrawTR(xp, yp, tr, pen, g);
                        yp += height;
                    }
                }
                // 打印结束,将count 设置为 0
                count = 0;
                pc = 1;
                isMore = false;
            }
            // posY is the y just below the last row drawn, counting head, body and foot rows.
            posY = yp;
            pen.Dispose();
            return isMore;

        }
        public static int count = 0;
        public static int pc = 1;
        private void DrawTopLine(System.Drawing.Graphics g, XmlNode table)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, float.Parse(table.Attributes["border"].InnerText));
            int width = 0;
            // The width is the sum of the cell widths in the first row of the table's first child,
            // which is tablehead when that section comes first.
            foreach (XmlNode td in table.FirstChild.FirstChild)
                width += int.Parse(td.Attributes["width"].InnerText);
            int x = int.Parse(table.Attributes["x"].InnerText);
            int y = int.Parse(table.Attributes["y"].InnerText);

            g.DrawLine(pen, x, y, x + width, y);
            pen.Dispose();
        }
        private void DrawTR(int x, int y, XmlNode tr, System.Drawing.Pen pen, System.Drawing.Graphics g)
        {
            int height = int.Parse(tr.Attributes["height"].InnerText);
            // Each row draws its left edge, then a right edge and a bottom edge for each cell. The
            // top edge comes from the row above or from DrawTopLine.
            g.DrawLine(pen, x, y, x, y + height);
            int width;
            foreach (XmlNode td in tr)
            {
                width = int.Parse(td.Attributes["width"].InnerText);
                DrawTD(x, y, width, height, td, g);
                g.DrawLine(pen, x + width, y, x + width, y + height);
                g.DrawLine(pen, x, y + height, x + width, y + height);
                // x moves right by each cell's width, so cells are placed left to right in
                // document order.
                x += width;
            }
        }
        private void DrawTD(int x, int y, int width, int height, XmlNode td, System.Drawing.Graphics g)
        {
            System.Drawing.Brush bkBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            g.FillRectangle(bkBrush, x, y, width, height);
            bkBrush.Dispose();
            System.Drawing.Font fnt = new System.Drawing.Font("宋体", 9);
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            // Any align value other than center or left, "right" included, puts the text against
            // the right edge. The align attribute must be present.
            switch (td.Attributes["align"].InnerText)
            {
                case "center":
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    break;
                case "left":
                    format.Alignment = System.Drawing.StringAlignment.Near;
                    break;
                default:
                    format.Alignment = System.Drawing.StringAlignment.Far;
                    break;
            }
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y, width, height);
            // The text is centered vertically and wraps within the cell rectangle, clipped to its
            // bounds.
            g.DrawString(td.InnerText, fnt, brush, rect, format);
            fnt.Dispose();
            brush.Dispose();
            format.Dispose();

        }
    }

    public class Text : PrintElement
    {
        XmlNode text = null;
        public Text(XmlNode Text)
            : base()
        {
            text = Text;
        }
        /// <summary>
        /// The text is drawn at its own x and y. It never asks for another page and leaves posY
        /// unchanged.
        /// </summary>
        public override bool Draw(System.Drawing.Graphics g, ref int posY)
        {
            System.Drawing.Font fnt = new System.Drawing.Font("宋体", 9);
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            g.DrawString(text.InnerText, fnt, brush, float.Parse(text.Attributes["x"].InnerText), float.Parse(text.Attributes["y"].InnerText));
            fnt.Dispose();
            brush.Dispose();
            return false;
        }
    }

    public class Parser
    {
        public Parser()
        {
        }
        public static PrintElement CreateElement(XmlNode element)
        {
            PrintElement printElement = null;

            // "text" and "table" make an element. Unknown names give null, so callers must check
            // for null.
            switch (element.Name)
            {
                case "text":
                    printElement = new Text(element);
                    break;
                case "table":
                    printElement = new Table(element);
                    break;
                default:
                    break;
            }
            return printElement;
        }
    }
}
