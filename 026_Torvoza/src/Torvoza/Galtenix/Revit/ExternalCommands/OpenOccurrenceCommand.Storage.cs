/*
 * Builds the combined occurrence store that the command works on. Every dependency comes from the
 * shared Ninject kernel of the frontend container, and the plug-in reads the current occurrence
 * attribute configuration once for this command's data. Two stores are made, one for occurrences
 * and one for template occurrences. Both load with LoadOccurrencesFilter.All and share the same
 * user permission and equipment list type service, and StorageAnyOccurrence wraps the pair.
 */
using System;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Ninject;
using AddIns;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Occurrence = Domain.Occurrence;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using DI = Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// The rest of the command: the stores of the linked room's or template's occurrences, built as
    /// OpenEquipment builds them for the FF&amp;E list, over the plug-in's container, for the
    /// current occurrence configuration, nothing hidden.
    /// </summary>
    public partial class OpenOccurrenceCommand
    {
        private static IStorageAnyOccurrence CreateStorage(IRevitCommandData data)
        {
            // All services are resolved from this one kernel, so both stores get whatever bindings
            // the plug-in's container holds.
            var kernel = DI.Container.NinjectInstance.Kernel;
            var currentUser = kernel.Get<IUserPermission>();
            var serviceEquipmentList = kernel.Get<EquipmentListTypeService>();
            // Read once here: it is passed unchanged to the occurrence store and is the source
            // that the template store's configuration is translated from.
            var config = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(data));
            var translatorTemplateConfig = kernel.Get<TemplateOccurrenceConfigurationTranslator>();

            // The resolver passed here unwraps a planned occurrence by casting it to
            // OccurrenceSyncItem and taking its Source.
            var storageOccurrence = new StorageOccurrence(
                kernel.Get<ReaderOccurrence>(),
                Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source),
                kernel.Get<ICreateOccurrenceService>(),
                kernel.Get<IOccurrenceRoomService>(),
                kernel.Get<IDbItemBuilder<Occurrence>>(),
                serviceEquipmentList,
                kernel.Get<IItemPropertyMapper<Occurrence>>(),
                kernel.Get<IDbItemPersister<Occurrence>>(),
                kernel.Get<ISqlExecuter>(),
                currentUser,
                LoadOccurrencesFilter.All,
                config);
            // Here the resolver unwraps through TemplateOccurrenceContainer. The configuration is
            // translated inside a Lazy, so Translate runs only when the store first reads the
            // value, on the config captured above.
            var storageTemplateOccurrence = new StorageTemplateOccurrence(
                kernel.Get<IDbItemBuilder<TemplateOccurrence>>(),
                kernel.Get<ICreateTemplateOccurrenceService>(),
                serviceEquipmentList,
                kernel.Get<IDbItemPersister<TemplateOccurrence>>(),
                kernel.Get<IItemPropertyMapper<TemplateOccurrence>>(),
                Resolver.Dummy<IAmPlannedOccurrence, TemplateOccurrence>(x => ((TemplateOccurrenceContainer)x).Source),
                currentUser,
                LoadOccurrencesFilter.All,
                new Lazy<IAttributeConfiguration>(() => translatorTemplateConfig.Translate(config)));

            return new StorageAnyOccurrence(storageOccurrence, storageTemplateOccurrence);
        }
    }
}
