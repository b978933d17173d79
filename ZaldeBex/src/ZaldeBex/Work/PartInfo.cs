using System;
using System.Collections;
using System.Data;

namespace ZaldeBex.Work
{
	/// <summary>
	/// Cache of the mode-B part tables by product number (column 0 part name, column 1 quantity).
	/// </summary>
	public class PartInfo
	{
		private Hashtable parts = new Hashtable();

		public delegate void DataTableChangeEventHandler(object sender, string number, double Amount);
		public event DataTableChangeEventHandler DataTableChange;

		public void Add(string productNumber, DataTable partTable)
		{
			parts[productNumber] = new Part(this, productNumber, partTable);
		}

		/// <summary>
		/// The cached entry of the product, or null when it is not cached.
		/// </summary>
		public Part Items(string productNumber)
		{
			return (Part)parts[productNumber];
		}

		public void Clear()
		{
			parts.Clear();
		}

		internal void OnDataTableChange(string number, double amount)
		{
			if (DataTableChange != null)
				DataTableChange(this, number, amount);
		}
	}

	/// <summary>
	/// One cached part table. Setting a table whose quantities add up to another amount raises
	/// the owner's DataTableChange with the new amount.
	/// </summary>
	public class Part
	{
		private PartInfo owner;
		private string number;
		private DataTable table;
		private double amount;

		internal Part(PartInfo owner, string number, DataTable table)
		{
			this.owner = owner;
			this.number = number;
			this.table = table;
			this.amount = Sum(table);
		}

		public DataTable PartDataTable
		{
			get { return table; }
			set
			{
				table = value;
				double sum = Sum(value);
				if (sum != amount)
				{
					amount = sum;
					owner.OnDataTableChange(number, sum);
				}
			}
		}

		// An empty quantity counts as 0.
		private static double Sum(DataTable dt)
		{
			double sum = 0.0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string text = dt.Rows[i][1].ToString();
				if (text != string.Empty) sum += double.Parse(text);
			}
			return sum;
		}
	}
}
