/*
 * Writes one item as SQL: new items are inserted, modified items are updated, and then relations
 * and contained items are saved through their own definitions. Insert and Update build the command
 * text with numbered ":pN" placeholders and pass it to DoPersistAndLoadReturning. That method adds
 * a RETURNING clause for database-generated values and marks attributes persisted on success.
 * Delete and Update match the row with BuildWherePart on the key attributes.
 */
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Persistence
{
	public class DbItemPersisterBase<TDbItem> : BasePersister<TDbItem>, IDbItemPersister<TDbItem>
		where TDbItem : DbParametricItem
	{
		public DbItemPersisterBase(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer)
		{
			Mapper = mapper;
			SqlExecuter = executer;
		}

		public bool Delete(TDbItem item)
		{
			var whereDefinitions = GetKeyAttributes(item);
			var parameters = new ParamDictionary();
			// Key parameters are numbered from 0 because Delete uses no other parameters.
			int paramIndex = 0;
			var where = BuildWherePart(item, paramIndex, whereDefinitions, parameters);
			var cmd = string.Format("DELETE FROM {0} WHERE {1}", Mapper.RelationName, where);
			return SqlExecuter.ExecuteNonQuery(cmd, parameters);
		}

		/// <summary>
		/// The &amp;= operator does not short-circuit, so every item is saved even after one fails,
		/// and the result is false if any failed.
		/// </summary>
		public bool Save(IEnumerable<TDbItem> items)
		{
			var result = true;
			foreach (var item in items)
				result &= Save(item);
			return result;
		}

		/// <summary>
		/// Returns true without running SQL when the item is neither new nor modified, but the
		/// relation and contained-item steps below still run.
		/// </summary>
		public virtual bool Save(TDbItem item)
		{
			bool result = true;
			if (item.IsNew)
			{
				// Related definitions and their key attributes are set before Insert, so the
				// INSERT includes those keys.
				item.SetRelatedItemDefinitions(Mapper.RelatedItemDefinitions);
				foreach (var rid in Mapper.RelatedItemDefinitions)
					rid.RefreshKeyAttributes(item, false);
				result = Insert(item);
			}
			else if (item.IsAttributesModified)
				result = Update(item);
			// Relations are written only when the item itself was saved; after that, each relation
			// and contained item is still attempted even if an earlier one fails.
			if (result)
			{
				foreach (var ird in Mapper.InverseRelatedItemDefinitions)
				{
					result &= ird.PersistRelation(item, SqlExecuter);
				}
				foreach (var relPack in item.GetContainedItems())
				{
					var isird = relPack.Item1;
					var ccItem = relPack.Item2;
					result &= isird.PersistValue(ccItem, item, SqlExecuter);
				}
			}
			return result;
		}

		/// <summary>
		/// Appends a RETURNING clause when the relation has database-generated attributes, and
		/// loads their values back into the item. Persisted attributes are marked as persisted
		/// only when the save succeeded.
		/// </summary>
		internal bool DoPersistAndLoadReturning(
			TDbItem item,
			string cmd,
			IEnumerable<IPersistenceAttribute> persistedAttributes,
			IReadOnlyDictionary<string, object> parameters,
			string action)
		{
			var returningAttributeDefinitions = GetReturningAttributes(item);
			if (returningAttributeDefinitions.Any())
			{
				cmd += " RETURNING " + string.Join(", ", returningAttributeDefinitions.Select(a => a.ReturningSelectPart));
			}
			bool result;
			if (returningAttributeDefinitions.Any())
			{
				var qResult = SqlExecuter.ExecuteQuery(cmd, parameters);
				result = qResult.Success;
				if (!result)
					return false;
				// With RETURNING, a row count other than 1 means the command did not hit exactly
				// one row. A debug build throws; otherwise the save fails.
				if (qResult.RowCount != 1)
				{
					if (GaltenixInfo.DebugBuild())
						throw new OrmException($"{action} should have updated one item, but {qResult.RowCount} rows was affected");
					return false;
				}
				foreach (var returningAttributeDefinition in returningAttributeDefinitions)
				{
					object value = qResult.FieldGetObjectByName(returningAttributeDefinition.SelectAs);
					// A database NULL comes back as DBNull and is turned into a plain null before
					// it is loaded into the item.
					if (value == System.DBNull.Value)
						value = null;
					// Loading runs before && so every returning value is loaded even after an
					// earlier load fails.
					result = returningAttributeDefinition.LoadPersistedValue(value, item) && result;
				}
			}
			else
				result = SqlExecuter.ExecuteNonQuery(cmd, parameters);

			// Attributes are marked persisted only on success, so a failed save leaves them to be
			// written again.
			if (result)
				foreach (var pAdef in persistedAttributes)
					pAdef.ValuePersisted(item);
			return result;
		}

		internal bool Insert(TDbItem item)
		{
			var updatedColumnNames = new List<string>();
			var updatedColumnValues = new List<string>();
			var definitions = GetInsertAttributes(item);
			int paramIndex = 0;
			// Null values are left out. Empty values are also left out when ReplaceEmptyWithNull
			// is set, so the column takes its database default.
			var nonEmptyDefinitions = definitions
				.Where(a => a.GetPersistValue(item) != null && (!DBUtil.IsValueEmpty(a.GetPersistValue(item)) || !a.ReplaceEmptyWithNull))
				.ToList();
			string cmd;
			if (nonEmptyDefinitions.Any())
			{
				updatedColumnNames.AddRange(nonEmptyDefinitions.Select(x => x.DbAttribName));
				// AddRange enumerates this at once, giving :p0, :p1, … in column order, numbered
				// from the same start 0 that is passed to ParamsToDictionary.
				updatedColumnValues.AddRange(nonEmptyDefinitions.Select(_ => string.Format(":p{0}", paramIndex++)));
				cmd = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", Mapper.RelationName, string.Join(", ", updatedColumnNames), string.Join(", ", updatedColumnValues));
			}
			else
			{
				// When no column has a value, the row is created entirely from database defaults.
				cmd = string.Format("INSERT INTO {0} DEFAULT VALUES", Mapper.RelationName);
			}
			var success = DoPersistAndLoadReturning(item, cmd, nonEmptyDefinitions, ParameterUtils.ParamsToDictionary(item, nonEmptyDefinitions, 0, Mapper), "INSERT");
			// A failed insert leaves IsNew true, so a later Save tries the insert again.
			item.IsNew = !success;
			return success;
		}

		internal bool Update(TDbItem item)
		{
			var parameters = new ParamDictionary();
			var definitions = GetUpdateAttributeDefinitions(item);
			// Nothing to write counts as success, and no command is sent.
			if (!definitions.Any())
				return true;
			var whereDefinitions = GetKeyAttributes(item);
			if (!whereDefinitions.Any())
				throw new OrmException("Unable to update. No key definitions found!");
			var sb = new System.Text.StringBuilder();
			sb.AppendFormat("UPDATE {0} SET ", Mapper.RelationName);
			// SET placeholders take p0…p(n-1). The WHERE part then continues from n, so with 3 set
			// columns the keys start at index 3 and names do not clash.
			int paramIndex = 0;
			parameters.AddRangeUnique(ParameterUtils.ParamsToDictionary(item, definitions, paramIndex, Mapper));
			foreach (var attrib in definitions)
			{
				if (paramIndex > 0)
					sb.Append(", ");
				string paramName = string.Format("p{0}", paramIndex++);
				sb.AppendFormat("{0} = :{1}", attrib.DbAttribName, paramName);
			}
			sb.Append(" WHERE ");
			sb.Append(BuildWherePart(item, paramIndex, whereDefinitions, parameters));
			string cmd = sb.ToString();
			return DoPersistAndLoadReturning(item, cmd, definitions, parameters, "UPDATE");
		}

		internal IList<IPersistenceAttribute> GetUpdateAttributeDefinitions(TDbItem item)
		{
			return Mapper.ValueAttributes.OfType<IPersistenceAttribute>()
				.Where(def => def.ShouldPersistValue(item))
				.Union(item.Attributes
					.Select(attr => attr.Definition)
					.OfType<IPersistenceAttribute>()
					.Where(def => def.ShouldPersistValue(item)))
				.ToList();
		}

		/// <summary>
		/// Each key is matched on its last persisted value, so a row whose key was just changed is
		/// still found. A null key becomes "IS NULL" with no parameter, but its index is still used
		/// up.
		/// </summary>
		private string BuildWherePart(TDbItem item, int paramIndex, IEnumerable<IPersistenceAttribute> whereDefinitions, Dictionary<string, object> parameters)
		{
			var sb = new System.Text.StringBuilder();
			bool first = true;
			foreach (var def in whereDefinitions)
			{
				var keyValuePair = ParameterUtils.GetLastPersistedSqlParameter(item, def, paramIndex++, Mapper);
				sb.Append(first ? string.Empty : " AND ");
				first = false;
				if (keyValuePair.Value == null)
					sb.AppendFormat("{0} IS NULL", def.DbAttribName);
				else
				{
					sb.AppendFormat("{0} = :{1}", def.DbAttribName, keyValuePair.Key);
					parameters.AddUnique(keyValuePair);
				}
			}
			return sb.ToString();
		}
	}
}
