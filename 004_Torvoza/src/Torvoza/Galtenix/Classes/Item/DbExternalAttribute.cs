/*
 * Exposes an attribute whose value is stored on a separate item, created from the external
 * definition, rather than on the owning item. Reads, change tracking and value loading delegate to
 * that value item's attribute for the definition's ValueAttributeDefinition. Save decides whether
 * the value item is skipped, deleted or reinserted, copies the owner's key values and fixed values
 * onto it, and then saves it. LoadFromReader marks the value item new when the joined value column
 * is NULL, so a later Save inserts it.
 */
using System;
using Torvoza.Galtenix.Classes.Attribute;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbExternalAttribute : DbAttribute
    {
        readonly DbItem valueItem;

        public DbExternalAttribute(DbExternalAttributeDefinition externalDefenition, DbItem forItem)
            : base(externalDefenition, forItem)
        {
            // The value item shares the owner's project, and a new owner cannot yet have a stored
            // value row, so the value item starts new as well.
            valueItem = externalDefenition.CreateExternalValueItem();
            valueItem.Project = forItem.Project;

            if (forItem.IsNew)
            {
                valueItem.IsNew = true;
            }
        }

        public override object Value
        {
            get
            {
                if (valueItem != null)
                {
                    return valueItem.GetAttribute(ValueDef).Value;
                }

                return null;
            }
            set
            {
                valueItem.GetAttribute(ValueDef).Value = value;
            }
        }

        public override string StrValue
        {
            get
            {
                if (valueItem == null) return string.Empty;
                return valueItem.GetAttribute(ValueDef).StrValue;
            }
        }

        public override string FormattedValue
        {
            get
            {
                if (valueItem == null) return string.Empty;
                return valueItem.GetAttribute(ValueDef).FormattedValue;
            }
        }

        public override bool? BooleanValue
        {
            get
            {
                if (valueItem == null) return null;
                return valueItem.GetAttribute(ValueDef).BooleanValue;
            }
        }

        public override bool HasChanged
        {
            get
            {
                return valueItem.GetAttribute(ValueDef).HasChanged;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                return valueItem == null || valueItem.GetAttribute(ValueDef).IsEmpty;
            }
        }

        DbValueAttributeDefinition ValueDef
        {
            get
            {
                return ((DbExternalAttributeDefinition)Definition).ValueAttributeDefinition;
            }
        }

        public bool Save()
        {
            if (!HasChanged)
            {
                return true;
            }
            // Empty and never stored: there is nothing to write, so this reports success without
            // touching the database.
            if (IsEmpty && valueItem.IsNew)
            {
                return true;
            }
            else if (IsEmpty && !valueItem.IsNew)
            {
                // Empty but stored: clearing the value deletes the value item's row on save.
                valueItem.IsDeleted = true;
            }

            // A value set again after being marked deleted is saved as a fresh insert rather than
            // an update.
            if (!IsEmpty && valueItem.IsDeleted)
            {
                valueItem.IsDeleted = false;
                valueItem.IsNew = true;
            }
            // Key attributes are copied in every path that reaches valueItem.Save, including
            // deletion, so the value item carries the owner's current keys.
            foreach (var att in ((DbExternalAttributeDefinition)Definition).GetKeyAttributeDefinitions())
            {
                var keyDef = att as DbAttributeKeyDefinition;
                if (keyDef != null)
                {
                    // Foreign key definitions take the owner's attribute named by ForeignKeyNameId
                    // and load its value under the key's own StringId, creating that attribute on
                    // the value item when absent.
                    var currentVal = Item.GetAttribute(keyDef.ForeignKeyNameId);

                    DbAttribute valueAtt;
                    if (valueItem.HasAttribute(keyDef.StringId))
                    {
                        valueAtt = valueItem.GetAttribute(keyDef.StringId);
                    }
                    else
                    {
                        valueAtt = keyDef.CreateAttribute(valueItem);
                    }

                    valueAtt.LoadValue(currentVal.Value);
                }

                var staticDef = att as DbAttributeStaticValueDefinition;
                if (staticDef != null)
                {
                    DbAttribute valueAtt;
                    if (valueItem.HasAttribute(staticDef.StringId))
                    {
                        valueAtt = valueItem.GetAttribute(staticDef.StringId);
                    }
                    else
                    {
                        valueAtt = staticDef.CreateAttribute(valueItem);
                    }

                    // Static definitions load their fixed StaticValue, independent of the owner's
                    // data.
                    valueAtt.LoadValue(staticDef.StaticValue);
                }
            }
            
            return valueItem.Save();
        }

        public override bool LoadValue(object value)
        {
            var valueAttribute = valueItem.GetAttribute(ValueDef);
            return valueAttribute.LoadValue(value);
        }

        internal override bool LoadFromReader(NpgsqlDataReader reader)
        {
            bool ret = base.LoadFromReader(reader);

            // DBNull in the column aliased by SelectAs means the join found no value row, so the
            // next save must insert one.
            var valueFromOther = reader[Definition.SelectAs];
            if (valueFromOther == DBNull.Value)
            {
                valueItem.IsNew = true;
            }

            return ret;
        }
    }
}
