/*
 * Base entity that writes itself to one database table with generated, parameterised SQL, using
 * its state flags to choose the statement. Save checks IsEditable, then calls Insert when IsNew,
 * Delete when IsDeleted, and Update otherwise; each builds its command from the Attributes
 * collection and passes it to ExecuteCommand. Update and Delete find the row through
 * BuildWhereClause, which matches on every ID-typed attribute. ExecuteCommand runs the command on
 * the Executer, loads any RETURNING columns back into their attributes, and marks the written
 * attributes as saved only on success. The other members give name-based access to the attributes
 * in Dbattributes and raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ORM
{
    public abstract class DbItem : DbParametricItem, INotifyPropertyChanged, IDbItem
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract bool IsEditable { get; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// A new instance counts as existing, so Save issues an UPDATE unless a caller sets IsNew
        /// to true. The default executer can be replaced through the Executer setter.
        /// </summary>
        protected DbItem()
        {
            IsNew = false;
            IsDeleted = false;
            Executer = new SqlExecuter(ErrorHandling.UI);
        }

        public ProjectBase Project { get; set; }

        public bool HasChanged
        {
            // True if any of the three states would make Save issue a statement. IsModified comes
            // from the base class.
            get { return IsNew || IsDeleted || IsModified; }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from non-DEBUG builds.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        private void VerifyPropertyName(string propertyName)
        {
            if (GetType().GetProperty(propertyName) == null)
            {
                throw new ArgumentException(@"Property not found", propertyName);
            }
        }

        /// <summary>
        /// Builds the column list and the placeholder list in step, so the nth column always pairs
        /// with the nth ":key" placeholder. Returning attributes are left out of the column list
        /// and are requested through RETURNING instead.
        /// </summary>
        private bool Insert(string dbRelationName)
        {
            var valsaved = new List<DbAttribute>();

            var attribnames = new StringBuilder();
            var valnames = new StringBuilder();

            var parameters = new Dictionary<string, object>();

            bool first = true;
            foreach (var attr in Attributes.Where(attr => attr.Definition is DbValueAttributeDefinition && !attr.Definition.IsReturningAttribute))
            {
            	var definition = attr.Definition as DbValueAttributeDefinition;

                // Read-only fields are not written, except ID and foreign-key ID fields, which still go
                // into the insert.
                if (((AttributeDefinition)attr.Definition).IsReadOnly && ((AttributeDefinition)attr.Definition).AttributeType.DataType != AttributeDataType.ID && ((AttributeDefinition)attr.Definition).AttributeType.DataType != AttributeDataType.ForeignKeyId)
                {
                    // Do not save!
                    continue;
                }

                // An attribute with a null Value is left out of the INSERT entirely, so its column
                // gets no value from this statement.
                if (attr.Value != null)
                {
                    var parameter = ParameterUtils.GetSqlParameter(attr.Value, definition);

                    // Columns flagged ReplaceEmptyWithNull whose converted value is null are also
                    // left out, rather than sent as an explicit null.
                    if (definition.ReplaceEmptyWithNull && parameter.Value == null)
                    {
                        // Skip this field since it is a nullable field
                        continue;
                    }

                    if (!first)
                    {
                        attribnames.Append(", ");
                        valnames.Append(", ");
                    }
                    first = false;
                    attribnames.Append(definition.DbAttribName);
                    valnames.AppendFormat(":{0}", parameter.Key);
                    // Dictionary.Add throws if two attributes produce the same parameter key.
                    parameters.Add(parameter.Key, parameter.Value);
                    valsaved.Add(attr);
                }
            }

            // For example, columns a and b give "INSERT INTO t (a, b) VALUES (:k1, :k2)", where
            // the keys come from ParameterUtils.
            var cmd = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", dbRelationName, attribnames, valnames);

            var returningAttributes = Attributes.Where(a => a.Definition.IsReturningAttribute).ToList();
            if (returningAttributes.Count > 0)
            {
                cmd += string.Format(" RETURNING {0}", string.Join(", ", returningAttributes.Select(a => a.Definition.ReturningSelectPart)));
            }

            return ExecuteCommand(cmd, Attributes, valsaved, parameters, returningAttributes);
        }

        /// <summary>
        /// The WHERE clause matches every ID attribute, and BuildWhereClause throws if there are
        /// none. Null is passed for the saved list, so no attribute is marked as saved after a
        /// delete.
        /// </summary>
        private bool Delete(string dbRelationName)
        {
            var parameters = new Dictionary<string, object>();
            var update = "DELETE FROM " + dbRelationName + " WHERE " + BuildWhereClause(Attributes, ref parameters);

            return ExecuteCommand(update, null, null, parameters, null);
        }

        private bool ExecuteCommand(string cmd, IEnumerable<DbAttribute> attributes, List<DbAttribute> attributesSaved, Dictionary<string, object> parameters, List<DbAttribute> returningAttributes)
        {
            bool result;

            // With RETURNING columns the statement must run as a query so that the returned row
            // can be read; otherwise it runs as a non-query.
            if (returningAttributes != null && returningAttributes.Count > 0)
            {
                var queryResult = Executer.ExecuteQuery(cmd, parameters);
                if (!queryResult.Success)
                {
                    return false;
                }

                // An empty result set counts as failure even if the query itself succeeded.
                result = queryResult.Success && !queryResult.EOF;
                if (result)
                {
                    foreach (var attr in returningAttributes)
                    {
                        var value = queryResult.FieldGetObjectByName(attr.Definition.SelectAs);
                        if (value == DBNull.Value)
                        {
                            value = null;
                        }
                        // The non-short-circuit & makes every returning attribute load even after
                        // an earlier one fails. For example, if the first LoadValue returns false
                        // and the second returns true, both values are loaded and result stays
                        // false.
                        result = attr.LoadValue(value) & result;
                    }
                }
            }
            else
            {
                result = Executer.ExecuteNonQuery(cmd, parameters);
            }

            // Attributes are marked as saved only after the whole command, including any loading
            // of returned values, has succeeded.
            if (result && attributesSaved != null)
            {
                attributesSaved.ForEach(a => a.SetValueIsSaved());
            }

            return result;
        }

        /// <summary>
        /// Writes only the attributes that have changed, and skips attributes whose definition
        /// implements IDbExternalFromAttributeDefinition.
        /// </summary>
        public bool Update(string dbRelationName)
        {
            var valsaved = new List<DbAttribute>();

            var parameters = new Dictionary<string, object>();

            var sb = new StringBuilder();
            
            sb.AppendFormat("UPDATE {0} SET ", dbRelationName);

            // Despite its name, this flag becomes true once the first column has been appended. It
            // then both adds the comma separators and records that there is something to update.
            var first = false;
            foreach (var attr in Attributes.Where(a => a.HasChanged).Where(a => a.Definition is DbValueAttributeDefinition && !(a.Definition is IDbExternalFromAttributeDefinition)))
            {
                var definition = attr.Definition as DbValueAttributeDefinition;

                if (first)
                {
                    sb.Append(", ");
                }
                else
                {
                    first = true;
                }

                var parameter = ParameterUtils.GetSqlParameter(attr.Value, definition);
                // For example, changed attributes a and b give "UPDATE t SET a = :k1, b = :k2"
                // before the WHERE clause is added.
                sb.AppendFormat("{0} = :{1}", definition.DbAttribName, parameter.Key);
                parameters.Add(parameter.Key, parameter.Value);
                valsaved.Add(attr);
            }

            if (first)
            {
                sb.Append(" WHERE ");
                // The WHERE parameters are added to the same dictionary as the SET parameters, so
                // their keys must not collide.
                sb.Append(BuildWhereClause(Attributes, ref parameters));

                var returningAttributes = Attributes.Where(a => a.Definition.IsReturningAttribute).ToList();
                if (returningAttributes.Count > 0)
                {
                    sb.AppendFormat(" RETURNING {0}", string.Join(", ", returningAttributes.Select(a => a.Definition.ReturningSelectPart)));
                }

                return ExecuteCommand(sb.ToString(), Attributes, valsaved, parameters, returningAttributes);
            }
            else
            {
                // When no attribute has changed, no statement is sent and the update is reported
                // as successful.
                return true;
            }
        }

        /// <summary>
        /// Joins an equality test for each ID-typed attribute with AND; for example, two ID
        /// attributes x and y give "x = :k1 AND y = :k2".
        /// </summary>
        private static string BuildWhereClause(IEnumerable<DbAttribute> attributes, ref Dictionary<string, object> parameters)
        {
            bool first = false;

            var sb = new StringBuilder();

            foreach (var attr in attributes.Where(a => a.Definition is DbValueAttributeDefinition && a.Definition.AttributeType.DataType == AttributeDataType.ID))
            {
                var definition = attr.Definition as DbValueAttributeDefinition;

                if (first)
                {
                    sb.Append(" AND ");
                }

                var parameter = ParameterUtils.GetSqlParameter(attr.Value, definition);
                sb.AppendFormat("{0} = :{1}", ((DbValueAttributeDefinition)attr.Definition).DbAttribName, parameter.Key);
                
                parameters.Add(parameter.Key, parameter.Value);

                first = true;
            }

            // With no ID attribute there is no way to target a single row, so the method throws
            // instead of returning an empty clause.
            if (!first)
            {
                throw new ApplicationException("No ID attributes found! Unable to du update/delete");
            }

            return sb.ToString();
        }

        protected abstract string DbRelationName { get; }
        /// <summary>
        /// Creates a TDbItem that shares this item's Project and recreates each attribute from its
        /// definition, loading the current value into it. IsDeleted is not copied.
        /// </summary>
        public virtual DbItem Clone<TDbItem>() where TDbItem : DbItem, new()
        {
            var item = new TDbItem();

            item.Project = Project;

            foreach (var attr in Attributes)
            {
                attr.Definition.CreateAttribute(item).LoadValue(attr.Value);
            }

            return item;
        }

        /// <summary>
        /// The getter is private, so only this class can run commands through the executer; other
        /// code can only replace it.
        /// </summary>
        public Infrastructure.Data.ISqlExecuter Executer { private get; set; }

        /// <summary>
        /// The state flags are checked in a fixed order: an item that is both new and deleted is
        /// inserted, not deleted. IsNew is cleared only when the insert succeeds. A non-editable
        /// item is never written and returns false.
        /// </summary>
        public virtual bool Save()
        {
            if (!IsEditable)
            {
                return false;
            }

            bool returnValue;

            if (IsNew)
            {
                returnValue = Insert(DbRelationName);

                if (returnValue)
                {
                    IsNew = false;
                }
            }
            else if (IsDeleted)
            {
                returnValue = Delete(DbRelationName);
            }
            else
            {
                returnValue = Update(DbRelationName);
            }

            if (GaltenixInfo.DebugBuild())
            {
                // In debug builds, this check throws if any attribute type has a public Save
                // method while this entity still uses DbItem's Save. It runs after the database
                // statement, so the exception comes after the write has already happened.
                if (Attributes.Any(a => a.GetType().GetMethod("Save") != null) && GetType().GetMethod("Save").DeclaringType == typeof(DbItem))
                {
                    throw new ApplicationException(string.Format("Object has attributes with save, but entity {0} does not. Problem? Override save to fix this.", this));
                }
            }

            return returnValue;
        }

        public DbAttribute GetAttribute(string nameId)
        {
            try
            {
                return Dbattributes[nameId];
            }
            catch (KeyNotFoundException ex)
            {
                // The exception message lists every available attribute key, and the original
                // KeyNotFoundException is kept as the inner exception.
                throw new ApplicationException(@"Attribute ""{0}"" was not found. Unable to get value. Available attributes are: ""{1}""".FormatWith(nameId, string.Join(@""", """, Dbattributes.Keys.Select(o => o.ToString(CultureInfo.InvariantCulture)).ToArray())), ex);
            }
        }

        public bool HasAttribute(string nameId)
        {
            return Dbattributes.ContainsKey(nameId);
        }

        public object GetValue(string nameId)
        {
            return GetAttribute(nameId).Value;
        }

        public void SetValue(string nameId, object value)
        {
            GetAttribute(nameId).Value = value;
        }

        public void LoadValue(string nameId, object value)
        {
            GetAttribute(nameId).LoadValue(value);
        }

        /// <summary>
        /// Unlike GetValue, a missing attribute does not throw; it returns a fixed marker string in
        /// place of a value.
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

        public bool TryGetAttribute(string nameId, out DbAttribute attribute)
        {
            return Dbattributes.TryGetValue(nameId, out attribute);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from making it null
            // between the check and the call.
            var handler = PropertyChanged;

            if (handler != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }
    }
}
