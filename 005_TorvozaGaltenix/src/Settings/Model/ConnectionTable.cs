/*
 * Builds deferred query delegates over one table. Each method returns a Func that formats a SELECT
 * with the stored where clause when it is invoked, runs the SELECT through the executer and reads
 * rows until EOF. Calling a method runs nothing, and each invocation of the returned delegate
 * queries again. The return types match the delegates taken by ComboSettingsColumn and
 * DefaultValueSettingsColumn.
 */
namespace Torvoza.Galtenix.Settings.Model
{
	using Infrastructure.Data;
	using System.Collections.Generic;

	public class ConnectionTable
	{
		#region fields

		private readonly string tableName;
		private readonly ISqlExecuter executer;
		private readonly string whereClause;

		#endregion

		#region ctors

		public ConnectionTable(ISqlExecuter executer, string tableName, string whereClause = null)
		{
			this.executer = executer;
			this.tableName = tableName;
			// Null becomes empty, so the query text goes straight from the table name to ORDER BY;
			// any other clause is inserted as is.
			this.whereClause = whereClause == null ? string.Empty : whereClause;
		}

		#endregion

		#region public interface

		public System.Func<IEnumerable<string>> Column(string column)
		{
			return () =>
			{
				var result = new List<string>();
				// ORDER BY 1 sorts on the single selected column.
				var q = string.Format("SELECT {0} FROM {1} {2} ORDER BY 1", column, this.tableName, this.whereClause);
				var rs = this.executer.ExecuteQuery(q);
				while (!rs.EOF)
				{
					result.Add(rs.FieldGetStringByName(column));
					rs.Skip(1);
				}
				return result;
			};
		}

		public System.Func<IEnumerable<ComboValue>> ComboValues(string labelColumn, string dataColumn, string orderBy = null)
		{
			return () =>
			{
				var result = new List<ComboValue>();
				// Without orderBy the rows sort on the first selected column, the label column.
				var q = string.Format("SELECT {0}, {1} FROM {2} {3} ORDER BY {4}", labelColumn, dataColumn, this.tableName, this.whereClause, orderBy ?? "1");
				var rs = this.executer.ExecuteQuery(q);
				while (!rs.EOF)
				{
					result.Add(new ComboValue(rs.FieldGetObject(1).ToString(), rs.FieldGetObject(2).ToString()));
					rs.Skip(1);
				}
				return result;
			};
		}

		public System.Func<string> Max(string column)
		{
			return () =>
			{
				var query = string.Format("SELECT MAX({0}) as max_value FROM {1} {2}", column, this.tableName, this.whereClause);
				var result = this.executer.ExecuteQuery(query);
				if (!result.EOF)
				{
					var value = result.FieldGetStringByName("max_value");
					// A blank or whitespace maximum and an empty record set both yield "0".
					return string.IsNullOrWhiteSpace(value) ? "0" : value;
				}
				return "0";
			};
		}

		#endregion
	}
}
