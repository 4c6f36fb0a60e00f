/*
 * Serializable form of a filter group: a list of child filters, each a nested group or a level,
 * plus a flag telling whether the group is an and-group. It is built from filter factories,
 * written to and read from XML recursively, and turned back into a CompositeDbFilterFactory with
 * the same flag, children included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Filter.Serialization
{
    public class SerializedFilterGroup : ISerializedFilter, IXmlSerializable
    {
        public SerializedFilterGroup()
        {
            Filters = new List<ISerializedFilter>();
        }

        public SerializedFilterGroup(IEnumerable<IFilterFactory> filters, bool isAndGroup)
        {
            IsAndGroup = isAndGroup;
            // Children whose factory returns no serialized filter are dropped, so the group can
            // hold fewer entries than it was given.
            Filters = filters.Select(x => x.GetSerializedFilter()).Where(x => x != null).ToList();
        }

        public IList<ISerializedFilter> Filters { get; set; }

        public bool IsAndGroup { get; set; }

        public IFilterFactory ToFactory(Type filterEntityType, IItemPropertyMapperFactory mapperFactory)
        {
            return new CompositeDbFilterFactory(
                Filters.Select(x => x.ToFactory(filterEntityType, mapperFactory)).ToList(), IsAndGroup);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Only an element marked Type="Group" is read. IsAndGroup parses the "True" or "False"
            // text that WriteXml writes through bool.ToString.
            if (reader.MoveToContent() == XmlNodeType.Element && reader["Type"] == "Group")
            {
                IsAndGroup = Convert.ToBoolean(reader["IsAndGroup"]);

                if (reader.ReadToDescendant("Element"))
                {
                    // Walks the sibling Element nodes. Each child reads its own subtree, the Read
                    // then moves on, and the closing tag of the group ends the loop. For example,
                    // a group holding two Level elements adds two entries to Filters.
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        ISerializedFilter subGroup = null;
                        if (reader["Type"] == "Group") subGroup = new SerializedFilterGroup();
                        if (reader["Type"] == "Level") subGroup = new SerializedFilterLevel();
                        subGroup.ReadXml(reader);

                        Filters.Add(subGroup);

                        reader.Read();
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Type", "Group");
            writer.WriteAttributeString("IsAndGroup", IsAndGroup.ToString());

            foreach (var filter in Filters)
            {
                writer.WriteStartElement("Element");
                filter.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
