/*
 * Maps room groups from the integration layer into RoomGroup rows. MapSpecific sends each group to
 * a MapFrom overload by its runtime type, and unknown kinds throw RoomGroupUnknownException. The
 * modelled side comes from the group's modelled room, or from its modelled space when that room is
 * empty. The planned side joins the distinct, non-empty planned rooms through BuildLabel. A side a
 * group kind lacks gets a localized placeholder. Only the linked-with-mismatch kind sets the
 * mismatch flag to true.
 */
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Grouping;
using Torvoza.Galtenix.Language;
using System.Linq;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class RoomGroupingMapper : GroupingMapper<RoomGroup>
    {
        public RoomGroupingMapper() : base(GroupBy.Room){ }

        /// <summary>
        /// The checks run in order and the first match wins. If one of these group types derives
        /// from another, the derived type must be tested first. LinkedWithMismatchRoomGroup is
        /// checked before LinkedRoomGroup for that reason.
        /// </summary>
        protected override RoomGroup MapSpecific(LinkedInstancesGroup group)
        {
            if (group is ModelledOnlyRoomGroup)
            {
                return this.MapFrom(group as ModelledOnlyRoomGroup);
            }
            else if (group is PlannedOnlyRoomGroup)
            {
                return this.MapFrom(group as PlannedOnlyRoomGroup);
            }
            else if (group is NotInRoomGroup)
            {
                return this.MapFrom(group as NotInRoomGroup);
            }
            else if (group is LinkedWithMismatchRoomGroup)
            {
                return this.MapFrom(group as LinkedWithMismatchRoomGroup);
            }
            else if (group is LinkedRoomGroup)
            {
                return this.MapFrom(group as LinkedRoomGroup);
            }
            else
            {
                throw new RoomGroupUnknownException("Cannot map the room group to a known type");
            }
        }

        /// <summary>
        /// The planned ID is empty and the planned label is a localized placeholder, but the
        /// planned quantity is still taken from the group. A non-zero planned count can therefore
        /// flag a quantity mismatch.
        /// </summary>
        private RoomGroup MapFrom(ModelledOnlyRoomGroup group)
        {
            var room = group.GetModelledRoom();
            if (!room.IsEmpty())
            {
                return new RoomGroup(
                       room.Id,
                       room.Description,
                       group.NumberOfModelledInstances,
                       string.Empty,
                       Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_IN_ROOM"),
                       group.QuantityFromPlannedOccurrences,
                       false)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
            }
            // This is reached only when the modelled room is empty, so the row shows the space's
            // ID and description instead.
            var space = group.GetModelledSpace();
            return new RoomGroup(
                       space.Id,
                       space.Description,
                       group.NumberOfModelledInstances,
                       string.Empty,
                       Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_IN_ROOM"),
                       group.QuantityFromPlannedOccurrences,
                       false)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
        }

        /// <summary>
        /// The modelled side gets an empty ID and a placeholder label, and no ModelledInstances are
        /// set. The modelled quantity still comes from the group, so the quantity comparison runs
        /// as usual.
        /// </summary>
        private RoomGroup MapFrom(PlannedOnlyRoomGroup group)
        {
            return new RoomGroup(
                      string.Empty,
                      Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_IN_SPACE"),
                       group.NumberOfModelledInstances,
                       this.BuildPlannedRoomId(group),
                       this.BuildPlannedRoomLabel(group),
                       group.QuantityFromPlannedOccurrences,
                       false);
        }

        /// <summary>
        /// Both sides get an empty ID and a placeholder label. The modelled instance IDs are still
        /// attached so the row can list them.
        /// </summary>
        private RoomGroup MapFrom(NotInRoomGroup group)
        {
            return new RoomGroup(
                             string.Empty,
                            Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_IN_SPACE"),
                             group.NumberOfModelledInstances,
                             string.Empty,
                            Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_IN_ROOM"),
                             group.QuantityFromPlannedOccurrences,
                             false)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
        }

        /// <summary>
        /// Built the same way as the linked case, except that true is passed as the mismatch flag.
        /// </summary>
        private RoomGroup MapFrom(LinkedWithMismatchRoomGroup group)
        {
            var room = group.GetModelledRoom();
            if (!room.IsEmpty())
            {
                return new RoomGroup(
                       room.Id,
                       room.Description,
                       group.NumberOfModelledInstances,
                       this.BuildPlannedRoomId(group),
                       this.BuildPlannedRoomLabel(group),
                       group.QuantityFromPlannedOccurrences,
                       true)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
            }
            var space = group.GetModelledSpace();
            return new RoomGroup(
                       space.Id,
                       space.Description,
                       group.NumberOfModelledInstances,
                       this.BuildPlannedRoomId(group),
                       this.BuildPlannedRoomLabel(group),
                       group.QuantityFromPlannedOccurrences,
                       true)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
        }

        /// <summary>
        /// Like the mismatch case, with the mismatch flag false. A quantity difference can still
        /// set IsQuantityMismatch.
        /// </summary>
        private RoomGroup MapFrom(LinkedRoomGroup group)
        {
            var room = group.GetModelledRoom();
            if (!room.IsEmpty())
            {
                return new RoomGroup(
                       room.Id,
                       room.Description,
                       group.NumberOfModelledInstances,
                       this.BuildPlannedRoomId(group),
                       this.BuildPlannedRoomLabel(group),
                       group.QuantityFromPlannedOccurrences,
                       false)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
            }
            var space = group.GetModelledSpace();
            return new RoomGroup(
                       space.Id,
                       space.Description,
                       group.NumberOfModelledInstances,
                       this.BuildPlannedRoomId(group),
                       this.BuildPlannedRoomLabel(group),
                       group.QuantityFromPlannedOccurrences,
                       false)
                   {
                       ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
                   };
        }

        /// <summary>
        /// The parameter is the integration-layer RoomGroup, named in full to tell it apart from
        /// this namespace's RoomGroup. Empty planned rooms are dropped and repeated descriptions
        /// collapse. For example, "Lab", "Lab", "Office" passes "Lab", "Office" to BuildLabel.
        /// </summary>
        private string BuildPlannedRoomLabel(Integration.Components.Grouping.RoomGroup group)
        {
            return BuildLabel(group.GetPlannedRooms()
                        .Where(p => !p.IsEmpty())
                        .Select(p => p.Description)
                        .Distinct());
        }

        /// <summary>
        /// IDs are deduplicated apart from the descriptions, so two planned rooms with different
        /// IDs but the same description give two IDs and one description.
        /// </summary>
        private string BuildPlannedRoomId(Integration.Components.Grouping.RoomGroup group)
        {
            return BuildLabel(group.GetPlannedRooms()
                        .Where(p => !p.IsEmpty())
                        .Select(p => p.Id.Value)
                        .Distinct());
        }
    }
}
