using System;
using AddIns;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Infrastructure.Integration;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    /// <summary>
    /// Deals with the task of syncing a galtenix item to a revit item.
    /// </summary>
    public class RevitOccurrenceSyncer<TExternalInstance> : IAddonOccurrenceSyncer<TExternalInstance>
        where TExternalInstance : class, IExternalItem, IHaveCategory
    {
        /// <summary>
        /// Holds the collaborators for syncing planned occurrences into Revit instances; only the
        /// configuration lookup is done here.
        /// </summary>
        private readonly ICanGetMergedCondigurationForCategory mergeConfigsImpl;
        private readonly ICanResolve<IAmPlannedOccurrence,AbstractOccurrence> resolver;
        private readonly Maybe<TemplateOccurrenceConfigurationTranslator> translator;
        private readonly Func<IAttributeConfiguration, ICanSyncData<AbstractOccurrence, TExternalInstance>> getSyncDataHelper;

        public RevitOccurrenceSyncer(
            ICanGetMergedCondigurationForCategory mergeConfigsImpl,
            Func<IAttributeConfiguration, ICanSyncData<AbstractOccurrence, TExternalInstance>> getSyncDataHelper,
            ICanResolve<IAmPlannedOccurrence, AbstractOccurrence> resolver,
            Maybe<TemplateOccurrenceConfigurationTranslator> translator
            )
        {
            this.mergeConfigsImpl = mergeConfigsImpl;
            this.getSyncDataHelper = getSyncDataHelper;
            this.resolver = resolver;
            this.translator = translator;
        }    
        /// <summary>
        /// The merged configuration depends on the instance's category, hence the IHaveCategory
        /// constraint on the instance type.
        /// </summary>
        public IAttributeConfiguration GetAttributeConfigurationForSyncing(TExternalInstance instance)
        {
            return mergeConfigsImpl.GetAttributeConfigurationForSyncing(instance);
        }
    }
}
