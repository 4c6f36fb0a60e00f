/*
 * Turns occurrence-level linked instance groups into OccurrenceGroup rows. MapSpecific chooses a
 * MapFrom overload by runtime type. The modelled side's id and label join the distinct, non-empty
 * ids and descriptions of the group's instances. Every overload except the planned-only one also
 * adds one child row per modelled instance. None of them sets SupportsImages, so the preview
 * column shows these rows without an image.
 */
using System.Linq;
using Integration.Components.Grouping;
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class OccurrenceGroupingMapper : GroupingMapper<OccurrenceGroup>
    {
        public OccurrenceGroupingMapper()
            : base(GroupBy.Occurrence)
        { }

        /// <summary>
        /// Order matters: the article-mismatch cast is tried before the plain linked one, so a
        /// group that matches both gets IsMismatch set. Types that match no cast throw
        /// OccurrenceGroupUnknownException.
        /// </summary>
        protected override OccurrenceGroup MapSpecific(LinkedInstancesGroup group)
        {
            var modelledOnlyOccurrenceGroup = group as ModelledOnlyOccurrenceGroup;
            if (modelledOnlyOccurrenceGroup != null)
            {
                return MapFrom(modelledOnlyOccurrenceGroup);
            }

            var plannedOnlyOccurrenceGroup = group as PlannedOnlyOccurrenceGroup;
            if (plannedOnlyOccurrenceGroup != null)
            {
                return MapFrom(plannedOnlyOccurrenceGroup);
            }

            var linkedWithArticleMismatchOccurrenceGroup = group as LinkedWithArticleMismatchOccurrenceGroup;
            if (linkedWithArticleMismatchOccurrenceGroup != null)
            {
                return MapFrom(linkedWithArticleMismatchOccurrenceGroup);
            }

            var linkedOccurrenceGroup = group as LinkedOccurrenceGroup;
            if (linkedOccurrenceGroup != null)
            {
                return MapFrom(linkedOccurrenceGroup);
            }

            throw new OccurrenceGroupUnknownException("Cannot map the room group to a known type");
        }

        /// <summary>
        /// Planned id and description stay empty, while the planned quantity is still taken from
        /// the group.
        /// </summary>
        private OccurrenceGroup MapFrom(ModelledOnlyOccurrenceGroup group)
        {
            var result = new OccurrenceGroup(BuildModelledInstancesId(group),
                BuildModelledInstanceLabel(group),
                group.NumberOfModelledInstances,
                string.Empty,
                string.Empty,
                group.QuantityFromPlannedOccurrences)
            {
                ModelledInstances = group.GetModelledInstances().Select(i=>i.Id)
            };

            // Each instance becomes a NotLinkedInstance row, which the Galtenix column shows with
            // the instance-level template. ToArray materialises the rows now.
            result.Add(group.GetModelledInstances().Select(i=>new NotLinkedInstance(i.Id, i.Description)).ToArray());
            return result;
        }

        /// <summary>
        /// Planned-only occurrences get no child rows and keep the empty ModelledInstances list
        /// from Group.
        /// </summary>
        private OccurrenceGroup MapFrom(PlannedOnlyOccurrenceGroup group)
        {
            return new OccurrenceGroup(string.Empty, string.Empty, group.NumberOfModelledInstances, group.GetOccurrenceId(), BuildPlannedOccurrenceLabel(group), group.QuantityFromPlannedOccurrences);
        }

        /// <summary>
        /// Passing true makes the row carry IsMismatch alongside any quantity mismatch.
        /// </summary>
        private OccurrenceGroup MapFrom(LinkedWithArticleMismatchOccurrenceGroup group)
        {
            var result = new OccurrenceGroup(BuildModelledInstancesId(group), BuildModelledInstanceLabel(group), group.NumberOfModelledInstances, group.GetOccurrenceId(), BuildPlannedOccurrenceLabel(group), group.QuantityFromPlannedOccurrences, true)
            {
                ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
            };
            // Linked instances become LinkedInstance rows, which the Galtenix column hides and the
            // Revit column shows without a count.
            result.Add(group.GetModelledInstances().Select(i => new LinkedInstance(i.Id, i.Description)).ToArray());
            return result;
        }

        /// <summary>
        /// Same as the mismatch overload, but IsMismatch is left false.
        /// </summary>
        private OccurrenceGroup MapFrom(LinkedOccurrenceGroup group)
        {
            var result = new OccurrenceGroup(BuildModelledInstancesId(group), BuildModelledInstanceLabel(group), group.NumberOfModelledInstances, group.GetOccurrenceId(), BuildPlannedOccurrenceLabel(group), group.QuantityFromPlannedOccurrences)
            {
                ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
            };
            // Each modelled instance becomes one LinkedInstance child row, built once here.
            result.Add(group.GetModelledInstances().Select(i => new LinkedInstance(i.Id, i.Description)).ToArray());
            return result;
        }

        /// <summary>
        /// Empty planned occurrences and repeated descriptions are skipped; if every description is
        /// blank the label is empty.
        /// </summary>
        private string BuildPlannedOccurrenceLabel(Integration.Components.Grouping.OccurrenceGroup group)
        {
            return BuildLabel(group.GetPlannedOccurrences().Where(p => !p.IsEmpty()).Select(p => p.Description).Distinct());
        }

        /// <summary>
        /// Applies the same filtering as the id builder below, but to descriptions.
        /// </summary>
        private string BuildModelledInstanceLabel(Integration.Components.Grouping.OccurrenceGroup group)
        {
            return BuildLabel(group.GetModelledInstances().Where(p => !p.IsEmpty()).Select(p => p.Description).Distinct());
        }

        /// <summary>
        /// For example, instances with ids 101, 101 and 205 give two distinct ids to join; empty
        /// instances are left out.
        /// </summary>
        private string BuildModelledInstancesId(Integration.Components.Grouping.OccurrenceGroup group)
        {
            return BuildLabel(group.GetModelledInstances().Where(p => !p.IsEmpty()).Select(p => p.Id.Value).Distinct());
        }
    }
}
