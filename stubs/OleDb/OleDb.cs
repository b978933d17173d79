// Stand-in for System.Data.OleDb with the Jet provider (Microsoft.Jet.OLEDB.4.0), which does not exist
// under Mono on Linux. Only the members the program calls. The .mdb files are SQLite databases, opened
// through Mono.Data.Sqlite; the Jet dialect of the SQL (delete * from, select top N, now(), '+' joining
// text, '?' parameters in order) is translated to SQLite's before it runs.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection Inner;

		// Jet connection string: Provider=...;Data Source="path";Jet OLEDB:Database Password=...
		// Only the file is kept (the password has no SQLite meaning); a missing file throws on Open as Jet did.
		public OleDbConnection(string connectionString)
		{
			Match m = Regex.Match(connectionString, "Data Source=(\"[^\"]*\"|[^;]*)", RegexOptions.IgnoreCase);
			string path = m.Groups[1].Value.Trim('"').Replace('\\', '/');
			SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder();
			b.DataSource = Regex.Replace(path, "/{2,}", "/");
			b.FailIfMissing = true;
			Inner = new SqliteConnection(b.ToString());
		}

		public void Open()
		{
			Inner.Open();
		}

		public void Dispose()
		{
			Inner.Dispose();
		}
	}

	public class OleDbParameter
	{
		public string ParameterName;
		public object Value;

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}
	}

	// Jet binds parameters by position, in the order they were added; the names do not matter.
	public class OleDbParameterCollection
	{
		internal List<OleDbParameter> Items = new List<OleDbParameter>();

		public int Count { get { return Items.Count; } }

		public OleDbParameter this[int index] { get { return Items[index]; } }

		public OleDbParameter Add(string parameterName, object value)
		{
			OleDbParameter p = new OleDbParameter(parameterName, value);
			Items.Add(p);
			return p;
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			return Add(parameterName, value);
		}

		public void Clear()
		{
			Items.Clear();
		}
	}

	public class OleDbCommand : IDisposable
	{
		public string CommandText;
		public OleDbConnection Connection;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();
		private SqliteCommand last;

		public OleDbCommand()
		{
		}

		public OleDbParameterCollection Parameters { get { return parameters; } }

		// A fresh SQLite command on each run, so the OleDbCommand stays usable after Dispose
		// (Interop.Sql.cs disposes the command it keeps and reuses it with its parameters).
		internal SqliteCommand Build()
		{
			last = Connection.Inner.CreateCommand();
			last.CommandText = JetSql.Translate(CommandText);
			for (int i = 0; i < parameters.Count; i++)
				last.Parameters.Add(new SqliteParameter("@p" + i, parameters[i].Value ?? DBNull.Value));
			return last;
		}

		public int ExecuteNonQuery()
		{
			return Build().ExecuteNonQuery();
		}

		public void Dispose()
		{
			if (last != null) last.Dispose();
			last = null;
		}
	}

	public class OleDbDataAdapter : IDisposable
	{
		private OleDbCommand command;

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			command = selectCommand;
		}

		public int Fill(DataTable dataTable)
		{
			using (SqliteDataAdapter a = new SqliteDataAdapter(command.Build()))
				return a.Fill(dataTable);
		}

		public void Dispose()
		{
			command.Dispose();
		}
	}

	// Jet SQL -> SQLite SQL. Works on tokens so that nothing inside quoted literals or [names] changes.
	internal static class JetSql
	{
		static readonly Regex Tokens = new Regex(@"'(?:[^']|'')*'|""(?:[^""]|"""")*""|\[[^\]]*\]|\?|@\w+|\w+|\s+|.", RegexOptions.Singleline);

		public static string Translate(string sql)
		{
			List<string> t = new List<string>();
			foreach (Match m in Tokens.Matches(sql)) t.Add(m.Value);
			StringBuilder sb = new StringBuilder();
			int param = 0, depth = 0;
			// depth -> N of a "select top N" still waiting for its closing ")" (or the end) to get "limit N"
			Dictionary<int, string> limits = new Dictionary<int, string>();
			for (int i = 0; i < t.Count; i++)
			{
				string s = t[i], low = s.ToLowerInvariant();
				if (s == "?" || s[0] == '@')
					s = "@p" + param++;
				else if (s == "(")
					depth++;
				else if (s == ")")
				{
					if (limits.ContainsKey(depth)) { sb.Append(" limit " + limits[depth]); limits.Remove(depth); }
					depth--;
				}
				else if (low == "top" && Prev(t, i) == "select")
				{
					int n = Next(t, i);
					limits[depth] = t[n];
					i = n;
					continue;
				}
				else if (low == "*" && Prev(t, i) == "delete")
				{
					i = Next(t, i) - 1;
					continue;
				}
				else if (low == "now" && Next(t, i) < t.Count && t[Next(t, i)] == "(")
				{
					s = "datetime('now','localtime')";
					i = Next(t, Next(t, i));
				}
				else if (s == "+" && (Quoted(t, PrevIndex(t, i)) || Quoted(t, Next(t, i))))
					s = "||";
				sb.Append(s);
			}
			if (limits.ContainsKey(depth)) sb.Append(" limit " + limits[depth]);
			return sb.ToString();
		}

		static int Next(List<string> t, int i)
		{
			do i++; while (i < t.Count && t[i].Trim().Length == 0);
			return i;
		}

		static int PrevIndex(List<string> t, int i)
		{
			do i--; while (i >= 0 && t[i].Trim().Length == 0);
			return i;
		}

		static string Prev(List<string> t, int i)
		{
			int p = PrevIndex(t, i);
			return p < 0 ? "" : t[p].ToLowerInvariant();
		}

		static bool Quoted(List<string> t, int i)
		{
			return i >= 0 && i < t.Count && (t[i][0] == '\'' || t[i][0] == '"');
		}
	}
}
