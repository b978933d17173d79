using System;
using System.Collections;
using System.Data;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Work parts (工程部位) of the mode-B quote: the default list and a customer's stored quantities.
	/// </summary>
	public static class Data
	{
		// The default parts in display order. ModeB sorts with instr(',A,B,...,'), so no name
		// may hold a comma or a quote.
		private static readonly string[] Parts = new string[] {
			"客厅", "餐厅", "主卧", "次卧", "书房", "儿童房", "厨房", "主卫", "客卫", "阳台", "过道", "玄关", "其他"};

		public static ArrayList GetPart()
		{
			return new ArrayList(Parts);
		}

		public static string PartToString()
		{
			return string.Join(",", Parts);
		}

		/// <summary>
		/// The customer's parts in their order with the quantity stored for the product; a part
		/// without a stored quantity gets "". Both columns are text, as in ModeB's grid table.
		/// </summary>
		public static DataTable GetCustomerPartInfo(string userName, string customerName, string productNumber)
		{
			Interop.Runtime.SqlConnection Conn = new Interop.Runtime.SqlConnection();
			Interop.Runtime.DataBaseAttributes db = Conn.Customer;
			db.Parameters.Clear();
			db.Parameters.AddWithValue("@number", productNumber);
			db.Parameters.AddWithValue("@user", userName);
			db.Parameters.AddWithValue("@customer", customerName);
			string sql = "select c.customerPart,p.productAmount from customerPart c left join partInfo p on "
				+ "(p.workPart=c.customerPart and p.customerName=c.customerName and p.subCode=c.userName and p.productNumber=?) "
				+ "where c.userName=? and c.customerName=? order by c.partSort";
			DataTable stored = db.ExecuteReDataTableSql(sql);
			db.Parameters.Clear();
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("customerPart"));
			table.Columns.Add(new DataColumn("partAmount"));
			for (int i = 0; i < stored.Rows.Count; i++)
			{
				DataRow row = table.NewRow();
				row[0] = stored.Rows[i][0].ToString();
				row[1] = stored.Rows[i][1].ToString();
				table.Rows.Add(row);
			}
			stored.Dispose();
			return table;
		}
	}
}
