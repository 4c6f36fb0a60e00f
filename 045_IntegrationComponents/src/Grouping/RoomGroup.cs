/*
 * Base for the room group variants: it tags its occurrences with GroupBy.Room and answers room
 * questions by delegating to RoomGroupExtensions over the stored Instances. The constructor is
 * protected internal, so outside this assembly only subclasses can create one.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components.Grouping
{
    public class RoomGroup : LinkedInstancesGroup
    {
        protected internal RoomGroup(IEnumerable<LinkedInstanceOccurrence> instances) : base(GroupBy.Room, instances) { }

        public IModelledRoom GetModelledRoom()
        {
            return Instances.GetModelledRoom();
        }

        public IModelledSpace GetModelledSpace()
        {
            return Instances.GetModelledSpace();
        }

        public IEnumerable<IPlannedRoom> GetPlannedRooms()
        {
            // The extension already drops nulls; this also drops rooms that report IsEmpty, so the
            // result is empty whenever IsNotInPlannedRoom is true.
            return Instances.GetPlannedRooms().Where(pr => !pr.IsEmpty());
        }

        public bool IsInPlannedRoom()
        {
            return !Instances.IsNotInPlannedRoom();
        }

        public bool IsNotInPlannedRoom()
        {
            return Instances.IsNotInPlannedRoom();
        }

        public bool IsInModelledRoom()
        {
            return !Instances.IsNotInModelledRoom();
        }

        public bool IsNotInModelledRoom()
        {
            return Instances.IsNotInModelledRoom();
        }
    }
}
