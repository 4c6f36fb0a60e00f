/*
 * Holds one database row as a set of attributes keyed by their definition's string id, and writes
 * it back to the relation named by the subclass. Items are filled either by LoadFromReader, which
 * builds one attribute per definition, or by a builder that marks new items with IsNew. Save picks
 * INSERT for new items, DELETE for deleted ones and UPDATE for changed attributes otherwise. It
 * then reads back RETURNING columns, marks the written attributes as saved and finally saves any
 * external attributes that changed. Callers read and write values by id through GetValue, SetValue
 * and LoadValue, which all go through GetAttribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class DbItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by Definition.StringId, so an item holds at most one attribute per definition id.
        /// </summary>
        private readonly Dictionary<string, DbAttribute> dbattributes;

        public abstract bool IsEditable { get; }

        protected DbItem()
        {
            dbattributes = new Dictionary<string, DbAttribute>();
            IsNew = false;
            IsDeleted = false;
        }

        #region Event handling

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            Type type = GetType();


            if (type.GetProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }
        }

        #endregion

        #region DbItem Attribute

        /// <summary>
        /// A second attribute with the same StringId is rejected with an exception that lists every
        /// attribute already loaded and the rejected one. The method never returns false.
        /// </summary>
        internal bool AddAttribute(DbAttribute attribute)
        {
            if (!dbattributes.ContainsKey(attribute.Definition.StringId))
            {
                dbattributes.Add(attribute.Definition.StringId, attribute);
            }
            else
            {
                throw new ApplicationException(string.Format("The attribute with the same StringId is already defined on this item.\n\nThe loaded attributes:{0}\n\nThe attribute attempted to be added: {1}", dbattributes.Select(pair => pair.Value.ToString()).Aggregate(string.Empty, (res, next) => res + "\n" + next), attribute));
            }

            return true;
        }

        public IEnumerable<DbAttribute> Attributes
        {
            get
            {
                return dbattributes.Values;
            }

        }

        public bool IsNew { get; internal set; }
        public bool IsDeleted { get; set; }
        public IProject Project { get; set; }

        /// <summary>
        /// New or deleted items always count as changed, whatever their attribute values are.
        /// Otherwise the item is changed if any one attribute reports a change.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                if (IsNew || IsDeleted)
                {
                    return true;
                }

                return dbattributes.Values.Any(attribute => attribute.HasChanged);
            }
        }

        /// <summary>
        /// A null definition gives null rather than an exception. An unknown id is rethrown as an
        /// ApplicationException that lists the available ids, with the original exception kept as
        /// the inner one.
        /// </summary>
        public DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition == null)
            {
                return null;
            }

            try
            {
                return dbattributes[attributeDefinition.StringId];
            }
            catch (KeyNotFoundException e)
            {
                throw new ApplicationException("Attribute for key {0} was not found, please use one of the following: {1}".FormatWith(attributeDefinition.StringId, string.Join(",", dbattributes.Keys.Select(o => o.ToString()).ToArray())), e);
            }
        }

        public DbAttribute GetAttribute(string nameId)
        {
            try
            {
                return dbattributes[nameId];
            }
            catch (KeyNotFoundException e)
            {
                throw new ApplicationException("Attribute \"{0}\" was not found. Unable to get value. Available attributes are: \"{1}\"".FormatWith(nameId, string.Join("\", \"", dbattributes.Keys.Select(o => o.ToString()).ToArray())), e);
            }
        }
        /// <summary>
        /// This is the non-throwing lookup. HasAttribute and TryGetValue use it to avoid the
        /// exception that GetAttribute raises.
        /// </summary>
        public bool TryGetAttribute(string nameId, out DbAttribute attribute)
        {
            return dbattributes.TryGetValue(nameId, out attribute);
        }

        public bool HasAttribute(string nameId)
        {
            return dbattributes.ContainsKey(nameId);
        }

        public object GetValue(string nameId)
        {

            var attribute = GetAttribute(nameId);
            return attribute.Value;
        }

        /// <summary>
        /// A missing attribute yields the text "(Not Available)" instead of null or an exception,
        /// so the result is only fit for display.
        /// </summary>
        public object TryGetValue(string nameId)
        {

            DbAttribute attribute;

            if (!TryGetAttribute(nameId, out attribute))
            {
                return "(Not Available)";
            }

            return attribute.Value;

        }

        public object GetValue(DbAttributeDefinition attributeDefinition)
        {
            var attribute = GetAttribute(attributeDefinition);
            return attribute.Value;
        }

        public void SetValue(string nameId, object value)
        {
            var attribute = GetAttribute(nameId);
            attribute.Value = value;
        }


        public void LoadValue(string nameId, object value)
        {
            var attribute = GetAttribute(nameId);
            attribute.LoadValue(value);
        }

        #endregion

        #region Database Loading

        /// <summary>
        /// The copy keeps the project and each attribute's value, passed through LoadValue on
        /// attributes created for the new item. IsNew stays false from the constructor, so saving
        /// the copy goes down the update path.
        /// </summary>
        public virtual DbItem Clone<TDbItem>() where TDbItem : DbItem, new()
        {
            DbItem newItem = new TDbItem();
            newItem.Project = Project;

            foreach (var attribute in Attributes)
            {
                var newAttribute = attribute.Definition.CreateAttribute(newItem);
                newAttribute.LoadValue(attribute.Value);
            }

            return newItem;
        }

        protected abstract string DbRelationName { get; }

        public bool LoadFromReader(NpgsqlDataReader reader, IEnumerable<DbAttributeDefinition> attributeDefinitions)
        {
            var result = true;
            foreach (var definition in attributeDefinitions)
            {
                // The &= operator does not short-circuit, so every definition still gets an
                // attribute after an earlier one fails to load, and the result is false if any one
                // failed.
                var newAttribute = definition.CreateAttribute(this);
                result &= newAttribute.LoadFromReader(reader);
            }

            return result;
        }

        public virtual bool Save()
        {

            // Items that are not editable return false before any command is created.
            if (!IsEditable)
            {
                return false;
            }

            string commandText;
            var cmd = Project.RawConnection.CreateCommand();
            var changed = false;
            var saveSuccess = true;
            List<DbAttribute> returningAttributes = null;
            var attributesToSetAsSaved = new List<DbAttribute>();
            var returnParameters = string.Empty;
            // Builds the INSERT. External attributes are left out. Returning attributes are only
            // added to the RETURNING list, and read-only value attributes are left out unless they
            // are ID or foreign-key ID columns.
            if (IsNew)
            {

                #region Create SQL Statement and parameters

                commandText = "INSERT INTO " + DbRelationName + " (";
                var attribValues = string.Empty;
                var isFirstAttrib = true;
                foreach (var attrib in dbattributes.Values)
                {
                    if (attrib.Definition is IDbExternalFromAttributeDefinition)
                    {
                        continue; // no insert of data of external attributes
                    }

                    if (attrib.Definition.IsReturningAttribute)
                    {
                        if (returnParameters.Length > 0)
                        {
                            returnParameters += ", ";
                        }

                        returnParameters += attrib.Definition.ReturningSelectPart;

                        if (returningAttributes == null)
                        {
                            returningAttributes = new List<DbAttribute>();
                        }

                        returningAttributes.Add(attrib);
                        continue;
                    }

                    var valueAttrib = attrib.Definition as DbValueAttributeDefinition;
                    if (valueAttrib == null)
                    {
                        continue;
                    }

                    if (valueAttrib.IsReadOnly && valueAttrib.AttributeType.UnitType != AttributeUnitType.ID && valueAttrib.AttributeType.UnitType != AttributeUnitType.ForeignKeyID)
                    {
                        continue;
                    }

                    if (!isFirstAttrib)
                    {
                        commandText += ", ";
                        attribValues += ", ";
                    }
                    else
                    {
                        isFirstAttrib = false;
                    }

                    // Column name, parameter placeholder and parameter are added together, so the
                    // column list and the VALUES list stay in the same order.
                    var paramAttrib = attrib.SqlParameter;

                    commandText += valueAttrib.DbAttribName;

                    attribValues += ":" + paramAttrib.ParameterName;
                    cmd.Parameters.Add(paramAttrib);
                    attributesToSetAsSaved.Add(attrib);
                }

                // With one plain column "name" and one returning attribute, this gives "INSERT
                // INTO rel (name) VALUES (:p) RETURNING ..." built from that attribute's
                // ReturningSelectPart.
                commandText += ") VALUES (" + attribValues + ")";

                if (returnParameters.Length > 0)
                {
                    commandText += " RETURNING " + returnParameters;
                }

                changed = true;
                #endregion

            }
            else
            {

                #region Create SQL Statement and parameters

                // Update and delete both match the row on every ID-typed value attribute, joined
                // with AND, for example " WHERE id=:p1 AND sub=:p2". The ID parameters are added
                // to the command before any SET parameters.
                var filterQuery = " WHERE ";
                var isFirstIdAttrib = false;
                foreach (var attribute in dbattributes.Values)
                {
                    var valueAttrib = attribute.Definition as DbValueAttributeDefinition;
                    if (valueAttrib == null)
                    {
                        continue;
                    }

                    var attributeUnitType = valueAttrib.AttributeType.UnitType;
                    if (attributeUnitType != AttributeUnitType.ID)
                    {
                        continue;
                    }

                    if (isFirstIdAttrib)
                    {
                        filterQuery += " AND ";
                    }

                    var paramAttrib = attribute.SqlParameter;

                    filterQuery += valueAttrib.DbAttribName + "=:" + paramAttrib.ParameterName;
                    cmd.Parameters.Add(paramAttrib);

                    isFirstIdAttrib = true;
                }

                // maybe an error, there is no filter created - want to update without filter
                if (!isFirstIdAttrib)
                {
                    throw new ApplicationException("No ID attributes found! Unable to du update/delete");
                }

                if (IsDeleted)
                {
                    commandText = "DELETE FROM " + DbRelationName + filterQuery;
                    changed = true;
                }
                else
                {

                    commandText = "UPDATE " + DbRelationName + " SET ";

                    #region update statement

                    // Despite the name, this turns true once the first changed column has been
                    // written, so it also tells whether the SET list is non-empty.
                    var isFirstAttrib = false;
                    foreach (var attrib in dbattributes.Values)
                    {
                        // Only changed, non-external value attributes go into SET, and only those
                        // are later marked as saved.
                        if (attrib.HasChanged && attrib.Definition is DbValueAttributeDefinition && !(attrib.Definition is IDbExternalFromAttributeDefinition))
                        {
                            var valueDefinition = (DbValueAttributeDefinition) attrib.Definition;

                            if (isFirstAttrib)
                            {
                                commandText += ", ";
                            }
                            else
                            {
                                isFirstAttrib = true;
                            }


                            var paramAttrib = attrib.SqlParameter;

                            commandText += valueDefinition.DbAttribName + "=:" + paramAttrib.ParameterName;
                            cmd.Parameters.Add(paramAttrib);

                            attributesToSetAsSaved.Add(attrib);
                        }

                        // Returning attributes are collected whether or not they changed, and they
                        // may also appear in SET.
                        if (attrib.Definition.IsReturningAttribute)
                        {
                            if (returnParameters.Length > 0)
                            {
                                returnParameters += ", ";
                            }

                            returnParameters += attrib.Definition.ReturningSelectPart;

                            if (returningAttributes == null)
                            {
                                returningAttributes = new List<DbAttribute>();
                            }

                            returningAttributes.Add(attrib);
                            continue;
                        }
                    }

                    #endregion

                    commandText += filterQuery;

                    if (returnParameters.Length > 0)
                    {
                        commandText += " RETURNING " + returnParameters;
                    }

                    // If no attribute changed, no UPDATE runs at all and the RETURNING list goes
                    // unused.
                    changed = isFirstAttrib;
                }


                #endregion

            }

            if (changed)
            {

                cmd.CommandText = commandText;

                if (returningAttributes != null)
                {
                    // A RETURNING statement is read as a single row. No row means failure, and
                    // each returning attribute then loads its value from that row.
                    using (var reader = cmd.ExecuteReader())
                    {
                        saveSuccess = reader.Read();
                        if (saveSuccess)
                        {
                            foreach (var dbAttribute in returningAttributes)
                            {
                                // The single & runs LoadFromReader for every returning attribute
                                // even after an earlier one has failed.
                                saveSuccess = dbAttribute.LoadFromReader(reader) & saveSuccess;
                            }
                        }
                    }
                }
                else
                {
                    var rowsEffected = cmd.ExecuteNonQuery();
                    // Without RETURNING, success needs exactly one affected row. Zero rows, or a
                    // key that matched several rows, counts as failure.
                    saveSuccess = (rowsEffected == 1);
                }


                if (saveSuccess && IsNew)
                {
                    IsNew = false;
                }

                // Only attributes that were actually written are marked as saved, and only after
                // success. A failed save leaves them changed.
                if (saveSuccess)
                {
                    foreach (var attribute in attributesToSetAsSaved)
                    {
                        attribute.SetValueIsSaved();
                    }
                }

            }

            // also save all external attribute items (not values) (has changed) - do this even if save failed as it should be conseuquent in case of success
            foreach (var extAttrib in dbattributes.Values.OfType<DbExternalAttribute>())
            {
                if (extAttrib.HasChanged)
                {
                    // Save() is called before the && test, so every changed external attribute is
                    // saved even when the main statement failed, and any failure makes the whole
                    // result false.
                    saveSuccess = extAttrib.Save() && saveSuccess;
                }
            }

            return saveSuccess;
        }

        public void DebugPrintAttribs()
        {
        }
        #endregion

    }
}
