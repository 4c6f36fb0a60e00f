/*
 * Turns IFC objects into component view models grouped by import configuration and group value. It
 * then reconciles these with components already stored in the database, splitting or merging
 * groups by stored component id. Later, ValidateAndAddExistingSystems moves existing components
 * into preview systems that match their stored primary system. The componentGuidsBuilt map lives
 * as long as the builder, so a GlobalId met in an earlier call marks a later new view model as a
 * duplicate. View models built here receive this builder and report messages through
 * LogBuildWarning, which gathers them in a sorted set without repeats. The class also turns
 * component classifications into system classification suggestions and finds the stored system for
 * an IFC system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Domain;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.ViewModel;
using Languages;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.Model
{
    public class SystemAndComponentBuilder
    {
        /// <summary>
        /// The first view model built for each IFC GlobalId, kept across calls. A later new view
        /// model for the same GlobalId points to it through IsDuplicateOf.
        /// </summary>
        private readonly Dictionary<string, ComponentViewModel> componentGuidsBuilt;

        private readonly string classificationType;

        private readonly IClassificationSelector componentClassificationSelector;

        private readonly IExistingSystemCacheManager systemsCache;

        private readonly IClassificationEntryCacheManager systemClassificationCache;

        private readonly ISystemClassificationsFromComponentClassificationsService systemClassificationsFromComponentClassificationsService;

        /// <summary>
        /// Null until the first warning. The set drops repeated messages and keeps them sorted.
        /// </summary>
        private SortedSet<string> classificationWarnings;

        private readonly IImportComponentLoader componentLoader;

        private readonly IClassificationEntryCacheManager componentClassificationCache;

        private readonly IImportSystemsManager systemsManager;

        private readonly IClassificationSelector systemClassificationSelector;

        /// <summary>
        /// Empty string when nothing was logged. Otherwise the unique messages in sorted order, one
        /// per line.
        /// </summary>
        public string ClassificationWarnings
        {
            get
            {
                if (classificationWarnings != null)
                {
                    return string.Join(Environment.NewLine, classificationWarnings);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Components and systems each have their own classification selector and classification
        /// cache.
        /// </summary>
        public SystemAndComponentBuilder(string importClassificationType, IClassificationSelector componentClassificationSelector, IImportComponentLoader componentLoader, IClassificationEntryCacheManager componentClassificationCache, IImportSystemsManager systemsManager, IClassificationSelector systemClassificationSelector, IExistingSystemCacheManager existingSystemsCache, IClassificationEntryCacheManager systemClassificationCache, ISystemClassificationsFromComponentClassificationsService systemClassificationsFromComponentClassificationsService)
        {
            this.componentClassificationSelector = componentClassificationSelector;
            this.componentLoader = componentLoader;
            this.componentClassificationCache = componentClassificationCache;
            this.systemsManager = systemsManager;
            systemsCache = existingSystemsCache;
            this.systemClassificationCache = systemClassificationCache;
            this.systemClassificationsFromComponentClassificationsService = systemClassificationsFromComponentClassificationsService;
            this.systemClassificationSelector = systemClassificationSelector;
            classificationType = importClassificationType;
            componentGuidsBuilt = new Dictionary<string, ComponentViewModel>();
        }

        public IList<ComponentViewModel> BuildComponentsFromIfcObjects(IEnumerable<IfcObject> objects, TdbImportConfiguration configuration, SystemViewModel addToSystem, IProgress progress)
        {
            // The outer key is the configuration chosen for an object, and the inner key is that
            // configuration's group value. Objects sharing both keys share one view model. For
            // example, three objects with configuration A and group "x" plus one with A and "y"
            // give two view models, with three and one instances.
            Dictionary<TdbImportComponentConfiguration, Dictionary<string, ComponentViewModel>> configToGroupKeyToVM = new Dictionary<TdbImportComponentConfiguration, Dictionary<string, ComponentViewModel>>();
            // Materialized once, so counting and looping do not enumerate the source twice.
            IfcObject[] objArray = objects as IfcObject[] ?? objects.ToArray();
            int count = objArray.Count();
            int cur = 0;
            foreach (IfcObject ifcObject in objArray)
            {
                if (progress != null)
                {
                    // The counter advances before the skip check, so skipped objects still move
                    // the progress on.
                    progress.AdvanceAndProgress(string.Format(Language.GetLang("LANG_NUMBER_OF_COMPONENTS_WITH_NO_SYSTEM"), ++cur, count));
                }
                // Opening and virtual elements never become components.
                if (ifcObject is IfcOpeningElement || ifcObject is IfcVirtualElement)
                {
                    continue;
                }
                IfcTypeObject ifcTypeObject = null;
                Aggregate<IfcRelDefines> isDefinedBy = ifcObject.IsDefinedBy;
                if (isDefinedBy != null)
                {
                    // Only the first type relation is used. Objects without one keep a null type,
                    // which is passed to the configuration and to the view model.
                    IfcRelDefinesByType ifcRelDefinesByType = isDefinedBy.OfType<IfcRelDefinesByType>().FirstOrDefault();
                    if (ifcRelDefinesByType != null)
                    {
                        ifcTypeObject = ifcRelDefinesByType.RelatingType;
                    }
                }
                TdbImportComponentConfiguration componentConfiguration = configuration.GetComponentConfiguration(ifcTypeObject, ifcObject);
                Dictionary<string, ComponentViewModel> groupToVM;
                if (configToGroupKeyToVM.ContainsKey(componentConfiguration))
                {
                    groupToVM = configToGroupKeyToVM[componentConfiguration];
                }
                else
                {
                    groupToVM = new Dictionary<string, ComponentViewModel>();
                    configToGroupKeyToVM[componentConfiguration] = groupToVM;
                }
                string groupValue = componentConfiguration.GetGroupValue(ifcObject, ifcTypeObject);
                // A matching group already exists, so the object becomes another instance of that
                // view model. Its GlobalId is recorded only if it has not been seen.
                if (groupToVM.ContainsKey(groupValue))
                {
                    ComponentViewModel componentViewModel = groupToVM[groupValue];
                    componentViewModel.AddInstance(ifcTypeObject, ifcObject);
                    if (!componentGuidsBuilt.ContainsKey(ifcObject.GlobalId))
                    {
                        componentGuidsBuilt.Add(ifcObject.GlobalId, componentViewModel);
                    }
                    continue;
                }
                ComponentViewModel newComponentViewModel = new ComponentViewModel(ifcTypeObject, ifcObject, componentConfiguration, classificationType, this, componentClassificationSelector, componentClassificationCache);
                newComponentViewModel.ImportSystem = addToSystem;
                // An already-seen GlobalId makes the new view model a duplicate of the earlier
                // one, and the map keeps pointing at the earlier one.
                if (componentGuidsBuilt.ContainsKey(ifcObject.GlobalId))
                {
                    ComponentViewModel isDuplicateOf = componentGuidsBuilt[ifcObject.GlobalId];
                    newComponentViewModel.IsDuplicateOf = isDuplicateOf;
                }
                else
                {
                    componentGuidsBuilt.Add(ifcObject.GlobalId, newComponentViewModel);
                }
                groupToVM.Add(groupValue, newComponentViewModel);
            }
            List<ComponentViewModel> builtComponents = new List<ComponentViewModel>();
            foreach (KeyValuePair<TdbImportComponentConfiguration, Dictionary<string, ComponentViewModel>> kvp in configToGroupKeyToVM)
            {
                foreach (ComponentViewModel vm in kvp.Value.Values)
                {
                    // Groups from non-runtime configurations are preselected. Runtime ones keep
                    // whatever IsIncluded the view model already has.
                    if (!vm.ImportConfiguration.IsRuntimeConfiguration)
                    {
                        vm.IsIncluded = true;
                    }
                    builtComponents.Add(vm);
                }
            }
            // Every group, new or not, is then checked against stored components and may be split
            // or merged.
            return BuildExistingComponentsFromComponentViewModels(builtComponents);
        }

        /// <summary>
        /// Called by view models that were given this builder. A repeated message is ignored by the
        /// set.
        /// </summary>
        internal void LogBuildWarning(string message)
        {
            if (classificationWarnings == null)
            {
                classificationWarnings = new SortedSet<string>();
            }
            classificationWarnings.Add(message);
        }

        /// <summary>
        /// Sorts each group into one of three cases by the stored component ids of its instances:
        /// no id at all, one id that every instance has, or a mix. existingComponentVMs spans all
        /// groups, so each stored component id ends up with one view model, and later instances
        /// with that id are merged into it.
        /// </summary>
        internal IList<ComponentViewModel> BuildExistingComponentsFromComponentViewModels(IEnumerable<ComponentViewModel> components)
        {
            List<ComponentViewModel> result = new List<ComponentViewModel>();
            Dictionary<int, ComponentViewModel> existingComponentVMs = new Dictionary<int, ComponentViewModel>();
            foreach (ComponentViewModel component in components)
            {
                List<int> existingIds = componentLoader.GetExistingComponentIds(component).ToList();
                // No instance matches a stored component: the group stays new and takes its name
                // from an instance.
                if (existingIds.Count == 0)
                {
                    component.LoadNameFromInstance();
                    result.Add(component);
                    continue;
                }
                // Exactly one stored id, and every instance resolves to an id, so the whole group
                // maps to that stored component. If some instances have no id, the group falls
                // through to the mixed case.
                if (existingIds.Count == 1 && component.ImportInstances.All(i => componentLoader.GetExistingComponentId(i.Instance).HasValue))
                {
                    int existingTdbComponentId = existingIds[0];
                    // An earlier group already holds this stored component, so this group's
                    // instances move there and this view model is left out of the result.
                    if (existingComponentVMs.ContainsKey(existingTdbComponentId))
                    {
                        ComponentViewModel alreadySortedComponentVM = existingComponentVMs[existingTdbComponentId];
                        {
                            foreach (ComponentInstanceViewModel importInstance in component.ImportInstances)
                            {
                                alreadySortedComponentVM.AddInstance(importInstance.Type, importInstance.Instance);
                            }
                            continue;
                        }
                    }
                    // Loads the stored component with this group's configuration. It is null if
                    // the loader returns nothing.
                    IImportComponent importOccurrence = componentLoader.GetByIds(new int[1] { existingTdbComponentId }, component.ImportConfiguration.Configuration).FirstOrDefault();
                    existingComponentVMs[existingTdbComponentId] = component;
                    component.ImportOccurrence = importOccurrence;
                    // The view model now stands for a stored component, so it is marked as
                    // imported and included.
                    component.IsNotAlreadyImported = false;
                    component.IsIncluded = true;
                    result.Add(component);
                    continue;
                }
                // Mixed case, for example instance ids 7, 9 and none. Each instance with an id
                // goes to the single view model for that id, created on first sight or taken from
                // existingComponentVMs. All instances without an id are collected into one new
                // view model.
                ComponentViewModel newComponentVm = null;
                IEnumerable<int> ids = from obj in component.ImportInstances.Select((ComponentInstanceViewModel i) => i.Instance)
                    select componentLoader.GetExistingComponentId(obj) into id
                    where id.HasValue
                    select id.Value;
                // Loaded once for all ids in the group, then matched to each instance by
                // Occurrence.Id.
                IEnumerable<IImportComponent> existingImportComponents = componentLoader.GetByIds(ids, component.ImportConfiguration.Configuration);
                foreach (ComponentInstanceViewModel instance in component.ImportInstances)
                {
                    int? existingInstanceComponentId = componentLoader.GetExistingComponentId(instance.Instance);
                    if (existingInstanceComponentId.HasValue)
                    {
                        int compId = existingInstanceComponentId.Value;
                        if (existingComponentVMs.ContainsKey(compId))
                        {
                            existingComponentVMs[compId].AddInstance(instance.Type, instance.Instance);
                            continue;
                        }
                        // Null if the loader returned no component with this id.
                        IImportComponent storedComponent = existingImportComponents.FirstOrDefault((IImportComponent c) => c.Occurrence.Id == compId);
                        ComponentViewModel newInstanceComponentVM = new ComponentViewModel(instance.Type, instance.Instance, component.ImportConfiguration, classificationType, this, componentClassificationSelector, componentClassificationCache);
                        newInstanceComponentVM.ImportOccurrence = storedComponent;
                        newInstanceComponentVM.ImportSystem = component.ImportSystem;
                        existingComponentVMs[compId] = newInstanceComponentVM;
                        newInstanceComponentVM.IsIncluded = true;
                        newInstanceComponentVM.IsNotAlreadyImported = false;
                        result.Add(newInstanceComponentVM);
                    }
                    else if (newComponentVm == null)
                    {
                        newComponentVm = new ComponentViewModel(instance.Type, instance.Instance, component.ImportConfiguration, classificationType, this, componentClassificationSelector, componentClassificationCache);
                        newComponentVm.ImportSystem = component.ImportSystem;
                    }
                    else
                    {
                        newComponentVm.AddInstance(instance.Type, instance.Instance);
                    }
                }
                // Added only when at least one instance had no stored id.
                if (newComponentVm != null)
                {
                    result.Add(newComponentVm);
                }
            }
            return result;
        }

        /// <summary>
        /// Moves each existing component into a preview system for its stored primary system when
        /// it is not already in one. It reuses or merges into a matching system and creates one if
        /// needed. Afterwards it removes systems that have neither an IFC system nor components.
        /// </summary>
        internal void ValidateAndAddExistingSystems(SystemsPreviewViewModel systemsVM, Dispatcher dispatcher)
        {
            Dictionary<int, SystemViewModel> usedSystems = new Dictionary<int, SystemViewModel>();
            // A snapshot, so systems added inside the loop are not visited.
            SystemViewModel[] previewSystems = systemsVM.GetSystems().ToArray();
            foreach (SystemViewModel system in previewSystems)
            {
                // Copied, because the current component may be removed from this collection during
                // the loop.
                foreach (ComponentViewModel component in system.ImportComponents.ToList())
                {
                    // Skips components that are not existing, those flagged
                    // IsDupliacateSystemMember, and those already in a stored system that is
                    // either their primary system or has them as its system component.
                    if (!component.IsExisting || component.IsDupliacateSystemMember || (!component.ImportSystem.IsNew && (component.ImportOccurrence.PrimarySystemId == component.ImportSystem.TdbSystem.Id || component.ImportOccurrence.Id == component.ImportSystem.TdbSystem.System.SystemComponent.Id)))
                    {
                        continue;
                    }
                    // Systems created earlier in this pass are searched first, then preview
                    // systems by stored system id.
                    SystemViewModel desiredSystem = ComponentInSystemIfExisting(usedSystems, previewSystems, component);
                    if (desiredSystem != null)
                    {
                        SystemViewModel importSystem = component.ImportSystem;
                        // If the target already holds a view model for the same stored component,
                        // the instances are merged into it and this view model is dropped.
                        ComponentViewModel sameComponentInOtherSystem = desiredSystem.ImportComponents.FirstOrDefault((ComponentViewModel ic) => ic.ImportOccurrence != null && ic.ImportOccurrence.Id == component.ImportOccurrence.Id);
                        if (sameComponentInOtherSystem != null)
                        {
                            sameComponentInOtherSystem.ImportInstances.AddRange(component.ImportInstances);
                            sameComponentInOtherSystem.RefreshInstanceCount();
                            importSystem.ImportComponents.Remove(component);
                        }
                        else
                        {
                            importSystem.ImportComponents.Remove(component);
                            component.ImportSystem = desiredSystem;
                            desiredSystem.ImportComponents.Add(component);
                            if (component.IsIncluded)
                            {
                                desiredSystem.SetIncluded();
                            }
                        }
                        // A source system left with no included component becomes excluded itself.
                        if (importSystem.IsIncluded && importSystem.ImportComponents.All((ComponentViewModel c) => !c.IsIncluded))
                        {
                            importSystem.IsIncluded = false;
                        }
                        continue;
                    }
                    // No preview system matches, so a new one is made with the source system's
                    // configuration. It is linked to a stored system only when PrimarySystemId is
                    // positive.
                    desiredSystem = new SystemViewModel(component.ImportSystem.Configuration, new List<ComponentViewModel>(), systemsVM, systemsManager, systemClassificationSelector);
                    if (component.ImportOccurrence.PrimarySystemId > 0)
                    {
                        desiredSystem.TdbSystem = systemsManager.GetSystemById(component.ImportOccurrence.PrimarySystemId);
                    }
                    desiredSystem.ImportComponents.Add(component);
                    desiredSystem.IsNotAlreadyImported = false;
                    component.ImportSystem.ImportComponents.Remove(component);
                    component.ImportSystem = desiredSystem;
                    if (component.IsIncluded)
                    {
                        desiredSystem.IsIncluded = true;
                    }
                    // ComponentInSystemIfExisting checks this map first, so a primary system id is
                    // never added twice. Later components with the same id, including zero, join
                    // this system.
                    usedSystems.Add(component.ImportOccurrence.PrimarySystemId, desiredSystem);
                    systemsVM.AddSystem(desiredSystem);
                }
            }
            // Read again so that systems added above are also checked for removal.
            previewSystems = systemsVM.GetSystems().ToArray();
            foreach (SystemViewModel system in previewSystems)
            {
                if (system.IfcSystem == null && system.ImportComponents.Count == 0)
                {
                    systemsVM.RemoveSystem(system);
                }
            }
        }

        /// <summary>
        /// Systems created in this pass take priority over preview systems. Returns null when
        /// neither has a system with the component's primary system id.
        /// </summary>
        internal SystemViewModel ComponentInSystemIfExisting(Dictionary<int, SystemViewModel> usedSystems, IEnumerable<SystemViewModel> systems, ComponentViewModel component)
        {
            if (usedSystems.ContainsKey(component.ImportOccurrence.PrimarySystemId))
            {
                return usedSystems[component.ImportOccurrence.PrimarySystemId];
            }
            return systems.FirstOrDefault((SystemViewModel sys) => sys.TdbSystem != null && sys.TdbSystem.Id == component.ImportOccurrence.PrimarySystemId);
        }

        /// <summary>
        /// Gathers distinct component classification codes, then lets the service turn them into
        /// system codes, which the system cache resolves to entries. A component with a suggestion
        /// list, even an empty one, adds only its non-null suggestions, and only components without
        /// a list fall back to their selected Classification.
        /// </summary>
        internal IEnumerable<IImportSystemClassification> GetSystemClassificationSuggestionsFromComponents(IEnumerable<ComponentViewModel> components)
        {
            HashSet<string> componentClassificationCodes = new HashSet<string>();
            foreach (ComponentViewModel component in components)
            {
                if (component.ClassificationSuggestions != null)
                {
                    foreach (IImportComponentClassification classificationSuggestion in component.ClassificationSuggestions)
                    {
                        if (classificationSuggestion != null)
                        {
                            componentClassificationCodes.Add(classificationSuggestion.Classification);
                        }
                    }
                }
                else
                {
                    if (component.Classification != null)
                    {
                        componentClassificationCodes.Add(component.Classification.Classification);
                    }
                }
            }
            // Codes unknown to the system cache give null and go through IgnoreNulls before being
            // wrapped.
            return from entry in systemClassificationsFromComponentClassificationsService.GetSuggestionsFor(componentClassificationCodes).Select((string code) => systemClassificationCache.GetClassificationEntryByCode(code)).IgnoreNulls()
                select new ImportSystemClassification(entry);
        }

        /// <summary>
        /// Returns null for a null IFC system or when no stored system has its GlobalId. Otherwise
        /// it wraps the stored system together with its classification attribute value.
        /// </summary>
        internal IImportSystem GetExistingMatchedSystem(IfcSystem ifcSystem)
        {
            if (ifcSystem == null)
            {
                return null;
            }
            Domain.System systemForIfcSystem = systemsCache.GetSystemForIfcSystem(ifcSystem);
            if (systemForIfcSystem == null)
            {
                return null;
            }
            ClassificationEntry systemClassificationForSystem = systemsCache.GetSystemClassificationForSystem(systemForIfcSystem);
            return new ImportSystem(systemForIfcSystem, systemClassificationForSystem);
        }
    }
}
