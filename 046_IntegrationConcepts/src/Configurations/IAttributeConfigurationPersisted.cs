/*
 * The contract for an attribute configuration stored in the database. It extends the extended
 * configuration with an Id, category matching and parametric item access, and it redeclares Name
 * and ApplicableTo with setters. It adds flags for default, user availability, read-only state and
 * modification. Its methods rebuild or validate the configuration's elements against an external
 * attribute manager.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Syncing;

namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationPersisted : IAttributeConfigurationExtended, ICanMatchToItemWithCategory, IParametricItem, IParametricItemRead
    {
        int Id { get; }

        /// <summary>
        /// This is redeclared with a setter because IAttributeConfiguration exposes Name only as a
        /// getter.
        /// </summary>
        new string Name { get; set; }

        new IIdentifierCollection ApplicableTo { get; set; }

        new DbAttributeDefinition GaltenixAttributeKeyDefinition { get; }

        new List<DbAttributeDefinition> AllGaltenixDbAttributes { get; }

        bool IsDefault { get; set; }

        bool AvailableToUsers { get; set; }

        bool IsReadOnly { get; set; }

        bool IsModified { get; }

        bool HasApplicableToLimitation { get; }

        List<IExternalAttributeDefinition> NotLinkedModelElements { get; }

        IConfigurationAttributeDefinitionManager GaltenixConfigAttributeManager { get; set; }

        bool GetIsAvailableToCurrentUser(IUserPermission currentUser);

        void ReBuild(IExternalAttributeManager manager);

        void BuildAndValidateElements(IExternalAttributeManager manager);

        void SetGaltenixAttributeToNewElement(IAttributeDefinition attributeDefinition, IAttributeConfigurationElement element);
    }
}
