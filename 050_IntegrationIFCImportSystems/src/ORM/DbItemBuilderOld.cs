using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The builder of the ORM's older items (DbItem) over one relation, as the systems import's
    /// configuration builders use it: the rows are read sorted by one attribute, every item keeps
    /// the project, and a subclass finishes each item it loads or creates (AfterLoad).
    /// </summary>
    public abstract class DbItemBuilderOld<TDbItem> : DbItemBuilderCommonOld<TDbItem> where TDbItem : DbItem, new()
    {
        protected DbItemBuilderOld(ProjectBase project, string relationName, string orderByAttribute)
            : base(new SqlExecuter())
        {
            Project = project;
            FromPart = " FROM " + relationName + " ";
            OrderByAttributeIds = new List<string> { orderByAttribute };
            InitItem = () => new TDbItem { Project = project };
            AfterLoadAction = AfterLoad;
        }

        protected ProjectBase Project { get; }

        /// <summary>
        /// Runs for every item read from the relation and for every new item.
        /// </summary>
        protected virtual void AfterLoad(TDbItem onItem)
        {
        }

        /// <summary>
        /// A new (unsaved) item holding every attribute of the relation.
        /// </summary>
        public TDbItem CreateNewItem()
        {
            var item = new TDbItem { Project = Project, IsNew = true };
            foreach (var definition in AttributeDefinitions)
            {
                definition.CreateAttribute(item);
            }

            AfterLoad(item);
            return item;
        }

        /// <summary>
        /// The items whose attribute compares with the value (e.g. "configuration", "=", id), with the
        /// default attributes loaded.
        /// </summary>
        public IList<TDbItem> GetItemsDefaultAttributesByCondition(string filterAttributeName, string compareOperator, object filterValue)
        {
            var filter = new DbFilterAttribute(GetAttributeDefinitionById(filterAttributeName), compareOperator, filterValue);
            return GetItemsDefaultAttributes(new List<DbFilterAttribute> { filter });
        }
    }
}
