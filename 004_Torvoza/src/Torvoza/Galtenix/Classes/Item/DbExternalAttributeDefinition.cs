/*
 * Database attribute definition whose value comes from another joined source. It adds a FROM
 * fragment with join parameters, the definition of the value attribute, and key attribute
 * definitions that subclasses supply. The select expression and alias are set through protected
 * setters. Its attributes are created as DbExternalAttribute, and CreateExternalValueItem builds a
 * new value item and creates a ValueAttributeDefinition attribute for it.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class DbExternalAttributeDefinition : DbAttributeDefinition, IDbExternalFromAttributeDefinition
    {
        private string selectAttrib;
        private string selectAs;

        public override string SelectAttrib
        {
            get { return this.selectAttrib; }
        }

        public override string SelectAs
        {
            get { return this.selectAs; }
        }

        public string FromPart { get; set; }

        public Dictionary<string, object> JoinParameters { get; set; }

        public DbValueAttributeDefinition ValueAttributeDefinition { get; protected set; }

        public override DbAttribute CreateAttribute(DbItem forItem)
        {
            return new DbExternalAttribute(this, forItem);
        }

        internal DbItem CreateExternalValueItem()
        {
            DbItem valueItem = CreateValueItem();
            // Requires ValueAttributeDefinition to be set. The attribute returned by
            // CreateAttribute is not kept here; only the item is returned.
            ValueAttributeDefinition.CreateAttribute(valueItem);
            return valueItem;
        }

        public abstract List<DbAttributeDefinition> GetKeyAttributeDefinitions();

        protected abstract DbItem CreateValueItem();

        protected void SetSelectAs(string selectAs)
        {
            this.selectAs = selectAs;
        }

        protected void SetSelectAttrib(string selectAttrib)
        {
            this.selectAttrib = selectAttrib;
        }
    }
}
