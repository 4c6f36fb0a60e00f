/*
 * Contract for saving a linked article with its external item under an attribute configuration,
 * returning success.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public interface ILinkedArticleSaver
{
    public bool Save(Article galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration);
}
