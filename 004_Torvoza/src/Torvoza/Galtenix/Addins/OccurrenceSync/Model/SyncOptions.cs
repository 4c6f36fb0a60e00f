using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Additional parameters to control the synchronization.
    /// </summary>
    public class SyncOptions
    {
        public SyncOptions()
        {
            // Starts empty rather than null, so the applicability lookup can enumerate it before
            // any configurations are assigned.
            AllInstanceConfigurations = Enumerable.Empty<IAttributeConfigurationPersisted>();
        }

        /// <summary>
        /// Each option is copied from one flag of the combined mode, so any mix of flags can be
        /// passed at once.
        /// </summary>
        public SyncOptions(SyncOccurrencesModes syncMode)
            : this()
        {
            UpdateGaltenix = syncMode.HasFlag(SyncOccurrencesModes.UpdateGaltenix);
            UpdateQuantityGaltenix = syncMode.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix);
            UpdateQuantityModel = syncMode.HasFlag(SyncOccurrencesModes.UpdateQuantityModel);
            SplitOccurrences = syncMode.HasFlag(SyncOccurrencesModes.SplitOccurrences);
            SplitOccurrencesCompletely = syncMode.HasFlag(SyncOccurrencesModes.SplitOccurrencesCompletely);
            SynchronizeNotLinked = syncMode.HasFlag(SyncOccurrencesModes.SynchronizeNotLinked);
            LinkMatchedInstances = syncMode.HasFlag(SyncOccurrencesModes.LinkMatchedInstances);
            // The SynchronizeAmbiguous flag drives ResolveConflictsRandomly; the names differ but
            // the meaning is shared.
            ResolveConflictsRandomly = syncMode.HasFlag(SyncOccurrencesModes.SynchronizeAmbiguous);
        }

        public IAttributeConfigurationExtended SelectedInstanceConfig { get; set; }
        public IAttributeConfigurationExtended AllCategoriesConfig { get; set; }
        public IAttributeConfigurationExtended SelectedArticleConfig { get; set; }
        public IAttributeConfigurationExtended SelectedRoomConfig { get; set; }
        public SingleSyncAttributeConfigurationSelection SingleSyncAttributeConfigurationSelection { get; set; }

        /// <summary>
        ///     Tells to not process sub-ffes
        /// </summary>
        public bool HideSubFFE { get; set; }

        /// <summary>
        ///     Tells to not process instances without CategoryPath in Revit
        /// </summary>
        public bool HideNotToBeModeled { get; set; }

        /// <summary>
        ///     Tells to sync using galteNix as the source of true (If not - only sync to Revit).
        /// </summary>
        public bool UpdateGaltenix { get; set; }

        /// <summary>
        ///     Tells if gross quantity should be updated as well.
        /// </summary>
        public bool UpdateQuantityGaltenix { get; set; }

        /// <summary>
        ///     Tells if quantity in model should be updated as well.
        /// </summary>
        public bool UpdateQuantityModel { get; set; }

        /// <summary>
        ///     Tells whether to try to split already linked instances and occurrences
        ///     if their quantities don't match.
        /// </summary>
        public bool SplitOccurrences { get; set; }

        /// <summary>
        ///     Tells whether to try to split already linked instances and occurrences
        ///     if their quantities don't match and perform the split procedure
        ///     even if only Quantity Net in galteNix was changed.
        /// </summary>
        public bool SplitOccurrencesCompletely { get; set; }

        /// <summary>
        ///     Tells to process not-linked items.
        /// </summary>
        public bool SynchronizeNotLinked { get; set; }

        /// <summary>
        ///     Tells whether matched and not conflictual instances should be directly linked to the occurrences.
        /// </summary>
        public bool LinkMatchedInstances { get; set; }

        /// <summary>
        ///     Tells to resolve conflicts and link even ambiguous matches by choosing values randomly.
        /// </summary>
        public bool ResolveConflictsRandomly { get; set; }

        /// <summary>
        /// Searched only when an instance is given; each configuration's elements count only if it
        /// matches that instance completely or partially.
        /// </summary>
        public IEnumerable<IAttributeConfigurationExtended> AllInstanceConfigurations { get; set; }

        /// <summary>
        /// True only when UpdateGaltenix is set and at least one applicable element points to
        /// galteNix; SelectedInstanceConfig must be set first, because its elements are always
        /// read.
        /// </summary>
        public bool IsDirectionToGaltenix(IHaveCategory instance)
        {
            return UpdateGaltenix && GetApplicableElements(instance)
                .Any(configElement => configElement.Direction == AttributeConfigurationElementDirection.ToGalteNix);
        }

        /// <summary>
        ///     Instance configuration contains both configurations for all category path and specific ones for current element.
        ///     Some of them could be inapplicable for the current category path, so we need to filter it out.
        /// </summary>
        private IEnumerable<IAttributeConfigurationElement> GetApplicableElements(IHaveCategory instance)
        {
            // ReSharper disable once ConvertClosureToMethodGroup
            var applicableTo = new Func<IAttributeConfigurationExtended, IHaveCategory, bool>((x, inst)
                => (x.ApplicableTo.IsMatch(inst) == ConfigMatchType.Complete) ||
                    (x.ApplicableTo.IsMatch(inst) == ConfigMatchType.Partial));

            // ReSharper disable once ConvertClosureToMethodGroup
            return SelectedInstanceConfig.Elements.Concat(instance == null
                ? Enumerable.Empty<IAttributeConfigurationElement>()
                : AllInstanceConfigurations.Where(x => applicableTo(x, instance))
                    .SelectMany(x => x.Elements));
        }
    }
}
