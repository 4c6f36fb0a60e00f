/*
 * Runs SQL commands through the static CSQLQuery helpers, all against the connection of the
 * current project instance, which also serves as lock object, server info and transaction owner.
 * The error handling mode chosen in the constructor is forwarded by the dictionary-parameter
 * methods, while the positional-parameter methods call CSQLQuery without it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

using Infrastructure.Data;

namespace Torvoza.Galtenix.Library
{
	/// <summary>
	/// The sql executer.
	/// </summary>
	public class SqlExecuter : ISqlExecuterWithParams
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SqlExecuter"/> class.
		/// </summary>
		public SqlExecuter(ErrorHandling errorHandling = ErrorHandling.UI)
		{
			this.ErrorHandling = errorHandling;
		}

		#endregion

		/// <summary>
		/// The shared connection doubles as the monitor, so readers from every SqlExecuter instance
		/// are serialized on the same object.
		/// </summary>
		public object LockObject => Classes.ProjectBase.CurrentInstance.Connection;

		ISqlServerInfo ISqlExecuter.ServerInfo => Classes.ProjectBase.CurrentInstance.Connection;

		#region Properties

		/// <summary>
		/// Gets or sets the error handling.
		/// </summary>
		protected ErrorHandling ErrorHandling { get; private set; }

		#endregion

		#region Public Methods and Operators

		public virtual ISqlEnumerableResult ExecuteQuery(string command, IReadOnlyDictionary<string, object> parameters = null)
		{
			return CSQLQuery.ExecuteQuery(command, parameters, ExecuteMethod.ToTable, this.ErrorHandling);
		}

		public bool ExecuteNonQuery(string command, IReadOnlyDictionary<string, object> parameters)
		{
			return CSQLQuery.ExecuteNoneQuery(command, parameters, this.ErrorHandling);
		}

		public bool ExecuteToReader(string command, Action<DbDataReader> readAction, IReadOnlyDictionary<string, object> parameters = null)
		{
			// The lock spans execution, the read callback and disposal, so the whole reader
			// lifetime runs while the connection is held.
			lock (this.LockObject)
			{
				using (var query = CSQLQuery.ExecuteQuery(command, parameters, ExecuteMethod.ToReader, this.ErrorHandling))
				{
					// On a failed query the callback is never invoked and the caller only sees
					// false.
					if (query.Success)
					{
						query.ExecuteReaderAction(readAction);
					}

					return query.Success;
				}
			}
		}

		public virtual bool ExecuteStoredProcedure(string command, IReadOnlyDictionary<string, object> parameters = null)
		{
			return CSQLQuery.ExecuteNoneQuery(command, parameters, CommandType.StoredProcedure, this.ErrorHandling);
		}

		public IDbTransaction BeginTransaction()
		{
			return Classes.ProjectBase.CurrentInstance.Connection.BeginTransaction();
		}

		public void Commit()
		{
			// Commit and Rollback are called on the shared connection, not on the IDbTransaction
			// returned by BeginTransaction.
			Classes.ProjectBase.CurrentInstance.Connection.Commit();
		}

		public void Rollback()
		{
			Classes.ProjectBase.CurrentInstance.Connection.Rollback();
		}

		public bool Ping()
		{
			return this.ExecuteNonQuery("SELECT (1)");
		}

		public object ExecuteScalar(string command, IReadOnlyDictionary<string, object> parameters = null)
		{
			// Stays null when the query fails or returns no rows; otherwise it is the first column
			// of the first row, e.g. 42 for SELECT 42, 'x'.
			object result = null;
			this.ExecuteToReader(
				command,
				reader => { if (reader.HasRows && reader.Read()) { result = reader[0]; } }, parameters);

			return result;
		}

		#endregion

		#region Interface Methods

		/// <summary>
		/// These overloads do not forward this.ErrorHandling, so the mode passed to the constructor
		/// has no effect on them.
		/// </summary>
		public bool ExecuteNoneQueryParams(string command, params object[] queryParams)
		{
			return CSQLQuery.ExecuteNoneQuery(command, queryParams);
		}

		public bool ExecuteNoneQueryParams(string command, object[] queryParams, bool?[] replaceEmptyValues)
		{
			return CSQLQuery.ExecuteNoneQuery(command, queryParams, replaceEmptyValues);
		}

		public ISqlEnumerableResult ExecuteQueryParams(string command, params object[] queryParams)
		{
			return CSQLQuery.ExecuteQuery(command, queryParams);
		}

		public ISqlEnumerableResult ExecuteQueryParams(string command, object[] queryParams, bool?[] replaceEmptyValues)
		{
			return CSQLQuery.ExecuteQuery(command, queryParams, replaceEmptyValues);
		}

		public object ExecuteScalarParams(string command, params object[] queryParams)
		{
			return CSQLQuery.ExecuteScalar(command, queryParams);
		}

		#endregion
	}
}
