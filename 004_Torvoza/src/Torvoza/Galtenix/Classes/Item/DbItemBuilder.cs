using System;
using System.Collections.Generic;
using System.Linq;

using Npgsql;

using Torvoza.Galtenix.Classes;
using PGK.Extensions;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Class to provide KNPObjects, and manage their attribute and definitions.
    /// </summary>
    public abstract class DbItemBuilder<TDbItem> : DbItemBuilderBase, IDbItemProvider<TDbItem>, IDbAttributeManager
                where TDbItem : DbItem, new()
    {
        #region Abstract Methods

        /// <summary>
        /// <para>Gets the knpitems knpobjects which are in the given filter from DataBase.</para>
        /// </summary>
        /// <param name="listToPopulate">List to fill with retrieved objects</param>
        /// <param name="attributesToLoad">List of attributes to retrieve</param>
        /// <param name="filter">Condition to select objects</param>
        protected abstract void DoGetItems(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter);

        #endregion


        /// <summary>
        /// Constructor for KNPItemsBuilder requires a reference to the project.
        /// </summary>
        /// <param name="project">The project.</param>
        protected DbItemBuilder(IProject project)
            : base(project)
        {
        }

        /// <summary>
        /// Returns a new list holding every definition whose GroupLabel equals groupname exactly;
        /// an unknown name gives an empty list, not null.
        /// </summary>
        public List<DbAttributeDefinition> GetAttributeDefinitions(string groupname)
        {
            return AttributeDefinitions.Where(a => a.GroupLabel == groupname).ToList();
        }

        /// <summary>
        /// Only value, select and external definitions qualify, and of those only the ones stored
        /// as VALUE; every other definition kind is left out even if its storage type is VALUE.
        /// </summary>
        public List<DbAttributeDefinition> GetSearchAttributeDefinitions()
        {
            List<DbAttributeDefinition> result = new List<DbAttributeDefinition>();

            foreach (DbAttributeDefinition d in this.AttributeDefinitions)
            {
                if (d is DbValueAttributeDefinition || d is DbSelectAttributeDefinition || d is DbExternalAttributeDefinition)
                {
                    if (d.AttributeType.StorageType == AttributeStorageType.VALUE)
                    {
                        result.Add(d);
                    }
                }
            }

            return result;
        }

        #region Public Item Operations - Create, Get and Copy

        public TDbItem CreateNewItem()
        {
            return CreateNewSubclassItem<TDbItem>();
        }

        /// <summary>
        /// Builds a fresh item and copies every attribute value except those whose unit type is ID,
        /// so the copy is not tied to the source item's identity.
        /// </summary>
        public TDbItem CopyItem(TDbItem @basedOnItem)
        {
            TDbItem item = this.CreateNewItem();

            //Only load the actual ValueAttributes into the newly created item
            foreach (DbAttributeDefinition def in this.GetAllAttributeDefinitions())
            {
                if (def.AttributeType.UnitType != AttributeUnitType.ID)
                {
                    // LoadValue is used rather than a setter, so the copied values arrive as
                    // loaded data on the new item.
                    item.LoadValue(def.StringId, @basedOnItem.GetValue(def.StringId));
                }
            }

            //We need to make sure the Builder considers this item a New Item to keep track of tobechangedAttributes
            item.IsNew = true;

            //Now we need to calculate the formulas in that item according to the builders wish
            AfterNewCreated(item);

            return item;
        }

        /// <summary>
        /// Fetches the (filtered) list of TDbItems that are stored in the database.
        /// Only the Attributes that are flagged as IsDefaultAttribute will be 
        /// initialized.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IList<TDbItem> GetItemsDefaultAttributes(List<DbFilterAttribute> filter)
        {
            List<DbAttributeDefinition> attribs = GetDefaultAttributeDefinitions();

            return GetItems(attribs, filter);
        }

        public IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter)
        {
            List<DbAttributeDefinition> attribs = GetDefaultAttributeDefinitions();

            return GetItems(attribs, filter);
        }

        /// <summary>
        /// An empty filter list takes the unfiltered overload, which passes a null filter, so
        /// DbFilter.And is only built from a non-empty list.
        /// </summary>
        public IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, IList<DbFilterAttribute> filter)
        {
            if (filter.Count > 0)
            {
                return GetItems(attributesToLoad, DbFilter.And(filter));
            }
            else
            {
                return GetItems(attributesToLoad);
            }
        }

        /// <summary>
        /// Each call returns a new list that DoGetItems fills, so callers never share a result
        /// list.
        /// </summary>
        public IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            List<TDbItem> result = new List<TDbItem>();
            DoGetItems(result, attributesToLoad, filter);
            return result;
        }

        public IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad)
        {
            List<TDbItem> result = new List<TDbItem>();
            DoGetItems(result, attributesToLoad, null);
            return result;
        }

        public IList<TDbItem> GetItemsDefaultAttributesByCondition(string filterAttributeName, string compareOperator, object filterValue)
        {
            List<DbAttributeDefinition> attribs = GetDefaultAttributeDefinitions();
            return GetItemsByCondition(filterAttributeName, compareOperator, filterValue, attribs);
        }

        public IList<TDbItem> GetItemsByCondition(string filterAttributeName, string compareOperator, object filterValue, List<DbAttributeDefinition> attributesToLoad)
        {
            // The attribute is looked up by name; operator and value are set afterwards and the
            // single condition goes through the list overload.
            DbFilterAttribute filter = new DbFilterAttribute(GetAttributeDefinition(filterAttributeName));
            filter.Operator = compareOperator;
            filter.Value = filterValue;

            return GetItems(attributesToLoad, new List<DbFilterAttribute>() { filter });
        }

        public IList<TDbItem> GetAllItems()
        {
            // An empty filter list makes this an unfiltered query that loads only the default
            // attributes.
            return GetItemsDefaultAttributes(new List<DbFilterAttribute>());
        }

        /// <summary>
        /// Gets the object which has the given value in its 'Serial' attribute.
        /// </summary>
        /// <param name="keyValue">The key value of the 'Serial' attribute.</param>
        /// <param name="attributesToLoad">List of attributes to initialize.</param>
        /// <returns></returns>
        public TDbItem GetItem(object keyValue, List<DbAttributeDefinition> attributesToLoad)
        {
            // The key is the first serial definition found; if a builder has more than one, later
            // ones are never used.
            DbAttributeDefinition keyAttribute = AttributeDefinitions.FirstOrDefault(a => a is DbSerialAttributeDefinition);
            if (keyAttribute == null)
            {
                throw new ApplicationException("Can not perform GetItem on a builder where there are no DbSerialAttributeDefinition");
            }

            // Returns the first matching row in query order, or null when no row has that key.
            return GetItems(attributesToLoad, new DbFilter(new DbFilterAttribute(keyAttribute, keyValue))).FirstOrDefault<TDbItem>();
        }

        public TDbItem GetItem(object keyValue)
        {
            return GetItem(keyValue, GetDefaultAttributeDefinitions());
        }

        /// <summary>
        /// The collection receives rows through IList.Add like any list, and it is built with the
        /// key attribute before filling.
        /// </summary>
        public DbItemCollection<TDbItem> GetAllKeyedItems(DbAttributeDefinition keyAttribute)
        {
            var result = new DbItemCollection<TDbItem>(keyAttribute);
            DoGetItems(result, GetDefaultAttributeDefinitions(), null);
            return result;
        }
        #endregion

        #region new 'virtual section

        /// <summary>
        /// After object is created and initilized by Builder but before object is returned to the caller.
        /// Derived Builders has to override these methods if something needs to be done with the new knpitem.
        /// </summary>
        /// <param name="onItem"></param>
        protected sealed override void AfterDbItemLoaded(DbItem onItem)
        {
            // The cast with as gives null if a different DbItem subclass arrives, and AfterLoad is
            // then called with null.
            AfterLoad(onItem as TDbItem);
        }

        protected sealed override void AfterDbItemCreated(DbItem onItem)
        {
            AfterNewCreated(onItem as TDbItem);
        }

        protected virtual void AfterNewCreated(TDbItem onItem)
        {
        }

        protected virtual void AfterLoad(TDbItem onItem)
        {
        }
        #endregion


        #region Some Protected Helpers

        /// <summary>
        /// Builds a single SELECT from the attributes, extra joins and filter, then fills the list
        /// in the order of order_by_attrib. queryWhere must not be null; pass an empty string when
        /// there is no base condition.
        /// </summary>
        protected void GetItemsHelper(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, String queryFrom, String queryWhere, DbFilter filter, DbAttributeDefinition order_by_attrib, NpgsqlParameter[] extraParams)
        {
            if (listToPopulate == null)
            {
                throw new ApplicationException("Unable to get items - IListToPopulate is null!");
            }

            if (attributesToLoad == null)
            {
                throw new ApplicationException("Unable to get items - No attributes to load!");
            }

            // Every query is ordered, so an order attribute is required even when the caller does
            // not care about order.
            if (order_by_attrib == null)
            {
                throw new ApplicationException("Order by attribute is empty!");
            }

            String sqlCommandText = @"SELECT ";

            // get command
            var command = Project.RawConnection.CreateCommand();

            //if we have filter attributes we need to add them to the list of attributes to select from.
            if (filter != null && filter.Attributes.Any())
            {
                foreach (DbFilterAttribute filterAttrib in filter.Attributes)
                {
                    if (!attributesToLoad.Contains(filterAttrib.Definition))
                    {
                        // This adds the filter's definitions to the caller's own collection, so
                        // after the call attributesToLoad may hold more entries than were passed
                        // in.
                        attributesToLoad.Add(filterAttrib.Definition);
                    }
                }
            }

            // go through all attributes to select them
            HashSet<string> fromPartsAdded = new HashSet<string>();
            Boolean firstAttribute = true;
            // The select columns follow the iteration order of attributesToLoad, and the same
            // collection is passed to LoadFromReader later, so both see one order.
            foreach (DbAttributeDefinition attribute in attributesToLoad)
            {
                if (!firstAttribute)
                {
                    sqlCommandText += ", " ;
                }

                firstAttribute = false;

                // select attributes of object
                sqlCommandText += attribute.SelectPart;

                // check if we have to join a further table
                IDbExternalFromAttributeDefinition attribute_join = attribute as IDbExternalFromAttributeDefinition;
                if (attribute_join != null)
                {
                    // A join is added only once for each distinct FromPart, even when several
                    // attributes need it; a second join would clash on the table name or alias.
                    if (!fromPartsAdded.Contains(attribute_join.FromPart))
                    {
                        queryFrom += " LEFT JOIN " + attribute_join.FromPart;

                        //Some joins require additional parameters, they come back with them in this case.
                        if (attribute_join.JoinParameters != null)
                        {
                            foreach (KeyValuePair<String, object> param in attribute_join.JoinParameters)
                            {
                                command.Parameters.AddWithValue(param.Key, param.Value);
                            }
                        }

                        fromPartsAdded.Add(attribute_join.FromPart);
                    }

                }
            }

            // A non-null filter is always appended as a WHERE clause, so a filter with no
            // attributes still adds its Query text here.
            if (filter != null)
            {
                //this will add the where clause entries
                if(queryWhere.Length == 0)
                {
                    // An empty base condition gets the WHERE keyword here; otherwise the filter is
                    // joined to the existing condition with AND.
                    queryWhere = " WHERE ";
                }else{
                    queryWhere += " AND ";
                }

                // Brackets stop OR terms inside the filter from binding with the caller's own
                // conditions.
                queryWhere += @"({0})".FormatWith(filter.Query);

                foreach (KeyValuePair<String, object> param in filter.Parameters)
                {
                    command.Parameters.AddWithValue(param.Key, param.Value);
                }
            }

            // build complete sql command
            command.CommandText = sqlCommandText + " " + 
                                         queryFrom + " " + 
                                         queryWhere + " ORDER BY " + order_by_attrib.SelectAttrib;

            if (extraParams != null)
            {
                // Extra parameters are added after the join and filter parameters, so their names
                // must differ from those.
                command.Parameters.AddRange(extraParams);
            }

            // get data and read out, we use a reader here, no direct executescalar!
            using (NpgsqlDataReader data = command.ExecuteReader())
            {
                while (data.Read())
                {
                    // Every row makes a new item bound to this builder's project before its values
                    // are loaded.
                    TDbItem obj = new TDbItem();
                    obj.Project = Project;

                    // load object
                    obj.LoadFromReader(data, attributesToLoad);

                    // after load events
                    AfterLoad(obj);

                    // add a new object to list
                    listToPopulate.Add(obj);
                }
            }
        }

        #endregion

    }
}
