/*
 * Contract for saving a linked occurrence with its external item under an attribute configuration;
 * returns whether saving succeeded.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public interface ILinkedOccurrenceSaver
{
    public bool Save(Occurrence galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration);
}
