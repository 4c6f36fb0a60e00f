/*
 * Maps a SystemGroupData into a SystemGroup row. The modelled description is used only when the
 * modelled system's status is Existing, otherwise a localized placeholder. The planned ID joins
 * all non-empty planned IDs with ", ". The planned description is the first Existing planned
 * system's description, or a placeholder.
 */
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Grouping;
using Torvoza.Galtenix.Language;
using System;
using System.Linq;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class SystemGroupingMapper : GroupingMapper<SystemGroup>
    {
        public SystemGroupingMapper() : base(GroupBy.System){ }

        protected override SystemGroup MapSpecific(LinkedInstancesGroup group)
        {
            // The is-test is false for null as well, so a null group also throws here.
            if (!(group is SystemGroupData))
            {
                throw new ArgumentException(string.Format("The input parameter should be of type \"{0}\" and shouldn't be null.", typeof(SystemGroupData).Name), "group");
            }

            var systemGroup = (SystemGroupData)group;
            var modelledSystem = systemGroup.GetModelledSystem();
            // The planned systems are read into a list because the sequence is walked twice below,
            // once for IDs and once for descriptions.
            var plannedSystems = systemGroup.GetPlannedSystems().ToList();
            // For IDs "S1", an empty ID and "S2", the planned ID is "S1, S2". DefaultIfEmpty
            // supplies an empty string when no ID is left, since Aggregate throws on an empty
            // sequence. IDs are not deduplicated here. A null description on the first Existing
            // system also falls back to the placeholder through ??.
            return
                 new SystemGroup(
                     modelledSystem.Id,
                     modelledSystem.Status == RequestStatus.Existing ? modelledSystem.Description : Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_SYSTEMS_IN_MODEL_LINK_IS_MISSING"),
                     systemGroup.NumberOfModelledInstances,
                     plannedSystems
                     .Select(x => x.Id)
                     .Where(id => !id.IsEmpty())
                     .Select(id => id.Value)
                     .DefaultIfEmpty(string.Empty)
                     .Aggregate((res,next)=>res+", "+next),
                     plannedSystems
                     .Where(x => x.Status == RequestStatus.Existing)
                     .Select(x => x.Description)
                     .FirstOrDefault() ?? Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_SYSTEMS_PLANNED_LINK_IS_MISSING"),
                     systemGroup.QuantityFromPlannedOccurrences);
        }
    }
}
