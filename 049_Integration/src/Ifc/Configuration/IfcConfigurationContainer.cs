/*
 * Builds an IfcConfiguration from a flat source configuration for one IFC object kind chosen by a
 * subclass. A subclass supplies the object name, a map from lowercased attribute names to database
 * definitions, and the key rule. Configuration filters the source attributes by object name and
 * map membership, then turns each into a ConfigurationElement with a direction and an
 * EdmExternalAttributeDefinition built from its select and data type. The result is rebuilt on
 * every read of Configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.IFC.EDM;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Configuration
{
    public abstract class IfcConfigurationContainer<TItem> where TItem : DbParametricItem, new()
    {
        private readonly IfcSourceConfiguration configuration;
        private readonly IDbAttributeManager dbAttributeManager;

        protected IfcConfigurationContainer(IfcSourceConfiguration configuration, IDbAttributeManager dbAttributeManager, ItemPropertyMapper<TItem> mapper)
        {
            Mapper = mapper;
            this.configuration = configuration;
            this.dbAttributeManager = dbAttributeManager;
        }

        protected abstract string ConfigurationElementName { get; }
      
        protected abstract Dictionary<string, IAttributeDefinition> GaltenixAttributesMap { get; }
      
        public IfcConfiguration Configuration
        {
            get
            {
                // A new instance with a new element list each time; an attribute survives only if
                // its object name matches ConfigurationElementName and its name, ignoring case, is
                // a map key.
                var config = new IfcConfiguration(Mapper, dbAttributeManager)
                {
                    Name = configuration.Name,
                    Elements = RelevantAttributes
                        .Where(x => GaltenixAttributesMap
                            .Keys
                            .Select(k => k.ToLower())
                            .Contains(x.AttributeName.ToLower()))
                        .Select(BuildConfigurationElement)
                        .ToList()
                };
                return config;
            }
        }

        protected ItemPropertyMapper<TItem> Mapper { get; }

        private IEnumerable<IfcSourceConfigurationAttribute> RelevantAttributes
        {
            get
            {
                // Object names are compared ignoring case, so 'IfcSpace' and 'IFCSPACE' select the
                // same attributes.
                return configuration.ConfigurationAttributes.Where(x => string.Equals(x.IfcObjectName, ConfigurationElementName, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        protected ConfigurationElement BuildConfigurationElement(IfcSourceConfigurationAttribute x)
        {
            return new ConfigurationElement
            {
                Direction = DecideDirection(x),

                GaltenixAttributeDefinition = GaltenixAttributesMap[x.AttributeName.ToLower()],
                ExternalAttributeDefinition = new EdmExternalAttributeDefinition(x.AttributeName.ToLower())
                {
                    DataType = x.DataType,
                    Select = x.Select,
                }
            };
        }

        protected AttributeConfigurationElementDirection DecideDirection(IfcSourceConfigurationAttribute x)
        {
            // The key rule is checked first, so a key attribute stays Key even when
            // CanUpdateDatabase is true; otherwise true gives ToGaltenix and false gives
            // ToExternalApplication.
            if (IsKeyAttribute(x))
            {
                return AttributeConfigurationElementDirection.Key;
            }

            return x.CanUpdateDatabase ? AttributeConfigurationElementDirection.ToGaltenix : AttributeConfigurationElementDirection.ToExternalApplication;
        }

        protected abstract bool IsKeyAttribute(IfcSourceConfigurationAttribute x);
    }

    public class IfcSourceConfiguration
    {
        public string Name { get; set; }
        public IEnumerable<IfcSourceConfigurationAttribute> ConfigurationAttributes { get; set; }
    }

    public class IfcSourceConfigurationAttribute
    {
        public string AttributeName { get; set; }
        public string IfcObjectName { get; set; }
        public string Select { get; set; }
        public string DataType { get; set; }
        public bool CanUpdateDatabase { get; set; }
    }
}
