using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;
using JetBrains.Annotations;

namespace Integration.Concepts
{
    /// <summary>
    /// A persisted mapping between an external attribute and a database attribute.
    /// </summary>
    public interface IAttributeConfigurationElementPersisted : IAttributeConfigurationElement, IDbItem, IHaveAttributes, IHaveValues
    {
        /// <summary>
        /// Does the external system create new attributes with new special attribute representation that supports galtenix property (limit resize, fire rating resize etc).
        /// If not the external attribute should not be presented as available for creation in ui!
        /// E.g. ifc export creates ECountValueAttributes which are Revit specific attributes and cannot be mapped to galtenix attributes.
        /// So do not display in Ui as "Create attribute on ifc file if needed" as this is impossible.
        /// </summary>
        bool ExternalSystemSupportsAttributeCreation { get; set; }
        /// <summary>
        /// Only selected elements take part in syncing.
        /// </summary>
        bool IsSelected { get; set; }
        [NotNull]
        string SyncDirection { get; }
        /// <summary>
        /// Callers pass one set shared across all elements so that duplicate names are detected.
        /// </summary>
        bool Validate([NotNull] HashSet<string> uniqueNames, out string errorMsg);

        /// <param name="galtenixKeyId">The galtenix attributes represent values. This represents the id of the value instance so that each element can assign has a value instance specific to its attribute from which to read and write values</param>
        void SetGaltenixAttributeDefinition([NotNull]IAttributeDefinition attributeDefinition, string label, [NotNull]Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute, string galtenixKeyId);
    }
}
