/*
 * Turns IFC objects from an import into ComponentViewModel groups and reconciles them with
 * components and systems already stored in the project. BuildComponentsFromIfcObjects groups
 * objects per component configuration and group value. It then passes the groups to
 * BuildExistingComponentsFromComponentViewModels, which splits or merges them according to which
 * instance GUIDs are already linked to stored components. ValidateAndAddExistingSystems later
 * moves existing components into the preview systems matching their stored system. One builder
 * keeps state across calls: the GUIDs already built, collected warnings, and GUID maps that are
 * loaded once and then cached.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Edm.IfcClasses;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using IProgress = global::IProgress;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    internal class SystemAndComponentBuilder
    {
        /// <summary>
        /// Maps each IFC GlobalId already turned into a component to the system it was first built
        /// for. It persists across calls, so a later system receiving the same object is detected.
        /// </summary>
        private readonly Dictionary<string, SystemViewModel> componentGuidsBuilt;
        /// <summary>
        /// The key is a localized description of the instance, and the value lists the systems it
        /// was found in. ComponentsInMoreThanOneSystemErrors renders it.
        /// </summary>
        private readonly Dictionary<string, string> componentsInMoreThanOneSystem;
        private readonly string classificationType;
        private readonly Project project;
        /// <summary>
        /// This map and tdbComponentIds are read from the project on first use and cached for the
        /// builder's lifetime. Records stored afterwards are not seen.
        /// </summary>
        private Dictionary<string, TdbSystem> tdbSystems;
        private Dictionary<string, int> tdbComponentIds;
        /// <summary>
        /// Stays null until the first warning. The SortedSet drops duplicate messages and keeps
        /// them in sorted order.
        /// </summary>
        private SortedSet<string> classificationWarnings;

        internal SystemAndComponentBuilder(Project project)
        {
            this.project = project;
            classificationType = this.project.TdbClassificationTypeName;
            componentGuidsBuilt = new Dictionary<string, SystemViewModel>();
            componentsInMoreThanOneSystem = new Dictionary<string, string>();
        }

        internal string ComponentsInMoreThanOneSystemErrors
        {
            get
            {
                if (componentsInMoreThanOneSystem.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var kvp in componentsInMoreThanOneSystem)
                    {
                        // Key and value are written with nothing between them. The value starts
                        // with a space, so each pair reads as one line of text.
                        sb.AppendFormat("{0}{1}{2}", kvp.Key, kvp.Value, Environment.NewLine);
                    }
                    return sb.ToString();
                }
                return string.Empty;
            }
        }

        internal string ClassificationWarnings
        {
            get
            {
                // Lines are joined with newlines and get no trailing newline, unlike
                // ComponentsInMoreThanOneSystemErrors, which ends every line with one.
                if (classificationWarnings != null)
                    return String.Join(Environment.NewLine, classificationWarnings);
                return string.Empty;
            }
        }

        internal void LogBuildWarning(string message)
        {
            if (classificationWarnings == null)
                classificationWarnings = new SortedSet<string>();
            classificationWarnings.Add(message);
        }

        /// <summary>
        /// Grouping has two levels: first the component configuration chosen for an object, then
        /// the group value from that configuration. Objects sharing both become instances of one
        /// ComponentViewModel. The grouping dictionary is local, so groups never span calls, while
        /// the duplicate-GUID check does.
        /// </summary>
        internal IList<ComponentViewModel> BuildComponentsFromIfcObjects(IEnumerable<IfcObject> objects, TdbImportConfiguration configuration, SystemViewModel addToSystem, IProgress progress)
        {
            var configToGroupKeyToVM = new Dictionary<TdbImportComponentConfiguration, Dictionary<string, ComponentViewModel>>();

            // Materialised once, so the progress count and the loop see the same objects.
            var objArray = objects as IfcObject[] ?? objects.ToArray();
            var count = objArray.Count();
            var cur = 0;
            foreach (var o in objArray)
            {
                if (progress != null)
                {
                    // The counter advances for every object, including skipped openings, virtual
                    // elements and duplicates, so progress reaches count.
                    progress.AdvanceAndProgress(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER_OF_COMPONENTS_WITH_NO_SYSTEM"), ++cur, count));
                }

                // Openings and virtual elements are skipped before GUID registration, so they
                // never appear in duplicate reports.
                if (o is IfcOpeningElement || o is IfcVirtualElement)
                {
                    continue;
                }

                // An object already built for an earlier system, or earlier in this call, is
                // reported and not grouped again, and the first system keeps it. A GUID built for
                // system A, then met in B and then in C, gives one entry naming A and B, with ",
                // "C" (GUID ...)" appended on the third encounter.
                if (componentGuidsBuilt.ContainsKey((string)o.GlobalId))
                {
                    var instanceDesc = string.Format("{0}: \"{1}\" (GUID {2})", Torvoza.Galtenix.Language.Language.GetLang("LANG_INSTANCE"), o.Name, o.GlobalId);
                    // Falls back to "NA" when the target system has no IFC system.
                    var systemGuid = addToSystem.IfcSystem != null ? ((IfcObject)addToSystem.IfcSystem).GlobalId.ToString() : "NA";

                    if (componentsInMoreThanOneSystem.ContainsKey(instanceDesc))
                    {
                        componentsInMoreThanOneSystem[instanceDesc] += string.Format(", \"{0}\" (GUID {1})", addToSystem.Name, systemGuid);
                    }
                    else
                    {
                        var alreadyInSystemVM = componentGuidsBuilt[(string)o.GlobalId];
                        var inSystem = alreadyInSystemVM.IfcSystem == null ? "NA" : alreadyInSystemVM.IfcSystem.GlobalId.ToString();
                        componentsInMoreThanOneSystem.Add(instanceDesc, string.Format(" {0}: \"{1}\" ({2}), \"{3}\" ({4})",
                            Torvoza.Galtenix.Language.Language.GetLang("LANG_IS_RELATED_TO_SYSTEMS"),
                            alreadyInSystemVM.Name, inSystem, addToSystem.Name, systemGuid));
                    }
                    continue;
                }

                // Registered before grouping, so any later occurrence, in any system, counts as a
                // duplicate.
                componentGuidsBuilt.Add((string)o.GlobalId, addToSystem);

                var type = (IfcTypeObject) null;
                // Only the first IfcRelDefinesByType is used. Without one, type stays null and
                // null is passed to GetComponentConfiguration and GetGroupValue.
                if (o.IsDefinedBy != null)
                {
                    var typeDefinition = o.IsDefinedBy.OfType<IfcRelDefinesByType>().FirstOrDefault();
                    if (typeDefinition != null)
                    {
                        type = typeDefinition.RelatingType;
                    }
                }
                var componentConfiguration = configuration.GetComponentConfiguration(type, o);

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

                // An object with the same configuration and group value joins the existing view
                // model as another instance. The first object of a group supplies the view model's
                // type and configuration and sets its ImportSystem.
                var groupKey = componentConfiguration.GetGroupValue(o, type);
                if (groupToVM.ContainsKey(groupKey))
                {
                    var vm = groupToVM[groupKey];
                    vm.AddInstance(type, o);
                }
                else
                {
                    var vm = new ComponentViewModel(type, o, componentConfiguration, project, classificationType, this);
                    vm.ImportSystem = addToSystem;
                    groupToVM.Add(groupKey, vm);
                }
            }

            {
                var builtComponents = new List<ComponentViewModel>();
                foreach (var kvp in configToGroupKeyToVM)
                {
                    foreach (var vm in kvp.Value.Values)
                    {
                        // Groups whose configuration is not a runtime configuration start
                        // included; runtime ones keep the view model's default.
                        if (!vm.ImportConfiguration.IsRuntimeConfiguration)
                        {
                            // automatically include get parameter components by default
                            vm.IsIncluded = true;
                        }
                        builtComponents.Add(vm);
                    }
                }

                return BuildExistingComponentsFromComponentViewModels(builtComponents);
            }
        }

        /// <summary>
        /// Sorts each grouped view model by the distinct stored component IDs its instances map to.
        /// If GUIDs g1 and g2 are both linked to ID 7, one view model is bound to component 7. If
        /// g1 is linked to 7 and g2 to nothing, the result is a view model for 7 plus a new one
        /// holding g2. existingComponentVMs lasts the whole loop, so groups that point at the same
        /// stored component merge into the view model that claimed the ID first.
        /// </summary>
        internal IList<ComponentViewModel> BuildExistingComponentsFromComponentViewModels(IEnumerable<ComponentViewModel> components)
        {
            var sorted = new List<ComponentViewModel>();
            var existingComponentVMs = new Dictionary<int, ComponentViewModel>();

            foreach (var componentVM in components)
            {
                var existingIds = GetExistingTdbComponentIds(componentVM);

                // No instance is linked, so the group stays as built and takes its name from an
                // instance.
                if (existingIds.Count == 0)
                {
                    // all instances will be included
                    componentVM.LoadNameFromInstance();
                    sorted.Add(componentVM);
                }
                else if (existingIds.Count == 1 && componentVM.ImportInstances.All(i => GetExistingTdbComponentId(i.Instance).HasValue))
                {
                    // all instances are existing the same component, merge into one vm
                    var existingTdbComponentId = existingIds[0];
                    // Reached when exactly one stored ID was found and every instance is linked; a
                    // single ID with some unlinked instances goes to the mixed branch below. If
                    // another group already claimed the ID, its instances are added there and this
                    // view model is left out of the result.
                    if (existingComponentVMs.ContainsKey(existingTdbComponentId))
                    {
                        var alreadySortedComponentVM = existingComponentVMs[existingTdbComponentId];
                        foreach (var instance in componentVM.ImportInstances)
                        {
                            alreadySortedComponentVM.AddInstance(instance.Type, instance.Instance);
                        }
                        continue;
                    }

                    var component = new TdbComponent(existingTdbComponentId, project);
                    // Thanks to existingComponentVMs, a stored component is loaded once per
                    // distinct ID across both branches.
                    component.Load();
                    existingComponentVMs[existingTdbComponentId] = componentVM;
                    componentVM.TdbComponent = component;
                    componentVM.IsNotAlreadyImported = false;
                    componentVM.IsIncluded = true;
                    sorted.Add(componentVM);
                }
                else
                {
                    // some of the instances are existing, whereas others are not
                    // those that exist will be assigned to existing components. new instances will be included in a newly created ComponentViewModel
                    ComponentViewModel newComponentVm = null;
                    // Each instance is routed on its own: linked ones join or create the view
                    // model for their stored ID, and unlinked ones collect into one new view model
                    // for this group. The original componentVM is not added to the result.
                    foreach (var instance in componentVM.ImportInstances)
                    {
                        var existingTdbComponentId = GetExistingTdbComponentId(instance.Instance);

                        if (existingTdbComponentId.HasValue)
                        {
                            var foundTdbComponentId = existingTdbComponentId.Value;
                            if (existingComponentVMs.ContainsKey(foundTdbComponentId))
                            {
                                var alreadySortedComponentVM = existingComponentVMs[foundTdbComponentId];
                                alreadySortedComponentVM.AddInstance(instance.Type, instance.Instance);
                            }
                            else
                            {
                                var component = new TdbComponent(foundTdbComponentId, project);
                                component.Load();
                                // Starts from this one instance and takes its configuration and
                                // system from the group.
                                var newInstanceComponentVM = new ComponentViewModel(instance.Type, instance.Instance, componentVM.ImportConfiguration, project, classificationType, this);
                                newInstanceComponentVM.TdbComponent = component;
                                newInstanceComponentVM.ImportSystem = componentVM.ImportSystem;
                                existingComponentVMs[foundTdbComponentId] = newInstanceComponentVM;
                                newInstanceComponentVM.IsIncluded = true;
                                newInstanceComponentVM.IsNotAlreadyImported = false;
                                sorted.Add(newInstanceComponentVM);
                            }
                        }
                        else
                        {
                            // will be included as IsIncluded by default
                            if (newComponentVm == null)
                            {
                                newComponentVm = new ComponentViewModel(instance.Type, instance.Instance, componentVM.ImportConfiguration, project, classificationType, this);
                                newComponentVm.ImportSystem = componentVM.ImportSystem;

                            }
                            else
                            {
                                newComponentVm.AddInstance(instance.Type, instance.Instance);
                            }
                        }
                    }
                    // Added only when at least one instance was unlinked.
                    if (newComponentVm != null)
                    {
                        sorted.Add(newComponentVm);
                    }
                }
            }
            return sorted;
        }

        /// <summary>
        /// Handles each existing component whose preview system is new, or whose stored system ID
        /// differs from its preview system's stored system. Each such component moves into a
        /// preview system for its stored system, and one is created if none carries it. A component
        /// stored in system 12 but previewed under a new system X goes to the preview system whose
        /// TdbSystem.ID is 12, or to a freshly created one added to systemsVM.
        /// </summary>
        internal void ValidateAndAddExistingSystems(SystemsPreviewViewModel systemsVM, Dispatcher dispatcher)
        {
            // key = SystemID of the found system
            var usedSystems = new Dictionary<int, SystemViewModel>();

            // everytime a component changes systems, the systems are modified, so only iterate unchanging collections
            var previewSystems = systemsVM.GetSystems().ToArray();

            foreach (var system in previewSystems)
            {
                // Copied with ToList because the loop removes components from this system.
                var importComponents = system.ImportComponents.ToList();
                foreach (var component in importComponents)
                {
                    // Components not mapped to a stored component stay where they are.
                    if (!component.IsExisting)
                        continue;

                    // IsNew is tested first, so TdbSystem is read only for systems that are not
                    // new.
                    if (component.ImportSystem.IsNew || component.TdbComponent.SystemID != component.ImportSystem.TdbSystem.ID)
                    {
                        // usedSystems is checked first so systems created earlier in this loop are
                        // reused. previewSystems is the snapshot taken before the loop, so created
                        // systems are found only through usedSystems.
                        var desiredSystem = ComponentInSystemIfExisting(usedSystems, previewSystems, component);

                        if (desiredSystem != null)
                        {
                            // same as above, system found, perform update
                            var currentSystem = component.ImportSystem;

                            // If the target system already holds a view model for the same stored
                            // component, the instances are merged into it and this view model
                            // leaves the preview.
                            var sameComponentInOtherSystem = desiredSystem.ImportComponents.FirstOrDefault(ic => ic.TdbComponent != null && ic.TdbComponent.ID == component.TdbComponent.ID);
                            if (sameComponentInOtherSystem != null)
                            {
                                // move instances over to the other existing item (same component)
                                sameComponentInOtherSystem.ImportInstances.AddRange(component.ImportInstances);
                                sameComponentInOtherSystem.RefreshInstanceCount();

                                // remove the old assignment
                                currentSystem.ImportComponents.Remove(component);
                            }
                            else
                            {
                                // remove and readd to proper level view model - the existing system that is included
                                currentSystem.ImportComponents.Remove(component);
                                component.ImportSystem = desiredSystem;
                                desiredSystem.ImportComponents.Add(component);
                                if (component.IsIncluded)
                                {
                                    desiredSystem.SetIncluded();
                                }
                            }

                            // check if a system has no sub systems left and thereby can be unchecked
                            if (currentSystem.IsIncluded)
                            {
                                // With no components left, All returns true, so the old system is
                                // unchecked as well.
                                if (currentSystem.ImportComponents.All(c => !c.IsIncluded))
                                {
                                    currentSystem.IsIncluded = false;
                                }
                            }
                        }
                        else
                        {
                            // system doesn't exist, create and report as error
                            desiredSystem = new SystemViewModel(project, component.ImportSystem.Configuration, new List<ComponentViewModel>(), dispatcher, systemsVM);
                            // Bound to the component's stored system and registered in usedSystems
                            // under that system ID, so further components of the same stored
                            // system land here.
                            desiredSystem.TdbSystem = (TdbSystem)component.TdbComponent.System;
                            desiredSystem.ImportComponents.Add(component);
                            desiredSystem.IsNotAlreadyImported = false;

                            component.ImportSystem.ImportComponents.Remove(component);
                            component.ImportSystem = desiredSystem;

                            if (component.IsIncluded)
                                desiredSystem.IsIncluded = true;

                            usedSystems.Add(component.TdbComponent.SystemID, desiredSystem);
                            systemsVM.AddSystem(desiredSystem);
                        }
                    }
                }
            }

            // lastly, remove all systems that does not describe a system and do not have any assigned components
            previewSystems = systemsVM.GetSystems().ToArray();
            foreach (var system in previewSystems)
            {
                // Only systems without an IFC system are candidates, so an emptied system that
                // came from the IFC file stays.
                if (system.IfcSystem == null && system.ImportComponents.Count == 0)
                {
                    systemsVM.RemoveSystem(system);
                }
            }
        }

        /// <summary>
        /// Checks systems created during ValidateAndAddExistingSystems first, then the first
        /// preview system whose stored system ID equals the component's stored system's ID. Returns
        /// null when neither matches.
        /// </summary>
        internal SystemViewModel ComponentInSystemIfExisting(Dictionary<int, SystemViewModel> usedSystems, IEnumerable<SystemViewModel> systems, ComponentViewModel component)
        {
            if (usedSystems.ContainsKey(component.TdbComponent.SystemID))
            {
                return usedSystems[component.TdbComponent.SystemID];
            }
            return systems.FirstOrDefault(sys => sys.TdbSystem != null && sys.TdbSystem.ID == component.TdbComponent.System.ID);
        }

        /// <summary>
        /// Collects classification strings from each component's suggestions, or from its own
        /// classification when it has no suggestion list, removes duplicates and asks the
        /// TdbManager for matching system classifications. An empty but non-null suggestion list
        /// means the component's own classification is not used. Null suggestions are skipped, and
        /// a null answer from the manager is returned as null.
        /// </summary>
        internal IEnumerable<TdbSystemClassification> GetSystemClassificationSuggestionsFromComponents(IEnumerable<ComponentViewModel> components)
        {
            var manager = (TdbManager)project.TdbManager;
            var classifications = new List<string>();
            foreach (var componentVM in components)
            {
                // give suggestions based upon both the found classification and the classification stamped on the IfcObject
                if (componentVM.ClassificationSuggestions != null)
                {
                    foreach (var cc in componentVM.ClassificationSuggestions)
                    {
                        if (cc != null)
                        {
                            classifications.Add(cc.Classification);
                        }
                    }
                }
                else if (componentVM.Classification != null)
                {
                    classifications.Add(componentVM.Classification.Classification);
                }
            }
            var found = manager.GetSystemClassificationSuggestions(classifications.Distinct().ToArray());
            return found != null ? found.Cast<TdbSystemClassification>() : null;
        }

        /// <summary>
        /// Returns null for a null system or for a GlobalId that has no stored system with that
        /// Guid.
        /// </summary>
        internal TdbSystem GetExistingTdbSystem(IfcSystem system)
        {
            TdbSystem systemRecord = null;
            if (system != null)
            {                
                if (tdbSystems == null)
                {
                    tdbSystems = BuildTdbSystemsMap();
                }

                if (tdbSystems.ContainsKey((string)system.GlobalId))
                {
                    systemRecord = tdbSystems[(string)system.GlobalId];
                }                   
            }
            return systemRecord;
        }

        /// <summary>
        /// Returns the distinct stored IDs in first-seen order; an empty list means no instance is
        /// linked.
        /// </summary>
        private List<int> GetExistingTdbComponentIds(ComponentViewModel componentVM)
        {
            var foundTdbIds = new List<int>();
            foreach (var instance in componentVM.ImportInstances)
            {
                var existingId = GetExistingTdbComponentId(instance.Instance);
                if (existingId.HasValue && !foundTdbIds.Contains(existingId.Value))
                {
                    foundTdbIds.Add(existingId.Value);
                }
            }
            return foundTdbIds;
        }

        /// <summary>
        /// Returns null when the object's GlobalId has no entry in the import-instance table.
        /// </summary>
        private int? GetExistingTdbComponentId(IfcObject forObject)
        {
            if (tdbComponentIds == null)
            {
                tdbComponentIds = BuildTdbComponentGuidMap();
            }

            if (tdbComponentIds.ContainsKey((string)forObject.GlobalId))
            {
                return tdbComponentIds[(string)forObject.GlobalId];
            }
            return null;
        }

        /// <summary>
        /// Reads every row of tdb_component_import_instances into a GUID-to-component-ID map.
        /// Because it uses Dictionary.Add, a repeated instance_guid raises an exception.
        /// </summary>
        private Dictionary<string, int> BuildTdbComponentGuidMap()
        {
            var components = new Dictionary<string, int>();
            var q = SQLQuery.ExecuteQuery(project.Connection, "SELECT * FROM tdb_component_import_instances", null, false);
            while (!q.EOF)
            {
                components.Add(q.FieldGetStringByName("instance_guid"), q.FieldGetIntByName("component"));
                q.Skip(1);
            }
            return components;
        }

        private Dictionary<string, TdbSystem> BuildTdbSystemsMap()
        {
            var manager = (TdbManager)project.TdbManager;
            var systems = manager.GetAllSystems();
            var sortedSystems = new Dictionary<string, TdbSystem>();
            foreach (TdbSystem system in systems)
            {
                // Systems without a Guid cannot match an IfcSystem GlobalId and are left out. A
                // repeated Guid makes Add throw.
                if (!string.IsNullOrEmpty(system.Guid))
                    sortedSystems.Add(system.Guid, system);
            }
            return sortedSystems;
        }
    }
}
