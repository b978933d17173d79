/*
 * Each test calls a runtime helper directly and checks what it returns or draws: a region cut from
 * a bitmap by one colour, text and table print elements drawn onto an in-memory bitmap page, and
 * the substring helper. Every test builds its own input, so the tests share no state and may run
 * in any order.
 */
using System.Drawing;
using System.Xml;
using Xunit;
using Interop.Runtime;

namespace ZaldeBex.Tests
{
	/// <summary>The runtime helpers that no screen calls yet, called as a program would: a region from a bitmap,
	/// the print elements, the byte-length substring.</summary>
	public class RuntimeTests
	{
		[Fact]
		public void BmpRgn_KeepsOpaquePixelsOfTheLastColumn()
		{
			using (Bitmap bmp = new Bitmap(4, 2))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
				// Row 0: a run that ends at the last column; row 1: a lone last pixel.
				bmp.SetPixel(2, 0, Color.Black);
				bmp.SetPixel(3, 0, Color.Black);
				bmp.SetPixel(3, 1, Color.Black);
				// White is the colour left out, so only the three black pixels are expected inside
				// the region, while white ones such as (0,0) and (2,1) stay outside.
				using (Region rgn = Images.BmpRgn(bmp, Color.White))
				{
					Assert.True(rgn.IsVisible(2, 0));
					Assert.True(rgn.IsVisible(3, 0));
					Assert.True(rgn.IsVisible(3, 1));
					Assert.False(rgn.IsVisible(0, 0));
					Assert.False(rgn.IsVisible(2, 1));
				}
			}
		}

		/// <summary>
		/// Gives Parser.CreateElement the root element of the parsed markup.
		/// </summary>
		static XmlNode Node(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		[Fact]
		public void Parser_PrintsText_AndARowTallerThanAPageGetsItsOwnPage()
		{
			using (Bitmap page = new Bitmap(200, 100))
			using (Graphics g = Graphics.FromImage(page))
			{
				g.Clear(Color.White);
				int y = 0;
				PrintElement text = Parser.CreateElement(Node("<text x='5' y='5'>合计 100</text>"));
				Assert.NotNull(text);
				Assert.False(text.Draw(g, ref y));
				bool inked = false;
				// Only the top-left 100 by 30 area around the text's position (5,5) is scanned for
				// any non-white pixel.
				for (int px = 0; px < 100; px++)
					for (int py = 0; py < 30; py++)
						if (page.GetPixel(px, py).ToArgb() != Color.White.ToArgb()) inked = true;
				Assert.True(inked);

				PrintElement table = Parser.CreateElement(Node("<table x='0' y='0' maxlines='20' border='1'><tablebody>"
					+ "<tr height='10'><td width='50' align='left'>a</td></tr>"
					+ "<tr height='30'><td width='50' align='left'>b</td></tr></tablebody></table>"));
				// The same y is passed to both calls, so the second Draw continues from where the
				// first stopped; the test expects true for the first call and false for the
				// second.
				Assert.True(table.Draw(g, ref y));
				Assert.False(table.Draw(g, ref y));
			}
		}

		[Fact]
		public void Substring_PastTheEndGivesTheWholeString()
		{
			// The value 10 is larger than the two characters of the input, and the whole input is
			// expected back.
			Assert.Equal("a中", String.Substring("a中", 10));
		}
	}
}
