/*
 * Turns an Excel export data source into a Power Query M script, or into the REST API URL that
 * script fetches. A column set built for the source's TargetType parses the serialized Columns
 * string, and its ExcelColumn entries yield the attribute descriptors. These descriptors drive the
 * URL's $select list, the record fields to expand, the resulting column labels and the type
 * conversions. The base URL joins the database preference "api-url" with an endpoint chosen by
 * target type, and GetApiUsername returns a separate name string built from project and user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Preferences;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Integration.Office.ExcelExport
{
    /// <summary>
    /// Converts a data source to a corrensponding power query.
    /// </summary>
    public class DataSourceToPowerQuery
    {
        private readonly IDbPreferenceService preferences;
        private readonly ISerializedColumnsFactory serializedColumnsFactory;
        private readonly IUserIdentity user;
        private readonly IProject project;

        public DataSourceToPowerQuery(IDbPreferenceService preferences, ISerializedColumnsFactory serializedColumnsFactory, IUserIdentity user, IProject project)
        {
            this.preferences = preferences;
            this.serializedColumnsFactory = serializedColumnsFactory;
            this.user = user;
            this.project = project;
        }

        /// <summary>
        /// Joins three parts with slashes; for example, database "Main", project id 7 and user "u1"
        /// give "Main/7/u1".
        /// </summary>
        public string GetApiUsername()
        {
            return this.project.DatabaseName + "/" + this.project.Id + "/" + this.user.UserName;
        }

        /// <summary>
        /// Only ExcelColumn entries of the deserialized set are kept, so other column kinds never
        /// reach the $select list.
        /// </summary>
        public string GetApiUrl(ExcelExportDataSource source)
        {
            var type = source.TargetType;
            var columns = this.serializedColumnsFactory.Create(type);
            var columnSet = columns.FromString(source.Columns);
            var attributeDescriptors = columnSet?.OfType<ExcelColumn>().Select(c => c.AttributeDescriptor);
            return GetApiUrl(type, attributeDescriptors);
        }

        public string ToPowerQuery(Domain.ExcelExportDataSource source)
        {
            var type = source.TargetType;
            var columns = this.serializedColumnsFactory.Create(type);
            var attributeDescriptors = columns.FromString(source.Columns).OfType<ExcelColumn>().Select(c => c.AttributeDescriptor);
            return ToPowerQuery(type, attributeDescriptors);
        }

        /// <summary>
        /// The lazy descriptor sequence is enumerated four times (URL, field ids, labels, types),
        /// so it must yield the same items in the same order each time. The expand step pairs the
        /// i-th PublicId with the i-th ExtendedLabel, and the type step then names columns by those
        /// labels.
        /// </summary>
        public string ToPowerQuery(Type targetType, IEnumerable<IAttributeDescriptor> attributeDescriptors)
        {
            var baseUrl = this.GetApiUrl(targetType, attributeDescriptors);
            var expand = string.Join(",", attributeDescriptors.Select(f => "\"" + f.PublicId + "\""));
            var expandNames = string.Join(",", attributeDescriptors.Select(f => "\"" + f.ExtendedLabel + "\""));
            var types = string.Join(",", this.TransformTypes(attributeDescriptors));
            var sb = new StringBuilder();
            sb.AppendLine("let");
            // Table.FromList needs the response to be a JSON list; each element becomes one row in
            // a single column named Column1, which the expand step then opens.
            sb.AppendLine("	Source = Json.Document(Web.Contents(\"" + baseUrl + "\")),");
            sb.AppendLine("	#\"to table\" = Table.FromList(Source, Splitter.SplitByNothing(), null, null, ExtraValues.Error),");
            sb.AppendLine("	#\"expand\" = Table.ExpandRecordColumn(#\"to table\", \"Column1\", {" + expand + "}, {" + expandNames + "}),");
            sb.AppendLine("	#\"change type\" = Table.TransformColumnTypes(expand,{" + types + "})");
            sb.AppendLine("in");
            sb.AppendLine("	#\"change type\"");
            return sb.ToString();
        }

        /// <summary>
        /// For Room with descriptors whose PublicIds are a and b, this builds
        /// "{api-url}/api/rooms?$select=a,b"; an empty descriptor list leaves nothing after
        /// "?$select=".
        /// </summary>
        public string GetApiUrl(Type targetType, IEnumerable<IAttributeDescriptor> attributeDescriptors)
        {
            var url = $"{this.GetBaseUrl(targetType)}";
            var ids = string.Join(",", attributeDescriptors.Select(c => c.PublicId));
            return url + $"?$select={ids}";
        }

        /// <summary>
        /// Yields one M pair per descriptor in input order; for example, a Money attribute labelled
        /// Cost gives {"Cost",Currency.Type}. ToPowerQuery joins the pairs with commas inside the
        /// TransformColumnTypes list.
        /// </summary>
        private IEnumerable<string> TransformTypes(IEnumerable<IAttributeDescriptor> attributeDescriptors)
        {
            const string textType = "Text.Type";
            const string intType = "Int64.Type";
            const string decimalType = "Decimal.Type";
            const string currencyType = "Currency.Type";
            const string logicalType = "Logical.Type";
            const string dateType = "DateTime.Type";

            var output = new List<string>();
            foreach (var ad in attributeDescriptors)
            {
                string powerQueryType;
                switch (ad.Attribute.AttributeType.DataType)
                {
                    case AttributeDataType.Text:
                    case AttributeDataType.Markup:
                        powerQueryType = textType;
                        break;
                    case AttributeDataType.Integer:
                    case AttributeDataType.Choice:
                        // Integer and Choice attributes are typed Int64 only when stored as Int;
                        // any other storage makes them text.
                        powerQueryType = ad.Attribute.AttributeType.StorageType == AttributeStorageType.Int ? intType : textType;
                        break;
                    case AttributeDataType.Decimal:
                    case AttributeDataType.Measurement:
                    case AttributeDataType.Angle:
                        powerQueryType = decimalType;
                        break;
                    case AttributeDataType.Money:
                        powerQueryType = currencyType;
                        break;
                    case AttributeDataType.Boolean:
                        powerQueryType = logicalType;
                        break;
                    case AttributeDataType.Date:
                    case AttributeDataType.Time:
                        powerQueryType = dateType;
                        break;
                    case AttributeDataType.Item:
                        powerQueryType = textType;
                        break;
                    // Any data type not listed above throws, which aborts the whole query build.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Doubled braces are literal braces in the interpolated string, so this produces
                // text such as {"Label",Int64.Type}.
                var conversion = $"{{\"{ ad.ExtendedLabel }\",{powerQueryType}}}";
                output.Add(conversion);
            }

            return output;
        }

        /// <summary>
        /// Maps exactly seven domain types to endpoints. The checks compare exact types, so any
        /// other type, a subclass of one of these included, throws NotImplementedException.
        /// </summary>
        private string GetBaseUrl(Type targetType)
        {
            var apiUrl = this.preferences.GetDatabasePreference("api-url", null);
            string endpoint;
            if (targetType == typeof(Room)) endpoint = "rooms";
            else if (targetType == typeof(RoomTemplate)) endpoint = "roomtemplates";
            else if (targetType == typeof(Article)) endpoint = "items";
            else if (targetType == typeof(ArticleLogEntry)) endpoint = "items/logs";
            else if (targetType == typeof(Occurrence)) endpoint = "occurrences";
            else if (targetType == typeof(Product)) endpoint = "products";
            else if (targetType == typeof(User)) endpoint = "users";
            else throw new NotImplementedException("This data type is not implemented");

            // The preference value is used as-is, so a trailing slash in it yields a double slash
            // before "api".
            return $"{apiUrl}/api/{endpoint}";
        }
    }
}
