using System;
using System.Runtime.InteropServices;
using System.Data;
using Npgsql;
using Vulcan;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
using RTFuncs = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	/// <summary>SQL query which sends data with query</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SQLQuery : CSQLQuery
	{
		/// <summary>SQLQuery constructor</summary>
		/// <param name="uReplaceEmptyWithNull">array containing logicals, if set to true then corresponding param is replaced with NULL (unless it is another value for numbers, e.g. 99) ; if single logic vlaue passed, then that is applied to all params</param>
		public SQLQuery(cSQLConnection _oConnection, string _cQuery, __Array _aParams, __Usual oRuntimeLogger, __Usual uReplaceEmptyWithNull)
			: base(_oConnection, ErrorHandling.LetItRun)
		{
			// An empty query string leaves the object without running anything.
			if (!RTFuncs.Empty((__Usual)_cQuery))
			{
				this.Execute(_cQuery, _aParams, uReplaceEmptyWithNull);
			}
		}

		/// <summary>SQLQuery constructor</summary>
		/// <param name="uReplaceEmptyWithNull">array containing logicals, if set to true then corresponding param is replaced with NULL; if single logic vlaue passed, then that is applied to all params</param>
		public SQLQuery(cSQLConnection _oConnection, string _cQuery, __Array _aParams, __Usual uReplaceEmptyWithNull)
			: base(_oConnection, ErrorHandling.LetItRun)
		{
			if (!RTFuncs.Empty((__Usual)_cQuery))
			{
				this.Execute(_cQuery, _aParams, uReplaceEmptyWithNull);
			}
		}

		/// <summary>SQLQuery constructor</summary>
		/// <param name="uReplaceEmptyWithNull">array containing logicals, if set to true then corresponding param is replaced with NULL; if single logic vlaue passed, then that is applied to all params</param>
		public SQLQuery(string _cQuery, __Array _aParams, __Usual uReplaceEmptyWithNull)
			: base(ErrorHandling.LetItRun)
		{
			if (!RTFuncs.Empty((__Usual)_cQuery))
			{
				this.Execute(_cQuery, _aParams, uReplaceEmptyWithNull);
			}
		}

		public SQLQuery(cSQLConnection _oConnection, string _cQuery, __Array _aParams)
			: base(_oConnection, ErrorHandling.LetItRun)
		{
			if (!RTFuncs.Empty((__Usual)_cQuery))
			{
				this.Execute(_cQuery, _aParams, __Usual._NIL);
			}
		}

		/// <summary>A query without parameters (the parameters left out are NIL).</summary>
		public SQLQuery(cSQLConnection _oConnection, string _cQuery) : this(_oConnection, _cQuery, (__Array)null) { }

		public SQLQuery(string _cQuery, __Array _aParams)
			: base(ErrorHandling.LetItRun)
		{
			if (!RTFuncs.Empty((__Usual)_cQuery))
			{
				this.Execute(_cQuery, _aParams, __Usual._NIL);
			}
		}

		/// <exclude/>
		public override __Usual FieldGet(int nCol)
		{
			// Columns are 1-based as in VO; nCol 1 reads DataRow column 0.
			if (EOF)
			{
				throw new ApplicationException("DataTable has no more rows");
			}

			DataRow cRow;

			cRow = GetResultTable().Rows[this.CurrentRowPosition];

			return __Usual.op_Implicit(cRow[nCol - 1]);
		}

		/// <summary> Execute given query </summary>
		/// <param name="uReplaceEmptyWithNull">array containing logicals, if set to true then corresponding param is replaced with NULL; if single logic vlaue passed, then that is applied to all params</param>
		private void Execute(string cQuery, __Array aParams, __Usual uReplaceEmptyWithNull)
		{
			uint i = 1;
			bool bReplaceAll = true;
			__Array aReplacements = new __Array(new __Usual[0]);
			bool lContinue = false;

			NpgsqlCommand oCommand;

			int cParam;
			NpgsqlParameter oParam;

			// Without a connection nothing runs and no error is raised.
			if (this.Connection == null)
			{
				return;
			}

			// A logical value decides for all parameters; any other type leaves bReplaceAll true,
			// so an array is used per parameter and NIL applies replacement to all.
			if (RTFuncs.IsLogic(uReplaceEmptyWithNull))
			{
				bReplaceAll = (bool)uReplaceEmptyWithNull;
			}

			if (bReplaceAll)
			{
				if (!RTFuncs.IsArray(uReplaceEmptyWithNull))
				{
					// One entry per parameter, so the per-parameter loop below can index
					// aReplacements for every parameter.
					for (i = 1; i <= RTFuncs.ALen(aParams); i++)
					{
						RTFuncs.AAdd(aReplacements, (__Usual)bReplaceAll);
					}
				}
				else
				{
					aReplacements = (__Array)uReplaceEmptyWithNull;
				}
				// Only empty values are replaced; true or 1 gives NULL, and 99 gives DEFAULT.
				for (i = 1; i <= RTFuncs.ALen(aParams); i++)
				{
					if (RTFuncs.Empty(aParams.__GetElement((int)i - 1)))
					{
						lContinue = false;
						if (RTFuncs.IsLogic(aReplacements.__GetElement((int)i - 1)) && aReplacements.__GetElement((int)i - 1) == (__Usual)true)
						{
							// Replaces the i-th remaining "?"; earlier placeholders are already
							// removed, so the count stays in step with the shrinking parameter
							// array.
							cQuery = RTFuncs.StrTran((__Usual)cQuery, (__Usual)"?", (__Usual)"NULL", (__Usual)i, (__Usual)1);
							lContinue = true;
						}
						if (RTFuncs.IsNumeric(aReplacements.__GetElement((int)i - 1)))
						{
							if (aReplacements.__GetElement((int)i - 1) == (__Usual)1)
							{
								cQuery = RTFuncs.StrTran((__Usual)cQuery, (__Usual)"?", (__Usual)"NULL", (__Usual)i, (__Usual)1);
								lContinue = true;
							}
							if (aReplacements.__GetElement((int)i - 1) == (__Usual)99)
							{
								cQuery = RTFuncs.StrTran((__Usual)cQuery, (__Usual)"?", (__Usual)"DEFAULT", (__Usual)i, (__Usual)1);
								lContinue = true;
							}
						}
						if (lContinue)
						{
							// The parameter and its flag are removed together so later indexes
							// stay aligned, and i is stepped back so the shifted element is
							// checked next.
							RTFuncs.ADel(aParams, i);
							RTFuncs.ADel(aReplacements, i);
							RTFuncs.ASize(aParams, RTFuncs.ALen(aParams) - 1);
							RTFuncs.ASize(aReplacements, RTFuncs.ALen(aReplacements) - 1);
							i--;
						}
					}
				}
			}

			oCommand = (NpgsqlCommand)this.Connection.CreateCommand();

			i = 1;
			// A "?" at position 0 is not matched because IndexOf must return more than 0.
			while ((cParam = cQuery.IndexOf("?")) > 0)
			{
				cQuery = cQuery.Remove(cParam, 1);
				// Becomes ":1 ", ":2 " and so on; the trailing space keeps the name apart from
				// following text such as ":1" next to "0".
				cQuery = cQuery.Insert(cParam, ":" + i.ToString() + " ");

				oParam = new NpgsqlParameter();
				oParam.ParameterName = i.ToString();

				if (RTFuncs.IsFloat(aParams.__GetElement((int)i - 1)))
				{
					oParam.Value = (double)aParams.__GetElement((int)i - 1);
				}
				else
				{
					// VO dates are turned into DateTime before being passed to Npgsql.
					if (RTFuncs.IsDate(aParams.__GetElement((int)i - 1)))
					{
						__VODate d;
						DateTime dtNet;
						d = (__VODate)aParams.__GetElement((int)i - 1);
						dtNet = (DateTime)d;
						oParam.Value = dtNet;
					}
					else
					{
						oParam.Value = __Usual.ToObject(aParams.__GetElement((int)i - 1));
						// A text goes as an untyped literal, whose type the server infers (an id handed as text to an
						// integer column or function, as the VO-era driver put values into the query text); Npgsql 4 types it text.
						if (oParam.Value is string)
							oParam.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
					}
				}

				oCommand.Parameters.Add(oParam);

				i++;
			}

			oCommand.CommandText = cQuery;
			base.Execute(oCommand, default(ExecuteMethod));
		}

		/// <summary>Execute no none query with params</summary>
		public static bool ExecuteNoneQuery(cSQLConnection connection, string query, object[] @params, bool replaceNulls)
		{
			return (SQLQuery.ExecuteQuery(connection, query, @params, replaceNulls)).Success;
		}

		/// <summary>Execute none query with params</summary>
		public static bool ExecuteNoneQuery(cSQLConnection connection, string query, object[] @params, object[] replaceNulls)
		{
			return (SQLQuery.ExecuteQuery(connection, query, @params, replaceNulls)).Success;
		}

		/// <summary>Execute none query with params</summary>
		public static bool ExecuteNoneQuery(string query, object[] @params, bool replaceNulls)
		{
			return (SQLQuery.ExecuteQuery(query, @params, replaceNulls)).Success;
		}

		/// <summary>Execute none query with params</summary>
		public static bool ExecuteNoneQuery(string query, object[] @params, object[] replaceNulls)
		{
			return (SQLQuery.ExecuteQuery(query, @params, replaceNulls)).Success;
		}

		/// <exclude/>
		public override __Usual FieldGetByName(string cName)
		{
			if (EOF)
			{
				throw new ApplicationException("DataTable has no more rows");
			}

			DataRow cRow;

			cRow = GetResultTable().Rows[this.CurrentRowPosition];

			return __Usual.op_Implicit(cRow[cName]);
		}

		/// <summary>Execute query with params and return SQLQuery object</summary>
		public static SQLQuery ExecuteQuery(cSQLConnection connection, string query, object[] @params, object[] replaceNulls)
		{
			SQLQuery qry;
			object oNoLogger = null;

			// No logger is passed; the replacement array goes per parameter, as in the
			// constructor.
			qry = new SQLQuery(connection, query, global::Library.Functions.ToVoArray(@params), __Usual.op_Implicit(oNoLogger), (__Usual)global::Library.Functions.ToVoArray(replaceNulls));
			return qry;
		}

		/// <summary>Execute query with params and return SQLQuery object</summary>
		public static SQLQuery ExecuteQuery(cSQLConnection connection, string query, object[] @params, bool replaceAllNulls)
		{
			SQLQuery qry;
			object oNoLogger = null;

			qry = new SQLQuery(connection, query, global::Library.Functions.ToVoArray(@params), __Usual.op_Implicit(oNoLogger), (__Usual)replaceAllNulls);
			return qry;
		}

		/// <summary>Execute query with params and return SQLQuery object</summary>
		public static SQLQuery ExecuteQuery(string query, object[] @params, object[] replaceNulls)
		{
			SQLQuery qry;

			qry = new SQLQuery(query, global::Library.Functions.ToVoArray(@params), (__Usual)global::Library.Functions.ToVoArray(replaceNulls));
			return qry;
		}

		/// <summary>Execute query with params and return SQLQuery object</summary>
		public static SQLQuery ExecuteQuery(string query, object[] @params, bool replaceAllNulls)
		{
			SQLQuery qry;

			qry = new SQLQuery(query, global::Library.Functions.ToVoArray(@params), (__Usual)replaceAllNulls);
			return qry;
		}
	}

}
