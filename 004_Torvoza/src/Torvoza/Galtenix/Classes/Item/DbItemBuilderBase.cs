/*
 * Base for builders that define an item type's attributes once and create or load items of that
 * type. The definitions come lazily from the subclass's BuildAttributes and are cached. New items
 * get one attribute for every definition and are marked IsNew. GetItemsHelper builds a SELECT from
 * the chosen definitions, plus any the filter needs, together with joins for external attributes,
 * and fills one item per row. Subclasses can act on each item through the AfterDbItemLoaded and
 * AfterDbItemCreated hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class DbItemBuilderBase : IDbAttributeManager
    {
        private List<DbAttributeDefinition> attributeDefinitions;
        private bool isAttributeDefinitionsLoaded;

        protected abstract List<DbAttributeDefinition> BuildAttributes();

        protected DbItemBuilderBase(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; private set; }

        /// <summary>
        /// BuildAttributes runs only on the first access. Null entries are dropped, and the same
        /// list object is returned after that.
        /// </summary>
        protected List<DbAttributeDefinition> AttributeDefinitions
        {
            get
            {
                if (!isAttributeDefinitionsLoaded)
                {
                    var definitions = BuildAttributes();
                    attributeDefinitions = definitions.Where(a => a != null).ToList();
                    isAttributeDefinitionsLoaded = true;
                }

                return attributeDefinitions;
            }


        }

        public DbAttributeDefinition GetAttributeDefinition(string name_id)
        {
            // First throws InvalidOperationException when no definition has this id.
            return AttributeDefinitions.First(attribDef => attribDef.StringId == name_id);
        }

        /// <summary>
        /// This returns the cached list itself, so changes made by a caller change this builder's
        /// definitions.
        /// </summary>
        public List<DbAttributeDefinition> GetAllAttributeDefinitions()
        {
            return AttributeDefinitions;
        }

        public List<DbAttributeDefinition> GetDefaultAttributeDefinitions()
        {
            return AttributeDefinitions.Where(attribute => attribute.IsDefaultIncludedInLoad).ToList();
        }

        /// <summary>
        /// IsNew is set so that the first Save on the item performs an INSERT. Both hooks run,
        /// loaded first and then created.
        /// </summary>
        public TDbItemChild CreateNewSubclassItem<TDbItemChild>() where TDbItemChild : DbItem, new()
        {
            var newObj = new TDbItemChild { Project = Project, IsNew = true };

            foreach (var attributeDefinition in GetAllAttributeDefinitions())
            {
                attributeDefinition.CreateAttribute(newObj);
            }

            AfterDbItemLoaded(newObj);
            AfterDbItemCreated(newObj);

            return newObj;
        }


        public void GetItemsHelper<TDbItem>(IList<TDbItem> listToPopulate, IEnumerable<DbAttributeDefinition> attributes, string queryFrom, string queryWhere, DbFilter filter, DbAttributeDefinition orderByAttrib, NpgsqlParameter[] extraParams) where TDbItem : DbItem, new()
        {

            if (listToPopulate == null)
            {
                throw new ApplicationException("Unable to get items - IListToPopulate is null!");
            }

            if (attributes == null)
            {
                throw new ApplicationException("Unable to get items - No attributes to load!");
            }

            if (orderByAttrib == null)
            {
                throw new ApplicationException("Order by attribute is empty!");
            }

            var querySelect = "SELECT ";
            var cmd = Project.RawConnection.CreateCommand();

            // Attributes used by the filter are added to the selected columns, so the filter's
            // columns and joins are always present and the loaded items carry those attributes
            // too.
            var attributesInSelectClause = attributes.ToList();
            if (filter != null)
            {
                if (filter.Attributes.Any())
                {
                    foreach (var dbFilterAttribute in filter.Attributes)
                    {
                        if (!attributesInSelectClause.Contains(dbFilterAttribute.Definition))
                            attributesInSelectClause.Add(dbFilterAttribute.Definition);
                    }
                }
            }

            var externalAttribJoinStmtsCreated = new HashSet<string>();
            var isFirstAttrib = true;
            foreach (var attrib in attributesInSelectClause)
            {
                if (!isFirstAttrib)
                {
                    querySelect += ", ";
                }

                isFirstAttrib = false;

                querySelect += attrib.SelectPart;

                var externalAttrib = attrib as IDbExternalFromAttributeDefinition;
                if (externalAttrib == null)
                {
                    //ok, no need for joining
                    continue;
                }

                // verify not added previously
                if (externalAttribJoinStmtsCreated.Contains(externalAttrib.FromPart))
                {
                    continue;
                }

                queryFrom += " LEFT JOIN " + externalAttrib.FromPart;

                if (externalAttrib.JoinParameters != null)
                {
                    foreach (var keyValuePair in externalAttrib.JoinParameters)
                    {
                        cmd.Parameters.AddWithValue(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                externalAttribJoinStmtsCreated.Add(externalAttrib.FromPart);
            }


            // add filter
            if (filter != null)
            {
                // An empty queryWhere becomes " WHERE (q)", and " WHERE x=1" becomes " WHERE x=1
                // AND (q)". The brackets keep an OR in the filter from binding with the caller's
                // condition.
                if (queryWhere.Length == 0)
                {
                    queryWhere = " WHERE ";
                }
                else
                {
                    queryWhere += " AND ";
                }

                queryWhere += "({0})".FormatWith(filter.Query);

                foreach (var keyValuePair in filter.Parameters)
                {
                    cmd.Parameters.AddWithValue(keyValuePair.Key, keyValuePair.Value);
                }

            }

            cmd.CommandText = querySelect + queryFrom + queryWhere + " ORDER BY " + orderByAttrib.SelectAttrib;

            if (extraParams != null)
            {
                cmd.Parameters.AddRange(extraParams);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {

                    var newObj = new TDbItem { Project = Project };

                    // Each item is loaded with the full select list, including the columns added
                    // for the filter. AfterDbItemCreated is not called for loaded items.
                    newObj.LoadFromReader(reader, attributesInSelectClause);

                    AfterDbItemLoaded(newObj);

                    listToPopulate.Add(newObj);
                }
            }


        }

        protected virtual void AfterDbItemLoaded(DbItem onItem)
        {
        }
        protected virtual void AfterDbItemCreated(DbItem onItem)
        {
        }


    }
}
