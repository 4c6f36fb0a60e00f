using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    /// <summary>
    /// The model's rooms as the loading caches hold them, by the instances they contain and by the
    /// planned rooms they are linked to.
    /// </summary>
    public interface IModelledRoomsRepository
    {
        IEnumerable<IRelatedItem<ModelledRoomInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instanceIds);
        IEnumerable<IRelatedItem<ModelledRoomInfo, PlannedRoomId>> GetLinkedTo(IEnumerable<PlannedRoomId> plannedIds);
        ModelledRoomKey ResolveToKey(ModelledRoomId id);
    }
}
