/*
 * Converts a library IFC configuration into the integration layer's source configuration. It
 * copies the name and turns each non-null configuration attribute into a source attribute with the
 * same name, data type, select statement, IFC object name and update flag.
 */
using System.Linq;
using Infrastructure.Extensions;
using Integration.IFC.Configuration;

namespace Torvoza.Galtenix.IfcConfiguration
{
    public class IfcSourceConfigurationFactory
    {
        public IfcSourceConfiguration MapFrom(Vo.Library.IfcConfiguration config)
        {
            config.ThrowIfNull(nameof(config));
            config.ConfigurationAttributes.ThrowIfNull(nameof(config.ConfigurationAttributes));
            // The projection is lazy. ToList below materializes it once, so the returned list does
            // not re-run the mapping on each enumeration.
            var configurationAttributes = config.ConfigurationAttributes.IgnoreNulls().Select(x => new IfcSourceConfigurationAttribute
            {
                AttributeName = x.AttributeName,
                DataType = x.DataType,
                Select = x.SelectStatement,
                IfcObjectName = x.IfcObjectName,
                CanUpdateDatabase = x.CanUpdateDatabase,
            });
            return new IfcSourceConfiguration
            {
                Name = config.Name,
                ConfigurationAttributes = configurationAttributes.ToList(),
            };
        }
    }
}
