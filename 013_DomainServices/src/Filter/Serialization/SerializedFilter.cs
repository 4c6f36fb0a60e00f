/*
 * Wraps a filter factory's serialized form together with the name of its entity type, and converts
 * it to and from XML. The root element carries a FilterType attribute and one Element child
 * holding a SerializedFilterGroup, whose own children nest further groups or levels. ToFactory
 * reverses the process by resolving the type name and rebuilding the factory tree.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Infrastructure.TypeDiscovery;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Filter.Serialization
{
    /// <summary>
    ///     Container for serialized filter and type.
    /// </summary>
    public class SerializedFilter : IXmlSerializable
    {
        public SerializedFilter(Type type, IFilterFactory factory)
        {
            FilterType = NameToTypeMapping.GetNameForType(type);
            Filter = factory.GetSerializedFilter();
        }

        private SerializedFilter()
        {
        }

        public string FilterType { get; set; }

        public ISerializedFilter Filter { get; set; }

        public static SerializedFilter FromString(string filter)
        {
            // Null or empty text yields an instance with FilterType and Filter unset, instead of a
            // parse error.
            if (string.IsNullOrEmpty(filter)) return new SerializedFilter();

            var serializer = new XmlSerializer(typeof (SerializedFilter));
            // DTDs are rejected, and no external resources are resolved while the stored text is
            // read.
            var settings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};

            // The string becomes UTF-16 bytes so the reader can parse it from a stream;
            // XmlSerializer then calls ReadXml on the new instance.
            using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(filter)))
            using (var xmlReader = XmlReader.Create(stream, settings))
                return serializer.Deserialize(xmlReader) as SerializedFilter;
        }

        public string ToXml()
        {
            using (var stream = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof (SerializedFilter));
                serializer.Serialize(stream, this);
                stream.Flush();
                // Rewinds so the reader starts at the serialized text rather than at the end of
                // the stream.
                stream.Position = 0;

                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        public override string ToString()
        {
            return ToXml();
        }

        /// <summary>
        ///     Returns the factory only.
        /// </summary>
        public IFilterFactory ToFactory(IItemPropertyMapperFactory mapperFactory)
        {
            // An unknown name makes GetTypeForName return null, which is reported here as a
            // SerializationException quoting the name.
            Type filterEntityType = NameToTypeMapping.GetTypeForName(FilterType);
            if (filterEntityType == null)
                throw new SerializationException("Invalid filter type provided: '" + FilterType + "'");

            return Filter.ToFactory(filterEntityType, mapperFactory);
        }


        public XmlSchema GetSchema()
        {
            return null;
        }


        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                FilterType = TargetTypeConverter.Convert(reader["FilterType"]);

                // The first Element below the root is always built as a SerializedFilterGroup; the
                // Read afterwards moves past it.
                if (reader.ReadToDescendant("Element"))
                {
                    Filter = new SerializedFilterGroup();
                    Filter.ReadXml(reader);

                    reader.Read();
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("FilterType", FilterType);

            // Matches ReadXml, which expects this one Element child under the root.
            writer.WriteStartElement("Element");
            Filter.WriteXml(writer);
            writer.WriteEndElement();
        }
    }
}
