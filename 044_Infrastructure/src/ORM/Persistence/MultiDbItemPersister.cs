using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;

namespace Infrastructure.ORM.Persistence
{
    /// <summary>
    /// Persists batches of items of one type; an update is sent as a single statement, so every
    /// item in the batch must carry the same values for the changed attributes.
    /// </summary>
    public class MultiDbItemPersister<TDbItem> : BasePersister<TDbItem>, IMultiDbItemPersister<TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        public MultiDbItemPersister(IDbItemMapper<TDbItem> mapper, ISqlExecuter executer)
        {
            Mapper = mapper;
            SqlExecuter = executer;
        }

        /// <summary>
        /// Deletes items by their key fields.
        /// </summary>
        public bool Delete(IEnumerable<TDbItem> items)
        {
            var toDelete = items.ToList();
            if (!toDelete.Any())
                return true;

            // One filter matches every item to delete by its key, so the whole batch goes out in
            // one DELETE statement.
            var filter = DbFilter.For<TDbItem>(builder => builder.Where().OneOf(toDelete));

            var query = $"DELETE FROM {Mapper.RelationName} WHERE {filter.Query}";
            return SqlExecuter.ExecuteNonQuery(query, filter.Parameters.ToDictionary(pair => pair.Key, pair => pair.Value));
        }

        /// <summary>
        /// Creates/updates an item differentiating by IsNew
        /// </summary>
        /// <returns>true if the items were persisted</returns>
        public virtual bool Save(IEnumerable<TDbItem> items)
        {
            var itemsList = items.ToList();
            var result = true;
            // An item can be both new and modified; nothing here excludes it from either list, so
            // it may pass through both Insert and Update.
            var newItems = itemsList.Where(i => i.IsNew).ToList();
            var updateItems = itemsList.Where(i => i.IsAttributesModified).ToList();

            if (newItems.Any())
                result = Insert(newItems);

            // The update result is combined with the insert result, so a failure in either is
            // reported.
            if (updateItems.Any())
                result = Update(updateItems) && result;

            if (result)
            {
                // Relations and contained items are persisted only after the items themselves
                // succeed, for every item in the list, not just the new or modified ones.
                foreach (var i in itemsList)
                {
                    foreach (var d in Mapper.InverseRelatedItemDefinitions)
                        d.PersistRelation(i, SqlExecuter);

                    foreach (var item in i.GetContainedItems())
                    {
                        var def = item.Item1;
                        var val = item.Item2;
                        def.PersistValue(val, i, SqlExecuter);
                    }
                }
            }
            return result;
        }

        private bool Insert(IEnumerable<TDbItem> items)
        {
            // Every item's insert result is kept; any failure makes the whole batch report false.
            var pResult = true;
            DbItemPersisterBase<TDbItem> pBase = new DbItemPersisterBase<TDbItem>(Mapper, SqlExecuter);
            foreach (var i in items)
            {
                // Key attributes taken from related items are refreshed before the insert so that
                // the inserted row carries the current foreign key values.
                i.SetRelatedItemDefinitions(Mapper.RelatedItemDefinitions);
                foreach (var d in Mapper.RelatedItemDefinitions)
                    d.RefreshKeyAttributes(i, false);

                pResult = pBase.Insert(i) && pResult;
            }
            return pResult;
        }

        private bool Update(IEnumerable<TDbItem> items)
        {
            var itemList = items.ToList();
            var pBase = new DbItemPersisterBase<TDbItem>(Mapper, SqlExecuter);

            // An empty batch reports false here, but Save never calls this with an empty list.
            if (!itemList.Any())
                return false;

            //get attribs to update to database based on if any item has attribs modified
            var attribDefs = itemList.SelectMany(pBase.GetUpdateAttributeDefinitions).Distinct().ToList();

            // Items that are flagged as modified but have no attribute to write count as success,
            // and no statement is sent.
            if (!attribDefs.Any())
                return true;

            //to build parameter string we get the first modified item (they should all be the same), it should
            //also fail all items contain all update attributes at the end
            var firstItem = itemList.First();

            if (itemList.Count > 0)
            {
                foreach (var def in attribDefs)
                {
                    // One SET clause serves every row, so each item's value must equal the first
                    // item's value, or the batch is rejected before anything runs.
                    var v = def.GetPersistValue(firstItem);
                    for (var i = 0; i < itemList.Count; i++)
                    {
                        var item = itemList[i];
                        if (!Equals(v, def.GetPersistValue(item)))
                            throw new OrmException(
                                $"We expect all values to update to be equal on all objects.\nUpdateDefinition: {Mapper.RelationName}.{def.DbAttribName}({GetKey(item)})\nFirstValue: {v} CurrentValue: {def.GetPersistValue(item)}"
                            );
                    }
                }
            }
            var filter = DbFilter.For<TDbItem>(builder => builder.Where().OneOf(itemList));

            var cmd = new StringBuilder();
            cmd.AppendFormat("UPDATE {0} SET ", Mapper.RelationName);
            var iParam = 0;
            var param = new ParamDictionary();
            // The SET parameters are named p0, p1, ... starting from iParam = 0, which matches the
            // names built in the loop below; for two attributes this gives "a = :p0, b = :p1".
            param.AddRangeUnique(firstItem.ParamsToDictionary(attribDefs, iParam));
            foreach (var a in attribDefs)
            {
                if (iParam > 0)
                    cmd.Append(", ");

                var parameterName = $"p{iParam++}";
                cmd.AppendFormat("{0} = :{1}", a.DbAttribName, parameterName);
            }
            cmd.Append(" WHERE ").Append(filter.Query);

            // AddRangeUnique keeps the filter's parameters from colliding with the SET parameters
            // already added.
            param.AddRangeUnique(filter.Parameters.ToDictionary(pair => pair.Key, pair => pair.Value));
            return PersistAndLoadReturningMany(itemList, cmd.ToString(), attribDefs, param);
        }

        private string GetKey(TDbItem item)
        {
            return item.Attributes
                .Where(a => a.Definition.IsKey())
                .OrderBy(a => a.Definition.StringId)
                .Select(a => a.StrValue)
                .Aggregate((prev, current) => $"{prev}|{current}");
        }

        /// <summary>
        /// Runs the statement and, when there are attributes to read back, copies the returned
        /// values into the matching items. Returns false when the statement fails.
        /// </summary>
        private bool PersistAndLoadReturningMany(IEnumerable<TDbItem> items, string cmd, IEnumerable<IPersistenceAttribute> persistedAttributes, Dictionary<string, object> parameters)
        {
            //oracle doesnt guarantee row order by default, so the returned rows are matched to the items
            //on the given list by their key values
            var returningAttribs = GetReturningAttributes(items.First());
            // The key attributes are always selected, so each returned row can be matched to its
            // item.
            var returningKeys = GetKeyAttributes(items.First());

            List<IPersistedAttribute> selectingAttributes = new List<IPersistedAttribute>();
            selectingAttributes.AddRange(returningAttribs);
            selectingAttributes.AddRangeUnique(returningKeys);

            //if we have either returning keys or attribs, add the returning clause to the statement
            if (selectingAttributes.Any())
                cmd += " RETURNING " + string.Join(", ", selectingAttributes.Select(a => a.ReturningSelectPart));

            //we chack again to execute the command based on the result
            if (selectingAttributes.Any())
            {
                var result = SqlExecuter.ExecuteQuery(cmd, parameters);
                var success = result.Success;
                if (!success)
                    return false;

                KeyedParametricItemCollection keyedItemCollection = new KeyedParametricItemCollection(items, returningKeys);
                while (!result.EOF)
                {
                    var item = keyedItemCollection.GetBySqlResult(result);
                    foreach (var a in selectingAttributes)
                    {
                        object value = result.FieldGetObjectByName(a.SelectAs);
                        if (value == DBNull.Value)
                            value = null;

                        // The non-short-circuit & makes every attribute load even after an earlier
                        // one fails.
                        success = a.LoadPersistedValue(value, item) & success;
                    }

                    //load any persisted value non re-turning, this is important for when commiting the transaction so we update
                    //the elements with the values sent to database
                    foreach (var a in persistedAttributes)
                        a.ValuePersisted(item);

                    // Moves to the next returned row; without this the loop never ends.
                    result.Skip(1);
                }
            }
            else
            {
                //Execute the command as is when there are no returning or key attributes to load back
                return SqlExecuter.ExecuteNonQuery(cmd, parameters);
            }
            return true;
        }

        /// <summary>
        /// Maps key strings to items. The key values are joined with "$" in key-definition order,
        /// for example "12$A".
        /// </summary>
        private class KeyedParametricItemCollection
        {
            private readonly Dictionary<object, TDbItem> itemsDictionary;
            private readonly IList<IPersistenceAttribute> keyDefs;

            public KeyedParametricItemCollection(IEnumerable<TDbItem> items, IList<IPersistenceAttribute> keys)
            {
                keyDefs = keys;

                itemsDictionary = new Dictionary<object, TDbItem>();
                foreach (var item in items)
                    itemsDictionary.Add(GetKeyString(item), item);
            }

            internal TDbItem GetBySqlResult(ISqlQueryResult res)
            {
                var keyStr = BuildKeyStringValue(keyDefs.Select(keyDef => res.FieldGetStringByName(keyDef.SelectAs)).ToList());
                // Throws KeyNotFoundException if a returned row's key text does not match the
                // StrValue text of any item.
                return itemsDictionary[keyStr];
            }

            private static string BuildKeyStringValue(IEnumerable<string> keyValues)
            {
                // Aggregate without a seed throws when there are no key definitions.
                return keyValues.Aggregate((prev, current) => $"{prev}${current}");
            }

            private string GetKeyString(TDbItem item)
            {
                return
                    BuildKeyStringValue(
                        keyDefs.Select(
                            d => item.Attributes.First(a => a.Definition.SelectAs == d.SelectAs).StrValue));
            }
        }
    }
}
