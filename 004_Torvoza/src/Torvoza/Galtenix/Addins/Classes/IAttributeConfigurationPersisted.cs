using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Infrastructure.ORM;
using Domain;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// A stored mapping configuration with its elements, category limits and status flags.
    /// </summary>
    public interface IAttributeConfigurationPersisted : IAttributeConfigurationExtended, ICanMatchToItemWithCategory, IDbItem, IParametricItem, ICanBeDeleted
    {
        /// <summary>
        /// Database identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Name of the configuration
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Which category or sub category is the configuration applicable for, if empty it is applicable for all categories and sub categories
        /// </summary>
        IIdentifierCollection ApplicableTo { get; set; }

        /// <summary>
        /// Configuration elements
        /// </summary>
        IList<IAttributeConfigurationElementPersisted> Elements { get; }

        /// <summary>
        /// Is this the attribute used for comparing
        /// </summary>
        IAttributeConfigurationElementPersisted KeyAttributeDefinition { get; }

        /// <summary>
        /// Is this the attribute used for comparing
        /// </summary>
        DbAttributeDefinition GaltenixAttributeKeyDefinition { get; }

        /// <summary>
        /// All galtenix attributes that this configuration covers
        /// </summary>
        List<DbAttributeDefinition> AllGaltenixDbAttributes { get; }

        /// <summary>
        /// At most one saved configuration per type is meant to be the default, as the built-in one
        /// checks.
        /// </summary>
        bool IsDefault { get; set; }
        bool IsAvailableToUsers { get; set; }
        bool IsReadOnly { get; set; }

        bool IsValid { get; }
        string Type { get; }

        /// <summary>
        /// Tells whether there are unsaved edits.
        /// </summary>
        bool HasChanged { get; }

        bool HasApplicableToLimitation { get; }

        /// <summary>
        /// Attributes on either side that no element maps yet.
        /// </summary>
        List<IAttributeDescriptor> NotLinkedGaltenixElements { get; }
        List<IExternalAttributeDefinition> NotLinkedModelElements { get; }

        /// <summary>
        /// Collected messages from validating the elements.
        /// </summary>
        string ValidateErrorMsgs { get; }

        IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; set; }

        bool GetIsAvailableToCurrentUser(IUser currentUser);

        void ReBuild(IExternalAttributeManager manager);

        AttributeConfigurationElement CreateNewElement();

        AttributeConfigurationElement CreateNewElement(IAttributeDefinition forGaltenixAttribute);

        List<DbAttributeDefinition> GetDbAttributesWithKey(string[] attributeIds);

        /// <summary>
        /// Rebuilds the elements against the manager and validates them in one pass.
        /// </summary>
        void BuildAndValidateElements(IExternalAttributeManager manager);
    }
}
