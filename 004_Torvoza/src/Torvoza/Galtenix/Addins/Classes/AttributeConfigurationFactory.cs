/*
 * Creates a configuration through the given builder, binds it to its categories and the Galtenix
 * attribute manager, names it from those categories and saves it at once.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Execution;
using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Addins.Classes
{
    [SingletonAttribute]
    public class AttributeConfigurationFactory : IAttributeConfigurationFactory
    {
        public IAttributeConfigurationPersisted CreateSaveAttributeConfiguration(IIdentifierCollection applicableTo, IAttributeConfigurationBuilder builder, IConfigurationAttributeDefinitionManager dbAttributeManager)
        {
            var inst = builder.CreateNewItem();

            inst.ApplicableTo = applicableTo;
            inst.GaltenixAttributeManager = dbAttributeManager;

            inst.SetValue("name", GenerateName(applicableTo));
            inst.Save();

            return inst;
        }

        private static string GenerateName(IEnumerable<IIdentifier> applicableTo)
        {
            // Example: ('Doors') and ('Walls', 'Inner') give "Doors, Walls - Inner"; an empty
            // collection gives an empty name.
            return string.Join(", ", applicableTo.Select(id => string.IsNullOrEmpty(id.PartTwo) ? id.PartOne : id.PartOne + " - " + id.PartTwo));
        }
    }
}
