// Stand-in for the Windows Installer automation library (msi.dll, "WindowsInstaller.Installer",
// CLSID {000C1090-0000-0000-C000-000000000046}) as far as tsMsiActivationAccessor calls it:
// Installer.OpenDatabase/CreateRecord, Database.OpenView, View.Execute/Fetch/Close,
// Record.StringData/IntegerData. It reads the tables of a real .msi file through Debian's msitools
// (`msiinfo export <msi> <table>`, tab-separated) and runs the simple SELECTs the callers issue:
//   SELECT [t.]col, ... | * FROM t1[, t2 ...] [WHERE a = b [AND ...]] [ORDER BY col, ...]
// where each side of '=' is a column, '?' (next field of the Record given to Execute), 'text' or a number.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WindowsInstaller
{
	public class Installer
	{
		/// <summary>Opens an .msi file; only reading is supported, whatever the mode.</summary>
		public Database OpenDatabase(string DatabasePath, object OpenMode)
		{
			if (!File.Exists(DatabasePath))
				throw new FileNotFoundException("OpenDatabase,DatabasePath,OpenMode: cannot open " + DatabasePath, DatabasePath);
			return new Database(DatabasePath);
		}

		public Record CreateRecord(int Count)
		{
			return new Record(new object[Count]);
		}
	}

	public class Database
	{
		private readonly string _path;
		internal Database(string path) { _path = path; }

		public View OpenView(string Sql)
		{
			return new View(Sql, this);
		}

		/// <summary>Reads one table: column names, integer-column flags and rows (null = empty field).</summary>
		internal Table ReadTable(string name)
		{
			var psi = new ProcessStartInfo("msiinfo", "export \"" + _path + "\" " + name)
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
				StandardOutputEncoding = Encoding.UTF8
			};
			string text, err;
			using (Process p = Process.Start(psi))
			{
				var errTask = p.StandardError.ReadToEndAsync();
				text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				err = errTask.Result;
				if (p.ExitCode != 0)
					throw new InvalidOperationException(string.Format("OpenView: table {0} not readable in {1}: {2}", name, _path, err.Trim()));
			}
			string[] lines = text.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
			var t = new Table { Name = name, Columns = lines[0].Split('\t') };
			string[] types = lines[1].Split('\t');
			t.IsInteger = types.Select(ty => char.ToLowerInvariant(ty[0]) == 'i').ToArray();
			for (int i = 3; i < lines.Length; i++)
			{
				if (lines[i].Length == 0) continue;
				string[] cells = lines[i].Split('\t');
				var row = new object[t.Columns.Length];
				for (int c = 0; c < row.Length && c < cells.Length; c++)
				{
					if (cells[c].Length == 0) continue;
					row[c] = t.IsInteger[c] ? int.Parse(cells[c]) : cells[c];
				}
				t.Rows.Add(row);
			}
			return t;
		}
	}

	internal class Table
	{
		public string Name;
		public string[] Columns;
		public bool[] IsInteger;
		public List<object[]> Rows = new List<object[]>();
	}

	public class View
	{
		private readonly List<Table> _tables = new List<Table>();
		private readonly List<int[]> _select = new List<int[]>();      // {table, column}
		private readonly List<string[]> _where = new List<string[]>(); // {left, right} operand tokens
		private readonly List<int[]> _orderBy = new List<int[]>();
		private Queue<object[]> _result;

		internal View(string sql, Database db)
		{
			var tokens = Regex.Matches(sql, @"'[^']*'|`[^`]*`|[A-Za-z_][\w.`]*|-?\d+|[,=?*]|\S")
				.Cast<Match>().Select(m => m.Value.Replace("`", "")).ToList();
			int from = tokens.FindIndex(s => s.Equals("FROM", StringComparison.OrdinalIgnoreCase));
			if (from < 2 || !tokens[0].Equals("SELECT", StringComparison.OrdinalIgnoreCase))
				throw new NotSupportedException("OpenView,Sql: only SELECT ... FROM ... is supported: " + sql);
			int pos = from + 1;
			while (pos < tokens.Count && !IsKeyword(tokens[pos]))
			{
				if (tokens[pos] != ",") _tables.Add(db.ReadTable(tokens[pos]));
				pos++;
			}
			List<string> cols = tokens.GetRange(1, from - 1).Where(s => s != ",").ToList();
			if (cols.Count == 1 && cols[0] == "*")
				for (int t = 0; t < _tables.Count; t++)
					for (int c = 0; c < _tables[t].Columns.Length; c++) _select.Add(new[] { t, c });
			else
				foreach (string c in cols) _select.Add(Resolve(c, sql));
			while (pos < tokens.Count)
			{
				string kw = tokens[pos].ToUpperInvariant();
				if (kw == "WHERE" || kw == "AND")
				{
					if (pos + 3 >= tokens.Count || tokens[pos + 2] != "=")
						throw new NotSupportedException("OpenView,Sql: only 'a = b [AND ...]' conditions are supported: " + sql);
					_where.Add(new[] { tokens[pos + 1], tokens[pos + 3] });
					pos += 4;
				}
				else if (kw == "ORDER" && pos + 1 < tokens.Count && tokens[pos + 1].ToUpperInvariant() == "BY")
				{
					for (pos += 2; pos < tokens.Count && !IsKeyword(tokens[pos]); pos++)
						if (tokens[pos] != ",") _orderBy.Add(Resolve(tokens[pos], sql));
				}
				else throw new NotSupportedException("OpenView,Sql: unsupported clause '" + tokens[pos] + "': " + sql);
			}
		}

		private static bool IsKeyword(string s)
		{
			string u = s.ToUpperInvariant();
			return u == "WHERE" || u == "AND" || u == "ORDER";
		}

		private int[] Resolve(string column, string sql)
		{
			int dot = column.IndexOf('.');
			for (int t = 0; t < _tables.Count; t++)
			{
				if (dot >= 0 && _tables[t].Name != column.Substring(0, dot)) continue;
				int c = Array.IndexOf(_tables[t].Columns, column.Substring(dot + 1));
				if (c >= 0) return new[] { t, c };
			}
			throw new ArgumentException("OpenView,Sql: unknown column " + column + ": " + sql);
		}

		/// <summary>Runs the query; '?' markers take the fields of Params in order.</summary>
		public void Execute(Record Params = null)
		{
			int nextParam = 1;
			// each condition becomes: row -> operand value, with parameters bound now
			var conditions = _where.Select(w => new[] { Operand(w[0], Params, ref nextParam), Operand(w[1], Params, ref nextParam) }).ToList();
			IEnumerable<object[][]> rows = new[] { new object[0][] };
			foreach (Table table in _tables)
				rows = rows.SelectMany(r => table.Rows, (r, row) => r.Concat(new[] { row }).ToArray());
			rows = rows.Where(r => conditions.All(c => Equals(Text(c[0](r)), Text(c[1](r))) && c[0](r) != null));
			IOrderedEnumerable<object[][]> ordered = null;
			foreach (int[] o in _orderBy)
			{
				Func<object[][], IComparable> key = r => (IComparable)r[o[0]][o[1]] ?? (_tables[o[0]].IsInteger[o[1]] ? int.MinValue : "");
				ordered = ordered == null ? rows.OrderBy(key) : ordered.ThenBy(key);
			}
			_result = new Queue<object[]>((ordered ?? rows).Select(r => _select.Select(s => r[s[0]][s[1]]).ToArray()));
		}

		private Func<object[][], object> Operand(string token, Record param, ref int nextParam)
		{
			if (token == "?")
			{
				object v = param == null ? null : param.Fields[nextParam - 1];
				nextParam++;
				return r => v;
			}
			if (token.StartsWith("'")) { string s = token.Trim('\''); return r => s; }
			int n;
			if (int.TryParse(token, out n)) return r => n;
			int[] col = Resolve(token, token);
			return r => r[col[0]][col[1]];
		}

		private static string Text(object v) { return v == null ? null : v.ToString(); }

		/// <summary>The next row of the result, or null after the last.</summary>
		public Record Fetch()
		{
			if (_result == null) throw new InvalidOperationException("Fetch: the view was not executed");
			return _result.Count == 0 ? null : new Record(_result.Dequeue());
		}

		public void Close() { _result = null; }
	}

	/// <summary>A record; fields are numbered from 1 as in the automation interface.</summary>
	public class Record
	{
		internal readonly object[] Fields;
		internal Record(object[] fields) { Fields = fields; }

		public string get_StringData(int Field)
		{
			object v = Field >= 1 && Field <= Fields.Length ? Fields[Field - 1] : null;
			return v == null ? string.Empty : v.ToString();
		}

		public void set_StringData(int Field, string value) { Fields[Field - 1] = value; }

		/// <summary>Integer value of the field; MSI's null integer (0x80000000) when empty or not a number.</summary>
		public int get_IntegerData(int Field)
		{
			int n;
			return int.TryParse(get_StringData(Field), out n) ? n : int.MinValue;
		}
	}
}
