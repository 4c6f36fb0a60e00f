/*
 * Hides the key and attribute definitions of the base interface with DbAttributeDefinition
 * versions. It adds a type, the identifiers the configuration applies to, and a validity flag with
 * its error messages.
 */
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Syncing;
using System.Collections.Generic;

namespace Integration.Concepts
{
    public interface IAttributeConfigurationExtended : IAttributeConfiguration
    {
        new DbAttributeDefinition GaltenixAttributeKeyDefinition { get; }

        new IEnumerable<DbAttributeDefinition> AllGaltenixDbAttributes { get; }

        string Type { get; }

        IIdentifierCollection ApplicableTo { get; }

        bool IsValid { get; }

        string ValidateErrorMsgs { get; }
    }
}
