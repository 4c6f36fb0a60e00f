/*
 * Attribute bound to a database item. The constructor registers it with its DbItem, and values are
 * loaded from a data reader without read-only checks or change tracking. SqlParameter turns the
 * current value into an Npgsql parameter named after the definition's StringId, and
 * SetValueIsSaved clears HasChanged once the value has been written.
 */
using System;
using Npgsql;
namespace Torvoza.Galtenix.Classes.Item {
    public class DbAttribute : Attribute<DbAttributeDefinition> {
        public DbAttribute(DbAttributeDefinition definition, DbItem forItem)
            : base(definition) {
            this.Item = forItem;
            // Registration happens in the constructor, so every DbAttribute is already attached to
            // its item once created.
            forItem.AddAttribute(this);
        }

        public NpgsqlParameter SqlParameter {
            get {
                NpgsqlTypes.NpgsqlDbType nType;
                object val = this.Value;
                // Definitions that are not DbValueAttributeDefinition are treated as not replacing
                // empty values with null.
                bool replaceEmptyWithNull = false;
                DbValueAttributeDefinition vv = this.Definition as DbValueAttributeDefinition;
                if (vv != null) {
                    replaceEmptyWithNull = vv.ReplaceEmptyWithNull;
                }

                switch (this.Definition.AttributeType.StorageType) {
                    case AttributeStorageType.Text:
                        nType = NpgsqlTypes.NpgsqlDbType.Text;
                        // With ReplaceEmptyWithNull, an empty value (empty string, 0, 0m or false)
                        // is sent as null. Without it, a null is sent as the empty value of its
                        // type. For example, a Text value of "" becomes null in the first case,
                        // and an Int null becomes 0 in the second.
                        if (replaceEmptyWithNull && val != null && ((string)val).Length == 0) {
                            val = null;
                        } else if (!replaceEmptyWithNull && val == null) {
                            val = string.Empty;
                        }
                        break;
                    case AttributeStorageType.Int:
                        nType = NpgsqlTypes.NpgsqlDbType.Integer;
                        if (replaceEmptyWithNull && val != null && (int)val == 0) {
                            val = null;
                        } else if (!replaceEmptyWithNull && val == null) {
                            val = 0;
                        }
                        break;
                    case AttributeStorageType.Decimal:
                        nType = NpgsqlTypes.NpgsqlDbType.Numeric;
                        if (replaceEmptyWithNull && val != null && (decimal)val == 0m) {
                            val = null;
                        } else if (!replaceEmptyWithNull && val == null) {
                            val = 0;
                        }
                        break;
                    case AttributeStorageType.Boolean:
                        nType = NpgsqlTypes.NpgsqlDbType.Boolean;
                        if (replaceEmptyWithNull && val != null && !(bool)val) {
                            val = null;
                        } else if (!replaceEmptyWithNull && val == null) {
                            val = false;
                        }
                        break;
                    default:
                        throw new ApplicationException("Wrong storage type - unable to create SQL paramater");
                }

                NpgsqlParameter parameter = new NpgsqlParameter(Definition.StringId, nType);
                parameter.Value = val;
                return parameter;
            }
        }

        protected DbItem Item { get; private set; }

        public virtual bool LoadValue(object value) {
            // InLoad is raised only around the assignment, so the setter skips the read-only check
            // and leaves HasChanged untouched.
            InLoad = true;
            this.Value = value;
            InLoad = false;
            return true;
        }

        public override String ToString() {
            return String.Format("{0}. val: '{1}' item: '{2}' definition: {3}",
                                        GetType().Name, FormattedValue, Item, Definition);
        }

        internal virtual bool LoadFromReader(NpgsqlDataReader reader) {
            // The column is read by SelectAs, so the query must expose the value under that name;
            // DBNull becomes null before loading.
            object val = reader[this.Definition.SelectAs];
            if (val == DBNull.Value) {
                val = null;
            }
            return LoadValue(val);
        }

        /// <summary>
        /// Marks the value as persisted so the next save sees no change.
        /// </summary>
        internal void SetValueIsSaved() {
            this.HasChanged = false;
        }
    }
}
