/*
 * Runs SQL on an ISqlConnection and keeps either a loaded table, an open reader or an affected-row
 * count, plus the outcome. Every static helper goes through Run, which builds an Npgsql command
 * with its parameters and hands it to Execute; the positional forms first have Positional rewrite
 * the text. Execute starts with Close, so each run replaces the previous result and rewinds the
 * cursor. The field getters read the row under CurrentRowPosition through CurrentRow and turn
 * database NULL into a type default. The helpers that return bool dispose the query and keep only
 * Success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using Infrastructure.Data;
using Npgsql;
using Vulcan;

namespace Torvoza.Galtenix.Library
{
	/// <summary>
	/// Runs one command on a cSQLConnection and keeps its result: the rows in a DataTable read
	/// through a zero-based cursor (ToTable), an open reader (ToReader) or the number of affected
	/// rows (NoneQuery). A database error sets Success to false and is shown, handled or thrown as
	/// ErrorHandling says. The static forms run on the current connection: with named parameters, or
	/// with "?" placeholders bound in order to the given values.
	/// </summary>
	public class CSQLQuery : ISqlEnumerableResult, IEnumerable<DataRow>
	{
		/// <summary>
		/// Set only by a ToTable run and null after Close or another method, so FCount and RowCount
		/// give 0 and enumeration yields nothing.
		/// </summary>
		private DataTable resultTable;

		/// <summary>
		/// The command runs at once; the chained constructor sets ErrorHandling first, so the
		/// chosen handling applies to that run.
		/// </summary>
		protected CSQLQuery(SQL.cSQLConnection connection, DbCommand cmd, ExecuteMethod method = ExecuteMethod.ToTable, ErrorHandling handling = ErrorHandling.UI)
			: this(connection, handling)
		{
			this.Execute(cmd, method);
		}

		protected CSQLQuery(ErrorHandling handling = ErrorHandling.UI)
			: this(SQL.cSQLConnection.Current, handling)
		{
		}

		/// <summary>
		/// The cast picks the private constructor; without it the call would resolve to this same
		/// constructor.
		/// </summary>
		protected CSQLQuery(SQL.cSQLConnection connection, ErrorHandling handling = ErrorHandling.UI)
			: this((ISqlConnection)connection, handling)
		{
		}

		private CSQLQuery(ISqlConnection connection, ErrorHandling handling)
		{
			this.Connection = connection;
			this.ErrorHandling = handling;
		}

		/// <summary>
		/// A null parameters dictionary is allowed; Run treats it as empty.
		/// </summary>
		public static CSQLQuery ExecuteQuery(string command, IReadOnlyDictionary<string, object> parameters, ExecuteMethod method = ExecuteMethod.ToTable, ErrorHandling handling = ErrorHandling.UI) =>
			Run(SQL.cSQLConnection.Current, command, parameters, CommandType.Text, method, handling);

		public static CSQLQuery ExecuteQueryWithConnection(ISqlConnection connection, string command, IReadOnlyDictionary<string, object> parameters, ExecuteMethod method = ExecuteMethod.ToTable, ErrorHandling handling = ErrorHandling.UI) =>
			Run(connection, command, parameters, CommandType.Text, method, handling);

		/// <summary>
		/// The using block closes any reader before returning, so AffectedRows is dropped and only
		/// Success is returned.
		/// </summary>
		public static bool ExecuteNoneQueryWithConnection(ISqlConnection connection, string command, IReadOnlyDictionary<string, object> parameters, CommandType commandType, ErrorHandling handling = ErrorHandling.UI)
		{
			using (var query = Run(connection, command, parameters, commandType, ExecuteMethod.NoneQuery, handling))
			{
				return query.Success;
			}
		}

		public static bool ExecuteNoneQuery(string command, IReadOnlyDictionary<string, object> parameters, ErrorHandling handling = ErrorHandling.UI) =>
			ExecuteNoneQuery(command, parameters, CommandType.Text, handling);

		public static bool ExecuteNoneQuery(string command, IReadOnlyDictionary<string, object> parameters, CommandType commandType, ErrorHandling handling = ErrorHandling.UI) =>
			ExecuteNoneQueryWithConnection(SQL.cSQLConnection.Current, command, parameters, commandType, handling);

		/// <summary>
		/// With no replacement flags, empty values are bound exactly as given.
		/// </summary>
		public static bool ExecuteNoneQuery(string command, params object[] queryParams) => ExecuteNoneQuery(command, queryParams, null);

		public static bool ExecuteNoneQuery(string command, object[] queryParams, bool?[] replaceEmptyValues)
		{
			// Positional rewrites command through ref, so Run receives the @p form of the text.
			var parameters = Positional(ref command, queryParams, replaceEmptyValues);
			using (var query = Run(SQL.cSQLConnection.Current, command, parameters, CommandType.Text, ExecuteMethod.NoneQuery, ErrorHandling.UI))
			{
				return query.Success;
			}
		}

		public static CSQLQuery ExecuteQuery(string command, params object[] queryParams) => ExecuteQuery(command, queryParams, null);

		public static CSQLQuery ExecuteQuery(string command, object[] queryParams, bool?[] replaceEmptyValues)
		{
			var parameters = Positional(ref command, queryParams, replaceEmptyValues);
			return Run(SQL.cSQLConnection.Current, command, parameters, CommandType.Text, ExecuteMethod.ToTable, ErrorHandling.UI);
		}

		/// <summary>As ExecuteQuery, on the given connection.</summary>
		public static CSQLQuery ExecuteQuery(ISqlConnection connection, string command, params object[] queryParams)
		{
			var parameters = Positional(ref command, queryParams, null);
			return Run(connection, command, parameters, CommandType.Text, ExecuteMethod.ToTable, ErrorHandling.UI);
		}

		/// <summary>As ExecuteNoneQuery, on the given connection.</summary>
		public static bool ExecuteNoneQuery(ISqlConnection connection, string command, params object[] queryParams)
		{
			var parameters = Positional(ref command, queryParams, null);
			using (var query = Run(connection, command, parameters, CommandType.Text, ExecuteMethod.NoneQuery, ErrorHandling.UI))
			{
				return query.Success;
			}
		}

		/// <summary>The first column of the first row, or null when the query fails or gives no row.</summary>
		public static object ExecuteScalar(string command, params object[] queryParams)
		{
			using (var query = ExecuteQuery(command, queryParams))
			{
				// FieldGetObject is 1-based, so 1 is the first column; the EOF test keeps
				// CurrentRow from throwing on an empty result. A NULL cell comes back as DBNull,
				// not null.
				return query.Success && !query.EOF ? query.FieldGetObject(1) : null;
			}
		}

		/// <summary>
		/// Whether an error is the loss of the database connection rather than a failing statement:
		/// a SqlDisconnectException, a server reply of the connection-exception class (SQLSTATE 08...) or
		/// of a server ending the session (57P..., e.g. terminated by an administrator or shutting down),
		/// or an I/O or socket failure under the provider's exception.
		/// </summary>
		public static bool IsLostConnectionException(Exception exception)
		{
			// Becomes true once an NpgsqlException is seen, so I/O and socket errors count only
			// below one: NpgsqlException over IOException gives true, while a bare IOException
			// gives false.
			var underProvider = false;
			for (var e = exception; e != null; e = e.InnerException)
			{
				// SqlState "08006" matches the prefix test; "23505" does not.
				if (e is SqlDisconnectException || (e is PostgresException pg && (pg.SqlState.StartsWith("08") || pg.SqlState.StartsWith("57P"))))
				{
					return true;
				}

				if (underProvider && (e is System.IO.IOException || e is System.Net.Sockets.SocketException))
				{
					return true;
				}

				underProvider |= e is NpgsqlException;
			}

			return false;
		}

		private static CSQLQuery Run(ISqlConnection connection, string command, IReadOnlyDictionary<string, object> parameters, CommandType commandType, ExecuteMethod method, ErrorHandling handling)
		{
			var query = new CSQLQuery(connection, handling);
			var dbCommand = query.Connection.CreateCommand();
			dbCommand.CommandText = command;
			dbCommand.CommandType = commandType;
			// Each value is wrapped in an NpgsqlParameter; null is replaced by DBNull.Value so it
			// binds as SQL NULL.
			foreach (var parameter in parameters ?? new Dictionary<string, object>())
			{
				dbCommand.Parameters.Add(new NpgsqlParameter(parameter.Key, parameter.Value ?? DBNull.Value));
			}
			query.Execute(dbCommand, method);
			return query;
		}

		/// <summary>
		/// Turns each "?" of command into @p1, @p2... bound to queryParams in order. A value that is
		/// empty (null or "") is bound as NULL where replaceEmptyValues says true for it.
		/// </summary>
		private static Dictionary<string, object> Positional(ref string command, object[] queryParams, bool?[] replaceEmptyValues)
		{
			var parameters = new Dictionary<string, object>();
			var text = new System.Text.StringBuilder();
			var index = 0;
			foreach (var c in command)
			{
				// A "?" beyond the supplied values, or any "?" when queryParams is null, is copied
				// into the text unchanged.
				if (c != '?' || queryParams == null || index >= queryParams.Length)
				{
					text.Append(c);
					continue;
				}
				var value = queryParams[index];
				var replace = replaceEmptyValues != null && index < replaceEmptyValues.Length && replaceEmptyValues[index] == true;
				// Incremented before the name is built, so names start at p1. Example: "a = ? and
				// b = ?" with {5, ""} and flags {null, true} becomes "a = @p1 and b = @p2" with p1
				// = 5 and p2 = DBNull.
				index++;
				text.Append("@p" + index);
				parameters["p" + index] = replace && (value == null || value as string == string.Empty) ? DBNull.Value : value;
			}
			// Written back through ref so the caller runs the rewritten text.
			command = text.ToString();
			return parameters;
		}

		public ISqlConnection Connection { get; private set; }

		public bool Success { get; private set; }

		public DbException Error { get; private set; }

		public DbDataReader Reader { get; private set; }

		public int AffectedRows { get; private set; }

		public ErrorHandling ErrorHandling { get; set; }

		/// <summary>
		/// Zero-based. GoTo and Skip set it without checks, and reading tests only EOF, in
		/// CurrentRow.
		/// </summary>
		protected int CurrentRowPosition { get; set; }

		public bool BOF => this.CurrentRowPosition == 0;

		/// <summary>
		/// True at position 0 when there is no table or it has no rows.
		/// </summary>
		public bool EOF => this.CurrentRowPosition >= this.RowCount;

		public int FCount => this.resultTable == null ? 0 : this.resultTable.Columns.Count;

		public int RowCount => this.resultTable == null ? 0 : this.resultTable.Rows.Count;

		public DataTable GetResultTable() => this.resultTable;

		/// <summary>
		/// Releases the reader and table and rewinds; Success, Error and AffectedRows are kept.
		/// </summary>
		public void Close()
		{
			if (this.Reader != null)
			{
				this.Reader.Dispose();
				this.Reader = null;
			}
			this.resultTable = null;
			this.CurrentRowPosition = 0;
		}

		/// <summary>
		/// On an empty table this sets 0, which is also EOF.
		/// </summary>
		public void GoBottom() => this.CurrentRowPosition = Math.Max(this.RowCount - 1, 0);

		public void GoTo(int n) => this.CurrentRowPosition = n;

		public void GoTop() => this.CurrentRowPosition = 0;

		public void Skip(int n = 1) => this.CurrentRowPosition += n;

		/// <summary>The value of column nCol (1-based) in the current row.</summary>
		public virtual __Usual FieldGet(int nCol) => __Usual.op_Implicit(this.FieldGetObject(nCol));

		public virtual __Usual FieldGetByName(string cName) => __Usual.op_Implicit(this.FieldGetObjectByName(cName));

		/// <summary>
		/// Converts the 1-based column to the row index: col 1 reads index 0.
		/// </summary>
		public object FieldGetObject(int col) => this.CurrentRow()[col - 1];

		public object FieldGetObjectByName(string name) => this.CurrentRow()[name];

		public string FieldName(int col) => this.resultTable.Columns[col - 1].ColumnName;

		public byte[] FieldGetBinaryByName(string name) => this.FieldGetObjectByName(name) as byte[];

		/// <summary>
		/// Through ValueOrDefault, a NULL bool column reads false and a NULL int column reads 0.
		/// </summary>
		public bool FieldGetBoolByName(string name) => ValueOrDefault<bool>(this.FieldGetObjectByName(name));

		public DateTime FieldGetDateTimeByName(string name) => ValueOrDefault<DateTime>(this.FieldGetObjectByName(name));

		public decimal FieldGetDecimal(int col) => ValueOrDefault<decimal>(this.FieldGetObject(col));

		public decimal FieldGetDecimalByName(string name) => ValueOrDefault<decimal>(this.FieldGetObjectByName(name));

		public double FieldGetDoubleByName(string name) => ValueOrDefault<double>(this.FieldGetObjectByName(name));

		public int FieldGetInt(int col) => ValueOrDefault<int>(this.FieldGetObject(col));

		public int FieldGetIntByName(string name) => ValueOrDefault<int>(this.FieldGetObjectByName(name));

		public string FieldGetStringByName(string name)
		{
			var value = this.FieldGetObjectByName(name);
			// NULL reads as an empty string; any other value goes through Convert.ToString.
			return value == null || value is DBNull ? string.Empty : Convert.ToString(value);
		}

		/// <summary>
		/// Dispose only calls Close, so the static helpers' using blocks release readers that way.
		/// </summary>
		public void Dispose() => this.Close();

		/// <summary>
		/// Walks every loaded row whatever the cursor position.
		/// </summary>
		public IEnumerator<DataRow> GetEnumerator() =>
			(this.resultTable == null ? Enumerable.Empty<DataRow>() : this.resultTable.Rows.Cast<DataRow>()).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

		/// <summary>Hands the open reader of a ToReader query to readerAction and closes it afterwards.</summary>
		public void ExecuteReaderAction(Action<DbDataReader> readerAction)
		{
			// Only a successful ToReader run leaves a reader; otherwise nothing is called.
			if (this.Reader == null)
			{
				return;
			}
			try
			{
				while (this.Reader.Read())
				{
					readerAction(this.Reader);
				}
			}
			finally
			{
				// Runs even if readerAction throws; the reader is then gone, so it can be consumed
				// once.
				this.Close();
			}
		}

		public void PresentError(string caption, SqlErrorMessage message)
		{
			new ErrorMessagePresenter().ShowErrorMessage(caption, message);
		}

		/// <summary>Handles a database error; true when it is dealt with. Derived queries handle the errors they know.</summary>
		public virtual bool HandleError(NpgsqlException e) => false;

		protected void Execute(DbCommand command, ExecuteMethod method)
		{
			// Releases the previous reader or table and rewinds the cursor before the new run.
			this.Close();
			this.Error = null;
			this.AffectedRows = 0;
			try
			{
				switch (method)
				{
					case ExecuteMethod.ToReader:
						// Left open for ExecuteReaderAction or the caller until Close disposes it.
						this.Reader = command.ExecuteReader();
						break;
					case ExecuteMethod.NoneQuery:
						this.AffectedRows = command.ExecuteNonQuery();
						break;
					default:
						var table = new DataTable();
						using (var reader = command.ExecuteReader())
						{
							// Load consumes the whole reader, and RecordsAffected is read from it
							// before disposal.
							table.Load(reader);
							this.AffectedRows = reader.RecordsAffected;
						}
						this.resultTable = table;
						break;
				}
				// Reached only when the chosen call did not throw.
				this.Success = true;
			}
			catch (NpgsqlException e)
			{
				this.Success = false;
				this.Error = e;
				// Success and Error are set before this point. Throw rethrows; Handle calls
				// HandleError and ignores its answer; any other value shows the message unless
				// HandleError returns true. Exceptions other than NpgsqlException propagate
				// whatever ErrorHandling says.
				switch (this.ErrorHandling)
				{
					case ErrorHandling.Throw:
						throw;
					case ErrorHandling.Handle:
						this.HandleError(e);
						break;
					default:
						if (!this.HandleError(e))
						{
							this.PresentError(string.Empty, new SqlErrorMessage(e.Message));
						}
						break;
				}
			}
		}

		private DataRow CurrentRow()
		{
			if (this.EOF)
			{
				// Reached when the cursor is at or past RowCount, including on an empty or closed
				// query.
				throw new ApplicationException("DataTable has no more rows");
			}
			return this.resultTable.Rows[this.CurrentRowPosition];
		}

		/// <summary>
		/// Convert.ChangeType converts between compatible types, so a long 5 read as int gives 5.
		/// </summary>
		private static T ValueOrDefault<T>(object value) =>
			value == null || value is DBNull ? default(T) : (T)Convert.ChangeType(value, typeof(T));
	}
}
