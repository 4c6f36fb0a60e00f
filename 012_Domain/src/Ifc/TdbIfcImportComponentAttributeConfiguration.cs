/*
 * Holds one IFC import attribute rule of a component configuration: the IFC attribute name, the
 * GaltenixAttribute it maps to, and a Type string. TypeEnum converts that string to
 * ConfigurationAttributeType and back.
 */
using System;
using System.Diagnostics;
using Infrastructure.ORM;

namespace Domain.Ifc
{
    [DebuggerDisplay("TdbIfcImportComponentAttributeConfiguration: Id = {Id}, IfcAttribute = {IfcAttribute}, " +
                     "GaltenixAttribute = {GaltenixAttribute}")]
    public class TdbIfcImportComponentAttributeConfiguration : DbParametricItem
    {
        public int Id { get; set; }
        public TdbIfcImportComponentConfiguration ComponentConfiguration { get; set; }
        public string IfcAttribute { get; set; }
        public string GaltenixAttribute { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The getter reads only the exact lower-case strings instance and type. Any other text,
        /// including null or Instance, yields Unknown.
        /// </summary>
        public ConfigurationAttributeType TypeEnum
        {
            get
            {
                switch (Type)
                {
                    case "instance":
                        return ConfigurationAttributeType.Instance;
                    case "type":
                        return ConfigurationAttributeType.Type;
                    default:
                        return ConfigurationAttributeType.Unknown;
                }
            }

            // The setter accepts only Instance and Type and throws ArgumentOutOfRangeException for
            // Unknown, so a value read as Unknown cannot be written back through TypeEnum.
            set
            {
                switch (value)
                {
                    case ConfigurationAttributeType.Instance:
                        Type = "instance";
                        break;
                    case ConfigurationAttributeType.Type:
                        Type = "type";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }
    }
}
