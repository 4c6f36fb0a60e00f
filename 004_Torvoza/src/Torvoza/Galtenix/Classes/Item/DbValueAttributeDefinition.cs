/*
 * Defines an attribute backed by a database column, optionally qualified by a relation alias, and
 * produces the SQL fragments used to select it and read it back. Every constructor funnels into
 * the first one. That constructor uses the column name as StringId unless the stringId overload
 * replaces it, and marks the definition as included in loads by default. It also stores the
 * empty-to-null policy that Attribute and DbAttribute consult.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item {
    /// <summary>
    /// Returns a value from the database. Non-transparent fields not fetched by pool etc.
    ///
    /// </summary>
    public class DbValueAttributeDefinition : DbAttributeDefinition {
        private string relationAlias;
                /// <summary>
                /// The column name doubles as StringId, which DbAttribute uses as its SQL parameter
                /// name.
                /// </summary>
                public DbValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly,bool replaceEmptyWithNull, AttributeType attributeType)
        {this.StringId = databaseAttributeName;
            this.Label = label;
            this.AttributeType = attributeType;
            this.IsReadOnly = isReadOnly;
            this.IsDefaultIncludedInLoad = true; // dont see any reason not to fetch here... but still looking for one.
            this.DbAttribName = databaseAttributeName;
            this.relationAlias = relationAlias;
            this.ReplaceEmptyWithNull = replaceEmptyWithNull;
        }

                public DbValueAttributeDefinition(string stringId, string label, string relationAlias, string databaseAttributeName, bool isReadOnly,bool replaceEmptyWithNull, AttributeType attributeType) :
            this(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType) {
            // Overrides the StringId set by the chained constructor.
            this.StringId = stringId;
        }

                public DbValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly,bool replaceEmptyWithNull, AttributeType attributeType) :
            this(label, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull,attributeType) {
        }

        
                public DbValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, AttributeDefinitionGroup group) :
            this(label, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType) {
            this.AttributeGroup = group;
        }

        
                public DbValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, AttributeDefinitionGroup group) :
            this(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType) {
            this.AttributeGroup = group;
        }

        
        public bool ReplaceEmptyWithNull { get; private set; }

        
        public string DbAttribName { get; private set; }

        
        public string CustomSelectAttrib { get; set; }

        
        /// <summary>
        /// With alias "r" and column "name" this yields "r.name". A CustomSelectAttrib replaces the
        /// column but still gets the alias prefix, so "lower(name)" becomes "r.lower(name)".
        /// </summary>
        public override string SelectAttrib {
            get {
                string alias = string.Empty;
                if (!String.IsNullOrEmpty(relationAlias)) {
                    alias = "{0}.".FormatWith(relationAlias);                    
                }
                if (!String.IsNullOrEmpty(this.CustomSelectAttrib)) {
                    return alias + this.CustomSelectAttrib;
                }
                return alias + this.DbAttribName;
            }
        }

        
        /// <summary>
        /// Result-column name: "name" without an alias, "r_name" with alias "r";
        /// DbAttribute.LoadFromReader reads the column under this name.
        /// </summary>
        public override string SelectAs {
            get {
                if (String.IsNullOrEmpty(relationAlias)) {
                    return DbAttribName;
                } else {
                    return relationAlias + "_" + DbAttribName;
                }
            }
        }

        
        /// <summary>
        /// Uses the bare column name rather than SelectAttrib, so with alias "r" it gives "name AS
        /// r_name" and ignores CustomSelectAttrib.
        /// </summary>
        public override string ReturningSelectPart {
            get {
                return this.DbAttribName + " AS " + SelectAs;
            }
        }
    }

    /// <summary>
    /// Key column definition with an empty label and relation alias that also records a foreign key
    /// name id.
    /// </summary>
    public class DbAttributeKeyDefinition : DbValueAttributeDefinition {
        public DbAttributeKeyDefinition(string databaseAttribute, bool isReadOnly, bool replaceEmptyWithNull, string foreignKeyNameId, AttributeType attributeType)
            : base(string.Empty, string.Empty, databaseAttribute, isReadOnly, replaceEmptyWithNull, attributeType) {
            this.ForeignKeyNameId = foreignKeyNameId;
        }

        public string ForeignKeyNameId { get; private set; }
    }
}
