/*
 * Contract for saving a linked room with its external item under an attribute configuration,
 * returning success.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public interface ILinkedRoomSaver
{
    public bool Save(Room galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration);
}
