/*
 * Stores one filter level (entity type, attribute StringId, operator index and value) as plain
 * strings, and turns it back into a DbFilterFactory. The four-argument constructor reduces live
 * objects to ids and text. ReadXml and WriteXml move those strings through XML attributes.
 * ToFactory resolves the id through the entity's property mapper, picks an operator and parses the
 * text back into a typed value. StringToIntConverter parses the comma-separated id lists used for
 * relation values.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Filter.Serialization
{
    public class SerializedFilterLevel : ISerializedFilter, IXmlSerializable
    {
        /// <summary>
        /// Set only when a Date or Time value is serialized through the four-argument constructor;
        /// instances filled by ReadXml keep it null, so WriteXml then omits ReadableValue.
        /// </summary>
        private string readableValue;

        public SerializedFilterLevel()
        {
        }

        /// <summary>
        /// Keeps only the attribute's StringId and the operator's index, not the objects. The value
        /// is stored as text only when the operator needs one, so an operator whose RequireValue is
        /// false gives Value null whatever value is passed.
        /// </summary>
        public SerializedFilterLevel(Type entityType, IAttributeDefinition attribute, FilterOperator filterOperator, object value)
        {
            this.EntityType = entityType;
            this.AttributeStringId = attribute.StringId;
            this.OperatorFactoryIndex = filterOperator.Index;
            this.Value = filterOperator.RequireValue ? this.SerializeValue(attribute.AttributeType.DataType, value) : null;
        }

        /// <summary>
        /// May stay null after ReadXml when the EntityType attribute is missing or empty; ToFactory
        /// fills it in then.
        /// </summary>
        public Type EntityType { get; private set; }
        public string AttributeStringId { get; set; }
        public OperatorIndex OperatorFactoryIndex { get; set; }
        public string Value { get; set; }

        public IFilterFactory ToFactory(Type filterEntityType, IItemPropertyMapperFactory mapperFactory)
        {
            // Only fills a missing type; once set, later calls with a different filterEntityType
            // keep the first one.
            if (this.EntityType == null)
            {
                this.EntityType = filterEntityType;
            }

            var mapper = mapperFactory.Get(this.EntityType);

            AttributeDefinition columnDef;
            // The id is looked up both as a possibly nested property and as a relation; both
            // lookups can succeed for the same id.
            if (!mapper.TryGetPropertyRecursiveById(this.AttributeStringId, out columnDef))
            {
                columnDef = null;
            }

            AttributeDefinition relationDef;
            if (!mapper.TryGetRelationPropertyById(this.AttributeStringId, out relationDef))
            {
                relationDef = null;
            }

            // Only an id unknown to both lookups is rejected.
            if (columnDef == null && relationDef == null)
            {
                throw new SerializationException(string.Format("Column with StringId {0} was not found", this.AttributeStringId));
            }

            var attributeDefinitionToUse = DetermineAttributeDefinitionToUse(relationDef, columnDef);

            // A stored index the resolved attribute no longer offers falls back to its first
            // operator; First throws InvalidOperationException if it offers none.
            var conditionMaker = FilterOperator.For(attributeDefinitionToUse).FirstOrDefault(x => x.Index == this.OperatorFactoryIndex);

            if (conditionMaker == null)
            {
                conditionMaker = FilterOperator.For(attributeDefinitionToUse).First();
            }

            // The value is parsed using the resolved definition's type, not the data type it was
            // written with.
            var value = DeserializeValue(attributeDefinitionToUse.AttributeType, this.Value);
            return new DbFilterFactory(this.EntityType, attributeDefinitionToUse, conditionMaker, value);
        }

        /// <summary>
        /// Prefers whichever definition implements IRefreshValueOptions, checking the property
        /// first. Otherwise the relation wins over the property. For example, a relation match and
        /// a plain property match give the relation, unless the property implements
        /// IRefreshValueOptions.
        /// </summary>
        private static AttributeDefinition DetermineAttributeDefinitionToUse(AttributeDefinition targetRelationDefinition, AttributeDefinition targetPropertyDefinition)
        {
            if (targetPropertyDefinition is IRefreshValueOptions)
            {
                return targetPropertyDefinition;
            }

            if (targetRelationDefinition is IRefreshValueOptions)
            {
                return targetRelationDefinition;
            }

            return targetRelationDefinition ?? targetPropertyDefinition;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Acts only when the current element carries Type="Level"; any other element leaves
            // this instance unchanged.
            if (reader.MoveToContent() == XmlNodeType.Element && reader["Type"] == "Level")
            {
                string entityType = reader["EntityType"];
                if (!string.IsNullOrEmpty(entityType))
                {
                    this.EntityType = NameToTypeMapping.GetTypeForName(entityType);
                }

                this.AttributeStringId = reader["AttributeStringId"];
                string filterOperator = reader["ConditionFactoryIndex"];
                // A missing attribute keeps the default index; non-numeric text throws
                // FormatException from Convert.ToInt32.
                if (filterOperator != null) this.OperatorFactoryIndex = (OperatorIndex)Convert.ToInt32(filterOperator);
                this.Value = reader["Value"];
            }
        }

        /// <summary>
        /// Writes the same attribute names ReadXml reads. EntityType goes out as the short type
        /// Name and is mapped back by NameToTypeMapping.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Type", "Level");
            writer.WriteAttributeString("EntityType", this.EntityType.Name);
            writer.WriteAttributeString("AttributeStringId", this.AttributeStringId);
            writer.WriteAttributeString("ConditionFactoryIndex", ((int)this.OperatorFactoryIndex).ToString());
            writer.WriteAttributeString("Value", this.Value);
            if (this.readableValue != null)
            {
                writer.WriteAttributeString("ReadableValue", this.readableValue);
            }
        }

        /// <summary>
        /// Reverses SerializeValue for each data type. Reference values stay as text, relation
        /// lists become ints, numbers become doubles and ticks become DateTime.
        /// </summary>
        private object DeserializeValue(AttributeType attributeType, string value)
        {
            switch (attributeType.DataType)
            {
                case AttributeDataType.Reference:
                case AttributeDataType.Relation:
                    {
                        if (attributeType.DataType == AttributeDataType.Relation)
                        {
                            // Collection storage always yields a sequence: "3,5" gives [3,5] and
                            // "7" gives [7]. Scalar storage gives an int for a single id, so "7"
                            // gives 7.
                            return attributeType.StorageType == AttributeStorageType.Collection ? StringToIntConverter.ToEnumerableInt(value) : StringToIntConverter.ToEnumerableOrInt(value);
                        }

                        return value;
                    }

                case AttributeDataType.Double:
                case AttributeDataType.Price:
                    if (string.IsNullOrEmpty(value))
                    {
                        // An empty stored number reads back as 0.0, not null.
                        return 0.0;
                    }

                    // SerializeValue writes numbers with the invariant culture; values saved
                    // earlier with another culture fall back to the current culture.
                    double number;
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return number;
                    }

                    return double.Parse(value);

                case AttributeDataType.Date:
                case AttributeDataType.Time:
                    if (string.IsNullOrEmpty(value))
                    {
                        // An empty stored date reads back as null.
                        return null;
                    }

                    long ticks;
                    if (long.TryParse(value, out ticks))
                    {
                        // The Ticks string written by SerializeValue gives back the same instant,
                        // with DateTimeKind.Unspecified.
                        return new DateTime(ticks);
                    }

                    return DateTime.Now;

                default:
                    return value;
            }
        }

        /// <summary>
        /// Turns a typed value into the text stored in Value. Null becomes an empty string for
        /// every data type.
        /// </summary>
        private string SerializeValue(AttributeDataType dataType, object value)
        {
            switch (dataType)
            {
                case AttributeDataType.Date:
                case AttributeDataType.Time:
                    {
                        if (value == null)
                        {
                            return string.Empty;
                        }

                        // Any non-DateTime value throws InvalidCastException here.
                        var dateTime = (DateTime)value;
                        // Side effect: records a yyyy-MM-dd copy for WriteXml's ReadableValue
                        // attribute.
                        this.readableValue = this.ToTimestamp(dateTime);
                        return dateTime.Ticks.ToString();
                    }

                default:
                    if (value == null)
                    {
                        return string.Empty;
                    }

                    // Relation id lists join with commas, for example [3,5] gives "3,5", which
                    // StringToIntConverter splits again.
                    var relationValue = value as IEnumerable<int>;
                    if (relationValue != null)
                    {
                        return string.Join(",", relationValue.Cast<object>());
                    }

                    if (dataType == AttributeDataType.Double || dataType == AttributeDataType.Price)
                    {
                        // 1.5 becomes "1.5" even under a culture that uses a decimal comma.
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    }

                    return value.ToString();
            }
        }

        /// <summary>
        /// Keeps only the date part; it feeds the informational ReadableValue only, never Value.
        /// </summary>
        private string ToTimestamp(DateTime value)
        {
            return value.ToString("yyyy-MM-dd");
        }
    }

    public static class StringToIntConverter
    {
        /// <summary>
        /// Always yields a sequence or null. "" gives [0], "4" gives [4], "3,5" gives [3,5], and
        /// "abc" gives null.
        /// </summary>
        public static IEnumerable<int> ToEnumerableInt(string value)
        {
            var parsed = ToEnumerableOrInt(value);
            if (parsed is int)
            {
                return new[] { (int)parsed };
            }

            return parsed as IEnumerable<int>;
        }

        /// <summary>
        /// Returns an int for a single id, a List&lt;int&gt; for a comma list, and null when any
        /// part fails to parse.
        /// </summary>
        public static object ToEnumerableOrInt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Empty or null input maps to 0 rather than to an empty list.
                return 0;
            }

            if (value.Contains(","))
            {
                try
                {
                    // int.Parse accepts spaces around each item, so "3, 5" parses. An empty item,
                    // as in "3,,5", throws FormatException, and the catch turns that into null.
                    return value.Split(',').Select(item => int.Parse(item)).ToList();
                }
                catch (FormatException)
                {
                    return null;
                }
            }

            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }

            return null;
        }
    }
}
